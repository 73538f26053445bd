using System.Security.Cryptography;
using System.CodeDom.Compiler;

using TorbeRo.S3Client.WebService.Iam;

namespace TorbeRo.S3Client.WebService.Iam
{
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void DeleteUserCompletedEventHandler(object sender, DeleteUserCompletedEventArgs e);
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void UpdateUserCompletedEventHandler(object sender, UpdateUserCompletedEventArgs e);
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void CreateUserCompletedEventHandler(object sender, CreateUserCompletedEventArgs e);
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void ListUsersCompletedEventHandler(object sender, ListUsersCompletedEventArgs e);
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void GetUserCompletedEventHandler(object sender, GetUserCompletedEventArgs e);
}
#pragma warning restore 1591
