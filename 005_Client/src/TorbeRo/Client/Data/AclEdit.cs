using System.Collections.Generic;
using TorbeRo.Base.Data;

namespace TorbeRo.Client.Data
{
    /// <summary>
    /// An edited access list to merge into an item's list (CloudClientACL.Replace): the entries by
    /// principal name; principals missing from it are removed.
    /// </summary>
    internal class gp
    {
        private readonly Dictionary<string, gQ> entries = new Dictionary<string, gQ>();

        internal Dictionary<string, gQ> a()
        {
            return entries;
        }

        /// <summary>
        /// True when the principal of that name is to be removed: it is not in the edited list.
        /// </summary>
        internal bool A(string name)
        {
            return !entries.ContainsKey(name);
        }
    }

    /// <summary>
    /// One edited entry: the principal and each right as 0 (leave as it is) or 1 (grant).
    /// </summary>
    internal class gQ
    {
        private readonly ACLPrincipal principal;
        private readonly int fullControl, write, read, readAcp, writeAcp;

        internal gQ(ACLPrincipal principal, int fullControl, int write, int read, int readAcp, int writeAcp)
        {
            this.principal = principal;
            this.fullControl = fullControl;
            this.write = write;
            this.read = read;
            this.readAcp = readAcp;
            this.writeAcp = writeAcp;
        }

        internal ACLPrincipal F() { return principal; }
        internal int a() { return fullControl; }
        internal int B() { return write; }
        internal int b() { return read; }
        internal int c() { return readAcp; }
        internal int C() { return writeAcp; }
    }
}
