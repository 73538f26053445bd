namespace TorbeRo.Client.SG {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="SGSoap", Namespace="http://torbero.com/service")]
    public class GatewayClient : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback GetSFTPTempCredetialsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFtpTempCredetialsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTempCredentialsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGoogleTemporaryCredentialsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetResourceStringOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetUserBucketsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetRestoreJobOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSignedUrl3OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSignedUrl2OperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSignedUrlOperationCompleted;

        public GatewayClient() {
            this.Url = "http://gateway.example:8087/sg.asmx";
        }

        public event GetSFTPTempCredetialsCompletedEventHandler GetSFTPTempCredetialsCompleted;

        public event GetFtpTempCredetialsCompletedEventHandler GetFtpTempCredetialsCompleted;

        public event GetTempCredentialsCompletedEventHandler GetTempCredentialsCompleted;

        public event GetGoogleTemporaryCredentialsCompletedEventHandler GetGoogleTemporaryCredentialsCompleted;

        public event GetResourceStringCompletedEventHandler GetResourceStringCompleted;

        public event GetUserBucketsCompletedEventHandler GetUserBucketsCompleted;

        public event GetRestoreJobCompletedEventHandler GetRestoreJobCompleted;

        public event GetSignedUrl3CompletedEventHandler GetSignedUrl3Completed;

        public event GetSignedUrl2CompletedEventHandler GetSignedUrl2Completed;

        public event GetSignedUrlCompletedEventHandler GetSignedUrlCompleted;

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/GetSFTPTempCredetials", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetSFTPTempCredetials(string accountID, string email, string password, out string code) {
            object[] results = this.Invoke("GetSFTPTempCredetials", new object[] {
                        accountID,
                        email,
                        password});
            code = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginGetSFTPTempCredetials(string accountID, string email, string password, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetSFTPTempCredetials", new object[] {
                        accountID,
                        email,
                        password}, callback, asyncState);
        }
        
        public bool EndGetSFTPTempCredetials(System.IAsyncResult asyncResult, out string code) {
            object[] results = this.EndInvoke(asyncResult);
            code = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        public void GetSFTPTempCredetialsAsync(string accountID, string email, string password) {
            this.GetSFTPTempCredetialsAsync(accountID, email, password, null);
        }
        
        public void GetSFTPTempCredetialsAsync(string accountID, string email, string password, object userState) {
            if ((this.GetSFTPTempCredetialsOperationCompleted == null)) {
                this.GetSFTPTempCredetialsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSFTPTempCredetialsOperationCompleted);
            }
            this.InvokeAsync("GetSFTPTempCredetials", new object[] {
                        accountID,
                        email,
                        password}, this.GetSFTPTempCredetialsOperationCompleted, userState);
        }
        
        private void OnGetSFTPTempCredetialsOperationCompleted(object arg) {
            if ((this.GetSFTPTempCredetialsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSFTPTempCredetialsCompleted(this, new GetSFTPTempCredetialsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/GetFtpTempCredetials", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetFtpTempCredetials(string accountID, string email, string password, out string code) {
            object[] results = this.Invoke("GetFtpTempCredetials", new object[] {
                        accountID,
                        email,
                        password});
            code = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginGetFtpTempCredetials(string accountID, string email, string password, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetFtpTempCredetials", new object[] {
                        accountID,
                        email,
                        password}, callback, asyncState);
        }
        
        public bool EndGetFtpTempCredetials(System.IAsyncResult asyncResult, out string code) {
            object[] results = this.EndInvoke(asyncResult);
            code = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        public void GetFtpTempCredetialsAsync(string accountID, string email, string password) {
            this.GetFtpTempCredetialsAsync(accountID, email, password, null);
        }
        
        public void GetFtpTempCredetialsAsync(string accountID, string email, string password, object userState) {
            if ((this.GetFtpTempCredetialsOperationCompleted == null)) {
                this.GetFtpTempCredetialsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetFtpTempCredetialsOperationCompleted);
            }
            this.InvokeAsync("GetFtpTempCredetials", new object[] {
                        accountID,
                        email,
                        password}, this.GetFtpTempCredetialsOperationCompleted, userState);
        }
        
        private void OnGetFtpTempCredetialsOperationCompleted(object arg) {
            if ((this.GetFtpTempCredetialsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetFtpTempCredetialsCompleted(this, new GetFtpTempCredetialsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/GetTempCredentials", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetTempCredentials(string accountID, string email, string password, out string tempAccessKey, out string tempSecretKey, out string token, out System.DateTime expireDate) {
            object[] results = this.Invoke("GetTempCredentials", new object[] {
                        accountID,
                        email,
                        password});
            tempAccessKey = ((string)(results[1]));
            tempSecretKey = ((string)(results[2]));
            token = ((string)(results[3]));
            expireDate = ((System.DateTime)(results[4]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginGetTempCredentials(string accountID, string email, string password, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetTempCredentials", new object[] {
                        accountID,
                        email,
                        password}, callback, asyncState);
        }
        
        public bool EndGetTempCredentials(System.IAsyncResult asyncResult, out string tempAccessKey, out string tempSecretKey, out string token, out System.DateTime expireDate) {
            object[] results = this.EndInvoke(asyncResult);
            tempAccessKey = ((string)(results[1]));
            tempSecretKey = ((string)(results[2]));
            token = ((string)(results[3]));
            expireDate = ((System.DateTime)(results[4]));
            return ((bool)(results[0]));
        }
        
        public void GetTempCredentialsAsync(string accountID, string email, string password) {
            this.GetTempCredentialsAsync(accountID, email, password, null);
        }
        
        public void GetTempCredentialsAsync(string accountID, string email, string password, object userState) {
            if ((this.GetTempCredentialsOperationCompleted == null)) {
                this.GetTempCredentialsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetTempCredentialsOperationCompleted);
            }
            this.InvokeAsync("GetTempCredentials", new object[] {
                        accountID,
                        email,
                        password}, this.GetTempCredentialsOperationCompleted, userState);
        }
        
        private void OnGetTempCredentialsOperationCompleted(object arg) {
            if ((this.GetTempCredentialsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetTempCredentialsCompleted(this, new GetTempCredentialsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/GetGoogleTemporaryCredentials", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetGoogleTemporaryCredentials(string accountID, string email, string password, out string projectId, out string token, out System.DateTime expireDate) {
            object[] results = this.Invoke("GetGoogleTemporaryCredentials", new object[] {
                        accountID,
                        email,
                        password});
            projectId = ((string)(results[1]));
            token = ((string)(results[2]));
            expireDate = ((System.DateTime)(results[3]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginGetGoogleTemporaryCredentials(string accountID, string email, string password, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetGoogleTemporaryCredentials", new object[] {
                        accountID,
                        email,
                        password}, callback, asyncState);
        }
        
        public bool EndGetGoogleTemporaryCredentials(System.IAsyncResult asyncResult, out string projectId, out string token, out System.DateTime expireDate) {
            object[] results = this.EndInvoke(asyncResult);
            projectId = ((string)(results[1]));
            token = ((string)(results[2]));
            expireDate = ((System.DateTime)(results[3]));
            return ((bool)(results[0]));
        }
        
        public void GetGoogleTemporaryCredentialsAsync(string accountID, string email, string password) {
            this.GetGoogleTemporaryCredentialsAsync(accountID, email, password, null);
        }
        
        public void GetGoogleTemporaryCredentialsAsync(string accountID, string email, string password, object userState) {
            if ((this.GetGoogleTemporaryCredentialsOperationCompleted == null)) {
                this.GetGoogleTemporaryCredentialsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetGoogleTemporaryCredentialsOperationCompleted);
            }
            this.InvokeAsync("GetGoogleTemporaryCredentials", new object[] {
                        accountID,
                        email,
                        password}, this.GetGoogleTemporaryCredentialsOperationCompleted, userState);
        }
        
        private void OnGetGoogleTemporaryCredentialsOperationCompleted(object arg) {
            if ((this.GetGoogleTemporaryCredentialsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetGoogleTemporaryCredentialsCompleted(this, new GetGoogleTemporaryCredentialsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/GetResourceString", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetResourceString(string accountID, string email, string password, string canonicalString, string queryString, out string accessKey) {
            object[] results = this.Invoke("GetResourceString", new object[] {
                        accountID,
                        email,
                        password,
                        canonicalString,
                        queryString});
            accessKey = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetResourceString(string accountID, string email, string password, string canonicalString, string queryString, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetResourceString", new object[] {
                        accountID,
                        email,
                        password,
                        canonicalString,
                        queryString}, callback, asyncState);
        }
        
        public string EndGetResourceString(System.IAsyncResult asyncResult, out string accessKey) {
            object[] results = this.EndInvoke(asyncResult);
            accessKey = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        public void GetResourceStringAsync(string accountID, string email, string password, string canonicalString, string queryString) {
            this.GetResourceStringAsync(accountID, email, password, canonicalString, queryString, null);
        }
        
        public void GetResourceStringAsync(string accountID, string email, string password, string canonicalString, string queryString, object userState) {
            if ((this.GetResourceStringOperationCompleted == null)) {
                this.GetResourceStringOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetResourceStringOperationCompleted);
            }
            this.InvokeAsync("GetResourceString", new object[] {
                        accountID,
                        email,
                        password,
                        canonicalString,
                        queryString}, this.GetResourceStringOperationCompleted, userState);
        }
        
        private void OnGetResourceStringOperationCompleted(object arg) {
            if ((this.GetResourceStringCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetResourceStringCompleted(this, new GetResourceStringCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/GetUserBuckets", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public S3Object[] GetUserBuckets(string email, string password, string accountID) {
            object[] results = this.Invoke("GetUserBuckets", new object[] {
                        email,
                        password,
                        accountID});
            return ((S3Object[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetUserBuckets(string email, string password, string accountID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetUserBuckets", new object[] {
                        email,
                        password,
                        accountID}, callback, asyncState);
        }
        
        public S3Object[] EndGetUserBuckets(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((S3Object[])(results[0]));
        }
        
        public void GetUserBucketsAsync(string email, string password, string accountID) {
            this.GetUserBucketsAsync(email, password, accountID, null);
        }
        
        public void GetUserBucketsAsync(string email, string password, string accountID, object userState) {
            if ((this.GetUserBucketsOperationCompleted == null)) {
                this.GetUserBucketsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetUserBucketsOperationCompleted);
            }
            this.InvokeAsync("GetUserBuckets", new object[] {
                        email,
                        password,
                        accountID}, this.GetUserBucketsOperationCompleted, userState);
        }
        
        private void OnGetUserBucketsOperationCompleted(object arg) {
            if ((this.GetUserBucketsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetUserBucketsCompleted(this, new GetUserBucketsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/GetRestoreJob", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetRestoreJob(string accountID, string email, string password, long jobVolume, string bucket, string path) {
            object[] results = this.Invoke("GetRestoreJob", new object[] {
                        accountID,
                        email,
                        password,
                        jobVolume,
                        bucket,
                        path});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginGetRestoreJob(string accountID, string email, string password, long jobVolume, string bucket, string path, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetRestoreJob", new object[] {
                        accountID,
                        email,
                        password,
                        jobVolume,
                        bucket,
                        path}, callback, asyncState);
        }
        
        public bool EndGetRestoreJob(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void GetRestoreJobAsync(string accountID, string email, string password, long jobVolume, string bucket, string path) {
            this.GetRestoreJobAsync(accountID, email, password, jobVolume, bucket, path, null);
        }
        
        public void GetRestoreJobAsync(string accountID, string email, string password, long jobVolume, string bucket, string path, object userState) {
            if ((this.GetRestoreJobOperationCompleted == null)) {
                this.GetRestoreJobOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRestoreJobOperationCompleted);
            }
            this.InvokeAsync("GetRestoreJob", new object[] {
                        accountID,
                        email,
                        password,
                        jobVolume,
                        bucket,
                        path}, this.GetRestoreJobOperationCompleted, userState);
        }
        
        private void OnGetRestoreJobOperationCompleted(object arg) {
            if ((this.GetRestoreJobCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRestoreJobCompleted(this, new GetRestoreJobCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/GetSignedUrl3", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetSignedUrl3(string accountID, string email, string password, string bucketName, string key, int minutes, string responseContentDisposition, bool useSSL) {
            object[] results = this.Invoke("GetSignedUrl3", new object[] {
                        accountID,
                        email,
                        password,
                        bucketName,
                        key,
                        minutes,
                        responseContentDisposition,
                        useSSL});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetSignedUrl3(string accountID, string email, string password, string bucketName, string key, int minutes, string responseContentDisposition, bool useSSL, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetSignedUrl3", new object[] {
                        accountID,
                        email,
                        password,
                        bucketName,
                        key,
                        minutes,
                        responseContentDisposition,
                        useSSL}, callback, asyncState);
        }
        
        public string EndGetSignedUrl3(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void GetSignedUrl3Async(string accountID, string email, string password, string bucketName, string key, int minutes, string responseContentDisposition, bool useSSL) {
            this.GetSignedUrl3Async(accountID, email, password, bucketName, key, minutes, responseContentDisposition, useSSL, null);
        }
        
        public void GetSignedUrl3Async(string accountID, string email, string password, string bucketName, string key, int minutes, string responseContentDisposition, bool useSSL, object userState) {
            if ((this.GetSignedUrl3OperationCompleted == null)) {
                this.GetSignedUrl3OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSignedUrl3OperationCompleted);
            }
            this.InvokeAsync("GetSignedUrl3", new object[] {
                        accountID,
                        email,
                        password,
                        bucketName,
                        key,
                        minutes,
                        responseContentDisposition,
                        useSSL}, this.GetSignedUrl3OperationCompleted, userState);
        }
        
        private void OnGetSignedUrl3OperationCompleted(object arg) {
            if ((this.GetSignedUrl3Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSignedUrl3Completed(this, new GetSignedUrl3CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/GetSignedUrl2", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetSignedUrl2(string accountID, string email, string password, string bucketName, string key, int minutes, string responseContentDisposition) {
            object[] results = this.Invoke("GetSignedUrl2", new object[] {
                        accountID,
                        email,
                        password,
                        bucketName,
                        key,
                        minutes,
                        responseContentDisposition});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetSignedUrl2(string accountID, string email, string password, string bucketName, string key, int minutes, string responseContentDisposition, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetSignedUrl2", new object[] {
                        accountID,
                        email,
                        password,
                        bucketName,
                        key,
                        minutes,
                        responseContentDisposition}, callback, asyncState);
        }
        
        public string EndGetSignedUrl2(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void GetSignedUrl2Async(string accountID, string email, string password, string bucketName, string key, int minutes, string responseContentDisposition) {
            this.GetSignedUrl2Async(accountID, email, password, bucketName, key, minutes, responseContentDisposition, null);
        }
        
        public void GetSignedUrl2Async(string accountID, string email, string password, string bucketName, string key, int minutes, string responseContentDisposition, object userState) {
            if ((this.GetSignedUrl2OperationCompleted == null)) {
                this.GetSignedUrl2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSignedUrl2OperationCompleted);
            }
            this.InvokeAsync("GetSignedUrl2", new object[] {
                        accountID,
                        email,
                        password,
                        bucketName,
                        key,
                        minutes,
                        responseContentDisposition}, this.GetSignedUrl2OperationCompleted, userState);
        }
        
        private void OnGetSignedUrl2OperationCompleted(object arg) {
            if ((this.GetSignedUrl2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSignedUrl2Completed(this, new GetSignedUrl2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://torbero.com/service/GetSignedUrl", RequestNamespace="http://torbero.com/service", ResponseNamespace="http://torbero.com/service", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetSignedUrl(string accountID, string email, string password, string bucketName, string key, int minutes) {
            object[] results = this.Invoke("GetSignedUrl", new object[] {
                        accountID,
                        email,
                        password,
                        bucketName,
                        key,
                        minutes});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetSignedUrl(string accountID, string email, string password, string bucketName, string key, int minutes, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetSignedUrl", new object[] {
                        accountID,
                        email,
                        password,
                        bucketName,
                        key,
                        minutes}, callback, asyncState);
        }
        
        public string EndGetSignedUrl(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void GetSignedUrlAsync(string accountID, string email, string password, string bucketName, string key, int minutes) {
            this.GetSignedUrlAsync(accountID, email, password, bucketName, key, minutes, null);
        }
        
        public void GetSignedUrlAsync(string accountID, string email, string password, string bucketName, string key, int minutes, object userState) {
            if ((this.GetSignedUrlOperationCompleted == null)) {
                this.GetSignedUrlOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSignedUrlOperationCompleted);
            }
            this.InvokeAsync("GetSignedUrl", new object[] {
                        accountID,
                        email,
                        password,
                        bucketName,
                        key,
                        minutes}, this.GetSignedUrlOperationCompleted, userState);
        }
        
        private void OnGetSignedUrlOperationCompleted(object arg) {
            if ((this.GetSignedUrlCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSignedUrlCompleted(this, new GetSignedUrlCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
}
