using System;
using System.IO;
using System.Text;

/// <summary>
/// Writes a multipart/form-data body (StorageClient.PostObject): the constructor puts the content
/// type with its boundary into the request headers, WriteField(name, value) writes a field, WriteFile(name,
/// contentType, fileName, data) a file part, and Dispose the closing boundary.
/// </summary>
internal class MultipartBodyWriter : IDisposable
{
    private readonly BinaryWriter writer;
    private readonly string boundary = "----" + Guid.NewGuid().ToString("N");

    public MultipartBodyWriter(BinaryWriter writer, CaseInsensitiveDictionary headers)
    {
        this.writer = writer;
        headers[global::HeaderNames.HeaderKey18] = "multipart/form-data; boundary=" + boundary;
    }

    public void WriteField(string name, string value)
    {
        Write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + name + "\"\r\n\r\n" + value + "\r\n");
    }

    public void WriteFile(string name, string contentType, string fileName, Stream data)
    {
        Write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + name + "\"; filename=\"" + fileName
            + "\"\r\nContent-Type: " + contentType + "\r\n\r\n");
        writer.Flush();
        data.CopyTo(writer.BaseStream);
        Write("\r\n");
    }

    public void Dispose()
    {
        Write("--" + boundary + "--\r\n");
        writer.Flush();
    }

    private void Write(string text)
    {
        writer.Write(Encoding.UTF8.GetBytes(text));
    }
}
