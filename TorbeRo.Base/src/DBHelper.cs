// Mono.Data.Sqlite stands for System.Data.SQLite (see DAL.cs).
using SQLiteCommand = Mono.Data.Sqlite.SqliteCommand;
using SQLiteConnection = Mono.Data.Sqlite.SqliteConnection;
using SQLiteConnectionStringBuilder = Mono.Data.Sqlite.SqliteConnectionStringBuilder;
using SQLiteDateFormats = Mono.Data.Sqlite.SQLiteDateFormats;
using SQLiteFactory = Mono.Data.Sqlite.SqliteFactory;
using SQLiteTransaction = Mono.Data.Sqlite.SqliteTransaction;
using SynchronizationModes = Mono.Data.Sqlite.SynchronizationModes;
using System;
using System.Collections.Generic;
using TorbeRo.Base.Properties;

/// <summary>
/// Owns one SQLite connection for a database path. The logger's Begin and Finish bracket the
/// object's life, and the connection must be opened with Open2 before transactions or commands are
/// used.
/// </summary>
public class SqliteDatabase2 : IDisposable
{
    /// <summary>
    /// Builds the connection string once per path and serves later calls from the static cache.
    /// Keys are the path strings as given, so two spellings of one file get separate entries.
    /// </summary>
    private static string GetConnectionString(string pathToDatabase)
    {
        if (!s_connectionStrings.ContainsKey(pathToDatabase))
        {
            var connectionStringBuilder = (SQLiteConnectionStringBuilder)SQLiteFactory.Instance.CreateConnectionStringBuilder();
            connectionStringBuilder.DataSource = pathToDatabase;
            connectionStringBuilder.DateTimeFormat = SQLiteDateFormats.ISO8601;
            // A missing database file is not an error on open.
            connectionStringBuilder.FailIfMissing = false;
            connectionStringBuilder.Pooling = true;
            connectionStringBuilder.SyncMode = SynchronizationModes.Normal; // https://www.sqlite.org/pragma.html#pragma_synchronous
            connectionStringBuilder.UseUTF16Encoding = false;
            connectionStringBuilder.CacheSize = 2000;
            s_connectionStrings.Add(pathToDatabase, connectionStringBuilder.ToString());
        }
        return s_connectionStrings[pathToDatabase];
    }

    private static SQLiteConnection CreateConnection(System.String pathToDatabase)
    {
        // The connection is only created here, not opened.
        SQLiteConnection sqlite_conn = (SQLiteConnection)SQLiteFactory.Instance.CreateConnection();
        sqlite_conn.ConnectionString = GetConnectionString(pathToDatabase);
        return sqlite_conn;
    }

    private readonly SQLiteConnection m_connection;
    private string m_pathToDatabase;
    private LockBase m_logger;

    /// <summary>
    /// The path check runs before the logger is touched, so an empty path throws without calling
    /// Begin.
    /// </summary>
    public SqliteDatabase2(string pathToDatabase, LockBase logger)
    {
        if (String.IsNullOrEmpty(pathToDatabase))
        {
            throw new ArgumentException(Resources.strPathIsNotSpecified);
        }

        m_pathToDatabase = pathToDatabase;
        m_logger = logger;
        m_logger.Begin();
        m_connection = CreateConnection(pathToDatabase);
    }

    /// <summary>
    /// Disposes the connection first, then calls Finish to pair with the Begin in the constructor.
    /// </summary>
    public void Dispose()
    {
        m_connection?.Dispose();
        m_logger.Finish();
    }

    public void Open2()
    {
        m_connection.Open();
        // Mono.Data.Sqlite's connection string has no foreign-keys option; the pragma turns them on.
        using (SQLiteCommand pragma = new SQLiteCommand("PRAGMA foreign_keys = ON", m_connection))
        {
            pragma.ExecuteNonQuery();
        }
    }

    public DatabaseTransaction BeginTransaction()
    {
        return new DatabaseTransaction(m_connection.BeginTransaction());
    }

    public SQLiteTransaction BeginSqliteTransaction()
    {
        return m_connection.BeginTransaction();
    }

    internal CommandExecutor CreateCommand(String strQuery, params object[] cmdParameters)
    {
        CommandExecutor helper = new CommandExecutor(CreateCommand(m_connection, strQuery, cmdParameters));
        return helper;
    }

    /// <summary>
    /// Each argument becomes an unnamed parameter in argument order, so the query's placeholders
    /// are matched by position. An empty argument list adds no parameters.
    /// </summary>
    private static SQLiteCommand CreateCommand(SQLiteConnection conn, String strQuery, params object[] cmdParameters)
    {
        SQLiteCommand command = new SQLiteCommand(strQuery, conn);
        foreach (var parameter in cmdParameters)
        {
            var sqlParameter = command.CreateParameter();
            sqlParameter.Value = parameter;
            command.Parameters.Add(sqlParameter);
        }
        return command;
    }

    #region Db connection string cache

    /// <summary>
    /// Shared by all instances and never pruned, so it grows by one entry per distinct path.
    /// </summary>
    private static readonly Dictionary<string, string> s_connectionStrings = new Dictionary<string, string>();
    #endregion
}

/// <summary>
/// Thin wrapper over a SQLite transaction; disposing it without Commit2 leaves the outcome to the
/// wrapped transaction's Dispose.
/// </summary>
public class DatabaseTransaction : IDisposable
{
    SQLiteTransaction m_transaction;
    public DatabaseTransaction(SQLiteTransaction transaction)
    {
        m_transaction = transaction;
    }

    public void Commit2()
    {
        m_transaction.Commit();
    }

    public void Dispose()
    {
        m_transaction.Dispose();
    }
}
