/*
 * Installs itself as the process-wide ServicePointManager certificate callback and decides each
 * server certificate. A certificate passes at once if accept-all is on or the platform reported no
 * policy errors; otherwise the host is read from the sender, the session set and the shared store
 * are checked, and any remaining chain or name errors go to the registered handlers. A handler may
 * accept (errors are recorded in the store), accept for the session (kept in memory only) or leave
 * the default Denied. Nothing runs until Install is called.
 */
using System;
using System.Collections.Generic;

using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

/// <summary>
/// Handle Ssl certificate validation.
/// </summary>
public class CertificateValidator
{
    private static CertificateValidator instance = new CertificateValidator();

    public delegate CertificateStore StoreProvider();

    /// <summary>
    /// Provider that creates the certificate store. It is called once and the store is cached later.
    /// </summary>
    public static StoreProvider storeProvider;

    /// <summary>
    /// Static, so handlers are shared process-wide; with no handler, unresolved errors refuse the
    /// certificate.
    /// </summary>
    private static EventHandler<CertificateValidationEventArgs> validationFailed;

    private object setCallbackLock = new object();
    private RemoteCertificateValidationCallback originalValidator;
    /// <summary>
    /// Set by Install; when true, a name-mismatch error is cleared if VerifyRemoteCertHostname
    /// matches the host against the subject common name.
    /// </summary>
    private bool laxHostNameVerification;
    private bool isCallbackChanged;
    private static bool isStoreLoaded = false;
    private static CertificateStore globalStore;
    private static bool acceptAll;
    private readonly object sessionAcceptedLock = new object();
    /// <summary>
    /// Keys from GetSessionKey for pairs accepted with SetForTheSession; held only in memory and
    /// never written to the store.
    /// </summary>
    private readonly HashSet<string> sessionAccepted = new HashSet<string>();

    private CertificateValidator()
    {
    }

    /// <summary>
    /// Get the singleton instance.
    /// </summary>
    /// <returns>instance.</returns>
    public static CertificateValidator GetInstance()
    {
        return instance;
    }

    public static CertificateStore GetStore()
    {
        // The provider is asked at most once: if storeProvider is null on the first call, a null
        // store is cached and later assignments are ignored.
        if (!isStoreLoaded)
        {
            if (storeProvider != null)
                globalStore = storeProvider();
            isStoreLoaded = true;
        }
        return globalStore;
    }

    /// <summary>
    /// True if every certificate is accepted without checks.
    /// </summary>
    public static bool IsEnabled()
    {
        return acceptAll;
    }

    public static void SetEnabled(bool value)
    {
        acceptAll = value;
    }

    /// <summary>
    /// Adds a handler called when an unknown certificate is detected. Accepted certificates are saved in the store,
    /// so later connections with the same certificate/host pair do not call it again. If the result is set to Accepted, the connection proceeds.
    /// </summary>
    public void AddValidationFailedHandler(EventHandler<CertificateValidationEventArgs> handler)
    {
        validationFailed += handler;
    }

    public void RemoveValidationFailedHandler(EventHandler<CertificateValidationEventArgs> handler)
    {
        validationFailed -= handler;
    }

    /// <summary>
    /// True if the default ssl validation callback has been replaced with our own.
    /// </summary>
    public bool IsInstalled()
    {
        return isCallbackChanged;
    }

    /// <summary>
    /// Replaces the default validation callback with our own.
    /// </summary>
    /// <param name="useDefault">true - a host name matching the certificate common name is accepted.</param>
    public void Install(bool useDefault = true)
    {
        lock (setCallbackLock)
        {
            // A repeated Install is a no-op, so the first call's useDefault stays in force and the
            // saved original callback is never replaced by this one.
            if (isCallbackChanged)
            {
                return;
            }

            originalValidator = ServicePointManager.ServerCertificateValidationCallback;
            ServicePointManager.ServerCertificateValidationCallback = RbCertificateValidationCallback;
            laxHostNameVerification = useDefault;
            isCallbackChanged = true;
        }
    }

    private readonly object excludeHostLock = new object();
    readonly List<string> excludedHosts = new List<string>();

