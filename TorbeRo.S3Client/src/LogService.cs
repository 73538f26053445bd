/*
 * Defines three database-backed log stores and the readers that parse distribution log files. Each
 * store supplies its table schema, the statements that create it, one INSERT per record tagged
 * with the name of the file it came from, and two reads: every record of one file, or the records
 * in an inclusive time range grouped by file name. The stores differ in their columns and record
 * types; the distribution and access stores also create a sessions table. DistributionLogReader
 * reads the leading comment lines to learn the version and the field order, then hands each later
 * line, with that field list, to the record parser; the streaming reader adds more field names.
 */
using SqlStatement = CommandDefinition;
using GroupBy = TorbeRo.Client.Log.LogSegment;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

using App.Strings;
using TorbeRo.Client.Log;
using TorbeRo.S3Client.Log;

#region Streaming distribution logs

/// <summary>
/// Store for streaming distribution records; its schema creates only the logs table, with no
/// sessions table.
/// </summary>
public class StreamingDistributionLogStore : LogService
{
    #region Constants

    /// <summary>
    /// Differs from the .cflog.db and .log.db suffixes of the other two stores.
    /// </summary>
    public const string StreamingFileSuffix = ".scflog.db";

    /// <summary>
    /// Every column except Time is text, including Bytes, which ReadLogRecord turns back into a
    /// long with 0 as the fallback; FileName links each row to its source object.
    /// </summary>
    private const string CREATE_TABLE_QUERY = "CREATE TABLE logs(" +
                                                  "FileName text, " +
                                                  "Time datetime, " +
                                                  "RequestURI text, " +
                                                  "Referrer text, " +
                                                  "UserAgent text, " +
                                                  "Status text, " +
                                                  "Location text, " +
                                                  "Bytes text, " +
                                                  "IP text, " +
                                                  "ClientID text, " +
                                                  "PageURL text, " +
                                                  "Query text, " +
                                                  "StreamName text, " +
                                                  "StreamQuery text, " +
                                                  "StreamType text, " +
                                                  "StreamID text, " +
                                                  "EventType text" +
                                              ") ";

    /// <summary>
    /// The 17 placeholders are bound in argument order, so this column list and the argument order
    /// in WriteRecords must change together.
    /// </summary>
    private const string INSERT_QUERY = "INSERT INTO logs(FileName, Time, RequestURI, Referrer, UserAgent, " +
                                        "Status, Location, Bytes, IP, ClientID, PageURL, Query, StreamName, " +
                                        "StreamQuery, StreamType, StreamID, EventType)" +
                                        " Values (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";

    /// <summary>
    /// FileName is left out because the caller supplies it; the selected names must match the names
    /// ReadLogRecord looks up.
    /// </summary>
    private const string SELECT_BY_FILE_NAME_QUERY =
        "SELECT Time, RequestURI, Referrer, UserAgent, Status, " +
        "Location, Bytes, IP, ClientID, PageURL, Query, StreamName, StreamQuery, StreamType, StreamID, EventType" +
        " FROM logs WHERE FileName = ?";

    /// <summary>
    /// Both time bounds are inclusive; FileName is selected so that ReadRecordGroups can group the
    /// rows.
    /// </summary>
    private const string SELECT_BY_TIME_QUERY =
        "SELECT FileName, Time, RequestURI, Referrer, UserAgent, Status, " +
        "Location, Bytes, IP, ClientID, PageURL, Query, StreamName, StreamQuery, StreamType, StreamID, EventType" +
        " FROM logs WHERE Time >= ? AND Time <= ?";

    #endregion

    #region Constructors

    public StreamingDistributionLogStore(string szDatabaseFile) : base(szDatabaseFile)
    {
    }

    public StreamingDistributionLogStore(FileSystemInfo databaseFile) : base(databaseFile)
    {
    }

    #endregion

    #region LogService implementation

    protected override string DatabaseFileName
    {
        get { return StringTable.StreamingDatabaseFileName(); }
    }

    /// <summary>
    /// A new array on each read, listed in order: InitialStatement, then the logs table.
    /// </summary>
    protected override SqlStatement[] CreateStatements
    {
        get
        {
            return new SqlStatement[]
            {
                new SqlStatement(StringTable.InitialStatement()),
                new SqlStatement(CREATE_TABLE_QUERY)
            };
        }
    }

