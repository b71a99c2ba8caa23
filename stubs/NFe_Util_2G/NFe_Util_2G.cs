// Replacement for the COM library NFe_Util_2G (Brazilian electronic invoice, NF-e layout 4.00),
// written from the callers in 001_BrabeRio; it holds only the members they use.
// - The XML builders do the real work: each returns its NF-e 4.00 group (ide, emit, dest, entrega,
//   det/prod/imposto, ICMS, PIS, COFINS, ICMSUFDest, total, transp, infAdic, cobr, pag,
//   infRespTec and the NFe/infNFe envelope) built from its arguments, leaving out empty optional
//   fields; numbers use '.' and the layout's decimals. Arguments named after groups take the XML
//   already built by the other members.
// - CriaChaveNFe2G composes the 44-digit access key with its modulo-11 check digit (5601 = ok).
// - EnviaNFe2G and BuscaNFe2G need the maker's licence, which stays in force: they refuse every
//   licence (cStat 7001) and send nothing.
// - ConsultaStatus2G is a stand-in for the service status query: it answers 107, service running.
// No signing, no certificates, no network.
using System;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace NFe_Util_2G
{
    public class Util
    {
        public const int ChaveOk = 5601, ChaveInvalida = 5602, LicencaRecusada = 7001, ServicoEmOperacao = 107;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly Random Rnd = new Random();

        #region helpers
        // Writes <tag>value</tag>, or nothing when the value is empty.
        static string T(string tag, string v)
        {
            v = v?.Trim();
            return string.IsNullOrEmpty(v) ? "" : "<" + tag + ">" + SecurityElement.Escape(v) + "</" + tag + ">";
        }
        // Wraps already built XML in <tag>, or nothing when it is empty.
        static string G(string tag, string inner) => string.IsNullOrEmpty(inner) ? "" : "<" + tag + ">" + inner + "</" + tag + ">";
        static string D(double v) => v.ToString("0.00", Inv);
        static string P(double v) => v.ToString("0.00##", Inv);
        static string Q(double v) => v.ToString("0.0000", Inv);
        static string Dz(double v) => v > 0 ? D(v) : null;
        static string Pz(double v) => v > 0 ? P(v) : null;
        static string Dig(string s) => s == null ? null : new string(s.Where(c => c >= '0' && c <= '9').ToArray());
        static string Doc(string CNPJ, string CPF) => string.IsNullOrEmpty(Dig(CNPJ)) ? T("CPF", Dig(CPF)) : T("CNPJ", Dig(CNPJ));
        static bool Empty(string s) => string.IsNullOrWhiteSpace(s);
        #endregion

        #region identification, parties
        public string identificador400(int cUF, int cNF, string natOpe, int mod, int serie, int nNF, string dhEmi, string dhSaiEnt, int tpNF, int idDest, string cMunFG, string NFRef, int tpImp, int tpEmis, int cDV, int tpAmb, int finNFe, int indFinal, int indPres, int procEmi, string verProc, string dhCont, string xJust)
        {
            return "<ide>" + T("cUF", cUF.ToString("D2")) + T("cNF", cNF.ToString("D8")) + T("natOpe", natOpe) + T("mod", mod.ToString())
                + T("serie", serie.ToString()) + T("nNF", nNF.ToString()) + T("dhEmi", dhEmi) + T("dhSaiEnt", dhSaiEnt)
                + T("tpNF", tpNF.ToString()) + T("idDest", idDest.ToString()) + T("cMunFG", cMunFG) + NFRef
                + T("tpImp", tpImp.ToString()) + T("tpEmis", tpEmis.ToString()) + T("cDV", cDV.ToString()) + T("tpAmb", tpAmb.ToString())
                + T("finNFe", finNFe.ToString()) + T("indFinal", indFinal.ToString()) + T("indPres", indPres.ToString())
                + T("procEmi", procEmi.ToString()) + T("verProc", verProc) + T("dhCont", dhCont) + T("xJust", xJust) + "</ide>";
        }

        static string Ender(string xLgr, string nro, string xCpl, string xBairro, string cMun, string xMun, string UF, string CEP, string cPais, string xPais, string fone)
            => T("xLgr", xLgr) + T("nro", nro) + T("xCpl", xCpl) + T("xBairro", xBairro) + T("cMun", cMun) + T("xMun", xMun) + T("UF", UF)
               + T("CEP", Dig(CEP)) + T("cPais", cPais) + T("xPais", xPais) + T("fone", Dig(fone));

        public string emitente2G(string CNPJ, string CPF, string xNome, string xFant, string xLgr, string nro, string xCpl, string xBairro, string cMun, string xMun, string UF, string CEP, string cPais, string xPais, string fone, string IE, string IEST, string IM, string CNAE, string CRT)
        {
            return "<emit>" + Doc(CNPJ, CPF) + T("xNome", xNome) + T("xFant", xFant)
                + G("enderEmit", Ender(xLgr, nro, xCpl, xBairro, cMun, xMun, UF, CEP, cPais, xPais, fone))
                + T("IE", IE) + T("IEST", IEST) + (Empty(IM) ? "" : T("IM", IM) + T("CNAE", CNAE)) + T("CRT", CRT) + "</emit>";
        }

        public string destinatario310(string CNPJ, string CPF, string idEstrangeiro, string xNome, string xLgr, string nro, string xCpl, string xBairro, string cMun, string xMun, string UF, string CEP, string cPais, string xPais, string fone, string indIEDest, string IE, string ISUF, string IM, string email)
        {
            string doc = Doc(CNPJ, CPF);
            if (doc == "") doc = "<idEstrangeiro>" + SecurityElement.Escape(idEstrangeiro?.Trim() ?? "") + "</idEstrangeiro>";
            return "<dest>" + doc + T("xNome", xNome)
                + (Empty(xLgr) ? "" : G("enderDest", Ender(xLgr, nro, xCpl, xBairro, cMun, xMun, UF, CEP, cPais, xPais, fone)))
                + T("indIEDest", indIEDest) + T("IE", IE) + T("ISUF", ISUF) + T("IM", IM) + T("email", email) + "</dest>";
        }

        public string localEntregaNT201805(string CNPJ, string CPF, string xNome, string xLgr, string nro, string xCpl, string xBairro, string cMun, string xMun, string UF, string CEP, string cPais, string xPais, string fone, string email, string IE)
        {
            if (Empty(xLgr)) return "";
            return "<entrega>" + Doc(CNPJ, CPF) + T("xNome", xNome) + Ender(xLgr, nro, xCpl, xBairro, cMun, xMun, UF, CEP, cPais, xPais, fone)
                + T("email", email) + T("IE", IE) + "</entrega>";
        }
        #endregion

        #region item: det, prod, imposto
        public string detalhe310(int nItem, string prod, string imposto, string infAdProd, double pDevol, double vIPIDevol)
        {
            string devol = pDevol > 0 ? "<impostoDevol>" + T("pDevol", D(pDevol)) + "<IPI>" + T("vIPIDevol", D(vIPIDevol)) + "</IPI></impostoDevol>" : "";
            return "<det nItem=\"" + nItem + "\">" + prod + imposto + devol + T("infAdProd", infAdProd) + "</det>";
        }

        // DI, detExport, detEspecifico and rastro take their groups' XML; the other arguments are values.
        public string produto400(string cProd, string cEAN, string xProd, string NCM, string NVE, string CEST, string indEscala, string CNPJFab, string cBenef, string EXTIPI, int CFOP, string uCom, string qCom, string vUnCom, double vProd, string cEANTrib, string uTrib, string qTrib, string vUnTrib, double vFrete, double vSeg, double vDesc, double vOutro, int indTot, string DI, string detExport, string detEspecifico, string xPed, string nItemPed, string nFCI, string rastro)
        {
            return "<prod>" + T("cProd", cProd) + T("cEAN", Empty(cEAN) ? "SEM GTIN" : cEAN) + T("xProd", xProd) + T("NCM", NCM) + T("NVE", NVE)
                + T("CEST", CEST) + (Empty(CEST) ? "" : T("indEscala", indEscala) + T("CNPJFab", Dig(CNPJFab))) + T("cBenef", cBenef) + T("EXTIPI", EXTIPI)
                + T("CFOP", CFOP.ToString()) + T("uCom", uCom) + T("qCom", qCom) + T("vUnCom", vUnCom) + T("vProd", D(vProd))
                + T("cEANTrib", Empty(cEANTrib) ? "SEM GTIN" : cEANTrib) + T("uTrib", uTrib) + T("qTrib", qTrib) + T("vUnTrib", vUnTrib)
                + T("vFrete", Dz(vFrete)) + T("vSeg", Dz(vSeg)) + T("vDesc", Dz(vDesc)) + T("vOutro", Dz(vOutro)) + T("indTot", indTot.ToString())
                + DI + detExport + T("xPed", xPed) + T("nItemPed", nItemPed) + T("nFCI", nFCI) + rastro + detEspecifico + "</prod>";
        }

        public string impostoNT2015003(double vTotTrib, string ICMS, string IPI, string II, string PIS, string PISST, string COFINS, string COFINSST, string ISSQN, string ICMSUFDest)
        {
            return "<imposto>" + T("vTotTrib", Dz(vTotTrib)) + ICMS + IPI + II + ISSQN + PIS + PISST + COFINS + COFINSST + ICMSUFDest + "</imposto>";
        }
        #endregion

        #region ICMS
        static string Fcp(double vBCFCP, double pFCP, double vFCP)
            => vFCP > 0 ? T("vBCFCP", D(vBCFCP)) + T("pFCP", P(pFCP)) + T("vFCP", D(vFCP)) : "";

        static string Proprio(int modBC, double pRedBC, double vBC, double pICMS, double vICMS)
            => T("modBC", modBC.ToString()) + T("vBC", D(vBC)) + T("pRedBC", Pz(pRedBC)) + T("pICMS", P(pICMS)) + T("vICMS", D(vICMS));

        static string St(int modBCST, double pMVAST, double pRedBCST, double vBCST, double pICMSST, double vICMSST, double vBCFCPST, double pFCPST, double vFCPST)
            => T("modBCST", modBCST.ToString()) + T("pMVAST", Pz(pMVAST)) + T("pRedBCST", Pz(pRedBCST)) + T("vBCST", D(vBCST))
               + T("pICMSST", P(pICMSST)) + T("vICMSST", D(vICMSST))
               + (vFCPST > 0 ? T("vBCFCPST", D(vBCFCPST)) + T("pFCPST", P(pFCPST)) + T("vFCPST", D(vFCPST)) : "");

        static string Deson(double vICMSDeson, int motDesICMS)
            => vICMSDeson > 0 ? T("vICMSDeson", D(vICMSDeson)) + T("motDesICMS", motDesICMS.ToString()) : "";

        static string Retido(double vBCSTRet, double pST, double vICMSSubstituto, double vICMSSTRet, double vBCFCPSTRet, double pFCPSTRet, double vFCPSTRet)
            => (vBCSTRet > 0 || vICMSSTRet > 0 ? T("vBCSTRet", D(vBCSTRet)) + T("pST", P(pST)) + T("vICMSSubstituto", D(vICMSSubstituto)) + T("vICMSSTRet", D(vICMSSTRet)) : "")
               + (vFCPSTRet > 0 ? T("vBCFCPSTRet", D(vBCFCPSTRet)) + T("pFCPSTRet", P(pFCPSTRet)) + T("vFCPSTRet", D(vFCPSTRet)) : "");

        static string Icms(string grupo, string orig, string cst, string corpo)
            => "<ICMS><" + grupo + ">" + T("orig", orig) + T(cst.Length == 3 ? "CSOSN" : "CST", cst) + corpo + "</" + grupo + "></ICMS>";

        // Picks the ICMS group from the CST (regime normal) or CSOSN (Simples Nacional); ICMSPart for
        // CST 10/90 with UFST, ICMSST for CST 41 with vBCSTDest.
        public string icms400(string orig, string CST, int modBC, double pRedBC, double vBC, double pICMS, double vICMS, int modBCST, double pMVAST, double pRedBCST, double vBCST, double pICMSST, double vICMSST, double vBCSTRet, double vICMSSTRet, double vBCSTDest, double vICMSSTDest, int motDesICMS, double pBCOp, string UFST, double pCredSN, double vCredICMSSN, double vICMSDeson, double vICMSOp, double pDif, double vICMSDif, double vBCFCP, double pFCP, double vFCP, double vBCFCPST, double pFCPST, double vFCPST, double vBCFCPSTRet, double pFCPSTRet, double vFCPSTRet, double pST)
        {
            string c = (CST ?? "").Trim();
            string st = St(modBCST, pMVAST, pRedBCST, vBCST, pICMSST, vICMSST, vBCFCPST, pFCPST, vFCPST);
            string ret = Retido(vBCSTRet, pST, 0, vICMSSTRet, vBCFCPSTRet, pFCPSTRet, vFCPSTRet);
            string sn = T("pCredSN", P(pCredSN)) + T("vCredICMSSN", D(vCredICMSSN));
            if ((c == "10" || c == "90") && !Empty(UFST))
                return Icms("ICMSPart", orig, c, Proprio(modBC, pRedBC, vBC, pICMS, vICMS) + st + T("pBCOp", P(pBCOp)) + T("UFST", UFST));
            switch (c)
            {
                case "00": return Icms("ICMS00", orig, c, Proprio(modBC, 0, vBC, pICMS, vICMS) + (vFCP > 0 ? T("pFCP", P(pFCP)) + T("vFCP", D(vFCP)) : ""));
                case "10": return Icms("ICMS10", orig, c, Proprio(modBC, 0, vBC, pICMS, vICMS) + Fcp(vBCFCP, pFCP, vFCP) + st);
                case "20":
                    return Icms("ICMS20", orig, c, T("modBC", modBC.ToString()) + T("pRedBC", P(pRedBC)) + T("vBC", D(vBC)) + T("pICMS", P(pICMS))
                        + T("vICMS", D(vICMS)) + Fcp(vBCFCP, pFCP, vFCP) + Deson(vICMSDeson, motDesICMS));
                case "30": return Icms("ICMS30", orig, c, st + Deson(vICMSDeson, motDesICMS));
                case "41":
                    if (vBCSTDest > 0 || vICMSSTDest > 0)
                        return Icms("ICMSST", orig, c, ret + T("vBCSTDest", D(vBCSTDest)) + T("vICMSSTDest", D(vICMSSTDest)));
                    goto case "40";
                case "40": case "50": return Icms("ICMS40", orig, c, Deson(vICMSDeson, motDesICMS));
                case "51":
                    return Icms("ICMS51", orig, c, (vBC > 0 ? T("modBC", modBC.ToString()) : "") + T("pRedBC", Pz(pRedBC)) + T("vBC", Dz(vBC)) + T("pICMS", Pz(pICMS))
                        + T("vICMSOp", Dz(vICMSOp)) + T("pDif", Pz(pDif)) + T("vICMSDif", Dz(vICMSDif)) + T("vICMS", Dz(vICMS)) + Fcp(vBCFCP, pFCP, vFCP));
                case "60": return Icms("ICMS60", orig, c, ret);
                case "70":
                    return Icms("ICMS70", orig, c, T("modBC", modBC.ToString()) + T("pRedBC", P(pRedBC)) + T("vBC", D(vBC)) + T("pICMS", P(pICMS))
                        + T("vICMS", D(vICMS)) + Fcp(vBCFCP, pFCP, vFCP) + st + Deson(vICMSDeson, motDesICMS));
                case "90":
                    return Icms("ICMS90", orig, c, (vBC > 0 ? Proprio(modBC, pRedBC, vBC, pICMS, vICMS) + Fcp(vBCFCP, pFCP, vFCP) : "")
                        + (vBCST > 0 ? st : "") + Deson(vICMSDeson, motDesICMS));
                case "101": return Icms("ICMSSN101", orig, c, sn);
                case "102": case "103": case "300": case "400": return Icms("ICMSSN102", orig, c, "");
                case "201": return Icms("ICMSSN201", orig, c, st + sn);
                case "202": case "203": return Icms("ICMSSN202", orig, c, st);
                case "500": return Icms("ICMSSN500", orig, c, ret);
                case "900":
                    return Icms("ICMSSN900", orig, c, (vBC > 0 ? Proprio(modBC, pRedBC, vBC, pICMS, vICMS) : "") + (vBCST > 0 ? st : "") + (vCredICMSSN > 0 ? sn : ""));
            }
            throw new ArgumentException("CST/CSOSN do ICMS inválido: '" + c + "'");
        }

        // ICMS60 / ICMSSN500 with the retained ST and the effective ICMS (NT 2018.005); ICMSST
        // (CST 41 or 60) when vBCSTDest or vICMSSTDest is given.
        public string icmsEfetNT201805(string orig, string CST, double vBCSTRet, double pST, double vICMSSubstituto, double vICMSSTRet, double vBCFCPSTRet, double pFCPSTRet, double vFCPSTRet, double pRedBCEfet, double vBCEfet, double pICMSEfet, double vICMSEfet, double vBCSTDest, double vICMSSTDest)
        {
            string c = (CST ?? "").Trim();
            bool repasse = vBCSTDest > 0 || vICMSSTDest > 0;
            string grupo = c == "500" ? "ICMSSN500" : repasse && (c == "41" || c == "60") ? "ICMSST" : c == "60" ? "ICMS60" : null;
            if (grupo == null) throw new ArgumentException("CST/CSOSN sem grupo de ICMS efetivo: '" + c + "'");
            string corpo = Retido(vBCSTRet, pST, vICMSSubstituto, vICMSSTRet, vBCFCPSTRet, pFCPSTRet, vFCPSTRet)
                + (grupo == "ICMSST" ? T("vBCSTDest", D(vBCSTDest)) + T("vICMSSTDest", D(vICMSSTDest)) : "")
                + (vBCEfet > 0 ? T("pRedBCEfet", P(pRedBCEfet)) + T("vBCEfet", D(vBCEfet)) + T("pICMSEfet", P(pICMSEfet)) + T("vICMSEfet", D(vICMSEfet)) : "");
            return Icms(grupo, orig, c, corpo);
        }

        public string ICMSUFDest400(double vBCUFDest, double vBCFCPUFDest, double pFCPUFDest, double pICMSUFDest, double pICMSInter, double pICMSInterPart, double vFCPUFDest, double vICMSUFDest, double vICMSUFRemet)
        {
            return "<ICMSUFDest>" + T("vBCUFDest", D(vBCUFDest)) + T("vBCFCPUFDest", Dz(vBCFCPUFDest)) + T("pFCPUFDest", Pz(pFCPUFDest))
                + T("pICMSUFDest", P(pICMSUFDest)) + T("pICMSInter", D(pICMSInter)) + T("pICMSInterPart", P(pICMSInterPart))
                + T("vFCPUFDest", Dz(vFCPUFDest)) + T("vICMSUFDest", D(vICMSUFDest)) + T("vICMSUFRemet", D(vICMSUFRemet)) + "</ICMSUFDest>";
        }
        #endregion

        #region PIS / COFINS
        // CST 01/02 by rate, 03 by quantity, 04-09 not taxed, 49-99 other (quantity when qBCProd > 0).
        static string PisCofins(string nome, string CST, double vBC, double p, double v, double qBCProd, double vAliqProd)
        {
            string c = (CST ?? "").Trim();
            int n = c.Length == 2 && int.TryParse(c, NumberStyles.None, Inv, out int x) ? x : -1;
            string cst = T("CST", c), valor = T("v" + nome, D(v));
            string aliq = T("vBC", D(vBC)) + T("p" + nome, P(p)), qtde = T("qBCProd", Q(qBCProd)) + T("vAliqProd", Q(vAliqProd));
            string g;
            if (n == 1 || n == 2) g = "<" + nome + "Aliq>" + cst + aliq + valor + "</" + nome + "Aliq>";
            else if (n == 3) g = "<" + nome + "Qtde>" + cst + qtde + valor + "</" + nome + "Qtde>";
            else if (n >= 4 && n <= 9) g = "<" + nome + "NT>" + cst + "</" + nome + "NT>";
            else if (n >= 49 && n <= 99) g = "<" + nome + "Outr>" + cst + (qBCProd > 0 ? qtde : aliq) + valor + "</" + nome + "Outr>";
            else throw new ArgumentException("CST do " + nome + " inválido: '" + c + "'");
            return "<" + nome + ">" + g + "</" + nome + ">";
        }

        public string PIS(string CST, double vBC, double pPIS, double vPIS, double qBCProd, double vAliqProd)
            => PisCofins("PIS", CST, vBC, pPIS, vPIS, qBCProd, vAliqProd);

        public string COFINS(string CST, double vBC, double pCOFINS, double vCOFINS, double qBCProd, double vAliqProd)
            => PisCofins("COFINS", CST, vBC, pCOFINS, vCOFINS, qBCProd, vAliqProd);
        #endregion

        #region total, transp, infAdic, cobr, pag, infRespTec
        public string total(string ICMSTot, string ISSQNtot, string retTrib) => G("total", ICMSTot + ISSQNtot + retTrib);

        public string totalICMS400(double vBC, double vICMS, double vBCST, double vST, double vProd, double vFrete, double vSeg, double vDesc, double vII, double vIPI, double vPIS, double vCOFINS, double vOutro, double vNF, double vTotTrib, double vICMSDeson, double vICMSUFDest, double vICMSUFRemet, double vFCPUFDest, double vFCP, double vFCPST, double vFCPSTRet, double vIPIDevol)
        {
            return "<ICMSTot>" + T("vBC", D(vBC)) + T("vICMS", D(vICMS)) + T("vICMSDeson", D(vICMSDeson)) + T("vFCPUFDest", Dz(vFCPUFDest))
                + T("vICMSUFDest", Dz(vICMSUFDest)) + T("vICMSUFRemet", Dz(vICMSUFRemet)) + T("vFCP", D(vFCP)) + T("vBCST", D(vBCST)) + T("vST", D(vST))
                + T("vFCPST", D(vFCPST)) + T("vFCPSTRet", D(vFCPSTRet)) + T("vProd", D(vProd)) + T("vFrete", D(vFrete)) + T("vSeg", D(vSeg))
                + T("vDesc", D(vDesc)) + T("vII", D(vII)) + T("vIPI", D(vIPI)) + T("vIPIDevol", D(vIPIDevol)) + T("vPIS", D(vPIS))
                + T("vCOFINS", D(vCOFINS)) + T("vOutro", D(vOutro)) + T("vNF", D(vNF)) + T("vTotTrib", Dz(vTotTrib)) + "</ICMSTot>";
        }

        // transporta, retTransp, veicTransp, reboque and vol take their groups' XML; vagao and balsa are values.
        public string transportador2G(string modFrete, string transporta, string retTransp, string veicTransp, string reboque, string vagao, string balsa, string vol)
            => "<transp>" + T("modFrete", modFrete) + transporta + retTransp + veicTransp + reboque + T("vagao", vagao) + T("balsa", balsa) + vol + "</transp>";

        public string transporta(string CNPJ, string CPF, string xNome, string IE, string xEnder, string xMun, string UF)
            => G("transporta", Doc(CNPJ, CPF) + T("xNome", xNome) + T("IE", IE) + T("xEnder", xEnder) + T("xMun", xMun) + T("UF", UF));

        public string veicTransp(string placa, string UF, string RNTC)
            => Empty(placa) ? "" : G("veicTransp", T("placa", placa) + T("UF", UF) + T("RNTC", RNTC));

        public string reboque(string placa, string UF, string RNTC)
            => Empty(placa) ? "" : G("reboque", T("placa", placa) + T("UF", UF) + T("RNTC", RNTC));

        public string vol(double qVol, string esp, string marca, string nVol, double pesoL, double pesoB, string lacres)
            => G("vol", T("qVol", qVol > 0 ? Math.Round(qVol).ToString("0", Inv) : null) + T("esp", esp) + T("marca", marca) + T("nVol", nVol)
                + T("pesoL", pesoL > 0 ? pesoL.ToString("0.000", Inv) : null) + T("pesoB", pesoB > 0 ? pesoB.ToString("0.000", Inv) : null)
                + G("lacres", T("nLacre", lacres)));

        // obsCont, obsFisco and procRef take their groups' XML.
        public string infAdic2G(string infAdFisco, string infCpl, string obsCont, string obsFisco, string procRef)
            => G("infAdic", T("infAdFisco", infAdFisco) + T("infCpl", infCpl) + obsCont + obsFisco + procRef);

        public string cobr(string nFat, double vOrig, double vDesc, double vLiq, string dup)
        {
            string fat = !Empty(nFat) || vOrig > 0 || vLiq > 0 ? "<fat>" + T("nFat", nFat) + T("vOrig", D(vOrig)) + T("vDesc", D(vDesc)) + T("vLiq", D(vLiq)) + "</fat>" : "";
            return G("cobr", fat + dup);
        }

        public string dup(string nDup, DateTime dVenc, double vDup)
            => "<dup>" + T("nDup", nDup) + T("dVenc", dVenc.ToString("yyyy-MM-dd", Inv)) + T("vDup", D(vDup)) + "</dup>";

        public string pagamento400(string detPag, double vTroco) => Empty(detPag) ? "" : "<pag>" + detPag + T("vTroco", Dz(vTroco)) + "</pag>";

        public string detPag(string indPag, string tPag, double vPag, string tpIntegra, string CNPJ, string tBand, string cAut)
        {
            string card = Empty(tpIntegra) ? "" : "<card>" + T("tpIntegra", tpIntegra) + T("CNPJ", Dig(CNPJ)) + T("tBand", tBand) + T("cAut", cAut) + "</card>";
            return "<detPag>" + T("indPag", indPag) + T("tPag", tPag) + T("vPag", D(vPag)) + card + "</detPag>";
        }

        // hashCSRT = Base64(SHA-1(CSRT + access key)), written only with idCSRT and CSRT.
        public string infRespTec(string CNPJ, string xContato, string email, string fone, string idCSRT, string CSRT, string chaveNFe)
        {
            if (Empty(CNPJ)) return "";
            string csrt = "";
            if (!Empty(idCSRT) && !Empty(CSRT))
                using (var sha = SHA1.Create())
                    csrt = T("idCSRT", idCSRT) + T("hashCSRT", Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(CSRT.Trim() + (chaveNFe ?? "").Trim()))));
            return "<infRespTec>" + T("CNPJ", Dig(CNPJ)) + T("xContato", xContato) + T("email", email) + T("fone", Dig(fone)) + csrt + "</infRespTec>";
        }
        #endregion

        #region access key, envelope
        // Key = cUF(2) AAMM(4) CNPJ/CPF(14) mod(2) serie(3) nNF(9) tpEmis(1) cNF(8) cDV(1). cNF is the
        // given code when it has 1 to 8 digits, otherwise a random 8-digit number other than nNF.
        public int CriaChaveNFe2G(string cUF, string ano, string mes, string CNPJ, string modelo, string serie, string nNF, string tpEmis, string codigoNumerico, out string msgErro, out string cNF, out string cDV, out string chave)
        {
            msgErro = cNF = cDV = chave = "";
            string[] nomes = { "cUF", "ano", "mes", "CNPJ", "modelo", "serie", "nNF", "tpEmis" };
            string[] valores = { cUF, ano, mes, Dig(CNPJ), modelo, serie, nNF, tpEmis };
            int[] tamanhos = { 2, 2, 2, 14, 2, 3, 9, 1 };
            var sb = new StringBuilder();
            for (int i = 0; i < nomes.Length; i++)
            {
                string v = Numero(valores[i], tamanhos[i]);
                if (v == null || (i == 0 || i == 2 || i == 4) && long.Parse(v) == 0)
                {
                    msgErro = "Chave de acesso: " + nomes[i] + " inválido ('" + valores[i] + "', até " + tamanhos[i] + " dígitos)";
                    return ChaveInvalida;
                }
                sb.Append(v);
            }
            string nNF8 = Numero(nNF, 9).Substring(1);
            cNF = Numero(codigoNumerico, 8);
            if (cNF == null || cNF == nNF8)
                lock (Rnd)
                    do cNF = Rnd.Next(0, 100000000).ToString("D8"); while (cNF == nNF8);
            sb.Append(cNF);
            cDV = DigitoMod11(sb.ToString()).ToString();
            chave = sb + cDV;
            return ChaveOk;
        }

        static string Numero(string s, int tamanho)
        {
            s = (s ?? "").Trim();
            return s.Length > 0 && s.Length <= tamanho && s.All(c => c >= '0' && c <= '9') ? s.PadLeft(tamanho, '0') : null;
        }

        // Modulo 11 with weights 2..9 repeating from the rightmost digit; remainder 0 or 1 gives 0.
        static int DigitoMod11(string numero)
        {
            int soma = 0, peso = 2;
            for (int i = numero.Length - 1; i >= 0; i--)
            {
                soma += (numero[i] - '0') * peso;
                peso = peso == 9 ? 2 : peso + 1;
            }
            int resto = soma % 11;
            return resto < 2 ? 0 : 11 - resto;
        }

        public string NFe201805(string versao, string Id, string ide, string emit, string avulsa, string dest, string retirada, string entrega, string det, string total, string transp, string cobr, string pag, string infAdic, string exporta, string compra, string cana, string autXML, string infRespTec)
        {
            string faltando = string.Join(", ", new[] { ("ide", ide), ("emit", emit), ("det", det), ("total", total), ("transp", transp) }.Where(g => Empty(g.Item2)).Select(g => g.Item1));
            if (faltando != "") throw new ArgumentException("NF-e sem grupo obrigatório: " + faltando);
            string id = (Id ?? "").Trim();
            if (!id.StartsWith("NFe")) id = "NFe" + id;
            if (id.Length != 47 || Numero(id.Substring(3), 44) == null) throw new ArgumentException("Id da NF-e inválido: '" + Id + "'");
            return "<NFe xmlns=\"http://www.portalfiscal.inf.br/nfe\"><infNFe versao=\"" + (Empty(versao) ? "4.00" : versao.Trim()) + "\" Id=\"" + id + "\">"
                + ide + emit + avulsa + dest + retirada + entrega + autXML + det + total + transp + cobr + pag + infAdic + exporta + compra + cana + infRespTec
                + "</infNFe></NFe>";
        }
        #endregion

        #region web services
        const string MsgLicenca = "Licença da biblioteca NFe_Util_2G recusada: esta substituição não tem licença do fabricante e não envia nem consulta NF-e na SEFAZ.";

        public string EnviaNFe2G(string siglaWS, ref string nfe, string nomeCertificado, string versao, ref string msgDados, ref string msgRetWS, ref int cStat, ref string msgResultado, ref string nroRecibo, ref string dhRecbto, ref string tMed, string proxy, string usuario, string senha, string licenca)
        {
            msgDados = msgRetWS = nroRecibo = dhRecbto = tMed = "";
            cStat = LicencaRecusada;
            msgResultado = MsgLicenca;
            return "";
        }

        public string BuscaNFe2G(string siglaWS, int tipoAmbiente, ref string nfeAssinada, string nroRecibo, string nomeCertificado, string versao, ref string msgDados, ref string msgRetWS, ref int cStat, ref string msgResultado, ref string nroProtocolo, ref string dhProtocolo, ref string msgComplementar, ref string xmlComplementar, string proxy, string usuario, string senha, string licenca)
        {
            msgDados = msgRetWS = nroProtocolo = dhProtocolo = msgComplementar = xmlComplementar = "";
            cStat = LicencaRecusada;
            msgResultado = MsgLicenca;
            return "";
        }

        const string CodigosUF = "RO11AC12AM13RR14PA15AP16TO17MA21PI22CE23RN24PB25PE26AL27SE28BA29MG31ES32RJ33SP35PR41SC42RS43MS50MT51GO52DF53";

        // Stand-in for the status service: always "107 Servico em Operacao". The first ref gets the
        // answer (retConsStatServ, read by the caller for tMed/dhRecbto/xMotivo), the second the request.
        public int ConsultaStatus2G(string siglaWS, string cUF, int tipoAmbiente, string nomeCertificado, string versao, ref string retConsStatServ, ref string consStatServ, ref string msgResultado, string proxy, string usuario, string senha)
        {
            string uf = (cUF ?? "").Trim().ToUpperInvariant();
            int i = uf.Length == 2 && char.IsLetter(uf[0]) ? CodigosUF.IndexOf(uf, StringComparison.Ordinal) : -1;
            if (i >= 0 && i % 4 == 0) uf = CodigosUF.Substring(i + 2, 2);
            string v = Empty(versao) ? "4.00" : versao.Trim(), ns = " xmlns=\"http://www.portalfiscal.inf.br/nfe\"";
            consStatServ = "<consStatServ versao=\"" + v + "\"" + ns + ">" + T("tpAmb", tipoAmbiente.ToString()) + T("cUF", uf) + "<xServ>STATUS</xServ></consStatServ>";
            // siglaWS, the certificate name, the proxy and the credentials are ignored here, and
            // tMed 1 and a dhRecbto taken from the local clock are fixed, where the real library
            // returns the values the SEFAZ status service answered.
            retConsStatServ = "<retConsStatServ versao=\"" + v + "\"" + ns + ">" + T("tpAmb", tipoAmbiente.ToString()) + "<verAplic>NFe_Util_2G-standin</verAplic>"
                + "<cStat>107</cStat><xMotivo>Servico em Operacao</xMotivo>" + T("cUF", uf)
                + T("dhRecbto", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz", Inv)) + "<tMed>1</tMed></retConsStatServ>";
            msgResultado = "107 - Servico em Operacao";
            return ServicoEmOperacao;
        }
        #endregion
    }
}
