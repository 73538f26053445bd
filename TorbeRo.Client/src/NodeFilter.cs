/*
 * An empty type with no state, passed to StorageNode.QueryChildren.
 */
using TorbeRo.Client.IO;

public class NodeFilter
{
    public NodeFilter()
    {
    }
}
