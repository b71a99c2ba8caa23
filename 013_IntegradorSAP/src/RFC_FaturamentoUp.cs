/*
 * Pulls billing lines from an SAP RFC function and turns each one into a sales-history record, a
 * sales-limit adjustment and a pending row in VB_LIBERASALDO_FAT_SAP, then runs a fixed chain of
 * stored procedures over the database. Read_TableFATURAMENTOUP is the only public entry. It calls
 * the function named by COMANDOEXECUCAO on the destination registered under the job id, reads the
 * table named by PARAMETROADICIONAL and walks it row by row, addressing columns by position. Each
 * row's steps sit in their own try blocks, so a failure in one row or one step goes to the job log
 * and the loop moves on. Once the table has been read, with or without rows,
 * ProcSaldoFlexPorFaturamento calls the M-prefixed steps in order, and each step opens its own
 * connection and logs its own errors as JobLog entries of type E, A or S.
 */
using System;
using System.Data;
using SAP.Middleware.Connector;
using CSB;
using CAD_MSSQL;

namespace Integrador_SAP
{
    public class RFC_FaturamentoUp
    {
        /// <summary>
        /// Runs one import pass for job ID_JOB without rethrowing. A failure in getting the
        /// destination, creating or calling the function, or reading the table is caught at the end
        /// and logged as type E. In that case no row is processed and ProcSaldoFlexPorFaturamento
        /// does not run.
        /// </summary>
        public static void Read_TableFATURAMENTOUP(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            RfcDestination DESTRFC;
            RfcRepository rep;
            IRfcFunction func;
            IRfcTable rfcFaturamentoUp;
            BrireZa.Sistema.Limite_Vda_Controle objLimiteVenda;
            
            try
            {
                // The destination is looked up by the job id as text, so a destination
                // configuration must exist under that exact name, such as "42" for job 42.
                // Otherwise the lookup fails and the outer catch logs it.
                DESTRFC = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                rep = DESTRFC.Repository;
                func = rep.CreateFunction(COMANDOEXECUCAO.Trim());
                // The function is invoked without setting any import parameters. The table is read
                // only after Invoke has returned.
                func.Invoke(DESTRFC); 
                // PARAMETROADICIONAL is used as given, without Trim, so it must match the
                // function's table parameter name exactly.
                rfcFaturamentoUp = func.GetTable(PARAMETROADICIONAL);
                // One sales-limit object is created per run and reused for every row's
                // AtualizarDevolucao call.
                objLimiteVenda = new BrireZa.Sistema.Limite_Vda_Controle();

                // An empty table is not treated as an error. It logs an alert of type A and still
                // falls through to the stored-procedure chain, so that chain runs even when this
                // call brought nothing new.
                if (rfcFaturamentoUp.RowCount > 0)
                {
                    // Columns are read by position, not by name, so the layout of the returned
                    // table is a contract. As the failure log further down labels them, 0 is the
                    // item document, 1 the document, 2 the document type, 11 the centre, 24 the
                    // material and 32 the NRAFV. Adding or reordering fields in the RFC table
                    // shifts every index used below.
                    foreach (IRfcStructure Linha in rfcFaturamentoUp)
                    {
                        // This block covers the sales-history insert and, nested inside it, the
                        // sales-limit update. It is separate from the VB_LIBERASALDO block further
                        // down, so that block runs for the row whatever happens here.
                        try
                        {
                            // All 33 columns are passed as strings except column 4, which
                            // DateTime.Parse converts using the current culture. An unparsable
                            // value throws here, which skips AtualizarDevolucao for this row and
                            // lands in the row-level catch below.
                            BrireZa.Sistema.Pedidos.InsertHistoricodeVendas(ID_JOB
                                                                ,Linha.GetValue(0).ToString()
                                                                ,Linha.GetValue(1).ToString()
                                                                ,Linha.GetValue(2).ToString()
                                                                ,Linha.GetValue(3).ToString()
                                                                ,DateTime.Parse(Linha.GetValue(4).ToString())
                                                                ,Linha.GetValue(5).ToString()
                                                                ,Linha.GetValue(6).ToString()
                                                                ,Linha.GetValue(7).ToString()
                                                                ,Linha.GetValue(8).ToString()
                                                                ,Linha.GetValue(9).ToString()
                                                                ,Linha.GetValue(10).ToString()
                                                                ,Linha.GetValue(11).ToString()
                                                                ,Linha.GetValue(12).ToString()
                                                                ,Linha.GetValue(13).ToString()
                                                                ,Linha.GetValue(14).ToString()
                                                                ,Linha.GetValue(15).ToString()
                                                                ,Linha.GetValue(16).ToString()
                                                                ,Linha.GetValue(17).ToString()
                                                                ,Linha.GetValue(18).ToString()
                                                                ,Linha.GetValue(19).ToString()
                                                                ,Linha.GetValue(20).ToString()
                                                                ,Linha.GetValue(21).ToString()
                                                                ,Linha.GetValue(22).ToString()
                                                                ,Linha.GetValue(23).ToString()
                                                                ,Linha.GetValue(24).ToString()
                                                                ,Linha.GetValue(25).ToString()
                                                                ,Linha.GetValue(26).ToString()
                                                                ,Linha.GetValue(27).ToString()
                                                                ,Linha.GetValue(28).ToString()
                                                                ,Linha.GetValue(29).ToString()
                                                                ,Linha.GetValue(30).ToString()
                                                                ,Linha.GetValue(31).ToString()
                                                                ,Linha.GetValue(32).ToString());

                            // limite de venda x valor faturado
                            try
                            {
                                // This runs only when the history insert succeeded, because it
                                // follows that insert inside the same try. It passes the cleaned
                                // document type (column 2) and centre (column 11) as strings,
                                // columns 10 and 24 as integers and column 15 as a double. Its own
                                // catch keeps a failure here from being filtered or reported as a
                                // history-insert error.
                                objLimiteVenda.AtualizarDevolucao(Validar.TrataCampoStringRFC(Linha.GetValue(2).ToString()), Validar.TrataCampoStringRFC(Linha.GetValue(11).ToString()), Validar.TrataCampoIntRFC(Linha.GetValue(10).ToString()), Validar.TrataCampoIntRFC(Linha.GetValue(24).ToString()), Validar.TrataCampoDoubleRFC(Linha.GetValue(15).ToString()));
                            }
                            catch (Exception ex)
                            {
                                BrireZa.Servico.JobLog novoErroLog = new BrireZa.Servico.JobLog();
                                // This entry is logged as type E with ID_PDA "0" and records only
                                // the function name and the exception text. ENVIA_EMAIL is not
                                // set, so it keeps the JobLog default.
                                novoErroLog.ID_JOB = ID_JOB;
                                novoErroLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao AtualizarDevolucao()." + ex.Message.ToString();
                                novoErroLog.TEMPO_DURACAO = "0";
                                novoErroLog.ID_PDA = "0";
                                novoErroLog.TIPO = "E";
                                novoErroLog.Inserir();
                            }
                        }
                        catch (Exception ex)
                        {
                            // A primary-key violation means a history row with the same key
                            // already exists, for example when the same billing lines come back on
                            // a later run, so that case is dropped without logging. The match is
                            // made on the message text, so it depends on the database returning
                            // that wording. Any other failure, including a bad date in column 4,
                            // is logged with the row's DOCFATITEM.
                            if (!ex.Message.Contains("Violation of PRIMARY KEY"))
                            {
                                BrireZa.Servico.JobLog novoErroLog = new BrireZa.Servico.JobLog();
                                novoErroLog.ID_JOB = ID_JOB;
                                // Here the item document is fetched by the field name DOCFATITEM,
                                // while the insert below takes RFC_DOCFATITEM from position 0.
                                novoErroLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Título Financ. " + Linha.GetValue("DOCFATITEM").ToString() + " : " + ex.Message.ToString();
                                novoErroLog.TEMPO_DURACAO = "0";
                                novoErroLog.ID_PDA = "0";
                                novoErroLog.TIPO = "E";
                                novoErroLog.Inserir();
                            }
                        }

                        // These are declared outside the try because both are tested after the
                        // lookups. Any throw during the lookups jumps straight to the last catch
                        // of the row, so neither is ever read unassigned.
                        int PedidoInt, filialInt;

                        try
                        {
                            // Both lookups return text that int.Parse converts, and a non-numeric
                            // or empty result throws and is logged by the last catch of the row.
                            // The order lookup uses column 32 and the centre lookup uses column
                            // 11. Both pass "1" as the first argument, which matches the fixed
                            // COD_EMP of 1 used in the insert.
                            PedidoInt = int.Parse(ConsultaDB.RetornaCodUP("1", "PV_PEDIDO_SAP", "COD_PED", "COD_PED_SAP", Linha.GetValue(32).ToString().TrataCampoStringRFC()));
                            filialInt = int.Parse(ConsultaDB.RetornaCodUP("1", "TDIVISAO", "COD_DIV", "COD_DIV_INTEGRACAO", Linha.GetValue(11).ToString().TrataCampoStringRFC()));

                            // The insert needs both local keys. If either value is zero or below,
                            // the row gets an alert instead of a VB_LIBERASALDO row.
                            if (PedidoInt > 0 && filialInt > 0)
                            {
                                try
                                {
                                    // Each row's insert uses a new connection, which the using
                                    // block disposes before the next row starts.
                                    using (Conexao conexao = new Conexao())
                                    {
                                        // DT_RECEBIMENTO comes from the server clock through
                                        // GETDATE(), and STATUS_PROCESSAMENTO starts as 'A'.
                                        // Quantities, weights and values are stored as the cleaned
                                        // RFC strings and are not converted to numbers here.
                                        Comando comando = new Comando(conexao, 
                                            @"INSERT INTO VB_LIBERASALDO_FAT_SAP(COD_EMP, COD_PED, COD_DIV, ITEM, COD_PROD, RFC_DOCFATITEM, RFC_DOCFAT, RFC_TPDOC, RFC_CENTRO, RFC_QTDEFAT, RFC_UNVENDA, RFC_QTDEUMR, RFC_PESOLIQ, RFC_PESOBRUTO, RFC_UNPESO, RFC_VLRLIQ, RFC_VLRIMPOSTO, RFC_TOTAL, RFC_MATERIAL, RFC_VENDEDOR, RFC_NRAFV, DT_RECEBIMENTO, STATUS_PROCESSAMENTO) VALUES (@PCOD_EMP, @PCOD_PED, @PCOD_DIV, @PITEM, @PCOD_PROD, @PRFC_DOCFATITEM, @PRFC_DOCFAT, @PRFC_TPDOC, @PRFC_CENTRO, @PRFC_QTDEFAT, @PRFC_UNVENDA, @PRFC_QTDEUMR, @PRFC_PESOLIQ, @PRFC_PESOBRUTO, @PRFC_UNPESO, @PRFC_VLRLIQ, @PRFC_VLRIMPOSTO, @PRFC_TOTAL, @PRFC_MATERIAL, @PRFC_VENDEDOR, @PRFC_NRAFV, GETDATE(), 'A');"
                                            );
                                        // COD_EMP is fixed at 1 here, and
                                        // ProcSaldoFlexPorFaturamento is also called with company
                                        // 1.
                                        comando.AddParametro("@PCOD_EMP", 1);
                                        comando.AddParametro("@PCOD_PED", PedidoInt);
                                        comando.AddParametro("@PCOD_DIV", filialInt);
                                        // Column 24 is parsed to an integer before RetItemPedido
                                        // is entered. A non-numeric material therefore throws here
                                        // and reaches the insert's catch. If the cleaned value is
                                        // "000123", int.Parse gives product 123. RetItemPedido
                                        // turns a missing item or a query failure into 0, and that
                                        // 0 is then stored as ITEM.
                                        comando.AddParametro("@PITEM", RetItemPedido(1, PedidoInt, int.Parse(Validar.TrataCampoStringRFC(Linha.GetValue(24).ToString()))));
                                        comando.AddParametro("@PCOD_PROD", int.Parse(Validar.TrataCampoStringRFC(Linha.GetValue(24).ToString())));
                                        // The failure log below repeats most of these same column
                                        // mappings, so a change to one mapping should be mirrored
                                        // there.
                                        comando.AddParametro("@PRFC_DOCFATITEM", Validar.TrataCampoStringRFC(Linha.GetValue(0).ToString()), 20);
                                        comando.AddParametro("@PRFC_DOCFAT", Validar.TrataCampoStringRFC(Linha.GetValue(1).ToString()), 20);
                                        comando.AddParametro("@PRFC_TPDOC", Validar.TrataCampoStringRFC(Linha.GetValue(2).ToString()), 10);
                                        comando.AddParametro("@PRFC_CENTRO", Validar.TrataCampoStringRFC(Linha.GetValue(11).ToString()), 10);
                                        comando.AddParametro("@PRFC_QTDEFAT", Validar.TrataCampoStringRFC(Linha.GetValue(15).ToString()), 20);
                                        comando.AddParametro("@PRFC_UNVENDA", Validar.TrataCampoStringRFC(Linha.GetValue(16).ToString()), 10);
                                        comando.AddParametro("@PRFC_QTDEUMR", Validar.TrataCampoStringRFC(Linha.GetValue(17).ToString()), 20);
                                        comando.AddParametro("@PRFC_PESOLIQ", Validar.TrataCampoStringRFC(Linha.GetValue(18).ToString()), 20);
                                        comando.AddParametro("@PRFC_PESOBRUTO", Validar.TrataCampoStringRFC(Linha.GetValue(19).ToString()), 20);
                                        comando.AddParametro("@PRFC_UNPESO", Validar.TrataCampoStringRFC(Linha.GetValue(20).ToString()), 10);
                                        comando.AddParametro("@PRFC_VLRLIQ", Validar.TrataCampoStringRFC(Linha.GetValue(21).ToString()), 20);
                                        comando.AddParametro("@PRFC_VLRIMPOSTO", Validar.TrataCampoStringRFC(Linha.GetValue(22).ToString()), 20);
                                        comando.AddParametro("@PRFC_TOTAL", Validar.TrataCampoStringRFC(Linha.GetValue(23).ToString()), 20);
                                        comando.AddParametro("@PRFC_MATERIAL", Validar.TrataCampoStringRFC(Linha.GetValue(24).ToString()), 30);
                                        // RFC_VENDEDOR comes from column 31, which is the only
                                        // inserted column that the failure log below does not
                                        // repeat.
                                        comando.AddParametro("@PRFC_VENDEDOR", Validar.TrataCampoStringRFC(Linha.GetValue(31).ToString()), 20);
                                        comando.AddParametro("@PRFC_NRAFV", Validar.TrataCampoStringRFC(Linha.GetValue(32).ToString()), 30);

                                        comando.ExecutaNonQuery();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // This entry is type E with ENVIA_EMAIL false, and its text
                                    // repeats the row's key fields so the row can be traced. The
                                    // insert is not retried.
                                    BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                                    log.ID_JOB = ID_JOB;
                                    log.ID_PDA = "";
                                    log.TEMPO_DURACAO = "0";
                                    log.TEXTO_LOG = "Erro ao processar registro Retorno Faturamento Saldo Flex. Dados: RFC_DOCFATITEM: " + Validar.TrataCampoStringRFC(Linha.GetValue(0).ToString())
                                                                                                + " - RFC_DOCFAT: " + Validar.TrataCampoStringRFC(Linha.GetValue(1).ToString())
                                                                                                + " - RFC_TPDOC: " + Validar.TrataCampoStringRFC(Linha.GetValue(2).ToString())
                                                                                                + " - RFC_CENTRO: " + Validar.TrataCampoStringRFC(Linha.GetValue(11).ToString())
                                                                                                + " - RFC_QTDEFAT: " + Validar.TrataCampoStringRFC(Linha.GetValue(15).ToString())
                                                                                                + " - RFC_UNVENDA: " + Validar.TrataCampoStringRFC(Linha.GetValue(16).ToString())
                                                                                                + " - RFC_QTDEUMR: " + Validar.TrataCampoStringRFC(Linha.GetValue(17).ToString())
                                                                                                + " - RFC_PESOLIQ: " + Validar.TrataCampoStringRFC(Linha.GetValue(18).ToString())
                                                                                                + " - RFC_PESOBRUTO: " + Validar.TrataCampoStringRFC(Linha.GetValue(19).ToString())
                                                                                                + " - RFC_UNPESO: " + Validar.TrataCampoStringRFC(Linha.GetValue(20).ToString())
                                                                                                + " - RFC_VLRLIQ: " + Validar.TrataCampoStringRFC(Linha.GetValue(21).ToString())
                                                                                                + " - RFC_VLRIMPOSTO: " + Validar.TrataCampoStringRFC(Linha.GetValue(22).ToString())
                                                                                                + " - RFC_TOTAL: " + Validar.TrataCampoStringRFC(Linha.GetValue(23).ToString())
                                                                                                + " - RFC_MATERIAL: " + Validar.TrataCampoStringRFC(Linha.GetValue(24).ToString())
                                                                                                + " - RFC_NRAFV: " + Validar.TrataCampoStringRFC(Linha.GetValue(32).ToString())
                                                                                                + " . Msg.Orig.: " + ex.Message.ToString();
                                    log.TIPO = "E";
                                    log.ENVIA_EMAIL = false;
                                    log.Inserir();
                                }

                            }
                            else
                            {
                                // A failed lookup is recorded as an alert of type A rather than an
                                // error, and the row gets no VB_LIBERASALDO entry.
                                BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                                log.ID_JOB = ID_JOB;
                                log.ID_PDA = "";
                                log.TEMPO_DURACAO = "0";
                                
                                // Only one cause is reported. When both lookups fail, filialInt is
                                // 0 and the centre message wins. The order message appears only
                                // when filialInt is non-zero, which includes a negative filialInt.
                                if(filialInt == 0)
                                    log.TEXTO_LOG = "Alerta: Não foi possível encontrar a Filial/Centro, correspondente ao pedido " + Linha.GetValue(11).ToString().TrataCampoStringRFC() + ".";
                                else
                                    log.TEXTO_LOG = "Alerta: Não foi possível encontrar o Pedido, correspondente ao NRAFV " + Linha.GetValue(32).ToString().TrataCampoStringRFC() + ".";
                                
                                log.TIPO = "A";
                                log.ENVIA_EMAIL = false;
                                log.Inserir();
                            }
                        }
                        catch (Exception ex)
                        {
                            // This catch is reached when either lookup or its int.Parse throws.
                            // The row is skipped for VB_LIBERASALDO and the loop continues with
                            // the next row.
                            BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                            log.ID_JOB = ID_JOB;
                            log.ID_PDA = "";
                            log.TEMPO_DURACAO = "0";
                            log.TEXTO_LOG = "Erro: Não foi possível pesquisar Filial/Centro - Código do pedido. Dados: " + Linha.GetValue(11).ToString().TrataCampoStringRFC() + " - " + Linha.GetValue(32).ToString().TrataCampoStringRFC() + ". Msg. Orig.: " + ex.Message.ToString();
                            log.TIPO = "E";
                            log.ENVIA_EMAIL = false;
                            log.Inserir();
                        }
                    }
                }
                else
                {
                    BrireZa.Servico.JobLog novoErroLog = new BrireZa.Servico.JobLog();
                    novoErroLog.ID_JOB = ID_JOB;
                    novoErroLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    novoErroLog.TEMPO_DURACAO = "0";
                    novoErroLog.ID_PDA = "0";
                    novoErroLog.TIPO = "A";
                    novoErroLog.Inserir();
                }

                // processamento da rotina de saldo flex por faturamento
                ProcSaldoFlexPorFaturamento(ID_JOB, 1);
            }
            catch (Exception ex)
            {
                // This catch is reached when the destination lookup, function creation, the call
                // or table access throws, or when anything escapes the per-row handlers or the
                // flex chain. The whole run stops at that point.
                BrireZa.Servico.JobLog novoErroLog = new BrireZa.Servico.JobLog();
                novoErroLog.ID_JOB = ID_JOB;
                novoErroLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable titulo sapnco () : " + ex.Message.ToString();
                novoErroLog.TEMPO_DURACAO = "0";
                novoErroLog.ID_PDA = "0";
                novoErroLog.TIPO = "E";
                novoErroLog.Inserir();
            }
        }

        /// <summary>
        /// Returns the ITEM number of the order line that carries product COD_PROD. ISNULL turns a
        /// missing line into 0, and any exception is also turned into 0, so callers cannot tell
        /// "not found" from "query failed". When several lines share the product, TOP 1 without
        /// ORDER BY returns one of them with no defined choice.
        /// </summary>
        static int RetItemPedido(int COD_EMP, int COD_PED, int COD_PROD)
        {
            try
            {
                using (Conexao conexao = new Conexao())
                {
                    // WITH(NOLOCK) reads without taking shared locks, so the query does not wait
                    // on writers and may see uncommitted rows.
                    Comando comando = new Comando(
                        conexao, 
                        "SELECT ISNULL((SELECT TOP 1 ITEM FROM PV_PED_ITEM WITH(NOLOCK) WHERE COD_EMP = @PCOD_EMP AND COD_PED = @PCOD_PED AND COD_PROD = @PCOD_PROD), 0)"
                        );
                    comando.AddParametro("@PCOD_EMP", COD_EMP);
                    comando.AddParametro("@PCOD_PED", COD_PED);
                    comando.AddParametro("@PCOD_PROD", COD_PROD);

                    return (int)comando.ExecutaExecuteScalar();
                }
            }
            catch(Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Runs the flex steps in a fixed order and brackets them with two log entries of type S.
        /// The steps' boolean results are not checked, so a failing step logs its own error and the
        /// next step still runs. Steps that take TIPO_EXEC receive 0.
        /// </summary>
        static void ProcSaldoFlexPorFaturamento(int pID_JOB, int pCOD_EMP)
        {
            DateTime dataHoraIni, dataHoraFim;
            // DateTime.Now gives local time. The start value is kept so that the closing log
            // repeats the same start and can compute the duration.
            dataHoraIni = DateTime.Now;

            BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
            log.ID_JOB = pID_JOB;
            log.ID_PDA = "";
            log.TEMPO_DURACAO = "0";
            // The timestamp is formatted day first, with a two-digit year and a 24-hour clock.
            log.TEXTO_LOG = "Sucesso: Ínicio do Processsamento do Saldo Flex por Faturamento. Data/Hora Início: " + dataHoraIni.ToString("dd/MM/yy HH:mm:ss");
            log.TIPO = "S";
            log.Inserir();
            
            // Each step opens its own connection. Only M500, per row, and M700 use transactions,
            // so no step rolls back work already committed by an earlier one.
            M002_ProcLinhasCombo(pID_JOB, pCOD_EMP, 0);
            M003_ProcDocsDesabilitados(pID_JOB, pCOD_EMP, 0);
            M005_ProcVendNaoControlados(pID_JOB, pCOD_EMP, 0);
            M499_ProcAbertosComoLiberadosGerarFlex(pID_JOB, pCOD_EMP, 0);
            M500_ProcPendentesLiberados(pID_JOB, pCOD_EMP);
            M700_ProcArqMorto(pID_JOB, pCOD_EMP);
            M999_ReindexTables(pID_JOB);

            dataHoraFim = DateTime.Now;
            BrireZa.Servico.JobLog log2 = new BrireZa.Servico.JobLog();
            log2.ID_JOB = pID_JOB;
            log2.ID_PDA = "";
            log2.TEXTO_LOG = "Sucesso: Fim do Processsamento do Saldo Flex por Faturamento. Data/Hora Início: " + dataHoraIni.ToString("dd/MM/yy HH:mm:ss") + " Data/Hora Fim: " + dataHoraFim.ToString("dd/MM/yy HH:mm:ss");
            // The duration is the elapsed time of the whole chain in seconds, stored as text. For
            // example, a run of 90.5 seconds stores that TotalSeconds value formatted with the
            // current culture.
            log2.TEMPO_DURACAO = (dataHoraFim-dataHoraIni).TotalSeconds.ToString();
            log2.TIPO = "S";
            log2.Inserir();
        }

        static void M001_ProcLogsErroInsertRFC(int ID_JOB, int COD_EMP)
        {
        }

        /// <summary>
        /// Runs PRC_AFVC_VBFATSAP_M002 for the company. The outer try catches a failure while
        /// creating the connection, and the inner try catches a failure of the procedure itself,
        /// each with its own message. Both paths return false, while true only means the procedure
        /// returned without throwing.
        /// </summary>
        static bool M002_ProcLinhasCombo(int ID_JOB, int COD_EMP, int TIPO_EXEC)
        {
            try
            {
                using (Conexao conexao = new Conexao())
                {
                    try
                    {
                        Comando comando = new Comando(conexao, "PRC_AFVC_VBFATSAP_M002");
                        comando.AddParametro("@PCOD_EMP", COD_EMP);
                        comando.ExecutaStoredProc();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = "";
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Erro: Não foi possível processar todas as linhas de faturamento, para combo! Msg. Orig.: " + ex.Message;
                        log.TIPO = "E";
                        log.Inserir();
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = "";
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Erro: Não foi possível acesso ao banco de dados, para processamento de faturamento para combo! Msg. Orig.: " + ex.Message;
                log.TIPO = "E";
                log.Inserir();
                return false;
            }
        }

        /// <summary>
        /// This follows the same two-level pattern as M002, calling PRC_AFVC_VBFATSAP_M003, and
        /// only the log texts differ.
        /// </summary>
        static bool M003_ProcDocsDesabilitados(int ID_JOB, int COD_EMP, int TIPO_EXEC)
        {
            try
            {
                using (Conexao conexao = new Conexao())
                {
                    try
                    {
                        Comando comando = new Comando(conexao, "PRC_AFVC_VBFATSAP_M003");
                        comando.AddParametro("@PCOD_EMP", COD_EMP);
                        comando.ExecutaStoredProc();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = "";
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Erro: Não foi possível processar todas as linhas de faturamento, com tipos de documento não habilitados! Msg. Orig.: " + ex.Message;
                        log.TIPO = "E";
                        log.Inserir();
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = "";
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Erro: Não foi possível acesso ao banco de dados, para processamento de faturamento com tipos de documento não habilitados! Msg. Orig.: " + ex.Message;
                log.TIPO = "E";
                log.Inserir();
                return false;
            }
        }

        /// <summary>
        /// This follows the same two-level pattern as M002, calling PRC_AFVC_VBFATSAP_M005, with
        /// messages about sellers not enabled for flex on billing.
        /// </summary>
        static bool M005_ProcVendNaoControlados(int ID_JOB, int COD_EMP, int TIPO_EXEC)
        {
            try
            {
                using (Conexao conexao = new Conexao())
                {
                    try
                    {
                        Comando comando = new Comando(conexao, "PRC_AFVC_VBFATSAP_M005");
                        comando.AddParametro("@PCOD_EMP", COD_EMP);
                        comando.ExecutaStoredProc();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = "";
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Erro: Não foi possível processar todas as linhas de faturamento, com vendedores não habilitados para flex sobre faturamento! Msg. Orig.: " + ex.Message;
                        log.TIPO = "E";
                        log.Inserir();
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = "";
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Erro: Não foi possível acesso ao banco de dados, para processamento de faturamento, com vendedores não habilitados para flex sobre faturamento! Msg. Orig.: " + ex.Message;
                log.TIPO = "E";
                log.Inserir();
                return false;
            }
        }

        /// <summary>
        /// This follows the same two-level pattern as M002, calling PRC_AFVC_VBFATSAP_M499, and it
        /// runs before M500 in the chain.
        /// </summary>
        static bool M499_ProcAbertosComoLiberadosGerarFlex(int ID_JOB, int COD_EMP, int TIPO_EXEC)
        {
            try
            {
                using (Conexao conexao = new Conexao())
                {
                    try
                    {
                        Comando comando = new Comando(conexao, "PRC_AFVC_VBFATSAP_M499");
                        comando.AddParametro("@PCOD_EMP", COD_EMP);
                        comando.ExecutaStoredProc();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = "";
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Erro: Não foi possível processar todas as linhas de faturamento, para liberadas! Msg. Orig.: " + ex.Message;
                        log.TIPO = "E";
                        log.Inserir();
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = "";
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Erro: Não foi possível acesso ao banco de dados, para processamento de liberadas para faturamento! Msg. Orig.: " + ex.Message;
                log.TIPO = "E";
                log.Inserir();
                return false;
            }
        }

        /// <summary>
        /// Reads the rows returned by PRC_AFVC_VBFATSAP_M500 and passes each one to
        /// PRC_AFVC_INCVBEXTRATO_FATVDA_SAP inside its own transaction. A failure on one row rolls
        /// back only that row and is logged, and the loop goes on to the next row.
        /// </summary>
        static bool M500_ProcPendentesLiberados(int ID_JOB, int COD_EMP)
        {
            try
            {
                using (Conexao conexao = new Conexao())
                {
                    try
                    {
                        Comando comando = new Comando(conexao, "PRC_AFVC_VBFATSAP_M500");
                        comando.AddParametro("@PCOD_EMP", COD_EMP);
                        
                        // The reader stays open on the first connection for the whole loop. For
                        // that reason each row's work below opens a separate connection instead of
                        // reusing this one.
                        IDataReader drAbertos = (IDataReader)comando.ExecutaStoredProc(ReturnType.DATAREADER);

                        while (drAbertos.Read())
                        {
                            using (Conexao conexao2 = new Conexao())
                            {
                                try
                                {
                                    // The transaction is per row, so the rows committed before a
                                    // failing row stay committed.
                                    conexao2.BeginTransacao();

                                    Comando comando2 = new Comando(conexao2, "PRC_AFVC_INCVBEXTRATO_FATVDA_SAP");
                                    // Parameters are taken from result columns by position: 0 is
                                    // the company, 1 the order, 2 the branch, 3 the item and 5 the
                                    // item document. Column 4 is not read, so the procedure's
                                    // column order must keep matching these indices.
                                    comando2.AddParametro("@PCOD_EMP", (int)CSB.Converter.DataReaderToVar(drAbertos, 0, DbType.Int32));
                                    comando2.AddParametro("@PCOD_FIL", (int)CSB.Converter.DataReaderToVar(drAbertos, 2, DbType.Int32));
                                    comando2.AddParametro("@PCOD_PED", (int)CSB.Converter.DataReaderToVar(drAbertos, 1, DbType.Int32));
                                    comando2.AddParametro("@PITEM", (int)CSB.Converter.DataReaderToVar(drAbertos, 3, DbType.Int32));
                                    comando2.AddParametro("@PDOCFATITEM", (string)CSB.Converter.DataReaderToVar(drAbertos, 5, DbType.String), 20);
                                    comando2.ExecutaStoredProc();

                                    conexao2.CommitTransacao();
                                }
                                catch (Exception ex)
                                {
                                    // The rollback undoes whatever the procedure did for this row
                                    // before it failed. The entry is logged with ENVIA_EMAIL
                                    // false.
                                    conexao2.RollbackTransacao();
                                    BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                                    log.ID_JOB = ID_JOB;
                                    log.ID_PDA = "";
                                    log.TEMPO_DURACAO = "0";
                                    log.TEXTO_LOG = "Erro: processamento flex faturamento. Msg. Orig.: " + ex.Message;
                                    log.TIPO = "E";
                                    log.ENVIA_EMAIL = false;
                                    log.Inserir();
                                }
                            }
                        }
                        // True is returned once the reader is exhausted, even if some rows were
                        // rolled back. Those rows show up only as log entries.
                        return true;
                    }
                    catch (Exception ex)
                    {
                        BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = "";
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Erro: Não foi possível processar todas as linhas de faturamento, para liberadas! Msg. Orig.: " + ex.Message;
                        log.TIPO = "E";
                        log.Inserir();
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = "";
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Erro: Não foi possível acesso ao banco de dados, para processamento de liberadas para faturamento! Msg. Orig.: " + ex.Message;
                log.TIPO = "E";
                log.Inserir();
                return false;
            }
        }

        /// <summary>
        /// Runs PRC_AFVC_VBFATSAP_M700 inside one transaction and returns nothing. On failure it
        /// rolls back and logs, and the chain goes on to M999 either way.
        /// </summary>
        static void M700_ProcArqMorto(int ID_JOB, int COD_EMP)
        {
            try
            {
                using (Conexao conexao = new Conexao())
                {
                    try
                    {
                        // inicia-se uma transação para que haja a mesma transação em todos os processamentos da sincronização com o arquivo morto
                        conexao.BeginTransacao();

                        Comando comando = new Comando(conexao, "PRC_AFVC_VBFATSAP_M700");
                        comando.AddParametro("@PCOD_EMP", COD_EMP);
                        comando.ExecutaStoredProc();

                        conexao.CommitTransacao();
                    }
                    catch (Exception ex)
                    {
                        // The rollback undoes whatever the procedure had done before it failed, so
                        // a partial move is not committed.
                        conexao.RollbackTransacao();

                        BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = "";
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Erro: Não foi possível executar o movimento de dados para arquivo morto! Msg. Orig.: " + ex.Message;
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = "";
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Erro: Não foi possível conectar-se ao banco de dados, para execução do movimento de arquivo morto! Msg. Orig.: " + ex.Message;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// Runs PRC_AFVC_VBFATSAP_M999 with no parameters and no transaction, last in the chain,
        /// after the archive step. A failure is logged as type E and does not stop anything else.
        /// </summary>
        static void M999_ReindexTables(int ID_JOB)
        {
            try
            {
                using (Conexao conexao = new Conexao())
                {
                    try
                    {
                        Comando comando = new Comando(conexao, "PRC_AFVC_VBFATSAP_M999");
                        comando.ExecutaStoredProc();
                    }
                    catch (Exception ex)
                    {
                        BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                        log.ID_JOB = ID_JOB;
                        log.ID_PDA = "";
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Erro: Não foi possível executar o reindexamento das tabelas de Flex! Msg. Orig.: " + ex.Message;
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                log.ID_JOB = ID_JOB;
                log.ID_PDA = "";
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Erro: Não foi possível conectar-se ao banco de dados, para execução do reindexamento das tabelas de Flex! Msg. Orig.: " + ex.Message;
                log.TIPO = "E";
                log.Inserir();
            }
        }        
    }
}
