using System;
using System.ServiceModel;
using System.ServiceModel.Channels;


[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public partial class CommandServiceClient : System.ServiceModel.ClientBase<ICommandService>, ICommandService {
    
    public CommandServiceClient() {
    }
    
    public CommandServiceClient(string endpointConfigurationName) : 
            base(endpointConfigurationName) {
    }
    
    public CommandServiceClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public CommandServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public CommandServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }
    
    public void DeleteSearchOrder(int searchOrderId) {
        base.Channel.DeleteSearchOrder(searchOrderId);
    }
    
    public void DeleteUpdateMessage(System.Guid messageId) {
        base.Channel.DeleteUpdateMessage(messageId);
    }
    
    public void DeleteSearchOrderByVersionAndOrderId(int searchOrderId, System.Guid version) {
        base.Channel.DeleteSearchOrderByVersionAndOrderId(searchOrderId, version);
    }
}
