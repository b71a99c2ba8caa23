/*
 * Copies customer delivery addresses from an SAP RFC table into local customer data.
 * Read_TableENDERECOENTREGA calls the SAP function with no input parameters and reads the named
 * result table. It treats the first field of each row as one pipe-delimited record. For every
 * record it asks Clientes.GetClienteEndEntrega whether the customer and address pair is already
 * present, then updates it if found or inserts it if not. Errors are written to JobLog with the
 * job ID instead of being thrown.
 */
using System;
using SAP.Middleware.Connector;
using CAD_MSSQL;
using BrireZa;
using BrireZa.Sistema;
using BrireZa.Servico;

using Validar = CSB.Validar;

namespace Integrador_SAP
{
    public class RFC_EnderecoEntrega
    {
        /// <summary>
        /// The destination is resolved by the job ID string, as in the other RFC readers, and the
        /// literal 1 passed to every Clientes call is the same for all rows.
        /// </summary>
        public static void Read_TableENDERECOENTREGA(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            try
            {
                RfcDestination mDef = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RfcRepository mRfcRep = mDef.Repository;
                IRfcFunction mCallBAPI = mRfcRep.CreateFunction(COMANDOEXECUCAO.Trim());

                // No SetValue call precedes Invoke, so the SAP function runs with its default
                // inputs only.
                mCallBAPI.Invoke(mDef);

                IRfcTable retorno1 = mCallBAPI.GetTable(PARAMETROADICIONAL);
                // An empty table only produces an alert log entry (type A), and no database work
                // is attempted.
                if (retorno1.RowCount > 0)
                {
                    using (Conexao CON = new Conexao())
                    {
                        foreach (IRfcStructure row in retorno1)
                        {
                            
                            //make table
                            string aux_dados = row.GetValue(0).ToString();
                            // Split keeps empty entries, so a record such as 123|01|Rua A||Centro
                            // yields an empty string at index 3 and later fields keep their
                            // positions. A full record needs 14 fields, indices 0 to 13.
                            string[] dadosLinha = aux_dados.Split(Convert.ToChar("|"));

                            // This lookup and the split above run outside any per-row try, so a
                            // record with fewer than two fields, or a failure here, escapes to the
                            // outer catch and stops the remaining rows. Fields 0 (customer) and 1
                            // (delivery address code) form the key that chooses update or insert.
                            bool flag_sql = Clientes.GetClienteEndEntrega(ID_JOB,
                                                                          1,
                                                                          dadosLinha[0].ToString(),
                                                                          dadosLinha[1].ToString());


                            if (flag_sql)
                            {
                                #region UPDATE

                                // Fields 2 to 13 are read inside this try, so a record that has
                                // the key but fewer than 14 fields is logged as an update error
                                // and the loop continues.
                                try
                                {
                                    // Only field 11 is converted, through
                                    // Validar.TrataCampoIntRFC; every other field is passed as the
                                    // raw split string.
                                    BrireZa.Sistema.Clientes.UpdateClientesEnderecoEntrega(ID_JOB,
                                                                    1,
                                                                    dadosLinha[0].ToString(), //COD_CLIENTE,
                                                                    dadosLinha[1].ToString(), //COD_END_ENTREGA
                                                                    dadosLinha[2].ToString(), //ENDERECO,
                                                                    dadosLinha[3].ToString(), //NUM_ENDERECO,
                                                                    dadosLinha[4].ToString(), //COMPLEMENTO,
                                                                    dadosLinha[5].ToString(), //BAIRRO,
                                                                    dadosLinha[6].ToString(), //CIDADE,
                                                                    dadosLinha[7].ToString(), //UF,
                                                                    dadosLinha[8].ToString(), //CEP,
                                                                    dadosLinha[9].ToString(), //COD_PAIS_IBGE,
                                                                    dadosLinha[10].ToString(), //COD_MUN_IBGE,
                                                                    Validar.TrataCampoIntRFC(dadosLinha[11].ToString()), //COD_CENTRO_INTEGRACAO
                                                                    dadosLinha[12].ToString(),   //USUARIO
                                                                    dadosLinha[13].ToString());  //SENHA
                                }
                                catch (Exception ex)
                                {
                                    JobLog siDSCIA = new JobLog();
                                    siDSCIA.ID_JOB = ID_JOB;
                                    // The message names the delivery address code from field 1,
                                    // which must exist because the lookup above already read it.
                                    siDSCIA.TEXTO_LOG = "RFC : " +
                                     COMANDOEXECUCAO + " ERRO ao atualizar Endereço de Entrega " +
                                     dadosLinha[1].ToString() + " : " +
                                        ex.Message.ToString();
                                    siDSCIA.TEMPO_DURACAO = "0";
                                    siDSCIA.ID_PDA = "0";
                                    siDSCIA.TIPO = "E";
                                    siDSCIA.Inserir();
                                }
                                #endregion
                            }
                            else
                            {
                                #region INSERT
                                // Same field layout and the same 14-field requirement as the
                                // update branch, with failures logged as insert errors.
                                try
                                {
                                    BrireZa.Sistema.Clientes.InsertClientesEnderecoEntrega(ID_JOB,
                                                                    1,
                                                                    dadosLinha[0].ToString(), //COD_CLIENTE,
                                                                    dadosLinha[1].ToString(), //COD_END_ENTREGA
                                                                    dadosLinha[2].ToString(), //ENDERECO,
                                                                    dadosLinha[3].ToString(), //NUM_ENDERECO,
                                                                    dadosLinha[4].ToString(), //COMPLEMENTO,
                                                                    dadosLinha[5].ToString(), //BAIRRO,
                                                                    dadosLinha[6].ToString(), //CIDADE,
                                                                    dadosLinha[7].ToString(), //UF,
                                                                    dadosLinha[8].ToString(), //CEP,
                                                                    dadosLinha[9].ToString(), //COD_PAIS_IBGE,
                                                                    dadosLinha[10].ToString(), //COD_MUN_IBGE,
                                                                    Validar.TrataCampoIntRFC(dadosLinha[11].ToString()), //COD_CENTRO_INTEGRACAO
                                                                    dadosLinha[12].ToString(),   //USUARIO
                                                                    dadosLinha[13].ToString());  //SENHA
                                }
                                catch (Exception ex)
                                {
                                    JobLog siDSCIA = new JobLog();
                                    siDSCIA.ID_JOB = ID_JOB;
                                    siDSCIA.TEXTO_LOG = "RFC : " +
                                     COMANDOEXECUCAO + " ERRO ao incluir Endereço de Entrega " +
                                     dadosLinha[1].ToString() + " : " +
                                        ex.Message.ToString();
                                    siDSCIA.TEMPO_DURACAO = "0";
                                    siDSCIA.ID_PDA = "0";
                                    siDSCIA.TIPO = "E";
                                    siDSCIA.Inserir();
                                }
                                #endregion
                            }
                        }
                    }
                }
                else
                {
                    JobLog siDSCIA = new JobLog();
                    siDSCIA.ID_JOB = ID_JOB;
                    siDSCIA.TEXTO_LOG = "RFC : " +
                         COMANDOEXECUCAO +
                        " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    siDSCIA.TEMPO_DURACAO = "0";
                    siDSCIA.ID_PDA = "0";
                    siDSCIA.TIPO = "A";
                    siDSCIA.Inserir();
                }
            }
            catch (Exception ex)
            {
                // Catches destination, function, Invoke and table errors, plus any per-row error
                // raised outside the inner tries; in that case rows after the failing one are not
                // processed.
                JobLog siDSCIA = new JobLog();
                siDSCIA.ID_JOB = ID_JOB;
                siDSCIA.TEXTO_LOG = "RFC : " +
                     COMANDOEXECUCAO +
                    " ERRO - Método .readtable EndEntrega sapnco () : " + ex.Message.ToString();
                siDSCIA.TEMPO_DURACAO = "0";
                siDSCIA.ID_PDA = "0";
                siDSCIA.TIPO = "E";
                siDSCIA.Inserir();
            }
        }
    }
}
