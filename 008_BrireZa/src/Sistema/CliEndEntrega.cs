/*
 * Fetches customers' delivery addresses for one company and device from
 * PRC_AFVC_CONSCLIENTE_ENDERECO_ENTREGA and writes them into the outgoing XML writer under the
 * name CliEndEntrega.
 */
using System;
using CAD_MSSQL;
using System.Xml;
using BrireZa.Servico;
using CSB;

namespace BrireZa.Sistema
{
    public class CliEndEntrega
    {
        public static void GetCliEndEntrega(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao conexaoDB = new Conexao())
                {
                    Comando car = new Comando(conexaoDB, "PRC_AFVC_CONSCLIENTE_ENDERECO_ENTREGA");
                    car.AddParametro("@PCOD_EMP", COD_EMP);
                    car.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Valor8);
                    
                    Segmento.AtribuiDataSet("CliEndEntrega", (System.Data.DataSet)car.ExecutaStoredProc(ReturnType.RecordSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                // Gerar LOG de erro no Job de Integração
                JobLog joblog = new JobLog();
                // Errors are only logged to the job, not rethrown, so the caller carries on; the
                // log text refers to GetClientes.
                joblog.ID_JOB = ID_JOB;

                joblog.TEXTO_LOG = "Get : Erro ao realizar GetClientes. Msg. Orig.: " + ex.Message.ToString();
                joblog.TEMPO_DURACAO = "0";
                joblog.ID_PDA = ID_PDA;
                joblog.TIPO = "E";
                joblog.Inserir();
            }
        }
    }
}
