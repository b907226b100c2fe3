/*
 * Private helpers of Util that reach the fiscal SOAP services by reflection and build parts of the
 * access key. ClientProxyFactory picks a generated proxy class from the service, the environment
 * and the emission mode, which GetAmbWebService supplies, and attaches a header carrying cUF and
 * versaoDados. ExecutaServico then aligns versions between header and payload, serializes the
 * payload with GetXML, attaches the certificate through InicializaServico, calls the web method
 * chosen by the payload's type and returns the response as XML text. The typed wrappers pass that
 * text to CarregaXML_STR. Shared instance state includes fAmbiente, fMod, fEmissao, fUF,
 * fCertificado and fNomeCertificado, and GetAmbWebService writes to fUF.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using WelmeLia.SchemaXML;
using System.Reflection;
using System.Linq;
using System.Windows.Forms;
using System.Web.Services.Protocols;
using System.Web.Services;

namespace WelmeLia
{
    public partial class Util : IUtil
    {
            #region Metodos Privados
            /// <summary>
            /// Builds a namespace-qualified name with no assembly part, so Type.GetType searches
            /// only the calling assembly and mscorlib, and it returns null when no type matches.
            /// </summary>
            private Type GetXMLType(string stType)
            {
                return Type.GetType("WelmeLia.SchemaXML." + stType);
            }
            /// <summary>
            /// Serializes any object, including the XmlNode returned by a proxy, to a string;
            /// mapping the document namespace to the empty prefix writes the root element without a
            /// prefix or extra xmlns aliases.
            /// </summary>
            private string GetXML(object oXML)
            {
                MemoryStream stream = new MemoryStream();
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add("", "http://www.portalfiscal.inf.br/nfe");

                XmlSerializer serializer = new XmlSerializer(oXML.GetType());
                // UTF8Encoding(false) writes no byte order mark, so the decoded string does not
                // start with an invisible BOM character.
                XmlTextWriter xmlTextWriter = new XmlTextWriter(stream, new UTF8Encoding(false));

                serializer.Serialize(xmlTextWriter, oXML, ns);

                // ToArray copies all bytes written so far, whatever the stream position, so no
                // rewind is needed before decoding.
                byte[] byteArray = stream.ToArray();
                UTF8Encoding objEncoding = new UTF8Encoding();
                return objEncoding.GetString(byteArray);
            }
            /// <summary>
            /// tipo becomes its character code, not its digit: '1' has code 49, so tipo '1', serie
            /// 1, numero 123 and sequencial 1 give "49" + "1" + "123" + "1" = "4911231". The other
            /// parts are not padded, so the length of the id varies with their values.
            /// </summary>
            private string GetIdLote(Char tipo, int numero, int serie, int sequencial = 1)
            {
                string stTipo = Convert.ToInt32(tipo).ToString("00");
                return string.Format("{0}{1}{2}{3}", stTipo, serie, numero, sequencial);
            }
            /// <summary>
            /// Maps each SUris value to the name of the element that holds the signed content; a
            /// value with no case returns null.
            /// </summary>
            private string GetUri(SUris tipo)
            {
                string stUri = null;
                switch (tipo)
                {
                    case SUris.Autorizacao:
                        stUri = "infNFe";
                        break;
                    case SUris.Cancelamento:
                        stUri = "infCanc";
                        break;
                    case SUris.Inutilizacao:
                        stUri = "infInut";
                        break;
                    case SUris.Evento:
                        stUri = "infEvento";
                        break;
                }
                return stUri;
            }
            /// <summary>
            /// Returns a ready proxy whose class name is "WelmeLia.&lt;environment
            /// segment&gt;.&lt;service name&gt;.&lt;ClasseServico value&gt;". For ConsultaDFe the
            /// service name is left out, so in homologation with value NFeDistribuicaoDFe the name
            /// becomes WelmeLia.HAN.Distribuicao.NFeDistribuicaoDFe. With manifestacao set, the
            /// prefix is replaced by the AN RecepcaoEvento namespace for production or
            /// homologation.
            /// </summary>
            private SoapHttpClientProtocol ClientProxyFactory(TServico TipoServico, string versaoDados = "4.00", bool manifestacao = false)
            {
                string stClasse = "";
                SoapHttpClientProtocol oServico = null;
                string stCabecalho = "", strNameSpace;
                Type oNameSpace = null;


                try
                {
                    strNameSpace = string.Empty;
                    // Reads the ClasseServico attributes placed on the enum member itself. If
                    // there are several, the last one wins. If there are none, strNameSpace stays
                    // empty, the class name ends in a dot and the lookup below fails.
                    foreach (ClasseServico oClasseServico in TipoServico.GetType().GetField(TipoServico.ToString()).GetCustomAttributes(typeof(ClasseServico), false))
                    {
                        if (string.IsNullOrEmpty(oClasseServico.value))
                        {
                            throw (new Exception("Serviço não esta associado com nenhuma classe cliente."));
                        }
                        strNameSpace = oClasseServico.value;
                    }
                    // GetAmbWebService must run before the header is filled, because for
                    // ConsultaDFe it overwrites fUF, and that value then goes into cUF.
                    if (TipoServico == TServico.ConsultaDFe)
                    {
                        stClasse = "WelmeLia." + GetAmbWebService(TipoServico) + ".";
                    }
                    else
                    {
                        stClasse = "WelmeLia." + GetAmbWebService(TipoServico) + "." + TipoServico.ToString() + ".";
                    }
                    if (manifestacao)
                    {
                        if (fAmbiente == TAmb.Producao) { stClasse = "WelmeLia.PNF.AN.RecepcaoEvento."; } else { stClasse = "WelmeLia.HNF.AN.RecepcaoEvento."; }
                    }
                    stCabecalho = "WelmeLia.nfeCabecMsg";
                    stClasse += strNameSpace;
                    // The lookup ignores case and returns null instead of throwing, so a missing
                    // class reaches the explicit check below.
                    oNameSpace = this.GetType().Assembly.GetType(stClasse, false, true);
                    if (oNameSpace == null)
                    {
                        throw (new Exception("Não foi possível definir o tipo do cliente de webservice. #ClientProxyFactory"));
                    }
                    oServico = (SoapHttpClientProtocol)Activator.CreateInstance(oNameSpace);
                    // The header type is found by its fixed name in this assembly and filled by
                    // reflection. cUF takes the XmlEnum name of the current fUF member, so that
                    // member must carry an XmlEnumAttribute or the [0] index throws.
                    Type typeCabecalho = this.GetType().Assembly.GetType(stCabecalho);
                    SoapHeader oCabecalho = (SoapHeader)Activator.CreateInstance(typeCabecalho);
                    oCabecalho.GetType().GetProperty("cUF").SetValue(oCabecalho, ((XmlEnumAttribute)fUF.GetType().GetField(fUF.ToString()).GetCustomAttributes(typeof(XmlEnumAttribute), false)[0]).Name, null);
                    oCabecalho.GetType().GetProperty("versaoDados").SetValue(oCabecalho, versaoDados, null);
                    // Only proxies that expose nfeCabecMsgValue receive the header; other proxies
                    // are returned without one.
                    if (oServico.GetType().GetProperty("nfeCabecMsgValue") != null)
                    {
                        oServico.GetType().GetProperty("nfeCabecMsgValue").SetValue(oServico, oCabecalho, null);
                    }

                    return oServico;
                }
                catch (Exception oErro)
                {
                    throw (new Exception("ClientProxyFactory : não foi possível criar o cliente (" + stClasse + ") para acesso aos webservices da SEFAZ.", oErro));
                }
            }
            /// <summary>
            /// Returns the namespace segment of the proxy. Examples: model 65 in production with
            /// normal emission gives "PNC.RS"; the default model in homologation for Cadastro gives
            /// "PNF.RS", because Cadastro always uses the production prefix; ContingenciaSVCAN
            /// gives a "SVAN" suffix. ConsultaDFe returns the Distribuicao segment at once, with no
            /// emission suffix, and also sets fUF as a side effect.
            /// </summary>
            private string GetAmbWebService(TServico tipoServico)
            {
                string strRetorno = string.Empty;
                if (tipoServico == TServico.ConsultaDFe)
                {
                    fUF = TCodUfIBGE.RioGrandedoSul;
                    if (fAmbiente == TAmb.Homologacao) { return "HAN.Distribuicao"; } else { return "PAN.Distribuicao"; }
                }
                else if (fMod == TMod.Item65)
                {
                    if (tipoServico == TServico.Cadastro)
                    {
                        strRetorno = "PNF.";
                    }
                    else if (this.fAmbiente == TAmb.Homologacao)
                    {
                        strRetorno = "HNC.";
                    }
                    else if (this.fAmbiente == TAmb.Producao)
                    {
                        strRetorno = "PNC.";
                    }
                    else
                    {
                        throw (new Exception("Tipo de Ambiente não definido."));
                    }
                }
                else
                {
                    if (this.fAmbiente == TAmb.Homologacao)
                    {
                        if (tipoServico == TServico.Cadastro)
                        {
                            strRetorno = "PNF.";
                        }
                        else{strRetorno = "HNF.";}
                    }
                    else if (this.fAmbiente == TAmb.Producao){strRetorno = "PNF.";}
                    else{throw (new Exception("Tipo de Ambiente não definido."));}
                }
                // Only these emission modes add a suffix; any other fEmissao value leaves the
                // result ending in a dot, such as "HNF.", and the class lookup then fails.
                if (fEmissao == TNFeInfNFeIdeTpEmis.Normal) { strRetorno += "RS"; }
                else if (fEmissao == TNFeInfNFeIdeTpEmis.ContingenciaSVCRS) { strRetorno += "SVRS"; }
                else if (fEmissao == TNFeInfNFeIdeTpEmis.ContingenciaSVCAN || fEmissao == TNFeInfNFeIdeTpEmis.ContingenciaSCAN) { strRetorno += "SVAN"; }
                return strRetorno;
            }
            /// <summary>
            /// This and the wrappers below differ only in payload type; each runs ExecutaServico
            /// and deserializes the returned text by the type name it passes to CarregaXML_STR.
            /// </summary>
            private TRetInutNFe InutilizarNFe(SoapHttpClientProtocol oServico, TInutNFe oInutNFe)
            {
                return (TRetInutNFe)this.CarregaXML_STR(this.ExecutaServico(oServico, oInutNFe), "TRetInutNFe");
            }
            private TRetConsReciNFe ConsultarProcessamentoEnvelope(SoapHttpClientProtocol oServico, TConsReciNFe oConsReciNFe)
            {
                return (TRetConsReciNFe)this.CarregaXML_STR(this.ExecutaServico(oServico, oConsReciNFe), "TRetConsReciNFe");
            }
            private TRetEnviNFe EnviarEnvelope(SoapHttpClientProtocol oServico, TEnviNFe oEnviNFe)
            {
                return (TRetEnviNFe)this.CarregaXML_STR(this.ExecutaServico(oServico, oEnviNFe), "TRetEnviNFe");
            }
            private TRetConsCad ConsultarCadastro(SoapHttpClientProtocol oServico, TConsCad oConsCad)
            {
                return (TRetConsCad)this.CarregaXML_STR(this.ExecutaServico(oServico, oConsCad), "TRetConsCad");
            }
            private TRetConsSitNFe ConsultarSituacaoNFe(SoapHttpClientProtocol oServico, TConsSitNFe oConsSitNFe)
            {
                return (TRetConsSitNFe)this.CarregaXML_STR(this.ExecutaServico(oServico, oConsSitNFe), "TRetConsSitNFe");
            }
            /// <summary>
            /// Sends one request object and returns the response node serialized as a string. The
            /// payload type selects both the direction of the version sync and the web method to
            /// call.
            /// </summary>
            private string ExecutaServico(SoapHttpClientProtocol oServico, object DADOS)
            {

                try
                {
                    #region Versão do servico
                    string strConteudoXML = null;
                    // For these request types the payload's versao wins: if it is set and differs
                    // from the header's versaoDados, the header is rewritten to match before the
                    // call.
                    if (DADOS is TEnvEvento || DADOS is TConsCad || DADOS is TConsSitNFe || DADOS is TInutNFe || DADOS is TDistDFeInt)
                    {
                        if (DADOS.GetType().GetProperty("versao") != null && DADOS.GetType().GetProperty("versao").GetValue(DADOS, null) != null)
                        {
                            strConteudoXML = DADOS.GetType().GetProperty("versao").GetValue(DADOS, null).ToString();
                        }
                        if (!string.IsNullOrEmpty(strConteudoXML))
                        {
                            if (oServico.GetType().GetProperty("nfeCabecMsgValue") != null)
                            {
                                object TCab = oServico.GetType().GetProperty("nfeCabecMsgValue").GetValue(oServico, null);
                                if (TCab.GetType().GetProperty("versaoDados") != null)
                                {
                                    string versaoDados = TCab.GetType().GetProperty("versaoDados").GetValue(TCab, null).ToString();
                                    if (strConteudoXML != versaoDados)
                                    {
                                        TCab.GetType().GetProperty("versaoDados").SetValue(TCab, strConteudoXML, null);
                                    }
                                }
                            }
                        }
                    }
                    else if (DADOS is TConsSitNFe)
                    {
                        if (DADOS.GetType().GetProperty("versao") != null && DADOS.GetType().GetProperty("versao").GetValue(DADOS, null) != null)
                        {
                            strConteudoXML = DADOS.GetType().GetProperty("versao").GetValue(DADOS, null).ToString();
                        }
                        if (!string.IsNullOrEmpty(strConteudoXML))
                        {
                            if (oServico.GetType().GetProperty("nfeCabecMsgValue") != null)
                            {
                                object TCab = oServico.GetType().GetProperty("nfeCabecMsgValue").GetValue(oServico, null);
                                if (TCab.GetType().GetProperty("versaoDados") != null)
                                {
                                    string versaoDados = TCab.GetType().GetProperty("versaoDados").GetValue(TCab, null).ToString();
                                    if (strConteudoXML != versaoDados)
                                    {
                                        TCab.GetType().GetProperty("versaoDados").SetValue(TCab, strConteudoXML, null);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // For all other types the direction is reversed: the header's versaoDados
                        // is copied into the payload. For example, a TEnviNFe with versao "3.10"
                        // and a header with "4.00" is sent as "4.00".
                        if (DADOS.GetType().GetProperty("versao") != null && DADOS.GetType().GetProperty("versao").GetValue(DADOS, null) != null)
                        {
                            strConteudoXML = DADOS.GetType().GetProperty("versao").GetValue(DADOS, null).ToString();
                        }
                        if (!string.IsNullOrEmpty(strConteudoXML))
                        {
                            if (oServico.GetType().GetProperty("nfeCabecMsgValue") != null)
                            {
                                object TCab = oServico.GetType().GetProperty("nfeCabecMsgValue").GetValue(oServico, null);
                                if (TCab.GetType().GetProperty("versaoDados") != null)
                                {
                                    string versaoDados = TCab.GetType().GetProperty("versaoDados").GetValue(TCab, null).ToString();
                                    if (strConteudoXML != versaoDados)
                                    {
                                        DADOS.GetType().GetProperty("versao").SetValue(DADOS, versaoDados, null);
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                    #region Execução do serviço
                    // Serialization comes after the version sync, so any rewritten versao is part
                    // of the XML that is sent.
                    string strXML = this.GetXML(DADOS);
                    XmlNode docDadosUsuario = null;
                    XmlDocument doc = new XmlDocument();
                    XmlReader r = XmlReader.Create(new StringReader(strXML));
                    // MoveToContent skips the XML declaration and whitespace, so ReadNode returns
                    // the root element that the proxy methods expect as an XmlNode.
                    r.MoveToContent();
                    docDadosUsuario = doc.ReadNode(r);
                    // The certificate and connection settings are applied right before the call,
                    // for every request.
                    this.InicializaServico(oServico);
                    string strMetodo = null;
                    // The first matching test selects the method; the receipt and status requests
                    // are recognised by interface name rather than by class.
                    if (DADOS is TEnvEvento) { strMetodo = "nfeRecepcaoEvento"; }
                    else if (DADOS is TEnviNFe) { strMetodo = "nfeAutorizacaoLote"; }
                    else if (DADOS.GetType().GetInterface("ITConsReciNFe") != null) { strMetodo = "nfeRetAutorizacaoLote"; }
                    else if (DADOS.GetType().GetInterface("ITConsStatServ") != null) { strMetodo = "nfeStatusServicoNF"; }
                    else if (DADOS is TInutNFe) { strMetodo = "nfeInutilizacaoNF"; }
                    else if (DADOS is TConsSitNFe) { strMetodo = "nfeConsultaNF"; }
                    else if (DADOS is TConsCad) { strMetodo = "consultaCadastro"; }
                    else if (DADOS is TDistDFeInt) { strMetodo = "nfeDistDFeInteresse"; }

                    // Some event proxies name the method nfeRecepcaoEventoNF instead, so the name
                    // is switched when the proxy has no nfeRecepcaoEvento method.
                    if (strMetodo == "nfeRecepcaoEvento")
                    {
                        if (oServico.GetType().GetMethod(strMetodo) == null)
                        {
                            strMetodo = "nfeRecepcaoEventoNF";
                        }
                    }

                    if (!string.IsNullOrEmpty(strMetodo))
                    {
                        // InvokeMember wraps exceptions thrown inside the web method in a
                        // TargetInvocationException. The catch clauses below unwrap it so callers
                        // see WebException and SocketException directly.
                        XmlNode oNode = (XmlNode)oServico.GetType().InvokeMember(strMetodo, BindingFlags.InvokeMethod, null, oServico, new object[] { docDadosUsuario });

                        return this.GetXML(oNode);
                    }
                    else
                    {
                        throw (new Exception("Tipo de objeto de envio não mapeado. Consulte o administrador do Sistema."));
                    }
                    #endregion
                }
                catch (SocketException se){throw(se);}
                catch (WebException we){throw (we);}
                catch (TargetInvocationException tie) when (tie.InnerException is WebException || tie.InnerException is SocketException) { throw tie.InnerException; }
                catch (Exception oErro)
                {
                    // Other errors are rethrown as a plain Exception whose text holds the payload
                    // type and the inner message when there is one. Only the message text is
                    // carried over, not the original exception object.
                    string errorMessage = oErro.Message;
                    if (oErro.InnerException != null){errorMessage = oErro.InnerException.Message;}
                    throw (new Exception("Erro ao executar Serviço : typeof(" + DADOS.GetType().ToString() + ")" + errorMessage));
                }
            }
            /// <summary>
            /// The certificate is looked up again by name whenever fNomeCertificado is set, so the
            /// cached fCertificado is reused only when no name is given.
            /// </summary>
            private void InicializaServico(SoapHttpClientProtocol oServico)
            {

                if (this.fCertificado == null || !string.IsNullOrEmpty(fNomeCertificado)) { fCertificado = Certificado.BuscaNome(fNomeCertificado); }

                // The collection is cleared first so that a proxy used more than once carries
                // exactly one client certificate.
                oServico.ClientCertificates.Clear();
                if (fCertificado == null) { throw (new Exception("[Certificado.BuscaNome] Certificado não encontrado!")); }
                oServico.ClientCertificates.Add(this.fCertificado);
                oServico.Credentials = CredentialCache.DefaultCredentials;
                // 120000 ms is a two-minute timeout for each call.
                oServico.Timeout = 120000;
                oServico.InitializeLifetimeService();
                // ServicePointManager settings are static, so this line and the next affect every
                // HTTP connection in the application domain, not only this proxy.
                System.Net.ServicePointManager.ServerCertificateValidationCallback = null;
                // Define as versões de SSL/TLS aceitas pela aplicação cliente, desse modo evitando erro de conexão.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            }
            /// <summary>
            /// Returns the first member, in declaration order, whose upper-cased name ends with
            /// codigo, so a code "43" matches a member named Item43. If nothing matches, Item91 is
            /// returned.
            /// </summary>
            private TCOrgaoIBGE GetOrgaoIBGE(string codigo)
            {
                TCOrgaoIBGE fOrgao = TCOrgaoIBGE.Item91;
                fOrgao = Enum.GetNames(typeof(TCOrgaoIBGE)).Where(item => item.ToUpper().EndsWith(codigo)).Select(item => (TCOrgaoIBGE)Enum.Parse(typeof(TCOrgaoIBGE), item)).DefaultIfEmpty(fOrgao).First();
                return fOrgao;
            }
            /// <summary>
            /// Casts the parsed number directly, so a code that is no defined member yields an
            /// undefined enum value, and non-numeric text throws FormatException.
            /// </summary>
            private TCodUfIBGE GetCodUfIBGE(string codigo)
            {
                return (TCodUfIBGE)Convert.ToInt32(codigo);
            }
            /// <summary>
            /// The match is case sensitive; lowercase or unknown abbreviations fall back to
            /// RioGrandedoSul.
            /// </summary>
            private TCodUfIBGE GetCodUfIBGE_Sigla(string sigla)
            {
                TCodUfIBGE fUf = TCodUfIBGE.RioGrandedoSul;
                switch (sigla)
                {
                    case "RO":
                        fUf = TCodUfIBGE.Rondonia;
                        break;
                    case "AC":
                        fUf = TCodUfIBGE.Acre;
                        break;
                    case "AM":
                        fUf = TCodUfIBGE.Amazonas;
                        break;
                    case "RR":
                        fUf = TCodUfIBGE.Roraima;
                        break;
                    case "PA":
                        fUf = TCodUfIBGE.Para;
                        break;
                    case "AP":
                        fUf = TCodUfIBGE.Amapa;
                        break;
                    case "TO":
                        fUf = TCodUfIBGE.Tocantins;
                        break;
                    case "MA":
                        fUf = TCodUfIBGE.Maranhao;
                        break;
                    case "PI":
                        fUf = TCodUfIBGE.Piaui;
                        break;
                    case "CE":
                        fUf = TCodUfIBGE.Ceara;
                        break;
                    case "RN":
                        fUf = TCodUfIBGE.RioGrandedoNorte;
                        break;
                    case "PB":
                        fUf = TCodUfIBGE.Paraiba;
                        break;
                    case "PE":
                        fUf = TCodUfIBGE.Pernambuco;
                        break;
                    case "AL":
                        fUf = TCodUfIBGE.Alagoas;
                        break;
                    case "SE":
                        fUf = TCodUfIBGE.Sergipe;
                        break;
                    case "BA":
                        fUf = TCodUfIBGE.Bahia;
                        break;
                    case "MG":
                        fUf = TCodUfIBGE.MinasGerais;
                        break;
                    case "ES":
                        fUf = TCodUfIBGE.EspiritoSanto;
                        break;
                    case "RJ":
                        fUf = TCodUfIBGE.RiodeJaneiro;
                        break;
                    case "SP":
                        fUf = TCodUfIBGE.SaoPaulo;
                        break;
                    case "PR":
                        fUf = TCodUfIBGE.Parana;
                        break;
                    case "SC":
                        fUf = TCodUfIBGE.SantaCatarina;
                        break;
                    case "RS":
                        fUf = TCodUfIBGE.RioGrandedoSul;
                        break;
                    case "MS":
                        fUf = TCodUfIBGE.MatoGrossodoSul;
                        break;
                    case "MT":
                        fUf = TCodUfIBGE.MatoGrosso;
                        break;
                    case "GO":
                        fUf = TCodUfIBGE.Goias;
                        break;
                    case "DF":
                        fUf = TCodUfIBGE.DistritoFederal;
                        break;
                }
                return fUf;
            }
            /// <summary>
            /// Derives an 8-digit numeric code from a text. The input is trimmed and then cut or
            /// left-padded with zeros to 8 characters. Each character's code, as three digits,
            /// gives one digit, and the position taken cycles 0, 1, 2. For "12345678" the codes
            /// 049, 050, 051, ... give "05105405".
            /// </summary>
            private static string GetcNF(string codigoSeguranca)
            {
                if (string.IsNullOrEmpty(codigoSeguranca.Trim())) { return string.Empty; }
                codigoSeguranca = codigoSeguranca.Trim();
                if (codigoSeguranca.Length > 8) { codigoSeguranca = codigoSeguranca.Substring(0, 8); }
                if (codigoSeguranca.Length < 8) { codigoSeguranca = codigoSeguranca.PadLeft(8, '0'); }
                string strInversa = string.Empty;
                int intPos = 0;
                foreach (char oChar in codigoSeguranca.ToCharArray())
                {
                    if (intPos == 3) { intPos = 0; }
                    strInversa += Convert.ToInt32(oChar).ToString("000").Substring(intPos, 1);
                    intPos++;
                }
                // The digit at index 6 picks which digit to repeat at the end; 8 or 9 is clamped
                // to 7 so the index stays within the 8 digits. In the example, index 6 is '0', so
                // "0" is appended, giving "051054050".
                int pos = Convert.ToInt32(strInversa[6].ToString());
                if (pos > 7) { pos = 7; }
                strInversa += strInversa[pos];
                string cNF = string.Empty;
                // Each output digit is the last digit of the sum of two neighbours, so 9 input
                // digits give 8. In the example, 0+5, 5+1, 1+0, ... give "56159455".
                for (int actual = 0; actual < strInversa.Length - 1; actual++)
                {
                    int dAtu = Convert.ToInt32(strInversa[actual].ToString());
                    int dNext = Convert.ToInt32(strInversa[actual + 1].ToString());
                    cNF += (dAtu + dNext).ToString("00").Substring(1, 1);
                }
                return cNF;
            }
            /// <summary>
            /// Computes a modulo 11 check digit. Weights 2 to 9 are applied from the rightmost
            /// digit and restart at 2 after 9. For "123": 3*2 + 2*3 + 1*4 = 16, 16 % 11 = 5, and 11
            /// - 5 = 6 gives "6". A remainder of 0 or 1 gives "0", and an empty key also gives "0".
            /// </summary>
            private string GetcDV(string chave)
            {
                int soma;
                int peso;
                string retorno;
                try
                {
                    peso = 2;
                    soma = 0;
                    for (int i = chave.Length - 1; i >= 0; i--)
                    {
                        // A non-digit character makes int.Parse throw; the catch rethrows it with
                        // a key-generation message.
                        soma += int.Parse(chave[i].ToString()) * peso;
                        peso += 1;
                        if (peso > 9)
                        {peso = 2;}
                    }
                    soma = soma % 11;
                    if (soma > 1) { retorno = System.Convert.ToString(11 - soma); }
                    else { retorno = "0"; }
                }
                catch (Exception ex){throw new Exception("Erro na geração da chave de acesso." + ex.Message);}
                return retorno;
            }
            /// <summary>
            /// Char.IsNumber also accepts Unicode numeric characters other than 0 to 9; for
            /// "12.345-6" the result is "123456".
            /// </summary>
            private string SomenteNumeros(string text)
            {
                var builder = new StringBuilder();
                foreach (char c in text.ToArray())
                    if (Char.IsNumber(c))
                        builder.Append(c);
                return builder.ToString();
            }
            /// <summary>
            /// The value is written as given, so it must already be valid XML text; AddTag(sb,
            /// "cUF", "43") appends &lt;cUF&gt;43&lt;/cUF&gt;.
            /// </summary>
            private void AddTag(StringBuilder tags, string tagName, string value)
            {
                tags.AppendFormat("<{0}>{1}</{0}>", tagName, value);
            }
            #endregion
        

        /// <summary>
        /// Selects the signed element name that GetUri returns.
        /// </summary>
        private enum SUris
        {
            Autorizacao,
            Cancelamento,
            Inutilizacao,
            Evento
        }
    }
}
