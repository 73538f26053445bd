/*
 * Holds a web response together with its content stream and the request that produced it, and can
 * load the content into a byte array once so it can be read again. BufferContent fills that array
 * under a lock and disposes the stream; ContentStream and ReadText then serve from the array.
 * Close2 and Dispose close the response.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using TorbeRo.Base.HttpUtil.Light;

public class HttpResponseWrapper : IDisposable
{
    public WebResponse Response
    {
        get { return this.response; }
        private set { this.response = value; }
    }
    private Stream stream;
    private byte[] buffer;
    private string text;
    private WebResponse response;
    private WebRequest request;
    private object syncRoot = new object();

    public Stream ContentStream
    {
        get
        {
            lock (syncRoot)
            {
                if (buffer != null)
                {
                    return new MemoryStream(buffer, false);
                }
            }
            // A seekable stream is buffered so each caller gets its own read-only MemoryStream; a
            // stream that cannot seek is returned itself and can be read only once.
            if (stream.CanSeek)
            {
                BufferContent();
                return new MemoryStream(buffer, false);
            }
            return stream;
        }
    }

    public WebRequest Request
    {
        get { return this.request; }
        private set { this.request = value; }
    }

    public HttpResponseWrapper(WebResponse response, Stream responseStream, WebRequest request)
    {
        Response = response;
        stream = responseStream;
        Request = request;
    }

    public string ReadText()
    {
        if (this.text == null)
        {
            BufferContent();
            // Decoded as UTF-8 whatever charset the response declares, and cached, so later calls
            // return the same string.
            this.text = Encoding.UTF8.GetString(buffer);
        }
        return this.text;
    }

    private void BufferContent()
    {
        lock (this.syncRoot)
        {
            if (this.buffer == null)
            {
                if (this.stream.CanSeek)
                {
                    // Rewinds so that a seekable stream that was partly read is still buffered
                    // from its start.
                    this.stream.Position = 0L;
                }
                // Copies in 512-byte chunks into a MemoryStream, then into an array of exact
                // length; the using disposes the source stream afterwards.
                byte[] array = new byte[512];
                using (MemoryStream memoryStream = new MemoryStream(512))
                {
                    using (Stream contentStream = this.stream)
                    {
                        int count;
                        while ((count = contentStream.Read(array, 0, 512)) > 0)
                        {
                            memoryStream.Write(array, 0, count);
                        }
                        memoryStream.Position = 0L;
                        this.buffer = new byte[memoryStream.Length];
                        memoryStream.Read(this.buffer, 0, this.buffer.Length);
                    }
                }
            }
        }
    }

    public void Close2()
    {
        Response.Close();
    }

    public void Dispose()
    {
        Close2();
    }

    /// <summary>
    /// Reading the text buffers and consumes the stream, so later ContentStream calls serve copies
    /// of the buffer.
    /// </summary>
    public override string ToString()
    {
        return this.ReadText();
    }
}
