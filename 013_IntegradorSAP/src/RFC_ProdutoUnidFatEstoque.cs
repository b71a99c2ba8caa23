/*
 * Loads product, division, unit and quantity rows from an SAP RFC table into the local database
 * for one job. When the table has rows, ZeraEstoqueProdFilial runs once for the job before the
 * loop. Each row is then looked up by division and product: a match is updated and a miss is
 * inserted, with identical arguments either way. The stored quantity is the SAP quantity divided
 * by the product's QTD_EMBALAGEM. Errors inside the update or insert are logged with type E and
 * the loop goes on. An empty table logs an alert of type A, and anything else ends the run through
 * the outer catch.
 */
using System;
using SAP.Middleware.Connector;


namespace Integrador_SAP
{
    public class RFC_ProdutoUnidFatEstoque
    {
        //Método READ TABLE
        public static void Read_TablePRODUNIDFATESTOQUE(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            //Variaveis Locais
            bool boolPRODFILIAL = false;

            // This catch covers the RFC steps and ZeraEstoqueProdFilial. It also covers the read,
            // split and existence lookup of each row, which sit outside the per-row try blocks, so
            // a failure there skips every remaining row.
            try
            {
                //Destino
                RfcDestination SAPMID = RfcDestinationManager.GetDestination(ID_JOB.ToString());

                //Repositorio
                RfcRepository SAPRFCREP = SAPMID.Repository;

                #region Read_EnqueueCONTROLE_SEQUENCE

                //Funcao RFC
                IRfcFunction SAPRFC_READ_TABLECONTROLESEQUENCE = SAPRFCREP.CreateFunction(COMANDOEXECUCAO.Trim());               

                //Executa Funcao RFC
                SAPRFC_READ_TABLECONTROLESEQUENCE.Invoke(SAPMID);

                //Tabela de retorno
                IRfcTable SAPRFC_TABLERETURNCONTROLESEQUENCE = SAPRFC_READ_TABLECONTROLESEQUENCE.GetTable(PARAMETROADICIONAL);

                //Executa a gravacao dos registros da tabela retornada pela Funcao RFC
                if (SAPRFC_TABLERETURNCONTROLESEQUENCE.RowCount > 0)
                {
                    //Zera Estoque
                    BrireZa.Sistema.Produtos.ZeraEstoqueProdFilial(ID_JOB, 1);

                    // ZeraEstoqueProdFilial above has already run by this point, so every row of
                    // this run is written after it.
                    using (CAD_MSSQL.Conexao CONN_SQL = new CAD_MSSQL.Conexao())
                    {
                        // Each row is one pipe-delimited string in column 0, read here as [0]
                        // product, [1] division, [2] unit and [3] quantity. A row with fewer than
                        // 2 fields is skipped; one with 2 or 3 fields throws IndexOutOfRange inside
                        // the per-row try and is logged.
                        foreach (IRfcStructure RFCLINE in SAPRFC_TABLERETURNCONTROLESEQUENCE)
                        {
                            string RFCREGISTRO = RFCLINE.GetValue(0).ToString();

                            string[] RFCCAMPO = RFCREGISTRO.Split('|');

                            // An empty record still splits into one empty field, so it is skipped
                            // here.
                            if (RFCCAMPO.Length < 2)
                                continue;

                            // The lookup takes division [1] before product [0], the reverse of the
                            // row order, both through TrataCampoStringRFC. It runs outside the
                            // per-row try, so an exception here goes to the outer catch and the
                            // rows after it are not processed.
                            boolPRODFILIAL = BrireZa.Sistema.Produtos.GetProdUnidFatEst(ID_JOB, 1, CSB.Validar.TrataCampoStringRFC(RFCCAMPO[1].ToString()), CSB.Validar.TrataCampoStringRFC(RFCCAMPO[0].ToString()));
                        
                            // True selects the update and false the insert, so each row is written
                            // once, through one of the two calls.
                            if (boolPRODFILIAL)
                            {
                                //Atualiza DADOS ~ em prod. unid. fat. estoque
                                try
                                {
                                    // The division code comes from TDIVISAO, looked up by the raw
                                    // [1] and parsed with Int32.Parse. The product is passed as
                                    // int and as text, the unit from CE_PRODUTOS is found by the
                                    // raw [0], and the row's own unit [2] follows. QTD_EMBALAGEM
                                    // is read with the constant 1 as COD_EMP, the same 1 passed as
                                    // the second argument. If [3] yields 24 and QTD_EMBALAGEM is
                                    // 12, 2 is stored. Double.Parse reads that text with the
                                    // current culture, and a package of 0 gives infinity instead
                                    // of an exception.
                                    BrireZa.Sistema.Produtos.UpdateProdUnidFatEst(ID_JOB, 1,
                                    Int32.Parse(CAD_MSSQL.ConsultaDB.RetornaCodUP("TDIVISAO", "COD_DIV", "COD_DIV_INTEGRACAO", RFCCAMPO[1].ToString())),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[1].ToString()),
                                    CSB.Validar.TrataCampoIntRFC(RFCCAMPO[0].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[0].ToString()),
                                    CAD_MSSQL.ConsultaDB.RetornaCodUP("CE_PRODUTOS", "UNID", "COD_PROD_INTEGRACAO", RFCCAMPO[0].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[2].ToString()),
                                    CSB.Validar.TrataCampoDoubleRFC(RFCCAMPO[3].ToString()) / Double.Parse(CAD_MSSQL.ConsultaDB.ConsValorCampoTabela("COD_EMP,COD_PROD", "1," + CSB.Validar.TrataCampoIntRFC(RFCCAMPO[0].ToString()), "CE_PRODUTOS", "QTD_EMBALAGEM", "1")));


                                }
                                catch (Exception e)
                                {
                                    // The message names the raw product [0] and division [1], so
                                    // the failed row can be found. The loop then moves on to the
                                    // next row.
                                    BrireZa.Servico.JobLog LogSSV = new BrireZa.Servico.JobLog();
                                    LogSSV.ID_JOB = ID_JOB;
                                    LogSSV.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao atualizar Prod. Unid. Fat. Estoque " + RFCCAMPO[0].ToString() + " - " + RFCCAMPO[1].ToString() + " : " + e.Message.ToString();
                                    LogSSV.TEMPO_DURACAO = "0";
                                    LogSSV.ID_PDA = "0";
                                    LogSSV.TIPO = "E";
                                    LogSSV.Inserir();
                                }
                            
                            }
                            else
                            {
                                //Inclui DADOS ~ em prod. unid. fat. estoque

                                try
                                {
                                    // Same arguments in the same order as the update above. A
                                    // change to one list has to be made in the other, or inserted
                                    // and updated rows will be stored differently.
                                    BrireZa.Sistema.Produtos.InsertProdUnidFatEst(ID_JOB, 1,
                                        Int32.Parse(CAD_MSSQL.ConsultaDB.RetornaCodUP("TDIVISAO", "COD_DIV", "COD_DIV_INTEGRACAO", RFCCAMPO[1].ToString())),
                                        CSB.Validar.TrataCampoStringRFC(RFCCAMPO[1].ToString()),
                                        CSB.Validar.TrataCampoIntRFC(RFCCAMPO[0].ToString()),
                                        CSB.Validar.TrataCampoStringRFC(RFCCAMPO[0].ToString()),
                                        
                                        CAD_MSSQL.ConsultaDB.RetornaCodUP("CE_PRODUTOS", "UNID", "COD_PROD_INTEGRACAO", RFCCAMPO[0].ToString()),
                                        CSB.Validar.TrataCampoStringRFC(RFCCAMPO[2].ToString()),
                                        CSB.Validar.TrataCampoDoubleRFC(RFCCAMPO[3].ToString()) / Double.Parse(CAD_MSSQL.ConsultaDB.ConsValorCampoTabela("COD_EMP,COD_PROD", "1," + CSB.Validar.TrataCampoIntRFC(RFCCAMPO[0].ToString()), "CE_PRODUTOS", "QTD_EMBALAGEM", "1")));
                                }
                                catch (Exception e)
                                {
                                    // Same entry as the update error, with "incluir" instead of
                                    // "atualizar", so the two paths can be told apart in the log.
                                    BrireZa.Servico.JobLog LogSSV = new BrireZa.Servico.JobLog();
                                    LogSSV.ID_JOB = ID_JOB;
                                    LogSSV.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Prod. Unid. Fat. Estoque " + RFCCAMPO[0].ToString() + " - " + RFCCAMPO[1].ToString() + " : " + e.Message.ToString();
                                    LogSSV.TEMPO_DURACAO = "0";
                                    LogSSV.ID_PDA = "0";
                                    LogSSV.TIPO = "E";
                                    LogSSV.Inserir();
                                }
                            }   

                           
                        }
                    }
                }
                else
                {
                    //Log de Inconsistencia
                    BrireZa.Servico.JobLog LogSSV = new BrireZa.Servico.JobLog();
                    // Logged as alert type A. ZeraEstoqueProdFilial is not called on this path.
                    LogSSV.ID_JOB = ID_JOB;
                    LogSSV.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    LogSSV.TEMPO_DURACAO = "0";
                    LogSSV.ID_PDA = "0";
                    LogSSV.TIPO = "A";
                    LogSSV.Inserir();
                }
                #endregion Read_EnqueueCONTROLE_SEQUENCE
            }
            catch (Exception e)
            {
                //Log de Inconsistencia
                BrireZa.Servico.JobLog LogSSV = new BrireZa.Servico.JobLog();
                // One entry, type E, for any failure outside the per-row blocks, including one
                // thrown in the middle of the loop.
                LogSSV.ID_JOB = ID_JOB;
                LogSSV.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable Prod. Unid. Fat. Estoque sapnco () : " + e.Message.ToString();
                LogSSV.TEMPO_DURACAO = "0";
                LogSSV.ID_PDA = "0";
                LogSSV.TIPO = "E";
                LogSSV.Inserir();
            }
        }
    }
}
