/*
 * Models access-control lists for cloud items: an abstract list of access entries and an in-memory
 * implementation. The abstract base keeps entries in a dictionary keyed by principal name, which
 * backs its lookup, count, copy and removal members, while subclasses supply adding, removing,
 * finding, saving and enumeration. Two static Replace helpers rewrite an existing list, either
 * from another list or from an edit proxy. FakeCloudClientACL stores entries in a plain list, so
 * Clone can use it as a detached snapshot, and it adds checks for default permissions and content
 * equality.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using TorbeRo.Client.Data;
using TorbeRo.Base.Data;

namespace TorbeRo.Client.Security
{
    /// <summary>
    /// Base access list whose IList members are implemented in terms of principal names rather than
    /// positions.
    /// </summary>
    [Obfuscation]
    [Serializable]
    [XmlType("ACL")]
    public abstract class CloudClientACL : ICloudClientACL, IList<CloudClientACE>
    {
        /// <summary>
        /// Keyed by principal name with the default case-sensitive string comparer, so a name maps
        /// to at most one entry here.
        /// </summary>
        protected Dictionary<string, CloudClientACE> m_internalList = new Dictionary<string, CloudClientACE>();
        protected CloudClientACL() {}

        public abstract CloudClientACE AddPrincipal(string name, bool fullControl, bool write, bool read,
                                                    bool writeACP, bool readACP);
        public abstract CloudClientACE AddPrincipal(ACLPrincipal p, bool fullControl, bool write, bool read, bool writeACP,
                                          bool readACP);
        public abstract void RemovePrincipal(string name);
        public abstract void Save();
        public virtual object GetOwner()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Case-sensitive key lookup; it does not look at any permission flag.
        /// </summary>
        public virtual bool Exists(string name)
        {
            return m_internalList.ContainsKey(name);
        }

        public abstract CloudClientACE Find(string name);

        public virtual void SubstituteOwner()
        {
        }

        public abstract void Add(CloudClientACE item);
        public abstract void Clear();
        public abstract IEnumerator<CloudClientACE> GetEnumerator();

        public int IndexOf(CloudClientACE item)
        {
            throw new NotImplementedException();
        }

        public void Insert(int index, CloudClientACE item)
        {
            throw new NotImplementedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotImplementedException();
        }

        public virtual CloudClientACE this[int index]
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Matches by principal name only, so an entry with the same name but different flags still
        /// counts as contained.
        /// </summary>
        public virtual bool Contains(CloudClientACE item)
        {
            return m_internalList.ContainsKey(item.Principal.Name);
        }

        public virtual void CopyTo(CloudClientACE[] array, int arrayIndex)
        {
            m_internalList.Values.CopyTo(array, arrayIndex);
        }

        [XmlIgnore]
        public virtual int Count
        {
            get { return m_internalList.Count; }
        }

        [XmlIgnore]
        public bool IsReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// Returns false when no entry has this principal name; the item's flags play no part.
        /// </summary>
        public virtual bool Remove(CloudClientACE item)
        {
            return m_internalList.Remove(item.Principal.Name);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// A null newAcl leaves oldAcl unchanged. Otherwise oldAcl is cleared first, so afterwards
        /// it holds one entry per entry of newAcl, rebuilt through AddPrincipal with the same
        /// principal and five flags.
        /// </summary>
        public static void Replace(CloudClientACL oldAcl, CloudClientACL newAcl)
        {
            if (newAcl == null)
            {
                return;
            }

            oldAcl.Clear();
            foreach (CloudClientACE ace in newAcl)
            {
                    oldAcl.AddPrincipal(ace.Principal, ace.FullControl, ace.Write, ace.Read, ace.WriteACP, ace.ReadACP);
            }
        }

        /// <summary>
        /// Merges an edit proxy into an existing list instead of rebuilding it: unknown principals
        /// are added, known ones have flags switched on, and names the proxy marks as removed are
        /// dropped.
        /// </summary>
        internal static void Replace(CloudClientACL oldACL, AclEdit aclProxy)
        {
            foreach (KeyValuePair<string, AclEditEntry> item in aclProxy.Entries())
            {
                ACLPrincipal principal = item.Value.Principal();
                // Edit values are compared with 1, so only a value of exactly 1 grants a
                // permission for a new principal.
                if (!oldACL.Exists(principal.Name)) //add new ace
                {
                    oldACL.AddPrincipal(principal, item.Value.FullControl() == 1, item.Value.Write() == 1, item.Value.Read() == 1,
                                        item.Value.ReadAcp() == 1, item.Value.WriteAcp() == 1);
                }
                else
                {
                    // A flag is only touched when its edit value is 1 or more, and
                    // Convert.ToBoolean then yields true; for example Read()=1 sets Read, while
                    // Read()=0 leaves the existing Read flag as it was.
                    if (1 <= item.Value.Read())
                    {
                        oldACL.m_internalList[principal.Name].Read = Convert.ToBoolean(item.Value.Read());
                    }
                    if (1 <= item.Value.Write())
                    {
                        oldACL.m_internalList[principal.Name].Write = Convert.ToBoolean(item.Value.Write());
                    }
                    if (1 <= item.Value.ReadAcp())
                    {
                        oldACL.m_internalList[principal.Name].ReadACP = Convert.ToBoolean(item.Value.ReadAcp());
                    }
                    if (1 <= item.Value.WriteAcp())
                    {
                        oldACL.m_internalList[principal.Name].WriteACP = Convert.ToBoolean(item.Value.WriteAcp());
                    }
                    if (1 <= item.Value.FullControl())
                    {
                        oldACL.m_internalList[principal.Name].FullControl = Convert.ToBoolean(item.Value.FullControl());
                    }
                }

                // Names are gathered into a separate list first because RemovePrincipal changes
                // the list being enumerated; this pass runs after each proxy entry.
                List<string> itemsToRemove = new List<string>();
                foreach (var ace in oldACL)
                {
                    itemsToRemove.Add(ace.Principal.Name);
                }

                foreach (var itemToRemove in itemsToRemove)
                {
                    if (aclProxy.IsRemoved(itemToRemove))
                    {
                        oldACL.RemovePrincipal(itemToRemove);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A list kept wholly in memory in the ACE property; Save does nothing, and the Exists, Count,
    /// indexer, Contains, CopyTo and Remove overrides go by ACE rather than the base dictionary.
    /// </summary>
    [Obfuscation]
    [Serializable]
    [XmlType("Save")]
    public class FakeCloudClientACL : CloudClientACL
    {
        public List<CloudClientACE> ACE { get; set; }

        public FakeCloudClientACL()
        {
            ACE = new List<CloudClientACE>();
        }

        public override CloudClientACE AddPrincipal(string name, bool fullControl, bool write, bool read,
                                           bool writeACP, bool readACP)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Builds a new entry for the principal with the given flags and appends it through Add,
        /// which does no duplicate check, so one principal can end up with two entries.
        /// </summary>
        public override CloudClientACE AddPrincipal(ACLPrincipal p, bool fullControl, bool write, bool read,
            bool writeACP, bool readACP)
        {
            var ace = new CloudClientACE(p)
            {
                FullControl = fullControl,
                Write = write,
                Read = read,
                WriteACP = writeACP,
                ReadACP = readACP,
            };

            Add(ace);

            return ace;
        }

        /// <summary>
        /// Scans from the end and stops at the first match, so when a name appears twice only its
        /// last entry is removed; an unknown name changes nothing.
        /// </summary>
        public override void RemovePrincipal(string name)
        {
            for (int index = ACE.Count - 1; index >= 0; index--)
                if (string.Equals(name, ACE[index].UserName))
                {
                    ACE.Remove(ACE[index]);
                    break;
                }
        }

        public override void Save()
        {
        }

        public override CloudClientACE Find(string name)
        {
            throw new NotImplementedException();
        }

        public override void Add(CloudClientACE item)
        {
            ACE.Add(item);
        }

        public override void Clear()
        {
            ACE.Clear();
        }

        public override IEnumerator<CloudClientACE> GetEnumerator()
        {
            return ACE.GetEnumerator();
        }

        public override int Count
        {
            get { return ACE.Count; }
        }

        public override CloudClientACE this[int index]
        {
            get { return ACE[index]; }
            set { ACE[index] = value; }
        }

        /// <summary>
        /// Linear scan comparing each entry's UserName ordinally with the given name; an empty list
        /// returns false.
        /// </summary>
        public override bool Exists(string name)
        {
            foreach (CloudClientACE ace in ACE)
            {
                if (string.Equals(ace.UserName, name))
                    return true;
            }

            return false;
        }

        public override bool Contains(CloudClientACE item)
        {
            return Exists(item.Principal.Name);
        }

        public override void CopyTo(CloudClientACE[] array, int arrayIndex)
        {
            ACE.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Reports false without changing anything when the name is absent, otherwise removes one
        /// entry for that name and returns true.
        /// </summary>
        public override bool Remove(CloudClientACE item)
        {
            if (!Exists(item.Principal.Name))
                return false;
            RemovePrincipal(item.Principal.Name);
            return true;
        }

        /// <summary>
        /// Builds a fresh list on every access with this class, its base, the entry, principal and
        /// AmazonCustomerByEmail types.
        /// </summary>
        public static List<Type> SerializeTypes
        {
            get
            {
                var knownTypes = new List<Type>();
                knownTypes.Add(typeof(FakeCloudClientACL));
                knownTypes.Add(typeof(CloudClientACL));
                knownTypes.Add(typeof(CloudClientACE));
                knownTypes.Add(typeof(ACLPrincipal));
                knownTypes.Add(typeof(AmazonCustomerByEmail));

                return knownTypes;
            }
        }

        /// <summary>
        /// Null in gives null out. Otherwise Replace fills a new list with new entry objects that
        /// reuse the source principals, so flag changes on the clone leave the source untouched.
        /// </summary>
        public static FakeCloudClientACL Clone(CloudClientACL acl)
        {
            if (acl == null) return null;

            FakeCloudClientACL clone = new FakeCloudClientACL();
            CloudClientACL.Replace(clone, acl);

            return clone;
        }

        /// <summary>
        /// True when every AllUsers entry has all five flags off and every AuthenticatedUsers,
        /// Owner and Special entry has all five on; any Unknown entry makes it false, and an empty
        /// list counts as default.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                foreach (var ace in ACE)
                {
                    switch (ace.Principal.PrincipalType)
                    {
                        case PrincipalType.AllUsers:
                            if (!CheckPermissions(ace, false))
                            {
                                return false;
                            }
                            break;

                        case PrincipalType.AuthenticatedUsers:
                        case PrincipalType.Owner:
                        case PrincipalType.Special:
                            if (!CheckPermissions(ace, true))
                            {
                                return false;
                            }
                            break;

                        case PrincipalType.Unknown:
                            return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// True only when all five permission flags equal checker; one mismatch, such as Write true
        /// with checker false, gives false.
        /// </summary>
        private static bool CheckPermissions(CloudClientACE ace, bool checker)
        {
            return ace.FullControl == checker &&
                ace.Read == checker &&
                ace.Write == checker &&
                ace.ReadACP == checker &&
                ace.WriteACP == checker;
        }

        /// <summary>
        /// Compares with any CloudClientACL by content: counts must match, then each entry here
        /// must find an entry there with the same principal ID and identical five flags. Matching
        /// is by first ID hit and not one-to-one, so duplicate IDs can pair two entries here with
        /// one there. Other objects fall back to reference equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is CloudClientACL)
            {
                var acl = (CloudClientACL) obj; 

                if (acl.Count != Count)
                {
                    return false;
                }

                foreach (var ace in this)
                {
                    bool equalsFound = false;
                    foreach (var remoteAce in acl)
                    {
                        // Only the first entry with a matching ID is compared; if its flags differ
                        // the search stops and the lists are unequal.
                        if (String.Equals(ace.Principal.ID, remoteAce.Principal.ID))
                        {
                            equalsFound = ace.FullControl == remoteAce.FullControl &&
                                          ace.Read == remoteAce.Read &&
                                          ace.Write == remoteAce.Write &&
                                          ace.ReadACP == remoteAce.ReadACP &&
                                          ace.WriteACP == remoteAce.WriteACP;
                            break;
                        }
                    }

                    if (!equalsFound)
                    {
                        return false;
                    }
                }
                return true;
            }

            else
            {
                return base.Equals(obj);
            }
        }
    }
}
