using System;
using System.Globalization;
using TorbeRo.Client.Log;

/// <summary>
/// One line of a bucket's server access log: bucket owner, bucket, [time], remote IP, requester,
/// request id, operation, key, "request URI", status, error code, bytes sent, object size, total
/// time, turn-around time, "referrer", "user agent". Quoted and bracketed fields keep their
/// spaces; "-" stands for an empty field.
/// </summary>
public class LogRecord : BaseLogRecord
{
    public string BucketOwner { get; set; }
    public string Bucket { get; set; }
    public string RemoteIP { get; set; }
    public string Requestor { get; set; }
    public string RequestID { get; set; }
    public string Operation { get; set; }
    public string Key { get; set; }
    public int HTTPStatus { get; set; }
    public string ErrorCode { get; set; }
    public string BytesSent { get; set; }
    public string ObjectSize { get; set; }
    public string TotalTime { get; set; }
    public string TurnAroundTime { get; set; }

    /// <summary>The record of a log line; a line that is not a log record throws FormatException.</summary>
    public static LogRecord Parse(string line)
    {
        int index = 0;
        LogRecord record = new LogRecord();
        record.BucketOwner = Next(line, ref index);
        record.Bucket = Next(line, ref index);
        string time = Next(line, ref index);
        // The offset is written without a colon ("+0000"); .NET reads it with one.
        if (time != null && time.Length > 5 && (time[time.Length - 5] == '+' || time[time.Length - 5] == '-'))
        {
            time = time.Insert(time.Length - 2, ":");
        }
        record.Time = DateTime.ParseExact(time, "dd/MMM/yyyy:HH:mm:ss zzz", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
        record.RemoteIP = Next(line, ref index);
        record.Requestor = Next(line, ref index);
        record.RequestID = Next(line, ref index);
        record.Operation = Next(line, ref index);
        record.Key = Next(line, ref index);
        record.RequestURI = Next(line, ref index);
        record.HTTPStatus = (int)Number(Next(line, ref index));
        record.ErrorCode = Next(line, ref index);
        record.BytesSent = Next(line, ref index);
        record.ObjectSize = Next(line, ref index);
        record.TotalTime = Next(line, ref index);
        record.TurnAroundTime = Next(line, ref index);
        record.Referrer = Next(line, ref index);
        record.UserAgent = Next(line, ref index);
        return record;
    }

    private static long Number(string value)
    {
        return string.IsNullOrEmpty(value) ? 0L : long.Parse(value, CultureInfo.InvariantCulture);
    }

    /// <summary>The next field: a "quoted" or [bracketed] run, or a run without spaces; "-" gives null.</summary>
    private static string Next(string line, ref int index)
    {
        while (index < line.Length && line[index] == ' ')
            index++;
        if (index >= line.Length)
            throw new FormatException("The log line ends early.");
        char open = line[index];
        char close = open == '"' ? '"' : open == '[' ? ']' : ' ';
        int start = close == ' ' ? index : index + 1;
        int end = line.IndexOf(close, start);
        if (end < 0)
        {
            if (close != ' ')
                throw new FormatException("A quoted log field does not end.");
            end = line.Length;
        }
        string value = line.Substring(start, end - start);
        index = close == ' ' ? end : end + 1;
        return value == "-" ? null : value;
    }
}
