using System;
using TorbeRo.Base;
using TorbeRo.Client.Command;

/// <summary>
/// Upload chunk command.
/// </summary>
public abstract class UploadChunkCommand : BaseCommand
{
    /// <summary>
    /// Initializes a new instance of the <see cref="UploadChunkCommand"/> class.
    /// </summary>
    /// <param name="queue">Queue.</param>
    /// <param name="proxy">Proxy.</param>
    /// <param name="parameters">Parameters.</param>
    protected UploadChunkCommand(CommandQueue queue, CommandProxy proxy, ChunkOptions parameters) : base(queue, proxy)
    {
        this.CommandType = TorbeRo.Client.Command.CommandType.UploadChunk;
        // CommandType is assigned before the null check, but a null ChunkOptions still aborts
        // construction.
        if (parameters == null)
        {
            throw new ArgumentNullException(Local.Parameters);
        }

        this.CommandParameters = parameters;
    }

    /// <summary>
    /// Returns destination to string.
    /// </summary>
    /// <returns>String.</returns>
    public override string DestinationToString()
    {
        return base.DestinationToString();
    }

    /// <summary>
    /// Passes the storage to the base command.
    /// </summary>
    /// <param name="storage">Storage.</param>
    public override void SetStorage(StorageSystem storage)
    {
        base.SetStorage(storage);
    }

    /// <summary>
    /// Returns command parameters string representation.
    /// </summary>
    /// <returns>Command string.</returns>
    public override string ObjectToString()
    {
        return base.ObjectToString();
    }

    /// <summary>
    /// Returns source to string.
    /// </summary>
    /// <returns>Source string.</returns>
    public override string SourceToString()
    {
        // Appends the chunk index so log lines tell apart the chunks of the same file.
        return base.SourceToString() + Local.Index + this.Command.Chunk.Index;
    }

    /// <summary>
    /// Returns string representation.
    /// </summary>
    /// <returns>String.</returns>
    public override string ToString()
    {
        return base.ToString();
    }

    /// <summary>
    /// Executes command.
    /// </summary>
    protected override void Run()
    {
        // The chunk is disposed in the finally block whether the upload succeeds or throws, so it
        // cannot be reused after Run.
        try
        {
            this.Command.FileSystem.UploadChunk(this.Command.Path, this.Command.Chunk, this);
        }
        finally
        {
            // Only chunks that implement IDisposable are disposed; others are left as they are.
            if (this.Command.Chunk is IDisposable)
            {
                ((IDisposable)this.Command.Chunk).Dispose();
            }
        }
    }

    /// <summary>
    /// Gets chunk parameters.
    /// </summary>
    public ChunkOptions Command
    {
        get
        {
            return (ChunkOptions)this.CommandParameters;
        }
    }

    /// <summary>
    /// Gets data size.
    /// </summary>
    public override long Size
    {
        get
        {
            // Size is the chunk's size, not the whole file's, so progress counts per chunk.
            return this.Command.Chunk.Size;
        }
    }
}
