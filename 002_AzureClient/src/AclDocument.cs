using System;
using System.Collections.Generic;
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

    public ACLPrincipal CurrentUser
    {
        get { return m_currentUser; }
    }

    public IEnumerable<ACLPrincipal> Principals
    {
        get { return m_principals; }
    }

    /// <summary>
    /// A principal not in the document has no values.
    /// </summary>
    public IEnumerable<string> GetValues(ACLPrincipal principal)
    {
        List<string> values;
        if (principal != null && m_values.TryGetValue(principal, out values))
        {
            return values;
        }
        return new string[0];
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
}
