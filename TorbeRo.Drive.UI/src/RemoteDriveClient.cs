using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Tcp;
using System.Security.Principal;
using System.Threading;
using App.Text;
using TorbeRo.Drive.Remote;
using DriveState = DriveStatus;
using TrialState = TrialInfo;

/// <summary>
/// Client side of the remoting link to the drive service. Every call catches its own failures and
/// returns an empty or Unknown result instead of throwing. A SocketException also marks the link
/// down and makes one immediate reconnect attempt.
/// </summary>
public class RemoteDriveClient
{
	/// <summary>
	/// Created by the first call to Instance(). The private constructor leaves this as the only way
	/// to get an instance.
	/// </summary>
	private static RemoteDriveClient _instance = null;
    
	/// <summary>
	/// Add and remove swap the delegate with a compare-and-exchange loop, so subscriptions made
	/// from several threads at once are not lost. If another thread changed the field between the
	/// read and the swap, the loop retries with the newer value.
	/// </summary>
	public event MessageArrivedEvent MessageArrived
	{
		add
		{
            MessageArrivedEvent handler2;
            MessageArrivedEvent handler = _onMessageArrived;
            do
            {
                handler2 = handler;
                MessageArrivedEvent handler3 = (MessageArrivedEvent)Delegate.Combine(handler2, value);
                handler = Interlocked.CompareExchange<MessageArrivedEvent>(ref _onMessageArrived, handler3, handler2);
            } while (handler != handler2);
		}
		remove
		{
            MessageArrivedEvent handler2;
            MessageArrivedEvent handler = _onMessageArrived;
            do
            {
                handler2 = handler;
                MessageArrivedEvent handler3 = (MessageArrivedEvent)Delegate.Remove(handler2, value);
                handler = Interlocked.CompareExchange<MessageArrivedEvent>(ref _onMessageArrived, handler3, handler2);
            } while (handler != handler2);
		}
	}

	private MessageArrivedEvent _onMessageArrived;

	/// <summary>
	/// Same lock-free accessors as MessageArrived.
	/// </summary>
	public event DriveStatusChangedEvent DriveStatusChanged
    {
		add
		{
            DriveStatusChangedEvent handler2;
            DriveStatusChangedEvent handler = _onDriveStatusChanged;
            do
            {
                handler2 = handler;
                DriveStatusChangedEvent handler3 = (DriveStatusChangedEvent)Delegate.Combine(handler2, value);
                handler = Interlocked.CompareExchange<DriveStatusChangedEvent>(ref _onDriveStatusChanged, handler3, handler2);
            } while (handler != handler2);
		}
		remove
		{
            DriveStatusChangedEvent handler2;
            DriveStatusChangedEvent handler = _onDriveStatusChanged;
            do
            {
                handler2 = handler;
                DriveStatusChangedEvent handler3 = (DriveStatusChangedEvent)Delegate.Remove(handler2, value);
                handler = Interlocked.CompareExchange<DriveStatusChangedEvent>(ref _onDriveStatusChanged, handler3, handler2);
            } while (handler != handler2);
		}

    }

	private DriveStatusChangedEvent _onDriveStatusChanged;
    
