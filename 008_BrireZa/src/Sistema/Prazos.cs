/*
 * Hands the rows of SP_PDA_CONSPRAZOS, run without parameters, to Segmento.AtribuiDataSet under
 * the name Prazos. Any failure is logged against ID_JOB and ID_PDA and is not rethrown.
 */
using System;
using CAD_MSSQL;
using BrireZa.Servico;
using System.Xml;
using CSB;
using System.Data;

namespace BrireZa.Sistema
{
    class Prazos
    {
        public static void GetPrazos(String ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando cmd = new Comando(conn, "SP_PDA_CONSPRAZOS");
                    // ID_PDA is not sent to the procedure; it only tags the log entry.
                    Segmento.AtribuiDataSet("Prazos", (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);

                }
            }
            catch (Exception ex)
            {
                //Grava Erro de Job
                JobLog jobLog = new JobLog();
                jobLog.ID_JOB = ID_JOB;
                jobLog.TEXTO_LOG = "Get : Erro ao realizar GetPrazos. Msg. Orig.: " + ex.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = ID_PDA;
                jobLog.TIPO = "E";
                jobLog.Inserir();
            }

        }
    }
}
