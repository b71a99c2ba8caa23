/*
 * Sends pending sales orders to SAP with one RFC call per order. A procedure that handles repeated
 * AFV numbers runs first. PRC_AFVC_CONSPEDIDO_SAP_PARA_RFC then lists order headers. For each
 * header, a new function instance receives one header row plus the item rows from
 * PRC_AFVC_CONSITENSPEDIDO_SAP_PARA_RFC. After a successful Invoke, budget control runs and the
 * order and its items are flagged "S". A failure on one order is logged and the loop moves to the
 * next; a failure reading the headers is logged and ends the run.
 */
using System;
using System.Data;
using CAD_MSSQL;
using BrireZa.Servico;
using CSB;
using SAP.Middleware.Connector;
namespace Integrador_SAP
{
    public class RFC_Pedidos
    {
        /// <summary>
        /// CtrlRepetidosIntegracaoSAP runs before the header query, so the header list is read
        /// after that procedure has finished; its errors are logged and do not stop the export.
        /// </summary>
        public static void Write_TablePedidos(int IDJOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            // ***************************************************
            //  Controle para corrigir o problema de pedidos nao integrados
            //  devido ao número da AFV estar repetido
            // ***************************************************
            CtrlRepetidosIntegracaoSAP(IDJOB);

            //------------------------------------------------------------------
            // Escreve saída de tabelas no SEP.
            //------------------------------------------------------------------
            try
            {
                using (CAD_MSSQL.Conexao ConexaoBD = new CAD_MSSQL.Conexao())
                {
                    CAD_MSSQL.Comando exe_comando = new CAD_MSSQL.Comando(ConexaoBD, "PRC_AFVC_CONSPEDIDO_SAP_PARA_RFC");
                    IDataReader dr_comando =
                        (IDataReader)exe_comando.ExecutaStoredProc(CSB.ReturnType.Reader);

                    // A closed reader throws into the outer catch, which logs "no orders" and
                    // ends. An open reader with zero rows simply skips the loop and logs nothing.
                    if (dr_comando.IsClosed)
                    {
                        dr_comando.Close();
                        throw new Exception("Não existem pedidos para integração com o SAP.");
                    }

                    // Hold the current order's key and branch. They are set before its items are
                    // fetched and used after Invoke for budget control and status updates.
                    int     LastPedidoCnsmo = 0;
                    string  LastCodFilial = "";

                    while (dr_comando.Read())
                    {
                        try
                        {
                            // --------------------------------------------------
                            // Recupera destino do parametro de comando
                            // --------------------------------------------------
                            RfcDestination _rfcDest = RfcDestinationManager.GetDestination(IDJOB.ToString());
                            // The function is created anew for each order, so its tables start
                            // empty and each Invoke carries only this order's header and items.
                            RfcRepository _rfcrep = _rfcDest.Repository;
                            IRfcFunction _rfcfunc = _rfcrep.CreateFunction(COMANDOEXECUCAO.Trim());
                            IRfcTable TE_PEDIDO_IMPORT = _rfcfunc.GetTable(PARAMETROADICIONAL);

                            // Columns 1, 2, 3 and 6 are kept in locals because every item row
                            // repeats them as NRAFV, BSTDK, HRINI and KUNNR_AG. BSTDK is converted
                            // from SQL date text by TrataCampoDataSQLparaRFC.
                            string AUX_NRAFW = (string)CSB.Converter.DataReaderToVar(dr_comando, 1, DbType.String);
                            string AUX_BSTDK = CSB.Validar.TrataCampoDataSQLparaRFC((string)CSB.Converter.DataReaderToVar(dr_comando, 2, DbType.String));
                            string AUX_HRINI = (string)CSB.Converter.DataReaderToVar(dr_comando, 3, DbType.String);
                            string AUX_KUNNR_AG = (string)CSB.Converter.DataReaderToVar(dr_comando, 6, DbType.String);

                            // Append adds a row and makes it current, so the SetValue calls that
                            // follow fill this header row.
                            TE_PEDIDO_IMPORT.Append();
                            TE_PEDIDO_IMPORT.SetValue("CHAVE", (string)CSB.Converter.DataReaderToVar(dr_comando, 0, DbType.String));
                            TE_PEDIDO_IMPORT.SetValue("NRAFV", AUX_NRAFW);
                            TE_PEDIDO_IMPORT.SetValue("BSTDK", AUX_BSTDK);
                            TE_PEDIDO_IMPORT.SetValue("HRINI", AUX_HRINI);
                            TE_PEDIDO_IMPORT.SetValue("HRFIM", (string)CSB.Converter.DataReaderToVar(dr_comando, 4, DbType.String));
                            // VDATU is sent as the fixed text "00000000" rather than read from the
                            // header reader.
                            TE_PEDIDO_IMPORT.SetValue("VDATU", "00000000");
                            TE_PEDIDO_IMPORT.SetValue("KUNNR_AG", AUX_KUNNR_AG);
                            TE_PEDIDO_IMPORT.SetValue("AUART", (string)CSB.Converter.DataReaderToVar(dr_comando, 7, DbType.String));
                            TE_PEDIDO_IMPORT.SetValue("ZTERM", (string)CSB.Converter.DataReaderToVar(dr_comando, 8, DbType.String));
                            TE_PEDIDO_IMPORT.SetValue("ZLSCH", (string)CSB.Converter.DataReaderToVar(dr_comando, 9, DbType.String));
                            TE_PEDIDO_IMPORT.SetValue("KUNNR_WE", (string)CSB.Converter.DataReaderToVar(dr_comando, 10, DbType.String));
                            TE_PEDIDO_IMPORT.SetValue("WERKS", (string)CSB.Converter.DataReaderToVar(dr_comando, 11, DbType.String));
                            TE_PEDIDO_IMPORT.SetValue("INCO1", (string)CSB.Converter.DataReaderToVar(dr_comando, 12, DbType.String));
                            TE_PEDIDO_IMPORT.SetValue("BSTKD_E", (string)CSB.Converter.DataReaderToVar(dr_comando, 13, DbType.String));
                            TE_PEDIDO_IMPORT.SetValue("ZOBS1", (string)CSB.Converter.DataReaderToVar(dr_comando, 14, DbType.String));
                            TE_PEDIDO_IMPORT.SetValue("KUNNR_Z1", (string)CSB.Converter.DataReaderToVar(dr_comando, 15, DbType.String));
                            // Column 16 is read as Int32 and sent as its text form.
                            TE_PEDIDO_IMPORT.SetValue("VSNMR_V", ((int)CSB.Converter.DataReaderToVar(dr_comando, 16, DbType.Int32)).ToString());
                            TE_PEDIDO_IMPORT.SetValue("VTWEG", (string)CSB.Converter.DataReaderToVar(dr_comando, 17, DbType.String));
                            TE_PEDIDO_IMPORT.SetValue("PLTYP", (string)CSB.Converter.DataReaderToVar(dr_comando, 18, DbType.String));
                            TE_PEDIDO_IMPORT.SetValue("PEDNV", (string)CSB.Converter.DataReaderToVar(dr_comando, 19, DbType.String));
                            TE_PEDIDO_IMPORT.SetValue("NRZAN", (string)CSB.Converter.DataReaderToVar(dr_comando, 20, DbType.String));

                            // Column 21 is the order key passed as @PCOD_PED for the items and
                            // used for the updates after Invoke. Column 11, also sent as WERKS, is
                            // the branch passed to ControleVerba.
                            LastPedidoCnsmo = (int)CSB.Converter.DataReaderToVar(dr_comando, 21, DbType.Int32);
                            LastCodFilial = (string)CSB.Converter.DataReaderToVar(dr_comando, 11, DbType.String);

                            // A separate connection is opened for the items while the header
                            // reader is still open on ConexaoBD; it is disposed before Invoke.
                            using (CAD_MSSQL.Conexao ConexaoBDItens = new CAD_MSSQL.Conexao())
                            {
                                CAD_MSSQL.Comando exe_comando_itens = new CAD_MSSQL.Comando(ConexaoBDItens, "PRC_AFVC_CONSITENSPEDIDO_SAP_PARA_RFC");
                                exe_comando_itens.AddParametro("@PCOD_PED", LastPedidoCnsmo);
                                IDataReader dr_comando_itens =
                                    (IDataReader)exe_comando_itens.ExecutaStoredProc(CSB.ReturnType.Reader);

                                // The items table name is fixed as TE_ITENS, while the header
                                // table name comes from PARAMETROADICIONAL.
                                IRfcTable TE_PEDIDO_IMPORT_ITENS = _rfcfunc.GetTable("TE_ITENS");

                                // A closed item reader throws into the per-order catch, so this
                                // order is neither sent nor flagged. An open reader with no rows
                                // lets the order be sent with no items.
                                if (dr_comando_itens.IsClosed)
                                {
                                    dr_comando_itens.Close();
                                    throw new Exception("Não existem itens dos pedidos para integração com o SAP.");
                                }

                                while (dr_comando_itens.Read())
                                {
                                    // Each Append creates one item row, so the item table holds
                                    // exactly as many rows as the item reader returned.
                                    TE_PEDIDO_IMPORT_ITENS.Append();
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("CHAVE", (string)CSB.Converter.DataReaderToVar(dr_comando_itens, 0, DbType.String));
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("NRAFV", AUX_NRAFW);
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("BSTDK", AUX_BSTDK);
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("HRINI", AUX_HRINI);
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("KUNNR_AG", AUX_KUNNR_AG);
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("MATNR", (string)CSB.Converter.DataReaderToVar(dr_comando_itens, 4, DbType.String));
                                    // Decimals go to SAP as decimal.ToString(), which uses the
                                    // current culture's separator; for example, 1.5 becomes "1,5"
                                    // under a comma-decimal culture.
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("KWMENG", ((decimal)CSB.Converter.DataReaderToVar(dr_comando_itens, 5, DbType.Decimal)).ToString());
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("NETWR", ((decimal)CSB.Converter.DataReaderToVar(dr_comando_itens, 6, DbType.Decimal)).ToString());
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("BRTWR", ((decimal)CSB.Converter.DataReaderToVar(dr_comando_itens, 7, DbType.Decimal)).ToString());
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("DESCT", ((decimal)CSB.Converter.DataReaderToVar(dr_comando_itens, 8, DbType.Decimal)).ToString());
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("DESCV", ((decimal)CSB.Converter.DataReaderToVar(dr_comando_itens, 9, DbType.Decimal)).ToString());
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("DESCC", ((decimal)CSB.Converter.DataReaderToVar(dr_comando_itens, 10, DbType.Decimal)).ToString());
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("FLGGV", ((int)CSB.Converter.DataReaderToVar(dr_comando_itens, 11, DbType.Int32)).ToString());
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("CORCA", ((decimal)CSB.Converter.DataReaderToVar(dr_comando_itens, 12, DbType.Decimal)).ToString());
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("COMGL", ((decimal)CSB.Converter.DataReaderToVar(dr_comando_itens, 13, DbType.Decimal)).ToString());
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("VAMGL", ((decimal)CSB.Converter.DataReaderToVar(dr_comando_itens, 14, DbType.Decimal)).ToString());
                                    // FLEX is filled from column 8, the same column sent as DESCT.
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("FLEX", ((decimal)CSB.Converter.DataReaderToVar(dr_comando_itens, 8, DbType.Decimal)).ToString());

                                    TE_PEDIDO_IMPORT_ITENS.SetValue("INDFI", ((decimal)CSB.Converter.DataReaderToVar(dr_comando_itens, 15, DbType.Decimal)).ToString());
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("ACCON", ((decimal)CSB.Converter.DataReaderToVar(dr_comando_itens, 16, DbType.Decimal)).ToString());
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("VLRSC", ((decimal)CSB.Converter.DataReaderToVar(dr_comando_itens, 17, DbType.Decimal)).ToString());
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("MEINS", (string)CSB.Converter.DataReaderToVar(dr_comando_itens, 18, DbType.String));
                                    // Ano Primeiro
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("PERDO", "0");
                                    // Bonificacao desconto
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("PERFR", "0");
                                    // Redução termom.
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("PERRT", "0");
                                    // Red. Net RD
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("PERRC", "0");
                                    // Part. IVA
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("PERIA", ((decimal)CSB.Converter.DataReaderToVar(dr_comando_itens, 19, DbType.Decimal)).ToString());
                                    // Frete Impos.
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("PERBI", ((decimal)CSB.Converter.DataReaderToVar(dr_comando_itens, 20, DbType.Decimal)).ToString());
                                    // Despsed.
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("PERPA", ((decimal)CSB.Converter.DataReaderToVar(dr_comando_itens, 21, DbType.Decimal)).ToString());
                                    // % Frete
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("PERCA", ((decimal)CSB.Converter.DataReaderToVar(dr_comando_itens, 22, DbType.Decimal)).ToString());
                                    // Seguro Negoc.
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("PERRS", ((decimal)CSB.Converter.DataReaderToVar(dr_comando_itens, 23, DbType.Decimal)).ToString());
                                    // Precip.
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("PERRI", ((decimal)CSB.Converter.DataReaderToVar(dr_comando_itens, 24, DbType.Decimal)).ToString());
                                    // IPP
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("PERPM", ((decimal)CSB.Converter.DataReaderToVar(dr_comando_itens, 25, DbType.Decimal)).ToString());
                                    // Desp. Acess.
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("VLRPA", ((decimal)CSB.Converter.DataReaderToVar(dr_comando_itens, 26, DbType.Decimal)).ToString());
                                    // VLRST
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("VLRST", ((decimal)CSB.Converter.DataReaderToVar(dr_comando_itens, 27, DbType.Decimal)).ToString());
                                    // VLRDZ
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("VLRDZ", "0");
                                    // DESC8
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("DESC8", "0");
                                    // DOCITMLSP (sequencia do SAP)
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("DOCITMLSP", (string)CSB.Converter.DataReaderToVar(dr_comando_itens, 29, DbType.String));
                                    // DOCITMPED (Agrupador do pedido)
                                    TE_PEDIDO_IMPORT_ITENS.SetValue("DOCITMPED", (string)CSB.Converter.DataReaderToVar(dr_comando_itens, 30, DbType.String));
                                }
                            }
                           // Invoke runs only after both tables are filled. If it throws, the
                           // three calls below are skipped, so the order is neither
                           // budget-controlled nor marked "S".
                           _rfcfunc.Invoke(_rfcDest);

                            // Order of steps: budget control, then the header flag, then the item
                            // flag. If ControleVerba throws after a successful Invoke, the catch
                            // logs the error and the order stays unflagged, even though SAP
                            // received it.
                            BrireZa.Sistema.PedInterno.ControleVerba(IDJOB, 1, LastPedidoCnsmo, LastCodFilial);
                            BrireZa.Sistema.PedInterno.updatePedidoSAP(LastPedidoCnsmo, "S");
                            BrireZa.Sistema.PedInterno.updatePedItemSAP(LastPedidoCnsmo, "S");
                            
                        }
                        catch (Exception e)
                        {
                            // A per-order error; the message notes that the loop continues with
                            // the next header row.
                            JobLog JobLog = new JobLog();
                            JobLog.ID_JOB = IDJOB;
                            JobLog.TEXTO_LOG =
                                    "RFC : " + COMANDOEXECUCAO + " " +
                                    "ERRO - Método Integrador_SAP.RFC_Pedidos.Write_TablePedidos sapnco () : " +
                                    e.Message.ToString() + ". Integração dos Pedidos continua.";
                            JobLog.TEMPO_DURACAO = "0";
                            JobLog.ID_PDA = "0";
                            JobLog.TIPO = "E";
                            JobLog.Inserir();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Reached when the header query fails, when the header reader is closed, or on any
                // failure outside the per-order try; no further orders are processed.
                JobLog JobLog = new JobLog();
                JobLog.ID_JOB = IDJOB;
                JobLog.TEXTO_LOG =
                        "RFC : " + COMANDOEXECUCAO + " " +
                        "ERRO - Método Integrador_SAP.RFC_Pedidos.Write_TablePedidos sapnco () : " +
                        e.Message.ToString();
                JobLog.TEMPO_DURACAO = "0";
                JobLog.ID_PDA = "0";
                JobLog.TIPO = "E";
                JobLog.Inserir();
            }
        }

        /// <summary>
        /// Runs PRC_AFVC_CTRL_REP_INTEGRA_SAP with no parameters; errors are logged and swallowed,
        /// so Write_TablePedidos always goes on to read the orders.
        /// </summary>
        private static void CtrlRepetidosIntegracaoSAP(int ID_JOB)
        {
            using (CAD_MSSQL.Conexao ConexaoBD = new CAD_MSSQL.Conexao())
            {
                try
                {
                    CAD_MSSQL.Comando exe_comando = new CAD_MSSQL.Comando(ConexaoBD, "PRC_AFVC_CTRL_REP_INTEGRA_SAP");
                    exe_comando.ExecutaStoredProc();
                }
                catch (Exception e)
                {
                    JobLog JobLog = new JobLog();
                    JobLog.ID_JOB = ID_JOB;
                    JobLog.ID_PDA = "";
                    JobLog.TEMPO_DURACAO = "0";
                    JobLog.TEXTO_LOG = "Erro ao verificar pedidos repetidos no ato da integração PEDIDOS SAP. Msg. Orig.: " + e.Message;
                    JobLog.TIPO = "E";
                    JobLog.Inserir();
                }

            }
        }
    }
}
