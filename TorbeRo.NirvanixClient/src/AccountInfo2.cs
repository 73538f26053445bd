/*
 * Holds one account's contact details and builds them from an XML response read forward through an
 * XmlReader. ParseAccount gathers field values node by node until the closing SubClientAccounts
 * element, then copies them into a new instance. ParseStringList gathers Item element texts the
 * same way. CreateFromId makes a bare instance around an id. Both parsers consume the reader, so
 * the caller must position it before the relevant nodes and cannot reread them. Id and IsActive
 * can only be set inside the class, and CountryName is computed from CountryCode on each read.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Exceptions;

public class AccountInfo2
{
    private string m_Id;
    private string m_Title;
    private string m_FirstName;
    private string m_LastName;
    private string m_Company;
    private string m_Phone;
    private string m_Email;
    private string m_Street;
    private string m_City;
    private string m_State;
    private string m_Zip;
    private string m_CountryCode;
    private string m_Website;
    private string m_Notes;
    /// <summary>
    /// Only CreateFromId sets this to true; instances returned by ParseAccount keep the default
    /// false.
    /// </summary>
    private bool m_IsActive;

    public string Id
    {
        get { return m_Id; }
        private set { m_Id = value; }
    }

    public string Title
    {
        get { return m_Title; }
        set { m_Title = value; }
    }

    public string FirstName
    {
        get { return m_FirstName; }
        set { m_FirstName = value; }
    }

    public string LastName
    {
        get { return m_LastName; }
        set { m_LastName = value; }
    }

    public string Company
    {
        get { return m_Company; }
        set { m_Company = value; }
    }

    public string Phone
    {
        get { return m_Phone; }
        set { m_Phone = value; }
    }

    public string Email
    {
        get { return m_Email; }
        set { m_Email = value; }
    }

    public string Street
    {
        get { return m_Street; }
        set { m_Street = value; }
    }

    public string City
    {
        get { return m_City; }
        set { m_City = value; }
    }

    public string State
    {
        get { return m_State; }
        set { m_State = value; }
    }

    public string Zip
    {
        get { return m_Zip; }
        set { m_Zip = value; }
    }

    public string CountryCode
    {
        get { return m_CountryCode; }
        set { m_CountryCode = value; }
    }

    /// <summary>
    /// Resolves CountryCode as a region code and returns the English name of that country.
    /// </summary>
    public string CountryName
    {
        // A new RegionInfo is built on each read. A null CountryCode, as on an instance from
        // CreateFromId, makes the constructor throw ArgumentNullException, and a code it does not
        // recognise makes it throw ArgumentException.
        get { return new RegionInfo(CountryCode).EnglishName; }
    }

    public string Website
    {
        get { return m_Website; }
        set { m_Website = value; }
    }

    public string Notes
    {
        get { return m_Notes; }
        set { m_Notes = value; }
    }

    public bool IsActive
    {
        get { return m_IsActive; }
        private set { m_IsActive = value; }
    }

    /// <summary>
    /// Reads node after node, and the helper calls may store the response code and message on any
    /// step; the checks that follow use whatever has been stored so far. Each Item element adds its
    /// text in document order, with duplicates kept. The SubClientAccounts end tag returns the
    /// list, which is empty if no Item came first. If the input runs out before that tag, the
    /// BadNirvanixAccountInfo error is thrown.
    /// </summary>
    public static ReadOnlyList<string> ParseStringList(XmlReader reader)
    {
        string responseCode = null;
        string responseMessage = null;
        List<string> items = new List<string>();

        while (reader.Read())
        {
            XmlReaderHelper.Read(reader, ResourceText.ResourceStrings.XmlNode_ResponseCode, ref responseCode);
            XmlReaderHelper.Read(reader, ResourceText.ResourceStrings.XmlNode_ResponseMessage, ref responseMessage);

            // Tested on every node, so the exception is raised as soon as the access-denied code
            // is stored; if no message has been stored by then, null is passed on.
            if (responseCode == ResourceText.ResourceStrings.ResponseCode_AccessDenied)
            {
                throw new AccessDeniedException(responseMessage);
            }
            if (reader.NodeType == XmlNodeType.Element && reader.Name == ResourceText.ResourceStrings.XmlNode_Item)
            {
                items.Add(XmlReaderHelper.Read(reader));
            }
            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == ResourceText.ResourceStrings.XmlNode_SubClientAccounts)
            {
                // Any stored response message, whatever the code, turns the end of the list into a
                // ClientLibException carrying that message instead of a result.
                if (responseMessage != null)
                {
                    throw ClientLibException.Create(responseMessage);
                }
                return new ReadOnlyList<string>(items);
            }
        }
        throw ClientLibException.Create(ResourceText.ResourceStrings.Error_BadNirvanixAccountInfo);
    }

    /// <summary>
    /// Field variables start as string.Empty, so absent elements become empty strings on the
    /// result. The response code and message start as null, so null means nothing was stored. The
    /// response code is read but never tested, so only a stored message makes the call throw. Notes
    /// is left null and IsActive false on the returned instance.
    /// </summary>
    public static AccountInfo2 ParseAccount(XmlReader reader)
    {
        string responseCode = null;
        string responseMessage = null;
        string id = string.Empty;
        string title = string.Empty;
        string firstName = string.Empty;
        string lastName = string.Empty;
        string company = string.Empty;
        string phone = string.Empty;
        string email = string.Empty;
        string street = string.Empty;
        string city = string.Empty;
        string state = string.Empty;
        string zip = string.Empty;
        string countryCode = string.Empty;
        string website = string.Empty;

        while (reader.Read())
        {
            XmlReaderHelper.Read(reader, ResourceText.ResourceStrings.XmlNode_ResponseCode, ref responseCode);
            XmlReaderHelper.Read(reader, ResourceText.ResourceStrings.XmlNode_ResponseMessage, ref responseMessage);
            XmlReaderHelper.Read(reader, ResourceText.ResourceStrings.XmlNode_Id, ref id);
            XmlReaderHelper.Read(reader, ResourceText.ResourceStrings.XmlNode_Title, ref title);
            XmlReaderHelper.Read(reader, ResourceText.ResourceStrings.XmlNode_FirstName, ref firstName);
            XmlReaderHelper.Read(reader, ResourceText.ResourceStrings.XmlNode_LastName, ref lastName);
            XmlReaderHelper.Read(reader, ResourceText.ResourceStrings.XmlNode_Company, ref company);
            XmlReaderHelper.Read(reader, ResourceText.ResourceStrings.XmlNode_Phone, ref phone);
            XmlReaderHelper.Read(reader, ResourceText.ResourceStrings.XmlNode_Email, ref email);
            XmlReaderHelper.Read(reader, ResourceText.ResourceStrings.XmlNode_Street, ref street);
            XmlReaderHelper.Read(reader, ResourceText.ResourceStrings.XmlNode_City, ref city);
            XmlReaderHelper.Read(reader, ResourceText.ResourceStrings.XmlNode_State, ref state);
            XmlReaderHelper.Read(reader, ResourceText.ResourceStrings.XmlNode_Zip, ref zip);
            XmlReaderHelper.Read(reader, ResourceText.ResourceStrings.XmlNode_CountryCode, ref countryCode);
            XmlReaderHelper.Read(reader, ResourceText.ResourceStrings.XmlNode_Website, ref website);

            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == ResourceText.ResourceStrings.XmlNode_SubClientAccounts)
            {
                if (responseMessage != null)
                {
                    throw ClientLibException.Create(responseMessage);
                }
                // The local values are copied only once the end tag is reached, so a throw above
                // never hands a half-filled instance to the caller.
                AccountInfo2 info = new AccountInfo2();
                info.Id = id;
                info.Title = title;
                info.FirstName = firstName;
                info.LastName = lastName;
                info.Company = company;
                info.Phone = phone;
                info.Email = email;
                info.Street = street;
                info.City = city;
                info.State = state;
                info.Zip = zip;
                info.Website = website;
                info.CountryCode = countryCode;
                return info;
            }
        }
        throw ClientLibException.Create(ResourceText.ResourceStrings.Error_BadNirvanixAccountInfo);
    }

    /// <summary>
    /// Holds just the id and IsActive true; every other string property stays null, so reading
    /// CountryName on it throws.
    /// </summary>
    public static AccountInfo2 CreateFromId(string id)
    {
        AccountInfo2 info = new AccountInfo2();
        info.Id = id;
        info.IsActive = true;
        return info;
    }
}
