namespace TorbeRo.S3Client.WebService.Iam {
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://iam.amazonaws.com/doc/2010-01-01/")]
    public enum statusType {
        
        /// <remarks/>
        Active,
        
        /// <remarks/>
        Inactive,
    }
}
