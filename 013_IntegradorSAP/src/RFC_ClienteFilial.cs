/*
 * Pulls a table from an SAP RFC function and syncs client-branch rows into the local database. The
 * static method resolves an RFC destination by job ID, invokes the named function, reads the named
 * output table, and for each row updates or inserts a client-branch record depending on whether
 * one already exists. Failures and an empty table are written as JobLog entries instead of
 * propagating.
 */
using System;
using System.Data;
using SAP.Middleware.Connector;
using BrireZa.Servico;
using CAD_MSSQL;


namespace Integrador_SAP
{
    public class RFC_ClienteFilial
    {
        /// <summary>
        /// COMANDOEXECUCAO is the RFC function name and PARAMETROADICIONAL is the name of the
        /// output table read after the call.
        /// </summary>
        public static void Read_TableCLIENTEFILIAL(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            try
            {
                // The destination is looked up by the job ID as text, so a destination with that
                // name must already be registered with the manager.
                RfcDestination R3 = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RfcRepository repo = R3.Repository;

                IRfcFunction rfcFunction = repo.CreateFunction(COMANDOEXECUCAO.Trim());
                               
                // No import parameters are set before the call, so the function runs with its
                // defaults.
                rfcFunction.Invoke(R3);
                IRfcTable tabela = rfcFunction.GetTable(PARAMETROADICIONAL);


                if (tabela.RowCount > 0)
                {
                    using (Conexao myconn = new Conexao())
                    {

                        foreach (IRfcStructure row in tabela)
                        {
                            // Only the first field of each row is read, as a pipe-delimited
                            // string; for example "C1|F1|X|Y" gives campos[0]="C1" and
                            // campos[1]="F1", with four parts used below.
                            string saida_filial = row.GetValue(0).ToString();
                            string[] campos = saida_filial.Split('|');


                            // A row with fewer than three parts fails here, outside the per-row
                            // try blocks, so the outer catch ends processing and the remaining
                            // rows are skipped.
                            if (BrireZa.Sistema.Clientes.GetClientesFilial(ID_JOB, 1,campos[0].ToString(), campos[1].ToString(), campos[2].ToString()))
                            {
                                #region UPDATE Clientes Filial
                                // The per-row try lets one failed update be logged while the loop
                                // goes on to the next row.
                                try
                                {
                                    BrireZa.Sistema.Clientes.UpdateClientesFilial(ID_JOB, 1, campos[0].ToString(), campos[1].ToString(), campos[2].ToString(), campos[3].ToString());
                                }
                                catch (Exception objErro)
                                {
                                    JobLog objJOBL = new JobLog();
                                    objJOBL.ID_JOB = ID_JOB;
                                    objJOBL.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao Atualizar Cliente x Filial. Cliente:" + campos[0].ToString() + " - Filial: " +  campos[1].ToString() + " : " + objErro.Message.ToString();
                                    objJOBL.TEMPO_DURACAO = "0";
                                    objJOBL.ID_PDA = "0";
                                    objJOBL.TIPO = "E";
                                    objJOBL.Inserir();
                                }
                                #endregion

                            }
                            else
                            {
                                // Rows with no existing match are inserted with the same four
                                // fields; an insert failure is logged and the loop continues.
                                try
                                {
                                    BrireZa.Sistema.Clientes.InsertClientesFilial(ID_JOB, 1, campos[0].ToString(), campos[1].ToString(), campos[2].ToString(), campos[3].ToString());
                                }
                                catch (Exception objErro)
                                {
                                    JobLog objJOBL = new JobLog();
                                    objJOBL.ID_JOB = ID_JOB;
                                    objJOBL.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Cliente x Filial. Cliente:" + campos[0].ToString() + " - Filial: " + campos[1].ToString() + " : " + objErro.Message.ToString();
                                    objJOBL.TEMPO_DURACAO = "0";
                                    objJOBL.ID_PDA = "0";
                                    objJOBL.TIPO = "E";
                                    objJOBL.Inserir();

                                } 

                            }


                        }
                    }
                }
                else
                {
                    // An empty table is logged with type "A" as an alert, not an error.
                    JobLog objJOBL = new JobLog();
                    objJOBL.ID_JOB = ID_JOB;
                    objJOBL.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    objJOBL.TEMPO_DURACAO = "0";
                    objJOBL.ID_PDA = "0";
                    objJOBL.TIPO = "A";
                    objJOBL.Inserir();

                }
            }
            catch (Exception erro)
            {
                // Catches failures from destination lookup, the call, fetching the table and row
                // parsing.
                JobLog objJOBL = new JobLog();
                objJOBL.ID_JOB = ID_JOB;
                objJOBL.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable clientefilial sapnco () : " + erro.Message.ToString();
                objJOBL.TEMPO_DURACAO = "0";
                objJOBL.ID_PDA = "0";
                objJOBL.TIPO = "E";
                objJOBL.Inserir();
            }
        }



    }
}
