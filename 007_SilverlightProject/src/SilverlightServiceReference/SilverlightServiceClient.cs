namespace SilverlightProject.SilverlightServiceReference {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class SilverlightServiceClient : System.ServiceModel.ClientBase<ISilverlightService>, ISilverlightService {
        
        private System.ServiceModel.ClientBase<ISilverlightService>.BeginOperationDelegate onBeginGetUserListDelegate;
        
        private System.ServiceModel.ClientBase<ISilverlightService>.EndOperationDelegate onEndGetUserListDelegate;
        
        private System.Threading.SendOrPostCallback onGetUserListCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ISilverlightService>.BeginOperationDelegate onBeginGetUserModelDelegate;
        
        private System.ServiceModel.ClientBase<ISilverlightService>.EndOperationDelegate onEndGetUserModelDelegate;
        
        private System.Threading.SendOrPostCallback onGetUserModelCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ISilverlightService>.BeginOperationDelegate onBeginOpenDelegate;
        
        private System.ServiceModel.ClientBase<ISilverlightService>.EndOperationDelegate onEndOpenDelegate;
        
        private System.Threading.SendOrPostCallback onOpenCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ISilverlightService>.BeginOperationDelegate onBeginCloseDelegate;
        
        private System.ServiceModel.ClientBase<ISilverlightService>.EndOperationDelegate onEndCloseDelegate;
        
        private System.Threading.SendOrPostCallback onCloseCompletedDelegate;
        
        public SilverlightServiceClient() {
        }
        
        public SilverlightServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SilverlightServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SilverlightServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SilverlightServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Net.CookieContainer CookieContainer {
            get {
                System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
                if ((httpCookieContainerManager != null)) {
                    return httpCookieContainerManager.CookieContainer;
                }
                else {
                    return null;
                }
            }
            set {
                System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
                if ((httpCookieContainerManager != null)) {
                    httpCookieContainerManager.CookieContainer = value;
                }
                else {
                    throw new System.InvalidOperationException("无法设置 CookieContainer。请确保绑定包含 HttpCookieContainerBindingElement。");
                }
            }
        }
        
        public event System.EventHandler<GetUserListCompletedEventArgs> GetUserListCompleted;
        
        public event System.EventHandler<GetUserModelCompletedEventArgs> GetUserModelCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OpenCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> CloseCompleted;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ISilverlightService.BeginGetUserList(string strWhere, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetUserList(strWhere, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Collections.ObjectModel.ObservableCollection<TB_zdgl_Users> ISilverlightService.EndGetUserList(System.IAsyncResult result) {
            return base.Channel.EndGetUserList(result);
        }
        
        private System.IAsyncResult OnBeginGetUserList(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string strWhere = ((string)(inValues[0]));
            return ((ISilverlightService)(this)).BeginGetUserList(strWhere, callback, asyncState);
        }
        
        private object[] OnEndGetUserList(System.IAsyncResult result) {
            System.Collections.ObjectModel.ObservableCollection<TB_zdgl_Users> retVal = ((ISilverlightService)(this)).EndGetUserList(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetUserListCompleted(object state) {
            if ((this.GetUserListCompleted != null)) {
                System.ServiceModel.ClientBase<ISilverlightService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ISilverlightService>.InvokeAsyncCompletedEventArgs)(state));
                this.GetUserListCompleted(this, new GetUserListCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetUserListAsync(string strWhere) {
            this.GetUserListAsync(strWhere, null);
        }
        
        public void GetUserListAsync(string strWhere, object userState) {
            if ((this.onBeginGetUserListDelegate == null)) {
                this.onBeginGetUserListDelegate = new System.ServiceModel.ClientBase<ISilverlightService>.BeginOperationDelegate(this.OnBeginGetUserList);
            }
            if ((this.onEndGetUserListDelegate == null)) {
                this.onEndGetUserListDelegate = new System.ServiceModel.ClientBase<ISilverlightService>.EndOperationDelegate(this.OnEndGetUserList);
            }
            if ((this.onGetUserListCompletedDelegate == null)) {
                this.onGetUserListCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetUserListCompleted);
            }
            base.InvokeAsync(this.onBeginGetUserListDelegate, new object[] {
                        strWhere}, this.onEndGetUserListDelegate, this.onGetUserListCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ISilverlightService.BeginGetUserModel(string userID, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetUserModel(userID, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        TB_zdgl_Users ISilverlightService.EndGetUserModel(System.IAsyncResult result) {
            return base.Channel.EndGetUserModel(result);
        }
        
        private System.IAsyncResult OnBeginGetUserModel(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string userID = ((string)(inValues[0]));
            return ((ISilverlightService)(this)).BeginGetUserModel(userID, callback, asyncState);
        }
        
        private object[] OnEndGetUserModel(System.IAsyncResult result) {
            TB_zdgl_Users retVal = ((ISilverlightService)(this)).EndGetUserModel(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetUserModelCompleted(object state) {
            if ((this.GetUserModelCompleted != null)) {
                System.ServiceModel.ClientBase<ISilverlightService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ISilverlightService>.InvokeAsyncCompletedEventArgs)(state));
                this.GetUserModelCompleted(this, new GetUserModelCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetUserModelAsync(string userID) {
            this.GetUserModelAsync(userID, null);
        }
        
        public void GetUserModelAsync(string userID, object userState) {
            if ((this.onBeginGetUserModelDelegate == null)) {
                this.onBeginGetUserModelDelegate = new System.ServiceModel.ClientBase<ISilverlightService>.BeginOperationDelegate(this.OnBeginGetUserModel);
            }
            if ((this.onEndGetUserModelDelegate == null)) {
                this.onEndGetUserModelDelegate = new System.ServiceModel.ClientBase<ISilverlightService>.EndOperationDelegate(this.OnEndGetUserModel);
            }
            if ((this.onGetUserModelCompletedDelegate == null)) {
                this.onGetUserModelCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetUserModelCompleted);
            }
            base.InvokeAsync(this.onBeginGetUserModelDelegate, new object[] {
                        userID}, this.onEndGetUserModelDelegate, this.onGetUserModelCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginOpen(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(callback, asyncState);
        }
        
        private object[] OnEndOpen(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndOpen(result);
            return null;
        }
        
        private void OnOpenCompleted(object state) {
            if ((this.OpenCompleted != null)) {
                System.ServiceModel.ClientBase<ISilverlightService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ISilverlightService>.InvokeAsyncCompletedEventArgs)(state));
                this.OpenCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void OpenAsync() {
            this.OpenAsync(null);
        }
        
        public void OpenAsync(object userState) {
            if ((this.onBeginOpenDelegate == null)) {
                this.onBeginOpenDelegate = new System.ServiceModel.ClientBase<ISilverlightService>.BeginOperationDelegate(this.OnBeginOpen);
            }
            if ((this.onEndOpenDelegate == null)) {
                this.onEndOpenDelegate = new System.ServiceModel.ClientBase<ISilverlightService>.EndOperationDelegate(this.OnEndOpen);
            }
            if ((this.onOpenCompletedDelegate == null)) {
                this.onOpenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnOpenCompleted);
            }
            base.InvokeAsync(this.onBeginOpenDelegate, null, this.onEndOpenDelegate, this.onOpenCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginClose(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginClose(callback, asyncState);
        }
        
        private object[] OnEndClose(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndClose(result);
            return null;
        }
        
        private void OnCloseCompleted(object state) {
            if ((this.CloseCompleted != null)) {
                System.ServiceModel.ClientBase<ISilverlightService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ISilverlightService>.InvokeAsyncCompletedEventArgs)(state));
                this.CloseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CloseAsync() {
            this.CloseAsync(null);
        }
        
        public void CloseAsync(object userState) {
            if ((this.onBeginCloseDelegate == null)) {
                this.onBeginCloseDelegate = new System.ServiceModel.ClientBase<ISilverlightService>.BeginOperationDelegate(this.OnBeginClose);
            }
            if ((this.onEndCloseDelegate == null)) {
                this.onEndCloseDelegate = new System.ServiceModel.ClientBase<ISilverlightService>.EndOperationDelegate(this.OnEndClose);
            }
            if ((this.onCloseCompletedDelegate == null)) {
                this.onCloseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCloseCompleted);
            }
            base.InvokeAsync(this.onBeginCloseDelegate, null, this.onEndCloseDelegate, this.onCloseCompletedDelegate, userState);
        }
        
        protected override ISilverlightService CreateChannel() {
            return new SilverlightServiceClientChannel(this);
        }
        
        private class SilverlightServiceClientChannel : System.ServiceModel.ClientBase<ISilverlightService>.ChannelBase<ISilverlightService>, ISilverlightService {
            
            public SilverlightServiceClientChannel(System.ServiceModel.ClientBase<ISilverlightService> client) : 
                    base(client) {
            }
            
            public System.IAsyncResult BeginGetUserList(string strWhere, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = strWhere;
                System.IAsyncResult _result = base.BeginInvoke("GetUserList", _args, callback, asyncState);
                return _result;
            }
            
            public System.Collections.ObjectModel.ObservableCollection<TB_zdgl_Users> EndGetUserList(System.IAsyncResult result) {
                object[] _args = new object[0];
                System.Collections.ObjectModel.ObservableCollection<TB_zdgl_Users> _result = ((System.Collections.ObjectModel.ObservableCollection<TB_zdgl_Users>)(base.EndInvoke("GetUserList", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetUserModel(string userID, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = userID;
                System.IAsyncResult _result = base.BeginInvoke("GetUserModel", _args, callback, asyncState);
                return _result;
            }
            
            public TB_zdgl_Users EndGetUserModel(System.IAsyncResult result) {
                object[] _args = new object[0];
                TB_zdgl_Users _result = ((TB_zdgl_Users)(base.EndInvoke("GetUserModel", _args, result)));
                return _result;
            }
        }
    }
}
