using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace WelmeLia.SchemaXML
{
    /// <summary>
    /// Validação de um XML contra um arquivo XSD.
    /// </summary>
    public class ValidaXML
    {
        private readonly List<string> erros = new List<string>();

        /// <summary>Erros encontrados na última validação.</summary>
        public string[] Erros
        {
            get { return erros.ToArray(); }
        }

        /// <summary>
        /// true quando o XML atende ao Schema de xsdPath; senão false, com os erros em Erros (um
        /// XML mal formado ou um Schema que não pode ser lido também é um erro).
        /// </summary>
        public bool Validar(string xml, string xsdPath)
        {
            erros.Clear();

            XmlSchemaSet schemas = new XmlSchemaSet();
            try
            {
                schemas.Add(null, xsdPath);
                schemas.Compile();
            }
            catch (Exception ex)
            {
                erros.Add(string.Format("Falha ao ler o Schema XML [{0}]: {1}", xsdPath, ex.Message));
                return false;
            }

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.Schemas = schemas;
            settings.ValidationEventHandler += delegate(object sender, ValidationEventArgs e)
            {
                if (e.Severity == XmlSeverityType.Error)
                    erros.Add(string.Format("Linha {0}, posição {1}: {2}", e.Exception.LineNumber, e.Exception.LinePosition, e.Message));
            };

            try
            {
                using (XmlReader reader = XmlReader.Create(new StringReader(xml ?? string.Empty), settings))
                {
                    bool raiz = true;
                    while (reader.Read())
                    {
                        // Um elemento raiz que o Schema não declara seria só um aviso: é um erro.
                        if (raiz && reader.NodeType == XmlNodeType.Element)
                        {
                            raiz = false;
                            if (!schemas.GlobalElements.Contains(new XmlQualifiedName(reader.LocalName, reader.NamespaceURI)))
                                erros.Add(string.Format("O elemento {{{0}}}{1} não é declarado no Schema XML", reader.NamespaceURI, reader.LocalName));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                erros.Add(string.Format("XML mal formado: {0}", ex.Message));
            }

            return erros.Count == 0;
        }
    }
}
