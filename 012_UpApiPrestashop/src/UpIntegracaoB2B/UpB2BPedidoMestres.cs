/*
 * Synchronises order headers for the company, branch and shop held in _Parametros between database
 * rows and the shop's order entities. GetDados pulls pending rows from a stored procedure.
 * GetEntidade resolves each row to an order in _ListaEntidade by ID_PEDIDO and overwrites its
 * addresses, state and totals, and RegistrarIntegracao records the result together with the row's
 * HASH_BYTE. RegistrarImportacao records an order fetched from the shop, but first asks
 * IgnoraPDIntegradoDraveLio for an existing code and writes a warning log instead when one comes
 * back. CheckIntegracaoPDEmExec and ProcessaStatusPedAftImport open their own connections, one to
 * refuse running beside another matching order job and one to update order statuses after import.
 */
using CAD_MSSQL;
using CSB;
using System;
using System.Data;

namespace UpIntegracaoB2B
{
    /// <summary>
    /// Pairs the UpApiPrestashop order-header entity with the PrestaSharp order type; _Parametros
    /// and _ListaEntidade, used by every method here, are not declared in this class and come from
    /// the base.
    /// </summary>
    class UpB2BPedidoMestres : UpB2BEntidade<UpApiPrestashop.UpPedidoMestre, Bukimedia.PrestaSharp.Entities.order>
    {
        public UpB2BPedidoMestres(UpB2B.ShopParams Parametros, UpApiPrestashop.UpPedidoMestres PedidoMestres) : base(Parametros, PedidoMestres)
        {

        }

        /// <summary>
        /// Runs PRC_B2B_PRESTASHOP_GET_PED_MESTRE_PARA_INTEGRACAO scoped by company, branch and
        /// shop. Rows handed to GetEntidade and RegistrarIntegracao are read for ID_PEDIDO, the PS_
        /// address, state, paid and freight columns, and HASH_BYTE, so the procedure's result needs
        /// those columns.
        /// </summary>
        protected override DataSet GetDados(CAD_MSSQL.Conexao DbConnection)
        {
            DataSet Ds = new DataSet();

            Comando Cmd = new Comando(DbConnection, "PRC_B2B_PRESTASHOP_GET_PED_MESTRE_PARA_INTEGRACAO");
            Cmd.AddParametro("@PCOD_EMPRESA", _Parametros.CodEmpresa);
            Cmd.AddParametro("@PCOD_FILIAL", _Parametros.CodFilial);
            Cmd.AddParametro("@PID_LOJA", _Parametros.IdLoja);

            Ds = (DataSet)Cmd.ExecutaStoredProc(ReturnType.DataSet);
            return Ds;
        }

        /// <summary>
        /// Orders are only looked up by ID_PEDIDO, never created here, unlike prices which can come
        /// from GetNew. The object returned by _ListaEntidade.Get then has its delivery and billing
        /// address ids, current state, and paid and freight totals overwritten with the row's
        /// values.
        /// </summary>
        protected override UpApiPrestashop.UpPedidoMestre GetEntidade(DataRow Row)
        {
            UpApiPrestashop.UpPedidoMestre PedidoMestre;
            long IdPedido = UpB2BHelpers.GetValueAsLong(Row, "ID_PEDIDO");
            PedidoMestre = _ListaEntidade.Get(IdPedido);

            PedidoMestre.IdEnderecoEntrega = UpB2BHelpers.GetValueAsLong(Row, "PS_ID_ENDERECO_ENTREGA");
            PedidoMestre.IdEnderecoCobranca = UpB2BHelpers.GetValueAsLong(Row, "PS_ID_ENDERECO_COBRANCA");
            PedidoMestre.EstadoAtualPD = UpB2BHelpers.GetValueAsLong(Row, "PS_ESTADO_ATUAL_PD");
            PedidoMestre.TotalPago = UpB2BHelpers.GetValueAsDecimal(Row, "PS_TOTAL_PAGO");
            PedidoMestre.TotalPagoImpIncl = UpB2BHelpers.GetValueAsDecimal(Row, "PS_TOTAL_PAGO_IMPINCL");
            PedidoMestre.TotalPagoImpExcl = UpB2BHelpers.GetValueAsDecimal(Row, "PS_TOTAL_PAGO_IMPEXCL");
            PedidoMestre.TotalFrete = UpB2BHelpers.GetValueAsDecimal(Row, "PS_TOTAL_FRETE");
            PedidoMestre.TotalFreteImpIncl = UpB2BHelpers.GetValueAsDecimal(Row, "PS_TOTAL_FRETE_IMPINCL");

            return PedidoMestre;
        }

