/*
 * Replaces the stored tax sequence rows with the rows returned by an SAP function. The function
 * named by COMANDOEXECUCAO is called on the destination registered under the job id, and the table
 * named by PARAMETROADICIONAL is read. If that table has rows, DeletaSequenciaImpostos runs once,
 * and then each pipe-separated row is split and inserted. Insert failures are logged per row, a
 * delete failure is logged and skips the inserts, and an empty result only writes an alert.
 */
using System;
using BrireZa;
using CAD_MSSQL;

namespace Integrador_SAP
{
    public class RFC_SequenciaImpostos
    {
        public static void Read_TableSEQUENCIAIMPOSTOS(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            try
            {

                SAP.Middleware.Connector.RfcDestination rfcDestination = SAP.Middleware.Connector.RfcDestinationManager.GetDestination(ID_JOB.ToString());

                SAP.Middleware.Connector.RfcRepository rfcRepository = rfcDestination.Repository;
                SAP.Middleware.Connector.IRfcFunction rfcFunction = rfcRepository.CreateFunction(COMANDOEXECUCAO.Trim());
                rfcFunction.Invoke(rfcDestination);

                //PARAMETROADICIONAL sera o identificador de cada tabela que a RFC irá retornar.... ex.: tabela = T_TABELAS
                SAP.Middleware.Connector.IRfcTable TabelaReadTable = rfcFunction.GetTable(PARAMETROADICIONAL);
                
                // Only a non-empty result reaches the delete. An empty table logs an alert and
                // leaves the stored rows untouched.
                if (TabelaReadTable.RowCount > 0)
                {
                    Conexao TransacDB = new Conexao();
                    try
                    {
                        // Runs once, before any insert. If it throws, the catch below logs an
                        // exclusion error and no row is inserted.
                        BrireZa.Sistema.Impostos.DeletaSequenciaImpostos(ID_JOB);

                        string linhaTabelSAP;
                        string[] ArrayValoresPorColuna;

                         //COD_IBPT_INTEGRACAO|CODIGO|SEQUENCIA|DESCRICAO
                        foreach (SAP.Middleware.Connector.IRfcStructure linhaTab in TabelaReadTable)
                        {
                            try
                            {
                                // The four fields are passed as the raw split strings. A row with
                                // fewer than four fields throws at the array index, and only that
                                // row is logged and skipped.
                                linhaTabelSAP = linhaTab.GetValue(0).ToString();
                                ArrayValoresPorColuna = linhaTabelSAP.Split('|');

                                BrireZa.Sistema.Impostos.InsertSequenciaImpostos(ID_JOB, ArrayValoresPorColuna[0].ToString(), ArrayValoresPorColuna[1].ToString(), ArrayValoresPorColuna[2].ToString(), ArrayValoresPorColuna[3].ToString());
                            }
                            catch (Exception ex)
                            {
                                BrireZa.Servico.JobLog ObjJOB = new BrireZa.Servico.JobLog();
                                ObjJOB.ID_JOB = ID_JOB;
                                ObjJOB.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Sequência Impostos : " + ex.Message.ToString();
                                ObjJOB.TEMPO_DURACAO = "0";
                                ObjJOB.ID_PDA = "0";
                                ObjJOB.TIPO = "E";
                                ObjJOB.Inserir();
                            }
                        }//fim foreach
                    }
                    catch (Exception ex)
                    {
                        BrireZa.Servico.JobLog ObjJOB = new BrireZa.Servico.JobLog();
                        ObjJOB.ID_JOB = ID_JOB;
                        ObjJOB.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao excluir Sequência Impostos : " + ex.Message.ToString();
                        ObjJOB.TEMPO_DURACAO = "0";
                        ObjJOB.ID_PDA = "0";
                        ObjJOB.TIPO = "E";
                        ObjJOB.Inserir();
                    }
                    finally
                    {
                        TransacDB.Dispose();
                    }
                    
                }
                else
                {
                    BrireZa.Servico.JobLog ObjJOB = new BrireZa.Servico.JobLog();
                    ObjJOB.ID_JOB = ID_JOB;
                    ObjJOB.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    ObjJOB.TEMPO_DURACAO = "0";
                    ObjJOB.ID_PDA = "0";
                    ObjJOB.TIPO = "A";
                    ObjJOB.Inserir();
                }
            }
            catch (Exception ex)
            {
                // Catches failures before the rows are read: the destination lookup, creating or
                // calling the function, or reading the named table.
                BrireZa.Servico.JobLog ObjJOB = new BrireZa.Servico.JobLog();
                ObjJOB.ID_JOB = ID_JOB;
                ObjJOB.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable SequenciaImpostos sapnco () : " + ex.Message.ToString();
                ObjJOB.TEMPO_DURACAO = "0";
                ObjJOB.ID_PDA = "0";
                ObjJOB.TIPO = "E";
                ObjJOB.Inserir();
            }
        }
    }
}
