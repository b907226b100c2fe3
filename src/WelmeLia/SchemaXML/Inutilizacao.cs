/*
 * XmlSerializer mappings for voiding a range of NF-e numbers. TInutNFe is the request: its infInut
 * carries the Id that signing references, and the Signature element follows it. TRetInutNFe is the
 * answer: its infInut echoes the range along with the status and protocol number. Year, series and
 * range numbers are strings, so their digits and padding are written exactly as given.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace WelmeLia.SchemaXML
{
    /// <summary>
    /// Request to void a range of NF-e numbers; signed on infInut.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot("inutNFe", Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public partial class TInutNFe
    {
        public TInutNFeInfInut infInut { get; set; }
        /// <summary>
        /// Signature is held as a raw XmlElement matched by name and xmldsig namespace. After
        /// AssinaturaDigital appends it to inutNFe, reading and writing again keeps it after
        /// infInut.
        /// </summary>
        [XmlAnyElement("Signature", Namespace = "http://www.w3.org/2000/09/xmldsig#")]
        public XmlElement Signature { get; set; }
        [XmlAttribute]
        public string versao { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public partial class TInutNFeInfInut
    {
        public TAmb tpAmb { get; set; }
        public TInutNFeInfInutXServ xServ { get; set; }
        public TCodUfIBGE cUF { get; set; }
        public string ano { get; set; }
        public string CNPJ { get; set; }
        public TMod mod { get; set; }
        public string serie { get; set; }
        public string nNFIni { get; set; }
        public string nNFFin { get; set; }
        public string xJust { get; set; }
        /// <summary>
        /// AssinaturaDigital signs the reference "#" + Id built from this attribute, and refuses to
        /// sign when it is empty.
        /// </summary>
        [XmlAttribute(DataType = "ID")]
        public string Id { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot("retInutNFe", Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public partial class TRetInutNFe
    {
        public TRetInutNFeInfInut infInut { get; set; }
        [XmlAttribute]
        public string versao { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public partial class TRetInutNFeInfInut
    {
        public TAmb tpAmb { get; set; }
        public string verAplic { get; set; }
        public string cStat { get; set; }
        public string xMotivo { get; set; }
        public string cUF { get; set; }
        public string ano { get; set; }
        public string CNPJ { get; set; }
        public string mod { get; set; }
        public string serie { get; set; }
        public string nNFIni { get; set; }
        public string nNFFin { get; set; }
        public string dhRecbto { get; set; }
        public string nProt { get; set; }
        [XmlAttribute(DataType = "ID")]
        public string Id { get; set; }
    }
}
