/*
 * Loads ready-delivery data for one company and seller through a stored procedure, and hands the
 * DataSet to Segmento.AtribuiDataSet under the name Pronta_Entrega.
 */
using System;
using System.Web.Services; 
using System.Xml; 
using CSB;
using CAD_MSSQL;
using System.Data;
using System.Data.Common;
 
using BrireZa.Servico;
using System.Data.SqlClient;

namespace BrireZa.Sistema
{
    public class ProntaEntrega
    {

        /// <summary>
        /// ID_PDA is not sent to the procedure. It only tags the JobLog entry written when any step
        /// throws, after which the method returns normally.
        /// </summary>
        public  static void GetProntaEntrega(int COD_EMP, int COD_VEND, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cn = new Conexao())
                {
                    // Pronta Entrega
                    Comando sql = new Comando(cn, "PRC_AFVC_CONS_PECARREGAMENTO");
                    sql.AddParametro("@PCOD_EMP", COD_EMP);
                    sql.AddParametro("@PCOD_VEND", COD_VEND);
                    Segmento.AtribuiDataSet("Pronta_Entrega", (DataSet)sql.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                JobLog jobLog = new JobLog();
                jobLog.ID_JOB = ID_JOB;
                jobLog.TEXTO_LOG = "Get : Erro ao realizar GetProntaEntrega. Msg. Orig.: " + ex.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = ID_PDA;
                jobLog.TIPO = "E";
                jobLog.Inserir();

            }

        }


    }
}
