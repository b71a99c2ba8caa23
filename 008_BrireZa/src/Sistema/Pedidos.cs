/*
 * Reads sales orders, order items, quote rules, value-per-kg rules, sales-history settings and
 * draft orders from the database, and passes each result set to Segmento.AtribuiDataSet along with
 * the caller's XmlTextWriter. It also stores quote rules, sales-history rows and order-return
 * rows. For most queries, PDAsConfig.IntegracaoSAP(COD_EMP) chooses between two procedure names
 * and parameter shapes. The longest path is GetPedidos: one query lists clients, GetPedido and
 * GetPedidosPorCliente fetch each client's orders, GetItensPedidos fetches each order's items, and
 * the merged tables are written once at the end. Each method that reaches the database opens its
 * own Conexao in a using block, and errors are logged as JobLog rows of type "E" rather than
 * rethrown.
 */
using System;
using System.Linq;
using System.Xml;
using System.Data;
using CAD_MSSQL;
using CSB;
using BrireZa.Servico;

namespace BrireZa.Sistema
{
    /// <summary>
    /// Every method is static and the class declares no fields, so calls share no state. Each call
    /// opens, uses and disposes its own connection.
    /// </summary>
    public class Pedidos
    {
        #region Pedidos

        /// <summary>
        /// Writes one vendor's orders and their items to arqXML. TIPO_HISTORICO_VENDA selects the
        /// source: 0 builds the set client by client from recent billed orders, and 1 reads a
        /// history period in two bulk queries. Any other value, or a COD_VEND of zero or less,
        /// writes nothing. QTDPEDFAT is both a suffix of the client procedure's name and the number
        /// of order columns that GetPedidosPorCliente reads from each client row.
        /// </summary>
        public static void GetPedidos(int COD_EMP, int COD_VEND, int QTDPEDFAT, int TIPO_HISTORICO_VENDA, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                // These three sets live across the whole client loop. _dsPedido is replaced for
                // each client, while _dsPedidosTotal and _ItensDsTot accumulate every client's
                // orders and items until the single write below.
                DataSet _dsPedido = new DataSet();
                DataSet _dsPedidosTotal = new DataSet();
                DataSet _ItensDsTot = new DataSet();
                // The items table is written under the id looked up here for "PEDVENDAITEM". The
                // caller's ID_DATASETXML is used only for the orders table.
                int DATASETXML = Segmento.GetID_DataSetXml("PEDVENDAITEM");

                using (var bd = new Conexao())
                {
                    // In this path, orders are gathered per client row from the vendor's client
                    // list, not in a single query.
                    if (TIPO_HISTORICO_VENDA == 0 && COD_VEND > 0)
                    {
                        Comando _comando;

                        if (!PDAsConfig.IntegracaoSAP(COD_EMP))
                        {
                            // The procedure name depends on QTDPEDFAT. For example, QTDPEDFAT = 3
                            // calls "SP_PDA_CONSPEDIDOS_PARAM3", so a matching procedure must
                            // exist for every value callers pass.
                            _comando = new Comando(bd, "SP_PDA_CONSPEDIDOS_PARAM" + QTDPEDFAT);
                        }
                        else
                        {
                            _comando = new Comando(bd, "PRC_AFVC_CONSHISTPEDIDOS_PARAM" + QTDPEDFAT);
                        }

                        _comando.AddParametro("@PCOD_VEND", COD_VEND);

                        int iContador = 0;

                        try
                        {
                            // Column 0 of each returned row is the client code. The rest of the
                            // row goes whole to GetPedido, which reads column 2 and columns 3
                            // onward.
                            DataSet dsClientes = (DataSet)_comando.ExecutaStoredProc(ReturnType.DataSet);

                            // iContador becomes 1 only after the client query returns. A failure
                            // during that query is logged with counter 0, and a failure later in
                            // the loop is logged with counter 1.
                            iContador = 1;

                            foreach (DataRow _row in dsClientes.Tables[0].Rows)
                            {
                                // The client code is read as an int in one branch and as a string
                                // in the other. Both branches pass it to GetPedido as text.
                                if (!PDAsConfig.IntegracaoSAP(COD_EMP))
                                {
                                    _dsPedido = GetPedido(COD_EMP, QTDPEDFAT, ((int)Converter.DataValueToVar(_row[0], DbType.Int32)).ToString(), ID_JOB, ID_PDA, _row);
                                }
                                else
                                {
                                    _dsPedido = GetPedido(COD_EMP, QTDPEDFAT, (string)Converter.DataValueToVar(_row[0], DbType.String), ID_JOB, ID_PDA, _row);
                                }

                                // GetPedido returns a DataSet with no tables when it fails. This
                                // check skips that client instead of indexing a missing table.
                                if (_dsPedido.Tables.Count > 0)
                                {
                                    if (_dsPedido.Tables[0].Rows.Count > 0)
                                    {
                                        // The first non-empty client result supplies the schema.
                                        // Clone copies the columns only, and the rows arrive
                                        // through Merge.
                                        if (!(_dsPedidosTotal.Tables.Count > 0))
                                        {
                                            _dsPedidosTotal.Tables.Add(_dsPedido.Tables[0].Clone());
                                        }

                                        // Merge with MissingSchemaAction.Ignore drops any column
                                        // that a later client's result has beyond the first
                                        // schema. Rows from every client are appended to the same
                                        // table.
                                        _dsPedidosTotal.Tables[0].Merge(_dsPedido.Tables[0], true, System.Data.MissingSchemaAction.Ignore);

                                        foreach (DataRow _row2 in _dsPedido.Tables[0].Rows)
                                        {
                                            DataSet _ItensDs;

                                            // Columns 2 and 3 of each order row give the branch
                                            // code and order code for the item lookup. The order
                                            // code is an int in one branch and a string in the
                                            // other.
                                            if (!PDAsConfig.IntegracaoSAP(COD_EMP))
                                            {
                                                _ItensDs = GetItensPedidos(COD_EMP, (int)Converter.DataValueToVar(_row2[2], DbType.Int32), ((int)Converter.DataValueToVar(_row2[3], DbType.Int32)).ToString(), ID_PDA, ID_JOB, arqXML, DATASETXML);
                                            }
                                            else
                                            {
                                                _ItensDs = GetItensPedidos(COD_EMP, (int)Converter.DataValueToVar(_row2[2], DbType.Int32), (string)Converter.DataValueToVar(_row2[3], DbType.String), ID_PDA, ID_JOB, arqXML, DATASETXML);
                                            }

                                            // The items table takes its schema from the first
                                            // order's item result in the same way that the orders
                                            // table does.
                                            if (!(_ItensDsTot.Tables.Count > 0))
                                            {
                                                _ItensDsTot.Tables.Add(_ItensDs.Tables[0].Clone());
                                            }

                                            _ItensDsTot.Tables[0].Merge(_ItensDs.Tables[0], true, System.Data.MissingSchemaAction.Ignore);
                                        }
                                    }
                                }
                            }
                        } 
                        catch (Exception e)
                        {
                            // The error is logged and the loop stops.
                            // Orders gathered before the failure are still written below.
                            JobLog _log = new JobLog();
                            _log.ID_JOB = ID_JOB;
                            _log.TEXTO_LOG = "Get : Erro ao realizar GetPedidos " + iContador.ToString() + ". Msg. Orig.: " + e.Message.ToString();
                            _log.TEMPO_DURACAO = "0";
                            _log.ID_PDA = ID_PDA;
                            _log.TIPO = "E";
                            _log.Inserir();
                        }
                    }
                    else if(TIPO_HISTORICO_VENDA == 1 && COD_VEND > 0)
                    {                        
                        _dsPedidosTotal = GetPedido_HistPeriodo(COD_EMP, COD_VEND, ID_JOB, ID_PDA);
                        _ItensDsTot = GetItensPedidos_HistPeriodo(COD_EMP, COD_VEND, ID_PDA, ID_JOB);                        
                    }

                    // Items are written only when at least one order row exists, so a run with
                    // items but no orders writes neither table.
                    if (_dsPedidosTotal.Tables.Count > 0)
                    {
                        if (_dsPedidosTotal.Tables[0].Rows.Count > 0)
                        {
                            Segmento.AtribuiDataSet("PedVenda", _dsPedidosTotal, arqXML, ID_DATASETXML);
                            Segmento.AtribuiDataSet("PedVendaItem", _ItensDsTot, arqXML, DATASETXML);
                        }
                    }

                    // Clearing removes rows from all three sets after the write. It runs on both
                    // branches and when nothing was written.
                    _dsPedido.Clear();
                    _dsPedidosTotal.Clear();
                    _ItensDsTot.Clear();
                }
            }
            catch (Exception e)
            {
                // This outer handler catches errors from opening the connection, choosing the
                // procedure or writing the XML. Its message carries no counter, which sets it
                // apart from the inner loop's log.
                JobLog _log = new JobLog();
                _log.ID_JOB = ID_JOB;
                _log.TEXTO_LOG = "Get : Erro ao realizar GetPedidos. Msg. Orig.: " + e.Message.ToString();
                _log.TEMPO_DURACAO = "0";
                _log.ID_PDA = ID_PDA;
                _log.TIPO = "E";
                _log.Inserir();
            }
        }

