/*
 * Replaces the locally stored commercial contracts with the rows returned by an SAP RFC. After
 * invoking the function named by COMANDOEXECUCAO and reading the table named by
 * PARAMETROADICIONAL, it calls ContratoComercial.DeleteContratoComercial for the job. It then
 * inserts one contract per returned row, built from a pipe-separated string in the row's first
 * field. The delete runs only when the table has rows, so an empty result leaves stored data in
 * place and is logged as an alert. No transaction is begun here, so each insert stands alone, and
 * a failed row is only logged.
 */
using System;
using System.Data;


using CAD_MSSQL;
using BrireZa.Servico;
using BrireZa.Sistema;
using SAP.Middleware.Connector;

namespace Integrador_SAP
{
   public class RFC_ContratoComercial
    {
        public static  void Read_TableCONTRATOCOMERCIAL(int ID_JOB, string COMANDOEXECUCAO,
                                                string PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            try
            {
                //Nova Rfc_Function 
                RfcDestination rfcDestination = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RfcRepository rfcRep = rfcDestination.Repository;
                // Same lookup rules as the commission RFC: the destination is named by the job
                // number, and no import parameters are set before Invoke.
                IRfcFunction rfcFunction = rfcRep.CreateFunction(COMANDOEXECUCAO.Trim());
                rfcFunction.Invoke(rfcDestination);
                IRfcTable ItTable = rfcFunction.GetTable(PARAMETROADICIONAL); // IT_TABLE

               
                // The delete below runs only when SAP returned rows.
                if (ItTable.RowCount > 0)
                {
                    //Opção Deleta tudo que estiver no BD
                    using (Conexao conn = new Conexao())
                    {
                        // Covers the delete and the reading of each row's first field. A failure
                        // in either ends the loop, and rows already inserted are kept.
                        try
                        {
                            //Exclui Versao Integração
                            ContratoComercial.DeleteContratoComercial(ID_JOB);

                            //Percorre Registros da IT_TABLE no JCo 
                            foreach (IRfcStructure LitTable in ItTable)
                            {
                                string TA_TABELA = LitTable.GetValue(0).ToString();
                                
                                //Atualiza Campos do Objeto ja com Tratameto Recebido do SAP
                                string[] ArrayValor = TA_TABELA.Split('|');

                                // Each row needs at least four parts; with fewer, indexing throws
                                // inside this try, so that row is logged and skipped while the
                                // loop goes on. Part 0 is passed as it is, without
                                // TrataCampoStringRFC. The material argument is the same fixed
                                // literal for every row, and parts 1 to 3 go through the date and
                                // double handlers; for example, "C1|d1|d2|5" gives four parts and
                                // one insert.
                                try
                                {
                                    //Insere Contrato Comercial
                                    ContratoComercial.InsertContratoComercial(ID_JOB, 1,
                                                                                ArrayValor[0].ToString(),   //IdentificadorContrato
                                                                                "00000000",                 //IdentificadorMaterial
                                                                                CSB.Validar.TrataCampoDataRFC(ArrayValor[1].ToString()),     //DataInicioVigencia 
                                                                                CSB.Validar.TrataCampoDataRFC(ArrayValor[2].ToString()),     //DataFimVigencia
                                                                                CSB.Validar.TrataCampoDoubleRFC(ArrayValor[3].ToString())    //ValorComissao 
                                                                                );
                                }
                                catch (Exception fx_Excp)
                                {
                                    // Logged with type "E", after which the loop continues with
                                    // the next row.
                                    BrireZa.Servico.JobLog ErroLog = new BrireZa.Servico.JobLog();
                                    ErroLog.ID_JOB = ID_JOB;
                                    ErroLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Contrato Comercial : " + fx_Excp.Message.ToString();
                                    ErroLog.TEMPO_DURACAO = "0";
                                    ErroLog.ID_PDA = "0";
                                    ErroLog.TIPO = "E";
                                    ErroLog.Inserir();
                                }

                            }
                        }
                        catch (Exception fx_Excp)
                        {
                            // Written with type "E" and an exclusion message, whichever of the
                            // guarded steps failed.
                            BrireZa.Servico.JobLog ErroLog = new BrireZa.Servico.JobLog();
                            ErroLog.ID_JOB = ID_JOB;
                            ErroLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao excluir Contrato Comercial : " + fx_Excp.Message.ToString();
                            ErroLog.TEMPO_DURACAO = "0";
                            ErroLog.ID_PDA = "0";
                            ErroLog.TIPO = "E";
                            ErroLog.Inserir();
                        }

                    }
                }
                else
                {
                    // Alert type "A": nothing was deleted or inserted.
                    BrireZa.Servico.JobLog ErroLog = new BrireZa.Servico.JobLog();
                    ErroLog.ID_JOB = ID_JOB;
                    ErroLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    ErroLog.TEMPO_DURACAO = "0";
                    ErroLog.ID_PDA = "0";
                    ErroLog.TIPO = "A";
                    ErroLog.Inserir();
                }
            }
            catch (Exception fx_Excp)
            {
                // Catches failures of the destination lookup, the invoke and the table read, as
                // well as any exception thrown while the inner catches write their logs.
                BrireZa.Servico.JobLog ErroLog = new BrireZa.Servico.JobLog();
                ErroLog.ID_JOB = ID_JOB;
                ErroLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable contrato sapnco () : " + fx_Excp.Message.ToString();
                ErroLog.TEMPO_DURACAO = "0";
                ErroLog.ID_PDA = "0";
                ErroLog.TIPO = "E";
                ErroLog.Inserir();
            }
        }
    }
}
