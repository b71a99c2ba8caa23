/*
 * Calls an SAP remote function and copies the rows of one of its output tables into client contact
 * records. The function name and table name arrive as parameters, and the SAP destination is
 * looked up by the job id. Each row is a single pipe-delimited string. Its first two fields are
 * passed to Clientes.GetClienteContato, and the result decides whether Clientes updates or inserts
 * the contact using eight fields. Failures and an empty result are recorded as JobLog entries
 * rather than rethrown.
 */
using CAD_MSSQL;
using BrireZa.Servico;
using BrireZa.Sistema;
using CSB;
using SAP.Middleware.Connector;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Integrador_SAP
{
    public class RFC_ClienteContatos
    {
        /// <summary>
        /// COMANDOEXECUCAO is trimmed before it is used as the function name, but
        /// PARAMETROADICIONAL is handed to GetTable exactly as given.
        /// </summary>
        public static void Read_TableCLIENTECONTATO(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            RfcDestination rfcDestination;
            RfcRepository rfcRepository;
            IRfcFunction myZFunction;
            IRfcTable getOutput;
            bool verificar;

            try
            {
                // The destination name is the job id as text, so job 7 uses destination "7" and
                // needs a destination configured under that name. Any failure from here through
                // GetTable lands in the outer catch.
                rfcDestination = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                rfcRepository = rfcDestination.Repository;
                myZFunction = rfcRepository.CreateFunction(COMANDOEXECUCAO.Trim());
                // Invoke runs the function in SAP and returns only after it finishes, so GetTable
                // afterwards sees the rows it filled.
                myZFunction.Invoke(rfcDestination);
                getOutput = myZFunction.GetTable(PARAMETROADICIONAL);
                // An empty table skips all database work and writes an alert of type "A" instead
                // of an error.
                if (getOutput.RowCount > 0)
                {
                    using (Conexao conexao = new Conexao())
                    {
                        foreach (IRfcStructure item in getOutput)
                        {
                            // Only the first field of each row is read, because it carries the
                            // whole record as one delimited string.
                            string linhacompleta = item.GetValue(0).ToString();

                            // Split keeps empty fields, so "a||b" gives three items. A row with
                            // only one item throws at linha[1] during the lookup, outside the
                            // per-row try, which ends the whole loop. A row with two to seven
                            // items throws inside the per-row try and is only logged.
                            string[] linha = linhacompleta.Split('|');

                            // IF EXISTE
                            verificar = Clientes.GetClienteContato(ID_JOB, 1, linha[0].ToString(), linha[1].ToString());
                            // Fields 0 and 1 both choose the branch and identify the contact in
                            // any error log text.
                            if (verificar == true)
                            {
                                // A failed update is logged as type "E" with the two key fields,
                                // and the loop carries on with the next row.
                                try
                                {
                                    Clientes.UpdateClienteContato(ID_JOB, 1, linha[0].ToString(), linha[1].ToString(), linha[2].ToString(), linha[3].ToString(), linha[4].ToString(), linha[5].ToString(), linha[6].ToString(), linha[7].ToString());
                                }
                                catch (Exception ex)
                                {
                                    JobLog servicolog = new JobLog()
                                    {
                                        ID_JOB = ID_JOB,
                                        TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao atualizar Contato Cliente " + linha[0].ToString() + " - " + linha[1].ToString() + " : " + ex.Message.ToString(),
                                        TEMPO_DURACAO = "0",
                                        ID_PDA = "0",
                                        TIPO = "E"
                                    };
                                    servicolog.Inserir();
                                }
                            }
                            else
                            {
                                // An insert failure is handled the same way as an update failure:
                                // it is logged and the next row is processed.
                                try
                                {
                                    Clientes.InsertClienteContato(ID_JOB, 1, linha[0].ToString(), linha[1].ToString(), linha[2].ToString(), linha[3].ToString(), linha[4].ToString(), linha[5].ToString(), linha[6].ToString(), linha[7].ToString());
                                }
                                catch (Exception ex)
                                {
                                    JobLog servicolog = new JobLog()
                                    {
                                        ID_JOB = ID_JOB,
                                        TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Contato Cliente " + linha[0].ToString() + " - " + linha[1].ToString() + " : " + ex.Message.ToString(),
                                        TEMPO_DURACAO = "0",
                                        ID_PDA = "0",
                                        TIPO = "E"
                                    };
                                    servicolog.Inserir();
                                }
                            }
                        }
                    }
                }
                else
                {
                    JobLog servicolog = new JobLog()
                    {
                        ID_JOB = ID_JOB,
                        TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)",
                        TEMPO_DURACAO = "0",
                        ID_PDA = "0",
                        TIPO = "A"
                    };
                    servicolog.Inserir();
                }
            }
            catch (Exception ex)
            {
                // Catches errors from the SAP call, from reading the table and from the per-row
                // lookup. One such error therefore abandons every row not yet processed.
                JobLog servicolog = new JobLog()
                {
                    ID_JOB = ID_JOB,
                    TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable ClienteContatos sapnco () : " + ex.Message.ToString(),
                    TEMPO_DURACAO = "0",
                    ID_PDA = "0",
                    TIPO = "E"
                };
                servicolog.Inserir();
            }
        }

    }

}