	/// <summary>
	/// Same lock-free accessors as MessageArrived. WaitForConnection raises this event once, after
	/// TryConnect succeeds.
	/// </summary>
	public event EventHandler ConnectionEstablished
	{
		add
		{
            EventHandler handler2;
            EventHandler handler = _onConnected;
            do
            {
                handler2 = handler;
                EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, value);
                handler = Interlocked.CompareExchange<EventHandler>(ref _onConnected, handler3, handler2);
            } while (handler != handler2);
		}
		remove
		{
            EventHandler handler2;
            EventHandler handler = _onConnected;
            do
            {
                handler2 = handler;
                EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, value);
                handler = Interlocked.CompareExchange<EventHandler>(ref _onConnected, handler3, handler2);
            } while (handler != handler2);
		}

    }

	private EventHandler _onConnected;

    private IRemoteServer _connection = null;
	private EventsProxy _events;

    /// <summary>
    /// Set by a successful TryConnect and cleared when a call fails with a SocketException. The
    /// getters check it so they don't use _connection while disconnected.
    /// </summary>
    private bool _isConnected = false;

	private ConnectAction _connectCall;
	private MessageArrivedEvent _onMessageArrivedCall;
	private DriveStatusChangedEvent _onDriveStatusChangedCall;

    private RemoteDriveClient()
    {
    }

    public static RemoteDriveClient Instance()
    {
        return _instance ?? (_instance = new RemoteDriveClient());
    }

    public void AddDriveStatusChanged(DriveStatusChangedEvent handler)
    {
        DriveStatusChanged += handler;
    }

    public bool IsConnected
    {
        get { return _isConnected; }
    }
    
    /// <summary>
    /// False while disconnected or after any failure. A socket failure also triggers one reconnect
    /// attempt before returning.
    /// </summary>
    public bool IsLicensed
    {
        get
        {
            try
            {
                return _isConnected ? _connection.IsLicensed : false;
            }
            catch (SocketException ex)
            {
                // A socket failure means the link is gone. Marking it down makes later getters
                // return defaults at once; TryConnect then rebuilds the proxy.
                _isConnected = false;
                DiagnosticLog.LogError((object)StringTable.GetText132(), ex);
                DiagnosticLog.LogInfo((object)StringTable.GetText133(), ex);
                TryConnect();
                return false;
            }
            catch (Exception ex)
            {
                DiagnosticLog.LogError((object)StringTable.GetText132(), ex);
                return false;
            }
        }
    }
    
    public TrialState GetTrialStatus
    {
        get
        {
            try
            {
                return _isConnected ? _connection.TrialStatus : TrialState.Unknown;
            }
            catch (SocketException ex)
            {
                _isConnected = false;
                DiagnosticLog.LogError((object)StringTable.GetText134(), ex);
                DiagnosticLog.LogInfo((object)StringTable.GetText135(), ex);
                TryConnect();
                return TrialState.Unknown;
            }
            catch (Exception ex)
            {
                DiagnosticLog.LogError((object)StringTable.GetText134(), ex);
                return TrialState.Unknown;
            }
        }
    }
    
    /// <summary>
    /// Returns an empty list rather than null when disconnected or on failure, so callers can
    /// iterate without a check.
    /// </summary>
    public List<OperationInfo> GetOperations()
    {
            try
            {
				return _isConnected ? _connection.GetOperationsList() : new List<OperationInfo>();
            }
            catch (SocketException ex)
            {
                _isConnected = false;
                DiagnosticLog.LogError((object)StringTable.GetText136(), ex);
                DiagnosticLog.LogInfo((object)StringTable.GetText137(), ex);
                TryConnect();
				return new List<OperationInfo>();
			}
            catch (Exception ex)
			{
                DiagnosticLog.LogError((object)StringTable.GetText136(), ex);
				return new List<OperationInfo>();
            }
    }

    public TrafficDetails GetTrafficDetails()
    {
            try
            {
                return _isConnected ? _connection.GetTrafficDetails() : new TrafficDetails();
            }
            catch (SocketException ex)
            {
                _isConnected = false;
                DiagnosticLog.LogError((object)StringTable.GetText138(), ex);
                DiagnosticLog.LogInfo((object)StringTable.GetText139(), ex);
                TryConnect();
                return new TrafficDetails();
            }
            catch (Exception ex)
            {
                DiagnosticLog.LogError((object)StringTable.GetText138(), ex);
                return new TrafficDetails();
            }
    }
    
    public MappedDriveInfo GetDriveStatus(string drivePath)
	{
		try
		{
            return _isConnected ? _connection.GetDriveStatus(drivePath) : new MappedDriveInfo();
		}
		catch (SocketException ex)
		{
            _isConnected = false;
			DiagnosticLog.LogError((object)StringTable.GetText138(), ex);
			DiagnosticLog.LogInfo((object)StringTable.GetText139(), ex);
			TryConnect();
			return new MappedDriveInfo();
		}
		catch (Exception ex)
		{
			DiagnosticLog.LogError((object)StringTable.GetText138(), ex);
			return new MappedDriveInfo();
		}
	}

	private delegate void PathAction(string profile);

	/// <summary>
	/// Runs MountDrive on a pool thread and returns at once. EndInvoke is never called, so the
	/// caller gets no result, and MountDrive logs its own failures.
	/// </summary>
	public void MountDriveAsync(string profile)
    {
		var mc = new PathAction(MountDrive);
		mc.BeginInvoke(profile, null, null);
    }

	private void MountDrive(string profile)
	{
        try
        {
            _connection.MountDrive(AppInfo.UserFolder(),profile);
        }
        catch (SocketException ex)
        {
            _isConnected = false;
            DiagnosticLog.LogError((object)StringTable.GetText140(), ex);
            DiagnosticLog.LogInfo((object)StringTable.GetText141(), ex);
            TryConnect();
        }
        catch (Exception ex)
        {
            DiagnosticLog.LogError((object)StringTable.GetText140(), ex);
        }
	}

	public void UnmountDriveAsync(string profile)
	{
		var mc = new PathAction(UnmountDrive);
		mc.BeginInvoke(profile, null, null);
	}

	private void UnmountDrive(string profile)
	{
		try
		{
			_connection.UnmountDrive(profile);
		}
		catch (SocketException ex)
		{
			_isConnected = false;
			DiagnosticLog.LogError((object)StringTable.GetText142(), ex);
			DiagnosticLog.LogInfo((object)StringTable.GetText143(), ex);
			TryConnect();
		}
		catch (Exception ex)
		{
			DiagnosticLog.LogError((object)StringTable.GetText142(), ex);
		}
	}

	public void RemountDriveAsync(string drivePath)
	{
		var mc = new PathAction(RemountDrive);
        mc.BeginInvoke(drivePath, null, null);
	}

	/// <summary>
	/// Unmount comes first, then mount. If the unmount throws, the mount is not attempted.
	/// </summary>
	private void RemountDrive(string profile)
	{
		try
		{
            _connection.UnmountDrive(profile);
			_connection.MountDrive(AppInfo.UserFolder(),profile);
		}
		catch (SocketException ex)
		{
            _isConnected = false;
			DiagnosticLog.LogError((object)StringTable.GetText144(), ex);
			DiagnosticLog.LogInfo((object)StringTable.GetText145(), ex);
			TryConnect();
		}
		catch (Exception ex)
		{
            DiagnosticLog.LogError((object)StringTable.GetText144(), ex);
		}
	}

    public void ResetTraffic()
    {
        try
        {
            _connection.ResetTrafficDetails();
        }
		catch (SocketException ex)
		{
            _isConnected = false;
			DiagnosticLog.LogError((object)StringTable.GetText146(), ex);
			DiagnosticLog.LogInfo((object)StringTable.GetText147(), ex);
			TryConnect();
		}
		catch (Exception ex)
		{
			DiagnosticLog.LogError((object)StringTable.GetText146(), ex);
		}
    }

	/// <summary>
	/// Must run before TryConnect, because it creates the _events that TryConnect attaches. It
	/// registers one channel of the configured kind, then makes a single connect attempt.
	/// </summary>
	public void RegisterChannels()
	{
		_events = new EventsProxy();
		_events.MessageArrived += OnMessageArrived;
		_events.DriveStatusChanged += OnDriveStatusChanged;

		var cf = new BinaryClientFormatterSinkProvider();
		var sp = new BinaryServerFormatterSinkProvider();
		// Low restricts what this channel's server-side formatter will deserialize. Callbacks from
		// the service into _events arrive through it.
		sp.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Low;
		string addr = StringTable.GetText148();
        
        if (AppInfo.L().Channel == StringTable.GetText149())
        {
			var ch = new Hashtable();
			ch[StringTable.GetText150()] = addr;
			ch[StringTable.GetText151()] = 0;
			var tcpCh = new TcpChannel(ch, cf, sp);
			ChannelServices.RegisterChannel(tcpCh, false);
        }
        else
        {
			var ch = new Hashtable();
			ch[StringTable.GetText152()] = addr;
			ch[StringTable.GetText153()] = System.Runtime.Serialization.Formatters.TypeFilterLevel.Low;
			ch[StringTable.GetText154()] = TokenImpersonationLevel.Impersonation;
			// Translated at run time, so the account name is in the system's language rather than
			// a fixed string.
			var sid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
			var ntAccount = sid.Translate(typeof(NTAccount)) as NTAccount;
			ch[StringTable.GetText155()] = ntAccount.Value;

			var ipcCh = NewSecuredIpcChannel(ch, cf, sp);
			// True asks the runtime to ensure security on this channel; the TCP channel above
			// registers with false.
			ChannelServices.RegisterChannel(ipcCh,true);
        }


		// The result is ignored here. StartWaitForConnection keeps retrying until a connection is
		// made.
		TryConnect();
	}

	// The secured IPC channel stands in a method of its own: a runtime without IpcChannel.IsSecured
	// (Mono) then fails only here, and the TCP channel still registers.
	private static IpcChannel NewSecuredIpcChannel(Hashtable ch, BinaryClientFormatterSinkProvider cf, BinaryServerFormatterSinkProvider sp)
	{
		return new IpcChannel(ch, cf, sp){IsSecured = true};
	}

	/// <summary>
	/// Returns true once a proxy is set up and _events is attached to it. Failures inside are
	/// logged and reported as false.
	/// </summary>
	public bool TryConnect()
	{
		bool connected;
        if (AppInfo.L().Channel == StringTable.GetText149())
		{
            try
            {
                AppInfo.M();
			    DiagnosticLog.LogInfo((object)String.Format(StringTable.GetText156(), AppInfo.L().Port));
                
			    string url = String.Format(StringTable.GetText157(), AppInfo.L().Port, AppInfo.c());
			    _connection = (IRemoteServer)Activator.GetObject(typeof(IRemoteServer), url);
			    _events.AttachClient(_connection);
			    _isConnected = true;
			    connected = true;
            }
            catch (SocketException ex)
            {
                // These two codes get a short entry with only the message; any other code logs the
                // whole exception.
                switch (ex.NativeErrorCode)
                {
                    case 10060:
                    case 10061:
                        DiagnosticLog.LogError(StringTable.GetText158(), ex.Message);
                        break;
                    default:
					    DiagnosticLog.LogError((object)StringTable.GetText159(), ex);
                        break;
                }
                connected = false;
            }
            catch (Exception ex)
            {
			    DiagnosticLog.LogError((object)StringTable.GetText159(), ex);
                connected = false;
            }
		}
		else
		{
			DiagnosticLog.LogInfo((object)StringTable.GetText160());
			try
			{
				string url = String.Format(StringTable.GetText161(), AppInfo.c());
				_connection = (IRemoteServer)Activator.GetObject(typeof(IRemoteServer), url);
				_events.AttachClient(_connection);
				_isConnected = true;
				connected = true;
			}
			catch (Exception ex)
			{
				DiagnosticLog.LogError((object)StringTable.GetText159(), ex);
				connected = false;
			}
		}
		return connected;
	}

	/// <summary>
	/// Blocks until TryConnect succeeds, retrying once a second with no limit. It sleeps a second
	/// even after the successful try, so ConnectionEstablished fires one second later.
	/// </summary>
	public void WaitForConnection()
	{
        bool connected = false;
        do
        {
            connected = TryConnect();
            Thread.Sleep(1000);
	    }
        while (!connected);

		if (_onConnected != null)
			_onConnected(this, EventArgs.Empty);
	}

	public delegate void ConnectAction();
	/// <summary>
	/// Runs WaitForConnection on a pool thread, so ConnectionEstablished is raised on that thread,
	/// not the caller's.
	/// </summary>
	public void StartWaitForConnection()
	{
		_connectCall = new ConnectAction(WaitForConnection);
		_connectCall.BeginInvoke(null, null);
	}

	/// <summary>
	/// Re-raises the service's callback on a pool thread, so the remoting call returns without
	/// waiting for subscribers. Handlers therefore run off the UI thread.
	/// </summary>
	private void OnMessageArrived(string message)
	{
		_onMessageArrivedCall = new MessageArrivedEvent(RaiseMessageArrived);
		_onMessageArrivedCall.BeginInvoke(message, null, null);
	}

	private void RaiseMessageArrived(string message)
	{
		if (_onMessageArrived == null)
			return;
		_onMessageArrived(message);
	}

	/// <summary>
	/// Same hand-off to a pool thread as OnMessageArrived.
	/// </summary>
	private void OnDriveStatusChanged(string profile, DriveState status)
	{
		_onDriveStatusChangedCall = new DriveStatusChangedEvent(RaiseDriveStatusChanged);
		_onDriveStatusChangedCall.BeginInvoke(profile, status, null, null);

	}
	private void RaiseDriveStatusChanged(string profile, DriveState status)
	{
		if (_onDriveStatusChanged == null)
			return;
		_onDriveStatusChanged(profile, status);
	}

}
