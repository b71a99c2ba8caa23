/*
 * Loads the franchise prices returned by an RFC function into a staging table, then applies each
 * row the database hands back to price lists and shelf-label print control.
 * Read_TablePRECOFILIALPDV drives the whole flow. It calls the RFC with the division's filters
 * plus configured extra parameters and stops with an alert if the result is empty. Otherwise it
 * gets a label batch number, runs the archive-move procedure for the division, and inserts every
 * returned row. It then reads rows from a processing procedure and passes each one to
 * ProcessaRegistroParaUp, and runs the archive move once more. Errors in single rows are logged
 * and skipped, while errors elsewhere end the run with one log entry.
 */
using System;
using System.Data;
using SAP.Middleware.Connector;  /*necessario para o contro das funções RFC*/
using CAD_MSSQL;
using CSB;
using BrireZa.Servico;
using BrireZa.Sistema;
using BrireZa.Servico.PrcCargaParametros;

namespace Integrador_SAP.PDV.FRQ_PDV
{
    /// <summary>
    /// Has only static methods and no fields, so nothing is shared between runs except the rows
    /// that the procedures and inserts leave in the database.
    /// </summary>
    public class RFC_PrecoFilial_FRQ
    {

        /// <summary>
        /// Processo resposável por carregar os preços enviados pelo SAP para as franquias
        /// </summary>
        public static void Read_TablePRECOFILIALPDV(int ID_JOB, int ID_DATASETEXT, string COMANDOEXECUCAO, string PARAMETROADICIONAL, int pCOD_EMP, int pCOD_DIV)
        {
            String vSql = "";
            // Taken once before the RFC call and written to every staged row of this run. The
            // pattern yields 19 characters, which fits the size of 20 passed for
            // @PDATA_REGISTRO_UP.
            String vDATA_REGISTRO_UP = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            try
            {
                String vLOTE_IMP_ETIQUETAS;

                /* criando o destino da chamada funcao*/
                RfcDestination rfcDest = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                // The destination above is looked up under the job id as text, so job 15 uses the
                // destination named "15". A failed lookup ends in the outer catch.
                RfcRepository rfcrep = rfcDest.Repository;
                // The function name is trimmed only here; the untrimmed COMANDOEXECUCAO is what
                // goes into the log texts and into PrcCargaParams.
                IRfcFunction vFuncao = rfcrep.CreateFunction(COMANDOEXECUCAO.Trim());

                BrireZa.Sistema.Filiais filial = new BrireZa.Sistema.Filiais(pCOD_EMP, pCOD_DIV);

                /*seta os parametros de entrada necessários.*/
                vFuncao.SetValue("S_VKORG_P", filial.COD_ORG_VENDAS_PDV);
                // These three filters come from the division record and are set before
                // AdicionaParamsRFC adds the configured extra parameters to the same function.
                vFuncao.SetValue("S_VTWEG_P", filial.CANAL_PDV);
                vFuncao.SetValue("S_PLTYP_P", filial.COD_LSTPRC_FRQ);
                //obtendo os parametros adicionais de entrada pelo serviço
                PrcCargaParams objPrcCargaParams = new PrcCargaParams(ID_JOB, ID_DATASETEXT, COMANDOEXECUCAO);
                objPrcCargaParams.AdicionaParamsRFC(ID_JOB, vFuncao);
                /*executa a função.*/
                vFuncao.Invoke(rfcDest);

                /*copia a lista de retorno para outra variavel.*/
                IRfcTable tabelaretorno = vFuncao.GetTable(PARAMETROADICIONAL);
                // PARAMETROADICIONAL names the table parameter holding the result rows. An empty
                // result stops the run before any archive move or insert, leaving existing data as
                // it was. The executed parameters are still logged, auto clean is skipped, and the
                // alert is written with TIPO "A".
                if (!(tabelaretorno.RowCount > 0))
                {
                    objPrcCargaParams.GeraLogParamsExecutados(ID_JOB, ID_DATASETEXT);
                    JobLog log = new JobLog();
                    log.ID_JOB = ID_JOB;
                    log.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    log.TEMPO_DURACAO = "0";
                    log.ID_PDA = "0";
                    log.TIPO = "A";
                    log.Inserir();
                    return;
                }
                // base de consulta padrão para todos itens - SE HOUVER ALTERAÇÃO
                // OS DEVERÃO SER REALIZADAS ABAIXO

                vLOTE_IMP_ETIQUETAS = ObtemLoteImpEtiqTemplate(ID_JOB, pCOD_EMP);
                /*move os dados do tipo preço que já existem para o arquivo morto*/
                ExecMoveDadosAntParaArqMorto(filial.COD_DIV_INTEGRACAO);

                // Each row's insert sits in its own try, so one failing row does not stop the
                // others from being sent.
                using (Conexao conec = new Conexao())
                {
                    // Rows are read by position, so indexes 0 to 40 must follow the field order of
                    // the returned table. Index 39 feeds MATERIAL and is also used in the error
                    // log below.
                    foreach (IRfcStructure item in tabelaretorno)
                    {
                        try
                        {
                            vSql = "INSERT INTO " +
                                            "AFVC_PDV_PRECO_FILIAL(COD_DIV_INTEGRACAO, VAZIO1, CONTROLE, EAN11, MAKTX, PR_UNIT, DEPART1, VAZIO2, COD_TRIB, LEI_FISCAL, VAZIO3A, " +
                                            "FRACIONADO, VENDAP, VAZIO3B, PORCENT_RED, A06AR_PESO, VAZIO4A, A06ATA, VAZIO4B, UNIBASI, VAZIO4C, EMBALAGEM, VAZIO5A, A06ATB, A06ATC, VAZIO5B, " +
                                            "ALIICMS, VAZIO5C, COD_SIT_TRIB, VAZIO6, COD_SIT_TRIB1, UN_MERCADORIA, PISCOF, VAZIO7, DEPART, VAZIO8, ALIQNAC, ALIQEST, ALIQMUN, VAZIO9, MATERIAL, IMP, DATA_REGISTRO_UP)" +
                                            "VALUES (@PCOD_DIV_INTEGRACAO, @PVAZIO1, @PCONTROLE, @PEAN11, @PMAKTX, @PPR_UNIT, @PDEPART1, @PVAZIO2, @PCOD_TRIB, @PLEI_FISCAL, @PVAZIO3A, " +
                                            "@PFRACIONADO, @PVENDAP, @PVAZIO3B, @PPORCENT_RED, @PA06AR_PESO, @PVAZIO4A, @PA06ATA, @PVAZIO4B, @PUNIBASI, @PVAZIO4C, @PEMBALAGEM, @PVAZIO5A, @PA06ATB, @PA06ATC, @PVAZIO5B, " +
                                            "@PALIICMS, @PVAZIO5C, @PCOD_SIT_TRIB, @PVAZIO6, @PCOD_SIT_TRIB1, @PUN_MERCADORIA, @PPISCOF, @PVAZIO7, @PDEPART, @PVAZIO8, @PALIQNAC, @PALIQEST, @PALIQMUN, @PVAZIO9, @PMATERIAL, @PIMP, @PDATA_REGISTRO_UP)";

                            /*efetua o insert na tabela temporária*/
                            Comando cmd = new Comando(conec, vSql);
                            cmd.AddParametro("@PCOD_DIV_INTEGRACAO", filial.COD_DIV_INTEGRACAO, 10);
                            cmd.AddParametro("@PDATA_REGISTRO_UP", vDATA_REGISTRO_UP, 20);
                            // Every field is read with GetString, so numeric fields such as
                            // PR_UNIT and ALIICMS are passed to the insert as text.
                            cmd.AddParametro("@PVAZIO1", item[0].GetString(), 6);
                            cmd.AddParametro("@PCONTROLE", item[1].GetString(), 3);
                            cmd.AddParametro("@PEAN11", item[2].GetString(), 17);
                            cmd.AddParametro("@PMAKTX", item[3].GetString(), 44);
                            cmd.AddParametro("@PPR_UNIT", item[4].GetString(), 11);
                            cmd.AddParametro("@PDEPART1", item[5].GetString(), 3);
                            cmd.AddParametro("@PVAZIO2", item[6].GetString(), 1);
                            cmd.AddParametro("@PCOD_TRIB", item[7].GetString(), 2);
                            cmd.AddParametro("@PLEI_FISCAL", item[8].GetString(), 3);
                            cmd.AddParametro("@PVAZIO3A", item[9].GetString(), 33);
                            cmd.AddParametro("@PFRACIONADO", item[10].GetString(), 1);
                            cmd.AddParametro("@PVENDAP", item[11].GetString(), 1);
                            cmd.AddParametro("@PVAZIO3B", item[12].GetString(), 2);
                            cmd.AddParametro("@PPORCENT_RED", item[13].GetString(), 5);
                            cmd.AddParametro("@PA06AR_PESO", item[14].GetString(), 1);
                            cmd.AddParametro("@PVAZIO4A", item[15].GetString(), 42);
                            cmd.AddParametro("@PA06ATA", item[16].GetString(), 42);
                            cmd.AddParametro("@PVAZIO4B", item[17].GetString(), 40);
                            cmd.AddParametro("@PUNIBASI", item[18].GetString(), 17);
                            cmd.AddParametro("@PVAZIO4C", item[19].GetString(), 83);
                            cmd.AddParametro("@PEMBALAGEM", item[20].GetString(), 9);
                            cmd.AddParametro("@PVAZIO5A", item[21].GetString(), 76);
                            cmd.AddParametro("@PA06ATB", item[22].GetString(), 9);
                            cmd.AddParametro("@PA06ATC", item[23].GetString(), 9);
                            cmd.AddParametro("@PVAZIO5B", item[24].GetString(), 31);
                            cmd.AddParametro("@PALIICMS", item[25].GetString(), 5);
                            cmd.AddParametro("@PVAZIO5C", item[26].GetString(), 20);
                            cmd.AddParametro("@PCOD_SIT_TRIB", item[27].GetString(), 2);
                            cmd.AddParametro("@PVAZIO6", item[28].GetString(), 266);
                            cmd.AddParametro("@PCOD_SIT_TRIB1", item[29].GetString(), 4);
                            cmd.AddParametro("@PUN_MERCADORIA", item[30].GetString(), 2);
                            cmd.AddParametro("@PPISCOF", item[31].GetString(), 1);
                            cmd.AddParametro("@PVAZIO7", item[32].GetString(), 48);
                            cmd.AddParametro("@PDEPART", item[33].GetString(), 9);
                            cmd.AddParametro("@PVAZIO8", item[34].GetString(), 12);
                            cmd.AddParametro("@PALIQNAC", item[35].GetString(), 6);
                            cmd.AddParametro("@PALIQEST", item[36].GetString(), 6);
                            cmd.AddParametro("@PALIQMUN", item[37].GetString(), 6);
                            cmd.AddParametro("@PVAZIO9", item[38].GetString(), 10);
                            cmd.AddParametro("@PMATERIAL", item[39].GetString(), 18);
                            cmd.AddParametro("@PIMP", item[40].GetString(), 5);
                            cmd.ExecutaNonQuery();
                        }
                        catch (Exception e)
                        {
                            // A failing row is logged with its MATERIAL value, and the loop goes
                            // on with the next row.
                            JobLog log = new JobLog();
                            log.ID_JOB = ID_JOB;
                            log.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao processar registro Produto " + item[39].GetString() + ". Msg. Orig.: " + e.Message.ToString(); 
                            log.TEMPO_DURACAO = "0";
                            log.ID_PDA = "0";
                            log.TIPO = "E";
                            log.Inserir();
                        }
                    }
                    /*fim do for.*/

                }

                /*agora processa todos registros da tabela temporaria e processa o item do produto, para verificar qual ação deve ser executada  UPDATE ou INSERT os registro*/
                using (Conexao con = new Conexao())
                {
                    // The result set must carry the columns that ProcessaRegistroParaUp reads by
                    // name: COD_LSTPRC_FRQ, COD_PROD, VR_VENDA, ATIVO, COD_DIV_INTEGRACAO and
                    // DATA_REGISTRO_UP.
                    Comando comando = new Comando(con, "PRC_AFVC_GETPRECOFILIALPDV_PROCESSA");
                    comando.AddParametro("@PCOD_DIV_INTEGRACAO", filial.COD_DIV_INTEGRACAO, 10);

                    // The reader stays open while each row is handled. Only the reader is passed
                    // on, and ProcessaRegistroParaUp opens its own Conexao.
                    IDataReader registro = (IDataReader)comando.ExecutaStoredProc(CSB.ReturnType.Reader);
                    while (registro.Read())
                    {
                        // The division number pCOD_DIV, not the integration code, goes on to label
                        // control. Row errors are logged inside the call, so the loop does not
                        // stop on them.
                        ProcessaRegistroParaUp(ID_JOB, registro, pCOD_DIV, vLOTE_IMP_ETIQUETAS);
                    }
                }

                /*apaga os itens novamente do arquivo morto, passando apenas os que ficaram inconsistente no processamento.*/
                ExecMoveDadosAntParaArqMorto(filial.COD_DIV_INTEGRACAO);

                //pega o registro do 'PARAMETROSADICIONAISRFC' para realizar o controle dos registros recebidos.
                objPrcCargaParams.GeraLogParamsExecutados(ID_JOB, ID_DATASETEXT);
                //realiza o delete do item caso tenha a opção configurada pelo parametro adicional na configuração do dataset.
                objPrcCargaParams.ProcessaAutoClean(ID_JOB, ID_DATASETEXT);
            }
            catch (Exception e)
            {
                // Any exception reaching here is logged once and not rethrown, whether it comes
                // from the RFC call, an archive move or the result reader. Rows already staged or
                // applied stay as they are. A failure in the second archive move also skips the
                // parameter log and auto clean.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable produtos sapnco () : " + e.Message.ToString(); 
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = "0";
                log.TIPO = "E";
                log.Inserir();
            }

        }

