using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using App.Text;

/// <summary>
/// Drive paths: rooted at "\" with backslashes between the parts. Comparisons ignore case.
/// </summary>
internal static class PathUtil
{
    private const string Separator = "\\";

    public static string Combine(string directory, string name)
    {
        if (string.IsNullOrEmpty(directory) || directory.EndsWith(Separator))
        {
            return directory + name;
        }
        return directory + Separator + name;
    }

    public static bool IsSame(string first, string second)
    {
        return Relate(first, second, StringComparison.OrdinalIgnoreCase) == SyncMode.Off;
    }

    /// <summary>
    /// True when the second path is the first or lies below it.
    /// </summary>
    public static bool IsNested(string first, string second)
    {
        return IsWithin(second, first);
    }

    /// <summary>
    /// True when the first path is the second or lies below it.
    /// </summary>
    public static bool IsWithin(string first, string second)
    {
        SyncMode relation = Relate(first, second, StringComparison.OrdinalIgnoreCase);
        return relation == SyncMode.Off || relation == SyncMode.Scheduled || relation == SyncMode.Continuous;
    }

    /// <summary>
    /// Where the second path stands to the first: Off the same path, Scheduled the first's parent,
    /// Continuous a folder further above it, OnDemand an item right below it, Mirrored an item
    /// further below it, Manual none of these.
    /// </summary>
    public static SyncMode Relate(string first, string second, StringComparison comparison)
    {
        if (first == null || second == null)
        {
            return SyncMode.Manual;
        }
        string[] a = Split(first);
        string[] b = Split(second);
        int common = Math.Min(a.Length, b.Length);
        for (int i = 0; i < common; i++)
        {
            if (!string.Equals(a[i], b[i], comparison))
            {
                return SyncMode.Manual;
            }
        }
        int depth = a.Length - b.Length;
        if (depth == 0)
        {
            return SyncMode.Off;
        }
        if (depth == 1)
        {
            return SyncMode.Scheduled;
        }
        if (depth > 1)
        {
            return SyncMode.Continuous;
        }
        return depth == -1 ? SyncMode.OnDemand : SyncMode.Mirrored;
    }

    /// <summary>
    /// True when the name matches the mask: '*' stands for any run of characters and '?' for one.
    /// No mask, or the store's whole-folder name, matches every name.
    /// </summary>
    public static bool Match(string name, string mask)
    {
        if (string.IsNullOrEmpty(mask) || mask == Resources.StringTable.GetString68() || mask == "*" || mask == "*.*")
        {
            return true;
        }
        string pattern = "^" + Regex.Escape(mask).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
        return Regex.IsMatch(name ?? string.Empty, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
    }

    private static string[] Split(string path)
    {
        return path.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
    }
}

/// <summary>
/// Waiting for several handles at once.
/// </summary>
internal static class MultiWaitHandle
{
    /// <summary>
    /// Waits until every handle is set, at most timeout milliseconds in all (-1: no limit); true
    /// when all were set in time.
    /// </summary>
    public static bool WaitAll(IList<WaitHandle> handles, int timeout)
    {
        DateTime end = DateTime.UtcNow.AddMilliseconds(timeout);
        foreach (WaitHandle handle in handles)
        {
            int left = timeout < 0 ? -1 : (int)Math.Max(0, (end - DateTime.UtcNow).TotalMilliseconds);
            if (!handle.WaitOne(left))
            {
                return false;
            }
        }
        return true;
    }
}