        /// <summary>
        /// Returns one client's orders as a DataSet. On any error it logs and returns the empty
        /// DataSet created at the start, with no tables, which GetPedidos checks before merging.
        /// </summary>
        public static DataSet GetPedido(int COD_EMP, int QTDPEDFAT, string COD_CLI, int ID_JOB, string ID_PDA, DataRow _row)
        {
            DataSet _ds = new DataSet();

            try
            {
                using (var bd = new Conexao())
                {
                    Comando _comando;

                    if (!PDAsConfig.IntegracaoSAP(COD_EMP))
                    {
                        // This branch needs COD_CLI to be numeric, because int.Parse throws on
                        // other text. The exception is caught below, and the client then
                        // contributes no orders.
                        _comando = new Comando(bd, "SP_ERP_CONSPDA_PEDIDO_GERAR_PDB");
                        _comando.AddParametro("@PCOD_EMP", COD_EMP);
                        _comando.AddParametro("@PCOD_CLI", int.Parse(COD_CLI));
                        // @PCOD_PED receives an SQL condition fragment, not a single order code.
                        // An empty string from GetPedidosPorCliente is sent as-is.
                        _comando.AddParametro("@PCOD_PED", GetPedidosPorCliente(COD_EMP, QTDPEDFAT, _row, ID_JOB, ID_PDA), 500, TamanhoString.ColTamanhoString);
                    }
                    else
                    {
                        _comando = new Comando(bd, "PRC_AFVC_CONSULTAHISTORICOPEDIDOS");
                        // The vendor code is taken from column 2 of the client row passed in by
                        // the caller, not from a method parameter.
                        _comando.AddParametro("@PCOD_VEND", (string)Converter.DataValueToVar(_row[2], DbType.String), 20);
                        _comando.AddParametro("@PCOD_CLI", COD_CLI, 20);
                        _comando.AddParametro("@PCOD_PED", GetPedidosPorCliente(COD_EMP, QTDPEDFAT, _row, ID_JOB, ID_PDA), 500, TamanhoString.ColTamanhoString);
                    }

                    // The assignment to _ds has no effect on the result, because the value goes
                    // straight to the caller.
                    return _ds = (DataSet)_comando.ExecutaStoredProc(ReturnType.DataSet);
                }
            }
            catch (Exception e)
            {
                JobLog _log = new JobLog();
                _log.ID_JOB = ID_JOB;
                _log.TEXTO_LOG = "Get : Erro ao realizar GetPedido. Msg. Orig.: " + e.Message.ToString();
                _log.TEMPO_DURACAO = "0";
                _log.ID_PDA = ID_PDA;
                _log.TIPO = "E";
                _log.Inserir();
                return _ds;
            }
        }

