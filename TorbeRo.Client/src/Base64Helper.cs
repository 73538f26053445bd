using System;
using System.IO;

/// <summary>
/// The client's stream, path and value helpers. It is the utility class 003 holds as
/// CollectionHelper, under the name this part's files call it by: what CollectionHelper has is
/// handed on to it; the stream copies here also report their progress to the token.
/// </summary>
public static class Base64Helper
{
    private const int BufferSize = 65536;

    public static bool IsOneOf(object value, params object[] candidates)
    {
        return CollectionHelper.IsOneOf(value, candidates);
    }

    public static bool A(object value, params object[] candidates)
    {
        return CollectionHelper.IsOneOf(value, candidates);
    }

    /// <summary>
    /// Copies the rest of source into target. The token, when given, stops the copy once cancelled
    /// (OperationCanceledException) and gets each block's length as progress.
    /// </summary>
    public static void A(Stream source, Stream target, CancelToken token, bool flush)
    {
        byte[] buffer = new byte[BufferSize];
        int count;
        while ((count = source.Read(buffer, 0, buffer.Length)) > 0)
        {
            if (token != null && token.IsCancelled())
            {
                throw new OperationCanceledException();
            }
            target.Write(buffer, 0, count);
            if (token != null)
            {
                token.AddProgress(count);
            }
        }
        if (flush)
        {
            target.Flush();
        }
    }

    public static void A(Stream source, Stream target, CancelToken token)
    {
        A(source, target, token, false);
    }

    public static void Copy(Stream source, Stream target, CancelToken token, bool flush)
    {
        A(source, target, token, flush);
    }

    /// <summary>
    /// Moves count bytes inside the stream from one offset to another and leaves the position
    /// after the moved block.
    /// </summary>
    public static void A(Stream stream, long fromOffset, long toOffset, long count, CancelToken token)
    {
        byte[] buffer = new byte[BufferSize];
        long done = 0;
        while (done < count)
        {
            if (token != null && token.IsCancelled())
            {
                throw new OperationCanceledException();
            }
            int chunk = (int)Math.Min(buffer.Length, count - done);
            stream.Position = fromOffset + done;
            int read = CollectionHelper.ReadStream(stream, buffer, 0, chunk);
            if (read == 0)
            {
                break;
            }
            stream.Position = toOffset + done;
            stream.Write(buffer, 0, read);
            done += read;
        }
        stream.Position = toOffset + done;
    }

    public static int ReadFully(Stream stream, byte[] buffer, int offset, int count)
    {
        return CollectionHelper.ReadStream(stream, buffer, offset, count);
    }

    public static int Read(Stream stream, byte[] buffer, int offset, int count)
    {
        return CollectionHelper.ReadStream(stream, buffer, offset, count);
    }

    /// <summary>
    /// Joins a parent path and a name with one separator: the one the parent already uses.
    /// </summary>
    public static string CombinePath(string parent, string name)
    {
        if (string.IsNullOrEmpty(parent))
        {
            return name;
        }
        if (string.IsNullOrEmpty(name))
        {
            return parent;
        }
        char last = parent[parent.Length - 1];
        if (last == '/' || last == '\\')
        {
            return parent + name.TrimStart('/', '\\');
        }
        char separator = parent.IndexOf('\\') >= 0 && parent.IndexOf('/') < 0 ? '\\' : '/';
        return parent + separator + name.TrimStart('/', '\\');
    }

    public static string Encode(byte[] data)
    {
        return data == null ? null : Convert.ToBase64String(data);
    }

    public static byte[] FromBase64(string text)
    {
        return string.IsNullOrEmpty(text) ? new byte[0] : Convert.FromBase64String(text);
    }

    /// <summary>
    /// URL-encodes each part of a path, keeping the slashes.
    /// </summary>
    public static string I(string path)
    {
        string[] parts = (path ?? string.Empty).Split('/');
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i] = Uri.EscapeDataString(parts[i]);
        }
        return string.Join("/", parts);
    }

    /// <summary>
    /// CRC-32 (IEEE) of the rest of the stream.
    /// </summary>
    public static uint ComputeCrc(Stream stream)
    {
        uint crc = 0xFFFFFFFF;
        byte[] buffer = new byte[BufferSize];
        int read;
        while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
        {
            for (int i = 0; i < read; i++)
            {
                crc ^= buffer[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
        }
        return ~crc;
    }
}
