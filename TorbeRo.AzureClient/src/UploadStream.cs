using System;
using System.IO;
using CancellationToken = CancelToken;
using ETagValue = ChunkRange;
using HeaderCollection = CaseInsensitiveDictionary;
using StorageResponse = ApiResponse;
using StorageStatus = HttpStatusInfo;

/// <summary>
/// A piece of work that is started explicitly.
/// </summary>
public interface IDoWork
{
    void DoWork();
}

/// <summary>
/// The content of one blob as a forward-only stream. DoWork sends the read request; reads then come
/// from the reply's body and Headers holds the reply's headers. A reply other than OK or Partial
/// Content leaves the stream empty, and the caller judges the failure from its own reply. The
/// compression level applies to uploads only, so a read does not use it.
/// </summary>
public class UploadStream : Stream, IDoWork
{
    private readonly BlobStorageClient m_client;
    private readonly string m_container;
    private readonly string m_blobKey;
    private readonly ETagValue m_range;
    private readonly bool m_useCompression;
    private readonly CancellationToken m_token;
    private Stream m_content = Stream.Null;
    private HeaderCollection m_headers = new HeaderCollection(false);
    private long m_position;

    public UploadStream(BlobStorageClient client, string container, string blobKey, int compressionLevel, ETagValue range, bool useCompression, CancellationToken token)
    {
        m_client = client;
        m_container = container;
        m_blobKey = blobKey;
        m_range = range;
        m_useCompression = useCompression;
        m_token = token;
    }

    void IDoWork.DoWork()
    {
        StorageResponse response = m_client.RestClient.GetBlobIfModified(m_client.RequestStyle, m_container, m_blobKey, m_range, m_useCompression, m_token);
        m_headers = response.Headers;
        if (response.Status == StorageStatus.Ok || response.Status == StorageStatus.PartialContent)
        {
            m_content = response.GetStream();
        }
    }

    public HeaderCollection Headers
    {
        get { return m_headers; }
    }

    public override bool CanRead
    {
        get { return true; }
    }

    public override bool CanSeek
    {
        get { return false; }
    }

    public override bool CanWrite
    {
        get { return false; }
    }

    public override long Length
    {
        get { throw new NotSupportedException(); }
    }

    public override long Position
    {
        get { return m_position; }
        set { throw new NotSupportedException(); }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        int read = m_content.Read(buffer, offset, count);
        m_position += read;
        return read;
    }

    public override void Flush()
    {
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new NotSupportedException();
    }

    public override void SetLength(long value)
    {
        throw new NotSupportedException();
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        throw new NotSupportedException();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            m_content.Dispose();
        }
        base.Dispose(disposing);
    }
}
