/// <summary>
/// Disabled is 0, the value an unset field of this type holds.
/// </summary>
public enum CertificateError
{
    Disabled = 0,
    Enabled = 1
}
