/*
 * XmlSerializer mappings for the NF-e event service. TEvento is one event; events are batched into
 * TEnvEvento for sending, TRetEnvEvento answers with one TRetEvento per event, and TProcEvento
 * joins an event with its result. Codes and fixed texts are enums whose XmlEnum values are what
 * goes into the XML, so the C# member names never appear there. infEvento carries the Id attribute
 * that the signature reference points at, and Signature follows infEvento as its sibling.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace WelmeLia.SchemaXML
{
    /// <summary>
    /// An event of an NF-e (correction letter, cancellation, recipient's manifestation). The
    /// Signature that AssinaturaDigital appends is carried as it came.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot("evento", Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public partial class TEvento
    {
        public TEventoInfEvento infEvento { get; set; }
        /// <summary>
        /// Signature is matched by name and xmldsig namespace and held as a raw XmlElement, so its
        /// content is written back as it was read. When it is null, nothing is written.
        /// </summary>
        [XmlAnyElement("Signature", Namespace = "http://www.w3.org/2000/09/xmldsig#")]
        public XmlElement Signature { get; set; }
        [XmlAttribute]
        public string versao { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public partial class TEventoInfEvento
    {
        public TCOrgaoIBGE cOrgao { get; set; }
        public TAmb tpAmb { get; set; }
        /// <summary>
        /// Item together with ItemElementName decides whether the string is written as CNPJ or as
        /// CPF, so set both together.
        /// </summary>
        [XmlElement("CNPJ", typeof(string))]
        [XmlElement("CPF", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }
        [XmlIgnore]
        public ITCTypeCNPJCPF ItemElementName { get; set; }
        public string chNFe { get; set; }
        /// <summary>
        /// dhEvento and nSeqEvento are plain strings. Their format is not checked here, and they
        /// are written exactly as given.
        /// </summary>
        public string dhEvento { get; set; }
        public TEventoInfEventoTpEvento tpEvento { get; set; }
        public string nSeqEvento { get; set; }
        public TEventoInfEventoVerEvento verEvento { get; set; }
        public TEventoInfEventoDetEvento detEvento { get; set; }
        /// <summary>
        /// AssinaturaDigital reads this Id from infEvento and signs the reference "#" + Id. It
        /// refuses to sign when the Id is empty, so set it before signing.
        /// </summary>
        [XmlAttribute(DataType = "ID")]
        public string Id { get; set; }
    }

    /// <summary>
    /// detEvento of the six events that Util sends; each one writes only its own elements.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public partial class TEventoInfEventoDetEvento
    {
        public TEventoInfEventoDetEventoDescEvento descEvento { get; set; }
        public string nProt { get; set; }
        public string xJust { get; set; }
        /// <summary>
        /// Only non-null strings are written, so an event leaves out nProt, xJust or xCorrecao by
        /// leaving them null. descEvento is an enum and is always written.
        /// </summary>
        public string xCorrecao { get; set; }
        public TEventoInfEventoDetEventoXCondUso xCondUso { get; set; }
        /// <summary>
        /// xCondUso is an enum and can't be null, so xCondUsoSpecified must be true for it to be
        /// written at all. Left false, the element is omitted.
        /// </summary>
        [XmlIgnore]
        public bool xCondUsoSpecified { get; set; }
        [XmlAttribute]
        public TEventoInfEventoDetEventoVersao versao { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TEventoInfEventoTpEvento
    {
        /// <summary>
        /// Each member writes the code given in its XmlEnum. Reading a code that is not in this
        /// list makes deserialization fail.
        /// </summary>
        [XmlEnum("110110")] CartaCorrecao,
        [XmlEnum("110111")] Cancelamento,
        [XmlEnum("210200")] ConfirmacaoOperacao,
        [XmlEnum("210210")] CienciaDaOperacao,
        [XmlEnum("210220")] DesconhecimentoDaOperacao,
        [XmlEnum("210240")] OperacaoNaoRealizada
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TEventoInfEventoDetEventoDescEvento
    {
        /// <summary>
        /// These members line up one to one with TEventoInfEventoTpEvento, but nothing links the
        /// two, so the caller sets both for each event.
        /// </summary>
        [XmlEnum("Carta de Correcao")] CartadeCorrecao,
        [XmlEnum("Cancelamento")] Cancelamento,
        [XmlEnum("Confirmacao da Operacao")] ConfirmacaoOperacao,
        [XmlEnum("Ciencia da Operacao")] CienciaDaOperacao,
        [XmlEnum("Desconhecimento da Operacao")] DesconhecimentoDaOperacao,
        [XmlEnum("Operacao nao Realizada")] OperacaoNaoRealizada
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TEventoInfEventoDetEventoXCondUso
    {
        /// <summary>
        /// This is the only member. Its XmlEnum holds the whole fixed text, so setting xCondUso
        /// writes that text word for word.
        /// </summary>
        [XmlEnum("A Carta de Correcao e disciplinada pelo paragrafo 1o-A do art. 7o do Convenio S/N, de 15 de dezembro de 1970 e pode ser utilizada para regularizacao de erro ocorrido na emissao de documento fiscal, desde que o erro nao esteja relacionado com: I - as variaveis que determinam o valor do imposto tais como: base de calculo, aliquota, diferenca de preco, quantidade, valor da operacao ou da prestacao; II - a correcao de dados cadastrais que implique mudanca do remetente ou do destinatario; III - a data de emissao ou de saida.")]
        ACartadeCorrecaoedisciplinadapeloparagrafo1oAdoart7odoConvenioSNde15dedezembrode1970epodeserutilizadapararegularizacaodeerroocorridonaemissaodedocumentofiscaldesdequeoerronaoestejarelacionadocomIasvariaveisquedeterminamovalordoimpostotaiscomobasedecalculoaliquotadiferencadeprecoquantidadevalordaoperacaooudaprestacaoIIacorrecaodedadoscadastraisqueimpliquemudancadoremetenteoudodestinatarioIIIadatadeemissaooudesaida
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TEventoInfEventoDetEventoVersao
    {
        /// <summary>
        /// With a single member, detEvento's versao attribute is always written as 1.00, and
        /// reading any other value fails.
        /// </summary>
        [XmlEnum("1.00")] Item100
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TEventoInfEventoVerEvento
    {
        /// <summary>
        /// verEvento has the same single value, but it is an element rather than an attribute.
        /// </summary>
        [XmlEnum("1.00")] Item100
    }

    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot("envEvento", Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public partial class TEnvEvento
    {
        public string idLote { get; set; }
        /// <summary>
        /// There is no wrapper element: each TEvento is written as its own evento child after
        /// idLote.
        /// </summary>
        [XmlElement("evento")]
        public TEvento[] evento { get; set; }
        [XmlAttribute]
        public string versao { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot("retEnvEvento", Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public partial class TRetEnvEvento
    {
        public string idLote { get; set; }
        public TAmb tpAmb { get; set; }
        public string verAplic { get; set; }
        public string cOrgao { get; set; }
        public string cStat { get; set; }
        public string xMotivo { get; set; }
        /// <summary>
        /// There is one retEvento per event result, in the order they appear in the answer.
        /// </summary>
        [XmlElement("retEvento")]
        public TRetEvento[] retEvento { get; set; }
        [XmlAttribute]
        public string versao { get; set; }
    }

    /// <summary>
    /// The result of one event.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public partial class TRetEvento
    {
        public TRetEventoInfEvento infEvento { get; set; }
        [XmlAnyElement("Signature", Namespace = "http://www.w3.org/2000/09/xmldsig#")]
        public XmlElement Signature { get; set; }
        [XmlAttribute]
        public string versao { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public partial class TRetEventoInfEvento
    {
        public TAmb tpAmb { get; set; }
        public string verAplic { get; set; }
        public string cOrgao { get; set; }
        public string cStat { get; set; }
        public string xMotivo { get; set; }
        public string chNFe { get; set; }
        public string tpEvento { get; set; }
        public string xEvento { get; set; }
        public string nSeqEvento { get; set; }
        public string CNPJDest { get; set; }
        public string CPFDest { get; set; }
        public string emailDest { get; set; }
        public string dhRegEvento { get; set; }
        public string nProt { get; set; }
        [XmlAttribute(DataType = "ID")]
        public string Id { get; set; }
    }

    /// <summary>
    /// The event with its result.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [XmlRoot("procEventoNFe", Namespace = "http://www.portalfiscal.inf.br/nfe", IsNullable = false)]
    public partial class TProcEvento
    {
        /// <summary>
        /// evento and retEvento are written in this order inside procEventoNFe. Both keep their
        /// Signature elements as raw XmlElements.
        /// </summary>
        public TEvento evento { get; set; }
        public TRetEvento retEvento { get; set; }
        [XmlAttribute]
        public string versao { get; set; }
    }
}
