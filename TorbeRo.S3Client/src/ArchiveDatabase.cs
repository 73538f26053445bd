/*
 * Keeps a local SQLite catalogue of accounts, vaults, folders and archives, opened at construction
 * and brought up to CurrentSchemaVersion before use, with GetInstance handing out one shared
 * instance. Account, vault and folder rows are looked up by key and inserted when absent, and the
 * resulting ids are kept in per-instance dictionaries that later calls read first. Archive paths
 * are split on either slash into a chain of folder rows under a per-vault root, and each archive
 * row stores the id of the folder that holds it. SyncVaultArchives merges an inventory listing
 * into the archive rows inside one transaction, inserting archives not yet stored and, when the
 * job is complete, running a removal for stored archives the listing lacks. DeleteAccount and
 * DeleteVault clear the id caches they could leave pointing at removed rows.
 */
using SqlStatement = CommandDefinition;
using DatabaseSession = SqliteDatabase2;
using RowReader = SqliteDatabase.ReaderCallback;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Reflection;
using App.Strings;
using TorbeRo.S3Client.Properties;

/// <summary>
/// Represents amazon Glacier data repository
/// </summary>
public class ArchiveDatabase : DatabaseBase
{
    /// <summary>
    /// Schema version this code writes and expects: UpgradeDB refuses a higher stored version and
    /// returns early on an equal one, GetTargetVersion reports it, and CreateSetupStatements passes
    /// it to a new database.
    /// </summary>
    public const int CurrentSchemaVersion = 30;

    /// <summary>
    /// Static lock for GetAccountDbId, so account lookups are serialized across every instance even
    /// though each instance has its own cache.
    /// </summary>
    private static object _gSyncRootAccounts = new object();

    private static object _gSyncRootInstance = new object();

    /// <summary>
    /// volatile so a thread taking the unlocked first check in GetInstance sees a fully published
    /// reference.
    /// </summary>
    private static volatile ArchiveDatabase _gInstance;

    /// <summary>
    /// Static, so handlers added through AddUpgradeProgressHandler hear upgrades from every
    /// instance; UpgradeDB raises it with typeof(ArchiveDatabase) as sender rather than the
    /// instance.
    /// </summary>
    private static event EventHandler<UpgradeProgressEventArgs> UpgradeProgress;

    /// <summary>
    /// Account id string to row id, filled by GetAccountDbId under the static account lock.
    /// </summary>
    private Dictionary<string, int> _accountNameIdsCache = new Dictionary<string, int>();
    /// <summary>
    /// Keyed by the vault, parent and name string built in GetOrCreateFolderId; it is also the lock
    /// object for that method and for the delete methods, which clear it.
    /// </summary>
    private Dictionary<string, int> _folderIdDictionary = new Dictionary<string, int>();
    /// <summary>
    /// Per-instance lock that lets only one SyncVaultArchives run at a time on this instance.
    /// </summary>
    private object _gSyncRoot = new object();
    /// <summary>
    /// Keyed by account row id, region index and vault name; also used as its own lock by
    /// GetOrCreateVaultId and DeleteAccount.
    /// </summary>
    private readonly Dictionary<string, int> _vaultIdDictionary = new Dictionary<string, int>();

    /// <summary>
    /// Returns the row id for an account string from the cache; on the first request per instance
    /// it runs a lookup and, if that yields -1, inserts the account and caches the id the insert
    /// returns.
    /// </summary>
    private int GetAccountDbId(string accountId)
    {
        lock (_gSyncRootAccounts)
        {
            if (!_accountNameIdsCache.ContainsKey(accountId))
            {
                // The -1 passed as default is the not-found marker tested on the next line.
                int accountdbId = DbConvert2.ToInt32(this.ExecuteScalarQuery(StringTable.GetString441(), new object[] { accountId }), -1);
                if (accountdbId == -1)
                {
                    accountdbId = this.ExecuteInsertCommand(StringTable.GetString442(), new object[] { accountId });
                }

                _accountNameIdsCache[accountId] = accountdbId;
            }

            return _accountNameIdsCache[accountId];
        }
    }

    protected override SqlDialect CreateSqlDialect()
    {
        return new SqliteDialect();
    }

    public static void AddUpgradeProgressHandler(EventHandler<UpgradeProgressEventArgs> handler)
    {
        UpgradeProgress += handler;
    }

    public static void RemoveUpgradeProgressHandler(EventHandler<UpgradeProgressEventArgs> handler)
    {
        UpgradeProgress -= handler;
    }

    /// <summary>
    /// Uses the repository file name from StringTable under the configuration path; the same name
    /// is placed in UpgradeDB's too-new-version error.
    /// </summary>
    public ArchiveDatabase()
        : this(DatabaseLocator.GetPath(ClientEnvironment.GetConfigPath(), StringTable.GetString443()))
    {
    }

