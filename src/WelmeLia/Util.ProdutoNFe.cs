/*
 * Builds NF-e XML fragments as plain strings with StringBuilder: the IPI and ISSQN tax groups of
 * an item, the delivery address, referenced-document and download-authorization entries, the
 * product line, the totals and the outer NFe envelope. No method keeps state or calls another
 * shown method. The caller composes the document by building child fragments first and passing
 * them as strings to the parent builders: ICMSTot into total, DI or rastro into produto400, and
 * every section into NFe310. Parameters ending in _Opc are written only when non-empty or greater
 * than zero, while most others are written even when empty. String values go into the markup as
 * given, apart from the trimming and padding noted below.
 */
using System;
using System.Linq;
using System.Text;
using System.Web.Services;

namespace WelmeLia
{
    public partial class Util : IUtil
    {

        /// <summary>
        /// Older IPI builder that picks its group mainly by CST, except that any positive pIPI
        /// takes the first branch whatever the CST is. Each branch repeats cEnq and, in all but the
        /// CST 51 branch, the optional CNPJProd before its group. CST is compared exactly, with no
        /// trimming, so " 50" or null falls through to the final branch.
        /// </summary>
        public string IPI400_Antigo(string CNPJProd, string cSelo, double qSelo, string cEnq, string CST, double vBC, double pIPI, double vIPI, double qUnid, double vUnid) 
        {
            StringBuilder xIPI = new StringBuilder();

            // An empty or null cEnq is replaced by "999", so the cEnq element is never written
            // empty.
            if (string.IsNullOrEmpty(cEnq))
            {
                cEnq = "999";
            }

            // CNPJProd counts as absent when it is null or holds only zeros after trimming. For
            // example, "0000" becomes "" after Replace, and the empty value later suppresses the
            // CNPJProd element.
            if ((CNPJProd == null) || string.IsNullOrEmpty(CNPJProd.Trim().Replace("0", "")))
            {
                CNPJProd = "";
            }
            else 
            {
                // Shorter values are left-padded to 14 characters, so "12345678000" becomes
                // "00012345678000". Longer values pass through unchanged.
                CNPJProd = CNPJProd.PadLeft(14, '0');
            }

            xIPI.Append("<IPI>");
            // Rate-based case: vBC, pIPI and vIPI are written inside IPITrib with the caller's
            // CST, and cSelo, qSelo, qUnid and vUnid are ignored.
            if (pIPI > 0) 
            {

                xIPI.AppendFormat("<cEnq>{0}</cEnq>", cEnq);
                if (!string.IsNullOrEmpty(CNPJProd))
                {
                    xIPI.AppendFormat("<CNPJProd>{0}</CNPJProd>", CNPJProd);
                }
                xIPI.Append("<IPITrib>");
                xIPI.AppendFormat("<CST>{0}</CST>", CST);
                xIPI.AppendFormat("<vBC>{0}</vBC>", Double_To_String(vBC, 2));
                xIPI.AppendFormat("<pIPI>{0}</pIPI>", Double_To_String(pIPI, 4));
                xIPI.AppendFormat("<vIPI>{0}</vIPI>", Double_To_String(vIPI, 2));
                xIPI.Append("</IPITrib>");

            } 
            else if (CST == "50")
            {
                
                xIPI.AppendFormat("<cEnq>{0}</cEnq>", cEnq);
                if (!string.IsNullOrEmpty(CNPJProd))
                {
                    xIPI.AppendFormat("<CNPJProd>{0}</CNPJProd>", CNPJProd);
                }
                // Only the CST 50 branch writes cSelo and qSelo, and it writes them even when they
                // are empty or zero.
                xIPI.AppendFormat("<cSelo>{0}</cSelo>", cSelo);
                xIPI.AppendFormat("<qSelo>{0}</qSelo>", Double_To_String(qSelo, 0));
                // Here the tax is unit-based: qUnid and vUnid, passed to Double_To_String with 4,
                // take the place of vBC and pIPI.
                xIPI.Append("<IPITrib>");
                xIPI.AppendFormat("<CST>{0}</CST>", CST);
                xIPI.AppendFormat("<qUnid>{0}</qUnid>", Double_To_String(qUnid, 4));
                xIPI.AppendFormat("<vUnid>{0}</vUnid>", Double_To_String(vUnid, 4));
                xIPI.AppendFormat("<vIPI>{0}</vIPI>", Double_To_String(vIPI, 2));
                xIPI.Append("</IPITrib>");

            }
            else if(CST == "53")
            {

                xIPI.AppendFormat("<cEnq>{0}</cEnq>", cEnq);
                if (!string.IsNullOrEmpty(CNPJProd))
                {
                    xIPI.AppendFormat("<CNPJProd>{0}</CNPJProd>", CNPJProd);
                }
                // CST 53 is written as IPINT with only the CST, and the amount arguments are
                // ignored.
                xIPI.Append("<IPINT>");
                xIPI.AppendFormat("<CST>{0}</CST>", CST);
                xIPI.Append("</IPINT>");

            }
            else if (CST == "51")
            {

                // Unlike the neighbouring branches, CST 51 writes cEnq but never CNPJProd, even
                // when one was supplied.
                xIPI.AppendFormat("<cEnq>{0}</cEnq>", cEnq);
                xIPI.Append("<IPINT>");
                xIPI.AppendFormat("<CST>{0}</CST>", CST);
                xIPI.Append("</IPINT>");

            }
            else if (CST == "99")
            {

                xIPI.AppendFormat("<cEnq>{0}</cEnq>", cEnq);
                if (!string.IsNullOrEmpty(CNPJProd))
                {
                    xIPI.AppendFormat("<CNPJProd>{0}</CNPJProd>", CNPJProd);
                }
                // CST 99 without a positive pIPI gets the same unit-based IPITrib as CST 50, but
                // without the seal fields.
                xIPI.Append("<IPITrib>");
                xIPI.AppendFormat("<CST>{0}</CST>", CST);
                xIPI.AppendFormat("<qUnid>{0}</qUnid>", Double_To_String(qUnid, 4));
                xIPI.AppendFormat("<vUnid>{0}</vUnid>", Double_To_String(vUnid, 4));
                xIPI.AppendFormat("<vIPI>{0}</vIPI>", Double_To_String(vIPI, 2));
                xIPI.Append("</IPITrib>");

            }
            else if (CST == "03")
            {

                xIPI.AppendFormat("<cEnq>{0}</cEnq>", cEnq);
                if (!string.IsNullOrEmpty(CNPJProd))
                {
                    xIPI.AppendFormat("<CNPJProd>{0}</CNPJProd>", CNPJProd);
                }
                // Same output shape as the CST 53 branch.
                xIPI.Append("<IPINT>");
                xIPI.AppendFormat("<CST>{0}</CST>", CST);
                xIPI.Append("</IPINT>");

            }
            else
            {
                xIPI.AppendFormat("<cEnq>{0}</cEnq>", cEnq);
                if (!string.IsNullOrEmpty(CNPJProd))
                {
                    xIPI.AppendFormat("<CNPJProd>{0}</CNPJProd>", CNPJProd);
                }
                // Any other CST lands here, including null, which AppendFormat writes as an empty
                // CST element. The IPINT group may then also carry qUnid and vIPI when they are
                // positive.
                xIPI.Append("<IPINT>");
                xIPI.AppendFormat("<CST>{0}</CST>", CST);
                if (qUnid > 0)
                {
                    xIPI.AppendFormat("<qUnid>{0}</qUnid>", Double_To_String(qUnid, 4));
                }
                if (pIPI > 0 && vUnid > 0)
                {
                    xIPI.AppendFormat("<vUnid>{0}</vUnid>", Double_To_String(vUnid, 4));
                }
                if (vIPI > 0)
                {
                    xIPI.AppendFormat("<vIPI>{0}</vIPI>", Double_To_String(vIPI, 2));
                }
                xIPI.Append("</IPINT>");

            }
            xIPI.Append("</IPI>");

            return xIPI.ToString();
        
        }

