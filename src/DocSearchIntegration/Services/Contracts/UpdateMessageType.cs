namespace DocSearchIntegration.Services.Contracts
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateMessageType", Namespace="http://schemas.datacontract.org/2004/07/DocSearchIntegration.Services.Contrac" +
        "ts")]
    public enum UpdateMessageType : int
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MenuFileUpdate = 0,
    }
}