    [Obsolete]
    public void AddIgnoredHost(string host)
    {
        lock (excludeHostLock)
        {
            if (!excludedHosts.Contains(host))
            {
                excludedHosts.Add(host);
            }
        }
    }

    /// <summary>
    /// The host comes from a WebRequest's RequestUri or from a sender that is itself a string; any
    /// other sender gives null, which the callback treats as a refusal.
    /// </summary>
    private static string RetrieveHostFromRequest(object sender)
    {
        string host = null;
        if (sender is WebRequest)
        {
            host = ((WebRequest)sender).RequestUri.Host;
        }
        else if (sender is string)
        {
            host = (string)sender;
        }
        return host;
    }

    /// <summary>
    /// Validates the server certificate and calls the handlers for unknown certificates.
    /// </summary>
    private bool RbCertificateValidationCallback(
        object sender,
        X509Certificate certificate,
        X509Chain chain,
        SslPolicyErrors sslPolicyErrors)
    {
        string host = null;

        try
        {
            // Accept-all and a clean platform result both return before the host is looked up.
            if (IsEnabled())
            {
                return true;
            }

            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }

            host = RetrieveHostFromRequest(sender);

            if (host == null)
            {
                Logger2.B(Strings.Messages.Qw(), sender == null ? Strings.Messages.Ls() : sender.GetType().ToString(), sender == null ? Strings.Messages.Ls() : sender.ToString());
                return false;
            }

            // A missing certificate is not judged here; the previous callback decides, or it is
            // refused when there was none.
            if ((sslPolicyErrors & SslPolicyErrors.RemoteCertificateNotAvailable) != 0)
            {

                Logger2.B(Strings.Messages.QX(), host, certificate == null ? Strings.Messages.Qx() : certificate.ToString());
                return CallOriginalValidator(sender, certificate, chain, sslPolicyErrors);
            }

            // Session acceptance covers every error kind for the exact hash and host, so it is
            // checked before the store.
            if (IsAcceptedForSession(certificate, host))
            {
                return true;
            }

            List<CertificateError> possibleErrors = new List<CertificateError>();

            // An error kind counts only if the store has not recorded it: chain errors are keyed
            // by certificate alone, name mismatches by certificate and host. A null store means
            // nothing is recorded.
            if ((sslPolicyErrors & SslPolicyErrors.RemoteCertificateChainErrors) != 0 && (GetStore() == null || !GetStore().ContainsCerificate(certificate)))
            {
                possibleErrors.Add(CertificateError.Unknown);
            }

            if ((sslPolicyErrors & SslPolicyErrors.RemoteCertificateNameMismatch) != 0 && (GetStore() == null || !GetStore().ContainsCertificateHostPair(certificate, host)))
            {
                // An exception from the common-name check is logged and counts as no match, so the
                // mismatch error stays.
                if (laxHostNameVerification)
                {
                    var isValidHost = false;
                    try
                    {
                        isValidHost = VerifyRemoteCertHostname(certificate, host);
                    }
                    catch (Exception ex)
                    {
                        Logger2.B((object)string.Format(Strings.Messages.QY(), host, certificate), ex);
                    }
                    if (!isValidHost)
                    {
                        possibleErrors.Add(CertificateError.CertificateHostMissmatch);
                    }
                }
                else
                {
                    possibleErrors.Add(CertificateError.CertificateHostMissmatch);
                }

            }


            if (possibleErrors.Count == 0)
            {
                return true;
            }

            // With no handler registered, the unresolved errors are logged and the certificate is
            // refused.
            if (validationFailed == null)
            {
                Logger2.B(Strings.Messages.Qy(), host, sslPolicyErrors, certificate);

                return false;
            }

            var e = new CertificateValidationEventArgs(certificate, possibleErrors);
            e.SetHostName(host);

            // Handlers run synchronously on the validating thread; with several handlers the last
            // call to SetResult decides.
            validationFailed(this, e);

            // Session acceptance skips the store entirely, so it lasts only until the process
            // ends.
            if (e.GetResult() == ValidationAction.SetForTheSession)
            {
                AcceptForSession(certificate, host);
                return true;
            }

            if (e.GetResult() != ValidationAction.Accepted)
            {
                Logger2.B(Strings.Messages.QZ(), host, sslPolicyErrors, certificate);

                // Chain status details are only logged; a failure while logging them is caught so
                // the refusal still returns false.
                try
                {
                    if (sslPolicyErrors.HasFlag(SslPolicyErrors.RemoteCertificateChainErrors) && chain != null)
                    {
                        foreach (var x509ChainStatus in chain.ChainStatus)
                        {
                            Logger2.B(Strings.Messages.Qz(), x509ChainStatus.Status, x509ChainStatus.StatusInformation);
                        }
                    }
                }
                catch (Exception e1)
                {
                    Logger2.b((object)Strings.Messages.qA(), e1);
                }

                return false;
            }

            // Each error found is recorded so the same certificate, or certificate and host,
            // passes the store check next time; Save runs once after all additions.
            if (GetStore() != null)
            {
                foreach (var possibleError in possibleErrors)
                {
                    switch (possibleError)
                    {
                        case CertificateError.Unknown:
                            {
                                GetStore().AddCertificate(certificate);
                                break;
                            }
                        case CertificateError.CertificateHostMissmatch:
                            {
                                GetStore().AddCertificateHostPair(certificate, host);
                                break;
                            }
                        default:
                            {
                                // possibleErrors only ever holds Unknown or
                                // CertificateHostMissmatch, so this branch is not reached with the
                                // checks above; its exception would be caught below and the
                                // certificate refused.
                                throw new Exception(Strings.Messages.qa() + possibleError);
                            }
                    }
                }

                if (possibleErrors.Count > 0)
                {
                    GetStore().Save();
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            // Any exception, from the store, a handler or elsewhere, refuses the certificate
            // instead of propagating to the caller of the callback.
            Logger2.b((object)string.Format(Strings.Messages.qB(), host ?? Strings.Messages.qb()), ex);
            return false;
        }
    }

    private static string GetSessionKey(X509Certificate certificate, string host)
    {
        // Hash and host joined by a space, e.g. hash AB12 and host h give "AB12 h".
        return certificate.GetCertHashString() + " " + host;
    }

    private bool IsAcceptedForSession(X509Certificate certificate, string host)
    {
        lock (sessionAcceptedLock)
        {
            return sessionAccepted.Contains(GetSessionKey(certificate, host));
        }
    }

    private void AcceptForSession(X509Certificate certificate, string host)
    {
        lock (sessionAcceptedLock)
        {
            sessionAccepted.Add(GetSessionKey(certificate, host));
        }
    }

    private bool CallOriginalValidator(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
        if (originalValidator != null)
        {
            return originalValidator(sender, certificate, chain, sslPolicyErrors);
        }

        return false;
    }

    /// <summary>
    /// Splits the subject on commas, then each part on its first equals sign, and takes the first
    /// part whose trimmed name equals the expected attribute name; with none found the host is
    /// rejected.
    /// </summary>
    private bool VerifyRemoteCertHostname(X509Certificate cert, string hostName)
    {
        // Common Name parsing


        var certName = cert.Subject.Split(',');

        string commonName = null;

        foreach (var s in certName)
        {
            var splittedCert = s.Split(new[] { '=' }, 2);

            if (splittedCert.Length == 2 && splittedCert[0].Trim() == Strings.Messages.qC())
            {
                commonName = splittedCert[1].Trim();
                break;
            }
        }

        if (commonName == null)
        {
            Logger2.B(Strings.Messages.qc(), cert.Subject);
            return false;
        }

        // With the prefix, the first character is dropped and any host ending with the remainder
        // matches; otherwise the host must equal the common name exactly, with case-sensitive
        // comparison.
        if (commonName.StartsWith(Strings.Messages.qD()))
        {
            var cn = commonName.Substring(1);

            if (hostName.EndsWith(cn))
            {
                return true;
            }
        }
        else
        {
            if (hostName == commonName)
            {
                return true;
            }
        }

        Logger2.B(Strings.Messages.qd(), hostName, commonName);

        return false;
    }
}
