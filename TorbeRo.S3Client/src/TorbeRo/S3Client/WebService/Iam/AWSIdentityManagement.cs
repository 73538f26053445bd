namespace TorbeRo.S3Client.WebService.Iam {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="AWSIdentityManagementBinding", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")]
    public class AWSIdentityManagement : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback DeleteSigningCertificateOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateGroupOperationCompleted;
        
        private System.Threading.SendOrPostCallback ListPoliciesOperationCompleted;
        
        private System.Threading.SendOrPostCallback ListGroupsOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateAccessKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback ListUsersOperationCompleted;
        
        private System.Threading.SendOrPostCallback PutPolicyOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback UploadSigningCertificateOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateSigningCertificateOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateGroupOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGroupOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateAccessKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback ListAccessKeysOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteGroupOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeletePolicyOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteAccessKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback ListSigningCertificatesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPolicyOperationCompleted;
        
        public AWSIdentityManagement() {
            this.Url = "https://iam.amazonaws.com";
        }
        
        public event DeleteSigningCertificateCompletedEventHandler DeleteSigningCertificateCompleted;
        
        public event CreateGroupCompletedEventHandler CreateGroupCompleted;
        
        public event ListPoliciesCompletedEventHandler ListPoliciesCompleted;
        
        public event ListGroupsCompletedEventHandler ListGroupsCompleted;
        
        public event UpdateAccessKeyCompletedEventHandler UpdateAccessKeyCompleted;
        
        public event CreateUserCompletedEventHandler CreateUserCompleted;
        
        public event ListUsersCompletedEventHandler ListUsersCompleted;
        
        public event PutPolicyCompletedEventHandler PutPolicyCompleted;
        
        public event DeleteUserCompletedEventHandler DeleteUserCompleted;
        
        public event UploadSigningCertificateCompletedEventHandler UploadSigningCertificateCompleted;
        
        public event UpdateSigningCertificateCompletedEventHandler UpdateSigningCertificateCompleted;
        
        public event UpdateGroupCompletedEventHandler UpdateGroupCompleted;
        
        public event GetGroupCompletedEventHandler GetGroupCompleted;
        
        public event CreateAccessKeyCompletedEventHandler CreateAccessKeyCompleted;
        
        public event GetUserCompletedEventHandler GetUserCompleted;
        
        public event ListAccessKeysCompletedEventHandler ListAccessKeysCompleted;
        
        public event UpdateUserCompletedEventHandler UpdateUserCompleted;
        
        public event DeleteGroupCompletedEventHandler DeleteGroupCompleted;
        
        public event DeletePolicyCompletedEventHandler DeletePolicyCompleted;
        
        public event DeleteAccessKeyCompletedEventHandler DeleteAccessKeyCompleted;
        
        public event ListSigningCertificatesCompletedEventHandler ListSigningCertificatesCompleted;
        
        public event GetPolicyCompletedEventHandler GetPolicyCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DeleteSigningCertificate", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("DeleteSigningCertificateResponse", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")]
        public DeleteSigningCertificateResponse DeleteSigningCertificate([System.Xml.Serialization.XmlElementAttribute("DeleteSigningCertificate", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")] DeleteSigningCertificate DeleteSigningCertificate1) {
            object[] results = this.Invoke("DeleteSigningCertificate", new object[] {
                        DeleteSigningCertificate1});
            return ((DeleteSigningCertificateResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginDeleteSigningCertificate(DeleteSigningCertificate DeleteSigningCertificate1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DeleteSigningCertificate", new object[] {
                        DeleteSigningCertificate1}, callback, asyncState);
        }
        
        public DeleteSigningCertificateResponse EndDeleteSigningCertificate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DeleteSigningCertificateResponse)(results[0]));
        }
        
        public void DeleteSigningCertificateAsync(DeleteSigningCertificate DeleteSigningCertificate1) {
            this.DeleteSigningCertificateAsync(DeleteSigningCertificate1, null);
        }
        
        public void DeleteSigningCertificateAsync(DeleteSigningCertificate DeleteSigningCertificate1, object userState) {
            if ((this.DeleteSigningCertificateOperationCompleted == null)) {
                this.DeleteSigningCertificateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteSigningCertificateOperationCompleted);
            }
            this.InvokeAsync("DeleteSigningCertificate", new object[] {
                        DeleteSigningCertificate1}, this.DeleteSigningCertificateOperationCompleted, userState);
        }
        
        private void OnDeleteSigningCertificateOperationCompleted(object arg) {
            if ((this.DeleteSigningCertificateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteSigningCertificateCompleted(this, new DeleteSigningCertificateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("CreateGroup", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("CreateGroupResponse", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")]
        public CreateGroupResponse CreateGroup([System.Xml.Serialization.XmlElementAttribute("CreateGroup", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")] CreateGroup CreateGroup1) {
            object[] results = this.Invoke("CreateGroup", new object[] {
                        CreateGroup1});
            return ((CreateGroupResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginCreateGroup(CreateGroup CreateGroup1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CreateGroup", new object[] {
                        CreateGroup1}, callback, asyncState);
        }
        
        public CreateGroupResponse EndCreateGroup(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((CreateGroupResponse)(results[0]));
        }
        
        public void CreateGroupAsync(CreateGroup CreateGroup1) {
            this.CreateGroupAsync(CreateGroup1, null);
        }
        
        public void CreateGroupAsync(CreateGroup CreateGroup1, object userState) {
            if ((this.CreateGroupOperationCompleted == null)) {
                this.CreateGroupOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateGroupOperationCompleted);
            }
            this.InvokeAsync("CreateGroup", new object[] {
                        CreateGroup1}, this.CreateGroupOperationCompleted, userState);
        }
        
        private void OnCreateGroupOperationCompleted(object arg) {
            if ((this.CreateGroupCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateGroupCompleted(this, new CreateGroupCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("ListPolicies", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("ListPoliciesResponse", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")]
        public ListPoliciesResponse ListPolicies([System.Xml.Serialization.XmlElementAttribute("ListPolicies", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")] ListPolicies ListPolicies1) {
            object[] results = this.Invoke("ListPolicies", new object[] {
                        ListPolicies1});
            return ((ListPoliciesResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginListPolicies(ListPolicies ListPolicies1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ListPolicies", new object[] {
                        ListPolicies1}, callback, asyncState);
        }
        
        public ListPoliciesResponse EndListPolicies(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ListPoliciesResponse)(results[0]));
        }
        
        public void ListPoliciesAsync(ListPolicies ListPolicies1) {
            this.ListPoliciesAsync(ListPolicies1, null);
        }
        
        public void ListPoliciesAsync(ListPolicies ListPolicies1, object userState) {
            if ((this.ListPoliciesOperationCompleted == null)) {
                this.ListPoliciesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnListPoliciesOperationCompleted);
            }
            this.InvokeAsync("ListPolicies", new object[] {
                        ListPolicies1}, this.ListPoliciesOperationCompleted, userState);
        }
        
        private void OnListPoliciesOperationCompleted(object arg) {
            if ((this.ListPoliciesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ListPoliciesCompleted(this, new ListPoliciesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("ListGroups", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("ListGroupsResponse", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")]
        public ListGroupsResponse ListGroups([System.Xml.Serialization.XmlElementAttribute("ListGroups", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")] ListGroups ListGroups1) {
            object[] results = this.Invoke("ListGroups", new object[] {
                        ListGroups1});
            return ((ListGroupsResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginListGroups(ListGroups ListGroups1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ListGroups", new object[] {
                        ListGroups1}, callback, asyncState);
        }
        
        public ListGroupsResponse EndListGroups(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ListGroupsResponse)(results[0]));
        }
        
        public void ListGroupsAsync(ListGroups ListGroups1) {
            this.ListGroupsAsync(ListGroups1, null);
        }
        
        public void ListGroupsAsync(ListGroups ListGroups1, object userState) {
            if ((this.ListGroupsOperationCompleted == null)) {
                this.ListGroupsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnListGroupsOperationCompleted);
            }
            this.InvokeAsync("ListGroups", new object[] {
                        ListGroups1}, this.ListGroupsOperationCompleted, userState);
        }
        
        private void OnListGroupsOperationCompleted(object arg) {
            if ((this.ListGroupsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ListGroupsCompleted(this, new ListGroupsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("UpdateAccessKey", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("UpdateAccessKeyResponse", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")]
        public UpdateAccessKeyResponse UpdateAccessKey([System.Xml.Serialization.XmlElementAttribute("UpdateAccessKey", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")] UpdateAccessKey UpdateAccessKey1) {
            object[] results = this.Invoke("UpdateAccessKey", new object[] {
                        UpdateAccessKey1});
            return ((UpdateAccessKeyResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginUpdateAccessKey(UpdateAccessKey UpdateAccessKey1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateAccessKey", new object[] {
                        UpdateAccessKey1}, callback, asyncState);
        }
        
        public UpdateAccessKeyResponse EndUpdateAccessKey(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((UpdateAccessKeyResponse)(results[0]));
        }
        
        public void UpdateAccessKeyAsync(UpdateAccessKey UpdateAccessKey1) {
            this.UpdateAccessKeyAsync(UpdateAccessKey1, null);
        }
        
        public void UpdateAccessKeyAsync(UpdateAccessKey UpdateAccessKey1, object userState) {
            if ((this.UpdateAccessKeyOperationCompleted == null)) {
                this.UpdateAccessKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateAccessKeyOperationCompleted);
            }
            this.InvokeAsync("UpdateAccessKey", new object[] {
                        UpdateAccessKey1}, this.UpdateAccessKeyOperationCompleted, userState);
        }
        
        private void OnUpdateAccessKeyOperationCompleted(object arg) {
            if ((this.UpdateAccessKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateAccessKeyCompleted(this, new UpdateAccessKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("CreateUser", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("CreateUserResponse", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")]
        public CreateUserResponse CreateUser([System.Xml.Serialization.XmlElementAttribute("CreateUser", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")] CreateUser CreateUser1) {
            object[] results = this.Invoke("CreateUser", new object[] {
                        CreateUser1});
            return ((CreateUserResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginCreateUser(CreateUser CreateUser1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CreateUser", new object[] {
                        CreateUser1}, callback, asyncState);
        }
        
        public CreateUserResponse EndCreateUser(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((CreateUserResponse)(results[0]));
        }
        
        public void CreateUserAsync(CreateUser CreateUser1) {
            this.CreateUserAsync(CreateUser1, null);
        }
        
        public void CreateUserAsync(CreateUser CreateUser1, object userState) {
            if ((this.CreateUserOperationCompleted == null)) {
                this.CreateUserOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateUserOperationCompleted);
            }
            this.InvokeAsync("CreateUser", new object[] {
                        CreateUser1}, this.CreateUserOperationCompleted, userState);
        }
        
        private void OnCreateUserOperationCompleted(object arg) {
            if ((this.CreateUserCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateUserCompleted(this, new CreateUserCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("ListUsers", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("ListUsersResponse", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")]
        public ListUsersResponse ListUsers([System.Xml.Serialization.XmlElementAttribute("ListUsers", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")] ListUsers ListUsers1) {
            object[] results = this.Invoke("ListUsers", new object[] {
                        ListUsers1});
            return ((ListUsersResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginListUsers(ListUsers ListUsers1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ListUsers", new object[] {
                        ListUsers1}, callback, asyncState);
        }
        
        public ListUsersResponse EndListUsers(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ListUsersResponse)(results[0]));
        }
        
        public void ListUsersAsync(ListUsers ListUsers1) {
            this.ListUsersAsync(ListUsers1, null);
        }
        
        public void ListUsersAsync(ListUsers ListUsers1, object userState) {
            if ((this.ListUsersOperationCompleted == null)) {
                this.ListUsersOperationCompleted = new System.Threading.SendOrPostCallback(this.OnListUsersOperationCompleted);
            }
            this.InvokeAsync("ListUsers", new object[] {
                        ListUsers1}, this.ListUsersOperationCompleted, userState);
        }
        
        private void OnListUsersOperationCompleted(object arg) {
            if ((this.ListUsersCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ListUsersCompleted(this, new ListUsersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("PutPolicy", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("PutPolicyResponse", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")]
        public PutPolicyResponse PutPolicy([System.Xml.Serialization.XmlElementAttribute("PutPolicy", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")] PutPolicy PutPolicy1) {
            object[] results = this.Invoke("PutPolicy", new object[] {
                        PutPolicy1});
            return ((PutPolicyResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginPutPolicy(PutPolicy PutPolicy1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PutPolicy", new object[] {
                        PutPolicy1}, callback, asyncState);
        }
        
        public PutPolicyResponse EndPutPolicy(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((PutPolicyResponse)(results[0]));
        }
        
        public void PutPolicyAsync(PutPolicy PutPolicy1) {
            this.PutPolicyAsync(PutPolicy1, null);
        }
        
        public void PutPolicyAsync(PutPolicy PutPolicy1, object userState) {
            if ((this.PutPolicyOperationCompleted == null)) {
                this.PutPolicyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPutPolicyOperationCompleted);
            }
            this.InvokeAsync("PutPolicy", new object[] {
                        PutPolicy1}, this.PutPolicyOperationCompleted, userState);
        }
        
        private void OnPutPolicyOperationCompleted(object arg) {
            if ((this.PutPolicyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PutPolicyCompleted(this, new PutPolicyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DeleteUser", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("DeleteUserResponse", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")]
        public DeleteUserResponse DeleteUser([System.Xml.Serialization.XmlElementAttribute("DeleteUser", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")] DeleteUser DeleteUser1) {
            object[] results = this.Invoke("DeleteUser", new object[] {
                        DeleteUser1});
            return ((DeleteUserResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginDeleteUser(DeleteUser DeleteUser1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DeleteUser", new object[] {
                        DeleteUser1}, callback, asyncState);
        }
        
        public DeleteUserResponse EndDeleteUser(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DeleteUserResponse)(results[0]));
        }
        
        public void DeleteUserAsync(DeleteUser DeleteUser1) {
            this.DeleteUserAsync(DeleteUser1, null);
        }
        
        public void DeleteUserAsync(DeleteUser DeleteUser1, object userState) {
            if ((this.DeleteUserOperationCompleted == null)) {
                this.DeleteUserOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteUserOperationCompleted);
            }
            this.InvokeAsync("DeleteUser", new object[] {
                        DeleteUser1}, this.DeleteUserOperationCompleted, userState);
        }
        
        private void OnDeleteUserOperationCompleted(object arg) {
            if ((this.DeleteUserCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteUserCompleted(this, new DeleteUserCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("UploadSigningCertificate", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("UploadSigningCertificateResponse", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")]
        public UploadSigningCertificateResponse UploadSigningCertificate([System.Xml.Serialization.XmlElementAttribute("UploadSigningCertificate", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")] UploadSigningCertificate UploadSigningCertificate1) {
            object[] results = this.Invoke("UploadSigningCertificate", new object[] {
                        UploadSigningCertificate1});
            return ((UploadSigningCertificateResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginUploadSigningCertificate(UploadSigningCertificate UploadSigningCertificate1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UploadSigningCertificate", new object[] {
                        UploadSigningCertificate1}, callback, asyncState);
        }
        
        public UploadSigningCertificateResponse EndUploadSigningCertificate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((UploadSigningCertificateResponse)(results[0]));
        }
        
        public void UploadSigningCertificateAsync(UploadSigningCertificate UploadSigningCertificate1) {
            this.UploadSigningCertificateAsync(UploadSigningCertificate1, null);
        }
        
        public void UploadSigningCertificateAsync(UploadSigningCertificate UploadSigningCertificate1, object userState) {
            if ((this.UploadSigningCertificateOperationCompleted == null)) {
                this.UploadSigningCertificateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadSigningCertificateOperationCompleted);
            }
            this.InvokeAsync("UploadSigningCertificate", new object[] {
                        UploadSigningCertificate1}, this.UploadSigningCertificateOperationCompleted, userState);
        }
        
        private void OnUploadSigningCertificateOperationCompleted(object arg) {
            if ((this.UploadSigningCertificateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadSigningCertificateCompleted(this, new UploadSigningCertificateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("UpdateSigningCertificate", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("UpdateSigningCertificateResponse", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")]
        public UpdateSigningCertificateResponse UpdateSigningCertificate([System.Xml.Serialization.XmlElementAttribute("UpdateSigningCertificate", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")] UpdateSigningCertificate UpdateSigningCertificate1) {
            object[] results = this.Invoke("UpdateSigningCertificate", new object[] {
                        UpdateSigningCertificate1});
            return ((UpdateSigningCertificateResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginUpdateSigningCertificate(UpdateSigningCertificate UpdateSigningCertificate1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateSigningCertificate", new object[] {
                        UpdateSigningCertificate1}, callback, asyncState);
        }
        
        public UpdateSigningCertificateResponse EndUpdateSigningCertificate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((UpdateSigningCertificateResponse)(results[0]));
        }
        
        public void UpdateSigningCertificateAsync(UpdateSigningCertificate UpdateSigningCertificate1) {
            this.UpdateSigningCertificateAsync(UpdateSigningCertificate1, null);
        }
        
        public void UpdateSigningCertificateAsync(UpdateSigningCertificate UpdateSigningCertificate1, object userState) {
            if ((this.UpdateSigningCertificateOperationCompleted == null)) {
                this.UpdateSigningCertificateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateSigningCertificateOperationCompleted);
            }
            this.InvokeAsync("UpdateSigningCertificate", new object[] {
                        UpdateSigningCertificate1}, this.UpdateSigningCertificateOperationCompleted, userState);
        }
        
        private void OnUpdateSigningCertificateOperationCompleted(object arg) {
            if ((this.UpdateSigningCertificateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateSigningCertificateCompleted(this, new UpdateSigningCertificateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("UpdateGroup", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("UpdateGroupResponse", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")]
        public UpdateGroupResponse UpdateGroup([System.Xml.Serialization.XmlElementAttribute("UpdateGroup", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")] UpdateGroup UpdateGroup1) {
            object[] results = this.Invoke("UpdateGroup", new object[] {
                        UpdateGroup1});
            return ((UpdateGroupResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginUpdateGroup(UpdateGroup UpdateGroup1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateGroup", new object[] {
                        UpdateGroup1}, callback, asyncState);
        }
        
        public UpdateGroupResponse EndUpdateGroup(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((UpdateGroupResponse)(results[0]));
        }
        
        public void UpdateGroupAsync(UpdateGroup UpdateGroup1) {
            this.UpdateGroupAsync(UpdateGroup1, null);
        }
        
        public void UpdateGroupAsync(UpdateGroup UpdateGroup1, object userState) {
            if ((this.UpdateGroupOperationCompleted == null)) {
                this.UpdateGroupOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateGroupOperationCompleted);
            }
            this.InvokeAsync("UpdateGroup", new object[] {
                        UpdateGroup1}, this.UpdateGroupOperationCompleted, userState);
        }
        
        private void OnUpdateGroupOperationCompleted(object arg) {
            if ((this.UpdateGroupCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateGroupCompleted(this, new UpdateGroupCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("GetGroup", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetGroupResponse", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")]
        public GetGroupResponse GetGroup([System.Xml.Serialization.XmlElementAttribute("GetGroup", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")] GetGroup GetGroup1) {
            object[] results = this.Invoke("GetGroup", new object[] {
                        GetGroup1});
            return ((GetGroupResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginGetGroup(GetGroup GetGroup1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetGroup", new object[] {
                        GetGroup1}, callback, asyncState);
        }
        
        public GetGroupResponse EndGetGroup(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((GetGroupResponse)(results[0]));
        }
        
        public void GetGroupAsync(GetGroup GetGroup1) {
            this.GetGroupAsync(GetGroup1, null);
        }
        
        public void GetGroupAsync(GetGroup GetGroup1, object userState) {
            if ((this.GetGroupOperationCompleted == null)) {
                this.GetGroupOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetGroupOperationCompleted);
            }
            this.InvokeAsync("GetGroup", new object[] {
                        GetGroup1}, this.GetGroupOperationCompleted, userState);
        }
        
        private void OnGetGroupOperationCompleted(object arg) {
            if ((this.GetGroupCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetGroupCompleted(this, new GetGroupCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("CreateAccessKey", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("CreateAccessKeyResponse", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")]
        public CreateAccessKeyResponse CreateAccessKey([System.Xml.Serialization.XmlElementAttribute("CreateAccessKey", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")] CreateAccessKey CreateAccessKey1) {
            object[] results = this.Invoke("CreateAccessKey", new object[] {
                        CreateAccessKey1});
            return ((CreateAccessKeyResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginCreateAccessKey(CreateAccessKey CreateAccessKey1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CreateAccessKey", new object[] {
                        CreateAccessKey1}, callback, asyncState);
        }
        
        public CreateAccessKeyResponse EndCreateAccessKey(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((CreateAccessKeyResponse)(results[0]));
        }
        
        public void CreateAccessKeyAsync(CreateAccessKey CreateAccessKey1) {
            this.CreateAccessKeyAsync(CreateAccessKey1, null);
        }
        
        public void CreateAccessKeyAsync(CreateAccessKey CreateAccessKey1, object userState) {
            if ((this.CreateAccessKeyOperationCompleted == null)) {
                this.CreateAccessKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateAccessKeyOperationCompleted);
            }
            this.InvokeAsync("CreateAccessKey", new object[] {
                        CreateAccessKey1}, this.CreateAccessKeyOperationCompleted, userState);
        }
        
        private void OnCreateAccessKeyOperationCompleted(object arg) {
            if ((this.CreateAccessKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateAccessKeyCompleted(this, new CreateAccessKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("GetUser", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetUserResponse", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")]
        public GetUserResponse GetUser([System.Xml.Serialization.XmlElementAttribute("GetUser", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")] GetUser GetUser1) {
            object[] results = this.Invoke("GetUser", new object[] {
                        GetUser1});
            return ((GetUserResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginGetUser(GetUser GetUser1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetUser", new object[] {
                        GetUser1}, callback, asyncState);
        }
        
        public GetUserResponse EndGetUser(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((GetUserResponse)(results[0]));
        }
        
        public void GetUserAsync(GetUser GetUser1) {
            this.GetUserAsync(GetUser1, null);
        }
        
        public void GetUserAsync(GetUser GetUser1, object userState) {
            if ((this.GetUserOperationCompleted == null)) {
                this.GetUserOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetUserOperationCompleted);
            }
            this.InvokeAsync("GetUser", new object[] {
                        GetUser1}, this.GetUserOperationCompleted, userState);
        }
        
        private void OnGetUserOperationCompleted(object arg) {
            if ((this.GetUserCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetUserCompleted(this, new GetUserCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("ListAccessKeys", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("ListAccessKeysResponse", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")]
        public ListAccessKeysResponse ListAccessKeys([System.Xml.Serialization.XmlElementAttribute("ListAccessKeys", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")] ListAccessKeys ListAccessKeys1) {
            object[] results = this.Invoke("ListAccessKeys", new object[] {
                        ListAccessKeys1});
            return ((ListAccessKeysResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginListAccessKeys(ListAccessKeys ListAccessKeys1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ListAccessKeys", new object[] {
                        ListAccessKeys1}, callback, asyncState);
        }
        
        public ListAccessKeysResponse EndListAccessKeys(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ListAccessKeysResponse)(results[0]));
        }
        
        public void ListAccessKeysAsync(ListAccessKeys ListAccessKeys1) {
            this.ListAccessKeysAsync(ListAccessKeys1, null);
        }
        
        public void ListAccessKeysAsync(ListAccessKeys ListAccessKeys1, object userState) {
            if ((this.ListAccessKeysOperationCompleted == null)) {
                this.ListAccessKeysOperationCompleted = new System.Threading.SendOrPostCallback(this.OnListAccessKeysOperationCompleted);
            }
            this.InvokeAsync("ListAccessKeys", new object[] {
                        ListAccessKeys1}, this.ListAccessKeysOperationCompleted, userState);
        }
        
        private void OnListAccessKeysOperationCompleted(object arg) {
            if ((this.ListAccessKeysCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ListAccessKeysCompleted(this, new ListAccessKeysCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("UpdateUser", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("UpdateUserResponse", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")]
        public UpdateUserResponse UpdateUser([System.Xml.Serialization.XmlElementAttribute("UpdateUser", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")] UpdateUser UpdateUser1) {
            object[] results = this.Invoke("UpdateUser", new object[] {
                        UpdateUser1});
            return ((UpdateUserResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginUpdateUser(UpdateUser UpdateUser1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateUser", new object[] {
                        UpdateUser1}, callback, asyncState);
        }
        
        public UpdateUserResponse EndUpdateUser(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((UpdateUserResponse)(results[0]));
        }
        
        public void UpdateUserAsync(UpdateUser UpdateUser1) {
            this.UpdateUserAsync(UpdateUser1, null);
        }
        
        public void UpdateUserAsync(UpdateUser UpdateUser1, object userState) {
            if ((this.UpdateUserOperationCompleted == null)) {
                this.UpdateUserOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateUserOperationCompleted);
            }
            this.InvokeAsync("UpdateUser", new object[] {
                        UpdateUser1}, this.UpdateUserOperationCompleted, userState);
        }
        
        private void OnUpdateUserOperationCompleted(object arg) {
            if ((this.UpdateUserCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateUserCompleted(this, new UpdateUserCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DeleteGroup", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("DeleteGroupResponse", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")]
        public DeleteGroupResponse DeleteGroup([System.Xml.Serialization.XmlElementAttribute("DeleteGroup", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")] DeleteGroup DeleteGroup1) {
            object[] results = this.Invoke("DeleteGroup", new object[] {
                        DeleteGroup1});
            return ((DeleteGroupResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginDeleteGroup(DeleteGroup DeleteGroup1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DeleteGroup", new object[] {
                        DeleteGroup1}, callback, asyncState);
        }
        
        public DeleteGroupResponse EndDeleteGroup(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DeleteGroupResponse)(results[0]));
        }
        
        public void DeleteGroupAsync(DeleteGroup DeleteGroup1) {
            this.DeleteGroupAsync(DeleteGroup1, null);
        }
        
        public void DeleteGroupAsync(DeleteGroup DeleteGroup1, object userState) {
            if ((this.DeleteGroupOperationCompleted == null)) {
                this.DeleteGroupOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteGroupOperationCompleted);
            }
            this.InvokeAsync("DeleteGroup", new object[] {
                        DeleteGroup1}, this.DeleteGroupOperationCompleted, userState);
        }
        
        private void OnDeleteGroupOperationCompleted(object arg) {
            if ((this.DeleteGroupCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteGroupCompleted(this, new DeleteGroupCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DeletePolicy", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("DeletePolicyResponse", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")]
        public DeletePolicyResponse DeletePolicy([System.Xml.Serialization.XmlElementAttribute("DeletePolicy", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")] DeletePolicy DeletePolicy1) {
            object[] results = this.Invoke("DeletePolicy", new object[] {
                        DeletePolicy1});
            return ((DeletePolicyResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginDeletePolicy(DeletePolicy DeletePolicy1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DeletePolicy", new object[] {
                        DeletePolicy1}, callback, asyncState);
        }
        
        public DeletePolicyResponse EndDeletePolicy(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DeletePolicyResponse)(results[0]));
        }
        
        public void DeletePolicyAsync(DeletePolicy DeletePolicy1) {
            this.DeletePolicyAsync(DeletePolicy1, null);
        }
        
        public void DeletePolicyAsync(DeletePolicy DeletePolicy1, object userState) {
            if ((this.DeletePolicyOperationCompleted == null)) {
                this.DeletePolicyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeletePolicyOperationCompleted);
            }
            this.InvokeAsync("DeletePolicy", new object[] {
                        DeletePolicy1}, this.DeletePolicyOperationCompleted, userState);
        }
        
        private void OnDeletePolicyOperationCompleted(object arg) {
            if ((this.DeletePolicyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeletePolicyCompleted(this, new DeletePolicyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DeleteAccessKey", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("DeleteAccessKeyResponse", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")]
        public DeleteAccessKeyResponse DeleteAccessKey([System.Xml.Serialization.XmlElementAttribute("DeleteAccessKey", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")] DeleteAccessKey DeleteAccessKey1) {
            object[] results = this.Invoke("DeleteAccessKey", new object[] {
                        DeleteAccessKey1});
            return ((DeleteAccessKeyResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginDeleteAccessKey(DeleteAccessKey DeleteAccessKey1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DeleteAccessKey", new object[] {
                        DeleteAccessKey1}, callback, asyncState);
        }
        
        public DeleteAccessKeyResponse EndDeleteAccessKey(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DeleteAccessKeyResponse)(results[0]));
        }
        
        public void DeleteAccessKeyAsync(DeleteAccessKey DeleteAccessKey1) {
            this.DeleteAccessKeyAsync(DeleteAccessKey1, null);
        }
        
        public void DeleteAccessKeyAsync(DeleteAccessKey DeleteAccessKey1, object userState) {
            if ((this.DeleteAccessKeyOperationCompleted == null)) {
                this.DeleteAccessKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteAccessKeyOperationCompleted);
            }
            this.InvokeAsync("DeleteAccessKey", new object[] {
                        DeleteAccessKey1}, this.DeleteAccessKeyOperationCompleted, userState);
        }
        
        private void OnDeleteAccessKeyOperationCompleted(object arg) {
            if ((this.DeleteAccessKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteAccessKeyCompleted(this, new DeleteAccessKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("ListSigningCertificates", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("ListSigningCertificatesResponse", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")]
        public ListSigningCertificatesResponse ListSigningCertificates([System.Xml.Serialization.XmlElementAttribute("ListSigningCertificates", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")] ListSigningCertificates ListSigningCertificates1) {
            object[] results = this.Invoke("ListSigningCertificates", new object[] {
                        ListSigningCertificates1});
            return ((ListSigningCertificatesResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginListSigningCertificates(ListSigningCertificates ListSigningCertificates1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ListSigningCertificates", new object[] {
                        ListSigningCertificates1}, callback, asyncState);
        }
        
        public ListSigningCertificatesResponse EndListSigningCertificates(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ListSigningCertificatesResponse)(results[0]));
        }
        
        public void ListSigningCertificatesAsync(ListSigningCertificates ListSigningCertificates1) {
            this.ListSigningCertificatesAsync(ListSigningCertificates1, null);
        }
        
        public void ListSigningCertificatesAsync(ListSigningCertificates ListSigningCertificates1, object userState) {
            if ((this.ListSigningCertificatesOperationCompleted == null)) {
                this.ListSigningCertificatesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnListSigningCertificatesOperationCompleted);
            }
            this.InvokeAsync("ListSigningCertificates", new object[] {
                        ListSigningCertificates1}, this.ListSigningCertificatesOperationCompleted, userState);
        }
        
        private void OnListSigningCertificatesOperationCompleted(object arg) {
            if ((this.ListSigningCertificatesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ListSigningCertificatesCompleted(this, new ListSigningCertificatesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("GetPolicy", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetPolicyResponse", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")]
        public GetPolicyResponse GetPolicy([System.Xml.Serialization.XmlElementAttribute("GetPolicy", Namespace="https://iam.amazonaws.com/doc/2010-01-01/")] GetPolicy GetPolicy1) {
            object[] results = this.Invoke("GetPolicy", new object[] {
                        GetPolicy1});
            return ((GetPolicyResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginGetPolicy(GetPolicy GetPolicy1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPolicy", new object[] {
                        GetPolicy1}, callback, asyncState);
        }
        
        public GetPolicyResponse EndGetPolicy(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((GetPolicyResponse)(results[0]));
        }
        
        public void GetPolicyAsync(GetPolicy GetPolicy1) {
            this.GetPolicyAsync(GetPolicy1, null);
        }
        
        public void GetPolicyAsync(GetPolicy GetPolicy1, object userState) {
            if ((this.GetPolicyOperationCompleted == null)) {
                this.GetPolicyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPolicyOperationCompleted);
            }
            this.InvokeAsync("GetPolicy", new object[] {
                        GetPolicy1}, this.GetPolicyOperationCompleted, userState);
        }
        
        private void OnGetPolicyOperationCompleted(object arg) {
            if ((this.GetPolicyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPolicyCompleted(this, new GetPolicyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
}
