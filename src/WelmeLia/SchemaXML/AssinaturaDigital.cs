using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace WelmeLia.SchemaXML
{
    /// <summary>
    /// Assinatura digital (XMLDSig envelopada, RSA-SHA1) de um XML da família NF-e.
    /// </summary>
    public class AssinaturaDigital
    {
        /// <summary>XML assinado (vazio quando a assinatura falha).</summary>
        public string XMLStringAssinado { get; private set; }

        /// <summary>Mensagem do resultado da assinatura.</summary>
        public string mensagemResultado { get; private set; }

        /// <summary>
        /// Assina a primeira tag de nome "tag" (infNFe, infEvento, infInut...) pelo seu atributo
        /// Id. O elemento Signature é acrescentado ao elemento pai da tag (NFe, evento,
        /// inutNFe...), depois dela.
        /// </summary>
        public Situacoes Assinar(string xml, string tag, X509Certificate2 certificado)
        {
            XMLStringAssinado = string.Empty;
            mensagemResultado = string.Empty;

            // Espaços entre as tags não são aceitos pela SEFAZ: são descartados na leitura; o
            // texto dos elementos fica como está.
            XmlDocument doc = new XmlDocument();
            doc.PreserveWhitespace = false;
            try
            {
                doc.LoadXml(xml);
            }
            catch (Exception ex)
            {
                mensagemResultado = string.Format("XML mal formado: {0}", ex.Message);
                return Situacoes.XMLInvalido;
            }

            XmlNodeList tags = doc.GetElementsByTagName(tag, "*");
            if (tags.Count == 0)
            {
                mensagemResultado = string.Format("A tag de assinatura {0} não existe no XML", tag);
                return Situacoes.XMLInvalido;
            }
            XmlElement elemento = (XmlElement)tags[0];
            string id = elemento.GetAttribute("Id");
            if (string.IsNullOrEmpty(id))
            {
                mensagemResultado = string.Format("A tag de assinatura {0} não tem o atributo Id", tag);
                return Situacoes.XMLInvalido;
            }

            try
            {
                SignedXml signedXml = new SignedXml(doc);
                signedXml.SigningKey = certificado.GetRSAPrivateKey();
                signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA1Url;

                Reference reference = new Reference("#" + id);
                reference.DigestMethod = SignedXml.XmlDsigSHA1Url;
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                reference.AddTransform(new XmlDsigC14NTransform());
                signedXml.AddReference(reference);

                KeyInfo keyInfo = new KeyInfo();
                keyInfo.AddClause(new KeyInfoX509Data(certificado));
                signedXml.KeyInfo = keyInfo;

                signedXml.ComputeSignature();

                elemento.ParentNode.AppendChild(doc.ImportNode(signedXml.GetXml(), true));
            }
            catch (Exception ex)
            {
                mensagemResultado = string.Format("Falha ao assinar a tag {0}: {1}", tag, ex.Message);
                return Situacoes.FalhaAssinatura;
            }

            XMLStringAssinado = doc.OuterXml;
            mensagemResultado = "XML assinado com sucesso";
            return Situacoes.Ok;
        }
    }
}
