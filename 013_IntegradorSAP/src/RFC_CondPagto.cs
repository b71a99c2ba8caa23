/*
 * Upserts payment conditions from SAP into TCPG, matched by the SAP code in the first field. After
 * the RFC named by the job runs with no inputs, each row of the result table named by
 * PARAMETROADICIONAL holds one pipe-separated text that is split into fields. GetCondPagto decides
 * between update and insert. Both calls receive the same field list converted by the Validar
 * helpers, and an insert also gets a new COD_PAGTO from MaxCodTabela. Per-row errors, whole-call
 * errors and an empty table all end up as JobLog rows.
 */
using System;
using SAP.Middleware.Connector;
using System.Data.SqlClient;
using CSB;

namespace Integrador_SAP
{
    public class RFC_CondPagto
    {
        public static void Read_TableCONDPAGTO(int ID_JOB, String COMANDOEXECUCAO, String PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            try
            {
                //instanciar o servidor RFC
                RfcDestination rfcDest = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RfcRepository rfcRep = rfcDest.Repository;

                //carregar a função
                IRfcFunction ExecutaRFC = rfcRep.CreateFunction(COMANDOEXECUCAO.Trim());

                //variavel auxiliar verificar a existencia de receive table              
                string idtabela = "0";

                //executa comando
                ExecutaRFC.Invoke(rfcDest);

                //recebendo os valores
                IRfcTable tbl = ExecutaRFC.GetTable(PARAMETROADICIONAL);

                // An empty table logs an alert and leaves TCPG unchanged.
                if (tbl.RowCount > 0)
                {
                    using (CAD_MSSQL.Conexao dbconexao = new CAD_MSSQL.Conexao())
                    {
                        foreach (IRfcStructure row in tbl)
                        {
                            String itens = row.GetValue(0).ToString();
                            // The row needs at least ten fields, indexes 0 to 9. With fewer, the
                            // aux access throws inside the update or insert try, and only that row
                            // is logged.
                            string[] aux = itens.Split('|');

                            // This lookup sits outside the per-row try, so an exception here ends
                            // the loop via the outer catch. The code reads a blank or all-space
                            // result as not found; any other string selects the update.
                            idtabela = BrireZa.Sistema.CondPagto.GetCondPagto(ID_JOB, 1, aux[0].ToString());//(seleciona a condição de pagamento pelo codigo que vem do sap)

                            if (idtabela.Trim() != "")
                            {//Se existe atualiza a condição de pagamento
                                try
                                {
                                    // This field mapping is shared with the insert below: 1, 3, 4,
                                    // 8 and 9 go through TrataCampoStringRFC, 2 and 5 through
                                    // TrataCampoDoubleRFC, and 6 through TrataCampoIntRFC. For
                                    // "030|a|0|b|c|2.5|30|x|d|e", the "x" at index 7 is the only
                                    // field not passed.
                                    BrireZa.Sistema.CondPagto.UpdateCondPagto(ID_JOB, 1, aux[0].ToString(),  Validar.TrataCampoStringRFC(aux[1].ToString()),
                                                                                                                                    Validar.TrataCampoDoubleRFC(aux[2].ToString()),
                                                                                                                                    Validar.TrataCampoStringRFC(aux[3].ToString()),
                                                                                                                                    Validar.TrataCampoStringRFC(aux[4].ToString()),
                                                                                                                                    Validar.TrataCampoDoubleRFC(aux[5].ToString()),
                                                                                                                                    Validar.TrataCampoIntRFC(aux[6].ToString()),
                                                                                                                                    Validar.TrataCampoStringRFC(aux[8].ToString()),
                                                                                                                                    Validar.TrataCampoStringRFC(aux[9].ToString()));
                                }
                                catch (Exception ex)
                                {
                                    BrireZa.Servico.JobLog JobLog = new BrireZa.Servico.JobLog();
                                    JobLog.ID_JOB = ID_JOB;
                                    // The message carries the SAP code from aux[0], so a failed
                                    // row can be traced back to its SAP record.
                                    JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao atualizar Cond. Pagto. " + aux[0].ToString() + " : " + ex.Message.ToString();
                                    JobLog.TEMPO_DURACAO = "0";
                                    JobLog.ID_PDA = "0";
                                    JobLog.TIPO = "E";
                                    JobLog.Inserir();
                                }
                            }
                            else { //se nao existe faz insert na condição de pagamento
                                try
                                {
                                    // The new key is MaxCodTabela's result for TCPG.COD_PAGTO,
                                    // fetched again for each inserted row. aux[0] goes in
                                    // unconverted, unlike the fields after it.
                                    BrireZa.Sistema.CondPagto.InsertCondPagto(ID_JOB, 1, CAD_MSSQL.ConsultaDB.MaxCodTabela("TCPG", "COD_PAGTO"), aux[0].ToString(),
                                                                                                                                                 Validar.TrataCampoStringRFC(aux[1].ToString()),
                                                                                                                                                  Validar.TrataCampoDoubleRFC(aux[2].ToString()),
                                                                                                                                                  Validar.TrataCampoStringRFC(aux[3].ToString()),
                                                                                                                                                  Validar.TrataCampoStringRFC(aux[4].ToString()),
                                                                                                                                                  Validar.TrataCampoDoubleRFC(aux[5].ToString()),
                                                                                                                                                  Validar.TrataCampoIntRFC(aux[6].ToString()),
                                                                                                                                                  Validar.TrataCampoStringRFC(aux[8].ToString()),
                                                                                                                                                  Validar.TrataCampoStringRFC(aux[9].ToString()));
                                }
                                catch (Exception ex)
                                {
                                    BrireZa.Servico.JobLog JobLog = new BrireZa.Servico.JobLog();
                                    JobLog.ID_JOB = ID_JOB;
                                    JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Cond. Pagto. " + aux[0].ToString() + " : " + ex.Message.ToString();
                                    JobLog.TEMPO_DURACAO = "0";
                                    JobLog.ID_PDA = "0";
                                    JobLog.TIPO = "E";
                                    JobLog.Inserir();
                                }
                            }
                        }
                    }
                }
                else
                {

                    BrireZa.Servico.JobLog JobLog = new BrireZa.Servico.JobLog();
                    JobLog.ID_JOB = ID_JOB;
                    JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    JobLog.TEMPO_DURACAO = "0";
                    JobLog.ID_PDA = "0";
                    JobLog.TIPO = "A";
                    JobLog.Inserir();
                }
            }
            catch (Exception ex)
            {

                // Catches destination, function creation, invocation and table-read failures as
                // well as lookup failures; rows after the failing one are not processed.
                BrireZa.Servico.JobLog JobLog = new BrireZa.Servico.JobLog();
                JobLog.ID_JOB = ID_JOB;
                JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable condpagto sapnco () : " + ex.Message.ToString();
                JobLog.TEMPO_DURACAO = "0";
                JobLog.ID_PDA = "0";
                JobLog.TIPO = "E";
                JobLog.Inserir();
            }
        }
    }
}