    /// <summary>
    /// The foreach casts each item to StreamingDistributionLogRecord, so an item of another
    /// BaseLogRecord type throws InvalidCastException, by which point the earlier items are already
    /// inserted. Each record is a separate ExecuteNonQuery call, and an empty list writes nothing.
    /// </summary>
    public override void WriteRecords(string szFileName, List<BaseLogRecord> streamingLogs)
    {
        foreach (StreamingDistributionLogRecord record in streamingLogs)
        {
            ExecuteNonQuery ( INSERT_QUERY,
                              szFileName,
                              record.Time,
                              record.RequestURI,
                              record.Referrer,
                              record.UserAgent,
                              record.Status,
                              record.Location,
                              record.Bytes,
                              record.IP,
                              record.ClientID,
                              record.PageURL,
                              record.Query,
                              record.StreamName,
                              record.StreamQuery,
                              record.StreamType,
                              record.StreamID,
                              record.EventType);
        }
    }

    /// <summary>
    /// Columns are looked up by name, some through FIELD_ constants and the rest through
    /// StringTable names, and must match the SELECT lists. Time falls back to DateTime.MinValue and
    /// Bytes to 0.
    /// </summary>
    private static StreamingDistributionLogRecord ReadLogRecord(IDataRecord record)
    {
        return new StreamingDistributionLogRecord
        {
            Time = DbConvert.ToDateTimeOrDefault(record[FIELD_TIME], DateTime.MinValue),
            RequestURI = DbConvert.ToStringOrEmpty(record[FIELD_REQUEST_URI]),
            Referrer = DbConvert.ToStringOrEmpty(record[FIELD_REFERRER]),
            UserAgent = DbConvert.ToStringOrEmpty(record[FIELD_USER_AGENT]),
            Status = DbConvert.ToStringOrEmpty(record[StringTable.GetString208()]),
            Location = DbConvert.ToStringOrEmpty(record[FIELD_LOCATION]),
            Bytes = DbConvert.ToLongOrDefault(record[FIELD_BYTES], 0L),
            IP = DbConvert.ToStringOrEmpty(record[FIELD_IP]),
            ClientID = DbConvert.ToStringOrEmpty(record[StringTable.ClientIdColumn()]),
            PageURL = DbConvert.ToStringOrEmpty(record[StringTable.PageUrlColumn()]),
            Query = DbConvert.ToStringOrEmpty(record[StringTable.QueryColumn()]),
            StreamName = DbConvert.ToStringOrEmpty(record[StringTable.StreamNameColumn()]),
            StreamQuery = DbConvert.ToStringOrEmpty(record[StringTable.StreamQueryColumn()]),
            StreamType = DbConvert.ToStringOrEmpty(record[StringTable.StreamTypeColumn()]),
            StreamID = DbConvert.ToStringOrEmpty(record[StringTable.StreamIdColumn()]),
            EventType = DbConvert.ToStringOrEmpty(record[StringTable.EventTypeColumn()])
        };
    }

    /// <summary>
    /// Rows are appended in the order the reader returns them; a file with no rows gives an empty
    /// list, not null.
    /// </summary>
    public override List<BaseLogRecord> ReadRecords(string szFileName)
    {
        var logs = new List<BaseLogRecord>();

        ExecuteReader (
            SELECT_BY_FILE_NAME_QUERY,
            (results) =>
            {
                while (results.Read())
                {
                    StreamingDistributionLogRecord record = ReadLogRecord(results);
                    logs.Add(record);
                }
            },
            szFileName);

        return logs;
    }

    /// <summary>
    /// The dictionary holds one group per file name, created the first time a row names that file;
    /// within a group, rows keep the order the reader returns them.
    /// </summary>
    public override List<GroupBy> ReadRecordGroups(DateTime startDate, DateTime endDate)
    {
        Dictionary<string, GroupBy> logs = new Dictionary<string, GroupBy>();

        ExecuteReader (
            SELECT_BY_TIME_QUERY,
            (results) =>
            {
                while (results.Read())
                {
                    StreamingDistributionLogRecord record = ReadLogRecord(results);

                    // The file name is read from the current row, apart from ReadLogRecord, which
                    // does not map FileName.
                    string szFileName = DbConvert.ToStringOrEmpty(results[FIELD_FILE_NAME]);

                    if (!logs.ContainsKey(szFileName) )
                    {
                        logs.Add(szFileName, new GroupBy(szFileName, new List<BaseLogRecord>()));
                    }

                    logs[szFileName].Logs.Add(record);
                }
            },
            startDate,
            endDate);


        // Groups are copied out in dictionary enumeration order, which Dictionary does not
        // guarantee to match the order in which files were first seen.
        List<GroupBy> result = new List<GroupBy>();

        foreach (KeyValuePair<string, GroupBy> pair in logs)
        {
            result.Add(pair.Value);
        }
        return result;
    }

