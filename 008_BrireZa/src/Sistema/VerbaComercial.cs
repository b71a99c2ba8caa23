/*
 * Reads VerbaComercial data from SQL Server stored procedures and queries, and passes each result
 * set under a fixed name to Segmento.AtribuiDataSet together with the caller's XmlTextWriter and
 * data-set id. GetVerbaComercial is the only method that reshapes rows. Outside SAP integration it
 * combines three inputs: the percentage from GetRetornoPercVda, the PDAsConfig flag, and the
 * TIPO_COMP_VERBA value loaded by the instance constructor. From these it either writes running
 * balances into VLR_SALDO_DIARIO_WS or collapses all rows into a single summary row. Every method
 * catches its own exceptions and writes a JobLog entry of type "E" instead of throwing.
 */
using System;
using System.Data;
using System.Xml;
using CSB;
using BrireZa.Servico;

namespace BrireZa.Sistema
{
    public class VerbaComercial
    {
        /// <summary>
        /// These properties are filled by position from columns 0 to 11 of the first row returned
        /// by PRC_AFVC_GET_VB_PARAMS. Any that are not reached keep their defaults (0,
        /// DateTime.MinValue or null).
        /// </summary>
        private Int32 COD_EMP { get; set; }
        private Int32 COD_EVTO_COMP_PEDVDA { get; set; }
        private Int32 COD_EVTO_EST_COMP_PEDVDA { get; set; }
        private Int32 COD_EVTO_COMP_DEVOL_PEDVDA { get; set; }
        private Int32 COD_EVTO_EST_COMP_DEVOL_PEDVDA { get; set; }
        private Int32 COD_FECHTO_VBCOMERCIAL { get; set; }
        private Int32 COD_REAB_FECHTO_VBCOMERCIAL { get; set; }
        private DateTime DT_ULT_FECHTO_GLOBAL_VBCOMERCIAL { get; set; }
        private String VLRVENDA_VLRMINIMO { get; set; }
        private Int32 COD_EVTO_COMP_DED_TP_MOVTO { get; set; }
        private Int32 COD_EVTO_EST_DED_TP_MOVTO { get; set; }
        /// <summary>
        /// GetVerbaComercial reads this value. 0 selects the running-balance path, and 1 selects
        /// the single summary row when CONSIDERA_VERBA_COMERCIAL_AFV is "S". A failed load leaves
        /// it at 0.
        /// </summary>
        private Int32 TIPO_COMP_VERBA { get; set; }

        /// <summary>
        /// Leaves every property at its default, so TIPO_COMP_VERBA is 0.
        /// </summary>
        public VerbaComercial() { }

