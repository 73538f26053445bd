namespace TorbeRo.Client.Log
{
    /// <summary>
    /// Base of the local log stores: a SQLite file at Path. Setting Path opens the file, creating it
    /// with the store's initial commands when it does not exist yet.
    /// </summary>
    public abstract class LogSourceBase : SqliteDatabase
    {
        private string path;

        public string Path
        {
            get { return path; }
            protected set
            {
                path = value;
                Open(value);
            }
        }
    }
}
