// Stand-in for the SEFAZ web services (NF-e/NFC-e 4.00), used by the tests and the example.
// This file: the records kept in memory while it runs, the access-key and signature checks,
// and small XML helpers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

namespace Sefaz
{
    /// <summary>An authorized NF-e/NFC-e and what happened to it.</summary>
    internal class Nota
    {
        public string Chave, TpAmb, NFeXml, ProtNFe, NProt, DestTag, DestDoc;
        public bool Cancelada;
        public int UltSeqCCe;
        public HashSet<string> Manifestacoes = new HashSet<string>();   // tpEvento|nSeqEvento
        public List<string> Interessados = new List<string>();          // CNPJ/CPF of dest and autXML
        public List<string> ProcEventos = new List<string>();           // procEventoNFe, without xmlns
        public string CNPJ { get { return Chave.Substring(6, 14); } }
        public string Mod { get { return Chave.Substring(20, 2); } }
        public int Serie { get { return int.Parse(Chave.Substring(22, 3)); } }
        public long NNF { get { return long.Parse(Chave.Substring(25, 9)); } }
    }

    internal class Inutilizacao
    {
        public string TpAmb, CNPJ, Mod;
        public int Serie;
        public long Ini, Fin;
    }

    internal class Contribuinte
    {
        public string UF, IE, DocTag, Doc, XNome, XLgr, Nro, XCpl, XBairro, CMun, XMun, CEP;
    }

    internal class DocDist
    {
        public long NSU;
        public string Schema, Zip, Chave;
    }

    internal static class Estado
    {
        public static readonly object Trava = new object();
        /// <summary>
        /// Records live only in these static collections, so every authorization, event and
        /// inutilização is lost when the process ends, unlike the real SEFAZ, which keeps them.
        /// </summary>
        public static readonly Dictionary<string, Nota> Notas = new Dictionary<string, Nota>();          // tpAmb|chave
        public static readonly List<Inutilizacao> Inutilizacoes = new List<Inutilizacao>();
        public static readonly Dictionary<string, Contribuinte> Cadastro = new Dictionary<string, Contribuinte>(); // UF|doc|IE
        public static readonly Dictionary<string, List<DocDist>> Dist = new Dictionary<string, List<DocDist>>(); // tpAmb|doc
        static long contador;

        /// <summary>15 digits: "1" + cUF(2) + yy(2) + counter(10).</summary>
        public static string NovoProtocolo(string cUF)
        {
            contador++;
            string uf = (cUF ?? "").Length == 2 ? cUF : "43";
            return "1" + uf + DateTime.Now.ToString("yy") + contador.ToString("D10");
        }

        public static Nota Nota(string tpAmb, string chave)
        {
            Nota n;
            return Notas.TryGetValue(tpAmb + "|" + chave, out n) ? n : null;
        }

        /// <summary>Gives the document that party's next NSU.</summary>
        public static void Distribuir(string tpAmb, string doc, string schema, string xml, string chave)
        {
            List<DocDist> lista;
            if (!Dist.TryGetValue(tpAmb + "|" + doc, out lista))
                Dist[tpAmb + "|" + doc] = lista = new List<DocDist>();
            var ms = new MemoryStream();
            using (var gz = new GZipStream(ms, CompressionMode.Compress, true))
            {
                byte[] b = new UTF8Encoding(false).GetBytes(xml);
                gz.Write(b, 0, b.Length);
            }
            lista.Add(new DocDist { NSU = lista.Count + 1, Schema = schema, Zip = Convert.ToBase64String(ms.ToArray()), Chave = chave });
        }
    }

    internal static class Chave
    {
        public static bool SoDigitos(string s)
        {
            if (string.IsNullOrEmpty(s)) return false;
            foreach (char c in s) if (c < '0' || c > '9') return false;
            return true;
        }

        /// <summary>Modulo 11, weights 2..9 from the right.</summary>
        public static int Dv(string s)
        {
            int soma = 0, peso = 2;
            for (int i = s.Length - 1; i >= 0; i--)
            {
                soma += (s[i] - '0') * peso;
                peso = peso == 9 ? 2 : peso + 1;
            }
            int r = soma % 11;
            return r < 2 ? 0 : 11 - r;
        }