        /// <summary>
        /// Layout 4.00 IPI builder. Unlike IPI400_Antigo, the group is chosen only by the CST lists
        /// and never by pIPI, and the header fields come first in a fixed order: CNPJProd, cSelo,
        /// qSelo, cEnq. A CST found in neither list yields an IPI element that holds only those
        /// header fields.
        /// </summary>
        public string IPI400(string CNPJProd, string cSelo, double qSelo, string cEnq, string CST, double vBC, double pIPI, double vIPI, double qUnid, double vUnid)
        {
            // Comma-prefixed lists are searched with "," + CST. The comma ties a match to the
            // start of an entry, so "50" finds ",50"; an empty CST matches neither list. CST1
            // lists the taxed codes and CST2 the non-taxed codes.
            string CST1 = ",00,49,50,99";
            string CST2 = ",01,02,03,04,05,51,52,53,54,55";
            StringBuilder xIPI = new StringBuilder();

            // Null becomes empty and surrounding spaces are removed, so " 50 " is matched as "50".
            if (CST == null) { CST = string.Empty; }
            CST = CST.Trim();

            if (string.IsNullOrEmpty(cEnq))
            {
                cEnq = "999";
            }

            if ((CNPJProd == null) || string.IsNullOrEmpty(CNPJProd.Trim().Replace("0", "")))
            {
                CNPJProd = "";
            }
            else
            {
                CNPJProd = CNPJProd.PadLeft(14, '0');
            }

            xIPI.Append("<IPI>");
            // The header fields are written once, ahead of any group, and each is dropped on its
            // own terms: CNPJProd when it was cleared above, cSelo when empty, and qSelo when not
            // positive.
            if (!string.IsNullOrEmpty(CNPJProd))
            {
                xIPI.AppendFormat("<CNPJProd>{0}</CNPJProd>", CNPJProd);
            }
            if (!string.IsNullOrEmpty(cSelo))
            {
                xIPI.AppendFormat("<cSelo>{0}</cSelo>", cSelo);
            }
            if (qSelo > 0)
            {
                xIPI.AppendFormat("<qSelo>{0}</qSelo>", Double_To_String(qSelo, 0));
            }
            // cEnq is always present, as "999" when none was given.
            xIPI.AppendFormat("<cEnq>{0}</cEnq>", cEnq);

            // Because Contains matches any substring, a one-character CST also matches; "0" finds
            // ",00" and is treated as taxed. CST1 is tested first, so it decides for any code that
            // both lists would accept.
            if (CST.Length > 0 && CST1.Contains("," + CST))
            {
                xIPI.Append("<IPITrib>");
                xIPI.AppendFormat("<CST>{0}</CST>", CST);
                // The rate-based form needs both vBC and pIPI to be positive. Otherwise the
                // unit-based pair is written, even when it is zero; for example, vBC 100 with pIPI
                // 0 writes qUnid and vUnid, not vBC.
                if (vBC > 0 && pIPI > 0)
                {
                    xIPI.AppendFormat("<vBC>{0}</vBC>", Double_To_String(vBC, 2));
                    xIPI.AppendFormat("<pIPI>{0}</pIPI>", Double_To_String(pIPI, 4));
                }
                else
                {
                    xIPI.AppendFormat("<qUnid>{0}</qUnid>", Double_To_String(qUnid, 4));
                    xIPI.AppendFormat("<vUnid>{0}</vUnid>", Double_To_String(vUnid, 4));
                }
                // vIPI is written in both the rate-based and the unit-based form.
                xIPI.AppendFormat("<vIPI>{0}</vIPI>", Double_To_String(vIPI, 2));
                xIPI.Append("</IPITrib>");

            }
            else if (CST.Length > 0 && CST2.Contains("," + CST))
            {
                // Non-taxed codes carry only the CST, and vBC, pIPI, vIPI, qUnid and vUnid are
                // ignored.
                xIPI.Append("<IPINT>");
                xIPI.AppendFormat("<CST>{0}</CST>", CST);
                xIPI.Append("</IPINT>");
            }

            xIPI.Append("</IPI>");

            return xIPI.ToString();

        }

