/*
 * Synchronises product packaging data from an SAP RFC table into local product records.
 * Read_TablePRODUTOSEMBALAGEM invokes the SAP function without inputs, reads the named table and
 * splits the first field of each row on the pipe character into a seven-field record.
 * Produtos.GetEmbalagemProdutos decides per record whether the product and packaging pair is new.
 * New pairs are inserted and known ones are updated with the same values. All errors become JobLog
 * entries, per record where a per-record try covers them and once for the whole run otherwise.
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
    public class RFC_ProdutosEmbalagem
    {
        /// <summary>
        /// The SAP destination comes from RfcDestinationManager under the job ID string, so
        /// whichever configuration is registered for that name supplies the connection.
        /// </summary>
        public static void Read_TablePRODUTOSEMBALAGEM(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect CON_SAP)
        {
            try
            {
                RfcDestination mDef = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RfcRepository mRfcRep = mDef.Repository;
                IRfcFunction mCallBAPI = mRfcRep.CreateFunction(COMANDOEXECUCAO.Trim());

                // Invoked with default inputs only; no parameters are set before the call.
                mCallBAPI.Invoke(mDef);

                IRfcTable retorno1 = mCallBAPI.GetTable(PARAMETROADICIONAL);
                // A table with no rows is logged as an alert (type A) and nothing is written.
                if (retorno1.RowCount > 0)
                {
                    using (Conexao CON = new Conexao())
                    {
                        foreach (IRfcStructure row in retorno1)
                        {
                            //make table
                            string aux_dados = row.GetValue(0).ToString();
                            // The expected layout is seven pipe-separated fields, indices 0 to 6;
                            // Split keeps empty fields, so a record like A|B||1 still keeps its
                            // positions.
                            string[] dadosLinha = aux_dados.Split(Convert.ToChar("|"));


                            // The check is negated: false (pair not found) leads to INSERT and
                            // true leads to UPDATE. Because this call sits outside a per-row try,
                            // a record with fewer than two fields throws into the outer catch and
                            // ends the loop.
                            if (!BrireZa.Sistema.Produtos.GetEmbalagemProdutos(ID_JOB,
                                                                        1,
                                                                        dadosLinha[0].ToString(), //COD_PRODUTO
                                                                        dadosLinha[1].ToString())) //ID_EMB
                            {
                                #region INSERT

                                try
                                {
                                    // Fields 2 to 5 pass through Validar.TrataCampoDoubleRFC and
                                    // field 6 goes as a raw string; a record with fewer than seven
                                    // fields fails here and is logged as an insert error for that
                                    // record only.
                                    BrireZa.Sistema.Produtos.InsertEmbalagemProdutos(ID_JOB,
                                                                                1,
                                                                                dadosLinha[0].ToString(), //COD_PRODUTO
                                                                                dadosLinha[1].ToString(), //ID_EMB
                                                                                Validar.TrataCampoDoubleRFC(dadosLinha[2].ToString()), //PESO_BRUTO
                                                                                Validar.TrataCampoDoubleRFC(dadosLinha[3].ToString()), //PESO_LIQUIDO
                                                                                Validar.TrataCampoDoubleRFC(dadosLinha[4].ToString()), //CUBAGEMALTURA
                                                                                Validar.TrataCampoDoubleRFC(dadosLinha[5].ToString()), //CUBAGEMCOMPRIMENTO
                                                                                dadosLinha[6].ToString()); //ID_CAIXA
                                }
                                catch (Exception ex)
                                {
                                    JobLog siDSCIA = new JobLog();
                                    siDSCIA.ID_JOB = ID_JOB;
                                    // Both key fields appear in the message, so a failing record
                                    // can be traced by product and packaging.
                                    siDSCIA.TEXTO_LOG = "RFC : " +
                                     COMANDOEXECUCAO + " ERRO ao Incluir Embalagem de Produto " +
                                     dadosLinha[0].ToString() + " - " + dadosLinha[1].ToString() + " : " +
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
                                #region UPDATE

                                try
                                {
                                    // Same arguments and conversions as the insert, used when the
                                    // pair already exists.
                                    BrireZa.Sistema.Produtos.UpdateEmbalagemProdutos(ID_JOB,
                                                                                1,
                                                                                dadosLinha[0].ToString(), //COD_PRODUTO
                                                                                dadosLinha[1].ToString(), //ID_EMB
                                                                                Validar.TrataCampoDoubleRFC(dadosLinha[2].ToString()), //PESO_BRUTO
                                                                                Validar.TrataCampoDoubleRFC(dadosLinha[3].ToString()), //PESO_LIQUIDO
                                                                                Validar.TrataCampoDoubleRFC(dadosLinha[4].ToString()), //CUBAGEMALTURA
                                                                                Validar.TrataCampoDoubleRFC(dadosLinha[5].ToString()), //CUBAGEMCOMPRIMENTO
                                                                                dadosLinha[6].ToString()); //ID_CAIXA
                                }
                                catch (Exception ex)
                                {
                                    JobLog siDSCIA = new JobLog();
                                    siDSCIA.ID_JOB = ID_JOB;
                                    siDSCIA.TEXTO_LOG = "RFC : " +
                                     COMANDOEXECUCAO + " ERRO ao atualizar Embalagem de Produto " +
                                     dadosLinha[0].ToString() + " - " + dadosLinha[1].ToString() + " : " +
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
                // Reached for connection, function or table failures, and for errors raised by the
                // split or existence check of any record.
                JobLog siDSCIA = new JobLog();
                siDSCIA.ID_JOB = ID_JOB;
                siDSCIA.TEXTO_LOG = "RFC : " +
                    COMANDOEXECUCAO +
                    " ERRO - Método .readtable embalagemproduto sapnco () : " + ex.Message.ToString();
                siDSCIA.TEMPO_DURACAO = "0";
                siDSCIA.ID_PDA = "0";
                siDSCIA.TIPO = "E";
                siDSCIA.Inserir();
            }
        }
    }
}
