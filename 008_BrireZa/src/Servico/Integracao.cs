/*
 * Loads one integration definition from the database and runs it as a step of a scheduled job. The
 * constructor reads the definition through the stored procedure PRC_AFVC_GETINTEGRACAO into
 * private fields. Executar then reads those fields: it switches first on the external dataset type
 * and then on the command string, and calls the matching integrator library. Every run writes a
 * start entry and an end entry to JobLog. Any exception becomes an error entry instead, and the
 * job's next run is scheduled in both cases. The object must be built with the constructor before
 * Executar is called, because nothing else fills the fields that Executar depends on.
 */
using System;
using CAD_MSSQL;
using CSB;
using Integrador_IfoodShop;
using BrireZa;
using BrireZa.Sistema;
using System.Data;
using Integrador_ZaldaLor;
using Integrador_Fenrevan.basicParameters;
using Integrador_TrayEComm.WS;
using Integrador_TrayAPI;
using Integrador_TrayAPI.Model;
using Integrador_Franquias;
using Integrador_WooCommerce;
using Integrador_WooCommerce.Integradores;
using Integrador_WooCommerce.Processadores;
using Integrador_Fenrevan;
using Integrador_Galneno;
using Integracao_IfoodMercado;

namespace BrireZa.Servico
{
    /// <summary>
    /// One instance describes one integration row. The constructor fills its fields and Executar
    /// reads them, so the properties matter only when set before Executar runs. No shown code
    /// changes the fields after the constructor returns.
    /// </summary>
    public class Integracao
    {
        private int _ID_INTEGRACAO;
        private string _NOME;
        private DateTime _DT_CRIACAO;
        private DateTime _DT_ALTERACAO;
        private int _TIPO_EXEC;
        private int _ID_DATASETSQL;
        private string _DSQL_NOME;
        private string _TABLE_NAME;
        private int _ID_DATASETEXT;
        private string _DEXT_NOME;
        /// <summary>
        /// Chooses the outer branch in Executar by comparing it with the integer values of
        /// tipoDatasetExterno. A value with no matching case runs no integrator, but the run still
        /// logs start and end as success.
        /// </summary>
        private int _TIPO_DATASETEXTERNO;
        /// <summary>
        /// Chooses the operation inside a dataset-type branch through exact, case-sensitive string
        /// matches such as "ApiPSProdutos" or "stock". An unmatched string runs nothing, yet the
        /// run is still logged as a success.
        /// </summary>
        private string _COMANDOEXECUCAO;
        /// <summary>
        /// Only appears in log text in the shown code. It is the label in the start and end
        /// entries, and in the "ApiPSEnderecosCli" partial logs.
        /// </summary>
        private string _PARAMETROADICIONAL;
        /// <summary>
        /// Built with the constant 1 in the constructor. Executar reads only ID_AUTENTICACAO_CLI
        /// from it, and only in the "fWSCadastraProdutoSimples" branch.
        /// </summary>
        private PDAsConfig _PDAConf;

        public int ID_INTEGRACAO
        {
            get { return _ID_INTEGRACAO; }
            set { _ID_INTEGRACAO = value; }
        }

        public string NOME
        {
            get { return _NOME; }
            set { _NOME = value; }
        }

        /// <summary>
        /// Has no setter, so the value read by the constructor from column 2 cannot be changed from
        /// outside.
        /// </summary>
        public DateTime DT_CRIACAO
        {
            get { return _DT_CRIACAO; }
        }

        public DateTime DT_ALTERACAO
        {
            get { return _DT_ALTERACAO; }
            set { _DT_ALTERACAO = value; }
        }

        public int TIPO_EXEC
        {
            get { return _TIPO_EXEC; }
            set { _TIPO_EXEC = value; }
        }

        public int ID_DATASETSQL
        {
            get { return _ID_DATASETSQL; }
            set { _ID_DATASETSQL = value; }
        }

        public string DSQL_NOME
        {
            get { return _DSQL_NOME; }
            set { _DSQL_NOME = value; }
        }

        public string TABLE_NAME
        {
            get { return _TABLE_NAME; }
            set { _TABLE_NAME = value; }
        }

        public int ID_DATASETEXT
        {
            get { return _ID_DATASETEXT; }
            set { _ID_DATASETEXT = value; }
        }

        public string DEXT_NOME
        {
            get { return _DEXT_NOME; }
            set { _DEXT_NOME = value; }
        }
        public int TIPO_DATASETEXTERNO
        {
            get { return _TIPO_DATASETEXTERNO; }
            set { _TIPO_DATASETEXTERNO = value; }
        }

        public string COMANDOEXECUCAO
        {
            get { return _COMANDOEXECUCAO; }
            set { _COMANDOEXECUCAO = value; }
        }

        public string PARAMETROADICIONAL
        {
            get { return _PARAMETROADICIONAL; }
            set { _PARAMETROADICIONAL = value; }
        }

