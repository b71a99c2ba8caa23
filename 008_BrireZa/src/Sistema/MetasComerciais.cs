/*
 * Runs SP_PDA_CONSMETAS_VENDEDOR for COD_EMP, COD_VEND and the current month, and hands the
 * DataSet, under a name chosen by the caller, to Segmento.AtribuiDataSet. Any failure is written
 * to the job log and swallowed.
 */
using System;
using CAD_MSSQL;
using BrireZa.Servico;
using System.Xml;
using CSB;
using System.Data;

namespace BrireZa.Sistema
{
    class MetasComerciais
    {

        public static void GetMetas(int COD_EMP,int COD_VEND, String ID_PDA,int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML, String NomeDataset)
        {
            try
            {
                    using (Conexao conn = new Conexao())
                    {
                        Comando cmd = new Comando(conn, "SP_PDA_CONSMETAS_VENDEDOR");
                        cmd.AddParametro("@COD_EMP",COD_EMP);
                        cmd.AddParametro("@COD_VEND", COD_VEND);
                        // The month comes from the local machine clock at call time, as a
                        // two-digit month, a slash and a four-digit year: seven characters,
                        // matching the size of 7 passed here.
                        cmd.AddParametro("@MES_ANO", System.DateTime.Now.ToString("MM/yyyy"), 7, TamanhoString.String);
                        Segmento.AtribuiDataSet(NomeDataset, (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);

                    }
            }
            catch (Exception ex)
            {
                //Grava Erro de Job
                JobLog jobLog = new JobLog();
                jobLog.ID_JOB = ID_JOB;
                jobLog.TEXTO_LOG = "Get : Erro ao realizar GetMetas. Msg. Orig.: " + ex.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = ID_PDA;
                jobLog.TIPO = "E";
                jobLog.Inserir();
            }

        }



    }
}