        public static bool Valida(string ch)
        {
            return ch != null && ch.Length == 44 && SoDigitos(ch) && Dv(ch.Substring(0, 43)) == ch[43] - '0';
        }
    }

    internal static class Assinatura
    {
        /// <summary>Checks the enveloped signature of elemento (NFe, evento, inutNFe) over its child nomeInf.</summary>
        public static bool Confere(XmlElement elemento, string nomeInf, out string digVal)
        {
            digVal = null;
            try
            {
                var doc = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
                doc.LoadXml(elemento.OuterXml);
                XmlElement inf = Xml.Filho(doc.DocumentElement, nomeInf);
                XmlElement sig = Xml.Filho(doc.DocumentElement, "Signature", Xml.NsDsig);
                if (sig == null) return false;
                var dv = sig.GetElementsByTagName("DigestValue", Xml.NsDsig);
                if (dv.Count > 0) digVal = dv[0].InnerText;
                if (inf == null || inf.GetAttribute("Id") == "") return false;
                var sx = new SignedXml(doc);
                sx.LoadXml(sig);
                if (sx.SignedInfo.References.Count != 1 || ((Reference)sx.SignedInfo.References[0]).Uri != "#" + inf.GetAttribute("Id"))
                    return false;
                var cert = sig.GetElementsByTagName("X509Certificate", Xml.NsDsig);
                if (cert.Count == 0) return false;
                // verifySignatureOnly is true, so only the signature is checked against the
                // certificate embedded in the message. The real SEFAZ also rejects a certificate
                // that is expired or not issued under ICP-Brasil.
                return sx.CheckSignature(new X509Certificate2(Convert.FromBase64String(cert[0].InnerText.Trim())), true);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    internal static class Xml
    {
        public const string NsNFe = "http://www.portalfiscal.inf.br/nfe";
        public const string NsDsig = "http://www.w3.org/2000/09/xmldsig#";
        public const string VerAplic = "STANDIN-1.0";

        public static XmlElement Filho(XmlElement pai, string nome, string ns = NsNFe)
        {
            if (pai == null) return null;
            foreach (XmlNode n in pai.ChildNodes)
                if (n is XmlElement && n.LocalName == nome && n.NamespaceURI == ns) return (XmlElement)n;
            return null;
        }

        public static List<XmlElement> Filhos(XmlElement pai, string nome)
        {
            var l = new List<XmlElement>();
            if (pai != null)
                foreach (XmlNode n in pai.ChildNodes)
                    if (n is XmlElement && n.LocalName == nome && n.NamespaceURI == NsNFe) l.Add((XmlElement)n);
            return l;
        }

        /// <summary>Text of the element at the path below pai, or null.</summary>
        public static string Txt(XmlElement pai, params string[] caminho)
        {
            XmlElement e = pai;
            foreach (string c in caminho) e = Filho(e, c);
            return e == null ? null : e.InnerText;
        }

        public static string Esc(string s)
        {
            return s.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }

        /// <summary>&lt;nome&gt;valor&lt;/nome&gt;, or nothing when valor is null or empty.</summary>
        public static string E(string nome, string valor)
        {
            return string.IsNullOrEmpty(valor) ? "" : "<" + nome + ">" + Esc(valor) + "</" + nome + ">";
        }

        public static string Raiz(string nome, string versao)
        {
            return "<" + nome + " versao=\"" + Esc(versao ?? "") + "\" xmlns=\"" + NsNFe + "\">";
        }

        /// <summary>Brasília time, yyyy-MM-ddTHH:mm:sszzz.</summary>
        public static string Agora()
        {
            return DateTimeOffset.UtcNow.ToOffset(TimeSpan.FromHours(-3)).ToString("yyyy-MM-dd'T'HH:mm:sszzz", CultureInfo.InvariantCulture);
        }

        public static string Nsu(long n)
        {
            return n.ToString("D15");
        }
    }
}