        /// <summary>
        /// Builds the ISSQN group of an item. The first five values and indIncentivo are written
        /// every time, as empty elements when their strings are null or empty. The numeric
        /// optionals appear only when greater than zero, and the string optionals, indISS included,
        /// only when non-empty.
        /// </summary>
        public string ISSQN310(double vBC, double vAliq, double vISSQN, 
            string cMunFG, string cListServ, 
            double vDeducao_Opc, double vOutro_Opc, double vDescIncond_Opc, double vDescCond_Opc, double vISSRet_Opc, string indISS,
            string cServico_Opc, string cMun_Opc, string cPais_Opc, string nProcesso_Opc, string indIncentivo)
        {

            StringBuilder xISSQN = new StringBuilder();

            xISSQN.Append("<ISSQN>");

            xISSQN.AppendFormat("<vBC>{0}</vBC>", Double_To_String(vBC, 2));
            xISSQN.AppendFormat("<vAliq>{0}</vAliq>", Double_To_String(vAliq, 2));
            xISSQN.AppendFormat("<vISSQN>{0}</vISSQN>", Double_To_String(vISSQN, 2));
            xISSQN.AppendFormat("<cMunFG>{0}</cMunFG>", cMunFG);
            xISSQN.AppendFormat("<cListServ>{0}</cListServ>", cListServ);

            // Zero or negative deductions, discounts and withheld amounts are all left out rather
            // than written as zero.
            if (vDeducao_Opc>0)
            {
                xISSQN.AppendFormat("<vDeducao>{0}</vDeducao>", Double_To_String(vDeducao_Opc, 2));
            }

            if (vOutro_Opc > 0)
            {
                xISSQN.AppendFormat("<vOutro>{0}</vOutro>", Double_To_String(vOutro_Opc, 2));
            }

            if (vDescIncond_Opc > 0)
            {
                xISSQN.AppendFormat("<vDescIncond>{0}</vDescIncond>", Double_To_String(vDescIncond_Opc, 2));
            }

            if (vDescCond_Opc > 0)
            {
                xISSQN.AppendFormat("<vDescCond>{0}</vDescCond>", Double_To_String(vDescCond_Opc, 2));
            }

            if (vISSRet_Opc > 0)
            {
                xISSQN.AppendFormat("<vISSRet>{0}</vISSRet>", Double_To_String(vISSRet_Opc, 2));
            }

            // indISS has no _Opc suffix but is still skipped when null or empty.
            if (!string.IsNullOrEmpty(indISS))
            {
                xISSQN.AppendFormat("<indISS>{0}</indISS>", indISS);
            }

            if (!string.IsNullOrEmpty(cServico_Opc))
            {
                xISSQN.AppendFormat("<cServico>{0}</cServico>", cServico_Opc);
            }

            if (!string.IsNullOrEmpty(cMun_Opc))
            {
                xISSQN.AppendFormat("<cMun>{0}</cMun>", cMun_Opc);
            }

            if (!string.IsNullOrEmpty(cPais_Opc))
            {
                xISSQN.AppendFormat("<cPais>{0}</cPais>", cPais_Opc);
            }

            if (!string.IsNullOrEmpty(nProcesso_Opc))
            {
                xISSQN.AppendFormat("<nProcesso>{0}</nProcesso>", nProcesso_Opc);
            }

            // indIncentivo is written unconditionally and closes the group, after nProcesso.
            xISSQN.AppendFormat("<indIncentivo>{0}</indIncentivo>", indIncentivo);

            xISSQN.Append("</ISSQN>");

            return xISSQN.ToString();
        }

