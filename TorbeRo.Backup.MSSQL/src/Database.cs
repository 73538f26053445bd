/*
 * Wraps one SQL Server database for backup. It lazily reads and caches the database's status and
 * recovery model, checks them, then runs a backup command and an optional verify command over one
 * open connection. LoadStatistics fills the cached fields under _updateLock, and InvalidateCache
 * marks them stale; SetRecoveryModel calls InvalidateCache after changing the model. During
 * RunBackup, SqlClient info messages pass through BackupEventHandlers into HandleInfoMessage. That
 * method turns percent lines into progress on a WeightedItem and gathers severe errors in an
 * ErrorCollector. After each command, ThrowIfFailed turns anything gathered into an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.Remoting.Lifetime;
using System.Security.Permissions;
using App.Text;
using TorbeRo.Backup.Engine.Utils;
using TorbeRo.Backup.MSSQL.Exceptions;

/// <summary>
/// Represents SQL database
/// </summary>
[Serializable]
public class Database : MarshalByRefObject
{
    /// <summary>
    /// Returns whatever LeaseUtilities.DisableLease yields, which is null, so remoting gives the
    /// object an unlimited lease instead of a timed one.
    /// </summary>
    [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.Infrastructure)]
    public override object InitializeLifetimeService()
    {
        return LeaseUtilities.DisableLease((ILease)base.InitializeLifetimeService());
    }

	private DatabaseInfo _state;
	private RecoveryModelInfo _recoveryModel;
	private bool _updated = false;
	private SqlServerConnection _connection;
	private string _name;
	private short _id;
	/// <summary>
	/// Guards _updated and the cached fields. DatabaseInfo, RecoveryModel and InvalidateCache all
	/// take it, and LoadStatistics is only called under it, so a load never interleaves with a
	/// reset.
	/// </summary>
	private readonly object _updateLock = new object();

    public SqlServerConnection Connection() => _connection;

    private void SetConnection(SqlServerConnection e)
    {
        _connection = e;
    }

	public string Name() => _name;

    private void SetName(string e)
    {
        _name = e;
    }

	public short DatabaseId() => _id;

    private void SetDatabaseId(short e)
    {
        _id = e;
    }

    /// <summary>
    /// Built from a name only, so the id starts at -1 until LoadStatistics looks it up by name and
    /// then looks the database up by that DatabaseId.
    /// </summary>
    public Database(SqlServerConnection connection, string databaseName)
	{
		SetConnection(connection);
		SetName(databaseName);
		SetDatabaseId(-1);
    }

    /// <summary>
    /// Takes the id straight from a schema row, so LoadStatistics skips the id lookup. The id
    /// column must hold a boxed short, because the unboxing cast throws InvalidCastException for
    /// any other type.
    /// </summary>
    public Database(SqlServerConnection connection, DataRow row)
    {
        SetConnection(connection);
        SetDatabaseId((short)row[Messages.GetText24()]);
        SetName(row[Messages.GetText25()].ToString());
    }

    /// <summary>
    /// Handles one InfoMessage event. Any error with class above 10 is added to the collector, and
    /// that message then yields no progress. Otherwise the text before the first GetText26 marker
    /// is trimmed and parsed. For example, text " 45 " before the marker sets the item to 45 and
    /// reports the set's rounded total against 100. A marker that is absent or at position 0, or
    /// text that doesn't parse, is ignored.
    /// </summary>
    private static void HandleInfoMessage(SqlInfoMessageEventArgs e, ErrorCollector collector, WeightedItem item, IProgressSink listener)
    {
        try
        {
            bool hasErrors = false;
            foreach (SqlError error in e.Errors)
            {
                if (error.Class > 10)
                {
                    hasErrors = true;
                    collector.Errors().Add(error);
                }
            }
            if (hasErrors)
            {
                return;
            }

            string message = e.Message;
            int index = message.IndexOf(Messages.GetText26());
            if (index > 0)
            {
                string percentText = message.Substring(0, index).Trim();
                int percent;
                if (int.TryParse(percentText, out percent))
                {
                    item.SetValue(percent);
                    listener.A(new ProgressEventArgs(collector.Progress().ComputeRoundedTotal, 100L));
                }
            }
        }
        catch (Exception ex)
        {
            // This code runs inside SqlClient's event, so an exception is logged and kept instead
            // of rethrown. Only the first one is stored, and ThrowIfFailed raises it after the
            // command returns.
            BackupLog.Error6(Messages.GetText27(), ex);
            if (collector.Failure() == null)
            {
                collector.SetFailure(ex);
            }
        }
    }

    /// <summary>
    /// Starts from the GetText28 base text and appends fragments by type. FULL and TRANSACTION_LOG
    /// add GetText29 when doCheckSums is set and GetText30 when copyOnly is set. DIFFERENTIAL
    /// always adds GetText31, plus GetText29 when doCheckSums is set, and ignores copyOnly. Any
    /// other type gets the base text alone.
    /// </summary>
    private static string BuildBackupOptions(BackupType backupType, bool doCheckSums, bool copyOnly)
    {
        string options = Messages.GetText28();
        if (backupType == BackupType.FULL)
        {
            if (doCheckSums)
            {
                options += Messages.GetText29();
            }
            if (copyOnly)
            {
                options += Messages.GetText30();
            }
        }
        else if (backupType == BackupType.DIFFERENTIAL)
        {
            options += Messages.GetText31();
            if (doCheckSums)
            {
                options += Messages.GetText29();
            }
        }
        else if (backupType == BackupType.TRANSACTION_LOG)
        {
            if (doCheckSums)
            {
                options += Messages.GetText29();
            }
            if (copyOnly)
            {
                options += Messages.GetText30();
            }
        }
        return options;
    }

    private string BuildBackupCommand(BackupType backupType, string path, bool doCheckSums, bool copyOnly)
    {
        // TRANSACTION_LOG picks the GetText34 target and every other type picks GetText33. The
        // name goes through QuoteIdentifier and the path through QuoteLiteral before both fill the
        // GetText32 format.
        string target = backupType == BackupType.TRANSACTION_LOG ? Messages.GetText34() : Messages.GetText33();
        return string.Format(Messages.GetText32(), target, NameQuoter.QuoteIdentifier(Name()),
                             NameQuoter.QuoteLiteral(path),
                             BuildBackupOptions(backupType, doCheckSums, copyOnly));
    }

    private string BuildVerifyCommand(string path)
    {
        return string.Format(Messages.GetText35(), NameQuoter.QuoteLiteral(path));
    }

    /// <summary>
    /// Throws for any status other than the enum's default value, and for a TRANSACTION_LOG request
    /// on a database whose model is RecoveryModel.High. Either check may trigger a load of the
    /// cached statistics.
    /// </summary>
    private void CheckDatabaseIsValidForBackup(BackupType backupType)
    {
        if (DatabaseInfo().State() != default(DatabaseStatus))
        {
            throw new InvalidDatabaseStateException(DatabaseInfo());
        }
        if (backupType == BackupType.TRANSACTION_LOG && RecoveryModel().Model() == global::RecoveryModel.High)
        {
            throw new InvalidRecoveryModelException(RecoveryModel());
        }
    }

	/// <summary>
	/// Must run under _updateLock, as both of its callers ensure. It opens its own connection,
	/// resolves the id when it is -1, then reads one row holding status, recovery model and their
	/// descriptions. _updated is set only after the block finishes, so a failed query leaves the
	/// cache stale and the next read retries. A query that returns no row still marks the cache
	/// current and keeps the old values.
	/// </summary>
	private void LoadStatistics()
	{
		if (_updated == false)
		{
			using (var conn = Connection().OpenConnection())
			using (SqlCommand cmd = Connection().CreateCommand(Messages.GetText36(), conn))
			{
				// A database built from its name only gets its id from the server first.
				if (DatabaseId() == -1)
				{
					using (SqlCommand idCmd = Connection().CreateCommand("SELECT CAST(DB_ID(@name) AS smallint)", conn))
					{
						idCmd.Parameters.Add(new SqlParameter("@name", Name()));
						// DB_ID gives NULL for an unknown name. ExecuteScalar then returns DBNull,
						// the short cast throws InvalidCastException, and the id stays -1.
						SetDatabaseId((short) idCmd.ExecuteScalar());
					}
				}
				cmd.Parameters.Add(new SqlParameter(Messages.GetText37(), (object)DatabaseId()));
				using (SqlDataReader reader = Connection().ExecuteReader(cmd, null))
				{
					if (reader.Read())
					{
						// The status and model columns must come back as tinyint, since they are
						// unboxed as byte before the enum casts.
						var state = (byte) reader[Messages.GetText38()];
						var sqlDBstate = (DatabaseStatus) state;
						string desc1 = (string) reader[Messages.GetText39()];

						_state = new DatabaseInfo(sqlDBstate, desc1);

						var recoveryModel = (byte) reader[Messages.GetText40()];
						var sqlRecoveryModel = (RecoveryModel) recoveryModel;
						string desc2 = (string) reader[Messages.GetText41()];

						_recoveryModel = new RecoveryModelInfo(sqlRecoveryModel, desc2);
					}
				}
			}
			_updated = true;
		}
	}

	/// <summary>
	/// Updates information about the database. use it to resync the state after all stat-info is updated.
	/// </summary>
	public void InvalidateCache()
	{
		// Clears only the flag. The old values stay in place until the next DatabaseInfo or
		// RecoveryModel call replaces them.
		lock (_updateLock)
		{
			_updated = false;
		}
	}

	/// <summary>
	/// Retrieves database state. If this is newly created object, it gathers stat info from database.
	/// You can just update this information using InvalidateCache method
	/// </summary>
	/// <returns>Database state</returns>
	public DatabaseInfo DatabaseInfo()
	{
		lock (_updateLock)
		{
			LoadStatistics();
			return _state;
		}
	}

	/// <summary>
	/// Retrieves database recovery model. If this is newly created object, it gathers stat info from database.
	/// You can just update this information using InvalidateCache method
	/// </summary>
	/// <returns>Database recovery model</returns>
	public RecoveryModelInfo RecoveryModel()
	{
		lock (_updateLock)
		{
			LoadStatistics();
			return _recoveryModel;
		}
	}

	/// <summary>
	/// Returns true, if this is a system database.
	/// </summary>
	public bool IsSystemDatabase()
    {
        // Compares the name exactly against four fixed texts. GetText44 is also the name that
        // LocalSqlInstance.Databases leaves out of its list.
        return ObjectComparer.IsOneOf(Name(), new object[] { Messages.GetText7(), Messages.GetText42(), Messages.GetText43(), Messages.GetText44() });
    }

	/// <summary>
	/// Alters the database recovery model and resets the cached state.
	/// </summary>
	/// <param name="mode">New recovery model of the database</param>
	public void SetRecoveryModel(RecoveryModel mode)
    {
        string recoveryModelText = string.Format(Messages.GetText45(), NameQuoter.QuoteIdentifier(Name()), mode);
		string checkStateSQL = recoveryModelText;

        using (var conn = Connection().OpenConnection())
        using (SqlCommand command = Connection().CreateCommand(checkStateSQL, conn))
		{
			Connection().ExecuteNonQuery(command, null);
		}

		InvalidateCache();
	}

	/// <summary>
	/// Executes full, differential or T-Log Backup on this database
	/// </summary>
	/// <param name="backupType">one of: BackupType.FULL, BackupType.DIFFERENTIAL, BackupType.TRANSACTION_LOG</param>
	/// <param name="path">Backup destination</param>
	/// <param name="doCheckSums">flag that inform SQL server to calculate checksums</param>
	/// <param name="doCheckSumsBackupSet">flag that inform SQL server to check checksums of the backup set</param>
	/// <param name="copyOnly">Creates copy-only SQL backup</param>
	/// <param name="progress">Cancellation and progress target</param>
	public void RunBackup(BackupType backupType, string path, bool doCheckSums,
                        bool doCheckSumsBackupSet, bool copyOnly, CancelRegistry progress)
    {
        BackupLog.Info2(Messages.GetText46(),
            new object[] { Name(), backupType, doCheckSums, doCheckSumsBackupSet, copyOnly, path });
        try
        {
            // Validation runs inside the try, so a rejected database is logged and goes through
            // the same FileCleanup path as any backup failure.
            CheckDatabaseIsValidForBackup(backupType);

            var frames = new ProgressPair();
            // With verification, each command's progress item weighs 0.5 of the set; without it,
            // the backup item weighs 1.0 alone. Both items count to 100, the percent scale parsed
            // from the info messages.
            double frameWightMainSql = doCheckSumsBackupSet ? 0.5 : 1.0;
            frames.dataProgress = new WeightedItem(frameWightMainSql, 100);

            List<WeightedItem> framesBackupTask = new List<WeightedItem> { frames.dataProgress };
            if (doCheckSumsBackupSet)
            {
                frames.logProgress = new WeightedItem(0.5, 100);
                framesBackupTask.Add(frames.logProgress);
            }

            WeightedItemSet framesList = new WeightedItemSet(framesBackupTask, 100);

			string backupSql = BuildBackupCommand(backupType, path, doCheckSums, copyOnly);

			using (SqlConnection conn = Connection().OpenConnection())
            {
                // listener is null when progress doesn't implement IProgressSink. In that case no
                // handler is attached, and no progress is reported or errors collected.
                var handlers = new BackupEventHandlers
                    {
                        progressPair = frames,
                        listener = progress as IProgressSink,
                        collector = new ErrorCollector(framesList)
                    };

                using (SqlCommand command = Connection().CreateCommand(backupSql, conn))
                {
					SqlInfoMessageEventHandler infoMessageDelegate = handlers.OnDataInfoMessage;

                    if (handlers.listener != null)
                    {
                        command.Connection.InfoMessage += infoMessageDelegate;
                    }
                    // Set only when the handlers are attached: SqlClient then raises errors of
                    // severity 16 or lower as InfoMessage events instead of throwing, so they reach
                    // the collector and then ThrowIfFailed. Otherwise they throw from the command.
                    command.Connection.FireInfoMessageEventOnUserErrors = handlers.listener != null;
                    Connection().ExecuteNonQuery(command, progress);

                    // If progress.a() reports true, the method returns at once: collected errors
                    // are not thrown, the verify step is skipped and the success message is not
                    // logged.
                    if (progress.a())
                    {
                        return;
                    }

					// Turns errors gathered from the backup's info messages into an exception
					// before the data item is reset and the verify step starts.
					handlers.collector.ThrowIfFailed();
					frames.dataProgress.ResetValue();

					// The data handler is detached before verifying, so verify messages move only
					// logProgress.
					if (handlers.listener != null)
                    {
                        command.Connection.InfoMessage -= infoMessageDelegate;
                    }
                }

                // The verify command reuses the same connection, whose
                // FireInfoMessageEventOnUserErrors setting from the backup step still holds. Its
                // user errors therefore also reach the collector when a listener exists.
                if (doCheckSumsBackupSet)
                {
					SqlInfoMessageEventHandler checkSqlInfoMessageDelegate = handlers.OnLogInfoMessage;
                    backupSql = BuildVerifyCommand(path);
                    using (SqlCommand checkTranCmd = Connection().CreateCommand(backupSql, conn))
                    {
                        if (handlers.listener != null)
                        {
                            checkTranCmd.Connection.InfoMessage += checkSqlInfoMessageDelegate;
                        }
                        Connection().ExecuteNonQuery(checkTranCmd, progress);

                        if (progress.a())
                        {
                            return;
                        }

                        handlers.collector.ThrowIfFailed();
                        frames.logProgress.ResetValue();

                        if (handlers.listener != null)
                        {
                            handlers.listener.A(new ProgressEventArgs(handlers.collector.Progress().ComputeRoundedTotal, 100L));
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Logs the failure with all backup options and hands the path to FileCleanup. It then
            // rethrows with a bare throw, so the caller gets the original exception and stack
            // trace.
            var logBackupErrorStr = Messages.GetText47();
            BackupLog.Error6(string.Format(logBackupErrorStr,
                                    Name(), backupType, doCheckSums, doCheckSumsBackupSet, copyOnly), ex);

            if (FileCleanup.C(path))
            {
                FileCleanup.b(path);
            }
            throw;
        }
        BackupLog.Info5(Messages.GetText48(), Name());
    }

    /// <summary>
    /// Shared by both commands of one RunBackup. It holds the progress set, every severe SqlError
    /// from info messages, and the first exception thrown inside the handler.
    /// </summary>
    private class ErrorCollector
    {
        private WeightedItemSet _progress;
        private List<SqlError> _errors;
        private Exception _failure;

        public ErrorCollector(WeightedItemSet progress)
        {
            SetProgress(progress);
            SetErrors(new List<SqlError>());
        }

        public WeightedItemSet Progress() => _progress;

        private void SetProgress(WeightedItemSet e)
        {
            _progress = e;
        }

        public List<SqlError> Errors() => _errors;

        private void SetErrors(List<SqlError> e)
        {
            _errors = e;
        }

        public Exception Failure() => _failure;

        public void SetFailure(Exception e)
        {
            _failure = e;
        }

		/// <summary>
		/// A stored exception takes priority: it is wrapped as the inner exception of a new
		/// Exception with the same message. Only when there is none do the collected SqlErrors
		/// become a single SqlErrorException.
		/// </summary>
		public void ThrowIfFailed()
		{
			if (Failure() != null)
				throw new Exception(Failure().Message, Failure());
			if (Errors().Count > 0)
			{
				throw new SqlErrorException(Errors());
			}
		}
    }

    /// <summary>
    /// logProgress stays null unless verification is requested, which is also the only case where
    /// OnLogInfoMessage is attached.
    /// </summary>
    private sealed class ProgressPair
    {
        public WeightedItem dataProgress;
        public WeightedItem logProgress;
    }

    /// <summary>
    /// Binds the shared state to two event methods: one feeds dataProgress during the backup, the
    /// other feeds logProgress during the verify command.
    /// </summary>
    private sealed class BackupEventHandlers
    {
        public ProgressPair progressPair;
        public IProgressSink listener;
        public ErrorCollector collector;

        public void OnDataInfoMessage(object source, SqlInfoMessageEventArgs e)
        {
            HandleInfoMessage(e, collector, progressPair.dataProgress, listener);
        }

        public void OnLogInfoMessage(object source, SqlInfoMessageEventArgs e)
        {
            HandleInfoMessage(e, collector, progressPair.logProgress, listener);
        }
    }
}
