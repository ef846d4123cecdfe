namespace DocSearchIntegration.Services
{
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SearchInfo", Namespace="http://schemas.datacontract.org/2004/07/DocSearchIntegration.Services")]
    public partial class SearchInfo : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int FirmIdField;
        
        private int SearchOrderIdField;
        
        private string SearchXmlField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int FirmId
        {
            get
            {
                return this.FirmIdField;
            }
            set
            {
                this.FirmIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SearchOrderId
        {
            get
            {
                return this.SearchOrderIdField;
            }
            set
            {
                this.SearchOrderIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SearchXml
        {
            get
            {
                return this.SearchXmlField;
            }
            set
            {
                this.SearchXmlField = value;
            }
        }
    }
}
