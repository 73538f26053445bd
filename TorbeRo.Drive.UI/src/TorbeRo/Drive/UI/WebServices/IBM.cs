namespace TorbeRo.Drive.UI.WebServices {
    using System.CodeDom.Compiler;
    using System.Runtime.Remoting.Messaging;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void GetProductInformation2CompletedEventHandler(object sender, GetProductInformation2CompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void GetProductInformationCompletedEventHandler(object sender, GetProductInformationCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void SubmitNotRegistered2CompletedEventHandler(object sender, SubmitNotRegistered2CompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void SubmitNotRegistered3CompletedEventHandler(object sender, SubmitNotRegistered3CompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void SubmitNotRegistered4CompletedEventHandler(object sender, SubmitNotRegistered4CompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void SubmitNotRegisteredAuto2CompletedEventHandler(object sender, SubmitNotRegisteredAuto2CompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void SubmitNotRegisteredAutoCompletedEventHandler(object sender, SubmitNotRegisteredAutoCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void SubmitNotRegisteredCompletedEventHandler(object sender, SubmitNotRegisteredCompletedEventArgs e);
}
