/*
 * Request whose Verb is the inherited HTTP method. It adds its own Prefix, which hides the base
 * one, and a redirect host that is set through the method named HttpMethod.
 */
using System.Security.Cryptography.X509Certificates;
using System.Security.Permissions;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Base.HttpUtil.Light;

public class ServiceRequest : RequestBase
{
    protected string redirectHost;
    private string prefix;

    public ServiceRequest()
    {
    }

    public override string Verb
    {
        get { return base.HttpMethod; }
    }

    public new string Prefix
    {
        get { return this.prefix; }
        set { this.prefix = value; }
    }

    public new void HttpMethod(string value)
    {
        this.redirectHost = value;
    }
}
