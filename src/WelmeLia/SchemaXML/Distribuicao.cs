/*
 * XmlSerializer mappings for the document distribution service. TDistDFeInt is the request, and
 * TRetDistDFeInt is the answer, whose loteDistDFeInt lists docZip entries. The request uses two
 * choice properties: Item together with ItemElementName decides whether the string is written as
 * CNPJ or as CPF, and the runtime type of Item1 decides which of consChNFe, consNSU or distNSU is
 * written. The NSU values on both sides stay strings, so their digits and padding pass through
 * unchanged.
 */
using System;
using System.Xml.Serialization;

namespace WelmeLia.SchemaXML
{
    /// <summary>
    /// Query of the documents of interest to a CNPJ/CPF: Item holds the CNPJ or CPF
    /// (ItemElementName), Item1 one of distNSU, consNSU or consChNFe.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot("distDFeInt", Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public partial class TDistDFeInt
    {
        public TAmb tpAmb { get; set; }
        public TCodUfIBGE cUFAutor { get; set; }
        /// <summary>
        /// cUFAutor is written only when cUFAutorSpecified is true. Otherwise the element is
        /// omitted, whatever cUFAutor holds.
        /// </summary>
        [XmlIgnore]
        public bool cUFAutorSpecified { get; set; }
        [XmlElement("CNPJ", typeof(string))]
        [XmlElement("CPF", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }
        /// <summary>
        /// ItemElementName must be set to match Item before serializing, because XmlSerializer
        /// takes the element name from it. When reading, it is filled from whichever of CNPJ or CPF
        /// was found.
        /// </summary>
        [XmlIgnore]
        public ITCTypeCNPJCPF ItemElementName { get; set; }
        /// <summary>
        /// Item1 must hold an instance of one of the three classes below. Any other type makes
        /// serialization fail.
        /// </summary>
        [XmlElement("consChNFe", typeof(distDFeIntConsChNFe))]
        [XmlElement("consNSU", typeof(distDFeIntConsNSU))]
        [XmlElement("distNSU", typeof(distDFeIntDistNSU))]
        public object Item1 { get; set; }
        [XmlAttribute]
        public TVerDistDFe versao { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public partial class distDFeIntDistNSU
    {
        public string ultNSU { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public partial class distDFeIntConsNSU
    {
        public string NSU { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public partial class distDFeIntConsChNFe
    {
        public string chNFe { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot("retDistDFeInt", Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public partial class TRetDistDFeInt
    {
        public TAmb tpAmb { get; set; }
        public string verAplic { get; set; }
        public string cStat { get; set; }
        public string xMotivo { get; set; }
        public DateTime dhResp { get; set; }
        public string ultNSU { get; set; }
        public string maxNSU { get; set; }
        public retDistDFeIntLoteDistDFeInt loteDistDFeInt { get; set; }
        [XmlAttribute]
        public string versao { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public partial class retDistDFeIntLoteDistDFeInt
    {
        [XmlElement("docZip")]
        public retDistDFeIntLoteDistDFeIntDocZip[] docZip { get; set; }
    }

    /// <summary>
    /// One document: its NSU, its schema and the gzip'd XML as base64.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public partial class retDistDFeIntLoteDistDFeIntDocZip
    {
        [XmlAttribute]
        public string NSU { get; set; }
        [XmlAttribute]
        public string schema { get; set; }
        /// <summary>
        /// Value holds the docZip text already decoded from base64. The bytes still have to be
        /// decompressed before they read as XML.
        /// </summary>
        [XmlText(DataType = "base64Binary")]
        public byte[] Value { get; set; }
    }
}
