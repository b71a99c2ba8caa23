/*
 * Builds the NFe XML for one invoice, identified by job, company, division, number and series. The
 * constructor first creates the identification and issuer objects. From them it generates the
 * access key and stores it in the database. It then creates one object per remaining section and
 * keeps each section's tag string in a private field. GeraXML passes those fields to the
 * NFe_Util_2G library's NFe201805 to assemble the document, so it only yields content on an
 * instance built with the full constructor.
 */
using System;

using CAD_MSSQL;
using NFe_Util_2G;

namespace BrabeRio.Modulos.NFe.Classes
{
    public class NFe01_NFe
    {
        #region Propriedades
        private int ID_JOB { get; set; }
        private int COD_EMP { get; set; }
        private int COD_DIV { get; set; }
        private int NUM_NF { get; set; }
        private string SERIE_NF { get; set; }

        /// <summary>
        /// Section tags as strings, in the order NFe201805 takes them. The constructor sets avulsa,
        /// retirada, exporta, compra, cana and autXML to empty strings.
        /// </summary>
        private string versao { get; set; }
        private string Id { get; set; }
        private string ide { get; set; }
        private string emit { get; set; }
        private string avulsa { get; set; }
        private string dest { get; set; }
        private string retirada { get; set; }
        private string entrega { get; set; }
        private string detalhes { get; set; }
        private string total { get; set; }
        private string transp { get; set; }
        private string cobr { get; set; }
        private string pag { get; set; }
        private string infAdic { get; set; }
        private string exporta { get; set; }
        private string compra { get; set; }
        private string cana { get; set; }
        private string autXML { get; set; }
        private string respTec { get; set; }
        #endregion

        #region Construtores
        /// <summary>
        /// Leaves every field null, so GeraXML on such an instance passes null section strings to
        /// the library.
        /// </summary>
        public NFe01_NFe() { }

        public NFe01_NFe(int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF, string pVERSAO, NFeParametros pNFeParam, NFeStatus pNFeStatus)
        {
            // step holds the last stage reached, so the wrapped exception names where the build
            // failed. For example, a failure inside NFe03_Emitente reports (3).
            string step = "1";
            try
            {
                this.ID_JOB = pID_JOB;
                this.COD_EMP = pCOD_EMP;
                this.COD_DIV = pCOD_DIV;
                this.NUM_NF = pNUM_NF;
                this.SERIE_NF = pSERIE_NF;

                step = "2";
                NFe02_Identificacao objIde = new NFe02_Identificacao(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF, pNFeParam, pNFeStatus);

                step = "3";
                NFe03_Emitente objEmit = new NFe03_Emitente(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF);

                step = "4";
                // dhEmi is sliced by position: characters 2-3 go in as the year and 5-6 as the
                // month, which assumes a yyyy-MM-... timestamp. This runs at step 4, so the key is
                // already saved in the database before the step 5 section objects are created.
                Id = SetChaveAcesso(ID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF, objIde.cUF.ToString(), objIde.dhEmi.Substring(2, 2), objIde.dhEmi.Substring(5, 2), objEmit.CNPJ, objIde.mod.ToString(), objIde.tpEmis.ToString(), objEmit.CNPJ, pNFeStatus);

                step = "5";
                // Identification is built a second time after the key has been stored. The ide tag
                // comes from this second instance, not from the one used for the key.
                objIde = new NFe02_Identificacao(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF, pNFeParam, pNFeStatus);
                NFe04_Destinatario objDest = new NFe04_Destinatario(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF, pNFeStatus);
                NFe05_Entrega objEntrega = new NFe05_Entrega(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF);
                NFe06_Detalhes objDet = new NFe06_Detalhes(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF);
                NFe07_Total objTot = new NFe07_Total(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF);
                NFe08_Transporte objTransp = new NFe08_Transporte(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF);
                NFe09_InfAdicionais objInfAdic = new NFe09_InfAdicionais(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF);
                NFe10_Cobranca objCobr = new NFe10_Cobranca(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF);
                NFe11_Pagamento objPag = new NFe11_Pagamento(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF);
                NFe12_RespTecnico objRespTec = new NFe12_RespTecnico(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF);

                step = "6";
                versao = pVERSAO;
                ide = objIde.GeraTag();
                emit = objEmit.GeraTag();
                avulsa = "";
                dest = objDest.GeraTag();
                retirada = "";
                entrega = objEntrega.GeraTag();
                // Items are read from the TagDetalhes property instead of a GeraTag call.
                detalhes = objDet.TagDetalhes;
                total = objTot.GeraTag();
                transp = objTransp.GeraTag();

                //Operação com finNFe 3 ou 4 - (Leiaute 4.0 - OPCIONAL) n enviar
                if (objIde.finNFe == 3 || objIde.finNFe == 4)
                    cobr = "";
                else
                    cobr = objCobr.GeraTag();

                // The payment tag is included only when ENVIA_IND_PAG is exactly "S". Any other
                // value, including lowercase or null, leaves pag empty.
                if (pNFeParam.ENVIA_IND_PAG == "S")
                    pag = objPag.GeraTag();
                else
                    pag = "";

                infAdic = objInfAdic.GeraTag();
                exporta = "";
                compra = "";
                cana = "";
                autXML = "";
                respTec = objRespTec.GeraTag();
            }
            catch (System.Exception objErro)
            {
                // Only the inner message is kept, so errors from SetChaveAcesso arrive here
                // already prefixed and are wrapped once more.
                throw new System.Exception("Erro ao Gerar XML NFe Individualizado (" + step + "). Msg. Orig.: " + objErro.Message);
            }
        }
        #endregion