        /// <summary>
        /// Returns the items of one order. On failure it logs and returns a DataSet with no tables.
        /// The arqXML and ID_DATASETXML parameters do not take part in the query.
        /// </summary>
        public static DataSet GetItensPedidos(int COD_EMP, int COD_FIL, string COD_PED, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            DataSet _ds = new DataSet();

            try
            {
                using (var bd = new Conexao())
                {
                    Comando _comando;

                    if (!PDAsConfig.IntegracaoSAP(COD_EMP))
                    {
                        // This branch sends company, branch and order code. The order code first
                        // passes through Validar.TrataCampoIntRFC.
                        _comando = new Comando(bd, "SP_ERP_CONS_ITEM_PEDIDO_GERAR_PDB");
                        _comando.AddParametro("@PCOD_EMP", COD_EMP);
                        _comando.AddParametro("@PCOD_FIL", COD_FIL);
                        _comando.AddParametro("@PCOD_PED", Validar.TrataCampoIntRFC(COD_PED));
                    }
                    else
                    {
                        // This branch filters by order code alone, sent as text of size 20.
                        _comando = new Comando(bd, "PRC_AFVC_CONSULTAHISTORICOPEDIDOS_ITENS");
                        _comando.AddParametro("@PCOD_PED", COD_PED, 20);
                    }

                    return _ds = (DataSet)_comando.ExecutaStoredProc(ReturnType.DataSet);
                }
            }
            catch (Exception e)
            {
                JobLog _log = new JobLog();
                _log.ID_JOB = ID_JOB;
                _log.TEXTO_LOG = "Get : Erro ao realizar GetItensPedidos. Msg. Orig.: " + e.Message.ToString();
                _log.TEMPO_DURACAO = "0";
                _log.ID_PDA = ID_PDA;
                _log.TIPO = "E";
                _log.Inserir();
                return _ds;
            }
        }

        /// <summary>
        /// Builds an IN condition from the client row's order columns, starting at column 3 and
        /// covering QTDPEDFAT columns. Values that are empty or "0" are skipped. On any error, such
        /// as a row with fewer columns than QTDPEDFAT requires, it logs and returns an empty
        /// string.
        /// </summary>
        private static string GetPedidosPorCliente(int COD_EMP, int QTDPEDFAT, DataRow _row, int ID_JOB, string ID_PDA)
        {
            try
            {
                string _pedidos = "";

                // Column 3 holds the first order code. An empty value and the text "0" both mean
                // no order in that slot.
                if (_row[3].ToString() != "" && _row[3].ToString() != "0")
                {
                    // One branch joins raw values. The other wraps each value in single quotes and
                    // doubles any quote inside, so O'X becomes 'O''X'.
                    if (!PDAsConfig.IntegracaoSAP(COD_EMP))
                        _pedidos = _row[3].ToString();
                    else
                        _pedidos = "'" + _row[3].ToString().Replace("'", "''") + "'";
                }

                // When QTDPEDFAT is 1, only column 3 is read.
                if (QTDPEDFAT != 1)
                {
                    // The upper bound QTDPEDFAT + 3 reads columns 4 through QTDPEDFAT + 2. For
                    // example, QTDPEDFAT = 3 with row values "123", "0" and "456" in columns 3–5
                    // gives "123,456" in the unquoted branch, because the "0" in column 4 is
                    // skipped.
                    for (int i = 4; i < QTDPEDFAT + 3; i++)
                    {
                        if (_row[i].ToString() != "" && _row[i].ToString() != "0")
                        {
                            if (!PDAsConfig.IntegracaoSAP(COD_EMP))
                                _pedidos = _pedidos + "," + _row[i].ToString();
                            else
                                _pedidos = _pedidos + ",'" + _row[i].ToString().Replace("'", "''") + "'";
                        }
                    }
                }

                // The example above returns " AND PED.COD_PED IN (123,456)". The leading space and
                // AND let the fragment be appended to an existing WHERE clause.
                if (_pedidos.Trim().Length > 0)
                {
                    if (!PDAsConfig.IntegracaoSAP(COD_EMP))
                        return " AND PED.COD_PED IN (" + _pedidos + ")";

                    // In the quoted branch the codes are matched against DOCFAT instead of
                    // COD_PED, for example " AND PED.DOCFAT IN ('123','456')".
                    return " AND PED.DOCFAT IN (" + _pedidos + ")";
                }

                // An empty string is returned when every order column was blank or "0".
                return "";
            }
            catch (Exception e)
            {
                JobLog _log = new JobLog();
                _log.ID_JOB = ID_JOB;
                _log.TEXTO_LOG = "Get : Erro ao realizar GetPedidosPorCliente. Msg. Orig.: " + e.Message.ToString();
                _log.TEMPO_DURACAO = "0";
                _log.ID_PDA = ID_PDA;
                _log.TIPO = "E";
                _log.Inserir();
                return "";
            }
        }

