/*
 * Runs a SQL Server BACKUP statement for one database against named disk devices, accepting only
 * settings with a database name and exactly one stripe. RunBackup builds the device names and
 * connects a wrapper. It then starts ExecuteSqlQuery on its own thread and blocks on a
 * ManualResetEvent until that thread has opened its connection or failed, rethrowing any exception
 * recorded by then. m_sqlLock coordinates m_sqlCommand between the worker and OnCancel.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using System.Threading;
using TorbeRo.Backup.Engine.Utils;

public abstract class
  SqlBackupTask : BackupTaskBase
{
  /// <summary>
  /// One name per stripe; CreateSqlQuery reads this list on the worker thread, so RunBackup fills
  /// it before starting that thread.
  /// </summary>
  private List<string> m_lstDevices;
  private Guid m_devicesIdentifier = Guid.Empty;
  private Exception m_exSqlQuery;
  private SqlCommand m_sqlCommand;
  private object m_sqlLock = new object();

  public
    SqlBackupOptions Options
  {
    get {
      return (SqlBackupOptions) ( base.F(  ) );
    }
  }

  public SqlBackupTask( BackupContext engine, SqlBackupOptions taskSettings ): base( taskSettings )
  {
    if ( engine == null ) {
      throw new ArgumentNullException( "engine" );
    }
    if ( taskSettings == null ) {
      throw new ArgumentNullException( "taskSettings" );
    }

    base.A( taskSettings );

    if (string.IsNullOrEmpty(taskSettings.DatabaseName))
      {
        throw new ArgumentException( "Database should be specified." );
      }

    // Only a stripe count of 1 passes, so m_lstDevices holds a single name and RunBackup can take
    // index 0.
    if ( taskSettings.StripeCount != 1 ) {
      throw new ArgumentOutOfRangeException( "SqlBackupTaskSettings", "MSSQL backup doesn't support more than one stripe." );
    }
  }

  protected override void
    RunBackup(  )
  {
    base.A( new System.EventHandler(this.OnCancel) );

    m_lstDevices = new List<string>( Options.StripeCount );

    for ( int nStripeNo = 0; nStripeNo < Options.StripeCount; nStripeNo++ ) {
      m_lstDevices.Add( CreateBackupDeviceName( nStripeNo ) );
    }

    using ( var driveInfo = new SqlDmoWrapper() )
    {
      string strDevice = m_lstDevices[ 0 ];

      var options = new CommandParameters
      {
        m_nStripesCount = ( uint )Options.StripeCount,
        m_nBackupType = RequestMode.Full
      };
    
      driveInfo.ConnectWithLogin( Options.ServerName, strDevice, ref options );

      // Starts unsignalled; ExecuteSqlQuery sets it once the connection opens and again in its
      // finally block, so WaitOne returns on success and on failure.
      var backupDevice = new ManualResetEvent( false );

      var qThread = new Thread( ExecuteSqlQuery );
      qThread.Start( backupDevice );

      backupDevice.WaitOne();

      // A failed Open is stored before the finally block sets the event, so it is rethrown here on
      // the calling thread.
      if ( m_exSqlQuery != null )
      {
        throw m_exSqlQuery;
      }

      using ( var deviceCreator = BufferedComStream.Open( driveInfo, strDevice ) )
      {
        base.d().A( strDevice );

        throw new NotImplementedException( "Backup of MSSQL using an API" );
      }
    }
  }

  private void OnCancel( object sender, EventArgs e )
  {
    bool lockTaken = false;
    try
    {
      Monitor.Enter(m_sqlLock, ref lockTaken);

      if ( m_sqlCommand != null ) {
        m_sqlCommand.Cancel();
      }
    }
    finally
    {
      if ( lockTaken )
      {
        Monitor.Exit(m_sqlLock);
      }
    }
  }

  private string CreateBackupDeviceName( int device )
  {
    return string.Format( "CBB_{0}_{1}", m_devicesIdentifier, device );
  }

  private void ExecuteSqlQuery( object ev )
  {
    var backupDevice = (ManualResetEvent)ev;

    try
    {
      using (SqlConnection con = new SqlConnection(CreateConnectionString()))
      {
        con.Open();
        // Released right after Open, so RunBackup resumes while the backup statement is still to
        // run rather than after it ends.
        backupDevice.Set();

        con.InfoMessage += OnInfoMessage;

        lock ( m_sqlLock )
        {
          if ( base.a() )
            return;

          m_sqlCommand = new SqlCommand( CreateSqlQuery() );
        }

        using (var cmd = m_sqlCommand)
          {
            m_sqlCommand.Connection = con;

            IAsyncResult ira = m_sqlCommand.BeginExecuteNonQuery();
            m_sqlCommand.EndExecuteNonQuery( ira );
          }
        con.InfoMessage -= OnInfoMessage;
      }
    }
    catch (Exception ex)
    {
      m_exSqlQuery = ex;
    }
    finally
    {
      // Runs on every path, including the early return, so RunBackup's WaitOne cannot hang;
      // setting an already set event changes nothing.
      backupDevice.Set();
    }
  }
  /** Handler for progress reporter */
  private void OnInfoMessage(object sender, SqlInfoMessageEventArgs e)
  {
    try
    {
      string strMsg = e.Message;
      // A progress line such as "10 percent processed." has its first space at index 2, and
      // Substring gives "10"; a non-numeric first word leaves TryParse false and percent 0.
      int spaceIndex = strMsg.IndexOf(' ');
      if (spaceIndex > 0)
      {
        int percent;
        Int32.TryParse(strMsg.Substring(0, spaceIndex), NumberStyles.Number, null, out percent);
      }
    }
    catch (Exception)
    {

    }
  }
  private string
    CreateConnectionString(  )
  {
    var csBuilder = new ConnectionSettings();
    csBuilder.SetDatabaseName( Options.DatabaseName );
    csBuilder.SetUseWindowsAuth( Options.IntegratedSecurity );
    csBuilder.SetInstanceName( Options.ServerName );
    csBuilder.SetPassword( Options.InstanceName );
    csBuilder.SetUserName( Options.UserName );
    csBuilder.SetPort( Options.ConnectTimeout );
    csBuilder.SetAsynchronous( true );

    return csBuilder.ToString( );
  }

  private string
    CreateSqlQuery()
  {
    StringBuilder sb = new StringBuilder();

    sb.Append( "BACKUP " );
    if ( Options.BackupKind == BackupType.Log )
    {
      sb.Append( "LOG " );
    } else
    {
      sb.Append( "DATABASE " );
    }
    sb.Append( NameQuoter.QuoteIdentifier( Options.DatabaseName ) );
    sb.Append( " TO " );

    int nDevices = 0;
    foreach (string strDevice in m_lstDevices)
    {
      if ( nDevices != 0 )
      {
        sb.Append( ", " );
      }
      sb.AppendFormat( "DISK = {0}", NameQuoter.QuoteLiteral( strDevice ) );
      nDevices++;
    }

    // An empty list would leave nothing between TO and WITH, so no statement is built.
    if ( nDevices == 0 ) {
      throw new ArgumentException("Device is not specified.");
    }

    sb.Append( " WITH " );
    // For a non-Log, non-Differential kind and database Sales, the text reads BACKUP DATABASE,
    // quoted Sales, TO DISK = quoted device name, WITH and these options; STATS = 10 makes the
    // server report progress in 10 percent steps.
    sb.Append( "NOFORMAT, NOINIT, NOSKIP, REWIND, NOUNLOAD, STATS = 10, CHECKSUM" );
    if (Options.BackupKind == BackupType.Differential)
    {
      sb.Append( ",DIFFERENTIAL" );
    }

    return sb.ToString();
  }
}
