namespace SilverlightProject.SilverlightServiceReference {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TB_zdgl_Users", Namespace="http://schemas.datacontract.org/2004/07/SilverlightProject.Web")]
    public partial class TB_zdgl_Users : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NianL { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Phone { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int UserID { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string XingB { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string XingM { get; set; }
    }
}