    #endregion
}

#endregion

#region Distribution logs

/// <summary>
/// Store for distribution records; unlike the streaming store it keeps HTTPStatus as an integer and
/// also creates a sessions table.
/// </summary>
public class DistributionLogStore : LogService
{
    #region Constants

    public const string DistributionFileSuffix = ".cflog.db";

    /// <summary>
    /// HTTPStatus is INTEGER here, while the streaming schema keeps Status as text; Bytes is still
    /// text and is read back as a long.
    /// </summary>
    private const string CREATE_TABLE_QUERY = "CREATE TABLE logs(" +
                                                  "FileName text, " +
                                                  "Time datetime, " +
                                                  "RequestURI text, " +
                                                  "Referrer text, " +
                                                  "UserAgent text, " +
                                                  "HTTPStatus INTEGER, " +
                                                  "Location text, " +
                                                  "Bytes text, " +
                                                  "IP text, " +
                                                  "Method text, " +
                                                  "Host text" + 
                                              ") ";

    private const string CREATE_SESSIONS_TABLE_QUERY = "CREATE TABLE sessions(" +
                                                  "StartDate datetime, " +
                                                  "EndDate datetime" + 
                                              ") ";

    /// <summary>
    /// Eleven placeholders, bound in the same order as the arguments in WriteRecords.
    /// </summary>
    private const string INSERT_QUERY = "INSERT INTO logs(FileName, Time, RequestURI, Referrer, UserAgent, " +
                                        "HTTPStatus, Location, Bytes, IP, Method, Host)" +
                                        " Values (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";

    /// <summary>
    /// Column names must match the FIELD_ constants used by ReadLogRecord.
    /// </summary>
    private const string SELECT_BY_FILE_NAME_QUERY =
        "SELECT Time, RequestURI, Referrer, UserAgent, HTTPStatus, " +
        "Location, Bytes, IP, Method, Host" +
        " FROM logs WHERE FileName = ?";
    
    /// <summary>
    /// Inclusive on both ends; the range comes straight from the caller, who may pass
    /// DateTime.MinValue and DateTime.MaxValue for an open range.
    /// </summary>
    private const string SELECT_BY_TIME_QUERY =
            "SELECT FileName, Time, RequestURI, Referrer, UserAgent, " +
            "HTTPStatus, Location, Bytes, IP, Method, Host" +
            " FROM logs WHERE Time >= ? AND Time <= ?";

    #endregion

    #region Constructors

    public DistributionLogStore(string szDatabaseFile) : base(szDatabaseFile)
    {
    }

    public DistributionLogStore(FileSystemInfo databaseFile) : base(databaseFile)
    {
    }

    #endregion

    #region LogService implementation

    protected override string DatabaseFileName
    {
        get { return StringTable.DistributionDatabaseFileName(); }
    }

    /// <summary>
    /// Listed in order: InitialStatement, the logs table, then the sessions table.
    /// </summary>
    protected override SqlStatement[] CreateStatements
    {
        get
        {
            return new SqlStatement[]
            {
                new SqlStatement(StringTable.InitialStatement()),
                new SqlStatement(CREATE_TABLE_QUERY),
                new SqlStatement(CREATE_SESSIONS_TABLE_QUERY)
            };
        }
    }

    /// <summary>
    /// Items are cast to DistributionLogRecord, so any other record type throws
    /// InvalidCastException after the earlier inserts have run.
    /// </summary>
    public override void WriteRecords(string szFileName, List<BaseLogRecord> distributionLogs)
    {
        foreach (DistributionLogRecord record in distributionLogs)
        {
            ExecuteNonQuery ( INSERT_QUERY,
                                  szFileName,
                                  record.Time,
                                  record.RequestURI,
                                  record.Referrer,
                                  record.UserAgent,
                                  record.HTTPStatus,
                                  record.Location,
                                  record.Bytes,
                                  record.IP,
                                  record.Method,
                                  record.Host);
        }
        
    }

