/*
 * Converts driver, account, logging, mount and operation values, and activation error flags, into
 * localized display strings from the Resources table. Each method is a plain lookup with a
 * fallback for unlisted values; only the activation message method also writes a log entry.
 */
using TorbeRo.Client.Options;
using TorbeRo.Drive.Remote;
using TorbeRo.Base;
using TorbeRo.Drive.UI.Properties;
using App.Text;

using DriverStatus = TorbeRo.CbfsInterface.Cbfs.DriverStatus;
using DriveState = DriveStatus;


/// <summary>
/// Helper functions
/// </summary>
public class UiText
{
    /// <summary>
    /// Returns user friendly text description of the driver status
    /// </summary>
    public static string GetDriverStatusText(DriverStatus driverStatus)
    {
        switch (driverStatus)
        {
            case DriverStatus.ContinuePending:
                return Resources.strContinuePending;
            case DriverStatus.DriverNotInstalled:
                return Resources.strNotInstalled;
            case DriverStatus.Paused:
                return Resources.strPaused;
            case DriverStatus.PausePending:
                return Resources.strPausePending;
            case DriverStatus.Running:
                return Resources.strRunning;
            case DriverStatus.StartPending:
                return Resources.strStartPending;
            case DriverStatus.Stopped:
                return Resources.strStopped;
            case DriverStatus.StopPending:
                return Resources.strStopPending;
            case DriverStatus.Unknown:
                return Resources.strUnknown;
        }

        // Any value not listed above, including an undefined enum value, yields an empty string
        // rather than a status text.
        return string.Empty;
    }

    /// <summary>
    /// Returns user friendly text description of and account type
    /// </summary>
    public static string GetAccountTypeText(AccountType type)
    {
        switch (type)
        {
            case AccountType.UK:
                return Resources.strUKbased;
            case AccountType.US:
                return Resources.strUSbased;
        }
        // Every type other than UK and US shares the unknown text used for driver status.
        return Resources.strUnknown;
    }

    /// <summary>
    /// Returns the text for a logging level. Info, Trace and any unlisted level all share
    /// the same text.
    /// </summary>
    public static string GetLoggingLevelText(LoggingLevel level)
    {
        switch (level)
        {
            // Debug has its own text, while Warning, Error and Fatal share the high-level text.
            case LoggingLevel.Debug:
                return Resources.strDebugLevel;
            case LoggingLevel.Warning:
            case LoggingLevel.Error:
            case LoggingLevel.Fatal:
                return Resources.strHighLevel;
            case LoggingLevel.Info:
            case LoggingLevel.Trace:
                return Resources.strLowLevel;
            case LoggingLevel.NoLog:
                return Resources.strNoLog;
        }

        return Resources.strLowLevel;
    }

    /// <summary>
    /// Returns the mount state as user readable native language text
    /// </summary>
    public static string GetMountStatusText(DriveState mountState)
    {
        switch (mountState)
        {
            case DriveState.Mounted:
                return Resources.strMounted;
            case DriveState.Mounting:
                return Resources.strMounting;
            case DriveState.Unmounting:
                return Resources.strUnmounting;
        }

        // Mounted, Mounting and Unmounting have their own text; every other state reads as not
        // mounted.
        return Resources.strNotMounted;

    }

    /// <summary>
    /// Returns localized, human readable description
    /// of the operation type
    /// </summary>
    public static string GetOperationTypeText(OperationType operationType)
    {
        switch (operationType)
        {
            case OperationType.List:
                return Resources.strOperationList;
            case OperationType.GetInfo:
                return Resources.strOperationGetInfo;
            case OperationType.Delete:
                return Resources.strOperationDelete;
            case OperationType.Upload:
                return Resources.strOperationUpload;
            case OperationType.Download:
                return Resources.strOperationDownload;
            case OperationType.Move:
                return Resources.strOperationMove;
            // Unlisted operation types fall back to the not-applicable text.
            default:
                return Resources.strNA;
        }
    }

    /// <summary>
    /// Returns user friendly dialog message based on activation error code
    /// </summary>
    public static string GetActivationErrorMessage(int activationError)
    {
        // The raw code is logged before any check, so even codes that map to no message are
        // recorded.
        DiagnosticLog.LogInfo(StringTable.GetText95(), activationError);
        string activationErrorMessageText = string.Empty;

        // The flags are tested in a fixed priority, and only the first set one chooses the
        // message. Example: 6 has bits 2 and 4, so it gives the invalid email text. Zero, or a
        // value with none of the tested bits, gives an empty string.
        if (0 != (activationError & 2))
        {
            activationErrorMessageText = Resources.strActivationFailed_InvalidEmail;
        }
        else if (0 != (activationError & 4))
        {
            // This and the following messages are formatted with the configuration file name.
            activationErrorMessageText = string.Format(Resources.strActivationFailed, AppPaths.ConfigFileName());
        }
        else if (0 != (activationError & 1))
        {
            activationErrorMessageText = string.Format(Resources.strActivationFailedUnexpected, AppPaths.ConfigFileName());
        }
        else if (0 != (activationError & 88))
        {
            // The mask 88 covers bits 8, 16 and 64, so 96 (64 plus 32) matches here and never
            // reaches the bit 32 check below.
            activationErrorMessageText = string.Format(Resources.strActivationFailed2, AppPaths.ConfigFileName());
        }
        else if (0 != (activationError & 32))
        {
            activationErrorMessageText = string.Format(Resources.strActivationFailed3, AppPaths.ConfigFileName());
        }

        return activationErrorMessageText;
    }
}
