using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using TorbeRo.Base;
using TorbeRo.CbfsInterface.Cbfs;
using TorbeRo.Client.Options;
using TorbeRo.Drive.Options;
using TorbeRo.Drive.UI.Controls.Options;
using TorbeRo.Drive.UI.Dialogs;
using Xunit;
using DrivesFile = TorbeRo.Drive.Options.MappedDrives;

namespace TorbeRo.Tests.UI
{
    /// <summary>
    /// The account and drive dialogs as the program runs them, under Xvfb and without the service.
    /// The accounts are OpenStack ones against stubs/SwiftServer.
    /// </summary>
    [Collection("UI")]
    public class UiJobTests : IClassFixture<TorbeRo.Tests.OpenStackClient.SwiftServerFixture>
    {
        private static readonly Assembly Forms = Assembly.Load("System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
        private readonly TorbeRo.Tests.OpenStackClient.SwiftServerFixture m_server;

        static UiJobTests()
        {
            string home = Path.Combine(Path.GetTempPath(), "ui-jobs-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, "data"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, "config"));
            Environment.SetEnvironmentVariable("CALLBACKFS_STATE_DIR", Path.Combine(home, "driver"));
        }

        public UiJobTests(TorbeRo.Tests.OpenStackClient.SwiftServerFixture server)
        {
            m_server = server;
        }

        private static dynamic Find(dynamic parent, string name)
        {
            dynamic found = parent.Controls.Find(name, true);
            Assert.Equal(1, (int)found.Length);
            return found[0];
        }

        private static object Field(object owner, string name)
        {
            Type type = owner.GetType();
            while (type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic) == null) type = type.BaseType;
            return type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        [Fact]
        public void AccountIsAddedWithItsConnectionCheckedThenEditedAndRemoved()
        {
            dynamic add = new AddStorageAccount();
            dynamic types = Find(add, "cmbCloudTypes");
            foreach (dynamic item in types.Items)
            {
                if (item.CloudType == CloudType.OpenStack) types.SelectedItem = item;
            }
            Find(add, "txtName").Text = "swift";
            Find(add, "txtAuthService").Text = "://127.0.0.1:" + m_server.Port + "/auth/v1.0";
            Find(add, "txtUserName").Text = "tester";
            Find(add, "txtApiKey").Text = "testing";
            add.Show();

            Assert.Equal("strConnectionSuccess", CheckConnection(add));
            Find(add, "txtApiKey").Text = "wrong";
            Assert.StartsWith("strConnectionFailedCheckCredentials", CheckConnection(add));
            Find(add, "txtApiKey").Text = "testing";
            Find(add, "btnOK").PerformClick();
            var added = (OpenStackSettings)Accounts.Load(AppInfo.AccountsFilePath()).SettingsCollection.Single(s => s.Name == "swift");
            Assert.Equal("testing", added.ApiKey);
            add.Dispose();

            dynamic edit = new EditStorageAccount();
            edit.AccountSettings = AppInfo.GetInstance().GetById(added.ID);
            edit.Show();
            Find(edit, "txtName").Text = "swift2";
            Find(edit, "btnOK").PerformClick();
            Assert.Equal("swift2", Accounts.Load(AppInfo.AccountsFilePath()).SettingsCollection.Single(s => s.ID == added.ID).Name);
            edit.Dispose();

            dynamic page = new RegisteredAccounts();
            dynamic form = Activator.CreateInstance(Forms.GetType("System.Windows.Forms.Form"));
            form.Controls.Add(page);
            form.Show();
            page.Init();
            dynamic grid = Find(page, "dataGridView");
            foreach (dynamic row in grid.Rows)
            {
                if (((Settings)row.Cells["Settings"].Value).ID == added.ID) row.Selected = true;
            }
            Find(page, "btnRemove").PerformClick();
            Assert.DoesNotContain(Accounts.Load(AppInfo.AccountsFilePath()).SettingsCollection, s => s.ID == added.ID);
            form.Dispose();
        }

        /// <summary>
        /// Cancel on a connection check's window, then a second check: the first check's end, which
        /// comes while the second runs, leaves the second's window as it is.
        /// </summary>
        [Fact]
        public void CancelledConnectionCheckDoesNotEndTheNextOne()
        {
            var first = new TcpListener(IPAddress.Loopback, 0);
            var second = new TcpListener(IPAddress.Loopback, 0);
            first.Start();
            second.Start();
            var held = new List<Socket>();
            dynamic add = new AddStorageAccount();
            foreach (dynamic item in Find(add, "cmbCloudTypes").Items)
            {
                if (item.CloudType == CloudType.OpenStack) Find(add, "cmbCloudTypes").SelectedItem = item;
            }
            Find(add, "txtName").Text = "slow";
            Find(add, "txtUserName").Text = "tester";
            Find(add, "txtApiKey").Text = "testing";
            add.Show();
            dynamic options = Field(add, "m_accountOptionsControl");
            dynamic firstCheck = null;
            bool? stillRunning = null;
            dynamic timer = Activator.CreateInstance(Forms.GetType("System.Windows.Forms.Timer"));
            timer.Interval = 100;
            timer.Tick += new EventHandler((sender, e) =>
            {
                TcpListener next = held.Count == 0 ? first : second;
                if (held.Count < 2 && next.Pending()) held.Add(next.AcceptSocket());
                foreach (dynamic form in OpenForms())
                {
                    if (!(form is ErrorForm) || !(bool)form.Visible || held.Count == 0) continue;
                    if (firstCheck == null)
                    {
                        firstCheck = Field(options, "m_worker");
                        Find(form, "btnAction").PerformClick();
                        continue;
                    }
                    if (held.Count < 2) continue;
                    held[0].Close();
                    first.Stop();
                    if ((bool)firstCheck.IsBusy) continue;
                    stillRunning = (bool)Find(form, "progress").Visible;
                    Find(form, "btnAction").PerformClick();
                }
            });
            timer.Start();
            Find(add, "txtAuthService").Text = "://127.0.0.1:" + ((IPEndPoint)first.LocalEndpoint).Port + "/auth/v1.0";
            Find(add, "btnTest").PerformClick();
            Find(add, "txtAuthService").Text = "://127.0.0.1:" + ((IPEndPoint)second.LocalEndpoint).Port + "/auth/v1.0";
            Find(add, "btnTest").PerformClick();
            timer.Dispose();
            dynamic secondCheck = Field(options, "m_worker");
            second.Stop();
            held.ForEach(s => s.Close());
            Assert.True(Pump(() => !(bool)secondCheck.IsBusy));
            add.Dispose();

            Assert.True(stillRunning);
        }

        [Fact]
        public void DriveIsAddedWithAPathBrowsedInTheAccountAndEdited()
        {
            var account = m_server.Account(OpenStackSettings.AuthTypes.Standard, "testing");
            account.Name = "browse-account";
            AppInfo.GetClientOptions().SettingsCollection.Add(account);
            AppInfo.SaveOptions();

            dynamic browse = new BrowseFolder();
            browse.SetCloudInstance(StorageProviderFactory.CreateProvider(account), "");
            browse.Show();
            dynamic tree = Find(browse, "navigateTree");
            Assert.True(Pump(() => ((IEnumerable)tree.Nodes).Cast<dynamic>().Any(n => (string)n.Text == "browse")));
            foreach (dynamic node in tree.Nodes)
            {
                if ((string)node.Text == "browse") tree.SelectedNode = node;
            }
            string path = browse.SelectedPath;
            Assert.EndsWith("browse", path);
            // Escape cancels the dialog rather than confirming the selection.
            Forms.GetType("System.Windows.Forms.Form").GetMethod("ProcessDialogKey", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(browse, new[] { Enum.Parse(Forms.GetType("System.Windows.Forms.Keys"), "Escape") });
            Assert.Equal("Cancel", browse.DialogResult.ToString());
            browse.Dispose();

            dynamic dialog = new MappedDriveDialog();
            dialog.Show();
            dynamic accounts = Find(dialog, "cmbAccounts");
            accounts.SelectedConnection = account;
            Find(dialog, "txtPath").Text = path;
            Find(dialog, "txtVolumeLabel").Text = "Docs";
            Find(dialog, "chkMountAccount").Checked = false;
            Find(dialog, "btnOK").PerformClick();
            MappedDriveSettings drive = DrivesFile.Load(AppInfo.DrivesFilePath()).MappedDriveCollection.Single(d => d.AccountID == account.ID);
            Assert.Equal(path, drive.Path);
            Assert.Equal("Docs", drive.VolumeLabel);
            Assert.False(drive.MountAtStartup);
            dialog.Dispose();

            dynamic edit = new MappedDriveDialog();
            edit.DriveSettings = AppInfo.GetDriveSettings().MappedDriveCollection.Single(d => d.ID == drive.ID);
            edit.Show();
            Find(edit, "txtVolumeLabel").Text = "Papers";
            Find(edit, "btnOK").PerformClick();
            Assert.Equal("Papers", DrivesFile.Load(AppInfo.DrivesFilePath()).MappedDriveCollection.Single(d => d.ID == drive.ID).VolumeLabel);
            edit.Dispose();
        }

        [Fact]
        public void OptionsWindowShowsItsPagesAndOkSavesTheSettingsFiles()
        {
            dynamic window = new OptionsDialog();
            window.Show();
            dynamic tabs = Field(window, "tabControl");
            var pages = new List<string>();
            foreach (dynamic page in tabs.TabPages)
            {
                Assert.True(page.Controls[0] is BaseOptions);
                pages.Add(page.Controls[0].GetType().Name);
            }
            Assert.Equal(new[] { "MappedDrives", "RegisteredAccounts", "ProxyOptions", "DiagnosticOptions", "AdvancedOptions" }, pages);
            // The stand-in driver holds no licence, so its expiry has passed: the General page's
            // drive list stays disabled and the driver can't be installed from it.
            dynamic general = Field(window, "mapDriveOptions");
            Assert.False((bool)((dynamic)Field(general, "drivesPanel")).Enabled);
            Assert.False((bool)((dynamic)Field(general, "btnInstallUninstall")).Visible);

            string cache = Path.Combine(Path.GetTempPath(), "ui-cache");
            dynamic advanced = Field(window, "advancedOptions");
            ((dynamic)Field(advanced, "txtFileCacheDirectory")).Text = cache;
            CloseModalWindows(() => Find(window, "btnOK").PerformClick());

            Assert.Equal(cache, DrivesFile.Load(AppInfo.DrivesFilePath()).CacheOptions.FileCacheDirectory);
            Assert.True(File.Exists(AppInfo.AccountsFilePath()));
            window.Dispose();
        }

        [Fact]
        public void CommandLineInstallsAndRemovesTheDiskDriverButReleasesNoLicenceWithoutTheService()
        {
            List<CommandOption> commands = CommandLineHandler.GetRootCommands().Options;
            Version version;

            Assert.Equal(CommandLineHandler.ErrorExitCode, CommandLineHandler.Run(new[] { commands[5].Name }));

            Assert.Equal(0, CommandLineHandler.Run(new[] { commands[0].Name }));
            Assert.Equal(DriverStatus.Running, DriverManager.GetVirtualDiskDriverStatus(AppInfo.GetProductId(), out version));

            Assert.Equal(0, CommandLineHandler.Run(new[] { commands[1].Name }));
            Assert.Equal(DriverStatus.NotInstalled, DriverManager.GetVirtualDiskDriverStatus(AppInfo.GetProductId(), out version));
        }

        /// <summary>
        /// Clicks the page's connection test and returns the message of the window it opens, once
        /// the check is done; then closes that window.
        /// </summary>
        private static string CheckConnection(dynamic owner)
        {
            string message = null;
            dynamic timer = Activator.CreateInstance(Forms.GetType("System.Windows.Forms.Timer"));
            timer.Interval = 100;
            timer.Tick += new EventHandler((sender, e) =>
            {
                foreach (dynamic form in OpenForms())
                {
                    if (!(form is ErrorForm)) continue;
                    dynamic progress = Find(form, "progress");
                    if ((bool)progress.Visible) continue;
                    message = Find(form, "lblMessage").Text;
                    form.Close();
                }
            });
            timer.Start();
            Find(owner, "btnTest").PerformClick();
            timer.Dispose();
            return message;
        }

        private static void CloseModalWindows(Action action)
        {
            dynamic timer = Activator.CreateInstance(Forms.GetType("System.Windows.Forms.Timer"));
            timer.Interval = 200;
            timer.Tick += new EventHandler((sender, e) =>
            {
                foreach (dynamic form in OpenForms())
                {
                    if ((bool)form.Modal) form.Close();
                }
            });
            timer.Start();
            action();
            timer.Dispose();
        }

        private static List<dynamic> OpenForms()
        {
            var open = new List<dynamic>();
            foreach (dynamic form in (IEnumerable)Forms.GetType("System.Windows.Forms.Application").GetProperty("OpenForms").GetValue(null, null))
            {
                open.Add(form);
            }
            return open;
        }

        private static bool Pump(Func<bool> done)
        {
            MethodInfo doEvents = Forms.GetType("System.Windows.Forms.Application").GetMethod("DoEvents");
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!done())
            {
                doEvents.Invoke(null, null);
                System.Threading.Thread.Sleep(20);
                if (DateTime.Now > end) return false;
            }
            return true;
        }
    }
}