    /// <summary>
    /// Opens and upgrades the repository before the object is handed out, so a constructed instance
    /// is at CurrentSchemaVersion or the constructor throws.
    /// </summary>
    public ArchiveDatabase(string repositoryPath)
    {
        try
        {
            this.Init(repositoryPath);
            this.UpgradeDB();
        }
        catch (Exception ex)
        {
            // File-not-found and file-load failures from Init or UpgradeDB become a
            // MissingRuntimeException with an architecture-specific message for Amd64 and X86; on
            // any other architecture, and for every other exception, the original is rethrown.
            if (ex is System.IO.FileNotFoundException || ex is System.IO.FileLoadException)
            {
                if (ProcessorInfo.GetArchitecture() == ProcessorArchitecture.Amd64)
                {
                    throw new MissingRuntimeException(Resources.strRedistributablePackageIsNotInstalled, StringTable.GetString444(), ex);
                }
                else if (ProcessorInfo.GetArchitecture() == ProcessorArchitecture.X86)
                {
                    throw new MissingRuntimeException(Resources.strRedistributablePackageIsNotInstalled, StringTable.GetString445(), ex);
                }
            }

            // Bare throw keeps the original stack trace.
            throw;
        }
    }

    #region Singleton
    /// <summary>
    /// Builds singled up Amazon Glacier Repository using default path and name
    /// </summary>
    public static ArchiveDatabase GetInstance()
    {
        // Double-checked locking: the first null test skips the lock once the instance exists, and
        // the second, inside the lock, stops two threads that both saw null from each building an
        // instance.
        if (_gInstance == null)
        {
            lock (_gSyncRootInstance) if (_gInstance == null)
                    _gInstance = new ArchiveDatabase();
        }

        return _gInstance;
    }

