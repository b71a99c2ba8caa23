/*
 * Pulls the branch price table for point-of-sale use from SAP through an RFC call and applies it
 * to local price lists. Read_TablePRECOFILIALPDV drives the whole run: it builds and invokes the
 * function, then stages every returned row in AFVC_PDV_PRECO_FILIAL. It then reads the rows
 * returned by PRC_AFVC_GETPRECOFILIALPDV_PROCESSA and hands each one to ProcessaRegistroParaUp,
 * which inserts or updates one item in price list 1 for the division. ExecMoveDadosAntParaArqMorto
 * runs before staging and again after processing, both times keyed by the division's integration
 * code. Errors are written to the job log instead of being thrown, row by row inside the two
 * loops.
 */
using System;
using Integrador_SAP;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SAP.Middleware.Connector;
using System.Text;
using CSB;
using BrireZa;
using BrireZa.Servico.PrcCargaParametros;
using BrireZa.Sistema;

namespace Integrador_SAP.PDV
{
    public class RFC_PrecoFilial_PDV
    {

        #region Metodos

        /// <summary>
        /// Entry point for one job run. COMANDOEXECUCAO names the RFC function and
        /// PARAMETROADICIONAL names the returned table to read. pCOD_EMP and pCOD_DIV pick the
        /// branch whose sales organization, integration division code and POS channel become the
        /// three fixed import parameters.
        /// </summary>
        public static void Read_TablePRECOFILIALPDV(int ID_JOB, int ID_DATASETEXT, String COMANDOEXECUCAO, String PARAMETROADICIONAL, int pCOD_EMP, int pCOD_DIV)
        {
            String cSQL = "";
            // Captured once before the loop, so every row staged in this run carries the same
            // DATA_REGISTRO_UP text in yyyy-MM-dd HH:mm:ss form.
            String agoraFMT = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            try
            {
                // The destination is looked up under the job ID converted to a string, so a
                // destination must already be configured under that name for the call to proceed.
                RfcDestination rfcDes = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RfcRepository rfcRep = rfcDes.Repository;
                IRfcFunction rfcFunction = rfcRep.CreateFunction(COMANDOEXECUCAO.Trim());

                BrireZa.Sistema.Filiais RFil = new BrireZa.Sistema.Filiais(pCOD_EMP, pCOD_DIV);
                rfcFunction.SetValue("S_VKORG_P", RFil.COD_ORG_VENDAS);
                rfcFunction.SetValue("S_WERKS_P", RFil.COD_DIV_INTEGRACAO);
                rfcFunction.SetValue("S_VTWEG_P", RFil.CANAL_PDV);

                // Extra import parameters configured for this job, dataset and command are added
                // after the three fixed ones. The same object later writes the executed-parameter
                // log and runs the auto clean.
                PrcCargaParams __vPrcCargaParams = new PrcCargaParams(ID_JOB, ID_DATASETEXT, COMANDOEXECUCAO);
                __vPrcCargaParams.AdicionaParamsRFC(ID_JOB, rfcFunction);

                rfcFunction.Invoke(rfcDes);

                IRfcTable tab = rfcFunction.GetTable(PARAMETROADICIONAL);

                // An empty table skips staging, processing and both archive calls, and only writes
                // an alert entry with TIPO "A".
                if (tab.RowCount > 0)
                {
                    // Runs the archive procedure for this division before any new rows are staged.
                    // The helper rethrows on failure, so an error here reaches the outer catch and
                    // nothing is inserted in this run.
                    ExecMoveDadosAntParaArqMorto(RFil.COD_DIV_INTEGRACAO);

                    using (CAD_MSSQL.Conexao cnn = new CAD_MSSQL.Conexao())
                    {
                        // Each row becomes one INSERT. Values are taken by position, lin[0] to
                        // lin[40], so the RFC table must keep that field order for each value to
                        // land in its matching column.
                        foreach (IRfcStructure lin in tab)
                        {
                            try
                            {
                                //****** BLOCO DE TARATAMENTO DOS DADOS 
                                cSQL = "INSERT INTO AFVC_PDV_PRECO_FILIAL(COD_DIV_INTEGRACAO, VAZIO1, CONTROLE, EAN11, MAKTX, PR_UNIT, DEPART1, VAZIO2, COD_TRIB, LEI_FISCAL, VAZIO3A, FRACIONADO, VENDAP, VAZIO3B, PORCENT_RED, A06AR_PESO, VAZIO4A, A06ATA, VAZIO4B, UNIBASI, VAZIO4C, EMBALAGEM, VAZIO5A, A06ATB, A06ATC, VAZIO5B, ALIICMS, VAZIO5C, COD_SIT_TRIB, VAZIO6, COD_SIT_TRIB1, UN_MERCADORIA, PISCOF, VAZIO7, DEPART, VAZIO8, ALIQNAC, ALIQEST, ALIQMUN, VAZIO9, MATERIAL, IMP, DATA_REGISTRO_UP)";  
                                cSQL += "VALUES (@PCOD_DIV_INTEGRACAO, @PVAZIO1, @PCONTROLE, @PEAN11, @PMAKTX, @PPR_UNIT, @PDEPART1, @PVAZIO2, @PCOD_TRIB, @PLEI_FISCAL, @PVAZIO3A, @PFRACIONADO, @PVENDAP, @PVAZIO3B, @PPORCENT_RED, @PA06AR_PESO, @PVAZIO4A, @PA06ATA, @PVAZIO4B, @PUNIBASI, @PVAZIO4C, @PEMBALAGEM, @PVAZIO5A, @PA06ATB, @PA06ATC, @PVAZIO5B, @PALIICMS, @PVAZIO5C, @PCOD_SIT_TRIB, @PVAZIO6, @PCOD_SIT_TRIB1, @PUN_MERCADORIA, @PPISCOF, @PVAZIO7, @PDEPART, @PVAZIO8, @PALIQNAC, @PALIQEST, @PALIQMUN, @PVAZIO9, @PMATERIAL, @PIMP, @PDATA_REGISTRO_UP)";
                                CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(cnn, cSQL);
                                // The third AddParametro argument is a size for the parameter, for
                                // example 10 for the division code and 20 for the timestamp text.
                                cmd.AddParametro("@PCOD_DIV_INTEGRACAO", RFil.COD_DIV_INTEGRACAO, 10);
                                cmd.AddParametro("@PDATA_REGISTRO_UP", agoraFMT, 20);
                                cmd.AddParametro("@PVAZIO1", lin[0].GetString(), 6);
                                cmd.AddParametro("@PCONTROLE", lin[1].GetString(), 3);
                                cmd.AddParametro("@PEAN11", lin[2].GetString(), 17);
                                cmd.AddParametro("@PMAKTX", lin[3].GetString(), 44);
                                cmd.AddParametro("@PPR_UNIT", lin[4].GetString(), 11);
                                cmd.AddParametro("@PDEPART1", lin[5].GetString(), 3);
                                cmd.AddParametro("@PVAZIO2", lin[6].GetString(), 1);
                                cmd.AddParametro("@PCOD_TRIB", lin[7].GetString(), 2);
                                cmd.AddParametro("@PLEI_FISCAL", lin[8].GetString(), 3);
                                cmd.AddParametro("@PVAZIO3A", lin[9].GetString(), 33);
                                cmd.AddParametro("@PFRACIONADO", lin[10].GetString(), 1);
                                cmd.AddParametro("@PVENDAP", lin[11].GetString(), 1);
                                cmd.AddParametro("@PVAZIO3B", lin[12].GetString(), 2);
                                cmd.AddParametro("@PPORCENT_RED", lin[13].GetString(), 5);
                                cmd.AddParametro("@PA06AR_PESO", lin[14].GetString(), 1);
                                cmd.AddParametro("@PVAZIO4A", lin[15].GetString(), 42);
                                cmd.AddParametro("@PA06ATA", lin[16].GetString(), 42);
                                cmd.AddParametro("@PVAZIO4B", lin[17].GetString(), 40);
                                cmd.AddParametro("@PUNIBASI", lin[18].GetString(), 17);
                                cmd.AddParametro("@PVAZIO4C", lin[19].GetString(), 83);
                                cmd.AddParametro("@PEMBALAGEM", lin[20].GetString(), 9);
                                cmd.AddParametro("@PVAZIO5A", lin[21].GetString(), 76);
                                cmd.AddParametro("@PA06ATB", lin[22].GetString(), 9);
                                cmd.AddParametro("@PA06ATC", lin[23].GetString(), 9);
                                cmd.AddParametro("@PVAZIO5B", lin[24].GetString(), 31);
                                cmd.AddParametro("@PALIICMS", lin[25].GetString(), 5);
                                cmd.AddParametro("@PVAZIO5C", lin[26].GetString(), 20);
                                cmd.AddParametro("@PCOD_SIT_TRIB", lin[27].GetString(), 2);
                                cmd.AddParametro("@PVAZIO6", lin[28].GetString(), 266);
                                cmd.AddParametro("@PCOD_SIT_TRIB1", lin[29].GetString(), 4);
                                cmd.AddParametro("@PUN_MERCADORIA", lin[30].GetString(), 2);
                                cmd.AddParametro("@PPISCOF", lin[31].GetString(), 1);
                                cmd.AddParametro("@PVAZIO7", lin[32].GetString(), 48);
                                cmd.AddParametro("@PDEPART", lin[33].GetString(), 9);
                                cmd.AddParametro("@PVAZIO8", lin[34].GetString(), 12);
                                cmd.AddParametro("@PALIQNAC", lin[35].GetString(), 6);
                                cmd.AddParametro("@PALIQEST", lin[36].GetString(), 6);
                                cmd.AddParametro("@PALIQMUN", lin[37].GetString(), 6);
                                cmd.AddParametro("@PVAZIO9", lin[38].GetString(), 10);
                                cmd.AddParametro("@PMATERIAL", lin[39].GetString(), 18);
                                cmd.AddParametro("@PIMP", lin[40].GetString(), 5);

                                cmd.ExecutaNonQuery();

                            }
                            catch (Exception ex)
                            {
                                // A failed row is logged with its MATERIAL value (lin[39]) and the
                                // loop moves on, so one bad row does not stop the other rows from
                                // being staged.
                                BrireZa.Servico.JobLog Lj = new BrireZa.Servico.JobLog();
                                Lj.ID_JOB = ID_JOB;
                                Lj.TEXTO_LOG ="RFC : " + COMANDOEXECUCAO + " ERRO ao processar registro Produto " + lin[39].GetString() + ". Msg. Orig.: " + ex.Message.ToString();
                                Lj.TEMPO_DURACAO = "0";
                                Lj.ID_PDA = "0";
                                Lj.TIPO = "E";
                                Lj.Inserir();
                                
                            }
                        }
                    }

                    // The second phase opens its own connection, after the staging connection has
                    // been disposed.
                    using (CAD_MSSQL.Conexao cnn = new CAD_MSSQL.Conexao())
                    {
                        // The procedure receives only the division code. Its result rows must
                        // carry COD_DIV_INTEGRACAO, COD_PROD, VR_VENDA, ATIVO and
                        // DATA_REGISTRO_UP, because ProcessaRegistroParaUp reads those columns by
                        // name.
                        CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(cnn, "PRC_AFVC_GETPRECOFILIALPDV_PROCESSA");
                        cmd.AddParametro("@PCOD_DIV_INTEGRACAO", RFil.COD_DIV_INTEGRACAO, 10);
                        
                        IDataReader idr_Registros = (IDataReader)cmd.ExecutaStoredProc(ReturnType.Reader);

                        while (idr_Registros.Read())
                        {
                            try
                            {
                                // ProcessaRegistroParaUp logs its own failures, so this catch sees
                                // only what escapes it, such as a failure creating its connection,
                                // which happens outside its try.
                                ProcessaRegistroParaUp(ID_JOB, idr_Registros);
                            }
                            catch (Exception ex)
                            {
                                BrireZa.Servico.JobLog Lj = new BrireZa.Servico.JobLog();
                                Lj.ID_JOB = ID_JOB;
                                Lj.TEXTO_LOG = "RFC : ERRO ao processar registro de preço! Msg. Orig.: " + ex.Message.ToString();
                                Lj.TEMPO_DURACAO = "0";
                                Lj.ID_PDA = "0";
                                Lj.TIPO = "E";
                                Lj.Inserir();
                            }
                        }

                    }
                    // The archive procedure runs again for the same division once all rows have
                    // been processed, still inside the branch for a non-empty table.
                    ExecMoveDadosAntParaArqMorto(RFil.COD_DIV_INTEGRACAO);

                    // These run last and only when the table had rows. An exception in any earlier
                    // step of this branch goes to the outer catch and skips them, though per-row
                    // errors do not.
                    __vPrcCargaParams.GeraLogParamsExecutados(ID_JOB, ID_DATASETEXT);
                    __vPrcCargaParams.ProcessaAutoClean(ID_JOB, ID_DATASETEXT);
                }
                else
                {
                    BrireZa.Servico.JobLog Lj = new BrireZa.Servico.JobLog();
                    Lj.ID_JOB = ID_JOB;
                    Lj.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    Lj.TEMPO_DURACAO = "0";
                    Lj.ID_PDA = "0";
                    Lj.TIPO = "A";
                    Lj.Inserir();
                }

            }
            catch (Exception ex)
            {
                // Any failure outside the per-row catches, including the RFC call, connection
                // setup or either archive step, ends the run here with a single error entry and is
                // not rethrown.
                BrireZa.Servico.JobLog Lj = new BrireZa.Servico.JobLog();
                Lj.ID_JOB = ID_JOB;
                Lj.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable Preco Filial PDV sapnco () : " + ex.Message.ToString();
                Lj.TEMPO_DURACAO = "0";
                Lj.ID_PDA = "0";
                Lj.TIPO = "E";
                Lj.Inserir();
            }
        }