    /// <summary>
    /// A missing Time becomes DateTime.MinValue, and HTTPStatus and Bytes become 0.
    /// </summary>
    private static DistributionLogRecord ReadLogRecord(IDataRecord record)
    {
        return new DistributionLogRecord
        {
            Time = DbConvert.ToDateTimeOrDefault(record[FIELD_TIME], DateTime.MinValue),
            RequestURI = DbConvert.ToStringOrEmpty(record[FIELD_REQUEST_URI]),
            Referrer = DbConvert.ToStringOrEmpty(record[FIELD_REFERRER]),
            UserAgent = DbConvert.ToStringOrEmpty(record[FIELD_USER_AGENT]),
            HTTPStatus = DbConvert.ToIntOrDefault(record[FIELD_HTTP_STATUS], 0),
            Location = DbConvert.ToStringOrEmpty(record[FIELD_LOCATION]),
            Bytes = DbConvert.ToLongOrDefault(record[FIELD_BYTES], 0L),
            IP = DbConvert.ToStringOrEmpty(record[FIELD_IP]),
            Method = DbConvert.ToStringOrEmpty(record[FIELD_METHOD]),
            Host = DbConvert.ToStringOrEmpty(record[FIELD_HOST])
        };
    }

    /// <summary>
    /// An unknown file name gives an empty list.
    /// </summary>
    public override List<BaseLogRecord> ReadRecords(string szFileName)
    {
        var logs = new List<BaseLogRecord>();

        ExecuteReader (
            SELECT_BY_FILE_NAME_QUERY,
            (results) =>
            {
                while (results.Read())
                {
                    DistributionLogRecord record = ReadLogRecord(results);
                    logs.Add(record);
                }
            },
            szFileName);

        return logs;
    }

    /// <summary>
    /// Same grouping as the streaming store, but builds DistributionLogRecord items.
    /// </summary>
    public override List<GroupBy> ReadRecordGroups(DateTime startDate, DateTime endDate)
    {
        Dictionary<string, GroupBy> logs = new Dictionary<string, GroupBy>();

        ExecuteReader (
            SELECT_BY_TIME_QUERY,
            (results) =>
            {
                while (results.Read())
                {
                    DistributionLogRecord record = ReadLogRecord(results);

                    string szFileName = DbConvert.ToStringOrEmpty(results[FIELD_FILE_NAME]);

                    if (!logs.ContainsKey(szFileName) )
                    {
                        logs.Add(szFileName, new GroupBy(szFileName, new List<BaseLogRecord>()));
                    }

                    logs[szFileName].Logs.Add(record);
                }
            },
            startDate,
            endDate);


        // Order follows dictionary enumeration, not time.
        List<GroupBy> result = new List<GroupBy>();

        foreach (KeyValuePair<string, GroupBy> pair in logs)
        {
            result.Add(pair.Value);
        }
        return result;
    }

    #endregion
}

#endregion

#region S3 Logs

/// <summary>
/// Store for access records (LogRecord), the type the base import task's ParseRecords produces.
/// </summary>
public class AccessLogStore : LogService
{
    #region Constants

    public const string AccessFileSuffix = ".log.db";

    /// <summary>
    /// Eighteen columns; only Time, HTTPStatus and BytesSent have non-text types.
    /// </summary>
    private const string CREATE_TABLE_QUERY = "CREATE TABLE logs(" +
                                                  "FileName text, " +
                                                  "Time datetime, " +
                                                  "RequestURI text, " +
                                                  "Referrer text, " +
                                                  "UserAgent text, " +
                                                  "HTTPStatus INTEGER, " +
                                                  "BucketOwner text, " +
                                                  "Bucket text, " +
                                                  "RemoteIP text, " +
                                                  "Requestor text, " +
                                                  "RequestID text, " +
                                                  "Operation text, " +
                                                  "Key text, " +
                                                  "ErrorCode text, " +
                                                  "BytesSent float NULL, " +
                                                  "ObjectSize text, " +
                                                  "TotalTime text, " +
                                                  "TurnAroundTime text" + 