        /// <summary>
        /// Builds the delivery-location group. CNPJ takes precedence; CPF is written only when CNPJ
        /// is null or empty, and is then written even if it is empty as well.
        /// </summary>
        public string localEntrega2G
            (
            string _CNPJ, 
            string _CPF, 
            string _xLgr, 
            string _nro, 
            string _xCpl, 
            string _xBairro, 
            string _cMun, 
            string _xMun, 
            string _UF
            )
        {
            StringBuilder xEntrega = new StringBuilder();

            xEntrega.Append("<entrega>");
            
            if (!string.IsNullOrEmpty(_CNPJ))
            {
                xEntrega.AppendFormat("<CNPJ>{0}</CNPJ>", _CNPJ);
            }
            else
            {
                xEntrega.AppendFormat("<CPF>{0}</CPF>", _CPF);
            }

            // Each Trim is guarded because Trim on null throws. cMun and UF are never trimmed.
            if (!string.IsNullOrEmpty(_xLgr)) { _xLgr = _xLgr.Trim(); }
            if (!string.IsNullOrEmpty(_nro)) { _nro = _nro.Trim(); }
            if (!string.IsNullOrEmpty(_xCpl)) { _xCpl = _xCpl.Trim(); }
            if (!string.IsNullOrEmpty(_xBairro)) { _xBairro = _xBairro.Trim(); }
            if (!string.IsNullOrEmpty(_xMun)) { _xMun = _xMun.Trim(); }

            xEntrega.AppendFormat("<xLgr>{0}</xLgr>", _xLgr);
            xEntrega.AppendFormat("<nro>{0}</nro>", _nro);

            // This check runs after trimming, so a complement made only of spaces becomes "" and
            // its element is left out. xLgr, nro and xBairro, by contrast, are written even when
            // empty.
            if (!string.IsNullOrEmpty(_xCpl))
            {
                xEntrega.AppendFormat("<xCpl>{0}</xCpl>", _xCpl);
            }

            xEntrega.AppendFormat("<xBairro>{0}</xBairro>", _xBairro);

            xEntrega.AppendFormat("<cMun>{0}</cMun>", _cMun);
            xEntrega.AppendFormat("<xMun>{0}</xMun>", _xMun);
            xEntrega.AppendFormat("<UF>{0}</UF>", _UF);

            xEntrega.Append("</entrega>");

            return xEntrega.ToString();
        }

        /// <summary>
        /// Assembles the whole document from caller-built fragments. Each fragment must already be
        /// complete XML with its own wrapper element; this method adds only the XML declaration,
        /// the NFe root with its namespace, and the infNFe element around them.
        /// </summary>
        public string NFe310(string versao, string Id, string ide, string emit,
            string avulsa_Opc, string dest_Opc, string retirada_Opc, string entrega_Opc,
            string detalhes, string total, string transp, string cobr_Opc, string pag_Opc,
            string infAdic_Opc, string exporta_Opc, string compra_Opc, string cana_Opc, string autXML_Opc)
        {
            StringBuilder xNFe = new StringBuilder();

            xNFe.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            xNFe.Append("<NFe xmlns=\"http://www.portalfiscal.inf.br/nfe\">");

            // The Id attribute is the caller's Id prefixed with "NFe", so an Id of "123" becomes
            // "NFe123".
            xNFe.AppendFormat("<infNFe versao=\"{0}\" Id=\"NFe{1}\">", versao, Id);

            // ide, emit, detalhes, total and transp are appended without a check.
            // StringBuilder.Append ignores null, so a missing required section simply disappears
            // from the output.
            xNFe.Append(ide);
            xNFe.Append(emit);

            if (!string.IsNullOrEmpty(avulsa_Opc)) { xNFe.Append(avulsa_Opc); }
            if (!string.IsNullOrEmpty(dest_Opc)) { xNFe.Append(dest_Opc); }
            if (!string.IsNullOrEmpty(retirada_Opc)) { xNFe.Append(retirada_Opc); }
            if (!string.IsNullOrEmpty(entrega_Opc)) { xNFe.Append(entrega_Opc); }
            // autXML_Opc is the last parameter but is placed here, after entrega and before
            // detalhes. The output order follows these statements, not the parameter list.
            if (!string.IsNullOrEmpty(autXML_Opc)) { xNFe.Append(autXML_Opc); }

            xNFe.Append(detalhes);
            xNFe.Append(total);
            xNFe.Append(transp);

            if (!string.IsNullOrEmpty(cobr_Opc)) { xNFe.Append(cobr_Opc); }
            if (!string.IsNullOrEmpty(pag_Opc)) { xNFe.Append(pag_Opc); } 
            if (!string.IsNullOrEmpty(infAdic_Opc)) { xNFe.Append(infAdic_Opc); } 
            if (!string.IsNullOrEmpty(exporta_Opc)) { xNFe.Append(exporta_Opc); }
             
            if (!string.IsNullOrEmpty(compra_Opc)) { xNFe.Append(compra_Opc); }
            if (!string.IsNullOrEmpty(cana_Opc)) { xNFe.Append(cana_Opc); }


            xNFe.Append("</infNFe>");
            xNFe.Append("</NFe>");

            return xNFe.ToString();
        
        }

        /// <summary>
        /// Builds one autXML entry holding the CNPJ or, when CNPJ is null or empty, the CPF, which
        /// is then written even if it is empty too.
        /// </summary>
        public string autXML(string CNPJ, string CPF)
        {
            StringBuilder xAutXML = new StringBuilder();

            xAutXML.Append("<autXML>");

            if (!string.IsNullOrEmpty(CNPJ)){ xAutXML.AppendFormat("<CNPJ>{0}</CNPJ>", CNPJ); }
            else { xAutXML.AppendFormat("<CPF>{0}</CPF>", CPF); }
            
            xAutXML.Append("</autXML>");

            return xAutXML.ToString();
        }

        /// <summary>
        /// Wraps one referenced access key in NFref and refNFe without change; no length or digit
        /// check is made.
        /// </summary>
        public string NFeRef(string _NFe)
        {
            StringBuilder xNFRef = new StringBuilder();

            xNFRef.Append("<NFref>");

            xNFRef.AppendFormat("<refNFe>{0}</refNFe>", _NFe);

            xNFRef.Append("</NFref>");

            return xNFRef.ToString();
        }

