using System;
using System.ComponentModel.Design;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.Services.Configuration;
using System.Web.Services.Description;
using System.Web.Services.Discovery;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Xml;

using WelmeLia.SchemaXML;


namespace WelmeLia
{
    public partial class Util : WelmeLia.IUtil
    {
        /// <summary>
        /// Envia NF-e para a SEFAZ de forma Sincrona.
        /// </summary>
        /// <param name="siglaWS">sigla da SEFAZ</param>
        /// <param name="NFe">NFe a ser enviada</param>
        /// <param name="nomeCertificado">Nome do certificado a ser utilizado(certificado deve estar instalado na máquina)</param>
        /// <param name="versao">Versão a ser utilizada</param>
        /// <param name="msgDados">Mensagem de Dados enviados a SEFAZ</param>
        /// <param name="cStat">código de retorno da informação</param>
        /// <param name="msgResultado">mensagem de resultado da operação</param>
        /// <param name="msgRetWS">mensagem de retorno da SEFAZ</param>
        /// <param name="nroProtocolo">número do protocolo de autorização da NFe</param>
        /// <param name="dhProtocolo">data hora do protocolo de autorização da NFe</param>
        /// <param name="NFeAssinada">NFe assinada</param>
        /// <param name="proxy">Servidor proxy a ser utilizado na comunicação</param>
        /// <param name="usuario">usuário do proxy a ser utilizado na comunicação</param>
        /// <param name="senha">senha do proxy a ser utilizado na comunicação</param>
        /// <param name="licenca">licença da Unidade de Cobrança</param>
        /// <returns>XML da NFe acrescida do protocolo resultante da solicitação de envio</returns>
        public string EnviaNFSincrono(
            string siglaWS, string NFe, string nomeCertificado, string versao
            , out string msgDados, out string msgRetWS, out int cStat
            , out string msgResultado, out string nroProtocolo, out string dhProtocolo, out string NFeAssinada
            , string proxy,string usuario,string senha,string licenca)
        {
            //## Inicializa os parametros de saida
            msgDados = "";
            msgRetWS = "";
            cStat = -1;
            msgResultado = "";
            nroProtocolo = "";
            dhProtocolo = "";
            NFeAssinada = "";
            fNomeCertificado = nomeCertificado;
            //##Valida parametros de entrada
            EnviaNFSincrono_Valida_Parametros(siglaWS, NFe, nomeCertificado, versao
                                    , out msgDados, out msgRetWS, out cStat, out msgResultado, out nroProtocolo, out dhProtocolo, out NFeAssinada
                                    , proxy, usuario, senha, licenca);
            if (cStat != 0)
                return string.Empty;
            //##Valida se NFe já está assinada
            if (!NFe.Contains("Signature xmlns"))
            {
                //##Recupera o certificado Digital
                Boolean SelecaoManual = false;
                // A named certificate is looked up on every call; only without a name is a
                // certificate already loaded on this instance reused.
                if (this.fCertificado == null || !string.IsNullOrEmpty(this.fNomeCertificado))
                {
                    try
                    {
                        this.fCertificado = Certificado.BuscaNome(this.fNomeCertificado);
                    }
                    catch (Exception)
                    {
                        // A lookup that throws is reported to the caller as a cancellation (5307).
                        // A lookup that simply returns null is reported as "not found" (5405).
                        this.fCertificado = null;
                        SelecaoManual = true;
                    }
                }
                if (this.fCertificado == null)
                {
                    if (SelecaoManual)
                    {
                        cStat = 5307;
                        msgResultado = string.Format("{0} - {1}", cStat, "A operação foi cancelada pelo usuário. - vide FAQ - http://www.suporte-docs.example/guiaNFe/FAQ.assinatura.html");
                    }
                    else
                    {
                        cStat = 5405;
                        msgResultado = string.Format("{0} - Erro: Nenhum certificado válido foi encontrado com o nome [{1}] informado no repositório [MY do CurrentUser]", cStat, this.fNomeCertificado);
                    }
                    return string.Empty;
                }

                //##Assina a NFe
                try
                {
                    AssinaturaDigital assinaturaDigital = new AssinaturaDigital();
                    // Signing must come before schema validation, because the schema requires the
                    // Signature element.
                    Situacoes retorno = assinaturaDigital.Assinar(NFe, GetUri(SUris.Autorizacao), this.fCertificado);
                    if (retorno == Situacoes.Ok)
                        NFeAssinada = assinaturaDigital.XMLStringAssinado;
                    else
                    {
                        cStat = 5307;
                        msgResultado = string.Format("{0} - {1}", cStat, assinaturaDigital.mensagemResultado);
                        return string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    cStat = 5307;
                    msgResultado = string.Format("{0} - {1}", cStat, ex.Message);
                    return string.Empty;
                }
            }
            else
            {
                NFeAssinada = NFe;
            }
            //##Validar a NFe com o Schema
            ValidaXML validaXML = new ValidaXML();
            // Schemas are loaded from NFe_Util\Schemas next to this assembly, not from the working
            // directory.
            string diretorioUtil = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            diretorioUtil = System.IO.Path.Combine(diretorioUtil, "NFe_Util");
            diretorioUtil = System.IO.Path.Combine(diretorioUtil, "Schemas");
            string enviNfeSchema = System.IO.Path.Combine(diretorioUtil, "nfe_v4.00.xsd");
            if (!validaXML.Validar(NFeAssinada, enviNfeSchema))
            {
                cStat = 225;
                msgResultado = string.Format("{0} - Falha no Schema da NF-e/CF-e [{1}]", cStat, string.Join(Environment.NewLine, validaXML.Erros.ToArray()));
                return string.Empty;
            }
            //##Abrir XML para acessar os atributos
            TEnviNFe TEnviNFe_NFe = null;
            TRetEnviNFe retorno_TRetEnviNFe = null;
            TNFe TNFe_NFe = null;
            try
            {
                TEnviNFe_NFe = (TEnviNFe)XmlClassFactory("TEnviNFe", -1);
                TNFe_NFe = (TNFe)CarregaXML_STR(NFeAssinada, "TNFe");
                // A one-element array holds the single invoice, because this synchronous call
                // sends a batch of exactly one NF-e.
                TEnviNFe_NFe.NFe = (TNFe[])XmlClassFactory("TNFe[]", 1);
                TEnviNFe_NFe.NFe[0] = TNFe_NFe;
                // The batch version is copied from the invoice itself rather than from the versao
                // argument, so the two always match.
                TEnviNFe_NFe.versao = TNFe_NFe.infNFe.versao;
                string NFe_ID = TNFe_NFe.infNFe.Id.Trim();
                // The Id attribute carries a prefix before the 44-digit key, so only the last 44
                // characters are kept; a shorter Id is left as is and may fail the Substring calls
                // below.
                if (NFe_ID.Length > 44)  //##chave da NFe deve ter 44 posiçoes numericas
                    NFe_ID = NFe_ID.Substring(NFe_ID.Length - 44, 44);
                // The offsets follow the key layout built in CriaChaveNFe2G: 2 (cUF) + 2 (year) +
                // 2 (month) + 14 (CNPJ) + 2 (model) = 22, so the series is digits 22 to 24 and the
                // number is digits 25 to 33. For example, series 001 and number 000000123 give
                // GetIdLote('A', 123, 1, 1).
                TEnviNFe_NFe.idLote = GetIdLote('A', int.Parse(NFe_ID.Substring(25, 9)), int.Parse(NFe_ID.Substring(22, 3)), 1);
                // This flag asks for synchronous processing, which is why the protocol can be read
                // from this same response.
                TEnviNFe_NFe.indSinc = TEnviNFeIndSinc.Item1;
            }
            catch (Exception erro)
            {
                cStat = 5305;
                msgResultado = string.Format("{0} - Erro: Falha no acesso ao XML (XML mal formado ou XML vázio: [{1}]", cStat, erro.Message);
                return string.Empty;
            }
            //##Recupera valores necessarios para acessar os webserver
            this.fMod = TNFe_NFe.infNFe.ide.mod;
            this.fAmbiente = TNFe_NFe.infNFe.ide.tpAmb;
            this.fUF = TNFe_NFe.infNFe.ide.cUF;
            //##Executa webservice de Envio
            try
            {
                msgDados = GetXML(TEnviNFe_NFe);
                using (SoapHttpClientProtocol nfeWS = ClientProxyFactory(TServico.Autorizacao, "4.00", false))
                {
                    retorno_TRetEnviNFe = EnviarEnvelope(nfeWS, TEnviNFe_NFe);
                }
                cStat = Convert.ToInt32(retorno_TRetEnviNFe.cStat);
                msgRetWS = GetXML(retorno_TRetEnviNFe);
                msgResultado = retorno_TRetEnviNFe.xMotivo;
                // cStat 104 means the batch was processed. The invoice's own result is inside
                // protNFe, and it replaces the batch status.
                if (cStat == 104)
                {
                    TProtNFe protNFe = (TProtNFe)retorno_TRetEnviNFe.Item;
                    cStat = Convert.ToInt32(protNFe.infProt.cStat);
                    msgResultado = protNFe.infProt.xMotivo;
                    // Only cStat 100 (authorised) returns the invoice wrapped with its protocol.
                    // Every other outcome returns an empty string with cStat and msgResultado set.
                    if (cStat == 100)
                    {
                        nroProtocolo = protNFe.infProt.nProt;
                        dhProtocolo = protNFe.infProt.dhRecbto.ToString();
                        TNfeProc nfeProc = (TNfeProc)XmlClassFactory("TNfeProc", -1);
                        nfeProc.NFe = TNFe_NFe;
                        nfeProc.protNFe = protNFe;

                        return GetXML(nfeProc);
                    }
                    else
                        msgResultado = protNFe.infProt.xMotivo;
                }
            }
            catch (WebException wex)
            {
                // Connection failures are reported as 5011. Anything else thrown is reported as
                // 999.
                cStat = 5011;
                msgResultado = string.Format("{0} - Erro: Falha na conexão: [{1}]", cStat, wex.Message);
            }
            catch (SocketException wex)
            {
                cStat = 5011;
                msgResultado = string.Format("{0} - Erro: Falha na conexão: [{1}]", cStat, wex.Message);
            }
            catch (Exception erro)
            {
                cStat = 999;
                msgResultado = string.Format("{0} - Rejeição: Erro não catalogado [{1}]", cStat, erro.Message);
            }
            return string.Empty;
        }
        /// <summary>
        /// Consulta situação cadastral de um contribuinte apenas na SEFAZ do RS - versão 2.00
        /// </summary>
        /// <param name="siglaUF">Sigla da via de consulta da SEFAZ - RS</param>
        /// <param name="tipoAmbiente">produção (1) ou homologacao (2)</param>
        /// <param name="nomeCertificado">nome do certificado</param>
        /// <param name="versao">versao desta mensagem -obrigatoriamente 2.00</param>
        /// <param name="msgDados">mensagem de dados enviada - XML (TConsCad - SEFAZ RS)</param>
        /// <param name="msgRetWS">mensagem de retorno da SEFAZ - XML (TRetConsCad - SEFAZ RS)</param>
        /// <param name="msgResultado">mensagem de resultado da operação</param>
        /// <param name="tpArgumento">O conteúdo de argumento será uma chave IE, CNPJ ou CPF ((0->IE, 1->CNPJ, 2->CPF)</param>
        /// <param name="argumento">Chave de consulta (IE, CNPJ ou CPF conforme argumento informado no parametro anterior</param>
        /// <returns>retorna o código de situação da consulta</returns>
        public int ConsultaCad2G(
         string siglaUF, int tipoAmbiente, string nomeCertificado, string versao
         , out string msgDados, out string msgRetWS, out string msgResultado
         , string tpArgumento, string argumento
         , string proxy, string usuario, string senha)
        {
            //##Recupera Nome Certificado
            this.fNomeCertificado = nomeCertificado;
            //##Inicializa os parametros de saida
            msgDados = "";
            msgRetWS = "";
            msgResultado = "";
            // The incoming versao is overwritten, so 2.00 is always used, whatever the caller
            // passed.
            versao = "2.00";
            int sResultado = 0;
            //##Valida parametros de entrada
            sResultado = ConsultaCad2G_Valida_Parametros(siglaUF, tipoAmbiente, nomeCertificado, versao
                                , out msgDados, out msgRetWS, out msgResultado
                                , tpArgumento, argumento, proxy, usuario, senha);
            if (sResultado != 0)
                return sResultado;
            TConsCad cadCliente;
            TRetConsCad retTConsCad = null;
            //##Carregar arquivo XML do tipo TConsCad
            cadCliente = (TConsCad)XmlClassFactory("TConsCad", -1);
            cadCliente.infCons = (TConsCadInfCons)XmlClassFactory("TConsCadInfCons", -1);
            cadCliente.infCons.xServ = TConsCadInfConsXServ.CONSCAD;
            // The query is always addressed to RS, whatever siglaUF says. siglaUF only picks the
            // endpoint through fUF.
            cadCliente.infCons.UF = TUfCons.RS;
            cadCliente.versao = versao;
            if (tpArgumento == "0")
            {
                cadCliente.infCons.IE = argumento;
            }
            else if (tpArgumento == "1")
            {
                cadCliente.infCons.CNPJ = argumento;
            }
            else if (tpArgumento == "2")
            {
                cadCliente.infCons.CPF = argumento;
            }
            else
            {
                // Any tpArgumento other than "0", "1" or "2" is treated as a CNPJ.
                cadCliente.infCons.CNPJ = argumento; ;
            }
            // Any value other than 1 is treated as 2 (homologação).
            this.fAmbiente = (tipoAmbiente == 1) ? TAmb.Producao : TAmb.Homologacao;
            this.fUF = GetCodUfIBGE_Sigla(siglaUF);
            //##Consulta Cadastro de cliente na SEFAZ RS
            try
            {
                msgDados = GetXML(cadCliente);

                using (SoapHttpClientProtocol cadConsultaNfeWS = ClientProxyFactory(TServico.Cadastro, versao, false))
                {
                    retTConsCad = ConsultarCadastro(cadConsultaNfeWS, cadCliente);
                }
                if (retTConsCad == null || retTConsCad.infCons == null)
                {
                    msgResultado = "5014 - Falha na conexão, nenhum resultado foi obtido.";
                    sResultado = 5014;
                }
                else if (retTConsCad.infCons.infCad == null)//##Erro de conexão ou rejeição
                {
                    msgResultado = string.Format("{0} - {1}", retTConsCad.infCons.cStat, retTConsCad.infCons.xMotivo);
                    msgRetWS = GetXML(retTConsCad);
                    sResultado = Convert.ToInt32(retTConsCad.infCons.cStat);
                }
                else//##Cadastro encontrado
                {
                    msgResultado = string.Format("{0} - {1}", retTConsCad.infCons.cStat, retTConsCad.infCons.xMotivo);
                    msgRetWS = GetXML(retTConsCad);
                    sResultado = Convert.ToInt32(retTConsCad.infCons.cStat);
                }
            }
            catch (WebException wex)
            {
                sResultado = 5011;
                msgResultado = string.Format("{0} - Erro: Falha na conexão: [{1}]", sResultado, wex.Message);
            }
            catch (SocketException wex)
            {
                sResultado = 5011;
                msgResultado = string.Format("{0} - Erro: Falha na conexão: [{1}]", sResultado, wex.Message);
            }
            catch (Exception erro)
            {
                sResultado = 999;
                msgResultado = string.Format("{0} - Rejeição: Erro não catalogado [{1}]", sResultado, erro.Message);
            }
            //##Tratar a mensagem XML de dados e de resultado para eliminar os prefixos ns1
            if (msgDados == null)
                msgDados = "";
            int p = 0;
            if (msgDados.StartsWith("<?xml"))
            {
                p = msgDados.IndexOf("<ConsCad");
                if (p > 0)
                    msgDados = msgDados.Substring(p, msgDados.Length - p);
            }
            if (msgRetWS == null)
                msgRetWS = "";
            if (msgRetWS.StartsWith("<?xml"))
            {
                p = msgRetWS.IndexOf("<retConsCad");
                if (p > 0)
                    msgRetWS = msgRetWS.Substring(p, msgRetWS.Length - p);
            }
            return sResultado;
        }
       /// <summary>
        /// Consultar Nota Fiscal Eletronica via WebService
        /// </summary>
        /// <param name="siglaWS">sigla da SEFAZ</param>
        /// <param name="nomeCertificado">Nome do certificado a ser utilizado(certificado deve estar instalado na máquina)</param>
        /// <param name="versao">Versão a ser utilizada</param>
        /// <param name="msgDados">Mensagem de Dados enviados a SEFAZ</param>
        /// <param name="msgRetWS">mensagem de retorno da SEFAZ</param>
        /// <param name="msgResultado">mensagem de resultado da operação</param>
        /// <param name="proxy">Servidor proxy a ser utilizado na comunicação</param>
        /// <param name="usuario">usuário do proxy a ser utilizado na comunicação</param>
        /// <param name="senha">senha do proxy a ser utilizado na comunicação</param>
        /// <returns>codigo de retorno</returns>
        public int ConsultaNF2G(
            string siglaWS,  int tipoAmbiente, string nomeCertificado, string versao
          , out string msgDados, out string msgRetWS, out string msgResultado
          , string chaveNFe
          , string proxy, string usuario, string senha)
        {
            //##Inicializa os parametros de saida
            this.fNomeCertificado = nomeCertificado;
            msgDados = "";
            msgRetWS = "";
            msgResultado = "";
            int sResultado = 0;
            //##Valida parametros de entrada
            sResultado = ConsultaNF2G_Valida_Parametros(siglaWS, tipoAmbiente, nomeCertificado, versao
                                , out msgDados, out msgRetWS, out msgResultado
                                , chaveNFe, proxy, usuario, senha);
            if (sResultado != 0)
                return sResultado;
            //##Prepara variaveis necessarias para consultar SEFAZ
            this.fAmbiente = (tipoAmbiente == 1) ? TAmb.Producao : TAmb.Homologacao;
            // The state code is the first two digits of the key, and the model is digits 20 and
            // 21. Any model other than "55" is treated as 65 (NFC-e).
            this.fUF = GetCodUfIBGE(chaveNFe.Substring(0, 2));
            this.fMod = chaveNFe.Substring(20, 2) == "55" ? TMod.Item55 : TMod.Item65;
            //##Carregar string no modelo XML do tipo TConsSitNFe
            TConsSitNFe consSitNFe = (TConsSitNFe)XmlClassFactory("TConsSitNFe", -1);
            consSitNFe.chNFe = chaveNFe;
            consSitNFe.tpAmb = this.fAmbiente;
            consSitNFe.xServ = TConsSitNFeXServ.CONSULTAR;
            consSitNFe.versao = versao;
            //##Consulta NFe na SEFAZ
            TRetConsSitNFe retConsSitNFe = null;
            try
            {
                msgDados = GetXML(consSitNFe);
                // The service version is fixed at 4.00 for the endpoint, while the message carries
                // the caller's versao.
                using (SoapHttpClientProtocol nfeWS = ClientProxyFactory(TServico.Consulta,"4.00", false))
                {
                    retConsSitNFe = ConsultarSituacaoNFe(nfeWS, consSitNFe);
                    msgResultado = string.Format("{0} - {1}", retConsSitNFe.cStat, retConsSitNFe.xMotivo);
                    msgRetWS = GetXML(retConsSitNFe);
                    sResultado = Convert.ToInt32(retConsSitNFe.cStat);
                }
            }
            catch (WebException wex)
            {
                sResultado = 5011;
                msgResultado = string.Format("{0} - Erro: Falha na conexão: [{1}]", sResultado, wex.Message);
            }
            catch (SocketException wex)
            {
                sResultado = 5011;
                msgResultado = string.Format("{0} - Erro: Falha na conexão: [{1}]", sResultado, wex.Message);
            }
            catch (Exception erro)
            {
                sResultado = 999;
                msgResultado = string.Format("{0} - Rejeição: Erro não catalogado [{1}]", sResultado, erro.Message);
            }
            return sResultado;
        }
       /// <summary>
        /// Cria uma Chave de Acesso da NFe, conforme modelo definido.
        /// </summary>
        /// <param name="cUF">Código do Estado</param>
        /// <param name="Ano">Ano no formato YY</param>
        /// <param name="Mes">Mes no formato MM</param>
        /// <param name="CNPJ">CNPJ do Emitente da NFe</param>
        /// <param name="modelo">Modelo da NFe (55->NFe, 65->NFCe -tabela do manual 6.0)</param>
        /// <param name="serie">Série da NF</param>
        /// <param name="numero">Número da NF</param>
        /// <param name="tpEmis">Tipo de emissão da NF (tabela do manua 6.0)</param>
        /// <param name="codigoSeguranca">Qualquer número (normalmente CodNumerico da NFe)</param>
        /// <param name="msgResultado">mensagem de resultado da operação</param>
        /// <param name="cNF">Código Numérico calculado da NF</param>
        /// <param name="cDV">Dígito verificador calculado</param>
        /// <param name="chaveNFe">Chave de acesso da NFe calculada</param>
        /// <returns>código de retorno</returns>
        public int CriaChaveNFe2G(string cUF, string Ano, string Mes, string CNPJ, string modelo, string serie, string numero, string tpEmis
            , string codigoSeguranca, out string msgResultado, out string cNF, out string cDV, out string chaveNFe)
        {
            //##Inicializa os parametros de saida
            msgResultado = cNF = cDV = cNF = chaveNFe = "";
            //##Valida Parametros de Entrada
            int sResultado = CriaChaveNFe2G_Valida_Parametros(cUF, Ano, Mes, CNPJ, modelo, serie, numero, tpEmis
              , codigoSeguranca , out msgResultado);
            // Any positive code from validation is an error. A successful key returns 5601, not 0.
            if (sResultado > 0)
                return sResultado;
            //##Calcula o código Numérico da Nota Fiscal
            cNF = GetcNF(codigoSeguranca);
            //##Monta a Chave da NFe sem o último dígito verificador
            chaveNFe = cUF + Ano + Mes + CNPJ.PadLeft(14, '0') + modelo + serie.PadLeft(3, '0') + numero.PadLeft(9, '0') + tpEmis + cNF;
            //##Calcula o Dígito verificador da Chave da NFe
            cDV = GetcDV(chaveNFe);
            chaveNFe = chaveNFe + cDV;
            msgResultado = "5601 - Chave de Acesso da NF-e criada";
            return 5601;
        }
       /// <summary>
        /// Inutilizar numeração da NFe
        /// </summary>
        /// <param name="siglaWS">sigla da SEFAZ</param>
        /// <param name="nomeCertificado">Nome do certificado a ser utilizado(certificado deve estar instalado na máquina)</param>
        /// <param name="versao">Versão a ser utilizada</param>
        /// <param name="msgDados">Mensagem de Dados enviados a SEFAZ</param>
        /// <param name="msgRetWS">mensagem de retorno da SEFAZ</param>
        /// <param name="cStat">código de retorno resultante da solicitação de inutilização</param>
        /// <param name="msgResultado">mensagem de resultado da operação</param>
        /// <param name="cUF">Código do Estado conforme tabela IBGE</param>
        /// <param name="ano">Ano no formato YY</param>
        /// <param name="CNPJ">CNPJ do emitente da NFe</param>
        /// <param name="modelo">Modelo da NFe (55->NFe, 65->NFCe -tabela do manua 6.0)</param>
        /// <param name="serie">Série da NFe</param>
        /// <param name="nroNFeInicial">Número da NFe Inicial</param>
        /// <param name="nroNFeFinal">Número da NFe final</param>
        /// <param name="justificativa">Justificativa para a inutilização da numeração (detalhar o ocorrido, no min. 15 car</param>
        /// <param name="nProtocoloInut">Número do protocolo resultante da solicitação</param>
        /// <param name="dProtocoloInut">Data do protocolo resultante da solicitação</param>
        /// <param name="proxy">Servidor proxy a ser utilizado na comunicação</param>
        /// <param name="usuario">usuário do proxy a ser utilizado na comunicação</param>
        /// <param name="senha">senha do proxy a ser utilizado na comunicação</param>
        /// <param name="licenca">licença da Unidade de Cobrança</param>
        /// <returns>xml da solicitação acrescida do protocolo resultante da solicitação</returns>
        public string InutilizaNroNF2G(
            string siglaWS
            , int tipoAmbiente, string nomeCertificado, string versao
            , out string msgDados, out string msgRetWS, out int cStat, out string msgResultado
            , string cUF, string ano, string CNPJ, string modelo, string serie, string nroNFeInicial, string nroNFeFinal, string justificativa
            , out string nProtocoloInut, out string dProtocoloInut
            , string proxy, string usuario, string senha, string licenca)
        {
            //##Inicializa os parametros de saida
            msgDados = "";
            msgRetWS = "";
            cStat = -1;
            msgResultado = "";
            nProtocoloInut = "";
            dProtocoloInut = "";
            fNomeCertificado = nomeCertificado;
            // A four-digit year is cut to its last two digits, so 2024 becomes 24. This happens
            // before validation, so the two-digit form is what gets checked.
            if (ano.Length == 4)
                ano = ano.Substring(2, 2);
            //##Valida parametros de entrada
            InutilizaNroNF2G_Valida_Parametros(siglaWS, tipoAmbiente, nomeCertificado, versao
                                    , out msgDados, out msgRetWS, out cStat, out msgResultado
                                    , cUF, ano, CNPJ, modelo, serie, nroNFeInicial, nroNFeFinal, justificativa
                                    , out nProtocoloInut, out dProtocoloInut, proxy, usuario, senha, licenca);
            if (cStat != 0)
                return string.Empty;
            TInutNFe TInutNFe_NFe;
            TRetInutNFe retorno_TRetInutNFe = null;

            //##Carrega objeto XML do tipo TInutNFe
            TInutNFe_NFe = (TInutNFe)XmlClassFactory("TInutNFe", -1);
            TInutNFe_NFe.versao = versao;
            TInutNFe_NFe.infInut = (TInutNFeInfInut)XmlClassFactory("TInutNFeInfInut", -1);
            // Id layout: "ID" + cUF + YY + CNPJ + model + series padded to 3 + first and last
            // numbers each padded to 9. The CNPJ is not padded here, unlike in the access key.
            TInutNFe_NFe.infInut.Id = "ID" + cUF + ano + CNPJ + modelo + serie.PadLeft(3, '0') + nroNFeInicial.PadLeft(9, '0') + nroNFeFinal.PadLeft(9, '0');
            TInutNFe_NFe.infInut.mod = (modelo == "55") ? TMod.Item55 : TMod.Item65;
            TInutNFe_NFe.infInut.serie = serie;
            TInutNFe_NFe.infInut.tpAmb = (tipoAmbiente == 1) ? TAmb.Producao : TAmb.Homologacao;
            TInutNFe_NFe.infInut.nNFIni = nroNFeInicial;
            TInutNFe_NFe.infInut.nNFFin = nroNFeFinal;
            TInutNFe_NFe.infInut.CNPJ = CNPJ;
            TInutNFe_NFe.infInut.ano = ano;
            TInutNFe_NFe.infInut.cUF = GetCodUfIBGE(cUF);
            TInutNFe_NFe.infInut.xJust = justificativa;
            this.fAmbiente = TInutNFe_NFe.infInut.tpAmb;
            this.fMod = TInutNFe_NFe.infInut.mod;
            this.fUF = TInutNFe_NFe.infInut.cUF;
            try
            {
                msgDados = GetXML(TInutNFe_NFe);
                //##Assinatura da NFe de inutilização
                Boolean SelecaoManual = false;
                try
                {
                    // Unlike EnviaNFSincrono, the certificate is looked up again on every call,
                    // replacing any cached one.
                    fCertificado = WelmeLia.SchemaXML.Certificado.BuscaNome(this.fNomeCertificado);
                }
                catch (Exception)
                {
                    fCertificado = null;
                    SelecaoManual = true;
                }
                if (fCertificado == null)
                {
                    if (SelecaoManual)
                    {
                        cStat = 5307;
                        msgResultado = string.Format("{0} - {1}", cStat, "A operação foi cancelada pelo usuário. - vide FAQ - http://www.suporte-docs.example/guiaNFe/FAQ.assinatura.html");
                    }
                    else
                    {
                        cStat = 5405;
                        msgResultado = string.Format("{0} - Erro: Nenhum certificado válido foi encontrado com o nome [{1}] informado no repositório [MY do CurrentUser]", cStat, this.fNomeCertificado);
                    }
                    return string.Empty;
                }
                AssinaturaDigital assinaturaDigital = new AssinaturaDigital();
                // The serialized request is signed as text, then parsed back into the object. This
                // way the Signature element travels in the object that is sent.
                Situacoes retorno = assinaturaDigital.Assinar(msgDados, GetUri(SUris.Inutilizacao), fCertificado);
                if (retorno == Situacoes.Ok)
                {
                    msgDados = assinaturaDigital.XMLStringAssinado;
                    TInutNFe_NFe = (TInutNFe)CarregaXML_STR(msgDados, "TInutNFe");
                    using (SoapHttpClientProtocol nfeWS = ClientProxyFactory(TServico.Inutilizacao, "4.00", false))
                    {
                        retorno_TRetInutNFe = InutilizarNFe(nfeWS, TInutNFe_NFe);
                        msgRetWS = GetXML(retorno_TRetInutNFe);
                    }
                    cStat = Convert.ToInt32(retorno_TRetInutNFe.infInut.cStat);
                    msgResultado = string.Format("{0} - {1}", cStat, retorno_TRetInutNFe.infInut.xMotivo);
                    // The protocol fields are filled only when the service returns them;
                    // rejections usually leave them empty.
                    if (!string.IsNullOrEmpty(retorno_TRetInutNFe.infInut.nProt))
                        nProtocoloInut = retorno_TRetInutNFe.infInut.nProt;
                    if (!string.IsNullOrEmpty(retorno_TRetInutNFe.infInut.dhRecbto))
                        dProtocoloInut = retorno_TRetInutNFe.infInut.dhRecbto;
                    return GetXML(retorno_TRetInutNFe.infInut);
                }
                else
                {
                    cStat = 5307;
                    msgResultado = string.Format("{0} - {1}", cStat, assinaturaDigital.mensagemResultado);
                }
            }
            catch (WebException wex)
            {
                cStat = 5011;
                msgResultado = string.Format("{0} - Erro: Falha na conexão: [{1}]", cStat, wex.Message);
            }
            catch (SocketException wex)
            {
                cStat = 5011;
                msgResultado = string.Format("{0} - Erro: Falha na conexão: [{1}]", cStat, wex.Message);
            }
            catch (Exception erro)
            {
                cStat = 999;
                msgResultado = string.Format("{0} - Rejeição: Erro não catalogado [{1}]", cStat, erro.Message);
            }
            return string.Empty;
        }
        /// <summary>
        /// Lê arquivo texto e retorna o seu conteúdo na string XML.
        /// </summary>
        /// <returns>string XML</returns>
        /// <param name="nomeArquivo">Nome do arquivo com o path completo</param>
        /// <param name="cResultado">retorno do programa</param>
        /// <param name="msgResultado">msg associada ao retorno do programa</param>
        public string LeArquivoANSI(
            string nomeArquivo
            , out int cResultado, out string msgResultado)
        {
            string sXML = string.Empty;
            cResultado = 0;
            msgResultado = "";
            //##Verificar na Existencia do Arquivo
            if (System.IO.File.Exists(nomeArquivo))
            {
                try
                {
                    // The file is read as ANSI (Windows-1252); a file with a byte order mark is
                    // read in the encoding that the mark names.
                    sXML = System.IO.File.ReadAllText(nomeArquivo, System.Text.Encoding.GetEncoding(1252));
                    // 7330 is success. 7331 covers both a missing file and a read error, and in
                    // both cases an empty string is returned.
                    cResultado = 7330;
                }
                catch (Exception e)
                {
                    cResultado = 7331;
                    msgResultado = string.Format("Erro: Falha na leitura do arquivo XML:[{0}]", e.Message);
                }
            }
            else
            {
                cResultado = 7331;
                msgResultado = string.Format("Erro: Falha na leitura do arquivo XML:[{0}-{1}]", nomeArquivo, "Arquivo não encontrado");
            }
            return sXML;
        }
        /// <summary>
        /// Retirar a identação do XML para evitar erros de validação do schema XML
        /// </summary>
        /// <returns>XML sem endentação</returns>
        /// <param name="txtXML">XML (com quebra de linhas e TAB para identação</param>
        /// <param name="msgResultado">msg associada ao retorno do programa</param>
        /// <param name="cResultado">retorno do programa</param>
        public string EliminaIdentacaoXML(string txtXML, out int cResultado, out string msgResultado)
        {
            cResultado = 7320;
            msgResultado = "Eliminação da identação do XML realizada com sucesso";
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(txtXML);
                // LoadXml has already run with the default whitespace setting. The returned
                // OuterXml is the parsed document serialized again.
                doc.PreserveWhitespace = false;
                return doc.OuterXml;
            }
            catch (Exception e)
            {
                // On malformed input, an empty string is returned with 7321.
                cResultado = 7321;
                msgResultado = string.Format("{0} - Erro: Falha na Eliminação da Identação do XML :[{1}]", cResultado, e.Message);
            }
            return string.Empty;
        }
        /// <summary>
        /// Validar XML com o arquivo XSD da especificação selecionada
        /// </summary>
        /// <param name="XML">XML no padrão ANSI e sem endentação</param>
        /// <param name="tipoXML">tipo do XML a ser validado  (TConsNaoEmiteEPEC)</param>
        /// <param name="msgResultado">msg associada ao resultado da validação</param>
        /// <param name="qtdeErros">quantidade de erros encontrados</param>
        /// <param name="erroXML">erros (Falha na validação, Arquivo não localizado na pasta)</param>
        /// <returns>0 (zero)-Sucesso, outro valor->falha</returns>
        public int ValidaXML(string XML, int tipoXML, out string msgResultado, out int qtdeErros, out string erroXML)
        {
            //##Inicializa parametros de saida
            int sResultado = 0;
            erroXML = msgResultado = "";
            qtdeErros = 0;
            //##Recuperar Nome Arquivo Schema
            string schemaXML = null;
            if (schemaXML == null)
            {
                qtdeErros = 1;
                sResultado = 5502;
                msgResultado = string.Format("{0} - Erro: tipoXML [{1}] inválido (fora do intervalo suportado (somente 52 de (0-64))", sResultado, tipoXML);
            }
            else if (!File.Exists(schemaXML))
            {
                qtdeErros = 1;
                sResultado = 5504;
                msgResultado = string.Format("{0} = Erro: Arquivo Schemal XML [{1}] não localizado na pasta [{2}]}", sResultado, tipoXML, schemaXML);
            }
            else
            {
                ValidaXML u = new ValidaXML();
                if (!u.Validar(XML, schemaXML))
                {
                    qtdeErros = u.Erros.Length;
                    erroXML = string.Join(Environment.NewLine,u.Erros);
                    sResultado = 5505;
                    msgResultado = "5505 - Erro: XML não atende a especificação do Schema XML";
                }
                else
                {
                    sResultado = 5501;
                    msgResultado = "Mensagem XML é valida";
                }
            }
            return sResultado;
        }

