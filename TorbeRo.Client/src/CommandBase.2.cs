using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client.Command;
using TorbeRo.Client.Command.Strategy;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.Client.Properties;

/// <summary>
/// Command base class.
/// </summary>
public abstract class CommandBase : ICommandTask, IResumableCommand
{
	#region Properties
	/// <summary>
	/// Gets or sets the command parameters.
	/// </summary>
	public CommandOptions CommandParameters { get; set; }

	/// <summary>
	/// Gets or sets the headers.
	/// </summary>
	public HttpHeaders Headers { get; set; }
	#endregion

	#region Encryption
	/// <summary>
	/// Shared by every command in the process and set through SetNetworkCredentials. When it is
	/// null or empty, no share is reconnected before a command runs.
	/// </summary>
	private static NetworkCredentialsSettings[] networkCredentials;

	/// <summary>
	/// Gets the encryption.
	/// </summary>
	/// <returns></returns>
	public TorbeRo.Base.Encryption.EncryptionSettings GetEncryptionSettings()
	{
		// Settings set on this command take priority. Otherwise the global client options are read
		// on every call, so later option changes still apply to this command.
		return this.encryptionSettings ?? ClientSettings.GetInstance().GetOptions().AdvancedOptions.EncryptionSettings;
	}

	/// <summary>
	/// Sets the encryption.
	/// </summary>
	/// <param name="settings">The encryption settings.</param>
	public void SetEncryptionSettings(TorbeRo.Base.Encryption.EncryptionSettings settings)
	{
		this.encryptionSettings = settings;
	}

	/// <summary>
	/// Null means "not set on this command". In that case GetUseCompression uses the global option.
	/// </summary>
	private bool? useCompression = null;

	/// <summary>
	/// Determines whether [is compression used].
	/// </summary>
	/// <returns>
	/// 	<c>true</c> if [is compression used]; otherwise, <c>false</c>.
	/// </returns>
	public bool GetUseCompression()
	{
		if (useCompression == null)
		{
			return ClientSettings.GetInstance().GetOptions().AdvancedOptions.UseCompression;
		}

		return (bool)useCompression;
	}

	/// <summary>
	/// Sets the compression.
	/// </summary>
	/// <param name="value">if set to <c>true</c> compression is used.</param>
	public void SetUseCompression(bool value)
	{
		useCompression = value;
	}

	/// <summary>
	/// Gets the pending flag.
	/// </summary>
	/// <returns>
	/// 	<c>true</c> if the flag is set; otherwise, <c>false</c>.
	/// </returns>
	public bool IsPending()
	{
		return pending;
	}

	/// <summary>
	/// Sets the pending flag.
	/// </summary>
	/// <param name="value">if set to <c>true</c> [value].</param>
	public void SetPending(bool value)
	{
		pending = value;
	}

	/// <summary>
	/// Adds a handler for state changes.
	/// </summary>
	/// <param name="handler">The handler.</param>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddStateChanged(CommandStateChangedDelegate<CommandStateArgs> handler)
	{
		// Synchronized, so adding and removing handlers from different threads does not lose a
		// subscription.
		stateChanged += handler;
	}

	/// <summary>
	/// Removes a handler for state changes.
	/// </summary>
	/// <param name="handler">The handler.</param>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveStateChanged(CommandStateChangedDelegate<CommandStateArgs> handler)
	{
		stateChanged -= handler;
	}