        /// <summary>
        /// Builds an NFref holding a refNFP group, with a choice between CNPJ and CPF and an
        /// optional IE.
        /// </summary>
        public string NFRefP(Int32 _cUF, string _AAMM, string _CNPJ, string _CPF, string _IE, Int32 _mod, Int32 _serie, Int32 _nNF)
        {
            StringBuilder xNFref = new StringBuilder();

            xNFref.Append("<NFref>");
            xNFref.Append("<refNFP>");

            xNFref.AppendFormat("<cUF>{0}</cUF>", _cUF);
            xNFref.AppendFormat("<AAMM>{0}</AAMM>", _AAMM);
            // CPF is used only when CNPJ is missing and CPF is present. In every other case the
            // CNPJ element is written, and it is empty when both are missing.
            if (string.IsNullOrEmpty(_CNPJ) && !string.IsNullOrEmpty(_CPF))
            {
                xNFref.AppendFormat("<CPF>{0}</CPF>", _CPF);
            }
            else
            {
                xNFref.AppendFormat("<CNPJ>{0}</CNPJ>", _CNPJ);
            }

            // IE is left out when null or empty.
            if (!string.IsNullOrEmpty(_IE))
            {
                xNFref.AppendFormat("<IE>{0}</IE>", _IE);
            }

            // mod is zero-padded to two digits, so 1 becomes "01". serie and nNF are written as
            // plain integers without padding.
            xNFref.AppendFormat("<mod>{0}</mod>", _mod.ToString("00"));
            xNFref.AppendFormat("<serie>{0}</serie>", _serie);
            xNFref.AppendFormat("<nNF>{0}</nNF>", _nNF);

            xNFref.Append("</refNFP>");
            xNFref.Append("</NFref>");

            return xNFref.ToString();
        }

        /// <summary>
        /// Builds an NFref with a refNF group. Unlike NFRefP, it has no CPF or IE option and always
        /// writes a CNPJ.
        /// </summary>
        public string NFRef(Int32 _cUF, string _AAMM, string _CNPJ, Int32 _mod, Int32 _serie, Int32 _nNF)
        {
            StringBuilder xNFref = new StringBuilder();

            // Null is normalised first because PadLeft on null throws. An empty or null CNPJ
            // therefore becomes fourteen zeros, and "123" becomes "00000000000123".
            if (_CNPJ == null) { _CNPJ = string.Empty; }
            _CNPJ = _CNPJ.PadLeft(14, '0');

            xNFref.Append("<NFref>");
            xNFref.Append("<refNF>");

            xNFref.AppendFormat("<cUF>{0}</cUF>", _cUF);
            xNFref.AppendFormat("<AAMM>{0}</AAMM>", _AAMM);
            xNFref.AppendFormat("<CNPJ>{0}</CNPJ>", _CNPJ);
            xNFref.AppendFormat("<mod>{0}</mod>", _mod.ToString("00"));
            xNFref.AppendFormat("<serie>{0}</serie>", _serie);
            xNFref.AppendFormat("<nNF>{0}</nNF>", _nNF);

            xNFref.Append("</refNF>");
            xNFref.Append("</NFref>");

            return xNFref.ToString();
        
        }

        /// <summary>
        /// Builds one obsFisco entry: _xCampo goes into the xCampo attribute inside double quotes
        /// and _xTexto into the xTexto child, both as given.
        /// </summary>
        public string obsFisco(string _xCampo, string _xTexto)
        {
            StringBuilder xObsFisco = new StringBuilder();

            xObsFisco.AppendFormat("<obsFisco xCampo=\"{0}\">", _xCampo);

            xObsFisco.AppendFormat("<xTexto>{0}</xTexto>", _xTexto);

            xObsFisco.Append("</obsFisco>");

            return xObsFisco.ToString();
        }