    /// <summary>
    /// Applies the database upgrade up to the current database version
    /// </summary>
    private void UpgradeDB()
    {
        // A stored version above CurrentSchemaVersion fails without changing anything; an equal
        // version returns before any progress event is raised.
        if (this.GetDbVersion() > CurrentSchemaVersion)
        {
            throw new Exception(string.Format(StringTable.GetString446(), StringTable.GetString443()));
        }
        else if (this.GetDbVersion() == CurrentSchemaVersion)
        {
            return;
        }

        // Handlers get the Disabled stage before any migration work, and the finally block below
        // reports Enabled on the same args object whether the upgrade succeeds or throws.
        UpgradeProgressEventArgs args = new UpgradeProgressEventArgs();
        args.SetStage(FeatureState.Disabled);
        if (UpgradeProgress != null)
        {
            UpgradeProgress(typeof(ArchiveDatabase), args);
        }

        bool success = false;
        try
        {
            this.BeginTransaction();

            using (var connection = this.CreateConnection())
            using (var sqlTransaction = connection.BeginSqliteTransaction())
            {
                // Each block is gated on GetDbVersion, so migrations run in ascending order: a
                // database at 15 skips this block and runs the 20, 21 and 30 blocks. All blocks
                // share one connection and its transaction, and an exception in any of them skips
                // the Commit below.
                if (this.GetDbVersion() < 10)
                {
                    LogFacade.Info3(StringTable.GetString447());

                    var commands = new List<SqlStatement>();

                    SqlStatement command = new SqlStatement(StringTable.GetString448());
                    commands.Add(command);

                    commands.Add(this.CreateSQLCommand(10));

                    this.ApplySQLCommands(connection, commands);

                    LogFacade.Info3(StringTable.GetString449());
                }

                if (this.GetDbVersion() < 20)
                {
                    LogFacade.Info3(StringTable.GetString450());

                    List<SqlStatement> toExecute = new List<SqlStatement>();

                    toExecute.Add(new SqlStatement(StringTable.GetString451()));
                    toExecute.Add(new SqlStatement(StringTable.GetString452()));
                    toExecute.Add(new SqlStatement(StringTable.GetString453()));
                    toExecute.Add(new SqlStatement(StringTable.GetString454()));
                    toExecute.Add(new SqlStatement(StringTable.GetString455()));
                    toExecute.Add(new SqlStatement(StringTable.GetString456()));

                    toExecute.Add(this.CreateSQLCommand(20));

                    this.ApplySQLCommands(connection, toExecute);

                    LogFacade.Info3(StringTable.GetString457());
                }

                if (this.GetDbVersion() < 21)
                {
                    LogFacade.Info3(StringTable.GetString458());

                    // Passes no cancel token and no vault id, so folder rows of every vault are
                    // reassigned with no cancellation check, before the version 21 statement is
                    // applied.
                    this.MigrateVaultArchivesToFolderStructure(connection, null);

                    this.ApplySQLCommand(connection, this.CreateSQLCommand(21));

                    LogFacade.Info3(StringTable.GetString459());
                }

                // Runs the GetString461 statement, then rewrites archive descriptions, which
                // itself reruns the folder migration, before applying the CurrentSchemaVersion
                // statement.
                if (this.GetDbVersion() < CurrentSchemaVersion)
                {
                    LogFacade.Info3(StringTable.GetString460());

                    SqlStatement commandDropFolderWithRecId = new SqlStatement(StringTable.GetString461());
                    this.ExecuteNonQuery(connection, commandDropFolderWithRecId);

                    this.MigrateArchiveDescriptions(connection);

                    this.ApplySQLCommand(connection, this.CreateSQLCommand(CurrentSchemaVersion));

                    LogFacade.Info3(StringTable.GetString462());
                }

                // Commit happens only after every needed block succeeded; the version check that
                // follows runs after the transaction is disposed.
                sqlTransaction.Commit();
            }

            // A stored version other than the target after commit counts as a failed upgrade;
            // success stays false, so EndTransaction is skipped.
            if (this.GetDbVersion() != this.GetTargetVersion())
                throw new Exception(StringTable.GetString463());

            success = true;
        }
        finally
        {
            // The nested finally makes sure the Enabled notification is sent even if
            // EndTransaction throws.
            try
            {
                if (success)
                {
                    this.EndTransaction();
                }
            }
            finally
            {
                if (UpgradeProgress != null)
                {
                    args.SetStage(FeatureState.Enabled);
                    UpgradeProgress(typeof(ArchiveDatabase), args);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Gets the sequence of init DB scripts
    /// </summary>
    protected override SqlStatement[] CreateSetupStatements()
    {
        // Builds the script for a brand-new database: setup statements, one parameterized with the
        // running assembly's version, CurrentSchemaVersion and the current UTC time, then the
        // table scripts.
        List<SqlStatement> commands = new List<SqlStatement>();

        commands.Add(new SqlStatement(StringTable.GetString464()));
        commands.Add(new SqlStatement(StringTable.GetString465(), new object[] { Assembly.GetExecutingAssembly().GetName().Version.ToString(), CurrentSchemaVersion, DateTime.Now.ToUniversalTime() }));
        commands.Add(new SqlStatement(StringTable.GetString466()));
        commands.Add(new SqlStatement(StringTable.GetString467()));
        commands.Add(new SqlStatement(StringTable.GetString468()));
        commands.Add(new SqlStatement(StringTable.GetString452()));

        // GetString452 above, and GetString453, GetString454 and GetString461 in the table
        // scripts, are the same statements the upgrade path runs for versions 20 and 30.
        commands.AddRange(this.GetTablesCreateScripts());

        return commands.ToArray();
    }

    /// <summary>
    /// Gets Current database version (always = CurrentSchemaVersion)
    /// </summary>
    protected override int GetTargetVersion()
    {
        return CurrentSchemaVersion;
    }

    /// <summary>
    /// Reads the stored database version
    /// </summary>
    protected override void Initialize()
    {
        // Reads the stored version through ReadDbVersion; an empty result leaves the version as it
        // was.
        this.ExecuteQuerySetEvaluator(StringTable.GetString469(), new RowReader(this.ReadDbVersion), new object[0]);
    }

    private IEnumerable<SqlStatement> GetTablesCreateScripts()
    {
        return new SqlStatement[]
        {
            new SqlStatement(StringTable.GetString470()),
            new SqlStatement(StringTable.GetString471()),
            new SqlStatement(StringTable.GetString453()),
            new SqlStatement(StringTable.GetString454()),
            new SqlStatement(StringTable.GetString461())
        };
    }

    /// <summary>
    /// Reads every row into memory first and updates afterwards, so no update runs while the reader
    /// callback is open. Only rows whose second column parses to a checksum with metadata are
    /// rewritten, binding the checksum's path, its modified time through DbConvert2.ToDbValue, and
    /// the row id from column 0; other rows are left as they are.
    /// </summary>
    private void MigrateArchiveDescriptions(DatabaseSession connection)
    {
        List<ArchiveEntry> archiveEntries = new List<ArchiveEntry>();

        SqlStatement selectCommand = new SqlStatement(StringTable.GetString472());
        this.ExecuteQuerySetEvaluator(connection, selectCommand, dataReader =>
        {
            while (dataReader.Read())
            {
                ArchiveChecksum checksum = ArchiveChecksum.Parse(dataReader.GetString(1));
                if (checksum != null && checksum.HasMetadata())
                {
                    archiveEntries.Add(new ArchiveEntry(dataReader.GetInt32(0), checksum.GetPath(), checksum.GetModifiedUtc()));
                }
            }
        });

        foreach (ArchiveEntry entry in archiveEntries)
        {
            SqlStatement updateCommand = new SqlStatement(StringTable.GetString473(), new object[] { entry.GetName2(), DbConvert2.ToDbValue(entry.GetModifiedUtc()), entry.GetId() });
            this.ExecuteNonQuery(connection, updateCommand);
        }

        // Afterwards folder assignment reruns over every vault, again with no cancellation check.
        this.MigrateVaultArchivesToFolderStructure(connection, null);
    }

    /// <summary>
    /// Loads the rows of one vault, or of all vaults when singleVaultId is null, assigns each a
    /// folder id from its path and writes it back. Rows are buffered before any update, and a
    /// cancelled token throws OperationCanceledException between rows, leaving any open transaction
    /// to the caller.
    /// </summary>
    private void MigrateVaultArchivesToFolderStructure(DatabaseSession connection, CancelToken cancelToken, int? singleVaultId = null)
    {
        List<FolderRecord> folderRecords = new List<FolderRecord>();

        SqlStatement selectCommand;
        if (singleVaultId.HasValue)
        {
            // The GetString475 fragment is spliced into the GetString474 template and the vault id
            // is bound as a parameter; without a vault the slot gets an empty string.
            selectCommand = new SqlStatement(string.Format(StringTable.GetString474(), StringTable.GetString475()), new object[] { singleVaultId.Value });
        }
        else
        {
            selectCommand = new SqlStatement(string.Format(StringTable.GetString474(), string.Empty));
        }

        this.ExecuteQuerySetEvaluator(connection, selectCommand, dataReader =>
        {
            while (dataReader.Read())
            {
                FolderRecord record = new FolderRecord();
                record.SetId(dataReader.GetInt32(0));
                record.SetVaultId(dataReader.GetInt32(1));
                record.SetPath(DbConvert2.ToText(dataReader.GetValue(2)));
                folderRecords.Add(record);
            }
        });

        foreach (FolderRecord record in folderRecords)
        {
            if (cancelToken != null && cancelToken.IsCancelled()) throw new OperationCanceledException();

            this.AssignFolder(connection, record);

            SqlStatement updateCommand;
            // Paths ending in either of the two suffixes get the update that binds only the row
            // id; all others get the one that also binds the computed folder id. SyncVaultArchives
            // tests the same two suffixes.
            if (record.GetPath().EndsWith(StringTable.GetString4()) || record.GetPath().EndsWith(StringTable.GetString476()))
            {
                updateCommand = new SqlStatement(StringTable.GetString477(), new object[] { record.GetId() });
            }
            else
            {
                updateCommand = new SqlStatement(StringTable.GetString478(), new object[] { record.GetFolderId(), record.GetId() });
            }

            this.ExecuteNonQuery(connection, updateCommand);
        }
    }

    #region Folder structure

    private int GetOrCreateFolderId(DatabaseSession connection, int vaultId, int? parentFolderId, string folderName)
    {
        // Key combines vault id, parent id (empty text when null, as string.Format renders it) and
        // name, so equal names under different parents stay separate.
        var vaultnameFolderName = string.Format(StringTable.GetString479(), vaultId, parentFolderId, folderName);

        // The whole lookup-or-insert runs under the dictionary lock, so two threads of this
        // instance asking for the same folder cannot both insert it.
        lock (_folderIdDictionary)
        {
            if (_folderIdDictionary.ContainsKey(vaultnameFolderName))
            {
                return _folderIdDictionary[vaultnameFolderName];
            }

            object existingId;
            // With no parent this is the vault's root folder: both the lookup and the insert bind
            // only the vault id, so folderName matters only in the cache key.
            if (!parentFolderId.HasValue)
            {
                existingId = this.ExecuteScalarQuery(connection, StringTable.GetString480(), new object[] { vaultId });
            }
            else
            {
                existingId = this.ExecuteScalarQuery(connection, StringTable.GetString481(), new object[] { vaultId, parentFolderId, folderName });
            }

            // A null scalar means no matching row; the id returned by ExecuteInsertCommand is
            // cached and returned.
            if (existingId == null)
            {
                int folderInt;
                if (parentFolderId.HasValue)
                {
                    folderInt = this.ExecuteInsertCommand(connection, StringTable.GetString482(), new object[] { vaultId, parentFolderId.Value, folderName });
                }
                else
                {
                    folderInt = this.ExecuteInsertCommand(connection, StringTable.GetString483(), new object[] { vaultId });
                }

                _folderIdDictionary[vaultnameFolderName] = folderInt;
                return folderInt;
            }

            // Existing ids are converted and cached so later calls skip the query.
            _folderIdDictionary[vaultnameFolderName] = DbConvert2.ToInt32(existingId);
            return _folderIdDictionary[vaultnameFolderName];
        }
    }

    /// <summary>
    /// Opens and disposes its own connection, so the folder rows it may create are written on a
    /// connection separate from any the caller holds.
    /// </summary>
    private void AssignFolder(FolderRecord record)
    {
        using (var connection = this.CreateConnection())
        {
            this.AssignFolder(connection, record);
        }
    }

    /// <summary>
    /// Strips the last path segment, treating both slash kinds as dividers, and resolves the rest
    /// to a folder id: "docs\2020/a.txt" becomes "docs\2020", while "a.txt" becomes null and maps
    /// to the vault root, as does an empty or null path.
    /// </summary>
    private void AssignFolder(DatabaseSession connection, FolderRecord record)
    {
        string folderPath = record.GetPath();
        if (!string.IsNullOrEmpty(folderPath))
        {
            int lastDivider = folderPath.LastIndexOfAny(new[] { '\\', '/' });
            if (lastDivider >= 0)
                folderPath = folderPath.Substring(0, lastDivider);
            else
                folderPath = null;
        }

        record.SetFolderId(this.GetFolderIdByPath(connection, record.GetVaultId(), folderPath));
    }

    /// <summary>
    /// Walks from the vault root down the path, creating any missing folder, and returns the
    /// deepest id. Empty segments are skipped, so "a//b/" splits into "a", "", "b", "" and resolves
    /// root, then a, then b; a null or empty path returns the root id.
    /// </summary>
    private int GetFolderIdByPath(DatabaseSession connection, int vaultId, string path)
    {
        string[] parts;

        if (string.IsNullOrEmpty(path))
        {
            parts = new string[] { };
        }
        else
        {
            parts = path.Split('\\', '/');
        }

        int recParentId = this.GetOrCreateFolderId(connection, vaultId, null, string.Empty);

        for (int i = 0; i < parts.Length; i++)
        {
            if (!string.IsNullOrEmpty(parts[i]))
            {
                recParentId = this.GetOrCreateFolderId(connection, vaultId, recParentId, parts[i]);
            }
        }

        return recParentId;
    }

    /// <summary>
    /// Gets the vault folder for the given path, creating the folder chain if needed
    /// </summary>
    public GlacierVault FindOrCreateVault(string accountId, StorageKey2 regionEndPoint, string vaultName, string parentFolderDbPath)
    {
        using (var connection = this.CreateConnection())
        {
            return FindOrCreateVaultInTransaction(connection, accountId, regionEndPoint, vaultName, parentFolderDbPath);
        }
    }

    /// <summary>
    /// GetCachedVaultId opens its own connection for the vault id; only the folder chain for
    /// parentFolderDbPath is resolved on the given connection.
    /// </summary>
    public GlacierVault FindOrCreateVaultInTransaction(DatabaseSession connection, string accountId, StorageKey2 regionEndPoint, string vaultName, string parentFolderDbPath)
    {
        int vaultId = this.GetCachedVaultId(accountId, regionEndPoint, vaultName);
        int parentFolderId = this.GetFolderIdByPath(connection, vaultId, parentFolderDbPath);

        // For the returned name, trailing dividers are trimmed and the text from the last divider
        // on is kept, divider included: "a/b/" gives "/b", while "b" stays "b". TrimEnd is called
        // on the argument, so it must not be null here.
        parentFolderDbPath = parentFolderDbPath.TrimEnd('\\', '/');
        int lastDivider = parentFolderDbPath.LastIndexOfAny(new[] { '\\', '/' });
        if (lastDivider >= 0)
        {
            parentFolderDbPath = parentFolderDbPath.Substring(lastDivider);
        }

        return new GlacierVault(null, parentFolderDbPath, parentFolderId, vaultId);
    }

    /// <summary>
    /// Records one uploaded archive: resolves the vault, assigns a folder from the archive path on
    /// a separate connection, then inserts the row with the recently-added flag at 1. The argument
    /// order must match GetArchiveParametersArray, which feeds the same GetString484 insert.
    /// </summary>
    internal void AddArchive(string accountId, StorageKey2 regionEndPoint, string vaultName, string archiveId, string path, DateTime? dateModifiedUtc, DateTime dateUploadUtc, uint flags, long size, string desc, long? originalSize)
    {
        int vaultId = this.GetCachedVaultId(accountId, regionEndPoint, vaultName);

        FolderRecord objectPath = new FolderRecord();
        objectPath.SetPath(path);
        objectPath.SetVaultId(vaultId);
        this.AssignFolder(objectPath);

        this.ExecuteNonQuery(StringTable.GetString484(), new object[] {
            vaultId,
            archiveId, path, DbConvert2.ToDbValue(dateModifiedUtc), DbConvert2.ToDbValue(dateUploadUtc), size,
            flags, desc,
            1, // recently_added flag
            0,  // recently_deleted flag
            originalSize,
            objectPath.GetFolderId()
            });
    }

    /// <summary>
    /// Builds the 12 arguments for the GetString484 insert in AddArchive's order, taking path,
    /// modified time, flags, description and original size from the checksum and storing the
    /// creation time as UTC; the recently-deleted slot is always 0.
    /// </summary>
    private object[] GetArchiveParametersArray(int vaultId, ArchiveRecord archive, int recentChangeFlag, int folderId)
    {
        List<object> commandArgs = new List<object>{
            vaultId,
            archive.GetArchiveId(),
            archive.GetChecksum().GetPath(),
            DbConvert2.ToDbValue(archive.GetChecksum().GetModifiedUtc()),
            DbConvert2.ToDbValue(archive.GetCreationTime().ToUniversalTime()),
            archive.GetSize(),
            archive.GetChecksum().GetFlags(),
            archive.GetChecksum().GetDescription(),
            recentChangeFlag,
            0,
            archive.GetChecksum().GetOriginalSize(),
            folderId
        };

        return commandArgs.ToArray();
    }

    /// <summary>
    /// Only the first row is read; no row or a null value gives null, which lets SyncVaultArchives
    /// go ahead with the merge.
    /// </summary>
    private DateTime? GetVaultLastSyncTime(int vaultId)
    {
        DateTime? lastSyncTimeUtc = null;

        this.ExecuteQuerySetEvaluator(StringTable.GetString485(), dataReader =>
        {
            if (dataReader.Read())
            {
                lastSyncTimeUtc = DbConvert2.ToNullableDateTime(dataReader[StringTable.GetString513()], null);
            }
        }, new object[] { vaultId });

        return lastSyncTimeUtc;
    }

    /// <summary>
    /// -1 when the archive id has no row, the value SyncVaultArchives tests.
    /// </summary>
    private int GetArchiveDbId(DatabaseSession connection, string archiveId)
    {
        int archiveDbId = DbConvert2.ToInt32(this.ExecuteScalarQuery(connection, StringTable.GetString486(), new object[] { archiveId }), -1);
        return archiveDbId;
    }

    /// <summary>
    /// Merges one inventory listing into the archive rows of a vault. Known archives get an update
    /// binding 0 and their row id; new ones get a folder and are inserted, and every listed id is
    /// removed from the stored-id map so what remains are rows absent from the listing. All writes
    /// share one transaction, and a cancelled token throws OperationCanceledException before any
    /// archive, skipping the Commit.
    /// </summary>
    internal void SyncVaultArchives(ArchiveJobRetriever retriever, InventoryRetrievalJob inventoryJob, string accountId, StorageKey2 regionEndPoint, string vaultName, IEnumerable<ArchiveRecord> archives, CancelToken cancelToken)
    {
        lock (_gSyncRoot)
        {
            LogFacade.InfoFormat4(StringTable.GetString487(), regionEndPoint, vaultName);

            int vaultId = this.GetCachedVaultId(accountId, regionEndPoint, vaultName);

            // The job's completion time is the candidate sync time; it is truncated only in the
            // completed-and-available branch.
            DateTime oldVaultLastSyncTime = inventoryJob.CompletionDate;

            if (!inventoryJob.IsCompleted(cancelToken))
            {
                LogFacade.InfoFormat5(StringTable.GetString488(), vaultName);
            }
            else if (!inventoryJob.IsAvailable(cancelToken))
            {
                LogFacade.InfoFormat5(StringTable.GetString489(), vaultName);
            }
            else
            {
                // Drops the milliseconds, e.g. 10:15:30.742 becomes 10:15:30.000. If the stored
                // sync time is at or after that, the method returns before opening a transaction;
                // incomplete or unavailable jobs skip this check and merge anyway.
                oldVaultLastSyncTime = oldVaultLastSyncTime.AddMilliseconds(0 - oldVaultLastSyncTime.Millisecond);

                var lastSyncTime = this.GetVaultLastSyncTime(vaultId);
                if (lastSyncTime.HasValue && oldVaultLastSyncTime <= lastSyncTime.Value)
                {
                    LogFacade.InfoFormat5(StringTable.GetString490(), vaultName);
                    return;
                }
            }

            long processedArchivesCount = 0;

            Dictionary<string, int> repositoryArchivesNameIds;
            // With a retriever, its part-index map is filled from the database only when it has
            // none yet, and is then used; without one, the map is read fresh. Entries are removed
            // from this map during the loop.
            if (retriever != null)
            {
                if (retriever.GetPartIndexes() == null)
                {
                    retriever.SetPartIndexes(this.GetArchiveIdMap(vaultId));
                }

                repositoryArchivesNameIds = retriever.GetPartIndexes();
            }
            else
            {
                repositoryArchivesNameIds = this.GetArchiveIdMap(vaultId);
            }

            using (var connection = this.CreateConnection())
            using (var sqlTransaction = connection.BeginSqliteTransaction())
            {
                foreach (var archive in archives)
                {
                    if (cancelToken != null && cancelToken.IsCancelled()) throw new OperationCanceledException();

                    SqlStatement sqlCommand = null;

                    // The lookup runs on the open connection, so an archive id listed twice is
                    // inserted the first time and takes the update path the second.
                    int archiveDbId = this.GetArchiveDbId(connection, archive.GetArchiveId());
                    if (archiveDbId != -1)
                    {
                        sqlCommand = new SqlStatement(StringTable.GetString491(), new object[] { 0, archiveDbId });
                    }
                    else
                    {
                        var record = new FolderRecord();
                        record.SetPath(archive.GetChecksum().GetPath());
                        record.SetVaultId(vaultId);

                        this.AssignFolder(connection, record);

                        // Reduces to: insert unless the checksum has metadata and the path ends
                        // with either suffix. Such skipped archives are still removed from the map
                        // below, so no removal runs for their ids either.
                        if (!archive.GetChecksum().HasMetadata() ||
                            (archive.GetChecksum().HasMetadata() &&
                             !record.GetPath().EndsWith(StringTable.GetString4()) &&
                             !record.GetPath().EndsWith(StringTable.GetString476())))
                        {
                            sqlCommand = new SqlStatement(StringTable.GetString484(), this.GetArchiveParametersArray(vaultId, archive, 0, record.GetFolderId()));
                        }
                    }

                    // Only executed statements count toward processedArchivesCount, so skipped
                    // suffix entries are not counted.
                    if (sqlCommand != null)
                    {
                        this.ExecuteNonQuery(connection, sqlCommand);
                        processedArchivesCount++;
                    }

                    //removing existing record from not existing map
                    repositoryArchivesNameIds.Remove(archive.GetArchiveId());
                }

                // The per-id removals run only when the job reports completion; otherwise rows
                // missing from the listing stay.
                if (inventoryJob.IsCompleted(cancelToken))
                {
                    //removing previously existing not existing records from db
                    LogFacade.InfoFormat5(StringTable.GetString492(), repositoryArchivesNameIds.Values.Count);
                    foreach (var recId in repositoryArchivesNameIds.Values)
                    {
                        SqlStatement sqlCommand = new SqlStatement(StringTable.GetString493(), new object[] { recId });
                        this.ExecuteNonQuery(connection, sqlCommand);
                    }
                }

                //update last_sync_time
                if (inventoryJob.IsInventoryFormat(cancelToken))
                {
                    // The sync time is written only for inventory-format jobs; when the job was
                    // incomplete or unavailable it is the untruncated completion date.
                    LogFacade.InfoFormat4(StringTable.GetString494(), vaultName, oldVaultLastSyncTime.ToLocalTime());
                    SqlStatement sqlCommand = new SqlStatement(StringTable.GetString495(), new object[] { DbConvert2.ToDbValue(oldVaultLastSyncTime), vaultId });
                    this.ExecuteNonQuery(connection, sqlCommand);
                }
                else
                {
                    LogFacade.InfoFormat5(StringTable.GetString496(), vaultName);
                }

                sqlTransaction.Commit();
            }

            LogFacade.InfoFormat4(StringTable.GetString497(), vaultName, processedArchivesCount);
        }
    }

    /// <summary>
    /// Maps each stored archive id of the vault to its row id; Dictionary.Add throws if the query
    /// returns the same archive id twice.
    /// </summary>
    private Dictionary<string, int> GetArchiveIdMap(int vaultId)
    {
        Dictionary<string, int> folderIdMap = new Dictionary<string, int>();

        this.ExecuteQuerySetEvaluator(StringTable.GetString498(), dataReader =>
        {
            while (dataReader.Read())
            {
                folderIdMap.Add(DbConvert2.ToText(dataReader[StringTable.GetString514()]), DbConvert2.ToInt32(dataReader[StringTable.GetString151()]));
            }
        }, new object[] { vaultId });

        return folderIdMap;
    }

    public IEnumerable<GlacierVault> ListVaultFolders(GlacierVault folder)
    {
        return ReadVaults(new SqlStatement(StringTable.GetString499(), new object[] { folder.GetId() }));
    }

    public IEnumerable<GlacierVault> ListVaults(string accountId, StorageKey2 regionEndPoint, string vaultName)
    {
        int vaultId = this.GetCachedVaultId(accountId, regionEndPoint, vaultName);
        return ReadVaults(new SqlStatement(StringTable.GetString500(), new object[] { vaultId }));
    }

    /// <summary>
    /// Columns are read by position: 0 the id, 1 the name, 2 the vault id, matching the
    /// GlacierVault arguments in FindOrCreateVaultInTransaction.
    /// </summary>
    private IEnumerable<GlacierVault> ReadVaults(SqlStatement statement)
    {
        List<GlacierVault> vaultList = new List<GlacierVault>();

        this.ExecuteQuerySetEvaluator(statement, dataReader =>
        {
            while (dataReader.Read())
            {
                int id = DbConvert2.ToInt32(dataReader[0]);
                string name = DbConvert2.ToText(dataReader[1]);
                int vaultId = DbConvert2.ToInt32(dataReader[2]);
                vaultList.Add(new GlacierVault(null, name, id, vaultId));
            }
        });

        return vaultList;
    }

    public IEnumerable<ArchiveRecord> ListVaultArchives(GlacierVault folder)
    {
        return ReadArchives(new SqlStatement(StringTable.GetString501(), new object[] { folder.GetId() }));
    }

    public IEnumerable<ArchiveRecord> ListFolderArchives(string accountId, StorageKey2 regionEndPoint, string vaultName, bool showOnlyLatest)
    {
        int vaultId = this.GetCachedVaultId(accountId, regionEndPoint, vaultName);

        string sql;
        if (showOnlyLatest)
        {
            sql = StringTable.GetString502();
        }
        else
        {
            sql = StringTable.GetString503();
        }
        return ReadArchives(new SqlStatement(sql, new object[] { vaultId }));
    }

    /// <summary>
    /// Rows are read by column name. A row without an original description builds its checksum from
    /// a single text column; otherwise from the description, upload date, flags and a 64-bit size.
    /// </summary>
    private IEnumerable<ArchiveRecord> ReadArchives(SqlStatement sql)
    {
        List<ArchiveRecord> archiveList = new List<ArchiveRecord>();

        this.ExecuteQuerySetEvaluator(sql, dataReader =>
        {
            while (dataReader.Read())
            {
                string originalDescription = DbConvert2.ToText(dataReader[StringTable.GetString515()], null);
                DateTime? dateUploadUtc = DbConvert2.ToNullableDateTime(dataReader[StringTable.GetString516()], null);

                ArchiveChecksum archiveName;
                if (string.IsNullOrEmpty(originalDescription))
                {
                    archiveName = new ArchiveChecksum(DbConvert2.ToText(dataReader[StringTable.GetString517()]));
                }
                else
                {
                    archiveName = new ArchiveChecksum(originalDescription, dateUploadUtc, (ArchiveFlags)DbConvert2.ToInt32(dataReader[StringTable.GetString518()]), DbConvert2.ToInt64(dataReader[StringTable.GetString519()]));
                }

                ArchiveRecord item = new ArchiveRecord(null, DbConvert2.ToText(dataReader[StringTable.GetString514()]), DbConvert2.ToNullableInt64(dataReader[StringTable.GetString520()]), DbConvert2.ToDateTime(dataReader[StringTable.GetString521()]), archiveName);
                archiveList.Add(item);
            }
        });

        return archiveList;
    }

    /// <summary>
    /// Same cache, lookup, insert sequence as GetAccountDbId, keyed on account row id, region index
    /// and vault name, with -1 from the lookup meaning not found and the whole sequence under the
    /// dictionary lock.
    /// </summary>
    private int GetOrCreateVaultId(DatabaseSession connection, int accountDbId, StorageKey2 regionEndPoint, string vaultName)
    {
        var vaultKey = string.Format(StringTable.GetString504(), accountDbId, regionEndPoint.GetIndex(), vaultName);

        lock (_vaultIdDictionary)
        {
            if (!_vaultIdDictionary.ContainsKey(vaultKey))
            {
                int vaultId = DbConvert2.ToInt32(this.ExecuteScalarQuery(connection, StringTable.GetString505(), new object[] { accountDbId, regionEndPoint.GetIndex(), vaultName }), -1);
                if (vaultId == -1)
                {
                    vaultId = this.ExecuteInsertCommand(connection, StringTable.GetString506(), new object[] { accountDbId, regionEndPoint.GetIndex(), vaultName });
                }
                _vaultIdDictionary[vaultKey] = vaultId;
            }

            return _vaultIdDictionary[vaultKey];
        }
    }

    /// <summary>
    /// Resolves the account first under its own lock, then the vault on a short-lived connection,
    /// so any caller resolving a vault may create both account and vault rows.
    /// </summary>
    private int GetCachedVaultId(string accountId, StorageKey2 regionEndPoint, string vaultName)
    {
        int accountDbId = this.GetAccountDbId(accountId);
        using (var connection = this.CreateConnection())
        {
            return this.GetOrCreateVaultId(connection, accountDbId, regionEndPoint, vaultName);
        }
    }

    /// <summary>
    /// Takes the folder lock before the vault lock, the same order DeleteVault starts with. Both
    /// caches are cleared wholesale after the delete, since cached ids of removed rows would
    /// otherwise be returned without a query.
    /// </summary>
    public void DeleteAccount(int accountId)
    {
        lock (_folderIdDictionary)
        {
            lock (_vaultIdDictionary)
            {
                this.ExecuteNonQuery(StringTable.GetString507(), new object[] { accountId });
                _folderIdDictionary.Clear();
                _vaultIdDictionary.Clear();
            }
        }
    }

    /// <summary>
    /// Clears the whole folder cache, not only this vault's entries; the vault id cache is kept.
    /// </summary>
    public void DeleteVault(GlacierVault vault)
    {
        lock (_folderIdDictionary)
        {
            this.ExecuteNonQuery(StringTable.GetString508(), new object[] { vault.GetId() });
            _folderIdDictionary.Clear();
        }
    }

    /// <summary>
    /// Two statements, both bound to the account string, are run together through RunSQLCommands.
    /// </summary>
    public void CreateAccount(string accountId)
    {
        List<SqlStatement> commands = new List<SqlStatement>();
        SqlStatement command = new SqlStatement(StringTable.GetString509(), new object[] { accountId });
        commands.Add(command);
        command = new SqlStatement(StringTable.GetString510(), new object[] { accountId });
        commands.Add(command);
        this.RunSQLCommands(commands);
    }

    /// <summary>
    /// Resolving the id can create the account and vault rows just before the delete statement
    /// runs.
    /// </summary>
    public void DeleteVaultByPath(string accountId, StorageKey2 regionEndPoint, string vaultName)
    {
        int vaultId = this.GetCachedVaultId(accountId, regionEndPoint, vaultName);
        DeleteVaultById(vaultId);
    }

    public void DeleteVaultById(int vaultId)
    {
        List<SqlStatement> commands = new List<SqlStatement>();
        SqlStatement command = new SqlStatement(StringTable.GetString511(), new object[] { vaultId });
        commands.Add(command);
        this.RunSQLCommands(commands);
    }

    /// <summary>
    /// Only the first row is used; the version column is converted with DbConvert2.ToInt32.
    /// </summary>
    private void ReadDbVersion(DbDataReader dataReader)
    {
        if (dataReader.Read())
        {
            this.SetDbVersion(DbConvert2.ToInt32(dataReader[StringTable.GetString512()]));
        }
    }
    #endregion

    /// <summary>
    /// Holds an archive row id with the path and modified time parsed from its checksum during
    /// MigrateArchiveDescriptions; setters are private, so values are fixed at construction and
    /// GetName2 returns the path.
    /// </summary>
    private class ArchiveEntry
    {
        private int id;
        private string name;
        private DateTime? modifiedUtc;

        public ArchiveEntry(int id, string name, DateTime? modifiedUtc)
        {
            SetId(id);
            SetName(name);
            SetModifiedUtc(modifiedUtc);
        }

        public int GetId()
        {
            return id;
        }

        private void SetId(int value)
        {
            id = value;
        }

        public string GetName2()
        {
            return name;
        }

        private void SetName(string value)
        {
            name = value;
        }

        public DateTime? GetModifiedUtc()
        {
            return modifiedUtc;
        }

        private void SetModifiedUtc(DateTime? value)
        {
            modifiedUtc = value;
        }
    }

    /// <summary>
    /// Carries one row through folder assignment: id, vault id and path come from the database or
    /// the caller, and AssignFolder fills the folder id.
    /// </summary>
    private class FolderRecord
    {
        private int id;
        private int vaultId;
        private string path;
        private int folderId;

        /// <summary>
        /// Folder id starts at -1 until AssignFolder sets it.
        /// </summary>
        public FolderRecord()
        {
            SetFolderId(-1);
        }

        public int GetId()
        {
            return id;
        }

        public void SetId(int value)
        {
            id = value;
        }

        public int GetVaultId()
        {
            return vaultId;
        }

        public void SetVaultId(int value)
        {
            vaultId = value;
        }

        public string GetPath()
        {
            return path;
        }

        public void SetPath(string value)
        {
            path = value;
        }

        public int GetFolderId()
        {
            return folderId;
        }

        public void SetFolderId(int value)
        {
            folderId = value;
        }
    }
}
