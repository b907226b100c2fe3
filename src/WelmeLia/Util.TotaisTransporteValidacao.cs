/*
 * Builds XML fragments for the totals, transport, withheld-tax and payment groups by string
 * concatenation, and checks the arguments of several operations, reporting a numeric code plus a
 * message. Nested groups are composed bottom-up: a caller first builds inner fragments with
 * methods such as lacres, vol, transporta, veicTransp or detPag. It then passes those finished
 * strings into an outer builder such as transportador2G or pagamento400, which appends them
 * unchanged. Builders emit required tags unconditionally and optional ones only when positive or
 * non-empty, in a fixed order. Validators share one pattern in which the first failing check
 * decides the reported code. A private routine draws an empty box layout onto an A4 PDF page.
 */
using System;
using System.Text;
using System.Net.Security;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using PdfSharpCore;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;
using PdfSharpCore.Drawing.Layout;

namespace WelmeLia
{
    public partial class Util : IUtil
    {
        #region Totais

        /// <summary>
        /// Returns the ICMSTot group as one string. Required amounts are written even when zero.
        /// The three optional interstate tags and vTotTrib are written only for values above zero,
        /// so zero and negative inputs both drop them. For example, vFCPUFDest_Opc = 0 and
        /// vICMSUFDest_Opc = 12.5 yields a vICMSUFDest tag but no vFCPUFDest tag.
        /// </summary>
        public string totalICMSNT2015003(double vBC, double vICMS, double vBCST, double vST, double vProd, double vFrete, double vSeg, double vDesc, double vII,
            double vIPI, double vPIS, double vCOFINS, double vOutro, double vNF, double vTotTrib, double vICMSDeson, double vICMSUFDest_Opc, double vICMSUFRemet_Opc, double vFCPUFDest_Opc)
        {
            // A fresh builder per call; the method keeps no state between calls.
            StringBuilder xmlString = new StringBuilder();

            xmlString.Append("<ICMSTot>");
            // Each amount is formatted with 2 decimals by Double_To_String.
            xmlString.AppendFormat("<vBC>{0}</vBC>", Double_To_String(vBC, 2));
            xmlString.AppendFormat("<vICMS>{0}</vICMS>", Double_To_String(vICMS, 2));
            // vICMSDeson is always written, right after vICMS and ahead of the optional interstate
            // tags. Moving appends changes the tag order of the output.
            xmlString.AppendFormat("<vICMSDeson>{0}</vICMSDeson>", Double_To_String(vICMSDeson, 2));

            //TAG Opcionais usadas para o NT2015.003 - Mostrar o ICMS UF Destino para NFe
            if (vFCPUFDest_Opc > 0)
                xmlString.AppendFormat("<vFCPUFDest>{0}</vFCPUFDest>", Double_To_String(vFCPUFDest_Opc, 2));
            if (vICMSUFDest_Opc > 0)
                xmlString.AppendFormat("<vICMSUFDest>{0}</vICMSUFDest>", Double_To_String(vICMSUFDest_Opc, 2));
            if (vICMSUFRemet_Opc > 0)
                xmlString.AppendFormat("<vICMSUFRemet>{0}</vICMSUFRemet>", Double_To_String(vICMSUFRemet_Opc, 2));

            xmlString.AppendFormat("<vBCST>{0}</vBCST>", Double_To_String(vBCST, 2));
            xmlString.AppendFormat("<vST>{0}</vST>", Double_To_String(vST, 2));
            xmlString.AppendFormat("<vProd>{0}</vProd>", Double_To_String(vProd, 2));
            xmlString.AppendFormat("<vFrete>{0}</vFrete>", Double_To_String(vFrete, 2));
            xmlString.AppendFormat("<vSeg>{0}</vSeg>", Double_To_String(vSeg, 2));
            xmlString.AppendFormat("<vDesc>{0}</vDesc>", Double_To_String(vDesc, 2));
            xmlString.AppendFormat("<vII>{0}</vII>", Double_To_String(vII, 2));
            xmlString.AppendFormat("<vIPI>{0}</vIPI>", Double_To_String(vIPI, 2));
            xmlString.AppendFormat("<vPIS>{0}</vPIS>", Double_To_String(vPIS, 2));
            xmlString.AppendFormat("<vCOFINS>{0}</vCOFINS>", Double_To_String(vCOFINS, 2));
            xmlString.AppendFormat("<vOutro>{0}</vOutro>", Double_To_String(vOutro, 2));
            xmlString.AppendFormat("<vNF>{0}</vNF>", Double_To_String(vNF, 2));
            // vTotTrib is the only optional tag after vNF; it is skipped at zero, so callers
            // cannot force an explicit 0.00 here.
            if (vTotTrib > 0)
                xmlString.AppendFormat("<vTotTrib>{0}</vTotTrib>", Double_To_String(vTotTrib, 2));
            xmlString.Append("</ICMSTot>");

            return xmlString.ToString();
        }

