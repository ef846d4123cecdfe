using System;
using System.ServiceModel;


[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(Namespace="http://www.docsearch.example/doc/integration/searchdata", ConfigurationName="ICommandService")]
public interface ICommandService {
    
    [System.ServiceModel.OperationContractAttribute(Action="http://www.docsearch.example/doc/integration/searchdata/ICommandService/DeleteSearchOrder", ReplyAction="http://www.docsearch.example/doc/integration/searchdata/ICommandService/DeleteSearchO" +
        "rderResponse")]
    void DeleteSearchOrder(int searchOrderId);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://www.docsearch.example/doc/integration/searchdata/ICommandService/DeleteUpdateMess" +
        "age", ReplyAction="http://www.docsearch.example/doc/integration/searchdata/ICommandService/DeleteUpdateMess" +
        "ageResponse")]
    void DeleteUpdateMessage(System.Guid messageId);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://www.docsearch.example/doc/integration/searchdata/ICommandService/DeleteSearchOrder" +
        "ByVersionAndOrderId", ReplyAction="http://www.docsearch.example/doc/integration/searchdata/ICommandService/DeleteSearchO" +
        "rderByVersionAndOrderIdResponse")]
    void DeleteSearchOrderByVersionAndOrderId(int searchOrderId, System.Guid version);
}
