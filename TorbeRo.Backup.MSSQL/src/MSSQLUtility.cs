/*
 * Builds SQL Server connection strings from settable fields, and quotes names and text that
 * Database places into T-SQL through string formatting. ConnectionSettings.ToString assembles the
 * data source from fixed prefixes, the instance name and an optional port, then chooses Windows or
 * SQL authentication. NameQuoter wraps a value in delimiters after replacing the closing text
 * inside it.
 */
using System.Data.SqlClient;
using App.Text;

/// <summary>
/// Connection string builder. 
/// </summary>
public class ConnectionSettings
{
	private string _machineName;

    public string ServerName() => _machineName;

    public void SetServerName(string e)
    {
        _machineName = e;
    }

	private string _instanceName;

    public string InstanceName() => _instanceName;

    public void SetInstanceName(string e)
    {
        _instanceName = e;
    }

	private string _DBName;

    public string DatabaseName() => _DBName;

    public void SetDatabaseName(string e)
    {
        _DBName = e;
    }

	private int _port;

    public int Port() => _port;

    public void SetPort(int e)
    {
        _port = e;
    }

	private string _userID;

    public string UserName() => _userID;

    public void SetUserName(string e)
    {
        _userID = e;
    }

	private string _password;

    public string Password() => _password;

    public void SetPassword(string e)
    {
        _password = e;
    }

	private bool _enableWindowsAuth;

    public bool UseWindowsAuth() => _enableWindowsAuth;

    public void SetUseWindowsAuth(bool e)
    {
        _enableWindowsAuth = e;
    }

	private bool _asyncMode;

    public bool IsAsynchronous() => _asyncMode;

    public void SetAsynchronous(bool e)
    {
        _asyncMode = e;
    }

	/// <summary>
	/// Converts the settings to a connection string.<br></br> 
	/// Uses the instance name, port, database name and Windows or SQL Authentication.<br></br>
	/// </summary>
	/// <returns>Connection string</returns>
	public override string ToString()
	{
		var connString = new SqlConnectionStringBuilder();
		// A port of 0 means no port, so no suffix is added. Any other value, such as 1433, is
		// formatted through GetText58 and appended after the server part.
		var portSuff = Port() == 0? string.Empty : string.Format(Messages.GetText58(), Port());

		if (string.IsNullOrEmpty(InstanceName()))
		{
			connString.DataSource = Messages.GetText59() + portSuff;
		}
		else
		{
			connString.DataSource = Messages.GetText60() + InstanceName() + portSuff;
		}
		if (!string.IsNullOrEmpty(DatabaseName()))
		{
			connString.InitialCatalog = DatabaseName();
		}
		connString.AsynchronousProcessing = IsAsynchronous();

		// Windows authentication is set through the builder's string indexer with the GetText61
		// key. Otherwise integrated security is turned off and the user name and password are
		// copied in.
		if (UseWindowsAuth())
		{
            connString[Messages.GetText61()] = Messages.GetText62();
		}
        else
        {
            connString.IntegratedSecurity = false;
            connString.UserID = UserName();
            connString.Password = Password();
        }

		return connString.ConnectionString;
	}
}

/// <summary>
/// SQL Server utility class. Convert strings to format if need.
/// </summary>
public class NameQuoter
{
	/// <summary>Quote Name Delimtters</summary>
	/// <remarks>Quote delimiters for database entities including tables, views, stored procedure names, etc</remarks>
	public static string QuoteIdentifier(string databaseName)
	{
        // The input must not be null, since Replace is called on it. Every GetText64 inside the
        // name becomes GetText65, and the same GetText64 text closes the result after the
        // GetText63 opener.
        return Messages.GetText63() + databaseName.Replace(Messages.GetText64(), Messages.GetText65()) + Messages.GetText64();
    }

    /// <summary>
    /// Opens and closes with GetText66, and replaces that same text inside the value with
    /// GetText67. A null value throws NullReferenceException.
    /// </summary>
    public static string QuoteLiteral(string quoteString)
    {
        return Messages.GetText66() + quoteString.Replace(Messages.GetText66(), Messages.GetText67()) + Messages.GetText66();
    }
}
