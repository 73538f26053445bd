/*
 * Reads a key, a value and a success flag from an unshare-folder response into a ConfigEntry, or
 * builds one from a key alone. ToString formats Key, Value and IsEnabled through the
 * UnshareResponse resource format.
 */
using System;
using System.Globalization;
using System.Xml;
using TorbeRo.Base.Exceptions;

public class ConfigEntry
{
    private string m_Key;
    private string m_Value;
    private bool m_IsEnabled;
    public string Key
    {
        get { return m_Key; }
        private set { m_Key = value; }
    }
    public string Value
    {
        get { return m_Value; }
        set { m_Value = value; }
    }
    public bool IsEnabled
    {
        get { return m_IsEnabled; }
        private set { m_IsEnabled = value; }
    }

    public override string ToString()
    {
        return string.Format(ResourceText.ResourceStrings.UnshareResponse, this.Key, Value, this.IsEnabled );
    }
    public static ConfigEntry Parse(XmlReader reader)
    {
        string key = String.Empty;
        string value = String.Empty;
        string success = string.Empty;

        // Keeps reading until the UnshareFolderResponse end tag; input that ends first throws the
        // BadNirvanixResponse error.
        while (reader.Read())
        {
            XmlReaderHelper.Read(reader, ResourceText.ResourceStrings.XmlNode_Key, ref key);
            XmlReaderHelper.Read(reader, ResourceText.ResourceStrings.XmlNode_Value, ref value);
            XmlReaderHelper.Read(reader, ResourceText.ResourceStrings.XmlNode_Success, ref success);

            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == ResourceText.ResourceStrings.XmlNode_UnshareFolderResponse )
            {
                ConfigEntry e = new ConfigEntry();
                e.Key = key;
                e.Value = value;
                // Convert.ToBoolean accepts only true or false text, ignoring case and surrounding
                // whitespace. Anything else, including the initial value when no Success element
                // was stored, throws FormatException.
                e.IsEnabled = Convert.ToBoolean(success, CultureInfo.InvariantCulture);

                return e;
            }
        }
        throw ClientLibException.Create(ResourceText.ResourceStrings.Error_BadNirvanixResponse);
    }

    /// <summary>
    /// Value stays null and IsEnabled stays false on the entry returned.
    /// </summary>
    public static ConfigEntry FromKey(string key)
    {
        ConfigEntry e = new ConfigEntry();
        e.Key = key;
        return e;
    }
}
