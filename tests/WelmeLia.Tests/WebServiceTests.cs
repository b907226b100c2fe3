using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography.Xml;
using System.Text;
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
        private string dados, retWS, resultado, protocolo, dhProtocolo, assinada;
        private int cStat;

        /// <summary>
        /// Authorizes a new NF-e (or NFC-e) and returns its key and protocol.
        /// </summary>
        private string Autoriza(out string chave, out string nProt, string modelo = "55")
        {
            string proc = new Util().EnviaNFSincrono("RS", Amostra.NFe(Amostra.ProximoNumero(), out chave, modelo), Amostra.Certificado, "4.00",
                out dados, out retWS, out cStat, out resultado, out nProt, out dhProtocolo, out assinada, "", "", "", "");
            Assert.True(cStat == 100, resultado);
            return proc;
        }

        private static bool AssinaturaValida(XmlElement elemento)
        {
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
            string proc = Autoriza(out chave, out nProt);
            Assert.Equal(15, nProt.Length);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(proc);
            Assert.Equal("nfeProc", doc.DocumentElement.LocalName);
            Assert.Equal(nProt, doc.GetElementsByTagName("nProt")[0].InnerText);
            Assert.True(AssinaturaValida((XmlElement)doc.GetElementsByTagName("NFe")[0]));
            Assert.Contains("<enviNFe", dados);
            Assert.Contains("<idLote>", dados);
        }
    }
}