	/// <summary>
	/// Occurs when progress is reported.
	/// </summary>
	public event CommandStateChangedDelegate<ProgressEventArgs> Progress
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add { progress += value; }
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove { progress -= value; }
	}

	/// <summary>
	/// Occurs when CommandExited.
	/// </summary>
	public event EventHandler CommandExited
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add { commandExited += value; }
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove { commandExited -= value; }
	}

	private static NetworkCredentialsSettings[] GetNetworkCredentials()
	{
		return networkCredentials;
	}

	/// <summary>
	/// Sets the network credentials configs.
	/// </summary>
	/// <param name="credentials">The credentials.</param>
	public static void SetNetworkCredentials(NetworkCredentialsSettings[] credentials)
	{
		networkCredentials = credentials;
	}
	#endregion

	/// <summary>
	/// Initializes a new instance of the <see cref="CommandBase"/> class.
	/// </summary>
	/// <param name="source">The source.</param>
	/// <param name="destination">The destination.</param>
	protected CommandBase(FileSystemItem source, DestinationItem destination)
	{
		this.source = source;
		this.destination = destination;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="CommandBase"/> class.
	/// </summary>
	/// <param name="parameters">The parameters.</param>
	protected CommandBase(object parameters)
	{
		Parameters = parameters;
	}

	#region Receive notification for parent to child and child to parent

	/// <summary>
	/// Raises the Progress event.
	/// </summary>
	/// <param name="args">The <see cref="ProgressEventArgs"/> instance containing the event data.</param>
	public override void OnProgress(ProgressEventArgs args)
	{
		if (this.progress != null)
		{
			this.progress(this, args);
		}
	}

	/// <summary>
	/// Reports the progress.
	/// </summary>
	/// <param name="value">The processed bytes count.</param>
	public override void ReportProgress(long value)
	{
		// The total is never smaller than the processed count, so progress cannot go past 100%.
		// For example, Size 1000 and value 1200 give a total of 1200.
		long total = Math.Max(value, Size);
		ProgressEventArgs e = new ProgressEventArgs(value, total);
		((IProgressReporter)this).OnProgress(e);
	}

	#endregion

	/// <summary>
	/// Gets the type of the CommandType.
	/// </summary>
	/// <value>The type of the CommandType.</value>
	public CommandType CommandType
	{
		get { return commandType; }
		set { commandType = value; }
	}

	/// <summary>
	/// Gets or sets the command source arguments.
	/// </summary>
	/// <value>The command source arguments.</value>
	public CommandSourceArguments CommandSourceArgs { get; set; }

	/// <summary>
	/// Gets the source.
	/// </summary>
	/// <value>The source.</value>
	public FileSystemItem Source
	{
		get { return source; }
		set { source = value; }
	}

	/// <summary>
	/// Gets the destination.
	/// </summary>
	/// <value>The destination.</value>
	public DestinationItem Destination
	{
		get { return destination; }
		set { destination = value; }
	}

	/// <summary>
	/// Runs this instance.
	/// </summary>
	public void Run()
	{
		// A cancelled command returns at once and leaves LastError unchanged.
		if (Cancelled)
		{
			return;
		}

		try
		{
			// Shares are connected inside the try, so a connection failure is recorded in
			// LastError like any other failure.
			ConnectNetworkShares();

			// Cleared before each run so a rerun does not report the previous failure.
			lastError = null;

			// The strategy receives Execute as a delegate and decides how and whether to call it.
			if (executionStrategy != null)
			{
				StrategyMethod<CommandBase> x = new StrategyMethod<CommandBase>(this.Execute);
				executionStrategy.Execute(this, x);
			}
			else
			{
				Execute();
			}
		}
		catch (Exception ex)
		{
			// Exceptions are not rethrown from Run. Callers find out about a failure through
			// LastError.
			lastError = ex;

			// ClientLibException is stored but not logged here. Other exceptions are logged with
			// this command's description, and an IOException also logs its HRESULT.
			if (!(ex is ClientLibException))
			{
				ClientLog.Error(cz.da.p(), Environment.NewLine, ToString(), ex.ToString());
				if (ex is IOException)
				{
					ClientLog.Error(cz.da.Q(), Marshal.GetHRForException(ex));
				}
			}
		}
	}

	private void ConnectNetworkShares()
	{
		// No configured credentials means there is nothing to reconnect.
		if (CommandBase.GetNetworkCredentials() == null || CommandBase.GetNetworkCredentials().Length == 0)
		{
			return;
		}

		CommandBase.ConnectNetworkShare(SourceToString());
		CommandBase.ConnectNetworkShare(DestinationToString());
	}

	private static void ConnectNetworkShare(string path)
	{
		if (path.StartsWith(cz.da.q()))
		{
			// Leaves exactly one trailing backslash before the prefix match. For example, "x\\\\"
			// and "x" both become "x\".
			path = path.TrimEnd('\\') + '\\';
			foreach (NetworkCredentialsSettings item in CommandBase.GetNetworkCredentials())
			{
				// The match ignores case. The first matching entry wins, so the array order sets
				// priority.
				if (path.StartsWith(item.ComparableShare, StringComparison.InvariantCultureIgnoreCase))
				{
					item.Connect();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Handles the completion of the source item.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
	protected void OnSourceCompleted(object sender, EventArgs e)
	{
		((FileSource)Source).RemoveExitHandler(new EventHandler(this.OnSourceCompleted));

		// The handler removes itself first, so it runs at most once per launch.
		if (((LocalItem)Source).HasExited())
		{
			if (this.commandExited != null)
			{
				commandExited((object)this, e);
			}
		}
	}

	/// <summary>
	/// Returns a string that describes this command.
	/// </summary>
	/// <returns>
	/// The command type, source and destination.
	/// </returns>
	public override string ToString()
	{
		return string.Format(Resources.strCommand, commandType, source, destination);
	}

	private Exception lastError;

	/// <summary>
	/// Gets or sets the last error.
	/// </summary>
	/// <value>The last error.</value>
	public Exception LastError
	{
		get { return lastError; }
		set { lastError = value; }
	}

	private ExecutionStrategy executionStrategy;

	/// <summary>
	/// Gets the strategy associated with the command.
	/// </summary>
	public ExecutionStrategy GetExecutionStrategy()
	{
		return this.executionStrategy;
	}

	/// <summary>
	/// Sets the strategy associated with the command.
	/// </summary>
	/// <param name="strategyBehavior">The strategy.</param>
	public void SetExecutionStrategy(ExecutionStrategy strategyBehavior)
	{
		this.executionStrategy = strategyBehavior;
	}

	/// <summary>
	/// Gets the command parameters.
	/// </summary>
	/// <value>The command parameters.</value>
	public object Parameters { get; set; }

	/// <summary>
	/// Sets the headers.
	/// </summary>
	/// <param name="headers">The object holding the headers.</param>
	public void SetHeaders(object headers)
	{
		if (headers is HttpHeaders)
		{
			// Copies the given headers and keeps their keep type. A HeaderContainer with null
			// headers, or any other type, leaves Headers unchanged.
			Headers = new HttpHeaders((HttpHeaders)headers, ((HttpHeaders)headers).GetKeepHeadersType());
		}
		else if (headers is HeaderContainer)
		{
			HeaderContainer header = (HeaderContainer)headers;
			if (header.GetHeaders() != null)
			{
				Headers = new HttpHeaders(header.GetHeaders(), TorbeRo.Base.HttpUtil.KeepHeadersType.Main);
			}
		}
	}

	/// <summary>
	/// Gets a value indicating whether this instance supports progress.
	/// </summary>
	/// <value>
	/// 	<c>true</c> if this instance supports progress; otherwise, <c>false</c>.
	/// </value>
	public virtual bool SupportInProgress
	{
		get { return false; }
	}

	/// <summary>
	/// Gets the size.
	/// </summary>
	/// <value>The size.</value>
	public virtual long Size
	{
		get
		{
			// Stays 0 for sources that are not files and for commands that do not transfer file
			// data.
			long num = 0;
			FileSource fileSource = Source as FileSource;
			if (fileSource != null && Utils.IsOneOf(commandType, CommandType.Copy, CommandType.Move, CommandType.Load, CommandType.Upload, CommandType.SyncCopy, CommandType.Restore))
			{
				num = fileSource.GetLength();
			}
			return num;
		}
	}

	/// <summary>
	/// Gets the data bytes sent.
	/// </summary>
	public long DataBytesSent
	{
		get { return this.dataBytesSent; }
	}

	/// <summary>
	/// Reports the data bytes sent.
	/// </summary>
	/// <param name="value">The bytes count.</param>
	public void ReportDataBytesSent(long value)
	{
		this.dataBytesSent = value;
	}

	/// <summary>
	/// Sources to string.
	/// </summary>
	/// <returns></returns>
	public virtual string SourceToString()
	{
		return (Source != null) ? Source.GetFullPath() : string.Empty;
	}

	/// <summary>
	/// Destinations to string.
	/// </summary>
	/// <returns></returns>
	public virtual string DestinationToString()
	{
		return (Destination != null) ? Destination.GetFullPath() : string.Empty;
	}

	/// <summary>
	/// Objects to string.
	/// </summary>
	/// <returns></returns>
	public virtual string ObjectToString()
	{
		return (Source != null) ? Source.GetDisplayName() : string.Empty;
	}

	/// <summary>
	/// Gets a value indicating whether this instance is file.
	/// </summary>
	/// <value>
	/// 	<c>true</c> if this instance is file; otherwise, <c>false</c>.
	/// </value>
	public bool IsFile
	{
		get { return Source != null && Source.GetObjectType() == ObjectType.File; }
	}

	/// <summary>
	/// Gets the command parameters count.
	/// </summary>
	/// <value>The command parameters count.</value>
	public int ParametersCount
	{
		get
		{
			object[] ret = Parameters as object[];
			if (ret != null)
			{
				return ret.Length;
			}
			// Parameters that is not an array, including null, counts as one parameter.
			return 1;
		}
	}

	/// <summary>
	/// Gets the command bytes.
	/// </summary>
	/// <value>The command bytes.</value>
	public long CommandBytes
	{
		get
		{
			// Commands that transfer no file data count as 1024 bytes.
			long count = 1024;
			FileSource fileSource = Source as FileSource;
			if (fileSource != null && Utils.IsOneOf(commandType, CommandType.Copy, CommandType.Move, CommandType.Load, CommandType.Upload, CommandType.SyncCopy, CommandType.Restore))
			{
				count = fileSource.GetLength();
			}
			return count;
		}
	}

	/// <summary>
	/// Gets a new instance of a command that retries failed command.
	/// </summary>
	/// <returns></returns>
	public virtual IResumableCommand GetRetryFailedCommand()
	{
		// The base version returns this same instance, so a retry reruns the object with its
		// current state.
		return this;
	}

	/// <summary>
	/// Gets the result.
	/// </summary>
	/// <value>The result.</value>
	public object Result
	{
		get { return result; }
	}

	/// <summary>
	/// Sets the result.
	/// </summary>
	/// <param name="value">The result.</param>
	protected void SetResult(object value)
	{
		result = value;
	}

	/// <summary>
	/// Explicit interface members forward to the base implementation.
	/// </summary>
	void IResumableCommand.Pause()
	{
		base.Pause();
	}

	void IResumableCommand.Resume()
	{
		base.Resume();
	}

	private CommandType commandType;

	private FileSystemItem source;

	private DestinationItem destination;

	private TorbeRo.Base.Encryption.EncryptionSettings encryptionSettings;

	private object result;

	private long dataBytesSent;

	private CommandStateChangedDelegate<CommandStateArgs> stateChanged;

	private CommandStateChangedDelegate<ProgressEventArgs> progress;

	private EventHandler commandExited;

	private bool pending;
}