        /// <summary>
        /// Criar Código de Barras do Formulário Seguranca (Contingência)
        /// </summary>
        /// <param name="cUF">Código UF do Emitente do Documento Fiscal</param>
        /// <param name="tipoEmissao">Tipo de Emissão da NF-e 1 = Normal; 2 = Contingência FS; 3=Contingência SCAN;4=Contingência DPEC;5=Contingência FSDA</param>
        /// <param name="CNPJ">CNPJ do emitente (ou CPF - nota B03)</param>
        /// <param name="valorTotalNFe">Valor Total da NF-e</param>
        /// <param name="destaqueICMSproprio">informar somente se houver destaque do ICMS próprio na NF-e (Tag:vICMS) 0=Não Existe; 1=Existe</param>
        /// <param name="destaqueICMSST">informar somente se houver destaque de ICMS ST na NF-e (Tag: vST) 0=Não Existe; 1=Existe</param>
        /// <param name="dataEmissaoNFe">Data Emissão NF-e</param>
        /// <param name="codigoBarras">Código de Barras do Formulário de Segurança</param>
        /// <param name="msgResultado">mensagem associada ao código de retorno</param>
        /// <returns>número do código de retorno</returns>
        public int CriaCodigoBarrasContingencia(string cUF, int tipoEmissao, string CNPJ, double valorTotalNFe, int destaqueICMSproprio
            , int destaqueICMSST, DateTime dataEmissaoNFe, out string codigoBarras, out string msgResultado)
        {
            //##Inicializa os parametros de saida
            codigoBarras = "";
            msgResultado = "";
            if (string.IsNullOrEmpty(cUF))
            {
                msgResultado = "5702 - Erro: O parâmetro cUF não informado, ou inválido";
                return 5702;
            }
            if (string.IsNullOrEmpty(CNPJ))
            {
                msgResultado = "5703 - Erro: O parâmetro CNPJ não informado";
                return 5703;
            }
            //##cUF(2) tpEmis(1) CNPJ(14) vNF em centavos(14) ICMS próprio(1) ICMS ST(1) dia da emissão(2) DV(1)
            string codigo = cUF + tipoEmissao + CNPJ.PadLeft(14, '0')
                + Math.Round(valorTotalNFe * 100).ToString("00000000000000")
                + (destaqueICMSproprio == 1 ? "1" : "0") + (destaqueICMSST == 1 ? "1" : "0")
                + dataEmissaoNFe.Day.ToString("00");
            codigoBarras = codigo + GetcDV(codigo);
            msgResultado = "5701 - Código de Barras do Formulário de Segurança criado";
            return 5701;
        }