        /// <summary>
        /// Records one integrated order through PRC_B2B_CONTROLA_INTEGRACAO_PED_MESTRE. The address
        /// ids, state, and paid and freight totals are re-read from the row, while every other
        /// value comes from PedidoMestre; the row's HASH_BYTE is added at the end.
        /// </summary>
        protected override void RegistrarIntegracao(CAD_MSSQL.Conexao DbConnection, UpApiPrestashop.UpPedidoMestre PedidoMestre, DataRow Row)
        {

            Comando Cmd = new Comando(DbConnection, "PRC_B2B_CONTROLA_INTEGRACAO_PED_MESTRE");
            Cmd.AddParametro("@PCOD_EMP", _Parametros.CodEmpresa);
            Cmd.AddParametro("@PCOD_DIV", _Parametros.CodFilial);
            Cmd.AddParametro("@PID_LOJA", _Parametros.IdLoja);
            Cmd.AddParametro("@PID_PEDIDO", PedidoMestre.Id);
            Cmd.AddParametro("@PPS_REFERENCIA_PD", PedidoMestre.ReferenciaPD, false, 9);
            Cmd.AddParametro("@PPS_ID_LOJA", PedidoMestre.IdLoja);
            // The id is narrowed to Int32 by parsing its string form, so a value beyond Int32
            // range, for example 3000000000, makes int.Parse throw OverflowException before the
            // procedure runs; the cart, currency and language ids below work the same way.
            Cmd.AddParametro("@PPS_ID_TRANSPORTADORA", int.Parse(PedidoMestre.IdTransportadora.ToString()));
            Cmd.AddParametro("@PPS_ID_CLIENTE", int.Parse(PedidoMestre.IdCliente.ToString()));
            // These three values are read from the row as Int32, although GetEntidade stored the
            // same columns on the entity as long.
            Cmd.AddParametro("@PPS_ID_ENDERECO_ENTREGA", UpB2BHelpers.GetValueAsInt(Row, "PS_ID_ENDERECO_ENTREGA"));
            Cmd.AddParametro("@PPS_ID_ENDERECO_COBRANCA", UpB2BHelpers.GetValueAsInt(Row, "PS_ID_ENDERECO_COBRANCA"));
            Cmd.AddParametro("@PPS_ESTADO_ATUAL_PD", UpB2BHelpers.GetValueAsInt(Row, "PS_ESTADO_ATUAL_PD"));
            Cmd.AddParametro("@PPS_TOTAL_PAGO", UpB2BHelpers.GetValueAsDecimal(Row, "PS_TOTAL_PAGO"));
            Cmd.AddParametro("@PPS_TOTAL_PAGO_IMPINCL", UpB2BHelpers.GetValueAsDecimal(Row, "PS_TOTAL_PAGO_IMPINCL"));
            Cmd.AddParametro("@PPS_TOTAL_PAGO_IMPEXCL", UpB2BHelpers.GetValueAsDecimal(Row, "PS_TOTAL_PAGO_IMPEXCL"));
            Cmd.AddParametro("@PPS_TOTAL_FRETE", UpB2BHelpers.GetValueAsDecimal(Row, "PS_TOTAL_FRETE"));
            Cmd.AddParametro("@PPS_TOTAL_FRETE_IMPINCL", UpB2BHelpers.GetValueAsDecimal(Row, "PS_TOTAL_FRETE_IMPINCL"));
            Cmd.AddParametro("@PPS_CHAVE_SEGURA", PedidoMestre.ChaveSegura, false, 32);
            Cmd.AddParametro("@PPS_PAGAMENTO", PedidoMestre.Pagamento, false, 255);
            Cmd.AddParametro("@PPS_TAXA_CONVERSAO", PedidoMestre.TaxaConversao);
            Cmd.AddParametro("@PPS_MODULO_PAGTO", PedidoMestre.ModuloPagto, false, 255);
            Cmd.AddParametro("@PPS_TOTAL_DESCONTOS", PedidoMestre.TotalDescontos);
            Cmd.AddParametro("@PPS_TOTAL_DESCONTOS_IMPINCL", PedidoMestre.TotalDescontosImpIncl);
            Cmd.AddParametro("@PPS_TOTAL_DESCONTOS_IMPEXCL", PedidoMestre.TotalDescontosImpExcl);
            Cmd.AddParametro("@PPS_TOTAL_PAGOREAL", PedidoMestre.TotalPagoReal);
            Cmd.AddParametro("@PPS_TOTAL_PRODUTOS", PedidoMestre.TotalProdutos);
            Cmd.AddParametro("@PPS_TOTAL_PRODUTOSWT", PedidoMestre.TotalProdutosWT);
            Cmd.AddParametro("@PPS_TOTAL_FRETE_IMPEXCL", PedidoMestre.TotalFreteImpExcl);
            Cmd.AddParametro("@PPS_ID_CART", int.Parse(PedidoMestre.IdCart.ToString()));
            Cmd.AddParametro("@PPS_ID_CURRENCY", int.Parse(PedidoMestre.IdCurrency.ToString()));
            Cmd.AddParametro("@PPS_ID_LANG", int.Parse(PedidoMestre.IdLang.ToString()));
            Cmd.AddParametro("@PPS_INVOICE_NUMBER", PedidoMestre.InvoiceNumber);
            Cmd.AddParametro("@PPS_INVOICE_DATE", UpB2BHelpers.ConvertStringDateToDate(PedidoMestre.InvoiceDate), 20);
            Cmd.AddParametro("@PPS_DELIVERY_NUMBER", PedidoMestre.DeliveryNumber);
            Cmd.AddParametro("@PPS_DELIVERY_DATE", UpB2BHelpers.ConvertStringDateToDate(PedidoMestre.DeliveryDate), 20);
            Cmd.AddParametro("@PPS_VALID", PedidoMestre.Valid);
            Cmd.AddParametro("@PPS_ID_SHOP_GROUP", PedidoMestre.IdShopGroup);
            Cmd.AddParametro("@PPS_DATA_CRIACAO", UpB2BHelpers.ConvertStringDateToDate(PedidoMestre.DataCriacao), 20);
            Cmd.AddParametro("@PPS_DATA_ATUALIZACAO", UpB2BHelpers.ConvertStringDateToDate(PedidoMestre.DataAtualizacao), 20);
            Cmd.AddParametro("@PPS_RECYCLABLE", PedidoMestre.Recyclable);
            Cmd.AddParametro("@PPS_GIFT", PedidoMestre.Gift);
            Cmd.AddParametro("@PPS_GIFT_MESSAGE", PedidoMestre.GiftMessage, false, 255);
            Cmd.AddParametro("@PPS_MOBILE_THEME", PedidoMestre.MobileTheme);
            Cmd.AddParametro("@PPS_CARRIER_TAX_RATE", PedidoMestre.CarrierTaxRate);
            Cmd.AddParametro("@PPS_TOTAL_WRAPPING", PedidoMestre.TotalWrapping);
            Cmd.AddParametro("@PPS_TOTAL_WRAPPING_TAXINCL", PedidoMestre.TotalWrappingTaxIncl);
            Cmd.AddParametro("@PPS_TOTAL_WRAPPING_TAXEXCL", PedidoMestre.TotalWrappingTaxExcl);
            Cmd.AddParametro("@PPS_SHIPPING_NUMBER", PedidoMestre.ShippingNumber, false, 255);
            Cmd.AddParametro("@PAPI_TOKEN", PedidoMestre.ApiToken, false, 255);
            // The raw HASH_BYTE column object is passed unconverted, typed VarNumeric with 255 as
            // its size argument; if the row lacks that column, the DataRow indexer throws
            // ArgumentException.
            Cmd.AddParametro("@PHASHBYTE_INTEGRACAO", Row["HASH_BYTE"], 255, ParameterDirection.Input, System.Data.DbType.VarNumeric);


            Cmd.ExecutaStoredProc();
        }

