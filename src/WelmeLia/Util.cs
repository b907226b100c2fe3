/*
 * Builds NF-e and NFC-e XML fragments as plain strings. Each method takes field values and returns
 * one element with its children, appended in a fixed order in a local StringBuilder; imposto310 is
 * the exception and delegates to impostoNT2015003. Larger elements take smaller ones as ready-made
 * string parameters: dup output goes into cobr, adi310 into DI310, obsCont into infAdic2G, PIS and
 * COFINS into impostoNT2015003, and product and tax strings into detalhe310. Inner fragments must
 * therefore be built before the element that wraps them. None of these methods reads the instance
 * fields; every value arrives through parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelmeLia.SchemaXML;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace WelmeLia
{
    [GuidAttribute("164719EC-26E2-42DC-9E9D-C2AE7092EB46")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public partial class Util : IUtil
    {
        private Dictionary<string, string[]> regras;
        /// <summary>
        /// Per-instance default enum values for model, environment and state code. Changing them
        /// does not affect any tag builder below, because those builders take every value through
        /// their own parameters.
        /// </summary>
        private TMod fMod = TMod.Item55;
        private TAmb fAmbiente = TAmb.Producao;
        private TCodUfIBGE fUF = TCodUfIBGE.MinasGerais;
        /// <summary>
        /// Certificate object and certificate name held per instance. The name starts as an empty
        /// string rather than null.
        /// </summary>
        private System.Security.Cryptography.X509Certificates.X509Certificate2 fCertificado;
        private string fNomeCertificado = string.Empty;

        #region Métodos

        /// <summary>
        /// Cria o grupo com a informação das parcelas, a serem informadas no layout de pagamento do sistema
        /// Grupo será preenchido em caso de operações não vista (Venda a prazo)
        /// </summary>
        /// <param name="_nfat"></param>
        /// <param name="_vOrig"></param>
        /// <param name="_vDesc"></param>
        /// <param name="_vLiq"></param>
        /// <param name="_dup"></param>
        /// <returns></returns>
        public string cobr(string _nfat, double _vOrig, double _vDesc, double _vLiq, string _dup)
        {
            // The fat group always holds nFat, vOrig and vLiq, with vDesc between the last two
            // when present. _dup is inserted as given after </fat>, so it can carry several dup()
            // results concatenated in installment order.
            StringBuilder xml = new StringBuilder();

            xml.Append("<cobr>");
            xml.Append("<fat>");
            xml.AppendFormat("<nFat>{0}</nFat>", _nfat);
            // Money values go to Double_To_String with 2 as the digit count. For example, vOrig
            // 150.5 is passed as (150.5, 2).
            xml.AppendFormat("<vOrig>{0}</vOrig>", Double_To_String(_vOrig, 2));

            // vDesc is left out only when the discount is exactly zero. Any other value, including
            // a negative one, is written.
            if (_vDesc != 0)
            {
                xml.AppendFormat("<vDesc>{0}</vDesc>", Double_To_String(_vDesc, 2));
            }

            xml.AppendFormat("<vLiq>{0}</vLiq>", Double_To_String(_vLiq, 2));
            xml.Append("</fat>");
            // A null or empty _dup appends nothing, which leaves cobr holding only the fat group.
            xml.Append(_dup);
            xml.Append("</cobr>");

            return xml.ToString();
        }

        /// <summary>
        /// Método para criar as parcelas com o String, definido no InterfazBD como Tag DUP
        /// </summary>
        /// <param name="_nDup"></param>
        /// <param name="_dVenc"></param>
        /// <param name="_vDup"></param>
        /// <returns></returns>
        public string dup(string _nDup, DateTime _dVenc, double _vDup)
        {
            // Builds one dup element per call. Several results can be concatenated and handed to
            // cobr as its _dup parameter.
            StringBuilder xml = new StringBuilder();

            xml.Append("<dup>");
            xml.AppendFormat("<nDup>{0}</nDup>", _nDup);
            // The custom pattern writes a four-digit year, a two-digit month and a two-digit day
            // joined by hyphens. The time-of-day part of _dVenc is dropped.
            xml.AppendFormat("<dVenc>{0:yyyy-MM-dd}</dVenc>", _dVenc);
            xml.AppendFormat("<vDup>{0}</vDup>", Double_To_String(_vDup, 2));
            xml.Append("</dup>");

            return xml.ToString();
        }

        /// <summary>
        /// Método para criar Tag de COFINS a ser enviado no XML
        /// CSTs tambem serão verificados na enção do Método (Geração do XML)
        /// </summary>
        /// <param name="_CST"></param>
        /// <param name="_vBC"></param>
        /// <param name="_pCOFINS"></param>
        /// <param name="_vCOFINS"></param>
        /// <param name="_qBCProd"></param>
        /// <param name="_vAliqProd"></param>
        /// <returns></returns>
        public string COFINS(string _CST, double _vBC, double _pCOFINS, double _vCOFINS, double _qBCProd, double _vAliqProd)
        {
            // A CST is matched by searching for "," + _CST inside these comma-prefixed lists, so
            // "03" is found as ",03" in CSTQtde. The lists are tried in the order Aliq, Qtde, NT,
            // Outros, and the first hit decides which group is built.
            string CSTAliq = ",01,02";
            string CSTQtde = ",03";
            string CSTNT = ",04,05,06,07,08,09";
            string CSTOutros = ",49,50,51,52,53,54,55,56,60,61,62,63,64,65,66,67,70,71,72,73,74,75,98,99";
            // Built once and reused by whichever branch runs, so the CST element always comes
            // first inside the chosen group.
            string tagCST = string.Format("<CST>{0}</CST>", _CST);

            StringBuilder xml = new StringBuilder();

            // A code found in none of the four lists still produces the outer COFINS wrapper, with
            // nothing inside it.
            xml.Append("<COFINS>");

            // This is the rate-based form: base, percentage and value, each passed with 2 digits.
            if (CSTAliq.Contains("," + _CST))
            {
                xml.Append("<COFINSAliq>");
                xml.Append(tagCST);
                xml.AppendFormat("<vBC>{0}</vBC>", Double_To_String(_vBC, 2));
                xml.AppendFormat("<pCOFINS>{0}</pCOFINS>", Double_To_String(_pCOFINS, 2));
                xml.AppendFormat("<vCOFINS>{0}</vCOFINS>", Double_To_String(_vCOFINS, 2));
                xml.Append("</COFINSAliq>");
            }
            else if (CSTQtde.Contains("," + _CST))
            {
                // This is the quantity-based form: quantity and per-unit rate are passed with 4
                // digits. The value uses the bool overload of Double_To_String instead of a digit
                // count.
                xml.Append("<COFINSQtde>");
                xml.Append(tagCST);
                xml.AppendFormat("<qBCProd>{0}</qBCProd>", Double_To_String(_qBCProd, 4));
                xml.AppendFormat("<vAliqProd>{0}</vAliqProd>", Double_To_String(_vAliqProd, 4));
                xml.AppendFormat("<vCOFINS>{0}</vCOFINS>", Double_To_String(_vCOFINS, true));
                xml.Append("</COFINSQtde>");
            }
            else if (CSTNT.Contains("," + _CST))
            {
                // Only the CST is written for these codes. The numeric parameters are ignored.
                xml.Append("<COFINSNT>");
                xml.Append(tagCST);
                xml.Append("</COFINSNT>");
            }
            else if (CSTOutros.Contains("," + _CST))
            {
                xml.Append("<COFINSOutr>");
                xml.Append(tagCST);

                // The form is chosen from the inputs. The percentage pair is used only when both
                // base and rate are positive; otherwise the quantity pair is used. For example,
                // vBC 100 with pCOFINS 0 falls to qBCProd and vAliqProd even though a base was
                // supplied.
                if (_vBC > 0 && _pCOFINS > 0)
                {
                    xml.AppendFormat("<vBC>{0}</vBC>", Double_To_String(_vBC, 2));
                    xml.AppendFormat("<pCOFINS>{0}</pCOFINS>", Double_To_String(_pCOFINS, 2));
                }
                else
                {
                    xml.AppendFormat("<qBCProd>{0}</qBCProd>", Double_To_String(_qBCProd, 4));
                    xml.AppendFormat("<vAliqProd>{0}</vAliqProd>", Double_To_String(_vAliqProd, 4));
                }
                // The value element closes COFINSOutr whichever pair was written above it.
                xml.AppendFormat("<vCOFINS>{0}</vCOFINS>", Double_To_String(_vCOFINS, true));
                xml.Append("</COFINSOutr>");
            }
            xml.Append("</COFINS>");

            return xml.ToString();
        }

        /// <summary>
        /// Método para criar Tag de PIS a ser enviado no XML
        /// CSTs tambem serão verificados na enção do Método (Geração do XML)
        /// </summary>
        /// <param name="_CST"></param>
        /// <param name="_vBC"></param>
        /// <param name="_pPIS"></param>
        /// <param name="_vPIS"></param>
        /// <param name="_qBCProd"></param>
        /// <param name="_vAliqProd"></param>
        /// <returns></returns>
        public string PIS(string _CST, double _vBC, double _pPIS, double _vPIS, double _qBCProd, double _vAliqProd)
        {
            // Uses the same four CST lists and branch order as COFINS, so the two taxes group a
            // given code the same way. Editing a list here changes only the PIS grouping.
            string CSTAliq = ",01,02";
            string CSTQtde = ",03";
            string CSTNT = ",04,05,06,07,08,09";
            string CSTOutros = ",49,50,51,52,53,54,55,56,60,61,62,63,64,65,66,67,70,71,72,73,74,75,98,99";

            // A null CST is treated as empty from here on, both in the CST element and in the list
            // lookups below.
            if (_CST == null)
            {
                _CST = string.Empty;
            }

            string tagCST = string.Format("<CST>{0}</CST>", _CST);

            StringBuilder xml = new StringBuilder();

            xml.Append("<PIS>");

            // The rate-based PIS group: base, percentage and value, each passed with 2 digits.
            if (CSTAliq.Contains("," + _CST))
            {
                xml.Append("<PISAliq>");
                xml.Append(tagCST);
                xml.AppendFormat("<vBC>{0}</vBC>", Double_To_String(_vBC, 2));
                xml.AppendFormat("<pPIS>{0}</pPIS>", Double_To_String(_pPIS, 2));
                xml.AppendFormat("<vPIS>{0}</vPIS>", Double_To_String(_vPIS, 2));
                xml.Append("</PISAliq>");
            }
            else if (CSTQtde.Contains("," + _CST))
            {
                // The quantity-based PIS group: quantity and rate with 4 digits, and the value
                // through the bool overload.
                xml.Append("<PISQtde>");
                xml.Append(tagCST);


                xml.AppendFormat("<qBCProd>{0}</qBCProd>", Double_To_String(_qBCProd, 4));
                xml.AppendFormat("<vAliqProd>{0}</vAliqProd>", Double_To_String(_vAliqProd, 4));
                xml.AppendFormat("<vPIS>{0}</vPIS>", Double_To_String(_vPIS, true));
                xml.Append("</PISQtde>");
            }
            else if (CSTNT.Contains("," + _CST))
            {
                // Only the CST is written; every numeric parameter is ignored for these codes.
                xml.Append("<PISNT>");
                xml.Append(tagCST);
                xml.Append("</PISNT>");
            }
            else if (CSTOutros.Contains("," + _CST))
            {
                xml.Append("<PISOutr>");
                xml.Append(tagCST);

                // Same choice as in COFINS. Base and percentage are written only when both are
                // positive; otherwise the quantity and rate pair is written. The vPIS element
                // follows in either case.
                if (_vBC > 0 && _pPIS > 0)
                {
                    xml.AppendFormat("<vBC>{0}</vBC>", Double_To_String(_vBC, 2));
                    xml.AppendFormat("<pPIS>{0}</pPIS>", Double_To_String(_pPIS, 2));
                }
                else
                {
                    xml.AppendFormat("<qBCProd>{0}</qBCProd>", Double_To_String(_qBCProd, 4));
                    xml.AppendFormat("<vAliqProd>{0}</vAliqProd>", Double_To_String(_vAliqProd, 4));
                }

                xml.AppendFormat("<vPIS>{0}</vPIS>", Double_To_String(_vPIS, true));
                xml.Append("</PISOutr>");
            }
            xml.Append("</PIS>");

            return xml.ToString();

        }

        /// <summary>
        /// desconsiderar para NFC-e
        /// Tag referente a Combustiveis do produto a ser enviado na NFe, com arquivo do XML da v3.1
        /// </summary>
        /// <param name="cProdANP"></param>
        /// <param name="pMixGN_Opc"></param>
        /// <param name="CODIF_Opc"></param>
        /// <param name="qTemp_Opc"></param>
        /// <param name="UFCons"></param>
        /// <param name="qBCProd_Opc"></param>
        /// <param name="vAliqProd_Opc"></param>
        /// <param name="vCIDE_Opc"></param>
        /// <returns></returns>
        public string comb310(string cProdANP, double pMixGN_Opc, string CODIF_Opc, double qTemp_Opc, string UFCons, double qBCProd_Opc, double vAliqProd_Opc, double vCIDE_Opc)
        {
            // Every element here is written no matter its value, including the whole CIDE group.
            // Parameters with the _Opc suffix still produce a tag when zero or empty, unlike in
            // comb400.
            StringBuilder xml = new StringBuilder();
            xml.Append("<comb>");

            xml.AppendFormat("<cProdANP>{0}</cProdANP>", cProdANP);

            // pMixGN gets 2 digits, while qTemp and the CIDE quantity and rate get 4. A null
            // string argument yields an empty element.
            xml.AppendFormat("<pMixGN>{0}</pMixGN>", Double_To_String(pMixGN_Opc, 2));
            xml.AppendFormat("<CODIF>{0}</CODIF>", CODIF_Opc);
            xml.AppendFormat("<qTemp>{0}</qTemp>", Double_To_String(qTemp_Opc, 4));
            xml.AppendFormat("<UFCons>{0}</UFCons>", UFCons);
            xml.Append("<CIDE>");
            xml.AppendFormat("<qBCProd>{0}</qBCProd>", Double_To_String(qBCProd_Opc, 4));
            xml.AppendFormat("<vAliqProd>{0}</vAliqProd>", Double_To_String(vAliqProd_Opc, 4));
            xml.AppendFormat("<vCIDE>{0}</vCIDE>", Double_To_String(vCIDE_Opc, 2));
            xml.Append("</CIDE>");

            xml.Append("</comb>");
            return xml.ToString();
        }

        /// <summary>
        /// desconsiderar para NFC-e
        /// Tag referente a Combustiveis do produto a ser enviado na NFe, com arquivo do XML da v4.0
        /// </summary>
        /// <param name="cProdANP"></param>
        /// <param name="descANP"></param>
        /// <param name="pGLP_Opc"></param>
        /// <param name="pGNn_Opc"></param>
        /// <param name="pGNi_Opc"></param>
        /// <param name="vPart_Opc"></param>
        /// <param name="CODIF_Opc"></param>
        /// <param name="qTemp_Opc"></param>
        /// <param name="UFCons"></param>
        /// <param name="qBCProd_Opc"></param>
        /// <param name="vAliqProd_Opc"></param>
        /// <param name="vCIDE_Opc"></param>
        /// <param name="encerrante_Opc"></param>
        /// <returns></returns>
        public string comb400(string cProdANP, string descANP, double pGLP_Opc, double pGNn_Opc, double pGNi_Opc, double vPart_Opc, string CODIF_Opc, double qTemp_Opc, string UFCons, double qBCProd_Opc, double vAliqProd_Opc, double vCIDE_Opc, string encerrante_Opc)
        {
            StringBuilder xml = new StringBuilder();
            // Normalising to empty lets the Trim call on CODIF_Opc further down run without
            // meeting null.
            if (CODIF_Opc == null)
                CODIF_Opc = "";

            xml.Append("<comb>");

            xml.AppendFormat("<cProdANP>{0}</cProdANP>", cProdANP);
            if (!string.IsNullOrEmpty(descANP))
                xml.AppendFormat("<descANP>{0}</descANP>", descANP);

            // Each percentage is passed with 4 digits and vPart with 2. Each is written only when
            // greater than zero, so a zero or negative value means the element is absent.
            if (pGLP_Opc > 0)
                xml.AppendFormat("<pGLP>{0}</pGLP>", Double_To_String(pGLP_Opc, 4));

            if (pGNn_Opc > 0)
                xml.AppendFormat("<pGNn>{0}</pGNn>", Double_To_String(pGNn_Opc, 4));

            if (pGNi_Opc > 0)
                xml.AppendFormat("<pGNi>{0}</pGNi>", Double_To_String(pGNi_Opc, 4));

            if (vPart_Opc > 0)
                xml.AppendFormat("<vPart>{0}</vPart>", Double_To_String(vPart_Opc, 2));

            // CODIF is written only if something other than '0' characters remains after zeros are
            // trimmed from both ends. For example, "000" is dropped, while "0012" is kept and
            // written untrimmed as "0012".
            if (!string.IsNullOrEmpty(CODIF_Opc.Trim(new char[] { '0' })))
                xml.AppendFormat("<CODIF>{0}</CODIF>", CODIF_Opc);

            if (qTemp_Opc > 0)
                xml.AppendFormat("<qTemp>{0}</qTemp>", Double_To_String(qTemp_Opc, 4));

            // UFCons is written unconditionally, even when empty or null.
            xml.AppendFormat("<UFCons>{0}</UFCons>", UFCons);

            // CIDE appears only when all three values are positive. The inner checks then always
            // pass, so the group holds all three elements or is absent entirely.
            if ((qBCProd_Opc > 0) && (vAliqProd_Opc > 0) && (vCIDE_Opc > 0))
            {
                xml.Append("<CIDE>");

                if (qBCProd_Opc > 0)
                    xml.AppendFormat("<qBCProd>{0}</qBCProd>", Double_To_String(qBCProd_Opc, 4));

                if (vAliqProd_Opc > 0)
                    xml.AppendFormat("<vAliqProd>{0}</vAliqProd>", Double_To_String(vAliqProd_Opc, 4));

                if (vCIDE_Opc > 0)
                    xml.AppendFormat("<vCIDE>{0}</vCIDE>", Double_To_String(vCIDE_Opc, 2));

                xml.Append("</CIDE>");
            }

            // A ready-made fragment inserted as given, last inside comb.
            if (!string.IsNullOrEmpty(encerrante_Opc))
                xml.Append(encerrante_Opc);

            xml.Append("</comb>");

            return xml.ToString();
        }

        /// <summary>
        /// Método para criar TAB da Tag Destinatário no Layout da v3.10
        /// Para NFC-e os parâmetros _CNPJ, _xNome e _indIEDest serão obrigatórios
        /// Para NFe apenas o _indIEDest será obrigatório
        /// </summary>
        /// <param name="_CNPJ"></param>
        /// <param name="_CPF"></param>
        /// <param name="_idEstrangeiro"></param>
        /// <param name="_xNome"></param>
        /// <param name="_xLgr"></param>
        /// <param name="_nro"></param>
        /// <param name="_xCpl"></param>
        /// <param name="_xBairro"></param>
        /// <param name="_cMun"></param>
        /// <param name="_xMun"></param>
        /// <param name="_UF"></param>
        /// <param name="_CEP"></param>
        /// <param name="_cPais"></param>
        /// <param name="_xPais"></param>
        /// <param name="_fone"></param>
        /// <param name="_indIEDest"></param>
        /// <param name="_IE"></param>
        /// <param name="_IESUF"></param>
        /// <param name="_IM"></param>
        /// <param name="_email"></param>
        /// <returns></returns>
        public string destinatario310(string _CNPJ, string _CPF, string _idEstrangeiro, string _xNome, string _xLgr, string _nro, string _xCpl, string _xBairro, string _cMun, string _xMun, string _UF, string _CEP, string _cPais, string _xPais, string _fone, string _indIEDest, string _IE, string _IESUF, string _IM, string _email)
        {
            StringBuilder xml = new StringBuilder();

            xml.Append("<dest>");

            // CNPJ takes precedence, then CPF; a foreign buyer with neither gets idEstrangeiro.
            // Otherwise CPF is written even if it is empty too.
            if (!string.IsNullOrEmpty(_CNPJ))
            {
                xml.AppendFormat("<CNPJ>{0}</CNPJ>", _CNPJ);
            }
            else if (string.IsNullOrEmpty(_CPF) && !string.IsNullOrEmpty(_idEstrangeiro))
            {
                xml.AppendFormat("<idEstrangeiro>{0}</idEstrangeiro>", _idEstrangeiro);
            }
            else
            {
                xml.AppendFormat("<CPF>{0}</CPF>", _CPF);
            }

            // Fields are trimmed when non-null, so whitespace-only values become empty and count
            // as absent in the address test below. xNome is trimmed too but is always written.
            if (_xNome != null)
            {
                _xNome = _xNome.Trim();
            }
            if (_xLgr != null)
            {
                _xLgr = _xLgr.Trim();
            }
            if (_nro != null)
            {
                _nro = _nro.Trim();
            }
            if (_xCpl != null)
            {
                _xCpl = _xCpl.Trim();
            }
            if (_xBairro != null)
            {
                _xBairro = _xBairro.Trim();
            }
            if (_cMun != null)
            {
                _cMun = _cMun.Trim();
            }
            if (_xMun != null)
            {
                _xMun = _xMun.Trim();
            }
            if (_UF != null)
            {
                _UF = _UF.Trim();
            }
            if (_CEP != null)
            {
                _CEP = _CEP.Trim();
            }
            if (_cPais != null)
            {
                _cPais = _cPais.Trim();
            }
            if (_xPais != null)
            {
                _xPais = _xPais.Trim();
            }
            if (_fone != null)
            {
                _fone = _fone.Trim();
            }
            if (_xLgr != null)
            {
                _xLgr = _xLgr.Trim();
            }

            // Always written; a null name gives an empty element.
            xml.AppendFormat("<xNome>{0}</xNome>", _xNome);

            // enderDest appears if any one address or phone field is non-empty after trimming.
            // Once it appears, xLgr, nro, xBairro, cMun, xMun and UF are written even if empty,
            // while xCpl, CEP, cPais, xPais and fone each appear only when non-empty.
            if (!string.IsNullOrEmpty(_xLgr) ||
                !string.IsNullOrEmpty(_nro) ||
                !string.IsNullOrEmpty(_xCpl) ||
                !string.IsNullOrEmpty(_xBairro) ||
                !string.IsNullOrEmpty(_cMun) ||
                !string.IsNullOrEmpty(_xMun) ||
                !string.IsNullOrEmpty(_UF) ||
                !string.IsNullOrEmpty(_CEP) ||
                !string.IsNullOrEmpty(_cPais) ||
                !string.IsNullOrEmpty(_xPais) ||
                !string.IsNullOrEmpty(_fone))
            {
                xml.Append("<enderDest>");

                xml.AppendFormat("<xLgr>{0}</xLgr>", _xLgr);
                xml.AppendFormat("<nro>{0}</nro>", _nro);
                if (!string.IsNullOrEmpty(_xCpl))
                {
                    xml.AppendFormat("<xCpl>{0}</xCpl>", _xCpl);
                }
                xml.AppendFormat("<xBairro>{0}</xBairro>", _xBairro);
                xml.AppendFormat("<cMun>{0}</cMun>", _cMun);
                xml.AppendFormat("<xMun>{0}</xMun>", _xMun);
                xml.AppendFormat("<UF>{0}</UF>", _UF);
                if (!string.IsNullOrEmpty(_CEP))
                {
                    // Left-pads with zeros to eight characters, so "1234567" becomes "01234567". A
                    // value of eight or more characters is kept unchanged.
                    xml.AppendFormat("<CEP>{0}</CEP>", _CEP.PadLeft(8, '0'));
                }
                if (!string.IsNullOrEmpty(_cPais))
                {
                    xml.AppendFormat("<cPais>{0}</cPais>", _cPais);
                }
                if (!string.IsNullOrEmpty(_xPais))
                {
                    xml.AppendFormat("<xPais>{0}</xPais>", _xPais);
                }
                if (!string.IsNullOrEmpty(_fone))
                {
                    xml.AppendFormat("<fone>{0}</fone>", _fone);
                }

                xml.Append("</enderDest>");
            }

            // indIEDest is written unconditionally. IE follows only when non-empty, and email
            // after that.
            xml.AppendFormat("<indIEDest>{0}</indIEDest>", _indIEDest);

            if (!string.IsNullOrEmpty(_IE))
            {
                xml.AppendFormat("<IE>{0}</IE>", _IE);
            }
            // Trimming first means an email made only of spaces is treated as absent and omitted.
            if (_email != null)
            {
                _email = _email.Trim();
            }
            if (!string.IsNullOrEmpty(_email))
            {
                xml.AppendFormat("<email>{0}</email>", _email);
            }

            xml.Append("</dest>");

            return xml.ToString();

        }

        /// <summary>
        /// Método para criar TAG de Imposto no layout v3.10
        /// com a NT 2015.003 aplicada
        /// </summary>
        /// <param name="_vTotTrib"></param>
        /// <param name="_icms"></param>
        /// <param name="_ipi"></param>
        /// <param name="_ii"></param>
        /// <param name="_pis"></param>
        /// <param name="_pisst"></param>
        /// <param name="_cofins"></param>
        /// <param name="_cofinsst"></param>
        /// <param name="_issqn"></param>
        /// <param name="_icmsUFDest"></param>
        /// <returns></returns>
        public string impostoNT2015003(double _vTotTrib, string _icms, string _ipi, string _ii, string _pis, string _pisst, string _cofins, string _cofinsst, string _issqn, string _icmsUFDest)
        {
            // Wraps ready-made tax group strings, such as those from PIS and COFINS, in imposto.
            // Each group is included only when non-empty, so an element with every input empty is
            // just the bare imposto wrapper.
            StringBuilder xml = new StringBuilder();

            xml.Append("<imposto>");

            // Written only when positive. ToString("0.00") runs in the current culture and any
            // comma is then replaced by a dot, so 12.5 becomes "12.50" whether the culture uses a
            // dot or a comma as decimal mark.
            if (_vTotTrib > 0)
            {
                xml.AppendFormat("<vTotTrib>{0}</vTotTrib>", _vTotTrib.ToString("0.00").Replace(",", "."));
            }
            // The fragments are appended verbatim in this fixed order: ICMS, IPI, II, ISSQN, PIS,
            // PISST, COFINS, COFINSST, ICMSUFDest. Reordering these blocks changes the element
            // order of the output.
            if (!string.IsNullOrEmpty(_icms))
            {
                xml.Append(_icms);
            }
            if (!string.IsNullOrEmpty(_ipi))
            {
                xml.Append(_ipi);
            }
            if (!string.IsNullOrEmpty(_ii))
            {
                xml.Append(_ii);
            }
            if (!string.IsNullOrEmpty(_issqn))
            {
                xml.Append(_issqn);
            }
            if (!string.IsNullOrEmpty(_pis))
            {
                xml.Append(_pis);
            }
            if (!string.IsNullOrEmpty(_pisst))
            {
                xml.Append(_pisst);
            }
            if (!string.IsNullOrEmpty(_cofins))
            {
                xml.Append(_cofins);
            }
            if (!string.IsNullOrEmpty(_cofinsst))
            {
                xml.Append(_cofinsst);
            }
            if (!string.IsNullOrEmpty(_icmsUFDest))
            {
                xml.Append(_icmsUFDest);
            }

            xml.Append("</imposto>");

            return xml.ToString();
        }

        /// <summary>
        /// Método para criar TAG de Imposto no layout v3.10 com o método impostoNT2015003
        /// </summary>
        /// <param name="_vTotTrib"></param>
        /// <param name="_icms"></param>
        /// <param name="_ipi"></param>
        /// <param name="_ii"></param>
        /// <param name="_pis"></param>
        /// <param name="_pisst"></param>
        /// <param name="_cofins"></param>
        /// <param name="_cofinsst"></param>
        /// <param name="_issqn"></param>
        /// <returns></returns>
        public string imposto310(double _vTotTrib, string _icms, string _ipi, string _ii, string _pis, string _pisst, string _cofins, string _cofinsst, string _issqn)
        {
            // Passes an empty ICMSUFDest, so output from this method never contains that group.
            // Otherwise it matches impostoNT2015003 exactly.
            return impostoNT2015003(_vTotTrib, _icms, _ipi, _ii, _pis, _pisst, _cofins, _cofinsst, _issqn, "");
        }

        /// <summary>
        /// Método criar TAG de Detalhamento do Produto na Nota - Layout do XML da NFe v3.10
        /// Desconsiderar para NFC-e
        /// </summary>
        /// <param name="_nItem"></param>
        /// <param name="_produto"></param>
        /// <param name="_imposto"></param>
        /// <param name="_infAdProd_Opc"></param>
        /// <param name="_pDevol_Opc"></param>
        /// <param name="_vIPIDevol_Opc"></param>
        /// <returns></returns>
        public string detalhe310(int _nItem, string _produto, string _imposto, string _infAdProd_Opc, double _pDevol_Opc, double _vIPIDevol_Opc)
        {
            // nItem becomes the attribute of det. _produto and _imposto are inserted as given, in
            // that order, right after the opening tag.
            StringBuilder xml = new StringBuilder();

            xml.AppendFormat("<det nItem=\"{0}\">", _nItem);
            xml.Append(_produto);
            xml.Append(_imposto);

            // impostoDevol appears when either value is positive. Both inner values are then
            // written, so a zero pDevol is emitted alongside a positive vIPIDevol, and the
            // reverse.
            if (_pDevol_Opc > 0 || _vIPIDevol_Opc > 0)
            {
                xml.Append("<impostoDevol>");
                xml.AppendFormat("<pDevol>{0}</pDevol>", Double_To_String(_pDevol_Opc, 2));
                xml.Append("<IPI>");
                xml.AppendFormat("<vIPIDevol>{0}</vIPIDevol>", Double_To_String(_vIPIDevol_Opc, 2));
                xml.Append("</IPI>");
                xml.Append("</impostoDevol>");
            }

            // infAdProd comes last before </det>, after any impostoDevol group.
            if (!string.IsNullOrEmpty(_infAdProd_Opc))
            {
                xml.AppendFormat("<infAdProd>{0}</infAdProd>", _infAdProd_Opc);
            }

            xml.Append("</det>");

            return xml.ToString();
        }

        /// <summary>
        /// Método criar TAG com informações adicionais da NFe - XML NFe v2G
        /// </summary>
        /// <param name="_infAdFisco"></param>
        /// <param name="_infCpl"></param>
        /// <param name="_obsCont"></param>
        /// <param name="_obsFisco"></param>
        /// <param name="_procRef"></param>
        /// <returns></returns>
        public string infAdic2G(string _infAdFisco, string _infCpl, string _obsCont, string _obsFisco, string _procRef)
        {
            // Parts are collected in a list so that infAdic is emitted only if at least one part
            // exists. With all inputs empty, the method returns an empty string rather than an
            // empty element.
            StringBuilder xml = new StringBuilder();
            List<string> componente = new List<string>();

            // infAdFisco and infCpl are wrapped and trimmed here. obsCont, obsFisco and procRef
            // arrive as ready-made fragments, such as obsCont() output, and are added untouched.
            if (!string.IsNullOrEmpty(_infAdFisco)) componente.Add(string.Format("<infAdFisco>{0}</infAdFisco>", _infAdFisco.Trim()));

            if (!string.IsNullOrEmpty(_infCpl)) componente.Add(string.Format("<infCpl>{0}</infCpl>", _infCpl.Trim()));

            if (!string.IsNullOrEmpty(_obsCont)) componente.Add(_obsCont);

            if (!string.IsNullOrEmpty(_obsFisco)) componente.Add(_obsFisco);

            if (!string.IsNullOrEmpty(_procRef)) componente.Add(_procRef);

            if (componente.Count > 0)
            {
                xml.Append("<infAdic>");

                // Joining with an empty separator concatenates the parts in the order they were
                // added: infAdFisco, infCpl, obsCont, obsFisco, procRef.
                xml.Append(string.Join("", componente.ToArray()));

                xml.Append("</infAdic>");
            }

            return xml.ToString();
        }

        /// <summary>
        /// Método para criar TAG de observação do contribuinte da NFe
        /// </summary>
        /// <param name="xCampo"></param>
        /// <param name="xTexto"></param>
        /// <returns></returns>
        public string obsCont(string xCampo, string xTexto)
        {
            // Both values are trimmed when non-null. xCampo goes into an attribute and xTexto into
            // a child element, and both are written even when empty.
            StringBuilder xml = new StringBuilder();

            if (xCampo != null)
            {
                xCampo = xCampo.Trim();
            }

            if (xTexto != null)
            {
                xTexto = xTexto.Trim();
            }

            xml.AppendFormat("<obsCont xCampo=\"{0}\">", xCampo);
            xml.AppendFormat("<xTexto>{0}</xTexto>", xTexto);
            xml.Append("</obsCont>");

            return xml.ToString();
        }

        /// <summary>
        /// Método criar TAG de Declaração de Importação no XML NFe Layout v3.10
        /// </summary>
        /// <param name="nDI"></param>
        /// <param name="dDi"></param>
        /// <param name="xLocDesemb"></param>
        /// <param name="UFDesemb"></param>
        /// <param name="dDesemb"></param>
        /// <param name="tpViaTransp"></param>
        /// <param name="vAFRMM_Opc"></param>
        /// <param name="tpIntermedio"></param>
        /// <param name="CNPJ_Opc"></param>
        /// <param name="UFTerceiro_Opc"></param>
        /// <param name="cExportador"></param>
        /// <param name="adi"></param>
        /// <returns></returns>
        public string DI310(string nDI, string dDi, string xLocDesemb, string UFDesemb, string dDesemb, int tpViaTransp, double vAFRMM_Opc, int tpIntermedio, string CNPJ_Opc, string UFTerceiro_Opc, string cExportador, string adi)
        {
            // Required fields are written unconditionally in the order shown. The two int
            // parameters use default integer formatting, and the date strings are inserted exactly
            // as given.
            StringBuilder xml = new StringBuilder();

            xml.Append("<DI>");

            xml.AppendFormat("<nDI>{0}</nDI>", nDI);
            xml.AppendFormat("<dDI>{0}</dDI>", dDi);
            xml.AppendFormat("<xLocDesemb>{0}</xLocDesemb>", xLocDesemb);
            xml.AppendFormat("<UFDesemb>{0}</UFDesemb>", UFDesemb);
            xml.AppendFormat("<dDesemb>{0}</dDesemb>", dDesemb);
            xml.AppendFormat("<tpViaTransp>{0}</tpViaTransp>", tpViaTransp);

            // vAFRMM is left out only when it is exactly zero.
            if (vAFRMM_Opc != 0)
            {
                xml.AppendFormat("<vAFRMM>{0}</vAFRMM>", Double_To_String(vAFRMM_Opc, 2));
            }

            xml.AppendFormat("<tpIntermedio>{0}</tpIntermedio>", tpIntermedio);

            // CNPJ and UFTerceiro each appear only when non-empty. cExportador is always written
            // after them.
            if (!string.IsNullOrEmpty(CNPJ_Opc))
            {
                xml.AppendFormat("<CNPJ>{0}</CNPJ>", CNPJ_Opc);
            }

            if (!string.IsNullOrEmpty(UFTerceiro_Opc))
            {
                xml.AppendFormat("<UFTerceiro>{0}</UFTerceiro>", UFTerceiro_Opc);
            }

            xml.AppendFormat("<cExportador>{0}</cExportador>", cExportador);

            // A ready-made fragment that can hold several adi310 results concatenated. It is
            // inserted as given before </DI>.
            if (!string.IsNullOrEmpty(adi))
            {
                xml.Append(adi);
            }

            xml.Append("</DI>");

            return xml.ToString();
        }

        /// <summary>
        /// Método criar TAG de Adicão de Declaração de Importação
        /// </summary>
        /// <param name="nAdicao"></param>
        /// <param name="nSeqAdic"></param>
        /// <param name="cFabricante"></param>
        /// <param name="vDescDI_Opc"></param>
        /// <param name="nDraw_Opc"></param>
        /// <returns></returns>
        public string adi310(int nAdicao, int nSeqAdic, string cFabricante, double vDescDI_Opc, string nDraw_Opc)
        {
            // vDescDI is always written, even at zero. It uses the same "0.00" plus comma-to-dot
            // formatting as vTotTrib rather than Double_To_String. nDraw is added only when
            // non-empty.
            StringBuilder xml = new StringBuilder();

            xml.Append("<adi>");
            xml.AppendFormat("<nAdicao>{0}</nAdicao>", nAdicao);
            xml.AppendFormat("<nSeqAdic>{0}</nSeqAdic>", nSeqAdic);
            xml.AppendFormat("<cFabricante>{0}</cFabricante>", cFabricante);
            xml.AppendFormat("<vDescDI>{0}</vDescDI>", vDescDI_Opc.ToString("0.00").Replace(",", "."));

            if (!string.IsNullOrEmpty(nDraw_Opc))
            {
                xml.AppendFormat("<nDraw>{0}</nDraw>", nDraw_Opc);
            }

            xml.Append("</adi>");

            return xml.ToString();
        }

        /// <summary>
        /// Método para criar TAG NFref
        /// </summary>
        /// <param name="_mod"></param>
        /// <param name="_nECF"></param>
        /// <param name="_nCOO"></param>
        /// <returns></returns>
        public string ECFRef(string _mod, int _nECF, int _nCOO)
        {
            // Wraps a single refECF in its own NFref, so each call yields a complete NFref
            // element. Several references need several calls whose results are concatenated.
            StringBuilder xml = new StringBuilder();

            xml.Append("<NFref>");
            xml.Append("<refECF>");
            xml.AppendFormat("<mod>{0}</mod>", _mod);
            xml.AppendFormat("<nECF>{0}</nECF>", _nECF);
            xml.AppendFormat("<nCOO>{0}</nCOO>", _nCOO);
            xml.Append("</refECF>");
            xml.Append("</NFref>");

            return xml.ToString();
        }

        /// <summary>
        /// Método para criar TAG emit - XML NFe v2G
        /// </summary>
        /// <param name="_CNPJ"></param>
        /// <param name="_CPF"></param>
        /// <param name="_xNome"></param>
        /// <param name="_xFant"></param>
        /// <param name="_xLgr"></param>
        /// <param name="_nro"></param>
        /// <param name="_xCpl"></param>
        /// <param name="_xBairro"></param>
        /// <param name="_cMun"></param>
        /// <param name="_xMun"></param>
        /// <param name="_UF"></param>
        /// <param name="_CEP"></param>
        /// <param name="_cPais"></param>
        /// <param name="_xPais"></param>
        /// <param name="_fone"></param>
        /// <param name="_IE"></param>
        /// <param name="_IEST"></param>
        /// <param name="_IM"></param>
        /// <param name="_CNAE"></param>
        /// <param name="_CRT"></param>
        /// <returns></returns>
        public string emitente2G(string _CNPJ, string _CPF, string _xNome, string _xFant, string _xLgr, string _nro, string _xCpl, string _xBairro, string _cMun, string _xMun, string _UF, string _CEP, string _cPais, string _xPais, string _fone, string _IE, string _IEST, string _IM, string _CNAE, string _CRT)
        {
            // Only xLgr, xNome, xFant, nro, CEP, xCpl and xBairro are trimmed. The remaining text
            // parameters are written exactly as given.
            StringBuilder xml = new StringBuilder();

            if (_xLgr != null)
            {
                _xLgr = _xLgr.Trim();
            }
            if (_xNome != null)
            {
                _xNome = _xNome.Trim();
            }
            if (_xFant != null)
            {
                _xFant = _xFant.Trim();
            }
            if (_nro != null)
            {
                _nro = _nro.Trim();
            }
            if (_CEP != null)
            {
                _CEP = _CEP.Trim();
            }
            if (_xCpl != null)
            {
                _xCpl = _xCpl.Trim();
            }
            if (_xBairro != null)
            {
                _xBairro = _xBairro.Trim();
            }

            xml.Append("<emit>");

            // CNPJ wins when non-empty; otherwise CPF is written even if it is empty too. Unlike
            // dest, there is no foreign-id branch here.
            if (!string.IsNullOrEmpty(_CNPJ))
            {
                xml.AppendFormat("<CNPJ>{0}</CNPJ>", _CNPJ);
            }
            else
            {
                xml.AppendFormat("<CPF>{0}</CPF>", _CPF);
            }

            xml.AppendFormat("<xNome>{0}</xNome>", _xNome);

            if (!string.IsNullOrEmpty(_xFant))
            {
                xml.AppendFormat("<xFant>{0}</xFant>", _xFant);
            }

            // enderEmit is always written, unlike enderDest. xCpl and xBairro are optional inside
            // it, while xLgr, nro, cMun, xMun and UF always appear.
            xml.Append("<enderEmit>");
            xml.AppendFormat("<xLgr>{0}</xLgr>", _xLgr);
            xml.AppendFormat("<nro>{0}</nro>", _nro);
            if (!string.IsNullOrEmpty(_xCpl))
            {
                xml.AppendFormat("<xCpl>{0}</xCpl>", _xCpl);
            }
            if (!string.IsNullOrEmpty(_xBairro))
            {
                xml.AppendFormat("<xBairro>{0}</xBairro>", _xBairro);
            }
            xml.AppendFormat("<cMun>{0}</cMun>", _cMun);
            xml.AppendFormat("<xMun>{0}</xMun>", _xMun);
            xml.AppendFormat("<UF>{0}</UF>", _UF);

            if (!string.IsNullOrEmpty(_CEP))
            {
                // Same zero padding as in destinatario310: a short CEP is left-padded to eight
                // characters, and a longer one is kept.
                xml.AppendFormat("<CEP>{0}</CEP>", _CEP.PadLeft(8, '0'));
            }
            if (!string.IsNullOrEmpty(_cPais))
            {
                xml.AppendFormat("<cPais>{0}</cPais>", _cPais);
            }
            if (!string.IsNullOrEmpty(_xPais))
            {
                xml.AppendFormat("<xPais>{0}</xPais>", _xPais);
            }
            if (!string.IsNullOrEmpty(_fone))
            {
                xml.AppendFormat("<fone>{0}</fone>", _fone);
            }
            xml.Append("</enderEmit>");

            if (!string.IsNullOrEmpty(_IE))
            {
                xml.AppendFormat("<IE>{0}</IE>", _IE);
            }
            if (!string.IsNullOrEmpty(_IEST))
            {
                xml.AppendFormat("<IEST>{0}</IEST>", _IEST);
            }
            // IM and CNAE are written as a pair only when both are non-empty. Either one supplied
            // alone is dropped.
            if (!string.IsNullOrEmpty(_IM) && !string.IsNullOrEmpty(_CNAE))
            {
                xml.AppendFormat("<IM>{0}</IM>", _IM);
                xml.AppendFormat("<CNAE>{0}</CNAE>", _CNAE);
            }

            // CRT is written unconditionally as the last child of emit, after the optional IE,
            // IEST and IM/CNAE elements.
            xml.AppendFormat("<CRT>{0}</CRT>", _CRT);
            xml.Append("</emit>");

            return xml.ToString();
        }

        #endregion
    }
}
