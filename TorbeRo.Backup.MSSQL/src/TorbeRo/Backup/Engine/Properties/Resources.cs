namespace TorbeRo.Backup.Engine.Properties
{
    /// <summary>
    /// The name under which the exceptions and SqlInstance read this part's strings; they stand in
    /// TorbeRo.Backup.MSSQL.Properties.Resources.
    /// </summary>
    internal static class Resources
    {
        internal static string InvalidDatabaseState => TorbeRo.Backup.MSSQL.Properties.Resources.InvalidDatabaseState;

        internal static string InvalidRecoveryModel => TorbeRo.Backup.MSSQL.Properties.Resources.InvalidRecoveryModel;

        internal static string RoleOrLoginIsNotValid => TorbeRo.Backup.MSSQL.Properties.Resources.RoleOrLoginIsNotValid;
    }
}
