#pragma warning disable 1591

namespace Elnerex.CheckUpdate.Client.CheckUpdateService {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://Elnerex.org/", ConfigurationName="CheckUpdateService.CheckUpdateServiceSoap")]
    internal interface CheckUpdateServiceSoap {
        
        // CODEGEN: Generating message contract since the wrapper name (HelloWorldRequest) of message HelloWorldRequest
        //   does not match the default value (HelloWorld)
        [System.ServiceModel.OperationContractAttribute(Action="http://Elnerex.org/HelloWorld", ReplyAction="*")]
        Elnerex.CheckUpdate.Client.CheckUpdateService.HelloWorldResponse HelloWorld(Elnerex.CheckUpdate.Client.CheckUpdateService.HelloWorldRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (HelloWorldRequest) of message HelloWorldRequest
        //   does not match the default value (HelloWorld)
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://Elnerex.org/HelloWorld", ReplyAction="*")]
        System.IAsyncResult BeginHelloWorld(Elnerex.CheckUpdate.Client.CheckUpdateService.HelloWorldRequest request, System.AsyncCallback callback, object asyncState);
        
        HelloWorldResponse EndHelloWorld(System.IAsyncResult result);
        
        // CODEGEN: Generating message contract since the wrapper name (AuthenticateClientRequest) of message AuthenticateClientRequest
        //   does not match the default value (AuthenticateClient)
        [System.ServiceModel.OperationContractAttribute(Action="http://Elnerex.org/AuthenticateClient", ReplyAction="*")]
        Elnerex.CheckUpdate.Client.CheckUpdateService.AuthenticateClientResponse AuthenticateClient(Elnerex.CheckUpdate.Client.CheckUpdateService.AuthenticateClientRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (AuthenticateClientRequest) of message AuthenticateClientRequest
        //   does not match the default value (AuthenticateClient)
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://Elnerex.org/AuthenticateClient", ReplyAction="*")]
        System.IAsyncResult BeginAuthenticateClient(Elnerex.CheckUpdate.Client.CheckUpdateService.AuthenticateClientRequest request, System.AsyncCallback callback, object asyncState);
        
        AuthenticateClientResponse EndAuthenticateClient(System.IAsyncResult result);
        
        // CODEGEN: Generating message contract since the wrapper name (IsProductUpdateAvailableRequest) of message IsProductUpdateAvailableRequest
        //   does not match the default value (IsProductUpdateAvailable)
        [System.ServiceModel.OperationContractAttribute(Action="http://Elnerex.org/IsProductUpdateAvailable", ReplyAction="*")]
        Elnerex.CheckUpdate.Client.CheckUpdateService.IsProductUpdateAvailableResponse IsProductUpdateAvailable(Elnerex.CheckUpdate.Client.CheckUpdateService.IsProductUpdateAvailableRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (IsProductUpdateAvailableRequest) of message IsProductUpdateAvailableRequest
        //   does not match the default value (IsProductUpdateAvailable)
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://Elnerex.org/IsProductUpdateAvailable", ReplyAction="*")]
        System.IAsyncResult BeginIsProductUpdateAvailable(Elnerex.CheckUpdate.Client.CheckUpdateService.IsProductUpdateAvailableRequest request, System.AsyncCallback callback, object asyncState);
        
        IsProductUpdateAvailableResponse EndIsProductUpdateAvailable(System.IAsyncResult result);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="HelloWorld", WrapperNamespace="http://Elnerex.org/", IsWrapped=true)]
    public partial class HelloWorldRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Elnerex.org/", Order=0)]
        public Elnerex.CheckUpdate.Client.CheckUpdateService.HelloWorldRequestBody Body;
        
        public HelloWorldRequest() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Elnerex.org/")]
    public partial class HelloWorldRequestBody {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="HelloWorldResponse", WrapperNamespace="http://Elnerex.org/", IsWrapped=true)]
    public partial class HelloWorldResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Elnerex.org/", Order=0)]
        public Elnerex.CheckUpdate.Client.CheckUpdateService.HelloWorldResponseBody Body;
        
