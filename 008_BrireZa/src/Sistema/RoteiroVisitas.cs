/*
 * Runs SP_ERP_CONSPDA_ROTEIRO_VISITA for one COD_EMP and COD_VEND and passes the DataSet to
 * Servico.Segmento.AtribuiDataSet as the "RoteiroVisitas" segment of the caller's XML writer.
 * ID_PDA is not sent to the procedure. It only tags the Servico.JobLog "E" entry that is written
 * when an exception occurs, and that exception is then swallowed.
 */
using CAD_MSSQL;
using System;
using System.Data;
namespace BrireZa.Sistema
{
    class RoteiroVisitas
    {
        public static void GetRoteiroVisitas(int COD_EMP, int COD_VEND, string ID_PDA, int ID_JOB, System.Xml.XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx,"SP_ERP_CONSPDA_ROTEIRO_VISITA");

                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_VEND", COD_VEND);
                    
                    DataSet ds = cmd.ExecutaStoredProc(CSB.ReturnType.DataSet) as System.Data.DataSet;

                    Servico.Segmento.AtribuiDataSet("RoteiroVisitas", ds, arqXML, ID_DATASETXML);
                }
            }
            catch (System.Exception err)
            {
                Servico.JobLog jlog = new Servico.JobLog();
                jlog.ID_JOB = ID_JOB;
                jlog.TEXTO_LOG = "Get : Erro ao realizar GetRoteiroVisitas. Msg. Orig.: " + err.Message.ToString();
                jlog.TEMPO_DURACAO = "0";
                jlog.ID_PDA = ID_PDA;
                jlog.TIPO = "E";
                jlog.Inserir();
            }
        }
    }
}
