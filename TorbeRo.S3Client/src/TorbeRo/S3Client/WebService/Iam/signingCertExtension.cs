using System.Security.Cryptography;
using System.CodeDom.Compiler;

using TorbeRo.S3Client;
using TorbeRo.S3Client.Data;
using TorbeRo.S3Client.WebService.Iam;

namespace TorbeRo.S3Client.WebService.Iam
{
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void UpdateSigningCertificateCompletedEventHandler(object sender, UpdateSigningCertificateCompletedEventArgs e);
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void DeleteSigningCertificateCompletedEventHandler(object sender, DeleteSigningCertificateCompletedEventArgs e);
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void ListSigningCertificatesCompletedEventHandler(object sender, ListSigningCertificatesCompletedEventArgs e);
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void UploadSigningCertificateCompletedEventHandler(object sender, UploadSigningCertificateCompletedEventArgs e);
}
#pragma warning restore 1591