        /// <summary>
        /// Returns the ISSQNtot group, or an empty string when there is nothing to report. The
        /// caller can then append the result unconditionally.
        /// </summary>
        public string totalISS310(double vServ_Opc, double vBC_Opc, double vISS_Opc, double vPIS_Opc, double vCOFINS_Opc, string dCompet, double vDeducao_Opc, double vOutro_Opc,
            double vDescIncond_Opc, double vDescCond_Opc, double vISSRet_Opc, string cRegTrib_Opc)
        {
            //Se o vServ e vBC_Opc forem zerados retorna string vazia
            if (vServ_Opc == 0 && vBC_Opc == 0){
                // Example: vServ_Opc = 0 and vBC_Opc = 0 return "" before any tag is built,
                // whatever the other amounts are.
                return string.Empty;
            }
            //Se vISS, vPIS e vCOFINS forem zerados retorna string vazia
            if ((vISS_Opc == 0 && vPIS_Opc == 0 && vCOFINS_Opc == 0)){
                // Second early exit: with vServ_Opc = 100 but vISS, vPIS and vCOFINS all zero, the
                // group is still suppressed.
                return string.Empty;
            }

            // From here on at least one of vServ/vBC and one of vISS/vPIS/vCOFINS is non-zero.
            // Each amount still gets its own > 0 test, so a negative value is silently left out.
            StringBuilder xmlString = new StringBuilder();

            xmlString.Append("<ISSQNtot>");
            if (vServ_Opc > 0) xmlString.AppendFormat("<vServ>{0}</vServ>", Double_To_String(vServ_Opc, 2));
            if (vBC_Opc > 0) xmlString.AppendFormat("<vBC>{0}</vBC>", Double_To_String(vBC_Opc, 2));
            if (vISS_Opc > 0) xmlString.AppendFormat("<vISS>{0}</vISS>", Double_To_String(vISS_Opc, 2));
            if (vPIS_Opc > 0) xmlString.AppendFormat("<vPIS>{0}</vPIS>", Double_To_String(vPIS_Opc, 2));
            if (vCOFINS_Opc > 0) xmlString.AppendFormat("<vCOFINS>{0}</vCOFINS>", Double_To_String(vCOFINS_Opc, 2));
            // dCompet is the only unconditional tag and is inserted verbatim, without escaping or
            // format checks. A null value yields an empty element, because string formatting
            // renders null as empty text.
            xmlString.AppendFormat("<dCompet>{0}</dCompet>", dCompet);
            if (vDeducao_Opc > 0) xmlString.AppendFormat("<vDeducao>{0}</vDeducao>", Double_To_String(vDeducao_Opc, 2));
            if (vOutro_Opc > 0) xmlString.AppendFormat("<vOutro>{0}</vOutro>", Double_To_String(vOutro_Opc, 2));
            if (vDescIncond_Opc > 0) xmlString.AppendFormat("<vDescIncond>{0}</vDescIncond>", Double_To_String(vDescIncond_Opc, 2));
            if (vDescCond_Opc > 0) xmlString.AppendFormat("<vDescCond>{0}</vDescCond>", Double_To_String(vDescCond_Opc, 2));
            if (vISSRet_Opc > 0) xmlString.AppendFormat("<vISSRet>{0}</vISSRet>", Double_To_String(vISSRet_Opc, 2));
            // cRegTrib goes in as given; an empty or null code omits the tag.
            if (!string.IsNullOrEmpty(cRegTrib_Opc)) xmlString.AppendFormat("<cRegTrib>{0}</cRegTrib>", cRegTrib_Opc);
            xmlString.Append("</ISSQNtot>");

            return xmlString.ToString();
        }

        #endregion Totais

        #region Transporte

        /// <summary>
        /// Wraps the transport group. Apart from _modFrete, every argument is expected to be a
        /// complete XML fragment already built by the caller, such as the output of transporta,
        /// retTransp, veicTransp, reboque, balsa or vol. Fragments are appended raw in parameter
        /// order, so that order fixes their order in the output.
        /// </summary>
        public string transportador2G(string _modFrete, string _transporta, string _retTransp, string _veicTransp, string _reboque, string _vagao, string _balsa, string _vol)
        {
            StringBuilder xmlString = new StringBuilder();

            xmlString.Append("<transp>");
            // modFrete is always written first, even when empty, and is not escaped.
            xmlString.AppendFormat("<modFrete>{0}</modFrete>", _modFrete);
            // The exact string "9" suppresses every child group, producing just
            // <transp><modFrete>9</modFrete></transp>. Any other value, including null or " 9",
            // lets the children through.
            if (_modFrete != "9")
            {
                if (!string.IsNullOrEmpty(_transporta))
                {
                    xmlString.Append(_transporta);
                }
                if (!string.IsNullOrEmpty(_retTransp))
                {
                    xmlString.Append(_retTransp);
                }
                if (!string.IsNullOrEmpty(_veicTransp))
                {
                    xmlString.Append(_veicTransp);
                }
                if (!string.IsNullOrEmpty(_reboque))
                {
                    xmlString.Append(_reboque);
                }
                if (!string.IsNullOrEmpty(_vagao))
                {
                    xmlString.Append(_vagao);
                }
                if (!string.IsNullOrEmpty(_balsa))
                {
                    xmlString.Append(_balsa);
                }
                // _vol is appended once as-is. Several volumes must already be concatenated by the
                // caller into this single string.
                if (!string.IsNullOrEmpty(_vol))
                {
                    xmlString.Append(_vol);
                }
            }
            xmlString.Append("</transp>");

            return xmlString.ToString();
        }

