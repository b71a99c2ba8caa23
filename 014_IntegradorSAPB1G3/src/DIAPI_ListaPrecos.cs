/*
 * Loads price lists and item prices from an SAP Business One company into the local lists through
 * a DI API recordset. First, each OPLN header is matched to a local list by its B1 number in
 * CODLSTPRC_B1, then updated or inserted. Then the same recordset runs a second query, and the
 * ITM1 prices of sellable, non-phantom items are matched to local products and lists, then updated
 * or inserted. A failing row is logged with its keys and the loop moves on, while a failure of the
 * connection or of a query is logged once and ends the load.
 */
using System;
using System.Globalization;
using BrireZa.Servico;
using CAD_MSSQL;
using BrireZa.Sistema;

namespace Integrador_SAPB1.G3
{
    public class DIAPI_ListaPrecos
    {
        public static void CargaListaPrecos(int ID_JOB, int COD_EMP, string ID_CLIENTE)
        {
            // str_atu_ins is set just before each update or insert, so it names the action in
            // progress. A failure in a lookup before that point shows the label left by the
            // previous row, or an empty one on the first row.
            string str_atu_ins = "";
            string vCOD_LSTPRC = "";

            try
            {
                using (ConexaoB1 _conexaoB1 = new ConexaoB1())
                {
                    // Only a Con of 0 goes on. Any other value ends the method without a log
                    // entry.
                    if (_conexaoB1.Con == 0)
                    {
                        SAPbobsCOM.Recordset _RecSetsap;
                        // One recordset serves both passes, so the second DoQuery replaces the
                        // header rows.
                        _RecSetsap = _conexaoB1.Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);

                        // Headers (OPLN): the B1 list number goes to CODLSTPRC_B1 and is also the COD_LSTPRC of a
                        // new list; null validity dates become an open-ended range.
                        _RecSetsap.DoQuery("SELECT CAST(LISTNUM AS VARCHAR) COD_LSTPRC, SUBSTRING(LISTNAME,1,40) DESCRICAO, CASE WHEN ISNULL(VALIDFOR,'Y') = 'Y' THEN 'S' ELSE 'N' END ATIVO, SUBSTRING(LISTNAME,1,7) ABREVIACAO, CONVERT(VARCHAR(10),ISNULL(VALIDFROM,'20130101'),121) DT_VIGENCIA_INICIO, CONVERT(VARCHAR(10),ISNULL(VALIDTO,'29991231'),121) DT_VIGENCIA_FINAL FROM OPLN WITH(NOLOCK)");

                        // When OPLN returns no rows, an alert of type A is logged and the item
                        // pass is skipped as well.
                        if (_RecSetsap.RecordCount > 0)
                        {
                            while (_RecSetsap.EoF == false)
                            {
                                try
                                {
                                    // An empty result means no local list carries this B1 number
                                    // in CODLSTPRC_B1.
                                    vCOD_LSTPRC = ListaPreco.GetExistsListaPrecoIntegra(COD_EMP.ToString(), "CODLSTPRC_B1", _RecSetsap.Fields.Item(0).Value);

                                    if (vCOD_LSTPRC != "")
                                    {
                                        str_atu_ins = "ao Atualizar";
                                        // The fields are passed by position: 1 is the description,
                                        // 2 is active, 3 is the abbreviation, and 4 and 5 are the
                                        // validity start and end.
                                        ListaPreco.UpdateListaPrecoIntegra(ID_JOB, COD_EMP, vCOD_LSTPRC, _RecSetsap.Fields.Item(1).Value, _RecSetsap.Fields.Item(2).Value, _RecSetsap.Fields.Item(3).Value, _RecSetsap.Fields.Item(4).Value, _RecSetsap.Fields.Item(5).Value, "CODLSTPRC_B1", _RecSetsap.Fields.Item(0).Value);
                                    }
                                    else
                                    {
                                        str_atu_ins = "ao Inserir";
                                        // A new list takes the B1 number as its own COD_LSTPRC and
                                        // also stores it in CODLSTPRC_B1, so the item pass can
                                        // find it by that number.
                                        ListaPreco.InsertListaPrecoIntegra(ID_JOB, COD_EMP, _RecSetsap.Fields.Item(0).Value, _RecSetsap.Fields.Item(1).Value, _RecSetsap.Fields.Item(2).Value, _RecSetsap.Fields.Item(3).Value, _RecSetsap.Fields.Item(4).Value, _RecSetsap.Fields.Item(5).Value, "N", 0, 0, 0, "S", "N", "0", "CODLSTPRC_B1", _RecSetsap.Fields.Item(0).Value);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    JobLog _LogErroDris = new JobLog();
                                    _LogErroDris.ID_JOB = ID_JOB;
                                    _LogErroDris.TEXTO_LOG = "Erro : Execução Carga Listas de Preços(CargaListaPrecos) SAP B1 " + str_atu_ins + " Lista de Preço " + _RecSetsap.Fields.Item(0).Value + " - " + _RecSetsap.Fields.Item(1).Value + ". Msg.Orig.: " + ex.Message;
                                    _LogErroDris.TEMPO_DURACAO = "0";
                                    _LogErroDris.ID_PDA = "0";
                                    _LogErroDris.TIPO = "E";
                                    _LogErroDris.Inserir();
                                }
                                // MoveNext sits outside the try, so a failing row still advances.
                                // Otherwise EoF would never turn true.
                                _RecSetsap.MoveNext();
                            }

                            // Items (ITM1): only products already loaded (CODPROD_B1) and prices above zero.
                            _RecSetsap.DoQuery("SELECT CAST(PRC.PRICELIST AS VARCHAR) COD_LSTPRC, PRC.ITEMCODE COD_PROD, REPLACE(CAST(PRC.PRICE AS VARCHAR),',','.') VR_VENDA, CONVERT(VARCHAR(10),ISNULL(LST.VALIDFROM,'20130101'),121) DT_INI_VALIDADE, CONVERT(VARCHAR(10),ISNULL(LST.VALIDTO,'29991231'),121) DT_FIM_VALIDADE FROM ITM1 PRC WITH(NOLOCK) INNER JOIN OPLN LST WITH(NOLOCK) ON(PRC.PRICELIST=LST.LISTNUM) INNER JOIN OITM IT WITH(NOLOCK) ON(PRC.ITEMCODE=IT.ITEMCODE) WHERE IT.SELLITEM='Y' AND IT.PHANTOM='N' AND PRC.PRICE > 0");

                            while (_RecSetsap.EoF == false)
                            {
                                try
                                {
                                    // A result of "0" is treated as a product not found, and the
                                    // row is then skipped silently, as is a price whose list could
                                    // not be found.
                                    string vCOD_PROD = ConsultaDB.RetornaCodUP(COD_EMP.ToString(), "CE_PRODUTOS", "COD_PROD", "CODPROD_B1", _RecSetsap.Fields.Item(1).Value);
                                    vCOD_LSTPRC = ListaPreco.GetExistsListaPrecoIntegra(COD_EMP.ToString(), "CODLSTPRC_B1", _RecSetsap.Fields.Item(0).Value);

                                    if (vCOD_PROD != "0" && vCOD_LSTPRC != "")
                                    {
                                        double vVR_VENDA = double.Parse(_RecSetsap.Fields.Item(2).Value, CultureInfo.InvariantCulture);
                                        string vDT_INI = _RecSetsap.Fields.Item(3).Value, vDT_FIM = _RecSetsap.Fields.Item(4).Value;

                                        // vCOD_PROD is parsed as an integer here and in each call
                                        // below. A non-numeric code throws, and the catch logs it
                                        // for that row.
                                        if (ListaPreco.GetListaItemExists(ID_JOB, COD_EMP, vCOD_LSTPRC, int.Parse(vCOD_PROD)))
                                        {
                                            str_atu_ins = "ao Atualizar";
                                            ListaPreco.UpdateListaPrecoItem(ID_JOB, COD_EMP, vCOD_LSTPRC, int.Parse(vCOD_PROD), vVR_VENDA, 0, "S", "N", 0, 0, 0, vDT_INI, vDT_FIM, 0, 0, "", 0, 0, "", "", "", "", "");
                                        }
                                        else
                                        {
                                            str_atu_ins = "ao Inserir";
                                            ListaPreco.InsertListaPrecoItem(ID_JOB, COD_EMP, vCOD_LSTPRC, int.Parse(vCOD_PROD), vVR_VENDA, 0, 0, "S", "N", 0, 0, 0, vDT_INI, vDT_FIM, 0, 0, "", 0, 0, "", "", "", "", "");
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    JobLog _LogErroDris = new JobLog();
                                    _LogErroDris.ID_JOB = ID_JOB;
                                    _LogErroDris.TEXTO_LOG = "Erro : Execução Carga Listas de Preços(CargaListaPrecos) SAP B1 " + str_atu_ins + " Item " + _RecSetsap.Fields.Item(1).Value + " da Lista " + _RecSetsap.Fields.Item(0).Value + ". Msg.Orig.: " + ex.Message;
                                    _LogErroDris.TEMPO_DURACAO = "0";
                                    _LogErroDris.ID_PDA = "0";
                                    _LogErroDris.TIPO = "E";
                                    _LogErroDris.Inserir();
                                }
                                // As in the header loop, advancing outside the try keeps one bad
                                // price row from stopping the pass.
                                _RecSetsap.MoveNext();
                            }
                        }
                        else
                        {
                            JobLog _LogErroDris = new JobLog();
                            _LogErroDris.ID_JOB = ID_JOB;
                            _LogErroDris.TEXTO_LOG = "Alerta : Execução Carga Listas de Preços(CargaListaPrecos) SAP B1 - sem Retorno de registros";
                            _LogErroDris.TEMPO_DURACAO = "0";
                            _LogErroDris.ID_PDA = "0";
                            _LogErroDris.TIPO = "A";
                            _LogErroDris.Inserir();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This catch covers the connection and both queries. Row errors never reach it,
                // because they are caught inside each loop.
                JobLog _LogErroDris = new JobLog();
                _LogErroDris.ID_JOB = ID_JOB;
                _LogErroDris.TEXTO_LOG = "Erro : Execução Carga Listas de Preços(CargaListaPrecos) SAP B1. Msg.Orig.: " + ex.Message;
                _LogErroDris.TEMPO_DURACAO = "0";
                _LogErroDris.ID_PDA = "0";
                _LogErroDris.TIPO = "E";
                _LogErroDris.Inserir();
            }
        }
    }
}