        /// <summary>
        /// Criar uma URL para consulta NFCe (normal ou offline)
        /// </summary>
        /// <param name="idToken">idToken concedido pela SEFAZ</param>
        /// <param name="CSC">CSC concedido pela SEFAZ</param>
        /// <param name="versaoQRCode">versão do QRCode padrão 
        /// Layout QR Code (A discrepância ocorre porque somente a versão 100 do layout QR Code chegou a ser especificado)</param>
        /// <param name="NFCe">XML da NFCe (enviado ou autorizado)</param>
        /// <param name="url">url a ser gerada</param>
        /// <param name="msgResultado">mensagem associada ao código de retorno</param>
        /// <returns>número do código de retorno</returns>
        public int geraUrlNFCe(string idToken, string CSC, string versaoQRCode, string NFCe, ref string url, out string msgResultado)
        {
            //##Inicializa os parametros de saida
            url = msgResultado = "";
            //##Valida parametros de entrada
            int sResultado = geraUrlNFCe_Valida_Parametros(idToken, CSC, versaoQRCode, NFCe, ref url, out msgResultado);
            if (sResultado != 0)
                return sResultado;
            //##Comandos para estabelecer a URL com os parametros solicitados
            sResultado = 8400;
            msgResultado = "url gerada com sucesso!";
            string chNFe = "";
            string nVersao = "";
            string tpAmb = "";
            string cDest = "";
            string dhEmi = "";
            string tpEmis = "";
            string vNF = "";
            string vICMS = "";
            string digVal = "";
            string cIdToken = idToken;
            string hashQRCode = "";
            //##Carregar NFCe no padrão XML TNFe
            XmlDocument nfeDoc = new XmlDocument();
            try
            {
                nfeDoc.LoadXml(NFCe);
            }
            catch (Exception erro)
            {
                sResultado = 8405;
                msgResultado = string.Format("{0} - Erro: O XML da NFC-e informado mal formado: Erro=[{1}], XML NFC-e=[{2}]"
                    , sResultado, erro.Message, NFCe);
                return sResultado;
            }
            XmlNodeList nodes = nfeDoc.GetElementsByTagName("infNFe");
            if (nodes.Count > 0)
            {
                if (nodes[0].Attributes["Id"] != null)
                    chNFe = SomenteNumeros(nodes[0].Attributes["Id"].InnerText);
                else
                {
                    sResultado = 8409;
                    msgResultado = string.Format("{0} - Erro: O atributo Id da tag infNFe não localizada no XML da NFC-e informado : Erro=[Atributo Id da Tag infNFe não encontrado], XML NFC-e=[{1}]"
                        , sResultado, NFCe);
                    return sResultado;
                }
            }
            else
            {
                sResultado = 8409;
                msgResultado = string.Format("{0} - Erro: O atributo Id da tag infNFe não localizada no XML da NFC-e informado : Erro=[Tag infNFe não encontrada], XML NFC-e=[{1}]"
                    , sResultado, NFCe);
                return sResultado;
            }
            // The QR parameters are taken from the first matching element in document order,
            // wherever it sits in the tree.
            nVersao = versaoQRCode;
            nodes = nfeDoc.GetElementsByTagName("tpAmb");
            if (nodes.Count > 0)
                tpAmb = nodes[0].InnerText;
            else
            {
                sResultado = 8408;
                msgResultado = string.Format("{0} - Erro: Tag tpAmb não localizada no XML da NFC-e informado: Erro=[Tag não encontrada], XML NFC-e=[{1}]"
                    , sResultado, NFCe);
                return sResultado;
            }
            nodes = nfeDoc.GetElementsByTagName("dest");
            if (nodes.Count > 0)
            {
                // Only the first child of dest is checked. cDest is filled only when that child is
                // CPF or CNPJ, so a foreign buyer yields no cDest parameter.
                if (nodes[0].ChildNodes[0].Name == "CPF" || nodes[0].ChildNodes[0].Name == "CNPJ")
                    cDest = nodes[0].ChildNodes[0].InnerText;
            }
            nodes = nfeDoc.GetElementsByTagName("dhEmi");
            if (nodes.Count > 0)
                dhEmi = nodes[0].InnerText;
            else
            {
                sResultado = 8410;
                msgResultado = string.Format("{0} - Erro: Tag dhEmi não localizada no XML da NFC-e informado : Erro=[Tag dhEmi não encontrada], XML NFC-e[{1}]"
                    , sResultado, NFCe);
                return sResultado;
            }
            nodes = nfeDoc.GetElementsByTagName("vNF");
            if (nodes.Count > 0)
                vNF = nodes[0].InnerText;
            // vICMS is read only from the direct children of the first ICMSTot, not from
            // item-level ICMS elements. If it is absent, an empty value is still appended.
            nodes = nfeDoc.GetElementsByTagName("ICMSTot");
            if (nodes.Count > 0)
            {
                foreach (XmlNode campo in nodes[0].ChildNodes)
                {
                    if (campo.Name == "vICMS")
                        vICMS = campo.InnerText;
                }
            }
            nodes = nfeDoc.GetElementsByTagName("DigestValue");
            if (nodes.Count > 0)
                digVal = nodes[0].InnerText;
            cIdToken = idToken;
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("chNFe=");
            strBuilder.Append(chNFe);
            strBuilder.Append("&nVersao=");
            strBuilder.Append(nVersao);
            strBuilder.Append("&tpAmb=");
            strBuilder.Append(tpAmb);
            // cDest is the only optional parameter; the others are always appended, even when
            // empty.
            if (!string.IsNullOrEmpty(cDest))
            {
                strBuilder.Append("&cDest=");
                strBuilder.Append(cDest);
            }
            strBuilder.Append("&dhEmi=");
            // dhEmi and digVal are sent as hex of their characters. For example, "2019" becomes
            // "32303139".
            strBuilder.Append(GetHexadecimal(dhEmi));
            strBuilder.Append("&vNF=");
            strBuilder.Append(vNF);
            strBuilder.Append("&vICMS=");
            strBuilder.Append(vICMS);
            strBuilder.Append("&digVal=");
            strBuilder.Append(GetHexadecimal(digVal));
            strBuilder.Append("&cIdToken=");
            strBuilder.Append(cIdToken);
            // The hash covers the whole query string so far with the CSC appended directly,
            // without a separator. The CSC itself never appears in the URL. The hash is sent in
            // uppercase.
            hashQRCode = CalculateSHA1(strBuilder.ToString() + CSC).ToLower();
            strBuilder.Append("&cHashQRCode=");
            strBuilder.Append(hashQRCode.ToUpper());

            // The state is read from the first two digits of the numeric Id.
            string Uf = chNFe.Substring(0, 2);
            switch (Uf)
            {
                case "43":
                    {
                        url = "https://www.sefaz.rs.gov.br/NFCE/NFCE-COM.aspx?";
                        break;
                    }
                default:
                    {
                        sResultado = 8406;
                        msgResultado = string.Format("{0} - Erro: Nenhuma URL de consulta da NFC-e conhecida para a UF [{1}] da chave", sResultado, Uf);
                        return sResultado;
                    }
            }
            url = url + strBuilder.ToString();
            sResultado = 8400;
            msgResultado = "url gerada com sucesso!";
            return sResultado;
        }
        /// <summary>
        /// Gerar PDF do DANFE conforme parametros passados
        /// </summary>
        /// <param name="XML">XML da NFe (enviada ou retornada pela SEFAZ)</param>
        /// <param name="origemDadosEmissor">parametro não suportado, manter vazio ("")</param>
        /// <param name="quadroRecibo">parametro não suportado, manter vazio ("")</param>
        /// <param name="quadroFatura">parametro não suportado, manter vazio ("")</param>
        /// <param name="quadroISSQN">parametro não suportado, manter vazio ("")</param>
        /// <param name="DPEC">parametro não suportado, manter vazio ("")</param>
        /// <param name="separadorItem">parametro não suportado, manter vazio ("")</param>
        /// <param name="gravaPDF">caminho do arquivo juntamente com o nome do pdf, extensao .pdf</param>
        /// <param name="msgResultado">mensagem associada ao resultado do processamento</param>
        /// <returns>número do código de retorno</returns>
        public int geraPdfDANFE(string XML, string origemDadosEmissor, string quadroRecibo, string quadroFatura, string quadroISSQN
                               , string DPEC, string separadorItem, string gravaPDF, out string msgResultado)
        {
            //##Inicializa os parametros de saida
            int sResultado = 0;
            msgResultado = "";
            //##Transforma para documento XML
            XmlDocument xmlDocument = new XmlDocument();
            try
            {
                xmlDocument.LoadXml(XML);
            }
            catch (Exception e)
            {
                sResultado = 7909;
                msgResultado = string.Format("{0} - Erro: Falha no processo de tratamento do XML, examine a mensagem de erro do Windows: [{1}]"
                    , sResultado, e.Message);
                return sResultado;
            }
            ImprimirDANFE(gravaPDF);
            return sResultado;
        }

