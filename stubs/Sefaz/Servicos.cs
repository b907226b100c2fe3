// Stand-in for the SEFAZ web services (NF-e/NFC-e 4.00), used by the tests and the example.
// This file: the answer to each message (autorização, consulta, eventos, inutilização,
// consulta cadastro, distribuição DF-e), computed from the request and the records.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using static Sefaz.Xml;

namespace Sefaz
{
    internal static class Servicos
    {
        static readonly Dictionary<string, string> CodigosUF = new Dictionary<string, string>
        {
            { "RO", "11" }, { "AC", "12" }, { "AM", "13" }, { "RR", "14" }, { "PA", "15" }, { "AP", "16" }, { "TO", "17" },
            { "MA", "21" }, { "PI", "22" }, { "CE", "23" }, { "RN", "24" }, { "PB", "25" }, { "PE", "26" }, { "AL", "27" },
            { "SE", "28" }, { "BA", "29" }, { "MG", "31" }, { "ES", "32" }, { "RJ", "33" }, { "SP", "35" }, { "PR", "41" },
            { "SC", "42" }, { "RS", "43" }, { "MS", "50" }, { "MT", "51" }, { "GO", "52" }, { "DF", "53" }
        };

        public static string Responder(XmlElement msg)
        {
            switch (msg.LocalName)
            {
                case "enviNFe": return EnviNFe(msg);
                case "consSitNFe": return ConsSitNFe(msg);
                case "envEvento": return EnvEvento(msg);
                case "inutNFe": return InutNFe(msg);
                case "ConsCad": return ConsCad(msg);
                case "distDFeInt": return DistDFeInt(msg);
                default: throw new NotSupportedException("Mensagem não atendida: " + msg.LocalName);
            }
        }

        // ---- Autorização (enviNFe), always synchronous ----
        static string EnviNFe(XmlElement msg)
        {
            // indSinc is never read, so a lot asking for asynchronous processing still gets its
            // protNFe inline with cStat 104. The real service would instead answer cStat 103 with
            // a receipt number to query later.
            string versao = msg.GetAttribute("versao"), tpAmbLote = null, cUFLote = null;
            var prots = new StringBuilder();
            foreach (XmlElement nfe in Filhos(msg, "NFe"))
            {
                XmlElement inf = Filho(nfe, "infNFe");
                string tpAmb = Txt(inf, "ide", "tpAmb"), cUF = Txt(inf, "ide", "cUF"), mod = Txt(inf, "ide", "mod");
                tpAmbLote = tpAmbLote ?? tpAmb;
                cUFLote = cUFLote ?? cUF;
                string id = inf == null ? "" : inf.GetAttribute("Id");
                string chave = id.StartsWith("NFe") ? id.Substring(3) : id;
                string digVal, cStat, xMotivo, nProt = null;
                // Only the signature, the access key against cUF and mod, duplicity and
                // inutilização are checked. The real service also validates the message against
                // its schema and applies many other business rules before authorizing.
                if (!Assinatura.Confere(nfe, "infNFe", out digVal))
                { cStat = "297"; xMotivo = "Rejeição: Assinatura difere do calculado"; }
                else if (!Chave.Valida(chave) || chave.Substring(0, 2) != cUF || chave.Substring(20, 2) != mod)
                { cStat = "502"; xMotivo = "Rejeição: Erro na Chave de Acesso - Campo Id não corresponde à concatenação dos campos correspondentes"; }
                else if (Estado.Nota(tpAmb, chave) != null)
                { cStat = "204"; xMotivo = "Rejeição: Duplicidade de NF-e"; }
                else if (Inutilizado(tpAmb, chave.Substring(6, 14), chave.Substring(20, 2), int.Parse(chave.Substring(22, 3)), long.Parse(chave.Substring(25, 9)), long.Parse(chave.Substring(25, 9))))
                { cStat = "206"; xMotivo = "Rejeição: NF-e já está inutilizada na Base de dados da SEFAZ"; }
                else
                { cStat = "100"; xMotivo = "Autorizado o uso da NF-e"; nProt = Estado.NovoProtocolo(cUF); }

                string prot = "<protNFe versao=\"" + Esc(versao) + "\"><infProt" + (nProt != null ? " Id=\"ID" + nProt + "\"" : "") + ">" +
                    E("tpAmb", tpAmb) + E("verAplic", VerAplic) + E("chNFe", chave) + E("dhRecbto", Agora()) + E("nProt", nProt) +
                    E("digVal", digVal) + E("cStat", cStat) + E("xMotivo", xMotivo) + "</infProt></protNFe>";
                prots.Append(prot);
                if (nProt != null)
                    Autorizar(nfe, inf, tpAmb, chave, nProt, prot, versao);
            }
            if (prots.Length == 0)
                return Raiz("retEnviNFe", versao) + E("tpAmb", Txt(msg, "tpAmb") ?? "2") + E("verAplic", VerAplic) + E("cStat", "225") +
                       E("xMotivo", "Rejeição: Falha no Schema XML do lote de NFe") + E("cUF", "43") + E("dhRecbto", Agora()) + "</retEnviNFe>";
            return Raiz("retEnviNFe", versao) + E("tpAmb", tpAmbLote) + E("verAplic", VerAplic) + E("cStat", "104") + E("xMotivo", "Lote processado") +
                   E("cUF", cUFLote) + E("dhRecbto", Agora()) + prots + "</retEnviNFe>";
        }

