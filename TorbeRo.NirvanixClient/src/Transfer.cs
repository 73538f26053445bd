using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

[WebServiceBinding(Name = "TransferSoap", Namespace = "http://transfer.nirvanix.com/ws/Transfer")]
[GeneratedCode("wsdl", "2.0.50727.1432")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[Obfuscation]
public class Transfer : SoapHttpClientProtocol
{
    private SendOrPostCallback UploadFileOperationCompleted;
    private SendOrPostCallback AppendFileOperationCompleted;

    public Transfer()
    {
        Url = "http://services.nirvanix.com/ws/Transfer.asmx";
    }

    public event AsyncOperationCompletedHandler UploadFileCompleted;

    public event AsyncOperationCompletedCallback AppendFileCompleted;

    [SoapDocumentMethod("http://transfer.nirvanix.com/ws/Transfer/UploadFile", RequestNamespace = "http://transfer.nirvanix.com/ws/Transfer", ResponseNamespace = "http://transfer.nirvanix.com/ws/Transfer", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public void UploadFile(string uploadToken, string path, [XmlElement(DataType = "base64Binary")] byte[] fileData)
    {
        Invoke("UploadFile", new object[]
            {
                uploadToken,
                path,
                fileData
            });
    }

    public System.IAsyncResult BeginUploadFile(string uploadToken, string path, byte[] fileData, System.AsyncCallback callback, object asyncState)
    {
        return BeginInvoke("UploadFile", new object[]
            {
                uploadToken,
                path,
                fileData
            }, callback, asyncState);
    }

    public void EndUploadFile(System.IAsyncResult asyncResult)
    {
        EndInvoke(asyncResult);
    }

    public void UploadFileAsync(string uploadToken, string path, byte[] fileData)
    {
        UploadFileAsync(uploadToken, path, fileData, null);
    }

    public void UploadFileAsync(string uploadToken, string path, byte[] fileData, object userState)
    {
        if (UploadFileOperationCompleted == null)
        {
            UploadFileOperationCompleted = OnUploadFileOperationCompleted;
        }

        InvokeAsync("UploadFile", new object[]
            {
                uploadToken,
                path,
                fileData
            }, UploadFileOperationCompleted, userState);
    }

    private void OnUploadFileOperationCompleted(object arg)
    {
        if (UploadFileCompleted != null)
        {
            InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
            UploadFileCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }

    [SoapDocumentMethod("http://transfer.nirvanix.com/ws/Transfer/AppendFile", RequestNamespace = "http://transfer.nirvanix.com/ws/Transfer", ResponseNamespace = "http://transfer.nirvanix.com/ws/Transfer", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public void AppendFile(string uploadToken, string path, [XmlElement(DataType = "base64Binary")] byte[] fileData, bool endOfFile)
    {
        Invoke("AppendFile", new object[]
            {
                uploadToken,
                path,
                fileData,
                endOfFile
            });
    }

    public System.IAsyncResult BeginAppendFile(string uploadToken, string path, byte[] fileData, bool endOfFile, System.AsyncCallback callback, object asyncState)
    {
        return BeginInvoke("AppendFile", new object[]
            {
                uploadToken,
                path,
                fileData,
                endOfFile
            }, callback, asyncState);
    }

    public void EndAppendFile(System.IAsyncResult asyncResult)
    {
        EndInvoke(asyncResult);
    }

    public void AppendFileAsync(string uploadToken, string path, byte[] fileData, bool endOfFile)
    {
        AppendFileAsync(uploadToken, path, fileData, endOfFile, null);
    }

    public void AppendFileAsync(string uploadToken, string path, byte[] fileData, bool endOfFile, object userState)
    {
        if (AppendFileOperationCompleted == null)
        {
            AppendFileOperationCompleted = OnAppendFileOperationCompleted;
        }

        InvokeAsync("AppendFile", new object[]
            {
                uploadToken,
                path,
                fileData,
                endOfFile
            }, AppendFileOperationCompleted, userState);
    }

    private void OnAppendFileOperationCompleted(object arg)
    {
        if (AppendFileCompleted != null)
        {
            InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
            AppendFileCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }

    new public void CancelAsync(object userState)
    {
        base.CancelAsync(userState);
    }
}
