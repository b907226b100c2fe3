/*
 * Declares the enums that XmlSerializer reads and writes in the NF-e namespace, and the
 * ClasseServico attribute that tags each TServico member with a client class name. A member with
 * [XmlEnum] is written as that string, and one without it is written as its own name. Explicit
 * numeric values repeat the code, so casting a member to int gives the number the XML carries; for
 * example, (int)TMod.Item65 is 65.
 */
using System;
using System.Xml.Serialization;

namespace WelmeLia.SchemaXML
{
    /// <summary>
    /// Names the web-service client class of a service; ClientProxyFactory reads value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ClasseServico : Attribute
    {
        public string value;

        public ClasseServico(string value)
        {
            this.value = value;
        }
    }

    /// <summary>
    /// Every member carries one ClasseServico. AttributeUsage allows the attribute on fields, which
    /// enum members are, and its default AllowMultiple of false forbids a second one on the same
    /// member.
    /// </summary>
    public enum TServico
    {
        [ClasseServico("NFeAutorizacao4")]
        Autorizacao,
        [ClasseServico("NFeConsultaProtocolo4")]
        Consulta,
        [ClasseServico("NFeInutilizacao4")]
        Inutilizacao,
        [ClasseServico("NFeRecepcaoEvento4")]
        RecepcaoEvento,
        [ClasseServico("CadConsultaCadastro4")]
        Cadastro,
        [ClasseServico("NFeDistribuicaoDFe")]
        ConsultaDFe
    }

    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TAmb
    {
        /// <summary>
        /// default(TAmb) is 0, which names no member. XmlSerializer refuses to write such a value,
        /// so a TAmb field left unset fails serialization.
        /// </summary>
        [XmlEnum("1")]
        Producao = 1,
        [XmlEnum("2")]
        Homologacao = 2
    }

    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TMod
    {
        [XmlEnum("55")]
        Item55 = 55,
        [XmlEnum("65")]
        Item65 = 65
    }

    /// <summary>
    /// The values are the IBGE codes, so GetCodUfIBGE casts the two digits of a key.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TCodUfIBGE
    {
        /// <summary>
        /// The codes skip 18 to 20, 30, 34, 36 to 40 and 44 to 49. A cast such as (TCodUfIBGE)34
        /// therefore gives a value with no member, which XmlSerializer refuses to write, and
        /// reading the text 34 into this enum throws.
        /// </summary>
        [XmlEnum("11")] Rondonia = 11,
        [XmlEnum("12")] Acre = 12,
        [XmlEnum("13")] Amazonas = 13,
        [XmlEnum("14")] Roraima = 14,
        [XmlEnum("15")] Para = 15,
        [XmlEnum("16")] Amapa = 16,
        [XmlEnum("17")] Tocantins = 17,
        [XmlEnum("21")] Maranhao = 21,
        [XmlEnum("22")] Piaui = 22,
        [XmlEnum("23")] Ceara = 23,
        [XmlEnum("24")] RioGrandedoNorte = 24,
        [XmlEnum("25")] Paraiba = 25,
        [XmlEnum("26")] Pernambuco = 26,
        [XmlEnum("27")] Alagoas = 27,
        [XmlEnum("28")] Sergipe = 28,
        [XmlEnum("29")] Bahia = 29,
        [XmlEnum("31")] MinasGerais = 31,
        [XmlEnum("32")] EspiritoSanto = 32,
        [XmlEnum("33")] RiodeJaneiro = 33,
        [XmlEnum("35")] SaoPaulo = 35,
        [XmlEnum("41")] Parana = 41,
        [XmlEnum("42")] SantaCatarina = 42,
        [XmlEnum("43")] RioGrandedoSul = 43,
        [XmlEnum("50")] MatoGrossodoSul = 50,
        [XmlEnum("51")] MatoGrosso = 51,
        [XmlEnum("52")] Goias = 52,
        [XmlEnum("53")] DistritoFederal = 53
    }

