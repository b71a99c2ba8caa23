/*
 * Checks the open purchase orders of one company against SAP and closes the ones SAP reports as
 * finished. A stored procedure lists the open orders. For each row, the RFC named by
 * COMANDOEXECUCAO is called with the order and plant codes, and its O_STATUS output decides the
 * outcome. Delivered orders get situation 'F' and cancelled purchase or sales orders get 'C'
 * through a second stored procedure. An order SAP never received is logged as an alert, and any
 * other status leaves the order untouched.
 */
using System;
using SAP.Middleware.Connector;
using CAD_MSSQL;
using CSB;
using System.Data;

namespace Integrador_SAP.PDV
{
    public class RFC_EstoqueEmTransito
    {
        /// <summary>
        /// Exceptions from the work are caught at three levels: the order query, one order's RFC
        /// call, and one order's status update. Each is written as a JobLog row of type E instead
        /// of reaching the caller.
        /// </summary>
        public static void Read_TableESTOQUEEMTRANSITO(int ID_JOB, String COMANDOEXECUCAO, int pCOD_EMP)
        {
            try
            {
                using (Conexao dbconexao = new Conexao())
                {
                    Comando dbcomando = new Comando(dbconexao, @"PRC_AFVC_RETORNA_PEDIDO_COMPRA_ABERTO");
                    dbcomando.AddParametro("@PCOD_EMP", pCOD_EMP);
                    // The reader stays open on dbconexao for the whole loop below, while the
                    // status updates run on separate Conexao instances.
                    IDataReader drLerPedido = (IDataReader)dbcomando.ExecutaStoredProc(CSB.ReturnType.DATAREADER);

                    // The code treats a closed reader as an empty result: it logs only an alert of
                    // type A with ENVIA_EMAIL off, and SAP is not contacted.
                    if (drLerPedido.IsClosed)
                    {
                        BrireZa.Servico.JobLog JobLog = new BrireZa.Servico.JobLog();
                        JobLog.ID_JOB = ID_JOB;
                        JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - Não existem Pedidos de Reposição em Aberto para consulta";
                        JobLog.TEMPO_DURACAO = "0";
                        JobLog.ID_PDA = "0";
                        JobLog.TIPO = "A";
                        JobLog.ENVIA_EMAIL = false;
                        JobLog.Inserir();
                    }
                    else
                    {
                        // A failure inside Read itself is outside the per-row try, so it ends the
                        // loop and lands in the outermost catch.
                        while (drLerPedido.Read())
                        {
                            try
                            {
                                //instanciar o servidor RFC
                                RfcDestination rfcDest = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                                // The destination above is the one registered under the job id as
                                // text; for example, job 7 uses destination "7". Destination and
                                // function are fetched again for every order.
                                RfcRepository rfcRep = rfcDest.Repository;

                                //carregar a função
                                IRfcFunction ExecutaRFC = rfcRep.CreateFunction(COMANDOEXECUCAO.Trim());

                                //recebendo os parametros importing
                                ExecutaRFC.SetValue("I_BSTKD", drLerPedido["COD_PED"].ToString());
                                // Both inputs are the reader's COD_PED and COD_CENTRO as strings;
                                // a database null becomes an empty string through
                                // DBNull.ToString().
                                ExecutaRFC.SetValue("I_WERKS", drLerPedido["COD_CENTRO"].ToString());

                                //executa comando
                                ExecutaRFC.Invoke(rfcDest);

                                // Each output passes through TrataCampoStringRFC; only status
                                // drives the branches below.
                                string codPedido = Validar.TrataCampoStringRFC(ExecutaRFC.GetValue("O_BSTKD").ToString());
                                string codCentro = Validar.TrataCampoStringRFC(ExecutaRFC.GetValue("O_WERKS").ToString());
                                string status = Validar.TrataCampoStringRFC(ExecutaRFC.GetValue("O_STATUS").ToString());
                                string data = Validar.TrataCampoStringRFC(ExecutaRFC.GetValue("O_DATA").ToString());

                                // The comparison is exact and case-sensitive, accents included, so
                                // the text returned after TrataCampoStringRFC must match character
                                // for character.
                                if (status == "Pedido não enviado ao SAP")
                                {
                                    BrireZa.Servico.JobLog JobLog = new BrireZa.Servico.JobLog();
                                    JobLog.ID_JOB = ID_JOB;
                                    JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (Pedido não enviado ao SAP). Centro: " + drLerPedido["COD_CENTRO"].ToString() + " / Pedido: " + drLerPedido["COD_PED"].ToString();
                                    JobLog.TEMPO_DURACAO = "0";
                                    JobLog.ID_PDA = "0";
                                    JobLog.TIPO = "A";
                                    JobLog.Inserir();
                                }
                                else
                                {
                                    // Only these three statuses lead to a database write; any
                                    // other status falls through with no update and no log entry.
                                    if (status == "Pedido de compra já entregue" || status == "Pedido de compra está cancelado no SAP" || status == "Pedido de venda está cancelado no SAP")
                                    {
                                        //atualiza a flag do pedido status 'F' ou 'C'
                                        try
                                        {
                                            using (Conexao dbAtualizaPedido = new Conexao())
                                            {
                                                Comando dbcomandoAtualizaPedido = new Comando(dbAtualizaPedido, "PRC_AFVC_ATUALIZA_PEDIDO_COMPRA");
                                                dbcomandoAtualizaPedido.AddParametro("@PCOD_EMP", pCOD_EMP);
                                                // COD_PED is converted to Int32 here although it was
                                                // sent to SAP as text. A non-numeric code throws and
                                                // lands in the catch below, which names the order.
                                                dbcomandoAtualizaPedido.AddParametro("@PCOD_PED", (int)Converter.DataReaderToVar(drLerPedido, "COD_PED", DbType.Int32));
                                                // 'F' goes with the delivered status, 'C' with
                                                // either of the two cancelled statuses.
                                                if(status == "Pedido de compra já entregue")
                                                    dbcomandoAtualizaPedido.AddParametro("@PSITUACAO", "F", 1);
                                                else
                                                    dbcomandoAtualizaPedido.AddParametro("@PSITUACAO", "C", 1);
                                                dbcomandoAtualizaPedido.ExecutaStoredProc();
                                            }
                                        }
                                        catch (Exception ex)
                                        {// Grava Log no Banco
                                            BrireZa.Servico.JobLog JobLog = new BrireZa.Servico.JobLog();
                                            JobLog.ID_JOB = ID_JOB;
                                            JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método Atualiza STATUS do pedido : Pedido (" + drLerPedido["COD_PED"].ToString() + "). Msg.Original :" + ex.Message.ToString();
                                            JobLog.TEMPO_DURACAO = "0";
                                            JobLog.ID_PDA = "0";
                                            JobLog.TIPO = "E";
                                            JobLog.Inserir();
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {//Grava Log no Banco
                                // Covers destination lookup, the RFC call and reading its outputs
                                // for one order; the loop then continues with the next order.
                                BrireZa.Servico.JobLog JobLog = new BrireZa.Servico.JobLog();
                                JobLog.ID_JOB = ID_JOB;
                                JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .ReadParam sapnco () : " + ex.Message.ToString();
                                JobLog.TEMPO_DURACAO = "0";
                                JobLog.ID_PDA = "0";
                                JobLog.TIPO = "E";
                                JobLog.Inserir();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {//Grava Log no Banco
                // Reached when the connection, the order query or a Read fails; the remaining
                // orders are not processed.
                BrireZa.Servico.JobLog JobLog = new BrireZa.Servico.JobLog();
                JobLog.ID_JOB = ID_JOB;
                JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO pesquisar Pedidos de Compra em Aberto. Msg.Original : " + ex.Message.ToString();
                JobLog.TEMPO_DURACAO = "0";
                JobLog.ID_PDA = "0";
                JobLog.TIPO = "E";
                JobLog.Inserir();
            }
        }
    }
}
