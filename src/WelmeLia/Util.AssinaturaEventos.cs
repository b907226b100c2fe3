/*
 * Signs XML documents and NFC-e notes, builds, signs and sends correction-letter and cancellation
 * events, checks the parameters of several operations, and strips accents from text. The public
 * methods share one sequence: check the parameters, find the certificate by holder name and store
 * it in fCertificado, sign with AssinaturaDigital, and then either return the signed XML or send
 * it. For events, the signed XML is loaded back into a TEvento, wrapped in a one-event TEnvEvento
 * batch, and sent through a SOAP proxy that is disposed afterwards. Results are reported through
 * numeric codes and "code - text" messages rather than exceptions, and an empty string is returned
 * on any failure. fMod, fAmbiente and fUF are set from the access key before the proxy is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Web.Services;
using WelmeLia.SchemaXML;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Web.Services.Protocols;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using PdfSharpCore.Pdf;
using System.Security.Authentication;
using System.Net.Security;

namespace WelmeLia
{
    public partial class Util : IUtil
    {
        #region propriedades

        /// <summary>
        /// Emission type held by the class; it starts as Normal.
        /// </summary>
        private TNFeInfNFeIdeTpEmis fEmissao = TNFeInfNFeIdeTpEmis.Normal;

        #endregion


        public Util()
		{

		}


        #region Eventos
        #region NFC-e

        #region Assinar Eventos
        /// <summary>
        /// Identification string of the component; the getter always returns the same fixed text.
        /// </summary>
        public string Versao
        {
            get
            {
                return "WelmeLia v9.01.001 01/01/2018 - © 2018 - www.docs-vendor.example - Todos os direitos reservados";
            }
            // Any value assigned is discarded, so callers can set the property without effect.
            set { }

        }

        /// <summary>
        /// Signs the element referenced by RefUri using the certificate whose holder name is
        /// nomeCertificado, and returns the signed XML. cResultado is 5300 on success, with
        /// msgResultado left empty. It is the parameter-check code on bad input, 5307 or 5405 when
        /// the certificate lookup fails, and 5307 when signing fails. In every failure case the
        /// return value is an empty string.
        /// </summary>
        public string Assinar(
            string XMLString,
            string RefUri,
            string nomeCertificado,
            out int cResultado,
            out string msgResultado)
        {
            // The name is stored before validation because the 5405 message below reads it from
            // this field, not from the parameter.
            this.fNomeCertificado = nomeCertificado;
            cResultado = 0;
            msgResultado = "";

            Assinar_Valida_Parametros(
                XMLString,
                RefUri,
                nomeCertificado,
                out cResultado,
                out msgResultado);
            // Any positive code from the parameter check stops here, before the certificate store
            // is touched.
            if (cResultado > 0) return string.Empty;

            var busca_cancelada = false;
            // Any exception from the lookup is reported as 5307 with the cancellation text. A null
            // result without an exception means no matching certificate was found, and is reported
            // as 5405.
            try
            {
                fCertificado = Certificado.BuscaNome(this.fNomeCertificado);
            }
            catch (Exception)
            {
                fCertificado = null;
                busca_cancelada = true;
            }

            if (fCertificado == null)
            {
                if (busca_cancelada)
                {
                    cResultado = 5307;
                    msgResultado = string.Format("{0} - {1}", cResultado, "A operação foi cancelada pelo usuário. - vide FAQ - http://www.nfe-guia.example/guiaNFe/FAQ.assinatura.html");
                }
                else
                {
                    cResultado = 5405;
                    msgResultado = string.Format("{0} - Erro: Nenhum certificado válido foi encontrado com o nome [{1}] informado no repositório [MY do CurrentUser]", cResultado, this.fNomeCertificado);
                }
                return string.Empty;
            }

            string StrArqAssinado = "";

            AssinaturaDigital assinar = new AssinaturaDigital();
            // AssinaturaDigital reports success through its Situacoes result; the signed text is
            // read from XMLStringAssinado only when the result is Ok.
            Situacoes situacao = assinar.Assinar(XMLString, RefUri, fCertificado);
            if (situacao == Situacoes.Ok)
            {
                cResultado = 5300;
                StrArqAssinado = assinar.XMLStringAssinado;
            }
            else
            {
                // The signer's own message is passed on after the 5307 prefix, for example "5307 -
                // <signer text>".
                cResultado = 5307;
                msgResultado = string.Format("{0} - {1}", cResultado, assinar.mensagemResultado);
                return string.Empty;
            }
            return StrArqAssinado;
        }
        #endregion

        #region AssinarNFC-e
        /// <summary>
        /// Signs an NFC-e, then appends the infNFeSupl block with the QR code and query URL. It
        /// returns the signed XML, or an empty string when a parameter check, the certificate
        /// lookup, the signing or the QR code fails. The lote output is always empty, and urlNFCe
        /// receives the generated QR code URL.
        /// </summary>
        public string AssinarNFCE400(
            string NFCe,
            string nomeCertificado,
            string idToken,
            string CSC,
            string versaoQRCode,
            string URLConsulta,
            string urlChave,
            string indSinc,
            out int cResultado,
            out string msgResultado,
            out string lote,
            out string urlNFCe)
        {
            // Stored first, so the 5405 message can name the certificate that was requested.
            this.fNomeCertificado = nomeCertificado;
            cResultado = 0;
            msgResultado = "";
            urlNFCe = "";

            // The reference is fixed to "infNFe", so only the infNFe element is covered by the
            // signature; infNFeSupl is added after signing and stays outside it.
            Assinar_Valida_Parametros(
                NFCe,
                "infNFe",
                nomeCertificado,
                out cResultado,
                out msgResultado);

            var busca_cancelada = false;
            string retorno = "";
            int retCode = 0;
            urlNFCe = "";
            lote = "";
            // The early return comes after lote and urlNFCe are assigned, because every out
            // parameter must have a value before the method can return.
            if (cResultado > 0) return string.Empty;

            try
            {
                fCertificado = Certificado.BuscaNome(this.fNomeCertificado);
            }
            catch (Exception)
            {
                fCertificado = null;
                busca_cancelada = true;
            }

            // Unlike Assinar, the lookup failures here do not return at once; control falls
            // through to the final return while retorno is still empty.
            if (fCertificado == null)
            {
                if (busca_cancelada)
                {
                    cResultado = 5307;
                    msgResultado = string.Format("{0} - {1}", cResultado, "A operação foi cancelada pelo usuário. - vide FAQ - http://www.nfe-guia.example/guiaNFe/FAQ.assinatura.html");
                }
                else
                {
                    cResultado = 5405;
                    msgResultado = string.Format("{0} - Erro: Nenhum certificado válido foi encontrado com o nome [{1}] informado no repositório [MY do CurrentUser]", cResultado, this.fNomeCertificado);
                }
            }
            else
            {
                AssinaturaDigital assinar = new AssinaturaDigital();
                // The same signer call as in Assinar, with the reference fixed to infNFe.
                Situacoes situacao = assinar.Assinar(NFCe, "infNFe", fCertificado);

                if (situacao == Situacoes.Ok)
                {
                    cResultado = 5300;
                    retorno = assinar.XMLStringAssinado;

                    // The QR code data is built from the XML after it is signed, so the URL is
                    // derived from the signed content. Only the 8400 result leads to the
                    // infNFeSupl block being inserted; any other code is returned with its
                    // message and an empty XML.
                    retCode = geraUrlNFCe(idToken, CSC, versaoQRCode, retorno, ref urlNFCe, out msgResultado);

                    if (retCode == 8400)
                    {
                        // Nine is the length of "</infNFe>", so posicao points just past the
                        // closing tag. infNFeSupl becomes the next sibling of infNFe, ahead of
                        // whatever follows it in the signed XML.
                        int posicao = retorno.IndexOf("</infNFe>") + 9;
                        // The QR code URL goes inside CDATA so that characters such as & in its
                        // query string need no escaping. urlChave is inserted as given.
                        string infNFeSupl = string.Format("<infNFeSupl><qrCode><![CDATA[{0}]]></qrCode><urlChave>{1}</urlChave></infNFeSupl>", urlNFCe, urlChave);

                        retorno = retorno.Insert(posicao, infNFeSupl);

                        // On full success the message carries 5300 and the signer's text,
                        // replacing the message that geraUrlNFCe produced.
                        msgResultado = string.Format("{0} - {1}", cResultado, assinar.mensagemResultado);
                    }
                    else
                    {
                        // The QR code step's own code replaces 5300, and its message from
                        // geraUrlNFCe is kept. The signed XML is dropped, so a note without a QR
                        // code is never returned.
                        cResultado = retCode;
                        retorno = string.Empty;
                    }
                }
                else
                {
                    // Signing failed, so retorno is still empty and no QR code is attempted.
                    cResultado = 5307;
                    msgResultado = string.Format("{0} - {1}", cResultado, assinar.mensagemResultado);
                }
            }

            return retorno;
        }

        #endregion
        #endregion

        #region CCe

        /// <summary>
        /// Builds a correction-letter event (type 110110) for the note identified by chaveNFe,
        /// signs it, sends it in a one-event batch and returns the processed event XML. msgDados
        /// receives the batch that was sent and msgRetWS the service reply. cStat ends as the
        /// event's own status when the reply has a retEvento, and as the batch status otherwise.
        /// Local failures use 5307, 5405, 5011 or 999 and return an empty string.
        /// </summary>
        public string EnviaCCe2G(
            string siglaWS,
            int tipoAmbiente,
            string nomeCertificado,
            string versao,
            out string msgDados,
            out string msgRetWS,
            out int cStat,
            out string msgResultado,
            string chaveNFe,
            string txtCorrecao,
            int textoAcentuado,
            int nroCorrecao,
            string dataCorrecao,
            out string nroProtocolo,
            out string dhProtocolo,
            string proxy,
            string usuario,
            string senha,
            string licenca)
        {
            // Kept in the field for the certificate lookup and for the 5405 message further down.
            this.fNomeCertificado = nomeCertificado;
            msgDados = "";
            msgRetWS = "";
            msgResultado = "";
            cStat = -1;
            nroProtocolo = "";
            dhProtocolo = "";

            //trata o texto de correção para retirar acentos e carateres especiais
            txtCorrecao = SemAcentos(txtCorrecao);
            // A sequence number of 0 is treated as the first correction, so the event Id and
            // nSeqEvento get 1. This adjustment and the accent removal just before it both run
            // ahead of validation, so validation sees the adjusted values.
            if (nroCorrecao == 0)
            {
                nroCorrecao = 1;
            }

            EnviaCCe2G_Valida_Parametros(
                siglaWS,
                tipoAmbiente,
                nomeCertificado,
                versao,
                out msgDados,
                out msgRetWS,
                out cStat,
                out msgResultado,
                chaveNFe,
                txtCorrecao,
                textoAcentuado,
                nroCorrecao,
                dataCorrecao,
                out nroProtocolo,
                out dhProtocolo,
                proxy,
                usuario,
                senha,
                licenca);
            // Zero from the parameter check means every check passed; any other code is already in
            // cStat and msgResultado.
            if (cStat != 0) return string.Empty;

            TEvento evento = null;
            TEnvEvento lote = null;
            TRetEnvEvento retorno = null;

            try
            {
                evento = (TEvento)XmlClassFactory("TEvento", -1);

                evento.versao = versao;

                evento.infEvento = (TEventoInfEvento)XmlClassFactory("TEventoInfEvento", -1);
                // The Id is "ID", the six-digit event type, the access key and a sequence number
                // padded to two digits. For nroCorrecao 3 this gives "ID110110" + key + "03",
                // which is 54 characters when the key has 44.
                evento.infEvento.Id = String.Format("ID{0}{1}{2:00}","110110",chaveNFe, nroCorrecao);
                // The first two digits of the access key are the state code, which is mapped to
                // the receiving body's code.
                evento.infEvento.cOrgao = GetOrgaoIBGE(chaveNFe.Substring(0, 2));
                // In the 44-digit key layout, the 14 characters starting at offset 6 are the
                // issuer's CNPJ, after the 2-digit state code and the 4-digit year and month. That
                // is why the element name is set to CNPJ.
                evento.infEvento.Item = chaveNFe.Substring(6,14);
                evento.infEvento.ItemElementName = ITCTypeCNPJCPF.CNPJ;
                evento.infEvento.chNFe = chaveNFe;
                // The event time is always the local clock at build time, with its UTC offset; no
                // caller-supplied time is used.
                evento.infEvento.dhEvento = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzzz");
                evento.infEvento.nSeqEvento = nroCorrecao.ToString();
                evento.infEvento.verEvento = TEventoInfEventoVerEvento.Item100;

                evento.infEvento.detEvento = (TEventoInfEventoDetEvento)XmlClassFactory("TEventoInfEventoDetEvento", -1);
                evento.infEvento.detEvento.descEvento = TEventoInfEventoDetEventoDescEvento.CartadeCorrecao;
                evento.infEvento.detEvento.versao = TEventoInfEventoDetEventoVersao.Item100;
                evento.infEvento.detEvento.xCorrecao = txtCorrecao;

                // Only 1 selects production; any other value selects homologation.
                evento.infEvento.tpAmb = tipoAmbiente == 1 ? TAmb.Producao : TAmb.Homologacao;
                evento.infEvento.tpEvento = TEventoInfEventoTpEvento.CartaCorrecao;
                evento.infEvento.verEvento = TEventoInfEventoVerEvento.Item100;
                // The fixed condition-of-use text required by the correction-letter event is taken
                // from the schema enumeration.
                evento.infEvento.detEvento.xCondUso = TEventoInfEventoDetEventoXCondUso.ACartadeCorrecaoedisciplinadapeloparagrafo1oAdoart7odoConvenioSNde15dedezembrode1970epodeserutilizadapararegularizacaodeerroocorridonaemissaodedocumentofiscaldesdequeoerronaoestejarelacionadocomIasvariaveisquedeterminamovalordoimpostotaiscomobasedecalculoaliquotadiferencadeprecoquantidadevalordaoperacaooudaprestacaoIIacorrecaodedadoscadastraisqueimpliquemudancadoremetenteoudodestinatarioIIIadatadeemissaooudesaida;
                // XmlSerializer writes an optional value type only when its Specified flag is
                // true, so without this line xCondUso would be left out of the XML.
                evento.infEvento.detEvento.xCondUsoSpecified = true;

                lote = (TEnvEvento)XmlClassFactory("TEnvEvento", -1);

                lote.versao = versao;
                // The batch array is filled at index 0 only after the event has been signed and
                // reloaded.
                lote.evento = (TEvento[])XmlClassFactory("TEvento[]", 1);
                // Offsets 25–33 of the key hold the note number and offsets 22–24 hold the series.
                // For a key with series "001" and number "000001234", this calls GetIdLote('C',
                // 1234, 1, 1). Non-digit characters make int.Parse throw, which ends in the
                // generic 999 handler.
                lote.idLote = GetIdLote('C', int.Parse(chaveNFe.Substring(25, 9)), int.Parse(chaveNFe.Substring(22, 3)), 1);

                // Offsets 20–21 of the key hold the model. "55" selects NF-e; any other value is
                // treated as model 65.
                fMod = chaveNFe.Substring(20, 2) == "55" ? TMod.Item55 : TMod.Item65;
                // These fields are set from the event and the key before the proxy is created for
                // the send.
                fAmbiente = evento.infEvento.tpAmb;
                fUF = GetCodUfIBGE(chaveNFe.Substring(0, 2));

                // The certificate is looked up only after the event is built, so a malformed key
                // surfaces as a 999 error before the certificate store is read.
                var busca_cancelada = false;
                try
                {
                    fCertificado = Certificado.BuscaNome(this.fNomeCertificado);
                }
                catch (Exception)
                {
                    fCertificado = null;
                    busca_cancelada = true;
                }

                if (fCertificado == null)
                {
                    if (busca_cancelada)
                    {
                        cStat = 5307;
                        msgResultado = string.Format("{0} - {1}", cStat, "A operação foi cancelada pelo usuário. - vide FAQ - http://www.nfe-guia.example/guiaNFe/FAQ.assinatura.html");
                    }
                    else
                    {
                        cStat = 5405;
                        msgResultado = string.Format("{0} - Erro: Nenhum certificado válido foi encontrado com o nome [{1}] informado no repositório [MY do CurrentUser]", cStat, this.fNomeCertificado);
                    }
                    return string.Empty;
                }

                string StrArqAssinado = null;

                AssinaturaDigital assinar = new AssinaturaDigital();
                // Only the event is signed, not the batch, using the URI that GetUri returns for
                // events.
                Situacoes situacao = assinar.Assinar(GetXML(evento), GetUri(SUris.Evento), fCertificado);
                if (situacao == Situacoes.Ok)
                {
                    StrArqAssinado = assinar.XMLStringAssinado;
                }
                else
                {
                    cStat = 5307;
                    msgResultado = string.Format("{0} - {1}", cStat, assinar.mensagemResultado);
                    return string.Empty;
                }

                // The signed string is parsed back into a TEvento so the batch serialises with the
                // Signature element added by the signer. The unsigned object built above would not
                // carry it.
                evento = (TEvento)CarregaXML_STR(StrArqAssinado, "TEvento");
                lote.evento[0] = evento;

                // msgDados exposes exactly the batch XML that is handed to the web service.
                msgDados = GetXML(lote);

                // The proxy targets the event reception service at version 4.00 and is disposed in
                // the finally block, even when the send throws.
                SoapHttpClientProtocol wsProxy = ClientProxyFactory(TServico.RecepcaoEvento, "4.00", false);
                try
                {
                    retorno = (TRetEnvEvento)EnviarEnvelopeEvento(wsProxy, lote);
                }
                finally
                {
                    if (wsProxy != null) wsProxy.Dispose();
                }
                msgRetWS = GetXML(retorno);
                // cStat arrives as text and is converted here; a non-numeric value throws and is
                // reported as 999.
                cStat = Convert.ToInt32(retorno.cStat);
                msgResultado = string.Format("{0} - {1}", retorno.cStat, retorno.xMotivo);

                // When the reply has an individual event result, its status and reason replace the
                // batch-level ones set just above.
                if (retorno.retEvento != null && retorno.retEvento.Length > 0)
                {
                    cStat = Convert.ToInt32(retorno.retEvento[0].infEvento.cStat);
                    msgResultado = string.Format("{0} - {1}", cStat, retorno.retEvento[0].infEvento.xMotivo);
                    // The protocol number and registration time are copied only when present, so a
                    // rejected event leaves both outputs empty.
                    if (!string.IsNullOrEmpty(retorno.retEvento[0].infEvento.nProt))
                    {
                        nroProtocolo = retorno.retEvento[0].infEvento.nProt;
                    }
                    if (!string.IsNullOrEmpty(retorno.retEvento[0].infEvento.dhRegEvento))
                    {
                        dhProtocolo = retorno.retEvento[0].infEvento.dhRegEvento;
                    }

                    // The procEvento pairs the signed event with the first result; it is the only
                    // one expected, because the batch holds a single event.
                    TProcEvento proc = (TProcEvento)XmlClassFactory("TProcEvento", -1);
                    proc.evento = evento;
                    proc.retEvento = retorno.retEvento[0];

                    return GetXML(proc);
                }
                // A reply without event results is returned as the serialised batch response.
                return GetXML(retorno);
            }
            catch (WebException wex)
            {
                cStat = 5011;
                msgResultado = string.Format("{0} - Erro: Falha na conexão: [{1}]", cStat, wex.Message);
                return string.Empty;
            }
            catch (System.Net.Sockets.SocketException soex)
            {
                cStat = 5011;
                msgResultado = string.Format("{0} - Erro: Falha na conexão: [{1}]", cStat, soex.Message);
                return string.Empty;
            }
            catch (Exception ex)
            {
                cStat = 999;
                msgResultado = string.Format("{0} - Rejeição: Erro não catalogado [{1}]", cStat, ex.Message);
                return string.Empty;
            }
        }


        #endregion
        #region ManDest
        #region ManDest2G
        /// <summary>
        /// Builds, signs and sends a cancellation event (type 110111) for chaveNFe, carrying the
        /// authorisation protocol nProtocolo and the reason justificativa. It follows the same
        /// steps and result codes as EnviaCCe2G. nProtocoloCanc and dProtocoloCanc receive the
        /// cancellation protocol number and registration time when the service returns them.
        /// </summary>
        public string CancelaNFEvento(
                string siglaWS,
                int tipoAmbiente,
                string nomeCertificado,
                string versao,
                out string msgDados,
                out string msgRetWS,
                out int cStat,
                out string msgResultado,
                string chaveNFe,
                string nProtocolo,
                string justificativa,
                string dhEvento,
                out string nProtocoloCanc,
                out string dProtocoloCanc,
                string proxy,
                string usuario,
                string senha,
                string licenca)
        {

            // Used by the certificate lookup and by the 5405 message.
            this.fNomeCertificado = nomeCertificado;
            msgDados = "";
            msgRetWS = "";
            msgResultado = "";
            cStat = -1;
            nProtocoloCanc = "";
            dProtocoloCanc = "";
            dhEvento = "";

            CancelaNFEvento_Valida_Parametros(
                    siglaWS,
                    tipoAmbiente,
                    nomeCertificado,
                    versao,
                    out msgDados,
                    out msgRetWS,
                    out cStat,
                    out msgResultado,
                    chaveNFe,
                    nProtocolo,
                    justificativa,
                    dhEvento,
                    out nProtocoloCanc,
                    out dProtocoloCanc,
                    proxy,
                    usuario,
                    senha,
                    licenca);
            // A non-zero code from the parameter check ends the call with an empty result.
            if (cStat != 0) return string.Empty;

            TEvento evento = null;
            TEnvEvento lote = null;
            TRetEnvEvento retorno = null;

            // A cancellation is always sent as sequence 1, giving an Id of "ID110111" + key +
            // "01".
            int nroSequencial = 1;

            try
            {
                evento = (TEvento)XmlClassFactory("TEvento", -1);

                evento.versao = versao;

                evento.infEvento = (TEventoInfEvento)XmlClassFactory("TEventoInfEvento", -1);
                evento.infEvento.Id = String.Format("ID{0}{1}{2:00}", "110111", chaveNFe, nroSequencial);
                evento.infEvento.cOrgao = GetOrgaoIBGE(chaveNFe.Substring(0, 2));
                evento.infEvento.Item = chaveNFe.Substring(6,14);
                evento.infEvento.ItemElementName = ITCTypeCNPJCPF.CNPJ;
                evento.infEvento.chNFe = chaveNFe;
                evento.infEvento.dhEvento = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzzz");
                evento.infEvento.tpEvento = TEventoInfEventoTpEvento.Cancelamento;
                evento.infEvento.nSeqEvento = nroSequencial.ToString();
                evento.infEvento.verEvento = TEventoInfEventoVerEvento.Item100;

                evento.infEvento.detEvento = (TEventoInfEventoDetEvento)XmlClassFactory("TEventoInfEventoDetEvento", -1);
                evento.infEvento.detEvento.descEvento = TEventoInfEventoDetEventoDescEvento.Cancelamento;
                evento.infEvento.detEvento.versao = TEventoInfEventoDetEventoVersao.Item100;
                // The protocol of the note being cancelled and the justification go into the event
                // detail as given; only the parameter check stands between the caller and these
                // values.
                evento.infEvento.detEvento.nProt = nProtocolo;
                evento.infEvento.detEvento.xJust = justificativa;

                evento.infEvento.tpAmb = tipoAmbiente == 1 ? TAmb.Producao : TAmb.Homologacao;
                evento.infEvento.tpEvento = TEventoInfEventoTpEvento.Cancelamento;
                evento.infEvento.verEvento = TEventoInfEventoVerEvento.Item100;

                lote = (TEnvEvento)XmlClassFactory("TEnvEvento", -1);

                lote.versao = versao;
                lote.evento = (TEvento[])XmlClassFactory("TEvento[]", 1);
                // The batch id is derived from the note number (offsets 25–33) and the series
                // (offsets 22–24), as in the correction letter.
                lote.idLote = GetIdLote('C', int.Parse(chaveNFe.Substring(25, 9)), int.Parse(chaveNFe.Substring(22, 3)), 1);

                // The model (offsets 20–21), environment and state are set before the proxy is
                // created.
                fMod = chaveNFe.Substring(20, 2) == "55" ? TMod.Item55 : TMod.Item65;
                fAmbiente = evento.infEvento.tpAmb;
                fUF = GetCodUfIBGE(chaveNFe.Substring(0, 2));

                var busca_cancelada = false;
                try
                {
                    fCertificado = Certificado.BuscaNome(this.fNomeCertificado);
                }
                catch (Exception)
                {
                    fCertificado = null;
                    busca_cancelada = true;
                }

                if (fCertificado == null)
                {
                    if (busca_cancelada)
                    {
                        cStat = 5307;
                        msgResultado = string.Format("{0} - {1}", cStat, "A operação foi cancelada pelo usuário. - vide FAQ - http://www.nfe-guia.example/guiaNFe/FAQ.assinatura.html");
                    }
                    else
                    {
                        cStat = 5405;
                        msgResultado = string.Format("{0} - Erro: Nenhum certificado válido foi encontrado com o nome [{1}] informado no repositório [MY do CurrentUser]", cStat, this.fNomeCertificado);
                    }
                    return string.Empty;
                }

                string StrArqAssinado = null;

                AssinaturaDigital assinar = new AssinaturaDigital();
                // The event alone is signed, with the event URI.
                Situacoes situacao = assinar.Assinar(GetXML(evento), GetUri(SUris.Evento), fCertificado);
                if (situacao == Situacoes.Ok)
                {
                    StrArqAssinado = assinar.XMLStringAssinado;
                }
                else
                {
                    cStat = 5307;
                    msgResultado = string.Format("{0} - {1}", cStat, assinar.mensagemResultado);
                    return string.Empty;
                }

                // Reloading the signed XML keeps the signature in the object that is placed in the
                // batch.
                evento = (TEvento)CarregaXML_STR(StrArqAssinado, "TEvento");
                lote.evento[0] = evento;

                msgDados = GetXML(lote);
                SoapHttpClientProtocol wsProxy = 
                    ClientProxyFactory(TServico.RecepcaoEvento, "4.00", false);
                try
                {
                    retorno = (TRetEnvEvento)EnviarEnvelopeEvento(wsProxy, lote);
                }
                finally
                {
                    // The proxy is released whether or not the send succeeds.
                    if (wsProxy != null) wsProxy.Dispose();
                }
                msgRetWS = GetXML(retorno);
                cStat = Convert.ToInt32(retorno.cStat);
                msgResultado = string.Format("{0} - {1}", cStat, retorno.xMotivo);

                // The first event result, when present, replaces the batch status and supplies the
                // cancellation protocol.
                if (retorno.retEvento != null && retorno.retEvento.Length > 0)
                {
                    cStat = Convert.ToInt32(retorno.retEvento[0].infEvento.cStat);
                    msgResultado = string.Format("{0} - {1}", cStat, retorno.retEvento[0].infEvento.xMotivo);
                    if (!string.IsNullOrEmpty(retorno.retEvento[0].infEvento.nProt))
                    {
                        nProtocoloCanc = retorno.retEvento[0].infEvento.nProt;
                    }
                    if (!string.IsNullOrEmpty(retorno.retEvento[0].infEvento.dhRegEvento))
                    {
                        dProtocoloCanc = retorno.retEvento[0].infEvento.dhRegEvento;
                    }

                    // Returns the signed event together with its result as a procEvento document.
                    TProcEvento proc = (TProcEvento)XmlClassFactory("TProcEvento", -1);
                    proc.evento = evento;
                    proc.retEvento = retorno.retEvento[0];

                    return GetXML(proc);
                }
                return GetXML(retorno);
            }
            catch (WebException wex)
            {
                cStat = 5011;
                msgResultado = string.Format("{0} - Erro: Falha na conexão: [{1}]", cStat, wex.Message);
                return string.Empty;
            }
            catch (System.Net.Sockets.SocketException soex)
            {
                cStat = 5011;
                msgResultado = string.Format("{0} - Erro: Falha na conexão: [{1}]", cStat, soex.Message);
                return string.Empty;
            }
            catch (Exception ex)
            {
                cStat = 999;
                msgResultado = string.Format("{0} - Rejeição: Erro não catalogado [{1}]", cStat, ex.Message);
                return string.Empty;
            }
        }
        #endregion
        #endregion

        #region Valida_Parametro_Ini

        #region InutilizaNroNF2G
        /// <summary>
        /// Checks the parameters for number invalidation in a fixed order. Each test runs only
        /// while cStat is still 0, so the first failing check sets the code and message and all
        /// later checks are skipped. The return value is always an empty string; the outcome is
        /// carried in cStat and msgResultado.
        /// </summary>
        private string InutilizaNroNF2G_Valida_Parametros(
            string siglaWS,
            int tipoAmbiente,
            string nomeCertificado,
            string versao,
            out string msgDados,
            out string msgRetWS,
            out int cStat,
            out string msgResultado,
            string cUF,
            string ano,
            string CNPJ,
            string modelo,
            string serie,
            string nroNFeInicial,
            string nroNFeFinal,
            string justificativa,
            out string nProtocoloInut,
            out string dProtocoloInut,
            string proxy,
            string usuario,
            string senha,
            string licenca)
        {
            cStat = 0;
            msgDados = msgRetWS = msgResultado = nProtocoloInut = dProtocoloInut = "";


            if (cStat == 0 && String.IsNullOrEmpty(siglaWS))
            {
                cStat = 6141;
                msgResultado = "Erro: O parâmetro siglaWS deve ser informado";
            }

            if (cStat == 0 && !(tipoAmbiente == 1 || tipoAmbiente == 2))
            {
                cStat = 6124;
                msgResultado = string.Format("Erro: O parâmetro tipoAmbiente [{0}] deve ser 1 ou 2", tipoAmbiente);
            }

            if (cStat == 0 && String.IsNullOrEmpty(versao))
            {
                cStat = 6101;
                msgResultado = "Erro: O parâmetro versao não foi informado";
            }

            if (cStat == 0 && String.IsNullOrEmpty(nomeCertificado))
            {
                cStat = 6110;
                msgResultado = "Erro: O nome do titular do certificado deve ser informado";
            }

            if (cStat == 0 && String.IsNullOrEmpty(justificativa))
            {
                cStat = 6122;
                msgResultado = "Erro: O parâmetro justificativa deve ter se informado";
            }

            if (cStat == 0 && String.IsNullOrEmpty(ano))
            {
                cStat = 6125;
                msgResultado = "Erro: O parâmetro ano deve ser informado";
            }

            // The year must be exactly two characters, for example "18"; "2018" fails with 6126.
            if (cStat == 0 && ano != null && ano.Length != 2)
            {
                cStat = 6126;
                msgResultado = string.Format("Erro: O parâmetro ano deve ser ter 2 posições[{0}]", ano);
            }

            if (cStat == 0 && string.IsNullOrEmpty(CNPJ))
            {
                cStat = 6127;
                msgResultado = "Erro: O parâmetro CNPJ deve ser informado";
            }

            if (cStat == 0 && string.IsNullOrEmpty(modelo))
            {
                cStat = 6130;
                msgResultado = "Erro: O parâmetro modelo deve ser informado";
            }

            if (cStat == 0 && string.IsNullOrEmpty(serie))
            {
                cStat = 6131;
                msgResultado = "Erro: O parâmetro serie deve ser informado";
            }

            int valor = 0;

            // The series must parse to a value from 0 to 999; "1000" gives 6132.
            int.TryParse(serie, out valor);
            if (cStat == 0)
            {
                if (valor < 0 || valor > 999)
                {
                    cStat = 6132;
                    msgResultado = string.Format("Erro: O parâmetro serie informado:[{0}] deve estar na faixa 0-999", serie);
                }
            }

            if (cStat == 0 && string.IsNullOrEmpty(nroNFeInicial))
            {
                cStat = 6133;
                msgResultado = "Erro: O parâmetro nroNFeInicial deve ser informado";
            }

            valor = 0;
            int.TryParse(nroNFeInicial, out valor);
            if (cStat == 0)
            {
                // The starting number must be at most 999999999; "1000000000" still fits an int,
                // so it parses and is rejected with 6134.
                if (valor < 0 || valor > 999999999)
                {
                    cStat = 6134;
                    msgResultado = string.Format("Erro: O parâmetro nroNFeInicial informado:[{0}] deve estar na faixa 1-999999999", valor);
                }
            }

            if (cStat == 0 && string.IsNullOrEmpty(nroNFeFinal))
            {
                cStat = 6133;
                msgResultado = "Erro: O parâmetro nroNFeFinal deve ser informado";
            }

            valor = 0;
            int.TryParse(nroNFeFinal, out valor);
            if (cStat == 0)
            {
                // The same upper limit applies to the final number, with code 6136.
                if (valor < 0 || valor > 999999999)
                {
                    cStat = 6136;
                    msgResultado = string.Format("Erro: O parâmetro nroNFeFinal informado:[{0}] deve estar na faixa 1-999999999", valor);
                }
            }

            if (cStat == 0 && string.IsNullOrEmpty(cUF))
            {
                cStat = 6139;
                msgResultado = "Erro: O parâmetro cUF deve ser informado";
            }

            // Callers read cStat and msgResultado; the returned string carries no information.
            return string.Empty;
        }
        #endregion

        #region ManDest

        #region Download
        /// <summary>
        /// Checks the parameters for downloading a note, stopping at the first failure in the order
        /// shown. It checks siglaWS, the environment, the version, the certificate name, the key
        /// and its length, and then the recipient CNPJ.
        /// </summary>
        private string DownloadNFWS_Valida_Parametros(
            string siglaWS,
            string siglaUF,
            int tipoAmbiente,
            string nomeCertificado,
            string versao,
            out string msgDados,
            out string msgRetWS,
            out int cStat,
            out string msgResultado,
            string CNPJDest,
            string chaveNFe,
            string proxy,
            string usuario,
            string senha,
            string licenca)
        {
            cStat = 0;
            msgDados = msgRetWS = msgResultado = "";

            if (cStat == 0 && String.IsNullOrEmpty(siglaWS))
            {
                cStat = 6141;
                msgResultado = "Erro: O parâmetro siglaWS deve ser informado";
            }

            if (cStat == 0 && !(tipoAmbiente == 1 || tipoAmbiente == 2))
            {
                cStat = 6124;
                msgResultado = string.Format("Erro: O parâmetro tipoAmbiente [{0}] deve ser 1 ou 2", tipoAmbiente);
            }

            if (cStat == 0 && String.IsNullOrEmpty(versao))
            {
                cStat = 6101;
                msgResultado = "Erro: O parâmetro versao não foi informado";
            }

            if (cStat == 0 && String.IsNullOrEmpty(nomeCertificado))
            {
                cStat = 6110;
                msgResultado = "Erro: O nome do titular do certificado deve ser informado";
            }

            if (cStat == 0 && String.IsNullOrEmpty(chaveNFe))
            {
                cStat = 6120;
                msgResultado = "Erro: O parâmetro chave de acesso deve ser informado";
            }

            // chaveNFe.Length is reached only when cStat is still 0, which means the null-or-empty
            // test above passed, so a null key cannot reach this line. A 43-character key gives
            // 6107 with "[43]" in the message.
            if (cStat == 0 && chaveNFe.Length != 44)
            {
                cStat = 6107;
                msgResultado = string.Format("Erro: A chave de acesso deve ter 44 posições: [{0}]", chaveNFe.Length);
            }

            // The recipient CNPJ is checked last, so a key problem is reported ahead of a missing
            // CNPJ.
            if (cStat == 0 && String.IsNullOrEmpty(CNPJDest))
            {
                cStat = 6166;
                msgResultado = "Erro: O parâmetro CNPJ deve ser informado";
            }

            return string.Empty;
        }

        #endregion
        #region ManDest_2g
        /// <summary>
        /// Checks the parameters of a recipient-manifestation event. Event types 0 to 3 are
        /// accepted, and type 3 also requires a justification of 15 to 255 characters. The author's
        /// CNPJ must be present and the event time must parse as a date. The first failing check
        /// sets cStat and the rest are skipped.
        /// </summary>
        private string EnviaManDest_Valida_Parametros(
                string siglaWS,
                int tipoAmbiente,
                string nomeCertificado,
                string versao,
                out string msgDados,
                out string msgRetWS,
                out int cStat,
                out string msgResultado,
                string chaveNFe,
                string CNPJAutor,
                string dhEvento,
                int tpEvento,
                string xJust,
                out string nroProtocolo,
                out string dhProtocolo,
                string proxy,
                string usuario,
                string senha,
                string licenca)
        {
            cStat = 0;
            msgDados = msgRetWS = msgResultado = nroProtocolo = dhProtocolo = "";

            if (cStat == 0 && String.IsNullOrEmpty(siglaWS))
            {
                cStat = 6141;
                msgResultado = "Erro: O parâmetro siglaWS deve ser informado";
            }

            if (cStat == 0 && !(tipoAmbiente == 1 || tipoAmbiente == 2))
            {
                cStat = 6124;
                msgResultado = string.Format("Erro: O parâmetro tipoAmbiente [{0}] deve ser 1 ou 2", tipoAmbiente);
            }

            if (cStat == 0 && String.IsNullOrEmpty(versao))
            {
                cStat = 6101;
                msgResultado = "Erro: O parâmetro versao não foi informado";
            }

            if (cStat == 0 && String.IsNullOrEmpty(nomeCertificado))
            {
                cStat = 6110;
                msgResultado = "Erro: O nome do titular do certificado deve ser informado";
            }

            if (cStat == 0 && String.IsNullOrEmpty(chaveNFe))
            {
                cStat = 6120;
                msgResultado = "Erro: O parâmetro chave de acesso deve ser informado";
            }

            // For type 3, a null or short justification fails with 6143. For example, a
            // 10-character text is rejected, while 15 characters passes.
            if (cStat == 0 && tpEvento == 3)
            {
                if (xJust == null || xJust.Length < 15)
                {
                    cStat = 6143;
                    msgResultado = string.Format("Erro: O parâmetro Justificativa deve ter pelo menos 15 caracteres: [{0}]", xJust);
                }
            }

            // The upper limit shares code 6143 with the lower one, and only the message tells them
            // apart.
            if (cStat == 0 && tpEvento == 3 && (xJust != null && xJust.Length > 255))
            {
                cStat = 6143;
                msgResultado = string.Format("Erro: O parâmetro Justificativa pode ter no máximo 255 caracteres: [{0}]", xJust);
            }

            // Because the range test comes after the justification tests, a tpEvento of 3 with a
            // short justification reports 6143, not 6154.
            if (cStat == 0 && !(new[] { 0, 1, 2, 3 }.Contains(tpEvento)))
            {
                cStat = 6154;
                msgResultado = string.Format("Erro: O parâmetro tipoEvento [{0}] deve ser informado com: 0-Confirmação da Operação, 1-Ciência da Operação, 2-Desconhecimento da Operação, 3-Operação não Realizada", tpEvento);
            }

            if (cStat == 0 && String.IsNullOrEmpty(CNPJAutor))
            {
                cStat = 6156;
                msgResultado = "Erro: O parâmetro CNPJ do Autor deve ser informado";
            }

            // DateTime.TryParse uses the current culture, so whether dhEvento is accepted can
            // depend on the machine's regional settings; an empty string always fails with 6158.
            DateTime data = new DateTime(0L);
            if (cStat == 0 && !DateTime.TryParse(dhEvento, out data))
            {
                cStat = 6158;
                msgResultado = string.Format("Erro: O parâmetro dhEvento é inválida: [{0}]", dhEvento);
            }

            return string.Empty;
        }
        #endregion
        #endregion
        #region geraUrlNFCe
        /// <summary>
        /// Checks the inputs of the QR code URL generation and returns 0 when they are all present.
        /// Otherwise it returns 8401, 8402, 8403 or 8404 for a missing idToken, CSC, QR code
        /// version or NFC-e XML, checked in that order. url and msgResultado are cleared first, so
        /// a caller never sees a leftover URL after a failure.
        /// </summary>
        private int geraUrlNFCe_Valida_Parametros(
            string idToken,
            string CSC,
            string versaoQRCode,
            string NFCe,
            ref string url,
            out string msgResultado)
        {
            url = msgResultado = "";

            var retorno = 0;

            if (retorno == 0 && string.IsNullOrEmpty(idToken))
            {
                retorno = 8401;
                msgResultado = "Erro: O parâmetro idToken deve ser informado";
            }
            if (retorno == 0 && string.IsNullOrEmpty(CSC))
            {
                retorno = 8402;
                msgResultado = "Erro: O parâmetro CSC deve ser informado";
            }
            if (retorno == 0 && string.IsNullOrEmpty(versaoQRCode))
            {
                retorno = 8403;
                msgResultado = "Erro: O parâmetro versaoQRCode deve ser informada";
            }
            if (retorno == 0 && string.IsNullOrEmpty(NFCe))
            {
                retorno = 8404;
                msgResultado = "Erro: O parâmetro xml da NFCe deve ser informado";
            }

            return retorno;
        }
        #endregion
        #endregion
        #endregion
        #region Métodos Privados
        /// <summary>
        /// Replaces accented Latin letters with their plain forms and removes acute accents and
        /// apostrophes. For example, "Ação nº 5" becomes "Acao no 5". Null or empty input is
        /// returned unchanged. The replacement table is built once, on the first call, and is then
        /// reused by later calls.
        /// </summary>
        private string SemAcentos(string texto)
        {
            if (string.IsNullOrEmpty(texto)) return texto;

            #region Inicializa regras
            // regras is created only when it is still null, so the table's contents are fixed
            // after the first call.
            if (regras == null)
            {
                regras = new Dictionary<string, string[]>();

                regras.Add("A", new string[] { "Á", "Ã", "Â", "À" });
                // The feminine ordinal ª maps to "a", and further down º maps to "o" and § maps to
                // "P".
                regras.Add("a", new string[] { "á", "ã", "â", "à", "ª" });
                regras.Add("E", new string[] { "É", "Ê", "È" });
                regras.Add("e", new string[] { "é", "ê", "è" });
                regras.Add("I", new string[] { "Í", "Ì", "Î" });
                regras.Add("i", new string[] { "í", "ì", "î" });
                regras.Add("O", new string[] { "Ó", "Ô", "Õ", "Ò" });
                regras.Add("o", new string[] { "ó", "ô", "õ", "ò", "º" });
                regras.Add("U", new string[] { "Ú", "Ù", "Û", "Ü" });
                regras.Add("u", new string[] { "ú", "ù", "û", "ü" });
                regras.Add("N", new string[] { "Ñ" });
                regras.Add("n", new string[] { "ñ" });
                regras.Add("C", new string[] { "Ç" });
                regras.Add("c", new string[] { "ç" });
                regras.Add("P", new string[] { "§" });
                // The empty key means the acute accent and the apostrophe are deleted rather than
                // replaced.
                regras.Add("", new string[] { "´", "'" });
            }
            #endregion

            #region Executa regras para retirar tags
            // Each listed character is replaced across the whole text. No replacement produces a
            // character that another rule looks for, so the order in which the dictionary is
            // enumerated does not change the result.
            foreach (KeyValuePair<string, string[]> regra in regras)
            {
                foreach (string itemRegra in regra.Value)
                {
                    texto = texto.Replace(itemRegra, regra.Key);
                }
            }
            #endregion

            return texto;
        }
        #endregion
    }
}