    /// <summary>
    /// Receiving body of an event: the IBGE code of a state, or 91 for the national environment.
    /// GetOrgaoIBGE finds a member by the last digits of its name.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TCOrgaoIBGE
    {
        [XmlEnum("11")] Item11 = 11,
        [XmlEnum("12")] Item12 = 12,
        [XmlEnum("13")] Item13 = 13,
        [XmlEnum("14")] Item14 = 14,
        [XmlEnum("15")] Item15 = 15,
        [XmlEnum("16")] Item16 = 16,
        [XmlEnum("17")] Item17 = 17,
        [XmlEnum("21")] Item21 = 21,
        [XmlEnum("22")] Item22 = 22,
        [XmlEnum("23")] Item23 = 23,
        [XmlEnum("24")] Item24 = 24,
        [XmlEnum("25")] Item25 = 25,
        [XmlEnum("26")] Item26 = 26,
        [XmlEnum("27")] Item27 = 27,
        [XmlEnum("28")] Item28 = 28,
        [XmlEnum("29")] Item29 = 29,
        [XmlEnum("31")] Item31 = 31,
        [XmlEnum("32")] Item32 = 32,
        [XmlEnum("33")] Item33 = 33,
        [XmlEnum("35")] Item35 = 35,
        [XmlEnum("41")] Item41 = 41,
        [XmlEnum("42")] Item42 = 42,
        [XmlEnum("43")] Item43 = 43,
        [XmlEnum("50")] Item50 = 50,
        [XmlEnum("51")] Item51 = 51,
        [XmlEnum("52")] Item52 = 52,
        [XmlEnum("53")] Item53 = 53,
        [XmlEnum("91")] Item91 = 91
    }

    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TUfCons
    {
        /// <summary>
        /// These members have no explicit values, so they are 0 to 26 in this alphabetical order,
        /// unrelated to the IBGE codes. Each is written by its name, so RS is written as RS.
        /// Reordering the members changes every integer value.
        /// </summary>
        AC, AL, AM, AP, BA, CE, DF, ES, GO, MA, MG, MS, MT, PA, PB, PE, PI, PR, RJ, RN, RO, RR, RS, SC, SE, SP, TO
    }

    /// <summary>
    /// AnonymousType = true maps the enum to a simple type declared inline in its parent element,
    /// not to a named schema type.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TNFeInfNFeIdeTpEmis
    {
        /// <summary>
        /// Code 8 has no member, so reading an XML whose tpEmis is 8 into this enum throws.
        /// </summary>
        [XmlEnum("1")] Normal = 1,
        [XmlEnum("2")] ContingenciaFS = 2,
        [XmlEnum("3")] ContingenciaSCAN = 3,
        [XmlEnum("4")] ContingenciaEPEC = 4,
        [XmlEnum("5")] ContingenciaFSDA = 5,
        [XmlEnum("6")] ContingenciaSVCAN = 6,
        [XmlEnum("7")] ContingenciaSVCRS = 7,
        [XmlEnum("9")] ContingenciaOffLineNFCe = 9
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TEnviNFeIndSinc
    {
        [XmlEnum("0")] Item0 = 0,
        [XmlEnum("1")] Item1 = 1
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TConsSitNFeXServ
    {
        CONSULTAR
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TConsCadInfConsXServ
    {
        /// <summary>
        /// A hyphen is not valid in a C# name, so [XmlEnum] gives the member CONSCAD its XML text
        /// CONS-CAD.
        /// </summary>
        [XmlEnum("CONS-CAD")] CONSCAD
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TInutNFeInfInutXServ
    {
        INUTILIZAR
    }

    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public enum TVerDistDFe
    {
        /// <summary>
        /// The only member has value 0, so default(TVerDistDFe) is Item101 and is written as 1.01
        /// even when it was never assigned.
        /// </summary>
        [XmlEnum("1.01")] Item101
    }

    /// <summary>
    /// Which of the CNPJ/CPF elements an Item member holds.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.portalfiscal.inf.br/nfe", IncludeInSchema = false)]
    public enum ITCTypeCNPJCPF
    {
        /// <summary>
        /// XmlSerializer matches choice-identifier members to element names by name, so CNPJ and
        /// CPF must keep these spellings. IncludeInSchema = false keeps the enum out of generated
        /// schemas.
        /// </summary>
        CNPJ,
        CPF
    }
}
