/// <summary>
/// Installer that installation tools pick up through RunInstaller(true). It registers the service
/// to run as LocalSystem with automatic start, and after a committed install it finds the service
/// by display name and starts it. The constructor's name override must come after
/// InitializeComponent, which first sets the designer name.
/// </summary>
[System.ComponentModel.RunInstaller(true)]
public class ServiceInstallerComponent : System.Configuration.Install.Installer
{
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }


    #region Component Designer generated code

    private System.ComponentModel.IContainer components;
    private System.ServiceProcess.ServiceProcessInstaller m_ProcessInstaller;
    private System.ServiceProcess.ServiceInstaller m_ServiceInstaller;

    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        m_ProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
        m_ServiceInstaller = new System.ServiceProcess.ServiceInstaller();
        // 
        // m_ProcessInstaller
        // 
        m_ProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
        m_ProcessInstaller.Password = null;
        m_ProcessInstaller.Username = null;
        // 
        // m_ServiceInstaller
        // 
        m_ServiceInstaller.ServiceName = Messages.F();
        m_ServiceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
        // 
        // ServiceInstallerComponent
        // 
        Installers.AddRange(new System.Configuration.Install.Installer[] {
																			  m_ProcessInstaller,
																			  m_ServiceInstaller});

    }

    #endregion

    public ServiceInstallerComponent()
    {
        // This call is required by the Designer.
        InitializeComponent();

        // Overrides the designer value with the name that ServiceHost also uses.
        m_ServiceInstaller.ServiceName = FileNames.C();
    }

    /// <summary>
    /// Matches on DisplayName, not ServiceName, and returns null when no installed service matches.
    /// </summary>
    private static System.ServiceProcess.ServiceController GetService()
    {
        foreach (var srv in System.ServiceProcess.ServiceController.GetServices())
        {
            if (srv.DisplayName == FileNames.C())
            {
                return srv;
            }
        }

        return null;
    }

    /// <summary>
    /// A missing service only skips the start. A start failure is logged and not rethrown, so
    /// base.Commit still runs.
    /// </summary>
    public override void Commit(System.Collections.IDictionary savedState)
    {
        try
        {
            Log.LogInfo((object)Messages.E());
            var service = GetService();
            if (service != null)
            {
                Log.LogInfo((object)Messages.e());
                service.Start();
            }
        }
        catch (System.Exception x)
        {
            Log.LogError((object)Messages.E(), x);
        }
        base.Commit(savedState);
    }

}
