namespace TorbeRo.Client.SG.MBS {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(UserAuthInfo))]
    [System.Web.Services.WebServiceBindingAttribute(Name="SG2Soap", Namespace="http://mbs.torbero.com/v2")]
    public class SG2 : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback GetFtpTempAccessOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSftpTempAccessOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetS3TempAccessOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGoogleTempAccessOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetOpenStackTempAccessOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetResourceStringOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRestoreJobOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSignedUrlOperationCompleted;
        
        /// <remarks/>
        public SG2() {
            this.Url = "http://mbs.torbero.com:8087/webservices/sg2.asmx";
        }
        
        /// <remarks/>
        public event GetFtpTempAccessCompletedEventHandler GetFtpTempAccessCompleted;
        
        /// <remarks/>
        public event GetSftpTempAccessCompletedEventHandler GetSftpTempAccessCompleted;
        
        /// <remarks/>
        public event GetS3TempAccessCompletedEventHandler GetS3TempAccessCompleted;
        
        /// <remarks/>
        public event GetGoogleTempAccessCompletedEventHandler GetGoogleTempAccessCompleted;
        
        /// <remarks/>
        public event GetOpenStackTempAccessCompletedEventHandler GetOpenStackTempAccessCompleted;
        
        /// <remarks/>
        public event GetResourceStringCompletedEventHandler GetResourceStringCompleted;
        
        /// <remarks/>
        public event GetRestoreJobCompletedEventHandler GetRestoreJobCompleted;
        
        /// <remarks/>
        public event GetSignedUrlCompletedEventHandler GetSignedUrlCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.torbero.com/v2/GetFtpTempAccess", RequestNamespace="http://mbs.torbero.com/v2", ResponseNamespace="http://mbs.torbero.com/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public FtpTemporaryAccessResponse GetFtpTempAccess(FtpTemporaryAccessRequest request) {
            object[] results = this.Invoke("GetFtpTempAccess", new object[] {
                        request});
            return ((FtpTemporaryAccessResponse)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetFtpTempAccess(FtpTemporaryAccessRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetFtpTempAccess", new object[] {
                        request}, callback, asyncState);
        }
        
        /// <remarks/>
        public FtpTemporaryAccessResponse EndGetFtpTempAccess(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((FtpTemporaryAccessResponse)(results[0]));
        }
        
        /// <remarks/>
        public void GetFtpTempAccessAsync(FtpTemporaryAccessRequest request) {
            this.GetFtpTempAccessAsync(request, null);
        }
        
        /// <remarks/>
        public void GetFtpTempAccessAsync(FtpTemporaryAccessRequest request, object userState) {
            if ((this.GetFtpTempAccessOperationCompleted == null)) {
                this.GetFtpTempAccessOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetFtpTempAccessOperationCompleted);
            }
            this.InvokeAsync("GetFtpTempAccess", new object[] {
                        request}, this.GetFtpTempAccessOperationCompleted, userState);
        }
        
        private void OnGetFtpTempAccessOperationCompleted(object arg) {
            if ((this.GetFtpTempAccessCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetFtpTempAccessCompleted(this, new GetFtpTempAccessCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.torbero.com/v2/GetSftpTempAccess", RequestNamespace="http://mbs.torbero.com/v2", ResponseNamespace="http://mbs.torbero.com/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SftpTemporaryAccessResponse GetSftpTempAccess(SftpTemporaryAccessRequest request) {
            object[] results = this.Invoke("GetSftpTempAccess", new object[] {
                        request});
            return ((SftpTemporaryAccessResponse)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetSftpTempAccess(SftpTemporaryAccessRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetSftpTempAccess", new object[] {
                        request}, callback, asyncState);
        }
        
        /// <remarks/>
        public SftpTemporaryAccessResponse EndGetSftpTempAccess(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SftpTemporaryAccessResponse)(results[0]));
        }
        
        /// <remarks/>
        public void GetSftpTempAccessAsync(SftpTemporaryAccessRequest request) {
            this.GetSftpTempAccessAsync(request, null);
        }
        
        /// <remarks/>
        public void GetSftpTempAccessAsync(SftpTemporaryAccessRequest request, object userState) {
            if ((this.GetSftpTempAccessOperationCompleted == null)) {
                this.GetSftpTempAccessOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSftpTempAccessOperationCompleted);
            }
            this.InvokeAsync("GetSftpTempAccess", new object[] {
                        request}, this.GetSftpTempAccessOperationCompleted, userState);
        }
        
        private void OnGetSftpTempAccessOperationCompleted(object arg) {
            if ((this.GetSftpTempAccessCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSftpTempAccessCompleted(this, new GetSftpTempAccessCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.torbero.com/v2/GetS3TempAccess", RequestNamespace="http://mbs.torbero.com/v2", ResponseNamespace="http://mbs.torbero.com/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public S3TemporaryAccessResponse GetS3TempAccess(S3TemporaryAccessRequest request) {
            object[] results = this.Invoke("GetS3TempAccess", new object[] {
                        request});
            return ((S3TemporaryAccessResponse)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetS3TempAccess(S3TemporaryAccessRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetS3TempAccess", new object[] {
                        request}, callback, asyncState);
        }
        
        /// <remarks/>
        public S3TemporaryAccessResponse EndGetS3TempAccess(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((S3TemporaryAccessResponse)(results[0]));
        }
        
        /// <remarks/>
        public void GetS3TempAccessAsync(S3TemporaryAccessRequest request) {
            this.GetS3TempAccessAsync(request, null);
        }
        
        /// <remarks/>
        public void GetS3TempAccessAsync(S3TemporaryAccessRequest request, object userState) {
            if ((this.GetS3TempAccessOperationCompleted == null)) {
                this.GetS3TempAccessOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetS3TempAccessOperationCompleted);
            }
            this.InvokeAsync("GetS3TempAccess", new object[] {
                        request}, this.GetS3TempAccessOperationCompleted, userState);
        }
        
        private void OnGetS3TempAccessOperationCompleted(object arg) {
            if ((this.GetS3TempAccessCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetS3TempAccessCompleted(this, new GetS3TempAccessCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.torbero.com/v2/GetGoogleTempAccess", RequestNamespace="http://mbs.torbero.com/v2", ResponseNamespace="http://mbs.torbero.com/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GoogleTemporaryAccessResponse GetGoogleTempAccess(GoogleTemporaryAccessRequest request) {
            object[] results = this.Invoke("GetGoogleTempAccess", new object[] {
                        request});
            return ((GoogleTemporaryAccessResponse)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetGoogleTempAccess(GoogleTemporaryAccessRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetGoogleTempAccess", new object[] {
                        request}, callback, asyncState);
        }
        
        /// <remarks/>
        public GoogleTemporaryAccessResponse EndGetGoogleTempAccess(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((GoogleTemporaryAccessResponse)(results[0]));
        }
        
        /// <remarks/>
        public void GetGoogleTempAccessAsync(GoogleTemporaryAccessRequest request) {
            this.GetGoogleTempAccessAsync(request, null);
        }
        
        /// <remarks/>
        public void GetGoogleTempAccessAsync(GoogleTemporaryAccessRequest request, object userState) {
            if ((this.GetGoogleTempAccessOperationCompleted == null)) {
                this.GetGoogleTempAccessOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetGoogleTempAccessOperationCompleted);
            }
            this.InvokeAsync("GetGoogleTempAccess", new object[] {
                        request}, this.GetGoogleTempAccessOperationCompleted, userState);
        }
        
        private void OnGetGoogleTempAccessOperationCompleted(object arg) {
            if ((this.GetGoogleTempAccessCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetGoogleTempAccessCompleted(this, new GetGoogleTempAccessCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.torbero.com/v2/GetOpenStackTempAccess", RequestNamespace="http://mbs.torbero.com/v2", ResponseNamespace="http://mbs.torbero.com/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public OpenStackTemporaryAccessResponse GetOpenStackTempAccess(OpenStackTemporaryAccessRequest request) {
            object[] results = this.Invoke("GetOpenStackTempAccess", new object[] {
                        request});
            return ((OpenStackTemporaryAccessResponse)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetOpenStackTempAccess(OpenStackTemporaryAccessRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetOpenStackTempAccess", new object[] {
                        request}, callback, asyncState);
        }
        
        /// <remarks/>
        public OpenStackTemporaryAccessResponse EndGetOpenStackTempAccess(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((OpenStackTemporaryAccessResponse)(results[0]));
        }
        
        /// <remarks/>
        public void GetOpenStackTempAccessAsync(OpenStackTemporaryAccessRequest request) {
            this.GetOpenStackTempAccessAsync(request, null);
        }
        
        /// <remarks/>
        public void GetOpenStackTempAccessAsync(OpenStackTemporaryAccessRequest request, object userState) {
            if ((this.GetOpenStackTempAccessOperationCompleted == null)) {
                this.GetOpenStackTempAccessOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetOpenStackTempAccessOperationCompleted);
            }
            this.InvokeAsync("GetOpenStackTempAccess", new object[] {
                        request}, this.GetOpenStackTempAccessOperationCompleted, userState);
        }
        
        private void OnGetOpenStackTempAccessOperationCompleted(object arg) {
            if ((this.GetOpenStackTempAccessCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetOpenStackTempAccessCompleted(this, new GetOpenStackTempAccessCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.torbero.com/v2/GetResourceString", RequestNamespace="http://mbs.torbero.com/v2", ResponseNamespace="http://mbs.torbero.com/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResourceStringResponse GetResourceString(ResourceStringRequest request) {
            object[] results = this.Invoke("GetResourceString", new object[] {
                        request});
            return ((ResourceStringResponse)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetResourceString(ResourceStringRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetResourceString", new object[] {
                        request}, callback, asyncState);
        }
        
        /// <remarks/>
        public ResourceStringResponse EndGetResourceString(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ResourceStringResponse)(results[0]));
        }
        
        /// <remarks/>
        public void GetResourceStringAsync(ResourceStringRequest request) {
            this.GetResourceStringAsync(request, null);
        }
        
        /// <remarks/>
        public void GetResourceStringAsync(ResourceStringRequest request, object userState) {
            if ((this.GetResourceStringOperationCompleted == null)) {
                this.GetResourceStringOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetResourceStringOperationCompleted);
            }
            this.InvokeAsync("GetResourceString", new object[] {
                        request}, this.GetResourceStringOperationCompleted, userState);
        }
        
        private void OnGetResourceStringOperationCompleted(object arg) {
            if ((this.GetResourceStringCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetResourceStringCompleted(this, new GetResourceStringCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.torbero.com/v2/GetRestoreJob", RequestNamespace="http://mbs.torbero.com/v2", ResponseNamespace="http://mbs.torbero.com/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetRestoreJob(RestoreJobRequest request) {
            object[] results = this.Invoke("GetRestoreJob", new object[] {
                        request});
            return ((bool)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginGetRestoreJob(RestoreJobRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetRestoreJob", new object[] {
                        request}, callback, asyncState);
        }

        /// <remarks/>
        public bool EndGetRestoreJob(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void GetRestoreJobAsync(RestoreJobRequest request) {
            this.GetRestoreJobAsync(request, null);
        }
        
        /// <remarks/>
        public void GetRestoreJobAsync(RestoreJobRequest request, object userState) {
            if ((this.GetRestoreJobOperationCompleted == null)) {
                this.GetRestoreJobOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRestoreJobOperationCompleted);
            }
            this.InvokeAsync("GetRestoreJob", new object[] {
                        request}, this.GetRestoreJobOperationCompleted, userState);
        }
        
        private void OnGetRestoreJobOperationCompleted(object arg) {
            if ((this.GetRestoreJobCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRestoreJobCompleted(this, new GetRestoreJobCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.torbero.com/v2/GetSignedUrl", RequestNamespace="http://mbs.torbero.com/v2", ResponseNamespace="http://mbs.torbero.com/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetSignedUrl(SignedUrlRequest request) {
            object[] results = this.Invoke("GetSignedUrl", new object[] {
                        request});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetSignedUrl(SignedUrlRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetSignedUrl", new object[] {
                        request}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndGetSignedUrl(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetSignedUrlAsync(SignedUrlRequest request) {
            this.GetSignedUrlAsync(request, null);
        }
        
        /// <remarks/>
        public void GetSignedUrlAsync(SignedUrlRequest request, object userState) {
            if ((this.GetSignedUrlOperationCompleted == null)) {
                this.GetSignedUrlOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSignedUrlOperationCompleted);
            }
            this.InvokeAsync("GetSignedUrl", new object[] {
                        request}, this.GetSignedUrlOperationCompleted, userState);
        }
        
        private void OnGetSignedUrlOperationCompleted(object arg) {
            if ((this.GetSignedUrlCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSignedUrlCompleted(this, new GetSignedUrlCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BaseTemporaryAccessRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResourceStringRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RestoreJobRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SignedUrlRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(S3TemporaryAccessRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SftpTemporaryAccessRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FtpTemporaryAccessRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OpenStackTemporaryAccessRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GoogleTemporaryAccessRequest))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://mbs.torbero.com/v2")]
    public class UserAuthInfo {
        
        private System.Guid ownerIDField;
        
        private string userEmailField;
        
        private string passwordField;
        
        /// <remarks/>
        public System.Guid OwnerID {
            get {
                return this.ownerIDField;
            }
            set {
                this.ownerIDField = value;
            }
        }
        
        /// <remarks/>
        public string UserEmail {
            get {
                return this.userEmailField;
            }
            set {
                this.userEmailField = value;
            }
        }
        
        /// <remarks/>
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(S3TemporaryAccessRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SftpTemporaryAccessRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FtpTemporaryAccessRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OpenStackTemporaryAccessRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GoogleTemporaryAccessRequest))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://mbs.torbero.com/v2")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResourceStringRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RestoreJobRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SignedUrlRequest))]
    public class BaseTemporaryAccessRequest : UserAuthInfo {
        
        private System.Guid accountIDField;
        
        private string bucketNameField;
        
        /// <remarks/>
        public System.Guid AccountID {
            get {
                return this.accountIDField;
            }
            set {
                this.accountIDField = value;
            }
        }
        
        /// <remarks/>
        public string BucketName {
            get {
                return this.bucketNameField;
            }
            set {
                this.bucketNameField = value;
            }
        }
    }
}
