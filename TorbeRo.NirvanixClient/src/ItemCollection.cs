/// <summary>
/// One portion of a folder listing as the folder publishes it: the items, and whether it is the
/// listing's last portion.
/// </summary>
public class ItemCollection : PortionEventArgs
{
    private readonly bool m_isLast;

    public ItemCollection(CloudNode[] items, bool isLast)
        : base(items)
    {
        m_isLast = isLast;
    }

    /// <summary>
    /// True for the last portion; the listing stops after it.
    /// </summary>
    public bool IsLast()
    {
        return m_isLast;
    }
}
