/*
 * Builds XML fragments for tax and identification groups and returns them as plain strings.
 * icms400 picks one ICMS child group from a CST code, identificador400 writes the ide block, II
 * writes a fixed four-amount group, and IPI picks an IPI layout from the rate and the CST. Each
 * method fills its own new StringBuilder, appending opening tags, children and closing tags in a
 * fixed sequence, so no state is shared and calls may come in any order. Amounts go through
 * Double_To_String with a precision argument. Many optional children are written only when their
 * value is above zero, so a zero or negative value leaves the element out.
 */
using System;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Linq;

namespace WelmeLia
{
    public partial class Util : IUtil
    {
        /// <summary>
        /// Returns one ICMS wrapper holding at most one child group chosen by the CST string, or an
        /// empty &lt;ICMS&gt;&lt;/ICMS&gt; when no case matches, because the switch has no default.
        /// Besides the two-digit codes, the switch accepts the prefixed keys P10, P90, S41 and S60
        /// and three-digit codes such as 101, 102, 202, 400, 500 and 900. Each case reads only the
        /// parameters its group needs, so the others may hold any value. Children come out in call
        /// order, so moving a line reorders the XML.
        /// </summary>
        public string icms400(
            string orig,
            string CST,
            int modBC,
            double pRedBC,
            double vBC,
            double pICMS,
            double vICMS,
            int modBCST,
            double pMVAST,
            double pRedBCST,
            double vBCST,
            double pICMSST,
            double vICMSST,
            double vBCSTRet,
            double vICMSSTRet,
            double vBCSTDest,
            double vICMSSTDest,
            int motDesICMS,
            double pBCOp,
            string UFST,
            double pCredSN,
            double vCredICMSSN,
            double vICMSDeson,
            double vICMSOp,
            double pDif,
            double vICMSDif,
            double vBCFCP,
            double pFCP,
            double vFCP,
            double vBCFCPST,
            double pFCPST,
            double vFCPST,
            double vBCFCPSTRet,
            double pFCPSTRet,
            double vFCPSTRet,
            double pST)
        {
            StringBuilder sb = new StringBuilder();

            // The wrapper is opened before the switch and closed after it, so every path,
            // including an unmatched CST, yields a balanced element.
            sb.Append("<ICMS>");

            // Matching is exact and case-sensitive on the string. "0" or " 00" does not hit case
            // "00" and falls to the empty wrapper, and a null CST also matches no case.
            switch (CST)
            {
                case "00":
                    //ICMS00
                    sb.Append("<ICMS00>");
                    // In this group every child is written unconditionally, so zero amounts still
                    // appear as formatted zeros rather than being dropped.
                    sb.AppendFormat("<orig>{0}</orig>", orig);
                    sb.AppendFormat("<CST>{0}</CST>", CST);
                    sb.AppendFormat("<modBC>{0}</modBC>", modBC);
                    sb.AppendFormat("<vBC>{0}</vBC>", Double_To_String(vBC, 2));
                    sb.AppendFormat("<pICMS>{0}</pICMS>", Double_To_String(pICMS, 2));
                    sb.AppendFormat("<vICMS>{0}</vICMS>", Double_To_String(vICMS, 2));
                    sb.Append("</ICMS00>");
                    break;
                case "10":
                    //ICMS10
                    sb.Append("<ICMS10>");
                    sb.AppendFormat("<orig>{0}</orig>", orig);
                    sb.AppendFormat("<CST>{0}</CST>", CST);
                    sb.AppendFormat("<modBC>{0}</modBC>", modBC);
                    sb.AppendFormat("<vBC>{0}</vBC>", Double_To_String(vBC, 2));
                    sb.AppendFormat("<pICMS>{0}</pICMS>", Double_To_String(pICMS, 2));
                    sb.AppendFormat("<vICMS>{0}</vICMS>", Double_To_String(vICMS, 2));
                    sb.AppendFormat("<modBCST>{0}</modBCST>", modBCST);
                    // Only the MVA and ST reduction percentages are optional here. A value of zero
                    // or below leaves the element out, while vBCST, pICMSST and vICMSST below are
                    // always written.
                    if (pMVAST > 0)
                    {
                        sb.AppendFormat("<pMVAST>{0}</pMVAST>", Double_To_String(pMVAST, 2));
                    }
                    if (pRedBCST > 0)
                    {
                        sb.AppendFormat("<pRedBCST>{0}</pRedBCST>", Double_To_String(pRedBCST, 2));
                    }
                    sb.AppendFormat("<vBCST>{0}</vBCST>", Double_To_String(vBCST, 2));
                    sb.AppendFormat("<pICMSST>{0}</pICMSST>", Double_To_String(pICMSST, 2));
                    sb.AppendFormat("<vICMSST>{0}</vICMSST>", Double_To_String(vICMSST, 2));
                    sb.Append("</ICMS10>");
                    break;
                case "P10":
                    //Part ICMS10
                    sb.Append("<ICMSPart>");
                    sb.AppendFormat("<orig>{0}</orig>", orig);
                    // CST is written as the literal 10 rather than from the parameter, because
                    // writing CST here would emit the selecting key P10 itself.
                    sb.AppendFormat("<CST>10</CST>");
                    sb.AppendFormat("<modBC>{0}</modBC>", modBC);
                    // Here vBC comes before pRedBC, the opposite of the ICMS20 and ICMS70 groups,
                    // so copying lines between cases changes element order.
                    sb.AppendFormat("<vBC>{0}</vBC>", Double_To_String(vBC, 2));
                    sb.AppendFormat("<pRedBC>{0}</pRedBC>", Double_To_String(pRedBC, 2));
                    sb.AppendFormat("<pICMS>{0}</pICMS>", Double_To_String(pICMS, 2));
                    sb.AppendFormat("<vICMS>{0}</vICMS>", Double_To_String(vICMS, 2));
                    sb.AppendFormat("<modBCST>{0}</modBCST>", modBCST);
                    if (pMVAST > 0)
                    {
                        sb.AppendFormat("<pMVAST>{0}</pMVAST>", Double_To_String(pMVAST, 2));
                    }
                    if (pRedBCST > 0)
                    {
                        sb.AppendFormat("<pRedBCST>{0}</pRedBCST>", Double_To_String(pRedBCST, 2));
                    }
                    sb.AppendFormat("<vBCST>{0}</vBCST>", Double_To_String(vBCST, 2));
                    sb.AppendFormat("<pICMSST>{0}</pICMSST>", Double_To_String(pICMSST, 2));
                    sb.AppendFormat("<vICMSST>{0}</vICMSST>", Double_To_String(vICMSST, 2));
                    // pBCOp and UFST close the partition group and are always written. A null UFST
                    // formats as an empty element.
                    sb.AppendFormat("<pBCOp>{0}</pBCOp>", Double_To_String(pBCOp, 2));
                    sb.AppendFormat("<UFST>{0}</UFST>", UFST);
                    sb.Append("</ICMSPart>");
                    break;
                case "20":
                    //ICMS20
                    sb.Append("<ICMS20>");
                    sb.AppendFormat("<orig>{0}</orig>", orig);
                    sb.AppendFormat("<CST>{0}</CST>", CST);
                    sb.AppendFormat("<modBC>{0}</modBC>", modBC);
                    sb.AppendFormat("<pRedBC>{0}</pRedBC>", Double_To_String(pRedBC, 2));
                    sb.AppendFormat("<vBC>{0}</vBC>", Double_To_String(vBC, 2));
                    sb.AppendFormat("<pICMS>{0}</pICMS>", Double_To_String(pICMS, 2));
                    sb.AppendFormat("<vICMS>{0}</vICMS>", Double_To_String(vICMS, 2));
                    sb.Append("</ICMS20>");
                    break;
                case "30":
                    //ICMS30
                    sb.Append("<ICMS30>");
                    sb.AppendFormat("<orig>{0}</orig>", orig);
                    sb.AppendFormat("<CST>{0}</CST>", CST);
                    // ICMS30 carries only substitution fields: modBC, vBC and the own-operation
                    // rate are not read. pMVAST and pRedBCST are written even when zero, unlike in
                    // ICMS10.
                    sb.AppendFormat("<modBCST>{0}</modBCST>", modBCST);
                    sb.AppendFormat("<pMVAST>{0}</pMVAST>", Double_To_String(pMVAST, 2));
                    sb.AppendFormat("<pRedBCST>{0}</pRedBCST>", Double_To_String(pRedBCST, 2));
                    sb.AppendFormat("<vBCST>{0}</vBCST>", Double_To_String(vBCST, 2));
                    sb.AppendFormat("<pICMSST>{0}</pICMSST>", Double_To_String(pICMSST, 2));
                    sb.AppendFormat("<vICMSST>{0}</vICMSST>", Double_To_String(vICMSST, 2));
                    sb.Append("</ICMS30>");
                    break;
                case "40":
                    //ICMS40
                    sb.Append("<ICMS40>");
                    sb.AppendFormat("<orig>{0}</orig>", orig);
                    sb.AppendFormat("<CST>{0}</CST>", CST);
                    // The desoneration value and its reason are written as a pair, and only when
                    // vICMSDeson is positive. With vICMSDeson at 0, a nonzero motDesICMS is
                    // dropped.
                    if (vICMSDeson > 0)
                    {
                        sb.AppendFormat("<vICMSDeson>{0}</vICMSDeson>", Double_To_String(vICMSDeson, 2));
                        sb.AppendFormat("<motDesICMS>{0}</motDesICMS>", motDesICMS);
                    }
                    sb.Append("</ICMS40>");
                    break;
                case "41":
                    //ICMS40
                    sb.Append("<ICMS40>");
                    sb.AppendFormat("<orig>{0}</orig>", orig);
                    sb.AppendFormat("<CST>{0}</CST>", CST);
                    sb.Append("</ICMS40>");
                    break;
                case "S41":
                    //ICMSST40
                    sb.Append("<ICMSST>");
                    sb.AppendFormat("<orig>{0}</orig>", orig);
                    // S41 emits the ICMSST group with the literal CST 40. All four retained and
                    // destination ST amounts are written, whether zero or not.
                    sb.AppendFormat("<CST>40</CST>");
                    sb.AppendFormat("<vBCSTRet>{0}</vBCSTRet>", Double_To_String(vBCSTRet, 2));
                    sb.AppendFormat("<vICMSSTRet>{0}</vICMSSTRet>", Double_To_String(vICMSSTRet, 2));
                    sb.AppendFormat("<vBCSTDest>{0}</vBCSTDest>", Double_To_String(vBCSTDest, 2));
                    sb.AppendFormat("<vICMSSTDest>{0}</vICMSSTDest>", Double_To_String(vICMSSTDest, 2));
                    sb.Append("</ICMSST>");
                    break;
                case "51":
                    sb.Append("<ICMS51>");
                    sb.AppendFormat("<orig>{0}</orig>", orig);
                    sb.AppendFormat("<CST>{0}</CST>", CST);
                    // The whole body of ICMS51 depends on pRedBC being positive. With pRedBC at 0
                    // the group holds only orig and CST, even if vBC, pICMS or the deferral values
                    // are set. Inside, each child is further guarded by its own positive check.
                    if (pRedBC > 0)
                    {
                        if (modBC > 0)
                        {
                            sb.AppendFormat("<modBC>{0}</modBC>", modBC);
                        }
                        if (pRedBC > 0)
                        {
                            sb.AppendFormat("<pRedBC>{0}</pRedBC>", Double_To_String(pRedBC, 2));
                        }
                        if (vBC > 0)
                        {
                            sb.AppendFormat("<vBC>{0}</vBC>", Double_To_String(vBC, 2));
                        }
                        if (pICMS > 0)
                        {
                            sb.AppendFormat("<pICMS>{0}</pICMS>", Double_To_String(pICMS, 2));
                        }
                        if (vICMSOp > 0)
                        {
                            sb.AppendFormat("<vICMSOp>{0}</vICMSOp>", Double_To_String(vICMSOp, 2));
                        }
                        if (pDif > 0)
                        {
                            sb.AppendFormat("<pDif>{0}</pDif>", Double_To_String(pDif, 2));
                        }
                        if (vICMSDif > 0)
                        {
                            sb.AppendFormat("<vICMSDif>{0}</vICMSDif>", Double_To_String(vICMSDif, 2));
                        }
                        // vICMS is written when either vICMS or vICMSDif is positive. A fully
                        // deferred case such as vICMS 0 with vICMSDif 12.5 therefore still emits
                        // vICMS, formatted from 0.
                        if (vICMS > 0 || vICMSDif > 0)
                        {
                            sb.AppendFormat("<vICMS>{0}</vICMS>", Double_To_String(vICMS, 2));
                        }
                    }
                    sb.Append("</ICMS51>");
                    break;
                case "60":
                    //ICMS60
                    sb.Append("<ICMS60>");
                    sb.AppendFormat("<orig>{0}</orig>", orig);
                    sb.AppendFormat("<CST>{0}</CST>", CST);
                    // The retained ST base and amount are optional and independent of each other.
                    // For example, vBCSTRet 100 with vICMSSTRet 0 writes only vBCSTRet.
                    if (vBCSTRet > 0)
                    {
                        sb.AppendFormat("<vBCSTRet>{0}</vBCSTRet>", Double_To_String(vBCSTRet, 2));
                    }
                    if (vICMSSTRet > 0)
                    {
                        sb.AppendFormat("<vICMSSTRet>{0}</vICMSSTRet>", Double_To_String(vICMSSTRet, 2));
                    }
                    sb.Append("</ICMS60>");
                    break;
                case "S60":
                    //ICMSST60
                    sb.Append("<ICMSST>");
                    sb.AppendFormat("<orig>{0}</orig>", orig);
                    // This case has the same layout as S41 but the literal CST 60, so both keys
                    // produce the ICMSST element.
                    sb.AppendFormat("<CST>60</CST>");
                    sb.AppendFormat("<vBCSTRet>{0}</vBCSTRet>", Double_To_String(vBCSTRet, 2));
                    sb.AppendFormat("<vICMSSTRet>{0}</vICMSSTRet>", Double_To_String(vICMSSTRet, 2));
                    sb.AppendFormat("<vBCSTDest>{0}</vBCSTDest>", Double_To_String(vBCSTDest, 2));
                    sb.AppendFormat("<vICMSSTDest>{0}</vICMSSTDest>", Double_To_String(vICMSSTDest, 2));

                    sb.Append("</ICMSST>");
                    break;
                case "70":
                    //ICMS70
                    sb.Append("<ICMS70>");
                    sb.AppendFormat("<orig>{0}</orig>", orig);
                    sb.AppendFormat("<CST>{0}</CST>", CST);
                    // ICMS70 writes every own-operation and substitution child unconditionally,
                    // with the reduction before the base for the own operation.
                    sb.AppendFormat("<modBC>{0}</modBC>", modBC);
                    sb.AppendFormat("<pRedBC>{0}</pRedBC>", Double_To_String(pRedBC, 2));
                    sb.AppendFormat("<vBC>{0}</vBC>", Double_To_String(vBC, 2));
                    sb.AppendFormat("<pICMS>{0}</pICMS>", Double_To_String(pICMS, 2));
                    sb.AppendFormat("<vICMS>{0}</vICMS>", Double_To_String(vICMS, 2));
                    sb.AppendFormat("<modBCST>{0}</modBCST>", modBCST);
                    sb.AppendFormat("<pMVAST>{0}</pMVAST>", Double_To_String(pMVAST, 2));
                    sb.AppendFormat("<pRedBCST>{0}</pRedBCST>", Double_To_String(pRedBCST, 2));
                    sb.AppendFormat("<vBCST>{0}</vBCST>", Double_To_String(vBCST, 2));
                    sb.AppendFormat("<pICMSST>{0}</pICMSST>", Double_To_String(pICMSST, 2));
                    sb.AppendFormat("<vICMSST>{0}</vICMSST>", Double_To_String(vICMSST, 2));
                    sb.Append("</ICMS70>");
                    break;
                case "90":
                    //ICMS90
                    sb.Append("<ICMS90>");
                    sb.AppendFormat("<orig>{0}</orig>", orig);
                    sb.AppendFormat("<CST>{0}</CST>", CST);
                    // In ICMS90, modBC, vBC, pICMS and vICMS are always present. pRedBC and each
                    // substitution child are added only when positive, each judged on its own, so
                    // partial substitution data produces a partial set of ST elements.
                    sb.AppendFormat("<modBC>{0}</modBC>", modBC);
                    if (pRedBC > 0)
                    {
                        sb.AppendFormat("<pRedBC>{0}</pRedBC>", Double_To_String(pRedBC, 2));
                    }
                    sb.AppendFormat("<vBC>{0}</vBC>", Double_To_String(vBC, 2));
                    sb.AppendFormat("<pICMS>{0}</pICMS>", Double_To_String(pICMS, 2));
                    sb.AppendFormat("<vICMS>{0}</vICMS>", Double_To_String(vICMS, 2));
                    if (modBCST > 0)
                    {
                        sb.AppendFormat("<modBCST>{0}</modBCST>", modBCST);
                    }
                    if (pMVAST > 0)
                    {
                        sb.AppendFormat("<pMVAST>{0}</pMVAST>", Double_To_String(pMVAST, 2));
                    }
                    if (pRedBCST > 0)
                    {
                        sb.AppendFormat("<pRedBCST>{0}</pRedBCST>", Double_To_String(pRedBCST, 2));
                    }
                    if (vBCST > 0)
                    {
                        sb.AppendFormat("<vBCST>{0}</vBCST>", Double_To_String(vBCST, 2));
                    }
                    if (pICMSST > 0)
                    {
                        sb.AppendFormat("<pICMSST>{0}</pICMSST>", Double_To_String(pICMSST, 2));
                    }
                    if (vICMSST > 0)
                    {
                        sb.AppendFormat("<vICMSST>{0}</vICMSST>", Double_To_String(vICMSST, 2));
                    }
                    sb.Append("</ICMS90>");
                    break;
                case "P90":
                    //Part ICMS90
                    sb.Append("<ICMSPart>");
                    sb.AppendFormat("<orig>{0}</orig>", orig);
                    // P90 matches P10 line for line except for the literal CST 90.
                    sb.AppendFormat("<CST>90</CST>");
                    sb.AppendFormat("<modBC>{0}</modBC>", modBC);
                    sb.AppendFormat("<vBC>{0}</vBC>", Double_To_String(vBC, 2));
                    sb.AppendFormat("<pRedBC>{0}</pRedBC>", Double_To_String(pRedBC, 2));
                    sb.AppendFormat("<pICMS>{0}</pICMS>", Double_To_String(pICMS, 2));
                    sb.AppendFormat("<vICMS>{0}</vICMS>", Double_To_String(vICMS, 2));
                    sb.AppendFormat("<modBCST>{0}</modBCST>", modBCST);
                    if (pMVAST > 0)
                    {
                        sb.AppendFormat("<pMVAST>{0}</pMVAST>", Double_To_String(pMVAST, 2));
                    }
                    if (pRedBCST > 0)
                    {
                        sb.AppendFormat("<pRedBCST>{0}</pRedBCST>", Double_To_String(pRedBCST, 2));
                    }
                    sb.AppendFormat("<vBCST>{0}</vBCST>", Double_To_String(vBCST, 2));
                    sb.AppendFormat("<pICMSST>{0}</pICMSST>", Double_To_String(pICMSST, 2));
                    sb.AppendFormat("<vICMSST>{0}</vICMSST>", Double_To_String(vICMSST, 2));
                    sb.AppendFormat("<pBCOp>{0}</pBCOp>", Double_To_String(pBCOp, 2));
                    sb.AppendFormat("<UFST>{0}</UFST>", UFST);
                    sb.Append("</ICMSPart>");
                    break;


                // Key 400 writes the ICMSSN102 element but keeps 400 as the CSOSN text. It shares
                // that element with key 102 and differs only in that text.
                case "400":
                    //ICMSSN102
                    sb.Append("<ICMSSN102>");
                    sb.AppendFormat("<orig>{0}</orig>", orig);
                    // For the three-digit codes, the CST parameter is written under the CSOSN tag
                    // instead of CST.
                    sb.AppendFormat("<CSOSN>{0}</CSOSN>", CST);
                    sb.Append("</ICMSSN102>");
                    break;
                case "101":
                    sb.Append("<ICMSSN101>");
                    sb.AppendFormat("<orig>{0}</orig>", orig);
                    sb.AppendFormat("<CSOSN>{0}</CSOSN>", CST);
                    // Both credit fields are written unconditionally in ICMSSN101, so a zero
                    // credit still appears.
                    sb.AppendFormat("<pCredSN>{0}</pCredSN>", Double_To_String(pCredSN, 2));
                    sb.AppendFormat("<vCredICMSSN>{0}</vCredICMSSN>", Double_To_String(vCredICMSSN, 2));
                    sb.Append("</ICMSSN101>");
                    break;
                case "102":
                    sb.Append("<ICMSSN102>");
                    sb.AppendFormat("<orig>{0}</orig>", orig);
                    sb.AppendFormat("<CSOSN>{0}</CSOSN>", CST);
                    sb.Append("</ICMSSN102>");
                    break;
                case "202":
                    sb.Append("<ICMSSN202>");
                    sb.AppendFormat("<orig>{0}</orig>", orig);
                    sb.AppendFormat("<CSOSN>{0}</CSOSN>", CST);
                    // ICMSSN202 writes all substitution children regardless of value, and no
                    // own-operation fields.
                    sb.AppendFormat("<modBCST>{0}</modBCST>", modBCST);
                    sb.AppendFormat("<pMVAST>{0}</pMVAST>", Double_To_String(pMVAST, 2));
                    sb.AppendFormat("<pRedBCST>{0}</pRedBCST>", Double_To_String(pRedBCST, 2));
                    sb.AppendFormat("<vBCST>{0}</vBCST>", Double_To_String(vBCST, 2));
                    sb.AppendFormat("<pICMSST>{0}</pICMSST>", Double_To_String(pICMSST, 2));
                    sb.AppendFormat("<vICMSST>{0}</vICMSST>", Double_To_String(vICMSST, 2));
                    sb.Append("</ICMSSN202>");
                    break;

                case "500":
                    sb.Append("<ICMSSN500>");
                    sb.AppendFormat("<orig>{0}</orig>", orig);
                    sb.AppendFormat("<CSOSN>{0}</CSOSN>", CST);
                    // Each retained field in ICMSSN500 is independent and is omitted at zero or
                    // below. In output order, pST sits between the base and the retained amount.
                    if (vBCSTRet > 0)
                    {
                        sb.AppendFormat("<vBCSTRet>{0}</vBCSTRet>", Double_To_String(vBCSTRet, 2));
                    }
                    if (pST > 0)
                    {
                        sb.AppendFormat("<pST>{0}</pST>", Double_To_String(pST, 2));
                    }
                    if (vICMSSTRet > 0)
                    {
                        sb.AppendFormat("<vICMSSTRet>{0}</vICMSSTRet>", Double_To_String(vICMSSTRet, 2));
                    }
                    sb.Append("</ICMSSN500>");
                    break;
                case "900":
                    sb.Append("<ICMSSN900>");
                    sb.AppendFormat("<orig>{0}</orig>", orig);
                    sb.AppendFormat("<CSOSN>{0}</CSOSN>", CST);
                    // The own-operation block opens if any one of pRedBC, pMVAST or pRedBCST is
                    // positive, and then writes modBC, pRedBC, vBC, pICMS and vICMS even if some
                    // of them are zero. With all three at zero, vBC and vICMS are left out even
                    // when they are set.
                    if (pRedBC > 0 || pMVAST > 0 || pRedBCST > 0)
                    {
                        sb.AppendFormat("<modBC>{0}</modBC>", modBC);
                        sb.AppendFormat("<pRedBC>{0}</pRedBC>", Double_To_String(pRedBC, 2));
                        sb.AppendFormat("<vBC>{0}</vBC>", Double_To_String(vBC, 2));
                        sb.AppendFormat("<pICMS>{0}</pICMS>", Double_To_String(pICMS, 2));
                        sb.AppendFormat("<vICMS>{0}</vICMS>", Double_To_String(vICMS, 2));
                        // The substitution block needs all three of pMVAST, pRedBCST and vBCST to
                        // be nonzero, a test that negative values also pass. For example, pRedBC
                        // 10, pMVAST 40 and pRedBCST 0 write the own-operation block but no ST
                        // children.
                        if (pMVAST != 0 && pRedBCST != 0 && vBCST != 0)
                        {
                            sb.AppendFormat("<modBCST>{0}</modBCST>", modBCST);
                            sb.AppendFormat("<pMVAST>{0}</pMVAST>", Double_To_String(pMVAST, 2));
                            sb.AppendFormat("<pRedBCST>{0}</pRedBCST>", Double_To_String(pRedBCST, 2));
                            sb.AppendFormat("<vBCST>{0}</vBCST>", Double_To_String(vBCST, 2));
                            sb.AppendFormat("<pICMSST>{0}</pICMSST>", Double_To_String(pICMSST, 2));
                            sb.AppendFormat("<vICMSST>{0}</vICMSST>", Double_To_String(vICMSST, 2));
                        }
                    }
                    // The credit pair does not depend on the blocks above. Both values are written
                    // when either one is positive, so pCredSN 2.5 with vCredICMSSN 0 still writes
                    // both.
                    if (pCredSN > 0 || vCredICMSSN > 0)
                    {
                        sb.AppendFormat("<pCredSN>{0}</pCredSN>", Double_To_String(pCredSN, 2));
                        sb.AppendFormat("<vCredICMSSN>{0}</vCredICMSSN>", Double_To_String(vCredICMSSN, 2));
                    }
                    sb.Append("</ICMSSN900>");
                    break;
            }

            sb.Append("</ICMS>");

            return sb.ToString();
        }
        /// <summary>
        /// Builds the ide element from prepared values; nothing is computed or checked here, so the
        /// check digit _cDV, the codes and the dates are written exactly as passed. Integer fields
        /// are formatted as plain digits, so any leading zeros are lost: a _cNF of 1234 is written
        /// as 1234.
        /// </summary>
        public string identificador400(
            int _cUF,
            int _cNF,
            string _natOp,
            int _mod,
            int _serie,
            int _nNF,
            string _dhEmi,
            string _dhSaiEnt,
            int _tpNF,
            int _idDest,
            string _cMunFG,
            string _NFref,
            int _tpImp,
            int _tpEmis,
            int _cDV,
            int _tpAmb,
            int _finNFe,
            int _indFinal,
            int _indPres,
            int _procEmi,
            string _verProc,
            string _dhCont,
            string _xJust
            )
        {
            StringBuilder sb = new StringBuilder();


            // natOp is trimmed before writing. The null guard keeps Trim from throwing, and a null
            // natOp then formats as an empty element.
            if (_natOp != null)
            {
                _natOp = _natOp.Trim();
            }

            sb.Append("<ide>");
            sb.AppendFormat("<cUF>{0}</cUF>", _cUF);
            sb.AppendFormat("<cNF>{0}</cNF>", _cNF);
            sb.AppendFormat("<natOp>{0}</natOp>", _natOp);
            sb.AppendFormat("<mod>{0}</mod>", _mod);
            sb.AppendFormat("<serie>{0}</serie>", _serie);
            sb.AppendFormat("<nNF>{0}</nNF>", _nNF);
            sb.AppendFormat("<dhEmi>{0}</dhEmi>", _dhEmi);
            // The exit/entry date, contingency date and justification are optional. A null or
            // empty value leaves the element out entirely, while whitespace-only text is still
            // written.
            if (!String.IsNullOrEmpty(_dhSaiEnt))
            {
                sb.AppendFormat("<dhSaiEnt>{0}</dhSaiEnt>", _dhSaiEnt);
            }
            sb.AppendFormat("<tpNF>{0}</tpNF>", _tpNF);
            sb.AppendFormat("<idDest>{0}</idDest>", _idDest);
            sb.AppendFormat("<cMunFG>{0}</cMunFG>", _cMunFG);
            sb.AppendFormat("<tpImp>{0}</tpImp>", _tpImp);
            sb.AppendFormat("<tpEmis>{0}</tpEmis>", _tpEmis);
            sb.AppendFormat("<cDV>{0}</cDV>", _cDV);
            sb.AppendFormat("<tpAmb>{0}</tpAmb>", _tpAmb);
            sb.AppendFormat("<finNFe>{0}</finNFe>", _finNFe);
            sb.AppendFormat("<indFinal>{0}</indFinal>", _indFinal);
            sb.AppendFormat("<indPres>{0}</indPres>", _indPres);
            sb.AppendFormat("<procEmi>{0}</procEmi>", _procEmi);
            sb.AppendFormat("<verProc>{0}</verProc>", _verProc);
            if (!String.IsNullOrEmpty(_dhCont))
            {
                sb.AppendFormat("<dhCont>{0}</dhCont>", _dhCont);
            }
            if (!String.IsNullOrEmpty(_xJust))
            {
                sb.AppendFormat("<xJust>{0}</xJust>", _xJust);
            }

            // _NFref is appended raw, with no tag of its own, so the caller has to pass complete
            // XML for that content. It lands after xJust and right before the closing ide tag.
            if (!String.IsNullOrEmpty(_NFref))
            {
                sb.Append(_NFref);
            }
            sb.Append("</ide>");

            return sb.ToString();
        }
        /// <summary>
        /// Writes the II group with all four amounts always present, each passed through
        /// Double_To_String with 2, so zero values appear rather than being omitted.
        /// </summary>
        public string II(
            double _vBC,
            double _vDespAdu,
            double _vII,
            double _vIOF)
        {
            StringBuilder sb = new StringBuilder();


            sb.Append("<II>");
            sb.AppendFormat("<vBC>{0}</vBC>", Double_To_String(_vBC,2));
            sb.AppendFormat("<vDespAdu>{0}</vDespAdu>", Double_To_String(_vDespAdu, 2));
            sb.AppendFormat("<vII>{0}</vII>", Double_To_String(_vII, 2));
            sb.AppendFormat("<vIOF>{0}</vIOF>", Double_To_String(_vIOF, 2));
            sb.Append("</II>");
            return sb.ToString();
        }
        /// <summary>
        /// Chooses one IPI layout by testing in order: a positive _pIPI, then CST 50, 53, 99 and
        /// 03, and finally a catch-all. The first match wins, so a positive _pIPI forces the
        /// rate-based IPITrib form whatever the CST. Every branch writes cEnq first.
        /// </summary>
        public string IPI(
            string _clEnq,
            string _CNPJProd,
            string _cSelo,
            double _qSelo,
            string _cEnq,
            string _CST,
            double _vBC,
            double _pIPI,
            double _vIPI,
            double _qUnid,
            double _vUnid)
        {
            StringBuilder sb = new StringBuilder();

            // A null or empty _clEnq falls back to 999, and each branch then writes that value as
            // cEnq.
            if (String.IsNullOrEmpty(_clEnq))
            {
                _clEnq = "999";
            }
            sb.Append("<IPI>");
            // The rate form writes base, rate and amount with precision 2. For example, CST 50
            // with _pIPI 10 lands here rather than in the CST 50 branch, so its seal fields are
            // not written.
            if (_pIPI > 0)
            {
                sb.AppendFormat("<cEnq>{0}</cEnq>", _clEnq);
                sb.Append("<IPITrib>");
                sb.AppendFormat("<CST>{0}</CST>", _CST);
                sb.AppendFormat("<vBC>{0}</vBC>", Double_To_String(_vBC, 2));
                sb.AppendFormat("<pIPI>{0}</pIPI>", Double_To_String(_pIPI, 2));
                sb.AppendFormat("<vIPI>{0}</vIPI>", Double_To_String(_vIPI, 2));
                sb.Append("</IPITrib>");
            }
            else if (_CST == "50")
            {
                // CST 50 without a positive rate uses the unit form. It is the only branch that
                // writes cSelo and qSelo, which sit outside IPITrib. qSelo uses precision 0, while
                // qUnid and vUnid use 4.
                sb.AppendFormat("<cEnq>{0}</cEnq>", _clEnq);
                sb.AppendFormat("<cSelo>{0}</cSelo>", _cSelo);
                sb.AppendFormat("<qSelo>{0}</qSelo>", Double_To_String(_qSelo, 0));
                sb.Append("<IPITrib>");
                sb.AppendFormat("<CST>{0}</CST>", _CST);
                sb.AppendFormat("<qUnid>{0}</qUnid>", Double_To_String(_qUnid, 4));
                sb.AppendFormat("<vUnid>{0}</vUnid>", Double_To_String(_vUnid, 4));
                sb.AppendFormat("<vIPI>{0}</vIPI>", Double_To_String(_vIPI, 2));
                sb.Append("</IPITrib>");
            }
            else if (_CST == "53")
            {
                // CST 53, like 03 below, gives an IPINT group holding only the CST; any quantities
                // or amounts passed are ignored.
                sb.AppendFormat("<cEnq>{0}</cEnq>", _clEnq);
                sb.Append("<IPINT>");
                sb.AppendFormat("<CST>{0}</CST>", _CST);
                sb.Append("</IPINT>");
            }
            else if (_CST == "99")
            {
                // CST 99 without a positive rate uses the same unit form as CST 50, but without
                // seal fields.
                sb.AppendFormat("<cEnq>{0}</cEnq>", _clEnq);
                sb.Append("<IPITrib>");
                sb.AppendFormat("<CST>{0}</CST>", _CST);
                sb.AppendFormat("<qUnid>{0}</qUnid>", Double_To_String(_qUnid, 4));
                sb.AppendFormat("<vUnid>{0}</vUnid>", Double_To_String(_vUnid, 4));
                sb.AppendFormat("<vIPI>{0}</vIPI>", Double_To_String(_vIPI, 2));
                sb.Append("</IPITrib>");
            }
            else if (_CST == "03")
            {
                sb.AppendFormat("<cEnq>{0}</cEnq>", _clEnq);
                sb.Append("<IPINT>");
                sb.AppendFormat("<CST>{0}</CST>", _CST);
                sb.Append("</IPINT>");
            }
            else
            {
                // Any other CST, including null or empty, lands in IPINT, where quantity and
                // amount are added only when positive.
                sb.AppendFormat("<cEnq>{0}</cEnq>", _clEnq);
                sb.Append("<IPINT>");
                sb.AppendFormat("<CST>{0}</CST>", _CST);
                if (_qUnid > 0)
                {
                    sb.AppendFormat("<qUnid>{0}</qUnid>", Double_To_String(_qUnid, 4));
                }
                if (_pIPI > 0 && _vUnid > 0)
                {
                    sb.AppendFormat("<vUnid>{0}</vUnid>", Double_To_String(_vUnid, 4));
                }
                if (_vIPI > 0)
                {
                    sb.AppendFormat("<vIPI>{0}</vIPI>", Double_To_String(_vIPI, 2));
                }
                sb.Append("</IPINT>");
            }
            sb.Append("</IPI>");
            return sb.ToString();
        }
    }
}
