/*
 * Calls the distribution web service's single operation synchronously. No SoapVersion is set here,
 * so the protocol default, SOAP 1.1, is used. The endpoint comes from the settings class when the
 * client is constructed.
 */
namespace WelmeLia.PAN.Distribuicao {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="NFeDistribuicaoDFeSoap", Namespace="http://www.portalfiscal.inf.br/nfe/wsdl/NFeDistribuicaoDFe")]
    public partial class NFeDistribuicaoDFe : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public NFeDistribuicaoDFe() {
            // Read once per instance. Assigning Url later redirects only this client, without
            // changing configuration.
            this.Url = WelmeLia.Properties.Settings.Default.WelmeLia_PAN_Distribuicao_NFeDistribuicaoDFe;
        }
        
        /// <remarks/>
        public nfeCabecMsg nfeCabecMsgValue { get; set; }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.portalfiscal.inf.br/nfe/wsdl/NFeDistribuicaoDFe/nfeDistDFeInteresse", RequestNamespace="http://www.portalfiscal.inf.br/nfe/wsdl/NFeDistribuicaoDFe", ResponseNamespace="http://www.portalfiscal.inf.br/nfe/wsdl/NFeDistribuicaoDFe", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode nfeDistDFeInteresse(System.Xml.XmlNode nfeDadosMsg) {
            // The Wrapped style nests nfeDadosMsg inside an element named after the operation, in
            // the request namespace. Invoke finds this method's attributes by the string, so it
            // must equal the method name.
            object[] results = this.Invoke("nfeDistDFeInteresse", new object[] {
                        nfeDadosMsg});
            return ((System.Xml.XmlNode)(results[0]));
        }
    }
}
