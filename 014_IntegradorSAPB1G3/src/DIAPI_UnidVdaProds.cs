/*
 * Copies every unit of measure from the SAP Business One OUOM table into the integration's unit
 * table, keyed by the B1 entry number. Each row is looked up locally, then updated if a link
 * exists or inserted if not. Failures on a single row are logged and the loop moves on. An empty
 * result logs an alert, and any error outside the row loop is logged once as a general failure.
 */
using System;
using CAD_MSSQL;
using BrireZa;
using BrireZa.Sistema;
using BrireZa.Servico;
using SAPbobsCOM;

namespace Integrador_SAPB1.G3
{
    //030
    public class DIAPI_UnidVdaProds //Carga as Unidades de Produtos
    {
        /// <summary>
        /// ID_JOB tags every log entry written here, and COD_EMP scopes both the lookup and the
        /// writes.
        /// </summary>
        public static void CargaUnidVdaProdutos(int ID_JOB, int COD_EMP, String ID_CLIENTE)
        {
            String _ret = "";
            String _modo = "";
            try
            {
                using (ConexaoB1 SAP = new ConexaoB1())
                {
                    // Work only runs when Con is 0; any other value ends the method without a log
                    // entry.
                    if (SAP.Con == 0)
                    {
                        Recordset _B1rs = SAP.Company.GetBusinessObject(BoObjectTypes.BoRecordset);
                        // Column positions are used below: 0 is the entry number as text (the link
                        // key), 1 is the first three characters of the code, and 2 is the full
                        // code.
                        _B1rs.DoQuery("SELECT CAST(UOMENTRY AS VARCHAR(10)) CODUNID_B1, SUBSTRING(UOMCODE,1,3) COD_UM_UP, UOMCODE COD_UM, UOMNAME NOME_UM FROM OUOM");
                        if (_B1rs.RecordCount > 0)
                        {
                            while (!_B1rs.EoF)
                            {
                                try
                                {
                                    // Any result other than "0" is taken as the local COD_UNID
                                    // already linked to this entry number.
                                    _ret = ConsultaDB.RetornaCodUP(COD_EMP.ToString(), "CE_UNIDADES", "COD_UNID", "CODUNID_B1", _B1rs.Fields.Item(0).Value);
                                    if (_ret != "0") //Existe
                                    {
                                        // _modo is set before each call so the catch block can say
                                        // which operation failed.
                                        _modo = "ao Atualizar";
                                        Produtos.UpdateUnidProdIntegra(ID_JOB, COD_EMP, _ret, _B1rs.Fields.Item(2).Value, _B1rs.Fields.Item(0).Value, "CODUNID_B1");
                                    }

                                    else //Nao Existe - Inserir
                                    {
                                        _modo = "ao Inserir";
                                        // New rows get the shortened code as their own code, so
                                        // "CAIXA" is stored as "CAI" next to the full code.
                                        Produtos.InsertUnidProdIntegra(ID_JOB, COD_EMP, _B1rs.Fields.Item(1).Value, _B1rs.Fields.Item(2).Value, _B1rs.Fields.Item(0).Value, "CODUNID_B1");
                                    }
                                }

                                catch (Exception _ex)
                                {
                                    // Catching per row lets the remaining units load even when one
                                    // fails.
                                    JobLog _log = new JobLog();
                                    _log.ID_JOB = ID_JOB;
                                    _log.TEXTO_LOG = "Erro : Execução Carga Unidades de Produtos" + "(CargaUnidVdaProdutos)" + " SAP B1 " + _modo + " Unidades de Produtos " + _B1rs.Fields.Item(0).Value + " - " +  _B1rs.Fields.Item(2).Value + ". Msg.Orig.: " + _ex.Message.ToString();
                                    _log.TEMPO_DURACAO = "0";
                                    _log.ID_PDA = "0";
                                    _log.TIPO = "E";
                                    _log.Inserir();
                                }
                                // MoveNext sits outside the try so the cursor still advances after
                                // a failed row, which keeps the loop from repeating the same
                                // record forever.
                                _B1rs.MoveNext();
                            }
                        }

                        else
                        {
                            // Type "A" marks an alert rather than an error when OUOM returns no
                            // rows.
                            JobLog _log = new JobLog();
                            _log.ID_JOB = ID_JOB;
                            _log.TEXTO_LOG = "Alerta : Execução Carga Unidades de Produtos" + "(CargaUnidVdaProdutos)" + " SAP B1" + " - sem Retorno de registros";
                            _log.TEMPO_DURACAO = "0";
                            _log.ID_PDA = "0";
                            _log.TIPO = "A";
                            _log.Inserir();
                        }
                    }
                }
            }

            catch (Exception _ex)
            {
                // This catch covers connection and query failures, so its message names no
                // particular unit.
                JobLog _log = new JobLog();
                _log.ID_JOB = ID_JOB;
                _log.TEXTO_LOG = "Erro : Execução Carga Unidades de Produtos" + "(CargaUnidVdaProdutos)" + " SAP B1. Msg.Orig.: " + _ex.Message;
                _log.TEMPO_DURACAO = "0";
                _log.ID_PDA = "0";
                _log.TIPO = "E";
                _log.Inserir();
            }
        }
    }
}
