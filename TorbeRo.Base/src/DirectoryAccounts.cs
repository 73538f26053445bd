/*
 * Works with Active Directory and local accounts. It finds or creates directory entries for
 * machines, reads an attribute from a computer object, validates credentials against a domain or
 * the local machine, and asks Windows whether this computer is domain-joined. Values placed into
 * LDAP search filters pass through LDAPEscape, and values placed into distinguished names pass
 * through Esc. Lookups start from the LDAP root of the current computer's domain, found with
 * Domain.GetComputerDomain. IsDomainJoined calls netapi32 and lets a SafeHandle subclass free the
 * buffer the call returns.
 */
using System;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.ActiveDirectory;
using System.Net;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using Messages = Strings.Messages;

public static class DirectoryAccounts
{
    static readonly char[] DnReservedChars = new char[] { ',', '+', '"', '\\', '<', '>', ';', '\n', '\r', '=', '/'};

    /// <summary>
    /// The characters Esc escapes one by one, read from Messages once when the class is
    /// initialised.
    /// </summary>
    private static readonly string EscapedChars = Messages.DnSpecialChars();

    [DllImport("netapi32.dll")]
    private static extern int NetGetJoinInformation(string server, out JoinInfoHandle bufferHandle, out NetJoinStatus status);

    [DllImport("netapi32.dll")]
    private static extern int NetApiBufferFree(IntPtr bufferPtr);

    [Obsolete("Use new method.")]
    public static string CreateLocalUser(string email, string machineName, string deviceId)
    {
        if (String.IsNullOrEmpty(email))
            throw new ArgumentNullException(Messages.EmailParameter());

        if (String.IsNullOrEmpty(machineName))
            throw new ArgumentNullException(Messages.MachineNameParameter());

        if (machineName.Contains(Messages.MachineNameSeparator()))
            throw new ArgumentException(Messages.MachineNameContainsSeparator(), Messages.MachineNameArgument());

        if (String.IsNullOrEmpty(deviceId))
            throw new ArgumentNullException(Messages.DeviceIdParameter());

        // The search root is the entry for the current machine, not machineName; machineName is
        // used only for the CN of a new child.
        DirectoryEntry root = GetMachineAccount(Environment.MachineName);
        if (root == null)
            throw new Exception(string.Format(Messages.MachineAccountNotFoundFormat(), Environment.MachineName));

        DirectoryEntry machine = null;

        string cn = string.Format(Messages.CommonNameFormat(), Esc(machineName));

        string query = string.Format(Messages.SearchFilterFormat(), LDAPEscape(deviceId));

        DirectorySearcher auto_search = new DirectorySearcher(root, query);
        SearchResult search_result = auto_search.FindOne();
        if (search_result != null)
            machine = search_result.GetDirectoryEntry();

        if (machine == null)
            machine = root.Children.Add(cn, Messages.ComputerObjectClass());

        machine.Properties[Messages.EmailProperty()].Value = email;
        machine.Properties[Messages.DeviceIdProperty()].Value = deviceId;

        machine.CommitChanges();

        return email;
    }

    /// <summary>
    /// Returns the first match under root, or adds and commits a new child named from machineName.
    /// A commit error with that one HRESULT is ignored and the entry is returned anyway; any other
    /// directory error propagates.
    /// </summary>
    private static DirectoryEntry GetMachineAccount(DirectoryEntry root, string machineName)
    {
        DirectorySearcher auto_search = new DirectorySearcher(root, string.Format(Messages.AccountFilterFormat(), LDAPEscape(machineName)));
        SearchResult search_result = auto_search.FindOne();
        if (search_result == null)
        {
            DirectoryEntry account = root.Children.Add(string.Format(Messages.CommonNameFormat(), Esc(machineName)), Messages.AccountObjectClass());
            try
            {
                account.CommitChanges();
            }
            catch (DirectoryServicesCOMException err)
            {
                if (err.ErrorCode != unchecked((int)0x80071392))
                    throw;
            }
            return account;
        }
        return search_result.GetDirectoryEntry();
    }

    /// <summary>
    /// A null server means the local machine name. The search runs from the LDAP root of the
    /// computer's domain and returns null when nothing matches; Domain.GetComputerDomain throws
    /// when the computer is not in a domain.
    /// </summary>
    private static DirectoryEntry GetMachineAccount(string server)
    {
        if (server == null)
            server = Environment.MachineName;

        string domain = Domain.GetComputerDomain().Name;
        DirectoryEntry root = new DirectoryEntry(string.Format(Messages.LdapPathFormat(), domain));
        DirectorySearcher auto_search = new DirectorySearcher(root, string.Format(Messages.MachineFilterFormat(), LDAPEscape(server)));
        SearchResult search_result = auto_search.FindOne();

        if (search_result == null)
            return null;

        return search_result.GetDirectoryEntry();
    }

    /// <summary>
    /// Returns null or empty input unchanged. Backslashes are doubled first and skipped in the
    /// loop, so the backslashes that later escapes add are not escaped again. CR, LF and = become
    /// hex escapes of the character's byte value, and the other listed characters get the plain
    /// character escape.
    /// </summary>
    private static string Esc(string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;

        // Escape DN per RFC 2253.
        string normalized = text.Replace(Messages.Backslash(), Messages.DnEscapedBackslash());
        foreach (var c in EscapedChars)
        {
            if (c == '\\')
                continue;

            if (c == '\r' || c == '\n' || c == '=')
                normalized = normalized.Replace(c.ToString(), string.Format(Messages.DnHexEscapeFormat(), (byte)c));
            else
                normalized = normalized.Replace(c.ToString(), string.Format(Messages.DnCharEscapeFormat(), c));
        }
        // Trimming runs last, so leading and trailing spaces are removed rather than escaped.
        normalized = normalized.Trim();
        return normalized;
    }

