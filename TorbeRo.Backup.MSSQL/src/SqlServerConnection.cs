using System;
using System.Data.SqlClient;
using System.Security.Permissions;

/// <summary>
/// This class contains a set of information for connecting to Microsoft SQL instance.
/// </summary>
[ Serializable ]
public class SqlServerConnection : MarshalByRefObject
{
  /// <summary>
  /// The lease from the base class is passed to DisableLease, which decides how long this remoting
  /// object lives.
  /// </summary>
  [ SecurityPermissionAttribute( SecurityAction.Demand, Flags = SecurityPermissionFlag.Infrastructure ) ]
  public override object InitializeLifetimeService()
  {
    return LeaseUtilities.DisableLease((System.Runtime.Remoting.Lifetime.ILease)(base.InitializeLifetimeService()));
  }

  /** connection strings for MSSQL instance */
  private string m_strConnectionString = null;
  /** server name for connection with the instance */
  private string m_strServerName = string.Empty;
  /** set Windows authentication or not */
  private bool m_bIntegratedSecurity;
  /** user name for connection with the instance unless integratedSecurity is set */
  private string m_strUserName;
  /** password for connection with the instance unless integratedSecurity is set */
  private string m_strPassword;

#pragma warning disable CC0021 // Use nameof
  public SqlServerConnection(string strServerName, bool integratedSecurity, string strUserName, string strPassword)
  {
    UseIntegratedSecurity = integratedSecurity;
    UserName = strUserName;
    Password = strPassword;

    var computerName = Environment.MachineName;
    // "(local)" means the default instance on this machine; any other name becomes
    // MachineName\name, for example HOST\SQLEXPRESS.
    if (strServerName != "(local)")
    {
      computerName = computerName + @"\" + strServerName;
    }
    m_strServerName = computerName;
  }
#pragma warning restore CC0021 // Use nameof

  public SqlServerConnection(string strServerName)
    : this(strServerName, true, null, null)
  {
  }

  /// <summary>
  /// Built once and cached, so later changes to the credentials do not affect the cached string.
  /// </summary>
  protected string BuildConnectionString
  {
    get
    {
      if ( m_strConnectionString == null )
      {
        var sqlBuilder = new SqlConnectionStringBuilder();
        sqlBuilder.DataSource = m_strServerName;
        if ( UseIntegratedSecurity )
        {
          sqlBuilder.IntegratedSecurity = true;
          sqlBuilder.PersistSecurityInfo = false;
        } else
        {
          sqlBuilder.IntegratedSecurity = false;
          sqlBuilder.UserID = UserName;
          sqlBuilder.Password = Password;
          // When the string holds a login and password, PersistSecurityInfo lets the password stay
          // readable from the opened connection's string.
          sqlBuilder.PersistSecurityInfo = true;
        }

        m_strConnectionString = sqlBuilder.ConnectionString;
      }
      return m_strConnectionString;
    }
  }

  public bool
    UseIntegratedSecurity
  {
    get { return m_bIntegratedSecurity; }
    set { m_bIntegratedSecurity = value; }
  }

  public string
    UserName
  {
    get { return m_strUserName; }
    set { m_strUserName = value; }
  }

  public string
    Password
  {
    get { return m_strPassword; }
    set { m_strPassword = value; }
  }

  /**
   * Common private function of the class to run a SQL command against the Microsoft SQL instance.
   * It subscribes a handler that cancels the command when the operation is cancelled,
   * logs the query text, executes the command and returns the result.
   */
  private static object DoSqlQuery(SqlCommand sqlCommand, CommandDelegate func, CancelRegistry cancelable)
  {
    // The handler captures this command, so a cancel stops only the query that is running.
    EventHandler onCancelEventHandler = (object sender, EventArgs a_e) => { sqlCommand.Cancel(); };

    if ( cancelable != null )
    {
      cancelable.A( onCancelEventHandler );
    }

    try
    {
      BackupLog.Debug7( "SqlQuery string= " + sqlCommand.CommandText  );
      return func( sqlCommand );
    }
    finally
    {
      // Unsubscribes even if the query throws, so a later cancel never reaches a finished command.
      if ( cancelable != null )
      {
        cancelable.a( onCancelEventHandler );
      }
    }
  }

  public SqlConnection OpenConnection()
  {
    SqlConnection sqlConnection = new SqlConnection(BuildConnectionString);
    sqlConnection.Open();
    return sqlConnection;
  }

  public SqlCommand CreateCommand(string cmdText, SqlConnection conn)
  {
    SqlCommand cmd = new SqlCommand(cmdText, conn);
    // A timeout of 0 means no client-side time limit, which long-running backup commands need.
    cmd.CommandTimeout = 0;
    return cmd;
  }

  /** delegate for executing a function with SQL Command */
  private delegate object CommandDelegate(SqlCommand sqlCommand);

  /** public function for executing ExecuteNonQuery() function with SQL Command */
  public void ExecuteNonQuery(SqlCommand sqlCommand, CancelRegistry cancelable)
  {
    CommandDelegate doNonQuery = (SqlCommand sqlCommandArg) =>
                                     {
                                       sqlCommand.ExecuteNonQuery();
                                       return null;
                                     };
    DoSqlQuery(sqlCommand, doNonQuery, cancelable);
  }

  /** public function for executing ExecuteReader() function with SQL Command */
  public SqlDataReader ExecuteReader(SqlCommand sqlCommand, CancelRegistry cancelable)
  {
    // The reader is returned open, and the caller is responsible for closing it; the cancel hook
    // is removed as soon as the reader is returned.
    CommandDelegate doReader = (SqlCommand sqlCommandArg) => sqlCommand.ExecuteReader();

    return (SqlDataReader) DoSqlQuery(sqlCommand, doReader, cancelable);
  }
}
