/*
 * Turns loosely typed database values into .NET types and wraps SQLite access behind a small set
 * of helpers. DbConvert takes boxed ints, longs, text, null or DBNull and returns typed values,
 * defaults or nulls, including a fixed fourteen-character date-time text form. SqliteDatabase.Open
 * either creates a missing file and runs the virtual initial commands and schema-version hooks, or
 * calls the virtual Upgrade hook for an existing file. Each execute helper either opens and
 * disposes its own connection through OpenConnection, or reuses a connection passed by the caller
 * so several commands can share it. Every command runs through CommandExecutor, which logs the
 * SQL, parameter values and SQLite error code before rethrowing.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Data.Common;
// System.Data.SQLite's native interop ships no Linux build for Arm, so the SQLite provider is
// Mono's own Mono.Data.Sqlite (the same API under Sqlite* names) over the system's libsqlite3.
using SQLiteCommand = Mono.Data.Sqlite.SqliteCommand;
using SQLiteConnection = Mono.Data.Sqlite.SqliteConnection;
using SQLiteDataReader = Mono.Data.Sqlite.SqliteDataReader;
using SQLiteException = Mono.Data.Sqlite.SqliteException;
using SQLiteParameter = Mono.Data.Sqlite.SqliteParameter;
using SQLiteParameterCollection = Mono.Data.Sqlite.SqliteParameterCollection;
using SQLiteTransaction = Mono.Data.Sqlite.SqliteTransaction;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

#endregion

public static class DbConvert
{
    /// <summary>
    /// A boxed int is returned as is. A long is narrowed with checked, so a value such as
    /// 3000000000 throws OverflowException instead of falling back to the default. Null, and DBNull
    /// (whose ToString is empty), return defaultValue; anything else is parsed from its text.
    /// </summary>
    public static int ToIntOrDefault(object val, int defaultValue)
    {
        int res = defaultValue;

        if (val is int)
        {
            return (int) val;
        }
        if (val is long)
        {
            return checked ((int)((long) val));
        }

        if (val != null && !string.IsNullOrEmpty(val.ToString()))
        {
            int.TryParse(val.ToString(), out res);
        }
        return res;
    }
    /// <summary>
    /// Strict form: null, DBNull and empty text throw ArgumentNullException, and text that is not a
    /// valid int makes int.Parse throw.
    /// </summary>
    public static int ToInt(object val)
    {
        if (val is int)
        {
            return (int)val;
        }
        if (val is long)
        {
            return checked((int)((long)val));
        }
        if (val != null && !string.IsNullOrEmpty(val.ToString()))
        {
            return int.Parse(val.ToString());
        }
        throw new ArgumentNullException();
    }

    /// <summary>
    /// Null and DBNull both become null; any value that is not a byte array throws
    /// InvalidCastException on the cast.
    /// </summary>
    public static byte[] ToBytes(object val)
    {
        if (val == null || val is DBNull)
        {
            return null;
        }
        return (byte[])val;
    }

    public static uint ToUIntOrDefault(object val, uint defaultValue)
    {
        if (val is uint)
        {
            return (uint)val;
        }

        uint res = defaultValue;
        if (val != null && !string.IsNullOrEmpty(val.ToString()))
        {
            uint.TryParse(val.ToString(), out res);
        }
        return res;
    }
    /// <summary>
    /// Only a boxed uint is unboxed directly; a boxed int or long goes through its text, so 5
    /// becomes 5 while -1 makes uint.Parse throw OverflowException.
    /// </summary>
    public static uint ToUInt(object val)
    {
        if (val is uint)
        {
            return (uint)val;
        }
        if (val != null && !string.IsNullOrEmpty(val.ToString()))
        {
            return uint.Parse(val.ToString());
        }
        throw new ArgumentNullException();
    }
    
    public static long ToLongOrDefault(object val, long defaultValue)
    {
        if (val is long)
        {
            return (long)val;
        }
        if (val is int)
        {
            return (int)val;
        }
        long res = defaultValue;
        if (val != null && !string.IsNullOrEmpty(val.ToString()))
        {
            long.TryParse(val.ToString(), out res);
        }
        return res;
    }
    /// <summary>
    /// A boxed int is widened to long; null or DBNull throws ArgumentNullException.
    /// </summary>
    public static long ToLong(object val)
    {
        if (val is long)
        {
            return (long)val;
        }
        if (val is int)
        {
            return (int)val;
        }
        if (val != null && !string.IsNullOrEmpty(val.ToString()))
        {
            return long.Parse(val.ToString());
        }
        throw new ArgumentNullException();
    }
    /// <summary>
    /// Null and DBNull give null rather than throwing, while non-numeric text still throws from
    /// long.Parse.
    /// </summary>
    public static long? ToNullableLong(object val)
    {
        if (val is long)
        {
            return (long)val;
        }
        if (val is int)
        {
            return (int)val;
        }
        if (val != null && !string.IsNullOrEmpty(val.ToString()))
        {
            return long.Parse(val.ToString());
        }
        return null;
    }

    /// <summary>
    /// Any exception from the Guid constructor is swallowed, so malformed text leaves defaultValue.
    /// </summary>
    public static Guid ToGuidOrDefault(object val, Guid defaultValue)
    {
        Guid res = defaultValue;
        if (val != null && !string.IsNullOrEmpty(val.ToString()))
        {
            try
            {
                res = new Guid(val.ToString());
            }
            catch
            {
            }
        }
        return res;
    }
    
    public static double ToDoubleOrDefault(object val, long defaultValue)
    {
        double res = defaultValue;
        if (val != null && !string.IsNullOrEmpty(val.ToString()))
        {
            double.TryParse(val.ToString(), out res);
        }
        return res;
    }

    public static DateTime ToDateTimeOrDefault(object val, DateTime defaultValue)
    {
        DateTime res = defaultValue;
        if (val != null && !string.IsNullOrEmpty(val.ToString()))
        {
            DateTime.TryParse(val.ToString(), out res);
        }
        return res;
    }
    /// <summary>
    /// Passes a null default, so any value that is not fourteen characters long throws with the
    /// date-parse message and the value appended.
    /// </summary>
    public static DateTime ToRequiredDateTime(object val)
    {
        DateTime? dtRes = ParseCompactDateTime(val, null);
        if (!dtRes.HasValue)
        {
            throw new Exception(Strings.Messages.DateParseError() + val);
        }
        return dtRes.Value;
    }
    /// <summary>
    /// Values of any other length return defaultValue, but malformed fourteen-character text still
    /// throws from the inner parse.
    /// </summary>
    public static DateTime ToDateTimeOrDefaultStrict(object val, DateTime defaultValue)
    {
        DateTime? dtRes = ParseCompactDateTime(val, defaultValue);
        if (!dtRes.HasValue)
        {
            throw new Exception(Strings.Messages.DateParseError() + val);
        }
        return dtRes.Value;
    }
    /// <summary>
    /// Accepts only fourteen-character text. A string that matches the MaxDateTimeValue resource
    /// ordinally maps to DateTime.MaxValue, so it round-trips with ToCompactDateTimeString.
    /// Otherwise characters 0-3 are the year, 4-5 the month, 6-7 the day, 8-9 the hour, 10-11 the
    /// minute and 12-13 the second, and the result is marked UTC. Non-digits throw FormatException
    /// and impossible components throw ArgumentOutOfRangeException. Any other length returns
    /// defaultValue.
    /// </summary>
    public static DateTime? ParseCompactDateTime(object val, DateTime? defaultValue = null)
    {
        if (val != null && !string.IsNullOrEmpty(val.ToString()))
        {
            string strDate = val.ToString();
            if (strDate.Length == 14)
            {
                if (string.CompareOrdinal(strDate, Strings.Messages.MaxDateTimeValue()) == 0)
                {
                    return DateTime.MaxValue;
                }
                DateTime dt = new DateTime(int.Parse(strDate.Substring(0, 4)),
                    int.Parse(strDate.Substring(4, 2)),
                    int.Parse(strDate.Substring(6, 2)),
                    int.Parse(strDate.Substring(8, 2)),
                    int.Parse(strDate.Substring(10, 2)),
                    int.Parse(strDate.Substring(12, 2)));

                return DateTime.SpecifyKind(dt, DateTimeKind.Utc);
            }
        }
        return defaultValue;
    }

    /// <summary>
    /// Splits a seconds count into days, hours and minutes. For 90061: days 1 leaves 3661, hours 1
    /// leaves 61, minutes 1 leaves 1, giving 1.01:01:01. A count exactly on a boundary, such as
    /// 3600, stays in seconds, and the TimeSpan constructor still normalises it to one hour.
    /// </summary>
    public static TimeSpan ToTimeSpan(object val)
    {
        int days = 0, hours = 0, mins = 0;
        const int DAY = 24 * 3600;
        const int HOUR = 3600;
        const int MINUTE = 60;

        int sec = ToIntOrDefault(val, 0);
        if (sec > DAY)
        {
            days = sec / DAY;
            sec = sec % DAY;
        }
        if (sec > HOUR)
        {
            hours = sec / HOUR;
            sec = sec % HOUR;
        }
        if (sec > MINUTE)
        {
            mins = sec / MINUTE;
            sec = sec % MINUTE;
        }

        return new TimeSpan(days, hours, mins, sec);
    }

    /// <summary>
    /// Null gives null, and MaxValue gives the marker that ParseCompactDateTime recognises. Other
    /// values are formatted from their components as they stand, with no conversion between local
    /// time and UTC.
    /// </summary>
    public static string ToCompactDateTimeString(DateTime? val)
    {
        if (!val.HasValue)
        {
            return null;
        }

        if (val == DateTime.MaxValue)
        {
            return string.Format(Strings.Messages.MaxDateTimeValue());
        }

        return string.Format(Strings.Messages.CompactDateTimeFormat(), val.Value.Year, val.Value.Month, val.Value.Day,
                             val.Value.Hour, val.Value.Minute, val.Value.Second);
    }

    /// <summary>
    /// Convert.ToInt32 rounds fractional seconds to the nearest even integer, so 2.5 seconds gives
    /// 2, and it throws OverflowException beyond int range.
    /// </summary>
    public static int ToSeconds(TimeSpan sourceTimeSpan)
    {
        return Convert.ToInt32(sourceTimeSpan.TotalSeconds);
    }

    /// <summary>
    /// Convert.ToBoolean accepts booleans, numbers (nonzero is true) and the text True or False;
    /// text such as "1" throws FormatException.
    /// </summary>
    public static bool ToBoolOrDefault(object val, bool defaultValue)
    {
        bool res = defaultValue;
        if (val != null && !string.IsNullOrEmpty(val.ToString()))
        {
            res = Convert.ToBoolean(val);
        }
        return res;
    }
    public static string ToStringOrEmpty(object val)
    {
        return ToStringOrDefault(val, string.Empty);
    }
    public static string ToStringOrDefault(object val, string defaultValue)
    {
        if (val != null && !string.IsNullOrEmpty(val.ToString()))
        {
            return string.Format(Strings.Messages.ValueFormat(), val);
        }
        return defaultValue;
    }

    /// <summary>
    /// A boxed int, or number text, maps 0 to false and 1 to true. -1 and any other number map to
    /// null, and null or DBNull leave -1 and so also give null. BoolToInt is the inverse mapping.
    /// </summary>
    public static bool? ToNullableBool(object val)
    {
        bool? res = null;
        int iVal = -1;
        if (val is int)
        {
            iVal = (int) val;
        }
        else if (val != null && !string.IsNullOrEmpty(val.ToString()))
        {
            int.TryParse(val.ToString(), out iVal);
        }

        if (iVal == -1)
        {
            res = null;
        }
        else if (iVal == 0)
        {
            res = false;
        }
        else if (iVal == 1)
        {
            res = true;
        }
        return res;
    }

    /// <summary>
    /// Negative values and missing values both become null, because -1 is used as the default
    /// passed to ToIntOrDefault.
    /// </summary>
    public static int? ToNullableInt(object val)
    {
        int? res = null;
        int iVal = ToIntOrDefault(val, -1);
        if (iVal >= 0)
        {
            res = iVal;
        }
        return res;
    }
    public static long? ToNullableNonNegativeLong(object val)
    {
        long? res = null;
        long iVal = ToLongOrDefault(val, -1);
        if (iVal >= 0)
        {
            res = iVal;
        }
        return res;
    }

    public static int BoolToInt(bool? val)
    {
        if (!val.HasValue)
        {
            return -1;
        }
        return val.Value ? 1 : 0;
    }
}

/// <summary>
/// Base for SQLite-backed stores. Subclasses supply the creation script, schema-version storage and
/// upgrade steps through the virtual hooks, then call Open. By default the schema version lives
/// only in _currentProductVersion in memory.
/// </summary>
public class SqliteDatabase
{
    protected const string CreateMetadataSql =
            "CREATE TABLE metadata ( product_version TEXT, repository_version TEXT, date_created_utc TEXT ) ";

    private string _dbName;
    private int _currentProductVersion;

    [XmlIgnore]
    public string DatabasePath
    {
        get { return _dbName; }
        private set { _dbName = value; }
    }
    protected SqliteDatabase() { }

	/// <summary>
	/// An existing file is only passed to Upgrade. A new file first gets its directory and an empty
	/// file, then GetInitialCommands runs in one transaction, then the initial schema version is
	/// recorded. If the initial commands throw, the created file is left in place, and a later Open
	/// treats it as existing and calls Upgrade.
	/// </summary>
	protected void Open(string dbPath)
	{
        if (string.IsNullOrEmpty(dbPath))
        {
            throw new ArgumentException(Strings.Messages.InvalidDatabasePath());
        }

        DatabasePath = dbPath;

        FileInfo fileInfo = new FileInfo(DatabasePath);

        if (!fileInfo.Exists)
        {
            Logger2.Info(Strings.Messages.CreatingDatabase(), DatabasePath);

            if (fileInfo.Directory != null && !fileInfo.Directory.Exists)
            {
                fileInfo.Directory.Create();
            }

            using (fileInfo.Create())
            {
            }

            ExecuteInTransaction(GetInitialCommands());

            SetSchemaVersion(GetInitialSchemaVersion());
        }
        else
        {
            Upgrade();
        }
	}

    #region SqlLite Helper

    protected virtual int GetInitialSchemaVersion()
    {
        return 0;
    }

    protected virtual CommandDefinition[] GetInitialCommands()
    {
        return new CommandDefinition[0];
    }

    protected virtual int GetSchemaVersion()
    {
        return _currentProductVersion;
    }

    protected virtual void SetSchemaVersion(int version)
    {
        _currentProductVersion = version;
    }

    protected virtual void Upgrade()
    {
    }

    /// <summary>
    /// Builds an insert command with the executing assembly's version and newVer. It also calls
    /// SetSchemaVersion immediately, when the command is built rather than when it is executed.
    /// </summary>
    protected CommandDefinition BuildVersionCommand(int newVer)
    {
        CommandDefinition cmd = new CommandDefinition(Strings.Messages.InsertMetadataSql(), new object[]
			{
				Assembly.GetExecutingAssembly().GetName().Version.ToString(), 
				newVer
			});
        SetSchemaVersion(newVer);
        return cmd;
    }

    /// <summary>
    /// Each connection receives its own lock from CreateLock. If Open2 throws, the connection is
    /// disposed before the exception propagates. On success the caller owns the connection and must
    /// dispose it.
    /// </summary>
    public SqliteDatabase2 OpenConnection()
    {
        SqliteDatabase2 connection = new SqliteDatabase2(DatabasePath, CreateLock());
        try
        {
            connection.Open2();
        }
        catch
        {
            connection.Dispose();
            throw;
        }
        return connection;
    }

    /// <summary>
    /// A query with no row yields null from ExecuteScalar, which makes DbConvert.ToInt throw
    /// ArgumentNullException.
    /// </summary>
    private int ReadProductVersion(SqliteDatabase2 connection)
    {
        using (CommandExecutor command = connection.CreateCommand(Strings.Messages.SelectProductVersionSql()))
        {
            return DbConvert.ToInt(command.ExecuteScalar2());
        }
    }

    public void Execute(SqliteDatabase2 connection, CommandDefinition command)
    {
        using (CommandExecutor executor = connection.CreateCommand(command.CommandText, command.CommandParameters))
        {
            executor.ExecuteNonQuery2();
        }
    }

    /// <summary>
    /// Runs the commands in order on the given connection with no transaction of its own, and stops
    /// at the first command that throws.
    /// </summary>
    public void ExecuteAll(SqliteDatabase2 connection, IEnumerable<CommandDefinition> commands)
    {
        foreach (CommandDefinition command in commands)
        {
            using (CommandExecutor executor = connection.CreateCommand(command.CommandText, command.CommandParameters))
            {
                executor.ExecuteNonQuery2();
            }
        }
    }

    /// <summary>
    /// Opens a dedicated connection and commits only after every command succeeds. If one throws,
    /// the transaction is disposed without Commit.
    /// </summary>
    public void ExecuteInTransaction(IEnumerable<CommandDefinition> commands)
    {
        using (SqliteDatabase2 connection = OpenConnection())
        using (SQLiteTransaction trans = connection.BeginSqliteTransaction())
        {
            ExecuteAll(connection, commands);
            trans.Commit();
        }            
    }

    public int ExecuteCommand(CommandDefinition command)
    {
        return ExecuteNonQuery(command.CommandText, command.CommandParameters);
    }

    public int ExecuteCommand(SqliteDatabase2 connection, CommandDefinition command)
    {
        return ExecuteNonQuery(connection, command.CommandText, command.CommandParameters);
    }

    /// <summary>
    /// Overloads without a connection open and dispose one per call. Use the connection overloads
    /// to keep several statements on one connection or inside a caller's transaction.
    /// </summary>
    public int ExecuteNonQuery(string query, params object[] cmdParameters)
    {
        using (SqliteDatabase2 connection = OpenConnection())
        {
            return ExecuteNonQuery(connection, query, cmdParameters);
        }
    }

    public int ExecuteNonQuery(SqliteDatabase2 connection, string query, params object[] cmdParameters)
    {
        using (CommandExecutor executor = connection.CreateCommand(query, cmdParameters))
        {
            return executor.ExecuteNonQuery2();
        }
    }

    /// <summary>
    /// Returns the same affected-row count as ExecuteNonQuery.
    /// </summary>
    public int ExecuteAndCount(string query, params object[] cmdParameters)
    {
        using (SqliteDatabase2 connection = OpenConnection())
        {
            return ExecuteAndCount(connection, query, cmdParameters);
        }
    }

    public int ExecuteAndCount(SqliteDatabase2 connection, string query, params object[] cmdParameters)
    {
        int count;
        using (CommandExecutor executor = connection.CreateCommand(query, cmdParameters))
        {
            count = executor.ExecuteNonQuery2();
        }
        return count;
    }

    public object ExecuteScalar(CommandDefinition command)
    {
        return ExecuteScalar(command.CommandText, command.CommandParameters);
    }

    public object ExecuteScalar(string query, params object[] cmdParameters)
    {
        using (SqliteDatabase2 connection = OpenConnection())
        {
            return ExecuteScalar(connection, query, cmdParameters);
        }
    }

    public object ExecuteScalar(SqliteDatabase2 connection, string query, params object[] cmdParameters)
    {
        object res;
        using (CommandExecutor executor = connection.CreateCommand(query, cmdParameters))
        {
            res = executor.ExecuteScalar2();
        }
        return res;
    }

    public void ExecuteReader(CommandDefinition command, ReaderCallback handler)
    {
        ExecuteReader(command.CommandText, handler, command.CommandParameters);
    }

    public void ExecuteReader(SqliteDatabase2 connection, CommandDefinition command, ReaderCallback handler)
    {
        ExecuteReader(connection, command.CommandText, handler, command.CommandParameters);
    }
    
    /// <summary>
    /// With a null handler nothing executes. Otherwise the reader is valid only inside the
    /// callback, because the command is disposed when it returns, and in the connection-owning
    /// overload the connection is disposed as well.
    /// </summary>
    public void ExecuteReader(SqliteDatabase2 connection, string query, ReaderCallback handler, params object[] cmdParameters)
    {
        if (handler != null)
        {
            using (CommandExecutor executor = connection.CreateCommand(query, cmdParameters))
            {
                handler(executor.ExecuteReader());
            }
        }
    }
    
    public void ExecuteReader(string query, ReaderCallback handler, params object[] cmdParameters)
    {
        using (SqliteDatabase2 connection = OpenConnection())
        {
            ExecuteReader(connection, query, handler, cmdParameters);
        }
    }

    /// <summary>
    /// Affects every database the provider has pooled connections for, not only this instance's
    /// file.
    /// </summary>
    public static void ClearPools()
    {
        SQLiteConnection.ClearAllPools();
    }

    /// <summary>
    /// The backup sits beside the database, named from the database file name without its extension
    /// plus the BackupExtension resource.
    /// </summary>
    private string GetBackupPath()
    {
        return ModulePaths.Combine(ModulePaths.GetDirectoryName(DatabasePath), ModulePaths.GetFileNameWithoutExtension(DatabasePath) + Strings.Messages.BackupExtension());
    }

    /// <summary>
    /// Holds the same path-based lock that connections use while copying, so the copy does not
    /// overlap locked database work. It overwrites any previous backup and does nothing if the
    /// database file is absent.
    /// </summary>
    public void Backup()
    {
        LockBase flock = CreateLock();
        flock.Begin();
        try
        {
            if (File.Exists(DatabasePath))
            {
                File.Copy(DatabasePath, GetBackupPath(), true);
            }
        }
        finally
        {
            flock.Finish();
        }
    }

    /// <summary>
    /// Runs without the lock. File.Delete does not throw when the backup file is missing.
    /// </summary>
    public void DeleteBackup()
    {
        File.Delete(GetBackupPath());
    }

    /// <summary>
    /// The default lock is keyed by DatabasePath, so OpenConnection and Backup for the same file
    /// share it.
    /// </summary>
    protected virtual LockBase CreateLock()
    {
        return new DatabaseFileLock(DatabasePath);
    }

    #endregion SqlLite

    public delegate void ReaderCallback(DbDataReader dr);
}

/// <summary>
/// Immutable SQL text plus positional parameters. A call with only the SQL binds to the
/// single-argument constructor and gets an empty parameter array.
/// </summary>
public class CommandDefinition
{
    private string _sql;
    private object[] _parameters;

    public CommandDefinition(string sql, params object[] parameters)
    {
        CommandText = sql;
        CommandParameters = parameters;
    }

    public CommandDefinition(string sql)
    {
        CommandText = sql;
        CommandParameters = new object[0];
    }

    public string CommandText
    {
        get { return _sql; }
        private set { _sql = value; }
    }

    public object[] CommandParameters
    {
        get { return _parameters; }
        private set { _parameters = value; }
    }
}

/// <summary>
/// Owns the wrapped command and disposes it on Dispose. Each execute method, on failure, logs the
/// SQL and its parameter values, then the SQLite error code when there is one, and rethrows with
/// "throw;" so the original stack trace is kept.
/// </summary>
internal class CommandExecutor : IDisposable
{
    private SQLiteCommand _sqlCommand;
    public CommandExecutor(SQLiteCommand cmd)
    {
        _sqlCommand = cmd;
    }

    public int ExecuteNonQuery2()
    {
        try
        {
            return _sqlCommand.ExecuteNonQuery();
        }
        catch (Exception ex)
        {
            LogCommandParameters();
            LogExceptionParameters(ex);
            throw;
        }
    }

    public SQLiteDataReader ExecuteReader()
    {
        try
        {
            return _sqlCommand.ExecuteReader();
        }
        catch (Exception ex)
        {
            LogCommandParameters();
            LogExceptionParameters(ex);
            throw;
        }
    }

    public object ExecuteScalar2()
    {
        try
        {
            return _sqlCommand.ExecuteScalar();
        }
        catch (Exception ex)
        {
            LogCommandParameters();
            LogExceptionParameters(ex);

            throw;
        }
    }

    /// <summary>
    /// Null parameter values are logged as the NullValue resource text. The values are joined with
    /// the ParameterSeparator resource after the command text.
    /// </summary>
    private void LogCommandParameters()
    {
        if (Parameters.Count > 0)
        {
            List<string> list = new List<string>();
            foreach (SQLiteParameter Item in Parameters)
            {
                if (Item.Value != null)
                {
                    list.Add(Item.Value.ToString());
                }
                else
                {
                    list.Add(Strings.Messages.NullValue());
                }
            }
            Logger2.Error(Strings.Messages.SqlErrorWithParameters(), _sqlCommand.CommandText, string.Join(Strings.Messages.ParameterSeparator(), list.ToArray()));
        }
        else
        {
            Logger2.Error(Strings.Messages.SqlError(), _sqlCommand.CommandText);
        }
    }
    /// <summary>
    /// The cast is valid because SqliteException derives from DbException, which derives from
    /// ExternalException. Exceptions of other types log nothing here.
    /// </summary>
    private static void LogExceptionParameters(Exception ex)
    {
        if (ex is SQLiteException)
        {
            Logger2.Error(Strings.Messages.SqliteErrorCode(), ((ExternalException)ex).ErrorCode);
        }
    }

    public SQLiteParameterCollection Parameters
    {
        get { return _sqlCommand.Parameters; }
    }

    public void Dispose()
    {
        _sqlCommand.Dispose();
    }
}
