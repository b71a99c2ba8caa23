/*
 * Pulls price-list rows from an SAP function over RFC and upserts them into the local price-list
 * tables. The function is called on the SAP destination registered under the job id. Its inputs
 * are the branch's integration code and sales organisation, plus any extra parameters loaded for
 * the job and dataset. For each returned row, the code first makes sure the row's price list
 * header exists, then inserts or updates the item according to the code returned by the item
 * lookup. After a non-empty result, the loaded parameters are logged and the auto-clean step runs;
 * an empty result only writes an alert log.
 */
using System;
using SAP.Middleware.Connector;
using BrireZa.Servico;
using BrireZa.Sistema;
using System.Data;
using CAD_MSSQL;
using CSB;
using BrireZa.Servico.PrcCargaParametros;


namespace Integrador_SAP.PDV
{
    public class RFC_ListaPreco_PDV
    {
        /// <summary>
        /// Every failure ends as a JobLog entry rather than an exception to the caller. Insert and
        /// update errors on a single row are logged and the loop moves on. Errors before the loop,
        /// or from the lookups inside it, reach the outer catch and stop the run.
        /// PARAMETROADICIONAL names the result table that is read back.
        /// </summary>
        public static void Read_TableLISTAPRECO(int ID_JOB, int ID_DATASETEXT, string COMANDOEXECUCAO, string PARAMETROADICIONAL, Int32 pCOD_EMP, Int32 pCOD_DIV)
        {
            try
            {

                //buscando as informações de acesso SAP - param: Desitination (job_id - unico)
                RfcDestination rfcDest = RfcDestinationManager.GetDestination(ID_JOB.ToString());

                //buscando repositorio
                RfcRepository rfcRep = rfcDest.Repository;

                //buscando a função (param: nome da Function)
                IRfcFunction myfucntion = rfcRep.CreateFunction(COMANDOEXECUCAO.Trim());

                Filiais myFilial = new Filiais(pCOD_EMP, pCOD_DIV);

                // These imports must be set before Invoke, and the parameter loader below may add
                // further imports to the same function object.
                myfucntion.SetValue("P_WERKS", myFilial.COD_DIV_INTEGRACAO);
                myfucntion.SetValue("P_ORGVENDAS", myFilial.COD_ORG_VENDAS);

                //Carga dos Parametros de conexão
                PrcCargaParams MyPrcCargaParams = new PrcCargaParams(ID_JOB, ID_DATASETEXT, COMANDOEXECUCAO);

                // Must run after the function is created and before Invoke, because Invoke sends
                // whatever import values are set at that moment.
                MyPrcCargaParams.AdicionaParamsRFC(ID_JOB, myfucntion);

                //executando 
                myfucntion.Invoke(rfcDest);

                //buscando a Table de retorno da execução (param: parametro de retorno - Table Name)
                //no caso a Tabela de retorno está no parametro 'PARAMETROADICIONAL'
                IRfcTable table = myfucntion.GetTable(PARAMETROADICIONAL);

                //se retornou registro insira-os no banco de dados
                if (table.RowCount > 0)
                {
                    // The per-row calls below do not receive this connection, so it only scopes
                    // the loop.
                    using (Conexao MyConexao = new Conexao())
                    {
                        //executando 
                        foreach (IRfcStructure linha in table)
                        {

                            // The header is looked up in list type 1 by PLTYP. When it is absent,
                            // it is created with PLTYP as code, description and a third text
                            // field, with active flag "S" and a fixed, wide validity range, so the
                            // item step below finds an existing list.
                            if (!ListaPreco.GetLista(ID_JOB, 1, Validar.TrataCampoStringRFC(linha.GetValue("PLTYP").ToString())))
                            {
                                // A failed header insert is logged, and the same row still goes on
                                // to the item lookup and write.
                                try
                                { ListaPreco.InsertListaPreco(ID_JOB, 1, Validar.TrataCampoStringRFC(linha.GetValue("PLTYP").ToString()), Validar.TrataCampoStringRFC(linha.GetValue("PLTYP").ToString()), "S", Validar.TrataCampoStringRFC(linha.GetValue("PLTYP").ToString()), "2013-01-01", "2999-12-31", "N", 0, 0, 0, "N", "N", 0); }
                                catch (Exception e1)
                                {(new JobLog() { ID_JOB = ID_JOB, TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Lista Preço " + linha.GetValue("PLTYP").ToString() + " : " + e1.Message.ToString(), TEMPO_DURACAO = "0", ID_PDA = "0", TIPO = "E" }).Inserir(); }                            
                            }

                            // The lookup keys on list code, material number and the two dates,
                            // with DATBI passed before DATAB. It returns an action code: "U"
                            // updates, "I" inserts, and any other value leaves the row untouched.
                            // An exception here is not caught per row, so it ends the loop.
                            string myOq = ListaPreco.GetListaItem(ID_JOB, 1, Validar.TrataCampoStringRFC(linha.GetValue("PLTYP").ToString()), Validar.TrataCampoIntRFC(linha.GetValue("MATNR").ToString()), Validar.TrataCampoDataRFC(linha.GetValue("DATBI").ToString()), Validar.TrataCampoDataRFC(linha.GetValue("DATAB").ToString()) );
                            if (myOq == "U")
                            {
                                try
                                { ListaPreco.UpdateListaPrecoItem(ID_JOB, 1, Validar.TrataCampoStringRFC(linha.GetValue("PLTYP").ToString()), Validar.TrataCampoIntRFC(linha.GetValue("MATNR").ToString()), Validar.TrataCampoDoubleRFC(linha.GetValue("PRECO").ToString()), Validar.TrataCampoDoubleRFC(linha.GetValue("VERPR").ToString()), Validar.TrataCampoDoubleRFC(linha.GetValue("CAMPOAD4").ToString()), Validar.TrataCampoStringRFC(linha.GetValue("VTWEG").ToString()),Validar.TrataCampoStringRFC(linha.GetValue("WERKS").ToString()), Validar.TrataCampoDoubleRFC(linha.GetValue("CAMPOAD5").ToString()), Validar.TrataCampoDoubleRFC(linha.GetValue("VKP02").ToString()), Validar.TrataCampoDataRFC(linha.GetValue("DATBI").ToString()), Validar.TrataCampoDataRFC(linha.GetValue("DATAB").ToString()), Validar.TrataCampoDoubleRFC(linha.GetValue("PMIN").ToString()), Validar.TrataCampoDoubleRFC(linha.GetValue("PMAX").ToString()), Validar.TrataCampoStringRFC(linha.GetValue("DOCITM").ToString()), Validar.TrataCampoDoubleRFC(linha.GetValue("VLRICMSST_S").ToString()), Validar.TrataCampoDoubleRFC(linha.GetValue("VLRICMSST").ToString()), Validar.TrataCampoDoubleRFC(linha.GetValue("ALI_ICMS").ToString()), "", "", "", ""); }
                                catch (Exception e1)
                                {(new JobLog() { ID_JOB = ID_JOB, TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao atualizar Lista Preço Item " + linha.GetValue("PLTYP").ToString() + " Prod. " + linha.GetValue("MATNR").ToString() + " : " + e1.Message.ToString(), TEMPO_DURACAO = "0", ID_PDA = "0", TIPO = "E" }).Inserir(); }                            
                            }
                            else
                            {
                                // Only an explicit "I" inserts; an empty or unexpected code from
                                // the lookup skips the row without a log entry.
                                if (myOq == "I")
                                {
                                    try
                                    { ListaPreco.InsertListaPrecoItem(ID_JOB, 1, Validar.TrataCampoStringRFC(linha.GetValue("PLTYP").ToString()), Validar.TrataCampoIntRFC(linha.GetValue("MATNR").ToString()), Validar.TrataCampoDoubleRFC(linha.GetValue("PRECO").ToString()), 0, 0, Validar.TrataCampoDoubleRFC(linha.GetValue("CAMPOAD4").ToString()),Validar.TrataCampoStringRFC(linha.GetValue("VTWEG").ToString()), Validar.TrataCampoStringRFC(linha.GetValue("WERKS").ToString()), Validar.TrataCampoDoubleRFC(linha.GetValue("CAMPOAD5").ToString()), Validar.TrataCampoDoubleRFC(linha.GetValue("VKP02").ToString()), Validar.TrataCampoDataRFC(linha.GetValue("DATBI").ToString()), Validar.TrataCampoDataRFC(linha.GetValue("DATAB").ToString()), Validar.TrataCampoDoubleRFC(linha.GetValue("PMIN").ToString()), Validar.TrataCampoDoubleRFC(linha.GetValue("PMAX").ToString()), Validar.TrataCampoStringRFC(linha.GetValue("DOCITM").ToString()), Validar.TrataCampoDoubleRFC(linha.GetValue("VLRICMSST_S").ToString()), Validar.TrataCampoDoubleRFC(linha.GetValue("VLRICMSST").ToString()), Validar.TrataCampoDoubleRFC(linha.GetValue("ALI_ICMS").ToString()), "", "", "", ""); }
                                    catch (Exception e1)
                                    { (new JobLog() { ID_JOB = ID_JOB, TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir ListaPrecoItem " + linha.GetValue("PLTYP").ToString() + " Prod. " + linha.GetValue("MATNR").ToString() + " : " + e1.Message.ToString(), TEMPO_DURACAO = "0", ID_PDA = "0", TIPO = "E" }).Inserir(); }
                                }
                            }
                        }
                    }
                    // These run only when at least one row came back, after the loop has finished;
                    // an empty result skips both the parameter log and the auto-clean.
                    MyPrcCargaParams.GeraLogParamsExecutados(ID_JOB, ID_DATASETEXT);
                    MyPrcCargaParams.ProcessaAutoClean(ID_JOB, ID_DATASETEXT);
                }
                else
                {
                    (new JobLog() { ID_JOB = ID_JOB, TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " Alerta - Retorno da RFC sem Dados!", TEMPO_DURACAO = "0", ID_PDA = "0", TIPO = "A" }).Inserir();
                }
            }
            catch (Exception ex)
            {
                (new JobLog() { ID_JOB = ID_JOB, TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable tabelapreco sapnco () : " + ex.Message.ToString(), TEMPO_DURACAO = "0", ID_PDA = "0", TIPO = "E" }).Inserir();
             }
        }
    }
}
