/*
 * Keeps a status record per order and per-product cut quantities in step with incoming reports,
 * and reads both back per company and PDA id. TrataDadosStatusPedido looks up the stored situation
 * of an order. It inserts a record when none exists, or updates it when the situation changed,
 * which also sets FLAG to N on the order and all its items. TrataDadosStatusPedidoItem converts
 * the cut quantity and inserts or updates the product row after an existence check. Insert and
 * update helpers rethrow wrapped errors for those two callers to log, while the read methods log
 * their own errors and return a default.
 */
using CAD_MSSQL;
using CSB;
using System;
using System.Data;
using System.Web;

namespace BrireZa.Sistema
{
    public class PedidoStatus
    {
        #region Métodos
        /// <summary>
        /// Creates the status record through PRC_AFVC_INSERT_STATUSPED. String parameters carry
        /// explicit sizes: 30 for the order key, 10 for the document fields and 1 for the two
        /// status codes.
        /// </summary>
        public static void InsereStatusPedido(int ID_JOB, int COD_EMP, string COD_PED_SAP, string DOCVDA, string REMESSA, string NMONTACARGA,
                                                string DOCNUM, string STATUS_ITENS, string SITUACAO)
        {
            try
            {
                using (Conexao cn = new Conexao())
                {
                    Comando cmd = new Comando(cn, "PRC_AFVC_INSERT_STATUSPED");
                    cmd.AddParametro("@PCOD_PED_SAP", COD_PED_SAP, 30);
                    cmd.AddParametro("@PDOCVDA", DOCVDA, 10);
                    cmd.AddParametro("@PREMESSA", REMESSA, 10);
                    cmd.AddParametro("@PNMONTACARGA", NMONTACARGA, 10);
                    cmd.AddParametro("@PDOCNUM", DOCNUM, 10);
                    cmd.AddParametro("@PSTATUS_ITENS", STATUS_ITENS, 1);
                    cmd.AddParametro("@PSITUACAO", SITUACAO, 1);
                    cmd.ExecutaStoredProc();
                }
            }
            catch (Exception ex)
            {
                throw (new Exception("Insert : ERRO ao Executar InsereStatusPedido Pedido: " + COD_PED_SAP + ". Msg. Orig.: " + ex.Message.ToString()));
            }
        }

        public static void UpdateStatusPedido(int ID_JOB, int COD_EMP, string COD_PED_SAP, string DOCVDA, string REMESSA, string NMONTACARGA,
                                            string DOCNUM, string STATUS_ITENS, string SITUACAO)
        {

            try
            {
                using (Conexao cn = new Conexao())
                {
                    // Two statements run in one batch. The order record takes the new values and
                    // FLAG N, and every item row of the same order also gets FLAG N. When the key
                    // does not exist, no row is touched.
                    Comando cmd = new Comando(cn, "UPDATE AFVC_STATUS_PED SET DOCVDA = @PDOCVDA, " +
                                                "REMESSA = @PREMESSA, " +
                                                "NMONTACARGA = @PNMONTACARGA, " +
                                                "DOCNUM = @PDOCNUM, " +
                                                "STATUS_ITENS = @PSTATUS_ITENS, " +
                                                "SITUACAO = @PSITUACAO, " +
                                                "FLAG = 'N' " +
                                                "WHERE COD_PED_SAP = @PCOD_PED_SAP; " +
                                                "UPDATE AFVC_STATUS_PED_ITEM SET FLAG = 'N' WHERE COD_PED_SAP = @PCOD_PED_SAP;");

                    cmd.AddParametro("@PCOD_PED_SAP", COD_PED_SAP, 30);
                    cmd.AddParametro("@PDOCVDA", DOCVDA, 10);
                    cmd.AddParametro("@PREMESSA", REMESSA, 10);
                    cmd.AddParametro("@PNMONTACARGA", NMONTACARGA, 10);
                    cmd.AddParametro("@PDOCNUM", DOCNUM, 10);
                    cmd.AddParametro("@PSTATUS_ITENS", STATUS_ITENS, 1);
                    cmd.AddParametro("@PSITUACAO", SITUACAO, 1);
                    cmd.ExecutaNonQuery();
                }

            }
            catch (Exception ex)
            {
                throw (new Exception("Update : Erro ao realizar UpdateStatusPedido Pedido: " + COD_PED_SAP + ". Msg. Orig.: " + ex.Message.ToString()));
            }
        }

