using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using TorbeRo.Base;
using TorbeRo.Base.Data;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;
using TorbeRo.Client.Security;
using TorbeRo.Drive.Options;
using TorbeRo.Drive.Remote;
using TorbeRo.Drive.Service;
using TorbeRo.Drive.UI.Controls.Options;
using TorbeRo.Drive.UI.Dialogs;
using TorbeRo.Shared.Controls;
using TorbeRo.Tests.Service;
using Xunit;
using CountersWindow = TorbeRo.Drive.UI.Dialogs.Counters;

namespace TorbeRo.Tests.UI
{
    /// <summary>
    /// The options program's pages and dialogs, created as the program creates them, under Xvfb; the
    /// service that some of them talk to is the service's own, started in the test process
    /// (ServiceTests). The program's settings folder is a temporary one. Window controls are reached
    /// through dynamic, as the tests reference no Windows Forms assembly.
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

            TorbeRo.Drive.Options.ProxySettings saved = Accounts.Load(AppInfo.AccountsFilePath()).ProxySettings;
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
        public void LoggingPageAsksForALogFolderUnlessLoggingIsOff()
        {
            dynamic page = new DiagnosticOptions();
            page.Init();
            Func<string, dynamic> field = name => typeof(DiagnosticOptions).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue((object)page);
            field("txtLogFolder").Text = " ";
            foreach (dynamic item in field("comboLogLevel").Items)
            {
                field("comboLogLevel").SelectedItem = item;
                bool off = (LoggingLevel)item.Level == LoggingLevel.NoLog;
                Assert.Equal(!off, (bool)field("txtLogFolder").Enabled);
                Assert.Equal(off, (bool)page.IsValid);
            }
            page.Dispose();
        }

        [Fact]
        public void LoggingLevelsShowTheirOwnLabels()
        {
            Assert.Equal("strDebugLevel", UiText.GetLoggingLevelText(LoggingLevel.Debug));
            Assert.Equal("strLowLevel", UiText.GetLoggingLevelText(LoggingLevel.Info));
            // The page's Fatal entry stands for Warning, Error and Fatal alike.
            Assert.Equal("strHighLevel", UiText.GetLoggingLevelText(LoggingLevel.Warning));
            Assert.Equal("strHighLevel", UiText.GetLoggingLevelText(LoggingLevel.Fatal));
        }

        [Fact]
        public void BrowserTreeShowsAPrivateBucketPlainAndAPublicOneOpen()
        {
            dynamic tree = new BrowserTree();
            dynamic images = typeof(BrowserTree).GetMethod("GetTreeImages").Invoke(null, null);
            Func<StorageFolder, string> icon = item => (string)images.Images.Keys[(int)typeof(BrowserTree)
                .GetMethod("GetImageIndex", BindingFlags.Instance | BindingFlags.NonPublic).Invoke((object)tree, new object[] { item })];
            var bucket = new LocalFolder(PhysicalFileSettings.Default, Path.GetTempPath());
            bucket.SetKind(ObjectType.Bucket);
            Assert.Equal("bucket2.png", icon(bucket));

            var acl = new FakeCloudClientACL();
            acl.AddPrincipal(new ACLPrincipal("all", "all", true, PrincipalType.AllUsers), false, false, true, false, false);
            typeof(CloudNode).GetField("acl", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(bucket, acl);
            Assert.Equal("open_bucket.png", icon(bucket));
            tree.Dispose();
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
            AsTheProgramRuns(() =>
            {
                var checker = new UpdateChecker();
                var done = new ManualResetEvent(false);
                checker.Completed += (sender, e) => done.Set();

                checker.CheckForUpdate(true);

                Assert.True(Wait(done));
            });
        }

        [Fact]
        public void IssueReportFailsWithoutAServer()
        {
            AsTheProgramRuns(() =>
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
            });
        }

        /// <summary>
        /// A link that no program opens (the search path names none) is logged, and the program that
        /// asked for it goes on: here a C# script run by Mono's csharp, in its own process.
        /// </summary>
        [Fact]
        public void LinkThatNoProgramOpensLeavesTheProgramRunning()
        {
            var start = new ProcessStartInfo("/usr/bin/csharp", "-r:TorbeRo.Drive.UI.exe -e \"ImageUtils.OpenUrl(\\\"http://www.vendor.example/\\\"); System.Threading.Thread.Sleep(2000);\"")
                { UseShellExecute = false, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory };
            start.EnvironmentVariables["PATH"] = "";
            using (Process program = Process.Start(start))
            {
                Assert.True(program.WaitForExit(60000));
                Assert.Equal(0, program.ExitCode);
            }
        }