                                              ") ";

    private const string CREATE_SESSIONS_TABLE_QUERY = "CREATE TABLE sessions(" +
                                                  "StartDate datetime, " +
                                                  "EndDate datetime" + 
                                              ") ";

    /// <summary>
    /// Eighteen placeholders, bound in WriteRecords argument order.
    /// </summary>
    private const string INSERT_QUERY = "INSERT INTO logs(FileName, Time, RequestURI, Referrer, UserAgent, " +
                                        "HTTPStatus, BucketOwner, Bucket, RemoteIP, Requestor, RequestID, Operation, Key, ErrorCode, " +
                                        "BytesSent, ObjectSize, TotalTime, TurnAroundTime) Values " +
                                        "(?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";

    /// <summary>
    /// Lists every stored column except FileName, in the order of the schema.
    /// </summary>
    private const string SELECT_BY_FILE_NAME_QUERY =
        "SELECT Time, RequestURI, Referrer, UserAgent, HTTPStatus, " +
        "BucketOwner, Bucket, RemoteIP, Requestor, RequestID, Operation, Key, ErrorCode, " +
        "BytesSent, ObjectSize, TotalTime, TurnAroundTime" +
        " FROM logs WHERE FileName = ?";

    /// <summary>
    /// Inclusive time range; adds FileName for grouping.
    /// </summary>
    private const string SELECT_BY_TIME_QUERY =
        "SELECT FileName, Time, RequestURI, Referrer, UserAgent, HTTPStatus, " +
        "BucketOwner, Bucket, RemoteIP, Requestor, RequestID, Operation, Key, ErrorCode, " +
        "BytesSent, ObjectSize, TotalTime, TurnAroundTime" + 
        " FROM logs WHERE Time >= ? AND Time <= ?";

    #endregion

    #region Constructors

    public AccessLogStore(string szDatabaseFile) : base(szDatabaseFile)
    {
    }

    public AccessLogStore(FileSystemInfo databaseFile) : base(databaseFile)
    {
    }

    #endregion

    #region LogService implementation

    protected override string DatabaseFileName
    {
        get { return StringTable.AccessDatabaseFileName(); }
    }

    /// <summary>
    /// Same three statements in the same order as the distribution store.
    /// </summary>
    protected override SqlStatement[] CreateStatements
    {
        get
        {
            return new SqlStatement[]
            {
                new SqlStatement(StringTable.InitialStatement()),
                new SqlStatement(CREATE_TABLE_QUERY),
                new SqlStatement(CREATE_SESSIONS_TABLE_QUERY)
            };
        }
    }

    /// <summary>
    /// Items are cast to LogRecord, so other record types throw InvalidCastException partway
    /// through the list.
    /// </summary>
    public override void WriteRecords(string szFileName, List<BaseLogRecord> s3Logs)
    {
        foreach (LogRecord record in s3Logs)
        {
            ExecuteNonQuery ( INSERT_QUERY, 
                              szFileName,
                              record.Time,
                              record.RequestURI,
                              record.Referrer,
                              record.UserAgent,
                              record.HTTPStatus,
                              record.BucketOwner,
                              record.Bucket,
                              record.RemoteIP,
                              record.Requestor,
                              record.RequestID,
                              record.Operation,
                              record.Key,
                              record.ErrorCode,
                              record.BytesSent,
                              record.ObjectSize,
                              record.TotalTime,
                              record.TurnAroundTime);
        }
    }

