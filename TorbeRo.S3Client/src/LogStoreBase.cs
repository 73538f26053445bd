using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Client.Log;
using SqlStatement = CommandDefinition;

/// <summary>
/// A local store of log records (005's LogFileSource, a SQLite file in the configuration folder)
/// under the names this part's stores use: the file name (DatabaseFileName, the file suffix), the
/// statements that create the file, and writing, reading and grouping the records by log file.
/// </summary>
public abstract class LogService : LogFileSource
{
    protected LogService(string name)
        : base(name)
    {
    }

    protected LogService(FileSystemInfo file)
        : base(file)
    {
    }

    // The columns of the log tables (the CREATE TABLE statements of the stores name them).
    protected const string FIELD_FILE_NAME = "FileName";
    protected const string FIELD_TIME = "Time";
    protected const string FIELD_REQUEST_URI = "RequestURI";
    protected const string FIELD_REFERRER = "Referrer";
    protected const string FIELD_USER_AGENT = "UserAgent";
    protected const string FIELD_LOCATION = "Location";
    protected const string FIELD_BYTES = "Bytes";
    protected const string FIELD_IP = "IP";
    protected const string FIELD_HTTP_STATUS = "HTTPStatus";
    protected const string FIELD_METHOD = "Method";
    protected const string FIELD_HOST = "Host";
    protected const string FIELD_BUCKET_OWNER = "BucketOwner";
    protected const string FIELD_BUCKET = "Bucket";
    protected const string FIELD_REMOTE_IP = "RemoteIP";
    protected const string FIELD_REQUESTOR = "Requestor";
    protected const string FIELD_REQUEST_ID = "RequestID";
    protected const string FIELD_OPERATION = "Operation";
    protected const string FIELD_KEY = "Key";
    protected const string FIELD_ERROR_CODE = "ErrorCode";
    protected const string FIELD_BYTES_SENT = "BytesSent";
    protected const string FIELD_OBJECT_SIZE = "ObjectSize";
    protected const string FIELD_TOTAL_TIME = "TotalTime";
    protected const string FIELD_TURN_AROUND_TIME = "TurnAroundTime";

    protected abstract string DatabaseFileName { get; }

    protected abstract SqlStatement[] CreateStatements { get; }

    protected override string FileSuffix
    {
        get { return DatabaseFileName; }
    }

    protected override CommandDefinition[] GetInitialCommands()
    {
        return CreateStatements;
    }

    public abstract void WriteRecords(string fileName, List<BaseLogRecord> records);

    public abstract List<BaseLogRecord> ReadRecords(string fileName);

    public abstract List<LogSegment> ReadRecordGroups(DateTime startDate, DateTime endDate);

    public override void SaveRecords(string fileName, List<BaseLogRecord> records)
    {
        WriteRecords(fileName, records);
    }

    public override List<BaseLogRecord> GetRecords(string fileName)
    {
        return ReadRecords(fileName);
    }

    public override List<LogSegment> GetRecordsBetween(DateTime from, DateTime to)
    {
        return ReadRecordGroups(from, to);
    }
}

/// <summary>
/// The header lines and field names of a CloudFront download distribution log file (W3C extended
/// log format: "#Version:" and "#Fields:" lines, then one line per request).
/// </summary>
internal static class CommentLog
{
    public const string COMMENT = "#";
    public const string VERSION = "#Version:";
    public const string FIELDS = "#Fields:";
    public const string FIELD_DATE = "date";
    public const string FIELD_TIME = "time";
    public const string FIELD_X_EDGE_LOCATION = "x-edge-location";
    public const string FIELD_SC_BYTES = "sc-bytes";
    public const string FIELD_C_IP = "c-ip";
    public const string FIELD_CS_METHOD = "cs-method";
    public const string FIELD_CS_HOST = "cs(Host)";
    public const string FIELD_CS_URI_STEM = "cs-uri-stem";
    public const string FIELD_SC_STATUS = "sc-status";
    public const string FIELD_CS_REFERER = "cs(Referer)";
    public const string FIELD_CS_USER_AGENT = "cs(User-Agent)";
}

/// <summary>The field names of a CloudFront streaming distribution log file.</summary>
internal static class StreamingCommentLog
{
    public const string FIELD_X_EVENT = "x-event";
    public const string FIELD_X_CF_STATUS = "x-cf-status";
    public const string FIELD_X_CF_CLIENT_ID = "x-cf-client-id";
    public const string FIELD_CS_URI_QUERY = "cs-uri-query";
    public const string FIELD_C_REFERRER = "c-referrer";
    public const string FIELD_X_PAGE_URL = "x-page-url";
    public const string FIELD_C_USER_AGENT = "c-user-agent";
    public const string FIELD_X_SNAME = "x-sname";
    public const string FIELD_X_SNAME_QUERY = "x-sname-query";
    public const string FIELD_X_FILE_EXT = "x-file-ext";
    public const string FIELD_X_SID = "x-sid";
}
