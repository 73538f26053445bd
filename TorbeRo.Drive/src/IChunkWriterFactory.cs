/// <summary>
/// Produces an IChunkWriter for a path; the writer is IDisposable.
/// </summary>
internal interface IChunkWriterFactory
{
    IChunkWriter CreateWriter(string path);
}
