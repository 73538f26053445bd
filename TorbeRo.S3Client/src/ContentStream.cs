/*
 * Pairs a stream with its content length; both are set once through private setters in the
 * constructor and read back through public getter methods.
 */
using System.IO;

public class ContentStream
{
    private Stream source;
    private long size;
    public ContentStream(Stream stream, long responseContentLength)
    {
        Source(stream);
        Size(responseContentLength);
    }

    public Stream Source()
    {
        return source;
    }

    private void Source(Stream value)
    {
        source = value;
    }

    public long Size()
    {
        return size;
    }

    private void Size(long value)
    {
        size = value;
    }

}
