/*
 * Copies distribution channels from an SAP RFC into the local channel table, inserting new codes
 * and updating existing ones. The RFC is called with no inputs, and its output table holds one
 * pipe-delimited string per row in column 0. Each row is split, then looked up by field 0 to
 * choose between an update and an insert. Per-row failures are logged and skipped, while failures
 * around the RFC call end the run with one log entry.
 */
using System;
using SAP.Middleware.Connector;
using CAD_MSSQL;
using BrireZa;
using System.Data;

namespace Integrador_SAP
{
    public class RFC_CanalDistribuicao
    {
        /// <summary>
        /// Resolves the SAP destination by ID_JOB's text. COMANDOEXECUCAO is trimmed before it is
        /// used as the function name, and PARAMETROADICIONAL names the output table.
        /// </summary>
        public static void Read_TableCANALDISTRIB(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {

            try
            {

                string[] strRetorno;

                RfcDestination RFCConnect;
                RfcRepository RFCRepos;

                RFCConnect = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RFCRepos = RFCConnect.Repository;


                IRfcFunction InboFunction;                
                IRfcTable InboParameter;

                // No import parameters or tables are set, so the function is invoked with its
                // defaults.
                InboFunction = RFCRepos.CreateFunction(COMANDOEXECUCAO.Trim());
                InboFunction.Invoke(RFCConnect);

                InboParameter = InboFunction.GetTable(PARAMETROADICIONAL);

                if (InboParameter.RowCount > 0)
                {
                    using (Conexao ObjTrans = new Conexao())
                    {

                        foreach (IRfcStructure oLinha in InboParameter)
                        {
                            // Only column 0 of each row is read. For example, "10|Varejo" splits
                            // into field 0 = "10" and field 1 = "Varejo", and any fields after
                            // index 1 are ignored.
                            string strLinha = oLinha.GetValue(0).ToString();

                            strRetorno = strLinha.Split('|');

                            // Any return value other than the string "0" counts as an existing
                            // channel and leads to an update. The lookup sits outside the per-row
                            // try, so an exception here ends the whole loop through the outer
                            // catch.
                            if (ConsultaDB.RetornaCodUP("1","VD_CANALDISTRIB", "COD_CANAL", "COD_CANAL", strRetorno[0].ToString()) != "0")
                            {
                                //Update
                                try
                                {
                                    // If a row has no '|', reading strRetorno[1] throws inside
                                    // this try. The error is logged for that channel, and the loop
                                    // moves on to the next row.
                                    BrireZa.Sistema.CanalDistribuicao.UpdateCanalDistrib(ID_JOB, 1, strRetorno[0].ToString(), strRetorno[1].ToString());
                                }
                                catch (Exception _Excpt)
                                {
                                    BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                                    _JobLog.ID_JOB = ID_JOB;
                                    // The error text names the channel by its code in field 0.
                                    _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao atualizar Canal de Distribuição " + strRetorno[0].ToString() + " : " + _Excpt.Message.ToString();
                                    _JobLog.TEMPO_DURACAO = "0";
                                    _JobLog.ID_PDA = "0";
                                    _JobLog.TIPO = "E";
                                    _JobLog.Inserir();
                                }
                            }
                            else
                            {
                                //Insert
                                try
                                {
                                    // The literal 1 is passed here, as it is to the update and the
                                    // lookup, so every channel is written under the same value of
                                    // that argument.
                                    BrireZa.Sistema.CanalDistribuicao.InsertCanalDistrib(ID_JOB, 1, strRetorno[0].ToString(), strRetorno[1].ToString());
                                }
                                catch (Exception _Excpt)
                                {
                                    BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                                    _JobLog.ID_JOB = ID_JOB;
                                    // The insert error message also names the channel by its
                                    // code.
                                    _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Canal de Distribuição " + strRetorno[0].ToString() + " : " + _Excpt.Message.ToString();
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
                    // An empty output table is logged as an alert (TIPO "A"), not as an error.
                    BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                    _JobLog.ID_JOB = ID_JOB;
                    _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    _JobLog.TEMPO_DURACAO = "0";
                    _JobLog.ID_PDA = "0";
                    _JobLog.TIPO = "A";
                    _JobLog.Inserir();
                }

            }
            catch (Exception _Excpt)
            {
                BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                _JobLog.ID_JOB = ID_JOB;
                _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable canaldistrib sapnco () : " + _Excpt.Message.ToString();
                _JobLog.TEMPO_DURACAO = "0";
                _JobLog.ID_PDA = "0";
                _JobLog.TIPO = "E";
                _JobLog.Inserir();
            }
        }

    }
}