    /// <summary>
    /// Apart from Time and HTTPStatus, every field is read as a string, including BytesSent,
    /// ObjectSize, TotalTime and TurnAroundTime.
    /// </summary>
    private static LogRecord ReadLogRecord(IDataRecord row)
    {
        return new LogRecord
        {
            Time = DbConvert.ToDateTimeOrDefault(row[FIELD_TIME], DateTime.MinValue),
            RequestURI = DbConvert.ToStringOrEmpty(row[FIELD_REQUEST_URI]),
            Referrer = DbConvert.ToStringOrEmpty(row[FIELD_REFERRER]),
            UserAgent = DbConvert.ToStringOrEmpty(row[FIELD_USER_AGENT]),
            HTTPStatus = DbConvert.ToIntOrDefault(row[FIELD_HTTP_STATUS], 0),
            BucketOwner = DbConvert.ToStringOrEmpty(row[FIELD_BUCKET_OWNER]),
            Bucket = DbConvert.ToStringOrEmpty(row[FIELD_BUCKET]),
            RemoteIP = DbConvert.ToStringOrEmpty(row[FIELD_REMOTE_IP]),
            Requestor = DbConvert.ToStringOrEmpty(row[FIELD_REQUESTOR]),
            RequestID = DbConvert.ToStringOrEmpty(row[FIELD_REQUEST_ID]),
            Operation = DbConvert.ToStringOrEmpty(row[FIELD_OPERATION]),
            Key = DbConvert.ToStringOrEmpty(row[FIELD_KEY]),
            ErrorCode = DbConvert.ToStringOrEmpty(row[FIELD_ERROR_CODE]),
            BytesSent = DbConvert.ToStringOrEmpty(row[FIELD_BYTES_SENT]),
            ObjectSize = DbConvert.ToStringOrEmpty(row[FIELD_OBJECT_SIZE]),
            TotalTime = DbConvert.ToStringOrEmpty(row[FIELD_TOTAL_TIME]),
            TurnAroundTime = DbConvert.ToStringOrEmpty(row[FIELD_TURN_AROUND_TIME])
        };
    }

    /// <summary>
    /// An unknown file name gives an empty list.
    /// </summary>
    public override List<BaseLogRecord> ReadRecords(string szFileName)
    {
        var logs = new List<BaseLogRecord>();

        ExecuteReader(
            SELECT_BY_FILE_NAME_QUERY,
            (result) =>
            {
                while (result.Read())
                {
                    LogRecord record = ReadLogRecord(result);
                    logs.Add(record);
                }
            },
            szFileName );

        return logs;
    }

    /// <summary>
    /// Groups rows by FileName in the same way as the other two stores.
    /// </summary>
    public override List<GroupBy> ReadRecordGroups(DateTime startDate, DateTime endDate)
    {
        Dictionary<string, GroupBy> logs = new Dictionary<string, GroupBy>();

        ExecuteReader(
            SELECT_BY_TIME_QUERY,
            (result) =>
            {
                while (result.Read())
                {
                    LogRecord record = ReadLogRecord(result);

                    string szFileName = DbConvert.ToStringOrEmpty(result[FIELD_FILE_NAME]);

                    if (!logs.ContainsKey(szFileName) )
                    {
                        logs.Add(szFileName, new GroupBy(szFileName, new List<BaseLogRecord>()));
                    }

                    logs[szFileName].Logs.Add(record);
                }
            },
            startDate,
            endDate);


        // Order follows dictionary enumeration.
        var result = new List<GroupBy>();

        foreach (var pair in logs)
        {
            result.Add(pair.Value);
        }
        return result;
    }

    #endregion
}
#endregion


#region Distribution log parsing classes

/// <summary>
/// Distribution log reader
/// </summary>
public class DistributionLogReader:IDisposable
{

    /// <summary>
    /// Owned by this reader; Dispose closes it, which also closes the stream given to the
    /// constructor.
    /// </summary>
    protected StreamReader Reader;
    /// <summary>
    /// Text of the version header; the constructor throws unless it is set.
    /// </summary>
    protected string      FileVersion;
    /// <summary>
    /// Lookahead line: after construction it holds the first line that is not a comment, and
    /// ReadRecord parses it before reading the next one; null means the input is used up.
    /// </summary>
    protected string      CurrentLine;
    /// <summary>
    /// Field order taken from the fields header and used for every data line; the constructor
    /// throws unless it is set.
    /// </summary>
    protected IEnumerable<DistributionLogFieldType> FieldTypes;

    /// <summary>
    /// Distribution log version
    /// </summary>
    public string Version
    {
        get { return FileVersion; }
    }

    /// <summary>
    /// Fields in distribution log
    /// </summary>
    public IEnumerable<DistributionLogFieldType> GetFieldTypes
    {
        // Returns a copy, so callers cannot change the list the reader parses with.
        get
        { 
            var result = new List<DistributionLogFieldType>();
            result.AddRange(FieldTypes);
            return result;
        }
    }

