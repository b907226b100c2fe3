/*
 * XmlSerializer mappings for a taxpayer registry query and its answer, all in the portalfiscal nfe
 * namespace. TConsCad is written as the ConsCad root, with infCons as its child and versao as an
 * attribute. TRetConsCad is read from retConsCad: its infCons carries the answer status, echoes
 * the query fields and holds the repeated infCad elements. Nothing here checks that only one of
 * IE, CNPJ or CPF is set.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace WelmeLia.SchemaXML
{
    /// <summary>
    /// Taxpayer registry query: one of IE, CNPJ or CPF is set.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot("ConsCad", Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public partial class TConsCad
    {
        public TConsCadInfCons infCons { get; set; }
        [XmlAttribute]
        public string versao { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public partial class TConsCadInfCons
    {
        public TConsCadInfConsXServ xServ { get; set; }
        public TUfCons UF { get; set; }
        /// <summary>
        /// IE, CNPJ and CPF are plain strings, so any left null is left out on writing. Setting
        /// more than one writes them all, in this order.
        /// </summary>
        public string IE { get; set; }
        public string CNPJ { get; set; }
        public string CPF { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot("retConsCad", Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public partial class TRetConsCad
    {
        public TRetConsCadInfCons infCons { get; set; }
        [XmlAttribute]
        public string versao { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public partial class TRetConsCadInfCons
    {
        public string verAplic { get; set; }
        public string cStat { get; set; }
        public string xMotivo { get; set; }
        public string UF { get; set; }
        public string IE { get; set; }
        public string CNPJ { get; set; }
        public string CPF { get; set; }
        public string dhCons { get; set; }
        public string cUF { get; set; }
        /// <summary>
        /// There is no wrapper element, so each infCad element in the answer becomes one array
        /// entry, in document order.
        /// </summary>
        [XmlElement("infCad")]
        public TRetConsCadInfConsInfCad[] infCad { get; set; }
    }

    /// <summary>
    /// One taxpayer found; its data is carried as it came.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public partial class TRetConsCadInfConsInfCad
    {
        /// <summary>
        /// An XmlAnyElement with no name catches every child of infCad. The taxpayer's fields are
        /// therefore kept as raw XmlElements and must be looked up by name.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] Any { get; set; }
    }
}
