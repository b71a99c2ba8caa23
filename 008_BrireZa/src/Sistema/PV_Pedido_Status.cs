/*
 * Reads order status and order item status for one company and device ID through stored
 * procedures, and hands each resulting DataSet to Segmento.AtribuiDataSet along with the caller's
 * XML writer and dataset number. GetStatusPedido also runs a second procedure after the read, on
 * the same connection. Both methods catch every exception and record it as a JobLog entry of type
 * E, tied to the job and device ID. Callers therefore get neither an exception nor a return value
 * that shows a failure.
 */
using System;
using System.Data;
using CAD_MSSQL;
using CSB;
using BrireZa.Servico;
using System.Xml;

namespace BrireZa.Sistema
{
    class PV_Pedido_Status
    {
        /// <summary>
        /// The update procedure runs only after the read and the XML hand-off succeed. An exception
        /// in either one jumps to the catch, so the update is skipped for that call.
        /// </summary>
        public static void GetStatusPedido(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cn = new Conexao())
                {         
                    // Status Pedido
                    Comando sql = new Comando(cn, "PRC_PV_PEDIDO_STATUS_PED");
                    sql.AddParametro("@PCOD_EMP", COD_EMP);
                    sql.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam_10);
                    Segmento.AtribuiDataSet("Status_Pedido", (DataSet)sql.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);

                    // Atualizar status do pedido
                    sql = new Comando(cn, "PRC_UPDATE_PV_PEDIDO_STATUS_PED");
                    sql.AddParametro("@PCOD_EMP", COD_EMP);
                    sql.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam_10);
                    sql.ExecutaStoredProc();
                }
            }
            catch (Exception ex)
            {
                // Duration is logged as the text 0 because no timing is taken. The message keeps
                // the original exception text after a fixed prefix that names the method.
                JobLog jobLog = new JobLog();
                jobLog.ID_JOB = ID_JOB;
                jobLog.TEXTO_LOG = "Get : Erro ao realizar GetStatusPedido. Msg. Orig.: " + ex.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = ID_PDA;
                jobLog.TIPO = "E";
                jobLog.Inserir();

            }            
        }

        public static void GetStatusPedItem(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {   
                try
                {
                    using (Conexao cn = new Conexao())
                    {         
                        // Status Itens do Pedido
                        Comando sql = new Comando(cn, "PRC_PV_PEDIDO_STATUS_ITEM");
                        sql.AddParametro("@PCOD_EMP", COD_EMP);
                        sql.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam_10);
                        Segmento.AtribuiDataSet("Status_Ped_Item", (DataSet)sql.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                    }
                }
                catch (Exception ex)
                {
                    // Same error path as GetStatusPedido: the failure is logged under the job and
                    // device ID, and the method returns normally with nothing written for
                    // Status_Ped_Item.
                    JobLog jobLog = new JobLog();
                    jobLog.ID_JOB = ID_JOB;
                    jobLog.TEXTO_LOG = "Get : Erro ao realizar GetStatusPedItem. Msg. Orig.: " + ex.Message.ToString();
                    jobLog.TEMPO_DURACAO = "0";
                    jobLog.ID_PDA = ID_PDA;
                    jobLog.TIPO = "E";
                    jobLog.Inserir();

                }
        }
            
    }
}
