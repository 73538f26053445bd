/*
 * Carries one failed certificate check to the validation-failed handlers: the certificate, the
 * errors found, the host and the handler's decision.
 */
using System;
using System.Collections.Generic;

using System.Security.Cryptography.X509Certificates;

public class CertificateValidationEventArgs : EventArgs
{
    private ValidationAction action;
    private X509Certificate cert;
    private List<CertificateError> errors;
    private string host;

    /// <summary>
    /// Certificate and errors are fixed here; the result starts as Denied, so a handler that never
    /// calls SetResult leaves the connection refused.
    /// </summary>
    public CertificateValidationEventArgs(X509Certificate cert, List<CertificateError> errors)
    {
        SetCertificate(cert);
        SetResult(ValidationAction.Denied);
        SetErrors(errors);
    }

    public ValidationAction GetResult()
    {
        return action;
    }

    /// <summary>
    /// Set this to Accepted to allow the request to proceed.
    /// </summary>
    public void SetResult(ValidationAction value)
    {
        action = value;
    }

    public X509Certificate GetCertificate()
    {
        return cert;
    }

    private void SetCertificate(X509Certificate value)
    {
        cert = value;
    }

    public List<CertificateError> GetErrors()
    {
        return errors;
    }

    private void SetErrors(List<CertificateError> value)
    {
        errors = value;
    }

    public string GetHostName()
    {
        return host;
    }

    public void SetHostName(string value)
    {
        host = value;
    }
}
