using System;
using System.ServiceModel;


[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(Namespace="http://www.docsearch.example/doc/integration/search", ConfigurationName="ISearchFileService")]
public interface ISearchFileService {
    
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException), Action="http://www.docsearch.example/doc/integration/search/ISearchFileService/GetSearchFileAr" +
        "gumentExceptionFault", Name="ArgumentException", Namespace="http://schemas.datacontract.org/2004/07/System")]
    [System.ServiceModel.OperationContractAttribute(Action="http://www.docsearch.example/doc/integration/search/ISearchFileService/GetSearchFile", ReplyAction="http://www.docsearch.example/doc/integration/search/ISearchFileService/GetSearchFileRe" +
        "sponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(System.IO.FileNotFoundException), Action="http://www.docsearch.example/doc/integration/search/ISearchFileService/GetSearchFile" +
        "FileNotFoundExceptionFault", Name="FileNotFoundException", Namespace="http://schemas.datacontract.org/2004/07/System.IO")]
    System.IO.Stream GetSearchFile(string fileName);
}
