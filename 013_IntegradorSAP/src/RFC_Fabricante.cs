/*
 * Imports manufacturers from an SAP function into CE_FABRICANTE. Each returned row is one
 * pipe-delimited string whose first field is the manufacturer's integration code and whose second
 * is its description. An existing record is found by that code and its description updated;
 * otherwise a new record is inserted with a code from ConsultaDB.MaxCodTabela and fixed flag
 * values. Row failures are logged with a stage number and skipped, and any other failure is logged
 * once.
 */
namespace Integrador_SAP
{
    using BrireZa.Servico;
    using CSB;
    using SAP.Middleware.Connector;
    using System;

    public class RFC_Fabricante
    {
        public static void Read_TableFABRICANTE(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            try
            {
                RfcDestination destination = RfcDestinationManager.GetDestination(ID_JOB.ToString());

                RfcRepository repos = destination.Repository;

                IRfcFunction function = repos.CreateFunction(COMANDOEXECUCAO.Trim());

                // The function is called with no input parameters set, and the whole return table
                // is read afterward.
                function.Invoke(destination);

                //alimenta tabela
                IRfcTable table = function.GetTable(PARAMETROADICIONAL);

                if(table.RowCount > 0)
                {
                    // Created outside a using block, so the finally below is what disposes it once
                    // all rows have been handled.
                    CAD_MSSQL.Conexao cDB = new CAD_MSSQL.Conexao();
                    int contRet = 0;

                    try
                    {
                        foreach (IRfcStructure lin in table)
                        {
                            try
                            {
                                // contRet records how far the current row got, for the error log:
                                // 1 means reading, 2 means after the split, 3 means the insert
                                // path and 4 means the update path. For example, a row with no "|"
                                // fails at Campos[1] and is logged as registro(3) or registro(4).
                                contRet = 1;
                                string Linha = lin.GetValue(0).ToString();

                                //SPLIT do campo enviado para as colunas
                                string[] Campos = Linha.Split('|');
                                contRet = 2;

                                // The existence check uses the raw first field. The parameters
                                // below pass the value after TrataCampoStringRFC.
                                bool bExisteReg = CAD_MSSQL.ConsultaDB.ConsRegExistente("1", "CE_FABRICANTE", "COD_FABRIC", "COD_FABRIC_INTEGRACAO", Campos[0].ToString());
                                CAD_MSSQL.Comando excQry;
                                if (bExisteReg == false)
                                {
                                    contRet = 3;
                                    // The description is cut to its first 30 characters, with null
                                    // stored as '', so a 45-character name keeps only 30. New rows
                                    // are enabled for purchasing and disabled for the three named
                                    // integrations.
                                    excQry = new CAD_MSSQL.Comando(cDB, @"INSERT INTO CE_FABRICANTE (COD_EMP, COD_FABRIC, DESCRICAO, HAB_PARA_COMPRAS, HAB_PARA_INTG_ACCERA, HAB_PARA_INTG_GENEXIS, HAB_INT_SELMI, COD_FABRIC_INTEGRACAO) VALUES(@PCOD_EMP, @PCOD_FABRIC, SUBSTRING(ISNULL(@PDESCRICAO,''),1,30), 'S', 'N', 'N', 'N', @PCOD_FABRIC_INTEGRACAO)");
                                    excQry.AddParametro("@PCOD_FABRIC", CAD_MSSQL.ConsultaDB.MaxCodTabela("CE_FABRICANTE", "COD_FABRIC"));
                                }
                                else
                                {
                                    contRet = 4;
                                    excQry = new CAD_MSSQL.Comando(cDB, @"UPDATE CE_FABRICANTE SET DESCRICAO = SUBSTRING(ISNULL(@PDESCRICAO,''),1,30) WHERE COD_EMP = @PCOD_EMP AND COD_FABRIC_INTEGRACAO = @PCOD_FABRIC_INTEGRACAO");
                                }
                                // These parameters are added after the branch because both
                                // statements use them. The company is always 1, for inserts and
                                // updates alike.
                                excQry.AddParametro("@PCOD_EMP", 1);
                                excQry.AddParametro("@PCOD_FABRIC_INTEGRACAO", Validar.TrataCampoStringRFC(Campos[0].ToString()), 10);
                                excQry.AddParametro("@PDESCRICAO", Validar.TrataCampoStringRFC(Campos[1].ToString()), 100);
                                excQry.ExecutaNonQuery();
                            }
                            catch (Exception exc1)
                            {
                                #region Log

                                JobLog log = new JobLog();
                                log.ID_JOB = ID_JOB;
                                log.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao processar registro(" + contRet.ToString() + ") de Fabricante: " + exc1.Message.ToString();
                                log.TEMPO_DURACAO = "0";
                                log.ID_PDA = "0";
                                log.TIPO = "E";
                                log.Inserir();

                                #endregion
                            }
                        }
                    }
                    finally
                    {
                        if (cDB != null)
                            cDB.Dispose();
                    }
                }
                else
                {
                    #region Log

                    // An empty result is logged as an alert and no database connection is opened.
                    JobLog log = new JobLog();
                    log.ID_JOB = ID_JOB;
                    log.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    log.TEMPO_DURACAO = "0";
                    log.ID_PDA = "0";
                    log.TIPO = "A";
                    log.Inserir();

                    #endregion
                }
            }
            catch (Exception exc)
            {
                #region Log

                // Failures in the destination lookup, the RFC call or the table fetch end the run
                // here, and the message names the table that was requested.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable " + PARAMETROADICIONAL + " sapnco () : " + exc.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = "0";
                log.TIPO = "E";
                log.Inserir();

                #endregion
            }
        }
    }
}