        /// <summary>
        /// Product line in the older layout. Declaration and export fragments go after indTot and
        /// before the order fields; the specific-product fragment follows nFCI.
        /// </summary>
        public string produtoNT2015003(
            string cProd,
            string cEAN,
            string xProd,
            string NCM,
            string NVE_Opc,
            string CEST_Opc,
            string EXTIPI_Opc,
            Int32 CFOP,
            string uCom,
            string qCom,
            string vUnCom,
            double vProd,
            string cEANTrib,
            string uTrib,
            string qTrib,
            string vUnTrib,
            double vFrete,
            double vSeg,
            double vDesc,
            double vOutro,

            Int32 indTot, //0-não somar no total da nota; 1-somar no total da nota

            string DI_Opc,
            string detExport_Opc,
            string DetEspecifico_Opc,
            string xPed_Opc,
            string nItemPed_Opc,
            string nFCI_Opc)
        {
            StringBuilder xProd2 = new StringBuilder();
            // Only xProd is trimmed, and the null check avoids calling Trim on null. The other
            // strings go out as given.
            if (xProd != null) { xProd = xProd.Trim(); }

            xProd2.Append("<prod>"); //1GCode

            xProd2.AppendFormat("<cProd>{0}</cProd>", cProd); //2NCode-60
            // An empty cEAN is written as a self-closing empty element instead of being left out,
            // so the element is always present. cEANTrib below follows the same rule.
            if (string.IsNullOrEmpty(cEAN))
            {
                xProd2.Append("<cEAN/>"); //3NCode-14
            }
            else
            {
                xProd2.AppendFormat("<cEAN>{0}</cEAN>", cEAN); //3NCode-14
            }
            xProd2.AppendFormat("<xProd>{0}</xProd>", xProd); //4VCode-120
            xProd2.AppendFormat("<NCM>{0}</NCM>", NCM); //8NCode-8

            // NVE, CEST and EXTIPI sit between NCM and CFOP, and each is left out when empty.
            if (!string.IsNullOrEmpty(NVE_Opc))
            {
                xProd2.AppendFormat("<NVE>{0}</NVE>", NVE_Opc); //5NCode-8- 
            }
            if (!string.IsNullOrEmpty(CEST_Opc))
            {
                xProd2.AppendFormat("<CEST>{0}</CEST>", CEST_Opc); //6NCode-7- 
            }
            if (!string.IsNullOrEmpty(EXTIPI_Opc))
            {
                xProd2.AppendFormat("<EXTIPI>{0}</EXTIPI>", EXTIPI_Opc); //7NCode-3- 
            }            

            xProd2.AppendFormat("<CFOP>{0}</CFOP>", CFOP); //9NCode-4

            // Quantities and unit prices arrive as preformatted strings and are written verbatim.
            // vProd and the charge values below are doubles passed through Double_To_String.
            xProd2.AppendFormat("<uCom>{0}</uCom>", uCom); //10CCode-6
            xProd2.AppendFormat("<qCom>{0}</qCom>", qCom); //11NCode15v4
            xProd2.AppendFormat("<vUnCom>{0}</vUnCom>", vUnCom); //12NCode-21v210

            xProd2.AppendFormat("<vProd>{0}</vProd>", Double_To_String(vProd,2)); //13NCode-15v215v2

            if (string.IsNullOrEmpty(cEANTrib))
            {
                xProd2.Append("<cEANTrib/>"); //14NCode-14
            }
            else
            {
                xProd2.AppendFormat("<cEANTrib>{0}</cEANTrib>", cEANTrib); //14NCode-14
            }

            xProd2.AppendFormat("<uTrib>{0}</uTrib>", uTrib); //15NCode-6
            xProd2.AppendFormat("<qTrib>{0}</qTrib>", qTrib); //16NCode-15v4

            xProd2.AppendFormat("<vUnTrib>{0}</vUnTrib>", vUnTrib); //17NCode-21v10

            // Freight, insurance, discount and other charges are written only when greater than
            // zero; a zero or negative value leaves the element out.
            if (vFrete > 0) { xProd2.AppendFormat("<vFrete>{0}</vFrete>", Double_To_String(vFrete, 2)); } //18NCode-15v215v2
            if (vSeg > 0) { xProd2.AppendFormat("<vSeg>{0}</vSeg>", Double_To_String(vSeg, 2)); } //19NCode-15v215v2
            if (vDesc > 0) { xProd2.AppendFormat("<vDesc>{0}</vDesc>", Double_To_String(vDesc,2)); } //20NCode-15v215v2
            if (vOutro > 0) { xProd2.AppendFormat("<vOutro>{0}</vOutro>", Double_To_String(vOutro, 2)); } //21NCode-15v215v2

            // indTot is written as the integer given, with no range check.
            xProd2.AppendFormat("<indTot>{0}</indTot>", indTot); //22NCode-1

            // DI_Opc and detExport_Opc must already be complete XML, because they are inserted
            // unchanged.
            if (!string.IsNullOrEmpty(DI_Opc))
            {
                xProd2.Append(DI_Opc); 
            }
            if (!string.IsNullOrEmpty(detExport_Opc))
            {
                xProd2.Append(detExport_Opc); 
            }

            // xPed and nItemPed are independent, so either can appear without the other.
            if (!string.IsNullOrEmpty(xPed_Opc))
            {
                xProd2.AppendFormat("<xPed>{0}</xPed>", xPed_Opc); //xxNCode-15
            }
            if (!string.IsNullOrEmpty(nItemPed_Opc))
            {
                xProd2.AppendFormat("<nItemPed>{0}</nItemPed>", nItemPed_Opc); //xxNCode-6
            }
            if (!string.IsNullOrEmpty(nFCI_Opc))
            {
                xProd2.AppendFormat("<nFCI>{0}</nFCI>", nFCI_Opc); //xxNCode-36
            }
            // Appended after nFCI, so when present it is the last child of prod.
            if (!string.IsNullOrEmpty(DetEspecifico_Opc))
            {
                xProd2.Append(DetEspecifico_Opc);
            }

            xProd2.Append("</prod>");

            return xProd2.ToString();
        }

