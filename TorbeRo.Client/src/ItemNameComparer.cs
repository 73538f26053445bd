/*
 * Orders cloud nodes by Key, using culture-invariant, case-sensitive string comparison.
 */
using System.Collections.Generic;

class ItemNameComparer : IComparer<CloudNode>
{
    public int Compare(CloudNode x, CloudNode y)
    {
        return string.Compare(x.Key, y.Key, System.StringComparison.InvariantCulture);
    }
}