    /// <summary>
    /// Distribution log reader constructor
    /// </summary>
    /// <param name="stream">Log stream</param>
    public DistributionLogReader(Stream stream)
    {
        // The header is read at once, so a bad header fails construction rather than the first
        // ReadRecord call.
        Reader = new StreamReader(stream);
        CurrentLine = Reader.ReadLine();

        // Only leading comment lines are consumed; the loop stops at the first null, empty or
        // non-comment line, which stays in CurrentLine as the first data line.
        while (ParceCommentLine(CurrentLine))
        {
            ParceHeader(CurrentLine);
            CurrentLine = Reader.ReadLine();
        }

        // Both a version and a fields header are needed; if either is missing, including for an
        // empty stream where CurrentLine is null, construction throws with that line in the
        // message.
        if (FileVersion == null  || FieldTypes == null )
        {
            throw new Exception ( string.Format ( TorbeRo.S3Client.Properties.Resources.strUnknownDistributionLogFormat, CurrentLine ) );
        }
    }

    /// <summary>
    /// Parce if line is comment
    /// </summary>
    /// <param name="szLine">Line to check</param>
    /// <returns>true if comment</returns>
    private static bool ParceCommentLine ( string szLine )
    {
        // Null or empty text is not a comment, so a blank line ends the header loop.
        if ( !string.IsNullOrEmpty ( szLine ) 
            && szLine.StartsWith ( CommentLog.COMMENT ) )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Parce comments
    /// </summary>
    /// <param name="szHeader">Comment to parce</param>
    private void ParceHeader ( string szHeader )
    {
        if (string.IsNullOrEmpty(szHeader))
        {
            return;
        }

        // Comment lines matching neither prefix are ignored, and a later header of the same kind
        // replaces an earlier one.
        if (szHeader.StartsWith(CommentLog.VERSION))
        {
            // The version is what follows the first nine characters, trimmed; the fields text is
            // what follows the first eight characters, untrimmed, and ParceFieldsLine tolerates
            // that by dropping empty tokens.
            FileVersion = szHeader.Substring ( 9 ).Trim ();
        }
        else if (szHeader.StartsWith(CommentLog.FIELDS))
        {
            FieldTypes = ParceFieldsLine ( szHeader.Substring ( 8 ) );
        }
    }

    /// <summary>
    /// Parce line with log fields
    /// </summary>
    /// <param name="szFieldsLine">Fildes line</param>
    /// <returns>Log fields</returns>
    private List<DistributionLogFieldType> ParceFieldsLine (string szFieldsLine)
    {
        List<DistributionLogFieldType> result = new List<DistributionLogFieldType>();
        // Runs of spaces or tabs count as one separator: "date  time" gives two tokens, not three.
        string[] fields = szFieldsLine.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string szField in fields)
        {
            // Each token adds exactly one entry, unknown ones included, so list positions stay
            // aligned with the order of the header.
            result.Add(ParseFieldType(szField));
        }
        return result;
    }

    /// <summary>
    /// Parce log field
    /// </summary>
    /// <param name="szField">Field string representation</param>
    /// <returns>Log field</returns>
    protected virtual DistributionLogFieldType ParseFieldType (string szField)
    {
        // Exact, case-sensitive comparisons against CommentLog names. The method is virtual and
        // the base constructor calls it, so a subclass override is already in effect while the
        // header is parsed.
        if (szField == CommentLog.FIELD_DATE)
        {
            return DistributionLogFieldType.Date;
        }
        if (szField == CommentLog.FIELD_TIME)
        {
            return DistributionLogFieldType.Time;
        }
        if (szField == CommentLog.FIELD_X_EDGE_LOCATION)
        {
            return DistributionLogFieldType.XEdgeLocation;
        }
        if (szField == CommentLog.FIELD_SC_BYTES)
        {
            return DistributionLogFieldType.ScBytes;
        }
        if (szField == CommentLog.FIELD_C_IP)
        {
            return DistributionLogFieldType.CIP;
        }
        if (szField == CommentLog.FIELD_CS_METHOD)
        {
            return DistributionLogFieldType.CsMethod;
        }
        if (szField == CommentLog.FIELD_CS_HOST)
        {
            return DistributionLogFieldType.CsHost;
        }
        if (szField == CommentLog.FIELD_CS_URI_STEM)
        {
            return DistributionLogFieldType.CsUriStem;
        }
        if (szField == CommentLog.FIELD_SC_STATUS)
        {
            return DistributionLogFieldType.ScStatus;
        }
        if (szField == CommentLog.FIELD_CS_REFERER)
        {
            return DistributionLogFieldType.CsReferer;
        }
        if (szField == CommentLog.FIELD_CS_USER_AGENT)
        {
            return DistributionLogFieldType.CsUserAgent;
        }

        // Unrecognised names keep their slot as Unknown instead of being removed.
        return DistributionLogFieldType.Unknown;
    }

