/*
 * Models a SQL Server instance whose details are read lazily and cached. LocalSqlInstance queries
 * the server itself, while RemoteSqlInstance forwards every call to a LocalSqlInstance created by
 * a remote server object. The base class keeps the name, a display name and the login settings,
 * builds a fresh SqlServerConnection from them on each call, and decides from version and edition
 * whether backup is supported. syncRoot guards the local database list and the cache reset.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Remoting.Lifetime;
using System.Security.Permissions;
using App.Text;
using TorbeRo.Backup.Engine.Properties;
using TorbeRo.Backup.Engine.Remote;

[Serializable]
public abstract class SqlInstance : MarshalByRefObject, ISQLInstanceBase
{
	protected SqlServerConnection connectionInfo;

	public abstract void ClearCache();

	public abstract List<Database> Databases();

	public abstract bool HasValidLogin();

	public abstract Version ServerVersion();

	public abstract SqlEdition Edition();

	[SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.Infrastructure)]
	public override object InitializeLifetimeService()
	{
		return LeaseUtilities.DisableLease((ILease)base.InitializeLifetimeService());
	}

	#region Properties

	private string _displayName;

    public string DisplayName => _displayName;

    protected readonly object syncRoot;

	private void SetDisplayName(string displayName)
	{
		_displayName = displayName;
	}

	private string _name;

	public string Name => _name;

    private void SetName(string name)
	{
		_name = name;
	}

	private bool _isWindowsAuthentication = false;

	public bool IsWindowsAuthentication
	{
		get { return _isWindowsAuthentication; }
		set { _isWindowsAuthentication = value; }
	}

	private string _login = null;

	public string Login
	{
		get { return _login; }
		set { _login = value; }
	}

	private string _password = null;

	public string Password
	{
		get { return _password; }
		set { _password = value; }
	}
	#endregion

	/// <summary>
	/// DisplayName is the machine name, with the GetText22 separator and the instance name appended
	/// unless the name equals GetText21.
	/// </summary>
	protected SqlInstance(string name)
	{
		syncRoot = new object();
		SetName(name);

		SetDisplayName(Environment.MachineName);

        if (name != Messages.GetText21())
		{
			SetDisplayName(DisplayName + Messages.GetText22() + name);
		}
	}

	/// <summary>
	/// Reads the auth fields at call time, so changes to Login, Password or IsWindowsAuthentication
	/// apply to the next connection built.
	/// </summary>
	protected SqlServerConnection BuildConnectionInfo()
	{
		return new SqlServerConnection(Name, IsWindowsAuthentication, Login, Password);
	}

    /// <summary>
    /// A major version above 11 always qualifies. Version 11 qualifies only for Key1, Key4 or Key8,
    /// and version 10 only for Key1, Key2 or Key3. Anything else, such as major 9, returns false.
    /// </summary>
    public bool SupportsBackup()
    {
        if (ServerVersion().Major > 11)
        {
            return true;
        }
        if (ServerVersion().Major == 11)
        {
            if (ObjectComparer.IsOneOf(Edition(), new object[] { SqlEdition.Key1, SqlEdition.Key4, SqlEdition.Key8 }))
            {
                return true;
            }
        }
        if (ServerVersion().Major == 10)
        {
            if (ObjectComparer.IsOneOf(Edition(), new object[] { SqlEdition.Key1, SqlEdition.Key2, SqlEdition.Key3 }))
            {
                return true;
            }
        }
        return false;
    }
}

public class LocalSqlInstance : SqlInstance
{
	private List<Database> _SQLDatabases = null;
	private bool _hasInformation = false;
	private Version _version;

	/// <summary>
	/// Holds the value returned by Edition(), set to Key8 when the server column is NULL.
	/// </summary>
	private SqlEdition _serviceAccount;

	#region Constructor

	public LocalSqlInstance(string name): base(name)
	{
	}

	/// <summary>
	/// Forces to reset instance properties and database list.
	/// </summary>
	public override void ClearCache()
	{
		lock (syncRoot)
		{
			_hasInformation = false;
			_SQLDatabases = null;
		}
	}

	#endregion

	/// <summary>
	/// Runs without syncRoot. It reads only the first row, parses the version text with the Version
	/// constructor, and maps a NULL edition column to Key8. The flag is set only after the reader
	/// succeeds, so a failed read is retried on the next call.
	/// </summary>
	private void LoadServerInformation()
	{
		if (!_hasInformation)
		{
			var conn =
				BuildConnectionInfo();

			using (var SQLConnection = conn.OpenConnection())
			using (var SQLCmd = conn.CreateCommand(Messages.GetText52(), SQLConnection))
			using (var SQLReader = conn.ExecuteReader(SQLCmd, null))
			{
				SQLReader.Read();
				_version = new Version((string) SQLReader[Messages.GetText53()]);
				if (SQLReader[Messages.GetText54()] == DBNull.Value)
				{
					_serviceAccount = SqlEdition.Key8;
				}
				else
				{
					_serviceAccount = (SqlEdition)((int) SQLReader[Messages.GetText54()]);
				}
			}

			_hasInformation = true;
		}
	}

	/// <summary>
	/// Returns list of databases located on SQL instance
	/// </summary>
	/// <returns>List of Database</returns>
	public override List<Database> Databases()
	{
		// Builds the list once per cache lifetime from the GetSchema collection sorted by
		// GetText56, skipping the database named GetText44. The same List instance goes to every
		// caller until ClearCache drops it.
		lock (syncRoot)
		{
			if (_SQLDatabases == null)
			{
				_SQLDatabases = new List<Database>();

				using (var conn = BuildConnectionInfo().OpenConnection())
				{
					DataTable dt = conn.GetSchema(Messages.GetText55());
					DataView dv = dt.DefaultView;
					dv.Sort = Messages.GetText56();

					DataTable sortedDT = dv.ToTable();

					foreach (DataRow dr in sortedDT.Rows)
					{
						// Each Database gets its own SqlServerConnection built from the current
						// login settings.
						var currDatabase = new Database(BuildConnectionInfo(), dr);

						if (string.CompareOrdinal(currDatabase.Name(), Messages.GetText44()) == 0)
							continue;

						_SQLDatabases.Add(currDatabase);
					}
				}
			}

			return _SQLDatabases;
		}
	}

	/// <summary>
	/// Not cached: each call runs the GetText57 query. A NULL first column throws with the
	/// RoleOrLoginIsNotValid resource, and only an int value of 1 counts as valid.
	/// </summary>
	public override bool HasValidLogin()
	{
		using (var conn = BuildConnectionInfo().OpenConnection())
		{
			var sql = string.Format(Messages.GetText57());

			using (var cmd = BuildConnectionInfo().CreateCommand(sql, conn))
			using (var sqlreader = BuildConnectionInfo().ExecuteReader(cmd, null))
			{
				sqlreader.Read();
				if (sqlreader[0] == DBNull.Value)
					throw new Exception(Resources.RoleOrLoginIsNotValid);

				return (int) sqlreader[0] == 1;
			}
		}
	}

	/// <summary>
	/// Version of SQL Server installed
	/// </summary>
	public override Version ServerVersion()
	{
		LoadServerInformation();
		return _version;
	}

	public override SqlEdition Edition()
	{
		LoadServerInformation();
		return _serviceAccount;
	}
}

public class RemoteSqlInstance : SqlInstance
{
	private IRemoteMSSQLServer _remoteSQLServer;
	private LocalSqlInstance _sqlInstance;

	#region Constructor

	/// <summary>
	/// The wrapped instance comes from the remote server object. It is set to Windows
	/// authentication, with its login taken from the remote credentials.
	/// </summary>
	public RemoteSqlInstance(string name, IRemoteMSSQLServer remoteSQLServer): base(name)
	{
		_remoteSQLServer = remoteSQLServer;
		_sqlInstance = (LocalSqlInstance)_remoteSQLServer.CreateMSSQLInstance(name);

		//Win auth with server username
		_sqlInstance.IsWindowsAuthentication = true;
		_sqlInstance.Login = _remoteSQLServer.GetRemoteCredentials().C();
	}

	/// <summary>
	///  Forces to reset instance properties and database list.
	/// </summary>
	public override void ClearCache()
	{
		_sqlInstance.ClearCache();
	}
	#endregion

	public override List<Database> Databases()
	{
		return _sqlInstance.Databases();
	}

	public override bool HasValidLogin()
	{
		return _sqlInstance.HasValidLogin();
	}

	public override Version ServerVersion()
	{
		return _sqlInstance.ServerVersion();
	}

	public override SqlEdition Edition()
	{
		return _sqlInstance.Edition();
	}
}
