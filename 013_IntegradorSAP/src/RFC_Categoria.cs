/*
 * Brings category classes from SAP into CE_CLASSES as an upsert keyed by the SAP code. The RFC
 * named by the job runs with no inputs, and the table named by PARAMETROADICIONAL is read. Each
 * row carries one pipe-separated text: its first field is the SAP code and its second is passed
 * along with it. The code is looked up in COD_CLASSES_INTEGRACAO. The class is updated when found,
 * or inserted under a key from MaxCodTabela otherwise. Row failures and an empty table are
 * recorded in JobLog instead of being thrown.
 */
using System;
using SAP.Middleware.Connector;
using System.Data.SqlClient;

namespace Integrador_SAP
{
    public class RFC_Categoria
    {
        public static void Read_TableCATEGORIA(int ID_JOB, String COMANDOEXECUCAO, String PARAMETROADICIONAL, SAPConnect SAPCON)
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

                // An empty result table only logs an alert; nothing in CE_CLASSES is touched.
                if (tbl.RowCount > 0)
                {
                    using (CAD_MSSQL.Conexao dbconexao = new CAD_MSSQL.Conexao())
                    {
                        foreach (IRfcStructure row in tbl)
                        {
                            String itens = row.GetValue(0).ToString();
                            // Example: "0012|Limpeza" splits into aux[0]="0012" and
                            // aux[1]="Limpeza". A row with no pipe yields only aux[0], so aux[1]
                            // throws inside the try below, and that row is logged and skipped.
                            string[] aux = itens.Split('|');

                            // This lookup sits outside the per-row try, so an exception here ends
                            // the whole loop through the outer catch. The code treats a result of
                            // "0" as not found.
                            idtabela = CAD_MSSQL.ConsultaDB.RetornaCodUP("1", "CE_CLASSES", "COD_CLASSES", "COD_CLASSES_INTEGRACAO", aux[0].ToString());//(seleciona a classe de categoria pelo codigo que vem do sap)

                            if (idtabela != "0")
                            {//Se existe atualiza a classe de categoria
                                try
                                {
                                    // idtabela is parsed back to int as the key of the existing
                                    // class; aux[0] and aux[1] are written again exactly as split.
                                    BrireZa.Sistema.Classes.UpdateClasses(ID_JOB, 1, Int32.Parse(idtabela), aux[0].ToString(), aux[1].ToString());
                                }
                                catch (Exception ex)
                                {
                                    BrireZa.Servico.JobLog JobLog = new BrireZa.Servico.JobLog();
                                    JobLog.ID_JOB = ID_JOB;
                                    // The message reads aux[3] when the row has four fields,
                                    // otherwise the SAP code in aux[0].
                                    JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao atualizar Categoria(classes) " + (aux.Length > 3 ? aux[3] : aux[0]).ToString() + " : " + ex.Message.ToString();
                                    JobLog.TEMPO_DURACAO = "0";
                                    JobLog.ID_PDA = "0";
                                    JobLog.TIPO = "E";
                                    JobLog.Inserir();
                                }
                            }
                            else
                            { //se nao existe faz insert na classes
                                try
                                {
                                    // The new key is MaxCodTabela's result for
                                    // CE_CLASSES.COD_CLASSES, evaluated anew for each inserted
                                    // row.
                                    BrireZa.Sistema.Classes.InsertClasses(ID_JOB, 1, CAD_MSSQL.ConsultaDB.MaxCodTabela("CE_CLASSES", "COD_CLASSES"), aux[0].ToString(), aux[1].ToString());
                                }
                                catch (Exception ex)
                                {
                                    BrireZa.Servico.JobLog JobLog = new BrireZa.Servico.JobLog();
                                    JobLog.ID_JOB = ID_JOB;
                                    JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Categoria(classes) " + (aux.Length > 3 ? aux[3] : aux[0]).ToString() + " : " + ex.Message.ToString();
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
                // Catches failures of destination lookup, function creation, invocation, table
                // read and the class lookup; rows after the failing one are not processed.
                BrireZa.Servico.JobLog JobLog = new BrireZa.Servico.JobLog();
                JobLog.ID_JOB = ID_JOB;
                JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable categoria sapnco () : " + ex.Message.ToString();
                JobLog.TEMPO_DURACAO = "0";
                JobLog.ID_PDA = "0";
                JobLog.TIPO = "E";
                JobLog.Inserir();
            }
        }
    }
}