        /// <summary>
        /// Imports an order only when IgnoraPDIntegradoDraveLio returns 0; any other value,
        /// including the 1 returned when the lookup fails, skips the order and writes a warning log
        /// instead.
        /// </summary>
        protected override void RegistrarImportacao(CAD_MSSQL.Conexao DbConnection, UpApiPrestashop.UpPedidoMestre PedidoMestre)
        {
            // The lookup runs on the caller's connection before anything is written, so an order
            // for which it finds a code never reaches PRC_B2B_CONTROLA_INTEGRACAO_PED_MESTRE
            // through this method.
            int IgnoraPDIntegradoDraveLio = this.IgnoraPDIntegradoDraveLio(DbConnection, PedidoMestre);

            if (IgnoraPDIntegradoDraveLio == 0)
            {
                try
                {
                    // This is the same procedure RegistrarIntegracao calls, but here every value,
                    // including addresses, state and totals, comes from the entity, and no hash
                    // parameter is sent.
                    Comando Cmd = new Comando(DbConnection, "PRC_B2B_CONTROLA_INTEGRACAO_PED_MESTRE");
                    Cmd.AddParametro("@PCOD_EMP", _Parametros.CodEmpresa);
                    Cmd.AddParametro("@PCOD_DIV", _Parametros.CodFilial);
                    Cmd.AddParametro("@PID_LOJA", _Parametros.IdLoja);
                    Cmd.AddParametro("@PID_PEDIDO", PedidoMestre.Id);
                    Cmd.AddParametro("@PPS_REFERENCIA_PD", PedidoMestre.ReferenciaPD, false, 9);
                    Cmd.AddParametro("@PPS_ID_LOJA", PedidoMestre.IdLoja);
                    Cmd.AddParametro("@PPS_ID_TRANSPORTADORA", int.Parse(PedidoMestre.IdTransportadora.ToString()));
                    Cmd.AddParametro("@PPS_ID_CLIENTE", int.Parse(PedidoMestre.IdCliente.ToString()));
                    // The long address ids and state are narrowed through int.Parse of their
                    // string form; a value beyond Int32 range throws here and is rewrapped by the
                    // catch below.
                    Cmd.AddParametro("@PPS_ID_ENDERECO_ENTREGA", int.Parse(PedidoMestre.IdEnderecoEntrega.ToString()));
                    Cmd.AddParametro("@PPS_ID_ENDERECO_COBRANCA", int.Parse(PedidoMestre.IdEnderecoCobranca.ToString()));
                    Cmd.AddParametro("@PPS_ESTADO_ATUAL_PD", int.Parse(PedidoMestre.EstadoAtualPD.ToString()));
                    Cmd.AddParametro("@PPS_CHAVE_SEGURA", PedidoMestre.ChaveSegura, false, 32);
                    Cmd.AddParametro("@PPS_PAGAMENTO", PedidoMestre.Pagamento, false, 255);
                    Cmd.AddParametro("@PPS_TAXA_CONVERSAO", PedidoMestre.TaxaConversao);
                    Cmd.AddParametro("@PPS_MODULO_PAGTO", PedidoMestre.ModuloPagto, false, 255);
                    Cmd.AddParametro("@PPS_TOTAL_DESCONTOS", PedidoMestre.TotalDescontos);
                    Cmd.AddParametro("@PPS_TOTAL_DESCONTOS_IMPINCL", PedidoMestre.TotalDescontosImpIncl);
                    Cmd.AddParametro("@PPS_TOTAL_DESCONTOS_IMPEXCL", PedidoMestre.TotalDescontosImpExcl);
                    Cmd.AddParametro("@PPS_TOTAL_PAGO", PedidoMestre.TotalPago);
                    Cmd.AddParametro("@PPS_TOTAL_PAGO_IMPINCL", PedidoMestre.TotalPagoImpIncl);
                    Cmd.AddParametro("@PPS_TOTAL_PAGO_IMPEXCL", PedidoMestre.TotalPagoImpExcl);
                    Cmd.AddParametro("@PPS_TOTAL_PAGOREAL", PedidoMestre.TotalPagoReal);
                    Cmd.AddParametro("@PPS_TOTAL_PRODUTOS", PedidoMestre.TotalProdutos);
                    Cmd.AddParametro("@PPS_TOTAL_PRODUTOSWT", PedidoMestre.TotalProdutosWT);
                    Cmd.AddParametro("@PPS_TOTAL_FRETE", PedidoMestre.TotalFrete);
                    Cmd.AddParametro("@PPS_TOTAL_FRETE_IMPINCL", PedidoMestre.TotalFreteImpIncl);
                    Cmd.AddParametro("@PPS_TOTAL_FRETE_IMPEXCL", PedidoMestre.TotalFreteImpExcl);
                    Cmd.AddParametro("@PPS_ID_CART", int.Parse(PedidoMestre.IdCart.ToString()));
                    Cmd.AddParametro("@PPS_ID_CURRENCY", int.Parse(PedidoMestre.IdCurrency.ToString()));
                    Cmd.AddParametro("@PPS_ID_LANG", int.Parse(PedidoMestre.IdLang.ToString()));
                    Cmd.AddParametro("@PPS_INVOICE_NUMBER", PedidoMestre.InvoiceNumber);
                    Cmd.AddParametro("@PPS_INVOICE_DATE", UpB2BHelpers.ConvertStringDateToDate(PedidoMestre.InvoiceDate), 20);
                    Cmd.AddParametro("@PPS_DELIVERY_NUMBER", PedidoMestre.DeliveryNumber);
                    Cmd.AddParametro("@PPS_DELIVERY_DATE", UpB2BHelpers.ConvertStringDateToDate(PedidoMestre.DeliveryDate), 20);
                    Cmd.AddParametro("@PPS_VALID", PedidoMestre.Valid);
                    Cmd.AddParametro("@PPS_ID_SHOP_GROUP", PedidoMestre.IdShopGroup);
                    Cmd.AddParametro("@PPS_DATA_CRIACAO", UpB2BHelpers.ConvertStringDateToDate(PedidoMestre.DataCriacao), 20);
                    Cmd.AddParametro("@PPS_DATA_ATUALIZACAO", UpB2BHelpers.ConvertStringDateToDate(PedidoMestre.DataAtualizacao), 20);
                    Cmd.AddParametro("@PPS_RECYCLABLE", PedidoMestre.Recyclable);
                    Cmd.AddParametro("@PPS_GIFT", PedidoMestre.Gift);
                    Cmd.AddParametro("@PPS_GIFT_MESSAGE", PedidoMestre.GiftMessage, false, 255);
                    Cmd.AddParametro("@PPS_MOBILE_THEME", PedidoMestre.MobileTheme);
                    Cmd.AddParametro("@PPS_CARRIER_TAX_RATE", PedidoMestre.CarrierTaxRate);
                    Cmd.AddParametro("@PPS_TOTAL_WRAPPING", PedidoMestre.TotalWrapping);
                    Cmd.AddParametro("@PPS_TOTAL_WRAPPING_TAXINCL", PedidoMestre.TotalWrappingTaxIncl);
                    Cmd.AddParametro("@PPS_TOTAL_WRAPPING_TAXEXCL", PedidoMestre.TotalWrappingTaxExcl);
                    Cmd.AddParametro("@PPS_SHIPPING_NUMBER", PedidoMestre.ShippingNumber, false, 255);
                    Cmd.AddParametro("@PAPI_TOKEN", PedidoMestre.ApiToken, false, 255);

                    Cmd.ExecutaStoredProc();

                }
                catch (Exception x)
                {
                    // The new exception carries only the original message text, not the original
                    // exception itself.
                    throw new Exception("Erro ao importar Pedido Mestre. Msg. Orig.: " + x.Message);
                }
            }
            else
            {
                // The warning is a job log entry of TIPO "A" for _Parametros.IdJob. When the
                // lookup failed, the code quoted in the text is the 1 returned from its catch, not
                // a code read from the database.
                BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                log.ID_JOB = _Parametros.IdJob;
                log.ID_PDA = "";
                log.TEMPO_DURACAO = "0";
                log.TIPO = "A";
                log.TEXTO_LOG = "Alerta: ID Pedido " + PedidoMestre.Id.ToString() + " - Referência " + PedidoMestre.ReferenciaPD + " já se encontra integrado ao DraveLio, com o código " + IgnoraPDIntegradoDraveLio.ToString() + ". Importação cancelada!";
                log.Inserir();
            }            
       }


