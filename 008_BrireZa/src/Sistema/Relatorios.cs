/*
 * Runs the stored procedure SP_PDA_CONSRELATORIOS for one ID_PDA and hands the resulting DataSet
 * to Servico.Segmento.AtribuiDataSet as the "Relatorios" segment, along with the caller's XML
 * writer and ID_DATASETXML. Any exception is recorded as an "E" entry in Servico.JobLog for ID_JOB
 * and ID_PDA and is not rethrown, so the caller gets no sign that the segment failed.
 */
using CAD_MSSQL;
using System;
using System.Data;
namespace BrireZa.Sistema
{
    class Relatorios
    {
        
        public static void GetRelatorios(string ID_PDA, int ID_JOB, System.Xml.XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx,"SP_PDA_CONSRELATORIOS");

                    cmd.AddParametro("@ID_PDA", ID_PDA, 5, CSB.TamanhoString.Variavel);
                    
                    DataSet ds = cmd.ExecutaStoredProc(CSB.ReturnType.DataSet) as System.Data.DataSet;

                    Servico.Segmento.AtribuiDataSet("Relatorios", ds, arqXML, ID_DATASETXML);
                }
            }
            catch (System.Exception err)
            {
                Servico.JobLog jlog = new Servico.JobLog();
                jlog.ID_JOB = ID_JOB;
                jlog.TEXTO_LOG = "Get : Erro ao realizar GetRelatorios. Msg. Orig.: " + err.Message.ToString();
                jlog.TEMPO_DURACAO = "0";
                jlog.ID_PDA = ID_PDA;
                jlog.TIPO = "E";
                jlog.Inserir();
            }
        }
    }
}
