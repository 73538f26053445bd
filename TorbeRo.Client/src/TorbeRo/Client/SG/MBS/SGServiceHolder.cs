namespace TorbeRo.Client.SG.MBS {
	[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
	public delegate void GetFtpTempAccessCompletedEventHandler(object sender, GetFtpTempAccessCompletedEventArgs e);

	[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
	public delegate void GetGoogleTempAccessCompletedEventHandler(object sender, GetGoogleTempAccessCompletedEventArgs e);

	[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
	public delegate void GetOpenStackTempAccessCompletedEventHandler(object sender, GetOpenStackTempAccessCompletedEventArgs e);

	[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
	public delegate void GetResourceStringCompletedEventHandler(object sender, GetResourceStringCompletedEventArgs e);

	[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
	public delegate void GetRestoreJobCompletedEventHandler(object sender, GetRestoreJobCompletedEventArgs e);

	[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
	public delegate void GetS3TempAccessCompletedEventHandler(object sender, GetS3TempAccessCompletedEventArgs e);

	[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
	public delegate void GetSftpTempAccessCompletedEventHandler(object sender, GetSftpTempAccessCompletedEventArgs e);

	[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
	public delegate void GetSignedUrlCompletedEventHandler(object sender, GetSignedUrlCompletedEventArgs e);
}
