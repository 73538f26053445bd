/*
 * Parameters for a file listing: public fileNames and path fields, plus a name and a size that
 * starts at zero.
 */
using System.Collections.Generic;


public class FileListInfo : OperationParams
{
    public IEnumerable<string> fileNames;
    public string path;

    private string fileName;
    private long m_dataLength;

    public FileListInfo()
    {
        this.SetSize(0L);
    }

    /// <summary>
    /// Returns the name set by SetName, hiding OperationParams.GetOwner for references typed as
    /// FileListInfo.
    /// </summary>
    public string GetOwner()
    {
        return this.fileName;
    }

    public void SetName(string value)
    {
        this.fileName = value;
    }

    public long GetSize()
    {
        return this.m_dataLength;
    }

    public void SetSize(long value)
    {
        this.m_dataLength = value;
    }
}
