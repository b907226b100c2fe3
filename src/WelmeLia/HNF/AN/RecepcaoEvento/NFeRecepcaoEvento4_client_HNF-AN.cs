using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace WelmeLia.HNF.AN.RecepcaoEvento
{
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [WebServiceBinding(Name = "NFeRecepcaoEvento4Soap12", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeRecepcaoEvento4")]
    public partial class NFeRecepcaoEvento4 : SoapHttpClientProtocol
    {
        public NFeRecepcaoEvento4()
        {
            this.SoapVersion = SoapProtocolVersion.Soap12;
            this.Url = WelmeLia.Properties.Settings.Default.WelmeLia_HNF_AN_RecepcaoEvento_NFeRecepcaoEvento4;
        }

        /// <remarks/>
        public nfeCabecMsg nfeCabecMsgValue { get; set; }

        /// <remarks/>
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/nfe/wsdl/NFeRecepcaoEvento4/nfeRecepcaoEventoNF", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeResultMsg", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeRecepcaoEvento4")]
        public XmlNode nfeRecepcaoEventoNF([XmlElement(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeRecepcaoEvento4")] XmlNode nfeDadosMsg)
        {
            object[] results = this.Invoke("nfeRecepcaoEventoNF", new object[] { nfeDadosMsg });
            return ((XmlNode)(results[0]));
        }
    }
}
