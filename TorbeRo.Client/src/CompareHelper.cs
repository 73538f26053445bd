/*
 * Decides the sync action for a left/right pair of file states. ApplyCompareRules first drops
 * pairs caught by the filter. It then lets a file that has already loaded its time win over a
 * newer cloud-stored counterpart, compares second-truncated modification times, and on a tie may
 * compare etag strings. GetCompareAction maps the sync direction, the DeleteOnTarget setting and a
 * flag to an action without looking at times.
 */
using System;
using TorbeRo.Base;
using TorbeRo.Base.FileSystem;
using TorbeRo.Client.Compare;
using TorbeRo.Client.Options;

public static class CompareHelper
{
    internal static CompareAction GetCompareAction(ComparisonSession b, SyncSettings c, bool d)
    {
        if (IsFiltered(b, c))
        {
            return CompareAction.Filtered;
        }
        CompareAction result = CompareAction.None;
        // Example: LeftToRight with d false gives LeftToRight, and with d true gives Delete or
        // None. In Bidirection, DeleteOnTarget yields Delete whatever d is. Any other direction
        // value leaves None.
        switch (c.Direction)
        {
            case CompareDirection.RightToLeft:
                if (d)
                {
                    result = CompareAction.RightToLeft;
                }
                else
                {
                    result = (c.DeleteOnTarget ? CompareAction.Delete : CompareAction.None);
                }
                break;
            case CompareDirection.LeftToRight:
                if (!d)
                {
                    result = CompareAction.LeftToRight;
                }
                else
                {
                    result = (c.DeleteOnTarget ? CompareAction.Delete : CompareAction.None);
                }
                break;
            case CompareDirection.Bidirection:
                if (d)
                {
                    result = (c.DeleteOnTarget ? CompareAction.Delete : CompareAction.RightToLeft);
                }
                else
                {
                    result = (c.DeleteOnTarget ? CompareAction.Delete : CompareAction.LeftToRight);
                }
                break;
        }
        return result;
    }

    internal static ComparisonSession CreateEqualItem(FileState b, FileState c, SyncSettings d, string e)
    {
        // Starts the session as Equals, so a later hash match, which returns the session
        // untouched, keeps Equals.
        ComparisonSession param = new ComparisonSession(b, c, CompareAction.Equals, e);
        return ApplyCompareRules(param, d);
    }

    public static CompareAction CompareStates(FileState b, FileState c)
    {
        // Returns None if either side has no file or has not yet loaded its time. IsFolder reports
        // that loaded flag, not a folder check.
        if (b.Target() == null || c.Target() == null)
        {
            return CompareAction.None;
        }
        if (!b.IsFolder() || !c.IsFolder())
        {
            return CompareAction.None;
        }
        if (b.ModifiedTime() == c.ModifiedTime())
        {
            return CompareAction.Equals;
        }
        return CompareAction.NotEquals;
    }

    public static bool IsFiltered(ComparisonSession b, SyncSettings c)
    {
        // The filter applies only when FilterOn is set, and a skip on either side filters the
        // whole pair.
        if (c.Filter.FilterOn)
        {
            if (IsSkipped(c.Filter, b.Left, b.Listing) || IsSkipped(c.Filter, b.Right, b.Listing))
            {
                return true;
            }
        }
        return false;
    }

    private static bool IsSkipped(SyncFilter b, FileState c, PathKey d)
    {
        // A side with no file is never skipped.
        if (c.Target() == null)
        {
            return false;
        }
        if (!d.IsEmpty())
        {
            // Normalises both separators and drops empty parts, e.g. "\\a//b\\c/" becomes
            // ["a","b","c"].
            string[] array = d.Value().Replace('\\', '/').Split(new char[]
            {
                '/'
            }, StringSplitOptions.RemoveEmptyEntries);
            if (b.SkipByFoldersName(array))
            {
                return true;
            }
        }
        return b.SkipByFileName(c.Target().Name);
    }

    internal static ComparisonSession ApplyCompareRules(ComparisonSession b, SyncSettings c)
    {
        if (IsFiltered(b, c))
        {
            b.Comparison = CompareAction.Filtered;
            return b;
        }
        // IsFolder is checked first, so this branch runs only when Right's time was already
        // loaded. It compares that truncated time with the Left file's own ModifiedTime.
        if (b.Right.IsFolder() && b.Left.IsCloudStorage() && b.Right.ModifiedTime() > b.Left.Target().ModifiedTime)
        {
            // A newer right side copies right-to-left unless the direction is LeftToRight, which
            // only marks it NotEquals.
            b.Comparison = (c.Direction == CompareDirection.LeftToRight) ? CompareAction.NotEquals : CompareAction.RightToLeft;
            return b;
        }
        if (b.Left.IsFolder() && b.Right.IsCloudStorage() && b.Left.ModifiedTime() > b.Right.Target().ModifiedTime)
        {
            b.Comparison = (c.Direction == CompareDirection.RightToLeft) ? CompareAction.NotEquals : CompareAction.LeftToRight;
            return b;
        }
        DateTime dateTime = b.Left.ModifiedTime();
        DateTime dateTime2 = b.Right.ModifiedTime();
        // Both times are truncated to whole seconds, so 10:00:05.900 and 10:00:05.100 compare
        // equal and fall through to the hash or Equals branches.
        if (dateTime > dateTime2)
        {
            b.Comparison = (c.Direction == CompareDirection.RightToLeft) ? CompareAction.NotEquals : CompareAction.LeftToRight;
        }
        else if (dateTime < dateTime2)
        {
            b.Comparison = (c.Direction == CompareDirection.LeftToRight) ? CompareAction.NotEquals : CompareAction.RightToLeft;
        }
        else if (c.UseMD5)
        {
            // Compressed or encrypted sides skip the hash check and count as equal.
            if (b.Left.IsPlaceholder() || b.Right.IsPlaceholder())
            {
                b.Comparison = CompareAction.Equals;
            }
            else
            {
                string text = b.Left.Md5Hash();
                string hash = b.Right.Md5Hash();
                bool flag = false;
                // If either hash is null, flag stays false and the pair becomes Equals.
                if (text != null && hash != null)
                {
                    if (string.Equals(text, hash, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // A case-insensitive match returns the session with its current Comparison
                        // unchanged.
                        return b;
                    }
                    flag = true;
                }
                if (flag)
                {
                    // On a hash mismatch, LeftToRight and RightToLeft copy in their own direction,
                    // while Bidirection only marks NotEquals.
                    if (c.Direction == CompareDirection.LeftToRight)
                    {
                        b.Comparison = CompareAction.LeftToRight;
                    }
                    else
                    {
                        b.Comparison = (c.Direction == CompareDirection.RightToLeft) ? CompareAction.RightToLeft : CompareAction.NotEquals;
                    }
                }
                else if (b.Comparison != CompareAction.Equals)
                {
                    b.Comparison = CompareAction.Equals;
                }
            }
        }
        else if (b.Comparison != CompareAction.Equals)
        {
            b.Comparison = CompareAction.Equals;
        }
        return b;
    }

    public const char PathSeparator = '/';
}
