/*
 * Holds the shared state of every queued command (source node, destination folder, status,
 * headers, observer, worker and strategy) and runs a command through Cancel. Cancel counts the
 * attempt, connects network shares, then calls the subclass's Execute either directly or through a
 * UserResponseHandler. Progress goes to the inherited ResumableRangeTracker through ApplyPosition,
 * whose total comes from TotalBytes; that total is computed once per source node and cached until
 * SetSettings replaces the node. Encryption and compression settings fall back to global advanced
 * options when not set on the command. Network credentials are static and shared by all commands.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

using TorbeRo.Base.Encryption;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.Command;
using TorbeRo.Client.Command.Strategy;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using Settings = TorbeRo.Client.Options.Settings;
using TorbeRo.Client.Properties;
using Resources2;

/// <summary>
/// This is abstract class for all commands
/// </summary>
public abstract class CommandBase : ResumableRangeTracker, ICloudObject {
  protected CloudNode location;
  protected StorageFolder target;
  protected object arguments;

  /// <summary>
  /// Volatile because LastError may be read from other threads while Cancel runs.
  /// </summary>
  private volatile Exception lastError;

  private UserResponseHandler strategy;

  private EncryptionSettings encryptionSettings;
  private bool?              useCompression;

  protected int AttemptCount;

  private EventHandler failed;

  private bool totalBytesErrorLogged;
  private long processedBytes;
  private string historyKey;
  private OperationParams status;
  private HeaderSet headers;
  private CommandObserver observer;
  private IWorkItem worker;
  private bool suspended;

  /// <summary>
  /// Static, so one credential list applies to every command in the process.
  /// </summary>
  private static NetworkCredentialsSettings[] networkCredentials;

  private IQueueCommand queue;
  private object payload;
  /// <summary>
  /// -1 marks the total as not yet computed, since 0 is a valid cached result.
  /// </summary>
  private long cachedTotalBytes = -1;

  public abstract CommandType CommandKind();

  protected abstract void Execute();

  protected CommandBase()
  {

  }

  protected CommandBase(CloudNode source, StorageFolder destination)
  {
    SetSettings(source);
    target = destination;
  }

  protected CommandBase(object tag)
  {
    SetTag(tag);
  }

  public OperationParams Status {
    get { return status; }
  }

  public void SetStatus(OperationParams value) {
    status = value;
  }

  public HeaderSet Headers {
    get { return headers; }
  }

  public void SetHeaders(HeaderSet value) {
    headers = value;
  }

  public new CommandObserver Run() {
    return observer;
  }

  public void SetObserver(CommandObserver value) {
    observer = value;
  }

  public IWorkItem Worker {
    get { return worker; }
  }

  protected void SetExecutionContext(IWorkItem value) {
    worker = value;
  }

  public EncryptionSettings GetEncryptionSettings() {
    // A per-command value wins; otherwise the global advanced option is read on every call.
    return encryptionSettings ??
      ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.EncryptionSettings;
  }

  public void SetEncryptionSettings(EncryptionSettings value) {
    encryptionSettings = value;
  }

  public bool GetUseCompression() {
    return useCompression.HasValue ? useCompression.Value :
      ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.UseCompression;
  }

  public new void SetUseCompression(bool value) {
    useCompression = value;
  }

  public bool IsSuspended {
    get { return suspended; }
  }

  public new void SetSuspended(bool value) {
    suspended = value;
  }

  /// <summary>
  /// Compare-and-swap loop: if another thread changed the delegate between the read and the
  /// exchange, the combine is retried, so no concurrent add or remove is lost.
  /// </summary>
  public void AddFailedListener(EventHandler handler) {
    EventHandler Original;
    EventHandler Value;
    do {
      Original = failed;
      Value = (EventHandler)Delegate.Combine(Original, handler);
    } while (Original != Interlocked.CompareExchange(ref failed, Value,
                                                     Original));
  }

  public void RemoveFailedListener(EventHandler handler) {
    EventHandler Original;
    EventHandler Value;
    do {
      Original = failed;
      Value = (EventHandler)Delegate.Remove(Original, handler);
    } while (Original != Interlocked.CompareExchange(ref failed, Value,
                                                     Original));
  }

  public static NetworkCredentialsSettings[] GetNetworkCredentials() {
    return networkCredentials;
  }

  public static void SetNetworkCredentials(NetworkCredentialsSettings[] value) {
    networkCredentials = value;
  }

  public override void ApplyPosition(long position)
  {
    // The total is never smaller than the position. With TotalBytes() 100 and position 150, the
    // args report 150 of 150.
    long total = Math.Max(position, TotalBytes());
    ProgressEventArgs args = new ProgressEventArgs(position, total);

    ApplyRange(args);
  }

  public IQueueCommand Queue {
    get { return queue; }
  }

  public void SetQueue(IQueueCommand value) {
    queue = value;
  }

  public CloudNode Settings {
    get { return location; }
  }

  public void SetSettings(CloudNode value) {
    location = value;
    // Clears the cached total so TotalBytes measures the new node.
    cachedTotalBytes = -1;
  }

  public StorageFolder Policy {
    get { return target; }
  }

  public void SetPolicy(StorageFolder value) {
    target = value;
  }

  public void Cancel()
  {
    // Incremented before the running check, so a call that returns early still counts as an
    // attempt.
    AttemptCount++;

    if (IsRunning)
      return;

    Logger.Trace(StringTable.GetString62(), GetType());
    try
    {
      ConnectShares();

      // Cleared so an error from an earlier attempt is not reported for this one.
      lastError = null;

      if (strategy != null) {
        StrategyMethod<CommandBase> baseAction = Execute;
        strategy.Apply(this, baseAction);
      }
      else
        Execute();
    }
    catch (PreparingRequiredException) {
      // Not rethrown: the command is handed to its worker instead of failing.
      Logger.Info(StringTable.GetString63());
      Worker.Execute();
    }
    catch (Exception e)
    {
      lastError = e;
      // Cancellations log only their message; other errors log their full text with stack trace.
      Logger.Error(StringTable.GetString64(), Environment.NewLine, ToString(), e is OperationCanceledException ? e.Message : e.ToString());

      if(e is IOException) {
        // For I/O errors the HRESULT is logged as well.
        Logger.Error(StringTable.GetString65(), Marshal.GetHRForException(e));
      }

      throw;
    }
  }

  private void ConnectShares() {
    // With no credentials configured, no share connection is attempted.
    if (GetNetworkCredentials() == null || GetNetworkCredentials().Length == 0) {
      return;
    }

    // Both the source description and the destination full path may be network paths needing a
    // connection.
    ConnectShare(Description());
    ConnectShare(Etag());
  }

  private static void ConnectShare(string share) {
    if (share.StartsWith(StringTable.GetString66())) {
      // Any run of trailing backslashes becomes exactly one, so the prefix test does not depend on
      // how the path ended. The first matching credential connects; matching ignores case.
      share = share.TrimEnd('\\') + '\\';
      foreach(NetworkCredentialsSettings creds in GetNetworkCredentials()) {
        if(share.StartsWith(creds.ComparableShare, StringComparison.InvariantCultureIgnoreCase)) {
          creds.Connect();
          break;
        }
      }
    }
  }

  protected void RaiseProgress(object sender, EventArgs e) {
    ((IOFile)location).RemoveCompleted(new EventHandler(RaiseProgress));

    if(((LocalFile)location).IsCanceled && failed != null) {
      failed(this, e);
    }
  }

  public override string ToString()
  {
    return String.Format(Resources.strCommand, CommandKind(), location, target);
  }

  public Exception LastError
  {
    get { return lastError; }
  }

  public void SetLastError(Exception value) {
    lastError = value;
  }

  public UserResponseHandler GetStrategy() {
    return strategy;
  }

  public void SetStrategy(UserResponseHandler value) {
    strategy = value;
  }

  public object Tag
  {
    get { return arguments; }
  }

  public void SetTag(object value) {
    arguments = value;
  }

  public void Attach(object value) {
    // A HeaderSet is copied with its own keep type. An AclContext with a context gets
    // KeepAllAddOnlyNew. Any other value leaves the headers unchanged.
    if (value is HeaderSet) {
      HeaderSet source = (HeaderSet)value;
      SetHeaders(new HeaderSet(source, source.KeepType));
      return;
    }

    AclContext acl = value as AclContext;
    if (acl != null && acl.GetContext() != null) {
      SetHeaders(new HeaderSet(acl.GetContext(), KeepHeadersType.KeepAllAddOnlyNew));
    }
  }

  public virtual bool IsReadOnly() {
    return false;
  }

  /// <summary>
  /// Only copy-like kinds with an IOFile source are measured; every other case gives 0. Missing
  /// files or folders give 0 silently, other errors are logged once per command, and the result, 0
  /// included, stays cached until SetSettings.
  /// </summary>
  public virtual long TotalBytes() {
    {
      long size = 0;

      if(cachedTotalBytes != -1) {
        return cachedTotalBytes;
      }

      try {
        IOFile file = Settings as IOFile;

        if(file != null) {
          switch(CommandKind()) {
            case CommandType.Copy:
            case CommandType.Load:
            case CommandType.Upload:
            case CommandType.SyncCopy:
            case CommandType.Restore:
            case CommandType.GlacierSmartRestore:
              size = file.GetBaseSize();
              break;
          }
        }
      }
      catch(DirectoryNotFoundException) {
      }
      catch(FileNotFoundException) {
      }
      catch(Exception exc) {
        if(totalBytesErrorLogged == false) {
          Logger.Error(StringTable.GetString67(), exc);
          totalBytesErrorLogged = true;
        }
      }

      cachedTotalBytes = size;
      return size;
    }
  }

  public long ProcessedBytes {
    get { return processedBytes; }
  }

  public virtual long Position {
    get { return ProcessedBytes; }
  }

  public void SetPosition(long value) {
    processedBytes = value;
  }

  public virtual string Description()
  {
    if (Settings != null)
    {
      INamed named = Settings as INamed;
      if (named != null) {
        return named.Name;
      }
      return Settings.FullPath;
    }
    else
    {
      return string.Empty;
    }
  }

  public virtual string Etag() {
    if(Policy != null) {
      return Policy.FullPath;
    } else {
      return string.Empty;
    }
  }

  public virtual string ContentType() {
    if(Settings != null) {
      return Settings.Name;
    } else {
      return string.Empty;
    }
  }

  public bool IsLocked {
    get { return Settings != null && Settings.Kind == ObjectType.File; }
  }

  public int Priority {
    get
    {
        // Counts the objects when Tag is an object array, else 1.
        object[] objecsToProcess = Tag as object[];
        return objecsToProcess != null ? objecsToProcess.Length : 1;
    }
  }

  /// <summary>
  /// Defaults to 1024 when the source is not a file or the kind is not listed. It is neither cached
  /// nor guarded, so size errors propagate, and GlacierSmartRestore falls to the default here.
  /// </summary>
  public virtual long Offset() {
    {
      long size = 1024;

      IOFile file = Settings as IOFile;

      if(file != null) {
        switch(CommandKind()) {
          case CommandType.Copy:
          case CommandType.Load:
          case CommandType.Upload:
          case CommandType.SyncCopy:
          case CommandType.Restore:
            size = file.GetBaseSize();
            break;
        }
      }
      return size;
    }
  }

  public string Path {
    get {
      // Built lazily from CommandQueueManager.BuildKey; a null or empty key set through SetPath
      // triggers a rebuild.
      if (string.IsNullOrEmpty(historyKey))
      {
          historyKey = CommandQueueManager.BuildKey(this);
      }
      return historyKey;
    }
  }

  public void SetPath(string value) {
    historyKey = value;
  }

  public virtual ICloudObject Clone()
  {
      // Returns the same instance, not a copy.
      return this;
  }

  public object Payload {
    get { return payload; }
  }

  protected void SetTag2(object value) {
    payload = value;
  }

  public virtual bool IsEnabled()
  {
      return true;
  }

  void ICloudObject.AddProgressListener(EventHandler<ProgressEventArgs> handler) {
    base.AddProgressListener(handler);
  }

  void ICloudObject.RemoveProgressListener(EventHandler<ProgressEventArgs> handler) {
    base.RemoveProgressListener(handler);
  }

  /// <summary>
  /// Completed listeners of the interface are attached to CancelReady.
  /// </summary>
  void ICloudObject.AddCompletedListener(EventHandler handler) {
    CancelReady += handler;
  }

  void ICloudObject.RemoveCompletedListener(EventHandler handler) {
    CancelReady -= handler;
  }

  /// <summary>
  /// Cancels the command (the token's Cancel; the public Cancel of this class runs it).
  /// </summary>
  void ICloudObject.Pause() {
    base.Cancel();
  }

  /// <summary>
  /// Interface Run maps to the base Reset, and interface Reset maps to the base ResetState.
  /// </summary>
  void ICloudObject.Run() {
    base.Reset();
  }

  void ICloudObject.Reset() {
    base.ResetState();
  }
}
