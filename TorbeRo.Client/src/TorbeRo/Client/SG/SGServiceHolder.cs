using System;
using System.ServiceModel;

namespace TorbeRo.Client.SG {
	[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
	public delegate void GetFtpTempCredetialsCompletedEventHandler(object sender, GetFtpTempCredetialsCompletedEventArgs e);

	[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
	public delegate void GetGoogleTemporaryCredentialsCompletedEventHandler(object sender, GetGoogleTemporaryCredentialsCompletedEventArgs e);

	[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
	public delegate void GetResourceStringCompletedEventHandler(object sender, GetResourceStringCompletedEventArgs e);

	[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
	public delegate void GetRestoreJobCompletedEventHandler(object sender, GetRestoreJobCompletedEventArgs e);

	[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
	public delegate void GetSFTPTempCredetialsCompletedEventHandler(object sender, GetSFTPTempCredetialsCompletedEventArgs e);

	[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
	public delegate void GetSignedUrl2CompletedEventHandler(object sender, GetSignedUrl2CompletedEventArgs e);

	[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
	public delegate void GetSignedUrl3CompletedEventHandler(object sender, GetSignedUrl3CompletedEventArgs e);

	[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
	public delegate void GetSignedUrlCompletedEventHandler(object sender, GetSignedUrlCompletedEventArgs e);

	[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
	public delegate void GetTempCredentialsCompletedEventHandler(object sender, GetTempCredentialsCompletedEventArgs e);

	[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
	public delegate void GetUserBucketsCompletedEventHandler(object sender, GetUserBucketsCompletedEventArgs e);

	public interface ISGService {
		void GetTempCredentials(out string tempAccessKey, out string tempSecretKey, out string token, out DateTime expireDate);
	}

	[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "3.0.0.0")]
	[ServiceContract(ConfigurationName = "IServer")]
	public interface IServer {
		[FaultContract(typeof(InternalServiceExeption), Action = "http://tempuri.org/IServer/GetHomeDirectoriesInternalServiceExeptionFault", Name = "InternalServiceExeption", Namespace = "http://schemas.datacontract.org/2004/07/TorbeRo.ADGateway.PL")]
		[FaultContract(typeof(NotAuthorizedException), Action = "http://tempuri.org/IServer/GetHomeDirectoriesNotAuthorizedExceptionFault", Name = "NotAuthorizedException", Namespace = "http://schemas.datacontract.org/2004/07/TorbeRo.ADGateway.PL")]
		[OperationContract(Action = "http://tempuri.org/IServer/GetHomeDirectories", ReplyAction = "http://tempuri.org/IServer/GetHomeDirectoriesResponse")]
		string[] GetHomeDirectories();

		[FaultContract(typeof(NotAuthorizedException), Action = "http://tempuri.org/IServer/GetTokenNotAuthorizedExceptionFault", Name = "NotAuthorizedException", Namespace = "http://schemas.datacontract.org/2004/07/TorbeRo.ADGateway.PL")]
		[FaultContract(typeof(InternalServiceExeption), Action = "http://tempuri.org/IServer/GetTokenInternalServiceExeptionFault", Name = "InternalServiceExeption", Namespace = "http://schemas.datacontract.org/2004/07/TorbeRo.ADGateway.PL")]
		[OperationContract(Action = "http://tempuri.org/IServer/GetToken", ReplyAction = "http://tempuri.org/IServer/GetTokenResponse")]
		TemporaryCredentials GetToken();
	}

}