        static void Autorizar(XmlElement nfe, XmlElement inf, string tpAmb, string chave, string nProt, string prot, string versao)
        {
            var nota = new Nota { Chave = chave, TpAmb = tpAmb, NFeXml = nfe.OuterXml, ProtNFe = prot, NProt = nProt };
            XmlElement emit = Filho(inf, "emit"), dest = Filho(inf, "dest");
            nota.DestTag = Txt(dest, "CNPJ") != null ? "CNPJ" : Txt(dest, "CPF") != null ? "CPF" : null;
            nota.DestDoc = nota.DestTag == null ? null : Txt(dest, nota.DestTag);
            if (!string.IsNullOrEmpty(nota.DestDoc)) nota.Interessados.Add(nota.DestDoc);
            foreach (XmlElement aut in Filhos(inf, "autXML"))
            {
                string doc = Txt(aut, "CNPJ") ?? Txt(aut, "CPF");
                if (!string.IsNullOrEmpty(doc) && !nota.Interessados.Contains(doc)) nota.Interessados.Add(doc);
            }
            Estado.Notas[tpAmb + "|" + chave] = nota;
            Cadastrar(emit, "enderEmit");
            Cadastrar(dest, "enderDest");
            string proc = "<nfeProc versao=\"" + Esc(versao) + "\" xmlns=\"" + NsNFe + "\">" + nota.NFeXml + prot + "</nfeProc>";
            foreach (string doc in nota.Interessados)
                Estado.Distribuir(tpAmb, doc, "procNFe_v4.00.xsd", proc, chave);
        }

        static void Cadastrar(XmlElement parte, string nomeEnder)
        {
            XmlElement ender = Filho(parte, nomeEnder);
            string uf = Txt(ender, "UF");
            string tag = Txt(parte, "CNPJ") != null ? "CNPJ" : Txt(parte, "CPF") != null ? "CPF" : null;
            if (string.IsNullOrEmpty(uf) || tag == null) return;
            var c = new Contribuinte
            {
                UF = uf, IE = Txt(parte, "IE"), DocTag = tag, Doc = Txt(parte, tag), XNome = Txt(parte, "xNome"),
                XLgr = Txt(ender, "xLgr"), Nro = Txt(ender, "nro"), XCpl = Txt(ender, "xCpl"), XBairro = Txt(ender, "xBairro"),
                CMun = Txt(ender, "cMun"), XMun = Txt(ender, "xMun"), CEP = Txt(ender, "CEP")
            };
            Estado.Cadastro[uf + "|" + c.Doc + "|" + c.IE] = c;
        }