        /// <summary>
        /// Reads the first row returned for ID_INTEGRACAO and maps its columns by position, 0
        /// through 12, onto the fields. The column order of the procedure result must match these
        /// indexes, or values land in the wrong fields or the casts fail. ID_JOB is used only to
        /// tag the error entry if mapping fails. The connection is disposed by the using block on
        /// every path.
        /// </summary>
        public Integracao(int ID_JOB, int ID_INTEGRACAO)
        {
            // Built before the database read, so this configuration exists even if the row mapping
            // later fails.
            _PDAConf = new PDAsConfig(1);
            using (Conexao conn = new Conexao())
            {
                Comando cmd = new Comando(conn, "PRC_AFVC_GETINTEGRACAO");
                cmd.AddParametro("@PID_INTEGRACAO", ID_INTEGRACAO);
                // The reader is closed by hand on both exits below, since it is not inside its own
                // using block.
                IDataReader reader = (IDataReader)cmd.ExecutaStoredProc(ReturnType.DataReader);

                // With no row, the reader is closed and the exception leaves the constructor, so
                // the caller never receives an instance. This throw sits outside the try below, so
                // it is not turned into a JobLog entry here.
                if (!reader.Read())
                {
                    reader.Close();
                    throw new Exception("Processo Integração não encontrado.");
                }

                // If any conversion or cast throws, the fields assigned before it keep their
                // values and the rest keep their defaults (0, null, or DateTime.MinValue). The
                // constructor then returns normally after logging.
                try
                {
                    // Each cast must match the type that Converter.DataReaderToVar returns for the
                    // given DbType. A mismatch throws and lands in the catch below.
                    this._ID_INTEGRACAO = (int)Converter.DataReaderToVar(reader, 0, System.Data.DbType.Int32);
                    this._NOME = (string)Converter.DataReaderToVar(reader, 1, System.Data.DbType.String);
                    this._DT_CRIACAO = (DateTime)Converter.DataReaderToVar(reader, 2, System.Data.DbType.DateTime);
                    this._DT_ALTERACAO = (DateTime)Converter.DataReaderToVar(reader, 3, System.Data.DbType.DateTime);
                    this._TIPO_EXEC = (int)Converter.DataReaderToVar(reader, 4, System.Data.DbType.Int32);
                    this._ID_DATASETSQL = (int)Converter.DataReaderToVar(reader, 5, System.Data.DbType.Int32);
                    this._DSQL_NOME = (string)Converter.DataReaderToVar(reader, 6, System.Data.DbType.String);
                    this._TABLE_NAME = (string)Converter.DataReaderToVar(reader, 7, System.Data.DbType.String);
                    this._ID_DATASETEXT = (int)Converter.DataReaderToVar(reader, 8, System.Data.DbType.Int32);
                    this._DEXT_NOME = (string)Converter.DataReaderToVar(reader, 9, System.Data.DbType.String);
                    this._TIPO_DATASETEXTERNO = (int)Converter.DataReaderToVar(reader, 10, System.Data.DbType.Int32);
                    this._COMANDOEXECUCAO = (string)Converter.DataReaderToVar(reader, 11, System.Data.DbType.String);
                    this._PARAMETROADICIONAL = (string)Converter.DataReaderToVar(reader, 12, System.Data.DbType.String);
                    // Closes the reader once all thirteen columns have been read, while the using
                    // block is still open.
                    if (!reader.IsClosed)
                    {
                        reader.Close();
                    }
                }
                catch (Exception exp)
                {
                    // Writes an error entry ("E") for the job with duration "0" and ID_PDA "0".
                    // The exception is not rethrown, so construction succeeds with the fields only
                    // partly filled.
                    JobLog log = new JobLog();
                    log.ID_JOB = ID_JOB;
                    log.TEXTO_LOG = "Erro : Erro ao iniciar Integracao. Msg.Orig.: " + exp.Message.ToString();
                    log.TEMPO_DURACAO = "0";
                    log.ID_PDA = "0";
                    log.TIPO = "E";
                    log.Inserir();
                }
            }
        }

