/// <summary>
/// Extends the file operations with reads and writes of a byte buffer at a position, plus length
/// and allocation setters.
/// </summary>
public interface IContentStream : IFileOperations
{
    int Read(byte[] buffer, int count, long position);

    void Write(byte[] buffer, int count, long position);

    void SetLength(long length);

    void SetAllocation(long size);
}
