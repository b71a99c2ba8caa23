/*
 * Reads product-packaging rows from an SAP function and inserts or updates them in the local
 * product tables. The RFC named by the trimmed command gets the plant from Filiais plus the job's
 * stored parameters, and is then invoked. Its output table, named by PARAMETROADICIONAL, is read
 * by column position. For each row, the unit in column 1 is created if missing, and then
 * GetEmbalagemProdutos decides between update and insert for the pair of columns 0 and 1. Write
 * failures are logged with TIPO "E"; an empty table logs TIPO "A".
 */
#region

using System;
using CAD_MSSQL;
using BrireZa.Sistema;
using BrireZa.Servico;
using SAP.Middleware.Connector;
using BrireZa.Servico.PrcCargaParametros;
using CSB;

#endregion

namespace Integrador_SAP.PDV
{
    public class RFC_ProdutosEmbalagem_PDV
    {
        /// <summary>
        /// ID_JOB names the RFC destination and owns every log entry. pCOD_EMP and pCOD_DIV select
        /// the Filiais record, and pCOD_EMP is also passed when a missing unit is created.
        /// </summary>
        public static void Read_TablePRODUTOSEMBALAGEM(int ID_JOB, int ID_DATASETEXT, string COMANDOEXECUCAO, string PARAMETROADICIONAL,int pCOD_EMP,int pCOD_DIV)
        {
            try
            {
                var dest = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                var repo = dest.Repository;
                // Unlike the FRQ price-list reader, no suffix is removed from the command here;
                // only surrounding whitespace is trimmed.
                var funcao = repo.CreateFunction(COMANDOEXECUCAO.Trim());

                Filiais filial = new Filiais(pCOD_EMP, pCOD_DIV);
                // Only the plant is set here. Any further import values come from
                // AdicionaParamsRFC below, which must run before Invoke.
                funcao.SetValue("P_WERKS", filial.COD_DIV_INTEGRACAO);

                PrcCargaParams objCarga = new PrcCargaParams(ID_JOB, ID_DATASETEXT, COMANDOEXECUCAO);
                objCarga.AdicionaParamsRFC(ID_JOB, funcao);
                
                funcao.Invoke(dest);

                var tabela = funcao.GetTable(PARAMETROADICIONAL);
                // With zero rows, the parameter log and auto-clean below are skipped.
                if (tabela.RowCount > 0)
                {
                    using (Conexao db = new Conexao())
                    {
                        // Columns are read by index, so the field order of the SAP table matters.
                        // For a row (A, CX, 12), unit CX is ensured first, then the pair (A, CX)
                        // is looked up, and the treated 12 is the numeric value written. The unit
                        // check and the lookup sit outside the inner try blocks, so an exception
                        // there stops the remaining rows.
                        foreach (IRfcStructure estrutura in tabela)
                        {

                            #region Seta parametros

                            
                            //Valida se unidade de produto existe antes de criar embalagem
                            if (ConsultaDB.RetornaCodUP("CE_UNIDADES", "COD_UNID", "COD_UNID", estrutura[1].GetString()) == "0")
                                Produtos.InsertUnidProd(ID_JOB, pCOD_EMP, estrutura[1].GetString(), estrutura[1].GetString());

                            // A true result means the pair already exists and is updated; false
                            // means it is inserted.
                            if (Produtos.GetEmbalagemProdutos(ID_JOB,
                                                              1,
                                                              estrutura[0].GetString(), 
                                                              estrutura[1].GetString()))
                            {
                                // The update takes column 2 through TrataCampoDoubleRFC in one
                                // position, with zeros and string.Empty in the rest.
                                try
                                {
                                    //Atualiza registros na Base
                                    Produtos.UpdateEmbalagemProdutos(ID_JOB,
                                                                     1,
                                                                     estrutura[0].GetString(),
                                                                     estrutura[1].GetString(),
                                                                     0,
                                                                     Validar.TrataCampoDoubleRFC(
                                                                         estrutura[2].GetString()),
                                                                     0,
                                                                     0,
                                                                     string.Empty

                                        );
                                }
                                catch (Exception ex)
                                {
                                    // The message names both key columns, so the failing pair can
                                    // be found. The loop then moves on.
                                    JobLog logErro = new JobLog { ID_JOB = ID_JOB };
                                    logErro.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO +
                                                        " ERRO ao atualizar Embalagem de Produto " +
                                                        estrutura[0].GetString() + " - " +
                                                        estrutura[1].GetString() + " : " + ex.Message.ToString();
                                    logErro.TEMPO_DURACAO = "0";
                                    logErro.ID_PDA = "0";
                                    logErro.TIPO = "E";
                                    logErro.Inserir();
                                }
                            }
                            else
                            {
                                // Same argument layout as the update, so switching branches
                                // changes only which call is made.
                                try
                                {
                                    //Insere novos registros
                                    Produtos.InsertEmbalagemProdutos(ID_JOB,
                                                                     1,
                                                                     estrutura[0].GetString(),
                                                                     estrutura[1].GetString(),
                                                                     0,
                                                                     Validar.TrataCampoDoubleRFC(
                                                                         estrutura[2].GetString()),
                                                                     0,
                                                                     0,
                                                                     string.Empty


                                        );
                                }
                                catch (Exception ex)
                                {
                                    // Says "Incluir" instead of "atualizar", so insert failures
                                    // can be told apart from update failures.
                                    JobLog logErro = new JobLog { ID_JOB = ID_JOB };
                                    logErro.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO +
                                                        " ERRO ao Incluir Embalagem de Produto " +
                                                        estrutura[0].GetString() + " - " +
                                                        estrutura[1].GetString() + " : " + ex.Message.ToString();                                       
                                    logErro.TEMPO_DURACAO = "0";
                                    logErro.ID_PDA = "0";
                                    logErro.TIPO = "E";
                                    logErro.Inserir();
                                }
                            }

                            #endregion
                        }
                    }

                    // Runs once after the loop, and only when the table had rows.
                    objCarga.GeraLogParamsExecutados(ID_JOB, ID_DATASETEXT);
                    objCarga.ProcessaAutoClean(ID_JOB, ID_DATASETEXT);

                }
                else
                {
                    // TIPO "A" is an alert. Nothing is written to the product tables in this case.
                    JobLog logErro = new JobLog { ID_JOB = ID_JOB };
                    logErro.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO +
                                        " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    logErro.TEMPO_DURACAO = "0";
                    logErro.ID_PDA = "0";
                    logErro.TIPO = "A";
                    logErro.Inserir();
                }  
            }
            catch (Exception ex)
            {
                // Catches connection, parameter, Invoke and GetTable failures, plus any exception
                // thrown in the loop outside the inner try blocks.
                JobLog logErro = new JobLog { ID_JOB = ID_JOB };
                logErro.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO +
                                    " ERRO - Método .readtable embalagemproduto sapnco () : " + ex.Message.ToString();
                logErro.TEMPO_DURACAO = "0";
                logErro.ID_PDA = "0";
                logErro.TIPO = "E";
                logErro.Inserir();
            }        
          }
    }
}
