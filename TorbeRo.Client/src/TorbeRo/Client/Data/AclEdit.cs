using System.Collections.Generic;
using TorbeRo.Base.Data;

namespace TorbeRo.Client.Data
{
    /// <summary>
    /// An edited access list to merge into an item's list (CloudClientACL.Replace): the entries by
    /// principal name; principals missing from it are removed.
    /// </summary>
    internal class AclEdit
    {
        private readonly Dictionary<string, AclEditEntry> entries = new Dictionary<string, AclEditEntry>();

        internal Dictionary<string, AclEditEntry> Entries()
        {
            return entries;
        }

        /// <summary>
        /// True when the principal of that name is to be removed: it is not in the edited list.
        /// </summary>
        internal bool IsRemoved(string name)
        {
            return !entries.ContainsKey(name);
        }
    }

    /// <summary>
    /// One edited entry: the principal and each right as 0 (leave as it is) or 1 (grant).
    /// </summary>
    internal class AclEditEntry
    {
        private readonly ACLPrincipal principal;
        private readonly int fullControl, write, read, readAcp, writeAcp;

        internal AclEditEntry(ACLPrincipal principal, int fullControl, int write, int read, int readAcp, int writeAcp)
        {
            this.principal = principal;
            this.fullControl = fullControl;
            this.write = write;
            this.read = read;
            this.readAcp = readAcp;
            this.writeAcp = writeAcp;
        }

        internal ACLPrincipal Principal() { return principal; }
        internal int FullControl() { return fullControl; }
        internal int Write() { return write; }
        internal int Read() { return read; }
        internal int ReadAcp() { return readAcp; }
        internal int WriteAcp() { return writeAcp; }
    }
}
