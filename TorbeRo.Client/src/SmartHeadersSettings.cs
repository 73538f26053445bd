/*
 * Defines three header rule sets, each overriding BuildRules to return a fixed array of
 * source/action pairs in a set order. CopyMoveHeaderRules is the five-rule list of
 * LegacyHeaderRules with three more Add rules placed after FinalPreparation. ModernHeaderRules
 * returns the same list as LegacyHeaderRules.
 */
using System;
using TorbeRo.Client.SmartHeaders;


public class CopyMoveHeaderRules : RuleSetBase {
    /// <summary>
    /// Passes the fixed key HeaderKeys.nb to the base along with the caller's string.
    /// </summary>
    public CopyMoveHeaderRules(String str) : base(HeaderKeys.nb, str) { }
    protected override HeaderRule[] BuildRules() {
        // The size 8 must match the assignments at indexes 0 to 7; a slot left unassigned stays
        // null.
        HeaderRule[] rules = new HeaderRule[8];
        rules[0] = new HeaderRule(Sources.FinalPreparation, Actions.Add);
        rules[1] = new HeaderRule(Sources.SetHeadersManuallyOnCopyMove, Actions.Add);
        rules[2] = new HeaderRule(Sources.EditHeadersManually, Actions.Add);
        rules[3] = new HeaderRule(Sources.PreserveValueOnTarget, Actions.Add);

        // From here on, the order matches the last four rules of the other two sets, with
        // OriginalFile removed before it is added.
        rules[4] = new HeaderRule(Sources.OriginalFile, Actions.Remove);
        rules[5] = new HeaderRule(Sources.OriginalFile, Actions.Add);
        rules[6] = new HeaderRule(Sources.PreserveValueOnTarget, Actions.Add);
        rules[7] = new HeaderRule(Sources.PreventFromEditing, Actions.Remove);
        return rules;
    }
}

public class LegacyHeaderRules : HeaderRuleSetBase {
    /// <summary>
    /// Convert.ToString turns the Int64 into text for the base, so 42 becomes "42".
    /// </summary>
    public LegacyHeaderRules(String str, Int64 val) : base(str, Convert.ToString(val)) { }
    protected override HeaderRule[] BuildRules() {
        return new HeaderRule[] {
            new HeaderRule(Sources.FinalPreparation, Actions.Add),

            new HeaderRule(Sources.OriginalFile, Actions.Remove),
            new HeaderRule(Sources.OriginalFile, Actions.Add),
            new HeaderRule(Sources.PreserveValueOnTarget, Actions.Add),
            new HeaderRule(Sources.PreventFromEditing, Actions.Remove),
        };
    }
}
public class ModernHeaderRules : HeaderRuleSetBase {
    public ModernHeaderRules(String str, Int64 val) : base(str, Convert.ToString(val)) { }
    protected override HeaderRule[] BuildRules() {
        return new HeaderRule[] {
            new HeaderRule(Sources.FinalPreparation, Actions.Add),

            new HeaderRule(Sources.OriginalFile, Actions.Remove),
            new HeaderRule(Sources.OriginalFile, Actions.Add),
            new HeaderRule(Sources.PreserveValueOnTarget, Actions.Add),
            new HeaderRule(Sources.PreventFromEditing, Actions.Remove),
        };
    }
}
