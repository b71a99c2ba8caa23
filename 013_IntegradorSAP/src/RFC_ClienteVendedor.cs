using System;
using CAD_MSSQL;
using BrireZa.Sistema;
using BrireZa.Servico;
using SAP.Middleware.Connector;

namespace Integrador_SAP {
    /// <summary>
    /// Copies the customer-to-salesperson pairs returned by the remote function into the
    /// integration database, replacing the job's previous set.
    /// </summary>
    public class RFC_ClienteVendedor {
        /// <summary>
        /// RFC gerada pela transacao CHAVCLI_VEND no SAP
        /// </summary>
        public static void Read_TableCLIENTEVENDEDOR(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON) {
            RfcDestination sapRFCDest;
            RfcRepository sapRepository;
            IRfcFunction sapRFCFunc;
            IRfcTable sapRFCTabelaRetorno;
            bool bRetorno;

            try {
                // The destination is looked up by the job id as text, so a destination with that
                // exact name must already be configured for this job.
                sapRFCDest = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                sapRepository = sapRFCDest.Repository;
                sapRFCFunc = sapRepository.CreateFunction(COMANDOEXECUCAO.Trim());

                sapRFCFunc.Invoke(sapRFCDest);

                // PARAMETROADICIONAL names the return table to read, not an input parameter of the
                // function.
                sapRFCTabelaRetorno = sapRFCFunc.GetTable(PARAMETROADICIONAL);
                // An empty result leaves existing assignments untouched, so a failed or empty
                // extraction never wipes the table.
                if(sapRFCTabelaRetorno.RowCount > 0) {
                    using(Conexao Conn = new Conexao()) {
                        try {
                            // Deleting before the loop means the job's set is rebuilt from this
                            // return table; rows that cannot be read or stored are skipped or
                            // logged one by one, so the loop runs to the end.
                            Vendedores.DeleteClientesVendedor(ID_JOB);

                            foreach(IRfcStructure row in sapRFCTabelaRetorno) {
                                var registro = row.GetValue(0).ToString();
                                // Each row carries one pipe-separated string, e.g. "123|45" gives
                                // customer "123" and salesperson "45"; a row without a pipe is
                                // skipped.
                                string[] dados = registro.Split('|');
                                if(dados.Length < 2) {
                                    continue;
                                }

                                try {
                                    //Verifica se o código (SAP) do Cliente x Vendedor já existe na Base de Integração(PDV)
                                    bRetorno = Vendedores.GetClientesVendedor(ID_JOB, 1, dados[0].ToString(), dados[1].ToString());
                                    // The existence check skips duplicates within the same return
                                    // table, since the job's rows were just deleted.
                                    if(!bRetorno) {
                                        //Inclui os dados na base de integração(PDV)
                                        Vendedores.InsertClientesVendedor(ID_JOB, 1, dados[0].ToString(), dados[1].ToString());
                                    }
                                }
                                catch(Exception ex) {
                                    // A failed lookup or insert is logged and the loop goes on
                                    // with the next row.
                                    JobLog log = new JobLog();
                                    log.ID_JOB = ID_JOB;
                                    log.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Cliente x Vendedor : " + ex.Message.ToString();
                                    log.TEMPO_DURACAO = "0";
                                    log.ID_PDA = "0";
                                    log.TIPO = "E";
                                    log.Inserir();
                                }
                            }
                        }
                        catch(Exception ex) {
                            JobLog log = new JobLog();
                            log.ID_JOB = ID_JOB;
                            log.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO no controle de exclusão de Cliente x Vendedor : " + ex.Message.ToString();
                            log.TEMPO_DURACAO = "0";
                            log.ID_PDA = "0";
                            log.TIPO = "E";
                            log.Inserir();
                        }
                    }
                }
                else {
                    // Type "A" marks an alert rather than an error.
                    JobLog log = new JobLog();
                    log.ID_JOB = ID_JOB;
                    log.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    log.TEMPO_DURACAO = "0";
                    log.ID_PDA = "0";
                    log.TIPO = "A";
                    log.Inserir();
                }
            }
            catch(Exception ex) {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable clientevendedor sapnco () : " + ex.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = "0";
                log.TIPO = "E";
                log.Inserir();
            }
        }
    }
}