        //###################################################################################################
        // PROC. PARA MOVIMENTAÇÃO DE DADOS ANTIGOS PARA ARQUIVO MORTO NA BASE FRANQUIA
        //###################################################################################################
        private static void ExecMoveDadosAntParaArqMorto(String COD_DIV_INTEGRACAO)
        {
            // Wraps any failure in a new Exception carrying the original message text as a suffix,
            // so callers stop at the first failed move.
            try
            {
                using (Conexao con = new Conexao())
                {
                    Comando comando = new Comando(con, "PRC_AFVC_PRECOFILIALPDV_PARA_ARQMORTO");
                    comando.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, 10);
                    comando.ExecutaStoredProc();
                }
            }
            catch (Exception e)
            {
                throw new Exception("Erro: processo de movimentação de dados para arquivo morto! Msg.Orig.: " + e.Message);
            }
        }

        /// <summary>
        /// Applies one row. When the item lookup fails, it makes sure the list exists, records a
        /// label entry with second argument 0 and inserts the item; otherwise it records a label
        /// entry with 1 and updates the item. Errors are caught and logged here.
        /// </summary>
        private static void ProcessaRegistroParaUp(int ID_JOB, IDataReader REGISTRO, int pCOD_DIV, String LOTE_IMP_ETIQUETAS)
        {
            // Marks the last step reached and goes into the error text. For example, a failed item
            // insert still reports "03", since no step is set between the label call and the
            // insert.
            string passo = "00";
            using (var con = new CAD_MSSQL.Conexao())
            {
                #region "BUSCA A LISTA DE PREÇO, CASO NÃO EXISTA, REALIZA UMA INCLUSÃO"
                try
                {
                    passo = "01";
                    if (!(BrireZa.Sistema.ListaPreco.GetListaItemExists(ID_JOB, 1, REGISTRO["COD_LSTPRC_FRQ"].ToString(), CSB.Validar.TrataCampoIntRFC(REGISTRO["COD_PROD"].ToString())))) // caso não "NÃO EXISTA LISTA OU ITEM"
                    {
                        passo = "02";
                        // Reached only when the item lookup fails, which also covers a missing
                        // list, so the list is checked on its own before any insert.
                        if (!(BrireZa.Sistema.ListaPreco.GetLista(ID_JOB, 1, REGISTRO["COD_LSTPRC_FRQ"].ToString())))
                        {
                            try
                            {
                                // A new list is built from the row's list code and integration
                                // code plus fixed values that are the same for every division.
                                BrireZa.Sistema.ListaPreco.InsertListaPreco(ID_JOB, 1, REGISTRO["COD_LSTPRC_FRQ"].ToString(), "PDV " + REGISTRO["COD_DIV_INTEGRACAO"].ToString() ,
                                    "S", REGISTRO["COD_LSTPRC_FRQ"].ToString(), "2013-01-01" , "9999-12-31", "N", 0, 0,
                                    0, "N", "N", 0);
                            }
                            catch (Exception e)
                            {
                                // A failed list creation is only logged; the row still goes on to
                                // the label entry and the item insert.
                                JobLog log = new JobLog();
                                log.ID_JOB = ID_JOB;
                                log.TEXTO_LOG = "ERRO : Preço Filial PDV - incluir Lista Preço " + REGISTRO["COD_LSTPRC_FRQ"].ToString() + ". Msg. Orig.: " + e.Message.ToString(); 
                                log.TEMPO_DURACAO = "0";
                                log.ID_PDA = "0";
                                log.TIPO = "E";
                                log.Inserir();
                            }
                        }

                        #region "ATUALIZA TBL AFVC_ETIQ_GONDOLA_IMP PARA IMPRIMIR ETIQUETAS"
                        
                        passo = "03";
                        // The label entry is recorded before the item insert, so it is written
                        // even if the insert then fails. The values "0" and "AFVCONNECTOR" are
                        // passed the same way on both paths.
                        BrireZa.Sistema.ListaPreco.CtrlEtiquetasGondolaImp(ID_JOB, 0, 1, LOTE_IMP_ETIQUETAS, pCOD_DIV, CSB.Validar.TrataCampoIntRFC(REGISTRO["COD_PROD"].ToString()), "0", 
                            "AFVCONNECTOR", REGISTRO["COD_LSTPRC_FRQ"].ToString(), CSB.Validar.TrataCampoDoubleRFC(REGISTRO["VR_VENDA"].ToString()));
                        #endregion

                        // inclui o registro
                        BrireZa.Sistema.ListaPreco.InsertListaPrecoItemPDV(ID_JOB, 1, REGISTRO["COD_LSTPRC_FRQ"].ToString(), CSB.Validar.TrataCampoIntRFC(REGISTRO["COD_PROD"].ToString()), 
                            CSB.Validar.TrataCampoDoubleRFC(REGISTRO["VR_VENDA"].ToString()), CSB.Validar.TrataCampoDoubleRFC(REGISTRO["VR_VENDA"].ToString()), 0,
                            REGISTRO["ATIVO"].ToString(), "", "N", 0, 0, REGISTRO["COD_DIV_INTEGRACAO"].ToString(),0,String.Empty,String.Empty,0,0);
                    }
                    else
                    {
                        #region "ATUALIZA TBL AFVC_ETIQ_GONDOLA_IMP PARA IMPRIMIR ETIQUETAS"
                        // Step "04" covers both the label call and the update, so a failure in
                        // either one reports "04".
                        passo = "04";
                        // Same label call as on the insert path except for the second argument,
                        // which is 1 here instead of 0. Both paths pass VR_VENDA for both price
                        // arguments of the item write.
                        BrireZa.Sistema.ListaPreco.CtrlEtiquetasGondolaImp(ID_JOB, 1, 1, LOTE_IMP_ETIQUETAS, pCOD_DIV, CSB.Validar.TrataCampoIntRFC(REGISTRO["COD_PROD"].ToString()), "0",
                            "AFVCONNECTOR", REGISTRO["COD_LSTPRC_FRQ"].ToString(), CSB.Validar.TrataCampoDoubleRFC(REGISTRO["VR_VENDA"].ToString()));
                        #endregion
                        
                        //atualiza o preço
                        BrireZa.Sistema.ListaPreco.UpdateListaPrecoItemPDV(ID_JOB, 1, REGISTRO["COD_LSTPRC_FRQ"].ToString(), CSB.Validar.TrataCampoIntRFC(REGISTRO["COD_PROD"].ToString()), 
                            CSB.Validar.TrataCampoDoubleRFC(REGISTRO["VR_VENDA"].ToString()), CSB.Validar.TrataCampoDoubleRFC(REGISTRO["VR_VENDA"].ToString()), 
                            REGISTRO["ATIVO"].ToString(), REGISTRO["COD_DIV_INTEGRACAO"].ToString(), 0);
                    }

                }
                catch (Exception e)
                {
                    // Every failure in this row ends here, with the row's key fields and the step
                    // in the text. The caller's loop then reads the next row.
                    JobLog log = new JobLog();
                    log.ID_JOB = ID_JOB;
                    log.ID_PDA = "";
                    log.TEMPO_DURACAO = "0";
                    log.TEXTO_LOG = "Erro: Não possível processar o novo preço para o registro: Centro/Filial " + REGISTRO["COD_DIV_INTEGRACAO"].ToString() + " - Produto " +
                                REGISTRO["COD_PROD"].ToString() + " - Preco " + REGISTRO["VR_VENDA"].ToString() + " - Dt. Registro Up " + REGISTRO["DATA_REGISTRO_UP"].ToString() +
                                ". Msg. Orig.(" + passo + "): " + e.Message;
                    log.TIPO = "E";
                    log.Inserir();
                }
                #endregion
            }
        }

