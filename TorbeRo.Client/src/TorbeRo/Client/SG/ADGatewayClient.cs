using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace TorbeRo.Client.SG
{
    /// <summary>
    /// WCF client of the corporate AD gateway service (IServer), as svcutil generates it.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "3.0.0.0")]
    public class ServerClient : ClientBase<IServer>, IServer
    {
        public ServerClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public string[] GetHomeDirectories()
        {
            return Channel.GetHomeDirectories();
        }

        public TemporaryCredentials GetToken()
        {
            return Channel.GetToken();
        }
    }

    [DataContract(Name = "TemporaryCredentials", Namespace = "http://schemas.datacontract.org/2004/07/TorbeRo.ADGateway.PL")]
    public class TemporaryCredentials
    {
        [DataMember]
        public string AccessKeyId { get; set; }

        [DataMember]
        public string SecretAccessKey { get; set; }

        [DataMember]
        public string Token { get; set; }

        [DataMember]
        public DateTime Expiration { get; set; }
    }

    [DataContract(Name = "InternalServiceExeption", Namespace = "http://schemas.datacontract.org/2004/07/TorbeRo.ADGateway.PL")]
    public class InternalServiceExeption
    {
        [DataMember]
        public string Message { get; set; }
    }

    [DataContract(Name = "NotAuthorizedException", Namespace = "http://schemas.datacontract.org/2004/07/TorbeRo.ADGateway.PL")]
    public class NotAuthorizedException
    {
        [DataMember]
        public string Message { get; set; }
    }
}