        static bool Inutilizado(string tpAmb, string cnpj, string mod, int serie, long ini, long fin)
        {
            return Estado.Inutilizacoes.Any(i => i.TpAmb == tpAmb && i.CNPJ == cnpj && i.Mod == mod && i.Serie == serie && i.Ini <= fin && ini <= i.Fin);
        }

        // ---- Consulta situação (consSitNFe) ----
        static string ConsSitNFe(XmlElement msg)
        {
            string versao = msg.GetAttribute("versao"), tpAmb = Txt(msg, "tpAmb"), chave = Txt(msg, "chNFe") ?? "";
            string cUF = chave.Length >= 2 && Chave.SoDigitos(chave.Substring(0, 2)) ? chave.Substring(0, 2) : "43";
            Nota nota = Chave.Valida(chave) ? Estado.Nota(tpAmb, chave) : null;
            string cStat, xMotivo, resto = "";
            if (!Chave.Valida(chave)) { cStat = "236"; xMotivo = "Rejeição: Chave de Acesso com dígito verificador inválido"; }
            else if (nota == null) { cStat = "217"; xMotivo = "Rejeição: NF-e não consta na base de dados da SEFAZ"; }
            else
            {
                if (nota.Cancelada) { cStat = "101"; xMotivo = "Cancelamento de NF-e homologado"; }
                else { cStat = "100"; xMotivo = "Autorizado o uso da NF-e"; }
                resto = nota.ProtNFe + string.Concat(nota.ProcEventos);
            }
            return Raiz("retConsSitNFe", versao) + E("tpAmb", tpAmb) + E("verAplic", VerAplic) + E("cStat", cStat) + E("xMotivo", xMotivo) +
                   E("cUF", cUF) + E("dhRecbto", Agora()) + E("chNFe", chave) + resto + "</retConsSitNFe>";
        }

