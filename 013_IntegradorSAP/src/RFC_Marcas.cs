/*
 * Upserts brand records from an SAP RFC table into the CE_MARCAS table. Each row's first column
 * holds nine '|'-separated fields. Field 0 is the integration key, matched against
 * COD_MARCAS_INTEGRACAO to choose between insert and update. Both branches pass the same nine
 * fields cleaned by Validar, with field 3 treated as a date and the rest as strings. Only the
 * local code differs: inserts take it from ConsultaDB.MaxCodTabela and updates from
 * ConsultaDB.RetornaCodUP. Row failures are logged and skipped, and an empty table is logged as an
 * alert.
 */
using System;

using SAP.Middleware.Connector;

using CSB;
using CAD_MSSQL;
using BrireZa;
using System.Data;

namespace Integrador_SAP
{
    public class RFC_Marcas
    {
        public static void Read_TableMARCAS(Int32 ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            try
            {
                // The destination is resolved from the job id as text, and the function and table
                // names come from the job's command and extra parameter. Any failure here reaches
                // the outermost catch.
                RfcDestination metadata = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RfcRepository repository = metadata.Repository;
                IRfcFunction function = repository.CreateFunction(COMANDOEXECUCAO.Trim());

                function.Invoke(metadata);
                IRfcTable ItemTable = function.GetTable(PARAMETROADICIONAL);

                // No delete runs before the loop, so brands that SAP stops returning stay in
                // CE_MARCAS. An empty table is only logged with TIPO "A".
                if (ItemTable.RowCount > 0)
                {
                    // This catches failures outside the per-row blocks, such as opening the
                    // connection, enumerating the table or the existence check, which sits outside
                    // any branch try. Reaching it stops the remaining rows.
                    try
                    {
                        using (Conexao cad = new Conexao())
                        {
                            foreach (IRfcStructure row in ItemTable)
                            {
                                // A value "k|f1|…|f8" splits into arrItem[0] to arrItem[8]. A row
                                // with fewer than nine fields throws IndexOutOfRangeException
                                // inside the branch try, so it is logged as an insert or update
                                // error for that row only.
                                string Item = row.GetValue(0).ToString();
                                string[] arrItem = Item.Split('|');

                                //Pesquisa se já existe no banco
                                if (!ConsultaDB.ConsRegExistente("1", "CE_MARCAS", "COD_MARCAS", "COD_MARCAS_INTEGRACAO", arrItem[0].ToString()))
                                {

                                    // Runs when ConsRegExistente finds no CE_MARCAS row whose
                                    // COD_MARCAS_INTEGRACAO equals arrItem[0].
                                    try
                                    {
                                        // The new code comes from MaxCodTabela over
                                        // CE_MARCAS.COD_MARCAS and is read again for each insert.
                                        // Field 3 goes through TrataCampoDataRFC_2, and all other
                                        // fields go through TrataCampoStringRFC.
                                        BrireZa.Sistema.Produtos.InsertMarcas(ID_JOB, 1,
                                            ConsultaDB.MaxCodTabela("CE_MARCAS", "COD_MARCAS"),
                                            Validar.TrataCampoStringRFC(arrItem[0].ToString()),
                                            Validar.TrataCampoStringRFC(arrItem[1].ToString()),
                                            Validar.TrataCampoStringRFC(arrItem[2].ToString()),
                                            Validar.TrataCampoDataRFC_2(arrItem[3].ToString()),
                                            Validar.TrataCampoStringRFC(arrItem[4].ToString()),
                                            Validar.TrataCampoStringRFC(arrItem[5].ToString()),
                                            Validar.TrataCampoStringRFC(arrItem[6].ToString()),
                                            Validar.TrataCampoStringRFC(arrItem[7].ToString()),
                                            Validar.TrataCampoStringRFC(arrItem[8].ToString()));
                                    }
                                    catch (Exception errExec)
                                    {
                                        BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                                        _JobLog.ID_JOB = ID_JOB;
                                        _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Marcas : " + errExec.Message.ToString();
                                        _JobLog.TEMPO_DURACAO = "0";
                                        _JobLog.ID_PDA = "0";
                                        _JobLog.TIPO = "E";
                                        _JobLog.Inserir();
                                    }


                                }
                                else
                                {
                                    //Atualiza
                                    try
                                    {

                                        // RetornaCodUP returns the existing code as text and
                                        // int.Parse converts it. A non-numeric result throws
                                        // FormatException, which is logged as an update error for
                                        // this row only.
                                        BrireZa.Sistema.Produtos.UpdateMarcas(ID_JOB, 1,
                                            int.Parse(ConsultaDB.RetornaCodUP("CE_MARCAS", "COD_MARCAS", "COD_MARCAS_INTEGRACAO", arrItem[0].ToString())),
                                            Validar.TrataCampoStringRFC(arrItem[0].ToString()),
                                            Validar.TrataCampoStringRFC(arrItem[1].ToString()),
                                            Validar.TrataCampoStringRFC(arrItem[2].ToString()),
                                            Validar.TrataCampoDataRFC_2(arrItem[3].ToString()),
                                            Validar.TrataCampoStringRFC(arrItem[4].ToString()),
                                            Validar.TrataCampoStringRFC(arrItem[5].ToString()),
                                            Validar.TrataCampoStringRFC(arrItem[6].ToString()),
                                            Validar.TrataCampoStringRFC(arrItem[7].ToString()),
                                            Validar.TrataCampoStringRFC(arrItem[8].ToString())
                                            );
                                    }
                                    catch (Exception errAtualiza)
                                    {
                                        BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                                        _JobLog.ID_JOB = ID_JOB;
                                        _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao atualizar Marcas : " + errAtualiza.Message.ToString();
                                        _JobLog.TEMPO_DURACAO = "0";
                                        _JobLog.ID_PDA = "0";
                                        _JobLog.TIPO = "E";
                                        _JobLog.Inserir();
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception errorWhile)
                    {
                        // Its log text speaks of a cancelled load, matching the loop having
                        // stopped at the failing row. Rows handled before the failure stay
                        // written.
                        BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                        _JobLog.ID_JOB = ID_JOB;
                        _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO" +
                            " - Deleção total de Marcas não foi realizada. Carga Cancelada! Msg.Orig.:" + errorWhile.Message;
                        _JobLog.TEMPO_DURACAO = "0";
                        _JobLog.ID_PDA = "0";
                        _JobLog.TIPO = "E";
                        _JobLog.Inserir();
                    }
                }
                else
                {
                    BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                    _JobLog.ID_JOB = ID_JOB;
                    _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    _JobLog.TEMPO_DURACAO = "0";
                    _JobLog.ID_PDA = "0";
                    _JobLog.TIPO = "A";
                    _JobLog.Inserir();
                }
            }
            catch (Exception errExec)
            {
                // The outermost handler also catches failures from the table lookup by
                // PARAMETROADICIONAL, e.g. a name the function does not expose.
                BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                _JobLog.ID_JOB = ID_JOB;

                _JobLog.TEXTO_LOG = "RFC : " +COMANDOEXECUCAO + " ERRO" +
                    " - Método .readtable Marcas sapnco () : " + errExec.Message.ToString();
                _JobLog.TEMPO_DURACAO = "0";
                _JobLog.ID_PDA = "0";
                _JobLog.TIPO = "E";
                _JobLog.Inserir();
            }
        }
    }
}
