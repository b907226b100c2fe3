/*
 * Runs each SEFAZ job of Util end to end against the loopback service of the Sefaz collection. A
 * helper authorizes a fresh NF-e numbered by Amostra; tests then query, cancel, correct, manifest,
 * void numbers and fetch documents for that key, asserting the service's cStat and the returned
 * XML. The helpers write into shared fields (dados, retWS, cStat, resultado, protocolo,
 * dhProtocolo, assinada), so each assertion reads the output of the call just before it. Sharing
 * the "Sefaz" collection keeps these tests from running in parallel with each other.
 */
using System;
using System.Security.Cryptography.Xml;
using System.Xml;
using Xunit;

namespace WelmeLia.Tests
{
    /// <summary>
    /// The jobs that call SEFAZ, each run from Util against the SEFAZ stand-in on loopback.
    /// </summary>
    [Collection("Sefaz")]
    public class WebServiceTests
    {
        /// <summary>
        /// A CNPJ that is neither emitter nor recipient of the sample notes. The service refuses it
        /// with 593 as manifest author and 259 as a registry query.
        /// </summary>
        private const string CNPJOutro = "55666777000199";
        private string dados, retWS, resultado, protocolo, dhProtocolo, assinada;
        private int cStat;

        /// <summary>
        /// Authorizes a new NF-e (or NFC-e) and returns its nfeProc, key and protocol.
        /// </summary>
        private string Autoriza(out string chave, out string nProt, string modelo = "55", int tpAmb = 2)
        {
            // Besides the nfeProc, key and protocol, the call leaves the signed message in
            // assinada, which the repeated-key test resends.
            string proc = new Util().EnviaNFSincrono("RS", Amostra.NFe(Amostra.ProximoNumero(), out chave, modelo, tpAmb), Amostra.Certificado, "4.00",
                out dados, out retWS, out cStat, out resultado, out nProt, out dhProtocolo, out assinada, "", "", "", "");
            // Authorization must give 100. resultado is shown as the failure text.
            Assert.True(cStat == 100, resultado);
            return proc;
        }

        private int Consulta(string chave, int tpAmb = 2)
        {
            return new Util().ConsultaNF2G("RS", tpAmb, Amostra.Certificado, "4.00", out dados, out retWS, out resultado, chave, "", "", "");
        }

        private string Cancela(string chave, string nProt, int tpAmb = 2)
        {
            // Events use version "1.00" where NF-e jobs use "4.00". The out protocol and date land
            // in the shared protocolo and dhProtocolo.
            return new Util().CancelaNFEvento("RS", tpAmb, Amostra.Certificado, "1.00", out dados, out retWS, out cStat, out resultado, chave, nProt,
                "Cancelamento por erro de digitacao", "", out protocolo, out dhProtocolo, "", "", "", "");
        }

        private string Inutiliza(string modelo, int inicio, int fim, int tpAmb = 2)
        {
            string dProt;
            // Voids numbers inicio to fim of series 1 for the emitter, UF 43 and year 2026.
            return new Util().InutilizaNroNF2G("RS", tpAmb, Amostra.Certificado, "4.00", out dados, out retWS, out cStat, out resultado, "43", "2026", Amostra.CNPJEmitente, modelo, "1",
                inicio.ToString(), fim.ToString(), "Numeracao pulada por falha do sistema", out protocolo, out dProt, "", "", "", "");
        }

        private string Manifesta(string chave, string autor, int tpEvento, int tpAmb = 2)
        {
            return new Util().EnviaManDest("RS", tpAmb, Amostra.Certificado, "1.00", out dados, out retWS, out cStat, out resultado, chave, autor, "2026-12-14T10:00:00",
                tpEvento, "", out protocolo, out dhProtocolo, "", "", "", "");
        }

        private string DistNSU(int tpAmb, out int qtde)
        {
            string verAplic, dhResp, ultNSU, maxNSU;
            return new Util().distNSU("RS", tpAmb, Amostra.Certificado, "1.01", out dados, out retWS, out cStat, out resultado, Amostra.CNPJDestinatario, "43", "",
                out verAplic, out dhResp, out ultNSU, out maxNSU, out qtde, "", "", "", "");
        }

        private static bool AssinaturaValida(XmlElement elemento)
        {
            // Copying the element into its own document, with whitespace kept, lets its Id
            // reference resolve within that document.
            XmlDocument doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(elemento.OuterXml);
            SignedXml sx = new SignedXml(doc);
            sx.LoadXml((XmlElement)doc.GetElementsByTagName("Signature", "http://www.w3.org/2000/09/xmldsig#")[0]);
            return sx.CheckSignature();
        }

        [Fact]
        public void EnviaNFSincronoSignsSendsAndReturnsNfeProc()
        {
            string chave, nProt;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Autoriza(out chave, out nProt));
            Assert.Equal("nfeProc", doc.DocumentElement.LocalName);
            // Protocol numbers have 15 characters.
            Assert.Equal(15, nProt.Length);
            Assert.Equal(nProt, doc.GetElementsByTagName("nProt")[0].InnerText);
            Assert.True(AssinaturaValida((XmlElement)doc.GetElementsByTagName("NFe")[0]));
        }

