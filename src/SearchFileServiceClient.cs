using System.ServiceModel;
using System.ServiceModel.Channels;


[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public partial class SearchFileServiceClient : System.ServiceModel.ClientBase<ISearchFileService>, ISearchFileService {
    
    public SearchFileServiceClient() {
    }
    
    public SearchFileServiceClient(string endpointConfigurationName) : 
            base(endpointConfigurationName) {
    }
    
    public SearchFileServiceClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public SearchFileServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public SearchFileServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }
    
    public System.IO.Stream GetSearchFile(string fileName) {
        return base.Channel.GetSearchFile(fileName);
    }
}
