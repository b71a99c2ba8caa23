/*
 * Replaces the order-type (TipoMovimento) records with the list returned by an SAP RFC.
 * Read_TableTIPOPEDIDO invokes the SAP function without inputs. Only when rows come back does it
 * delete the existing records for the job and insert one record per returned row. Each insert
 * takes its COD_TIPO_OP from CAD_MSSQL.ConsultaDB.MaxCodTabela on VD_TIPOMOVTO and fills most
 * flags with fixed values. Errors are logged through JobLog.
 */
using System;
using BrireZa.Servico;
using BrireZa.Sistema;
using SAP.Middleware.Connector;
using Validar = CSB.Validar;

namespace Integrador_SAP
{
    public class RFC_TipoPedido
    {

        public static void Read_TableTIPOPEDIDO(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            try
            {
                RfcDestination mDef = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RfcRepository mRfcRep = mDef.Repository;
                IRfcFunction mCallBAPI = mRfcRep.CreateFunction(COMANDOEXECUCAO.Trim());

                mCallBAPI.Invoke(mDef);

                IRfcTable retorno1 = mCallBAPI.GetTable(PARAMETROADICIONAL);
                // The delete only happens inside this branch, so an empty SAP answer leaves the
                // current records untouched and logs an alert (type A) instead.
                if (retorno1.RowCount > 0)
                {
               
                    using (CAD_MSSQL.Conexao CON = new CAD_MSSQL.Conexao())
                    {
                        // This try wraps both the delete and the whole loop. If
                        // DeletaTipoMovimento throws, no inserts run and the failure is logged as
                        // a delete error. A failure while reading or splitting a row also lands
                        // here, stops the loop, and is logged under the same message.
                        try
                        {
                            //Deleta todos os registros do Tido de Movimento, para poder eviar duplicidade
                            BrireZa.Sistema.TipoMovimento.DeletaTipoMovimento(ID_JOB);
                            foreach (IRfcStructure row in retorno1)
                            {
                                string aux_dados = row.GetValue(0).ToString();
                                // Records need at least two pipe-separated fields. Field 0 is used
                                // both as the description and as ID_TIPO_OP_ACTION_MOBILE, and
                                // field 1 is used as COD_TIPO_NF.
                                string[] dadosLinha = aux_dados.Split(Convert.ToChar("|"));
                                //make table
                                try
                                {
                                    // MaxCodTabela is called again for every row, after the
                                    // previous row's insert, so each call reads the table as it
                                    // stands at that moment. The literal S flags and the 0 or null
                                    // percentages are the same for all rows. A row with fewer than
                                    // two fields fails inside this try and is logged without
                                    // stopping the loop.
                                    TipoMovimento.InsertTipoMovimento(ID_JOB,
                                                                    1,
                                                                    CAD_MSSQL.ConsultaDB.MaxCodTabela("VD_TIPOMOVTO", "COD_TIPO_OP"),
                                                                    Validar.TrataCampoStringRFC(dadosLinha[0].ToString()), //DESCR_TIPO_OP
                                                                    Validar.TrataCampoStringRFC(dadosLinha[1].ToString()), //COD_TIPO_NF
                                                                    "S", //ATIVO_DIV
                                                                    "S", //FLAG_DEVOLUCAO
                                                                    "S", //FLAG_BROKER
                                                                    Validar.TrataCampoStringRFC(dadosLinha[0].ToString()), //ID_TIPO_OP_ACTION_MOBILE
                                                                    "S", //FLAG_MULTA_JUROS
                                                                    null, //PERC_MULTA
                                                                    0,   //PERC_JUROS
                                                                    null, //PERC_DESC
                                                                    null);//FLAG_EMITE_GERA_REGDESC
                                }
                                catch (Exception ex)
                                {
                                    JobLog siDSCIA = new JobLog();
                                    siDSCIA.ID_JOB = ID_JOB;
                                    siDSCIA.TEXTO_LOG = "RFC : " +
                                     COMANDOEXECUCAO +
                                     " ERRO ao incluir Tipo Pedido : " + ex.Message.ToString();
                                    siDSCIA.TEMPO_DURACAO = "0";
                                    siDSCIA.ID_PDA = "0";
                                    siDSCIA.TIPO = "E";
                                    siDSCIA.Inserir();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            JobLog siDSCIA = new JobLog();
                            siDSCIA.ID_JOB = ID_JOB;
                            siDSCIA.TEXTO_LOG = "RFC : " +
                             COMANDOEXECUCAO +
                             " ERRO ao excluir Tipo Pedido : " + ex.Message.ToString();
                            siDSCIA.TEMPO_DURACAO = "0";
                            siDSCIA.ID_PDA = "0";
                            siDSCIA.TIPO = "E";
                            siDSCIA.Inserir();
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
                // Covers failures in destination lookup, function creation, Invoke and table
                // access.
                JobLog siDSCIA = new JobLog();
                siDSCIA.ID_JOB = ID_JOB;
                siDSCIA.TEXTO_LOG = "RFC : " +
                    COMANDOEXECUCAO +
                    " ERRO - Método .readtable tipopedido sapnco () : " + ex.Message.ToString();
                siDSCIA.TEMPO_DURACAO = "0";
                siDSCIA.ID_PDA = "0";
                siDSCIA.TIPO = "E";
                siDSCIA.Inserir();
            }
        }
    }
}
