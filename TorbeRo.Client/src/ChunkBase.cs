/// <summary>
/// Empty abstract base with a protected constructor, so only subclasses create instances.
/// </summary>
public abstract class ChunkBase
{
    protected ChunkBase()
    {
    }
}
