/*
 * Parses one line of an FTP directory listing into name, type, size, link target and timestamp.
 * The constructor tries the static patterns table in order and keeps the first regular expression
 * that matches. That entry's ListPattern then turns the captured date text into a DateTime. The
 * match's named groups fill the fields, DetectFileType maps the type group to a FileTypes value,
 * and symbolic links have their name split from the link target. Every failure surfaces as
 * FtpParseException, which FtpFileClient.ListEntries logs before skipping the line.
 */
using System;
using System.Text.RegularExpressions;
using TorbeRo.Client.Command;
using TorbeRo.Client.FtpClient;
using TorbeRo.Client.FtpClient.Properties;
using Resources2;

public class FtpListEntry
{
    /// <summary>
    /// Order matters because the first matching pattern wins; an expression placed earlier takes
    /// any line it matches. The true flag marks patterns whose date gets the current year added in
    /// ParseTimestamp.
    /// </summary>
    private static readonly ListPattern[] patterns = new[]
                                    {
                                        new ListPattern(StringTable.GetString268(), StringTable.GetString269()), 
                                        new ListPattern(StringTable.GetString270(), StringTable.GetString269()), 
                                        new ListPattern(StringTable.GetString271(), StringTable.GetString272(), true),   
                                        new ListPattern(StringTable.GetString273(), StringTable.GetString272(), true), 
                                        new ListPattern(StringTable.GetString274(), StringTable.GetString272(), true), 
                                        new ListPattern(StringTable.GetString275(), StringTable.GetString276()), 
                                        new ListPattern(StringTable.GetString277(), StringTable.GetString276(), true)   
                                    };

    #region Fields
    /// <summary>
    /// Holds default DateTime when the timestamp cannot be parsed.
    /// </summary>
    private DateTime modified;
    private FileTypes fileType;
    /// <summary>
    /// Group - Creator
    /// </summary>
    private String creator;
    /// <summary>
    /// Group - Date string
    /// </summary>
    private String dateString;
    /// <summary>
    /// Group - Hard links
    /// </summary>
    private String hardLinks;
    /// <summary>
    /// Group - FileName
    /// </summary>
    private String fileName;
    /// <summary>
    /// File size
    /// </summary>
    private long size;
    /// <summary>
    /// flag isDirectory
    /// </summary>
    private bool isDirectory;
    /// <summary>
    /// flag isSymLink
    /// </summary>
    private bool isSymLink;
    /// <summary>
    /// Group - Link name
    /// </summary>
    private String linkName;

    #endregion

    #region Properties
    public FileTypes FileType
    {
        get { return this.fileType; }
    }

    public string LinkTarget
    {
        get { return this.linkName; }
    }

    /// <summary>
    /// Zero for every type except Regular, and also zero when the size group holds the placeholder
    /// string.
    /// </summary>
    public long Size
    {
        get { return this.size; }
    }

    /// <summary>
    /// Returns the hard-links group value, or null when that group held the placeholder.
    /// </summary>
    public string Group
    {
        get { return this.hardLinks; }
    }

    /// <summary>
    /// Returns the date-string group value, or null when that group held the placeholder.
    /// </summary>
    public string Owner
    {
        get { return this.dateString; }
    }

    public bool IsSymbolicLink
    {
        get { return this.isSymLink; }
    }

    public bool IsDirectory
    {
        get { return this.isDirectory; }
    }

    /// <summary>
    /// Returns the whole permissions group, or for symbolic links only the name part split off by
    /// the link regex.
    /// </summary>
    public string Permissions
    {
        get { return this.fileName; }
    }

    /// <summary>
    /// Returns the value of the creator group.
    /// </summary>
    public string Name
    {
        get { return this.creator; }
    }

    public DateTime LastModified
    {
        get { return this.modified; }
    }
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="FtpListEntry"/> class.
    /// </summary>
    public FtpListEntry(string str)
    {
        try
        {
            Match match = null;
            foreach (var pattern in patterns)
            {
                // Different patterns need to find the exact
                string patternId = pattern.pattern;
                var matchPattern = Regex.Match(str, patternId, RegexOptions.CultureInvariant);
                if (matchPattern.Success)
                {
                    match = matchPattern;
                    // ParseTimestamp never throws; a date it cannot read becomes default DateTime.
                    this.modified = pattern.ParseTimestamp(matchPattern.Groups[StringTable.GetString249()].Value);
                    break;
                }
            }

            if (match == null)
            {
                // Thrown directly, so the first catch below passes it on without wrapping it
                // again.
                throw new FtpParseException(str);
            }

            string creator = match.Groups[StringTable.GetString250()].Value;
            string fileType = null;
            if (match.Groups[StringTable.GetString251()] != null)
            {
                fileType = match.Groups[StringTable.GetString251()].Value;
            }

            string permissions = match.Groups[StringTable.GetString252()].Value;
            string hardLinks = match.Groups[StringTable.GetString253()].Value;
            string dateString = match.Groups[StringTable.GetString254()].Value;
            string fileSize = match.Groups[StringTable.GetString255()].Value;

            this.creator = creator;

            // Must run before the symlink check, because it is what sets isSymLink.
            this.DetectFileType(fileType);

            if (this.isSymLink)
            {
                // For links, the permissions group holds both names and a second regex splits
                // them. If that regex does not match, both values become empty strings.
                Match matchLinks = Regex.Match(permissions, StringTable.GetString256());
                this.fileName = matchLinks.Groups[StringTable.GetString257()].Value;
                this.linkName = matchLinks.Groups[StringTable.GetString258()].Value;
            }
            else
            {
                this.fileName = permissions;
            }

            // This table string marks an absent field, and such fields stay null.
            if (dateString != StringTable.GetString259())
            {
                this.dateString = dateString;
            }

            if (hardLinks != StringTable.GetString259())
            {
                this.hardLinks = hardLinks;
            }

            if (fileSize != StringTable.GetString259())
            {
                FileTypes myType = this.fileType;

                if (myType == FileTypes.Regular)
                {
                    // Convert.ToInt64 throws FormatException or OverflowException on text that is
                    // not numeric or is too large. The last catch turns either into
                    // FtpParseException.
                    this.size = Convert.ToInt64(fileSize);
                }
                else
                {
                    this.size = 0;
                }
            }
        }
        catch (FtpParseException)
        {
            //just rethrow
            throw;
        }
        catch (Exception ex)
        {
            // Any other error is wrapped with the raw line, so callers need only catch
            // FtpParseException.
            throw new FtpParseException(str, ex);
        }
    }