        /// <summary>
        /// Returns the retTransp group with all six tags always present. The four amounts,
        /// including the rate pICMSRet, use two decimals; CFOP is written as a plain integer and
        /// cMunFG verbatim.
        /// </summary>
        public string retTransp(double vServ, double vBCRet, double pICMSRet, double vICMSRet, int CFOP, string cMunFG)
        {
            StringBuilder xmlString = new StringBuilder();

            xmlString.Append("<retTransp>");
            xmlString.AppendFormat("<vServ>{0}</vServ>", Double_To_String(vServ,2));
            xmlString.AppendFormat("<vBCRet>{0}</vBCRet>", Double_To_String(vBCRet, 2));
            xmlString.AppendFormat("<pICMSRet>{0}</pICMSRet>", Double_To_String(pICMSRet, 2));
            xmlString.AppendFormat("<vICMSRet>{0}</vICMSRet>", Double_To_String(vICMSRet, 2));
            xmlString.AppendFormat("<CFOP>{0}</CFOP>", CFOP);
            xmlString.AppendFormat("<cMunFG>{0}</cMunFG>", cMunFG);
            xmlString.Append("</retTransp>");

            return xmlString.ToString();
        }

        /// <summary>
        /// Returns the transporta group identifying the carrier. Either CNPJ or CPF is written,
        /// never both, followed by the name and the optional registration and address tags.
        /// </summary>
        public string transporta(string CNPJ, string CPF, string xNome, string IE, string xEnder, string xMun, string UF)
        {
            StringBuilder xmlString = new StringBuilder();

            // Names and addresses are trimmed before the empty checks, so a value of only spaces
            // is treated as empty and its tag is omitted; they are then escaped as XML text.
            if (xEnder != null) xEnder = System.Security.SecurityElement.Escape(xEnder.Trim());
            if (xMun != null) xMun = System.Security.SecurityElement.Escape(xMun.Trim());
            if (xNome != null) xNome = System.Security.SecurityElement.Escape(xNome.Trim());

            xmlString.Append("<transporta>");
            // CNPJ wins whenever it is non-empty. If both CNPJ and CPF are empty, an empty CPF
            // element is still written, so the identifier slot is never missing.
            if (!string.IsNullOrEmpty(CNPJ))
            {
                xmlString.AppendFormat("<CNPJ>{0}</CNPJ>", CNPJ);
            }
            else
            {
                xmlString.AppendFormat("<CPF>{0}</CPF>", CPF);
            }
            // xNome is always written. It is escaped, and a null name gives an empty element.
            xmlString.AppendFormat("<xNome>{0}</xNome>", xNome);
            // IE and UF are neither trimmed nor escaped, unlike the three text fields above; only
            // an empty value omits their tags.
            if (!string.IsNullOrEmpty(IE))
            {
                xmlString.AppendFormat("<IE>{0}</IE>", IE);
            }
            if (!string.IsNullOrEmpty(xEnder))
            {
                xmlString.AppendFormat("<xEnder>{0}</xEnder>", xEnder);
            }
            if (!string.IsNullOrEmpty(xMun))
            {
                xmlString.AppendFormat("<xMun>{0}</xMun>", xMun);
            }
            if (!string.IsNullOrEmpty(UF))
            {
                xmlString.AppendFormat("<UF>{0}</UF>", UF);
            }
            xmlString.Append("</transporta>");

            return xmlString.ToString();
        }

        /// <summary>
        /// Returns the retTrib group with all seven withheld amounts written unconditionally at two
        /// decimals. Zero values appear as explicit zero tags rather than being dropped.
        /// </summary>
        public string tributoRetido(double _vRetPIS, double _vRetCOFINS, double _vRetCSLL, double _vBCIRRF,
            double _vIRRF, double _vBCRetPrev, double _vRetPrev)
        {
            StringBuilder xmlString = new StringBuilder();

            xmlString.Append("<retTrib>");
            xmlString.AppendFormat("<vRetPIS>{0}</vRetPIS>", Double_To_String(_vRetPIS, 2));
            xmlString.AppendFormat("<vRetCOFINS>{0}</vRetCOFINS>", Double_To_String(_vRetCOFINS, 2));
            xmlString.AppendFormat("<vRetCSLL>{0}</vRetCSLL>", Double_To_String(_vRetCSLL, 2));
            xmlString.AppendFormat("<vBCIRRF>{0}</vBCIRRF>", Double_To_String(_vBCIRRF, 2));
            xmlString.AppendFormat("<vIRRF>{0}</vIRRF>", Double_To_String(_vIRRF, 2));
            xmlString.AppendFormat("<vBCRetPrev>{0}</vBCRetPrev>", Double_To_String(_vBCRetPrev, 2));
            xmlString.AppendFormat("<vRetPrev>{0}</vRetPrev>", Double_To_String(_vRetPrev, 2));
            xmlString.Append("</retTrib>");

            return xmlString.ToString();
        }
        #endregion Transporte

        #region NT2013.005
        /// <summary>
        /// Returns a veicTransp fragment meant to be passed into transportador2G. Plate and UF are
        /// always written verbatim; RNTC appears only when non-empty.
        /// </summary>
        public string veicTransp(string _placa, string _UF, string _RNTC)
        {
            System.Text.StringBuilder xmlString = new System.Text.StringBuilder();

            xmlString.Append("<veicTransp>");
            xmlString.AppendFormat("<placa>{0}</placa>", _placa);
            xmlString.AppendFormat("<UF>{0}</UF>", _UF);
            if (!String.IsNullOrEmpty(_RNTC)) 
                xmlString.AppendFormat("<RNTC>{0}</RNTC>", _RNTC);
            xmlString.Append("</veicTransp>");

            return xmlString.ToString();
        }

