/*
 * Wraps an account's settings, or only a plain label, as a combo box item whose shown text is a
 * name fixed when the item is built.
 */
using TorbeRo.Client.Options;


namespace TorbeRo.Drive.UI.Controls
{
    [System.Reflection.Obfuscation]
    public class AccountComboBoxItem
    {
        private Settings m_accountSettings;
        public override string ToString()
        {
            return m_displayName;
        }

        public string AccountID
        {
            get
            {
                // An item built from a bare display name has no settings, so its ID is an empty
                // string.
                if (m_accountSettings!= null)
                    return m_accountSettings.ID;
                return string.Empty;
            }
        }

        private string m_displayName;

        public Settings AccountSettings
        {
            get { return m_accountSettings; }            
        }

        public AccountComboBoxItem(Settings accountSettings)
        {
            m_accountSettings = accountSettings;
            // The name is copied once, so a later change to the settings' Name does not show in
            // ToString.
            m_displayName = accountSettings.Name;
        }

        public AccountComboBoxItem(string displayName)
        {
            m_displayName = displayName;
        }
    }
}
