/*
 * Opens the document's content stream and accepts a last-modified time.
 */
using System;
using System.IO;

public interface IDocumentSource
{
    Stream OpenStream();
    void SetLastModified(DateTime lastModified);
}
