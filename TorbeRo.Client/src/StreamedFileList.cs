/*
 * File list parameters that also carry a content stream; GetOwner here returns that stream, hiding
 * FileListInfo.GetOwner.
 */
using System.IO;
using System.Security.Cryptography;

public class StreamedFileList : FileListInfo {
    private Stream m_data;

    public Stream GetOwner() {
        return this.m_data;
    }

    public void SetContentStream(Stream value) {
        this.m_data = value;
    }

    public StreamedFileList()
        : base() {
    }
}