    /// <summary>
    /// Read next log line
    /// </summary>
    /// <returns>Log line</returns>
    public virtual BaseLogRecord ReadRecord ()
    {
        // Returns the record for the lookahead line, then advances; null once the input is used
        // up. A comment line after the data has started is handed to Parse like any other line.
        if (CurrentLine == null)
        {
            return null;
        }

        // Every line is parsed against the same field list taken from the header.
        DistributionLogRecord result = DistributionLogRecord.Parse ( CurrentLine, FieldTypes );
        CurrentLine = Reader.ReadLine();
    
        return result;
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources
    /// </summary>
    public void Dispose()
    {
        // Closing the StreamReader also closes the stream handed to the constructor.
        if (Reader != null)
        {
            Reader.Close();
        }
    }
}

/// <summary>
/// Distribution streaming log reader
/// </summary>
public class StreamingDistributionLogReader : DistributionLogReader
{
    /// <summary>
    /// Distribution log reader constructor
    /// </summary>
    /// <param name="stream">Log stream</param>
    public StreamingDistributionLogReader(Stream stream) : base(stream)
    {
    }

    /// <summary>
    /// Parce log field
    /// </summary>
    /// <param name="szField">Field string representation</param>
    /// <returns>Log field</returns>
    protected override DistributionLogFieldType ParseFieldType(string szField)
    {
        // Streaming field names are checked first, then the base names; because the base
        // constructor calls this override, the extra names are already recognised while the header
        // is read.
        if (szField == StreamingCommentLog.FIELD_X_EVENT)
        {
            return DistributionLogFieldType.XEvent;
        }
        if (szField == StreamingCommentLog.FIELD_X_CF_STATUS)
        {
            return DistributionLogFieldType.XCFStatus;
        }
        if (szField == StreamingCommentLog.FIELD_X_CF_CLIENT_ID)
        {
            return DistributionLogFieldType.XCFClientId;
        }
        if (szField == StreamingCommentLog.FIELD_CS_URI_QUERY)
        {
            return DistributionLogFieldType.CsUriQuery;
        }
        if (szField == StreamingCommentLog.FIELD_C_REFERRER)
        {
            return DistributionLogFieldType.CReferrer;
        }
        if (szField == StreamingCommentLog.FIELD_X_PAGE_URL)
        {
            return DistributionLogFieldType.XPageUrl;
        }
        if (szField == StreamingCommentLog.FIELD_C_USER_AGENT)
        {
            return DistributionLogFieldType.CUserAgent;
        }
        if (szField == StreamingCommentLog.FIELD_X_SNAME)
        {
            return DistributionLogFieldType.XSname;
        }
        if (szField == StreamingCommentLog.FIELD_X_SNAME_QUERY)
        {
            return DistributionLogFieldType.XSnameQuery;
        }
        if (szField == StreamingCommentLog.FIELD_X_FILE_EXT)
        {
            return DistributionLogFieldType.XFileExt;
        }
        if (szField == StreamingCommentLog.FIELD_X_SID)
        {
            return DistributionLogFieldType.XSid;
        }

        // Names unknown to both this class and the base class end up as Unknown.
        return base.ParseFieldType(szField);
    }

    /// <summary>
    /// Read next log line
    /// </summary>
    /// <returns>Log line</returns>
    public override BaseLogRecord ReadRecord()
    {
        // Same lookahead walk as the base reader, but each line becomes a
        // StreamingDistributionLogRecord.
        if (CurrentLine == null)
        {
            return null;
        }

        StreamingDistributionLogRecord result = StreamingDistributionLogRecord.Parse(CurrentLine, FieldTypes);
        CurrentLine = Reader.ReadLine();

        return result;
    }
}

#endregion
