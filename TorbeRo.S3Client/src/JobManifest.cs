/*
 * Holds the settings of an import job and converts them to and from a line-based text manifest.
 * ToString requires a bucket name, then appends a line or section for each populated setting and
 * ends with the text of the Options request. ParseManifest first restores some defaults through
 * ResetDefaults, then scans every line once, assigning scalar settings as their key prefixes match
 * and remembering where the files, metadata and parameters sections start. A second pass reads
 * those sections from the remembered positions. Parsing fills only part of what ToString writes,
 * so BucketName, AccountName, ContactName and FormatVersion keep whatever values they had.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using App.Strings;
using TorbeRo.S3Client.ImportExport;

/// <summary>
/// A class to generate a manifest file used in an import job.
/// </summary>
public class JobManifest
{
    private string m_bucketName;
    private Version m_formatVersion;
    private string m_accountName;
    private StorageProviderBase m_credentials;
    private string m_returnAddress;
    private bool m_isEncrypted;
    private string m_comment;
    private string m_contactName;
    private string m_contactDetails;
    private string m_shippingAddress;
    private string m_extraInfo;
    private AclPermission m_mode;
    private ImportExportRequest m_options;
    private List<string> m_files;
    private Dictionary<string, string> m_metadata;
    private Dictionary<string, string> m_parameters;
    private string m_footnote;
    private bool m_isDryRun;

    public string BucketName
    {
        get { return this.m_bucketName; }
        set { this.m_bucketName = value; }
    }

    public Version FormatVersion
    {
        get { return this.m_formatVersion; }
        set { this.m_formatVersion = value; }
    }

    /// <summary>
    /// Reads Product2, which starts from a string-table value and is replaced whenever
    /// ParseManifest meets its key.
    /// </summary>
    public string Product
    {
        get { return this.Product2; }
    }

    /// <summary>
    /// Exposes Description, which only ParseManifest sets; it stays empty until a description line
    /// is parsed.
    /// </summary>
    public string Description2
    {
        get { return this.Description; }
    }

    public string AccountName
    {
        get { return this.m_accountName; }
        set { this.m_accountName = value; }
    }

    public StorageProviderBase Credentials
    {
        get { return this.m_credentials; }
        set { this.m_credentials = value; }
    }

    public string ReturnAddress
    {
        get { return this.m_returnAddress; }
        set { this.m_returnAddress = value; }
    }

    public bool IsEncrypted
    {
        get { return this.m_isEncrypted; }
        set { this.m_isEncrypted = value; }
    }

    public string Comment
    {
        get { return this.m_comment; }
        set { this.m_comment = value; }
    }

    public string ContactName
    {
        get { return this.m_contactName; }
        set { this.m_contactName = value; }
    }

    public string ContactDetails
    {
        get { return this.m_contactDetails; }
        set { this.m_contactDetails = value; }
    }

    public string ShippingAddress
    {
        get { return this.m_shippingAddress; }
        set { this.m_shippingAddress = value; }
    }

    public string ExtraInfo
    {
        get { return this.m_extraInfo; }
        set { this.m_extraInfo = value; }
    }

    public AclPermission Mode
    {
        get { return this.m_mode; }
        set { this.m_mode = value; }
    }

    public ImportExportRequest Options
    {
        get { return this.m_options; }
        set { this.m_options = value; }
    }

    public List<string> Files
    {
        get { return this.m_files; }
        set { this.m_files = value; }
    }

    public Dictionary<string, string> Metadata
    {
        get { return this.m_metadata; }
        set { this.m_metadata = value; }
    }

    /// <summary>
    /// The setter is private and only the constructor uses it, so the dictionary instance is fixed
    /// for the object's life and ParseManifest clears and refills it in place.
    /// </summary>
    public Dictionary<string, string> Parameters
    {
        get { return this.m_parameters; }
        private set { this.m_parameters = value; }
    }

    public string Footnote
    {
        get { return this.m_footnote; }
        set { this.m_footnote = value; }
    }

    public bool IsDryRun
    {
        get { return this.m_isDryRun; }
        set { this.m_isDryRun = value; }
    }

    protected string Product2 = StringTable.GetString1197();

    protected string Description = String.Empty;

    protected string endpoint = String.Empty;

    /// <summary>
    /// Options and the collections are created up front because ParseManifest calls Clear and
    /// Options members on them without null checks, and ToString always ends with
    /// Options.ToString().
    /// </summary>
    public JobManifest()
    {
        Files = new List<string>();
        Metadata = new Dictionary<string, string>();
        Comment = String.Empty;
        ContactDetails = String.Empty;
        Options = new ImportExportRequest();
        Parameters = new Dictionary<string, string>();
        // The format version comes from the executing assembly's version, so manifests written by
        // different builds carry different versions.
        FormatVersion = Assembly.GetExecutingAssembly().GetName().Version;
    }

    public string Endpoint
    {
        get { return endpoint; }
        set { endpoint = value; }
    }

    /// <summary>
    /// To String
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // A null or empty bucket name throws before any text is built; other null strings such as
        // AccountName or ShippingAddress concatenate as empty text.
        if (String.IsNullOrEmpty(BucketName))
        {
            throw new Exception(StringTable.GetString1198());
        }

        string manifest = String.Empty;

        // The header part is always written, in this fixed order: bucket, format version, account,
        // endpoint, return address and the encryption flag as formatted by
        // ValueFormatter.FormatBool.
        manifest += StringTable.GetString1199() + BucketName + StringTable.GetString17() + FormatVersion
            + StringTable.GetString1200() + AccountName + StringTable.GetString1201() + Endpoint
            + StringTable.GetString1202() + ReturnAddress + StringTable.GetString1203()
            + ValueFormatter.FormatBool(IsEncrypted) + StringTable.GetString71();

        // Comment is trimmed without a null check, so a null Comment throws here; the constructor
        // and ResetDefaults set it to empty.
        var comment = Comment.Trim();
        if (!String.IsNullOrEmpty(comment))
        {
            manifest += StringTable.GetString1204() + comment;
            // The GetString4 terminator is appended only when the trimmed comment lacks it, so a
            // comment already ending with it is not doubled.
            if (!comment.EndsWith(StringTable.GetString4()))
            {
                manifest += StringTable.GetString4();
            }

            manifest += StringTable.GetString71();
        }

        // The contact block needs a name that is not just whitespace; ContactDetails is written
        // only inside it, so details without a name are dropped.
        if (!String.IsNullOrEmpty(ContactName) && !string.IsNullOrEmpty(ContactName.Trim()))
        {
            manifest += StringTable.GetString1205() + ContactName + StringTable.GetString71();

            // ContactDetails is trimmed without a null check and is read only when a contact name
            // is present; the constructor and ResetDefaults set it to empty.
            if (!String.IsNullOrEmpty(ContactDetails.Trim()))
            {
                manifest += StringTable.GetString1206() + ContactDetails.Trim() + StringTable.GetString71();
            }
        }

        // Unlike ExtraInfo below, the shipping address line is written even when ShippingAddress
        // is null or empty.
        manifest += StringTable.GetString1207() + ShippingAddress + StringTable.GetString71();

        if (!String.IsNullOrEmpty(ExtraInfo))
        {
            manifest += StringTable.GetString1208() + ExtraInfo + StringTable.GetString71();
        }

        // PublicRead is left out of the manifest; ParseManifest sets Mode only when it sees the
        // ACL line, so an absent line leaves Mode at its previous value rather than restoring
        // PublicRead.
        if (Mode != AclPermission.PublicRead)
        {
            manifest += StringTable.GetString1209() + CannedAclMapper.GetCannedAclText(Mode) + StringTable.GetString71();
        }

        // The header is written for any non-empty list, but null or empty entries are skipped, so
        // a list holding only empty strings yields a header with no entries.
        if (Files != null && Files.Count != 0)
        {
            manifest += StringTable.GetString1210();
            foreach (string file in Files)
            {
                if (!string.IsNullOrEmpty(file))
                {
                    manifest += StringTable.GetString1211() + file + StringTable.GetString71();
                }
            }
        }

        if (Parameters != null && Parameters.Count > 0)
        {
            manifest += StringTable.GetString1212();
            foreach (KeyValuePair<string, string> parameter in Parameters)
            {
                manifest += String.Format(StringTable.GetString1213(), parameter.Key, parameter.Value) + StringTable.GetString71();
            }
        }

        if (Metadata != null && Metadata.Count > 0)
        {
            manifest += StringTable.GetString1214();
            foreach (KeyValuePair<string, string> entry in Metadata)
            {
                manifest += StringTable.GetString17() + entry.Key + StringTable.GetString1215() + entry.Value + StringTable.GetString71();
            }
        }

        if (!String.IsNullOrEmpty(Footnote))
        {
            manifest += String.Format(StringTable.GetString1216(), Footnote, StringTable.GetString71());
        }

        if (IsDryRun)
        {
            manifest += StringTable.GetString1217();
        }

        manifest += Options.ToString();

        return manifest;
    }

    /// <summary>
    /// Only Comment, ContactDetails and Options are restored; ReturnAddress, Mode, Footnote,
    /// IsDryRun and the other scalar settings keep earlier values unless the new manifest sets
    /// them.
    /// </summary>
    protected virtual void ResetDefaults()
    {
        Comment = String.Empty;
        ContactDetails = String.Empty;
        Options.Reset();
    }

    /// <summary>
    /// Parse the manifest lines
    /// </summary>
    /// <param name="lines"></param>
    /// <returns></returns>
    public virtual bool ParseManifest(List<string> lines)
    {
        ResetDefaults();

        bool hasDescription = false;

        int index = 0;
        // -1 marks a metadata or files header that has not been seen; each index records the last
        // matching line's position, so with a repeated header only the last section is read.
        int metadataIndex = -1, filesIndex = -1, parametersIndex = 0;
        foreach (string line in lines)
        {
            // Key matching uses the trimmed line, so indentation is ignored here, while the
            // section passes after the loop read the untrimmed lines.
            string trimmedLine = line.Trim();

            string val = ValueFormatter.GetValuePart(trimmedLine);

            // Lines with no value part are skipped but still advance index, so filesIndex,
            // metadataIndex and parametersIndex are raw positions in lines.
            if (val == null)
            {
                index++;
                continue;
            }

            // Branches are tested in order with culture-sensitive, case-sensitive StartsWith, so
            // the first key that prefixes the line wins; if one key were a prefix of a later one,
            // the later branch would never be reached.
            if (trimmedLine.StartsWith(StringTable.GetString1218()))
            {
                hasDescription = true;
                Description = val;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1219()))
            {
                endpoint = val;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1220()))
            {
                ReturnAddress = val;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1221()))
            {
                IsEncrypted = ValueFormatter.ParseBool(val);
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1222()))
            {
                ContactDetails = val;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1223()))
            {
                Product2 = val;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1224()))
            {
                ShippingAddress = val;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1225()))
            {
                ExtraInfo = val;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1226()))
            {
                Comment = val;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1227()))
            {
                Mode = CannedAclMapper.ParseCannedAcl(val);
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1228()))
            {
                // Section headers only record their position and the entries are read after the
                // loop; a header counts only if GetValuePart returned non-null for it, since
                // null-value lines were skipped above.
                filesIndex = index;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1229()))
            {
                Options.CustomerName = val;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1230()))
            {
                Options.Street = val;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1231()))
            {
                Options.City = val;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1232()))
            {
                Options.State = val;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1233()))
            {
                Options.PostalCode = val;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1234()))
            {
                Options.Company = val;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1235()))
            {
                Options.CountryCode = val;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1236()))
            {
                Options.Email = val;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1237()))
            {
                Options.Phone = val;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1238()))
            {
                Options.Fax = val;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1239()))
            {
                Options.Mobile = val;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1240()))
            {
                // The value is ignored; the key's presence alone calls SetEnabled(true).
                Options.SetEnabled(true);
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1241()))
            {
                Options.Carrier = val;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1242()))
            {
                Options.Notes = val;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1243()))
            {
                // Enum.Parse is case-sensitive and throws ArgumentException for a name that is not
                // a DeviceTypes member, which ends the parse with earlier lines already applied.
                Options.DeviceType = (DeviceTypes) Enum.Parse(typeof(DeviceTypes), val);
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1244()))
            {
                Options.SetRequiresSignature(ValueFormatter.ParseBool(val));
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1245()))
            {
                Options.DeviceValue = ValueFormatter.ParseDecimal(val);
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1246()))
            {
                Options.ShippingCost = ValueFormatter.ParseDecimal(val);
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1247()))
            {
                Options.IsLoaded = ValueFormatter.ParseBool(val);
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1248()))
            {
                Options.IsReturned = ValueFormatter.ParseBool(val);
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1249()))
            {
                Options.TrackingNumber = val;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1250()))
            {
                metadataIndex = index;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1251()))
            {
                parametersIndex = index;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1252()))
            {
                Footnote = val;
            }
            else if (trimmedLine.StartsWith(StringTable.GetString1253()))
            {
                // Dry run is true only when the value begins with the GetString1254 token,
                // compared case-insensitively in the current culture; any other value sets it
                // false.
                IsDryRun = val.StartsWith(StringTable.GetString1254(), StringComparison.CurrentCultureIgnoreCase);
            }

            index++;
        }

        // If the section header was never seen, or is the last line, no metadata is read.
        Metadata.Clear();
        index = metadataIndex + 1;

        string metadataKey = metadataIndex >= 0 && index < lines.Count ? ValueFormatter.GetKeyName(lines[index]) : String.Empty;
        while (!metadataKey.Equals(String.Empty))
        {
            Metadata.Add(metadataKey, ValueFormatter.GetValueName(lines[index]));
            metadataKey = index + 1 < lines.Count ? ValueFormatter.GetKeyName(lines[++index]) : String.Empty;
        }

        // Files are cleared even without a header and then collected the same way as metadata,
        // stopping at the first line that StripPrefix reduces to an empty string.
        Files.Clear();
        index = filesIndex + 1;

        string file = filesIndex >= 0 && index < lines.Count ? ValueFormatter.StripPrefix(lines[index]) : String.Empty;
        while (!file.Equals(String.Empty))
        {
            Files.Add(file);
            file = index + 1 < lines.Count ? ValueFormatter.StripPrefix(lines[++index]) : String.Empty;
        }

        Parameters.Clear();
        index = parametersIndex + 1;

        // Parameters end at the first empty line or the first line not starting with a space, so
        // their lines must be indented in the raw input.
        for (; index < lines.Count; index++)
        {
            if (String.IsNullOrEmpty(lines[index]) || lines[index][0] != ' ')
            {
                break;
            }

            string parameterName = ValueFormatter.GetKeyPart(lines[index]);
            string parameterValue = ValueFormatter.GetValuePart(lines[index]);

            // A line with an empty name or value is skipped without ending the section;
            // surrounding double quotes are stripped, so a name read as "size" in quotes is stored
            // as size. A duplicate name makes Add throw.
            if (!String.IsNullOrEmpty(parameterName) && !String.IsNullOrEmpty(parameterValue))
            {
                Parameters.Add(parameterName.Trim('"'), parameterValue.Trim('"'));
            }
        }

        // The result reports only whether a description line was seen, not whether the other
        // settings or sections parsed.
        return hasDescription;
    }
}