        // ---- Recepção de eventos (envEvento): cancelamento, CC-e, manifestação do destinatário ----
        static string EnvEvento(XmlElement msg)
        {
            string versao = msg.GetAttribute("versao"), tpAmbLote = null, cOrgaoLote = null;
            var rets = new StringBuilder();
            foreach (XmlElement ev in Filhos(msg, "evento"))
            {
                XmlElement inf = Filho(ev, "infEvento");
                string verEv = ev.GetAttribute("versao"), cOrgao = Txt(inf, "cOrgao"), tpAmb = Txt(inf, "tpAmb"), chave = Txt(inf, "chNFe");
                string tpEvento = Txt(inf, "tpEvento"), seq = Txt(inf, "nSeqEvento"), autor = Txt(inf, "CNPJ") ?? Txt(inf, "CPF");
                tpAmbLote = tpAmbLote ?? tpAmb;
                cOrgaoLote = cOrgaoLote ?? cOrgao;
                int nSeq;
                int.TryParse(seq, out nSeq);
                Nota nota = Estado.Nota(tpAmb, chave);
                string digVal, cStat = "135", xMotivo = "Evento registrado e vinculado a NF-e", nProt = null;
                bool manifestacao = tpEvento == "210200" || tpEvento == "210210" || tpEvento == "210220" || tpEvento == "210240";
                if (!Assinatura.Confere(ev, "infEvento", out digVal))
                { cStat = "297"; xMotivo = "Rejeição: Assinatura difere do calculado"; }
                else if (nota == null)
                { cStat = "494"; xMotivo = "Rejeição: Chave de Acesso inexistente"; }
                else if (tpEvento == "110111")
                {
                    if (nota.Cancelada) { cStat = "218"; xMotivo = "Rejeição: NF-e já está cancelada na base de dados da SEFAZ"; }
                    else if (Txt(inf, "detEvento", "nProt") != nota.NProt) { cStat = "222"; xMotivo = "Rejeição: Protocolo de Autorização de Uso difere do cadastrado"; }
                }
                else if (tpEvento == "110110")
                {
                    // Any nSeqEvento above the last accepted one is taken, with no upper limit,
                    // whereas the real service allows at most 20 corrections per note.
                    if (nota.Cancelada) { cStat = "218"; xMotivo = "Rejeição: NF-e já está cancelada na base de dados da SEFAZ"; }
                    else if (nSeq <= nota.UltSeqCCe) { cStat = "573"; xMotivo = "Rejeição: Duplicidade de Evento"; }
                }
                else if (manifestacao)
                {
                    if (string.IsNullOrEmpty(autor) || autor != nota.DestDoc) { cStat = "593"; xMotivo = "Rejeição: CNPJ do autor do evento difere do destinatário da NF-e"; }
                    else if (nota.Manifestacoes.Contains(tpEvento + "|" + nSeq)) { cStat = "573"; xMotivo = "Rejeição: Duplicidade de Evento"; }
                }
                else
                { cStat = "490"; xMotivo = "Rejeição: Tipo de evento não permitido"; }

                if (cStat == "135")
                {
                    nProt = Estado.NovoProtocolo(cOrgao);
                    if (tpEvento == "110111") nota.Cancelada = true;
                    else if (tpEvento == "110110") nota.UltSeqCCe = nSeq;
                    else nota.Manifestacoes.Add(tpEvento + "|" + nSeq);
                }
                string ret = "<retEvento versao=\"" + Esc(verEv) + "\"><infEvento" + (nProt != null ? " Id=\"ID" + nProt + "\"" : "") + ">" +
                    E("tpAmb", tpAmb) + E("verAplic", VerAplic) + E("cOrgao", cOrgao) + E("cStat", cStat) + E("xMotivo", xMotivo) +
                    E("chNFe", chave) + E("tpEvento", tpEvento) + E("xEvento", Txt(inf, "detEvento", "descEvento")) + E("nSeqEvento", seq) +
                    (nota != null && nota.DestTag != null ? E(nota.DestTag + "Dest", nota.DestDoc) : "") +
                    E("dhRegEvento", Agora()) + E("nProt", nProt) + "</infEvento></retEvento>";
                rets.Append(ret);
                if (nProt != null)
                {
                    string corpo = ev.OuterXml + ret + "</procEventoNFe>";
                    nota.ProcEventos.Add("<procEventoNFe versao=\"" + Esc(verEv) + "\">" + corpo);
                    foreach (string doc in nota.Interessados)
                        Estado.Distribuir(tpAmb, doc, "procEventoNFe_v1.00.xsd",
                            "<procEventoNFe versao=\"" + Esc(verEv) + "\" xmlns=\"" + NsNFe + "\">" + corpo, chave);
                }
            }
            return Raiz("retEnvEvento", versao) + E("idLote", Txt(msg, "idLote")) + E("tpAmb", tpAmbLote) + E("verAplic", VerAplic) +
                   E("cOrgao", cOrgaoLote) + E("cStat", "128") + E("xMotivo", "Lote de Evento Processado") + rets + "</retEnvEvento>";
        }