        // ######################################################
        // PROC. PARA OBTER O NUMERO DO LOTE DO TEMPLATE DE IMP. DE ETIQUETAS
        // DO FORNECEDORES DE ZEBRA
        // ######################################################
        private static String ObtemLoteImpEtiqTemplate(int ID_JOB, int pCOD_EMP)
        {
            // Returns the procedure's scalar cast to string. Any exception inside, including a
            // failed cast, is logged and replaced by today's date as yyyyMMdd plus "999", an
            // 11-character batch value.
            try
            {
                using (var con = new CAD_MSSQL.Conexao())
                {
                    CAD_MSSQL.Comando comando = new CAD_MSSQL.Comando(con, "PRC_AFVC_GET_NUM_LOTEIMP_ETIQ");
                    comando.AddParametro("@PCOD_EMP", pCOD_EMP);
                    return (string)comando.ExecutaExecuteScalar(CommandType.StoredProcedure);
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Erro: Não foi possível obter o número do lote para Impressão de Etiquetas. Será utilizado o lote de segurança " + DateTime.Now.ToString("yyyyMMdd") + "999, para as alterações atuais. Msg. Orig.: " + e.Message; 
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = "";
                log.TIPO = "E";
                log.Inserir();
                return DateTime.Now.ToString("yyyyMMdd") + "999";
            }
        }
    }
}