        #region Geradores de dados de registro
        /// <summary>
        /// Reads the current emission type, timestamp and justification from pNFeStatus and has
        /// NFe_Util_2G build the key, its check digit and cNF. It saves these with the emission
        /// type, environment and contingency data through PRC_AFVC_NFE_SET_CHAVEACESSO, then
        /// returns the key.
        /// </summary>
        private static string SetChaveAcesso(int ID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF,
                                                string pcUF, string pAno, string pMes, string pCNPJ, string pmodelo, string ptpEmis, string pcodigoSeguranca,
                                                NFeStatus pNFeStatus)
        {
            try
            {
                string nErroRetorno, cNF, cDV, chave;
                int vr;
                string timestampNFe, mot;
                int tpEmis;

                nErroRetorno = "";
                cNF = "";
                cDV = "";
                chave = "";
                timestampNFe = "";
                mot = "";
                // The emission type that goes into the key and into the stored record is the
                // tpEmis returned here.
                pNFeStatus.ConsultarStatus(ID_JOB, pCOD_DIV, out tpEmis, out timestampNFe, out mot, out _);

                Util objUtil = new Util();
                vr = objUtil.CriaChaveNFe2G(pcUF, pAno, pMes, pCNPJ, pmodelo, pSERIE_NF, pNUM_NF.ToString(), tpEmis.ToString(), pcodigoSeguranca, out nErroRetorno, out cNF, out cDV, out chave);
                // Any return code other than 5601 counts as failure, and nErroRetorno carries the
                // library's message.
                if (vr != 5601)
                    throw new System.Exception("Erro ao Gerar chave de acesso NFe. Msg. Orig.: " + nErroRetorno);

                try
                {
                    // A separate connection is opened and disposed here, so the key is saved on
                    // its own connection rather than on one owned by a caller.
                    using (CAD_MSSQL.Conexao db = new CAD_MSSQL.Conexao())
                    {
                        CAD_MSSQL.Comando dbComando = new CAD_MSSQL.Comando(db, "PRC_AFVC_NFE_SET_CHAVEACESSO");
                        dbComando.AddParametro("@PCOD_EMP", pCOD_EMP);
                        dbComando.AddParametro("@PNUM_NF", pNUM_NF);
                        dbComando.AddParametro("@PSERIE", pSERIE_NF, 3);
                        dbComando.AddParametro("@PCOD_DIV", pCOD_DIV);
                        dbComando.AddParametro("@PNFE_CHAVEACESSO", chave, 44); //numero da chave de acesso de 44 posicoes 
                        dbComando.AddParametro("@PNFE_DIV", cDV, 10); //digito verificador da chave de acesso
                        dbComando.AddParametro("@PNFE_CNF", cNF, 10); // numero aleatorio
                        // Contingency data is stored only when a justification exists and tpEmis
                        // is not 1. Otherwise both fields are sent empty.
                        if (mot != "" && tpEmis != 1)
                        {
                            // A justification longer than 256 characters is cut to fit the
                            // parameter; for example, 300 characters store the first 256.
                            if (mot.Length > 256)
                                dbComando.AddParametro("@PNFE_JUSTIF_CONTINGENCIA", mot.Substring(0, 256), 256);
                            else
                                dbComando.AddParametro("@PNFE_JUSTIF_CONTINGENCIA", mot, 256);
                            dbComando.AddParametro("@PNFE_DH_CONTINGENCIA", timestampNFe, 20);
                        }
                        else
                        {
                            dbComando.AddParametro("@PNFE_JUSTIF_CONTINGENCIA", "", 256);
                            dbComando.AddParametro("@PNFE_DH_CONTINGENCIA", "", 10);
                        }
                        dbComando.AddParametro("@PNFE_TIPOEMISSAO", tpEmis);
                        dbComando.AddParametro("@PNFE_TIPOAMBIENTE", pNFeStatus.AMBIENTE, 1);
                        dbComando.ExecutaStoredProc();
                    }
                }
                catch (System.Exception objErro)
                {
                    // Database errors are wrapped here and again by the outer catch, so the final
                    // message carries the prefix twice.
                    throw new System.Exception("Erro ao gerar chave de acesso NFe. Msg. Orig.: " + objErro.Message);
                }

                return chave;
            }
            catch (System.Exception objErro)
            {
                throw new System.Exception("Erro ao gerar chave de acesso NFe. Msg. Orig.: " + objErro.Message);
            }
        }
        #endregion

        #region Geradores
        /// <summary>
        /// Assembles the document from the fields the constructor filled. Any exception from the
        /// library is swallowed and an empty string returned, so callers must treat "" as failure.
        /// </summary>
        public string GeraXML(int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF)
        {
            string result = "";
            try
            {
                NFe_Util_2G.Util objUtil = new NFe_Util_2G.Util();
                result = objUtil.NFe201805(versao, Id, ide, emit, avulsa, dest, retirada, entrega, detalhes, total, transp, cobr, pag, infAdic, exporta, compra, cana, autXML, respTec);
            }
            catch (System.Exception)
            {
                result = "";
            }
            
            return result;
        }
        #endregion

    }    

}
