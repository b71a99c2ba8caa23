/*
 * Pulls a table from SAP over RFC and stores each row through VerbaComercial.InsertFlex_Vendedor.
 * The RFC destination is looked up by the job id as text. The function named by COMANDOEXECUCAO is
 * invoked without setting any inputs, and the output table named by PARAMETROADICIONAL is read.
 * Each row's first field is a pipe-delimited string whose first two parts become an integer and a
 * double. Failures on a single row are logged and skipped, an empty table logs an "A" alert, and
 * any other failure logs an "E" entry.
 */
using System;
using BrireZa.Servico;
using CSB;
using SAP.Middleware.Connector;

namespace Integrador_SAP
{
    public class RFC_Flex_Vendedor
    {
        public static void Read_TableFLEX_VENDEDOR(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            //------------------------------------------------------------------
            // Leitura de array no SEP.
            //------------------------------------------------------------------
            try
            {
                // The destination name is the job id as text; if no destination resolves under
                // that name, the outer catch logs the error and nothing is inserted.
                RfcDestination _rfcDest = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RfcRepository _rfcrep = _rfcDest.Repository;
                IRfcFunction _rfcfunc = _rfcrep.CreateFunction(COMANDOEXECUCAO.Trim());
                _rfcfunc.Invoke(_rfcDest);

                IRfcTable FLEX_VENDEDOR = _rfcfunc.GetTable(PARAMETROADICIONAL);

                // An empty result is not treated as an error: it is logged as an alert (TIPO "A")
                // and no insert is attempted.
                if (FLEX_VENDEDOR.RowCount > 0)
                {
                    using (CAD_MSSQL.Conexao ConexaoBD = new CAD_MSSQL.Conexao())
                    {
                        foreach (IRfcStructure entrada in FLEX_VENDEDOR)
                        {
                            string ValorColuna = entrada.GetValue(0).ToString();
                            // Example: "123|4.5" splits into "123" and "4.5", which go through
                            // TrataCampoIntRFC and TrataCampoDoubleRFC. A value with no pipe
                            // yields one part, so Valores[1] throws and the per-row catch handles
                            // it.
                            string[] Valores = ValorColuna.Split('|');
                            try
                            {                               
                                BrireZa.Sistema.VerbaComercial.InsertFlex_Vendedor(ID_JOB
                                                                                       , CSB.Validar.TrataCampoIntRFC(Valores[0].ToString())
                                                                                       , CSB.Validar.TrataCampoDoubleRFC(Valores[1].ToString()));
                            }
                            catch (Exception e)
                            {
                                // The first part identifies the failed row in the log, and the
                                // loop continues with the next row.
                                JobLog JobLog = new JobLog();
                                JobLog.ID_JOB = ID_JOB;
                                JobLog.TEXTO_LOG =
                                        "RFC : " + COMANDOEXECUCAO + " " +
                                        "ERRO ao incluir Flex_Vendedor " + Valores[0].ToString() + " : " +
                                        e.Message.ToString();
                                JobLog.TEMPO_DURACAO = "0";
                                JobLog.ID_PDA = "0";
                                JobLog.TIPO = "E";
                                JobLog.Inserir();
                            }
                        }
                    }
                }
                else
                {
                    JobLog JobLog = new JobLog();
                    JobLog.ID_JOB = ID_JOB;
                    JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " " +
                                       "ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    JobLog.TEMPO_DURACAO = "0";
                    JobLog.ID_PDA = "0";
                    JobLog.TIPO = "A";
                    JobLog.Inserir();
                }
            }
            catch (Exception e)
            {
                // Covers destination lookup, function creation, invocation and table reading; if
                // any of these fails, no rows are processed.
                JobLog JobLog = new JobLog();
                JobLog.ID_JOB = ID_JOB;
                JobLog.TEXTO_LOG =
                        "RFC : " + COMANDOEXECUCAO + " " +
                        "ERRO - Método .readtable flex_vendedor sapnco () : " +
                        e.Message.ToString();
                JobLog.TEMPO_DURACAO = "0";
                JobLog.ID_PDA = "0";
                JobLog.TIPO = "E";
                JobLog.Inserir();
            }
        }
    }
}
