namespace PrinoZa.OnlineUsersServiceReference {
    using System;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace="http://tempuri.org/", ConfigurationName="OnlineUsersServiceReference.OnlineUsersServiceSoap")]
    public interface OnlineUsersServiceSoap {
        
        [OperationContract(AsyncPattern=true, Action="http://tempuri.org/GetConnectedUser", ReplyAction="*")]
        IAsyncResult BeginGetConnectedUser(string mppId, AsyncCallback callback, object asyncState);
        
        string EndGetConnectedUser(IAsyncResult result);
        
        [OperationContract(AsyncPattern=true, Action="http://tempuri.org/ConnectRequest", ReplyAction="*")]
        IAsyncResult BeginConnectRequest(string email, string token, string mppId, string guid, AsyncCallback callback, object asyncState);
        
        bool EndConnectRequest(IAsyncResult result);
        
        [OperationContract(AsyncPattern=true, Action="http://tempuri.org/Disconnect", ReplyAction="*")]
        IAsyncResult BeginDisconnect(string email, string token, string mppId, string guid, AsyncCallback callback, object asyncState);
        
        void EndDisconnect(IAsyncResult result);
        
        [OperationContract(AsyncPattern=true, Action="http://tempuri.org/CanConnect", ReplyAction="*")]
        IAsyncResult BeginCanConnect(string email, string token, string mppId, string guid, AsyncCallback callback, object asyncState);
        
        bool EndCanConnect(IAsyncResult result);
    }
}
