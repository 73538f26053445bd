/*
 * Parses a response listing SubClientAccount children into a SettingGroup. Each child is handed to
 * SettingItem.ParseFrom on the same reader, the response code is kept as Name, and the group is
 * returned at the SubClientAccounts end tag. The private constructor leaves Parse as the only way
 * to build one, and Parse never sets Description, so it stays null.
 */
using System.Collections.Generic;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Exceptions;
using System.Xml;

public class SettingGroup
{
    private string m_ResponseCode;
    private ReadOnlyList<SettingItem> m_Accounts;
    private string m_ResponseMessage;
    public string Name
    {
        get { return m_ResponseCode; }
        private set { m_ResponseCode = value; }
    }

    public ReadOnlyList<SettingItem> Entries
    {
        get { return m_Accounts; }
        private set { m_Accounts = value; }
    }
    public string Description
    {
        get { return m_ResponseMessage; }
        private set { m_ResponseMessage = value; }
    }
    private SettingGroup()
    {

    }

    public static SettingGroup Parse(XmlReader reader)
    {
        string responseCode = null;
        string errorDetail = null;
        List<SettingItem> accounts = new List<SettingItem>();

        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element && reader.Name == ResourceText.ResourceStrings.XmlNode_ResponseCode)
            {
                responseCode = XmlReaderHelper.Read(reader);
            }
            if (reader.NodeType == XmlNodeType.Element && reader.Name == ResourceText.ResourceStrings.XmlNode_ResponseMessage)
            {
                errorDetail = XmlReaderHelper.Read(reader);
            }
            // ParseFrom advances this same reader to the child's end tag before returning. The
            // outer loop therefore resumes after the child, and the end-tag test below sees
            // SubClientAccount, which does not match.
            if (reader.NodeType == XmlNodeType.Element && reader.Name == ResourceText.ResourceStrings.XmlNode_SubClientAccount)
            {
                accounts.Add(SettingItem.ParseFrom(reader));
            }
            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == ResourceText.ResourceStrings.XmlNode_SubClientAccounts)
            {
                // A stored response message makes the whole group fail, even if items were parsed.
                if (errorDetail != null)
                {
                    throw ClientLibException.Create(errorDetail);
                }
                SettingGroup sca = new SettingGroup();
                sca.Name = responseCode;
                sca.Entries = new ReadOnlyList<SettingItem>(accounts);
                return sca;

            }
        }

        throw ClientLibException.Create(ResourceText.ResourceStrings.Error_BadNirvanixSubClientAccounts);
    }
}
