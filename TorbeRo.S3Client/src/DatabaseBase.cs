using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Reflection;

/// <summary>
/// Base of a local store of this part: one SQLite file (003's SqliteDatabase and its connections)
/// under the names the store classes use. A store gives its setup statements and target version;
/// a new file is set up and stamped with that version, an existing one has its stored version read
/// (Initialize) so the store can upgrade it. Values always go as parameters; an insert returns the
/// new row's id as the store's SQL dialect reads it.
/// </summary>
public abstract class DatabaseBase : SqliteDatabase
{
    private SqlDialect dialect;

    /// <summary>The SQL dialect of the store's engine.</summary>
    protected abstract SqlDialect CreateSqlDialect();

    /// <summary>The statements that set up a new file.</summary>
    protected abstract CommandDefinition[] CreateSetupStatements();

    /// <summary>The schema version the store's code works with.</summary>
    protected abstract int GetTargetVersion();

    /// <summary>Reads the stored schema version of an existing file (SetDbVersion).</summary>
    protected abstract void Initialize();

    protected SqlDialect Dialect
    {
        get
        {
            if (dialect == null)
            {
                dialect = CreateSqlDialect();
            }
            return dialect;
        }
    }

    /// <summary>Opens the file at the path, setting it up when it does not exist yet.</summary>
    protected void Init(string path)
    {
        Open(path);
    }

    protected override CommandDefinition[] GetInitialCommands()
    {
        return CreateSetupStatements();
    }

    protected override int GetInitialSchemaVersion()
    {
        return GetTargetVersion();
    }

    protected override void Upgrade()
    {
        Initialize();
    }

    protected int GetDbVersion()
    {
        return GetSchemaVersion();
    }

    protected void SetDbVersion(int version)
    {
        SetSchemaVersion(version);
    }

    /// <summary>The statement that records the schema version (and takes it as the current one).</summary>
    protected CommandDefinition CreateSQLCommand(int version)
    {
        return BuildVersionCommand(version);
    }

    /// <summary>Keeps a copy of the file before a change of its schema.</summary>
    protected void BeginTransaction()
    {
        Backup();
    }

    /// <summary>Drops the copy once the change has succeeded.</summary>
    protected void EndTransaction()
    {
        DeleteBackup();
    }

    protected SqliteDatabase2 CreateConnection()
    {
        return OpenConnection();
    }

    protected void ApplySQLCommand(SqliteDatabase2 connection, CommandDefinition command)
    {
        Execute(connection, command);
    }

    protected void ApplySQLCommands(SqliteDatabase2 connection, IEnumerable<CommandDefinition> commands)
    {
        ExecuteAll(connection, commands);
    }

    /// <summary>Runs the statements in one transaction.</summary>
    protected void RunSQLCommands(IEnumerable<CommandDefinition> commands)
    {
        ExecuteInTransaction(commands);
    }

    public int ExecuteNonQuery(SqliteDatabase2 connection, CommandDefinition command)
    {
        return ExecuteCommand(connection, command);
    }

    public object ExecuteScalarQuery(string sql, object[] parameters)
    {
        return ExecuteScalar(sql, parameters);
    }

    public object ExecuteScalarQuery(SqliteDatabase2 connection, string sql, object[] parameters)
    {
        return ExecuteScalar(connection, sql, parameters);
    }

    /// <summary>Runs the insert and returns the id of the row it made.</summary>
    public int ExecuteInsertCommand(string sql, object[] parameters)
    {
        using (SqliteDatabase2 connection = OpenConnection())
        {
            return ExecuteInsertCommand(connection, sql, parameters);
        }
    }

    public int ExecuteInsertCommand(SqliteDatabase2 connection, string sql, object[] parameters)
    {
        ExecuteNonQuery(connection, sql, parameters);
        return DbConvert.ToInt(ExecuteScalar(connection, Dialect.LastInsertIdQuery));
    }

    public void ExecuteQuerySetEvaluator(string sql, SqliteDatabase.ReaderCallback reader, object[] parameters)
    {
        ExecuteReader(sql, reader, parameters);
    }

    public void ExecuteQuerySetEvaluator(CommandDefinition statement, SqliteDatabase.ReaderCallback reader)
    {
        ExecuteReader(statement, reader);
    }

    public void ExecuteQuerySetEvaluator(SqliteDatabase2 connection, CommandDefinition statement, SqliteDatabase.ReaderCallback reader)
    {
        ExecuteReader(connection, statement, reader);
    }
}

/// <summary>What differs between SQL engines in the statements a store runs itself.</summary>
public abstract class SqlDialect
{
    /// <summary>The query that gives the id of the row the connection inserted last.</summary>
    public abstract string LastInsertIdQuery { get; }
}

/// <summary>SQLite's dialect.</summary>
public class SqliteDialect : SqlDialect
{
    public override string LastInsertIdQuery
    {
        get { return "SELECT last_insert_rowid()"; }
    }
}

/// <summary>Where the local stores' files are: under the settings folder, by file name.</summary>
internal static class DatabaseLocator
{
    public static string GetPath(string folder, string fileName)
    {
        return Path.Combine(folder, fileName);
    }
}

/// <summary>The architecture the process runs as, which decides the native package a store needs.</summary>
internal static class ProcessorInfo
{
    public static ProcessorArchitecture GetArchitecture()
    {
        return IntPtr.Size == 8 ? ProcessorArchitecture.Amd64 : ProcessorArchitecture.X86;
    }
}

/// <summary>A runtime package the program needs is not installed: the message and the package's name.</summary>
public class MissingRuntimeException : Exception
{
    public MissingRuntimeException(string message, string packageName, Exception inner)
        : base(message, inner)
    {
        PackageName = packageName;
    }

    public string PackageName { get; private set; }
}

/// <summary>
/// Column values of the local store read into typed values and typed values written as
/// parameters: database nulls are null, times are kept as UTC.
/// </summary>
internal static class DbConvert2
{
    public static int ToInt32(object value)
    {
        return DbConvert.ToInt(value);
    }

    /// <summary>The number, or the default for null or a database null.</summary>
    public static int ToInt32(object value, int defaultValue)
    {
        return value == null || value is DBNull ? defaultValue : DbConvert.ToInt(value);
    }

    public static long ToInt64(object value)
    {
        return DbConvert.ToLong(value);
    }

    public static long? ToNullableInt64(object value)
    {
        return value is DBNull ? null : DbConvert.ToNullableLong(value);
    }

    public static string ToText(object value)
    {
        return ToText(value, null);
    }

    public static string ToText(object value, string defaultValue)
    {
        return value == null || value is DBNull ? defaultValue : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>The time as a parameter value: UTC, or a database null for none.</summary>
    public static object ToDbValue(DateTime? value)
    {
        return value.HasValue ? (object)value.Value.ToUniversalTime() : DBNull.Value;
    }

    public static DateTime ToDateTime(object value)
    {
        DateTime? result = ToNullableDateTime(value, null);
        if (!result.HasValue)
        {
            throw new ArgumentNullException();
        }
        return result.Value;
    }

    /// <summary>A stored time (a date value or its text) as UTC; the default for null.</summary>
    public static DateTime? ToNullableDateTime(object value, DateTime? defaultValue)
    {
        if (value == null || value is DBNull)
        {
            return defaultValue;
        }
        if (value is DateTime)
        {
            DateTime time = (DateTime)value;
            return time.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(time, DateTimeKind.Utc) : time.ToUniversalTime();
        }
        string text = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        if (string.IsNullOrEmpty(text))
        {
            return defaultValue;
        }
        return DateTime.Parse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal);
    }
}
