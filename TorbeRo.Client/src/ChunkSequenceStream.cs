/*
 * Joins numbered local part files into one stream and deletes them as it goes. OpenNext deletes
 * the previously opened part file, opens the part keyed by the next number starting at 1, and
 * returns null once Count is passed. Disposal deletes every part file and logs failures instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Resources2;

internal class ChunkSequenceStream : SegmentStreamBase
{
    private SortedList<int, UploadStatus> parts = null;
    private int currentPartNumber = 0;
    private string lastPartFilename = null;
    private string directoryName = null;

    public ChunkSequenceStream(SortedList<int, UploadStatus> p, string dName, long length) : base(length)
    {
        parts = p;
        currentPartNumber = 0;
        directoryName = dName;
    }

    protected override Stream OpenNext()
    {
        if (lastPartFilename != null)
            FileOperations.DeleteFile(lastPartFilename);

        if (++currentPartNumber <= parts.Count)
        {
            // parts is indexed by key, so keys must run from 1 to Count without gaps, or the
            // SortedList indexer throws KeyNotFoundException.
            lastPartFilename = ChunkPathBuilder.ConstructPartName(directoryName, parts[currentPartNumber].ToText());

            return new LocalFileStream(lastPartFilename, FileMode.Open);
        }
        else
            return null;
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);

        if (disposing)
        {
            foreach (UploadStatus part in parts.Values)
            {
                string partFilename = ChunkPathBuilder.ConstructPartName(directoryName, part.ToText());
                try
                {
                    FileOperations.DeleteFile(partFilename);
                }
                catch (Exception e)
                {
                    Logger.HandleException(StringTable.GetString4() + partFilename, e);
                }
            }
        }
    }
}
