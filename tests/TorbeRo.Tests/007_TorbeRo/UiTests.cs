using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using TorbeRo.Drive.Options;
using TorbeRo.Drive.Remote;
using TorbeRo.Drive.UI.Controls.Options;
using TorbeRo.Drive.UI.Dialogs;
using Xunit;
using CountersWindow = TorbeRo.Drive.UI.Dialogs.Counters;

namespace TorbeRo.Tests.UI
{
    /// <summary>
    /// The options program's pages and dialogs, created as the program creates them, under Xvfb and
    /// without the service; the program's settings folder is a temporary one. Window controls are
    /// reached through dynamic, as the tests reference no Windows Forms assembly.
    /// </summary>
    [Collection("UI")]
    public class UiTests
    {
        private static readonly Assembly Forms = Assembly.Load("System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");

        static UiTests()
        {
            string home = Path.Combine(Path.GetTempPath(), "ui-home-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, "data"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, "config"));
        }

        private static dynamic Find(dynamic parent, string name)
        {
            dynamic found = parent.Controls.Find(name, true);
            Assert.Equal(1, (int)found.Length);
            return found[0];
        }

        [Fact]
        public void ProxyPageSavesManualProxyInAccountsFile()
        {
            dynamic page = new ProxyOptions();
            page.Init();
            Find(page, "rdbManual").Checked = true;
            Find(page, "txtAddress").Text = "proxy.test";
            Find(page, "txtPort").Text = "3128";
            Find(page, "cmbAuth").Checked = true;
            Find(page, "txtUser").Text = "user1";
            Find(page, "txtPassword").Text = "secret";

            Assert.True((bool)page.IsValid);
            Assert.True((bool)page.Apply());
            AppInfo.ApplyChanges();
            page.Dispose();

            TorbeRo.Drive.Options.ProxySettings saved = Accounts.Load(AppInfo.I()).ProxySettings;
            Assert.True(saved.UseProxy);
            Assert.False(saved.UseDefault);
            Assert.Equal("proxy.test", saved.Address);
            Assert.Equal(3128, saved.Port);
            Assert.True(saved.UseAuthentication);
            Assert.Equal("user1", saved.User);
            Assert.Equal("secret", saved.Password);
        }

        [Fact]
        public void ProxyPageRefusesManualProxyWithoutPortNumber()
        {
            dynamic page = new ProxyOptions();
            page.Init();
            Find(page, "rdbManual").Checked = true;
            Find(page, "txtAddress").Text = "proxy.test";
            Find(page, "txtPort").Text = "port";

            Assert.False((bool)page.IsValid);
            Assert.Equal("strProxyPortHasInvalidFormat", (string)page.ErrorMessage);
            page.Dispose();
        }

        [Fact]
        public void MasterPasswordDialogAcceptsOnlyThePassword()
        {
            string hash = TorbeRo.Client.Options.Settings.Encrypt("hash-code", "right");
            dynamic dialog = new MasterPassword(hash);
            dialog.Show();
            Find(dialog, "txtMasterPassword").Text = "wrong";
            CloseMessageBoxes(() => Find(dialog, "btnOK").PerformClick());
            Assert.Equal("None", dialog.DialogResult.ToString());

            Find(dialog, "txtMasterPassword").Text = "right";
            Find(dialog, "btnOK").PerformClick();
            Assert.Equal("OK", dialog.DialogResult.ToString());
            Assert.Equal("hash-code", (string)dialog.HashCode);
            dialog.Dispose();
        }

        [Fact]
        public void AccountIsImportedFromAnExportedProfile()
        {
            string file = Path.Combine(Path.GetTempPath(), "profile-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, "<ExportProfile><Data><GeneralOptions><UseMasterPassword>false</UseMasterPassword></GeneralOptions><SettingsCollection>"
                + "<Settings xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:type=\"AzureSettings\"><Name>other</Name><ID>2</ID></Settings>"
                + "<Settings xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:type=\"S3Settings\"><Name>amazon</Name><ID>1</ID><AWSKey>key</AWSKey><UseSSL>True</UseSSL>"
                + "<AWSSecret>" + TorbeRo.Client.Options.Settings.Encrypt("secret") + "</AWSSecret></Settings></SettingsCollection></Data></ExportProfile>");
            dynamic dialog = new ImportSettings();
            dialog.CloudType = TorbeRo.Base.CloudType.S3;
            dialog.Show();
            Assert.True((bool)Find(dialog, "rbFromFile").Checked);
            Find(dialog, "txtImportFile").Text = file;
            typeof(ImportSettings).GetMethod("cbxSelectAccount_DropDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { null, EventArgs.Empty });
            dynamic accounts = Find(dialog, "cbxSelectAccount");
            Assert.Equal(1, (int)accounts.Items.Count);
            accounts.SelectedIndex = 0;
            Find(dialog, "btnOK").PerformClick();

            var imported = (TorbeRo.Client.Options.S3Settings)dialog.ImportedSettings;
            Assert.Equal("amazon", imported.Name);
            Assert.Equal("key", imported.AWSKey);
            Assert.Equal("secret", imported.AWSSecret);
            Assert.True(imported.UseSSL);
            dialog.Dispose();
            File.Delete(file);
        }

        [Fact]
        public void CertificateDialogListsEachProblemWithTheHost()
        {
            dynamic dialog = new SSLCertificateActionDialog();
            dialog.Host = "host.test";
            dialog.CertificateProblems = new List<CertificateError> { CertificateError.Unknown, CertificateError.CertificateHostMissmatch };

            Assert.Equal("strNotATrustedCertificateAuthority" + Environment.NewLine + Environment.NewLine
                + "strDifferentAddressCertificate" + Environment.NewLine + Environment.NewLine, (string)Find(dialog, "txtProblems").Text);
            dialog.Dispose();
        }

        [Fact]
        public void AutomaticUpdateCheckEndsWithoutAServer()
        {
            var checker = new UpdateChecker();
            var done = new ManualResetEvent(false);
            checker.Completed += (sender, e) => done.Set();

            checker.CheckForUpdate(true);

            Assert.True(Wait(done));
        }

        [Fact]
        public void IssueReportFailsWithoutAServer()
        {
            var reporter = new IssueReporter();
            reporter.SetIncludeLog(true);
            reporter.SetEmail("user@test");
            reporter.SetComment("comment");
            IssueReporter.ReportCompletedEventArgs result = null;
            var done = new ManualResetEvent(false);
            reporter.AddCompleted((sender, e) => { result = e; done.Set(); });

            reporter.SendReport();

            Assert.True(Wait(done));
            Assert.NotNull(result.GetError());
            Assert.False(result.IsSuccess());
        }

        [Fact]
        public void OperationsAndCountersShowWhatTheServiceReports()
        {
            var service = new ServiceStandIn();
            service.Operations.Add(new OperationInfo { CommandType = OperationType.Upload, Source = "c:\\a.txt", Destination = "/bucket/a.txt", Size = 10, Percent = 50 });
            service.Traffic.Inbound = 4096;
            RemoteDriveClient client = RemoteDriveClient.Instance();
            FieldInfo connection = typeof(RemoteDriveClient).GetField("_connection", BindingFlags.Instance | BindingFlags.NonPublic);
            FieldInfo connected = typeof(RemoteDriveClient).GetField("_isConnected", BindingFlags.Instance | BindingFlags.NonPublic);
            connection.SetValue(client, service);
            connected.SetValue(client, true);
            try
            {
                dynamic operations = new OperationsDialog();
                operations.Show();
                dynamic list = Find(operations, "unfinishedOps");
                Assert.True(Pump(() => (int)list.VirtualListSize == 1));
                Assert.Equal("strOperationUpload", (string)list.Items[0].Text);
                Assert.Equal("/bucket/a.txt", (string)list.Items[0].SubItems[2].Text);
                operations.Close();

                dynamic counters = new CountersWindow();
                counters.Show();
                var shown = (TrafficDetailsDescriptor)typeof(CountersWindow).GetField("m_counters", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(counters);
                Assert.True(Pump(() => shown.InboundBytes == 4096));
                Find(counters, "btnOK").PerformClick();
                Assert.True(service.Reset);
                counters.Close();
            }
            finally
            {
                connection.SetValue(client, null);
                connected.SetValue(client, false);
            }
        }

        private class ServiceStandIn : IRemoteServer
        {
            public readonly System.Collections.Generic.List<OperationInfo> Operations = new System.Collections.Generic.List<OperationInfo>();
            public readonly TrafficDetails Traffic = new TrafficDetails();
            public bool Reset;

            public bool IsLicensed { get { return false; } }
            public TrialInfo TrialStatus { get { return TrialInfo.Unknown; } }
            public event MessageArrivedEvent MessageArrived { add { } remove { } }
            public event DriveStatusChangedEvent DriveStatusChanged { add { } remove { } }
            public System.Collections.Generic.List<OperationInfo> GetOperationsList() { return Operations; }
            public MappedDriveInfo GetDriveStatus(string driveSettingsID) { return new MappedDriveInfo(); }
            public void MountDrive(string settingsFolder, string driveSettingsID) { }
            public void UnmountDrive(string driveSettingsID) { }
            public TrafficDetails GetTrafficDetails() { return Traffic; }
            public void ResetTrafficDetails() { Reset = true; }
        }

        private static bool Pump(Func<bool> done)
        {
            MethodInfo doEvents = Forms.GetType("System.Windows.Forms.Application").GetMethod("DoEvents");
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!done())
            {
                doEvents.Invoke(null, null);
                Thread.Sleep(20);
                if (DateTime.Now > end) return false;
            }
            return true;
        }

        /// <summary>
        /// Waits for a background worker's end, handling the window messages its completion is
        /// posted through.
        /// </summary>
        private static bool Wait(WaitHandle done)
        {
            MethodInfo doEvents = Forms.GetType("System.Windows.Forms.Application").GetMethod("DoEvents");
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!done.WaitOne(50))
            {
                doEvents.Invoke(null, null);
                if (DateTime.Now > end) return false;
            }
            return true;
        }

        /// <summary>
        /// Runs an action that shows a message box, closing each modal window that opens meanwhile.
        /// </summary>
        private static void CloseMessageBoxes(Action action)
        {
            dynamic timer = Activator.CreateInstance(Forms.GetType("System.Windows.Forms.Timer"));
            timer.Interval = 200;
            timer.Tick += new EventHandler((sender, e) =>
            {
                var open = new List<dynamic>();
                foreach (dynamic form in (IEnumerable)Forms.GetType("System.Windows.Forms.Application").GetProperty("OpenForms").GetValue(null, null))
                {
                    open.Add(form);
                }
                foreach (dynamic form in open)
                {
                    if ((bool)form.Modal) form.Close();
                }
            });
            timer.Start();
            action();
            timer.Dispose();
        }
    }
}
