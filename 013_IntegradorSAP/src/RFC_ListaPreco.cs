/*
 * Synchronises price lists and their items from an SAP RFC into local tables. Each output row is
 * read by field name (PLTYP, MATNR, prices, dates and ICMS values). For every row, the price list
 * named by PLTYP is created first if GetLista does not find it. GetListaItem then returns an
 * operation code for the item, keyed by list, material, DATBI and DATAB. "U" updates the item, "I"
 * inserts it, and any other code leaves the row untouched. Insert and update failures are logged
 * per row, while lookup failures end the run through the outer catch.
 */
using System;
using SAP.Middleware.Connector;
using CAD_MSSQL;
using BrireZa;

namespace Integrador_SAP
{
    public class RFC_ListaPreco
    {
        /// <summary>
        /// COMANDOEXECUCAO names the RFC and PARAMETROADICIONAL names its output table. The
        /// destination is looked up by ID_JOB's text.
        /// </summary>
        public static void Read_TableLISTAPRECO(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {

            RfcDestination RFCConnect;
            RfcRepository RFCRepos;
            IRfcFunction InboFunction;
            IRfcTable InboParameter;

            try
            {
                // The destination is fetched and the function invoked with no inputs set. Any
                // connection or name error here goes straight to the outer catch.
                RFCConnect = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RFCRepos = RFCConnect.Repository;
                InboFunction = RFCRepos.CreateFunction(COMANDOEXECUCAO.Trim());
                InboFunction.Invoke(RFCConnect);

                InboParameter = InboFunction.GetTable(PARAMETROADICIONAL);


                // An empty result is logged as an alert with its own wording ("sem Dados"), which
                // differs from the empty-table text in the other RFC readers.
                if (InboParameter.RowCount > 0)
                {
                    using (Conexao ObjTrans = new Conexao())
                    {
                        // Rows are handled one at a time. The list insert and the item insert or
                        // update for a row finish before the next row starts, so a new list exists
                        // before its first item is written.
                        foreach (IRfcStructure oLinha in InboParameter)
                        {


                            // Verifica se a Lista é Nova e faz a Inclusão na PRODUTO_VD_LISTAPRECO
                            if (!BrireZa.Sistema.ListaPreco.GetLista(ID_JOB,1, CSB.Validar.TrataCampoStringRFC(oLinha.GetValue("PLTYP").ToString())))
                            {
                                // If this list insert fails, the error is logged and the row still
                                // goes on to the item lookup. That means an item can be attempted
                                // against a list that was not created.
                                try
                                {
                                    // The PLTYP value fills three text arguments: code, name and
                                    // the value after "S". The rest are fixed literals: a validity
                                    // range, "N" flags, three zeros and a trailing 1. All lists
                                    // created here share those defaults.
                                    BrireZa.Sistema.ListaPreco.InsertListaPreco(ID_JOB,1,
                                                                   CSB.Validar.TrataCampoStringRFC(oLinha.GetValue("PLTYP").ToString()),
                                                                   CSB.Validar.TrataCampoStringRFC(oLinha.GetValue("PLTYP").ToString()),
                                                                   "S",
                                                                   CSB.Validar.TrataCampoStringRFC(oLinha.GetValue("PLTYP").ToString()),
                                                                   "2013-01-01",
                                                                   "2999-12-31",
                                                                   "N",
                                                                   0,
                                                                   0,
                                                                   0,
                                                                    "N",
                                                                    "N",
                                                                    1  
                                                                   );
                                }
                                catch (Exception _Excpt)
                                {
                                    BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                                    _JobLog.ID_JOB = ID_JOB;
                                    _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Lista Preço " + oLinha.GetValue("PLTYP").ToString() + " : " + _Excpt.Message.ToString();
                                    _JobLog.TEMPO_DURACAO = "0";
                                    _JobLog.ID_PDA = "0";
                                    _JobLog.TIPO = "E";
                                    _JobLog.Inserir();
                                }
                            }

                            // Holds the code returned by GetListaItem. Only "U" and "I" are acted
                            // on below, so a row whose code is anything else is skipped without a
                            // log entry.
                            String OperacaoListaPreco;

                            //  Verifica se o ListaPrecoItem é Novo
                            OperacaoListaPreco = BrireZa.Sistema.ListaPreco.GetListaItem(ID_JOB,1,
                                                                        CSB.Validar.TrataCampoStringRFC(oLinha.GetValue("PLTYP").ToString()),
                                                                        CSB.Validar.TrataCampoIntRFC(oLinha.GetValue("MATNR").ToString()),
                                                                        CSB.Validar.TrataCampoDataRFC(oLinha.GetValue("DATBI").ToString()),
                                                                        CSB.Validar.TrataCampoDataRFC(oLinha.GetValue("DATAB").ToString()));


                            // The update passes VERPR in the slot after PRECO and ends with four
                            // empty strings. Parameter positions must match UpdateListaPrecoItem's
                            // signature exactly, since every argument is positional.
                            if (OperacaoListaPreco == "U")
                            {
                                // Se já Existe faz a atualização
                                try
                                {
                                    // MATNR goes through the integer parser, so a material number
                                    // with letters depends on how TrataCampoIntRFC handles it. The
                                    // same parsed value is used in the lookup, the update and the
                                    // insert.
                                    BrireZa.Sistema.ListaPreco.UpdateListaPrecoItem(
                                                                   ID_JOB,
                                                                   1, 
                                                                   CSB.Validar.TrataCampoStringRFC(oLinha.GetValue("PLTYP").ToString()),
                                                                   CSB.Validar.TrataCampoIntRFC(oLinha.GetValue("MATNR").ToString()),
                                                                   CSB.Validar.TrataCampoDoubleRFC(oLinha.GetValue("PRECO").ToString()),
                                                                   CSB.Validar.TrataCampoDoubleRFC(oLinha.GetValue("VERPR").ToString()),
                                                                   CSB.Validar.TrataCampoDoubleRFC(oLinha.GetValue("CAMPOAD4").ToString()),
                                                                   CSB.Validar.TrataCampoStringRFC(oLinha.GetValue("VTWEG").ToString()),
                                                                   CSB.Validar.TrataCampoStringRFC(oLinha.GetValue("WERKS").ToString()),
                                                                   CSB.Validar.TrataCampoDoubleRFC(oLinha.GetValue("CAMPOAD5").ToString()),
                                                                   CSB.Validar.TrataCampoDoubleRFC(oLinha.GetValue("VKP02").ToString()),
                                                                   CSB.Validar.TrataCampoDataRFC(oLinha.GetValue("DATBI").ToString()),
                                                                   CSB.Validar.TrataCampoDataRFC(oLinha.GetValue("DATAB").ToString()),
                                                                   CSB.Validar.TrataCampoDoubleRFC(oLinha.GetValue("PMIN").ToString()),
                                                                   CSB.Validar.TrataCampoDoubleRFC(oLinha.GetValue("PMAX").ToString()),
                                                                   CSB.Validar.TrataCampoStringRFC(oLinha.GetValue("DOCITM").ToString()),
                                                                   CSB.Validar.TrataCampoDoubleRFC(oLinha.GetValue("VLRICMSST_S").ToString()),
                                                                   CSB.Validar.TrataCampoDoubleRFC(oLinha.GetValue("VLRICMSST").ToString()),
                                                                   CSB.Validar.TrataCampoDoubleRFC(oLinha.GetValue("ALI_ICMS").ToString()),
                                                                   "",
                                                                   "",
                                                                   "",
                                                                   "");
                                }
                                catch (Exception _Excpt)
                                {
                                    // The log entry quotes the raw PLTYP and MATNR values, not the
                                    // parsed ones, so it shows exactly what SAP sent.
                                    BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                                    _JobLog.ID_JOB = ID_JOB;
                                    _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao atualizar Lista Preço Item " + oLinha.GetValue("PLTYP").ToString() + " Prod. " + oLinha.GetValue("MATNR").ToString() + " : " + _Excpt.Message.ToString();
                                    _JobLog.TEMPO_DURACAO = "0";
                                    _JobLog.ID_PDA = "0";
                                    _JobLog.TIPO = "E";
                                    _JobLog.Inserir();
                                }
                            }
                            else if (OperacaoListaPreco == "I")
                            {
                                // Se não existe faz a inclusão 
                                try
                                {
                                    
                                      // The insert sends two literal zeros after PRECO where the
                                      // update sends VERPR, so its argument list is one longer.
                                      // After that, the field order matches the update: CAMPOAD4
                                      // through ALI_ICMS, then four empty strings.
                                      BrireZa.Sistema.ListaPreco.InsertListaPrecoItem(  
                                                                    ID_JOB,
                                                                    1,
                                                                   CSB.Validar.TrataCampoStringRFC(oLinha.GetValue("PLTYP").ToString()),
                                                                   CSB.Validar.TrataCampoIntRFC(oLinha.GetValue("MATNR").ToString()),
                                                                   CSB.Validar.TrataCampoDoubleRFC(oLinha.GetValue("PRECO").ToString()),
                                                                   0,
                                                                   0,
                                                                   CSB.Validar.TrataCampoDoubleRFC(oLinha.GetValue("CAMPOAD4").ToString()),
                                                                   CSB.Validar.TrataCampoStringRFC(oLinha.GetValue("VTWEG").ToString()),
                                                                   CSB.Validar.TrataCampoStringRFC(oLinha.GetValue("WERKS").ToString()),
                                                                   CSB.Validar.TrataCampoDoubleRFC(oLinha.GetValue("CAMPOAD5").ToString()),
                                                                   CSB.Validar.TrataCampoDoubleRFC(oLinha.GetValue("VKP02").ToString()),
                                                                   CSB.Validar.TrataCampoDataRFC(oLinha.GetValue("DATBI").ToString()),
                                                                   CSB.Validar.TrataCampoDataRFC(oLinha.GetValue("DATAB").ToString()),
                                                                   CSB.Validar.TrataCampoDoubleRFC(oLinha.GetValue("PMIN").ToString()),
                                                                   CSB.Validar.TrataCampoDoubleRFC(oLinha.GetValue("PMAX").ToString()),
                                                                   CSB.Validar.TrataCampoStringRFC(oLinha.GetValue("DOCITM").ToString()),
                                                                   CSB.Validar.TrataCampoDoubleRFC(oLinha.GetValue("VLRICMSST_S").ToString()),
                                                                   CSB.Validar.TrataCampoDoubleRFC(oLinha.GetValue("VLRICMSST").ToString()),
                                                                   CSB.Validar.TrataCampoDoubleRFC(oLinha.GetValue("ALI_ICMS").ToString()),
                                                                   "",
                                                                   "",
                                                                   "",
                                                                   "");   
                                    
                                    

                                }
                                catch (Exception _Excpt)
                                {
                                    // A failed item insert is logged with the list and product and
                                    // does not stop the loop.
                                    BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                                    _JobLog.ID_JOB = ID_JOB;
                                    _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir ListaPrecoItem " + oLinha.GetValue("PLTYP").ToString() + " Prod. " + oLinha.GetValue("MATNR").ToString() + " : " + _Excpt.Message.ToString();
                                    _JobLog.TEMPO_DURACAO = "0";
                                    _JobLog.ID_PDA = "0";
                                    _JobLog.TIPO = "E";
                                    _JobLog.Inserir();
                                }
                            }

                        }
                    }

                }
                else
                {
                    // TIPO "A" marks this as an alert. It is written only when the RFC succeeded
                    // but returned zero rows.
                    BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                    _JobLog.ID_JOB = ID_JOB;
                    _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " Alerta - Retorno da RFC sem Dados!";
                    _JobLog.TEMPO_DURACAO = "0";
                    _JobLog.ID_PDA = "0";
                    _JobLog.TIPO = "A";
                    _JobLog.Inserir();
                }
            }

            catch (Exception _Excpt)
            {
                // Reached on RFC errors and on exceptions from GetLista, GetListaItem or GetValue.
                // Because those calls sit outside the per-row try blocks, any rows not yet
                // processed are abandoned.
                BrireZa.Servico.JobLog _JobLog = new BrireZa.Servico.JobLog();
                _JobLog.ID_JOB = ID_JOB;
                _JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable tabelapreco sapnco () : " + _Excpt.Message.ToString();
                _JobLog.TEMPO_DURACAO = "0";
                _JobLog.ID_PDA = "0";
                _JobLog.TIPO = "E";
                _JobLog.Inserir();
            }

        }
    }
}
