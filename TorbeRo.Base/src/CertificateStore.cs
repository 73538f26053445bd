/*
 * Abstract contract for a certificate store: it records certificates, alone or paired with a host
 * name, answers whether it holds them, and persists them through Save.
 */
using System.Security.Cryptography.X509Certificates;

public abstract class CertificateStore
{
    public abstract void AddCertificateHostPair(X509Certificate certificate, string host);
    public abstract void AddCertificate(X509Certificate certificate);
    public abstract bool ContainsCerificate(X509Certificate certificate);
    public abstract void Save();
    public abstract bool ContainsCertificateHostPair(X509Certificate certificate, string host);

    protected CertificateStore()
    {
    }
}
