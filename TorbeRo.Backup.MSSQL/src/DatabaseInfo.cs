/*
 * Immutable pair of a DatabaseStatus code and its text, built by Database.LoadStatistics from one
 * row. Name() returns that description, not a database name. The null lease from
 * InitializeLifetimeService gives remoted instances an unlimited lifetime.
 */
using System;
using System.Runtime.Remoting.Lifetime;
using System.Security.Permissions;

/// <summary>
/// Represents SQL database state
/// </summary>
[Serializable]
public class DatabaseInfo : MarshalByRefObject
{
    [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.Infrastructure)]
    public override object InitializeLifetimeService()
    {
        return LeaseUtilities.DisableLease((ILease)base.InitializeLifetimeService());
    }

	private DatabaseStatus _code;

    public DatabaseStatus State() => _code;

    private void SetState(DatabaseStatus e)
    {
        _code = e;
    }

	private string _description;

    public string Name() => _description;

    private void SetName(string e)
    {
        _description = e;
    }

	public DatabaseInfo(DatabaseStatus code, string description)
    {
        SetState(code);
        SetName(description);
    }
}