        /// <summary>
        /// Exceptions never escape this constructor. A missing parameter row throws inside the
        /// outer try and is logged there, with the same text prefix as the inner catch.
        /// </summary>
        public VerbaComercial(Int32 pID_JOB, Int32 pCOD_EMP)
        {
            try
            {
                using (CAD_MSSQL.Conexao mConEmp = new CAD_MSSQL.Conexao())
                {
                    // Carrega Params VB Comercial
                    CAD_MSSQL.Comando mCmdVb = new CAD_MSSQL.Comando(mConEmp, "PRC_AFVC_GET_VB_PARAMS");
                    mCmdVb.AddParametro("@PCOD_EMP", pCOD_EMP);
                    IDataReader dr = (IDataReader)mCmdVb.ExecutaStoredProc(ReturnType.DataReader);
                    // Only the first row is read. With no row, the reader is closed before
                    // throwing so the connection is not left with an open reader.
                    if (!dr.Read())
                    {
                        dr.Close();
                        throw new Exception("Params. Verba Comercial não encontrado.");
                    }

                    try
                    {
                        this.COD_EMP = (Int32)Converter.DataReaderToVar(dr, 0, DbType.Int32);
                        this.COD_EVTO_COMP_PEDVDA = (Int32)Converter.DataReaderToVar(dr, 1, DbType.Int32);
                        this.COD_EVTO_EST_COMP_PEDVDA = (Int32)Converter.DataReaderToVar(dr, 2, DbType.Int32);
                        this.COD_EVTO_COMP_DEVOL_PEDVDA = (Int32)Converter.DataReaderToVar(dr, 3, DbType.Int32);
                        this.COD_EVTO_EST_COMP_DEVOL_PEDVDA = (Int32)Converter.DataReaderToVar(dr, 4, DbType.Int32);
                        this.COD_FECHTO_VBCOMERCIAL = (Int32)Converter.DataReaderToVar(dr, 5, DbType.Int32);
                        this.COD_REAB_FECHTO_VBCOMERCIAL = (Int32)Converter.DataReaderToVar(dr, 6, DbType.Int32);
                        this.DT_ULT_FECHTO_GLOBAL_VBCOMERCIAL = (DateTime)Converter.DataReaderToVar(dr, 7, DbType.DateTime);
                        this.VLRVENDA_VLRMINIMO = (string)Converter.DataReaderToVar(dr, 8, DbType.String);
                        this.COD_EVTO_COMP_DED_TP_MOVTO = (Int32)Converter.DataReaderToVar(dr, 9, DbType.Int32);
                        this.COD_EVTO_EST_DED_TP_MOVTO = (Int32)Converter.DataReaderToVar(dr, 10, DbType.Int32);
                        this.TIPO_COMP_VERBA = (Int32)Converter.DataReaderToVar(dr, 11, DbType.Int32);

                        // The reader is closed here only after all twelve columns convert.
                        if (!dr.IsClosed) dr.Close();
                    }
                    catch (Exception ex)
                    {
                        // A conversion failure stops the assignments at that column. Properties
                        // already set keep their values, and the rest stay at their defaults.
                        JobLog oJobLog = new JobLog();
                        oJobLog.ID_JOB = pID_JOB;
                        oJobLog.TEXTO_LOG = "Erro : Erro ao Buscar Params. Verba Comercial. Msg.Orig.: " + ex.Message.ToString();
                        oJobLog.TEMPO_DURACAO = "0";
                        oJobLog.ID_PDA = "0";
                        oJobLog.TIPO = "E";
                        oJobLog.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                JobLog oJobLog = new JobLog();
                oJobLog.ID_JOB = pID_JOB;
                oJobLog.TEXTO_LOG = "Erro : Erro ao Buscar Params. Verba Comercial. Msg.Orig.: " + ex.Message.ToString();
                oJobLog.TEMPO_DURACAO = "0";
                oJobLog.ID_PDA = "0";
                oJobLog.TIPO = "E";
                oJobLog.Inserir();
            }
        }
        /// <summary>
        /// The branch depends on PDAsConfig.IntegracaoSAP. The SAP path passes the procedure result
        /// through unchanged. The other path may rewrite VLR_SALDO_DIARIO_WS or replace all rows
        /// before the set is handed to Segmento.AtribuiDataSet as "VerbaComercial". If anything
        /// throws first, nothing is written and the error is logged with ID_PDA.
        /// </summary>
        public static void GetVerbaComercial(Int32 COD_EMP, Int32 COD_VEND, String ID_PDA, Int32 ID_JOB, XmlTextWriter arqXML, Int32 ID_DATASETXML)
        {
            DataSet dataSet = new DataSet();

            // Cumulative across all rows and never reset, so each row receives the total up to and
            // including itself.
            decimal vlrBase;
            vlrBase = 0;

            decimal perc_pda;
            perc_pda = 0;

            try
            {
                using (CAD_MSSQL.Conexao db_comercial = new CAD_MSSQL.Conexao())
                {

                    CAD_MSSQL.Comando cmd;

                    if (PDAsConfig.IntegracaoSAP(COD_EMP))
                    {
                        cmd = new CAD_MSSQL.Comando(db_comercial, "SP_ERP_CONSVBCOMERCIAL_DATASETDISTRIB_SAP");
                        cmd.AddParametro("@PCOD_EMP", COD_EMP);
                        cmd.AddParametro("@PCOD_VEND", COD_VEND);
                        // The date comes from this process's clock (yesterday as "yyyy-MM-dd"),
                        // unlike the summary path, which asks the SQL Server for the date.
                        cmd.AddParametro("@PDT_DIA_ANT", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"), 10, TamanhoString.Data);
                        cmd.AddParametro("@PCOD_CONTA", "V", 1);
                        Segmento.AtribuiDataSet("VerbaComercial", (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        cmd = new CAD_MSSQL.Comando(db_comercial, "SP_ERP_CONSVBCOMERCIAL_SINT_ULTFECHTO");
                        cmd.AddParametro("@PCOD_EMP", COD_EMP);
                        cmd.AddParametro("@PCOD_VEND", COD_VEND);

                        dataSet = (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet);

                        // 19/02/15 - Pegar o % a enviar do parâmetro do PDA + parâmetro do VD_VENDEDOR
                        perc_pda = GetRetornoPercVda(COD_EMP, COD_VEND, ID_PDA, ID_JOB);

                        PDAsConfig oPDAsConfig = new PDAsConfig(COD_EMP);
                        // Loads the parameters again from the database. If that load fails,
                        // TIPO_COMP_VERBA stays 0 and the running-balance branch runs.
                        Sistema.VerbaComercial oVerbaComercial = new Sistema.VerbaComercial(ID_JOB, COD_EMP);
                        // This test and the one below cannot both be true, because the first needs
                        // "N" or 0 and the second needs "S" and 1. Any other combination, such as
                        // "S" with 2, writes the data set exactly as the procedure returned it.
                        if (oPDAsConfig.CONSIDERA_VERBA_COMERCIAL_AFV == "N" || oVerbaComercial.TIPO_COMP_VERBA == 0)
                        {
                            // calcula o valor com o percentual
                            foreach (DataRow dr in dataSet.Tables[0].Rows)
                            {
                                // Multiplication binds first, so subtracting VLR_SAIDA * -1 adds
                                // VLR_SAIDA. For example, saldo 100, entrada 20 and saida -30 add
                                // 90 to the running total.
                                vlrBase = vlrBase + (decimal)Converter.DataValueToVar(dr["VLR_SALDO"], DbType.Decimal) + (decimal)Converter.DataValueToVar(dr["VLR_ENTRADA"], DbType.Decimal) - (decimal)Converter.DataValueToVar(dr["VLR_SAIDA"], DbType.Decimal) * -1;

                                // With perc_pda 50 and a running total of 90 the row gets 45. A
                                // percentage of 0 or below keeps the full total.
                                if (perc_pda > 0)
                                    dr["VLR_SALDO_DIARIO_WS"] = vlrBase * (perc_pda / 100);
                                else
                                    dr["VLR_SALDO_DIARIO_WS"] = vlrBase;
                            }
                        }
                        if (oPDAsConfig.CONSIDERA_VERBA_COMERCIAL_AFV == "S" && oVerbaComercial.TIPO_COMP_VERBA == 1)
                        {
                            // The base date is the database server's current date, with the time
                            // removed by formatting it as "yyyy-MM-dd" and parsing it back, so
                            // yesterday is midnight of the previous day.
                            DateTime dtBase = CAD_MSSQL.ConsultaDB.ConsGetDateSQLServer();
                            dtBase = DateTime.Parse(dtBase.ToString("yyyy-MM-dd"));
                            var dataFchCompVerba = dtBase.AddDays(-1);

                            decimal vlrEntrada;
                            vlrEntrada = 0;
                            decimal vlrSaida;
                            vlrSaida = 0;
                            decimal vlrSaldo;
                            vlrSaldo = 0;
                            decimal vlrSaldoWS;
                            vlrSaldoWS = 0;
                            foreach (DataRow dr in dataSet.Tables[0].Rows)
                            {
                                // Rows dated after yesterday's midnight, including today's, are
                                // left out of every sum.
                                if ((DateTime)Converter.DataValueToVar(dr["DATA"], DbType.DateTime) <= dataFchCompVerba)
                                {
                                    vlrEntrada = vlrEntrada + (decimal)Converter.DataValueToVar(dr["VLR_ENTRADA"], DbType.Decimal);
                                    vlrSaida = vlrSaida + (decimal)Converter.DataValueToVar(dr["VLR_SAIDA"], DbType.Decimal);
                                    vlrSaldo = vlrSaldo + (decimal)Converter.DataValueToVar(dr["VLR_SALDO"], DbType.Decimal);
                                    // Same arithmetic as the running-balance path: saldo + entrada
                                    // + saida for each included row.
                                    vlrSaldoWS = vlrSaldoWS + (decimal)Converter.DataValueToVar(dr["VLR_SALDO"], DbType.Decimal) + (decimal)Converter.DataValueToVar(dr["VLR_ENTRADA"], DbType.Decimal) - (decimal)Converter.DataValueToVar(dr["VLR_SAIDA"], DbType.Decimal) * -1;
                                }
                            }
                            // All original rows are removed, even those dated after yesterday, so
                            // the table ends with exactly one row.
                            if (dataSet.Tables[0].Rows.Count > 0)
                                dataSet.Tables[0].Rows.Clear();

                            // The summary row is added even when no row qualified. In that case it
                            // carries zeros dated yesterday. DATA and EXPAND both receive the
                            // cutoff date.
                            DataRow drNova = dataSet.Tables[0].NewRow();
                            drNova["DATA"] = dataFchCompVerba;
                            drNova["EXPAND"] = dataFchCompVerba;
                            drNova["VLR_ENTRADA"] = vlrEntrada;
                            drNova["VLR_SAIDA"] = vlrSaida;
                            drNova["VLR_SALDO"] = vlrSaldo;
                            drNova["VLR_SALDO_DIARIO_WS"] = vlrSaldoWS;

                            dataSet.Tables[0].Rows.Add(drNova);
                        }
                        // Runs for every non-SAP case, whether the rows were rewritten, collapsed
                        // or left as returned.
                        Segmento.AtribuiDataSet("VerbaComercial", dataSet, arqXML, ID_DATASETXML);
                    }
                }
            }
            catch (Exception ex)
            {
                JobLog oJobLog = new JobLog();
                oJobLog.ID_JOB = ID_JOB;
                oJobLog.TEXTO_LOG = "Get : Erro ao realizar GetVerbaComercial. Msg. Orig.: " + ex.Message.ToString();
                oJobLog.TEMPO_DURACAO = "0";
                oJobLog.ID_PDA = ID_PDA;
                oJobLog.TIPO = "E";
                oJobLog.Inserir();
            }

        }
        /// <summary>
        /// Passes the result of SP_PDA_CONS_TIPOMOVTOXVBCOM for company, seller and ID_PDA to
        /// Segmento.AtribuiDataSet as "TpMovtoVBCom". Errors are logged, not thrown.
        /// </summary>
        public static void GetTipoMovtoVerbaComercial(Int32 COD_EMP, Int32 COD_VEND, String ID_PDA, Int32 ID_JOB, XmlTextWriter arqXML, Int32 ID_DATASETXML)
        {
            try
            {
                using (CAD_MSSQL.Conexao db_comercial = new CAD_MSSQL.Conexao())
                {
                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(db_comercial, "SP_PDA_CONS_TIPOMOVTOXVBCOM");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    // ID_PDA is sent as a string parameter of size 5.
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5);
                    cmd.AddParametro("@PCOD_VEND", COD_VEND);

                    Segmento.AtribuiDataSet("TpMovtoVBCom", (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                JobLog oJobLog = new JobLog();
                oJobLog.ID_JOB = ID_JOB;
                oJobLog.TEXTO_LOG = "Get : Erro ao realizar GetTipoMovtoVerbaComercial. Msg. Orig.: " + ex.Message.ToString();
                oJobLog.TEMPO_DURACAO = "0";
                oJobLog.ID_PDA = ID_PDA;
                oJobLog.TIPO = "E";
                oJobLog.Inserir();
            }

        }
        /// <summary>
        /// Takes only the company code and passes the result of PRC_AFVC_GETCONFIG_VERBA_LISTA as
        /// "ConfigVerbaLista". Errors are logged with ID_PDA.
        /// </summary>
        public static void GetConfigVerbaLista(Int32 COD_EMP, String ID_PDA, Int32 ID_JOB, XmlTextWriter arqXML, Int32 ID_DATASETXML)
        {
            try
            {
                using (CAD_MSSQL.Conexao db_comercial = new CAD_MSSQL.Conexao())
                {
                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(db_comercial, "PRC_AFVC_GETCONFIG_VERBA_LISTA");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);

                    Segmento.AtribuiDataSet("ConfigVerbaLista", (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                JobLog mJobLog = new JobLog();
                mJobLog.ID_JOB = ID_JOB;
                mJobLog.TEXTO_LOG = "Get : Erro ao realizar GetConfigVerbaLista. Msg. Orig.: " + ex.Message.ToString();
                mJobLog.TEMPO_DURACAO = "0";
                mJobLog.ID_PDA = ID_PDA;
                mJobLog.TIPO = "E";
                mJobLog.Inserir();
            }

        }
        /// <summary>
        /// Returns the seller's PERC_RETORNO_VENDAS. It returns 0 when no row matches: the PDA
        /// needs HAB_PERC_VERBA "S" and the seller needs HAB_VERBACOMERCIAL "S". It also returns 0
        /// when VD_VBPARAM has a TIPO_COMP_VERBA column whose value for the company is 1. Query
        /// failures are logged and also return 0.
        /// </summary>
        public static decimal GetRetornoPercVda(Int32 COD_EMP, Int32 COD_VEND, String ID_PDA, Int32 ID_JOB)
        {
            decimal retorno;
            retorno = 0;

            try
            {
                IDataReader idr;
                using (CAD_MSSQL.Conexao _db = new CAD_MSSQL.Conexao())
                {
                    // 19/02/15 - Pegar o % a enviar do parâmetro do PDA + parâmetro do VD_VENDEDOR
                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(_db,
                        "SELECT CASE " +
                        "   WHEN EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = 'DBO' " +
                        "   AND TABLE_NAME = 'VD_VBPARAM' AND COLUMN_NAME = 'TIPO_COMP_VERBA') THEN " +
                        "   CASE WHEN (SELECT ISNULL(TIPO_COMP_VERBA,0) FROM VD_VBPARAM WHERE COD_EMP = @PCOD_EMP) = 1 THEN 0 ELSE VD.PERC_RETORNO_VENDAS END " +
                        "   ELSE VD.PERC_RETORNO_VENDAS END PERC_RETORNO_VENDAS " +
                        "FROM PDAS_PDA PDA WITH(NOLOCK) " +
                        "INNER JOIN VD_VENDEDOR VD WITH(NOLOCK) ON(PDA.COD_EMP=VD.COD_EMP AND PDA.ID_PDA=VD.ID_PDA) " +
                        "WHERE PDA.COD_EMP = @PCOD_EMP AND PDA.HAB_PERC_VERBA = 'S' AND VD.HAB_VERBACOMERCIAL = 'S' AND VD.COD_VEND = @PCOD_VEND"
                    );
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_VEND", COD_VEND);
                    idr = (IDataReader)cmd.ExecutaQuery(ReturnType.DataReader);

                    // Only the first row counts. A NULL percentage turns into an empty string,
                    // which makes Decimal.Parse throw, so the catch logs it and 0 is returned.
                    if (idr.Read())
                    {
                        retorno = Decimal.Parse(idr[0].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                JobLog mJobLog = new JobLog();
                mJobLog.ID_JOB = ID_JOB;
                mJobLog.TEXTO_LOG = "Get : Erro ao realizar GetRetornoPercVda. Msg. Orig.: " + ex.Message.ToString();
                mJobLog.TEMPO_DURACAO = "0";
                mJobLog.ID_PDA = ID_PDA;
                mJobLog.TIPO = "E";
                mJobLog.Inserir();
            }

            return retorno;
        }
        /// <summary>
        /// Inserts one AFVC_FLEX_VENDEDOR row stamped with the database server's GETDATE().
        /// Failures are logged with a null ID_PDA and are not rethrown.
        /// </summary>
        public static void InsertFlex_Vendedor(Int32 ID_JOB, Int32 COD_VEND, double VLR_FLEX)
        {
            try
            {
                using (CAD_MSSQL.Conexao _db = new CAD_MSSQL.Conexao())
                {
                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(_db,
                        "INSERT INTO AFVC_FLEX_VENDEDOR (COD_VEND,VLR_FLEX,DT) VALUES (@PCOD_VEND,@PVLR_FLEX,GETDATE())");
                    cmd.AddParametro("@PCOD_VEND", COD_VEND);
                    cmd.AddParametro("@PVLR_FLEX", VLR_FLEX);
                    cmd.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                JobLog oJobLog = new JobLog();
                oJobLog.ID_JOB = ID_JOB;
                oJobLog.TEXTO_LOG = "Insert : ERRO ao incluir Flex do Vendedor: " + ex.Message.ToString();
                oJobLog.TEMPO_DURACAO = "0";
                oJobLog.ID_PDA = null;
                oJobLog.TIPO = "E";
                oJobLog.Inserir();
            }

        }
        /// <summary>
        /// Passes the result of PRC_PDA_PDS_CTRL_VERBAON_CMPCTAS for company and seller to
        /// Segmento.AtribuiDataSet as "VB_OnlineCmpCtas". Errors are logged.
        /// </summary>
        public static void GetVbOnlineCmpCtas(Int32 COD_EMP, Int32 COD_VEND, String ID_PDA, Int32 ID_JOB, XmlTextWriter arqXML, Int32 ID_DATASETXML)
        {
            try
            {
                using (CAD_MSSQL.Conexao _conn = new CAD_MSSQL.Conexao())
                {
                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(_conn, "PRC_PDA_PDS_CTRL_VERBAON_CMPCTAS");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_VEND", COD_VEND);
                    Segmento.AtribuiDataSet("VB_OnlineCmpCtas", (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                JobLog oJobLog = new JobLog();
                oJobLog.ID_JOB = ID_JOB;
                oJobLog.TEXTO_LOG = "Get : Erro ao realizar GetVbOnlineCmpCtas. Msg. Orig.: " + ex.Message.ToString();
                oJobLog.TEMPO_DURACAO = "0";
                oJobLog.ID_PDA = ID_PDA;
                oJobLog.TIPO = "E";
                oJobLog.Inserir();
            }
        }
    }
}
