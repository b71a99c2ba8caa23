/*
 * Runs the supervisor side of a data job for one company code, COD_EMP. Each Put method first
 * calls GetTodosPDAsSupervisores to list the active devices that are enabled for supervisors. It
 * then runs a stored procedure, named by the caller, once per device, and each run gets its own
 * connection. Each Get method takes one device ID and runs a fixed procedure for it. When rows
 * come back, it hands the DataSet, a segment name, the caller's XmlTextWriter and ID_DATASETXML to
 * Segmento.AtribuiDataSet. Exceptions from the database calls are caught and written as JobLog
 * rows, so a caller can run these methods one after another and one failure does not stop the
 * rest.
 */
using CAD_MSSQL;
using BrireZa.Servico;
using CSB;
using System;
using System.Data;
using System.Xml;

namespace BrireZa.Sistema
{
    /// <summary>
    /// Holds only static methods and no fields, so calls share nothing except the database and the
    /// writer a caller passes to the Get methods. Each method opens and disposes its own Conexao.
    /// None of them needs an open connection from the caller, and none leaves one open after it
    /// returns.
    /// </summary>
    public class Supervisor
    {
        #region "Get PDA's Supervisores"
        /// <summary>
        /// Lists the ID_PDA of every device of company COD_EMP that is marked active and
        /// supervisor-enabled. The IDs come back as the only column of the first table. ID_JOB is
        /// used only to tag log rows. Every normal return yields a DataSet whose Tables[0] exists:
        /// reading Tables[0] inside the try either succeeds or throws into the catch, and the catch
        /// builds the replacement. The Put methods rely on this when they index Tables[0] without
        /// checking Tables.Count.
        /// </summary>
        public static DataSet GetTodosPDAsSupervisores(int COD_EMP, int ID_JOB)
        {
            // Stays null unless the query completes; the catch below gives it one empty table.
            DataSet PDAAtivoSuper = null;

            // The try covers the query, the row count and the warning insert. A null result, a
            // result that is not a DataSet, a result with no tables or a failed warning insert all
            // end in the catch below.
            try
            {
                // The connection is disposed when this block ends, which is before any Put method
                // starts its loop. The per-device calls therefore open connections of their own.
                using (Conexao cnx = new Conexao())
                {
                    // Both flags are compared with the literal 'S'. A device holding any other
                    // value in ATIVO or HAB_SUPERVISOR, NULL included, is left out, because NULL =
                    // 'S' is not true in SQL. The company code is the only filter that comes from
                    // the caller, so the list is per company and never per job.
                    Comando cmd = new Comando(cnx, "SELECT ID_PDA FROM PDAS_PDA WHERE COD_EMP=@PCOD_EMP AND ATIVO='S' AND HAB_SUPERVISOR='S'");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);

                    // Only ID_PDA is selected, so column 0 of each row is the device ID. The Put
                    // methods read it by position through ItemArray[0]. If more columns are ever
                    // selected, ID_PDA has to stay first.
                    PDAAtivoSuper = ((DataSet)cmd.ExecutaQuery(ReturnType.DataSet));

                    // Zero rows is not treated as an error: the query's own DataSet is kept and a
                    // warning is logged. Every Put method calls this method. A job that runs five
                    // Put methods for a company with no enabled device therefore writes this same
                    // warning five times.
                    if (PDAAtivoSuper.Tables[0].Rows.Count == 0)
                    {
                        // The warning row has no device (ID_PDA null) and a duration of "0". Its
                        // type A sets it apart from the type E rows written by the catch.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa não retornou nenhum Supervisor Habilitado ou Ativo! Verifique junto aos cadastros de PDA.";
                        log.TIPO = "A";
                        // If this insert throws, control moves to the catch below. The catch logs
                        // an error and swaps in a new DataSet, so callers still see zero rows.
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // The error row keeps the exception text after the Msg. Orig. label. An exception
                // thrown by this Inserir call is not caught anywhere in this method. It leaves the
                // method, and the calling Put method stops before its loop.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = null;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de PDAs Supervisores(GetTodosPDAsSupervisores). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
                // A new DataSet starts with no tables. Tables.Add() creates one empty table, so
                // Tables[0].Rows.Count reads 0 in every Put method instead of throwing
                // IndexOutOfRangeException.
                PDAAtivoSuper = new DataSet();
                PDAAtivoSuper.Tables.Add();
            }

            // Returns one empty table when the query throws, after the catch logs the error, so
            // each Put method just skips its loop. With no matching device it returns the DataSet
            // itself, holding one empty table, after logging the warning above.
            return PDAAtivoSuper;
        }
        #endregion

        #region "PUT - Recebe as informações da SUPERVISORES"
        #region "PUT - SUPD_VENDRCA (RCAS DOS SUPERVISORES)"
        public static void PutSuperVendRCA(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            // Fetches a fresh device list on every call, with nothing cached between Put methods.
            // If PDAS_PDA changes during a job, later Put methods in that job see the new list and
            // earlier ones do not.
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            // Checks that a first table exists before reading it. The other Put methods read
            // Tables[0] directly and rely on GetTodosPDAsSupervisores returning one.
            if (PDAAtivoSuper.Tables.Count > 0)
            {
                // A count of zero covers both an empty device list and a failed lookup, because
                // both come back as one empty table. In that case the method returns without
                // running ProcCarga and writes no log row of its own.
                if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
                {
                    // Devices are processed in the order the lookup returned them. That SELECT has
                    // no ORDER BY, so the order is whatever the database produces.
                    foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                    {
                        // The try sits inside the loop. A failure for one device is logged and the
                        // loop moves on to the next row instead of dropping the remaining devices.
                        try
                        {
                            // The using block disposes this device's connection even when
                            // ExecutaStoredProc throws. The disposal happens before the catch
                            // below runs.
                            using (Conexao cnx = new Conexao())
                            {
                                // ProcCarga becomes the command text and is run through
                                // ExecutaStoredProc, the same call the Get methods use for their
                                // fixed procedure names. It is not checked here, so an empty or
                                // unknown name fails once per device, with one error row each
                                // time.
                                Comando cmd = new Comando(cnx, ProcCarga);
                                cmd.AddParametro("@PCOD_EMP", COD_EMP);
                                // ItemArray[0] is the ID_PDA column. ToString turns a DBNull value
                                // into an empty string instead of throwing. The ID is passed with
                                // the arguments 5 and TamanhoString.Tam5, like every device ID in
                                // this class.
                                cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                                // Nothing is read back. The call is made only for its effect, and
                                // a successful run leaves no log row, so callers can learn of
                                // failures only from JobLog.
                                cmd.ExecutaStoredProc();
                            }
                        }
                        catch (Exception ex)
                        {
                            // The error row records the job, the procedure name from ProcCarga and
                            // the exception message, with ID_PDA null. If this insert itself
                            // throws, the exception escapes the foreach and the devices still to
                            // come are not processed.
                            JobLog log = new JobLog();
                            log.ID_JOB = ID_JOB;
                            log.ID_PDA = null;
                            log.TEMPO_DURACAO = "0";
                            log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados dos Vendedores(PutSuperVendRCA - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                            log.TIPO = "E";
                            log.Inserir();
                        }
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_CLIENTES (CLIENTES DOS SUPERVISORES)"
        /// <summary>
        /// Runs ProcCarga once per listed supervisor device, using the same loop as
        /// PutSuperVendRCA. Unlike that method, it reads Tables[0] without checking Tables.Count
        /// first. That is sound because the lookup always returns a first table whenever it returns
        /// at all.
        /// </summary>
        public static void PutSuperClientes(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            // With zero devices the procedure never runs. The warning about the empty list has
            // already been written by GetTodosPDAsSupervisores, so nothing more is logged here.
            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        // Each device gets a fresh Conexao. With N listed devices, this method
                        // opens N + 1 connections one after another, counting the one used for the
                        // device list.
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // The device ID comes from the current row and never from a parameter,
                            // so one call covers every device the lookup returns.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure for this device is recorded here, and the foreach continues
                        // with the next row.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados dos Clientes(PutSuperVendRCA - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_RKG_CIDADEVDA (RANKING DE VENDAS DE CIDADE DOS SUPERVISORES)"
        public static void PutSuperRKGCidadeVDA(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // The loop changes nothing in the row collection, so enumerating it with foreach
                // is stable.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            // The command is rebuilt for every device, so parameters added for one
                            // device never carry over to the next.
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // ID_JOB is used only here and in the lookup's own log rows. It ties each
                        // failure row to the caller's job.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados do Ranking de Vendas por Cidade(PutSuperRKGCidadeVDA - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_RKG_PRODUTOVDA (RANKING DE VENDAS DE PRODUTO DOS SUPERVISORES)"
        /// <summary>
        /// Runs ProcCarga once per listed supervisor device. Calls happen one after another: the
        /// next device starts only after the previous ExecutaStoredProc returns or throws. A slow
        /// procedure therefore delays every later device in the list.
        /// </summary>
        public static void PutSuperRKGProdutoVDA(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // Nothing in this method undoes the calls already made for earlier devices when a
                // later device fails.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // Column 0 is read by position, so this depends on ID_PDA being the
                            // first column selected in GetTodosPDAsSupervisores.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Each failing device adds its own type E row. Three failures in one call
                        // give three rows whose text differs only in the exception message.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados do Ranking de Vendas por Produto(PutSuperRKGProdutoVDA - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_RKG_PRODUTODEV (RANKING DE DEVOLUÇÃO POR PRODUTO DOS SUPERVISORES)"
        /// <summary>
        /// Runs the caller-named procedure for each enabled supervisor device. The method returns
        /// nothing and throws only if a log insert in its catch throws, so the caller cannot tell
        /// success from failure except through JobLog.
        /// </summary>
        public static void PutSuperRKGProdutoDEV(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // An empty table skips this loop entirely, which is how a failed lookup turns into
                // a quiet no-op here.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        // The using block closes this device's connection before the next
                        // iteration opens another, so at most one of these connections is open at
                        // a time.
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // TEMPO_DURACAO is always set to the string "0" in this class, for errors
                        // and warnings alike.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Ranking de Devoluções por Produto(PutSuperRKGProdutoDEV - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_RKG_PRODUTOCOR (RANKING DE CORTES POR PRODUTO DOS SUPERVISORES)"
        /// <summary>
        /// Same per-device pattern: look up the enabled supervisor devices, then run ProcCarga with
        /// the company code and each device ID. Because the lookup runs again on every call, a job
        /// that calls this and another Put method runs the PDAS_PDA query twice.
        /// </summary>
        public static void PutSuperRKGProdutoCOR(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // The loop variable is the DataRow itself, and only its first item is read.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // A device whose ID_PDA is NULL still gets a call, with an empty
                            // string as its @PID_PDA, because DBNull.ToString() returns an empty
                            // string.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // After this row is written, control returns to the foreach, and the
                        // remaining devices still run.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Ranking de Cortes por Produto(PutSuperRKGProdutoCOR - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_RKG_CLIENTESVDA (RANKING DE VENDAS DE CLIENTES DOS SUPERVISORES)"
        public static void PutSuperRKGClientesVDA(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // Runs once per device row. No row is skipped, even when several rows carry the
                // same ID, so a duplicate ID means a duplicate call.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // Both parameters are added before execution. The procedure in
                            // ProcCarga has to declare parameters with these exact names.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the message of the caught exception is logged. The stack trace and
                        // any inner exception are not kept in the row.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Ranking de Vendas por Cliente(PutSuperRKGClientesVDA - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_RKG_CLIENTESDEV (RANKING DE DEVOLUÇÕES DE CLIENTES DOS SUPERVISORES)"
        /// <summary>
        /// Loops the enabled supervisor devices of COD_EMP and runs the caller's procedure for each
        /// one. The work inside the loop matches the other Put methods; what this method adds is
        /// its own error text, which names it and the procedure from ProcCarga.
        /// </summary>
        public static void PutSuperRKGClientesDEV(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // With no devices this loop does nothing, and the method returns without a log row
                // of its own.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        // A connection failure for one device is caught like any other error, so
                        // the loop still tries every later device.
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // JobLog is filled one field at a time and saved with Inserir, so a row is
                        // stored only if the code reaches Inserir.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Ranking de Devoluções por Cliente(PutSuperRKGClientesDEV - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_VERBA (PUT - SUPD_VERBA (VERBA COMERCIAL DOS SUPERVISORES)"
        /// <summary>
        /// Runs ProcCarga once per enabled supervisor device. The device list and the procedure
        /// call use separate connections, so the list reflects PDAS_PDA at lookup time even if the
        /// procedure changes it.
        /// </summary>
        public static void PutSuperVerba(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // Devices are visited in lookup order. If a procedure depends on another device
                // having run first, that order is not guaranteed.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // The device ID is taken as a string and sent with the 5 and
                            // TamanhoString.Tam5 arguments, the same as in every sibling method.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The text names this method and the procedure name passed in, so rows
                        // from different Put methods can be told apart by text alone.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados de Verba Comercial(PutSuperVerba - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_METAPRODUTO (METAS POR PRODUTO DOS SUPERVISORES)"
        /// <summary>
        /// Runs the caller's procedure for each enabled supervisor device of COD_EMP. Like the
        /// other Put methods, it has no return value and keeps going past failed devices. A run
        /// with no enabled device ends after the lookup's warning.
        /// </summary>
        public static void PutSuperMetaProduto(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // Only the first table of the lookup result is read. It is the only table that
                // query produces.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // The ID passes through unchanged except for ToString(), with no
                            // trimming or case change.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The catch is at loop level, so it also traps failures while building the
                        // command or adding parameters, not just the procedure run.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados de Metas por Produto(PutSuperMetaProduto - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_META (METAS DOS SUPERVISORES)"
        /// <summary>
        /// Runs ProcCarga per listed supervisor device. The number of procedure runs equals the
        /// lookup's row count. Example: two enabled devices give two runs and two connection
        /// openings after the lookup's own.
        /// </summary>
        public static void PutSuperMeta(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // Each iteration is independent of the last: no values are carried between rows.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // Any string ProcCarga names is run with these two arguments only. A
                            // procedure that needs more parameters would fail here for every
                            // device.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // ID_PDA stays null in this row, so the device can't be identified from
                        // the log row.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados de Metas(PutSuperMeta - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_PRODUTOS (PRODUTOS DOS SUPERVISORES)"
        /// <summary>
        /// Loops the enabled supervisor devices and runs the caller's procedure for each. The same
        /// COD_EMP is bound for every device, so one call never mixes companies.
        /// </summary>
        public static void PutSuperProdutos(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // Returning from inside this loop is not possible. The method always walks every
                // row unless a log insert in the catch throws.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // Because the value goes in as a parameter, an ID holding quotes or
                            // other SQL characters is not spliced into the command text.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // A type E row here means this device's run failed. Devices before and
                        // after it are unaffected by this catch.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados dos Produtos(PutSuperProdutos - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_PD_CARTEIRA (PEDIDOS EM CARTEIRA DE PDA DOS SUPERVISORES)"
        /// <summary>
        /// Runs ProcCarga once per enabled supervisor device of the company. Devices excluded by
        /// the lookup, inactive or not supervisor-enabled, are never passed to the procedure,
        /// whatever the procedure might do with them.
        /// </summary>
        public static void PutSuperPDCarteira(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // The loop only reads the lookup DataSet. It is not disposed here and is left to
                // the garbage collector when the method returns.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // The device ID is the only per-row input to the procedure; the
                            // company code is the same on every iteration.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The text includes ProcCarga verbatim, so the stored row shows exactly
                        // which procedure name the caller passed.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Filiais(PutSuperPDCarteira - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_FILIAIS (FILIAIS DOS SUPERVISORES)"
        /// <summary>
        /// Runs the caller-named procedure for each listed supervisor device. Everything specific
        /// to the data set is in ProcCarga. This method contributes only the device loop, the
        /// per-device connection and the failure logging.
        /// </summary>
        public static void PutSuperFiliais(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // If the lookup failed, this loop sees its empty replacement table and runs zero
                // times. The lookup's error row is then the only trace.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // The parameter is rebuilt from the row on every pass, so devices
                            // never share a value.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // This log row is written on a fresh JobLog each time, so no field from an
                        // earlier failure leaks into the next one.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados das Filiais(PutSuperFiliais - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_FORNECEDOR (FORNECEDORES DOS SUPERVISORES)"
        /// <summary>
        /// Loops the enabled supervisor devices and runs ProcCarga with the company code and the
        /// device ID. With no devices the method ends at once. With a failing procedure it writes
        /// one error row per device and ends normally.
        /// </summary>
        public static void PutSuperFornecedor(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // Each DataRow holds one device, because the lookup selects a single column with
                // one row per matching PDAS_PDA record.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // ToString() on the row item needs no null check: row items that are
                            // SQL NULL come back as DBNull, not as a null reference.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors are reported with type E and a duration of "0", like every other
                        // failure row in this class.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados de Fornecedores(PutSuperFornecedor - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_CIDADE (CIDADES DOS SUPERVISORES)"
        /// <summary>
        /// Runs ProcCarga for each enabled supervisor device in lookup order. The result is visible
        /// only as side effects of the procedure and as JobLog rows for failures.
        /// </summary>
        public static void PutSuperCidade(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // The loop performs one procedure run per row. The total work of a call is the
                // lookup plus N runs.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // This is the only place where a value from the lookup enters the
                            // procedure call.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures stay inside this method; the caller sees a normal return even
                        // if every device failed.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados de Cidades(PutSuperCidade - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_RKG_CIDADEDEV (RANKING DE DEVOLUÇÕES POR CIDADE DOS SUPERVISORES)"
        /// <summary>
        /// Runs the caller's procedure once per supervisor device that is active and enabled.
        /// Between two calls to this method, a device that is switched off in PDAS_PDA drops out of
        /// the next run with no notice.
        /// </summary>
        public static void PutSuperRKGCidadeDEV(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // The lookup table is read only, so rows are never added or removed while
                // iterating.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // The value sent is the device ID exactly as stored, converted to
                            // text.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The message ends with a period appended after the exception text.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados Ranking de Devoluções por Cidade(PutSuperRKGCidadeDEV - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_RKG_FORNVDA (RANKING DE VENDAS DE FORNECEDOR DOS SUPERVISORES)"
        /// <summary>
        /// Loops the enabled supervisor devices of COD_EMP and runs ProcCarga for each. The code is
        /// the same as in the other Put methods, so any change to the loop, the parameters or the
        /// logging has to be repeated in each of them to keep them consistent.
        /// </summary>
        public static void PutSuperRKGFornVDA(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // A lookup that returned rows before an exception would still be replaced by an
                // empty table in the lookup's catch, so this loop never sees partial lists.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // Both parameter names start with @P, matching the names used in the
                            // device lookup and the Get methods.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // After logging, execution continues with the next device in the foreach.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados Ranking de Vendas por Fornecedor(PutSuperRKGFornVDA - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_RKG_FORNDEV (RANKING DE DEVOLUÇÕES POR FORNECEDOR DOS SUPERVISORES)"
        public static void PutSuperRKGFornDEV(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // The foreach is the only loop. There is no retry, so a device whose run failed is
                // not tried again in this call.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // The ID string is whatever the database returned for ID_PDA. No
                            // length check is done here before passing it.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The row's text identifies the data set through this method's name and
                        // the procedure name from ProcCarga.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados Ranking de Devoluções por Fornecedor(PutSuperRKGFornDEV - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_RKG_CIDADEVDA_PROD (RANKING DE VENDAS DE CIDADE POR PRODUTO DOS SUPERVISORES)"
        /// <summary>
        /// Runs the caller's procedure for each enabled supervisor device. Connections are opened
        /// and closed inside the loop, so a long device list means many short-lived connections
        /// rather than one long one.
        /// </summary>
        public static void PutSuperRKGCidadeVDAProd(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // Zero devices means zero iterations and no further log rows from this method.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // Company code and device ID are the only inputs; this method passes
                            // no date or period to the procedure.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // One row per failed device, each on a new JobLog.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados Ranking de Vendas de Cidade por Produto(PutSuperRKGCidadeVDAProd - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_RKG_CIDADEDEV_PROD (RANKING DE DEVOLUÇÕES DE CIDADE E POR PRODUTO DOS SUPERVISORES)"
        /// <summary>
        /// Loops the listed supervisor devices and runs ProcCarga for each, logging per-device
        /// failures and continuing. It returns only after every listed device has been tried.
        /// </summary>
        public static void PutSuperRKGCidadeDEVProd(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // If the same ID appears twice in PDAS_PDA for this company, it runs twice here.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // The first and only column of the lookup row is used.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The caught exception is not rethrown, so nothing propagates to the
                        // caller from a device failure.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados Ranking de Devoluções de Cidade por Produto(PutSuperRKGCidadeDEVProd - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_RKG_CIDADEVDA_CLI (RANKING DE VENDAS DE CIDADE POR CLIENTE DOS SUPERVISORES)"
        /// <summary>
        /// Runs ProcCarga once for each enabled supervisor device of COD_EMP. Every call re-runs
        /// the device lookup, and no device list is shared with sibling Put methods even inside one
        /// job.
        /// </summary>
        public static void PutSuperRKGCidadeVDACli(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // Each pass handles exactly one device.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // The ID string and the fixed 5 and TamanhoString.Tam5 arguments are
                            // the same form used for @PID_PDA throughout the class.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure here does not stop the loop, and the next device gets a fresh
                        // connection and command.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados Ranking de Vendas de Cidade por Cliente(PutSuperRKGCidadeVDACli - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_RKG_CIDADEDEV_CLI (RANKING DE DEVOLUÇÕES DE CIDADE POR CLIENTE DOS SUPERVISORES)"
        /// <summary>
        /// Runs the caller-named procedure for every active, supervisor-enabled device of the
        /// company. It writes no success rows, so a quiet log for a call with devices means every
        /// run succeeded.
        /// </summary>
        public static void PutSuperRKGCidadeDEVCli(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // An enabled device is run even if a sibling Put method already failed for it
                // earlier in the job; each method decides alone.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // Passing the ID as a string keeps it as text even if it looks
                            // numeric.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // ID_PDA null marks this row as not tied to a device in the log.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados Ranking de Devoluções de Cidade por Cliente(PutSuperRKGCidadeDEVCli - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_RKG_CIDADEVDA_FORN (RANKING DE VENDAS DE CIDADE POR FORNECEDOR DOS SUPERVISORES)"
        /// <summary>
        /// Loops the enabled supervisor devices and runs ProcCarga with the company code and device
        /// ID. The per-device try keeps one bad device from blocking the others. The using block
        /// keeps a failed connection from staying open.
        /// </summary>
        public static void PutSuperRKGCidadeVDAForn(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // Rows come from the lookup's first table, which holds one row per matching
                // device.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // The row item is converted with ToString() before binding, so the
                            // procedure always gets text for this parameter.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logging happens inside the loop, so the number of error rows equals the
                        // number of failing devices.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados Ranking de Vendas de Cidade por Fornecedor(PutSuperRKGCidadeVDAForn - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_RKG_CIDADEDEV_FORN (RANKING DE DEVOLUÇÕES DE CIDADE POR FORNECEDOR DOS SUPERVISORES)"
        /// <summary>
        /// Runs ProcCarga per listed supervisor device. Like its siblings, it depends on
        /// GetTodosPDAsSupervisores for the device list and on the caller for the procedure name,
        /// and it has no inputs of its own beyond those.
        /// </summary>
        public static void PutSuperRKGCidadeDEVForn(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // If the lookup gives N rows, the body runs N times, whatever happens inside it.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // The device ID binds to @PID_PDA by name, so the order in which
                            // parameters are added does not matter for a procedure that uses named
                            // parameters.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // This error path is the only output of the method apart from the
                        // procedure's own effects.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados Ranking de Devoluções de Cidade por Fornecedor(PutSuperRKGCidadeDEVForn - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_RKG_PRODUTOVDA_CLI (RANKING DE VENDAS DE PRODUTOS POR CLIENTE DOS SUPERVISORES)"
        /// <summary>
        /// Loops the enabled supervisor devices of COD_EMP and runs the caller's procedure for
        /// each. The device list is read once at the start of the call. Devices added during the
        /// loop are not picked up until the next call.
        /// </summary>
        public static void PutSuperRKGProdVDACli(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // Iteration reads the table held in memory, not the database, so database changes
                // during the loop do not alter it.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // The value is taken from the row snapshot read by the lookup, not
                            // re-read from PDAS_PDA.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The row is saved immediately, before the next device is processed.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados Ranking de Vendas de Produtos por Cliente(PutSuperRKGProdVDACli - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_RKG_PRODUTODEV_CLI (RANKING DE DEVOLUÇÕES DE PRODUTOS POR CLIENTE DOS SUPERVISORES)"
        /// <summary>
        /// Runs ProcCarga once per enabled supervisor device with the company code and device ID.
        /// The method ends after the last device, whether its runs succeeded or failed.
        /// </summary>
        public static void PutSuperRKGProdDEVCli(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // The loop body is the same for every device, so a failure that does not depend on
                // the device, like a wrong procedure name, repeats for each one.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // @PID_PDA gets the ID text with the 5 and TamanhoString.Tam5
                            // arguments used across this class.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The log uses the same job ID for every device of the call, so rows from
                        // one call are grouped by ID_JOB.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados Ranking de Devoluções de Produtos por Cliente(PutSuperRKGProdDEVCli - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_RKG_PRODUTOCOR_CLI (RANKING DE CORTES DE PRODUTOS POR CLIENTE DOS SUPERVISORES)"
        /// <summary>
        /// Loops the active, supervisor-enabled devices of COD_EMP and runs the caller's procedure
        /// for each. No argument besides the company code and device ID reaches the procedure.
        /// </summary>
        public static void PutSuperRKGProdCORCli(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // The loop has no break, so every listed device is attempted.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // Only this column is read from the row. Any other column the lookup
                            // might return would be ignored.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The error row is built the same way in every Put method. Only the text
                        // differs, naming the method and procedure.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados Ranking de Cortes de Produto por Cliente(PutSuperRKGProdCORCli - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_RKG_CLIENTEVDA_FORN (RANKING DE VENDAS DE CLIENTES POR FORNECEDOR DOS SUPERVISORES)"
        /// <summary>
        /// Runs ProcCarga for each enabled supervisor device of the company. If the lookup fails,
        /// the method does nothing further; if a device fails, the method logs it and moves on.
        /// </summary>
        public static void PutSuperRKGClienteVDAForn(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // One iteration per device row in the lookup's first table.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // The ID is converted from the row item to text before binding.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Each failure row is saved on its own through Inserir.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados Ranking de Vendas de Clientes por Fornecedor(PutSuperRKGClienteVDAForn - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_RKG_CLIENTEDEV_FORN (RANKING DE DEVOLUÇÕES DE CLIENTES POR FORNECEDOR DOS SUPERVISORES)"
        public static void PutSuperRKGClienteDEVForn(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // A single-device list still goes through the full loop, with no special case.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // The same string conversion applies whatever the column's database
                            // type is.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // After the row is saved, the loop goes on with the next device or ends.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados Ranking de Devoluções de Cliente por Fornecedor(PutSuperRKGClienteDEVForn - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion


        #region "PUT - SUPD_PROCESSA_FATURAMENTO (PROCESSA FATURAMENTO PARA O SUPERVISOR)"
        /// <summary>
        /// Runs the caller's procedure once per enabled supervisor device. The code matches the
        /// other Put methods; the specific processing lives wholly in whatever procedure ProcCarga
        /// names.
        /// </summary>
        public static void PutSuperProcessaFaturamento(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // Devices are handled one at a time, never in parallel.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // The device ID is the last parameter added before the procedure runs.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The row text names this method and the procedure from ProcCarga, after
                        // which the loop continues.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Processamento de Faturamento(PutSuperProcessaFaturamento - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - MIX IDEAL"
        /// <summary>
        /// Loops the listed supervisor devices of COD_EMP and runs ProcCarga with the company code
        /// and device ID. An empty list ends the call after the lookup's warning; a failed device
        /// adds one error row.
        /// </summary>
        public static void PutSuperMixIdeal(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // Every enabled device is visited once per call.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // The binding matches every other Put method, so one procedure written
                            // for these two parameters works with any of them.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logging failures one device at a time means a partial outage shows up as
                        // several rows for one call.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados de Vendas do Mix Ideal(PutSuperMixIdeal - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_STATUS_PED (PEDIDOS POR STATUS)"
        /// <summary>
        /// Runs ProcCarga per enabled supervisor device. It reads nothing back and returns nothing,
        /// like the other Put methods.
        /// </summary>
        public static void PutSuperStatusPed(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // One pass per device, in lookup order.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // The device ID for this pass is bound as text with the class's usual
                            // size arguments.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // One error row per failing device, saved before the next device starts.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados de Status dos Pedidos(PutSuperStatusPed - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion

        #region "PUT - SUPD_STATUS_PED_ITEM (ITENS DOS PEDIDOS POR STATUS)"
        /// <summary>
        /// Loops the active, supervisor-enabled devices of COD_EMP and runs the caller's procedure
        /// for each one. This is the last Put method. Like the others, it repeats the device lookup
        /// and uses a separate connection per device.
        /// </summary>
        public static void PutSuperStatusPedItem(int COD_EMP, int ID_JOB, string ProcCarga)
        {
            DataSet PDAAtivoSuper = GetTodosPDAsSupervisores(COD_EMP, ID_JOB);

            if (PDAAtivoSuper.Tables[0].Rows.Count > 0)
            {
                // Each row is a device from the lookup, processed in turn.
                foreach (DataRow _PDAAtivoSuper in PDAAtivoSuper.Tables[0].Rows)
                {
                    try
                    {
                        using (Conexao cnx = new Conexao())
                        {
                            Comando cmd = new Comando(cnx, ProcCarga);
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            // Company code and device ID are the two values sent for each device.
                            cmd.AddParametro("@PID_PDA", _PDAAtivoSuper.ItemArray[0].ToString(), 5, TamanhoString.Tam5);

                            cmd.ExecutaStoredProc();
                        }
                    }
                    catch (Exception ex)
                    {
                        // After this row is saved the loop continues, so the method still returns
                        // normally at the end.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Erro ao realizar Carga de Dados de Itens de Status dos Pedidos(PutSuperStatusPedItem - " + ProcCarga + "). Msg. Orig.: " + ex.Message + ".";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }
        #endregion
        #endregion


        #region "GET - Envia as informações para os SUPERVISORES"
        #region "GET - Envia as Configurações dos Supervisores(SUPD_CONFIG)"
        /// <summary>
        /// Reads the configuration rows for one device through PRC_DISTRIB_SUPD_CONFIG_SUPERVISOR.
        /// If the first table has rows, it passes the whole DataSet to Segmento.AtribuiDataSet
        /// under the name SUPD_CONFIG. An empty result here is silent: nothing is passed on and
        /// nothing is logged, unlike the Get methods that write a type A warning.
        /// </summary>
        public static void GetSuperConfig(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    // The procedure name is fixed in code, unlike the Put methods, where the
                    // caller supplies it.
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_CONFIG_SUPERVISOR");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    // ID_PDA is the caller's device ID. It is bound with 5 and TamanhoString.Tam5,
                    // the same form the Put methods use for the ID read from each row.
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // The result is cast to DataSet. A null result makes the next line throw
                    // NullReferenceException, and a DataSet without tables makes Tables[0] throw.
                    // Both end in the catch as a type E row.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    // Only the first table's rows are counted. Any further tables the procedure
                    // returns go to AtribuiDataSet with it but do not affect this decision.
                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // This call runs inside the using block, so the connection stays open
                        // while AtribuiDataSet handles the DataSet and the writer. It is disposed
                        // only after the call returns or throws.
                        Segmento.AtribuiDataSet("SUPD_CONFIG", retorno, arqXML, ID_DATASETXML);
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the Put methods, the error row carries the device ID, since this method
                // serves one device.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Configuração do Supervisor(GetConfigSuper - PRC_DISTRIB_SUPD_CONFIG_SUPERVISOR). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                // If this insert throws, nothing here catches it and the exception reaches the
                // caller.
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Vendedores para os SUPERVISORES(SUPD_VENDRCA)"
        /// <summary>
        /// Reads the seller rows for one device through PRC_DISTRIB_SUPD_VENDRCA and passes them on
        /// under SUPD_VENDRCA when the first table has rows. Otherwise it logs a type A row.
        /// Exceptions become a type E row, and the caller sees a normal return either way.
        /// </summary>
        public static void GetSuperVendRCA(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    // Each Get method names its own procedure and passes the same two parameters.
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_VENDRCA");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // ExecutaStoredProc is called with ReturnType.DataSet here, while the Put
                    // methods call it with no argument and ignore any result.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // The segment name, the caller's writer and ID_DATASETXML are passed
                        // through unchanged. This method does not touch the writer itself.
                        Segmento.AtribuiDataSet("SUPD_VENDRCA", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        // This warning leaves ENVIA_EMAIL unset, so it keeps whatever value a new
                        // JobLog has. Most other empty-result warnings here set it to false.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        // DateTime.Now.Date is midnight of the current local day. ToString() with
                        // no format uses the current culture's general pattern, so the text shows
                        // that day with a zero time part.
                        log.TEXTO_LOG = "Get: Pesquisa de Dados dos Vendedores(GetSuperVendRCA - PRC_DISTRIB_SUPD_VENDRCA) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        // An exception from this insert is caught by the outer catch, which then
                        // tries to write a second, type E row for the same call.
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados dos Vendedores(GetSuperVendRCA - PRC_DISTRIB_SUPD_VENDRCA). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Clientes para os SUPERVISORES(SUPD_CLIENTES)"
        /// <summary>
        /// Reads the client rows for one device through PRC_DISTRIB_SUPD_CLIENTES and hands them to
        /// AtribuiDataSet as SUPD_CLIENTES when there is at least one row. Otherwise it writes a
        /// type A row with ENVIA_EMAIL false.
        /// </summary>
        public static void GetSuperClientes(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_CLIENTES");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // A result with no tables throws at Tables[0] on the next line and is logged
                    // as an error, not as an empty result.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // Nothing reaches the writer from this method when the first table is
                        // empty.
                        Segmento.AtribuiDataSet("SUPD_CLIENTES", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados dos Clientes(GetSuperClientes - PRC_DISTRIB_SUPD_CLIENTES) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        // ENVIA_EMAIL is set to false only on the empty-result warning. The error
                        // row in the catch leaves it at its default.
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // The catch also covers failures inside AtribuiDataSet, so an error while writing
                // the segment is logged the same way as a database error.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados dos Clientes(GetSuperClientes - PRC_DISTRIB_SUPD_CLIENTES). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Ranking de Vendas de Cidade para os SUPERVISORES(SUPD_RKG_CIDADEVDA)"
        /// <summary>
        /// Reads one device's city sales ranking through PRC_DISTRIB_SUPD_RKG_CIDADEVDA and passes
        /// it on as SUPD_RKG_CIDADEVDA when rows come back. An empty first table gives a type A row
        /// without e-mail; an exception gives a type E row.
        /// </summary>
        public static void GetSuperRKGCidadeVDA(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_RKG_CIDADEVDA");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    // Both values are bound as parameters. The company code is an int and the
                    // device ID a string with the 5 and TamanhoString.Tam5 arguments.
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // The first table having rows is enough; other tables are passed on
                        // without being checked.
                        Segmento.AtribuiDataSet("SUPD_RKG_CIDADEVDA", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        // The logged date is today's date at the time of the call, not a date
                        // taken from the data.
                        log.TEXTO_LOG = "Get: Pesquisa de Dados do Ranking de Vendas por Cidade(GetSuperRKGCidadeVDA - PRC_DISTRIB_SUPD_RKG_CIDADEVDA) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception stops only this method. The caller's next Get call starts
                // normally.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados do Ranking de Vendas por Cidade(GetSuperRKGCidadeVDA - PRC_DISTRIB_SUPD_RKG_CIDADEVDA). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Ranking de Vendas de Produto para os SUPERVISORES(SUPD_RKG_PRODUTOVDA)"
        /// <summary>
        /// Reads one device's product sales ranking via PRC_DISTRIB_SUPD_RKG_PRODUTOVDA and passes
        /// it to AtribuiDataSet as SUPD_RKG_PRODUTOVDA when it has rows. Empty results and errors
        /// are logged with the device ID.
        /// </summary>
        public static void GetSuperRKGProdutoVDA(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_RKG_PRODUTOVDA");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // The connection opened above serves only this one call and the segment write
                    // that follows.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // ID_DATASETXML is passed on unchanged. This method neither reads it nor
                        // changes it.
                        Segmento.AtribuiDataSet("SUPD_RKG_PRODUTOVDA", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados do Ranking de Vendas de Produtos(GetSuperRKGProdutoVDA - PRC_DISTRIB_SUPD_RKG_PRODUTOVDA) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        // No e-mail flag is raised for this warning, since ENVIA_EMAIL is set to
                        // false.
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados do Ranking de Vendas de Produtos(GetSuperRKGProdutoVDA - PRC_DISTRIB_SUPD_RKG_PRODUTOVDA). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Ranking de Devoluções de Produtos para os SUPERVISORES(SUPD_RKG_PRODUTODEV)"
        /// <summary>
        /// Reads one device's product returns ranking via PRC_DISTRIB_SUPD_RKG_PRODUTODEV and
        /// writes it under SUPD_RKG_PRODUTODEV through AtribuiDataSet when rows exist. Otherwise a
        /// type A row is logged.
        /// </summary>
        public static void GetSuperRKGProdutoDEV(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_RKG_PRODUTODEV");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // The cast assumes the return is a DataSet. Any other type throws
                    // InvalidCastException, which the catch logs.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // The caller's order of Get calls fixes the order in which segments are
                        // handed to the shared writer.
                        Segmento.AtribuiDataSet("SUPD_RKG_PRODUTODEV", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados do Ranking de Devoluções por Produto(GetSuperRKGProdutoDEV - PRC_DISTRIB_SUPD_RKG_PRODUTODEV) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // The error row has type E and carries ID_PDA, so per-device failures can be found
                // in the log.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados do Ranking de Devoluções por Produto(GetSuperRKGProdutoDEV - PRC_DISTRIB_SUPD_RKG_PRODUTODEV). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Ranking de Cortes de Produtos para os SUPERVISORES(SUPD_RKG_PRODUTOCOR)"
        /// <summary>
        /// Reads one device's product cuts ranking via PRC_DISTRIB_SUPD_RKG_PRODUTOCOR and passes
        /// it on as SUPD_RKG_PRODUTOCOR when it has rows. An empty result writes a type A row
        /// without e-mail.
        /// </summary>
        public static void GetSuperRKGProdutoCOR(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_RKG_PRODUTOCOR");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // A procedure that returns rows only in a second table still counts as empty
                    // here, because only Tables[0] is checked.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // AtribuiDataSet receives the whole DataSet, not just Tables[0].
                        Segmento.AtribuiDataSet("SUPD_RKG_PRODUTOCOR", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados do Ranking de Cortes de Produto(GetSuperRKGProdutoCOR - PRC_DISTRIB_SUPD_RKG_PRODUTOCOR) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are swallowed after logging, so the method returns normally to its
                // caller.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados do Ranking de Cortes de Produto(GetSuperRKGProdutoCOR - PRC_DISTRIB_SUPD_RKG_PRODUTOCOR). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Ranking de Vendas de Clientes para os SUPERVISORES(SUPD_RKG_CLIENTESVDA)"
        /// <summary>
        /// Reads one device's client sales ranking via PRC_DISTRIB_SUPD_RKG_CLIENTESVDA and hands
        /// it to AtribuiDataSet as SUPD_RKG_CLIENTESVDA when rows exist. Otherwise it logs the
        /// empty result.
        /// </summary>
        public static void GetSuperRKGClientesVDA(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_RKG_CLIENTESVDA");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // The procedure runs with the company code and this device's ID, so results
                    // are per device, unlike the device list in the Put methods.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // The segment name is a fixed string that matches the procedure's suffix.
                        Segmento.AtribuiDataSet("SUPD_RKG_CLIENTESVDA", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Ranking de Vendas por Cliente(GetSuperRKGClientesVDA - PRC_DISTRIB_SUPD_RKG_CLIENTESVDA) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // The text includes the procedure name and the exception message, ending with a
                // period.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Ranking de Vendas por Cliente(GetSuperRKGClientesVDA - PRC_DISTRIB_SUPD_RKG_CLIENTESVDA). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Ranking de Devoluções de Clientes para os SUPERVISORES(SUPD_RKG_CLIENTESDEV)"
        /// <summary>
        /// Reads one device's client returns ranking via PRC_DISTRIB_SUPD_RKG_CLIENTESDEV and
        /// passes it on as SUPD_RKG_CLIENTESDEV when the first table has rows. Empty results and
        /// errors each produce one log row.
        /// </summary>
        public static void GetSuperRKGClientesDEV(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_RKG_CLIENTESDEV");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // The result stays local to this method and is not kept after the write.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // Called only with a non-empty first table, so AtribuiDataSet never sees
                        // an empty result from this method.
                        Segmento.AtribuiDataSet("SUPD_RKG_CLIENTESDEV", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Ranking de Devoluções por Cliente(GetSuperRKGClientesDEV - PRC_DISTRIB_SUPD_RKG_CLIENTESDEV) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        // Type A with ENVIA_EMAIL false, like most empty-result warnings here.
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Ranking de Devoluções por Cliente(GetSuperRKGClientesDEV - PRC_DISTRIB_SUPD_RKG_CLIENTESDEV). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Verba Comercial para os SUPERVISORES(SUPD_VERBA)"
        /// <summary>
        /// Reads one device's commercial budget rows via PRC_DISTRIB_SUPD_VERBA and passes them to
        /// AtribuiDataSet as SUPD_VERBA when present. Otherwise it logs a type A row without
        /// e-mail.
        /// </summary>
        public static void GetSuperVerba(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_VERBA");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // A failure here skips both the write and the empty-result warning and goes
                    // straight to the catch.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // The writer belongs to the caller. This method neither opens nor closes
                        // it.
                        Segmento.AtribuiDataSet("SUPD_VERBA", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Verba Comercial(GetSuperVerba - PRC_DISTRIB_SUPD_VERBA) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // The device ID in the error row is the caller's value, unchanged.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Verba Comercial(GetSuperVerba - PRC_DISTRIB_SUPD_VERBA). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Metas de Produtos para os SUPERVISORES(SUPD_METAPRODUTO)"
        /// <summary>
        /// Reads one device's per-product goals via PRC_DISTRIB_SUPD_METAPRODUTO and passes them on
        /// as SUPD_METAPRODUTO when rows come back. An empty first table is logged as type A
        /// without e-mail.
        /// </summary>
        public static void GetSuperMetaProduto(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_METAPRODUTO");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // The same connection and command pattern as every other device-level Get
                    // method.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // Only reached when at least one row exists in Tables[0].
                        Segmento.AtribuiDataSet("SUPD_METAPRODUTO", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Meta por Produto(GetSuperMetaProduto - PRC_DISTRIB_SUPD_METAPRODUTO) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // One error row per failed call, with the procedure name in the text.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Meta por Produto(GetSuperMetaProduto - PRC_DISTRIB_SUPD_METAPRODUTO). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Metas para os SUPERVISORES(SUPD_META)"
        /// <summary>
        /// Reads one device's goals via PRC_DISTRIB_SUPD_META and hands them to AtribuiDataSet as
        /// SUPD_META when the first table has rows. Empty results and exceptions are logged with
        /// the device ID.
        /// </summary>
        public static void GetSuperMeta(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_META");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // An exception thrown by the procedure is raised here and logged below.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // The segment name and the procedure suffix match, as in the other
                        // device-level Get methods.
                        Segmento.AtribuiDataSet("SUPD_META", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Meta(GetSuperMeta - PRC_DISTRIB_SUPD_META) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // After logging, the method returns to the caller without rethrowing.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Meta(GetSuperMeta - PRC_DISTRIB_SUPD_META). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Produtos para os SUPERVISORES(SUPD_PRODUTOS)"
        /// <summary>
        /// Reads one device's product rows via PRC_DISTRIB_SUPD_PRODUTOS and passes them on as
        /// SUPD_PRODUTOS when present. Otherwise it writes a type A row with ENVIA_EMAIL false.
        /// </summary>
        public static void GetSuperProdutos(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_PRODUTOS");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // The company code and device ID are the only inputs the procedure gets.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // The DataSet goes to AtribuiDataSet as returned, with no filtering here.
                        Segmento.AtribuiDataSet("SUPD_PRODUTOS", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Produtos(GetSuperProdutos - PRC_DISTRIB_SUPD_PRODUTOS) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // The catch is around the whole using block, so connection failures are logged
                // here too.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Produtos(GetSuperProdutos - PRC_DISTRIB_SUPD_PRODUTOS). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Pedidos em Carteira Produtos para os SUPERVISORES(SUPD_PD_CARTEIRA)"
        /// <summary>
        /// Reads one device's open orders via PRC_DISTRIB_SUPD_PD_CARTEIRA and passes them on as
        /// SUPD_PD_CARTEIRA when the first table has rows. An empty result writes a type A row
        /// without e-mail.
        /// </summary>
        public static void GetSuperPDCarteira(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_PD_CARTEIRA");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // The result is cast and used at once. Nothing is cached between calls.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // Nothing is written for this segment when the first table is empty.
                        Segmento.AtribuiDataSet("SUPD_PD_CARTEIRA", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Pedidos em Carteira(GetSuperPDCarteira - PRC_DISTRIB_SUPD_PD_CARTEIRA) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions become a type E row tied to this job and device.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Pedidos em Carteira(GetSuperPDCarteira - PRC_DISTRIB_SUPD_PD_CARTEIRA). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Filiais para os SUPERVISORES(SUPD_FILIAIS)"
        /// <summary>
        /// Reads one device's branch rows via PRC_DISTRIB_SUPD_FILIAIS and passes them on as
        /// SUPD_FILIAIS when present. Like GetSuperVendRCA, its empty-result warning leaves
        /// ENVIA_EMAIL at the JobLog default.
        /// </summary>
        public static void GetSuperFiliais(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_FILIAIS");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // Bound with the same two parameters as the other device-level Get methods.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // Passed on only when Tables[0] has at least one row.
                        Segmento.AtribuiDataSet("SUPD_FILIAIS", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        // ENVIA_EMAIL is not assigned on this warning, so its value is whatever a
                        // new JobLog holds.
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados das Filiais(GetSuperFiliais - PRC_DISTRIB_SUPD_VENDRCA) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // The error row carries the device ID and type E.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Filiais(GetSuperFiliais - PRC_DISTRIB_SUPD_FILIAIS). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Fornecedor para os SUPERVISORES(SUPD_FORNECEDOR)"
        /// <summary>
        /// Reads one device's supplier rows via PRC_DISTRIB_SUPD_FORNECEDOR and passes them on as
        /// SUPD_FORNECEDOR when rows come back. An empty first table is logged as type A without
        /// e-mail.
        /// </summary>
        public static void GetSuperFornecedor(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_FORNECEDOR");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // The connection stays open until after the write below.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // The whole DataSet, including any extra tables, goes to AtribuiDataSet.
                        Segmento.AtribuiDataSet("SUPD_FORNECEDOR", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Fornecedor(GetSuperFornecedor - PRC_DISTRIB_SUPD_FORNECEDOR) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // Type E, duration "0" and the exception message make up this row.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Fornecedor(GetSuperFornecedor - PRC_DISTRIB_SUPD_FORNECEDOR). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Cidade para os SUPERVISORES(SUPD_CIDADE)"
        /// <summary>
        /// Reads one device's city rows via PRC_DISTRIB_SUPD_CIDADE and hands them to
        /// AtribuiDataSet as SUPD_CIDADE when present. Empty results and exceptions are each logged
        /// with the device ID.
        /// </summary>
        public static void GetSuperCidade(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_CIDADE");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // This is the only database call in the method. The row count check and the
                    // write follow it.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // The caller's writer and dataset number are passed through as given.
                        Segmento.AtribuiDataSet("SUPD_CIDADE", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Cidade(GetSuperCidade - PRC_CARGA_SUPD_CIDADE) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // The method ends after this row is saved.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Cidade(GetSuperCidade - PRC_CARGA_SUPD_CIDADE). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Ranking de Devoluções de Cidade para os SUPERVISORES(SUPD_RKG_CIDADEDEV)"
        /// <summary>
        /// Reads one device's city returns ranking via PRC_DISTRIB_SUPD_RKG_CIDADEDEV and passes it
        /// on as SUPD_RKG_CIDADEDEV when rows come back. Otherwise it logs a type A row without
        /// e-mail.
        /// </summary>
        public static void GetSuperRKGCidadeDEV(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_RKG_CIDADEDEV");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // A DataSet with an empty first table takes the warning branch below.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // The segment reaches AtribuiDataSet only when there is data for it.
                        Segmento.AtribuiDataSet("SUPD_RKG_CIDADEDEV", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Ranking de Devoluções por Cidade(GetSuperRKGCidadeDEV - PRC_DISTRIB_SUPD_RKG_CIDADEDEV) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Ranking de Devoluções por Cidade(GetSuperRKGCidadeDEV - PRC_DISTRIB_SUPD_RKG_CIDADEDEV). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Ranking de Vendas de Fornecedor para os SUPERVISORES(SUPD_RKG_FORNVDA)"
        /// <summary>
        /// Reads one device's supplier sales ranking via PRC_DISTRIB_SUPD_RKG_FORNVDA and passes it
        /// on as SUPD_RKG_FORNVDA when the first table has rows. An empty result gives a type A row
        /// without e-mail.
        /// </summary>
        public static void GetSuperRKGFornVDA(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_RKG_FORNVDA");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // The device-level procedures all take @PCOD_EMP and @PID_PDA, bound as shown
                    // above.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // The write happens while the connection is still open.
                        Segmento.AtribuiDataSet("SUPD_RKG_FORNVDA", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Ranking de Vendas por Fornecedor(GetSuperRKGFornVDA - PRC_DISTRIB_SUPD_RKG_FORNVDA) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // The catch writes a type E row with the job and device IDs.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Ranking de Vendas por Fornecedor(GetSuperRKGFornVDA - PRC_DISTRIB_SUPD_RKG_FORNVDA). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Ranking de Devoluções por Fornecedor para os SUPERVISORES(SUPD_RKG_FORNDEV)"
        /// <summary>
        /// Reads one device's supplier returns ranking via PRC_DISTRIB_SUPD_RKG_FORNDEV and hands
        /// it to AtribuiDataSet as SUPD_RKG_FORNDEV when rows exist. Otherwise it logs the empty
        /// result without e-mail.
        /// </summary>
        public static void GetSuperRKGFornDEV(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_RKG_FORNDEV");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // Only the return of this call decides whether the segment is written or the
                    // warning is logged.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // ID_DATASETXML comes from the caller and is passed on as is.
                        Segmento.AtribuiDataSet("SUPD_RKG_FORNDEV", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Ranking de Devoluções por Fornecedor(GetSuperRKGFornDEV - PRC_DISTRIB_SUPD_RKG_FORNDEV) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed call leaves nothing written for this segment unless AtribuiDataSet had
                // already started.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Ranking de Devoluções por Fornecedor(GetSuperRKGFornDEV - PRC_DISTRIB_SUPD_RKG_FORNDEV). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Ranking de Vendas de Cidade por Produto para os SUPERVISORES(SUPD_RKG_CIDADEVDA_PROD)"
        /// <summary>
        /// Reads one device's city sales ranking by product via PRC_DISTRIB_SUPD_RKG_CIDADEVDA_PROD
        /// and passes it on as SUPD_RKG_CIDADEVDA_PROD when the first table has rows. Empty results
        /// and errors are logged.
        /// </summary>
        public static void GetSuperRKGCidadeVDAProd(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_RKG_CIDADEVDA_PROD");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // A DataSet with rows in Tables[0] goes to the write below, and one without
                    // goes to the warning.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // The segment name matches the procedure suffix.
                        Segmento.AtribuiDataSet("SUPD_RKG_CIDADEVDA_PROD", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Ranking de Vendas de Cidade por Produto(GetSuperRKGCidadeVDAProd - PRC_DISTRIB_SUPD_RKG_CIDADEVDA_PROD) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // The row names the procedure so a failing one can be found in the log.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Ranking de Vendas de Cidade por Produto(GetSuperRKGCidadeVDAProd - PRC_DISTRIB_SUPD_RKG_CIDADEVDA_PROD). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Ranking de Devoluções de Cidade por Produto para os SUPERVISORES(SUPD_RKG_CIDADEDEV_PROD)"
        /// <summary>
        /// Reads one device's city returns ranking by product via
        /// PRC_DISTRIB_SUPD_RKG_CIDADEDEV_PROD and passes it on as SUPD_RKG_CIDADEDEV_PROD when
        /// present. Otherwise it writes a type A row without e-mail.
        /// </summary>
        public static void GetSuperRKGCidadeDEVProd(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_RKG_CIDADEDEV_PROD");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // The procedure is run once per call for this one device.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // This is reached only with data in the first table.
                        Segmento.AtribuiDataSet("SUPD_RKG_CIDADEDEV_PROD", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Ranking de Devoluções de Cidade por Produto(GetSuperRKGCidadeDEVProd - PRC_DISTRIB_SUPD_RKG_CIDADEDEV_PROD) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception ends this method's work. The caller continues with its next step.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Ranking de Devoluções de Cidade por Produto(GetSuperRKGCidadeDEVProd - PRC_DISTRIB_SUPD_RKG_CIDADEDEV_PROD). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Ranking de Vendas de Cidade por Cliente para os SUPERVISORES(SUPD_RKG_CIDADEVDA_CLI)"
        /// <summary>
        /// Reads one device's city sales ranking by client via PRC_DISTRIB_SUPD_RKG_CIDADEVDA_CLI
        /// and hands it to AtribuiDataSet as SUPD_RKG_CIDADEVDA_CLI when rows come back. An empty
        /// first table is logged as type A.
        /// </summary>
        public static void GetSuperRKGCidadeVDACli(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_RKG_CIDADEVDA_CLI");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // The same cast and checks as the other device-level Get methods.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // The shared writer gets this segment only when there are rows.
                        Segmento.AtribuiDataSet("SUPD_RKG_CIDADEVDA_CLI", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Ranking de Vendas de Cidade por Cliente(GetSuperRKGCidadeVDACli - PRC_DISTRIB_SUPD_RKG_CIDADEVDA_CLI) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // The error row has type E and the device ID.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Ranking de Vendas de Cidade por Cliente(GetSuperRKGCidadeVDACli - PRC_DISTRIB_SUPD_RKG_CIDADEVDA_CLI). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Ranking de Devoluções de Cidade por Cliente para os SUPERVISORES(SUPD_RKG_CIDADEDEV_CLI)"
        /// <summary>
        /// Reads one device's city returns ranking by client via PRC_DISTRIB_SUPD_RKG_CIDADEDEV_CLI
        /// and passes it on as SUPD_RKG_CIDADEDEV_CLI when present. Empty results give a type A row
        /// without e-mail.
        /// </summary>
        public static void GetSuperRKGCidadeDEVCli(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_RKG_CIDADEDEV_CLI");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // A null or table-less result throws on the next line and is logged as an
                    // error.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // The connection closes only after this call returns.
                        Segmento.AtribuiDataSet("SUPD_RKG_CIDADEDEV_CLI", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Ranking de Devoluções de Cidade por Cliente(GetSuperRKGCidadeDEVCli - PRC_DISTRIB_SUPD_RKG_CIDADEDEV_CLI) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // After this row the method returns normally.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Ranking de Devoluções de Cidade por Cliente(GetSuperRKGCidadeDEVCli - PRC_DISTRIB_SUPD_RKG_CIDADEDEV_CLI). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Ranking de Vendas de Cidade por Fornecedor para os SUPERVISORES(SUPD_RKG_CIDADEVDA_FORN)"
        /// <summary>
        /// Reads one device's city sales ranking by supplier via
        /// PRC_DISTRIB_SUPD_RKG_CIDADEVDA_FORN and passes it on as SUPD_RKG_CIDADEVDA_FORN when the
        /// first table has rows. Otherwise it logs the empty result.
        /// </summary>
        public static void GetSuperRKGCidadeVDAForn(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_RKG_CIDADEVDA_FORN");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // The procedure runs with the company code and the device ID given by the
                    // caller.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // The write goes through AtribuiDataSet with this fixed segment name.
                        Segmento.AtribuiDataSet("SUPD_RKG_CIDADEVDA_FORN", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Ranking de Vendas de Cidade por Fornecedor(GetSuperRKGCidadeVDAForn - PRC_DISTRIB_SUPD_RKG_CIDADEVDA_FORN) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // Type E, tied to this job and device.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Ranking de Vendas de Cidade por Fornecedor(GetSuperRKGCidadeVDAForn - PRC_DISTRIB_SUPD_RKG_CIDADEVDA_FORN). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Ranking de Devoluções de Cidade por Fornecedor para os SUPERVISORES(SUPD_RKG_CIDADEDEV_FORN)"
        /// <summary>
        /// Reads one device's city returns ranking by supplier via
        /// PRC_DISTRIB_SUPD_RKG_CIDADEDEV_FORN and hands it to AtribuiDataSet as
        /// SUPD_RKG_CIDADEDEV_FORN when present. An empty result is logged as type A without
        /// e-mail.
        /// </summary>
        public static void GetSuperRKGCidadeDEVForn(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_RKG_CIDADEDEV_FORN");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // The result decides between the write and the warning.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // This is reached only with data in Tables[0].
                        Segmento.AtribuiDataSet("SUPD_RKG_CIDADEDEV_FORN", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Ranking de Devoluções de Cidade por Fornecedor(GetSuperRKGCidadeDEVForn - PRC_DISTRIB_SUPD_RKG_CIDADEDEV_FORN) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures do not reach the caller. They are recorded here.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Ranking de Devoluções de Cidade por Fornecedor(GetSuperRKGCidadeDEVForn - PRC_DISTRIB_SUPD_RKG_CIDADEDEV_FORN). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Ranking de Vendas de Produtos por Cliente para os SUPERVISORES(SUPD_RKG_PRODUTOVDA_CLI)"
        /// <summary>
        /// Reads one device's product sales ranking by client via
        /// PRC_DISTRIB_SUPD_RKG_PRODUTOVDA_CLI and passes it on as SUPD_RKG_PRODUTOVDA_CLI when the
        /// first table has rows. Empty results and errors are each logged once.
        /// </summary>
        public static void GetSuperRKGProdVDACli(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_RKG_PRODUTOVDA_CLI");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // A single database call per method run.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // The DataSet is passed whole to AtribuiDataSet.
                        Segmento.AtribuiDataSet("SUPD_RKG_PRODUTOVDA_CLI", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Ranking de Vendas de Produto por Cliente(GetSuperRKGProdVDACli - PRC_DISTRIB_SUPD_RKG_PRODUTOVDA_CLI) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // The error row keeps the exception message after the procedure name.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Ranking de Vendas de Produto por Cliente(GetSuperRKGProdVDACli - PRC_DISTRIB_SUPD_RKG_PRODUTOVDA_CLI). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Ranking de Devoluções de Produtos por Cliente para os SUPERVISORES(SUPD_RKG_PRODUTODEV_CLI)"
        /// <summary>
        /// Reads one device's product returns ranking by client via
        /// PRC_DISTRIB_SUPD_RKG_PRODUTODEV_CLI and passes it on as SUPD_RKG_PRODUTODEV_CLI when
        /// present. Otherwise it writes a type A row without e-mail.
        /// </summary>
        public static void GetSuperRKGProdDEVCli(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_RKG_PRODUTODEV_CLI");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // The same result handling as the other device-level Get methods.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // Only reached when rows exist.
                        Segmento.AtribuiDataSet("SUPD_RKG_PRODUTODEV_CLI", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Ranking de Devoluções de Produtos por Cliente(GetSuperRKGProdDEVCli - PRC_DISTRIB_SUPD_RKG_PRODUTODEV_CLI) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // This is logged as type E and not rethrown.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Ranking de Devoluções de Produtos por Cliente(GetSuperRKGProdDEVCli - PRC_DISTRIB_SUPD_RKG_PRODUTODEV_CLI). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Ranking de Cortes de Produtos por Cliente para os SUPERVISORES(SUPD_RKG_PRODUTOCOR_CLI)"
        /// <summary>
        /// Reads one device's product cuts ranking by client via
        /// PRC_DISTRIB_SUPD_RKG_PRODUTOCOR_CLI and hands it to AtribuiDataSet as
        /// SUPD_RKG_PRODUTOCOR_CLI when the first table has rows. An empty result is logged as type
        /// A.
        /// </summary>
        public static void GetSuperRKGProdCORCli(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_RKG_PRODUTOCOR_CLI");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // The call's result is checked for rows in its first table below.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // The segment name and the procedure suffix match.
                        Segmento.AtribuiDataSet("SUPD_RKG_PRODUTOCOR_CLI", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Ranking de Cortes de Produto por Cliente(GetSuperRKGProdCORCli - PRC_DISTRIB_SUPD_RKG_PRODUTOCOR_CLI) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // The row ties the failure to the job and device.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Ranking de Cortes de Produto por Cliente(GetSuperRKGProdCORCli - PRC_DISTRIB_SUPD_RKG_PRODUTOCOR_CLI). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Ranking de Vendas de Cliente por Fornecedor para os SUPERVISORES(SUPD_RKG_CLIENTEVDA_FORN)"
        /// <summary>
        /// Reads one device's client sales ranking by supplier via
        /// PRC_DISTRIB_SUPD_RKG_CLIENTEVDA_FORN and passes it on as SUPD_RKG_CLIENTEVDA_FORN when
        /// present. Otherwise it logs the empty result without e-mail.
        /// </summary>
        public static void GetSuperRKGClienteVDAForn(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_RKG_CLIENTEVDA_FORN");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // A result without tables ends in the catch below.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // The caller's writer receives this segment only with data.
                        Segmento.AtribuiDataSet("SUPD_RKG_CLIENTEVDA_FORN", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Ranking de Vendas de Cliente por Fornecedor(GetSuperRKGClienteVDAForn - PRC_DISTRIB_SUPD_RKG_CLIENTEVDA_FORN) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // The method returns after this row is saved.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Ranking de Vendas de Cliente por Fornecedor(GetSuperRKGClienteVDAForn - PRC_DISTRIB_SUPD_RKG_CLIENTEVDA_FORN). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Ranking de Devoluções de Cliente por Fornecedor para os SUPERVISORES(SUPD_RKG_CLIENTEDEV_FORN)"
        /// <summary>
        /// Reads one device's client returns ranking by supplier via
        /// PRC_DISTRIB_SUPD_RKG_CLIENTEDEV_FORN and passes it on as SUPD_RKG_CLIENTEDEV_FORN when
        /// the first table has rows. An empty result gives a type A row without e-mail.
        /// </summary>
        public static void GetSuperRKGClienteDEVForn(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_RKG_CLIENTEDEV_FORN");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // This is the last device-level procedure with the @PCOD_EMP and @PID_PDA pair
                    // before the group of methods that take no parameters.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // The write happens before the using block closes the connection.
                        Segmento.AtribuiDataSet("SUPD_RKG_CLIENTEDEV_FORN", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Ranking de Devoluções de Cliente por Fornecedor(GetSuperRKGClienteDEVForn - PRC_DISTRIB_SUPD_RKG_CLIENTEDEV_FORN) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with the device ID and not passed on.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Ranking de Devoluções de Cliente por Fornecedor(GetSuperRKGClienteDEVForn - PRC_DISTRIB_SUPD_RKG_CLIENTEDEV_FORN). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Processa Faturamento para os SUPERVISORES (SUPD_LINHAS, SUPD_PERIODOS, SUPD_PLANILHAS, SUPD_PLAN_DATASET, SUPD_PLAN_DATASET_CAMPOS)"
        /// <summary>
        /// Reads through PRC_AFVC_CONS_SUPD_LINHAS with no parameters. COD_EMP is not used, and
        /// ID_PDA appears only in the error row, so the procedure gets nothing that identifies the
        /// company or the device. There is no row check: the DataSet goes to AtribuiDataSet under
        /// SUPD_LINHAS even when its first table is empty, and no warning is logged for that case.
        /// </summary>
        public static void GetSuperLinhas(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    // No AddParametro call follows, so the procedure is run with no arguments.
                    Comando cmd = new Comando(cnx, "PRC_AFVC_CONS_SUPD_LINHAS");

                    // A null or table-less result is not checked here and is passed on as is. What
                    // follows then depends on AtribuiDataSet.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    // Called every time the procedure returns, unlike the device-level Get
                    // methods, which write only when rows exist.
                    Segmento.AtribuiDataSet("SUPD_LINHAS", retorno, arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                // Message is already a string, so ToString returns it unchanged. This text has no
                // closing period.
                log.TEXTO_LOG = "Get : Erro ao realizar GetSuperLinhas. Msg. Orig.: " + ex.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }
        }


        /// <summary>
        /// Same shape as GetSuperLinhas, using PRC_AFVC_CONS_SUPD_PERIODOS and the segment
        /// SUPD_PERIODOS. No parameters are sent, no row check is made, and only exceptions are
        /// logged. COD_EMP is accepted but not used.
        /// </summary>
        public static void GetSuperPeriodos(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_AFVC_CONS_SUPD_PERIODOS");

                    // Whatever comes back is handed on without inspection.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    // An empty result is still written under SUPD_PERIODOS.
                    Segmento.AtribuiDataSet("SUPD_PERIODOS", retorno, arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                // Only failures leave a log row; a successful or empty read leaves none.
                log.TEXTO_LOG = "Get : Erro ao realizar GetSuperPeriodos. Msg. Orig.: " + ex.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// Reads through PRC_AFVC_CONS_SUPD_PLANILHAS with no parameters and always passes the
        /// result on as SUPD_PLANILHAS. Only exceptions are logged, as type E with the caller's
        /// device ID.
        /// </summary>
        public static void GetSuperPlanilhas(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_AFVC_CONS_SUPD_PLANILHAS");

                    // The same parameterless call as the other methods in this group.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    // This is reached whenever the procedure call and the cast succeed, with or
                    // without rows.
                    Segmento.AtribuiDataSet("SUPD_PLANILHAS", retorno, arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                // The text names the method but not the procedure.
                log.TEXTO_LOG = "Get : Erro ao realizar GetSuperPlanilhas. Msg. Orig.: " + ex.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }
        }


        /// <summary>
        /// Reads through PRC_AFVC_CONS_PLAN_DATASET and writes the result as SUPD_PLAN_DATASET. The
        /// segment name here is not the procedure suffix as it is elsewhere in this class. No
        /// parameters, no row check, and only exceptions are logged.
        /// </summary>
        public static void GetSuperPlanDatasets(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_AFVC_CONS_PLAN_DATASET");

                    // No company or device filter is sent to the procedure.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    // The segment name SUPD_PLAN_DATASET is passed to AtribuiDataSet as a literal
                    // here.
                    Segmento.AtribuiDataSet("SUPD_PLAN_DATASET", retorno, arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                // The error row carries the device ID even though the query does not use it.
                log.TEXTO_LOG = "Get : Erro ao realizar GetSuperPlanDatasets. Msg. Orig.: " + ex.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }
        }


        /// <summary>
        /// Reads through PRC_AFVC_CONS_PLAN_DATASET_CAMPOS and writes the result as
        /// SUPD_PLAN_DATASET_CAMPOS, with no parameters and no row check. It is the last of the
        /// five parameterless readers, which share this layout.
        /// </summary>
        public static void GetSuperPlanDatasetsCampos(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_AFVC_CONS_PLAN_DATASET_CAMPOS");

                    // The result is cast and passed on with no check of tables or rows.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    // An empty first table is still handed to AtribuiDataSet.
                    Segmento.AtribuiDataSet("SUPD_PLAN_DATASET_CAMPOS", retorno, arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                // The row has type E and no closing period in its text.
                log.TEXTO_LOG = "Get : Erro ao realizar GetSuperPlanDatasetsCampos. Msg. Orig.: " + ex.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia MIX IDEIAL"
        /// <summary>
        /// Reads one device's rows via PRC_DISTRIB_SUPD_MIX_IDEAL and passes them on as
        /// SUPD_MIX_IDEAL when the first table has rows. This returns to the device-level pattern:
        /// both parameters are sent, empty results get a type A row without e-mail, and exceptions
        /// get a type E row.
        /// </summary>
        public static void GetSuperMixIdeal(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_MIX_IDEAL");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // Unlike the five readers above, this result is checked for rows before
                    // writing.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // Reached only when Tables[0] is not empty.
                        Segmento.AtribuiDataSet("SUPD_MIX_IDEAL", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Ranking de Vendas do Mix Ideal(GetSuperMixIdeal - PRC_DISTRIB_SUPD_MIX_IDEAL) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // The error row carries the device ID and the procedure name.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Ranking de Vendas do Mix Ideal(GetSuperMixIdeal - PRC_DISTRIB_SUPD_MIX_IDEAL). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Pedidos por Status(SUPD_STATUS_PED)"
        /// <summary>
        /// Reads one device's orders by status via PRC_DISTRIB_SUPD_STATUS_PED and hands them to
        /// AtribuiDataSet as SUPD_STATUS_PED when rows exist. Otherwise it logs a type A row
        /// without e-mail.
        /// </summary>
        public static void GetSuperStatusPed(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_STATUS_PED");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // A failure here goes to the catch, and neither the write nor the warning
                    // happens.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // The segment is written only with data.
                        Segmento.AtribuiDataSet("SUPD_STATUS_PED", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Status de Pedido(GetSuperStatusPed - PRC_DISTRIB_SUPD_STATUS_PED) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged as type E and not rethrown.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Status de Pedido(GetSuperStatusPed - PRC_DISTRIB_SUPD_STATUS_PED). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion

        #region "GET - Envia Itens dos Pedidos por Status(SUPD_STATUS_PED_ITEM)"
        /// <summary>
        /// Reads one device's order items by status via PRC_DISTRIB_SUPD_STATUS_PED_ITEM and passes
        /// them on as SUPD_STATUS_PED_ITEM when the first table has rows. Empty results and
        /// exceptions are logged with the device ID. The method does not depend on
        /// GetSuperStatusPed having run first.
        /// </summary>
        public static void GetSuperStatusPedItem(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "PRC_DISTRIB_SUPD_STATUS_PED_ITEM");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.Tam5);

                    // The procedure runs for the caller's company and device.
                    DataSet retorno = ((DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet));

                    if (retorno.Tables[0].Rows.Count > 0)
                    {
                        // Only reached with at least one row in the first table.
                        Segmento.AtribuiDataSet("SUPD_STATUS_PED_ITEM", retorno, arqXML, ID_DATASETXML);
                    }
                    else
                    {
                        JobLog log = new JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = ID_PDA;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Get: Pesquisa de Dados de Itens de Status de Pedido(GetSuperStatusPedItem - PRC_DISTRIB_SUPD_STATUS_PED_ITEM) sem retorno de dados, para " + DateTime.Now.Date.ToString() + ".";
                        log.TIPO = "A";
                        log.ENVIA_EMAIL = false;
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                // After this row is written the method returns, and the caller carries on with its
                // next step.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = ID_PDA;
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Get: Erro ao realizar Pesquisa de Dados de Itens de Status de Pedido(GetSuperStatusPedItem - PRC_DISTRIB_SUPD_STATUS_PED_ITEM). Msg. Orig.: " + ex.Message + ".";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        #endregion
        #endregion
    }
}
