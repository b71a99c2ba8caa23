/*
 * Runs PRC_AFVC_GETSINC_AUTO with a company code and an ID_PDA, and writes the DataSet into the
 * caller's XML writer as the "Sinc_Auto" segment through Servico.Segmento.AtribuiDataSet. Both
 * values reach the procedure as @PCOD_EMP and @PID_PDA. Any exception ends in an "E"
 * Servico.JobLog entry for ID_JOB and is not rethrown.
 */
using CAD_MSSQL;
using System;
using System.Data;
namespace BrireZa.Sistema
{
    class SincAuto
    {
        public static void GetSincAuto(int COD_EMP, string ID_PDA, int ID_JOB, System.Xml.XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx,"PRC_AFVC_GETSINC_AUTO");

                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, CSB.TamanhoString.Variavel);
                    
                    DataSet ds = cmd.ExecutaStoredProc(CSB.ReturnType.DataSet) as System.Data.DataSet;

                    Servico.Segmento.AtribuiDataSet("Sinc_Auto", ds, arqXML, ID_DATASETXML);
                }
            }
            catch (System.Exception err)
            {
                Servico.JobLog jlog = new Servico.JobLog();
                jlog.ID_JOB = ID_JOB;
                jlog.TEXTO_LOG = "Get : Erro ao realizar GetSincAuto. Msg. Orig.: " + err.Message.ToString();
                jlog.TEMPO_DURACAO = "0";
                jlog.ID_PDA = ID_PDA;
                jlog.TIPO = "E";
                jlog.Inserir();
            }
        }
    }
}
