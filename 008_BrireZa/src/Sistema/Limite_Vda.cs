/*
 * Provides static loaders for sales-limit data plus a rule-reset call. Each of the three Get
 * methods runs its own stored procedure with the company code and device id. It hands the returned
 * DataSet to Segmento.AtribuiDataSet under a fixed name, together with the caller's XmlTextWriter
 * and dataset id. ResetRegra runs a procedure whose name the caller supplies. Every method catches
 * any exception and records it as a JobLog entry of type "E" instead of rethrowing, so callers
 * continue even when a step fails.
 */
using System;
using System.Xml;
using System.Data;
using CAD_MSSQL;
using CSB;
using BrireZa.Servico;

namespace BrireZa.Sistema
{
    /// <summary>
    /// The class has no state; all of its members are static.
    /// </summary>
    public class Limite_Vda
    {

        /// <summary>
        /// Fetches PRC_AFVC_LIMITE_VDA for the company and device and passes the result on labelled
        /// "Limite_Vda". Any failure, in the query or in AtribuiDataSet, is logged and the method
        /// returns normally.
        /// </summary>
        public static void GetLimiteVda(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao objConn = new Conexao())
                {
                    Comando objCmd = new Comando(objConn, "PRC_AFVC_LIMITE_VDA");
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    objCmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.StringSize30);

                    // The whole stored-procedure result is cast to DataSet and passed on inside
                    // the using block, so the connection stays open until AtribuiDataSet returns.
                    Segmento.AtribuiDataSet("Limite_Vda", (DataSet)objCmd.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                // The log entry carries the job id, the device id, a duration of "0" and the
                // original exception message. The exception is swallowed after Inserir.
                JobLog objJobLog = new JobLog();
                objJobLog.ID_JOB = ID_JOB;
                objJobLog.TEXTO_LOG = "Get : Erro ao realizar GetLimiteVda. Msg. Orig.: " + e.Message.ToString();
                objJobLog.TEMPO_DURACAO = "0";
                objJobLog.ID_PDA = ID_PDA;
                objJobLog.TIPO = "E";
                objJobLog.Inserir();
            }
        }

        /// <summary>
        /// Follows the same steps as GetLimiteVda, but uses PRC_AFVC_LIMITE_VDA_ITENS and the label
        /// "Limite_Vda_Itens".
        /// </summary>
        public static void GetLimiteVdaItens(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao objConn = new Conexao())
                {
                    Comando objCmd = new Comando(objConn, "PRC_AFVC_LIMITE_VDA_ITENS");
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    objCmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.StringSize30);

                    Segmento.AtribuiDataSet("Limite_Vda_Itens", (DataSet)objCmd.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog objJobLog = new JobLog();
                objJobLog.ID_JOB = ID_JOB;
                objJobLog.TEXTO_LOG = "Get : Erro ao realizar GetLimiteVdaItens. Msg. Orig.: " + e.Message.ToString();
                objJobLog.TEMPO_DURACAO = "0";
                objJobLog.ID_PDA = ID_PDA;
                objJobLog.TIPO = "E";
                objJobLog.Inserir();
            }
        }

        /// <summary>
        /// Follows the same steps as GetLimiteVda, but uses PRC_AFVC_LIMITE_VDA_FIL and the label
        /// "Limite_Vda_Fil".
        /// </summary>
        public static void GetLimiteVdaFil(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao objConn = new Conexao())
                {
                    Comando objCmd = new Comando(objConn, "PRC_AFVC_LIMITE_VDA_FIL");
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    objCmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.StringSize30);

                    Segmento.AtribuiDataSet("Limite_Vda_Fil", (DataSet)objCmd.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog objJobLog = new JobLog();
                objJobLog.ID_JOB = ID_JOB;
                objJobLog.TEXTO_LOG = "Get : Erro ao realizar GetLimiteVdaFil. Msg. Orig.: " + e.Message.ToString();
                objJobLog.TEMPO_DURACAO = "0";
                objJobLog.ID_PDA = ID_PDA;
                objJobLog.TIPO = "E";
                objJobLog.Inserir();
            }
        }

        public static void ResetRegra(int COD_EMP, int ID_JOB, string ComandoExec)
        {
            try
            {
                using (Conexao objConn = new Conexao())
                {
                    Comando objCmd = new Comando(objConn, ComandoExec);
                    // The company parameter is the COD_EMP passed in.
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    // The DataSet this returns is discarded; only the procedure's side effects
                    // matter.
                    objCmd.ExecutaStoredProc(CSB.ReturnType.DataSet);
                }
            }
            catch (Exception e)
            {
                JobLog objJobLog = new JobLog();
                objJobLog.ID_JOB = ID_JOB;
                objJobLog.TEXTO_LOG = "Get : Erro ao realizar ResetRegra(). Msg. Orig.: " + e.Message.ToString();
                objJobLog.TEMPO_DURACAO = "0";
                // There is no device in this call, so the error log records an empty ID_PDA.
                objJobLog.ID_PDA = "";
                objJobLog.TIPO = "E";
                objJobLog.Inserir();
            }
        }
    }
}