        /// <summary>
        /// Writes the result of PRC_AFVC_GETRETORNOPEDIDOSAP for a company and vendor as the
        /// "RetornoPedido" table. Errors are logged with the device id, and nothing is written for
        /// that call.
        /// </summary>
        public static void GetRetornoPedido(int COD_EMP, int COD_VEND, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (var bd = new Conexao())
                {
                    Comando _comando = new Comando(bd, "PRC_AFVC_GETRETORNOPEDIDOSAP");
                    
                    _comando.AddParametro("@PCOD_EMP", COD_EMP);
                    _comando.AddParametro("@PCOD_VEND", COD_VEND);

                    Segmento.AtribuiDataSet("RetornoPedido", (DataSet)_comando.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog _log = new JobLog();
                _log.ID_JOB = ID_JOB;
                _log.TEXTO_LOG = "Get : Erro ao realizar GetRetornoPedido. Msg. Orig.: " + e.Message.ToString();
                _log.TEMPO_DURACAO = "0";
                _log.ID_PDA = ID_PDA;
                _log.TIPO = "E";
                _log.Inserir();
            }
        }
        #endregion

        #region Regras Cotaçao
        /// <summary>
        /// Deletes every row of VD_REGRACOTACAO with no filter. Rows from earlier
        /// InsertRegrasCotacao calls are removed as well, so deletes and inserts must run in the
        /// intended order.
        /// </summary>
        public static void DeletaRegraCotacao(int ID_JOB)
        {
            try
            {
                using (var bd = new Conexao())
                {
                    Comando _comando = new Comando(bd, "DELETE FROM VD_REGRACOTACAO");
                    _comando.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog _log = new JobLog();
                _log.ID_JOB = ID_JOB;
                _log.TEXTO_LOG = "Delete : ERRO ao excluir Regras de Cotação : " + e.Message.ToString();
                _log.TEMPO_DURACAO = "0";
                _log.ID_PDA = null;
                _log.TIPO = "E";
                _log.Inserir();
            }
        }

        /// <summary>
        /// Inserts one quote rule per call through a parameterised statement. COD_DIV_INTEGRACAO is
        /// sent with size 10, and failures are logged without a device id.
        /// </summary>
        public static void InsertRegrasCotacao(int ID_JOB, int COD_EMP, string COD_DIV_INTEGRACAO, int QTD_DIAS_MAX_COTACAO, double PERC_MAX_VARIACAO_PRC_COTACAO)
        {
            try
            {
                using (var bd = new Conexao())
                {
                    Comando _comando = new Comando(bd, "INSERT INTO VD_REGRACOTACAO (COD_EMP,COD_DIV_INTEGRACAO,QTD_DIAS_MAX_COTACAO,PERC_MAX_VARIACAO_PRC_COTACAO) VALUES (@PCOD_EMP,@PCOD_DIV_INTEGRACAO,@PQTD_DIAS_MAX_COTACAO,@PPERC_MAX_VARIACAO_PRC_COTACAO)");

                    _comando.AddParametro("@PCOD_EMP", COD_EMP);
                    _comando.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, 10);
                    _comando.AddParametro("@PQTD_DIAS_MAX_COTACAO", QTD_DIAS_MAX_COTACAO);
                    _comando.AddParametro("@PPERC_MAX_VARIACAO_PRC_COTACAO", PERC_MAX_VARIACAO_PRC_COTACAO);
                    _comando.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog _log = new JobLog();
                _log.ID_JOB = ID_JOB;
                _log.TEXTO_LOG = "Insert : ERRO ao incluir Regras Cotacao : " + e.Message.ToString();
                _log.TEMPO_DURACAO = "0";
                _log.ID_PDA = null;
                _log.TIPO = "E";
                _log.Inserir();
            }
        }

        /// <summary>
        /// Writes all rows returned by PRC_AFVC_GETREGRACOTACAO as the "RegrasCotacao" table. The
        /// procedure takes no parameters, so every device gets the same rules.
        /// </summary>
        public static void GetRegrasCotacao(string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (var bd = new Conexao())
                {
                    Comando _comando = new Comando(bd, "PRC_AFVC_GETREGRACOTACAO");

                    Segmento.AtribuiDataSet("RegrasCotacao", (DataSet)_comando.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog _log = new JobLog();
                _log.ID_JOB = ID_JOB;
                _log.TEXTO_LOG = "Get : Erro ao realizar GetRegrasCotacao. Msg. Orig.: " + e.Message.ToString();
                _log.TEMPO_DURACAO = "0";
                _log.ID_PDA = ID_PDA;
                _log.TIPO = "E";
                _log.Inserir();
            }
        }
        #endregion

        #region Histórico de Pedidos

        /// <summary>
        /// Removes the history rows whose DOCFATITEM equals the given value.
        /// </summary>
        public static void DeletaHistoricodeVendas(int ID_JOB, string DOCFATITEM)
        {
            try
            {
                using (var bd = new Conexao())
                {
                    Comando _comando = new Comando(bd, "DELETE FROM VD_HISTORICOVDA_SAP WHERE DOCFATITEM = @PDOCFATITEM");
                    // A null DOCFATITEM is sent as an empty string. The delete then matches only
                    // rows whose key is an empty string, not rows with NULL.
                    _comando.AddParametro("@PDOCFATITEM", DOCFATITEM ?? "", 16);
                    _comando.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog _log = new JobLog();
                _log.ID_JOB = ID_JOB;
                _log.TEXTO_LOG = "Delete: ERRO ao excluir Histórico de Pedidos: " + DOCFATITEM + ". " + e.Message.ToString();
                _log.TEMPO_DURACAO = "0";
                _log.ID_PDA = null;
                _log.TIPO = "E";
                _log.Inserir();
            }
        }

        /// <summary>
        /// Inserts one sales-history row made entirely of text fields except DATAFAT. Each value
        /// goes with the size listed next to it, and NRAFV is the only field without a
        /// TamanhoString mode.
        /// </summary>
        public static void InsertHistoricodeVendas(int ID_JOB, string DOCFATITEM, string DOCFAT, string TPDOC, string CANAL, DateTime DATAFAT, string COD_LSTPRC, string FORMAPAGTO, string COND_PAGTO, string UF, string EMPR, string COD_CLI, string CENTRO, string E, string ORGVDAS, string TIPO_FRETE, string QTDEFAT, string UNID_VDA, string QTDEUMR, string PESO_LIQ, string PESO_BRUTO, string UNID_PESO, string VLRLIQ, string VLRIMPOSTO, string TOTAL, string COD_PROD, string GPMERCADO, string EANUM, string CIDADE, string CENTROLUCR, string MOT, string FU, string VENDEDOR, string NRAFV)
        {
            try
            {
                using (var bd = new Conexao())
                {
                    Comando _comando = new Comando(bd, "INSERT INTO VD_HISTORICOVDA_SAP (DOCFATITEM,DOCFAT,TPDOC,CANAL,DATAFAT,COD_LSTPRC,FORMAPAGTO,COND_PAGTO,UF,EMPR,COD_CLI,CENTRO,E,ORGVDAS,TIPO_FRETE,QTDEFAT, UNID_VDA,QTDEUMR,PESO_LIQ,PESO_BRUTO,UNID_PESO,VLRLIQ,VLRIMPOSTO,TOTAL,COD_PROD,GPMERCADO,EANUM,CIDADE,CENTROLUCR,MOT,FU,VENDEDOR,NRAFV) VALUES (@PDOCFATITEM,@PDOCFAT,@PTPDOC,@PCANAL,@PDATAFAT,@PCOD_LSTPRC,@PFORMAPAGTO,@PCOND_PAGTO,@PUF,@PEMPR,@PCOD_CLI,@PCENTRO,@PE,@PORGVDAS,@PTIPO_FRETE,@PQTDEFAT, @PUNID_VDA,@PQTDEUMR,@PPESO_LIQ,@PPESO_BRUTO,@PUNID_PESO,@PVLRLIQ,@PVLRIMPOSTO,@PTOTAL,@PCOD_PROD,@PGPMERCADO,@PEANUM,@PCIDADE,@PCENTROLUCR,@PMOT,@PFU,@PVENDEDOR,@PNRAFV)");

                    _comando.AddParametro("@PDOCFATITEM", DOCFATITEM, 16, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PDOCFAT", DOCFAT, 10, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PTPDOC", TPDOC, 4, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PCANAL", CANAL, 2, TamanhoString.ColTamanhoString);
                    // The date is sent as text in yyyy-MM-dd form, exactly 10 characters, so the
                    // time of day is dropped. For example, 2020-05-17 14:30 is stored as
                    // "2020-05-17".
                    _comando.AddParametro("@PDATAFAT", DATAFAT.ToString("yyyy-MM-dd"), 10, TamanhoString.ColTamanhoFixo);
                    _comando.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, 2, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PFORMAPAGTO", FORMAPAGTO, 1, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PCOND_PAGTO", COND_PAGTO, 4, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PUF", UF, 3, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PEMPR", EMPR, 4, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PCOD_CLI", COD_CLI, 10, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PCENTRO", CENTRO, 4, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PE", E, 1, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PORGVDAS", ORGVDAS, 4, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PTIPO_FRETE", TIPO_FRETE, 3, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PQTDEFAT", QTDEFAT, 7, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PUNID_VDA", UNID_VDA, 3, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PQTDEUMR", QTDEUMR, 7, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PPESO_LIQ", PESO_LIQ, 7, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PPESO_BRUTO", PESO_BRUTO, 7, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PUNID_PESO", UNID_PESO, 3, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PVLRLIQ", VLRLIQ, 8, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PVLRIMPOSTO", VLRIMPOSTO, 7, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PTOTAL", TOTAL, 8, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PCOD_PROD", COD_PROD, 18, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PGPMERCADO", GPMERCADO, 9, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PEANUM", EANUM, 18, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PCIDADE", CIDADE, 15, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PCENTROLUCR", CENTROLUCR, 10, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PMOT", MOT, 3, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PFU", FU, 2, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PVENDEDOR", VENDEDOR, 10, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PNRAFV", NRAFV, 30);
                    _comando.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                // A duplicate key is detected by the text "Violation of PRIMARY KEY" in the error
                // message and is ignored without a log. The existing row stays unchanged, and
                // every other error is logged with the DOCFATITEM.
                if (!e.Message.Contains("Violation of PRIMARY KEY"))
                {
                    JobLog _log = new JobLog();
                    _log.ID_JOB = ID_JOB;
                    _log.TEXTO_LOG = "ERRO ao incluir Histórico de Pedidos: " + DOCFATITEM + ". " + e.Message.ToString();
                    _log.TEMPO_DURACAO = "0";
                    _log.ID_PDA = null;
                    _log.TIPO = "E";
                    _log.Inserir();
                }
            }
        }
        /// <summary>
        /// Inserts the same sales-history columns as InsertHistoricodeVendas except NRAFV. Its
        /// duplicate-key handling and parameter sizes are the same.
        /// </summary>
        public static void InsertHistoricodeVendasPDV(int ID_JOB, string DOCFATITEM, string DOCFAT, string TPDOC, string CANAL, DateTime DATAFAT, string COD_LSTPRC, string FORMAPAGTO, string COND_PAGTO, string UF, string EMPR, string COD_CLI, string CENTRO, string E, string ORGVDAS, string TIPO_FRETE, string QTDEFAT, string UNID_VDA, string QTDEUMR, string PESO_LIQ, string PESO_BRUTO, string UNID_PESO, string VLRLIQ, string VLRIMPOSTO, string TOTAL, string COD_PROD, string GPMERCADO, string EANUM, string CIDADE, string CENTROLUCR, string MOT, string FU, string VENDEDOR)
        {
            try
            {
                using (var bd = new Conexao())
                {
                    Comando _comando = new Comando(bd, "INSERT INTO VD_HISTORICOVDA_SAP (DOCFATITEM,DOCFAT,TPDOC,CANAL,DATAFAT,COD_LSTPRC,FORMAPAGTO,COND_PAGTO,UF,EMPR,COD_CLI,CENTRO,E,ORGVDAS,TIPO_FRETE,QTDEFAT, UNID_VDA,QTDEUMR,PESO_LIQ,PESO_BRUTO,UNID_PESO,VLRLIQ,VLRIMPOSTO,TOTAL,COD_PROD,GPMERCADO,EANUM,CIDADE,CENTROLUCR,MOT,FU,VENDEDOR) VALUES (@PDOCFATITEM,@PDOCFAT,@PTPDOC,@PCANAL,@PDATAFAT,@PCOD_LSTPRC,@PFORMAPAGTO,@PCOND_PAGTO,@PUF,@PEMPR,@PCOD_CLI,@PCENTRO,@PE,@PORGVDAS,@PTIPO_FRETE,@PQTDEFAT, @PUNID_VDA,@PQTDEUMR,@PPESO_LIQ,@PPESO_BRUTO,@PUNID_PESO,@PVLRLIQ,@PVLRIMPOSTO,@PTOTAL,@PCOD_PROD,@PGPMERCADO,@PEANUM,@PCIDADE,@PCENTROLUCR,@PMOT,@PFU,@PVENDEDOR)");

                    _comando.AddParametro("@PDOCFATITEM", DOCFATITEM, 16, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PDOCFAT", DOCFAT, 10, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PTPDOC", TPDOC, 4, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PCANAL", CANAL, 2, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PDATAFAT", DATAFAT.ToString("yyyy-MM-dd"), 10, TamanhoString.ColTamanhoFixo);
                    _comando.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, 2, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PFORMAPAGTO", FORMAPAGTO, 1, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PCOND_PAGTO", COND_PAGTO, 4, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PUF", UF, 3, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PEMPR", EMPR, 4, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PCOD_CLI", COD_CLI, 10, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PCENTRO", CENTRO, 4, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PE", E, 1, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PORGVDAS", ORGVDAS, 4, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PTIPO_FRETE", TIPO_FRETE, 3, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PQTDEFAT", QTDEFAT, 7, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PUNID_VDA", UNID_VDA, 3, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PQTDEUMR", QTDEUMR, 7, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PPESO_LIQ", PESO_LIQ, 7, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PPESO_BRUTO", PESO_BRUTO, 7, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PUNID_PESO", UNID_PESO, 3, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PVLRLIQ", VLRLIQ, 8, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PVLRIMPOSTO", VLRIMPOSTO, 7, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PTOTAL", TOTAL, 8, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PCOD_PROD", COD_PROD, 18, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PGPMERCADO", GPMERCADO, 9, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PEANUM", EANUM, 18, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PCIDADE", CIDADE, 15, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PCENTROLUCR", CENTROLUCR, 10, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PMOT", MOT, 3, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PFU", FU, 2, TamanhoString.ColTamanhoString);
                    _comando.AddParametro("@PVENDEDOR", VENDEDOR, 10, TamanhoString.ColTamanhoString);
                    _comando.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                if (!e.Message.Contains("Violation of PRIMARY KEY"))
                {
                    JobLog _log = new JobLog();
                    _log.ID_JOB = ID_JOB;
                    _log.TEXTO_LOG = "ERRO ao incluir Histórico de Pedidos: " + DOCFATITEM + ". " + e.Message.ToString();
                    _log.TEMPO_DURACAO = "0";
                    _log.ID_PDA = null;
                    _log.TIPO = "E";
                    _log.Inserir();
                }
            }
        }

        #endregion

        #region Retorno Pedido SAP

        /// <summary>
        /// Returns true when VD_RETORNOPEDIDOSAP already holds a row that matches every given
        /// field. It returns false when no row matches or when the query fails, so a failed lookup
        /// looks the same as a missing row.
        /// </summary>
        public static bool GetRetPedSap(int ID_JOB, int COD_EMP, int COD_PED, int COD_CLI, string DATA, string FLAG_ACEITACAO, string COD_PROD_OBS, string COD_PED_SAP, string OBS_PEDIDO)
        {
            bool retorno;

            try
            {
                using (var bd = new Conexao())
                {
                    // Wrapping both sides in ISNULL treats NULL and an empty OBS_PEDIDO as equal.
                    // For example, a stored NULL matches a parameter of "", because both become
                    // ''.
                    Comando _comando = new Comando(bd, "SELECT * FROM VD_RETORNOPEDIDOSAP WHERE COD_EMP = @PCOD_EMP AND COD_PED = @PCOD_PED AND COD_PED_SAP = @PCOD_PED_SAP AND COD_CLI = @PCOD_CLI AND DATA = @PDATA AND FLAG_ACEITACAO = @PFLAG_ACEITACAO AND COD_PROD_OBS = @PCOD_PROD_OBS AND ISNULL(OBS_PEDIDO,'') = ISNULL(@POBS_PEDIDO,'')");
                    _comando.AddParametro("@PCOD_EMP", COD_EMP);
                    _comando.AddParametro("@PCOD_PED", COD_PED);
                    _comando.AddParametro("@PCOD_PED_SAP", COD_PED_SAP, 30);
                    _comando.AddParametro("@PCOD_CLI", COD_CLI);
                    _comando.AddParametro("@PDATA", DATA, 10);
                    _comando.AddParametro("@PFLAG_ACEITACAO", FLAG_ACEITACAO, 1);
                    _comando.AddParametro("@PCOD_PROD_OBS", COD_PROD_OBS, 200);
                    // The lookup sends OBS_PEDIDO with size 2000, the same as the insert.
                    _comando.AddParametro("@POBS_PEDIDO", OBS_PEDIDO, 2000);
                    IDataReader _reader = (IDataReader)_comando.ExecutaQuery(ReturnType.DataReader);

                    // Only the first row is read. Finding any matching row is enough to return
                    // true.
                    if (_reader.Read())
                        retorno = true;
                    else
                        retorno = false;
                }
            }
            catch (Exception e)
            {
                // The failure is logged without a device id, and the method still returns
                // normally.
                retorno = false;
                JobLog _log = new JobLog();
                _log.ID_JOB = ID_JOB;
                _log.TEXTO_LOG = "Get : ERRO Get Retorno do Pedido SAP : " + e.Message.ToString();
                _log.TEMPO_DURACAO = "0";
                _log.ID_PDA = null;
                _log.TIPO = "E";
                _log.Inserir();
            }

            return retorno;
        }

        /// <summary>
        /// Inserts one order-return row with the same fields and sizes that GetRetPedSap matches
        /// on. Failures are logged and not reported to the caller.
        /// </summary>
        public static void InsertRetPedSap(int ID_JOB, int COD_EMP, int COD_PED, int COD_CLI, string DATA, string FLAG_ACEITACAO, string COD_PROD_OBS, string COD_PED_SAP, string OBS_PEDIDO)
        {
            try
            {
                using (var bd = new Conexao())
                {
                    Comando _comando = new Comando(bd, "INSERT INTO VD_RETORNOPEDIDOSAP (COD_EMP,COD_PED,COD_PED_SAP,COD_CLI,DATA,FLAG_ACEITACAO,COD_PROD_OBS,OBS_PEDIDO) VALUES (@PCOD_EMP,@PCOD_PED,@PCOD_PED_SAP,@PCOD_CLI,@PDATA,@PFLAG_ACEITACAO,@PCOD_PROD_OBS,@POBS_PEDIDO)");

                    _comando.AddParametro("@PCOD_EMP", COD_EMP);
                    _comando.AddParametro("@PCOD_PED", COD_PED);
                    _comando.AddParametro("@PCOD_PED_SAP", COD_PED_SAP, 30);
                    _comando.AddParametro("@PCOD_CLI", COD_CLI);
                    _comando.AddParametro("@PDATA", DATA, 10);
                    _comando.AddParametro("@PFLAG_ACEITACAO", FLAG_ACEITACAO, 1);
                    _comando.AddParametro("@PCOD_PROD_OBS", COD_PROD_OBS, 200);
                    _comando.AddParametro("@POBS_PEDIDO", OBS_PEDIDO, 2000);
                    _comando.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog _log = new JobLog();
                _log.ID_JOB = ID_JOB;
                _log.TEXTO_LOG = "Insert : ERRO ao Incluir Retorno do Pedido SAP : " + e.Message.ToString();
                _log.TEMPO_DURACAO = "0";
                _log.ID_PDA = null;
                _log.TIPO = "E";
                _log.Inserir();
            }
        }

        /// <summary>
        /// The statement uses the same column names as the insert and select above, with COD_PROD
        /// matched against COD_PROD_OBS.
        /// </summary>
        public static void UpdateRetPedSap(int ID_JOB, int COD_EMP, int COD_PED, int COD_CLI, string DATA, string FLAG_ACEITACAO, int COD_PROD, string OBS, string COD_PED_SAP)
        {
            try
            {
                using (var bd = new Conexao())
                {
                    // The WHERE clause does not filter by COD_CLI, so the update also overwrites
                    // the client code of every matching row.
                    Comando _comando = new Comando(bd, "UPDATE VD_RETORNOPEDIDOSAP SET COD_CLI = @PCOD_CLI, FLAG_ACEITACAO = @PFLAGACEITACAO, OBS_PEDIDO = @POBS_PED WHERE COD_EMP = @PCOD_EMP AND COD_PED = @PCOD_PED AND DATA = @PDATA AND COD_PROD_OBS = @PCOD_PROD AND COD_PED_SAP = @PCOD_PED_SAP");
                    _comando.AddParametro("@PCOD_EMP", COD_EMP);
                    _comando.AddParametro("@PCOD_PED", COD_PED);
                    _comando.AddParametro("@PCOD_CLI", COD_CLI);
                    _comando.AddParametro("@PDATA", DATA, 10);
                    _comando.AddParametro("@PFLAGACEITACAO", FLAG_ACEITACAO, 1);
                    // COD_PROD arrives as an int and is sent as its decimal text, for example 42
                    // becomes "42", so that it can be compared with the text column COD_PROD_OBS.
                    _comando.AddParametro("@PCOD_PROD", COD_PROD.ToString(), 200);
                    _comando.AddParametro("@POBS_PED", OBS, 200);
                    _comando.AddParametro("@PCOD_PED_SAP", COD_PED_SAP, 30);
                    _comando.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog _log = new JobLog();
                _log.ID_JOB = ID_JOB;
                _log.TEXTO_LOG = "Update : ERRO ao atualizar Retorno do Pedido SAP : " + e.Message.ToString();
                _log.TEMPO_DURACAO = "0";
                _log.ID_PDA = null;
                _log.TIPO = "E";
                _log.Inserir();
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Returns the vendor's orders for the history period in one query. On failure it returns a
        /// DataSet with no tables, and GetPedidos then writes nothing.
        /// </summary>
        public static DataSet GetPedido_HistPeriodo(int COD_EMP, int COD_VEND, int ID_JOB, string ID_PDA)
        {
            DataSet _ds = new DataSet();

            try
            {
                using (var bd = new Conexao())
                {
                    Comando _comando;

                    // The procedure name, with or without the _SAP suffix, is chosen by
                    // IntegracaoSAP. Both variants receive the same two parameters.
                    if(!PDAsConfig.IntegracaoSAP(COD_EMP))
                        _comando = new Comando(bd, "PRC_AFVC_CONS_HISTPED_MESANTATUAL_MESTRE");
                    else
                        _comando = new Comando(bd, "PRC_AFVC_CONS_HISTPED_MESANTATUAL_MESTRE_SAP");

                    _comando.AddParametro("@PCOD_EMP", COD_EMP);
                    _comando.AddParametro("@PCOD_VEND", COD_VEND);
                    return _ds = (DataSet)_comando.ExecutaStoredProc(ReturnType.DataSet);
                }
            }
            catch (Exception e)
            {
                JobLog _log = new JobLog();
                _log.ID_JOB = ID_JOB;
                _log.TEXTO_LOG = "Get : Erro ao realizar GetPedido_HistPeriodo. Msg. Orig.: " + e.Message.ToString();
                _log.TEMPO_DURACAO = "0";
                _log.ID_PDA = ID_PDA;
                _log.TIPO = "E";
                _log.Inserir();
                return _ds;
            }
        }

        /// <summary>
        /// Returns the vendor's order items for the history period in one query, chosen by
        /// IntegracaoSAP in the same way as the orders. On failure it logs and returns a DataSet
        /// with no tables.
        /// </summary>
        public static DataSet GetItensPedidos_HistPeriodo(int COD_EMP, int COD_VEND, string ID_PDA, int ID_JOB)
        {
            DataSet _ds = new DataSet();

            try
            {
                using (var bd = new Conexao())
                {
                    Comando _comando;

                    if(!PDAsConfig.IntegracaoSAP(COD_EMP))
                        _comando = new Comando(bd, "PRC_AFVC_CONS_HISTPED_MESANTATUAL_ITENS");
                    else
                        _comando = new Comando(bd, "PRC_AFVC_CONS_HISTPED_MESANTATUAL_ITENS_SAP");

                    _comando.AddParametro("@PCOD_EMP", COD_EMP);
                    _comando.AddParametro("@PCOD_VEND", COD_VEND);

                    return _ds = (DataSet)_comando.ExecutaStoredProc(ReturnType.DataSet);
                }
            }
            catch (Exception e)
            {
                JobLog _log = new JobLog();
                _log.ID_JOB = ID_JOB;
                _log.TEXTO_LOG = "Get : Erro ao realizar GetItensPedidos_HistPeriodo. Msg. Orig.: " + e.Message.ToString();
                _log.TEMPO_DURACAO = "0";
                _log.ID_PDA = ID_PDA;
                _log.TIPO = "E";
                _log.Inserir();
                return _ds;
            }
        }
        #endregion

        #region Regras Kv/Kg
        /// <summary>
        /// Writes the rows returned by PRC_AFVC_GETREGRAS_VLR_KG as the "Regras_Vlr_Kg" table. The
        /// procedure takes no parameters.
        /// </summary>
        public static void GetRegrasVlrKG(string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (var bd = new Conexao())
                {
                    Comando _comando = new Comando(bd, "PRC_AFVC_GETREGRAS_VLR_KG");
                    Segmento.AtribuiDataSet("Regras_Vlr_Kg", (DataSet)_comando.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog _log = new JobLog();
                _log.ID_JOB = ID_JOB;
                _log.TEXTO_LOG = "Get : Erro ao realizar GetRegrasVlrKG. Msg. Orig.: " + e.Message.ToString();
                _log.TEMPO_DURACAO = "0";
                _log.ID_PDA = ID_PDA;
                _log.TIPO = "E";
                _log.Inserir();
            }
        }
        #endregion

        #region Get Configurações de Histórico de Venda

        /// <summary>
        /// Writes the company's sales-history settings as the "ConfigHistVenda" table. Errors are
        /// logged with the device id.
        /// </summary>
        public static void GetConfigHistVenda(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (var bd = new Conexao())
                {
                    Comando _comando = new Comando(bd, "PRC_AFVC_CONFIG_HISTVENDA_ITENS");
                    _comando.AddParametro("@PCOD_EMP", COD_EMP);

                    Segmento.AtribuiDataSet("ConfigHistVenda", (DataSet)_comando.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog _log = new JobLog();
                _log.ID_JOB = ID_JOB;
                _log.TEXTO_LOG = "Erro ao realizar GetConfigHistVenda. Msg. Orig.: " + e.Message.ToString();
                _log.TEMPO_DURACAO = "0";
                _log.ID_PDA = ID_PDA;
                _log.TIPO = "E";
                _log.Inserir();
            }
        }
        #endregion

        #region Rascunhos
        /// <summary>
        /// Writes the device's draft orders for the sync date dtDist as the "RascunhoPed" table.
        /// ID_PDA is sent with size 5.
        /// </summary>
        public static void GetRascunhoPed(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML, DateTime dtDist)
        {
            try
            {
                using (var bd = new Conexao())
                {
                    Comando _comando = new Comando(bd, "PRC_AFVC_GET_RASCUNHOPED");

                    _comando.AddParametro("@PCOD_EMP", COD_EMP);
                    _comando.AddParametro("@PID_PDA", ID_PDA, 5);
                    _comando.AddParametro("@PDT_SINC", dtDist);

                    Segmento.AtribuiDataSet("RascunhoPed", (DataSet)_comando.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                // The reversal runs before the log entry, so the draft distribution for dtDist is
                // undone even when the log insert fails. The reversal receives the company and
                // dtDist but not ID_PDA.
                ExecEstornoRascunhoPed(COD_EMP, ID_PDA, ID_JOB, dtDist);
                JobLog _log = new JobLog();
                _log.ID_JOB = ID_JOB;
                _log.TEXTO_LOG = "Erro ao realizar GetRascunhoPed. Msg. Orig.: " + e.Message.ToString();
                _log.TEMPO_DURACAO = "0";
                _log.ID_PDA = ID_PDA;
                _log.TIPO = "E";
                _log.Inserir();
            }
        }

        /// <summary>
        /// Writes the draft order items for the device and sync date as the "RascunhoPedItem"
        /// table. Its parameters are the same as GetRascunhoPed's.
        /// </summary>
        public static void GetRascunhoPedItem(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML, DateTime dtDist)
        {
            try
            {
                using (var bd = new Conexao())
                {
                    Comando _comando = new Comando(bd, "PRC_AFVC_GET_RASCUNHOPEDITEM");

                    _comando.AddParametro("@PCOD_EMP", COD_EMP);
                    _comando.AddParametro("@PID_PDA", ID_PDA, 5);
                    _comando.AddParametro("@PDT_SINC", dtDist);

                    Segmento.AtribuiDataSet("RascunhoPedItem", (DataSet)_comando.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                // A failure here runs the same reversal as a failure in GetRascunhoPed, with the
                // same company and dtDist.
                ExecEstornoRascunhoPed(COD_EMP, ID_PDA, ID_JOB, dtDist);
                JobLog _log = new JobLog();
                _log.ID_JOB = ID_JOB;
                _log.TEXTO_LOG = "Erro ao realizar GetRascunhoPedItem. Msg. Orig.: " + e.Message.ToString();
                _log.TEMPO_DURACAO = "0";
                _log.ID_PDA = ID_PDA;
                _log.TIPO = "E";
                _log.Inserir();
            }
        }

        /// <summary>
        /// Calls PRC_AFVC_ESTORNADISTRIB_PEDRASCUNHOAFV for a company and sync date and ignores any
        /// result. It catches its own errors, so the rascunho methods still go on to write their
        /// log entries after calling it.
        /// </summary>
        public static void ExecEstornoRascunhoPed(int COD_EMP, string ID_PDA, int ID_JOB, DateTime dtDist)
        {
            try
            {
                using (var bd = new Conexao())
                {
                    Comando _comando = new Comando(bd, "PRC_AFVC_ESTORNADISTRIB_PEDRASCUNHOAFV");

                    _comando.AddParametro("@PCOD_EMP", COD_EMP);
                    _comando.AddParametro("@PDT_SINC", dtDist);
                    _comando.ExecutaStoredProc();
                }
            }
            catch (Exception e)
            {
                JobLog _log = new JobLog();
                _log.ID_JOB = ID_JOB;
                // The log text includes the sync date with seconds, such as "2020-05-17 14:30:05",
                // which identifies the distribution that could not be reversed.
                _log.TEXTO_LOG = "Erro ao realizar ExecEstornoRascunhoPed - Data Sinc: " + dtDist.ToString("yyyy-MM-dd HH:mm:ss") + ". Contacte o suporte RenroDor para as devidas validações. Msg. Orig.: " + e.Message.ToString();
                _log.TEMPO_DURACAO = "0";
                _log.ID_PDA = ID_PDA;
                _log.TIPO = "E";
                _log.Inserir();
            }
        }
        #endregion
    }
}
