/*
 * Queue command built from a sequence of objects, keeping only the ComparisonSession items. Policy
 * and Target come from the first item's left and right Source folders, so both are null when there
 * are no items. Their setters do nothing. IsEnabled returns false, Path returns null, and
 * SetEnabled and SetPath ignore their input. The remaining members store and return values.
 */
using System.Collections;
using System.Collections.Generic;
using TorbeRo.Client.Command;
using System;


public class SyncCommand2 : IQueueCommand
{
    public SyncCommand2(CommandType b, IEnumerable<ObjectBase> c)
    {
        SetCommandKind(b);
        items = new List<ComparisonSession>();
        // A null sequence gives an empty list, and objects that are not sessions are dropped.
        if (c != null)
        {
            foreach (ObjectBase comparison in c)
            {
                ComparisonSession session = comparison as ComparisonSession;
                if (session != null)
                {
                    items.Add(session);
                }
            }
        }
    }

    public bool HasItems()
    {
        // Also guards against a null list set through SetItems.
        return items != null && 0 < items.Count;
    }

    public IList Items()
    {
        return items;
    }

    public void SetItems(IList b)
    {
        // Throws InvalidCastException for any IList that is not a List<ComparisonSession>. Null is
        // accepted and makes HasItems false.
        items = (List<ComparisonSession>)b;
    }

    public CommandType CommandKind()
    {
        return commandKind;
    }

    public void SetCommandKind(CommandType b)
    {
        commandKind = b;
    }

    public StorageFolder Policy()
    {
        if (HasItems())
        {
            // Example: with items [s1, s2], Policy returns s1.Left.Source() and Target returns
            // s1.Right.Source().
            ComparisonSession session = items[0];
            return session.Left.Source();
        }
        return null;
    }

    public void SetPolicy(StorageFolder b)
    {
    }

    public StorageFolder Target()
    {
        if (HasItems())
        {
            ComparisonSession session = items[0];
            return session.Right.Source();
        }
        return null;
    }

    public void SetTarget(StorageFolder b)
    {
    }

    public object Tag()
    {
        return this.tag;
    }

    public void SetTag(object b)
    {
        this.tag = b;
    }

    public string Name()
    {
        return this.name;
    }

    public void SetName(string b)
    {
        this.name = b;
    }

    public CommandQueueManager Condition()
    {
        return this.condition;
    }

    public void SetCondition(CommandQueueManager b)
    {
        this.condition = b;
    }

    public bool IsEnabled()
    {
        return false;
    }

    public void SetEnabled(bool b)
    {
    }

    /// <summary>
    /// Returns the CancelToken stored through Result.
    /// </summary>
    public CancelToken Timestamp()
    {
        return this.result;
    }

    public void Result(CancelToken b)
    {
        this.result = b;
    }

    public FileItemHandler Progress()
    {
        return this.progress;
    }

    public void Progress(FileItemHandler b)
    {
        this.progress = b;
    }

    public string Path()
    {
        return null;
    }

    public void SetPath(string b)
    {
    }

    public UploadRuleCollection Filter()
    {
        return this.filter;
    }

    public void SetFilter(UploadRuleCollection b)
    {
        this.filter = b;
    }

    public ICommandVisitor Mode()
    {
        return this.mode;
    }

    public void SetMode(ICommandVisitor b)
    {
        this.mode = b;
    }

    public IAccessRule[] Rules()
    {
        return this.rules;
    }

    public void SetRules(IAccessRule[] b)
    {
        this.rules = b;
    }

    private List<ComparisonSession> items;

    private CommandType commandKind;

    private object tag;

    private string name;

    private CommandQueueManager condition;

    private CancelToken result;

    private FileItemHandler progress;

    private UploadRuleCollection filter;

    private ICommandVisitor mode;

    private IAccessRule[] rules;
}
