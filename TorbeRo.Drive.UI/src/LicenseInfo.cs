using System;
using TorbeRo.Drive.Options;
using TorbeRo.Drive.UI.WebServices;
using TrialState = TrialInfo;

/// <summary>
/// The licence state as the options program shows it. The licence gate is the service's: whether
/// the product is licensed and how its trial stands are asked of the running service, and are
/// "not licensed" and Unknown while no service answers. No key is checked here.
/// </summary>
public static class LicenseInfo
{
    /// <summary>
    /// True only when the service reports the product licensed.
    /// </summary>
    public static bool A()
    {
        return RemoteDriveClient.Instance().IsLicensed;
    }

    public static bool IsRegistered
    {
        get { return A(); }
    }

    public static bool IsActivated()
    {
        return A();
    }

    /// <summary>
    /// The trial state the service reports; Unknown while no service answers.
    /// </summary>
    public static TrialState C()
    {
        return RemoteDriveClient.Instance().GetTrialStatus;
    }

    public static TrialState TrialStatus
    {
        get { return C(); }
    }

    /// <summary>
    /// The service reports the trial's state, not its end: this is the day the trial started, as
    /// the licence data holds it.
    /// </summary>
    public static DateTime TrialExpirationDate
    {
        get { return LicenseSettings.Instance.TrialStartDate; }
    }

    /// <summary>
    /// The machine's id, sent with issue reports and licence requests.
    /// </summary>
    public static string GetHardwareSerial()
    {
        return Environment.MachineName;
    }

    /// <summary>
    /// The machine's id as the support archive records it.
    /// </summary>
    public static string f()
    {
        return GetHardwareSerial();
    }

    /// <summary>
    /// Asks the licence server to release this machine's activation; 0 when it did, else its
    /// error code. A failed request throws.
    /// </summary>
    public static int G()
    {
        var service = new Licensing();
        return service.ReleaseActivationKey(LicenseSettings.Instance.UserEmail, LicenseSettings.Instance.ActivateKey, GetHardwareSerial());
    }
}