        // ---- Inutilização de numeração (inutNFe) ----
        static string InutNFe(XmlElement msg)
        {
            string versao = msg.GetAttribute("versao");
            XmlElement inf = Filho(msg, "infInut");
            string tpAmb = Txt(inf, "tpAmb"), cUF = Txt(inf, "cUF"), ano = Txt(inf, "ano"), cnpj = Txt(inf, "CNPJ"), mod = Txt(inf, "mod"),
                   serie = Txt(inf, "serie"), ini = Txt(inf, "nNFIni"), fin = Txt(inf, "nNFFin");
            string digVal, cStat, xMotivo, nProt = null;
            bool numerico = new[] { tpAmb, cUF, ano, cnpj, mod, serie, ini, fin }.All(Chave.SoDigitos)
                            && serie.Length <= 3 && ini.Length <= 9 && fin.Length <= 9;
            if (!Assinatura.Confere(msg, "infInut", out digVal))
            { cStat = "297"; xMotivo = "Rejeição: Assinatura difere do calculado"; }
            else if (!numerico || long.Parse(ini) > long.Parse(fin) || long.Parse(ini) == 0)
            { cStat = "682"; xMotivo = "Rejeição: Faixa de inutilização inválida"; }
            else if (inf.GetAttribute("Id") != "ID" + cUF + ano + cnpj + mod + serie.PadLeft(3, '0') + ini.PadLeft(9, '0') + fin.PadLeft(9, '0'))
            { cStat = "682"; xMotivo = "Rejeição: Campo Id da inutilização não corresponde à concatenação dos campos correspondentes"; }
            else
            {
                long a = long.Parse(ini), b = long.Parse(fin);
                int s = int.Parse(serie);
                if (Estado.Notas.Values.Any(n => n.TpAmb == tpAmb && n.CNPJ == cnpj && n.Mod == mod && n.Serie == s && n.NNF >= a && n.NNF <= b))
                { cStat = "241"; xMotivo = "Rejeição: Um número da faixa já foi utilizado"; }
                else if (Inutilizado(tpAmb, cnpj, mod, s, a, b))
                { cStat = "256"; xMotivo = "Rejeição: Uma NF-e da faixa já está inutilizada na Base de dados da SEFAZ"; }
                else
                {
                    cStat = "102"; xMotivo = "Inutilização de número homologado";
                    nProt = Estado.NovoProtocolo(cUF);
                    Estado.Inutilizacoes.Add(new Inutilizacao { TpAmb = tpAmb, CNPJ = cnpj, Mod = mod, Serie = s, Ini = a, Fin = b });
                }
            }
            return Raiz("retInutNFe", versao) + "<infInut" + (nProt != null ? " Id=\"ID" + nProt + "\"" : "") + ">" +
                   E("tpAmb", tpAmb) + E("verAplic", VerAplic) + E("cStat", cStat) + E("xMotivo", xMotivo) + E("cUF", cUF) + E("ano", ano) +
                   E("CNPJ", cnpj) + E("mod", mod) + E("serie", serie) + E("nNFIni", ini) + E("nNFFin", fin) + E("dhRecbto", Agora()) +
                   E("nProt", nProt) + "</infInut></retInutNFe>";
        }