        /// <summary>
        /// Returns true when no other matching job is found and throws otherwise, so it never
        /// returns false. It searches AFVC_JOB for a job other than _Parametros.IdJob with the same
        /// branch and shop, TIPO_JOB 5 and STATUS_JOB 2, attached to the integration whose external
        /// dataset has TIPO_DATASETEXTERNO 5 and COMANDOEXECUCAO 'ApiPSPedidos'.
        /// </summary>
        public bool CheckIntegracaoPDEmExec()
        {
            string Txt;
            bool IntEmExec = false;
            Txt = "";

            try
            {
                // Opens its own Conexao, disposed by the using block, independent of the
                // connection passed to the overrides.
                using (Conexao Conn = new Conexao())
                {
                    // WITH(NOLOCK) lets the read of AFVC_JOB proceed without waiting on locks held
                    // by other transactions, which also means it can see uncommitted rows.
                    Comando cmdCheckIntegPD = new Comando(Conn, "SELECT ID_JOB, NOME, SITUACAO_JOB, STATUS_JOB, COD_DIV_INTEG, ID_LOJA_INTEG " +
                                                                 "FROM AFVC_JOB WITH(NOLOCK) WHERE COD_DIV_INTEG = @PCOD_DIV AND ID_LOJA_INTEG = @PID_LOJA " +
                                                                 "AND TIPO_JOB = 5 AND STATUS_JOB = 2 AND ID_JOB <> @PID_JOB AND ID_INTEGRACAO = (    " +
                                                                 "SELECT TOP 1 ID_INTEGRACAO FROM AFVC_PROCESSOINTEGRACAO    " +
                                                                 "WHERE ID_DATASETEXT = (        SELECT TOP 1 ID_DATASETEXT FROM AFVC_DATASETEXTERNO        " +
                                                                 "WHERE TIPO_DATASETEXTERNO = 5 AND COMANDOEXECUCAO = 'ApiPSPedidos'    ))");

                    cmdCheckIntegPD.AddParametro("@PCOD_DIV", this._Parametros.CodFilial);
                    cmdCheckIntegPD.AddParametro("@PID_LOJA", this._Parametros.IdLoja);
                    cmdCheckIntegPD.AddParametro("@PID_JOB", this._Parametros.IdJob);

                    DataSet dsCheckInteg = (DataSet)cmdCheckIntegPD.ExecutaQuery(ReturnType.DataSet);

                    // Only the first matching row is reported; with two matching jobs, for
                    // example, the message names just the one at Rows[0].
                    if (dsCheckInteg.Tables[0].Rows.Count > 0)
                    {
                        IntEmExec = false;
                        Txt = "Execução Interrompida! Já existe outra jobs de integração de pedidos B2B em execução. " +

                              " Id Job: " + dsCheckInteg.Tables[0].Rows[0]["ID_JOB"].ToString() +
                              "  Descrição: " + dsCheckInteg.Tables[0].Rows[0]["NOME"].ToString() +
                              "  Filial: " + dsCheckInteg.Tables[0].Rows[0]["COD_DIV_INTEG"].ToString() +
                              "  ID Loja: " + dsCheckInteg.Tables[0].Rows[0]["ID_LOJA_INTEG"].ToString();

                        throw new System.Exception(Txt);
                    }
                    else
                    {                        
                        IntEmExec = true;
                    }

                    Txt = "";
                }
            }
            catch(System.Exception ex)
            {
                // Every failure, including the one thrown above for a matching job, is rethrown as
                // a plain Exception with the same message, so a connection or SQL error reaches
                // the caller in the same form as a detected concurrent job.
                IntEmExec = false;
                throw new System.Exception(ex.Message);
            }

            return IntEmExec;
        }