        /// <summary>
        /// Same layout as veicTransp under a reboque root. Each call produces one trailer, so
        /// several trailers must be concatenated by the caller.
        /// </summary>
        public string reboque(string placa, string UF, string RNTC)
        {
            System.Text.StringBuilder xmlString = new System.Text.StringBuilder();

            xmlString.Append("<reboque>");
            xmlString.AppendFormat("<placa>{0}</placa>", placa);
            xmlString.AppendFormat("<UF>{0}</UF>", UF);
            if (!String.IsNullOrEmpty(RNTC))
                xmlString.AppendFormat("<RNTC>{0}</RNTC>", RNTC);
            xmlString.Append("</reboque>");

            return xmlString.ToString();
        }

        /// <summary>
        /// Returns one vol group. qVol is written with zero decimals, and both weights with three
        /// decimals only when above zero. The text fields are optional and unescaped. _lacres must
        /// already be a finished fragment, typically one or more lacres outputs joined together.
        /// </summary>
        public string vol(double _qVol, string _esp, string _marca,
            string _nVol, double _pesoL, double _pesoB, string _lacres)
        {
            StringBuilder xmlString = new StringBuilder();

            xmlString.Append("<vol>");
            // qVol is always written, so a zero quantity still yields a qVol tag.
            xmlString.AppendFormat("<qVol>{0}</qVol>", Double_To_String(_qVol, 0));
            if (!String.IsNullOrEmpty(_esp))
                xmlString.AppendFormat("<esp>{0}</esp>", _esp);
            if (!String.IsNullOrEmpty(_marca))
                xmlString.AppendFormat("<marca>{0}</marca>", _marca);
            if (!String.IsNullOrEmpty(_nVol))
                xmlString.AppendFormat("<nVol>{0}</nVol>", _nVol);
            if (_pesoL > 0)
                xmlString.AppendFormat("<pesoL>{0}</pesoL>", Double_To_String(_pesoL, 3));
            if (_pesoB > 0)
                xmlString.AppendFormat("<pesoB>{0}</pesoB>", Double_To_String(_pesoB, 3));
            // Seals go last, after the weights, and are appended raw without wrapping.
            if (!String.IsNullOrEmpty(_lacres))
                xmlString.Append(_lacres);
            xmlString.Append("</vol>");

            return xmlString.ToString();
        }

        /// <summary>
        /// One seal per call; a volume with several seals needs one call each, with the results
        /// concatenated into the _lacres argument of vol.
        /// </summary>
        public string lacres(string nLacre)
        {
            StringBuilder xmlString = new StringBuilder();

            xmlString.Append("<lacres>");
            xmlString.AppendFormat("<nLacre>{0}</nLacre>", nLacre);
            xmlString.Append("</lacres>");

            return xmlString.ToString();
        }

        /// <summary>
        /// Returns a vag group: serie and nVag always, nSeq only when non-empty, then TU always. TU
        /// comes after nSeq, so the optional tag sits between required ones.
        /// </summary>
        public string vag(string serie, string nVag, string nSeq_Opc, string TU)
        {
            StringBuilder xmlString = new StringBuilder();

            xmlString.Append("<vag>");
            xmlString.AppendFormat("<serie>{0}</serie>", serie);
            xmlString.AppendFormat("<nVag>{0}</nVag>", nVag);
            if (!string.IsNullOrEmpty(nSeq_Opc))
                xmlString.AppendFormat("<nSeq>{0}</nSeq>", nSeq_Opc);
            xmlString.AppendFormat("<TU>{0}</TU>", TU);
            xmlString.Append("</vag>");

            return xmlString.ToString();
        }

        /// <summary>
        /// Wraps a single xBalsa value verbatim; null or empty still produces the element.
        /// </summary>
        public string balsa(string xBalsa)
        {
            StringBuilder xmlString = new StringBuilder();

            xmlString.Append("<balsa>");
            xmlString.AppendFormat("<xBalsa>{0}</xBalsa>", xBalsa);
            xmlString.Append("</balsa>");

            return xmlString.ToString();
        }
        #endregion NT2013.005

        #region Pagamento NT2013.005
        /// <summary>
        /// Função para gerar o XML do grupo Pagamento pag
        /// </summary>
        public string pagamento400(string detPag, double vTroco_Opc)
        {
            // detPag is expected to be one or more detPag outputs concatenated by the caller. The
            // change tag vTroco follows them and only appears when above zero.
            StringBuilder xmlString = new StringBuilder();

            xmlString.Append("<pag>");
            // An empty detPag argument gives a pag group with no payment entries, or only vTroco.
            if (!String.IsNullOrEmpty(detPag))
                xmlString.Append(detPag);
            if(vTroco_Opc > 0)
                xmlString.AppendFormat("<vTroco>{0}</vTroco>", Double_To_String(vTroco_Opc,2));
            xmlString.Append("</pag>");

            return xmlString.ToString();
        }

