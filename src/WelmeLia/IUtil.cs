/*
 * Declares the COM dispatch interface through which late-bound clients reach this library. Its
 * members come in two shapes. Service calls take a siglaWS-style selector, certificate name and
 * proxy credentials, and report back through out parameters. Builder methods take field values and
 * return one string. Many builders take string parameters named after other builders, such as
 * vol's _lacres, transportador2G's _vol and _reboque, and NFe310's emit and total. Callers bind
 * each member by its fixed DispId and by argument position, so renumbering, reordering or retyping
 * parameters breaks existing clients.
 */
using System;
using System.Runtime.InteropServices;

namespace WelmeLia
{
	/// <summary>
	/// The Guid is the interface's COM identity, and registrations and type libraries refer to it,
	/// so changing it orphans them. InterfaceIsIDispatch exposes members only through IDispatch, so
	/// each call is resolved by the DispIds below rather than by vtable slot.
	/// </summary>
	[Guid("358EF99D-99F9-43E6-97C1-A8B69756BC12")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface IUtil
	{
		/// <summary>
		/// Status comes back through resultado and msgResultado. As with every out parameter here,
		/// a COM caller must pass a variable so the value can be written back.
		/// </summary>
		[DispId(1)]
        string Assinar(string XMLString, string RefUri, string nomeCertificado, out int resultado, out string msgResultado);
		/// <summary>
		/// Shows the service-call order: siglaWS, tipoAmbiente, nomeCertificado and versao come
		/// first, then out msgDados, msgRetWS, cStat and msgResultado, then call-specific
		/// arguments, and proxy, usuario, senha and licenca come last. CancelaNFEvento,
		/// InutilizaNroNF2G, EnviaManDest, distNSU and consChNFe keep the same order.
		/// </summary>
		[DispId(2)]
		string EnviaCCe2G(
            string siglaWS, int tipoAmbiente, string nomeCertificado, string versao, out string msgDados, out string msgRetWS, out int cStat, out string msgResultado, string chaveNFe, string txtCorrecao, int textoAcentuado, int nroCorrecao, string dataCorrecao, out string nroProtocolo, out string dhProtocolo, string proxy, string usuario, string senha, string licenca);
		/// <summary>
		/// dhEvento is a string, so no DateTime conversion happens at the COM boundary; two extra
		/// results return through nProtocoloCanc and dProtocoloCanc.
		/// </summary>
		[DispId(3)]
		string CancelaNFEvento(
            string siglaWS, int tipoAmbiente, string nomeCertificado, string versao, out string msgDados, out string msgRetWS, out int cStat, out string msgResultado, string chaveNFe, string nProtocolo, string justificativa, string dhEvento, out string nProtocoloCanc, out string dProtocoloCanc, string proxy, string usuario, string senha, string licenca);
		/// <summary>
		/// Breaks the shared order: the NFe string takes the slot where the others have
		/// tipoAmbiente, and NFeAssinada is an extra out value.
		/// </summary>
		[DispId(4)]
		string EnviaNFSincrono(
            string siglaWS, string NFe, string nomeCertificado, string versao, out string msgDados, out string msgRetWS, out int cStat, out string msgResultado, out string nroProtocolo, out string dhProtocolo, out string NFeAssinada, string proxy, string usuario, string senha, string licenca);
		/// <summary>
		/// Returns int and has neither cStat nor licenca. It also takes siglaUF where the others
		/// take siglaWS. ConsultaNF2G below has the same reduced shape, with chaveNFe where this
		/// has tpArgumento and argumento.
		/// </summary>
		[DispId(5)]
		int ConsultaCad2G(
            string siglaUF, int tipoAmbiente, string nomeCertificado, string versao, out string msgDados, out string msgRetWS, out string msgResultado, string tpArgumento, string argumento, string proxy, string usuario, string senha);
		[DispId(6)]
		int ConsultaNF2G(
            string siglaWS, int tipoAmbiente, string nomeCertificado, string versao, out string msgDados, out string msgRetWS, out string msgResultado, string chaveNFe, string proxy, string usuario, string senha);
        /// <summary>
        /// Every input is a string, including Ano, Mes, serie and numero. cNF, cDV and chaveNFe
        /// come back beside the int result.
        /// </summary>
        [DispId(7)]
        int CriaChaveNFe2G(
            string cUF,
            string Ano,
            string Mes,
            string CNPJ,
            string modelo,
            string serie,
            string numero,
            string tpEmis,
            string codigoSeguranca,
            out string msgResultado,
            out string cNF,
            out string cDV,
            out string chaveNFe);
        /// <summary>
        /// Stays bound to DispId 10 even though it is declared after 7, because IDispatch matches
        /// on the number, not on declaration order.
        /// </summary>
        [DispId(10)]
        string InutilizaNroNF2G(
            string siglaWS, int tipoAmbiente, string nomeCertificado, string versao, out string msgDados, out string msgRetWS, out int cStat, out string msgResultado,
            string cUF, string ano, string CNPJ, string modelo, string serie, string nroNFeInicial, string nroNFeFinal,
            string justificativa, out string nProtocoloInut, out string dProtocoloInut,
            string proxy, string usuario, string senha, string licenca);
		/// <summary>
		/// The text result comes back as the return value, with status separately in cResultado and
		/// msgResultado; LeArquivoANSI uses the same pairing.
		/// </summary>
		[DispId(11)]
		string EliminaIdentacaoXML(
            string txtXML, out int cResultado, out string msgResultado);
		/// <summary>
		/// tipoXML selects by number, so callers pass an int. msgResultado, qtdeErros and erroXML
		/// come back beside the int return.
		/// </summary>
		[DispId(12)]
		int ValidaXML(
            string XML, int tipoXML, out string msgResultado, out int qtdeErros, out string erroXML);
		/// <summary>
		/// dataEmissaoNFe is a DateTime, which COM marshals as an OLE Automation DATE. The destaque
		/// flags are ints, not bools.
		/// </summary>
		[DispId(13)]
		int CriaCodigoBarrasContingencia(
            string cUF, int tipoEmissao, string CNPJ, double valorTotalNFe, int destaqueICMSproprio, int destaqueICMSST, DateTime dataEmissaoNFe, out string codigoBarras, out string msgResultado);
		/// <summary>
		/// cobr is the first string-returning builder. Its _dup parameter shares its name with the
		/// dup member, one of several such pairings, such as vol with lacres and DI310 with adi.
		/// </summary>
		[DispId(14)]
		string cobr(
            string _nfat, double _vOrig, double _vDesc, double _vLiq, string _dup);
		[DispId(15)]
		string dup(
            string _nDup, DateTime _dVenc, double _vDup);
		[DispId(16)]
		string COFINS(
            string _CST, double _vBC, double _pCOFINS, double _vCOFINS, double _qBCProd, double _vAliqProd);
		[DispId(17)]
		string PIS(
            string _CST, double _vBC, double _pPIS, double _vPIS, double _qBCProd, double _vAliqProd);
		/// <summary>
		/// comb400 is a separate entry point, not an extension of this one: it inserts descANP and
		/// four more doubles after cProdANP and appends encerrante_Opc.
		/// </summary>
		[DispId(18)]
		string comb310(
            string cProdANP, double pMixGN_Opc, string CODIF_Opc, double qTemp_Opc, string UFCons, double qBCProd_Opc, double vAliqProd_Opc, double vCIDE_Opc);
		[DispId(19)]
		string destinatario310(
            string _CNPJ, string _CPF, string _idEstrangeiro, string _xNome, string _xLgr, string _nro, string _xCpl, string _xBairro, string _cMun, string _xMun, string _UF, string _CEP, string _cPais, string _xPais, string _fone, string _indIEDest, string _IE, string _IESUF, string _IM, string _email);
		/// <summary>
		/// Unlike produtoNT2015003, this has indEscala_Opc, CNPJFab_Opc and cBenef_Opc after
		/// CEST_Opc, plus rastro_Opc at the end. Later positions therefore differ between the two.
		/// qCom, vUnCom, qTrib and vUnTrib are strings, while vProd is a double.
		/// </summary>
		[DispId(20)]
		string produto400(
            string cProd, string cEAN, string xProd, string NCM, string NVE_Opc, string CEST_Opc, string indEscala_Opc, string CNPJFab_Opc, string cBenef_Opc, string EXTIPI, int CFOP, string uCom, string qCom, string vUnCom, double vProd, string cEANTrib, string uTrib, string qTrib, string vUnTrib, double vFrete, double vSeg, double vDesc, double vOutro, int indTot, string DI, string detExport_Opc, string DetEspecifico, string xPed, string nItemPed, string nFCI_Opc, string rastro_Opc);
		/// <summary>
		/// Matches imposto310 argument for argument and appends _icmsUFDest at the end.
		/// </summary>
		[DispId(21)]
        string impostoNT2015003(
            double _vTotTrib, string _icms, string _ipi, string _ii, string _pis, string _pisst, string _cofins, string _cofinsst, string _issqn, string _icmsUFDest);
		[DispId(22)]
		string detalhe310(
            int _nItem, string _produto, string _imposto, string _infAdProd_Opc, double _pDevol_Opc, double _vIPIDevol_Opc);
		[DispId(23)]
		string infAdic2G(
            string _infAdFisco, string _infCpl, string _obsCont, string _obsFisco, string _procRef);
		[DispId(24)]
		string obsCont(
            string xCampo, string xTexto);
		[DispId(25)]
		string DI310(
            string nDI, string dDi, string xLocDesemb, string UFDesemb, string dDesemb, int tpViaTransp, double vAFRMM_Opc, int tpIntermedio, string CNPJ_Opc, string UFTerceiro_Opc, string cExportador, string adi);
		[DispId(26)]
		string adi310(
            int nAdicao, int nSeqAdic, string cFabricante, double vDescDI_Opc, string nDraw_Opc);
		[DispId(27)]
		string ECFRef(
			string _mod, int _nECF, int _nCOO);
		[DispId(28)]
		string emitente2G(
            string _CNPJ, string _CPF, string _xNome, string _xFant, string _xLgr, string _nro, string _xCpl, string _xBairro, string _cMun, string _xMun, string _UF, string _CEP, string _cPais, string _xPais, string _fone, string _IE, string _IEST, string _IM, string _CNAE, string _CRT);
		/// <summary>
		/// smtpPorta, smtpSSL, HTML and confirmacao are strings, so port numbers and flags reach
		/// the method as text.
		/// </summary>
		[DispId(29)]
		int EnvEmail(
            string eMailRemetente, string nomeRemetente, string eMailDestinatario, string eMailBcc, string assunto, string mensagem, string arquivos, string smtpCliente, string smtpPorta, string smtpSSL, string smtpUsuario, string smtpSenha, string HTML, string confirmacao, out string msgResultado);
		/// <summary>
		/// Takes 36 positional arguments, most of them adjacent doubles. A dropped or swapped
		/// argument shifts every later value without any type mismatch to reveal it.
		/// </summary>
		[DispId(30)]
		string icms400(
            string orig, string CST, int modBC, double pRedBC, double vBC, double pICMS, double vICMS, int modBCST, double pMVAST, double pRedBCST, double vBCST, double pICMSST, double vICMSST, double vBCSTRet, double vICMSSTRet, double vBCSTDest, double vICMSSTDest, int motDesICMS, double pBCOp, string UFST, double pCredSN, double vCredICMSSN, double vICMSDeson, double vICMSOp, double pDif, double vICMSDif, double vBCFCP, double pFCP, double vFCP, double vBCFCPST, double pFCPST, double vFCPST, double vBCFCPSTRet, double pFCPSTRet, double vFCPSTRet, double pST);
		/// <summary>
		/// Most codes here are ints, while _dhEmi, _dhSaiEnt and _dhCont are strings.
		/// </summary>
		[DispId(31)]
		string identificador400(
            int _cUF, int _cNF, string _natOp, int _mod, int _serie, int _nNF, string _dhEmi, string _dhSaiEnt, int _tpNF, int _idDest, string _cMunFG, string _NFref, int _tpImp, int _tpEmis, int _cDV, int _tpAmb, int _finNFe, int _indFinal, int _indPres, int _procEmi, string _verProc, string _dhCont, string _xJust);
		[DispId(32)]
		string II(
            double _vBC, double _vDespAdu, double _vII, double _vIOF);
		/// <summary>
		/// IPI400 is this list without the leading _clEnq, so the two are not interchangeable by
		/// position.
		/// </summary>
		[DispId(33)]
		string IPI(
            string _clEnq, string _CNPJProd, string _cSelo, double _qSelo, string _cEnq, string _CST, double _vBC, double _pIPI, double _vIPI, double _qUnid, double _vUnid);
		[DispId(34)]
		string ISSQN310(
            double vBC, double vAliq, double vISSQN, string cMunFG, string cListServ, double vDeducao_Opc, double vOutro_Opc, double vDescIncond_Opc, double vDescCond_Opc, double vISSRet_Opc, string indISS, string cServico_Opc, string cMun_Opc, string cPais_Opc, string nProcesso_Opc, string indIncentivo);
		[DispId(35)]
		string localEntrega2G(
            string _CNPJ, string _CPF, string _xLgr, string _nro, string _xCpl, string _xBairro, string _cMun, string _xMun, string _UF);
		/// <summary>
		/// After versao and Id, its string parameters echo other builders here: emit with
		/// emitente2G, transp with transportador2G, and autXML_Opc with autXML.
		/// </summary>
		[DispId(36)]
		string NFe310(
            string versao, string Id, string ide, string emit, string avulsa_Opc, string dest_Opc, string retirada_Opc, string entrega_Opc, string detalhes, string total, string transp, string cobr_Opc, string pag_Opc, string infAdic_Opc, string exporta_Opc, string compra_Opc, string cana_Opc, string autXML_Opc);
		[DispId(37)]
		string autXML(
			string CNPJ, string CPF);
		[DispId(38)]
		string NFeRef(
			string _NFe);
		[DispId(39)]
		string NFRefP(
            int _cUF, string _AAMM, string _CNPJ, string _CPF, string _IE, int _mod, int _serie, int _nNF);
		[DispId(40)]
		string obsFisco(
			string _xCampo, string _xTexto);
		[DispId(41)]
		string produtoNT2015003(
            string cProd, string cEAN, string xProd, string NCM, string NVE_Opc, string CEST_Opc, string EXTIPI_Opc, int CFOP, string uCom, string qCom, string vUnCom, double vProd, string cEANTrib, string uTrib, string qTrib, string vUnTrib, double vFrete, double vSeg, double vDesc, double vOutro, int indTot, string DI_Opc, string detExport_Opc, string DetEspecifico_Opc, string xPed_Opc, string nItemPed_Opc, string nFCI_Opc);
		[DispId(42)]
		string total(
			string _ICMSTot, string _ISSQNtot, string _retTrib);
		/// <summary>
		/// Takes totalICMSNT2015003's 19 arguments in the same order and appends vFCP, vFCPST,
		/// vFCPSTRet and vIPIDevol.
		/// </summary>
		[DispId(43)]
		string totalICMS400(
            double vBC, double vICMS, double vBCST, double vST, double vProd, double vFrete, double vSeg, double vDesc, double vII, double vIPI, double vPIS, double vCOFINS, double vOutro, double vNF, double vTotTrib, double vICMSDeson, double vICMSUFDest_Opc, double vICMSUFRemet_Opc, double vFCPUFDest_Opc, double vFCP, double vFCPST, double vFCPSTRet, double vIPIDevol);
		[DispId(44)]
        string totalICMSNT2015003(
            double vBC, double vICMS, double vBCST, double vST, double vProd, double vFrete, double vSeg, double vDesc, double vII, double vIPI, double vPIS, double vCOFINS, double vOutro, double vNF, double vTotTrib, double vICMSDeson, double vICMSUFDest_Opc, double vICMSUFRemet_Opc, double vFCPUFDest_Opc);
		[DispId(45)]
		string totalISS310(
            double vServ_Opc, double vBC_Opc, double vISS_Opc, double vPIS_Opc, double vCOFINS_Opc, string dCompet, double vDeducao_Opc, double vOutro_Opc, double vDescIncond_Opc, double vDescCond_Opc, double vISSRet_Opc, string cRegTrib_Opc);
		/// <summary>
		/// _transporta, _retTransp, _veicTransp, _reboque, _balsa and _vol share names with the
		/// builders below, and _vagao pairs with vag.
		/// </summary>
		[DispId(46)]
		string transportador2G(
            string _modFrete, string _transporta, string _retTransp, string _veicTransp, string _reboque, string _vagao, string _balsa, string _vol);
		[DispId(47)]
		string retTransp(
            double vServ, double vBCRet, double pICMSRet, double vICMSRet, int CFOP, string cMunFG);
		[DispId(48)]
		string transporta(
			string CNPJ, string CPF, string xNome, string IE, string xEnder, string xMun, string UF);
		[DispId(49)]
		string tributoRetido(
			double _vRetPIS, double _vRetCOFINS, double _vRetCSLL, double _vBCIRRF, double _vIRRF, double _vBCRetPrev, double _vRetPrev);
		[DispId(50)]
		string veicTransp(
			string _placa, string _UF, string _RNTC);
		[DispId(51)]
		string reboque(
			string placa, string UF, string RNTC);
		[DispId(52)]
		string vol(
            double _qVol, string _esp, string _marca, string _nVol, double _pesoL, double _pesoB, string _lacres);
		[DispId(53)]
		string lacres(
			string nLacre);
		[DispId(54)]
		string vag(
            string serie, string nVag, string nSeq_Opc, string TU);
		[DispId(55)]
		string balsa(
			string xBalsa);
		/// <summary>
		/// Read-write property; IDispatch uses DispId 56 for both the get and the put.
		/// </summary>
		[DispId(56)]
		string Versao { get; set; }
		/// <summary>
		/// Nome is ref, so the caller's value goes in and may be replaced on return, which means
		/// the caller must pass a variable, not a literal.
		/// </summary>
		[DispId(57)]
		int PegaNomeCertificado(
            ref string Nome, out string msgResultado);
		[DispId(58)]
		int PegaDadosCertificado(
            ref string Nome, out string msgResultado, out string Titular, out string CNPJ, out string NroSerie, out string Emissor, out string InicioValidade, out string FimValidade);
		[DispId(59)]
		string LeArquivoANSI(
            string nomeArquivo, out int cResultado, out string msgResultado);
		/// <summary>
		/// url is ref, so the method sees the caller's value and may overwrite it.
		/// </summary>
		[DispId(60)]
		int geraUrlNFCe(
            string idToken, string CSC, string versaoQRCode, string NFCe, ref string url, out string msgResultado);
		/// <summary>
		/// The quadro switches, DPEC, separadorItem and gravaPDF are strings, not bools, so callers
		/// send them as text.
		/// </summary>
		[DispId(61)]
		int geraPdfDANFE(
			string XML, string origemDadosEmissor, string quadroRecibo, string quadroFatura, string quadroISSQN, string DPEC, string separadorItem, string gravaPDF,
            out string msgResultado);
		[DispId(62)]
		string pagamento400(
			string detPag, double vTroco_Opc);
		[DispId(63)]
		string comb400(
            string cProdANP, string descANP, double pGLP_Opc, double pGNn_Opc, double pGNi_Opc, double vPart_Opc, string CODIF_Opc, double qTemp_Opc, string UFCons, double qBCProd_Opc, double vAliqProd_Opc, double vCIDE_Opc, string encerrante_Opc);
		[DispId(64)]
        string detPag(
            string tPag, double vPag, string tpIntegra_Opc, string CNPJ_Opc, string tBand_Opc, string cAut_Opc);
		[DispId(65)]
		string imposto310(
            double _vTotTrib, string _icms, string _ipi, string _ii, string _pis, string _pisst, string _cofins, string _cofinsst, string _issqn);
		[DispId(66)]
		string NFRef(
			int cUF, string AAMM, string CNPJ, int mod, int serie, int nNF);
		[DispId(67)]
		string IPI400(
            string CNPJProd, string cSelo, double qSelo, string cEnq, string CST, double vBC, double pIPI, double vIPI, double qUnid, double vUnid);
		/// <summary>
		/// Besides the string result, returns cResultado, msgResultado, lote and urlNFCe.
		/// </summary>
		[DispId(68)]
		string AssinarNFCE400(
			string NFCe, string nomeCertificado, string idToken, string CSC, string versaoQRCode, string URLConsulta, string urlChave, string indSinc, out int cResultado, out string msgResultado, out string lote, out string urlNFCe);
		[DispId(69)]
		int geraQRCode(
			string url, int escala, string nomeArquivo, out string msgResultado);
        /// <summary>
        /// Declared after DispId 69 but bound to 9. Moving the declaration changes nothing for
        /// callers, but renumbering it would.
        /// </summary>
        [DispId(9)]
        string EnviaManDest(
            string siglaWS, int tipoAmbiente, string nomeCertificado, string versao, out string msgDados, out string msgRetWS, out int cStat, out string msgResultado, string chaveNFe, string CNPJAutor, string dhEvento, int tpEvento, string xJust, out string nProtocolo, out string dhProtocolo, string proxy, string usuario, string senha, string licenca
            );
        /// <summary>
        /// Besides the shared block, verAplic, dhResp, ultNSU and maxNSU come back as strings and
        /// qtdeDocto as an int.
        /// </summary>
        [DispId(70)]
        string distNSU(string siglaWS, int tipoAmbiente, string nomeCertificado, string versao, out string msgDados, out string msgRetWS, out int cStat, out string msgResultado, string CNPJ, string cUF, string ultNSURecebido, out string verAplic, out string dhResp, out string ultNSU, out string maxNSU, out int qtdeDocto, string proxy, string usuario, string senha, string licenca
            );
        /// <summary>
        /// verAplic, NSUXML and schemaXML come back between the chaveNFe input and the proxy tail.
        /// </summary>
        [DispId(71)]
        string consChNFe(string siglaWS, int tipoAmbiente, string nomeCertificado, string versao, out string msgDados, out string msgRetWS, out int cStat, out string msgResultado,
            string CNPJ, string chaveNFe, out string verAplic, out string NSUXML, out string schemaXML,
            string proxy, string usuario, string senha, string licenca);
    }
}
