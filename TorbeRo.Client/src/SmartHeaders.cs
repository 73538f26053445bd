using System;
using System.Collections.Generic;
using System.Globalization;
using TorbeRo.Client.SmartHeaders;

/// <summary>
/// Names of the metadata headers the client writes beside the standard HTTP ones.
/// </summary>
public static class HeaderKeys
{
    /// <summary>
    /// Format of the stored data (plain, compressed, encrypted, chunked ...).
    /// </summary>
    public const string FormatHeader = "x-format";

    /// <summary>
    /// The same header under the name some files use.
    /// </summary>
    public const string nb = FormatHeader;

    /// <summary>
    /// Size of the original (decoded) file.
    /// </summary>
    public const string FileSizeHeader = "x-file-size";

    public const string Compression = "x-compression";
}

/// <summary>
/// One entry of a header's priority table: a source of the value and what it does to the header.
/// </summary>
public class HeaderRule
{
    public HeaderRule(Sources source, Actions action)
    {
        Source = source;
        Action = action;
    }

    public Sources Source { get; private set; }

    public Actions Action { get; private set; }
}

/// <summary>
/// A header value that knows the priority of its sources: BuildRules lists the (source, action)
/// pairs from the highest priority down, and the first pair that a change matches decides.
/// </summary>
public abstract class RuleSetBase
{
    private HeaderRule[] rules;

    protected RuleSetBase(string name, string value)
    {
        Name = name;
        Value = value;
    }

    public string Name { get; private set; }

    public string Value { get; private set; }

    protected abstract HeaderRule[] BuildRules();

    /// <summary>
    /// Index of the pair in the table (0 = highest priority); MissingPriorityException when the
    /// table has no such pair.
    /// </summary>
    public int GetPriority(Sources source, Actions action)
    {
        if (rules == null)
        {
            rules = BuildRules();
        }
        for (int i = 0; i < rules.Length; i++)
        {
            if (rules[i].Source == source && rules[i].Action == action)
            {
                return i;
            }
        }
        throw new MissingPriorityException(string.Format(CultureInfo.InvariantCulture, "{0}: {1} {2}", Name, action, source));
    }

    /// <summary>
    /// The table of headers that carry no table of their own.
    /// </summary>
    protected static HeaderRule[] DefaultRules()
    {
        return new HeaderRule[] {
            new HeaderRule(Sources.FinalPreparation, Actions.Add),
            new HeaderRule(Sources.SetHeadersManuallyOnCopyMove, Actions.Add),
            new HeaderRule(Sources.EditHeadersManually, Actions.Add),
            new HeaderRule(Sources.PreserveValueOnTarget, Actions.Add),
            new HeaderRule(Sources.OriginalFile, Actions.Remove),
            new HeaderRule(Sources.OriginalFile, Actions.Add),
            new HeaderRule(Sources.TargetFile, Actions.Add),
            new HeaderRule(Sources.PreventFromEditing, Actions.Remove),
        };
    }
}

/// <summary>
/// A header value with a numeric meaning (sizes).
/// </summary>
public abstract class HeaderRuleSetBase : RuleSetBase
{
    protected HeaderRuleSetBase(string name, string value)
        : base(name, value)
    {
    }
}

/// <summary>
/// The last modification time of the file, written in the round-trip format.
/// </summary>
public class ModifiedDateHeader : RuleSetBase
{
    /// <summary>
    /// The date in UTC, in the form IOFile.GetModifiedTime reads it (the same table entry).
    /// </summary>
    public ModifiedDateHeader(string name, DateTime date)
        : base(name, date.ToUniversalTime().ToString(Resources2.StringTable.GetString391(), CultureInfo.InvariantCulture))
    {
    }

    public ModifiedDateHeader(string name, string value)
        : base(name, value)
    {
    }

    protected override HeaderRule[] BuildRules()
    {
        return DefaultRules();
    }
}

/// <summary>
/// The manifest of a chunked or encrypted file.
/// </summary>
public class ChunkManifestHeader : RuleSetBase
{
    public ChunkManifestHeader(string name, string value)
        : base(name, value)
    {
    }

    protected override HeaderRule[] BuildRules()
    {
        return DefaultRules();
    }
}

/// <summary>
/// A header the user set by hand.
/// </summary>
public class CustomHeader : RuleSetBase
{
    public CustomHeader(string name, string value)
        : base(name, value)
    {
    }

    protected override HeaderRule[] BuildRules()
    {
        return DefaultRules();
    }
}

/// <summary>
/// Collects the header changes of one upload from their sources and resolves them: for each header
/// the change with the highest priority in that header's table wins, and the headers it adds are
/// the ones written.
/// </summary>
public class CommandObserver
{
    private readonly IUploader target;
    private readonly Dictionary<string, KeyValuePair<int, RuleSetBase>> winners = new Dictionary<string, KeyValuePair<int, RuleSetBase>>(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, bool> removed = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

    public CommandObserver(IUploader target)
    {
        this.target = target;
    }

    public IUploader GetTarget()
    {
        return target;
    }

    public void Add(RuleSetBase header, Sources source)
    {
        Add(header, Actions.Add, source);
    }

    public void Add(RuleSetBase header, Actions action, Sources source)
    {
        int priority = header.GetPriority(source, action);
        KeyValuePair<int, RuleSetBase> current;
        if (winners.TryGetValue(header.Name, out current) && current.Key <= priority)
        {
            return;
        }
        winners[header.Name] = new KeyValuePair<int, RuleSetBase>(priority, header);
        removed[header.Name] = action == Actions.Remove;
    }

    /// <summary>
    /// The headers to write: the winning value of every header whose winning change adds it.
    /// </summary>
    public CaseInsensitiveDictionary CompleteHeaderProvider()
    {
        CaseInsensitiveDictionary result = new CaseInsensitiveDictionary(false);
        foreach (KeyValuePair<string, KeyValuePair<int, RuleSetBase>> pair in winners)
        {
            if (!removed[pair.Key])
            {
                result[pair.Value.Value.Name] = pair.Value.Value.Value;
            }
        }
        return result;
    }
}
