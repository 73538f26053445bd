/*
 * Holds the parameters of one command as mutable state, passed as event arguments and through the
 * IQueueCommand interface. The shorter constructors chain down to the six-argument one, filling in
 * null policy, target and tag and a false enabled flag. Every other value is read and written
 * through a getter/setter pair, none of which validates its input.
 */
using TorbeRo.Client.Command;
using System;
using System.Collections.Generic;

public class CommandEventArgs : EventArgs, IQueueCommand
{
	/// <summary>
	/// Selected object that will be processed
	/// </summary>
	private List<CloudNode> items;

    /// <summary>
    /// Read through Timestamp() and written by SetSession; no constructor assigns it, so it stays
    /// null until SetSession is called.
    /// </summary>
    private CancelToken abortFlag;

	private string name;

    /// <summary>
    /// Command type
    /// </summary>
	private CommandType commandKind;

	private StorageFolder policy;

	private StorageFolder target;

	private Object tag;

	private bool enabled;

	private string path;

	private UploadRuleCollection filter;

	private ICommandVisitor mode;
    private IAccessRule[] rules;

	private CommandQueueManager condition;

	/// <summary>
	/// Chains with null policy and target, and then with enabled set to false.
	/// </summary>
	public CommandEventArgs(List<CloudNode> items, CommandType kind, Object tag) : 
		this(items, kind, null, null, tag)  {
	}

	public CommandEventArgs(List<CloudNode> items, CommandType kind, StorageFolder policy, StorageFolder target) : 
		this(items, kind, policy, target, null) {	
	}

	public CommandEventArgs(List<CloudNode> items, CommandType kind, StorageFolder policy, StorageFolder target, Object tag) : 
		this(items, kind, policy, target, tag, false) {
	}

	/// <summary>
	/// The caller's list is stored by reference, not copied, so later changes to it show through
	/// Items().
	/// </summary>
	public CommandEventArgs(List<CloudNode> items, CommandType kind, StorageFolder policy, StorageFolder target, Object tag, bool enabled)  {
        this.items = items;
		SetCommandKind(kind);
		SetPolicy(policy);
		SetTarget(target);
		SetTag(tag);
		SetEnabled(enabled);
	}

    public CancelToken Timestamp() { return abortFlag; }

    public void SetSession(CancelToken a) { abortFlag = a; }

    public System.Collections.IList Items() { return items; }

    /// <summary>
    /// A null argument is stored as null, but any other IList that is not a List&lt;CloudNode&gt;
    /// throws InvalidCastException, leaving the old items unchanged.
    /// </summary>
    public void SetItems(System.Collections.IList a) { items = (List<CloudNode>)a; }

    public string Name() { return name; }

    public void SetName(string a) { this.name = a; }

    public CommandType CommandKind() { return commandKind; }

    public void SetCommandKind(CommandType a) { commandKind = a; }

    public StorageFolder Policy() { return policy; }

    public void SetPolicy(StorageFolder a) { policy = a; }

    public StorageFolder Target() { return target; }

    public void SetTarget(StorageFolder a) { target = a; }

    public Object Tag() { return tag; }

    public void SetTag(Object a) { tag = a; }

    public bool IsEnabled() { return enabled; }

    public void SetEnabled(bool a) { enabled = a; }

    public string Path() { return path; }

    public void SetPath(string a) { path = a; }

    public UploadRuleCollection Filter() { return filter; }

    public void SetFilter(UploadRuleCollection a) { filter = a; }

    public ICommandVisitor Mode() { return mode; }

    public void SetMode(ICommandVisitor a) { mode = a; }

    public IAccessRule[] Rules() { return rules; }

    public void SetRules(IAccessRule[] a) { rules = a; }

    /// <summary>
    /// Like path, name, filter, mode and rules, this value is never set by a constructor and stays
    /// null until its setter runs.
    /// </summary>
    public CommandQueueManager Condition() { return condition; }

    public void SetCondition(CommandQueueManager a) { this.condition = a; }
}
