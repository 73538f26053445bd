using TorbeRo.Backup.Engine.Utils;

/// <summary>
/// This class represents a set of all necessary information for a backup of a Microsoft SQL database.
/// </summary>
public class SqlBackupOptions : BackupOptionsBase
{
  /// <summary>
  /// These are public fields; SqlBackupTask checks DatabaseName and StripeCount when it is
  /// constructed.
  /// </summary>
  public string ServerName;
  public string UserName;
  public string InstanceName;
  public bool IntegratedSecurity;
  public int ConnectTimeout;
  public string DatabaseName;
  public BackupType BackupKind;
  public int StripeCount;

  public SqlBackupOptions()
  {
  }
}