        /// <summary>
        /// Calls PRC_B2B_UPDATE_STATUSPED_AFT_IMPORT for this company, branch and shop on its own
        /// connection, passing IdStatusBefImportPD as the search status and IdStatusAftImportPD as
        /// the update status. Failures are rethrown with the message prefixed by "Atualizar Status
        /// - ".
        /// </summary>
        public void ProcessaStatusPedAftImport()
        {
            try
            {
                using (Conexao DbConnection = new Conexao())
                {
                    Comando Cmd = new Comando(DbConnection, "PRC_B2B_UPDATE_STATUSPED_AFT_IMPORT");
                    Cmd.AddParametro("@PCOD_EMP", this._Parametros.CodEmpresa);
                    Cmd.AddParametro("@PCOD_DIV", this._Parametros.CodFilial);
                    Cmd.AddParametro("@PID_LOJA", this._Parametros.IdLoja);
                    Cmd.AddParametro("@PSTATUS_PESQ_PDS", this._Parametros.IdStatusBefImportPD);
                    Cmd.AddParametro("@PSTATUS_UPDATE_PDS", this._Parametros.IdStatusAftImportPD);
                                        
                    Cmd.ExecutaStoredProc();
                }
            }
            catch (System.Exception ex)
            {
                 throw new System.Exception("Atualizar Status - " + ex.Message);
            }            
        }