        /// <summary>
        /// Returns one detPag entry. tPag and vPag are always written; vPag uses two decimals.
        /// </summary>
        public string detPag(string tPag, double vPag, string tpIntegra_Opc, string CNPJ_Opc, string tBand_Opc, string cAut_Opc)
        {
            StringBuilder xmlString = new StringBuilder();

            xmlString.Append("<detPag>");
            xmlString.AppendFormat("<tPag>{0}</tPag>", tPag);
            xmlString.AppendFormat("<vPag>{0}</vPag>", Double_To_String(vPag,2));
            // The card subgroup depends only on tpIntegra_Opc. When it is empty, CNPJ_Opc,
            // tBand_Opc and cAut_Opc are ignored even if supplied.
            if (!string.IsNullOrEmpty(tpIntegra_Opc))
            {
                xmlString.Append("<card>");
                xmlString.AppendFormat("<tpIntegra>{0}</tpIntegra>", tpIntegra_Opc);
                if (!string.IsNullOrEmpty(CNPJ_Opc))
                    xmlString.AppendFormat("<CNPJ>{0}</CNPJ>", CNPJ_Opc);
                if (!string.IsNullOrEmpty(tBand_Opc))
                    xmlString.AppendFormat("<tBand>{0}</tBand>", tBand_Opc);
                if (!string.IsNullOrEmpty(cAut_Opc))
                    xmlString.AppendFormat("<cAut>{0}</cAut>", cAut_Opc);
                xmlString.Append("</card>");
            }
            xmlString.Append("</detPag>");

            return xmlString.ToString();
        }
        #endregion Pagamento NT2013.005

        #region DANFE
        /// <summary>
        /// Draws a fixed set of empty rectangles and one dotted line onto a single A4 page and
        /// saves it to the given path. No document data is read or written into the boxes.
        /// </summary>
        private void ImprimirDANFE(string arquivo)
        {
            var fonteTamanho4_45 = new XFont("Arial", 4.45);

            var fonteTamanho5_0Normal = new XFont("Arial", 5.0, XFontStyle.Regular);
            var fonteTamanho3_5_Negrito = new XFont("Arial", 3.5, XFontStyle.Bold);
            var fonteTamanho3_2 = new XFont("Arial", 3.2);
            var fonteTamanho3_0_Negrito = new XFont("Arial", 3.0, XFontStyle.Bold);

            // The document is disposed at the end of the using block, so Save must run inside it.
            using (var pdf = new PdfDocument())
            {
                // A4 is 210 x 297 mm. With millimetre drawing units below, every box spans at most
                // x = 5 to 205, leaving 5 mm side margins.
                var papelLS = PageSizeConverter.ToSize(PageSize.A4);

                PdfPage pg = pdf.AddPage();

                pg.Width = papelLS.Width;
                pg.Height = papelLS.Height;
                pg.Orientation = PageOrientation.Portrait;

                // All coordinates passed to frame and DrawLine are therefore millimetres, not
                // points.
                XGraphics gfx = XGraphics.FromPdfPage(pg, XGraphicsUnit.Millimeter);
                XTextFormatter txf = new XTextFormatter(gfx);

                XPen linhaFina = new XPen(XColors.Black, 0.2);
                XPen linhaGrossa = new XPen(XColors.Black, 0.3);
                // Despite the thicker 0.3 width, this pen draws dots, and it is used only for the
                // separator line.
                linhaGrossa.DashStyle = XDashStyle.Dot;

                System.Drawing.Size canto = new System.Drawing.Size(3, 3);

                // Every box uses the thin 0.2 pen. The arguments are left, top, width and height
                // in millimetres; a box at (5, 14, 40, 9) covers x 5 to 45 and y 14 to 23.
                Action<float, float, float, float> frame = (posX, posY, sizX, sizY) =>
                {
                    gfx.DrawRectangle(linhaFina, posX, posY, sizX, sizY);
                };

                frame(5, 5, 160, 9f); //Nome Emitente
                frame(5, 14, 40, 9f); //CNPJ
                frame(45, 14, 120, 9f); //Insc Munic
                // Placed at x 168 to 205, this box sits to the right of the two 160- and 120-wide
                // boxes, which end at x 165.
                frame(168, 5, 37, 18); //Tipo NF

                //Linha Tracejada do Produto
                gfx.DrawLine(linhaGrossa, 5, 25, 205, 25);

                frame(5, 27, 85, 30f); //Destinatario Remetente
                frame(90, 27, 32, 30f); //Emissao NF
                frame(122, 27, 83, 30f); //Caixa Formulario

                frame(5, 57, 117, 9f); //Nome Razao
                frame(122, 57, 83, 9f); //CNPJ Destinatario

                frame(5, 66, 30, 9f); //Data Emissao
                frame(35, 66, 40, 9f); //Insc Estadual
                frame(75, 66, 47, 9f); //Insc Municipal
                frame(122, 66, 83, 9f); //Valor Total Nota

                frame(5, 79, 124, 9f); //Endereco
                frame(129, 79, 40, 9f); //Valor Total
                frame(173, 79, 32, 9f); //Cep

                frame(5, 88, 90, 9f); //Cidade
                frame(95, 88, 44, 9f); //Cidade
                frame(139, 88, 30, 9f); //Data
                frame(173, 88, 32, 9f); //Codigo Antt

                frame(5, 97, 50, 9f); //Local Coleta
                frame(55, 97, 50, 9f); //Qtd. Coleta
                frame(105, 97, 20, 9f); //Especie
                frame(125, 97, 44, 9f); //Nro Cte
                frame(173, 97, 32, 9f); //Codigo Antt

                //Caixa Informaçoes Fiscais
                frame(5, 110, 200, 9f); //Informações

                // Save writes to the path directly. Any error opening the file propagates to the
                // caller, since nothing here catches it.
                pdf.Save(arquivo);
            }
        }
        #endregion DANFE

