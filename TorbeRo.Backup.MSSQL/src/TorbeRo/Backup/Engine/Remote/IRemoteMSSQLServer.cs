namespace TorbeRo.Backup.Engine.Remote
{
    /// <summary>
    /// An SQL instance as a remote server hands it out; SqlInstance implements it.
    /// </summary>
    public interface ISQLInstanceBase
    {
    }

    /// <summary>
    /// A remote machine's SQL server, handed in to RemoteSqlInstance: it creates the instance there and
    /// gives the credentials that instance runs under.
    /// </summary>
    public interface IRemoteMSSQLServer
    {
        ISQLInstanceBase CreateMSSQLInstance(string name);

        IRemoteCredentials GetRemoteCredentials();
    }

    /// <summary>
    /// The remote server's credentials; C gives the user name.
    /// </summary>
    public interface IRemoteCredentials
    {
        string C();
    }
}
