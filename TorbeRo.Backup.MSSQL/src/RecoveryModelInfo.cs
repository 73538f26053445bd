/*
 * Immutable pair of a RecoveryModel value and its text, filled by Database.LoadStatistics from the
 * same row as the status. CheckDatabaseIsValidForBackup reads Model() to refuse log backups under
 * RecoveryModel.High. The null lease gives remoted instances an unlimited lifetime.
 */
using System;
using System.Runtime.Remoting.Lifetime;
using System.Security.Permissions;

/// <summary>
/// Represents SQL database recovery model
/// </summary>
[Serializable]
public class RecoveryModelInfo : MarshalByRefObject
{
    [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.Infrastructure)]
    public override object InitializeLifetimeService()
    {
        return LeaseUtilities.DisableLease((ILease)base.InitializeLifetimeService());
    }

	private RecoveryModel _model;

    public RecoveryModel Model() => _model;

    private void SetModel(RecoveryModel e)
    {
        _model = e;
    }

	private string _description;

    public string Description() => _description;

    private void SetDescription(string e)
    {
        _description = e;
    }

	public RecoveryModelInfo(RecoveryModel model, string description)
    {
        SetModel(model);
        SetDescription(description);
    }
}
