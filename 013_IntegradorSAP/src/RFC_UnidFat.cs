/*
 * Reads billing units from SAP over RFC, where each result row carries a single '|'-delimited line
 * in its first field. Each line is split, matched to an existing division by its first part, and
 * passed to Filiais.UpdateUnidFat or Filiais.InsertUnidFat. Per-row errors are logged and skipped,
 * an empty result logs an alert, and any other failure logs one error.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using SAP.Middleware.Connector;
using CSB;
using BrireZa;
using BrireZa.Sistema;
using BrireZa.Servico;
using CAD_MSSQL;

namespace Integrador_SAP
{
    public class RFC_UnidFat
    {
        public static void Read_TableUNIDFAT(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            try
            {
                //Função para consultar as unidades de faturamento do SAP

                //Declaração de variáveis e instancias utilizadas no método
                RfcDestination destType = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RfcRepository repo = destType.Repository;
                IRfcFunction rfcFunction = repo.CreateFunction(COMANDOEXECUCAO.Trim());
                rfcFunction.Invoke(destType);

                //Busca dados na RFC e coloca eles dentro da tabela
                IRfcTable UnidFat = rfcFunction.GetTable(PARAMETROADICIONAL);

                //Assim e feito a leitura
                if (UnidFat.RowCount > 0)
                {
                    using (Conexao cx = new Conexao())
                    {
                        foreach (IRfcStructure row in UnidFat)
                        {
                            // Only field 0 of each row is read; splitting on '|' turns 'A|B|C'
                            // into three parts. Parts 0 to 8 are used below, so a line needs at
                            // least nine parts.
                            string tLINHA = row.GetValue(0).ToString();
                            string[] tENDERECO = tLINHA.Split('|');

                            // The company is fixed at 1; a positive code means the division exists
                            // and is updated, and any other value sends the line to insert.
                            if (BrireZa.Sistema.Filiais.RetornaCodFilialUp(ID_JOB, 1, tENDERECO[0].ToString()) > 0)
                            {
                                try
                                {
                                    // Part 0 is converted to an int here, while the insert path
                                    // passes it as text. Parts 3 and 4 go through the int and
                                    // double converters in both paths.
                                    BrireZa.Sistema.Filiais.UpdateUnidFat(
                                        ID_JOB,
                                        1,
                                        Validar.TrataCampoIntRFC(tENDERECO[0].ToString()),	// Código Filial/Div-SAP/Cliente-SAP
                                        tENDERECO[7].ToString(),
                                        tENDERECO[2].ToString(),
                                        Validar.TrataCampoIntRFC(tENDERECO[3].ToString()),
                                        Validar.TrataCampoDoubleRFC(tENDERECO[4].ToString()),
                                        tENDERECO[5].ToString(),
                                        tENDERECO[8].ToString(),
                                        tENDERECO[1].ToString(),
                                        tENDERECO[6].ToString());
                                }
                                catch (Exception ex)
                                {
                                    JobLog JL = new JobLog();
                                    JL.ID_JOB = ID_JOB;
                                    // The error text names part 3 of the line rather than the
                                    // division code in part 0.
                                    JL.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao atualizar Unidade de Faturamento " + tENDERECO[3].ToString() + " : " + ex.Message.ToString();
                                    JL.TEMPO_DURACAO = "0";
                                    JL.ID_PDA = "0";
                                    JL.TIPO = "E";
                                    JL.Inserir();
                                }
                            }
                            else
                            {
                                try
                                {
                                    // This call takes part 7 before the new division code and part
                                    // 0, unlike the update call; match each argument list to its
                                    // own method's signature. The new code is the value
                                    // MaxCodTabela returns for TDIVISAO.COD_DIV.
                                    BrireZa.Sistema.Filiais.InsertUnidFat(ID_JOB,
                                        1,
                                        tENDERECO[7].ToString(),
                                        CAD_MSSQL.ConsultaDB.MaxCodTabela("TDIVISAO", "COD_DIV"),
                                         tENDERECO[0].ToString(),
                                        tENDERECO[2].ToString(),
                                        Validar.TrataCampoIntRFC(tENDERECO[3].ToString()),
                                        Validar.TrataCampoDoubleRFC(tENDERECO[4].ToString()),
                                        tENDERECO[5].ToString(),
                                        tENDERECO[8].ToString(),
                                        tENDERECO[1].ToString(),
                                        tENDERECO[6].ToString()
                                    );
                                }
                                catch (Exception ex)
                                {
                                    JobLog JL = new JobLog();
                                    JL.ID_JOB = ID_JOB;
                                    JL.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Unidade de Faturamento " + tENDERECO[3].ToString() + " : " + ex.Message.ToString();
                                    JL.TEMPO_DURACAO = "0";
                                    JL.ID_PDA = "0";
                                    JL.TIPO = "E";
                                    JL.Inserir();
                                }
                            }
                        }
                    }
                }
                else
                {
                    // An empty result logs an alert (TIPO A) and nothing is written.
                    JobLog JL = new JobLog();
                    JL.ID_JOB = ID_JOB;
                    JL.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " Alerta - Retorno da RFC sem Dados!";
                    JL.TEMPO_DURACAO = "0";
                    JL.ID_PDA = "0";
                    JL.TIPO = "A";
                    JL.Inserir();
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the per-row try blocks, such as the RFC call or the
                // division lookup for a line. It logs one error and ends the run.
                JobLog JL = new JobLog();
                JL.ID_JOB = ID_JOB;
                JL.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable Unidades de Faturamento sapnco () : " + ex.Message.ToString();
                JL.TEMPO_DURACAO = "0";
                JL.ID_PDA = "0";
                JL.TIPO = "E";
                JL.Inserir();
            }
        }
    }
}