        /// <summary>
        /// A new item row always starts with FLAG N.
        /// </summary>
        public static void InsereStatusPedidoItem(int ID_JOB, int COD_EMP, string COD_PED_SAP, int COD_PROD, double QTD_CORTE)
        {

            try
            {
                using (Conexao cn = new Conexao())
                {
                    Comando cmd = new Comando(cn, "INSERT INTO AFVC_STATUS_PED_ITEM(COD_PED_SAP,COD_PROD,QTD_CORTE,FLAG) " +
                        "VALUES(@PCOD_PED_SAP,@PCOD_PROD,@PQTD_CORTE,'N')");
                    cmd.AddParametro("@PCOD_PED_SAP", COD_PED_SAP, 30);
                    cmd.AddParametro("@PCOD_PROD", COD_PROD);
                    cmd.AddParametro("@PQTD_CORTE", QTD_CORTE);
                    cmd.ExecutaNonQuery();
                }

            }
            catch (Exception ex)
            {
                throw (new Exception("Insert : ERRO ao executar InsereStatusPedidoItem Pedido: " + COD_PED_SAP + ". Msg. Orig.: " + ex.Message.ToString()));
            }
        }

        public static void UpdateStatusPedidoItem(int ID_JOB, int COD_EMP, string COD_PED_SAP, int COD_PROD, double QTD_CORTE)
        {

            try
            {
                using (Conexao cn = new Conexao())
                {
                    // Only QTD_CORTE changes and FLAG keeps its value, so an item update by itself
                    // does not set FLAG back to N.
                    Comando cmd = new Comando(cn, "UPDATE AFVC_STATUS_PED_ITEM SET QTD_CORTE = @PQTD_CORTE WHERE COD_PED_SAP = @PCOD_PED_SAP AND COD_PROD = @PCOD_PROD");
                    cmd.AddParametro("@PCOD_PED_SAP", COD_PED_SAP, 30);
                    cmd.AddParametro("@PCOD_PROD", COD_PROD);
                    cmd.AddParametro("@PQTD_CORTE", QTD_CORTE);
                    cmd.ExecutaNonQuery();
                }

            }
            catch (Exception ex)
            {
                throw (new Exception("Update : ERRO ao executar UpdateStatusPedidoItem Pedido: "
                                        + COD_PED_SAP + " Prod.: " + COD_PROD.ToString() + ". Msg. Orig.: " + ex.Message.ToString()));
            }
        }

        /// <summary>
        /// Runs PRC_AFVC_GETSTATUS_PED for the company and PDA id. It hands the result, under the
        /// name Status_Pedido, to Servico.Segmento.AtribuiDataSet together with the caller's writer
        /// and dataset id. Errors are logged with the PDA id and not rethrown, so the caller
        /// carries on.
        /// </summary>
        public static void GetStatusPedido(int COD_EMP, string ID_PDA, int ID_JOB, System.Xml.XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cn = new Conexao())
                {
                    Comando cmd = new Comando(cn, "PRC_AFVC_GETSTATUS_PED");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    // The PDA id is sent as a fixed-length parameter of size 5.
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Fixo);

                    Servico.Segmento.AtribuiDataSet("Status_Pedido", (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                Servico.JobLog vJobLog = new Servico.JobLog();
                vJobLog.ID_JOB = ID_JOB;
                vJobLog.TEXTO_LOG = "Get : Erro ao realizar GetStatusPedido. Msg. Orig.: " + ex.Message.ToString();
                vJobLog.TEMPO_DURACAO = "0";
                vJobLog.ID_PDA = ID_PDA;
                vJobLog.TIPO = "E";
                vJobLog.Inserir();
            }
        }

