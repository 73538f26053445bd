// Hidden strings of the diagnostic report's error lines (ErrorMessages). No text of it is known
// here: each accessor returns its own name as a placeholder.
internal static class ErrorMessages
{
    public static string HardwareInfoError() { return "ErrorMessages.HardwareInfoError"; }
    public static string ModulesInfoError() { return "ErrorMessages.ModulesInfoError"; }
    public static string ProcessInfoError() { return "ErrorMessages.ProcessInfoError"; }
    public static string RunInfoError() { return "ErrorMessages.RunInfoError"; }
    public static string TimeZoneInfoError() { return "ErrorMessages.TimeZoneInfoError"; }
}
