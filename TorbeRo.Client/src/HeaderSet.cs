using System;
using System.Collections.Generic;
using TorbeRo.Base.HttpUtil;

/// <summary>
/// HTTP headers of a stored item by name (case-insensitive), with the rule for what happens to
/// the headers a target already has when these are saved over them.
/// </summary>
public class HeaderSet : Dictionary<string, HttpFileHeader>
{
    public HeaderSet()
        : base(StringComparer.OrdinalIgnoreCase)
    {
        KeepType = KeepHeadersType.UseGlobalDefaults;
    }

    /// <summary>
    /// Copies the headers (each header object is copied too) and takes the given keep rule.
    /// </summary>
    public HeaderSet(IDictionary<string, HttpFileHeader> source, KeepHeadersType keepType)
        : this()
    {
        if (source != null)
        {
            foreach (KeyValuePair<string, HttpFileHeader> pair in source)
            {
                HttpFileHeader header = pair.Value;
                this[pair.Key] = header == null ? null : new HttpFileHeader(header.Name, header.Value, header.System);
            }
        }
        KeepType = keepType;
    }

    public KeepHeadersType KeepType { get; set; }

    public KeepHeadersType GetKeepHeaders()
    {
        return KeepType;
    }
}
