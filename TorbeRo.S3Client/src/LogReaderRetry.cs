/// <summary>
/// Parses a log stream into records for the inherited import task, returning them in the reverse of
/// the order they were read and reporting their order as unsorted.
/// </summary>
public class LogReaderRetry : StreamingLogImportTask {
    internal LogReaderRetry(StorageClient client, string bucket, string prefix, string destination, string pattern) : base(client, bucket, prefix, destination, pattern) {
    }
    protected override System.Collections.Generic.List<TorbeRo.Client.Log.BaseLogRecord> ParseRecords(System.IO.Stream stream) {
        System.Collections.Generic.List<TorbeRo.Client.Log.BaseLogRecord> records = new System.Collections.Generic.List<TorbeRo.Client.Log.BaseLogRecord>();
        using (StreamingDistributionLogReader reader = new StreamingDistributionLogReader(stream)) {
            TorbeRo.Client.Log.BaseLogRecord record;
            // The loop ends when ReadRecord returns null, so an empty stream yields an empty list.
            while ((record = reader.ReadRecord()) != null) {
                // Inserting at index 0 reverses read order: records A, B, C read in turn end up as
                // C, B, A.
                records.Insert(0, record);
            }
        }
        return records;
    }
    protected override LogSortOrder GetLogKind {
        get
        {
            return LogSortOrder.Unsorted;
        }
    }
}
