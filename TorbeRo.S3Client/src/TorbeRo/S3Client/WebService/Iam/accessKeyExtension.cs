using System.Security.Cryptography;
using System.CodeDom.Compiler;

using TorbeRo.S3Client;
using TorbeRo.S3Client.WebService.Iam;

namespace TorbeRo.S3Client.WebService.Iam
{
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void DeleteAccessKeyCompletedEventHandler(object sender, DeleteAccessKeyCompletedEventArgs e);
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void UpdateAccessKeyCompletedEventHandler(object sender, UpdateAccessKeyCompletedEventArgs e);
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void ListAccessKeysCompletedEventHandler(object sender, ListAccessKeysCompletedEventArgs e);
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void CreateAccessKeyCompletedEventHandler(object sender, CreateAccessKeyCompletedEventArgs e);
}
#pragma warning restore 1591