        /// <summary>
        /// Same pattern as GetStatusPedido, but for item status, written under the name
        /// Status_Ped_Item.
        /// </summary>
        public static void GetStatusPedItem(int COD_EMP, string ID_PDA, int ID_JOB, System.Xml.XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cn = new Conexao())
                {
                    Comando cmd = new Comando(cn, "PRC_AFVC_GETSTATUS_PED_ITEM");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Fixo);

                    Servico.Segmento.AtribuiDataSet("Status_Ped_Item", (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                Servico.JobLog vJobLog = new Servico.JobLog();
                vJobLog.ID_JOB = ID_JOB;
                vJobLog.TEXTO_LOG = "Get : Erro ao realizar GetStatusPedItem. Msg. Orig.: " + ex.Message.ToString();
                vJobLog.TEMPO_DURACAO = "0";
                vJobLog.ID_PDA = ID_PDA;
                vJobLog.TIPO = "E";
                vJobLog.Inserir();
            }
        }

        /// <summary>
        /// Returns the stored SITUACAO of one order, with a database NULL turned into an empty
        /// string by ISNULL. The inner catch swallows errors from the query itself and leaves the
        /// empty string, so only failures around it reach the job log. TrataDadosStatusPedido
        /// treats both null and empty as no record.
        /// </summary>
        public static string GetStatusPedidoSituacao(int COD_EMP, int ID_JOB, string COD_PED_SAP)
        {
            string vResult = "";
            try
            {
                using (Conexao cn = new Conexao())
                {
                    Comando cmdSTA = new Comando(cn, "SELECT ISNULL(SITUACAO,'') FROM AFVC_STATUS_PED WHERE COD_PED_SAP = @PCOD_PED_SAP");
                    cmdSTA.AddParametro("@PCOD_PED_SAP",COD_PED_SAP, 30);
                    try
                    {
                        vResult = (string)cmdSTA.ExecutaExecuteScalar();
                    }catch{}

                }
            }
            catch (Exception ex)
            {
                Servico.JobLog vJobLog = new Servico.JobLog();
                vJobLog.ID_JOB = ID_JOB;
                vJobLog.TEXTO_LOG = "Get : Erro ao realizar GetStatusPedidoSituacao. Msg. Orig.: " + ex.Message.ToString();
                vJobLog.TEMPO_DURACAO = "0";
                vJobLog.ID_PDA = null;
                vJobLog.TIPO = "E";
                vJobLog.Inserir();
            }
            return vResult;
        }
        #endregion

        /// <summary>
        /// The inner select yields S for a match, and ISNULL turns no match into N. In SQL Server,
        /// more than one matching row makes the subquery fail. That error, like any other, gives
        /// false and a job log entry.
        /// </summary>
        public static bool VerifExistsPedStatusItem(int COD_EMP,int ID_JOB, string COD_PED_SAP, int COD_PROD)
        {
            bool Res = false;

            try
            {
                using (Conexao cn = new Conexao())
                {
                    Comando cmd = new Comando(cn, "SELECT ISNULL((SELECT 'S' FROM AFVC_STATUS_PED_ITEM WHERE COD_PED_SAP = @PCOD_PED_SAP AND COD_PROD = @PCOD_PROD),'N')");
                    cmd.AddParametro("@PCOD_PED_SAP", COD_PED_SAP, 30);
                    cmd.AddParametro("@PCOD_PROD", COD_PROD);
                    if ((string)cmd.ExecutaExecuteScalar() == "S") { Res = true; } else { Res = false; }
                }
            }
            catch(Exception ex)
            {
                Res = false;
                
                Servico.JobLog vJobLog = new Servico.JobLog();
                vJobLog.ID_JOB = ID_JOB;
                vJobLog.TEXTO_LOG = "Get : Erro ao realizar consulta de VerifExistsPedStatusItem Pedido: "
                                     + COD_PED_SAP + " Prod.: " + COD_PROD.ToString() + ". Msg. Orig.: " + ex.Message.ToString();
                vJobLog.TEMPO_DURACAO = "0";
                vJobLog.ID_PDA = "0";
                vJobLog.TIPO = "E";
                vJobLog.Inserir();
            }

            return Res;
        }

