using System.Security.Cryptography;
using System.CodeDom.Compiler;

using TorbeRo.S3Client.WebService.Iam;

namespace TorbeRo.S3Client.WebService.Iam
{
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void DeletePolicyCompletedEventHandler(object sender, DeletePolicyCompletedEventArgs e);
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void ListPoliciesCompletedEventHandler(object sender, ListPoliciesCompletedEventArgs e);
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void DeleteGroupCompletedEventHandler(object sender, DeleteGroupCompletedEventArgs e);
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void UpdateGroupCompletedEventHandler(object sender, UpdateGroupCompletedEventArgs e);
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void CreateGroupCompletedEventHandler(object sender, CreateGroupCompletedEventArgs e);
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void GetGroupCompletedEventHandler(object sender, GetGroupCompletedEventArgs e);
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void ListGroupsCompletedEventHandler(object sender, ListGroupsCompletedEventArgs e);
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void GetPolicyCompletedEventHandler(object sender, GetPolicyCompletedEventArgs e);
    /// <remarks/>
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void PutPolicyCompletedEventHandler(object sender, PutPolicyCompletedEventArgs e);
}
#pragma warning restore 1591
