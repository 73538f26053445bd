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


namespace TorbeRo.Drive.Service
{
    [Obfuscation]
    public class RemoteServer
         : MarshalByRefObject
         , IRemoteServer
    {
        #region private fields

        static ObjRef foreverref;
        private EventsProxy m_eventsProxy = null;

        #endregion

        public bool IsLicensed { get { return LicenseManager.A(); } }
        public FG TrialStatus { get { return LicenseManager.C(); } }

        #region constructor

        public RemoteServer()
        {
        }

        #endregion

        #region public methods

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

        public TrafficDetails GetTrafficDetails()
        {
            var returnedValue = new TrafficDetails();
            var stats = Ec.A().b();
            long headPostListDeleteRequests = 0, headPostListDeleteRequestsFailed = 0;

            foreach (var kvp in stats)
            {
                switch (kvp.Key)
                {
                    case "GET":
                        returnedValue.GetRequestsSuccess = kvp.Value.wU;
                        returnedValue.GetRequestsFailed = kvp.Value.wu;
                        break;

                    case "PUT":
                        returnedValue.PutRequestsSuccess = kvp.Value.wU;
                        returnedValue.PutRequestsFailed = kvp.Value.wu;
                        break;                    

                    case "LIST":
                        returnedValue.ListRequestsSuccess = kvp.Value.wU;
                        returnedValue.ListRequestsFailed = kvp.Value.wu;
                        break;

                    case "HEAD":
                        returnedValue.HeadRequestsSuccess = kvp.Value.wU;
                        returnedValue.HeadRequestsFailed = kvp.Value.wu;
                        break;

                    case "POST":
                        returnedValue.PostRequestsSuccess = kvp.Value.wU;
                        returnedValue.PostRequestsFailed = kvp.Value.wu;
                        break;

                    case "DELETE":
                        returnedValue.DeleteRequestsSuccess = kvp.Value.wU;
                        returnedValue.DeleteRequestsFailed = kvp.Value.wu;
                        break;

                    case "COPY":
                         returnedValue.CopyRequestsSuccess = kvp.Value.wU;
                         returnedValue.CopyRequestsFailed = kvp.Value.wu;
                        break;

                    default:
                        headPostListDeleteRequests += kvp.Value.wU;
                        headPostListDeleteRequestsFailed += kvp.Value.wu;
                        break;
                }
            }
            returnedValue.OtherRequestsSuccess = headPostListDeleteRequests;
            returnedValue.OtherRequestsFailed = headPostListDeleteRequestsFailed;

            // pricing for 1 GB - $ 0.12
            returnedValue.TrafficCost = Ei.a().b() * 0.12 / 1024.0 / 1024 / 1024;
            
            long  writePricing = 0, readPricing = 0;
            foreach (var kvp in stats)
            {
                switch (kvp.Key)
                {
                    case "COPY":
                    case "PUT":
                    case "POST":
                    case "LIST":
                        writePricing += kvp.Value.wU; //$0.01 per 1,000 requests  
                        break;
                    default:
                        readPricing += kvp.Value.wU; //$0.01 per 10000 requests  
                        break;
                }
            }
            returnedValue.RequestsCost = writePricing * 0.01 / 1000 + readPricing * 0.01 / 10000;
            returnedValue.Inbound = Ei.A().b();
            returnedValue.Outbound = Ei.a().b();
            returnedValue.RunningTime = new TimeSpan(Ec.A().B().Days, Ec.A().B().Hours, Ec.A().B().Minutes, Ec.A().B().Seconds);
            return returnedValue;
        }

        public void ResetTrafficDetails()
        {
            Ei.B();
            Ec.A().a();
        }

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

        public override object InitializeLifetimeService()
        {
            return null;
        }

        #endregion

        #region internal methods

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

        public void Alarm(string message)
        {
            SafeInvokeMessageArrived(message);
        }

        #region private methods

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

            var serverSinkProvider = new BinaryServerFormatterSinkProvider();
            serverSinkProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;

            var channel = new System.Runtime.Remoting.Channels.Tcp.TcpServerChannel(props, serverSinkProvider);
            ChannelServices.RegisterChannel(channel, false);

            var channelStore = channel.ChannelData as System.Runtime.Remoting.Channels.ChannelDataStore;
            FileNames.L().Port = new Uri(channelStore.ChannelUris[0]).Port;
            Log.LogWarn("TcpChannel port={0}", FileNames.L().Port);
        }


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

        public void SendDriveStatusChanged(string driveSettingsID, e driveStatus)
        {
            SafeInvokeDriveStatusChanged(driveSettingsID, driveStatus);
        }

        private void SafeInvokeDriveStatusChanged(string driveSettingsID, e driveStatus)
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