        [Fact]
        public void EnviaNFSincronoGetsTheRefusalOfARepeatedKeyAndOfAChangedMessage()
        {
            string chave, nProt;
            Autoriza(out chave, out nProt);
            // Resending the already authorized message gives 204. The call also rewrites assinada
            // with the message it sent.
            new Util().EnviaNFSincrono("RS", assinada, Amostra.Certificado, "4.00", out dados, out retWS, out cStat, out resultado, out protocolo, out dhProtocolo, out assinada, "", "", "", "");
            Assert.Equal(204, cStat);

            // natOp is changed after signing, so the signature no longer matches the content. The
            // service answers 297 and no nfeProc is returned.
            string alterada = assinada.Replace("<natOp>VENDA</natOp>", "<natOp>DEVOLUCAO</natOp>");
            Assert.Equal("", new Util().EnviaNFSincrono("RS", alterada, Amostra.Certificado, "4.00", out dados, out retWS, out cStat, out resultado, out protocolo, out dhProtocolo, out assinada, "", "", "", ""));
            Assert.Equal(297, cStat);
        }

        [Fact]
        public void ConsultaNF2GReadsTheStateOfAKey()
        {
            string chave, nProt;
            Autoriza(out chave, out nProt);
            Assert.Equal(100, Consulta(chave));
            Assert.Contains(nProt, retWS);
            // A key never authorized answers 217.
            Assert.Equal(217, Consulta(Amostra.Chave(Amostra.ProximoNumero())));
            // One instance looks up the certificate that each call names.
            Util mesma = new Util();
            Assert.Equal(100, mesma.ConsultaNF2G("RS", 2, Amostra.Certificado, "4.00", out dados, out retWS, out resultado, chave, "", "", ""));
            // On the same instance, an unknown certificate gives 999 for a query, where
            // EnviaNFSincrono gives 5405.
            Assert.Equal(999, mesma.ConsultaNF2G("RS", 2, "CERTIFICADO INEXISTENTE", "4.00", out dados, out retWS, out resultado, chave, "", "", ""));
        }

        [Fact]
        public void CancelaNFEventoCancelsOnlyWithTheAuthorizationProtocol()
        {
            string chave, nProt;
            Autoriza(out chave, out nProt);
            // A protocol other than the authorization's is refused with 222.
            Cancela(chave, "143260000000000");
            Assert.Equal(222, cStat);
            string proc = Cancela(chave, nProt);
            Assert.True(cStat == 135, resultado);
            Assert.StartsWith("<?xml", proc);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(proc);
            Assert.Equal("procEventoNFe", doc.DocumentElement.LocalName);
            XmlElement retEvento = (XmlElement)doc.GetElementsByTagName("retEvento")[0];
            // The out protocol and date are those of the retEvento inside the returned
            // procEventoNFe.
            Assert.Equal(retEvento.GetElementsByTagName("nProt")[0].InnerText, protocolo);
            Assert.Equal(retEvento.GetElementsByTagName("dhRegEvento")[0].InnerText, dhProtocolo);
            Assert.StartsWith("<?xml", retWS);
            Assert.Contains("<retEnvEvento", retWS);
            // After cancelling, the query for the key answers 101.
            Assert.Equal(101, Consulta(chave));
        }

        [Fact]
        public void EnviaCCe2GRegistersACorrectionLetterOncePerSequence()
        {
            string chave, nProt, nroProt, dhProt;
            Autoriza(out chave, out nProt);
            // The correction text contains accents, and the sequence number is 1.
            string proc = new Util().EnviaCCe2G("RS", 2, Amostra.Certificado, "1.00", out dados, out retWS, out cStat, out resultado, chave, "Endereço do destinatário é Rua C, 300",
                0, 1, "2026-12-14T10:00:00", out nroProt, out dhProt, "", "", "", "");
            Assert.True(cStat == 135, resultado);
            Assert.Equal(15, nroProt.Length);
            // The accents come back stripped to plain letters in xCorrecao, and the fixed
            // conditions-of-use text is added.
            Assert.Contains("<xCorrecao>Endereco do destinatario e Rua C, 300</xCorrecao>", proc);
            Assert.Contains("<xCondUso>A Carta de Correcao e disciplinada", proc);
            // A second correction with the same sequence number 1 is refused with 573.
            new Util().EnviaCCe2G("RS", 2, Amostra.Certificado, "1.00", out dados, out retWS, out cStat, out resultado, chave, "Outra correcao do mesmo numero",
                0, 1, "2026-12-14T10:00:00", out nroProt, out dhProt, "", "", "", "");
            Assert.Equal(573, cStat);
        }

