/*
 * Keeps an editable access list for one storage object, optionally inside a container, as
 * CloudClientACE entries keyed by principal name, alongside an AclDocument fetched from the
 * storage client. The constructor reads the document and turns each principal's permission values
 * into boolean flags. The add and remove methods change both the entries and the document, and
 * Save rebuilds the document from the entries and uploads it. When the client's UseAccessControl
 * is false, the document is never fetched and most members return null or do nothing.
 */
using TorbeRo.Base.Collections;
using TorbeRo.Base.Data;
using TorbeRo.Client.Options;
using TorbeRo.Client.Security;
using System;
using System.Collections.Generic;

public class AzureClientAcl : CloudClientACL
{
    /// <summary>
    /// Stays null when access control is off, because the constructor returns before fetching it.
    /// </summary>
    private AclDocument aclDocument;
    private TorbeRo.Client.Options.Settings settings;
    private string objectName;
    private string containerName;
    private bool aclEnabled;

    public AzureClientAcl(TorbeRo.Client.Options.Settings settings, string objectName, string containerName) : this(settings, objectName, containerName, false)
    {
    }

    public AzureClientAcl(TorbeRo.Client.Options.Settings settings, string objectName, string containerName, bool recursive)
    {
        BlobStorageClient client;
        ACLPrincipal principal;
        ACLPrincipal item;
        List<ACLPrincipal> list;
        this.settings = settings;
        this.objectName = objectName;
        this.containerName = containerName;
        // Created before the access-control check, so enumeration sees an empty list rather than
        // null when control is off.
        base.m_internalList = new Dictionary<string, CloudClientACE>();
        client = ClientFactory.CreateClient(settings);
        this.aclEnabled = client.UseAccessControl;
        if (!this.aclEnabled)
        {
            return;
        }
        AclDocument document = null;
        // A null or empty container name picks the single-argument GetAccessList; Save makes the
        // same choice for UpdateOwnership.
        if (string.IsNullOrEmpty(containerName))
        {
            document = client.GetAccessList(objectName);
        }
        else
        {
            document = client.GetAccessList(objectName, containerName);
        }
        this.aclDocument = document;
        bool fullControl = false;
        bool write = false;
        bool read = false;
        bool writeAcp = false;
        bool readAcp = false;
        ReadOnlyList<string> permissions = null;
        principal = document.CurrentUser;
        // The current user's entry gets a name formatted through ET() and a default PrincipalType,
        // and that formatted name becomes its key in the list.
        item = new ACLPrincipal(principal.ID, string.Format(Localization.ServiceNames.ET(), principal.Name), principal.IsGroup, default(PrincipalType));
        list = new List<ACLPrincipal>();
        list.Add(item);
        // Each flag comes from one permission value; full control forces the other four true, so a
        // principal holding only the full-control value still shows read, write and both ACP
        // flags.
        list.ForEach(delegate (ACLPrincipal userOrGroup) {
            permissions = document.GetValues(userOrGroup);
            fullControl = permissions.Contains(Localization.ServiceNames.bb());
            write = permissions.Contains(Localization.ServiceNames.bA()) || fullControl;
            read = permissions.Contains(Localization.ServiceNames.Bz()) || fullControl;
            writeAcp = permissions.Contains(Localization.ServiceNames.bB()) || fullControl;
            readAcp = permissions.Contains(Localization.ServiceNames.ba()) || fullControl;
            this.AddAce(userOrGroup, fullControl, write, read, writeAcp, readAcp);
        });
        // Principals with the current user's ID are skipped because that user was added above; two
        // principals with the same Name would make the dictionary Add in AddAce throw.
        foreach (ACLPrincipal grantee in document.Principals)
        {
            if (grantee.ID != principal.ID)
            {
                permissions = document.GetValues(grantee);
                fullControl = permissions.Contains(Localization.ServiceNames.bb());
                write = permissions.Contains(Localization.ServiceNames.bA()) || fullControl;
                read = permissions.Contains(Localization.ServiceNames.Bz()) || fullControl;
                writeAcp = permissions.Contains(Localization.ServiceNames.bB()) || fullControl;
                readAcp = permissions.Contains(Localization.ServiceNames.ba()) || fullControl;
                this.AddAce(grantee, fullControl, write, read, writeAcp, readAcp);
            }
        }
    }

    private CloudClientACE AddAce(ACLPrincipal principal, bool fullControl, bool write, bool read, bool writeACP, bool readACP)
    {
        if (!this.aclEnabled)
        {
            return null;
        }
        CloudClientACE ace = new CloudClientACE(principal);
        ace.FullControl = fullControl;
        ace.Write = write;
        ace.Read = read;
        ace.WriteACP = writeACP;
        ace.ReadACP = readACP;
        base.m_internalList.Add(principal.Name, ace);
        return ace;
    }

