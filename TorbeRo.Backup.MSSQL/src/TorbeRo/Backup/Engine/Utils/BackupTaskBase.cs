using System;

namespace TorbeRo.Backup.Engine.Utils
{
  /// <summary>
  /// The engine that runs backup tasks; a task only checks that it is given one.
  /// </summary>
  public class BackupContext
  {
  }

  /// <summary>
  /// Settings of one backup task.
  /// </summary>
  public abstract class BackupOptionsBase
  {
  }

  /// <summary>
  /// One backup task: it keeps its settings (A sets them, F gives them), is its own cancel registry,
  /// and reports the item it is backing up through d(). The engine runs RunBackup.
  /// </summary>
  public abstract class BackupTaskBase : CancelRegistry
  {
    private BackupOptionsBase m_options;
    private readonly TaskStatus m_status = new TaskStatus();

    protected BackupTaskBase( BackupOptionsBase options )
    {
      A( options );
    }

    protected void A( BackupOptionsBase options )
    {
      m_options = options;
    }

    protected BackupOptionsBase F()
    {
      return m_options;
    }

    public TaskStatus d()
    {
      return m_status;
    }

    protected abstract void RunBackup();
  }

  /// <summary>
  /// The item a task is backing up now; A names it.
  /// </summary>
  public class TaskStatus
  {
    public string CurrentItem { get; private set; }

    public void A( string item )
    {
      CurrentItem = item;
    }
  }

  /// <summary>
  /// Receives a backup's progress; the caller hands it in as the cancel registry of the backup.
  /// </summary>
  public interface IProgressSink
  {
    void A( ProgressEventArgs e );
  }

  public class ProgressEventArgs : EventArgs
  {
    public ProgressEventArgs( long current, long total )
    {
      Current = current;
      Total = total;
    }

    public long Current { get; private set; }

    public long Total { get; private set; }
  }

  /// <summary>
  /// Removes what a failed backup left at its target: C tells whether the file is there, b deletes it.
  /// </summary>
  public static class FileCleanup
  {
    public static bool C( string path )
    {
      return System.IO.File.Exists( path );
    }

    public static void b( string path )
    {
      System.IO.File.Delete( path );
    }
  }
}
