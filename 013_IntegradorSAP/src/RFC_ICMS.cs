/*
 * Loads ICMS tax rows from an SAP RFC into local storage. The RFC's output table carries one
 * pipe-delimited string per row, and each is split into ten fields for InsertICMS. The flag calls
 * on "NF_PROD_ICMS" with "D" bracket the insert loop. They run only when rows came back:
 * AtualizaImpostoFlagSAP before the first insert, and DeleteImpostoFlagSAP after the last. Errors
 * go to the job log, row by row or for the whole run.
 */
using System;
using SAP.Middleware.Connector;
using CAD_MSSQL;
using BrireZa;

namespace Integrador_SAP
{
    public class RFC_ICMS
    {
        public static void Read_TableICMS(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            try
            {

                string[] strRetorno;

                RfcDestination RFCConnect;
                RfcRepository RFCRepos;


                IRfcFunction InboFunction;
                IRfcTable InboParameter;

                RFCConnect = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RFCRepos = RFCConnect.Repository;

                InboFunction = RFCRepos.CreateFunction(COMANDOEXECUCAO.Trim());
                InboFunction.Invoke(RFCConnect);

                InboParameter = InboFunction.GetTable(PARAMETROADICIONAL);

                if (InboParameter.RowCount > 0)
                {
                    // This call happens before any insert and only when the table has rows. An
                    // empty RFC result leaves the flag calls untouched and only logs an alert.
                    BrireZa.Sistema.Impostos.AtualizaImpostoFlagSAP(ID_JOB,"NF_PROD_ICMS","D");

                    using (Conexao ObjTrans = new Conexao())
                    {
                        foreach (IRfcStructure oLinha in InboParameter)
                        {
                            // Column 0 holds the whole record. Splitting on '|' gives fields 0 to
                            // 9, which are passed in order.
                            string strLinha = oLinha.GetValue(0).ToString();

                            strRetorno = strLinha.Split('|');

                            try
                            {
                                // Fields 0 to 5 are passed as text, 6 and 7 go through the date
                                // parser, and 8 and 9 through the double parser. A row with fewer
                                // than ten fields throws IndexOutOfRange here, which is caught and
                                // logged for that row only.
                                BrireZa.Sistema.Impostos.InsertICMS(ID_JOB,
                                                           strRetorno[0].ToString(),
                                                           strRetorno[1].ToString(),
                                                           strRetorno[2].ToString(),
                                                           strRetorno[3].ToString(),
                                                           strRetorno[4].ToString(),
                                                           strRetorno[5].ToString(),
                                                           CSB.Validar.TrataCampoDataRFC(strRetorno[6].ToString()),
                                                           CSB.Validar.TrataCampoDataRFC(strRetorno[7].ToString()),
                                                           CSB.Validar.TrataCampoDoubleRFC(strRetorno[8].ToString()),
                                                           CSB.Validar.TrataCampoDoubleRFC(strRetorno[9].ToString()));
                                
                            }
                            catch (Exception _Excpt)
                            {
                                BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                                _JobLog.ID_JOB = ID_JOB;
                                _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir ICMS : " + _Excpt.Message.ToString();
                                _JobLog.TEMPO_DURACAO = "0";
                                _JobLog.ID_PDA = "0";
                                _JobLog.TIPO = "E";
                                _JobLog.Inserir();
                            }
                        }

                    }
                    // This call runs after the loop even when some inserts failed. It is skipped
                    // when an exception escapes the loop, such as one from GetValue or from the
                    // flag update, because the outer catch takes over.
                    BrireZa.Sistema.Impostos.DeleteImpostoFlagSAP(ID_JOB, "NF_PROD_ICMS", "D");
                }
                else
                {
                    BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                    _JobLog.ID_JOB = ID_JOB;
                    _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    _JobLog.TEMPO_DURACAO = "0";
                    _JobLog.ID_PDA = "0";
                    _JobLog.TIPO = "A";
                    _JobLog.Inserir();
                }


            }

            catch (Exception _Excpt)
            {
                BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                _JobLog.ID_JOB = ID_JOB;
                _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable icms sapnco () : " + _Excpt.Message.ToString();
                _JobLog.TEMPO_DURACAO = "0";
                _JobLog.ID_PDA = "0";
                _JobLog.TIPO = "E";
                _JobLog.Inserir();
            }
        }
    }
}