        public HelloWorldResponse() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Elnerex.org/")]
    public partial class HelloWorldResponseBody {
        
        private string helloWorldResultField;
        
        public string HelloWorldResult {
            get {
                return this.helloWorldResultField;
            }
            set {
                this.helloWorldResultField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateClient", WrapperNamespace="http://Elnerex.org/", IsWrapped=true)]
    public partial class AuthenticateClientRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Elnerex.org/", Order=0)]
        public Elnerex.CheckUpdate.Client.CheckUpdateService.AuthenticateClientRequestBody Body;
        
        public AuthenticateClientRequest() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Elnerex.org/")]
    public partial class AuthenticateClientRequestBody {
        
        private byte[] clientChallengeMessageField;
        
        private byte[] serverResponseField;
        
        private byte[] serverChallengeField;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] clientChallengeMessage {
            get {
                return this.clientChallengeMessageField;
            }
            set {
                this.clientChallengeMessageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] serverResponse {
            get {
                return this.serverResponseField;
            }
            set {
                this.serverResponseField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] serverChallenge {
            get {
                return this.serverChallengeField;
            }
            set {
                this.serverChallengeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateClientResponse", WrapperNamespace="http://Elnerex.org/", IsWrapped=true)]
    public partial class AuthenticateClientResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Elnerex.org/", Order=0)]
        public Elnerex.CheckUpdate.Client.CheckUpdateService.AuthenticateClientResponseBody Body;
        
        public AuthenticateClientResponse() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Elnerex.org/")]
    public partial class AuthenticateClientResponseBody {
        
        private byte[] serverResponseField;
        
        private byte[] serverChallengeField;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] serverResponse {
            get {
                return this.serverResponseField;
            }
            set {
                this.serverResponseField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] serverChallenge {
            get {
                return this.serverChallengeField;
            }
            set {
                this.serverChallengeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="IsProductUpdateAvailable", WrapperNamespace="http://Elnerex.org/", IsWrapped=true)]
    public partial class IsProductUpdateAvailableRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Elnerex.org/", Order=0)]
        public Elnerex.CheckUpdate.Client.CheckUpdateService.IsProductUpdateAvailableRequestBody Body;
        
        public IsProductUpdateAvailableRequest() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Elnerex.org/")]
    public partial class IsProductUpdateAvailableRequestBody {
        
        private byte[] clientResponseField;
        
        private string originalMessageField;
        
        private string productIDField;
        
        private string userIDField;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] clientResponse {
            get {
                return this.clientResponseField;
            }
            set {
                this.clientResponseField = value;
            }
        }
        
        public string originalMessage {
            get {
                return this.originalMessageField;
            }
            set {
                this.originalMessageField = value;
            }
        }
        
        public string productID {
            get {
                return this.productIDField;
            }
            set {
                this.productIDField = value;
            }
        }
        
        public string userID {
            get {
                return this.userIDField;
            }
            set {
                this.userIDField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="IsProductUpdateAvailableResponse", WrapperNamespace="http://Elnerex.org/", IsWrapped=true)]
    public partial class IsProductUpdateAvailableResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Elnerex.org/", Order=0)]
        public Elnerex.CheckUpdate.Client.CheckUpdateService.IsProductUpdateAvailableResponseBody Body;
        
        public IsProductUpdateAvailableResponse() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Elnerex.org/")]
    public partial class IsProductUpdateAvailableResponseBody {
        
        private bool isProductUpdateAvailableResultField;
        
        public bool IsProductUpdateAvailableResult {
            get {
                return this.isProductUpdateAvailableResultField;
            }
            set {
                this.isProductUpdateAvailableResultField = value;
            }
        }
    }
}

namespace Elnerex.CheckUpdate.Client.CheckUpdateService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class CheckUpdateServiceSoapClient : System.ServiceModel.ClientBase<CheckUpdateServiceSoap>, CheckUpdateServiceSoap {
        
        private System.ServiceModel.ClientBase<CheckUpdateServiceSoap>.BeginOperationDelegate onBeginHelloWorldDelegate;
        
        private System.ServiceModel.ClientBase<CheckUpdateServiceSoap>.EndOperationDelegate onEndHelloWorldDelegate;
        
        private System.Threading.SendOrPostCallback onHelloWorldCompletedDelegate;
        
        private System.ServiceModel.ClientBase<CheckUpdateServiceSoap>.BeginOperationDelegate onBeginAuthenticateClientDelegate;
        
        private System.ServiceModel.ClientBase<CheckUpdateServiceSoap>.EndOperationDelegate onEndAuthenticateClientDelegate;
        
        private System.Threading.SendOrPostCallback onAuthenticateClientCompletedDelegate;
        
        private System.ServiceModel.ClientBase<CheckUpdateServiceSoap>.BeginOperationDelegate onBeginIsProductUpdateAvailableDelegate;
        
        private System.ServiceModel.ClientBase<CheckUpdateServiceSoap>.EndOperationDelegate onEndIsProductUpdateAvailableDelegate;
        
        private System.Threading.SendOrPostCallback onIsProductUpdateAvailableCompletedDelegate;
        
        public CheckUpdateServiceSoapClient() {
        }
        
        public CheckUpdateServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CheckUpdateServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CheckUpdateServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CheckUpdateServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public event System.EventHandler<HelloWorldCompletedEventArgs> HelloWorldCompleted;
        
        public event System.EventHandler<AuthenticateClientCompletedEventArgs> AuthenticateClientCompleted;
        
        public event System.EventHandler<IsProductUpdateAvailableCompletedEventArgs> IsProductUpdateAvailableCompleted;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Elnerex.CheckUpdate.Client.CheckUpdateService.HelloWorldResponse CheckUpdateServiceSoap.HelloWorld(Elnerex.CheckUpdate.Client.CheckUpdateService.HelloWorldRequest request) {
            return base.Channel.HelloWorld(request);
        }
        
        public string HelloWorld() {
            Elnerex.CheckUpdate.Client.CheckUpdateService.HelloWorldRequest inValue = new Elnerex.CheckUpdate.Client.CheckUpdateService.HelloWorldRequest();
            inValue.Body = new Elnerex.CheckUpdate.Client.CheckUpdateService.HelloWorldRequestBody();
            Elnerex.CheckUpdate.Client.CheckUpdateService.HelloWorldResponse retVal = ((CheckUpdateServiceSoap)(this)).HelloWorld(inValue);
            return retVal.Body.HelloWorldResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult CheckUpdateServiceSoap.BeginHelloWorld(Elnerex.CheckUpdate.Client.CheckUpdateService.HelloWorldRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginHelloWorld(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginHelloWorld(System.AsyncCallback callback, object asyncState) {
            Elnerex.CheckUpdate.Client.CheckUpdateService.HelloWorldRequest inValue = new Elnerex.CheckUpdate.Client.CheckUpdateService.HelloWorldRequest();
            inValue.Body = new Elnerex.CheckUpdate.Client.CheckUpdateService.HelloWorldRequestBody();
            return ((CheckUpdateServiceSoap)(this)).BeginHelloWorld(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Elnerex.CheckUpdate.Client.CheckUpdateService.HelloWorldResponse CheckUpdateServiceSoap.EndHelloWorld(System.IAsyncResult result) {
            return base.Channel.EndHelloWorld(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndHelloWorld(System.IAsyncResult result) {
            Elnerex.CheckUpdate.Client.CheckUpdateService.HelloWorldResponse retVal = ((CheckUpdateServiceSoap)(this)).EndHelloWorld(result);
            return retVal.Body.HelloWorldResult;
        }
        
        private System.IAsyncResult OnBeginHelloWorld(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((CheckUpdateServiceSoapClient)(this)).BeginHelloWorld(callback, asyncState);
        }
        
        private object[] OnEndHelloWorld(System.IAsyncResult result) {
            string retVal = ((CheckUpdateServiceSoapClient)(this)).EndHelloWorld(result);
            return new object[] {
                    retVal};
        }
        
        private void OnHelloWorldCompleted(object state) {
            if ((this.HelloWorldCompleted != null)) {
                System.ServiceModel.ClientBase<CheckUpdateServiceSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<CheckUpdateServiceSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.HelloWorldCompleted(this, new HelloWorldCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void HelloWorldAsync() {
            this.HelloWorldAsync(null);
        }
        
        public void HelloWorldAsync(object userState) {
            if ((this.onBeginHelloWorldDelegate == null)) {
                this.onBeginHelloWorldDelegate = new System.ServiceModel.ClientBase<CheckUpdateServiceSoap>.BeginOperationDelegate(this.OnBeginHelloWorld);
            }
            if ((this.onEndHelloWorldDelegate == null)) {
                this.onEndHelloWorldDelegate = new System.ServiceModel.ClientBase<CheckUpdateServiceSoap>.EndOperationDelegate(this.OnEndHelloWorld);
            }
            if ((this.onHelloWorldCompletedDelegate == null)) {
                this.onHelloWorldCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnHelloWorldCompleted);
            }
            base.InvokeAsync(this.onBeginHelloWorldDelegate, null, this.onEndHelloWorldDelegate, this.onHelloWorldCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Elnerex.CheckUpdate.Client.CheckUpdateService.AuthenticateClientResponse CheckUpdateServiceSoap.AuthenticateClient(Elnerex.CheckUpdate.Client.CheckUpdateService.AuthenticateClientRequest request) {
            return base.Channel.AuthenticateClient(request);
        }
        
        public void AuthenticateClient(byte[] clientChallengeMessage, ref byte[] serverResponse, ref byte[] serverChallenge) {
            Elnerex.CheckUpdate.Client.CheckUpdateService.AuthenticateClientRequest inValue = new Elnerex.CheckUpdate.Client.CheckUpdateService.AuthenticateClientRequest();
            inValue.Body = new Elnerex.CheckUpdate.Client.CheckUpdateService.AuthenticateClientRequestBody();
            inValue.Body.clientChallengeMessage = clientChallengeMessage;
            inValue.Body.serverResponse = serverResponse;
            inValue.Body.serverChallenge = serverChallenge;
            Elnerex.CheckUpdate.Client.CheckUpdateService.AuthenticateClientResponse retVal = ((CheckUpdateServiceSoap)(this)).AuthenticateClient(inValue);
            serverResponse = retVal.Body.serverResponse;
            serverChallenge = retVal.Body.serverChallenge;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult CheckUpdateServiceSoap.BeginAuthenticateClient(Elnerex.CheckUpdate.Client.CheckUpdateService.AuthenticateClientRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginAuthenticateClient(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginAuthenticateClient(byte[] clientChallengeMessage, byte[] serverResponse, byte[] serverChallenge, System.AsyncCallback callback, object asyncState) {
            Elnerex.CheckUpdate.Client.CheckUpdateService.AuthenticateClientRequest inValue = new Elnerex.CheckUpdate.Client.CheckUpdateService.AuthenticateClientRequest();
            inValue.Body = new Elnerex.CheckUpdate.Client.CheckUpdateService.AuthenticateClientRequestBody();
            inValue.Body.clientChallengeMessage = clientChallengeMessage;
            inValue.Body.serverResponse = serverResponse;
            inValue.Body.serverChallenge = serverChallenge;
            return ((CheckUpdateServiceSoap)(this)).BeginAuthenticateClient(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Elnerex.CheckUpdate.Client.CheckUpdateService.AuthenticateClientResponse CheckUpdateServiceSoap.EndAuthenticateClient(System.IAsyncResult result) {
            return base.Channel.EndAuthenticateClient(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public byte[] EndAuthenticateClient(System.IAsyncResult result, out byte[] serverChallenge) {
            Elnerex.CheckUpdate.Client.CheckUpdateService.AuthenticateClientResponse retVal = ((CheckUpdateServiceSoap)(this)).EndAuthenticateClient(result);
            serverChallenge = retVal.Body.serverChallenge;
            return retVal.Body.serverResponse;
        }
        
        private System.IAsyncResult OnBeginAuthenticateClient(object[] inValues, System.AsyncCallback callback, object asyncState) {
            byte[] clientChallengeMessage = ((byte[])(inValues[0]));
            byte[] serverResponse = ((byte[])(inValues[1]));
            byte[] serverChallenge = ((byte[])(inValues[2]));
            return ((CheckUpdateServiceSoapClient)(this)).BeginAuthenticateClient(clientChallengeMessage, serverResponse, serverChallenge, callback, asyncState);
        }
        
        private object[] OnEndAuthenticateClient(System.IAsyncResult result) {
            byte[] serverChallenge = this.GetDefaultValueForInitialization<byte[]>();
            byte[] retVal = ((CheckUpdateServiceSoapClient)(this)).EndAuthenticateClient(result, out serverChallenge);
            return new object[] {
                    serverChallenge,
                    retVal};
        }
        
        private void OnAuthenticateClientCompleted(object state) {
            if ((this.AuthenticateClientCompleted != null)) {
                System.ServiceModel.ClientBase<CheckUpdateServiceSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<CheckUpdateServiceSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.AuthenticateClientCompleted(this, new AuthenticateClientCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void AuthenticateClientAsync(byte[] clientChallengeMessage, byte[] serverResponse, byte[] serverChallenge) {
            this.AuthenticateClientAsync(clientChallengeMessage, serverResponse, serverChallenge, null);
        }
        
        public void AuthenticateClientAsync(byte[] clientChallengeMessage, byte[] serverResponse, byte[] serverChallenge, object userState) {
            if ((this.onBeginAuthenticateClientDelegate == null)) {
                this.onBeginAuthenticateClientDelegate = new System.ServiceModel.ClientBase<CheckUpdateServiceSoap>.BeginOperationDelegate(this.OnBeginAuthenticateClient);
            }
            if ((this.onEndAuthenticateClientDelegate == null)) {
                this.onEndAuthenticateClientDelegate = new System.ServiceModel.ClientBase<CheckUpdateServiceSoap>.EndOperationDelegate(this.OnEndAuthenticateClient);
            }
            if ((this.onAuthenticateClientCompletedDelegate == null)) {
                this.onAuthenticateClientCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnAuthenticateClientCompleted);
            }
            base.InvokeAsync(this.onBeginAuthenticateClientDelegate, new object[] {
                        clientChallengeMessage,
                        serverResponse,
                        serverChallenge}, this.onEndAuthenticateClientDelegate, this.onAuthenticateClientCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Elnerex.CheckUpdate.Client.CheckUpdateService.IsProductUpdateAvailableResponse CheckUpdateServiceSoap.IsProductUpdateAvailable(Elnerex.CheckUpdate.Client.CheckUpdateService.IsProductUpdateAvailableRequest request) {
            return base.Channel.IsProductUpdateAvailable(request);
        }
        
        public bool IsProductUpdateAvailable(byte[] clientResponse, string originalMessage, string productID, string userID) {
            Elnerex.CheckUpdate.Client.CheckUpdateService.IsProductUpdateAvailableRequest inValue = new Elnerex.CheckUpdate.Client.CheckUpdateService.IsProductUpdateAvailableRequest();
            inValue.Body = new Elnerex.CheckUpdate.Client.CheckUpdateService.IsProductUpdateAvailableRequestBody();
            inValue.Body.clientResponse = clientResponse;
            inValue.Body.originalMessage = originalMessage;
            inValue.Body.productID = productID;
            inValue.Body.userID = userID;
            Elnerex.CheckUpdate.Client.CheckUpdateService.IsProductUpdateAvailableResponse retVal = ((CheckUpdateServiceSoap)(this)).IsProductUpdateAvailable(inValue);
            return retVal.Body.IsProductUpdateAvailableResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult CheckUpdateServiceSoap.BeginIsProductUpdateAvailable(Elnerex.CheckUpdate.Client.CheckUpdateService.IsProductUpdateAvailableRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginIsProductUpdateAvailable(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginIsProductUpdateAvailable(byte[] clientResponse, string originalMessage, string productID, string userID, System.AsyncCallback callback, object asyncState) {
            Elnerex.CheckUpdate.Client.CheckUpdateService.IsProductUpdateAvailableRequest inValue = new Elnerex.CheckUpdate.Client.CheckUpdateService.IsProductUpdateAvailableRequest();
            inValue.Body = new Elnerex.CheckUpdate.Client.CheckUpdateService.IsProductUpdateAvailableRequestBody();
            inValue.Body.clientResponse = clientResponse;
            inValue.Body.originalMessage = originalMessage;
            inValue.Body.productID = productID;
            inValue.Body.userID = userID;
            return ((CheckUpdateServiceSoap)(this)).BeginIsProductUpdateAvailable(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Elnerex.CheckUpdate.Client.CheckUpdateService.IsProductUpdateAvailableResponse CheckUpdateServiceSoap.EndIsProductUpdateAvailable(System.IAsyncResult result) {
            return base.Channel.EndIsProductUpdateAvailable(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool EndIsProductUpdateAvailable(System.IAsyncResult result) {
            Elnerex.CheckUpdate.Client.CheckUpdateService.IsProductUpdateAvailableResponse retVal = ((CheckUpdateServiceSoap)(this)).EndIsProductUpdateAvailable(result);
            return retVal.Body.IsProductUpdateAvailableResult;
        }
        
        private System.IAsyncResult OnBeginIsProductUpdateAvailable(object[] inValues, System.AsyncCallback callback, object asyncState) {
            byte[] clientResponse = ((byte[])(inValues[0]));
            string originalMessage = ((string)(inValues[1]));
            string productID = ((string)(inValues[2]));
            string userID = ((string)(inValues[3]));
            return ((CheckUpdateServiceSoapClient)(this)).BeginIsProductUpdateAvailable(clientResponse, originalMessage, productID, userID, callback, asyncState);
        }
        
        private object[] OnEndIsProductUpdateAvailable(System.IAsyncResult result) {
            bool retVal = ((CheckUpdateServiceSoapClient)(this)).EndIsProductUpdateAvailable(result);
            return new object[] {
                    retVal};
        }
        
        private void OnIsProductUpdateAvailableCompleted(object state) {
            if ((this.IsProductUpdateAvailableCompleted != null)) {
                System.ServiceModel.ClientBase<CheckUpdateServiceSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<CheckUpdateServiceSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.IsProductUpdateAvailableCompleted(this, new IsProductUpdateAvailableCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void IsProductUpdateAvailableAsync(byte[] clientResponse, string originalMessage, string productID, string userID) {
            this.IsProductUpdateAvailableAsync(clientResponse, originalMessage, productID, userID, null);
        }
        
        public void IsProductUpdateAvailableAsync(byte[] clientResponse, string originalMessage, string productID, string userID, object userState) {
            if ((this.onBeginIsProductUpdateAvailableDelegate == null)) {
                this.onBeginIsProductUpdateAvailableDelegate = new System.ServiceModel.ClientBase<CheckUpdateServiceSoap>.BeginOperationDelegate(this.OnBeginIsProductUpdateAvailable);
            }
            if ((this.onEndIsProductUpdateAvailableDelegate == null)) {
                this.onEndIsProductUpdateAvailableDelegate = new System.ServiceModel.ClientBase<CheckUpdateServiceSoap>.EndOperationDelegate(this.OnEndIsProductUpdateAvailable);
            }
            if ((this.onIsProductUpdateAvailableCompletedDelegate == null)) {
                this.onIsProductUpdateAvailableCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnIsProductUpdateAvailableCompleted);
            }
            base.InvokeAsync(this.onBeginIsProductUpdateAvailableDelegate, new object[] {
                        clientResponse,
                        originalMessage,
                        productID,
                        userID}, this.onEndIsProductUpdateAvailableDelegate, this.onIsProductUpdateAvailableCompletedDelegate, userState);
        }
    }
}

#pragma warning restore 1591
