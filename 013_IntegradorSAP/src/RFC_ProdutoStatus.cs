/*
 * Refreshes product status rows in the local database from an SAP RFC result for one job. The RFC
 * function named by COMANDOEXECUCAO runs on the destination named by the job id, and its table
 * named by PARAMETROADICIONAL is read. When the table has rows, DeleteProdutoStatus runs once for
 * the job, followed by one InsertProdutoStatus per row. An empty table only writes an alert of
 * type A to the job log. Row errors are logged with type E and skipped, and any other failure is
 * logged with type E by the outer catch.
 */
using System;
using SAP.Middleware.Connector;


namespace Integrador_SAP
{
    public class RFC_ProdutoStatus
    {
        //Método READ TABLE
        public static void Read_TablePRODUTOSTATUS(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            // This catch covers failures in the destination lookup, function creation, Invoke,
            // GetTable and the delete, and logs each one as a single entry of type E.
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
                    // Each row has its own try block. An error on a row is logged and the rest of
                    // the load goes on.
                    using (CAD_MSSQL.Conexao CONN_SQL = new CAD_MSSQL.Conexao())
                    {
                        // Runs once, before any insert, and only when the RFC returned rows. It
                        // sits outside the per-row try, so if it throws, no row is inserted.
                        BrireZa.Sistema.Produtos.DeleteProdutoStatus(ID_JOB);

                        foreach (IRfcStructure RFCLINE in SAPRFC_TABLERETURNCONTROLESEQUENCE)
                        {
                            try
                            {
                                // Fields [0] to [3] are read without bounds checks, so a short row
                                // is skipped through the catch.
                                string RFCREGISTRO = RFCLINE.GetValue(0).ToString();

                                // For a row "A|B|7|X", "A" and "B" go in as text, "7" goes through
                                // TrataCampoIntRFC, and "X" goes in as text. The key comes from
                                // MaxCodTabela, which is called again for each row after the
                                // previous row's insert.
                                string[] RFCCAMPO = RFCREGISTRO.Split('|');

                                    //Inclui DADOS ~ em prod_status
                                    BrireZa.Sistema.Produtos.InsertProdutoStatus(ID_JOB, 1,
                                    CAD_MSSQL.ConsultaDB.MaxCodTabela("CE_PRODUTOS_STATUS", "COD_STATUS"),
                                    RFCCAMPO[0].ToString(),
                                    RFCCAMPO[1].ToString(),
                                    CSB.Validar.TrataCampoIntRFC(RFCCAMPO[2].ToString()),
                                    RFCCAMPO[3].ToString());
                            }
                            catch (Exception e)
                            {
                                // The message has the RFC name and the exception text but no field
                                // of the row, so this entry alone does not say which row failed.
                                BrireZa.Servico.JobLog LogSSV = new BrireZa.Servico.JobLog();
                                LogSSV.ID_JOB = ID_JOB;
                                LogSSV.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Status Produtos : " + e.Message.ToString();
                                LogSSV.TEMPO_DURACAO = "0";
                                LogSSV.ID_PDA = "0";
                                LogSSV.TIPO = "E";
                                LogSSV.Inserir();
                            }
                        }
                    }
                }
                else
                {
                    //Log de Inconsistencia
                    BrireZa.Servico.JobLog LogSSV = new BrireZa.Servico.JobLog();
                    // Type A marks an alert, not an error. The delete is not called on this path.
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
                LogSSV.ID_JOB = ID_JOB;
                LogSSV.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable statusprodutos sapnco () : " + e.Message.ToString();
                LogSSV.TEMPO_DURACAO = "0";
                LogSSV.ID_PDA = "0";
                LogSSV.TIPO = "E";
                LogSSV.Inserir();
            }
        }
    }
}