    /// <summary>
    /// Returns null or empty input unchanged. The backslash is replaced first so that the escapes
    /// inserted for *, (, ), : and / are not escaped a second time.
    /// </summary>
    private static string LDAPEscape(string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;

        // Escape for LDAP filters per RFC 2254.
        var result = text.Replace(Messages.Backslash(), Messages.FilterEscapedBackslash())
            .Replace(Messages.Asterisk(), Messages.FilterEscapedAsterisk())
            .Replace(Messages.OpenParenthesis(), Messages.FilterEscapedOpenParenthesis())
            .Replace(Messages.CloseParenthesis(), Messages.FilterEscapedCloseParenthesis())
            .Replace(Messages.Colon(), Messages.FilterEscapedColon())
            .Replace(Messages.Slash(), Messages.FilterEscapedSlash());
        return result;
    }

    /// <summary>
    /// Searches from the given server, or from the computer's domain when server is null, using the
    /// domain-root filter, and returns the first hit or null.
    /// </summary>
    private static DirectoryEntry GetAnyRoot(string server = null)
    {
        string domain = server == null? Domain.GetComputerDomain().Name : server;
        DirectoryEntry root = new DirectoryEntry(string.Format(Messages.LdapPathFormat(), domain));
        DirectorySearcher auto_search = new DirectorySearcher(root);
        auto_search.Filter = Messages.DomainRootFilter();
        SearchResult search_result = auto_search.FindOne();

        if (search_result == null)
            return null;

        return search_result.GetDirectoryEntry();
    }

    /// <summary>
    /// Finds the object matching machineName under the computer's domain and returns its email
    /// property as a string. No match gives null, while a match with no value for that property
    /// throws when ToString is called.
    /// </summary>
    public static string GetComputerAttribute(string machineName)
    {
        Domain domain = Domain.GetComputerDomain();
        var root1 = new DirectoryEntry(string.Format(Messages.LdapPathFormat(), domain));

        DirectorySearcher auto_search = new DirectorySearcher
        {
            SearchRoot = root1,
            Filter = string.Format(Messages.SearchFilterFormat(), LDAPEscape(machineName))
        };

        SearchResult search_result = auto_search.FindOne();
        if (search_result == null)
            return null;

        return search_result.GetDirectoryEntry().Properties[Messages.EmailProperty()].Value.ToString();
    }

    /// <summary>
    /// Binds a domain context with the credential itself and then validates the same user name and
    /// password; credential.Domain selects the domain.
    /// </summary>
    public static bool ValidateDomainCredentials(NetworkCredential credential)
    {
        bool success = false;
        // validate the credentials
        using (PrincipalContext context = new PrincipalContext(ContextType.Domain, credential.Domain, credential.UserName, credential.Password))
        {
            success = context.ValidateCredentials(credential.UserName, credential.Password);
        }

        return success;
    }

    public static bool ValidateCredentialsAuto(NetworkCredential credential)
    {
        bool success = false;
        // validate the credentials
        var contextType = ContextType.Machine;
        var contextName = Environment.MachineName;

        // if local machines name or only username specified then we check locally
        // overwise if domain is furnished then we pass it.
        if (String.Compare(Environment.MachineName, credential.Domain, StringComparison.OrdinalIgnoreCase) != 0 &&
            (!String.IsNullOrEmpty(credential.Domain) || credential.UserName.IndexOfAny(new[] { '\\', '@' }) != -1)
        )
        {
            contextType = ContextType.Domain;
            contextName = credential.Domain;
        }

        using (PrincipalContext context = new PrincipalContext(contextType, contextName, credential.UserName, credential.Password))
        {
            success = context.ValidateCredentials(credential.UserName, credential.Password);
        }

        return success;
    }

    /// <summary>
    /// Only the join status is used. The handle wraps the name buffer the API allocates and is
    /// disposed at once, so ReleaseHandle frees it through NetApiBufferFree.
    /// </summary>
    public static bool IsDomainJoined()
    {
        NetGetJoinInformation((string) null, out var handle, out var status);

        handle.Dispose();

        return status == NetJoinStatus.Domain;
    }

    /// <summary>
    /// Owns the buffer returned by NetGetJoinInformation. Passing true to the base makes the
    /// runtime call ReleaseHandle on dispose or finalization, and zero or -1 count as invalid, so
    /// no free is attempted for them.
    /// </summary>
    private sealed class JoinInfoHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        public JoinInfoHandle()
            : base(true)
        {
        }

        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
        protected override bool ReleaseHandle()
        {
            if (this.handle != IntPtr.Zero)
                NetApiBufferFree(this.handle);
            // Returns true even when NetApiBufferFree reports an error, so a release is never
            // reported as failed.
            return true;
        }
    }
    /// <summary>
    /// Numeric join states written into status by NetGetJoinInformation; IsDomainJoined tests only
    /// Domain.
    /// </summary>
    private enum NetJoinStatus
    {
        /// <summary>Unknown</summary>
        Unknown = 0,
        /// <summary>Not joined</summary>
        Unjoined = 1,
        /// <summary>Workgroup</summary>
        Workgroup = 2,
        /// <summary>Domain</summary>
        Domain = 3
    }
}
