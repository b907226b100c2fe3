/*
 * Builds, signs and sends electronic-invoice web service requests, and also looks up certificates
 * and writes QR code images, all as part of the Util class. Each public method reports its outcome
 * as a numeric code, usually through a "code - text" message. The service methods follow the same
 * path. They create schema objects by type name through XmlClassFactory and locate the certificate
 * into the shared fCertificado field. They serialize the request with GetXML, validate it against
 * an XSD or sign it, send it with a proxy from ClientProxyFactory, and parse the reply with
 * CarregaXML_STR. Every method except geraQRCode overwrites fCertificado, so the field reflects
 * the most recent lookup.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Compression;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Net;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Web.Services.Protocols;

using WelmeLia;
using WelmeLia.SchemaXML;

namespace WelmeLia
{
    public partial class Util: IUtil
    {
        #region IUtil Members
        /// <summary>
        /// Looks up a certificate through Certificado.BuscaNome and reports the outcome as a code.
        /// The code is 5403 when the lookup throws and 5404 when it returns nothing. It is 5401
        /// when the chosen subject equals Nome ignoring case, and 5402 otherwise, in which case
        /// Nome is overwritten with the chosen subject. The same code is prefixed to msgResultado,
        /// e.g. "5404 - Erro: ...".
        /// </summary>
        public int PegaNomeCertificado(ref string Nome, out string msgResultado)
        {
            // A null name becomes an empty string so the ToLower calls below cannot fail on it.
            if (Nome == null) Nome = string.Empty;

            int result = -1;
            msgResultado = "";
            bool Parameters_exception = false;
            bool UsuarioCancelou = false;
            try
            {
                // Any exception from the lookup is absorbed here and becomes code 5403 below
                // instead of reaching the caller.
                fCertificado = SchemaXML.Certificado.BuscaNome(Nome, out UsuarioCancelou);
            }
            catch (Exception)
            {
                fCertificado = null;
                Parameters_exception = true;
            }

            if (fCertificado == null)
            {
                if (Parameters_exception)
                {
                    result = 5403;
                    // The name is appended in brackets only when one was given.
                    msgResultado = "Erro: Falha ao acessar certificado digital" + (string .IsNullOrEmpty(Nome) ? "" : string .Format(" [{0}]", Nome));
                }
                else
                {
                    result = 5404;
                    msgResultado = "Erro: Nenhum certificado digital selecionado";
                }
            }
            else
            {
                // An empty Nome never counts as a match, so a certificate chosen with no name
                // given always ends in 5402.
                if (!string.IsNullOrEmpty(Nome.ToLower()) && (fCertificado.SubjectName.Name.ToLower() == Nome.ToLower() || fCertificado.SubjectName.Name == Nome.ToLower()))
                {
                    result = 5401;
                    msgResultado = "Foi selecionado um Certificado com o nome informado";
                }
                else
                {
                    // The ref parameter receives the subject of the certificate actually chosen.
                    Nome = fCertificado.SubjectName.Name;
                    result = 5402;
                    msgResultado = string .Format("Foi Selecionado o certificado de [{0}] na caixa de diálogo de escolha do certificado digital", Nome); 
                }
            }
            // Every outcome, success included, is reported in the "code - text" form.
            msgResultado = string.Format("{0} - {1}", result, msgResultado);
            return result;
        }
        /// <summary>
        /// Finds a certificate by name and returns its validity dates, serial number, holder,
        /// issuer and document number. The codes are 6006 on an exception, 6007 or 6008 when
        /// nothing is found, and 6001 to 6004 on success. Unlike PegaNomeCertificado, msgResultado
        /// carries no code prefix here.
        /// </summary>
        public int PegaDadosCertificado(ref string Nome, out string msgResultado, out string Titular, out string CNPJ, out string NroSerie, out string Emissor, out string InicioValidade, out string FimValidade)
        {
            if (Nome == null) Nome = "";
            msgResultado = "";
            Titular = "";
            CNPJ = "";
            NroSerie = "";
            Emissor = "";
            InicioValidade = "";
            FimValidade = "";

            string strCPF = string.Empty;
            // The original name is copied because Nome is overwritten with the certificate subject
            // below, and the final match test needs the value the caller passed.
            string sNome = Nome;
            if (sNome == null) sNome = string.Empty;
            int result = -1;

            bool Parameters_exception = false;
            Exception Erro = null;
            try
            {
                // This BuscaNome call takes no cancel flag; an exception is captured so its
                // message can be reported with 6006.
                fCertificado = SchemaXML.Certificado.BuscaNome(Nome);
            }
            catch (Exception ex)
            {
                Erro = ex;
                fCertificado = null;
                Parameters_exception = true;
            }

            if (fCertificado == null)
            {
                if (Parameters_exception)
                {
                    result = 6006;
                    msgResultado = string.Format("Erro: Certificado Digital - Erro Inesperado:[{0}]", Erro.Message);
                }
                else
                {
                    // With no exception, a null result is split by whether a name was given: an
                    // empty name gives 6007, and a name that matched nothing gives 6008.
                    if (String.IsNullOrEmpty(Nome))
                    {
                        result = 6007;
                        msgResultado = "Erro: Nenhum certificado digital selecionado";
                    }
                    else
                    {
                        result = 6008;
                        msgResultado = string.Format("Erro: Nenhum certificado válido foi encontrado com o nome [{0}] informado", Nome);
                    }
                }
            }
            else
            {
                // Validity dates use a fixed dd/MM/yyyy HH:mm:ss pattern, though '/' and ':' in a
                // .NET custom format are replaced by the current culture's separators.
                InicioValidade = fCertificado.NotBefore.ToString("dd/MM/yyyy HH:mm:ss");
                FimValidade = fCertificado.NotAfter.ToString("dd/MM/yyyy HH:mm:ss");
                NroSerie = fCertificado.SerialNumber;
                Nome = fCertificado.Subject;
                // The subject is split on commas and each part is matched by prefix. For "CN=ABC,
                // OU=DEF, O=GHI", Titular becomes "ABC" and Emissor "DEF". A value that contains a
                // comma is cut at that comma, and an absent CN leaves Titular null.
                string[] tp = fCertificado.Subject.Split(',');
                Titular = tp.Where(parte => parte.Trim().StartsWith("CN")).Select(parte => parte.Split('=')[1].Trim()).FirstOrDefault();
                Emissor = tp.Where(parte => parte.Trim().StartsWith("OU")).Select(parte => parte.Split('=')[1].Trim()).FirstOrDefault();
                // When no OU part exists, the holder name is reused as Emissor.
                if (string .IsNullOrEmpty(Emissor))
                    Emissor = Titular;

                // Each extension is rendered in multi-line form and scanned line by line. A line
                // starting with 2.16.76.1.3.3 supplies CNPJ, and one starting with 2.16.76.1.3.1
                // supplies the CPF candidate, both decoded from the hex bytes after the first '='.
                foreach (X509Extension ext in fCertificado.Extensions)
                {
                    var xml = ext.Format(true);
                    string[] tpX = xml.Split(new Char[] { '\n', '\r'}, StringSplitOptions .RemoveEmptyEntries);
                    for (int i = 0; i < tpX.Length; i++)
                    {
                        if (tpX[i].Trim().StartsWith( "2.16.76.1.3.3"))
                            CNPJ = GetCertificadoElement(tpX[i].Substring(tpX[i].IndexOf('=')+1));
                        else if ( tpX[i].Trim().StartsWith("2.16.76.1.3.1"))
                        {
                            strCPF = GetCertificadoElement(tpX[i].Substring(tpX[i].IndexOf('=')+1));
                            // Only the 11 characters starting at index 8 of the decoded value are
                            // kept as the CPF.
                            strCPF = strCPF.Substring(8, 11);
                        }
                    }
                    // Scanning stops at the first extension that produced a CNPJ, so later
                    // extensions cannot overwrite it; a CPF found earlier is kept.
                    if (CNPJ != string.Empty)
                        break;
                }

                // The order of tests sets priority. A subject equal to the caller's name, ignoring
                // case, wins with 6003 even when a CNPJ or CPF was found. Then comes 6001 for a
                // CNPJ and 6002 for a CPF, and 6004 applies when neither was found.
                if (fCertificado.Subject.ToLower() == sNome.ToLower())
                {
                    result = 6003;
                    msgResultado = "Foi selecionado um Certificado com o nome informado";
                }
                else if (!string.IsNullOrEmpty(CNPJ))
                {
                    result = 6001;
                    msgResultado = "Foi selecionado um Certificado de PJ";
                }
                else if (!string.IsNullOrEmpty(strCPF))
                {
                    result = 6002;
                    msgResultado = "Foi selecionado um Certificado de PF";
                    // For a CPF certificate, the CNPJ output carries the CPF value instead.
                    CNPJ = strCPF;
                }
                else
                {
                    result = 6004;
                    msgResultado = "Erro: Certificado selecionado não tem CNPJ/CPF";
                }
            }
            return result;
        }
        /// <summary>
        /// Encodes url as a QR code with error correction level L and saves it as an image at
        /// nomeArquivo. It returns 8420 on success or 8421 when encoding fails, with the code
        /// prefixed to the message in both cases. Exceptions while drawing or saving are not caught
        /// here and reach the caller.
        /// </summary>
        public int geraQRCode(string url, int escala, string nomeArquivo, out string msgResultado)
        {
            int result = 8420;
            msgResultado = "QR Code gerado com sucesso!";

            Gma.QrCodeNet.Encoding.QrEncoder encoder = new Gma.QrCodeNet.Encoding.QrEncoder(Gma.QrCodeNet.Encoding.ErrorCorrectionLevel.L);
            // This empty QrCode is replaced by the out value of TryEncode.
            Gma.QrCodeNet.Encoding.QrCode codigo = new Gma.QrCodeNet.Encoding.QrCode();
            if (!encoder.TryEncode(url, out codigo))
            {
                result = 8421;
                msgResultado = string.Format("{0} - Erro: Falha na geração do QR Code para a URL: [{1}]", result, url);
                return result;
            }

            // A zero or negative scale is raised to 1, so the image side is never below 65 pixels.
            if (escala <= 0)
                escala = 1;
            // The renderer and the bitmap share the 65 * escala side, so escala 4 gives a 260x260
            // image.
            var renderer = new Gma.QrCodeNet.Drawing.GraphicsRenderer(
                new Gma.QrCodeNet.Drawing.FixedCodeSize(65 * escala),
                System.Drawing.Brushes.Black, System.Drawing.Brushes.White);

            using (var bitmap = new System.Drawing.Bitmap(65 * escala, 65 * escala))
            {
                using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
                    renderer.Draw(graphics, codigo.Matrix);
                // The file is always written as JPEG, whatever extension nomeArquivo has.
                bitmap.Save(nomeArquivo, System.Drawing.Imaging.ImageFormat.Jpeg);
            }

            msgResultado =  string.Format("{0} - {1}", result, msgResultado);
            return result;
        }
        /// <summary>
        /// Queries the distribution service by NSU for the given CNPJ and returns the decompressed
        /// documents as text, one line per document. Status, NSU values, response time and document
        /// count come back through out parameters. An empty string is returned when no certificate
        /// is found, and the message text is returned when schema validation fails.
        /// </summary>
        public string distNSU(string siglaWS, int tipoAmbiente, string nomeCertificado, string versao, out string msgDados, out string msgRetWS, out int cStat, out string msgResultado,
            string CNPJ, string cUF, string ultNSURecebido, out string verAplic, out string dhResp, out string ultNSU, out string maxNSU, out int qtdeDocto, string proxy, string usuario, string senha, string licenca)
        {
            // The certificate name is kept in fNomeCertificado because the lookup below reads it
            // from there.
            fNomeCertificado = nomeCertificado;
            fAmbiente = (TAmb)tipoAmbiente;

            qtdeDocto = 0;
            maxNSU = "";
            ultNSU = "";
            qtdeDocto = 0;
            dhResp = "";
            verAplic = "";
            msgResultado = "";

            cStat = 0;
            msgDados = "";
            msgRetWS = "";

            // The request is created by type name and filled as a request identified by CNPJ, with
            // the UF code converted by GetCodUfIBGE.
            TDistDFeInt dist = (TDistDFeInt)XmlClassFactory("TDistDFeInt");

            dist.ItemElementName = ITCTypeCNPJCPF.CNPJ;
            dist.cUFAutor = GetCodUfIBGE(cUF);
            dist.cUFAutorSpecified = true;
            dist.tpAmb = (TAmb)tipoAmbiente;
            dist.versao = TVerDistDFe.Item101;
            dist.Item = CNPJ;
            // A null or all-zero last NSU means starting from zero. For example, "" or "000" trims
            // to empty and a consNSU for NSU zero is sent. By contrast, "123" becomes a distNSU
            // with ultNSU "000000000000123", left-padded to 15 digits.
            if (ultNSURecebido == null)
                ultNSURecebido = "";
            if (ultNSURecebido.TrimStart(new char[] { '0' }).Trim() == "")
            {
                distDFeIntConsNSU _distNSU = new distDFeIntConsNSU();
                _distNSU.NSU = "000000000000000";
                dist.Item1 = _distNSU;
            }
            else
            {
                distDFeIntDistNSU _distNSU = new distDFeIntDistNSU();
                _distNSU.ultNSU = ultNSURecebido.PadLeft(15, '0');
                dist.Item1 = _distNSU;
            }

            TRetDistDFeInt res = null;
            #region --> Seleciona o Certificado do Repositório
            bool OperacaoCanceladaPeloUsuario = false;
            try
            {
                // Any exception from the lookup is reported as a cancellation (5307), and a null
                // result without an exception gives 5405. Both cases return an empty string before
                // anything is sent.
                fCertificado = SchemaXML.Certificado.BuscaNome(fNomeCertificado);
            }
            catch (Exception)
            {
                fCertificado = null;
                OperacaoCanceladaPeloUsuario = true;
            }

            if (fCertificado == null)
            {
                if (OperacaoCanceladaPeloUsuario)
                {
                    cStat = 5307;
                    msgResultado = string.Format("{0} - {1}", cStat, "A operação foi cancelada pelo usuário. - vide FAQ - http://www.docs-fiscais.example/guiaNFe/FAQ.assinatura.html");
                }
                else
                {
                    cStat = 5405;
                    msgResultado = string.Format("{0} - Erro: Nenhum certificado válido foi encontrado com o nome [{1}] informado no repositório [MY do CurrentUser]", cStat, fNomeCertificado);
                }
                return string.Empty;
            }
            #endregion

            // msgDados holds the request XML even if validation or sending fails later.
            msgDados = GetXML(dist);
            // The XSD path is built relative to the executing assembly; when the file is absent,
            // validation is skipped and the request is sent as is.
            string arq = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            arq = Path.Combine(arq, "NFe_Util");
            arq = Path.Combine(arq, "Schemas");
            arq = Path.Combine(arq, "PL_NFeDistDFe_102");
            arq = Path.Combine(arq, "distDFeInt_v1.01.xsd");
            if (File.Exists(arq))
            {
                ValidaXML vxml = new ValidaXML();
                if (!vxml.Validar(msgDados, arq))
                {
                    cStat = 5505;
                    msgResultado = "5505 - Erro: XML não atende a especificação do Schema XML";
                    // On a schema failure, the message text, not an empty string, is the return
                    // value.
                    return msgResultado;
                }
            }
            StringBuilder result = new StringBuilder();
            // The proxy is disposed when this block ends, after both queries and all
            // decompression.
            using (SoapHttpClientProtocol proxy1 = ClientProxyFactory(SchemaXML.TServico.ConsultaDFe, "4.00", false))
            {
                try
                {
                    res = ConsultaDFe(proxy1, dist);
                    // msgRetWS and verAplic come from this first response only; the second query
                    // below does not replace them.
                    msgRetWS = GetXML(res);
                    ultNSU = res.ultNSU;
                    maxNSU = res.maxNSU;
                    verAplic = res.verAplic;
                    // cStat is parsed from the response text; a non-numeric value throws and ends
                    // in code 999 below.
                    cStat = Convert.ToInt32(res.cStat);
                    msgResultado = string.Format("{0} - {1}", cStat, res.xMotivo);
                    dhResp = res.dhResp.ToString("yyyy-MM-ddTHH:mm:sszzz");
                    // A start from NSU zero is followed at once by a second query that continues
                    // from the ultNSU the service just returned. Its status, NSU values and
                    // documents replace those of the first call.
                    if ((dist.Item1 is distDFeIntConsNSU))
                    {
                        distDFeIntDistNSU dist2 = new distDFeIntDistNSU();
                        dist2.ultNSU = ultNSU;
                        dist.Item1 = dist2;
                        res = ConsultaDFe(proxy1, dist);
                        dhResp = res.dhResp.ToString("yyyy-MM-ddTHH:mm:sszzz");
                        ultNSU = res.ultNSU;
                        maxNSU = res.maxNSU;
                        cStat = Convert.ToInt32(res.cStat);
                        msgResultado = string.Format("{0} - {1}", cStat, res.xMotivo);
                    }
                    // With no lote or no docZip array, the result stays empty and qtdeDocto stays
                    // 0.
                    if ((res.loteDistDFeInt != null) && (res.loteDistDFeInt.docZip != null))
                    {
                        qtdeDocto = res.loteDistDFeInt.docZip.Length;

                        UTF8Encoding encoding = new UTF8Encoding();

                        byte[] buffer = new byte[4096];
                        int Count = 0;
                        foreach (retDistDFeIntLoteDistDFeIntDocZip doctoZip in res.loteDistDFeInt.docZip)
                        {
                            // Each document becomes one line of the form "NSU|schema|xml", with
                            // the schema name padded with spaces to 35 characters so the xml
                            // always starts at the same offset after the NSU.
                            Count++;
                            result.Append(doctoZip.NSU);
                            result.Append("|");

                            result.Append(doctoZip.schema.PadRight(35, ' '));
                            result.Append("|");
                            // Each payload is gzip-decompressed in 4096-byte chunks into a memory
                            // stream until Read returns 0. The one buffer is reused across
                            // documents because every chunk is copied out before the next Read.
                            using (var stream = new GZipStream(new MemoryStream(doctoZip.Value),
                            CompressionMode.Decompress))
                            {
                                using (var memory = new MemoryStream())
                                {
                                    int count2 = 0;
                                    do
                                    {
                                        count2 = stream.Read(buffer, 0, 4096);
                                        if (count2 > 0)
                                            memory.Write(buffer, 0, count2);
                                    } while (count2 > 0);
                                    // The bytes are decoded as UTF-8. Environment.NewLine
                                    // sequences are removed, and any remaining CR or LF becomes a
                                    // space, so a document never spans more than one output line.
                                    string str = encoding.GetString(memory.ToArray());
                                    str = str.Replace(Environment.NewLine, "");
                                    str = str.Replace('\n', ' ');
                                    str = str.Replace('\r', ' ');
                                    result.Append(str);

                                    // A line break goes between documents but not after the last,
                                    // so 3 documents give 2 line breaks.
                                    if (Count < qtdeDocto)
                                        result.AppendLine();
                                }
                            }
                        }
                    }
                }
                catch (WebException ex)
                {
                    // Connection failures map to 5011 and any other exception to 999. Documents
                    // appended before the failure are still returned.
                    cStat = 5011;
                    msgResultado = string.Format("{0} - Erro: Falha na conexão: [{1}]", cStat, ex.Message);
                }
                catch (System.Net.Sockets.SocketException exws)
                {
                    cStat = 5011;
                    msgResultado = string.Format("{0} - Erro: Falha na conexão: [{1}]", cStat, exws.Message);
                }
                catch (Exception ex)
                {
                    cStat = 999;
                    msgResultado = string.Format("{0} - Rejeição: Erro não catalogado [{1}]", cStat, ex.Message);
                }
            }
            return result.ToString();
        }
        /// <summary>
        /// Queries the distribution service for a single access key and returns the decompressed
        /// XML found. The NSU and schema of the document come back through out parameters.
        /// Certificate lookup, schema validation and error codes follow the same rules as distNSU.
        /// </summary>
        public string consChNFe(string siglaWS, int tipoAmbiente, string nomeCertificado, string versao, out string msgDados, out string msgRetWS, out int cStat, out string msgResultado,
            string CNPJ, string chaveNFe, out string verAplic, out string NSUXML, out string schemaXML, string proxy, string usuario, string senha, string licenca)
        {
            fNomeCertificado = nomeCertificado;
            fAmbiente = (TAmb)tipoAmbiente;

            schemaXML = "";
            NSUXML = "";
            verAplic = "";
            cStat = 0;
            msgResultado = "";
            msgDados = "";
            msgRetWS = "";

            TDistDFeInt dist = (TDistDFeInt)XmlClassFactory("TDistDFeInt");

            dist.ItemElementName = ITCTypeCNPJCPF.CNPJ;
            // The author UF is fixed by its sigla here rather than taken from a parameter, and the
            // query item is a consChNFe holding the key.
            dist.cUFAutor = GetCodUfIBGE_Sigla("RS");
            dist.cUFAutorSpecified = true;
            dist.tpAmb = (TAmb)tipoAmbiente;
            dist.versao = TVerDistDFe.Item101; 
            dist.Item = CNPJ;

            distDFeIntConsChNFe _distNFe = new distDFeIntConsChNFe();
            _distNFe.chNFe = chaveNFe;
            dist.Item1 = _distNFe;

            TRetDistDFeInt res = null;
            #region --> Seleciona o Certificado do Repositório
            bool OperacaoCanceladaPeloUsuario = false;
            try
            {
                // An exception gives 5307 and a null result gives 5405; both return an empty
                // string.
                fCertificado = SchemaXML.Certificado.BuscaNome(fNomeCertificado);
            }
            catch (Exception)
            {
                fCertificado = null;
                OperacaoCanceladaPeloUsuario = true;
            }

            if (fCertificado == null)
            {
                if (OperacaoCanceladaPeloUsuario)
                {
                    cStat = 5307;
                    msgResultado = string.Format("{0} - {1}", cStat, "A operação foi cancelada pelo usuário. - vide FAQ - http://www.docs-fiscais.example/guiaNFe/FAQ.assinatura.html");
                }
                else
                {
                    cStat = 5405;
                    msgResultado = string.Format("{0} - Erro: Nenhum certificado válido foi encontrado com o nome [{1}] informado no repositório [MY do CurrentUser]", cStat, fNomeCertificado);
                }
                return string.Empty;
            }
            #endregion

            msgDados = GetXML(dist);
            string arq = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            arq = Path.Combine(arq, "NFe_Util");
            arq = Path.Combine(arq, "Schemas");
            arq = Path.Combine(arq, "PL_NFeDistDFe_102");
            arq = Path.Combine(arq, "distDFeInt_v1.01.xsd");
            if (File.Exists(arq))
            {
                ValidaXML vxml = new ValidaXML();
                if (!vxml.Validar(msgDados, arq))
                {
                    cStat = 5505;
                    msgResultado = "5505 - Erro: XML não atende a especificação do Schema XML";
                    return msgResultado;
                }
            }

            StringBuilder result = new StringBuilder();
            using (SoapHttpClientProtocol proxy1 = ClientProxyFactory(SchemaXML.TServico.ConsultaDFe, "4.00", false))
            {
                try
                {
                    // Only one query is made; verAplic, cStat and the message come from it.
                    res = ConsultaDFe(proxy1, dist);
                    msgRetWS = GetXML(res);
                    verAplic = res.verAplic;
                    cStat = Convert.ToInt32(res.cStat);
                    msgResultado = string.Format("{0} - {1}", cStat, res.xMotivo);
                    if ((res.loteDistDFeInt != null) && (res.loteDistDFeInt.docZip != null))
                    {

                        UTF8Encoding encoding = new UTF8Encoding();

                        byte[] buffer = new byte[4096];
                        int Count = 0;
                        // NSUXML and schemaXML are overwritten for each document, so they end with
                        // the values of the last one. The decompressed texts are appended back to
                        // back with no separator.
                        foreach (retDistDFeIntLoteDistDFeIntDocZip doctoZip in res.loteDistDFeInt.docZip)
                        {
                            Count++;
                            NSUXML = doctoZip.NSU;
                            schemaXML = doctoZip.schema;

                            using (var stream = new GZipStream(new MemoryStream(doctoZip.Value),
                            CompressionMode.Decompress))
                            {
                                using (var memory = new MemoryStream())
                                {
                                    int count2 = 0;
                                    do
                                    {
                                        count2 = stream.Read(buffer, 0, 4096);
                                        if (count2 > 0)
                                            memory.Write(buffer, 0, count2);
                                    } while (count2 > 0);
                                    // The text is flattened as in distNSU: UTF-8 decode, newline
                                    // removal, then CR and LF replaced by spaces.
                                    string str = encoding.GetString(memory.ToArray());
                                    str = str.Replace(Environment.NewLine, "");
                                    str = str.Replace('\n', ' ');
                                    str = str.Replace('\r', ' ');
                                    result.Append(str);
                                }
                            }
                        }
                    }
                }
                catch (WebException ex)
                {
                    // The error mapping matches distNSU: 5011 for connection failures and 999
                    // otherwise.
                    cStat = 5011;
                    msgResultado = string.Format("{0} - Erro: Falha na conexão: [{1}]", cStat, ex.Message);
                }
                catch (System.Net.Sockets.SocketException exws)
                {
                    cStat = 5011;
                    msgResultado = string.Format("{0} - Erro: Falha na conexão: [{1}]", cStat, exws.Message);
                }
                catch (Exception ex)
                {
                    cStat = 999;
                    msgResultado = string.Format("{0} - Rejeição: Erro não catalogado [{1}]", cStat, ex.Message);
                }
            }
            return result.ToString();
        }
        /// <summary>
        /// Builds a recipient manifestation event for one access key, signs it with the named
        /// certificate and sends it in a one-event lot. On success it returns the TProcEvento XML,
        /// with the protocol number and registration time in the out parameters. Validation
        /// failures, a missing certificate, a signing failure or any exception return an empty
        /// string, with cStat and msgResultado set.
        /// </summary>
        public string EnviaManDest(string siglaWS, int tipoAmbiente, string nomeCertificado, string versao, out string msgDados, out string msgRetWS, out int cStat, out string msgResultado,
            string  chaveNFe, string  CNPJAutor, string  dhEvento, int  tpEvento, string  xJust, out string  nProtocolo, out string  dhProtocolo, string proxy, string usuario, string senha, string licenca)
        {
            msgRetWS = "";
            dhProtocolo = "";
            nProtocolo = "";
            msgDados = "";
            cStat = 0;

            fNomeCertificado = nomeCertificado;

            string _xJust = xJust;
            // For every event type except 3, a justification shorter than 15 characters is
            // replaced by 15 spaces; this adjusted value goes only to the first validation call.
            if (_xJust == null || string.IsNullOrEmpty(_xJust) || _xJust.Length < 15)
            {
                if (tpEvento != 3)
                    _xJust = new string(' ', 15);
            }

            // Parameters are first checked by the cancellation validator with 15 zeros and the
            // adjusted justification, then by EnviaManDest_Valida_Parametros. Either check leaving
            // cStat non-zero ends the call with an empty string.
            CancelaNFEvento_Valida_Parametros(siglaWS, tipoAmbiente, nomeCertificado, versao, out msgDados, out msgRetWS, out cStat, out msgResultado,
                chaveNFe, new string('0', 15), _xJust, dhEvento, out nProtocolo, out dhProtocolo, proxy, usuario, senha, licenca);

            if (cStat != 0)
                return string.Empty;

            EnviaManDest_Valida_Parametros(siglaWS, tipoAmbiente, nomeCertificado, versao, out msgDados, out msgRetWS, out cStat, out msgResultado,
                chaveNFe, CNPJAutor, dhEvento, tpEvento, xJust, out nProtocolo, out dhProtocolo, proxy, usuario, senha, licenca);

            if (cStat != 0)
                return string.Empty;

            TEvento _evento = null;
            TEnvEvento _eventos = null;
            TRetEnvEvento _retEvento = null;

            int _nSeqEvento = 1;
            string _codEvento = "";
            // These defaults remain when tpEvento is outside 0 to 3: the descriptors stay
            // CienciaDaOperacao while _codEvento stays empty.
            TEventoInfEventoDetEventoDescEvento descE = TEventoInfEventoDetEventoDescEvento.CienciaDaOperacao;
            TEventoInfEventoTpEvento idTpEvento = TEventoInfEventoTpEvento.CienciaDaOperacao;

            // tpEvento selects the code and descriptors: 0 gives 210200 with ConfirmacaoOperacao,
            // 1 gives 210210 with CienciaDaOperacao, 2 gives 210220 with
            // DesconhecimentoDaOperacao, and 3 gives 210240 with OperacaoNaoRealizada.
            if (tpEvento == 0)
            {
                _codEvento = "210200";
                descE = TEventoInfEventoDetEventoDescEvento.ConfirmacaoOperacao;
                idTpEvento = TEventoInfEventoTpEvento.ConfirmacaoOperacao;
            }
            else if (tpEvento == 1)
            {
                _codEvento = "210210";
                descE = TEventoInfEventoDetEventoDescEvento.CienciaDaOperacao;
                idTpEvento = TEventoInfEventoTpEvento.CienciaDaOperacao;
            }
            else if (tpEvento == 2)
            {
                _codEvento = "210220";
                descE = TEventoInfEventoDetEventoDescEvento.DesconhecimentoDaOperacao;
                idTpEvento = TEventoInfEventoTpEvento.DesconhecimentoDaOperacao;
            }
            else if (tpEvento == 3)
            {
                _codEvento = "210240";
                descE = TEventoInfEventoDetEventoDescEvento.OperacaoNaoRealizada;
                idTpEvento = TEventoInfEventoTpEvento.OperacaoNaoRealizada;
            }

            try
            {
                //cria o ID
                #region --> Cria o Documento
                _evento = (TEvento)XmlClassFactory("TEvento");
                _evento.versao = versao;
                _evento.infEvento = (TEventoInfEvento)XmlClassFactory("TEventoInfEvento");
                // The Id is "ID", the event code, the key and the sequence as two digits; for type
                // 1 with sequence 1 it is "ID210210", then the key, then "01".
                _evento.infEvento.Id = string.Format("ID{0}{1}{2:00}", _codEvento, chaveNFe, _nSeqEvento);
                _evento.infEvento.cOrgao = TCOrgaoIBGE.Item91;
                _evento.infEvento.Item = CNPJAutor;
                _evento.infEvento.ItemElementName = ITCTypeCNPJCPF.CNPJ;
                _evento.infEvento.chNFe = chaveNFe;
                // The event time is read from the local clock when the event is built.
                _evento.infEvento.dhEvento = System.DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzzz");
                _evento.infEvento.nSeqEvento = _nSeqEvento.ToString();
                _evento.infEvento.verEvento = TEventoInfEventoVerEvento.Item100;
                _evento.infEvento.detEvento = (TEventoInfEventoDetEvento)XmlClassFactory("TEventoInfEventoDetEvento");
                _evento.infEvento.detEvento.descEvento = descE;
                _evento.infEvento.detEvento.versao = TEventoInfEventoDetEventoVersao.Item100;
                // The justification element is written only when the xJust passed in is non-empty.
                if (!string.IsNullOrEmpty(xJust))
                    _evento.infEvento.detEvento.xJust = xJust;

                // Only tipoAmbiente 1 selects Producao; every other value gives Homologacao.
                _evento.infEvento.tpAmb = tipoAmbiente == 1 ? TAmb.Producao : TAmb.Homologacao;
                _evento.infEvento.verEvento = TEventoInfEventoVerEvento.Item100;
                _evento.infEvento.tpEvento = idTpEvento;

                #endregion

                #region --> Cria o documento de Envio
                // The lot id is built by GetIdLote from two numeric slices of the key: 9
                // characters at index 25 and 3 at index 22. A non-numeric slice, or a key shorter
                // than 34 characters, throws and ends in 999.
                string _idLote = GetIdLote('C', Int32.Parse(chaveNFe.Substring(25, 9)), Int32.Parse(chaveNFe.Substring(22, 3)), 1);

                // Characters 20 and 21 of the key set the model: "55" gives Item55 and anything
                // else Item65. fMod, fAmbiente and fUF (from the first two characters) are all set
                // here, before the proxy is created below.
                fMod = (chaveNFe.Substring(20, 2) == "55") ? TMod.Item55 : TMod.Item65;
                fAmbiente = _evento.infEvento.tpAmb;
                fUF = GetCodUfIBGE(chaveNFe.Substring(0, 2));

                _eventos = (TEnvEvento)XmlClassFactory("TEnvEvento");
                _eventos.versao = versao;
                // XmlClassFactory with size 1 creates a one-element TEvento array, filled with the
                // signed event further down.
                _eventos.evento = (TEvento[])XmlClassFactory("TEvento[]", 1);
                _eventos.idLote = _idLote;

                #region --> Seleciona o Certificado do Repositório
                bool OperacaoCanceladaPeloUsuario = false;
                try
                {
                    // An exception here is reported as 5307 and a null result as 5405, both
                    // returning an empty string.
                    fCertificado = SchemaXML.Certificado.BuscaNome(fNomeCertificado);
                }
                catch (Exception)
                {
                    fCertificado = null;
                    OperacaoCanceladaPeloUsuario = true;
                }

                if (fCertificado == null)
                {
                    if (OperacaoCanceladaPeloUsuario)
                    {
                        cStat = 5307;
                        msgResultado = string.Format("{0} - {1}", cStat, "A operação foi cancelada pelo usuário. - vide FAQ - http://www.docs-fiscais.example/guiaNFe/FAQ.assinatura.html");
                    }
                    else
                    {
                        cStat = 5405;
                        msgResultado = string.Format("{0} - Erro: Nenhum certificado válido foi encontrado com o nome [{1}] informado no repositório [MY do CurrentUser]", cStat, fNomeCertificado);
                    }
                    return string.Empty;
                }
                #endregion

                string strXmlAssinado = null;
                
                AssinaturaDigital ad = new AssinaturaDigital();
                // The serialized event is signed with the certificate found above, using the URI
                // from GetUri(SUris.Evento). Any result other than Ok is reported as 5307 with the
                // signer's message.
                Situacoes retAssinador = ad.Assinar(GetXML(_evento), GetUri(SUris.Evento), fCertificado);
                if (retAssinador == Situacoes.Ok)
                {
                    strXmlAssinado = ad.XMLStringAssinado;
                }
                else
                {
                    cStat = 5307;
                    msgResultado = string.Format("{0} - {1}", cStat, ad.mensagemResultado);
                    return string.Empty;
                }

                // The signed text is parsed back into a TEvento and placed in the lot, so msgDados
                // and the envelope are serialized from it.
                _evento = (TEvento)CarregaXML_STR(strXmlAssinado, "TEvento");
                _eventos.evento[0] = _evento;
                msgDados = GetXML(_eventos);
                #endregion

                // The event reception proxy is disposed right after the single send.
                using (SoapHttpClientProtocol proxy1 = ClientProxyFactory(TServico.RecepcaoEvento, "4.00", true))
                {
                    _retEvento = EnviarEnvelopeEvento(proxy1, _eventos);
                }
                msgRetWS = GetXML(_retEvento);
                // The lot status is reported first, then replaced by the status of the first event
                // return when one exists.
                cStat = Convert.ToInt32(_retEvento.cStat);
                msgResultado = string.Format("{0} - {1}", cStat, _retEvento.xMotivo);
                if (_retEvento.retEvento != null && _retEvento.retEvento.Length > 0)
                {
                    cStat = Convert.ToInt32(_retEvento.retEvento[0].infEvento.cStat);
                    msgResultado = string.Format("{0} - {1}", cStat, _retEvento.retEvento[0].infEvento.xMotivo);

                    // The signed event is paired with its first return in a TProcEvento, whose XML
                    // is the result. The protocol number and registration time are read from that
                    // return.
                    TProcEvento procevento = (TProcEvento)XmlClassFactory("TProcEvento");
                    procevento.evento = _evento;
                    procevento.retEvento = _retEvento.retEvento[0];

                    nProtocolo = procevento.retEvento.infEvento.nProt;
                    dhProtocolo = procevento.retEvento.infEvento.dhRegEvento;
                    return GetXML(procevento);
                }
                else
                    return GetXML(_retEvento);
            }
            catch (WebException ex)
            {
                // Any exception after validation, whether in building, signing or parsing, maps to
                // 5011 for connection errors or 999 otherwise, and the method returns an empty
                // string.
                cStat = 5011;
                msgResultado = string.Format("{0} - Erro: Falha na conexão: [{1}]", cStat, ex.Message);
            }
            catch (System.Net.Sockets.SocketException e)
            {
                cStat = 5011;
                msgResultado = string.Format("{0} - Erro: Falha na conexão: [{1}]", cStat, e.Message);
            }
            catch (Exception ex)
            {
                cStat = 999;
                msgResultado = string.Format("{0} - Rejeição: Erro não catalogado [{1}]", cStat, ex.Message);
            }
            return string.Empty;
        }
        #endregion

        #region Funcoes Auxiliares
        /// <summary>
        /// Turns a space-separated hex dump into text. The first two tokens are skipped, and the
        /// rest are parsed as hex bytes and decoded as UTF-8, e.g. "0C 03 41 42 43" gives "ABC".
        /// Fewer than two tokens makes the array size negative and throws.
        /// </summary>
        private string GetCertificadoElement(string value)
        {
            string[] parts = value.Split(' ');
            byte[] b = new byte[parts.Length - 2];
            for (int i = 0; i < b.Length; i++)
            {
                b[i] = Convert.ToByte(parts[i + 2], 16);
            }
            return Encoding.UTF8.GetString(b);
        }
        /// <summary>
        /// Formats with exactly decimais digits after the separator and forces '.', e.g. 3.5 with
        /// the default gives "3.50" even where the culture writes "3,50".
        /// </summary>
        private string Double_To_String(double valor, int decimais = 2)
        {
            //precisa do Ponto (indep Localização)
            return valor.ToString("0." + new string('0', decimais)).Replace(",", ".");
        }
        /// <summary>
        /// Uses two decimals, except that zero becomes "0" when usarZero is true; with usarZero
        /// false, zero gives "0.00".
        /// </summary>
        private string Double_To_String(double valor, bool usarZero)
        {
            int decimais = 2;
            if (valor == 0)
            {
                if (usarZero)
                    return "0";
            }
            return valor.ToString("0." + new string('0', decimais)).Replace(",", ".");
        }
   
        /// <summary>
        /// Sends the lot through ExecutaServico and parses the returned XML text as TRetEnvEvento.
        /// </summary>
        TRetEnvEvento EnviarEnvelopeEvento(SoapHttpClientProtocol oServico, TEnvEvento oEnvEvento)
        {
            string xml = ExecutaServico(oServico, oEnvEvento);
            return (TRetEnvEvento)CarregaXML_STR(xml, "TRetEnvEvento");
        }
        /// <summary>
        /// Sends the distribution request through ExecutaServico and parses the returned XML text
        /// as TRetDistDFeInt.
        /// </summary>
        TRetDistDFeInt ConsultaDFe (SoapHttpClientProtocol oServico, TDistDFeInt oDistDFeInt)
        {
            string xml = ExecutaServico(oServico, oDistDFeInt);
            return (TRetDistDFeInt)CarregaXML_STR(xml, "TRetDistDFeInt");
        }

        /// <summary>
        /// Resolves the type by name with GetXMLType, then deserializes the string from its UTF-8
        /// bytes with an XmlSerializer for that type.
        /// </summary>
        private object CarregaXML_STR(string XML, string stTipo)
        {
            Type oT = GetXMLType(stTipo);
            XmlSerializer ser = new XmlSerializer(oT);

            MemoryStream memStream = new MemoryStream(StringToUTF8ByteArray(XML));
            return ser.Deserialize(memStream);
        }
        private static Byte[] StringToUTF8ByteArray(String pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetBytes(pXmlString);
        }
        /// <summary>
        /// Creates an instance by type name. The default size -1 calls the parameterless
        /// constructor; any other size is passed as the single constructor argument, which for an
        /// array type such as "TEvento[]" yields an array of that length.
        /// </summary>
        private object XmlClassFactory(string stType, int size = -1)
        {
            Type oT = GetXMLType(stType);
            if (size == -1)
                return Activator.CreateInstance(oT);
            else
                return Activator.CreateInstance(oT, new object[] { size });
        }
        #endregion
    }
}