        // ---- Consulta cadastro (ConsCad) ----
        static string ConsCad(XmlElement msg)
        {
            string versao = msg.GetAttribute("versao");
            XmlElement inf = Filho(msg, "infCons");
            string uf = Txt(inf, "UF") ?? "", tag = Txt(inf, "IE") != null ? "IE" : Txt(inf, "CNPJ") != null ? "CNPJ" : "CPF";
            string valor = Txt(inf, tag) ?? "";
            var achados = Estado.Cadastro.Values.Where(c => c.UF == uf && (tag == "IE" ? c.IE == valor : c.DocTag == tag && c.Doc == valor)).ToList();
            string cStat, xMotivo, cUF;
            if (achados.Count == 1) { cStat = "111"; xMotivo = "Consulta cadastro com uma ocorrência"; }
            else if (achados.Count > 1) { cStat = "112"; xMotivo = "Consulta cadastro com mais de uma ocorrência"; }
            else if (tag == "CNPJ") { cStat = "259"; xMotivo = "Rejeição: CNPJ da consulta não cadastrado como contribuinte na UF"; }
            else if (tag == "CPF") { cStat = "264"; xMotivo = "Rejeição: CPF da consulta não cadastrado como contribuinte na UF"; }
            else { cStat = "258"; xMotivo = "Rejeição: IE da consulta não cadastrada"; }
            CodigosUF.TryGetValue(uf, out cUF);
            var sb = new StringBuilder(Raiz("retConsCad", versao));
            sb.Append("<infCons>").Append(E("verAplic", VerAplic)).Append(E("cStat", cStat)).Append(E("xMotivo", xMotivo)).Append(E("UF", uf))
              .Append(E(tag, valor)).Append(E("dhCons", Agora())).Append(E("cUF", cUF));
            foreach (Contribuinte c in achados)
            {
                // cSit, indCredNFe and indCredCTe are fixed text here, while the real service
                // reports each contributor's actual situation. The register also holds only
                // parties seen in authorized notes.
                sb.Append("<infCad>").Append(E("IE", c.IE)).Append(E(c.DocTag, c.Doc)).Append(E("UF", c.UF))
                  .Append("<cSit>1</cSit><indCredNFe>1</indCredNFe><indCredCTe>4</indCredCTe>").Append(E("xNome", c.XNome));
                string ender = E("xLgr", c.XLgr) + E("nro", c.Nro) + E("xCpl", c.XCpl) + E("xBairro", c.XBairro) + E("cMun", c.CMun) +
                               E("xMun", c.XMun) + E("CEP", c.CEP);
                if (ender != "") sb.Append("<ender>").Append(ender).Append("</ender>");
                sb.Append("</infCad>");
            }
            return sb.Append("</infCons></retConsCad>").ToString();
        }

        // ---- Distribuição DF-e de interesse (distDFeInt) ----
        static string DistDFeInt(XmlElement msg)
        {
            string versao = msg.GetAttribute("versao"), tpAmb = Txt(msg, "tpAmb");
            string parte = Txt(msg, "CNPJ") ?? Txt(msg, "CPF") ?? "";
            List<DocDist> docs;
            if (!Estado.Dist.TryGetValue(tpAmb + "|" + parte, out docs)) docs = new List<DocDist>();
            long pedido = 0, n;
            List<DocDist> achados;
            if (Filho(msg, "distNSU") != null)
            {
                long.TryParse(Txt(msg, "distNSU", "ultNSU"), out pedido);
                achados = docs.Where(d => d.NSU > pedido).Take(50).ToList();
            }
            else if (Filho(msg, "consNSU") != null)
            {
                long.TryParse(Txt(msg, "consNSU", "NSU"), out pedido);
                n = pedido;
                achados = docs.Where(d => d.NSU == n).ToList();
            }
            else
            {
                string chave = Txt(msg, "consChNFe", "chNFe");
                achados = docs.Where(d => d.Chave == chave).ToList();
            }
            long ult = achados.Count > 0 ? achados.Max(d => d.NSU) : pedido;
            long max = docs.Count > 0 ? docs.Max(d => d.NSU) : 0;
            var sb = new StringBuilder(Raiz("retDistDFeInt", versao));
            sb.Append(E("tpAmb", tpAmb)).Append(E("verAplic", VerAplic))
              .Append(achados.Count > 0 ? E("cStat", "138") + E("xMotivo", "Documento(s) localizado(s)") : E("cStat", "137") + E("xMotivo", "Nenhum documento localizado"))
              .Append(E("dhResp", Agora())).Append(E("ultNSU", Nsu(ult))).Append(E("maxNSU", Nsu(max)));
            if (achados.Count > 0)
            {
                sb.Append("<loteDistDFeInt>");
                foreach (DocDist d in achados)
                    sb.Append("<docZip NSU=\"").Append(Nsu(d.NSU)).Append("\" schema=\"").Append(d.Schema).Append("\">").Append(d.Zip).Append("</docZip>");
                sb.Append("</loteDistDFeInt>");
            }
            return sb.Append("</retDistDFeInt>").ToString();
        }
    }
}
