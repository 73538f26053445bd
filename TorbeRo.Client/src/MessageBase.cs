/// <summary>
/// Abstract base for message kinds; it declares no members, and subclasses supply ToString.
/// </summary>
public abstract class MessageBase
{
    protected MessageBase()
    {
    }
}
