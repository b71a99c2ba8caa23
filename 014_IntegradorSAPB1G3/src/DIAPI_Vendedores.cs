/*
 * Copies salespeople from the SAP Business One OSLP table into local records, one row at a time.
 * It opens a DI API connection and reads every unlocked salesperson with a fixed column order. For
 * each row, ConsultaDB.RetornaCodUP looks up a matching local code by company and B1 code. That
 * result decides between Vendedores.UpdateVendedorIntegra and Vendedores.InsertVendedoresIntegra.
 * A failing row is logged as a JobLog error and the loop moves on; an empty result is logged as an
 * alert; a failure outside the loop is logged as a general error.
 */
using System;
using SAPbobsCOM;
using CAD_MSSQL;
using BrireZa.Sistema;
using BrireZa.Servico;

namespace Integrador_SAPB1.G3
{
    public class DIAPI_Vendedores
    {
        /// <summary>
        /// ID_JOB ties every log entry and write call to the running job. COD_EMP is passed as a
        /// string to the lookup and as an int to the write calls. The method catches its own
        /// exceptions and reports them only through JobLog, so callers never see a failure.
        /// </summary>
        public static void CargaVendedores(int ID_JOB, int COD_EMP, String ID_CLIENTE)
        {
            // Declared outside both try blocks so the per-row catch can read them. ATO is set just
            // before each write call, so an error entry names the write that was under way.
            String VERIFICA = "0";
            String ATO = "";
            try
            {
                // The using block disposes the connection when the load ends, including after an
                // exception caught by the outer handler.
                using (ConexaoB1 conectaB1 = new ConexaoB1())
                {
                    // Work runs only when Con equals 0; for any other value the method returns
                    // without querying or logging.
                    if (conectaB1.Con == 0)
                    {
                        Recordset RecordSetL = conectaB1.Company.GetBusinessObject(BoObjectTypes.BoRecordset);
                        // Column positions 0 to 8 in this SELECT are the Fields.Item indexes read
                        // below, so reordering columns changes which values are written. SlpCode
                        // is cast to text so it can be passed to the lookup and back to the write
                        // calls as the B1 code. In T-SQL, SUBSTRING with start 0 yields one
                        // character fewer than the length; for example, SUBSTRING('ABCDE', 0, 3)
                        // gives 'AB'. ACTIVE 'Y' becomes 'S' and any other value becomes 'N'. Rows
                        // with LOCKED other than 'N' are skipped.
                        RecordSetL.DoQuery("SELECT CAST(SlpCode AS VARCHAR) COD_VEND, " +
                                                    "SUBSTRING(SlpName, 0, 100) NOME, " +
                                                    "SUBSTRING(Memo, 0, 40) OBS, " +
                                                    "SUBSTRING(Telephone, 0, 30) TELEFONE, " +
                                                    "SUBSTRING(Mobil, 0, 30) CELULAR, " +
                                                    "Fax FAX, " +
                                                    "SUBSTRING(Email, 0, 80) EMAIL, " +
                                                    "SUBSTRING(Memo, 0, 200) OBS_VENDEDOR, " +
                                                    "CASE WHEN ACTIVE = 'Y' THEN 'S' ELSE 'N' END ATIVO " +
                                            "FROM OSLP WITH(NOLOCK) WHERE LOCKED = 'N'");
                        // A count of zero skips the loop and writes an alert entry instead.
                        if (RecordSetL.RecordCount > 0)
                        {
                            while (!RecordSetL.EoF)
                            {
                                // This inner try keeps one bad row from stopping the load.
                                // MoveNext sits after the catch, so the cursor still advances when
                                // a row fails.
                                try
                                {
                                    // The match uses the company code plus the B1 code in field 0,
                                    // checked against the CODVEND_B1 column.
                                    VERIFICA = ConsultaDB.RetornaCodUP(COD_EMP.ToString(), "VD_VENDEDOR", "COD_VEND", "CODVEND_B1", RecordSetL.Fields.Item(0).Value);

                                    // Any value other than "0" is taken as the existing local code
                                    // and parsed with int.Parse. A non-numeric value throws and
                                    // lands in the per-row catch.
                                    if (VERIFICA != "0")
                                    {
                                        ATO = "ao Atualizar";
                                        // The date argument is the current local date formatted as
                                        // yyyy-MM-dd. The last two arguments pass the column name
                                        // CODVEND_B1 and the B1 code, which identify the source
                                        // row.
                                        Vendedores.UpdateVendedorIntegra(ID_JOB, COD_EMP, int.Parse(VERIFICA),
                                                                         RecordSetL.Fields.Item(1).Value,  //NOME
                                                                         RecordSetL.Fields.Item(2).Value, //OBS
                                                                         0d,
                                                                         DateTime.Now.ToString("yyyy-MM-dd"),
                                                                         "AFVSERVICE",
                                                                         "S",
                                                                         0d,
                                                                         RecordSetL.Fields.Item(8).Value, //ATIVO
                                                                         "N",
                                                                         RecordSetL.Fields.Item(6).Value, //EMAIL
                                                                         "",
                                                                         "",
                                                                         "",
                                                                         "",
                                                                         0,
                                                                         "",
                                                                         "",
                                                                         RecordSetL.Fields.Item(4).Value, //CELULAR
                                                                         RecordSetL.Fields.Item(3).Value, //TELEFONE
                                                                         "",
                                                                         "",
                                                                         "",
                                                                         RecordSetL.Fields.Item(7).Value, //OBS_VENDEDOR
                                                                         "CODVEND_B1",
                                                                         RecordSetL.Fields.Item(0).Value);
                                    }
                                    else
                                    {
                                        ATO = "ao Inserir";
                                        // The argument layout matches the update call, except that
                                        // the third argument is a new code from
                                        // ConsultaDB.MaxCodTabela instead of the looked-up one.
                                        Vendedores.InsertVendedoresIntegra(ID_JOB, COD_EMP,
                                                                            ConsultaDB.MaxCodTabela("VD_VENDEDOR", "COD_VEND"),
                                                                            RecordSetL.Fields.Item(1).Value,  //NOME
                                                                            RecordSetL.Fields.Item(2).Value, //OBS
                                                                            0d,
                                                                            DateTime.Now.ToString("yyyy-MM-dd"),
                                                                            "AFVSERVICE",
                                                                            "S",
                                                                         0d,
                                                                            RecordSetL.Fields.Item(8).Value, //ATIVO
                                                                            "N",
                                                                            RecordSetL.Fields.Item(6).Value, //EMAIL
                                                                            "",
                                                                            "",
                                                                            "",
                                                                            "",
                                                                            0,
                                                                            "",
                                                                            "",
                                                                            RecordSetL.Fields.Item(4).Value, //CELULAR
                                                                            RecordSetL.Fields.Item(3).Value, //TELEFONE
                                                                            "",
                                                                            "",
                                                                            "",
                                                                            RecordSetL.Fields.Item(7).Value, //OBS_VENDEDOR
                                                                            "CODVEND_B1",
                                            RecordSetL.Fields.Item(0).Value);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Type "E" marks an error. The text carries the B1 code and
                                    // name of the failing row, plus the exception message.
                                    JobLog joblog = new JobLog();
                                    joblog.ID_JOB = ID_JOB;
                                    joblog.TEXTO_LOG = "Erro : Execução Carga de Vendedores(CargaVendedores) SAP B1 " + ATO 
                                                                                                                      + " Vendedores "
                                                                                                                      + RecordSetL.Fields.Item(0).Value 
                                                                                                                      + " - " 
                                                                                                                      + RecordSetL.Fields.Item(1).Value
                                                                                                                      + ". Msg.Orig.: " 
                                                                                                                      + ex.Message.ToString();
                                    joblog.TEMPO_DURACAO = "0";
                                    joblog.ID_PDA = "0";
                                    joblog.TIPO = "E";
                                    joblog.Inserir();
                                }
                                // Without this call, EoF never becomes true and the loop does not
                                // end.
                                RecordSetL.MoveNext();
                            }
                        }
                        else
                        {
                            // Type "A" marks an alert: the query succeeded but returned no
                            // unlocked salespeople.
                            JobLog joblog = new JobLog();
                            joblog.ID_JOB = ID_JOB;
                            joblog.TEXTO_LOG = "Alerta : Execução Carga de Vendedores(CargaVendedores) SAP B1 - sem Retorno de registros";
                            joblog.TEMPO_DURACAO = "0";
                            joblog.ID_PDA = "0";
                            joblog.TIPO = "A";
                            joblog.Inserir();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This catches failures outside the row loop, such as connecting, creating the
                // recordset or running the query. No row details are available here, so only the
                // exception message is logged.
                JobLog joblog = new JobLog();
                joblog.ID_JOB = ID_JOB;
                joblog.TEXTO_LOG = "Erro : Execução Carga de Vendedores(CargaVendedores) SAP B1. Msg.Orig.: " + ex.Message;
                joblog.TEMPO_DURACAO = "0";
                joblog.ID_PDA = "0";
                joblog.TIPO = "E";
                joblog.Inserir();
            }
        }
    }
}
