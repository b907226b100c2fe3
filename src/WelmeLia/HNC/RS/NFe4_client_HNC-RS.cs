using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace WelmeLia.HNC.RS.Autorizacao
{
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [WebServiceBinding(Name = "NFeAutorizacao4Soap12", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeAutorizacao4")]
    public partial class NFeAutorizacao4 : SoapHttpClientProtocol
    {
        public NFeAutorizacao4()
        {
            this.SoapVersion = SoapProtocolVersion.Soap12;
            this.Url = WelmeLia.Properties.Settings.Default.WelmeLia_HNC_RS_Autorizacao_NFeAutorizacao4;
        }

        /// <remarks/>
        public nfeCabecMsg nfeCabecMsgValue { get; set; }

        /// <remarks/>
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/nfe/wsdl/NFeAutorizacao4/nfeAutorizacaoLote", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeResultMsg", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeAutorizacao4")]
        public XmlNode nfeAutorizacaoLote([XmlElement(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeAutorizacao4")] XmlNode nfeDadosMsg)
        {
            object[] results = this.Invoke("nfeAutorizacaoLote", new object[] { nfeDadosMsg });
            return ((XmlNode)(results[0]));
        }
    }
}

namespace WelmeLia.HNC.RS.Consulta
{
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [WebServiceBinding(Name = "NFeConsultaProtocolo4Soap12", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeConsultaProtocolo4")]
    public partial class NFeConsultaProtocolo4 : SoapHttpClientProtocol
    {
        public NFeConsultaProtocolo4()
        {
            this.SoapVersion = SoapProtocolVersion.Soap12;
            this.Url = WelmeLia.Properties.Settings.Default.WelmeLia_HNC_RS_Consulta_NFeConsultaProtocolo4;
        }

        /// <remarks/>
        public nfeCabecMsg nfeCabecMsgValue { get; set; }

        /// <remarks/>
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/nfe/wsdl/NFeConsultaProtocolo4/nfeConsultaNF", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeResultMsg", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeConsultaProtocolo4")]
        public XmlNode nfeConsultaNF([XmlElement(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeConsultaProtocolo4")] XmlNode nfeDadosMsg)
        {
            object[] results = this.Invoke("nfeConsultaNF", new object[] { nfeDadosMsg });
            return ((XmlNode)(results[0]));
        }
    }
}

namespace WelmeLia.HNC.RS.Inutilizacao
{
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [WebServiceBinding(Name = "NFeInutilizacao4Soap12", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeInutilizacao4")]
    public partial class NFeInutilizacao4 : SoapHttpClientProtocol
    {
        public NFeInutilizacao4()
        {
            this.SoapVersion = SoapProtocolVersion.Soap12;
            this.Url = WelmeLia.Properties.Settings.Default.WelmeLia_HNC_RS_Inutilizacao_NFeInutilizacao4;
        }

        /// <remarks/>
        public nfeCabecMsg nfeCabecMsgValue { get; set; }

        /// <remarks/>
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/nfe/wsdl/NFeInutilizacao4/nfeInutilizacaoNF", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeResultMsg", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeInutilizacao4")]
        public XmlNode nfeInutilizacaoNF([XmlElement(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeInutilizacao4")] XmlNode nfeDadosMsg)
        {
            object[] results = this.Invoke("nfeInutilizacaoNF", new object[] { nfeDadosMsg });
            return ((XmlNode)(results[0]));
        }
    }
}

namespace WelmeLia.HNC.RS.RecepcaoEvento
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
            this.Url = WelmeLia.Properties.Settings.Default.WelmeLia_HNC_RS_RecepcaoEvento_NFeRecepcaoEvento4;
        }

        /// <remarks/>
        public nfeCabecMsg nfeCabecMsgValue { get; set; }

        /// <remarks/>
        [SoapDocumentMethod("http://www.portalfiscal.inf.br/nfe/wsdl/NFeRecepcaoEvento4/nfeRecepcaoEvento", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("nfeResultMsg", Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeRecepcaoEvento4")]
        public XmlNode nfeRecepcaoEvento([XmlElement(Namespace = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeRecepcaoEvento4")] XmlNode nfeDadosMsg)
        {
            object[] results = this.Invoke("nfeRecepcaoEvento", new object[] { nfeDadosMsg });
            return ((XmlNode)(results[0]));
        }
    }
}
