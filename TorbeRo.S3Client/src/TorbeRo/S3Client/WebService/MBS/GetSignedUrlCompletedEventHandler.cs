namespace TorbeRo.S3Client.WebService.MBS
{
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
	public delegate void GetSignedUrlCompletedEventHandler(object sender, GetSignedUrlCompletedEventArgs e);
}