    /// <summary>
    /// Returns null if control is off or the name exists. The document gets only the read value,
    /// for a principal with a null ID, while the entry carries every requested flag; Save later
    /// rewrites the document from the entries.
    /// </summary>
    public override CloudClientACE AddPrincipal(string name, bool fullControl, bool write, bool read, bool writeACP, bool readACP)
    {
        if (!this.aclEnabled)
        {
            return null;
        }
        if (base.Exists(name))
        {
            return null;
        }
        ACLPrincipal principal = AclPrincipalFactory.CreatePrincipal(name, false);
        this.aclDocument.Add(new ACLPrincipal(null, name, false), Localization.ServiceNames.Bz());
        return this.AddAce(principal, fullControl, write, read, writeACP, readACP);
    }

    /// <summary>
    /// Writes each requested value to the document, with full control adding all five, and then
    /// adds the entry. There is no existence check, so a name already listed makes AddAce throw
    /// after the document has changed.
    /// </summary>
    public override CloudClientACE AddPrincipal(ACLPrincipal principal, bool fullControl, bool write, bool read, bool writeACP, bool readACP)
    {
        if (!this.aclEnabled)
        {
            return null;
        }
        if (read || fullControl)
        {
            this.aclDocument.Add(principal, Localization.ServiceNames.Bz());
        }
        if (write || fullControl)
        {
            this.aclDocument.Add(principal, Localization.ServiceNames.bA());
        }
        if (readACP || fullControl)
        {
            this.aclDocument.Add(principal, Localization.ServiceNames.ba());
        }
        if (writeACP || fullControl)
        {
            this.aclDocument.Add(principal, Localization.ServiceNames.bB());
        }
        if (fullControl)
        {
            this.aclDocument.Add(principal, Localization.ServiceNames.bb());
        }
        return this.AddAce(principal, fullControl, write, read, writeACP, readACP);
    }

    /// <summary>
    /// Drops the entry and all five permission values of its principal from the document; an
    /// unknown name does nothing.
    /// </summary>
    public override void RemovePrincipal(string name)
    {
        if (base.Exists(name))
        {
            ACLPrincipal principal = base.m_internalList[name].Principal;
            base.m_internalList.Remove(name);
            string[] strArray = new string[] { Localization.ServiceNames.bb(), Localization.ServiceNames.bA(), Localization.ServiceNames.Bz(), Localization.ServiceNames.bB(), Localization.ServiceNames.ba() };
            foreach (string str in strArray)
            {
                this.aclDocument.Remove(principal, str);
            }
        }
    }

    public override void Save()
    {
        if (!this.aclEnabled)
        {
            return;
        }
        BlobStorageClient client = ClientFactory.CreateClient(this.settings);
        // Every value is removed from every principal first, so the uploaded document holds
        // exactly what the entries' Permissions list, whatever earlier calls wrote.
        foreach (ACLPrincipal principal in this.aclDocument.Principals)
        {
            foreach (string str in this.aclDocument.GetValues(principal))
            {
                this.aclDocument.Remove(principal, str);
            }
        }
        foreach (CloudClientACE kace in base.m_internalList.Values)
        {
            foreach (string str2 in kace.Permissions)
            {
                this.aclDocument.Add(kace.Principal, str2);
            }
        }
        if (string.IsNullOrEmpty(this.containerName))
        {
            client.UpdateOwnership(this.objectName, this.aclDocument);
        }
        else
        {
            client.UpdateOwnership(this.objectName, this.containerName, this.aclDocument);
        }
    }

    internal ACLPrincipal GetOwnerPrincipal()
    {
        return this.aclDocument.CurrentUser;
    }

    /// <summary>
    /// Returns null both when control is off and when no entry has that name.
    /// </summary>
    public override CloudClientACE Find(string name)
    {
        if (!this.aclEnabled)
        {
            return null;
        }
        CloudClientACE kace = null;
        if (base.m_internalList.ContainsKey(name))
        {
            kace = base.m_internalList[name];
        }
        return kace;
    }

    /// <summary>
    /// Skips the access-control check and leaves the document untouched; with control on, Save
    /// still writes this entry's permissions. A duplicate principal name throws.
    /// </summary>
    public override void Add(CloudClientACE ace)
    {
        base.m_internalList.Add(ace.Principal.Name, ace);
    }

    public override void Clear()
    {
        if (this.aclEnabled)
        {
            base.m_internalList.Clear();
            bool flag = this.aclDocument.IsReadOnly;
            ACLPrincipal principal = this.aclDocument.CurrentUser;
            // The new document keeps the old one's read-only flag and current user and uses
            // BlobStorageClient.ReverseTranslateHeader as its converter.
            this.aclDocument = new AclDocument(flag, principal, new Converter<string, string>(BlobStorageClient.ReverseTranslateHeader));
            // Removing from the last index down keeps the remaining indices valid while Principals
            // shrinks.
            for (int i = this.aclDocument.Principals.Count - 1; i >= 0; i--)
            {
                this.aclDocument.Remove(this.aclDocument.Principals[i]);
            }
        }
    }

    public override IEnumerator<CloudClientACE> GetEnumerator()
    {
        return base.m_internalList.Values.GetEnumerator();
    }
}