        [Fact]
        public void EnviaManDestIsAcceptedFromTheRecipientOnly()
        {
            string chave, nProt;
            Autoriza(out chave, out nProt);
            // Event type 1 is sent as tpEvento 210210 to body 91.
            string proc = Manifesta(chave, Amostra.CNPJDestinatario, 1);
            Assert.True(cStat == 135, resultado);
            Assert.Contains("<tpEvento>210210</tpEvento>", proc);
            Assert.Contains("<cOrgao>91</cOrgao>", proc);
            Assert.Contains("<retEnvEvento", retWS);
            Assert.Contains(protocolo, retWS);
            // The same key manifested by a CNPJ that is not the recipient gets 593.
            Manifesta(chave, CNPJOutro, 0);
            Assert.Equal(593, cStat);
        }

        [Fact]
        public void InutilizaNroNF2GVoidsAFreeRangeOnly()
        {
            string chave, nProt;
            Autoriza(out chave, out nProt);
            // Characters 25 to 33 of the key are the nine-digit number, after UF 2, year-month 4,
            // CNPJ 14, model 2 and series 3.
            int usado = int.Parse(chave.Substring(25, 9));
            // A range holding an authorized number is refused with 241.
            Inutiliza("55", usado, usado + 1);
            Assert.Equal(241, cStat);
            // A number never used, so its range of one can be voided with 102.
            int livre = Amostra.ProximoNumero();
            string ret = Inutiliza("55", livre, livre);
            Assert.True(cStat == 102, resultado);
            Assert.Equal(15, protocolo.Length);
            Assert.Contains(">102</cStat>", ret);
        }

        [Fact]
        public void ConsultaCad2GFindsTheEmitterOfAnAuthorizedNFe()
        {
            string chave, nProt;
            Autoriza(out chave, out nProt);
            Assert.Equal(111, new Util().ConsultaCad2G("RS", 2, Amostra.Certificado, "2.00", out dados, out retWS, out resultado, "1", Amostra.CNPJEmitente, "", "", ""));
            Assert.StartsWith("<retConsCad", retWS);
            Assert.Contains("<xNome>WELMELIA TESTE LTDA</xNome>", retWS);
            Assert.Equal(259, new Util().ConsultaCad2G("RS", 2, Amostra.Certificado, "2.00", out dados, out retWS, out resultado, "1", CNPJOutro, "", "", ""));
        }

        [Fact]
        public void DistNSUListsTheDocumentsOfTheRecipient()
        {
            string chave, nProt;
            Autoriza(out chave, out nProt);
            int qtde;
            string docs = DistNSU(2, out qtde);
            Assert.True(cStat == 138, resultado);
            Assert.True(qtde > 0);
            // One document per line, separated by Environment.NewLine. Each line starts with its
            // NSU and carries the schema name after '|' with the XML.
            string[] linhas = docs.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal(qtde, linhas.Length);
            Assert.Contains(linhas, l => l.StartsWith("0000000000") && l.Contains("|procNFe_v4.00.xsd") && l.Contains("<nfeProc") && l.Contains(chave));
        }

        [Fact]
        public void ConsChNFeReturnsTheDocumentOfAKey()
        {
            string chave, nProt, verAplic, nsu, schema;
            Autoriza(out chave, out nProt);
            // Asks as the authorized CNPJ for the document of the key, and gets its NSU and schema
            // name.
            string doc = new Util().consChNFe("RS", 2, Amostra.Certificado, "1.01", out dados, out retWS, out cStat, out resultado, Amostra.CNPJAutorizado, chave,
                out verAplic, out nsu, out schema, "", "", "", "");
            Assert.True(cStat == 138, resultado);
            Assert.Equal("procNFe_v4.00.xsd", schema);
            Assert.Equal(15, nsu.Length);
            Assert.StartsWith("<nfeProc", doc);
            Assert.Contains(nProt, doc);
        }

        /// <summary>
        /// Model and environment pick the client: each combination reaches the stand-in.
        /// </summary>
        [Theory]
        [InlineData("55", 1)]
        [InlineData("65", 1)]
        [InlineData("65", 2)]
        public void EveryModelAndEnvironmentReachesItsServices(string modelo, int tpAmb)
        {
            // Each row authorizes, queries, cancels and voids within its own model and
            // environment.
            string chave, nProt;
            Autoriza(out chave, out nProt, modelo, tpAmb);
            Assert.Equal(100, Consulta(chave, tpAmb));
            Cancela(chave, nProt, tpAmb);
            Assert.True(cStat == 135, resultado);
            int livre = Amostra.ProximoNumero();
            Inutiliza(modelo, livre, livre, tpAmb);
            Assert.True(cStat == 102, resultado);
            // Only model 55 then takes a new authorization, since the first key is already
            // cancelled, for manifesting and distribution.
            if (modelo == "55")
            {
                Autoriza(out chave, out nProt, modelo, tpAmb);
                Manifesta(chave, Amostra.CNPJDestinatario, 3, tpAmb);
                // Event type 3 is refused with 6109, while type 2 from the same recipient is
                // accepted.
                Assert.Equal(6109, cStat);
                Manifesta(chave, Amostra.CNPJDestinatario, 2, tpAmb);
                Assert.True(cStat == 135, resultado);
                int qtde;
                Assert.Contains(chave, DistNSU(tpAmb, out qtde));
            }
        }
    }
}
