/*
 * Tracks the upload state of each chunk in a chunked upload and saves it with XmlSerializer.
 * Callers mark chunks pending, uploaded or failed. After each upload or failure the lowest settled
 * entries are trimmed, so the map keeps only an active window and every index below its first
 * entry counts as done. Failed chunks trimmed this way move to FailedChunks, and Complete puts
 * them back as Force entries before the next request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace TorbeRo.AzureClient.Azure {
/// <summary>
/// Collection of chunks status
/// </summary>
public class ChunkManifest
{
    /// <summary>
    /// Serialized form of the entries. When null, it is built from realSortedChunks the first time
    /// Chunks is read.
    /// </summary>
    private List<ChunkEntry> chunks;
    /// <summary>
    /// Working copy, keyed and ordered by chunk index. All the state logic reads and writes this;
    /// when null, it is built from chunks on first access.
    /// </summary>
    private SortedList<Int32, ChunkEntry> realSortedChunks;
    private List<Int32> failedChunks;
    private Int64 chunkSize;

    /// <summary>
    /// Size of chunk
    /// </summary>
    [XmlElement("ChunkSize")]
    public Int64 ChunkSize
    {
        get
        {
            return chunkSize;
        }
        set
        {
            this.chunkSize = value;
        }
    }

    /// <summary>
    /// List of chunks statuses
    /// </summary>
    [XmlArray("Chunks")]
    [XmlArrayItem("c", typeof(ChunkEntry))]
    public List<ChunkEntry> Chunks
    {
        get
        {
            // The list is filled from the map only when no list exists yet, so later map changes
            // do not reach a list already returned.
            if (chunks == null)
            {
                chunks = new List<ChunkEntry>();
                if (realSortedChunks != null)
                    chunks.AddRange(realSortedChunks.Values);
            }

            return chunks;
        }
        set
        {
            chunks = value;
        }
    }

    [XmlIgnore]
    public SortedList<Int32, ChunkEntry> ChunkMap
    {
        get
        {
            if (realSortedChunks == null)
            {
                realSortedChunks = new SortedList<Int32, ChunkEntry>();
                if (chunks != null)
                {
                    foreach (var chunk in chunks)
                    {
                        // SortedList.Add throws on a duplicate key, so deserialized entries must
                        // have distinct Index values.
                        realSortedChunks.Add(chunk.Index, chunk);
                    }
                }
            }

            return realSortedChunks;
        }
        set
        {
            realSortedChunks = value;
        }
    }

    /// <summary>
    /// List of failed chunks (if we uploaded them without committing (for example during put block list) )
    /// </summary>
    [XmlArray("FailedChunks")]
    [XmlArrayItem("c", typeof(Int32))]
    public List<Int32> FailedChunks
    {
        get
        {
            return failedChunks;
        }
        set
        {
            failedChunks = value;
        }
    }


    public ChunkManifest()
    {
        FailedChunks = new List<Int32>();
    }

    public ChunkManifest(Int64 chunkSize)
        : this()
    {
        ChunkSize = chunkSize;
    }


    /// <summary>
    /// Removes settled entries from the front. For example, with {3:Skip, 4:Force, 5:Unknown} and
    /// removeFailed true, 3 is dropped, 4 moves to FailedChunks and is dropped, and the loop stops
    /// at the unsettled 5. With removeFailed false it stops at 4.
    /// </summary>
    private void CheckHigherThanMin(bool removeFailed)
    {
        // Count > 1 keeps at least one entry, so the lowest index stays known to GetState and
        // CheckMin.
        while (ChunkMap.Count > 1 && ChunkMap.Values[0].IsSettled())
        {
            var chunk = ChunkMap.Values[0];

            String chunkStatus;
            if (chunk.State == UploadMode.Force )
            {
                chunkStatus = Localization.ServiceNames.ChunkStatusFailed;
            }
            else if(chunk.State == UploadMode.Skip )
            {
                chunkStatus = Localization.ServiceNames.ChunkStatusFinished;                                
            }
            else
            {
                throw new Exception(String.Format(Localization.ServiceNames.UnexpectedChunkStatus, chunk.State ));
            }


            Boolean canRemove = true;
            if (chunk.State == UploadMode.Force )
            {
                // Removing a Force entry is allowed only if its index is recorded in FailedChunks,
                // so the failure is not lost.
                if (removeFailed)
                {
                    Logger.Info(Localization.ServiceNames.ChunkMovedToFailed, chunk.Index);
                    FailedChunks.Add(chunk.Index);
                }
                else
                {
                    canRemove = false;
                }
            }

            if (!canRemove)
                break;

            Logger.Info(Localization.ServiceNames.ChunkRemovedFromHistory, chunk.Index, chunkStatus);

            ChunkMap.RemoveAt(0);
        }
    }

    private void CheckMin(int chunk)
    {
        // Indexes below the first entry are already reported as Skip by GetState, so marking one
        // of them is rejected.
        if (ChunkMap.Count > 0 && chunk < ChunkMap.Values[0].Index)
        {
            throw new Exception(Localization.ServiceNames.ChunkBelowMinimum);
        }
    }

    /// <summary>
    /// Prepare history for new request. Remove uploaded and submitted chunks from history.
    /// </summary>
    public void Complete()
    {
        //To this one - mark it as already complete
        if (ChunkMap.Count > 0)
        {
            // Example: with map {5:Unknown} and FailedChunks [2], indexes 0 to 4 become Skip, then
            // 2 becomes Force. Trimming drops 0 and 1 and stops at 2, so GetState(0) is Skip,
            // GetState(2) is Force, 3 and 4 are Skip, and 5 is Unknown.
            var first = ChunkMap.Values[0].Index;
            for (var i = 0; i < first; i++)
            {
                ChunkMap[i] = new ChunkEntry(i, UploadMode.Skip);
            }
        }

        // The indexer setter adds a missing key or overwrites an existing one, replacing any Skip
        // filled in above.
        foreach (var chunk in this.FailedChunks)
        {
            ChunkMap[chunk] = new ChunkEntry(chunk, UploadMode.Force);
        }
        this.FailedChunks.Clear();

        // false keeps the re-added Force entries in the map, so GetState reports them as Force
        // instead of moving them straight back to FailedChunks.
        CheckHigherThanMin(false);
    }

    /// <summary>
    /// Get chunk status
    /// </summary>
    /// <param name="number">Chunk number</param>
    /// <returns></returns>
    public UploadMode GetState(int number)
    {
        // An empty map, an index above the last entry, or a gap between entries all give Normal.
        // Any index below the first entry gives Skip.
        if (ChunkMap.Count == 0)
            return UploadMode.Normal;

        if (number < ChunkMap.Values[0].Index)
            return UploadMode.Skip;

        if (number > ChunkMap.Values[ChunkMap.Count - 1].Index)
            return UploadMode.Normal;

        if (!ChunkMap.ContainsKey(number))
        {
            return UploadMode.Normal;
        }
        else
        {
            return ChunkMap[number].State;
        }
    }

    /// <summary>
    /// Mark chunk as request
    /// </summary>
    /// <param name="number">Chunk number</param>
    public void MarkPending(int number)
    {
        CheckMin(number);

        Logger.Info(Localization.ServiceNames.ChunkRequested, number);

        // Overwrites any earlier entry for this index, including a settled one.
        ChunkMap[number] = new ChunkEntry(number, UploadMode.Unknown);
    }

    /// <summary>
    /// Mark chunk as finished
    /// </summary>
    /// <param name="number">Chunk number</param>
    public void MarkUploaded(int number)
    {
        CheckMin(number);

        Logger.Info(Localization.ServiceNames.ChunkFinished, number);

        ChunkMap[number] = new ChunkEntry(number, UploadMode.Skip);

        // The new Skip may let the front of the map be trimmed; failed entries met there move to
        // FailedChunks.
        CheckHigherThanMin(true);
    }

    /// <summary>
    /// Mark chunk as failed or waiting for commit/failed commit.
    /// </summary>
    /// <param name="number">Chunk number</param>
    public void MarkFailed(int number)
    {
        CheckMin(number);

        Logger.Info(Localization.ServiceNames.ChunkFailed, number);

        // The indexer getter throws KeyNotFoundException if the chunk was never added, so a chunk
        // must be marked pending before it is marked failed. The existing entry is changed in
        // place.
        ChunkMap[number].State = UploadMode.Force;

        CheckHigherThanMin(true);
    }
}

/// <summary>
/// Chunk upload status
/// </summary>
public class ChunkEntry
{
    private int number;
    private UploadMode status;

    /// <summary>
    /// Chunk number
    /// </summary>
    [XmlElement("n")]
    public int Index
    {
        get { return number; }
        set { number = value; }
    }

    /// <summary>
    /// Status of chunk (failed, finished, requested, not requested)
    /// </summary>
    [XmlElement("s")]
    public UploadMode State
    {
        get { return status; }
        set { status = value; }
    }

    /// <summary>
    /// XmlSerializer needs a parameterless constructor to create entries while deserializing.
    /// </summary>
    public ChunkEntry()
    {
    }

    public ChunkEntry(int number, UploadMode status)
    {
        this.Index = number;
        this.State = status;            
    }

    /// <summary>
    /// Indicates is chunk done processing
    /// </summary>
    /// <returns></returns>
    public Boolean IsSettled()
    {
        // Only Skip and Force count as settled, so only they can be trimmed from the front of
        // ChunkManifest.
        return status == UploadMode.Skip || status == UploadMode.Force;
    }

    /// <summary>
    /// To String.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        return String.Format(Localization.ServiceNames.ChunkEntryFormat, Index, State);
    }
}
}
