namespace DocSearchIntegration.Client {
    using System;
    
    
    internal enum ErrorCode : int {
        
        UnknownError = -1,
        
        WrongCommandLineArguments = -2,
        
        ConfigurationError = -3,
        
        CommnuincationError = -4,
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(Namespace="http://www.legal-vendor.example/doc/integration/search", ConfigurationName="ISearchIntegrationService", CallbackContract=typeof(ISearchIntegrationServiceCallback))]
public interface ISearchIntegrationService {
    
    [System.ServiceModel.OperationContractAttribute(Action="http://www.legal-vendor.example/doc/integration/search/ISearchIntegrationService/Connect", ReplyAction="http://www.legal-vendor.example/doc/integration/search/ISearchIntegrationService/ConnectRespons" +
        "e")]
    bool Connect(int firmId);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://www.legal-vendor.example/doc/integration/search/ISearchIntegrationService/Disconnect", ReplyAction="http://www.legal-vendor.example/doc/integration/search/ISearchIntegrationService/Disconnect" +
        "Response")]
    void Disconnect(int firmId);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://www.legal-vendor.example/doc/integration/search/ISearchIntegrationService/HeartbeatWithCo" +
        "nnectivityCheck", ReplyAction="http://www.legal-vendor.example/doc/integration/search/ISearchIntegrationService/Heartbeat" +
        "WithConnectivityCheckResponse")]
    void HeartbeatWithConnectivityCheck();
    
    [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://www.legal-vendor.example/doc/integration/search/ISearchIntegrationService/Heartbeat" +
        "")]
    void Heartbeat();
    
    [System.ServiceModel.OperationContractAttribute(Action="http://www.legal-vendor.example/doc/integration/search/ISearchIntegrationService/OpenSession", ReplyAction="http://www.legal-vendor.example/doc/integration/search/ISearchIntegrationService/OpenSessio" +
        "nResponse")]
    System.Guid OpenSession(int firmId);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://www.legal-vendor.example/doc/integration/search/ISearchIntegrationService/CloseSession", ReplyAction="http://www.legal-vendor.example/doc/integration/search/ISearchIntegrationService/CloseSessi" +
        "onResponse")]
    void CloseSession(System.Guid sessionId);
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public interface ISearchIntegrationServiceCallback {
    
    [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://www.legal-vendor.example/doc/integration/search/ISearchIntegrationService/SaveSear" +
        "chInfo")]
    void SaveSearchInfo(DocSearchIntegration.Services.SearchInfo searchInfo);
    
    [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://www.legal-vendor.example/doc/integration/search/ISearchIntegrationService/SaveUpda" +
        "teMessage")]
    void SaveUpdateMessage(DocSearchIntegration.Services.Contracts.UpdateMessage message);
}