        /// <summary>
        /// Product line for layout 4.00. As in the older builder, the import declaration and the
        /// export detail come before the order fields; traceability and the specific-product
        /// fragment follow nFCI.
        /// </summary>
        public string produto400(
            string cProd,
            string cEAN,
            string xProd,
            string NCM,
            string NVE_Opc,
            string CEST_Opc,
            string indEscala_Opc,
            string CNPJFab_Opc,
            string cBenef_Opc,
            string EXTIPI,
            Int32 CFOP,
            string uCom,
            string qCom,
            string vUnCom,
            double vProd,
            string cEANTrib,
            string uTrib,
            string qTrib,
            string vUnTrib,
            double vFrete,
            double vSeg,
            double vDesc,
            double vOutro,

            Int32 indTot, //0-não somar no total da nota; 1-somar no total da nota

            string DI,
            string detExport_Opc,
            string DetEspecifico,
            string xPed,
            string nItemPed,
            string nFCI_Opc,
            string rastro_Opc

             )
        {
            StringBuilder xProd2 = new StringBuilder();
            // Only xProd is trimmed, as in produtoNT2015003.
            if (xProd != null) { xProd = xProd.Trim(); }

            xProd2.Append("<prod>"); //1GCode

            xProd2.AppendFormat("<cProd>{0}</cProd>", cProd); //2NCode-60
            if (string.IsNullOrEmpty(cEAN))
            {
                xProd2.Append("<cEAN/>"); //3NCode-14
            }
            else
            {
                xProd2.AppendFormat("<cEAN>{0}</cEAN>", cEAN); //3NCode-14
            }
            xProd2.AppendFormat("<xProd>{0}</xProd>", xProd); //4VCode-120
            xProd2.AppendFormat("<NCM>{0}</NCM>", NCM); //8NCode-8

            /*   <OPCIONAIS> */
            if (!string.IsNullOrEmpty(NVE_Opc))
            {
                xProd2.AppendFormat("<NVE>{0}</NVE>", NVE_Opc); //5NCode-8- 
            }
            if (!string.IsNullOrEmpty(CEST_Opc))
            {
                xProd2.AppendFormat("<CEST>{0}</CEST>", CEST_Opc); //6NCode-7- 
            }
            // indEscala, CNPJFab and cBenef are absent from produtoNT2015003. They go between CEST
            // and EXTIPI, each only when non-empty.
            if (!string.IsNullOrEmpty(indEscala_Opc))
            {
                xProd2.AppendFormat("<indEscala>{0}</indEscala>", indEscala_Opc);
            }
            if (!string.IsNullOrEmpty(CNPJFab_Opc))
            {
                xProd2.AppendFormat("<CNPJFab>{0}</CNPJFab>", CNPJFab_Opc);
            }
            if (!string.IsNullOrEmpty(cBenef_Opc))
            {
                xProd2.AppendFormat("<cBenef>{0}</cBenef>", cBenef_Opc);
            }

            /* </OPCIONAIS> */

            if (!string.IsNullOrEmpty(EXTIPI))
            {
                // EXTIPI has no _Opc suffix but is still skipped when empty.
                xProd2.AppendFormat("<EXTIPI>{0}</EXTIPI>", EXTIPI); //7NCode-3- 
            }
            
            xProd2.AppendFormat("<CFOP>{0}</CFOP>", CFOP); //9NCode-4

            xProd2.AppendFormat("<uCom>{0}</uCom>", uCom); //10CCode-6
            xProd2.AppendFormat("<qCom>{0}</qCom>", qCom); //11NCode15v4
            xProd2.AppendFormat("<vUnCom>{0}</vUnCom>", vUnCom); //12NCode-21v210

            xProd2.AppendFormat("<vProd>{0}</vProd>", Double_To_String(vProd, 2)); //13NCode-15v215v2

            if (string.IsNullOrEmpty(cEANTrib))
            {
                xProd2.Append("<cEANTrib/>"); //14NCode-14
            }
            else
            {
                xProd2.AppendFormat("<cEANTrib>{0}</cEANTrib>", cEANTrib); //14NCode-14
            }

            xProd2.AppendFormat("<uTrib>{0}</uTrib>", uTrib); //15NCode-6
            xProd2.AppendFormat("<qTrib>{0}</qTrib>", qTrib); //16NCode-15v4

            xProd2.AppendFormat("<vUnTrib>{0}</vUnTrib>", vUnTrib); //17NCode-21v10

            // Charges follow the same greater-than-zero rule as in produtoNT2015003.
            if (vFrete > 0) { xProd2.AppendFormat("<vFrete>{0}</vFrete>", Double_To_String(vFrete, 2)); } //18NCode-15v215v2
            if (vSeg > 0) { xProd2.AppendFormat("<vSeg>{0}</vSeg>", Double_To_String(vSeg, 2)); } //19NCode-15v215v2
            if (vDesc > 0) { xProd2.AppendFormat("<vDesc>{0}</vDesc>", Double_To_String(vDesc, 2)); } //20NCode-15v215v2
            if (vOutro > 0) { xProd2.AppendFormat("<vOutro>{0}</vOutro>", Double_To_String(vOutro, 2)); } //21NCode-15v215v2

            xProd2.AppendFormat("<indTot>{0}</indTot>", indTot); //22NCode-1

            // The import declaration and the export detail are written as pre-built XML, right
            // after indTot.
            if (!string.IsNullOrEmpty(DI))
            {
                xProd2.Append(DI);
            }
            if (!string.IsNullOrEmpty(detExport_Opc))
            {
                xProd2.Append(detExport_Opc);
            }

            // xPed and nItemPed are not marked optional, but each is still skipped when empty.
            if (!string.IsNullOrEmpty(xPed))
            {
                xProd2.AppendFormat("<xPed>{0}</xPed>", xPed); //xxNCode-15
            }
            if (!string.IsNullOrEmpty(nItemPed))
            {
                xProd2.AppendFormat("<nItemPed>{0}</nItemPed>", nItemPed); //xxNCode-6
            }
            if (!string.IsNullOrEmpty(nFCI_Opc))
            {
                xProd2.AppendFormat("<nFCI>{0}</nFCI>", nFCI_Opc); //xxNCode-36
            }

            // The traceability groups and the specific-product detail are written as pre-built
            // XML, after nFCI.
            if (!string.IsNullOrEmpty(rastro_Opc))
            {
                xProd2.Append(rastro_Opc);
            }

            if (!string.IsNullOrEmpty(DetEspecifico))
            {
                // Written after rastro, so the specific-product detail is the last child of prod.
                xProd2.Append(DetEspecifico);
            }

            xProd2.Append("</prod>");

            return xProd2.ToString();
        }