    #region Methods

    /// <summary>
    /// Detects the file type.
    /// </summary>
    /// <param name="optMethod">The file type group value.</param>
    void DetectFileType(string optMethod)
    {
        // The checks run in order and the first hit decides. The placeholder string also counts as
        // a regular file. A directory is recognised by an exact value or by containing a
        // substring.
        if (optMethod == StringTable.GetString260() || optMethod == StringTable.GetString259())
        {
            this.fileType = FileTypes.Regular;
        }

        else if (optMethod == StringTable.GetString261() || optMethod.Contains(StringTable.GetString262()))
        {
            this.isDirectory = true;
            this.fileType = FileTypes.Directory;
        }
        else if (optMethod == StringTable.GetString263())
        {
            this.isSymLink = true;
            this.fileType = FileTypes.SymLink;
        }
        else if (optMethod == StringTable.GetString264())
        {
            this.fileType = FileTypes.Socket;
        }
        else if (optMethod == StringTable.GetString265())
        {
            this.fileType = FileTypes.Pipe;
        }
        else if (optMethod == StringTable.GetString266())
        {
            this.fileType = FileTypes.CharacterDevice;
        }
        else if (optMethod == StringTable.GetString267())
        {
            this.fileType = FileTypes.BlockDevice;
        }
        else
        {
            // Unknown types keep size zero, since the constructor parses sizes only for Regular.
            this.fileType = FileTypes.Unknown;
        }

    }

    /// <summary>
    /// Analyz format of string 
    /// </summary>
    private class ListPattern
    {
        #region Fields

        /// <summary>
        /// When true, ParseTimestamp puts a year part before both the format and the date text.
        /// </summary>
        private readonly bool isClenchAndYear;
        public string pattern;
        public string timeFormat;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ListPattern"/> class.
        /// </summary>
        /// <param name="patternId">The pattern id.</param>
        /// <param name="agoFormat">The ago format.</param>
        public ListPattern(String patternId, String agoFormat)
            : this(patternId, agoFormat, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListPattern"/> class.
        /// </summary>
        /// <param name="patternId">The pattern id.</param>
        /// <param name="agoFormat">The ago format.</param>
        /// <param name="isClenchAndYear">if set to <c>true</c> [is clench and year].</param>
        public ListPattern(String patternId, String agoFormat, bool isClenchAndYear)
        {
            this.pattern = patternId;
            this.timeFormat = agoFormat;
            this.isClenchAndYear = isClenchAndYear;
        }

        /// <summary>
        /// Parses the specified date.
        /// </summary>
        /// <param name="date">The date.</param>
        public DateTime ParseTimestamp(string date)
        {
            DateTime myDate = new DateTime();

            try
            {
                var myFormatDateTime = new System.Globalization.DateTimeFormatInfo();
                if (isClenchAndYear)
                {
                    myFormatDateTime.FullDateTimePattern = StringTable.GetString278() + timeFormat;
                    // DateTime.Now.Year, the current local year, is joined to the captured date
                    // using the table format string.
                    date = String.Format(StringTable.GetString279(), DateTime.Now.Year, date);
                }
                else
                {
                    myFormatDateTime.FullDateTimePattern = timeFormat;
                }

                // On failure TryParse leaves myDate at default DateTime, and only a warning with
                // the date text is logged.
                if (!DateTime.TryParse(date, myFormatDateTime, System.Globalization.DateTimeStyles.AssumeLocal, out myDate))
                {
                    Logger.Warn(StringTable.GetString280(), date);
                }
            }
            catch(Exception )
            {
                // Any exception also yields default DateTime, so callers never see a parse error
                // from here.
                myDate = new DateTime();
            }

            return myDate;
        }
    }
    #endregion

}