        /// <summary>
        /// Runs the loaded integration for a job and then asks the job to schedule its next run for
        /// ID_AGENDAMENTO. The whole body is inside one try. An exception in any integrator skips
        /// the success end entry, writes an error entry instead, and still calls setNextRun. A job
        /// is rescheduled whether the integration succeeded or not, as long as the logging in the
        /// catch does not itself throw.
        /// </summary>
        public void Executar(Jobs job, int ID_AGENDAMENTO)
        {
            try
            {
                // Taken once at the start. It is reused by the end entry, so the logged duration
                // covers the whole dispatch, including any partial steps.
                DateTime DT_INI = DateTime.Now;
                DateTime DT_PARC;

                // The start entry has duration "0" and type "S". Its text joins the command, the
                // additional parameter and the start time formatted as dd/MM/yy HH:mm:ss.
                JobLog logIni = new JobLog();
                logIni.ID_JOB = job.ID_JOB;
                logIni.TEXTO_LOG = "SUCESSO - Início de Execução do Comando " + _COMANDOEXECUCAO + " - " + _PARAMETROADICIONAL + ". Início: " + DT_INI.ToString("dd/MM/yy HH:mm:ss");
                logIni.TEMPO_DURACAO = "0";
                logIni.ID_PDA = null;
                logIni.TIPO = "S";
                logIni.Inserir();

                // Only one branch runs per call. Branches that check a precondition (an active
                // e-commerce config or a minimum SQL version) write their own entry when it fails,
                // and then fall through to the normal success end entry.
                switch (_TIPO_DATASETEXTERNO)
                {
                    case (int)tipoDatasetExterno.Ecommerce:
                        // The configuration is loaded from the job's COD_DIV_INTEG, and the same
                        // object is passed to every call in this branch.
                        ECommConfig econf = new ECommConfig(1, job.COD_DIV_INTEG);
                        // Only the exact value "S" enables the e-commerce commands. Any other
                        // value, including null, takes the error-log path.
                        if (econf.ATIVO == "S")
                        {
                            switch (_COMANDOEXECUCAO)
                            {
                                case "fWSCadastraCategoria":
                                    WSCadastraCategoria.IntegraCategSite(job.ID_JOB, 1, job.COD_DIV_INTEG, econf);
                                    break;
                                case "fWSCadastraProdutoSimples":
                                    // Products are registered first and then linked to categories,
                                    // so the link step runs against products from this run.
                                    WSCadProdutoSimples.CadProdutoSimples(job.ID_JOB, 1, job.COD_DIV_INTEG, econf);
                                    WSRelacCategProds.ExecRelacCategProds(job.ID_JOB, 1, job.COD_DIV_INTEG, econf);
                                    // The extra price update runs only when the authentication ID
                                    // equals one of these two exact strings. For every other
                                    // client, this command does no price update.
                                    if (_PDAConf.ID_AUTENTICACAO_CLI == "01999103" || _PDAConf.ID_AUTENTICACAO_CLI == "00758979")
                                        WSAtualizaPrecoProduto.AtuPrecoProdutos(job.ID_JOB, 1, job.COD_DIV_INTEG, econf);
                                    break;

                                case "fWSAtualizaEstoqueProduto":
                                    // Runs three updates in sequence: stock, then price, then
                                    // availability. An exception in one stops the later ones and
                                    // goes to the outer catch.
                                    WSAtualizaEstoqueProduto.AtuEstoqProd(job.ID_JOB, 1, job.COD_DIV_INTEG, econf);
                                    WSAtualizaPrecoProduto.AtuPrecoProdutos(job.ID_JOB, 1, job.COD_DIV_INTEG, econf);
                                    WSAtualizaProdutoDisponivel.AtuDisponibilidadeProd(job.ID_JOB, 1, job.COD_DIV_INTEG, econf);
                                    break;

                                case "fWSImportaPedidos":
                                    // Customers are imported before orders. This is the only
                                    // e-commerce call that also receives this integration's ID.
                                    WSImportaClientes.ImportaClientes(job.ID_JOB, 1, job.COD_DIV_INTEG, econf);
                                    WSImportaPedidos.ImportaPedidos(job.ID_JOB, 1, job.COD_DIV_INTEG, econf, _ID_INTEGRACAO);
                                    break;
                                case "fWSCadastraNotaFiscalPedido":
                                    WSCadastraNotaFiscalPedido.ConsExportNFPed(job.ID_JOB, 1, job.COD_DIV_INTEG, econf);
                                    break;
                            }
                        }
                        else
                        {
                            // The type is "E" here. Execution still continues to the success end
                            // entry and to setNextRun.
                            JobLog log = new JobLog();
                            log.ID_JOB = job.ID_JOB;
                            log.TEXTO_LOG = "Erro - Parâmetros de Configuração de E-Commerce Tray está Inativo. Operação não executada! ";
                            log.TEMPO_DURACAO = "0";
                            log.ID_PDA = null;
                            log.TIPO = "E";
                            log.Inserir();
                        }
                        break;
                    case (int)tipoDatasetExterno.B2B_UP:
                        // This whole branch is skipped unless the database reports SQL Server 2008
                        // or later. CheckSQLVersionEnable returns false on any error, which skips
                        // it too.
                        if (CheckSQLVersionEnable(job.ID_JOB, SQLVersions.SQLServer2008))
                        {
                            // One UpB2B instance serves the whole command. It is built from the
                            // job's division, store and job ID, so combined commands share it
                            // across their steps.
                            UpIntegracaoB2B.UpB2B upB2B = new UpIntegracaoB2B.UpB2B(1, job.COD_DIV_INTEG, job.ID_LOJA_INTEG, job.ID_JOB);

                            switch (_COMANDOEXECUCAO)
                            {
                                case "ApiPSIntegracaoTotal":
                                    upB2B.Integrar();
                                    break;
                                case "ApiPSCategoria":
                                    upB2B.IntegrarCategorias();
                                    break;
                                case "ApiPSMarcas":
                                    upB2B.IntegrarMarcas();
                                    break;
                                case "ApiPSProdutos":
                                    upB2B.IntegrarProdutos();
                                    break;
                                case "ApiPSEstoques":
                                    upB2B.IntegrarEstoques();
                                    break;
                                // Runs categories, brands, products and stocks in that order. Each
                                // step sets a new DT_PARC, so each start/end pair of entries times
                                // only that step. For example, a step that starts at 10:00:00 and
                                // ends at 10:00:45 logs duration "45".
                                case "ApiPSProdutosCompleto":
                                    DT_PARC = DateTime.Now;
                                    LogExecParc(job.ID_JOB, "ApiPSCategoria", "CATEGORIA", DT_PARC);
                                    upB2B.IntegrarCategorias();
                                    LogExecParc(job.ID_JOB, "ApiPSCategoria", "CATEGORIA", DT_PARC, DateTime.Now);

                                    DT_PARC = DateTime.Now;
                                    LogExecParc(job.ID_JOB, "ApiPSMarcas", "MARCAS", DT_PARC);
                                    upB2B.IntegrarMarcas();
                                    LogExecParc(job.ID_JOB, "ApiPSMarcas", "MARCAS", DT_PARC, DateTime.Now);

                                    DT_PARC = DateTime.Now;
                                    LogExecParc(job.ID_JOB, "ApiPSProdutos", "PRODUTOS", DT_PARC);
                                    upB2B.IntegrarProdutos();
                                    LogExecParc(job.ID_JOB, "ApiPSProdutos", "PRODUTOS", DT_PARC, DateTime.Now);

                                    DT_PARC = DateTime.Now;
                                    LogExecParc(job.ID_JOB, "ApiPSEstoques", "ESTOQUES", DT_PARC);
                                    upB2B.IntegrarEstoques();
                                    LogExecParc(job.ID_JOB, "ApiPSEstoques", "ESTOQUES", DT_PARC, DateTime.Now);
                                    break;
                                case "ApiPSPaises":
                                    upB2B.ImportarPaises();
                                    break;
                                case "ApiPSEstados":
                                    upB2B.ImportarEstados();
                                    break;
                                case "ApiPSClientes":
                                    upB2B.IntegrarClientes();
                                    break;
                                // Runs addresses and then clients. Both pairs of partial entries
                                // use the job's own command and parameter as labels, so the two
                                // steps look alike in the log and can only be told apart by their
                                // times.
                                case "ApiPSEnderecosCli":
                                    DT_PARC = DateTime.Now;
                                    LogExecParc(job.ID_JOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, DT_PARC);
                                    upB2B.IntegrarEnderecos();
                                    LogExecParc(job.ID_JOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, DT_PARC, DateTime.Now);

                                    DT_PARC = DateTime.Now;
                                    LogExecParc(job.ID_JOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, DT_PARC);
                                    upB2B.IntegrarClientes();
                                    LogExecParc(job.ID_JOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, DT_PARC, DateTime.Now);
                                    break;
                                // Runs countries, states, clients, addresses, and then clients a
                                // second time. The clients step runs once before the addresses
                                // step and once after it.
                                case "ApiPSClientesCompleto":
                                    DT_PARC = DateTime.Now;
                                    LogExecParc(job.ID_JOB, "ApiPSPaises", "PAISES", DT_PARC);
                                    upB2B.ImportarPaises();
                                    LogExecParc(job.ID_JOB, "ApiPSPaises", "PAISES", DT_PARC, DateTime.Now);

                                    DT_PARC = DateTime.Now;
                                    LogExecParc(job.ID_JOB, "ApiPSEstados", "ESTADOS", DT_PARC);
                                    upB2B.ImportarEstados();
                                    LogExecParc(job.ID_JOB, "ApiPSEstados", "ESTADOS", DT_PARC, DateTime.Now);

                                    DT_PARC = DateTime.Now;
                                    LogExecParc(job.ID_JOB, "ApiPSClientes", "CLIENTES", DT_PARC);
                                    upB2B.IntegrarClientes();
                                    LogExecParc(job.ID_JOB, "ApiPSClientes", "CLIENTES", DT_PARC, DateTime.Now);

                                    DT_PARC = DateTime.Now;
                                    LogExecParc(job.ID_JOB, "ApiPSEnderecosCli", "ENDERECOSCLI", DT_PARC);
                                    upB2B.IntegrarEnderecos();
                                    LogExecParc(job.ID_JOB, "ApiPSEnderecosCli", "ENDERECOSCLI", DT_PARC, DateTime.Now);

                                    DT_PARC = DateTime.Now;
                                    LogExecParc(job.ID_JOB, "ApiPSClientes", "CLIENTES", DT_PARC);
                                    upB2B.IntegrarClientes();
                                    LogExecParc(job.ID_JOB, "ApiPSClientes", "CLIENTES", DT_PARC, DateTime.Now);
                                    break;
                                case "ApiPSGrupos":
                                    upB2B.IntegrarGrupos();
                                    break;
                                case "ApiPSPrecos":
                                    upB2B.IntegrarPrecos();
                                    break;
                                // Runs groups, clients and prices in that order. Each step has its
                                // own partial log pair.
                                case "ApiPSPrecosCompleto":
                                    DT_PARC = DateTime.Now;
                                    LogExecParc(job.ID_JOB, "ApiPSGrupos", "GRUPOS", DT_PARC);
                                    upB2B.IntegrarGrupos();
                                    LogExecParc(job.ID_JOB, "ApiPSGrupos", "GRUPOS", DT_PARC, DateTime.Now);

                                    DT_PARC = DateTime.Now;
                                    LogExecParc(job.ID_JOB, "ApiPSClientes", "CLIENTES", DT_PARC);
                                    upB2B.IntegrarClientes();
                                    LogExecParc(job.ID_JOB, "ApiPSClientes", "CLIENTES", DT_PARC, DateTime.Now);

                                    DT_PARC = DateTime.Now;
                                    LogExecParc(job.ID_JOB, "ApiPSPrecos", "PRECOS", DT_PARC);
                                    upB2B.IntegrarPrecos();
                                    LogExecParc(job.ID_JOB, "ApiPSPrecos", "PRECOS", DT_PARC, DateTime.Now);
                                    break;
                                // Imports orders first and then updates their processing status,
                                // in the same run.
                                case "ApiPSPedidos":
                                    upB2B.ImportarPedidos();
                                    upB2B.IntegrarStatusProcPedidos();
                                    break;
                            }
                        }
                        else
                        {
                            // Uses the object-initializer form and the alert type "A".
                            // ToString("D") formats the enum as its number, so the text ends in
                            // "3" for SQLServer2008.
                            JobLog log = new JobLog()
                            {
                                ID_JOB = job.ID_JOB,
                                ID_PDA = null,
                                TIPO = "A",
                                TEMPO_DURACAO = "0",
                                TEXTO_LOG = "Alerta: Versão/Compatibilidade SQL Server não permite utilização deste Processo B2B. Versão Mínima " + SQLVersions.SQLServer2008.ToString("D"),
                            };
                            log.Inserir();
                        }
                        break;
                    // Has the same SQL Server 2008 precondition as the B2B branch, with its own
                    // alert text when the check fails.
                    case (int)tipoDatasetExterno.Woocomerce:
                        if (CheckSQLVersionEnable(job.ID_JOB, SQLVersions.SQLServer2008))
                        {
                            // Switches on the COMANDOEXECUCAO property, which returns the same
                            // field that the other branches read directly.
                            switch (COMANDOEXECUCAO)
                            {
                                case "ApiWooCategorias":
                                    Integrador_WooCommerce.Integradores.Categorias Categorias = new Integrador_WooCommerce.Integradores.Categorias(1, job.COD_DIV_INTEG);
                                    Categorias.ProcessaIntegracao();
                                    // Categories are processed a second time with a fresh
                                    // instance. Keep both calls if this branch is changed, because
                                    // the second pass runs on new state.
                                    Categorias = new Integrador_WooCommerce.Integradores.Categorias(1, job.COD_DIV_INTEG);
                                    Categorias.ProcessaIntegracao();
                                    break;
                                case "ApiWooProdutos":
                                    Integrador_WooCommerce.Integradores.Produtos Produtos = new Integrador_WooCommerce.Integradores.Produtos(1, job.COD_DIV_INTEG);
                                    Produtos.ProcessaIntegracao();
                                    break;
                                case "ApiWooEstoques":
                                    Integrador_WooCommerce.Integradores.Estoques Estoques = new Integrador_WooCommerce.Integradores.Estoques(1, job.COD_DIV_INTEG);
                                    Estoques.ProcessaIntegracao();
                                    break;
                                case "ApiWooPedidos":
                                    #region Integração de Pedidos
                                    // Orders are fetched first. Pending customers are then
                                    // processed, and pending orders are processed last, using the
                                    // job ID for their logs.
                                    Integrador_WooCommerce.Integradores.Pedidos Pedidos = new Integrador_WooCommerce.Integradores.Pedidos(1, job.COD_DIV_INTEG);
                                    Pedidos.ProcessaPedidos();

                                    //Integração de Clientes
                                    Integrador_WooCommerce.Processadores.UpCliente UpCliente = new Integrador_WooCommerce.Processadores.UpCliente(job.ID_JOB, 1, job.COD_DIV_INTEG);
                                    UpCliente.ExecProcClientesPend();

                                    Integrador_WooCommerce.Processadores.UpPedido UpPedido = new Integrador_WooCommerce.Processadores.UpPedido(job.ID_JOB, 1, job.COD_DIV_INTEG);
                                    UpPedido.ProcessaPedidosPendentes();
                                    #endregion
                                    break;
                                // Matches but does no work, so only the start and end entries are
                                // written for this command.
                                case "ApiWooStatus":
                                    break;
                            }
                        }
                        else
                        {
                            JobLog log = new JobLog()
                            {
                                ID_JOB = job.ID_JOB,
                                ID_PDA = null,
                                TIPO = "A",
                                TEMPO_DURACAO = "0",
                                TEXTO_LOG = "Alerta: Versão/Compatibilidade SQL Server não permite utilização deste Processo WooB2C. Versão Mínima " + SQLVersions.SQLServer2008.ToString("D"),
                            };
                            log.Inserir();
                        }
                        break;
                    // Has no SQL version check, unlike the B2B and WooCommerce branches.
                    case (int)tipoDatasetExterno.Tray_API:
                        switch (COMANDOEXECUCAO)
                        {
                            case "ApiTRCategorias":
                                // The division code is passed both to the constructor and to the
                                // method call, in the same way for categories and products.
                                Integrador_TrayAPI.Model.EnviaCadastros tCategorias = new Integrador_TrayAPI.Model.EnviaCadastros(1, job.COD_DIV_INTEG);
                                tCategorias.EnviaCategorias(1, job.COD_DIV_INTEG);
                                break;
                            case "ApiTRProdutos":
                                Integrador_TrayAPI.Model.EnviaCadastros tProdutos = new Integrador_TrayAPI.Model.EnviaCadastros(1, job.COD_DIV_INTEG);
                                tProdutos.EnviaProdutos(1, job.COD_DIV_INTEG);
                                break;
                            // Receives customers and orders in one call, using the same (1,
                            // division) pair as the sending commands.
                            case "ApiTRClientesPedidos":
                                Integrador_TrayAPI.Model.RecebeDados RecebeDados = new RecebeDados(1, job.COD_DIV_INTEG);
                                RecebeDados.RecebeClientePedido(1, job.COD_DIV_INTEG);
                                break;
                        }
                        break;
                    case (int)tipoDatasetExterno.IntegradorFranquias:
                        // Holds the decrypted database name of the current franchise division. It
                        // is reassigned on each row of the loop below.
                        string _divisao = "";
                        using (Conexao conn = new Conexao())
                        {
                            // Selects the distinct BD_BASE values of divisions marked FRANQUIA =
                            // 'S'. The chosen command then runs once per division, in the order
                            // the rows are returned. With no such division, nothing runs.
                            Comando cmd = new Comando(conn, "SELECT DISTINCT BD_BASE FROM TDIVISAO WHERE FRANQUIA = 'S'");
                            IDataReader reader = (IDataReader)cmd.ExecutaQuery(ReturnType.DataReader);
                            while (reader.Read())
                            {
                                // Each stored value is passed through Criptografia.CryptoSCVA with
                                // the arguments "D" and "U" before it is used as the target for
                                // the franchise calls.
                                _divisao = Criptografia.CryptoSCVA((string)Converter.DataReaderToVar(reader, "BD_BASE", System.Data.DbType.String), "D", "U");
                                // Divisions whose value comes back as an empty string are skipped,
                                // and the loop moves to the next row.
                                if (_divisao != "")
                                {
                                    switch (COMANDOEXECUCAO)
                                    {
                                        case "CadastroProduto":
                                            // A new CadastrosFRQ is created and disposed for each
                                            // division. The twelve steps run in a fixed order: the
                                            // supporting tables first, IntegraProduto eleventh,
                                            // and IntegraInfoNutri last.
                                            using (CadastrosFRQ franquia = new CadastrosFRQ())
                                            {
                                                franquia.IntegraClasse("cad", _divisao);
                                                franquia.IntegraClasseSIF("cad", _divisao);
                                                franquia.IntegraEmbalagem("cad", _divisao);
                                                franquia.IntegraFiscal("cad", _divisao);
                                                franquia.IntegraGrupo("cad", _divisao);
                                                franquia.IntegraLocal("cad", _divisao);
                                                franquia.IntegraMarca("cad", _divisao);
                                                franquia.IntegraSetorEstoque("cad", _divisao);
                                                franquia.IntegraTipo("cad", _divisao);
                                                franquia.IntegraUnidade("cad", _divisao);
                                                franquia.IntegraProduto("cad", _divisao);
                                                franquia.IntegraInfoNutri("cad", _divisao);
                                            }
                                            break;
                                        case "AlteraProduto":
                                            // Runs the same twelve steps in the same order as
                                            // CadastroProduto, with "alt" in place of "cad".
                                            using (CadastrosFRQ franquia = new CadastrosFRQ())
                                            {
                                                franquia.IntegraClasse("alt", _divisao);
                                                franquia.IntegraClasseSIF("alt", _divisao);
                                                franquia.IntegraEmbalagem("alt", _divisao);
                                                franquia.IntegraFiscal("alt", _divisao);
                                                franquia.IntegraGrupo("alt", _divisao);
                                                franquia.IntegraLocal("alt", _divisao);
                                                franquia.IntegraMarca("alt", _divisao);
                                                franquia.IntegraSetorEstoque("alt", _divisao);
                                                franquia.IntegraTipo("alt", _divisao);
                                                franquia.IntegraUnidade("alt", _divisao);
                                                franquia.IntegraProduto("alt", _divisao);
                                                franquia.IntegraInfoNutri("alt", _divisao);
                                            }
                                            break;
                                        case "CadastroPreco":
                                            // Calls only IntegraPreco, with "cad" here and "alt"
                                            // in AlteraPreco. A new instance is created for each
                                            // division.
                                            using (PrecosFRQ franquia = new PrecosFRQ())
                                            {
                                                franquia.IntegraPreco("cad", _divisao);
                                            }
                                            break;
                                        case "AlteraPreco":
                                            using (PrecosFRQ franquia = new PrecosFRQ())
                                            {
                                                franquia.IntegraPreco("alt", _divisao);
                                            }
                                            break;
                                        case "CadastroTributacao-Franquia":
                                            // Differs from the next case only in the last
                                            // argument, "franquia" versus "franqueadora". Unlike
                                            // the other franchise calls, it also receives the job
                                            // ID.
                                            using (TributacaoFRQ franquia = new TributacaoFRQ())
                                            {
                                                franquia.IntegraTributacao(job.ID_JOB, _divisao, "franquia");
                                            }
                                            break;
                                        case "CadastroTributacao-Franqueadora":
                                            using (TributacaoFRQ franquia = new TributacaoFRQ())
                                            {
                                                franquia.IntegraTributacao(job.ID_JOB, _divisao, "franqueadora");
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                        break;
                    // Each command creates its own RetornoAPI and communicationAPI. It blocks on
                    // the asynchronous getAPI call through .Result, so a fault in that task
                    // reaches the outer catch as an AggregateException, and its message is the one
                    // logged.
                    case (int)tipoDatasetExterno.Fenrevan:
                        switch (COMANDOEXECUCAO)
                        {
                            case "stock":
                                RetornoAPI stock = new RetornoAPI();

                                using (communicationAPI com = new communicationAPI())
                                {
                                    RetornoAPI stockRet = com.getAPI("STOCK", stock).Result;

                                    // The check reads the ok and msg of the RetornoAPI object
                                    // passed into getAPI, not the returned one. On failure, msg is
                                    // stored as an alert and execution carries on.
                                    if (!stock.ok)
                                    {
                                        JobLog log = new JobLog()
                                        {
                                            ID_JOB = job.ID_JOB,
                                            ID_PDA = null,
                                            TIPO = "A",
                                            TEMPO_DURACAO = "0",
                                            TEXTO_LOG = stock.msg,
                                        };
                                        log.Inserir();
                                    }
                                }
                                break;
                            case "voucher":
                                RetornoAPI voucher = new RetornoAPI();

                                using (communicationAPI com = new communicationAPI())
                                {
                                    RetornoAPI voucherRet = com.getAPI("VOUCHER", voucher).Result;

                                    if (!voucher.ok)
                                    {
                                        // Before the alert entry, this appends the message and the
                                        // job ID as one line to a text file on the local disk. A
                                        // failure to open that file throws and goes to the outer
                                        // catch.
                                        System.IO.StreamWriter file = new System.IO.StreamWriter(@"C:\logs\falha.txt", true);
                                        file.WriteLine(voucher.msg + " - " + job.ID_JOB.ToString());
                                        file.Flush();
                                        file.Close();

                                        JobLog log = new JobLog()
                                        {
                                            ID_JOB = job.ID_JOB,
                                            ID_PDA = null,
                                            TIPO = "A",
                                            TEMPO_DURACAO = "0",
                                            TEXTO_LOG = voucher.msg,
                                        };
                                        log.Inserir();
                                    }
                                }
                                break;
                            case "tracking":
                                RetornoAPI tracking = new RetornoAPI();

                                using (communicationAPI com = new communicationAPI())
                                {
                                    RetornoAPI trackingRet = com.getAPI("TRACKING", tracking).Result;

                                    if (!tracking.ok)
                                    {
                                        JobLog log = new JobLog()
                                        {
                                            ID_JOB = job.ID_JOB,
                                            ID_PDA = null,
                                            TIPO = "A",
                                            TEMPO_DURACAO = "0",
                                            TEXTO_LOG = tracking.msg,
                                        };
                                        log.Inserir();
                                    }
                                }
                                break;
                            case "price":
                                RetornoAPI price = new RetornoAPI();

                                using (communicationAPI com = new communicationAPI())
                                {
                                    RetornoAPI priceRet = com.getAPI("PRICE", price).Result;

                                    if (!price.ok)
                                    {
                                        JobLog log = new JobLog()
                                        {
                                            ID_JOB = job.ID_JOB,
                                            ID_PDA = null,
                                            TIPO = "A",
                                            TEMPO_DURACAO = "0",
                                            TEXTO_LOG = price.msg,
                                        };
                                        log.Inserir();
                                    }
                                }
                                break;
                            // An unknown command in this branch does nothing, the same as the
                            // other branches that have no default case.
                            default:
                                break;
                        }
                        break;

                    // Each command builds an IfShopComunicacao from the string given for it and
                    // calls Chamada. No result is checked here, so only exceptions are reported,
                    // through the outer catch.
                    case (int)tipoDatasetExterno.IfoodShop:
                        switch (COMANDOEXECUCAO)
                        {
                            case "Estoque":
                                IfShopComunicacao estoque = new IfShopComunicacao("EP_AFV_API_ESTOQUE");
                                estoque.Chamada();
                                break;
                            case "Precos":
                                IfShopComunicacao precos = new IfShopComunicacao("EP_AFV_API_PRECO");
                                precos.Chamada();
                                break;
                            case "Eventos":
                                IfShopComunicacao eventos = new IfShopComunicacao("EP_AFV_API_EVENTOS");
                                eventos.Chamada();
                                break;
                            case "Tracking":
                                IfShopComunicacao tracking = new IfShopComunicacao("EP_AFV_API_TRACKING");
                                tracking.Chamada();
                                break;
                        }
                        break;

                    // Each of the four commands builds ZaldaLorComunicacao from its own string and
                    // calls chamaMobile. All four handle a false retorno the same way as Empresa.
                    case (int)tipoDatasetExterno.ZaldaLor:
                        switch (COMANDOEXECUCAO)
                        {
                            case "Empresa":
                                ZaldaLorComunicacao upempresa = new ZaldaLorComunicacao("INSERE_EMPRESA");
                                RetornoUpEntrega empresaretorno = upempresa.chamaMobile();

                                // A failed ZaldaLor call is logged as an alert ("A"), not an
                                // error. The run continues and still ends with a success entry.
                                if (!empresaretorno.retorno)
                                {
                                    JobLog log = new JobLog();
                                    log.ID_JOB = job.ID_JOB;
                                    log.TEXTO_LOG = empresaretorno.mensRetorno;
                                    log.TEMPO_DURACAO = "0";
                                    log.ID_PDA = null;
                                    log.TIPO = "A";
                                    log.Inserir();
                                }
                                break;

                            case "Romaneio":
                                ZaldaLorComunicacao upromaneio = new ZaldaLorComunicacao("INSERE_ROMANEIO");
                                RetornoUpEntrega romaneioretorno = upromaneio.chamaMobile();

                                if (!romaneioretorno.retorno)
                                {
                                    JobLog log = new JobLog();
                                    log.ID_JOB = job.ID_JOB;
                                    log.TEXTO_LOG = romaneioretorno.mensRetorno;
                                    log.TEMPO_DURACAO = "0";
                                    log.ID_PDA = null;
                                    log.TIPO = "A";
                                    log.Inserir();
                                }
                                break;

                            case "Ocorrencia":
                                ZaldaLorComunicacao upOcorrencia = new ZaldaLorComunicacao("INSERE_OCORRENCIAS");
                                RetornoUpEntrega ocorrenciaretorno = upOcorrencia.chamaMobile();

                                if (!ocorrenciaretorno.retorno)
                                {
                                    JobLog log = new JobLog();
                                    log.ID_JOB = job.ID_JOB;
                                    log.TEXTO_LOG = ocorrenciaretorno.mensRetorno;
                                    log.TEMPO_DURACAO = "0";
                                    log.ID_PDA = null;
                                    log.TIPO = "A";
                                    log.Inserir();
                                }
                                break;

                            case "Paradas":
                                ZaldaLorComunicacao upParadas = new ZaldaLorComunicacao("INSERE_PARADAS");
                                RetornoUpEntrega paradasretorno = upParadas.chamaMobile();

                                if (!paradasretorno.retorno)
                                {
                                    JobLog log = new JobLog();
                                    log.ID_JOB = job.ID_JOB;
                                    log.TEXTO_LOG = paradasretorno.mensRetorno;
                                    log.TEMPO_DURACAO = "0";
                                    log.ID_PDA = null;
                                    log.TIPO = "A";
                                    log.Inserir();
                                }
                                break;
                        }
                        break;
                    // The two commands call different methods, SetEnviaProdutos and
                    // GetBuscaPedidos, on the same Metodos type. Any return value is not
                    // inspected.
                    case (int)tipoDatasetExterno.IfoodMercado:
                        switch (COMANDOEXECUCAO)
                        {
                            case "Estoque":
                                Integracao_IfoodMercado.Metodos produto = new Integracao_IfoodMercado.Metodos("EP_ENVIA_PRODUTO");
                                produto.SetEnviaProdutos();
                                break;
                            case "Pedidos":
                                Integracao_IfoodMercado.Metodos pedido = new Integracao_IfoodMercado.Metodos("EP_BUSCA_PEDIDO");
                                pedido.GetBuscaPedidos();
                                break;
                        }
                        break;

                    // Has a single command, "Vendas". Any other command string in this branch does
                    // nothing.
                    case (int)tipoDatasetExterno.Galneno:
                        switch (COMANDOEXECUCAO)
                        {
                            case "Vendas":
                                Integrador_Galneno.Metodos vendas = new Integrador_Galneno.Metodos("EP_ENVIA_VENDAS");
                                vendas.SetEnviaVendas();
                                break;
                        }
                        break;
                }

                // Reached only if no exception was thrown. This includes runs where a branch
                // logged an "E" or "A" entry and carried on.
                DateTime DT_FIM = DateTime.Now;

                JobLog logFim = new JobLog();
                logFim.ID_JOB = job.ID_JOB;
                logFim.TEXTO_LOG = "SUCESSO - Fim de Execução do Comando " + _COMANDOEXECUCAO + " - " + _PARAMETROADICIONAL + ". Inicio : " + DT_INI.ToString("dd/MM/yy HH:mm:ss") + " Fim : " + DT_FIM.ToString("dd/MM/yy HH:mm:ss");
                // Duration is the whole run in seconds, made from TotalSeconds as text. For
                // example, a start at 10:00:00 and an end at 10:01:30 gives "90". Fractions appear
                // with the current culture's decimal separator.
                logFim.TEMPO_DURACAO = (DT_FIM - DT_INI).TotalSeconds.ToString();
                logFim.ID_PDA = null;
                logFim.TIPO = "S";
                logFim.Inserir();
                // Runs only after the success end entry has been written.
                job.setNextRun(job.ID_JOB, ID_AGENDAMENTO);
            }
            catch (Exception ex)
            {
                // Records only the exception message under the "E" type. No end entry with a
                // duration is written for a failed run.
                JobLog log = new JobLog();
                log.ID_JOB = job.ID_JOB;
                log.TEXTO_LOG = "ERRO - Método .executar() do Comando " + _COMANDOEXECUCAO + " : " + ex.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
                // Schedules the next run even after a failure, so a failing integration keeps
                // being retried on its schedule.
                job.setNextRun(job.ID_JOB, ID_AGENDAMENTO);
            }

        }

        /// <summary>
        /// Writes the start entry of one step inside a combined command. The parameter named
        /// _PARAMETROADICIONAL hides the field, so the label passed in, such as "CATEGORIA", is
        /// what appears in the text.
        /// </summary>
        private void LogExecParc(int ID_JOB, string COMANDOEXECUCAO, string _PARAMETROADICIONAL, DateTime DT_INI)
        {
            JobLog LogIni = new JobLog();
            LogIni.ID_JOB = ID_JOB;
            LogIni.TEXTO_LOG = "SUCESSO - Início de Execução do Comando " + COMANDOEXECUCAO + " - " + _PARAMETROADICIONAL + ". Início: " + DT_INI.ToString("dd/MM/yy HH:mm:ss");
            LogIni.TEMPO_DURACAO = "0";
            LogIni.ID_PDA = null;
            LogIni.TIPO = "S";
            LogIni.Inserir();
        }

        /// <summary>
        /// Writes the end entry for a step. It must get the same DT_INI as the matching start call,
        /// so that the duration covers only that step.
        /// </summary>
        private void LogExecParc(int ID_JOB, string COMANDOEXECUCAO, string _PARAMETROADICIONAL, DateTime DT_INI, DateTime DT_FIM)
        {
            JobLog LogFim = new JobLog();
            LogFim.ID_JOB = ID_JOB;
            LogFim.TEXTO_LOG = "SUCESSO - Fim de Execução do Comando " + COMANDOEXECUCAO + " - " + _PARAMETROADICIONAL + ". Inicio : " + DT_INI.ToString("dd/MM/yy HH:mm:ss") + " Fim : " + DT_FIM.ToString("dd/MM/yy HH:mm:ss");
            // Seconds between the two times, as text. For example, a start at 10:00:00 and an end
            // at 10:00:12 gives "12".
            LogFim.TEMPO_DURACAO = (DT_FIM - DT_INI).TotalSeconds.ToString();
            LogFim.ID_PDA = null;
            LogFim.TIPO = "S";
            LogFim.Inserir();
        }

        /// <summary>
        /// Asks the database function FN_MINIMAL_SQL_VERSION whether the server meets the given
        /// minimum, and returns true only when it answers exactly "S". Any exception, such as a
        /// failed query or a non-string scalar, is logged as an error for the job and yields false.
        /// The caller then takes its alert path.
        /// </summary>
        public bool CheckSQLVersionEnable(int ID_JOB, SQLVersions SqlVersion)
        {
            // Starts as "N", so any path that does not set it returns false.
            string sucesso = "N";
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando cmd = new Comando(conn, "SELECT SUCESSO FROM FN_MINIMAL_SQL_VERSION(@PSQLVERS)");
                    // Sends the enum name, such as "SQLServer2008", not its number, in a parameter
                    // of size 20. The database function must recognise the name.
                    cmd.AddParametro("@PSQLVERS", SqlVersion.ToString(), 20);
                    sucesso = (string)cmd.ExecutaExecuteScalar();
                }
            }
            catch (Exception ex)
            {
                JobLog log = new JobLog()
                {
                    ID_JOB = ID_JOB,
                    ID_PDA = null,
                    TIPO = "E",
                    TEMPO_DURACAO = "0",
                    TEXTO_LOG = "Erro Checagem versão SQL. Msg. Orig.: " + ex.Message,
                };
                log.Inserir();
                sucesso = "N";
            }
            // The comparison is exact and case-sensitive, so a null result or "s" counts as not
            // enabled.
            return (sucesso == "S");
        }

        /// <summary>
        /// The values rise by release, from 1 to 8. The alert messages print them with
        /// ToString("D"), so SQLServer2008 shows as 3, while CheckSQLVersionEnable sends the name.
        /// </summary>
        public enum SQLVersions
        {
            SQLServer2000 = 1,
            SQLServer2005 = 2,
            SQLServer2008 = 3,
            SQLServer2008R2 = 4,
            SQLServer2012 = 5,
            SQLServer2014 = 6,
            SQLServer2016 = 7,
            SQLServer2017 = 8,
        }
    }
}
