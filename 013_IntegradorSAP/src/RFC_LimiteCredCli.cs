/*
 * Calls an SAP remote function and copies the rows of one of its output tables into client credit
 * limit records. The destination is looked up by the job id, and each row is one pipe-delimited
 * string. The first field alone is passed to Clientes.GetLimiteCredCli, whose result chooses
 * between update and insert. The next two fields are converted by Validar.TrataCampoDoubleRFC
 * before they are stored. Problems are recorded as JobLog entries rather than rethrown.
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
    public class RFC_LimiteCredCli
    {
        /// <summary>
        /// The function name is trimmed but the table name in PARAMETROADICIONAL is used as given.
        /// </summary>
        public static void Read_TableLIMITECREDCLI(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            RfcDestination rfcDestination;
            RfcRepository rfcRepository;
            IRfcFunction myZFunction;
            IRfcTable getOutput;
            bool verificar;

            try
            {
                // Job 12 would use the destination named "12". Any failure while resolving it,
                // invoking the function or fetching the table goes to the outer catch.
                rfcDestination = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                rfcRepository = rfcDestination.Repository;
                myZFunction = rfcRepository.CreateFunction(COMANDOEXECUCAO.Trim());
                myZFunction.Invoke(rfcDestination);
                getOutput = myZFunction.GetTable(PARAMETROADICIONAL);
                // A table with zero rows writes an alert of type "A" and touches no records.
                if (getOutput.RowCount > 0)
                {
                    using (Conexao conexao = new Conexao())
                    {
                        foreach (IRfcStructure item in getOutput)
                        {
                            // Column 0 holds the entire record, and the other columns are ignored.
                            string linhacompleta = item.GetValue(0).ToString();

                            // Split always yields at least one item, so the lookup on linha[0]
                            // cannot fail on indexing. For a row "K|x|y", linha[0] is "K", and "x"
                            // and "y" are the two values converted below.
                            string[] linha = linhacompleta.Split('|');

                            // IF EXISTE
                            verificar = Clientes.GetLimiteCredCli(ID_JOB, 1, linha[0].ToString());
                            // Only linha[0] keys the choice, so two rows with the same first field
                            // are both applied in order, and the later row's values are written
                            // last.
                            if (verificar == true)
                            {
                                // A row with fewer than three items, or a value the converter
                                // rejects, fails inside this try. It is logged with its key, and
                                // processing continues with the next row.
                                try
                                {
                                    Clientes.UpdateLimiteCredCli(ID_JOB, 1, linha[0].ToString(), Validar.TrataCampoDoubleRFC(linha[1].ToString()), Validar.TrataCampoDoubleRFC(linha[2].ToString()));
                                }
                                catch (Exception ex)
                                {
                                    JobLog servicolog = new JobLog()
                                    {
                                        ID_JOB = ID_JOB,
                                        TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao atualizar Limite Créd. Cliente " + linha[0].ToString() + " : " + ex.Message.ToString(),
                                        TEMPO_DURACAO = "0",
                                        ID_PDA = "0",
                                        TIPO = "E"
                                    };
                                    servicolog.Inserir();
                                }
                            }
                            else
                            {
                                // Insert failures, including missing fields and conversion errors,
                                // are logged per row in the same way, so the rest of the batch
                                // still runs.
                                try
                                {
                                    Clientes.InsertLimiteCredCli(ID_JOB, 1, linha[0].ToString(), Validar.TrataCampoDoubleRFC(linha[1].ToString()), Validar.TrataCampoDoubleRFC(linha[2].ToString()));
                                }
                                catch (Exception ex)
                                {
                                    JobLog servicolog = new JobLog()
                                    {
                                        ID_JOB = ID_JOB,
                                        TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Limite Créd. Cliente " + linha[0].ToString() + " : " + ex.Message.ToString(),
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
                // Reached for SAP call failures, table access failures or a failing lookup. An
                // exception from the lookup stops all rows that remain.
                JobLog servicolog = new JobLog()
                {
                    ID_JOB = ID_JOB,
                    TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable limitecredcli sapnco () : " + ex.Message.ToString(),
                    TEMPO_DURACAO = "0",
                    ID_PDA = "0",
                    TIPO = "E"
                };
                servicolog.Inserir();
            }

        }

    }

}
