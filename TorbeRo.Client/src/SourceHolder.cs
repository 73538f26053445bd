/*
 * Operation parameters holding one HeaderSet, set by the constructor and read through GetOwner.
 */
using TorbeRo.Client.Command;

public class SourceHolder : OperationParams
{
    public HeaderSet GetOwner()
    {
        return owner;
    }

    private void SetOwner(HeaderSet a)
    {
        owner = a;
    }

    private HeaderSet owner;

    public SourceHolder(HeaderSet a)
    {
        SetOwner(a);
    }
}
