/*
 * Copy settings carrying a source Stream fixed at construction and a UTC timestamp that starts at
 * construction time and can be changed through SetCreatedUtc.
 */
using System;
using System.IO;

public class StreamSourceInfo : CopySettings {
    private DateTime lastModified;
    private Stream stream;

    public DateTime GetCreatedUtc() {
        return this.lastModified;
    }

    public void SetCreatedUtc(DateTime value) {
        this.lastModified = value;
    }

    public Stream GetStream() {
        return this.stream;
    }

    private void SetStream(Stream value) {
        this.stream = value;
    }

    public StreamSourceInfo(Stream _Stream) {
        this.SetStream(_Stream);
        this.SetCreatedUtc(DateTime.UtcNow);
    }
}