        /// <summary>
        /// Runs a test whose windows or program classes work in the background, as the program runs
        /// them: the background work reports back through the Windows Forms context that the first
        /// window installs. The test runner's own context would count that work and, when its end
        /// comes after the test's, go on in another thread than the one whose message queue the
        /// windows use, and the later tests' windows would hear nothing more.
        /// </summary>
        private static void AsTheProgramRuns(Action test)
        {
            SynchronizationContext runner = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                test();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(runner);
            }
        }

        private static bool s_channelsRegistered;

        /// <summary>
        /// Runs a test with the options program connected to the service as its start connects it
        /// (Program.Main registers the remoting channels), the service started as its tests start it
        /// and standing behind the licence gate: its server handed to the drive manager. The other
        /// tests run without the service, so the connection is dropped again afterwards.
        /// </summary>
        private static void WithService(Action<RemoteDriveClient> test)
        {
            MappedDriveManager.Instance.Server = StartedService.Server();
            RemoteDriveClient client = RemoteDriveClient.Instance();
            if (s_channelsRegistered)
            {
                client.TryConnect();
            }
            else
            {
                client.RegisterChannels();
                s_channelsRegistered = true;
            }
            Assert.True(client.IsConnected);
            try
            {
                AsTheProgramRuns(() => test(client));
            }
            finally
            {
                typeof(RemoteDriveClient).GetField("_connection", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(client, null);
                typeof(RemoteDriveClient).GetField("_isConnected", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(client, false);
            }
        }

        [Fact]
        public void OperationsAndCountersShowWhatTheServiceReports()
        {
            WithService(client =>
            {
                string folder = Path.Combine(Path.GetTempPath(), "ui-operations-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "blob.txt"), "blob");
                StartedService.QueueBlobDownload(new TorbeRo.Client.Options.PhysicalFileSettings(), Path.Combine(folder, "blob.txt"), folder);
                StartedService.Server().ResetTrafficDetails();
                RequestStatistics.Instance.RecordSuccess("GET");

                dynamic operations = new OperationsDialog();
                operations.Show();
                dynamic list = Find(operations, "unfinishedOps");
                // A finished operation stays listed a while, so an earlier test's may be listed too.
                Assert.True(Pump(() => Enumerable.Range(0, (int)list.VirtualListSize).Any(i => (string)list.Items[i].SubItems[2].Text == folder)));
                Close(operations, "bwReadStatus");

                dynamic counters = new CountersWindow();
                counters.Show();
                FieldInfo shown = typeof(CountersWindow).GetField("m_counterStat", BindingFlags.Instance | BindingFlags.NonPublic);
                Assert.True(Pump(() => shown.GetValue(counters) != null && ((TrafficDetails)shown.GetValue(counters)).GetRequestsSuccess == 1));
                Find(counters, "btnOK").PerformClick();
                Assert.Equal(0, client.GetTrafficDetails().GetRequestsSuccess);
                Close(counters, "asyncWorker");
                Directory.Delete(folder, true);
            });
        }

        [Fact]
        public void DriveAddedToMountNowIsMountedByTheServiceAndItsStatusHeard()
        {
            WithService(client =>
            {
                var heard = new List<DriveStatus>();
                DriveStatusChangedEvent listen = (id, status) => { lock (heard) heard.Add(status); };
                client.DriveStatusChanged += listen;
                var account = new TorbeRo.Client.Options.PhysicalFileSettings();
                account.ID = Guid.NewGuid().ToString();
                account.Name = "local";
                AppInfo.GetClientOptions().SettingsCollection.Add(account);
                AppInfo.SaveOptions();
                string store = Path.Combine(Path.GetTempPath(), "ui-drive-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(store);

                dynamic dialog = new MappedDriveDialog();
                dialog.Show();
                Find(dialog, "cmbAccounts").SelectedConnection = account;
                Find(dialog, "txtPath").Text = store;
                Find(dialog, "chkMountAccount").Checked = true;
                CloseMessageBoxes(() => Find(dialog, "btnOK").PerformClick(), "Yes");
                dialog.Dispose();
                MappedDriveSettings drive = AppInfo.GetDriveSettings().MappedDriveCollection.Single(d => d.AccountID == account.ID);

                Assert.True(Pump(() => client.GetDriveStatus(drive.ID).DriveStatus == DriveStatus.Mounted));
                Assert.NotNull(CallbackFS.CallbackFileSystem.FindVolume(drive.DriveLetter));
                client.UnmountDriveAsync(drive.ID);
                Assert.True(Pump(() => { lock (heard) return heard.Contains(DriveStatus.Unmounted); }));
                Assert.Contains(DriveStatus.Mounted, heard);
                Assert.Null(CallbackFS.CallbackFileSystem.FindVolume(drive.DriveLetter));
                client.DriveStatusChanged -= listen;
                Directory.Delete(store, true);
            });
        }

        /// <summary>
        /// Closes a window that refreshes itself from the service and waits for its refresh to end,
        /// so that no refresh ends in a later test.
        /// </summary>
        private static void Close(dynamic window, string worker)
        {
            dynamic refresh = window.GetType().GetField(worker, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
            window.Close();
            Assert.True(Pump(() => !(bool)refresh.IsBusy));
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
        /// Runs an action that shows a message box, closing each modal window that opens meanwhile,
        /// or pressing its button of the given text.
        /// </summary>
        private static void CloseMessageBoxes(Action action, string answer = null)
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
                    if (!(bool)form.Modal) continue;
                    if (answer == null) form.Close();
                    else foreach (dynamic control in form.Controls) if (((string)control.Text).Replace("&", "") == answer) control.PerformClick();
                }
            });
            timer.Start();
            action();
            timer.Dispose();
        }
    }
}