        #region Verifica Parametros
        #region Consulta Notas Fiscais
        /// <summary>
        /// Checks that each key component is non-empty and returns early at the first missing one.
        /// It returns 0 with an empty message when all are present. Only emptiness is tested, not
        /// length or content. tpEmis is checked last, after codigoSeguranca, so with both missing
        /// the code is 5609.
        /// </summary>
        private int CriaChaveNFe2G_Valida_Parametros(string cUF, string Ano, string Mes, string CNPJ, string modelo, string serie, string numero, string tpEmis, string codigoSeguranca, out string msgResultado)
        {
            // Cleared first so the out parameter is set on the success path too.
            msgResultado = "";

            if (string.IsNullOrEmpty(cUF))
            {
                msgResultado = "5602 - Erro: O parâmetro cUF não informado, ou inválido";
                return 5602;
            }
            if (string.IsNullOrEmpty(Ano))
            {
                msgResultado = "5603 - Erro: O parâmetro ano não informado";
                return 5603;
            }
            if (string.IsNullOrEmpty(Mes))
            {
                msgResultado = "5604 - Erro: O parâmetro mes não informado";
                return 5604;
            }
            if (string.IsNullOrEmpty(CNPJ))
            {
                msgResultado = "5605 - Erro: O parâmetro CNPJ não informado";
                return 5605;
            }
            if (string.IsNullOrEmpty(modelo))
            {
                msgResultado = "5606 - Erro: O parâmetro modelo não informado";
                return 5606;
            }
            if (string.IsNullOrEmpty(serie))
            {
                msgResultado = "5607 - Erro: O parâmetro serie não informado";
                return 5607;
            }
            if (string.IsNullOrEmpty(numero))
            {
                msgResultado = "5608 - Erro: O parâmetro numero não informado";
                return 5608;
            }
            if (string.IsNullOrEmpty(codigoSeguranca))
            {
                msgResultado = "5609 - Erro: O parâmetro codigoSeguranca não informado";
                return 5609;
            }
            if (string.IsNullOrEmpty(tpEmis))
            {
                msgResultado = string.Format("5618 - Erro: O conteúdo do parâmetro tpEmis [{0}] é inválido [1-5]", tpEmis);
                return 5618;
            }

            return 0;
        }

