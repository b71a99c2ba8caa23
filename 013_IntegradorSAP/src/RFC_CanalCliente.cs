/*
 * Synchronises customer channel records from an SAP RFC table into the local database by upserting
 * each row. Each table row carries its fields in its first column as one '|'-separated string. The
 * first field is the key used to find an existing channel, and the second is passed along with it.
 * Existing channels are updated under the code the lookup returns, and new ones are inserted under
 * a code taken from the TATIVIDADES table. Errors are written to the job log instead of being
 * thrown.
 */
using System;

using SAP.Middleware.Connector;

using CSB;
using CAD_MSSQL;
using BrireZa;


namespace Integrador_SAP
{
    public class RFC_CanalCliente
    {
        /// <summary>
        /// Return Canal Cliente SAP
        /// </summary>
        public static void Read_TableCANALCLIENTE(Int32 ID_JOB, String COMANDOEXECUCAO, String PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            // The outer catch covers the destination lookup, the RFC call and any failure of the
            // channel lookup inside the loop. When it is reached, the remaining rows are not
            // processed.
            try
            {
                RfcDestination metadata = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RfcRepository repository = metadata.Repository;
                IRfcFunction function = repository.CreateFunction(COMANDOEXECUCAO.Trim());

                function.Invoke(metadata);
                IRfcTable ItemTable = function.GetTable(PARAMETROADICIONAL);

                // An empty table is treated as an alert (TIPO "A"), not an error, and changes
                // nothing in the database.
                if (ItemTable.RowCount > 0)
                {
                    using (Conexao cad = new Conexao())
                    {
                        int getCANAL_SAP = 0;

                        foreach (IRfcStructure row in ItemTable)
                        {
                            // Only column 0 is read. For example, "05|ABC" splits into ["05",
                            // "ABC"]. A value with no '|' gives a one-element array, so arrItem[1]
                            // throws inside the branch try and is logged for that row.
                            string Item = row.GetValue(0).ToString();
                            string[] arrItem = Item.Split('|');

                            // This call sits outside the per-row try blocks, so an exception here
                            // jumps to the outer catch and skips the remaining rows. A result of 0
                            // selects the insert branch; any other value is the code that gets
                            // updated.
                            getCANAL_SAP = BrireZa.Sistema.Clientes.GetCanalCliente(ID_JOB, 1, arrItem[0].ToString());

                            if (getCANAL_SAP != 0)
                            {
                                //UPDATE
                                try
                                {
                                    // Passes the code found by the lookup together with the key
                                    // and second field. A failure is logged with the key and the
                                    // loop continues.
                                    BrireZa.Sistema.Clientes.UpdateCanalCliente(ID_JOB, 1, getCANAL_SAP, arrItem[0].ToString(), arrItem[1].ToString());

                                }
                                catch (Exception errExec)
                                {
                                    BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                                    _JobLog.ID_JOB = ID_JOB;
                                    _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao atualizar Canal Cliente " + arrItem[0].ToString() +
                                        " : " + errExec.Message.ToString();
                                    _JobLog.TEMPO_DURACAO = "0";
                                    _JobLog.ID_PDA = "0";
                                    _JobLog.TIPO = "E";
                                    _JobLog.Inserir();
                                }

                            }
                            else
                            {
                                //INSERT
                                try
                                {
                                    // The new code comes from ConsultaDB.MaxCodTabela over
                                    // TATIVIDADES.COD_ATIV. It is evaluated again for each insert,
                                    // so every new channel gets a fresh read of that table.
                                    BrireZa.Sistema.Clientes.InsertCanalCliente(ID_JOB, 1, ConsultaDB.MaxCodTabela("TATIVIDADES", "COD_ATIV"), arrItem[0].ToString(),
                                        arrItem[1].ToString());

                                }
                                catch (Exception errExec)
                                {
                                    BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                                    _JobLog.ID_JOB = ID_JOB;
                                    _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Canal Cliente " + arrItem[0].ToString() +
                                        " : " + errExec.Message.ToString();
                                    _JobLog.TEMPO_DURACAO = "0";
                                    _JobLog.ID_PDA = "0";
                                    _JobLog.TIPO = "E";
                                    _JobLog.Inserir();
                                }

                            }
                        }
                    }
                }
                else
                {
                    BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                    _JobLog.ID_JOB = ID_JOB;
                    _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    _JobLog.TEMPO_DURACAO = "0";
                    _JobLog.ID_PDA = "0";
                    _JobLog.TIPO = "A";
                    _JobLog.Inserir();
                }
            }
            catch (Exception errExec)
            {
                BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                _JobLog.ID_JOB = ID_JOB;

                _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO" +
                    " - Método .readtable canalcliente sapnco () : " + errExec.Message.ToString();
                _JobLog.TEMPO_DURACAO = "0";
                _JobLog.ID_PDA = "0";
                _JobLog.TIPO = "E";
                _JobLog.Inserir();
            }
        }
    }
}
