/*
 * UploadRuleCollection picks the rules whose Label equals a settings ID, and GetEnabledRulesFor
 * narrows that pick to enabled rules. RulePathFilter pairs a sort-order kind with a lazily created
 * path list and joins the list into one string. CompressionRules is a rule type with no fields of
 * its own.
 */
using System;

using System.Collections.Generic;
using IO = System.IO;
using System.Xml.Serialization;
using TorbeRo.Client.Options;

[Serializable]
public class UploadRuleCollection : List<UploadRule>
{
    public UploadRuleCollection GetRulesFor(Settings settings)
    {
        UploadRuleCollection rules = new UploadRuleCollection();
        // Null settings or an empty ID return an empty collection, so rules with no label are
        // never matched.
        if (settings == null || string.IsNullOrEmpty(settings.ID))
            return rules;
        
        foreach (UploadRule rule in this)
            if (String.Equals(rule.Label, settings.ID))
                rules.Add(rule);
        return rules;
    }

    public UploadRuleCollection GetEnabledRulesFor(Settings settings)
    {
        UploadRuleCollection rules = new UploadRuleCollection();
        foreach (UploadRule rule in GetRulesFor(settings))
        {
            if (rule.IsEnabled)
                rules.Add(rule);
        }
        return rules;
    }
}

[Serializable]
public class RulePathFilter
{
    SortOrder m_kind;
    List<string> m_paths;

    public SortOrder Kind
    {
        get { return m_kind; }
        set { m_kind = value; }
    }

    public List<string> Paths
    {
        get
        {
            return m_paths ?? (m_paths = new List<string>());
        }
        set
        {
            m_paths = value;
        }
    }

    public string ToPathString()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        for (int i = 0; i < Paths.Count; i++)
            builder.Append((i == 0 ? "" : Resources2.StringTable.GetString431()) + Paths[i]);
        return builder.ToString();
    }
}

[Serializable]
[XmlType("CompressionRules")]
public class CompressionRules : UploadRule
{
}