        /// <summary>
        /// Runs PRC_AFVC_PRECOFILIALPDV_PARA_ARQMORTO for one division code on its own connection.
        /// </summary>
        private static void ExecMoveDadosAntParaArqMorto(string COD_DIV_INTEGRACAO)
        {
            try
            {
                using (CAD_MSSQL.Conexao cnn = new CAD_MSSQL.Conexao())
                {
                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(cnn, "PRC_AFVC_PRECOFILIALPDV_PARA_ARQMORTO");
                    cmd.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, 10);
                    cmd.ExecutaStoredProc();
                }
            }
            catch (Exception ex)
            {
                // Rewrapped with a fixed prefix so the caller's log shows that the archive step
                // was the one that failed.
                throw (new Exception("Erro: processo de movimentação de dados para arquivo morto! Msg.Orig.: " + ex.Message));
            }
        }

        /// <summary>
        /// Applies one processed row to price list 1 of its division. If the item already exists it
        /// is updated; otherwise the list is created when needed and the item is inserted. Every
        /// failure is logged here and not rethrown.
        /// </summary>
        private static void ProcessaRegistroParaUp(int ID_JOB, IDataReader REGISTRO)
        {
            // Progress marker written into the error log: 01 is the existence check, 02 the list
            // lookup, 03 the item insert and 04 the item update.
            string _indArea = "00";
            using (CAD_MSSQL.Conexao cnn = new CAD_MSSQL.Conexao())
            {
                try
                {
                    _indArea = "01";
                    // COD_PROD is converted with TrataCampoIntRFC and, together with the division
                    // code, identifies the item. The literal 1 is passed as the second argument of
                    // every ListaPreco call here.
                    if (!ListaPreco.GetListaItemExists(ID_JOB, 1, REGISTRO["COD_DIV_INTEGRACAO"].ToString(), Validar.TrataCampoIntRFC(REGISTRO["COD_PROD"].ToString())))
                    {
                        _indArea = "02";
                        // The list is created only when the item is missing and this lookup
                        // returns false. A failure creating the list is logged on its own and does
                        // not skip the item insert that follows.
                        if (!ListaPreco.GetLista(ID_JOB, 1, REGISTRO["COD_DIV_INTEGRACAO"].ToString()))
                        {
                            try
                            {
                                // The new list uses the division code as both its key and its
                                // code, "PDV " plus that code as its description (for example "PDV
                                // 1001" for division 1001), flag "S" and a fixed validity range
                                // given as literal dates.
                                ListaPreco.InsertListaPreco(ID_JOB, 1, REGISTRO["COD_DIV_INTEGRACAO"].ToString(), "PDV " + REGISTRO["COD_DIV_INTEGRACAO"].ToString(), "S", REGISTRO["COD_DIV_INTEGRACAO"].ToString(), "2013-01-01", "9999-12-31", "N", 0, 0, 0, "N", "N", 0);
                            }
                            catch (Exception ex)
                            {
                                BrireZa.Servico.JobLog Lj = new BrireZa.Servico.JobLog();
                                Lj.ID_JOB = ID_JOB;
                                Lj.TEXTO_LOG = "ERRO : Preço Filial PDV - incluir Lista Preço " + REGISTRO["COD_DIV_INTEGRACAO"].ToString() + ". Msg. Orig.: " + ex.Message.ToString();
                                Lj.TEMPO_DURACAO = "0";
                                Lj.ID_PDA = "0";
                                Lj.TIPO = "E";
                                Lj.Inserir();
                            }
                        }
                        _indArea = "03";
                        // VR_VENDA is converted with TrataCampoDoubleRFC and passed for both price
                        // arguments, so both start out equal. ATIVO is passed through as text.
                        ListaPreco.InsertListaPrecoItemPDV(ID_JOB, 1, REGISTRO["COD_DIV_INTEGRACAO"].ToString(), Validar.TrataCampoIntRFC(REGISTRO["COD_PROD"].ToString()), Validar.TrataCampoDoubleRFC(REGISTRO["VR_VENDA"].ToString()), Validar.TrataCampoDoubleRFC(REGISTRO["VR_VENDA"].ToString()), 0, REGISTRO["ATIVO"].ToString(), "", "N", 0, 0, REGISTRO["COD_DIV_INTEGRACAO"].ToString(), 0, String.Empty, String.Empty, 0, 0);
                    }
                    else
                    {
                        _indArea = "04";
                        // The update path sets the same two price arguments from VR_VENDA, along
                        // with the ATIVO text. No list check is needed here, because the item was
                        // found.
                        ListaPreco.UpdateListaPrecoItemPDV(ID_JOB, 1, REGISTRO["COD_DIV_INTEGRACAO"].ToString(), Validar.TrataCampoIntRFC(REGISTRO["COD_PROD"].ToString()), Validar.TrataCampoDoubleRFC(REGISTRO["VR_VENDA"].ToString()), Validar.TrataCampoDoubleRFC(REGISTRO["VR_VENDA"].ToString()), REGISTRO["ATIVO"].ToString(), REGISTRO["COD_DIV_INTEGRACAO"].ToString(), 0);
                    }
                }
                catch (Exception ex)
                {
                    BrireZa.Servico.JobLog Lj = new BrireZa.Servico.JobLog();
                    Lj.ID_JOB = ID_JOB;
                    Lj.ID_PDA = "";
                    Lj.TEMPO_DURACAO = "0";
                    // The message includes the division, product, price, registration time and
                    // _indArea, so a failed row can be traced to the step that raised the error.
                    Lj.TEXTO_LOG = "Erro: Não possível processar o novo preço para o registro: Centro/Filial "
                        + REGISTRO["COD_DIV_INTEGRACAO"].ToString() + " - Produto " + REGISTRO["COD_PROD"].ToString() 
                        + " - Preco " + REGISTRO["VR_VENDA"].ToString() + " - Dt. Registro Up " + REGISTRO["DATA_REGISTRO_UP"].ToString()
                        + ". Msg. Orig.(" + _indArea + "): " + ex.Message;
                    Lj.TIPO = "E";
                    Lj.Inserir();
                }
            }
        }

        #endregion
    }
}
