/// <summary>
/// Disabled is 0, the value an unset field of this type holds.
/// </summary>
public enum CertificateError
{
    Disabled = 0,
    Enabled = 1,

    // The names the certificate check uses: an untrusted chain, a host name that does not match.
    Unknown = Disabled,
    CertificateHostMissmatch = Enabled
}
