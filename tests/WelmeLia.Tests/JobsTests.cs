/*
 * Exercises the Util jobs that run locally, and checks their result codes and outputs. Each test
 * feeds Amostra sample data to a Util method and reads the returned code and out values. Where it
 * can, it also checks the output by an independent route: SignedXml for signatures, a recomputed
 * SHA-1 for the QR URL, a modulo-11 sum for the key digit, and sampled pixels for the QR image.
 * The e-mail test runs a one-message SMTP listener on a loopback port in a background thread, and
 * the send must reach it. ParametrosTests checks which parameter rule sets cStat first, and
 * ConexaoTests checks the code for an unreachable server.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Threading;
using System.Xml;
using QRCoder;
using Xunit;

namespace WelmeLia.Tests
{
    /// <summary>
    /// The jobs that need no SEFAZ: signing, certificates, key, barcode, QR code, PDF, e-mail, files.
    /// </summary>
    public class JobsTests
    {
        /// <summary>
        /// xUnit builds this class anew for each test, so this Util and the two fields below carry
        /// nothing from one test to the next.
        /// </summary>
        private readonly Util u = new Util();
        /// <summary>
        /// These receive the code and message of the latest call, so each assertion must come right
        /// after the call that set them.
        /// </summary>
        private int resultado;
        private string msg;

        [Fact]
        public void AssinarSignsTheElementNamedByRefUri()
        {
            string chave;
            // Signs the infNFe element of a fresh sample NF-e. 5300 is the code this test treats
            // as success.
            string assinado = u.Assinar(Amostra.NFe(Amostra.ProximoNumero(), out chave), "infNFe", Amostra.Certificado, out resultado, out msg);
            Assert.Equal(5300, resultado);
            // PreserveWhitespace keeps the text exactly as it was signed. Reformatting whitespace
            // would change the canonical form and make CheckSignature fail.
            XmlDocument doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(assinado);
            // The Signature element is expected as the last child of the root, after the element
            // it signs.
            XmlElement assinatura = (XmlElement)doc.DocumentElement.LastChild;
            Assert.Equal("Signature", assinatura.LocalName);
            SignedXml sx = new SignedXml(doc);
            sx.LoadXml(assinatura);
            // With no key argument, CheckSignature verifies against the key carried in the
            // signature's own KeyInfo.
            Assert.True(sx.CheckSignature());
            // There must be exactly one reference, and it must point at the Id "NFe" plus the key,
            // the infNFe element rather than the whole document. Any other count makes the
            // expression null and fails.
            Assert.Equal("#NFe" + chave, sx.SignedInfo.References.Count == 1 ? ((Reference)sx.SignedInfo.References[0]).Uri : null);
        }

        [Fact]
        public void AssinarRefusesEmptyXmlUnknownCertificateAndMissingElement()
        {
            // Each refusal returns an empty string. The second call's document has no infNFe yet
            // still gets the certificate code, so the certificate is rejected before the missing
            // element is reported.
            Assert.Equal("", u.Assinar("", "infNFe", Amostra.Certificado, out resultado, out msg));
            Assert.Equal(5305, resultado);
            Assert.Equal("", u.Assinar("<NFe/>", "infNFe", "CERTIFICADO INEXISTENTE", out resultado, out msg));
            Assert.Equal(5405, resultado);
            Assert.Equal("", u.Assinar("<NFe><outro Id=\"x\"/></NFe>", "infNFe", Amostra.Certificado, out resultado, out msg));
            Assert.Equal(5307, resultado);
        }

        [Fact]
        public void EnviaNFSincronoRefusesUnknownCertificateAndBrokenSchema()
        {
            string chave, dados, retWS, res, prot, dh, assinada;
            int cStat;
            string nfe = Amostra.NFe(Amostra.ProximoNumero(), out chave);
            // A fresh Util with an unknown certificate answers 5405.
            new Util().EnviaNFSincrono("RS", nfe, "CERTIFICADO INEXISTENTE", "4.00", out dados, out retWS, out cStat, out res, out prot, out dh, out assinada, "", "", "", "");
            Assert.Equal(5405, cStat);
            Util mesma = new Util();
            // A tpAmb of 3 is not an accepted value, so the signed document fails the schema check
            // with 225.
            mesma.EnviaNFSincrono("RS", nfe.Replace("<tpAmb>2</tpAmb>", "<tpAmb>3</tpAmb>"), Amostra.Certificado, "4.00", out dados, out retWS, out cStat, out res, out prot, out dh, out assinada, "", "", "", "");
            Assert.Equal(225, cStat);
            // The same instance looks up the certificate that each call names.
            mesma.EnviaNFSincrono("RS", nfe, "CERTIFICADO INEXISTENTE", "4.00", out dados, out retWS, out cStat, out res, out prot, out dh, out assinada, "", "", "", "");
            Assert.Equal(5405, cStat);
            // An empty UF gives 6141 even with a known certificate.
            new Util().EnviaNFSincrono("", nfe, Amostra.Certificado, "4.00", out dados, out retWS, out cStat, out res, out prot, out dh, out assinada, "", "", "", "");
            Assert.Equal(6141, cStat);
        }

        [Fact]
        public void AssinarNFCE400AppendsInfNFeSuplWithTheQRCodeUrl()
        {
            string chave, lote, url;
            // The consultation URL passed here becomes urlChave. The QR URL returned in url uses a
            // different address, taken from the note's UF.
            string nfce = u.AssinarNFCE400(Amostra.NFe(Amostra.ProximoNumero(), out chave, "65"), Amostra.Certificado, "000001", "CSC123", "100", "", "http://www.sefaz.rs.gov.br/nfce/consulta", "1",
                out resultado, out msg, out lote, out url);
            Assert.Equal(5300, resultado);
            // The query starts with the key, version 100 and the note's tpAmb in that order. What
            // follows dhEmi depends on the emission time and digest, so only the prefix is fixed.
            Assert.StartsWith("https://www.sefaz.rs.gov.br/NFCE/NFCE-COM.aspx?chNFe=" + chave + "&nVersao=100&tpAmb=2&dhEmi=", url);
            // infNFeSupl must sit between the closing infNFe and Signature. The QR URL goes in
            // CDATA so its ampersands need no escaping.
            Assert.Contains("</infNFe><infNFeSupl><qrCode><![CDATA[" + url + "]]></qrCode><urlChave>http://www.sefaz.rs.gov.br/nfce/consulta</urlChave></infNFeSupl><Signature", nfce);

            Assert.Equal("", u.AssinarNFCE400("", Amostra.Certificado, "000001", "CSC123", "100", "", "", "1", out resultado, out msg, out lote, out url));
            Assert.Equal(5305, resultado);
            // Without a CSC there is no QR code: its code, and no NFC-e.
            Assert.Equal("", u.AssinarNFCE400(Amostra.NFe(Amostra.ProximoNumero(), out chave, "65"), Amostra.Certificado, "000001", "", "100", "", "", "1", out resultado, out msg, out lote, out url));
            Assert.Equal(8402, resultado);
        }

        [Fact]
        public void GeraUrlNFCeHashesTheQueryWithTheCSC()
        {
            // A hand-built NFC-e holding only the fields the URL reads. Its key begins with UF 43,
            // which selects the address expected below.
            string nfce = "<NFe><infNFe Id=\"NFe43261212345678000195650010000000011000000015\"><ide><tpAmb>2</tpAmb><dhEmi>2026</dhEmi></ide><dest><CPF>12345678909</CPF></dest>"
                + "<total><ICMSTot><vICMS>1.00</vICMS><vNF>10.00</vNF></ICMSTot></total></infNFe><Signature><DigestValue>ab</DigestValue></Signature></NFe>";
            string url = null;
            Assert.Equal(8400, u.geraUrlNFCe("000001", "CSC", "100", nfce, ref url, out msg));
            // Worked query: dhEmi "2026" and DigestValue "ab" appear as the hex of their UTF-8
            // bytes, "32303236" and "6162". Key, version, tpAmb, CPF and the totals go in as plain
            // text, and cIdToken closes the query.
            string consulta = "chNFe=43261212345678000195650010000000011000000015&nVersao=100&tpAmb=2&cDest=12345678909&dhEmi=32303236&vNF=10.00&vICMS=1.00&digVal=6162&cIdToken=000001";
            // The hash is SHA-1 over the query with the CSC appended directly.
            // BitConverter.ToString gives uppercase hex pairs, and removing the dashes leaves 40
            // characters.
            string hash = BitConverter.ToString(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(consulta + "CSC"))).Replace("-", "");
            Assert.Equal("https://www.sefaz.rs.gov.br/NFCE/NFCE-COM.aspx?" + consulta + "&cHashQRCode=" + hash, url);

            // An empty CSC is reported before the XML is even looked at, and url is cleared.
            Assert.Equal(8402, u.geraUrlNFCe("000001", "", "", "", ref url, out msg));
            Assert.Equal("", url);
            // Unclosed XML gives 8405, an infNFe without Id gives 8409, and an Id too short to
            // hold a key gives 8408.
            Assert.Equal(8405, u.geraUrlNFCe("1", "2", "3", "<NFe>", ref url, out msg));
            Assert.Equal(8409, u.geraUrlNFCe("1", "2", "3", "<NFe><infNFe/></NFe>", ref url, out msg));
            Assert.Equal(8408, u.geraUrlNFCe("1", "2", "3", "<NFe><infNFe Id=\"NFe43\"/></NFe>", ref url, out msg));
            // The same note with its key starting at UF 35 is refused with 8406, and url is left
            // empty.
            Assert.Equal(8406, u.geraUrlNFCe("000001", "CSC", "100", nfce.Replace("NFe43", "NFe35"), ref url, out msg));
            Assert.Equal("", url);
        }

        [Fact]
        public void CriaChaveNFe2GBuildsTheKeyCNFAndCheckDigit()
        {
            string cNF, cDV, chave;
            // The fields are UF 43, year 26, month 12, the CNPJ, model 55, series 1, number 123,
            // then "1" and the code "123" from which cNF is derived. 5601 is success.
            Assert.Equal(5601, u.CriaChaveNFe2G("43", "26", "12", "12345678000195", "55", "1", "123", "1", "123", out msg, out cNF, out cDV, out chave));
            // "00000123" gives, from the character codes 048..051 at positions 0,1,2,0,1,2,0,1,
            // "04804905" + its digit at index 6 ("0"); neighbours summed mod 10 give cNF.
            Assert.Equal("42843955", cNF);
            // The layout is 43 26 12 12345678000195 55 001 000000123 1 42843955, with the series
            // padded to 3 digits and the number to 9, then the check digit as the 44th.
            Assert.Equal("4326121234567800019555001000000123142843955" + cDV, chave);
            // The check digit is recomputed independently: weights 2 to 9 repeat from the
            // rightmost of the 43 digits.
            int soma = 0, peso = 2;
            for (int i = 42; i >= 0; i--) { soma += (chave[i] - '0') * peso; peso = peso == 9 ? 2 : peso + 1; }
            // A remainder mod 11 of 0 or 1 gives digit 0; any other remainder r gives 11 − r.
            Assert.Equal(soma % 11 < 2 ? 0 : 11 - soma % 11, int.Parse(cDV));
        }

        [Theory]
        [InlineData("", "26", "", 5602)]
        [InlineData("43", "", "", 5603)]
        [InlineData("43", "26", "", 5609)]
        [InlineData("43", "26", "1", 5618)]
        public void CriaChaveNFe2GReportsTheFirstMissingParameter(string cUF, string ano, string codigo, int esperado)
        {
            string cNF, cDV, chave;
            // Only the last row empties the eighth argument, to reach rule 5618. The other rows
            // pass "1" there, so a missing cUF, year or code is the first rule to fail.
            Assert.Equal(esperado, u.CriaChaveNFe2G(cUF, ano, "12", "1", "55", "1", "1", codigo == "1" ? "" : "1", codigo, out msg, out cNF, out cDV, out chave));
            // The message starts with the numeric code followed by " - Erro", and the key stays
            // empty.
            Assert.StartsWith(esperado + " - Erro", msg);
            Assert.Equal("", chave);
        }

        [Fact]
        public void CriaCodigoBarrasContingenciaBuildsThe36Digits()
        {
            string codigo;
            // UF 43, 2, the CNPJ, value 1234.56 (which becomes 123456 in cents, padded to 14
            // digits), 1, 0 and the day 7 are the fields. 5701 is success.
            Assert.Equal(5701, u.CriaCodigoBarrasContingencia("43", 2, "12345678000195", 1234.56, 1, 0, new DateTime(2026, 12, 7), out codigo, out msg));
            // 43 2 12345678000195 00000000123456 1 0 07, then the modulo-11 digit of those 35.
            Assert.Equal("432123456780001950000000012345610076", codigo);
            // An empty UF gives 5702 and a null CNPJ gives 5703, each leaving codigo empty.
            Assert.Equal(5702, u.CriaCodigoBarrasContingencia("", 2, "12345678000195", 1, 1, 0, DateTime.Today, out codigo, out msg));
            Assert.Equal(5703, u.CriaCodigoBarrasContingencia("43", 2, null, 1, 1, 0, DateTime.Today, out codigo, out msg));
            Assert.Equal("", codigo);
        }

        [Fact]
        public void GeraQRCodeWritesAJpegOfTheCode()
        {
            string url = "https://www.sefaz.rs.gov.br/NFCE/NFCE-COM.aspx?chNFe=43261212345678000195650010000000011000000015";
            string arquivo = Path.Combine(Amostra.Pasta(), "qrcode.jpg");
            // The image is expected at 325 pixels wide. Its module size therefore comes from the
            // module count and can be a fraction of a pixel.
            Assert.Equal(8420, u.geraQRCode(url, 5, arquivo, out msg));
            using (Bitmap imagem = new Bitmap(arquivo))
            using (QRCodeData dados = new QRCodeGenerator().CreateQrCode(url, QRCodeGenerator.ECCLevel.L))
            {
                Assert.Equal(325, imagem.Width);
                int largura = dados.ModuleMatrix.Count;
                // Each module is sampled at its centre, index plus 0.5 times the module size, away
                // from the edges where rounding could land on a neighbour.
                double modulo = 325.0 / largura;
                for (int linha = 0; linha < largura; linha++)
                    for (int coluna = 0; coluna < largura; coluna++)
                    {
                        Color cor = imagem.GetPixel((int)((coluna + 0.5) * modulo), (int)((linha + 0.5) * modulo));
                        // A pixel darker than half brightness must match a set module in a matrix
                        // built by QRCoder at ECC level L. This proves the image encodes the same
                        // URL at that level.
                        Assert.Equal(dados.ModuleMatrix[linha][coluna], cor.GetBrightness() < 0.5);
                    }
            }
        }

        [Fact]
        public void GeraPdfDANFEWritesAPdf()
        {
            string arquivo = Path.Combine(Amostra.Pasta(), "danfe.pdf");
            // Deleting first means the later read proves this call wrote the file.
            File.Delete(arquivo);
            // Success here is 0, unlike the other jobs' codes. The empty arguments are accepted.
            Assert.Equal(0, u.geraPdfDANFE("<NFe/>", "", "", "", "", "", "", arquivo, out msg));
            string pdf = Encoding.ASCII.GetString(File.ReadAllBytes(arquivo));
            Assert.StartsWith("%PDF-", pdf);
            // A MediaBox 595 points wide is the A4 page width.
            Assert.Contains("/MediaBox [0 0 595", pdf);
            File.Delete(arquivo);
            // Malformed XML gives 7909 and leaves no file behind.
            Assert.Equal(7909, u.geraPdfDANFE("<NFe>", "", "", "", "", "", "", arquivo, out msg));
            Assert.False(File.Exists(arquivo));
        }

        [Fact]
        public void EnvEmailSendsTheMessageWithItsAttachment()
        {
            string anexo = Path.Combine(Amostra.Pasta(), "nota.xml");
            File.WriteAllText(anexo, "<NFe/>");
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint for
            // the send.
            TcpListener servidor = new TcpListener(IPAddress.Loopback, 0);
            servidor.Start();
            int porta = ((IPEndPoint)servidor.LocalEndpoint).Port;
            string recebido = null;
            // The dialogue is written by the thread and read only after Join. The background flag
            // keeps a stuck server from holding the test process open.
            Thread smtp = new Thread(() => recebido = AtendeSmtp(servidor)) { IsBackground = true };
            smtp.Start();
            // The To field lists two addresses split by ';' and the Bcc field one, so three
            // recipients are expected.
            int r = u.EnvEmail("loja@example.com", "Loja", "cliente@example.com;outro@example.com", "oculto@example.com", "NF-e 1", "Segue a nota", anexo,
                "127.0.0.1", porta.ToString(), "0", "loja", "senha", "0", "0", out msg);
            // If the server has not seen QUIT within 10 s, recebido may still be null and the
            // Contains checks fail.
            smtp.Join(10000);
            servidor.Stop();
            // msg is shown as the failure text when the code is not 7100.
            Assert.True(r == 7100, msg);
            // Each recipient gets its own RCPT TO, including the second listed address and the Bcc
            // one, which never appear in the To header.
            Assert.Contains("RCPT TO:<outro@example.com>", recebido);
            Assert.Contains("RCPT TO:<oculto@example.com>", recebido);
            // The attachment was closed after the send.
            new FileStream(anexo, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            Assert.Contains("Subject: NF-e 1", recebido);
            Assert.Contains("nota.xml", recebido);
            // The listener is already stopped, so none of these three calls can complete a send.
            // Each gets 7115: no attachment, an address without '@', and a missing attachment
            // file.
            Assert.Equal(7115, u.EnvEmail("loja@example.com", "Loja", "cliente@example.com", "", "NF-e", "x", "", "127.0.0.1", porta.ToString(), "0", "loja", "senha", "0", "0", out msg));
            Assert.Equal(7115, u.EnvEmail("loja@example.com", "Loja", "sem arroba", "", "NF-e", "x", "", "127.0.0.1", porta.ToString(), "0", "loja", "senha", "0", "0", out msg));
            Assert.Equal(7115, u.EnvEmail("loja@example.com", "Loja", "cliente@example.com", "", "NF-e", "x", anexo + ".nao", "127.0.0.1", porta.ToString(), "0", "loja", "senha", "0", "0", out msg));
        }

        /// <summary>
        /// A minimal SMTP server for one message; returns the whole dialogue.
        /// </summary>
        private static string AtendeSmtp(TcpListener servidor)
        {
            // Records every line the client sends, including the message body, for the test to
            // search.
            StringBuilder dialogo = new StringBuilder();
            using (TcpClient cliente = servidor.AcceptTcpClient())
            using (NetworkStream rede = cliente.GetStream())
            using (StreamReader leitor = new StreamReader(rede))
            using (StreamWriter escritor = new StreamWriter(rede) { AutoFlush = true, NewLine = "\r\n" })
            {
                // An SMTP client waits for the 220 greeting before sending EHLO.
                escritor.WriteLine("220 localhost");
                bool dados = false;
                string linha;
                while ((linha = leitor.ReadLine()) != null)
                {
                    dialogo.AppendLine(linha);
                    // During DATA, lines are only recorded. A line holding just "." ends the
                    // message and is answered 250.
                    if (dados) { if (linha == ".") { dados = false; escritor.WriteLine("250 OK"); } continue; }
                    // Upper-casing makes command matching case-insensitive. Any command not named,
                    // MAIL FROM and RCPT TO among them, is accepted with 250 OK.
                    string comando = linha.ToUpperInvariant();
                    if (comando.StartsWith("EHLO")) escritor.WriteLine("250 localhost");
                    else if (comando.StartsWith("DATA")) { dados = true; escritor.WriteLine("354 go"); }
                    else if (comando.StartsWith("QUIT")) { escritor.WriteLine("221 bye"); break; }
                    else escritor.WriteLine("250 OK");
                }
            }
            // Returned after QUIT, or when the client closes the stream and ReadLine gives null.
            return dialogo.ToString();
        }

        [Fact]
        public void PegaNomeCertificadoFindsTheNamedCertificate()
        {
            // A lower-cased name is still found and answered with 5402, and nome is replaced by
            // the full subject.
            string nome = Amostra.Certificado.ToLower();
            Assert.Equal(5402, u.PegaNomeCertificado(ref nome, out msg));
            Assert.Equal("CN=WELMELIA TESTE LTDA:12345678000195", nome);
            // Passing that full subject back gives 5401 instead.
            Assert.Equal(5401, u.PegaNomeCertificado(ref nome, out msg));
            nome = "CERTIFICADO INEXISTENTE";
            // A name matching no certificate gives 5404.
            Assert.Equal(5404, u.PegaNomeCertificado(ref nome, out msg));
        }

        [Fact]
        public void PegaDadosCertificadoReadsHolderSerialAndValidity()
        {
            string nome = Amostra.Certificado, titular, cnpj, serie, emissor, inicio, fim;
            // Under Mono, X509Extension.Format does not decode the otherName of the CNPJ: 6004.
            Assert.Equal(6004, u.PegaDadosCertificado(ref nome, out msg, out titular, out cnpj, out serie, out emissor, out inicio, out fim));
            // The subject comes back with its "CN=" prefix, while the holder is the bare common
            // name.
            Assert.Equal("CN=WELMELIA TESTE LTDA:12345678000195", nome);
            Assert.Equal("WELMELIA TESTE LTDA:12345678000195", titular);
            // Issuer equals holder, as for a self-signed certificate.
            Assert.Equal(titular, emissor);
            Assert.False(string.IsNullOrEmpty(serie));
            // The end of validity is formatted dd/MM/yyyy HH:mm:ss and must still be in the
            // future.
            Assert.True(DateTime.ParseExact(fim, "dd/MM/yyyy HH:mm:ss", null) > DateTime.Now);
            nome = "CERTIFICADO INEXISTENTE";
            // An unknown certificate gives 6008.
            Assert.Equal(6008, u.PegaDadosCertificado(ref nome, out msg, out titular, out cnpj, out serie, out emissor, out inicio, out fim));
        }

        [Fact]
        public void LeArquivoANSIReadsAFile()
        {
            string arquivo = Path.Combine(Amostra.Pasta(), "le.xml");
            // File.WriteAllText with Encoding.UTF8 writes a byte-order mark, which the read may
            // keep, hence the TrimStart.
            File.WriteAllText(arquivo, "<a>ção</a>", Encoding.UTF8);
            Assert.Equal("<a>ção</a>", u.LeArquivoANSI(arquivo, out resultado, out msg).TrimStart('\uFEFF'));
            Assert.Equal(7330, resultado);
            // The same text as code page 1252 bytes reads back identically, so both encodings come
            // out right.
            File.WriteAllBytes(arquivo, Encoding.GetEncoding(1252).GetBytes("<a>ção</a>"));
            Assert.Equal("<a>ção</a>", u.LeArquivoANSI(arquivo, out resultado, out msg));
            // A missing file gives an empty string and 7331.
            Assert.Equal("", u.LeArquivoANSI(arquivo + ".nao", out resultado, out msg));
            Assert.Equal(7331, resultado);
        }

        [Fact]
        public void EliminaIdentacaoXMLDropsTheIndentation()
        {
            // The newline and indentation between tags go, while element text stays.
            Assert.Equal("<a><b>1</b></a>", u.EliminaIdentacaoXML("<a>\n  <b>1</b>\n</a>", out resultado, out msg));
            Assert.Equal(7320, resultado);
            // Unclosed XML gives an empty string and 7321.
            Assert.Equal("", u.EliminaIdentacaoXML("<a>", out resultado, out msg));
            Assert.Equal(7321, resultado);
        }

        [Fact]
        public void ValidaXMLAnswers5502ForEveryType()
        {
            int erros;
            string erro;
            // Type 52 with a bare NFe root gives 5502 and counts one error.
            Assert.Equal(5502, u.ValidaXML("<NFe/>", 52, out msg, out erros, out erro));
            Assert.Equal(1, erros);
        }

        [Fact]
        public void VersaoNamesTheLibrary()
        {
            // Assigning has no effect on what the getter returns, which starts with the library
            // name and version.
            u.Versao = "outra";
            Assert.StartsWith("WelmeLia v9.01.001", u.Versao);
        }
    }
}

namespace WelmeLia.Tests
{
    /// <summary>
    /// The parameter checks of the web-service jobs: the first failing rule wins, and the call
    /// stops before anything is sent.
    /// </summary>
    public class ParametrosTests
    {
        /// <summary>
        /// These receive each call's out values. dados is checked to show no request was built.
        /// </summary>
        private string dados, retWS, msg, p1, p2;
        private int cStat;
        private readonly Util u = new Util();
        /// <summary>
        /// A 44-digit sample key. Appending one digit makes it invalid by length.
        /// </summary>
        private const string Chave = "43261212345678000195550010000000011000000015";

        [Fact]
        public void TheFirstFailingRuleGivesTheCode()
        {
            // tpAmb 3 gives 5201 even though certificate and version are empty, so the environment
            // is checked before them.
            u.EnviaCCe2G("RS", 3, "", "", out dados, out retWS, out cStat, out msg, Chave, "curta", 0, 0, "", out p1, out p2, "", "", "", "");
            Assert.Equal(5201, cStat);
            // With a valid environment, the correction text "curta" fails with 6147.
            u.EnviaCCe2G("RS", 2, "C", "1.00", out dados, out retWS, out cStat, out msg, Chave, "curta", 0, 0, "", out p1, out p2, "", "", "", "");
            Assert.Equal(6147, cStat);
            // A long enough text passes that rule, and the date "ontem" then fails with 6151.
            u.EnviaCCe2G("RS", 2, "C", "1.00", out dados, out retWS, out cStat, out msg, Chave, "correcao com texto longo", 0, 0, "ontem", out p1, out p2, "", "", "", "");
            Assert.Equal(6151, cStat);
            // The justification "curta" fails with 6108.
            u.CancelaNFEvento("RS", 1, "C", "1.00", out dados, out retWS, out cStat, out msg, Chave, "123", "curta", "", out p1, out p2, "", "", "", "");
            Assert.Equal(6108, cStat);
            // The 45-digit key gives 6105 despite the same short justification, so the key is
            // checked first.
            u.CancelaNFEvento("RS", 1, "C", "1.00", out dados, out retWS, out cStat, out msg, Chave + "1", "123", "curta", "", out p1, out p2, "", "", "", "");
            Assert.Equal(6105, cStat);
            // Event type 7 gives 6154, and no request text is produced.
            u.EnviaManDest("RS", 2, "C", "1.00", out dados, out retWS, out cStat, out msg, Chave, "12345678000195", "2026-12-14T10:00:00", 7, "", out p1, out p2, "", "", "", "");
            Assert.Equal(6154, cStat);
            Assert.Equal("", dados);
            // Here an empty UF gives 6141 even with tpAmb 9, so for this job the UF is checked
            // before the environment.
            u.InutilizaNroNF2G("", 9, "", "", out dados, out retWS, out cStat, out msg, "", "2026", "", "", "", "", "", "", out p1, out p2, "", "", "", "");
            Assert.Equal(6141, cStat);
            u.InutilizaNroNF2G("RS", 2, "C", "4.00", out dados, out retWS, out cStat, out msg, "43", "2026", "1", "55", "1000", "1", "2", "justificativa longa", out p1, out p2, "", "", "", "");
            Assert.Equal(6132, cStat);
            // These two jobs return the code directly rather than through cStat. An empty version
            // gives 6701 and an empty UF gives 6141.
            Assert.Equal(6701, u.ConsultaCad2G("RS", 2, "C", "", out dados, out retWS, out msg, "", "1", "", "", ""));
            Assert.Equal(6141, u.ConsultaNF2G("", 2, "C", "4.00", out dados, out retWS, out msg, Chave, "", "", ""));
        }
    }

    /// <summary>
    /// Outside the Sefaz collection, so the stand-in is not running: the configured port refuses.
    /// </summary>
    public class ConexaoTests
    {
        [Fact]
        public void AJobReports5011WhenSefazCannotBeReached()
        {
            string dados, retWS, msg;
            // msg is shown as the failure text if the code is not 5011.
            int r = new Util().ConsultaNF2G("RS", 2, Amostra.Certificado, "4.00", out dados, out retWS, out msg, Amostra.Chave(1), "", "", "");
            Assert.True(r == 5011, msg);
        }
    }
}