        /// <summary>
        /// Returns the COD_PED of the first row in B2B_PRESTASHOP_INTEGRACAO_PED_MESTRE that
        /// matches company, branch, shop, order id and reference, has UP_STATUS_INTEGRACAO 'I', and
        /// joins to PV_PEDIDO_B2B on company, branch and shop; ISNULL turns no match into 0. Any
        /// exception, including an InvalidCastException when the scalar is not a boxed Int32, is
        /// logged as a TIPO "E" job entry and answered with 1.
        /// </summary>
        private int IgnoraPDIntegradoDraveLio(Conexao DbConnection, UpApiPrestashop.UpPedidoMestre PedidoMestre)
        {
            int valor = 0;

            try
            {               
                Comando sqlCmd = new Comando(DbConnection, "SELECT ISNULL((SELECT TOP 1 COD_PED FROM B2B_PRESTASHOP_INTEGRACAO_PED_MESTRE B2B "+
                 "INNER JOIN PV_PEDIDO_B2B PD ON(B2B.COD_EMP = PD.COD_EMP AND B2B.COD_DIV = PD.COD_DIV AND B2B.ID_LOJA = PD.ID_LOJA) "+
                 "WHERE B2B.COD_EMP = @PCOD_EMP AND B2B.COD_DIV = @PCOD_FILIAL AND B2B.ID_LOJA = @PID_LOJA AND B2B.ID_PEDIDO = @PID_PEDIDO "+
                 "AND B2B.PS_REFERENCIA_PD = @PREFERENCIA_PD AND B2B.UP_STATUS_INTEGRACAO = 'I'), 0) 'PEDIDO'");

                sqlCmd.AddParametro("@PCOD_EMP", this._Parametros.CodEmpresa);
                sqlCmd.AddParametro("@PCOD_FILIAL", this._Parametros.CodFilial);
                sqlCmd.AddParametro("@PID_LOJA", this._Parametros.IdLoja);
                sqlCmd.AddParametro("@PID_PEDIDO", PedidoMestre.Id);
                sqlCmd.AddParametro("@PREFERENCIA_PD", PedidoMestre.ReferenciaPD, 9);

                valor = (int)sqlCmd.ExecutaExecuteScalar();                                    
            }
            catch (System.Exception ex)
            {
                BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                log.ID_JOB = _Parametros.IdJob;
                log.ID_PDA = "";
                log.TEMPO_DURACAO = "0";
                log.TEXTO_LOG = "Erro IgnoraPDIntegradoDraveLio: " + ex.Message;
                log.TIPO = "E";
                log.Inserir();

                return 1;
            }

            return valor;
        }
    }
}
