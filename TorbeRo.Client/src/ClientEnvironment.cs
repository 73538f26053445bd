/*
 * Gives the process one ClientEnvironment, created on the first call to Instance. That instance
 * builds GlobalOptions on first use and relies on them to open the temp folder and to find the
 * configuration directory.
 */
using TorbeRo.Client.Options;

public class ClientEnvironment {
    private static ClientEnvironment _instance;

    private GlobalOptions m_globalOptions;

    public static ClientEnvironment Instance() {
        if (_instance == null) {
            _instance = new ClientEnvironment();
        }

        return _instance;
    }

    protected ClientEnvironment() {
    }

    public GlobalOptions GetGlobalOptions() {
        if (this.m_globalOptions == null) {
            this.m_globalOptions = new GlobalOptions();
        }

        return this.m_globalOptions;
    }

    public StorageFolder CreateTempStore() {
        // Each call opens the folder through a new LocalInstance built with the default physical
        // file settings.
        return new LocalInstance(PhysicalFileSettings.Default).OpenFolder(this.GetGlobalOptions().GeneralOptions.TempDirectory);
    }

    public static string GetConfigPath() {
        // Joins PathToConfig and a resource string by plain concatenation, so any separator must
        // come from one of the two parts; the directory is created when missing.
        string configDir = ClientEnvironment.Instance().GetGlobalOptions().PathToConfig + Resources2.StringTable.GetString185();
        System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(configDir);
        if (!info.Exists) {
            info.Create();
        }

        return configDir;
    }
}
