/*
 * XmlSerializer mappings for sending NF-e batches and reading the answers. TEnviNFe carries the
 * NFe array out; TRetEnviNFe, TRetConsReciNFe and TRetConsSitNFe bring back protNFe results; and
 * TNfeProc joins an NFe to its protocol. TConsReciNFe asks about a receipt number, and TConsSitNFe
 * asks about the situation of one chNFe. Inside the NF-e only ide is typed: everything else passes
 * through as raw XmlElements, so reading and writing an NF-e again keeps content the types do not
 * model.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace WelmeLia.SchemaXML
{
    /// <summary>
    /// Batch of NF-e sent to the authorization service.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot("enviNFe", Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public partial class TEnviNFe
    {
        public string idLote { get; set; }
        public TEnviNFeIndSinc indSinc { get; set; }
        /// <summary>
        /// There is no wrapper element: each NFe of the batch is written directly under enviNFe,
        /// after idLote and indSinc.
        /// </summary>
        [XmlElement("NFe")]
        public TNFe[] NFe { get; set; }
        [XmlAttribute]
        public string versao { get; set; }
    }

    /// <summary>
    /// The NF-e. Only what Util reads is typed; the other children of infNFe and of NFe
    /// (infNFeSupl, Signature) are carried as they came, in their order, so that the signature of
    /// a signed NF-e still holds once it is written again.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot("NFe", Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public partial class TNFe
    {
        public TNFeInfNFe infNFe { get; set; }
        /// <summary>
        /// This unnamed XmlAnyElement collects every child of NFe other than infNFe, in document
        /// order, and writes them back after infNFe.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] Any { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public partial class TNFeInfNFe
    {
        public TNFeInfNFeIde ide { get; set; }
        /// <summary>
        /// Collects all children of infNFe other than ide and writes them after ide. ide must
        /// therefore be the first child for the order to survive reading and writing again.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] Any { get; set; }
        [XmlAttribute]
        public string versao { get; set; }
        /// <summary>
        /// AssinaturaDigital signs the reference "#" + Id made from this attribute and appends
        /// Signature to NFe, where TNFe's Any then holds it.
        /// </summary>
        [XmlAttribute(DataType = "ID")]
        public string Id { get; set; }
    }

    /// <summary>
    /// ide in the order that identificador400 writes it, NFref last.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public partial class TNFeInfNFeIde
    {
        /// <summary>
        /// Elements are read and written in this declaration order. String fields left null, such
        /// as dhSaiEnt, dhCont or xJust, are left out when written.
        /// </summary>
        public TCodUfIBGE cUF { get; set; }
        public string cNF { get; set; }
        public string natOp { get; set; }
        public TMod mod { get; set; }
        public string serie { get; set; }
        public string nNF { get; set; }
        public string dhEmi { get; set; }
        public string dhSaiEnt { get; set; }
        public string tpNF { get; set; }
        public string idDest { get; set; }
        public string cMunFG { get; set; }
        public string tpImp { get; set; }
        public TNFeInfNFeIdeTpEmis tpEmis { get; set; }
        public string cDV { get; set; }
        public TAmb tpAmb { get; set; }
        public string finNFe { get; set; }
        public string indFinal { get; set; }
        public string indPres { get; set; }
        public string procEmi { get; set; }
        public string verProc { get; set; }
        public string dhCont { get; set; }
        public string xJust { get; set; }
        /// <summary>
        /// Each NFref stays a raw XmlElement matched by name and namespace, so its inner choices
        /// need no typed classes here.
        /// </summary>
        [XmlAnyElement("NFref", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public XmlElement[] NFref { get; set; }
    }

    /// <summary>
    /// Answer of the authorization service; Item holds the protNFe of a synchronous batch.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot("retEnviNFe", Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public partial class TRetEnviNFe
    {
        public TAmb tpAmb { get; set; }
        public string verAplic { get; set; }
        public string cStat { get; set; }
        public string xMotivo { get; set; }
        public string cUF { get; set; }
        public string dhRecbto { get; set; }
        /// <summary>
        /// Item is typed object with a single allowed element, so reading gives a TProtNFe, or null
        /// when absent, and it needs a cast before use.
        /// </summary>
        [XmlElement("protNFe", typeof(TProtNFe))]
        public object Item { get; set; }
        [XmlAttribute]
        public string versao { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public partial class TProtNFe
    {
        public TProtNFeInfProt infProt { get; set; }
        [XmlAttribute]
        public string versao { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public partial class TProtNFeInfProt
    {
        public TAmb tpAmb { get; set; }
        public string verAplic { get; set; }
        public string chNFe { get; set; }
        public string dhRecbto { get; set; }
        public string nProt { get; set; }
        public string digVal { get; set; }
        public string cStat { get; set; }
        public string xMotivo { get; set; }
        [XmlAttribute(DataType = "ID")]
        public string Id { get; set; }
    }

    /// <summary>
    /// The NF-e with its authorization protocol.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot("nfeProc", Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public partial class TNfeProc
    {
        public TNFe NFe { get; set; }
        public TProtNFe protNFe { get; set; }
        [XmlAttribute]
        public string versao { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot("consSitNFe", Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public partial class TConsSitNFe
    {
        public TAmb tpAmb { get; set; }
        public TConsSitNFeXServ xServ { get; set; }
        public string chNFe { get; set; }
        [XmlAttribute]
        public string versao { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot("retConsSitNFe", Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public partial class TRetConsSitNFe
    {
        public TAmb tpAmb { get; set; }
        public string verAplic { get; set; }
        public string cStat { get; set; }
        public string xMotivo { get; set; }
        public string cUF { get; set; }
        public string dhRecbto { get; set; }
        public string chNFe { get; set; }
        /// <summary>
        /// For a situation query, protNFe is null when the answer carries none. Each procEventoNFe
        /// becomes one TProcEvento holding its event and result.
        /// </summary>
        public TProtNFe protNFe { get; set; }
        [XmlElement("procEventoNFe")]
        public TProcEvento[] procEventoNFe { get; set; }
        [XmlAttribute]
        public string versao { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot("consReciNFe", Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public partial class TConsReciNFe
    {
        public TAmb tpAmb { get; set; }
        public string nRec { get; set; }
        [XmlAttribute]
        public string versao { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot("retConsReciNFe", Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public partial class TRetConsReciNFe
    {
        public TAmb tpAmb { get; set; }
        public string verAplic { get; set; }
        public string nRec { get; set; }
        public string cStat { get; set; }
        public string xMotivo { get; set; }
        public string cUF { get; set; }
        public string dhRecbto { get; set; }
        /// <summary>
        /// There is one TProtNFe per NF-e of the batch, each with its own chNFe and cStat inside
        /// infProt.
        /// </summary>
        [XmlElement("protNFe")]
        public TProtNFe[] protNFe { get; set; }
        [XmlAttribute]
        public string versao { get; set; }
    }
}