        /// <summary>
        /// Only the situation is compared, so changes to DOCVDA or the other fields are not saved
        /// while the situation stays the same. The company is always passed as 1, not COD_EMP.
        /// Example: stored A and incoming A does nothing; stored A and incoming B updates the
        /// record and resets FLAG; nothing stored inserts. Because GetStatusPedidoSituacao logs its
        /// own errors and returns empty, a failed lookup leads to an insert attempt.
        /// </summary>
        public static void TrataDadosStatusPedido(int ID_JOB, int COD_EMP, string COD_PED_SAP, string DOCVDA, string REMESSA, string NMONTACARGA,
                                                string DOCNUM, string STATUS_ITENS, string SITUACAO)
        {
            string sSituacaoAtual = "";
            try
            {
                sSituacaoAtual = GetStatusPedidoSituacao(1, ID_JOB, COD_PED_SAP);
                
                if (sSituacaoAtual == "" || sSituacaoAtual == null)
                {
                    InsereStatusPedido(ID_JOB, 1, COD_PED_SAP, DOCVDA, REMESSA, NMONTACARGA,
                                                DOCNUM, STATUS_ITENS, SITUACAO);
                }
                else if (sSituacaoAtual != SITUACAO)
                {
                    UpdateStatusPedido(ID_JOB, 1, COD_PED_SAP, DOCVDA, REMESSA, NMONTACARGA,
                                                DOCNUM, STATUS_ITENS, SITUACAO);
                }
            }
            catch(Exception ex)
            {
                Servico.JobLog vJobLog = new Servico.JobLog();
                vJobLog.ID_JOB = ID_JOB;
                vJobLog.TEXTO_LOG = "Erro : Execução de TrataDadosStatusPedido. Msg. Orig.: " + ex.Message.ToString();
                vJobLog.TEMPO_DURACAO = "0";
                vJobLog.ID_PDA = null;
                vJobLog.TIPO = "E";
                vJobLog.Inserir();
            }
        }

        /// <summary>
        /// Every report stores the cut quantity divided by the product's package quantity.
        /// </summary>
        public static void TrataDadosStatusPedidoItem(int ID_JOB, int COD_EMP, string COD_PED_SAP, int COD_PROD, double QTD_CORTE)
        {
            try
            {
                // Looks up QTD_EMBALAGEM in CE_PRODUTOS for company 1 and this product, then
                // parses its text with double.Parse, so non-numeric text throws into the catch.
                // Example: a cut of 24 with a package quantity of 12 passes on 2. A zero package
                // quantity does not throw here; double division gives Infinity, or NaN for a zero
                // cut.
                QTD_CORTE = QTD_CORTE / double.Parse(ConsultaDB.ConsValorCampoTabela("COD_EMP,COD_PROD",
                                            "1," + COD_PROD.ToString(), "CE_PRODUTOS", "QTD_EMBALAGEM", "1"));

                // VerifExistsPedStatusItem also returns false when its own query fails, and in
                // that case an insert is tried.
                if (!PedidoStatus.VerifExistsPedStatusItem(1, ID_JOB, COD_PED_SAP, COD_PROD))
                {
                    PedidoStatus.InsereStatusPedidoItem(ID_JOB, 1, COD_PED_SAP, COD_PROD, QTD_CORTE);
                }
                else
                {
                    PedidoStatus.UpdateStatusPedidoItem(ID_JOB, 1, COD_PED_SAP, COD_PROD, QTD_CORTE);
                }

            }catch (Exception ex)
            {
                Servico.JobLog vJobLog = new Servico.JobLog();
                vJobLog.ID_JOB = ID_JOB;
                vJobLog.TEXTO_LOG = "Erro : Execução de TrataDadosStatusPedidoItem. Msg. Orig.: " + ex.Message.ToString();
                vJobLog.TEMPO_DURACAO = "0";
                vJobLog.ID_PDA = null;
                vJobLog.TIPO = "E";
                vJobLog.Inserir();
            }
        }
    }
}
