using System;
using System.Collections.Generic;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Data;

/// <summary>
/// Ownership document of a container: the current user and, for each principal, the permission
/// values granted to it, kept in the order they were added. The converter maps a header name to
/// its permission name for the document's readers.
/// </summary>
public class AclDocument
{
    private readonly bool m_readOnly;
    private readonly ACLPrincipal m_currentUser;
    private readonly Converter<string, string> m_converter;
    private readonly List<ACLPrincipal> m_principals = new List<ACLPrincipal>();
    private readonly Dictionary<ACLPrincipal, List<string>> m_values = new Dictionary<ACLPrincipal, List<string>>();

    public AclDocument(bool readOnly, ACLPrincipal currentUser, Converter<string, string> converter)
    {
        m_readOnly = readOnly;
        m_currentUser = currentUser;
        m_converter = converter;
    }

    /// <summary>
    /// The flag the document was made with; a copy of the document keeps it.
    /// </summary>
    public bool IsReadOnly
    {
        get { return m_readOnly; }
    }

    public ACLPrincipal CurrentUser
    {
        get { return m_currentUser; }
    }

    /// <summary>
    /// A copy, so principals can be removed while the result is walked.
    /// </summary>
    public ReadOnlyList<ACLPrincipal> Principals
    {
        get { return new ReadOnlyList<ACLPrincipal>(m_principals); }
    }

    /// <summary>
    /// A copy of the principal's values; a principal not in the document has none.
    /// </summary>
    public ReadOnlyList<string> GetValues(ACLPrincipal principal)
    {
        List<string> values;
        if (principal != null && m_values.TryGetValue(principal, out values))
        {
            return new ReadOnlyList<string>(values);
        }
        return new ReadOnlyList<string>(null);
    }

    /// <summary>
    /// Adds one value to the principal, listing the principal the first time it is seen.
    /// </summary>
    public void Add(ACLPrincipal principal, string value)
    {
        List<string> values;
        if (!m_values.TryGetValue(principal, out values))
        {
            values = new List<string>();
            m_values.Add(principal, values);
            m_principals.Add(principal);
        }
        values.Add(value);
    }

    /// <summary>
    /// Removes one value from the principal; the principal stays listed.
    /// </summary>
    public void Remove(ACLPrincipal principal, string value)
    {
        List<string> values;
        if (m_values.TryGetValue(principal, out values))
        {
            values.Remove(value);
        }
    }

    /// <summary>
    /// Removes the principal with all its values.
    /// </summary>
    public void Remove(ACLPrincipal principal)
    {
        if (m_values.Remove(principal))
        {
            m_principals.Remove(principal);
        }
    }
}
