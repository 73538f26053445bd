/*
 * Represents a named policy attached to a parent IAM entity, with its document fetched lazily.
 * Reading Document calls the subclass's LoadPolicy while nothing is cached, and assigning Document
 * raises DocumentChanged. Subclasses supply load, save and delete, and SaveIfLoaded saves only a
 * cached document that reports a modification.
 */
using System;
using App.Strings;

public abstract class PolicyEntity : IamEntity
{
    private TrackedValue m_Document;
    private string m_PolicyName;
    private IamEntity m_Parent;

    public event EventHandler<NameChangedEventArgs> Deleted;

    public event EventHandler DocumentChanged;

    protected abstract void SavePolicy();

    protected abstract void DeletePolicy();

    protected abstract void LoadPolicy();

    public string PolicyName
    {
        get { return m_PolicyName; }
        protected set { m_PolicyName = value; }
    }

    public IamEntity Parent
    {
        get { return m_Parent; }
        protected set { m_Parent = value; }
    }

    /// <summary>
    /// Never triggers a load. It is false when nothing is cached and otherwise returns the cached
    /// value's IsModified, so a loaded but unchanged document also reports false.
    /// </summary>
    public bool HasDocument
    {
        get
        {
            if (m_Document == null)
            {
                return false;
            }

            return Document.IsModified;
        }
    }

    public TrackedValue Document
    {
        get
        {
            if (m_Document == null)
            {
                // LoadPolicy must assign Document; if it does not, this getter returns null.
                LoadPolicy();
            }

            return m_Document;
        }
        protected set
        {
            m_Document = value;
            OnDocumentChanged();
        }
    }

    protected PolicyEntity(IamClient client, string policyName, IamEntity parent)
        : base(client)
    {
        if (policyName == null)
        {
            throw new ArgumentNullException(StringTable.GetString1111());
        }

        if (parent == null)
        {
            throw new ArgumentNullException(StringTable.LR());
        }

        PolicyName = policyName;
        Parent = parent;
        m_Document = null;
    }

    public void SaveIfLoaded()
    {
        if (HasDocument)
        {
            SavePolicy();
        }
    }

    public void Delete()
    {
        DeletePolicy();
        // The event follows the service call, so a DeletePolicy that throws raises no Deleted
        // event.
        OnDeleted();
    }

    public void Reload()
    {
        // Calls LoadPolicy even when a document is already cached; GroupPolicy's override then
        // replaces the cached value and raises DocumentChanged.
        LoadPolicy();
    }

    private void OnDeleted()
    {
        if (Deleted != null)
        {
            Deleted(this, new NameChangedEventArgs(PolicyName));
        }
    }

    private void OnDocumentChanged()
    {
        if (DocumentChanged != null)
        {
            DocumentChanged(this, null);
        }
    }
}
