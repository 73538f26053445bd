/*
 * Carries a finished inventory job and its archive records to completed subscribers. Both values
 * are set once in the constructor and can only be read afterwards.
 */
using System;
using System.Collections.Generic;

public class JobCompletedEventArgs : EventArgs
{
    InventoryRetrievalJob job;
    /// <summary>
    /// The sequence is stored as given and is not enumerated here.
    /// </summary>
    IEnumerable<ArchiveRecord> files;
    
    public JobCompletedEventArgs(InventoryRetrievalJob b, IEnumerable<ArchiveRecord> c)
    {
        this.SetFiles(c);
        this.SetJob(b);
    }
    
    public InventoryRetrievalJob GetJob()
    {
        return this.job;
    }
    
    void SetJob(InventoryRetrievalJob b)
    {
        this.job = b;
    }
    
    public IEnumerable<ArchiveRecord> GetFiles()
    {
        return this.files;
    }
    
    void SetFiles(IEnumerable<ArchiveRecord> b)
    {
        this.files = b;
    }
}
