using System;
using System.ServiceModel;
using System.ServiceModel.Channels;


[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public partial class SearchIntegrationServiceClient : System.ServiceModel.DuplexClientBase<ISearchIntegrationService>, ISearchIntegrationService {
    
    public SearchIntegrationServiceClient(System.ServiceModel.InstanceContext callbackInstance) : 
            base(callbackInstance) {
    }
    
    public SearchIntegrationServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
            base(callbackInstance, endpointConfigurationName) {
    }
    
    public SearchIntegrationServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
            base(callbackInstance, endpointConfigurationName, remoteAddress) {
    }
    
    public SearchIntegrationServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(callbackInstance, endpointConfigurationName, remoteAddress) {
    }
    
    public SearchIntegrationServiceClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(callbackInstance, binding, remoteAddress) {
    }
    
    public bool Connect(int firmId) {
        return base.Channel.Connect(firmId);
    }
    
    public void Disconnect(int firmId) {
        base.Channel.Disconnect(firmId);
    }
    
    public void HeartbeatWithConnectivityCheck() {
        base.Channel.HeartbeatWithConnectivityCheck();
    }
    
    public void Heartbeat() {
        base.Channel.Heartbeat();
    }
    
    public System.Guid OpenSession(int firmId) {
        return base.Channel.OpenSession(firmId);
    }
    
    public void CloseSession(System.Guid sessionId) {
        base.Channel.CloseSession(sessionId);
    }
}
