/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void addServiceCompletedEventHandler(object sender, addServiceCompletedEventArgs e);

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void deleteServiceCompletedEventHandler(object sender, deleteServiceCompletedEventArgs e);

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void identifyUserCompletedEventHandler(object sender, identifyUserCompletedEventArgs e);

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void setEmailCompletedEventHandler(object sender, setEmailCompletedEventArgs e);


/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Web.Services.WebServiceBindingAttribute(Name="MSAV_Client_WebserviceSoapBinding", Namespace="urn:MSAV_Client_Webservice")]
public partial class ClientWebserviceService : System.Web.Services.Protocols.SoapHttpClientProtocol {
    
    /// <remarks/>
    public ClientWebserviceService() {
        this.Url = "http://asmp.operator-one.example/msav/services/MSAV_Client_Webservice?opco=mka";
    }
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="urn:MSAV_Client_Webservice", ResponseNamespace="urn:MSAV_Client_Webservice", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    [return: System.Xml.Serialization.XmlElementAttribute("identifyUserReturn")]
    public IdentifyUserResponse identifyUser() {
        object[] results = this.Invoke("identifyUser", new object[0]);
        return ((IdentifyUserResponse)(results[0]));
    }
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="urn:MSAV_Client_Webservice", ResponseNamespace="urn:MSAV_Client_Webservice", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    [return: System.Xml.Serialization.XmlElementAttribute("addServiceReturn")]
    public AddServiceResponse addService(string email, string soc) {
        object[] results = this.Invoke("addService", new object[] {
                    email,
                    soc});
        return ((AddServiceResponse)(results[0]));
    }
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="urn:MSAV_Client_Webservice", ResponseNamespace="urn:MSAV_Client_Webservice", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    [return: System.Xml.Serialization.XmlElementAttribute("setEmailReturn")]
    public DeleteServiceResponse setEmail(string email) {
        object[] results = this.Invoke("setEmail", new object[] {
                    email});
        return ((DeleteServiceResponse)(results[0]));
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:MSAV_Client_Webservice")]
public partial class IdentifyUserResponse {
    
    /// <remarks/>
    public string code;
    
    /// <remarks/>
    public string userStatus;
    
    /// <remarks/>
    public string email;
    
    /// <remarks/>
    public string licenseKey;
    
    /// <remarks/>
    public string agb;
    
    /// <remarks/>
    public string errorMessage;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlArrayItemAttribute("tarif")]
    public object[] tarifList;
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:MSAV_Client_Webservice")]
public partial class AddServiceResponse {
    
    /// <remarks/>
    public string code;
    
    /// <remarks/>
    public string licenseKey;
    
    /// <remarks/>
    public string errorMessage;
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:MSAV_Client_Webservice")]
public partial class DeleteServiceResponse {
    
    /// <remarks/>
    public string code;
    
    /// <remarks/>
    public string errorMessage;
}
