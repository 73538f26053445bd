/*
 * Remoting endpoint through which client processes query and control the service.
 * CreateAndStartServer registers a local-only TCP channel or an IPC channel, marshals one instance
 * under a fixed URI and keeps its ObjRef in a static field. InitializeLifetimeService returns
 * null, so the lease never expires. Queries read from OperationTracker, MappedDriveManager,
 * RequestStatistics and the byte counters, and MountDrive reloads the settings files on every
 * call. Notifications reach clients through MessageArrived and DriveStatusChanged, called one
 * subscriber at a time so that a failing subscriber is dropped without stopping the others.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Principal;
using TorbeRo.Drive.Options;
using TorbeRo.Drive.Remote;
using FG = TrialInfo;
using LogConfigurator = AppLogger;


namespace TorbeRo.Drive.Service
{
    [Obfuscation]
    public class RemoteServer
         : MarshalByRefObject
         , IRemoteServer
    {
        #region private fields

        /// <summary>
        /// Holds the ObjRef returned by RemotingServices.Marshal for the life of the process.
        /// </summary>
        static ObjRef foreverref;
        /// <summary>
        /// When non-null, drive status changes go only to its handler and not to DriveStatusChanged
        /// subscribers.
        /// </summary>
        private EventsProxy m_eventsProxy = null;

        #endregion

        /// <summary>
        /// Both properties read LicenseManager on every call; nothing is cached.
        /// </summary>
        public bool IsLicensed { get { return LicenseManager.A(); } }
        public FG TrialStatus { get { return LicenseManager.C(); } }

        #region constructor

        public RemoteServer()
        {
        }

        #endregion

        #region public methods

        /// <summary>
        /// Returns a new list, built under the tracker's lock, on each call.
        /// </summary>
        public List<OperationInfo> GetOperationsList()
        {
            return OperationTracker.Instance.GetOperations();
        }

        #region events

        public event MessageArrivedEvent MessageArrived;
        public event DriveStatusChangedEvent DriveStatusChanged;

        #endregion

        public MappedDriveInfo GetDriveStatus(string driveSettingsID)
        {
            return MappedDriveManager.Instance.GetDriveInfo(driveSettingsID);
        }

        /// <summary>
        /// Request counts come from a single RequestStatistics snapshot. Seven known keys map to
        /// their own fields; the successes and failures of every other key are summed into the
        /// Other fields.
        /// </summary>
        public TrafficDetails GetTrafficDetails()
        {
            var returnedValue = new TrafficDetails();
            var stats = RequestStatistics.Instance.Snapshot();
            long headPostListDeleteRequests = 0, headPostListDeleteRequestsFailed = 0;

            foreach (var kvp in stats)
            {
                switch (kvp.Key)
                {
                    case "GET":
                        returnedValue.GetRequestsSuccess = kvp.Value.Successes;
                        returnedValue.GetRequestsFailed = kvp.Value.Failures;
                        break;

                    case "PUT":
                        returnedValue.PutRequestsSuccess = kvp.Value.Successes;
                        returnedValue.PutRequestsFailed = kvp.Value.Failures;
                        break;                    

                    case "LIST":
                        returnedValue.ListRequestsSuccess = kvp.Value.Successes;
                        returnedValue.ListRequestsFailed = kvp.Value.Failures;
                        break;

                    case "HEAD":
                        returnedValue.HeadRequestsSuccess = kvp.Value.Successes;
                        returnedValue.HeadRequestsFailed = kvp.Value.Failures;
                        break;

                    case "POST":
                        returnedValue.PostRequestsSuccess = kvp.Value.Successes;
                        returnedValue.PostRequestsFailed = kvp.Value.Failures;
                        break;

                    case "DELETE":
                        returnedValue.DeleteRequestsSuccess = kvp.Value.Successes;
                        returnedValue.DeleteRequestsFailed = kvp.Value.Failures;
                        break;

                    case "COPY":
                         returnedValue.CopyRequestsSuccess = kvp.Value.Successes;
                         returnedValue.CopyRequestsFailed = kvp.Value.Failures;
                        break;

                    default:
                        headPostListDeleteRequests += kvp.Value.Successes;
                        headPostListDeleteRequestsFailed += kvp.Value.Failures;
                        break;
                }
            }
            returnedValue.OtherRequestsSuccess = headPostListDeleteRequests;
            returnedValue.OtherRequestsFailed = headPostListDeleteRequestsFailed;

            // pricing for 1 GB - $ 0.12
            returnedValue.TrafficCost = Counter.GetSecondary().GetValue() * 0.12 / 1024.0 / 1024 / 1024;
            
            // TrafficCost above charges the secondary counter, the same value reported as
            // Outbound, at 0.12 per 1024³ units; e.g. 2147483648 gives 0.24. Request pricing
            // counts successes only. COPY, PUT, POST and LIST are billed as writes, and every
            // other key, including GET, HEAD, DELETE and unknown ones, is billed as a read.
            long  writePricing = 0, readPricing = 0;
            foreach (var kvp in stats)
            {
                switch (kvp.Key)
                {
                    case "COPY":
                    case "PUT":
                    case "POST":
                    case "LIST":
                        writePricing += kvp.Value.Successes; //$0.01 per 1,000 requests  
                        break;
                    default:
                        readPricing += kvp.Value.Successes; //$0.01 per 10000 requests  
                        break;
                }
            }
            // Writes cost 0.01 per 1000 and reads 0.01 per 10000; e.g. 5000 writes and 20000 reads
            // give 0.05 + 0.02 = 0.07.
            returnedValue.RequestsCost = writePricing * 0.01 / 1000 + readPricing * 0.01 / 10000;
            returnedValue.Inbound = Counter.GetPrimary().GetValue();
            returnedValue.Outbound = Counter.GetSecondary().GetValue();
            // Keeps whole seconds only. Elapsed() is called once per component, so the parts come
            // from four separate readings.
            returnedValue.RunningTime = new TimeSpan(RequestStatistics.Instance.Elapsed().Days, RequestStatistics.Instance.Elapsed().Hours, RequestStatistics.Instance.Elapsed().Minutes, RequestStatistics.Instance.Elapsed().Seconds);
            return returnedValue;
        }

        /// <summary>
        /// Resets both sources that GetTrafficDetails reads: the byte counters and the request
        /// statistics.
        /// </summary>
        public void ResetTrafficDetails()
        {
            Counter.ResetAll();
            RequestStatistics.Instance.Reset();
        }

        /// <summary>
        /// Reads the drive settings file from settingsFolder on each call, and its Logging level is
        /// passed to LogConfigurator.A even when the drive is not found. The ID comparison ignores
        /// case under the invariant culture, and the first match wins. With no match, clients get
        /// an Alarm and the accounts file is never loaded.
        /// </summary>
        public void MountDrive(string settingsFolder, string driveSettingsID)
        {
            var path = PathHelper.a(settingsFolder, FileNames.e());
            var driveSettingsCollection = MappedDrives.Load(path);
            
            if (driveSettingsCollection.Logging != null)
                LogConfigurator.A(driveSettingsCollection.Logging.Level);

            MappedDriveSettings drive = null;
            foreach (var driveSetting in driveSettingsCollection.MappedDriveCollection)
            {
                if (driveSetting.ID.Equals(driveSettingsID, StringComparison.InvariantCultureIgnoreCase))
                {
                    drive = driveSetting;
                    break;
                }
            }

            if (drive == null)
            {
                Alarm(string.Format("Cannot find drive settigns with id='{0}'", driveSettingsID));
                return;
            }

            var settingsdPath = PathHelper.a(settingsFolder, FileNames.E());
            var settingsXmlCollection = TorbeRo.Drive.Options.Accounts.Load(settingsdPath);

            MappedDriveManager.Instance.Mount(drive, settingsXmlCollection.SettingsCollection, driveSettingsCollection.Logging, driveSettingsCollection.CacheOptions);
        }

        public void UnmountDrive(string driveSettingsID)
        {
            MappedDriveManager.Instance.Unmount(driveSettingsID);
        }

        /// <summary>
        /// A null lease means the remoting infrastructure never expires this object, so the
        /// marshaled instance stays reachable while the process runs.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Chooses TCP when FileNames.L().Channel is "tcp" and IPC otherwise. With TCP the object
        /// URI is FileNames.c(); with IPC that value names the port and the object URI is
        /// "RemoteServer". A failure in registration or marshaling is only logged as a warning, and
        /// the instance is returned anyway, so the service still uses it in-process.
        /// </summary>
        public static RemoteServer CreateAndStartServer()
        {
            var server = new RemoteServer();

            try
            {
                string portName;
                if (FileNames.L().Channel == "tcp")
                {
                    RegisterTcpChannel();
                    portName = FileNames.c();
                }
                else
                {
                    RegisterIpcChannel();
                    portName = "RemoteServer";
                }

                foreverref = RemotingServices.Marshal(server, portName);
                FileNames.m();
                Log.LogInfo((object)"Remoting server initialized .");
            }
            catch (Exception ex)
            {
                Log.LogWarn((object)"Failed to initialize Remoting server.", ex);
            }

            return server;
        }

        /// <summary>
        /// Public entry for sending a text message to every MessageArrived subscriber.
        /// </summary>
        public void Alarm(string message)
        {
            SafeInvokeMessageArrived(message);
        }

        #region private methods

        /// <summary>
        /// The Users group name comes from its well-known SID, so it matches the localized name on
        /// any Windows language; only members of that group may connect to the port.
        /// TypeFilterLevel.Full, set in both the properties and the server sink, lets clients pass
        /// types such as event delegates, which the default Low level rejects. The channel is
        /// registered with security enabled.
        /// </summary>
        private static void RegisterIpcChannel()
        {
            SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
            NTAccount ntAccount = sid.Translate(typeof(NTAccount)) as NTAccount;

            //Create a dictionary of key/value pairs to set the port name and the security settings
            //for the IpcServerChannel    
            IDictionary props = new Hashtable();
            props["portName"] = FileNames.c();
            props["authorizedGroup"] = ntAccount.Value;
            props["typeFilterLevel"] = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
            props["tokenImpersonationLevel"] = TokenImpersonationLevel.Impersonation;

            BinaryServerFormatterSinkProvider serverSinkProvider = new BinaryServerFormatterSinkProvider();
            BinaryClientFormatterSinkProvider clientSinkProvider = new BinaryClientFormatterSinkProvider();
            serverSinkProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
            var channel = new IpcChannel(props, clientSinkProvider, serverSinkProvider);
            channel.IsSecured = true;
            ChannelServices.RegisterChannel(channel, true);
        }

        private static void RegisterTcpChannel()
        {
            IDictionary props = new Hashtable();
            props["port"] = 0;
            props["name"] = FileNames.c();
            props["rejectRemoteRequests"] = true;

            var serverSinkProvider = new BinaryServerFormatterSinkProvider();
            serverSinkProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;

            var channel = new System.Runtime.Remoting.Channels.Tcp.TcpServerChannel(props, serverSinkProvider);
            ChannelServices.RegisterChannel(channel, false);

            var channelStore = channel.ChannelData as System.Runtime.Remoting.Channels.ChannelDataStore;
            FileNames.L().Port = new Uri(channelStore.ChannelUris[0]).Port;
            Log.LogWarn("TcpChannel port={0}", FileNames.L().Port);
        }


        /// <summary>
        /// Invokes each subscriber separately, so one that throws, such as a disconnected client,
        /// is unsubscribed while the rest still get the message. The loop runs over a copied
        /// invocation list, so the removal does not disturb it.
        /// </summary>
        private void SafeInvokeMessageArrived(string Message)
        {
            if (MessageArrived == null) return;
            MessageArrivedEvent mArrivedEvent = null;
            Delegate[] delegates;
            delegates = MessageArrived.GetInvocationList();
            foreach (var del in delegates)
            {
                try
                {
                    mArrivedEvent = (MessageArrivedEvent) del;
                    mArrivedEvent(Message);
                }
                catch (Exception)
                {
                    MessageArrived -= mArrivedEvent;
                }
            }
            return;
        }

        /// <summary>
        /// Public entry used to push a drive's new status to clients.
        /// </summary>
        public void SendDriveStatusChanged(string driveSettingsID, DriveStatus driveStatus)
        {
            SafeInvokeDriveStatusChanged(driveSettingsID, driveStatus);
        }

        /// <summary>
        /// With m_eventsProxy set, only its LocallyHandleDriveStatusChanged is called. Otherwise
        /// subscribers are called one at a time, as in SafeInvokeMessageArrived, and one that
        /// throws is removed.
        /// </summary>
        private void SafeInvokeDriveStatusChanged(string driveSettingsID, DriveStatus driveStatus)
        {
            DriveStatusChangedEvent mArrivedEvent = null;
            if (m_eventsProxy != null)
            {
                try
                {
                    mArrivedEvent = new DriveStatusChangedEvent(m_eventsProxy.LocallyHandleDriveStatusChanged);
                    mArrivedEvent(driveSettingsID, driveStatus);
                }
                catch (Exception)
                {
                    DriveStatusChanged -= mArrivedEvent;
                }
            }
            else
            {
                if (DriveStatusChanged == null) return;
                Delegate[] delegates;
                delegates = DriveStatusChanged.GetInvocationList();
                foreach (var del in delegates)
                {
                    try
                    {
                        mArrivedEvent = (DriveStatusChangedEvent) del;
                        mArrivedEvent(driveSettingsID, driveStatus);
                    }
                    catch (Exception)
                    {
                        DriveStatusChanged -= mArrivedEvent;
                    }
                }
            }
        }
    #endregion

    #endregion

    }
}
