/*
 * Exposes a remote SFTP file as a readable stream of known length. The constructor installs a
 * MemoryBuffer as the sink, and WriteToStream downloads the file through a pooled session, passing
 * the bytes through a decompressing stream and a transform stream into that sink.
 */
using System.IO;


public class SftpDownloadStream : CloudStreamBase
{
    private SftpFileSystem cloudInstance;
    private string savePath;

    /// <summary>
    /// Reports the size given to the constructor, not a count of bytes read.
    /// </summary>
    public override long Length
    {
        get { return length; }
    }

    private long length;

    public SftpDownloadStream(SftpFileSystem cloudInstance, string savePath, long length, CancelToken cancelable)
        : base((Stream)null, cancelable)
    {
        this.cloudInstance = cloudInstance;
        this.savePath = savePath;
        this.length = length;

        MemoryBuffer sink = new MemoryBuffer();
        sink.AddRef(this);
        this.sink = sink;
        this.abortable = cancelable;
    }

    protected override void WriteToStream()
    {
        using (SftpSession session = SessionFactory.GetInstance().Get(cloudInstance))
            using (Stream a = new TransformStream(sink, null, TransformOptions.ForWrite()))
                using (Stream b = new CompressionStream(a, CompressionMode.Decompress, true))
                {
                    session.Download(savePath, b, abortable);
                }
    }

    public override void Flush()
    {
    }

}