        //##Métodos privados do projeto
        private string GetHexadecimal(string text)
        {
            if (text == null)
                text = string.Empty;
            StringBuilder builder = new StringBuilder();
            foreach (var @byte in text.ToArray())
            {
                builder.Append(((byte)@byte).ToString("X"));
            }
            return builder.ToString().ToLower();
        }
        private string CalculateSHA1(string text)
        {
            try
            {
                // The input is hashed as UTF-8. The 20-byte result becomes 40 uppercase hex
                // characters once the dashes are removed.
                byte[] buffer = Encoding.UTF8.GetBytes(text);
                SHA1CryptoServiceProvider cryptoTransformSHA1 = new SHA1CryptoServiceProvider();
                string hash = BitConverter.ToString(cryptoTransformSHA1.ComputeHash(buffer)).Replace("-", "");
                return hash;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Enviar e-mail
        /// </summary>
        /// <param name="eMailRemetente">email remetente</param>
        /// <param name="nomeRemetente">nome do remetente do e-mail</param>
        /// <param name="eMailDestinatario">email do destinatario (pode ser uma lista de destinatários separados por ; ou ,)</param>
        /// <param name="eMailBcc">email do destinatario copia oculta (pode ser uma lista de destinatários separados por ; ou ,)</param>
        /// <param name="assunto">assunto do e-mail a ser enviado</param>
        /// <param name="mensagem">mensagem do e-mail a ser enviado</param>
        /// <param name="arquivos">arquivos a serem anexados a mensagem do e-mail</param>
        /// <param name="smtpCliente">identificação do servidor de smtp</param>
        /// <param name="smtpPorta">porta do servidor de smtp</param>
        /// <param name="smtpSSL">1 server exigi SSL (TLS), 0 authenticate não precisa de SSL</param>
        /// <param name="smtpUsuario">nome do usuário para autenticar no servidor SMTP</param>
        /// <param name="smtpSenha">senha do usuário para autenticar no servidor SMTP</param>
        /// <param name="HTML">0- não a mensagem não é HTML, 1- a mensagem está no formato HTML</param>
        /// <param name="confirmacao">1- enviar notificação de entrega, 0- não enviar notificação de entrega</param>
        /// <param name="msgResultado">mensagem associada ao resultado do processamento</param>
        /// <returns>número do código de retorno</returns>
        public int EnvEmail(string eMailRemetente, string nomeRemetente, string eMailDestinatario, string eMailBcc, string assunto
            , string mensagem, string arquivos, string smtpCliente, string smtpPorta, string smtpSSL, string smtpUsuario, string smtpSenha
            , string HTML, string confirmacao, out string msgResultado)
        {
            //##Inicializa os parametros de saida            
            int sResultado = 0;
            msgResultado = "";
            //##Configurar o servidor SMTP
            int sPorta = 25;
            // A port that does not parse keeps the default of 25.
            if (!int.TryParse(smtpPorta, out sPorta))
                sPorta = 25;
            SmtpClient objSMTP = new SmtpClient(smtpCliente, sPorta);
            // An empty flag means SSL is on; only "1" enables it, and any other value turns it
            // off.
            if (string.IsNullOrEmpty(smtpSSL))
                smtpSSL = "1";
            objSMTP.EnableSsl = smtpSSL == "1";
            // A user name switches to explicit credentials. With no user, the Windows credentials
            // of the current process are used.
            if (!string.IsNullOrEmpty(smtpUsuario))
            {
                objSMTP.UseDefaultCredentials = false;
                objSMTP.Credentials = new System.Net.NetworkCredential(smtpUsuario, smtpSenha);
            }
            else
            {
                objSMTP.UseDefaultCredentials = true;
            }
            //##Configurar o email a ser enviado
            MailMessage objEmail = new MailMessage();
            try
            {
                objEmail.From = new MailAddress(eMailRemetente, nomeRemetente);
                if (eMailDestinatario == null)
                    eMailDestinatario = string.Empty;
                // Recipients can be separated by ';' or ','. Empty entries are dropped. A malformed
                // address is reported as 7115 like a failed send.
                string[] destinatarios = eMailDestinatario.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string somenteEmail in destinatarios)
                {
                    objEmail.To.Add(somenteEmail);
                }
                if (eMailBcc == null)
                    eMailBcc = string.Empty;
                foreach (string somenteEmail in eMailBcc.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    objEmail.Bcc.Add(somenteEmail);
                }
                // An empty flag means an HTML body; any value other than "1" sends plain text.
                if (string.IsNullOrEmpty(HTML))
                    HTML = "1";
                objEmail.IsBodyHtml = HTML == "1";
                objEmail.Body = mensagem;
                objEmail.Subject = assunto;
                if (string.IsNullOrEmpty(arquivos))
                    arquivos = "";
                // Attachments use the same separators. A missing file is reported as 7115 too,
                // before the send is attempted.
                string[] anexos = arquivos.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string anexo in anexos)
                {
                    objEmail.Attachments.Add(new System.Net.Mail.Attachment(anexo));
                }
                //##Enviar email via internet
                objSMTP.Send(objEmail);
                // 7100 is success. Any failure is reported as 7115 with the exception message.
                sResultado = 7100;
                msgResultado = "Email enviado";
            }
            catch (Exception e)
            {
                sResultado = 7115;
                msgResultado = string.Format("Erro: Erro não previsto: [{0}]", e.Message);
            }
            finally
            {
                // Disposing the attachments closes their files.
                objEmail.Attachments.Dispose();
                objEmail.Dispose();
                objSMTP.Dispose();
                objSMTP = null;
            }
            return sResultado;
        }
    }
}
