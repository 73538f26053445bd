/*
 * Reads one SubClientAccount element's username and enable flag, stopping at that element's end
 * tag, and wraps them in a SettingItem whose properties have private setters.
 */
using System;
using System.Globalization;
using System.Xml;
using TorbeRo.Base.Exceptions;

public class SettingItem
{
    private bool m_Enable;
    private string m_Username;

    public bool Enabled
    {
        get { return m_Enable; }
        private set { m_Enable = value; }
    }

    public string Name
    {
        get { return m_Username; }
        private set { m_Username = value; }
    }
    private SettingItem(string username, bool enable)
    {
        Name = username;
        Enabled = enable;
    }

    public static SettingItem ParseFrom(XmlReader reader)
    {
        string username = null;
        // These are the values used when an element is missing: Name is null and Enabled is false.
        bool enable = false;
        while (reader.Read())
        {

            if (reader.NodeType == XmlNodeType.Element && reader.Name == ResourceText.ResourceStrings.XmlNode_Username)
            {
                username = XmlReaderHelper.Read(reader);
            }
            if (reader.NodeType == XmlNodeType.Element && reader.Name == ResourceText.ResourceStrings.XmlNode_Enable)
            {
                // Text other than true or false makes Convert.ToBoolean throw FormatException.
                enable = Convert.ToBoolean(XmlReaderHelper.Read(reader), CultureInfo.InvariantCulture);
            }
            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == ResourceText.ResourceStrings.XmlNode_SubClientAccount)
            {
                SettingItem sa = new SettingItem(username, enable);
                return sa;
            }

        }
        // Reached only if the input ends before the SubClientAccount end tag.
        throw ClientLibException.Create(ResourceText.ResourceStrings.Error_BadNirvanixSubClientAccount);
    }
}
