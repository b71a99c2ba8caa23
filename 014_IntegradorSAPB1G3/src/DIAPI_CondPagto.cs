/*
 * Copies payment terms from SAP Business One into the local TCPG table. A DI API recordset reads
 * every row of OCTG. For each row, a lookup on the SAP group number decides whether the matching
 * local code is updated or a new code is inserted. A failure on one row is logged to JobLog and
 * the loop moves on. An empty result logs an alert, and any error outside the loop logs one error
 * and ends the run.
 */
using System;
using System.Data.SqlClient;
using BrireZa.Servico;
using CAD_MSSQL;
using BrireZa.Sistema;


namespace Integrador_SAPB1.G3
{
    public class DIAPI_CondPagto
    {        
       /// <summary>
       /// ID_JOB tags every log entry and is passed to the insert and update calls; COD_EMP scopes
       /// the lookup of existing codes.
       /// </summary>
       public static void CargaCondPagto(int ID_JOB, Int32 COD_EMP, string ID_CLIENTE)
       {            
            // "0" is the value RetornaCodUP returns when no local row matches; any other value is
            // parsed as the local COD_PAGTO to update.
            string _Atualiza_Insere = "0";
            string str_atu_ins = "";

            try
            {

                using (ConexaoB1 _conexaoB1 = new ConexaoB1())
                {

                // The load runs only when Con is zero; any other value ends the method without
                // writing a log entry.
                if (_conexaoB1.Con == 0)                    
                {

                    SAPbobsCOM.Recordset _RecSetsap;
                    _RecSetsap = _conexaoB1.Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);

                    // Fields are read by position: 0 is the group number as text, 1 the
                    // description cut to 40 characters, 2 the installment count (null becomes 0)
                    // and 5 the minimum value. Decimal columns are cast to text with commas
                    // replaced by dots, so "12,50" becomes "12.50", and a null becomes "0.00".
                    _RecSetsap.DoQuery("SELECT CAST(GROUPNUM AS VARCHAR) COD_PAGTO, SUBSTRING(PYMNTGROUP,1,40) DESCRICAO, ISNULL(InstNum,0) PARCELAS, CAST(LISTNUM AS VARCHAR) COD_LSTPRC, REPLACE(ISNULL(CAST(VOLUMDSCNT AS VARCHAR),'0.00'),',','.') PERC_DESCONTO_PERMITIDO, REPLACE(ISNULL(CAST(OBLIGLIMIT AS VARCHAR),'0.00'),',','.') VLR_MIN FROM OCTG CPG WITH(NOLOCK)");
                 
                         if (_RecSetsap.RecordCount > 0)
                         {
                             while (_RecSetsap.EoF == false)
                             {
                                 try
                                 {                                        
                                    // Searches TCPG for this company where CODPAGTO_B1 equals the
                                    // SAP group number and returns its COD_PAGTO.
                                    _Atualiza_Insere = CAD_MSSQL.ConsultaDB.RetornaCodUP(COD_EMP.ToString(), "TCPG", "COD_PAGTO", "CODPAGTO_B1", _RecSetsap.Fields.Item(0).Value);                                                                                                        
                                        
                                        if(_Atualiza_Insere !="0")
                                        {
                                            str_atu_ins = "ao Atualizar";                                            
                                            BrireZa.Sistema.CondPagto.UpdateCondPagtoIntegra(ID_JOB, COD_EMP, int.Parse(_Atualiza_Insere), _RecSetsap.Fields.Item(1).Value, "N", "0.00", _RecSetsap.Fields.Item(2).Value, 0, "S", "S", "0", "S", _RecSetsap.Fields.Item(5).Value, "0", 0, "CODPAGTO_B1", _RecSetsap.Fields.Item(0).Value);

                                        } else {

                                            str_atu_ins = "ao Inserir";
                                            // The new code comes from MaxCodTabela on
                                            // TCPG.COD_PAGTO. CODPAGTO_B1 and the SAP number are
                                            // stored as the link that the next run's lookup
                                            // matches, so that row is then updated rather than
                                            // inserted again.
                                            BrireZa.Sistema.CondPagto.InsertCondPagtoIntegra(ID_JOB, COD_EMP, CAD_MSSQL.ConsultaDB.MaxCodTabela("TCPG", "COD_PAGTO"), _RecSetsap.Fields.Item(1).Value, "N", "0.00", _RecSetsap.Fields.Item(2).Value, 0, "S", "S", "0", "S", _RecSetsap.Fields.Item(5).Value, "0", 0, "CODPAGTO_B1", _RecSetsap.Fields.Item(0).Value);
                                        }
                                          
                            } catch (Exception ex) {
                                 JobLog _LogErroDris = new JobLog();
                                 _LogErroDris.ID_JOB = ID_JOB;
                                 _LogErroDris.TEXTO_LOG = "Erro : Execução Carga Condições de Pagamento(CargaCondPagto) SAP B1 " + str_atu_ins + " Condição Pagamento " + _RecSetsap.Fields.Item(0).Value + " - " + _RecSetsap.Fields.Item(1).Value + ". Msg.Orig.: " + ex.Message.ToString();
                                 _LogErroDris.TEMPO_DURACAO = "0";
                                 _LogErroDris.ID_PDA = "0";
                                 _LogErroDris.TIPO = "E";
                                 _LogErroDris.Inserir();
                             }
                               // Sits outside the row try, so a row that fails still advances the
                               // cursor; without this call the loop would never reach EoF.
                               _RecSetsap.MoveNext();
                         }
                     } else {
                        // Logs type "A" when OCTG returns no rows.
                        JobLog _LogErroDris = new JobLog();
                        _LogErroDris.ID_JOB = ID_JOB;
                        _LogErroDris.TEXTO_LOG = "Alerta : Execução Carga Condições de Pagamento(CargaCondPagto) SAP B1 - sem Retorno de registros";
                        _LogErroDris.TEMPO_DURACAO = "0";
                        _LogErroDris.ID_PDA = "0";
                        _LogErroDris.TIPO = "A";
                        _LogErroDris.Inserir();
                         } } } }
                 catch (Exception ex)
                 {
                    // Catches connection or query failures and logs one "E" entry; no further rows
                    // are processed.
                    JobLog _LogErroDris = new JobLog();
                    _LogErroDris.ID_JOB = ID_JOB;
                    _LogErroDris.TEXTO_LOG = "Erro : Execução Carga Condições de Pagamento(CargaCondPagto) SAP B1. Msg.Orig.: " + ex.Message;
                    _LogErroDris.TEMPO_DURACAO = "0";
                    _LogErroDris.ID_PDA = "0";
                    _LogErroDris.TIPO = "E";
                    _LogErroDris.Inserir();

                 }
       }
    }
}
