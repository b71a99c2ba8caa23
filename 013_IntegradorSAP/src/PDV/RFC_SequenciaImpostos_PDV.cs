/*
 * Pulls a tax sequence table from SAP through an RFC call and reloads it into the local database.
 * The destination is looked up by the job id, the function named by the command is invoked, and
 * the table named by the extra parameter is read. When rows come back, the job's stored rows are
 * deleted first, then each RFC row is sent to a stored procedure. RFC and database errors are
 * written to the job log rather than rethrown.
 */
using System;
using System.Text;

using SAP.Middleware.Connector;

using CSB;
using CAD_MSSQL;
using BrireZa;

namespace Integrador_SAP.PDV
{
    public class RFC_SequenciaImpostos_PDV
    {
        /// <summary>
        /// RFC and database errors are not rethrown. Each level has its own catch that writes a
        /// JobLog entry with TIPO "E", so a caller cannot tell success from failure by exceptions.
        /// </summary>
        public static void Read_TableSEQUENCIAIMPOSTOS(Int32 ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, Int32 pCOD_EMP, Int32 pCOD_DIV)
        {
            try
            {
                // The destination name is the job id as text, e.g. job 42 uses destination "42". A
                // failed lookup, function creation or call lands in the outermost catch.
                RfcDestination metadata = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RfcRepository repository = metadata.Repository;
                // Trim strips surrounding spaces from the configured function name before the
                // repository looks it up.
                IRfcFunction function = repository.CreateFunction(COMANDOEXECUCAO.Trim());

                function.Invoke(metadata);
                IRfcTable ItemTable = function.GetTable(PARAMETROADICIONAL);

                // The delete below runs only when SAP returned rows. An empty result leaves the
                // previously loaded sequence untouched and is logged only as an alert (TIPO "A").
                if (ItemTable.RowCount > 0)
                {
                    using (Conexao cad = new Conexao())
                    {
                        try
                        {
                            // Clears the job's existing rows before reinserting. If this throws,
                            // the catch below logs it as a delete error and no row is inserted.
                            BrireZa.Sistema.Impostos.DeletaSequenciaImpostos(ID_JOB);

                            foreach (IRfcStructure row in ItemTable)
                            {
                                // The per-row try logs a failing row and moves on, so one bad row
                                // does not stop the rest of the load.
                                try
                                {
                                    Comando cmd = new Comando(cad, "PRC_AFVC_PROCREG_SEQIMPOSTO_PDVSAP");
                                    // Columns are read by position 0 to 3 and passed to the
                                    // procedure as strings of size 50.
                                    cmd.AddParametro("@PSEQ_IMPOSTO", row[0].GetString(), 50);
                                    cmd.AddParametro("@PCHAVE_1", row[1].GetString(), 50);
                                    cmd.AddParametro("@PCHAVE_2", row[2].GetString(), 50);
                                    cmd.AddParametro("@PCHAVE_3", row[3].GetString(), 50);
                                    cmd.ExecutaStoredProc();
                                }
                                catch (Exception errExec)
                                {
                                    BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                                    _JobLog.ID_JOB = ID_JOB;
                                    _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Sequência Impostos : " + errExec.Message.ToString();
                                    _JobLog.TEMPO_DURACAO = "0";
                                    _JobLog.ID_PDA = "0";
                                    _JobLog.TIPO = "E";
                                    _JobLog.Inserir();
                                }
                            }
                        }
                        catch (Exception errorWhile)
                        {
                            BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                            _JobLog.ID_JOB = ID_JOB;
                            _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO" +
                                " ao excluir Sequência Impostos : " + errorWhile.Message.ToString();
                            _JobLog.TEMPO_DURACAO = "0";
                            _JobLog.ID_PDA = "0";
                            _JobLog.TIPO = "E";
                            _JobLog.Inserir();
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
                    " - Método .readtable SequenciaImpostos sapnco () : " + errExec.Message.ToString();
                _JobLog.TEMPO_DURACAO = "0";
                _JobLog.ID_PDA = "0";
                _JobLog.TIPO = "E";
                _JobLog.Inserir();
            }
        }
    }
}
