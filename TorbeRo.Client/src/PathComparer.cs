/*
 * Orders cloud objects by their path segments joined with one separator string, ascending or
 * descending.
 */
using System.Collections.Generic;
using System.Linq;

internal class PathComparer : IComparer<ICloudObject> {
    private bool ascending;
    public PathComparer(bool via) {
        ascending = via;
    }

    public int Compare(ICloudObject a, ICloudObject b) {
        int num = 0;
        string s1 = string.Join(Resources2.StringTable.GetString15(), a.Settings.SplitPath());
        string s2 = string.Join(Resources2.StringTable.GetString15(), b.Settings.SplitPath());
        if (ascending) {
            // string.Compare here is culture-sensitive; descending order swaps the arguments.
            num = string.Compare(s1, s2);
        } else {
            num = string.Compare(s2, s1);
        }

        return num;
    }
}
