/*
 * Pulls price-list rows from an SAP function through the connector and writes them into the local
 * price-list tables, one row at a time. The RFC name is the execution command with "_FRQ" removed.
 * Plant and sales organisation come from the Filiais record for the company and division, and
 * PrcCargaParams adds the job's stored parameters before the call. For each returned row, the list
 * header from PLTYP is created when GetLista reports it missing, and then GetListaItem's result
 * decides whether the item is updated or inserted. Per-row write failures go to JobLog with TIPO
 * "E" and the loop continues; an empty table logs an alert with TIPO "A".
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

namespace Integrador_SAP.PDV.FRQ_PDV
{
    public class RFC_ListaPreco_FRQ
    {
        /// <summary>
        /// ID_JOB is used both as the RFC destination name and as the owner of every log entry.
        /// PARAMETROADICIONAL is the name of the output table read after the call. Nothing is
        /// returned or rethrown: any failure outside the per-row try blocks ends the run and is
        /// logged once by the outer catch.
        /// </summary>
        public static void Read_TableLISTAPRECO(int ID_JOB, int ID_DATASETEXT, string COMANDOEXECUCAO, string PARAMETROADICIONAL,int pCOD_EMP,int pCOD_DIV)
        {
            try
            {
                // The destination is looked up by the job number as text (job 42 looks up "42"),
                // so a destination with that name must already be registered.
                var dest = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                var repo = dest.Repository;
                // Replace runs before Trim and removes every "_FRQ" in the string, not just a
                // trailing one. For example, "ABC_FRQ " becomes "ABC".
                var funcao = repo.CreateFunction(COMANDOEXECUCAO.Replace("_FRQ", "").Trim());

                Filiais filial = new Filiais(pCOD_EMP, pCOD_DIV);
                // These import values must be on the function object before Invoke, because only
                // what is set at call time is sent.
                funcao.SetValue("P_WERKS", filial.COD_DIV_INTEGRACAO);
                funcao.SetValue("P_ORGVENDAS", filial.COD_ORG_VENDAS);

                PrcCargaParams objCarga = new PrcCargaParams(ID_JOB, ID_DATASETEXT, COMANDOEXECUCAO);
                // Adds the job's stored parameters to the same function object, so it also has to
                // come before Invoke.
                objCarga.AdicionaParamsRFC(ID_JOB, funcao);
                
                // An RFC error thrown here skips all table processing and lands in the outer
                // catch.
                funcao.Invoke(dest);

                // Asking for a table name the function does not have throws, which also ends in
                // the outer catch.
                var tabela = funcao.GetTable(PARAMETROADICIONAL);
                // On zero rows, GeraLogParamsExecutados and ProcessaAutoClean are skipped and only
                // the alert is written.
                if (tabela.RowCount > 0)
                {
                    using (Conexao db = new Conexao())
                    {
                        // For each row the order is header first, then item, so an item is only
                        // handled after its list has had a chance to exist. GetLista and
                        // GetListaItem sit outside the inner try blocks, so an exception from
                        // either stops the remaining rows.
                        foreach (IRfcStructure estrutura in tabela)
                        {
                            // The second argument is the literal 1 in every ListaPreco call here.
                            // The list code is the PLTYP field after TrataCampoStringRFC.
                            if (ListaPreco.GetLista(ID_JOB, 1, Validar.TrataCampoStringRFC(estrutura.GetValue("PLTYP").ToString()))==false)
                            {
                                try
                                {
                                    // The same treated PLTYP value fills three argument positions,
                                    // and fixed literals fill the rest. If this insert fails, the
                                    // error is logged and the item step below still runs for the
                                    // same row.
                                    ListaPreco.InsertListaPreco(ID_JOB, 1,
                                                                Validar.TrataCampoStringRFC(
                                                                    estrutura.GetValue("PLTYP").ToString()),
                                                                Validar.TrataCampoStringRFC(
                                                                    estrutura.GetValue("PLTYP").ToString()), "S",
                                                                Validar.TrataCampoStringRFC(
                                                                    estrutura.GetValue("PLTYP").ToString()),
                                                                "2013-01-01",
                                                                "2999-12-31",
                                                                "N",
                                                                0,
                                                                0,
                                                                0,
                                                                "N",
                                                                "N",
                                                                0);
                                }
                                catch (Exception ex)
                                {
                                    // The message uses the raw PLTYP text rather than the treated
                                    // value. Duration and PDA are written as "0" in every log
                                    // entry in this method.
                                    JobLog logErro = new JobLog { ID_JOB = ID_JOB };
                                    logErro.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO +
                                                        " ERRO ao incluir Lista Preço " +
                                                        estrutura.GetValue("PLTYP").ToString() + " : " +
                                                        ex.Message.ToString();
                                    logErro.TEMPO_DURACAO = "0";
                                    logErro.ID_PDA = "0";
                                    logErro.TIPO = "E";
                                    logErro.Inserir();
                                }
                            }

                            // The item lookup key is the list, MATNR converted to int, and the
                            // DATBI and DATAB dates, in that order. The returned string selects
                            // the branch: "U" updates, "I" inserts, and any other value leaves the
                            // row untouched with nothing logged.
                            string statusItem = ListaPreco.GetListaItem(ID_JOB, 1,
                                                        Validar.TrataCampoStringRFC(
                                                            estrutura.GetValue("PLTYP").ToString()),
                                                        Validar.TrataCampoIntRFC(estrutura.GetValue("MATNR").ToString()),
                                                        Validar.TrataCampoDataRFC(estrutura.GetValue("DATBI").ToString()),
                                                        Validar.TrataCampoDataRFC(estrutura.GetValue("DATAB").ToString())
                                                    );

                            if (statusItem == "U")
                            {
                                try
                                {
                                    // The update passes PRECO, VERPR and CAMPOAD4 as the first
                                    // three numbers. It then passes channel, plant, dates, limits
                                    // and tax values read by field name, with four empty strings
                                    // at the end.
                                    ListaPreco.UpdateListaPrecoItem(ID_JOB, 1,
                                                                    Validar.TrataCampoStringRFC(
                                                                        estrutura.GetValue("PLTYP").ToString()),
                                                                    Validar.TrataCampoIntRFC(
                                                                        estrutura.GetValue("MATNR").ToString()),
                                                                    Validar.TrataCampoDoubleRFC(
                                                                        estrutura.GetValue("PRECO").ToString()),
                                                                    Validar.TrataCampoDoubleRFC(
                                                                        estrutura.GetValue("VERPR").ToString()),
                                                                    Validar.TrataCampoDoubleRFC(
                                                                        estrutura.GetValue("CAMPOAD4").ToString()),
                                                                    Validar.TrataCampoStringRFC(
                                                                        estrutura.GetValue("VTWEG").ToString()),
                                                                    Validar.TrataCampoStringRFC(
                                                                        estrutura.GetValue("WERKS").ToString()),
                                                                    Validar.TrataCampoDoubleRFC(
                                                                        estrutura.GetValue("CAMPOAD5").ToString()),
                                                                    Validar.TrataCampoDoubleRFC(
                                                                        estrutura.GetValue("VKP02").ToString()),
                                                                    Validar.TrataCampoDataRFC(
                                                                        estrutura.GetValue("DATBI").ToString()),
                                                                    Validar.TrataCampoDataRFC(
                                                                        estrutura.GetValue("DATAB").ToString()),
                                                                    Validar.TrataCampoDoubleRFC(
                                                                        estrutura.GetValue("PMIN").ToString()),
                                                                    Validar.TrataCampoDoubleRFC(
                                                                        estrutura.GetValue("PMAX").ToString()),
                                                                    Validar.TrataCampoStringRFC(
                                                                        estrutura.GetValue("DOCITM").ToString()),
                                                                    Validar.TrataCampoDoubleRFC(
                                                                        estrutura.GetValue("VLRICMSST_S").ToString()),
                                                                    Validar.TrataCampoDoubleRFC(
                                                                        estrutura.GetValue("VLRICMSST").ToString()),
                                                                    Validar.TrataCampoDoubleRFC(
                                                                        estrutura.GetValue("ALI_ICMS").ToString()),
                                                                    "",
                                                                    "",
                                                                    "",
                                                                   "");
                                }
                                catch (Exception ex)
                                {
                                    // Both PLTYP and MATNR go into the text so the failing item
                                    // can be found. The loop then continues with the next row.
                                    JobLog logErro = new JobLog { ID_JOB = ID_JOB };
                                    logErro.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO +
                                                        " ERRO ao atualizar Lista Preço Item " +
                                                        estrutura.GetValue("PLTYP").ToString() + " Prod. " +
                                                        estrutura.GetValue("MATNR").ToString() + " : " +
                                                        ex.Message.ToString();
                                    logErro.TEMPO_DURACAO = "0";
                                    logErro.ID_PDA = "0";
                                    logErro.TIPO = "E";
                                    logErro.Inserir();
                                }
                            }
                            else
                            {
                                // A null or unexpected status falls through here with no write and
                                // no log entry.
                                if (statusItem == "I")
                                {
                                    try
                                    {
                                        // Where the update passes VERPR, the insert passes the
                                        // literals 0 and 0, so VERPR is not read on insert. A row
                                        // with PRECO 10.5 and VERPR 8 sends 10.5, 0, 0 followed by
                                        // CAMPOAD4. The remaining arguments match the update's.
                                        ListaPreco.InsertListaPrecoItem(ID_JOB, 1,
                                                                        Validar.TrataCampoStringRFC(
                                                                            estrutura.GetValue("PLTYP").ToString()),
                                                                        Validar.TrataCampoIntRFC(
                                                                            estrutura.GetValue("MATNR").ToString()),
                                                                        Validar.TrataCampoDoubleRFC(
                                                                            estrutura.GetValue("PRECO").ToString()),
                                                                        0,
                                                                        0,
                                                                        Validar.TrataCampoDoubleRFC(
                                                                            estrutura.GetValue("CAMPOAD4").ToString()),
                                                                        Validar.TrataCampoStringRFC(
                                                                            estrutura.GetValue("VTWEG").ToString()),
                                                                        Validar.TrataCampoStringRFC(
                                                                            estrutura.GetValue("WERKS").ToString()),
                                                                        Validar.TrataCampoDoubleRFC(
                                                                            estrutura.GetValue("CAMPOAD5").ToString()),
                                                                        Validar.TrataCampoDoubleRFC(
                                                                            estrutura.GetValue("VKP02").ToString()),
                                                                        Validar.TrataCampoDataRFC(
                                                                            estrutura.GetValue("DATBI").ToString()),
                                                                        Validar.TrataCampoDataRFC(
                                                                            estrutura.GetValue("DATAB").ToString()),
                                                                        Validar.TrataCampoDoubleRFC(
                                                                            estrutura.GetValue("PMIN").ToString()),
                                                                        Validar.TrataCampoDoubleRFC(
                                                                            estrutura.GetValue("PMAX").ToString()),
                                                                        Validar.TrataCampoStringRFC(
                                                                            estrutura.GetValue("DOCITM").ToString()),
                                                                        Validar.TrataCampoDoubleRFC(
                                                                            estrutura.GetValue("VLRICMSST_S").ToString()),
                                                                        Validar.TrataCampoDoubleRFC(
                                                                            estrutura.GetValue("VLRICMSST").ToString()),
                                                                        Validar.TrataCampoDoubleRFC(
                                                                            estrutura.GetValue("ALI_ICMS").ToString()),
                                                                        "",
                                                                        "",
                                                                        "",
                                                                        ""
                                            );
                                    }
                                    catch (Exception ex)
                                    {
                                        // The message mirrors the update failure log but says
                                        // "incluir", so the two cases can be told apart in the
                                        // log.
                                        JobLog logErro = new JobLog { ID_JOB = ID_JOB };
                                        logErro.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO +
                                                            " ERRO ao incluir ListaPrecoItem " +
                                                            estrutura.GetValue("PLTYP").ToString() + " Prod. " +
                                                            estrutura.GetValue("MATNR").ToString() + " : " +
                                                            ex.Message.ToString();
                                        logErro.TEMPO_DURACAO = "0";
                                        logErro.ID_PDA = "0";
                                        logErro.TIPO = "E";
                                        logErro.Inserir();
                                    }
                                }
                            }
                        }
                    }

                    // These run only on the non-empty path, after every row has been tried,
                    // including rows whose writes failed.
                    objCarga.GeraLogParamsExecutados(ID_JOB, ID_DATASETEXT);
                    objCarga.ProcessaAutoClean(ID_JOB, ID_DATASETEXT);
                }
                else
                {
                    // TIPO "A" marks an alert rather than an error.
                    JobLog logErro = new JobLog { ID_JOB = ID_JOB };
                    logErro.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " Alerta - Retorno da RFC sem Dados!";
                    logErro.TEMPO_DURACAO = "0";
                    logErro.ID_PDA = "0";
                    logErro.TIPO = "A";
                    logErro.Inserir();
                }
            }
            catch (Exception ex)
            {
                // Catches the destination lookup, Filiais, parameter loading, Invoke and GetTable,
                // plus anything thrown in the loop outside the inner try blocks, such as a missing
                // field name in GetValue.
                JobLog logErro = new JobLog { ID_JOB = ID_JOB };
                logErro.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable tabelapreco sapnco () : " +
                                    ex.Message.ToString();
                logErro.TEMPO_DURACAO = "0";
                logErro.ID_PDA = "0";
                logErro.TIPO = "E";
                logErro.Inserir();
            }
        }
    }
}
