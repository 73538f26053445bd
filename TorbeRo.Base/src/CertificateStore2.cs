/*
 * Keeps accepted certificates and accepted certificate/host pairs in two in-memory dictionaries,
 * each guarded by its own lock so threads can query and add concurrently. Certificates are keyed
 * by their hash string, so adding one twice just overwrites the entry. Save does nothing here, so
 * entries last only as long as the object.
 */
using System.Collections.Generic;

using System.Security.Cryptography.X509Certificates;

public class CertificateStore2 : CertificateStore
{
    private readonly Dictionary<string, X509Certificate> certificateDict;
    private readonly Dictionary<string, string> certHostPairDict;
    private readonly object certificateLock = new object();
    private readonly object certHostPairLock = new object();

    public CertificateStore2()
    {
        certificateDict = new Dictionary<string, X509Certificate>();
        certHostPairDict = new Dictionary<string, string>();
    }

    public override bool ContainsCerificate(X509Certificate cert)
    {
        lock (certificateLock)
        {
            return certificateDict.ContainsKey(cert.GetCertHashString());
        }
    }

    public override void AddCertificate(X509Certificate cert)
    {
        lock (certificateLock)
        {
            certificateDict[cert.GetCertHashString()] = cert;
        }
    }

    public override bool ContainsCertificateHostPair(X509Certificate cert, string host)
    {
        // The pair key is the hash string, a separator from Strings.Messages and the host;
        // AddCertificateHostPair builds it identically, so both must stay in step.
        var key = cert.GetCertHashString() + Strings.Messages.QW() + host;

        lock (certHostPairLock)
        {
            return certHostPairDict.ContainsKey(key);
        }
    }

    public override void AddCertificateHostPair(X509Certificate cert, string host)
    {
        var key = cert.GetCertHashString() + Strings.Messages.QW() + host;
        lock (certHostPairLock)
        {
            certHostPairDict[key] = key;
        }
    }

    public override void Save()
    {
    }
}