        /// <summary>
        /// Only XMLString is checked; RefUri and nomeCertificado are not examined. The outcome
        /// travels only through cResultado and msgResultado, while the return value is empty on
        /// both paths.
        /// </summary>
        private string Assinar_Valida_Parametros(string XMLString, string RefUri, string nomeCertificado, out int cResultado, out string msgResultado)
        {
            msgResultado = "";
            cResultado = 0;

            // A null or empty XML yields 5305; any non-empty string passes, well-formed or not.
            if (string.IsNullOrEmpty(XMLString))
            {
                cResultado = 5305;
                msgResultado = "Erro: Falha no acesso ao XML, XML mal formado ou XML vazio";
                return string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// Validates the correction-letter arguments. Every check is guarded by cStat == 0, so only
        /// the first failure is reported. For example, tipoAmbiente = 3 with an empty versao
        /// reports 5201, not 6101. The return value is always empty; callers must read cStat and
        /// msgResultado.
        /// </summary>
        private string EnviaCCe2G_Valida_Parametros(string siglaWS, int tipoAmbiente, string nomeCertificado,
            string versao, out string msgDados, out string msgRetWS, out int cStat, out string msgResultado, string chaveNFe,
            string txtCorrecao, int textoAcentuado, int nroCorrecao, string dataCorrecao, out string nroProtocolo,out string dhProtocolo, 
            string proxy = "", string usuario = "", string senha = "", string licenca = "")
        {
            // All string outputs start empty, so on success msgResultado is "" and cStat is 0.
            msgRetWS = msgDados = msgResultado = nroProtocolo = dhProtocolo = "";

            cStat = 0;

            if (cStat == 0 && (tipoAmbiente != 1 && tipoAmbiente != 2))
            {
                cStat = 5201;
                msgResultado = string.Format("Erro: O código do tipo de ambiente [{0}] informado diferente de 1 - produção e 2 - homologação", tipoAmbiente.ToString());
            }
            if (cStat == 0 && string.IsNullOrEmpty(versao))
            {
                cStat = 6101;
                msgResultado = "Erro: O parâmetro versao não foi informado";
            }
            if (cStat == 0 && string.IsNullOrEmpty(chaveNFe))
            {
                cStat = 6104;
                msgResultado = "Erro: O parâmetro chaveNFe não informado";
            }
            // The null test is needed because this line is evaluated whenever cStat is 0. A
            // 43-character key reports 6105 with the length 43 in the message.
            if (cStat == 0 && chaveNFe != null && chaveNFe.Length != 44)
            {
                cStat = 6105;
                msgResultado = string.Format("Erro: O tamanho [{0}] do parâmetro chaveNFe informado não tem 44 caracteres", chaveNFe.Length);
            }
            if (cStat == 0 && string.IsNullOrEmpty(nomeCertificado))
            {
                cStat = 6110;
                msgResultado = "Erro: O nome do titular do certificado deve ser informado";
            }
            if (cStat == 0 && string.IsNullOrEmpty(siglaWS))
            {
                cStat = 6141;
                msgResultado = "Erro: O parâmetro siglaWS deve ser informado";
            }
            if (cStat == 0 && string.IsNullOrEmpty(txtCorrecao))
            {
                cStat = 6146;
                msgResultado = "Erro: O parâmetro correcao deve ser informado";
            }
            // Length bounds apply to the raw text, including spaces. Together with the next check,
            // the accepted range is 15 to 1000 characters; a 14-character text gives 6147.
            if (cStat == 0 && txtCorrecao != null && txtCorrecao.Length < 15)
            {
                cStat = 6147;
                msgResultado = string.Format("Erro: O parâmetro correcao deve ter pelo menos 15 caracteres: [{0}]", txtCorrecao);
            }
            if (cStat == 0 && txtCorrecao != null && txtCorrecao.Length > 1000)
            {
                cStat = 6148;
                msgResultado = string.Format("Erro: O parâmetro correcao pode ter no máximo 1000 caracteres: [{0}]", txtCorrecao);
            }
            // nroCorrecao must lie in the 1-20 range that the message names.
            if (cStat == 0 && (nroCorrecao <= 0 || nroCorrecao > 20))
            {
                cStat = 6150;
                msgResultado = string.Format("Erro: O parâmetro nroCCe informado: [{0}] fora da faixa permitida 1-20", nroCorrecao);
            }

            // Only the success of the parse matters; auxDate is not used afterwards. Any format
            // the current culture accepts passes.
            DateTime auxDate = new DateTime(0);
            if (cStat == 0 && !DateTime.TryParse(dataCorrecao, out auxDate))
            {
                cStat = 6151;
                msgResultado = string.Format("Erro: O parâmetro dataCorrecao é inválida: [{0}]", dataCorrecao);
            }

            return string.Empty;
        }

        /// <summary>
        /// Validates the cancellation-event arguments with the same first-failure pattern and empty
        /// return. Codes come from cStat and msgResultado.
        /// </summary>
        private string CancelaNFEvento_Valida_Parametros(string siglaWS, int tipoAmbiente, string nomeCertificado,
            string versao, out string msgDados, out string msgRetWS, out int cStat, out string msgResultado,
            string chaveNFe, string nProtocolo, string justificativa, string dhEvento,
            out string nProtocoloCanc, out string dProtocoloCanc, string proxy = "", string usuario = "", string senha = "", string licenca = "")
        {
            cStat = 0;
            msgDados = msgRetWS = msgResultado = nProtocoloCanc = dProtocoloCanc = "";

            if (cStat == 0 && (tipoAmbiente != 1 && tipoAmbiente != 2))
            {
                cStat = 5201;
                msgResultado = string.Format("Erro: O código do tipo de ambiente [{0}] informado diferente de 1 - produção e 2 - homologação", tipoAmbiente.ToString());
            }
            if (cStat == 0 && string.IsNullOrEmpty(versao))
            {
                cStat = 6101;
                msgResultado = "Erro: O parâmetro versao não foi informado";
            }
            if (cStat == 0 && string.IsNullOrEmpty(chaveNFe))
            {
                cStat = 6104;
                msgResultado = "Erro: O parâmetro chaveNFe não informado";
            }
            if (cStat == 0 && chaveNFe != null && chaveNFe.Length != 44)
            {
                cStat = 6105;
                msgResultado = string.Format("Erro: O tamanho [{0}] do parâmetro chaveNFe informado não tem 44 caracteres", chaveNFe.Length);
            }
            if (cStat == 0)
            {
                // A null protocol number fails here as well; only exactly 15 characters pass.
                if (nProtocolo == null || nProtocolo.Length != 15)
                {
                    cStat = 6108;
                    msgResultado = string.Format("Erro: O conteúdo do parâmetro número do protocolo: [{0}] deve ter 15 posições", nProtocolo);
                }
            }
            if (cStat == 0)
            {
                // A 14-character justification, or null, reports 6109; exactly 15 passes. The text
                // is not trimmed, so spaces count.
                if (justificativa == null || justificativa.Length < 15)
                {
                    cStat = 6109;
                    msgResultado = string.Format("Erro: O conteúdo do parâmetro justificativa: [{0}] deve ter pelo menos 15 posições", justificativa);
                }
            }
            if (cStat == 0 && string.IsNullOrEmpty(nomeCertificado))
            {
                cStat = 6110;
                msgResultado = "Erro: O nome do titular do certificado deve ser informado";
            }
            // By this point an empty chaveNFe has already produced 6104, so this check only
            // matters when cStat is already non-zero, and the guard then skips it.
            if (cStat == 0 && string.IsNullOrEmpty(chaveNFe))
            {
                cStat = 6120;
                msgResultado = "Erro: O parâmetro chave de acesso deve ser informado";
            }
            if (cStat == 0 && string.IsNullOrEmpty(siglaWS))
            {
                cStat = 6141;
                msgResultado = "Erro: O parâmetro siglaWS deve ser informado";
            }

            return string.Empty;
        }

        /// <summary>
        /// Checks only the certificate name and siglaWS, in that order; the document, versao and
        /// other inputs pass unchecked. All outputs are cleared, and the result is read from cStat
        /// and msgResultado.
        /// </summary>
        private string EnviaNFSincrono_Valida_Parametros(string siglaWS, string NFe, string nomeCertificado, string versao, out string msgDados, out string msgRetWS, out int cStat, out string msgResultado,
            out string nroProtocolo, out string dhProtocolo, out string NFeAssinada, string proxy = "", string usuario = "", string senha = "", string licenca = "")
        {

            cStat = 0;
            msgDados = msgRetWS = msgResultado = nroProtocolo = dhProtocolo = NFeAssinada = "";

            if (cStat == 0 && string.IsNullOrEmpty(nomeCertificado))
            {
                cStat = 6110;
                msgResultado = "Erro: O nome do titular do certificado deve ser informado";
            }
            if (cStat == 0 && string.IsNullOrEmpty(siglaWS))
            {
                cStat = 6141;
                msgResultado = "Erro: O parâmetro siglaWS deve ser informado";
            }


            return string.Empty;
        }

        /// <summary>
        /// Same first-failure chain as above, but the code is returned directly instead of through
        /// an out parameter. 0 means every check passed.
        /// </summary>
        private int ConsultaCad2G_Valida_Parametros(string siglaUF, int tipoAmbiente, string nomeCertificado,
            string versao, out string msgDados, out string msgRetWS, out string msgResultado, string tpArgumento, string argumento,
            string proxy = "", string usuario = "", string senha = "")
        {
            int cResultado = 0;
            msgDados = msgRetWS = msgResultado = "";

            if (cResultado == 0 && (tipoAmbiente != 1 && tipoAmbiente != 2))
            {
                cResultado = 5201;
                msgResultado = string.Format("Erro: O código do tipo de ambiente [{0}] informado diferente de 1 - produção e 2 - homologação", tipoAmbiente.ToString());
            }
            if (cResultado == 0 && string.IsNullOrEmpty(versao))
            {
                cResultado = 6101;
                msgResultado = "Erro: O parâmetro versao não foi informado";
            }
            if (cResultado == 0 && string.IsNullOrEmpty(nomeCertificado))
            {
                cResultado = 6110;
                msgResultado = "Erro: O nome do titular do certificado deve ser informado";
            }
            if (cResultado == 0 && string.IsNullOrEmpty(siglaUF))
            {
                cResultado = 6142;
                msgResultado = "Erro: O parâmetro siglaUF deve ser informado";
            }
            // tpArgumento is only tested for emptiness; the message shows the rejected value,
            // which is empty or null here.
            if (cResultado == 0 && string.IsNullOrEmpty(tpArgumento))
            {
                cResultado = 6701;
                msgResultado = string.Format("Erro: O parâmetro tpArgumento informado é inválido [{0}]", tpArgumento);
            }
            if (cResultado == 0 && string.IsNullOrEmpty(argumento))
            {
                cResultado = 6702;
                msgResultado = "Erro: O parâmetro argumento não foi informado";
            }

            return cResultado;
        }

        /// <summary>
        /// Checks environment, version, key presence, key length and then siglaWS, returning the
        /// first failing code or 0. Example: a 44-character key with siglaWS empty returns 6141.
        /// </summary>
        private int ConsultaNF2G_Valida_Parametros(string siglaWS, int tipoAmbiente, string nomeCertificado,
            string versao, out string msgDados, out string msgRetWS, out string msgResultado, string chaveNFe,
            string proxy = "", string usuario = "", string senha = "")
        {
            int cResultado = 0;
            msgDados = msgRetWS = msgResultado = "";

            if (cResultado == 0 && (tipoAmbiente != 1 && tipoAmbiente != 2))
            {
                cResultado = 5201;
                msgResultado = string.Format("Erro: O código do tipo de ambiente [{0}] informado diferente de 1 - produção e 2 - homologação", tipoAmbiente.ToString());
            }
            if (cResultado == 0 && string.IsNullOrEmpty(versao))
            {
                cResultado = 6101;
                msgResultado = "Erro: O parâmetro versao não foi informado";
            }
            if (cResultado == 0 && string.IsNullOrEmpty(chaveNFe))
            {
                cResultado = 6104;
                msgResultado = "Erro: O parâmetro chaveNFe não informado";
            }
            // The null guard keeps this line from throwing, and an empty key has already set 6104,
            // so only non-empty keys of the wrong length reach 6105.
            if (cResultado == 0 && chaveNFe != null && chaveNFe.Length != 44)
            {
                cResultado = 6105;
                msgResultado = string.Format("Erro: O tamanho [{0}] do parâmetro chaveNFe informado não tem 44 caracteres", chaveNFe.Length);
            }
            if (cResultado == 0 && string.IsNullOrEmpty(siglaWS))
            {
                cResultado = 6141;
                msgResultado = "Erro: O parâmetro siglaWS deve ser informado";
            }
            return cResultado;
        }
        #endregion
        #endregion
    }
}