        /// <summary>
        /// Wraps caller-built totals: _ICMSTot is appended without a check, then _ISSQNtot and
        /// _retTrib in that order when non-empty.
        /// </summary>
        public string total(string _ICMSTot, string _ISSQNtot, string _retTrib)
        {
            StringBuilder xTotal = new StringBuilder();

            xTotal.Append("<total>");
            xTotal.Append(_ICMSTot);
            if (!string.IsNullOrEmpty(_ISSQNtot))
            {
                xTotal.Append(_ISSQNtot);
            }

            if (!string.IsNullOrEmpty(_retTrib))
            {
                xTotal.Append(_retTrib);
            }
            xTotal.Append("</total>");
            return xTotal.ToString();
        }

        /// <summary>
        /// Writes ICMSTot from amounts the caller has already summed; nothing is added up or
        /// checked here, including vNF. The element order follows these statements, not the
        /// parameter order, so vICMSDeson, vFCP and vIPIDevol are passed late but written early.
        /// </summary>
        public string totalICMS400(
            double vBC,
            double vICMS,
            double vBCST,
            double vST,
            double vProd,
            double vFrete,
            double vSeg,
            double vDesc,
            double vII,
            double vIPI,
            double vPIS,
            double vCOFINS,
            double vOutro,
            double vNF,
            double vTotTrib,
            double vICMSDeson,
            double vICMSUFDest_Opc,
            double vICMSUFRemet_Opc,
            double vFCPUFDest_Opc,
            double vFCP,
            double vFCPST,
            double vFCPSTRet,
            double vIPIDevol
            )
        {
            StringBuilder xTotalICMS = new StringBuilder();

            xTotalICMS.Append("<ICMSTot>");

            xTotalICMS.AppendFormat("<vBC>{0}</vBC>", Double_To_String(vBC, 2));
            xTotalICMS.AppendFormat("<vICMS>{0}</vICMS>", Double_To_String(vICMS, 2));
            xTotalICMS.AppendFormat("<vICMSDeson>{0}</vICMSDeson>", Double_To_String(vICMSDeson, 2));
            // These three are written only when positive, in the order vFCPUFDest, vICMSUFDest,
            // vICMSUFRemet, which differs from the parameter order.
            if (vFCPUFDest_Opc > 0)
            {
                xTotalICMS.AppendFormat("<vFCPUFDest>{0}</vFCPUFDest>", Double_To_String(vFCPUFDest_Opc, 2));
            }
            if (vICMSUFDest_Opc > 0)
            {
                xTotalICMS.AppendFormat("<vICMSUFDest>{0}</vICMSUFDest>", Double_To_String(vICMSUFDest_Opc, 2));
            }
            if (vICMSUFRemet_Opc > 0)
            {
                xTotalICMS.AppendFormat("<vICMSUFRemet>{0}</vICMSUFRemet>", Double_To_String(vICMSUFRemet_Opc, 2));
            }
            // From here on every amount is written even when zero, except vTotTrib.
            xTotalICMS.AppendFormat("<vFCP>{0}</vFCP>", Double_To_String(vFCP, 2));
            xTotalICMS.AppendFormat("<vBCST>{0}</vBCST>", Double_To_String(vBCST, 2));
            xTotalICMS.AppendFormat("<vST>{0}</vST>", Double_To_String(vST, 2));
            xTotalICMS.AppendFormat("<vFCPST>{0}</vFCPST>", Double_To_String(vFCPST, 2));
            xTotalICMS.AppendFormat("<vFCPSTRet>{0}</vFCPSTRet>", Double_To_String(vFCPSTRet, 2));
            xTotalICMS.AppendFormat("<vProd>{0}</vProd>", Double_To_String(vProd, 2));
            xTotalICMS.AppendFormat("<vFrete>{0}</vFrete>", Double_To_String(vFrete, 2));
            xTotalICMS.AppendFormat("<vSeg>{0}</vSeg>", Double_To_String(vSeg, 2));
            xTotalICMS.AppendFormat("<vDesc>{0}</vDesc>", Double_To_String(vDesc, 2));
            xTotalICMS.AppendFormat("<vII>{0}</vII>", Double_To_String(vII, 2));
            xTotalICMS.AppendFormat("<vIPI>{0}</vIPI>", Double_To_String(vIPI, 2));
            // vIPIDevol, the last parameter, is written between vIPI and vPIS.
            xTotalICMS.AppendFormat("<vIPIDevol>{0}</vIPIDevol>", Double_To_String(vIPIDevol, 2));
            xTotalICMS.AppendFormat("<vPIS>{0}</vPIS>", Double_To_String(vPIS, 2));
            xTotalICMS.AppendFormat("<vCOFINS>{0}</vCOFINS>", Double_To_String(vCOFINS, 2));
            xTotalICMS.AppendFormat("<vOutro>{0}</vOutro>", Double_To_String(vOutro, 2));
            xTotalICMS.AppendFormat("<vNF>{0}</vNF>", Double_To_String(vNF, 2));
            // vTotTrib is left out when it is zero or negative.
            if (vTotTrib > 0)
            {
                xTotalICMS.AppendFormat("<vTotTrib>{0}</vTotTrib>", Double_To_String(vTotTrib, 2));
            }

            xTotalICMS.Append("</ICMSTot>");

            return xTotalICMS.ToString();
        }

    }
}
