/*
 * Runs a PrestaShop B2B integration for one company, branch and store. The constructor first reads
 * that store's API URL, token and order-status settings from B2B_PRESTASHOP_PARAMETROS. It then
 * connects to the API and builds one helper per entity, each given a copy of the same parameters
 * and the matching API endpoint. The public Integrar methods run the helpers' Integrar step over a
 * database connection, either all together through Integrar or one entity at a time.
 * ImportarPedidos pulls order statuses, headers, items and freights from the API, updates statuses
 * and hands pending orders to DraveLioIntegracaoPedido for conversion. Nearly every method catches
 * its own exceptions and writes them to the job log, so callers see failures mainly through that
 * log and the boolean results.
 */
using System;
using System.Collections.Generic;
using System.Data;
using UpApiPrestashop;
using CAD_MSSQL;
using UpIntegracaoDraveLio;
using DraveLio = UpIntegracaoDraveLio ;

namespace UpIntegracaoB2B
{
    /// <summary>
    /// Holds one store's parameters, API client and helpers for the lifetime of the object; working
    /// with another store means creating another instance.
    /// </summary>
    public class UpB2B
    {
        #region Struct
        /// <summary>
        /// Value type: each helper receives its own copy in the constructor, so later changes to
        /// _Parametros do not reach the helpers. LoadParameters fills it field by field, and any
        /// field it does not set keeps its default of 0 or null.
        /// </summary>
        public struct ShopParams {
            public int IdJob {get;set;}
            public int CodEmpresa {get;set;}
            public int CodFilial {get;set;}
            public int IdLoja {get;set;}
            public string ApiUrl {get;set;}
            public string ApiToken {get;set;}
            /// <summary>
            /// Status an order must currently have in PrestaShop to be picked up by
            /// ImportarPedidosMestre. A NULL column arrives as 0, and ImportarPedidos then refuses
            /// to import orders.
            /// </summary>
            public int IdStatusBefImportPD {get; set; }
            /// <summary>
            /// Checked here only for being nonzero; a 0 blocks order import just as a 0 in
            /// IdStatusBefImportPD does.
            /// </summary>
            public int IdStatusAftImportPD {get; set; }
        }
        #endregion Struct

        #region Variáveis Globais

        /// <summary>
        /// Must be loaded before ConnectToApi runs and before the helpers are built, because both
        /// read the URL and token from it.
        /// </summary>
        private ShopParams _Parametros;
        /// <summary>
        /// Connected API client whose entity endpoints (Categorias, Marcas and the rest) are passed
        /// to the helpers in the constructor.
        /// </summary>
        private UpPrestashop _Api;

        //Parametros
        private UpPaises _PaisesUp;
        private UpEstados _EstadosUp;
        private UpPedidoStatuses _StatusesPedidosUp;
        private UpPedidoMestres _PedidosMestreUp;
        private UpPedidoDetalhes _PedidoDetalhesUp;
        private UpPedidoFretes _PedidosFreteUp;
        private int _QtdLinguagens;

        private UpB2BCategorias _Categorias;
        private UpB2BMarcas _Marcas;
        private UpB2BProdutos _Produtos;
        private UpB2BEstoques _Estoques;
        private UpB2BClientes _Clientes;
        private UpB2BGrupos _Grupos;
        private UpB2BPaises _PaisesB2B;
        private UpB2BEstados _EstadosB2B;
        private UpB2BEnderecos _Enderecos;
        private UpB2BPrecos _Precos;
        private UpB2BPedidoStatus _StatusesPedidosB2B;
        private UpB2BPedidoMestres _PedidosMestreB2B;
        private UpB2BPedidoDetalhes _PedidosDetalheB2B;
        private UpB2BPedidoFretes _PedidosFreteB2B;
        private UpB2BStatusProcPedidos _StatusProcPedidos;
        #endregion


        #region Init And Auths
        /// <summary>
        /// Order matters: parameters first, then the connection, then the helpers. Any failure,
        /// including a refused connection, is only logged and no exception leaves the constructor.
        /// The object can therefore exist with null helpers, and later calls then fail inside their
        /// own try blocks and log the error.
        /// </summary>
        public UpB2B(int CodEmpresa, int CodFilial, int IdLoja, int IdJob)
        {
            try
            {
                LoadParameters(CodEmpresa, CodFilial, IdLoja, IdJob);
                if (ConnectToApi())
                {
                    _Categorias = new UpB2BCategorias(_Parametros, _Api.Categorias);
                    _Marcas = new UpB2BMarcas(_Parametros, _Api.Marcas);
                    _Produtos = new UpB2BProdutos(_Parametros, _Api.Produtos);
                    _Estoques = new UpB2BEstoques(_Parametros, _Api.Estoques);
                    _Clientes = new UpB2BClientes(_Parametros, _Api.Clientes);
                    _Grupos = new UpB2BGrupos(_Parametros, _Api.Grupos);
                    _PaisesB2B = new UpB2BPaises(_Parametros, _Api.Paises);
                    _EstadosB2B = new UpB2BEstados(_Parametros, _Api.Estados);
                    _Enderecos = new UpB2BEnderecos(_Parametros, _Api.Enderecos);
                    _Precos = new UpB2BPrecos(_Parametros, _Api.Precos);
                    _StatusesPedidosB2B = new UpB2BPedidoStatus(_Parametros, _Api.PedidoStatuses);
                    _PedidosMestreB2B = new UpB2BPedidoMestres(_Parametros, _Api.PedidoMestres);
                    _PedidosDetalheB2B = new UpB2BPedidoDetalhes(_Parametros, _Api.PedidoDetalhes);
                    _PedidosFreteB2B = new UpB2BPedidoFretes(_Parametros, _Api.PedidoFretes);
                    _StatusProcPedidos = new UpB2BStatusProcPedidos(_Parametros, _Api.StatusProcPedidos);
                    // These API clients are built directly from the stored URL and token instead
                    // of from the connected _Api client.
                    _PaisesUp = new UpPaises(_Parametros.ApiUrl, _Parametros.ApiToken, false);
                    _EstadosUp = new UpEstados(_Parametros.ApiUrl, _Parametros.ApiToken, false);
                    _StatusesPedidosUp = new UpPedidoStatuses(_Parametros.ApiUrl, _Parametros.ApiToken, false);
                    _PedidosMestreUp = new UpPedidoMestres(_Parametros.ApiUrl, _Parametros.ApiToken, false);
                    _PedidoDetalhesUp = new UpPedidoDetalhes(_Parametros.ApiUrl, _Parametros.ApiToken, false);
                    _PedidosFreteUp = new UpPedidoFretes(_Parametros.ApiUrl, _Parametros.ApiToken, false);
                }
                else
                    throw new Exception(string.Format("Erro ao conectar com a API do Prestashop: \n[URL: {0}] \nMensagem: {1}", _Parametros.ApiUrl, _Api.MensagemErro));
            }
            catch (Exception ex)
            {
                // IdJob may still be 0 here if LoadParameters failed or found no row, because it
                // is assigned only inside the row loop.
                BrireZa.Servico.JobLog jl = new BrireZa.Servico.JobLog {
                    ID_JOB = _Parametros.IdJob,
                    ID_PDA = "0",
                    TEMPO_DURACAO = "0",
                    TEXTO_LOG = "Erro: Inicialização de configuração PrestaShop B2B. Msg. Orig.: " + ex.Message,
                    TIPO = "E"
                };
                jl.Inserir();
            }
        }

        /// <summary>
        /// Ler os atributos especificos, para o tratamento dos dados
        /// </summary>
        private void LoadParameters(int Empresa, int Filial, int Loja, int IdJob) {
            DataSet ds = new DataSet();
            using(Conexao db = new Conexao())
            {
                try
                {
                    // ISNULL turns missing status IDs into 0, which ImportarPedidos reads as not
                    // configured. If several rows match, the loop overwrites the fields and the
                    // last row wins. If none match, every field keeps its default.
                    string query = "SELECT COD_EMP, COD_DIV, ID_LOJA, API_URL, API_TOKEN, ISNULL(ID_STATUS_BEF_IMPORT_PD, 0) ID_STATUS_BEF_IMPORT_PD, ISNULL(ID_STATUS_AFT_IMPORT_PD, 0) ID_STATUS_AFT_IMPORT_PD FROM B2B_PRESTASHOP_PARAMETROS WHERE COD_EMP = @EMPRESA AND COD_DIV = @FILIAL AND ID_LOJA = @LOJA";
                    Comando cmd = new Comando(db, query);
                    cmd.AddParametro("@EMPRESA", Empresa);
                    cmd.AddParametro("@FILIAL", Filial);
                    cmd.AddParametro("@LOJA", Loja);
                    ds = (DataSet)cmd.ExecutaQuery(CSB.ReturnType.DataSet);
                    foreach (DataRow linha in ds.Tables[0].Rows) {
                        // Stored inside the loop, so IdJob is only set when a parameter row
                        // exists.
                        _Parametros.IdJob = IdJob;
                        // int.Parse throws on a non-numeric value. The catch below rewraps the
                        // error with a [LoadParameters] prefix, and the constructor then logs it.
                        _Parametros.CodEmpresa = int.Parse(linha["COD_EMP"].ToString());
                        _Parametros.CodFilial = int.Parse(linha["COD_DIV"].ToString());
                        _Parametros.IdLoja = int.Parse(linha["ID_LOJA"].ToString());
                        _Parametros.ApiUrl = linha["API_URL"].ToString();
                        _Parametros.ApiToken = linha["API_TOKEN"].ToString();
                        _Parametros.IdStatusBefImportPD = int.Parse(linha["ID_STATUS_BEF_IMPORT_PD"].ToString());
                        _Parametros.IdStatusAftImportPD = int.Parse(linha["ID_STATUS_AFT_IMPORT_PD"].ToString());
                    }
                } catch(Exception e)
                {
                    throw new Exception(string.Format("[LoadParameters] Erro ao obter os parâmetros para o B2B. Msg. Orig.: {0}", e.Message));
                }
            }
        }
        #endregion

        /// <summary>
        /// Conectar com a Api
        /// </summary>
        private bool ConnectToApi()
        {
            try
            {
                // Returns the client's Conectado flag after Conectar. Any exception while creating
                // or connecting the client becomes false, and the constructor then throws with
                // _Api.MensagemErro in the message.
                _Api = new UpPrestashop();
                _Api.ApiUrl = _Parametros.ApiUrl;
                _Api.ApiToken = _Parametros.ApiToken;
                _Api.Conectar();
                return _Api.Conectado;
            }catch(Exception)
            {
                return false;
            }
        }
        //--------------------------------- INTEGRAÇÃO DE DADOS VIA DLL
        public bool Integrar()
        {
            // processo names the stage that was running when an exception occurred, so the single
            // catch can report which step failed.
            string processo = "";
            try
            {
                // All steps share this one connection and run in a fixed order. The first
                // exception skips every later step.
                using (Conexao db = new Conexao())
                {
                    Boolean st = false;
                    processo = "(Vazio)";
                    processo = "B2BDATA1_N1-Categorias ";
                    st = _Categorias.Integrar(db);
                    processo = "B2BDATA1_N1-Marcas";
                    st = _Marcas.Integrar(db);
                    processo = "B2BDATA1_N2-Produtos";
                    st = _Produtos.Integrar(db);
                    processo = "B2BDATA1_N3-Estoques";
                    st = _Estoques.Integrar(db);
                    processo = "B2BDATA2_N1-Clientes";
                    // Customers run three times in this sequence: here, again after countries,
                    // states and addresses, and again after groups.
                    st = this._Clientes.Integrar(db);
                    processo = "B2BDATA2_N2-Paises";
                    // Countries and states go through the API import helpers rather than an
                    // Integrar call, so these two steps do not use the shared connection.
                    st = this.ImportarPaises();
                    processo = "B2BDATA2_N3-Estados";
                    st = this.ImportarEstados();
                    processo = "B2BDATA2_N4-Endereços";
                    st = this._Enderecos.Integrar(db);
                    processo = "B2BDATA2_N1-Clientes";
                    st = this._Clientes.Integrar(db);
                    processo = "B2BDATA3_N1-Grupos";
                    st = _Grupos.Integrar(db);
                    processo = "B2BDATA3_N2-Clientes";
                    st = this._Clientes.Integrar(db);
                    processo = "B2BDATA3_N3-Preços";
                    st = this._Precos.Integrar(db);

                }
                // Returns true whether or not a step failed. A failure shows up only as the
                // job-log entry written in the catch below.
                return true;
            }
            catch(Exception e)
            {
                BrireZa.Servico.JobLog _log = new BrireZa.Servico.JobLog();
                _log.ID_JOB = this._Parametros.IdJob;
                _log.ID_PDA = "0";
                _log.TEMPO_DURACAO = "0";
                _log.TEXTO_LOG = string.Format("Erro ao executar Integração PrestaShop Total, para processo {0}. Msg. Orig.: {1}", processo, e.Message);
                _log.TIPO = "E";
                _log.Inserir();
                return true;
            }
        }
        /// <summary>
        /// Runs one helper on a fresh connection and returns that helper's result. An exception
        /// yields false plus an error entry in the job log. The other single-entity Integrar
        /// methods follow this same pattern.
        /// </summary>
        public bool IntegrarCategorias()
        {
            Boolean st = false;
            try
            {
                using (Conexao db = new Conexao())
                {
                    st = this._Categorias.Integrar(db);
                }
            } catch (Exception e)
            {
                st = false;
                BrireZa.Servico.JobLog _log = new BrireZa.Servico.JobLog();
                _log.ID_JOB = this._Parametros.IdJob;
                _log.ID_PDA = "0";
                _log.TEMPO_DURACAO = "0";
                _log.TEXTO_LOG = "Erro ao executar Integração PrestaShop B2B Categorias. Msg. Orig.: " + e.Message;
                _log.TIPO = "E";
                _log.Inserir();
            }
            return st;
        }
        /// <summary>
        /// Same pattern as IntegrarCategorias, applied to the brands helper.
        /// </summary>
        public bool IntegrarMarcas()
        {
            Boolean st = false;
            try
            {
                using (Conexao db = new Conexao())
                {
                    st = this._Marcas.Integrar(db);
                }
            } catch (Exception e)
            {
                st = false;
                BrireZa.Servico.JobLog _log = new BrireZa.Servico.JobLog();
                _log.ID_JOB = this._Parametros.IdJob;
                _log.ID_PDA = "0";
                _log.TEMPO_DURACAO = "0";
                _log.TEXTO_LOG = "Erro ao executar Integração PrestaShop B2B Marcas. Msg. Orig.: " + e.Message;
                _log.TIPO = "E";
                _log.Inserir();
            }
            return st;
        }
        /// <summary>
        /// Same pattern, applied to the products helper.
        /// </summary>
        public bool IntegrarProdutos()
        {
            Boolean st = false;
            try
            {
                using (Conexao db = new Conexao())
                {
                    st = this._Produtos.Integrar(db);
                }
            } catch (Exception e)
            {
                st = false;
                BrireZa.Servico.JobLog _log = new BrireZa.Servico.JobLog();
                _log.ID_JOB = this._Parametros.IdJob;
                _log.ID_PDA = "0";
                _log.TEMPO_DURACAO = "0";
                _log.TEXTO_LOG = "Erro ao executar Integração PrestaShop B2B Produtos. Msg. Orig.: " + e.Message;
                _log.TIPO = "E";
                _log.Inserir();
            }
            return st;
        }
        /// <summary>
        /// Same pattern, applied to the stock helper.
        /// </summary>
        public bool IntegrarEstoques()
        {
            Boolean st = false;
            try
            {
                using (Conexao db = new Conexao())
                {
                    st = this._Estoques.Integrar(db);
                }
            } catch (Exception e)
            {
                st = false;
                BrireZa.Servico.JobLog _log = new BrireZa.Servico.JobLog();
                _log.ID_JOB = this._Parametros.IdJob;
                _log.ID_PDA = "0";
                _log.TEMPO_DURACAO = "0";
                _log.TEXTO_LOG = "Erro ao executar Integração PrestaShop B2B Estoques. Msg. Orig.: " + e.Message;
                _log.TIPO = "E";
                _log.Inserir();
            }
            return st;
        }
        /// <summary>
        /// Unlike the other wrappers, this one then sends activation emails for pending logins,
        /// whether or not the customer step succeeded. The return value still reflects only the
        /// customer step.
        /// </summary>
        public bool IntegrarClientes()
        {
            Boolean st = false;
            try
            {
                using (Conexao db = new Conexao())
                {
                    st = this._Clientes.Integrar(db);
                }
            } catch (Exception e)
            {
                st = false;
                BrireZa.Servico.JobLog _log = new BrireZa.Servico.JobLog();
                _log.ID_JOB = this._Parametros.IdJob;
                _log.ID_PDA = "0";
                _log.TEMPO_DURACAO = "0";
                _log.TEXTO_LOG = "Erro ao executar Integração PrestaShop B2B Clientes. Msg. Orig.: " + e.Message;
                _log.TIPO = "E";
                _log.Inserir();
            }

            // Runs after the connection above has been disposed and has its own error handling, so
            // it cannot change st or throw out of this method.
            GetLoginsPendentesEmailAtivacao();

            return st;
        }

        /// <summary>
        /// Marks one login as having had its activation email sent. The login is keyed by company,
        /// branch, store, customer, contact and login taken from the pending row. It uses the
        /// caller's connection so that it joins the caller's open transaction.
        /// </summary>
        private void AtualizaFlagEmailAtivacao(Conexao db, DataRow linha) {
            Comando cmd;
            cmd = new Comando(db, "PRC_B2B_PRESTASHOP_UPDATE_FLAG_EMAIL_ATIV_LOGIN");
            cmd.AddParametro("@PCOD_EMP", UpB2BHelpers.GetValueAsInt(linha, "COD_EMP"));
            cmd.AddParametro("@PCOD_DIV", UpB2BHelpers.GetValueAsInt(linha, "COD_DIV"));
            cmd.AddParametro("@PID_LOJA", UpB2BHelpers.GetValueAsInt(linha, "ID_LOJA"));
            cmd.AddParametro("@PCOD_CLI", UpB2BHelpers.GetValueAsInt(linha, "COD_CLI"));
            cmd.AddParametro("@PCOD_CONTATO", UpB2BHelpers.GetValueAsInt(linha, "COD_CONTATO"));
            cmd.AddParametro("@PID_LOGIN", UpB2BHelpers.GetValueAsInt(linha, "ID_LOGIN"));
            cmd.AddParametro("@PFLAG_EMAIL_ATIV", "S", 1);
            cmd.ExecutaStoredProc();
        }

        /// <summary>
        /// Sets the sent flag and calls the shop's password-recovery page for the login's email
        /// inside one transaction. The flag is committed only after the HTTP request returns. If
        /// the request fails, the flag is rolled back and the row stays pending for the next run.
        /// </summary>
        private void EnviaEmailAtivacaoLogin(DataRow linha) {
            using(Conexao db = new Conexao()) {
                try {
                    System.Net.WebClient wc = new System.Net.WebClient();
                    db.BeginTransacao();
                        AtualizaFlagEmailAtivacao(db, linha);
                        // The shop address is ApiUrl with its last four characters removed; an
                        // ApiUrl shorter than four characters makes Substring throw, which lands
                        // in the catch. A null EMAIL becomes an empty query value. The response
                        // body is not read; only success or an exception matters.
                        string responseString = wc.DownloadString(_Parametros.ApiUrl.Substring(0, _Parametros.ApiUrl.Length - 4) + "/recuperar-palavra-passe?email=" + Uri.EscapeDataString(UpB2BHelpers.GetValueAsString(linha, "EMAIL") ?? "") );
                        wc.Dispose();
                    db.CommitTransacao();
                } catch (Exception e) {
                    // Rolls back only if a transaction is actually active, since BeginTransacao
                    // itself may be the call that failed.
                    if (db.TransacaoAtiva != null) db.RollbackTransacao();
                    BrireZa.Servico.JobLog _log;
                    _log = new BrireZa.Servico.JobLog {
                        ID_JOB = _Parametros.IdJob,
                        ID_PDA = "",
                        TEMPO_DURACAO = "0",
                        TEXTO_LOG = "ERRO: NÃO FOI POSSÍVEL ENVIAR O EMAIL DE ATIVAÇÃO, PARA O CLIENTE " + UpB2BHelpers.GetValueAsString(linha, "COD_CLI") + " - EMAIL: " + UpB2BHelpers.GetValueAsString(linha, "EMAIL") + ".  ESTE REGISTRO CONTINUARÁ PENDENTE, E O PROCESSO TENTARÁ EXECUTAR ESTA AÇÃO NA PRÓXIMA EXECUÇÃO. MSG. ORIG.: " + e.Message,
                        TEXTO_UPPERCASE = false,
                        TIPO = "E"
                    };
                    _log.Inserir();
                }
            }
        }

        /// <summary>
        /// Lists this store's logins that still await an activation email and handles each row on
        /// its own. A failure on one row is logged inside EnviaEmailAtivacaoLogin and does not stop
        /// the loop. Only a failure of the listing query reaches this catch.
        /// </summary>
        private void GetLoginsPendentesEmailAtivacao() {
            using(Conexao db = new Conexao()) {
                try {
                    Comando cmd = new Comando(db, "PRC_B2B_PRESTASHOP_GETLOGINS_ENVIO_EMAIL_ATIV");
                    cmd.AddParametro("@PCOD_EMP", _Parametros.CodEmpresa);
                    cmd.AddParametro("@PCOD_DIV", _Parametros.CodFilial);
                    cmd.AddParametro("@PID_LOJA", _Parametros.IdLoja);
                    DataSet ds = (DataSet)cmd.ExecutaStoredProc(CSB.ReturnType.DataSet);
                    // Each call opens its own connection and transaction, separate from the
                    // connection used for the query.
                    foreach(DataRow row in ds.Tables[0].Rows) {
                        EnviaEmailAtivacaoLogin(row);
                    }
                } catch (Exception e) {
                    BrireZa.Servico.JobLog _log = new BrireZa.Servico.JobLog {
                        ID_JOB = _Parametros.IdJob,
                        ID_PDA = "",
                        TEMPO_DURACAO = "0",
                        TEXTO_LOG = "ERRRO: Não foi possível buscar logins pendentes, para o envio do email de ativação. Msg. Orig.: " + e.Message,
                        TIPO = "E"
                    };
                    _log.Inserir();
                }
            }
        }
        /// <summary>
        /// Same single-helper pattern, applied to the groups helper.
        /// </summary>
        public bool IntegrarGrupos()
        {
            Boolean st = false;
            try
            {
                using (Conexao db = new Conexao())
                {
                    st = this._Grupos.Integrar(db);
                }
            } catch (Exception e)
            {
                st = false;
                BrireZa.Servico.JobLog _log = new BrireZa.Servico.JobLog();
                _log.ID_JOB = this._Parametros.IdJob;
                _log.ID_PDA = "0";
                _log.TEMPO_DURACAO = "0";
                _log.TEXTO_LOG = "Erro ao executar Integração PrestaShop B2B Grupos. Msg. Orig.: " + e.Message;
                _log.TIPO = "E";
                _log.Inserir();
            }
            return st;
        }
        /// <summary>
        /// Addresses are integrated only when both the countries helper and the states helper
        /// report enabled entries for B2B. Otherwise an error is logged and false is returned
        /// without touching addresses. Integrar does not make this check; it calls the addresses
        /// helper directly after importing countries and states.
        /// </summary>
        public bool IntegrarEnderecos()
        {
            Boolean st = false;
            try
            {
                using (Conexao db = new Conexao())
                {
                    if (this._PaisesB2B.PaisesHabilitados() && this._EstadosB2B.EstadosHabilitados())
                        st = this._Enderecos.Integrar(db);
                    else
                    {
                        BrireZa.Servico.JobLog _log = new BrireZa.Servico.JobLog();
                        _log.ID_JOB = this._Parametros.IdJob;
                        _log.ID_PDA = "0";
                        _log.TEMPO_DURACAO = "0";
                        _log.TEXTO_LOG = "Não existe(m) País(es) e/ou Estado(s) habilitado(s) para o B2B.";
                        _log.TIPO = "E";
                        _log.Inserir();
                        st = false;
                    }
                }
            } catch (Exception e)
            {
                st = false;
                BrireZa.Servico.JobLog _log = new BrireZa.Servico.JobLog();
                _log.ID_JOB = this._Parametros.IdJob;
                _log.ID_PDA = "0";
                _log.TEMPO_DURACAO = "0";
                _log.TEXTO_LOG = "Erro ao executar Integração PrestaShop B2B Endereços. Msg. Orig.: " + e.Message;
                _log.TIPO = "E";
                _log.Inserir();
            }
            return st;
        }

        /// <summary>
        /// Same single-helper pattern, applied to the prices helper.
        /// </summary>
        public bool IntegrarPrecos()
        {
            Boolean st = false;
            try
            {
                using (Conexao db = new Conexao())
                {
                    st = this._Precos.Integrar(db);
                }
            } catch (Exception e)
            {
                st = false;
                BrireZa.Servico.JobLog _log = new BrireZa.Servico.JobLog();
                _log.ID_JOB = this._Parametros.IdJob;
                _log.ID_PDA = "0";
                _log.TEMPO_DURACAO = "0";
                _log.TEXTO_LOG = "Erro ao executar Integração PrestaShop B2B Preços. Msg. Orig.: " + e.Message;
                _log.TIPO = "E";
                _log.Inserir();
            }
            return st;
        }
        /// <summary>
        /// Called only from ImportarPedidos, after ProcessaStatusPedAftImport. It logs and returns
        /// false on error instead of throwing, so ImportarPedidos still reaches the conversion
        /// step.
        /// </summary>
        private bool IntegrarPedidos() {
            Boolean st = false;
            try
            {
                using (Conexao db = new Conexao())
                {
                    st = this._PedidosMestreB2B.Integrar(db);
                }
            } catch (Exception e)
            {
                st = false;
                BrireZa.Servico.JobLog _log = new BrireZa.Servico.JobLog {
                    ID_JOB = this._Parametros.IdJob,
                    ID_PDA = "0",
                    TEMPO_DURACAO = "0",
                    TEXTO_LOG = "Erro ao executar Integração PrestaShop B2B Pedidos. Msg. Orig.: " + e.Message,
                    TIPO = "E"
                };
                _log.Inserir();
            }
            return st;
        }
        /// <summary>
        /// Called only from ImportarPedidos, after the per-order freight import. Errors are logged
        /// and turned into false, so the order sequence continues.
        /// </summary>
        private bool IntegrarPedidoFretes() {
            Boolean st = false;
            try
            {
                using (Conexao db = new Conexao())
                {
                    st = _PedidosFreteB2B.Integrar(db);
                }
            } catch (Exception e)
            {
                st = false;
                BrireZa.Servico.JobLog _log = new BrireZa.Servico.JobLog {
                    ID_JOB = this._Parametros.IdJob,
                    ID_PDA = "0",
                    TEMPO_DURACAO = "0",
                    TEXTO_LOG = "Erro ao executar Integração PrestaShop B2B Pedidos. Msg. Orig.: " + e.Message,
                    TIPO = "E"
                };
                _log.Inserir();
            }
            return st;
        }
        /// <summary>
        /// Public entry point for the order-processing status helper. Neither Integrar nor
        /// ImportarPedidos calls it, so callers must invoke it separately.
        /// </summary>
        public bool IntegrarStatusProcPedidos()
        {
            Boolean st = false;
            try
            {
                using (Conexao db = new Conexao())
                {
                    st = this._StatusProcPedidos.Integrar(db);
                }
            } catch (Exception e)
            {
                st = false;
                BrireZa.Servico.JobLog _log = new BrireZa.Servico.JobLog {
                    ID_JOB = this._Parametros.IdJob,
                    ID_PDA = "0",
                    TEMPO_DURACAO = "0",
                    TEXTO_LOG = "Erro ao executar Integração PrestaShop B2B Status Processamento Pedidos. Msg. Orig.: " + e.Message,
                    TIPO = "E"
                };
                _log.Inserir();
            }
            return st;
        }
        /// <summary>
        /// Buscar os Países na api, e ao gravar, definir os paises da api que serão habilitados para o B2B
        /// </summary>
        public bool ImportarPaises()
        {
            Boolean st = false;
            try
            {
                Dictionary<string, string> filters = new Dictionary<string, string>();
                filters.Add("name", "[Brasil]");
                st = this._PaisesB2B.Importar(filters, false);
            }
            catch (Exception e)
            {
                st = false;
                BrireZa.Servico.JobLog _log = new BrireZa.Servico.JobLog {
                    ID_JOB = this._Parametros.IdJob,
                    ID_PDA = "0",
                    TEMPO_DURACAO = "0",
                    TEXTO_LOG = "Erro ao executar Importação PrestaShop B2B Países. Msg. Orig.: " + e.Message,
                    TIPO = "E"
                };
                _log.Inserir();
            }
            return st;
        }

        /// <summary>
        /// Imports states filtered by a fixed country id. IntegrarEnderecos later requires both
        /// countries and states to be enabled before it integrates addresses.
        /// </summary>
        public bool ImportarEstados()
        {
            Boolean st = false;
            try
            {
                Dictionary<string, string> filters = new Dictionary<string, string>();
                filters.Add("id_country", "58");    //Fixo brasil
                st = this._EstadosB2B.Importar(filters, false);
            }
            catch (Exception e)
            {
                st = false;
                BrireZa.Servico.JobLog _log = new BrireZa.Servico.JobLog {
                    ID_JOB = this._Parametros.IdJob,
                    ID_PDA = "0",
                    TEMPO_DURACAO = "0",
                    TEXTO_LOG = "Erro ao executar Importação PrestaShop B2B Estados. Msg. Orig.: " + e.Message,
                    TIPO = "E"
                };
                _log.Inserir();
            }
            return st;
        }

        /// <summary>
        /// Importar Status de Pedido
        /// </summary>
        private bool ImportarStatusesPedidos()
        {
            bool st = false;
            try
            {
                Dictionary<string, string> filters = new Dictionary<string, string>();
                st = _StatusesPedidosB2B.Importar(filters, false);
            }
            catch (Exception e)
            {
                st = false;
                BrireZa.Servico.JobLog _log = new BrireZa.Servico.JobLog {
                    ID_JOB = this._Parametros.IdJob,
                    ID_PDA = "0",
                    TEMPO_DURACAO = "0",
                    TEXTO_LOG = "Erro ao executar Importação PrestaShop B2B Status de Pedido. Msg. Orig.: " + e.Message,
                    TIPO = "E"
                };
                _log.Inserir();
            }
            return st;
        }
        /// <summary>
        /// Importar dados mestre, de pedidos
        /// </summary>
        private bool ImportarPedidosMestre()
        {
            bool st = false;
            try
            {
                Dictionary<string, string> filters = new Dictionary<string, string>();
                filters.Add("current_state", _Parametros.IdStatusBefImportPD.ToString());
                st = _PedidosMestreB2B.Importar(filters, false);
            }
            catch (Exception e)
            {
                st = false;
                BrireZa.Servico.JobLog _log = new BrireZa.Servico.JobLog {
                    ID_JOB = this._Parametros.IdJob,
                    ID_PDA = "0",
                    TEMPO_DURACAO = "0",
                    TEXTO_LOG = "Erro ao executar Importação PrestaShop B2B Pedidos Dados Mestre. Msg. Orig.: " + e.Message,
                    TIPO = "E"
                };
                _log.Inserir();
            }
            return st;
        }
        //Ids que ainda não foram processados
        private DataSet GetFiltersPedidoDetalhe() {
            DataSet ds;
            try
            {
                using(Conexao db = new Conexao())
                {
                    Comando cmd = new Comando(db, "SELECT ID_PEDIDO, PS_REFERENCIA_PD FROM B2B_PRESTASHOP_INTEGRACAO_PED_MESTRE WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV AND ID_LOJA = @PID_LOJA AND ISNULL(UP_STATUS_AFT_IMPORT, 0) = 0");
                    cmd.AddParametro("@PCOD_EMP", _Parametros.CodEmpresa);
                    cmd.AddParametro("@PCOD_DIV", _Parametros.CodFilial);
                    cmd.AddParametro("@PID_LOJA", _Parametros.IdLoja);
                    ds = (DataSet)cmd.ExecutaQuery(CSB.ReturnType.DataSet);
                }
            }catch(Exception e)
            {
                throw new Exception("Erro busca de Pedidos para Importação de Detalhes(Itens): " + e.Message);
            }
            return ds;
        }
        /// <summary>
        /// Importar dados detalhe, de pedidos
        /// </summary>
        private bool ImportarPedidoDetalhes() {
            bool st = false;
            try
            {
                DataSet ds = GetFiltersPedidoDetalhe();
                foreach(DataRow linha in ds.Tables[0].Rows)
                {
                    try
                    {
                        Dictionary<string, string> vFilters = new Dictionary<string, string>();
                        vFilters.Add("id_order", linha[0].ToString());
                        _PedidosDetalheB2B.Importar(vFilters, true);
                    } catch(Exception e)
                    {
                        BrireZa.Servico.JobLog _log;
                        _log = new BrireZa.Servico.JobLog {
                            ID_JOB = this._Parametros.IdJob,
                            ID_PDA = "0",
                            TEMPO_DURACAO = "0",
                            TEXTO_LOG = "Erro ao executar Importação PrestaShop B2B Detalhes do ID Pedido: " + linha[0].ToString() + " / Referência: " + linha[1].ToString().Trim() + ". Msg. Orig.: " + e.Message,
                            TIPO = "E"
                        };
                        _log.Inserir();
                    }
                }
                st = true;
            }
            catch (Exception e)
            {
                st = false;
                BrireZa.Servico.JobLog _log = new BrireZa.Servico.JobLog {
                    ID_JOB = this._Parametros.IdJob,
                    ID_PDA = "0",
                    TEMPO_DURACAO = "0",
                    TEXTO_LOG = "Erro ao executar Importação PrestaShop B2B Detalhes de Pedidos. Msg. Orig.: " + e.Message,
                    TIPO = "E"
                };
                _log.Inserir();
            }
            return st;
        }
        /// <summary>
        /// Same loop as ImportarPedidoDetalhes over the same list of pending orders, but it fetches
        /// freight data. Per-order failures are logged with the same wording that item failures
        /// use.
        /// </summary>
        private bool ImportarPedidoFretes() {
            bool st = false;
            try
            {
                DataSet ds = GetFiltersPedidoDetalhe();
                foreach(DataRow linha in ds.Tables[0].Rows)
                {
                    try
                    {
                        Dictionary<string, string> vFilters = new Dictionary<string, string>();
                        vFilters.Add("id_order", linha[0].ToString());
                        _PedidosFreteB2B.Importar(vFilters, true);
                    } catch(Exception e)
                    {
                        BrireZa.Servico.JobLog _log;
                        _log = new BrireZa.Servico.JobLog {
                            ID_JOB = this._Parametros.IdJob,
                            ID_PDA = "0",
                            TEMPO_DURACAO = "0",
                            TEXTO_LOG = "Erro ao executar Importação PrestaShop B2B Detalhes do ID Pedido: " + linha[0].ToString() + " / Referência: " + linha[1].ToString().Trim() + ". Msg. Orig.: " + e.Message,
                            TIPO = "E"
                        };
                        _log.Inserir();
                    }
                }
                st = true;
            }
            catch (Exception e)
            {
                st = false;
                BrireZa.Servico.JobLog _log = new BrireZa.Servico.JobLog {
                    ID_JOB = this._Parametros.IdJob,
                    ID_PDA = "0",
                    TEMPO_DURACAO = "0",
                    TEXTO_LOG = "Erro ao executar Importação PrestaShop B2B Detalhes de Pedidos. Msg. Orig.: " + e.Message,
                    TIPO = "E"
                };
                _log.Inserir();
            }
            return st;
        }
        /// <summary>
        /// Entry point for order import. Both status parameters must be nonzero; otherwise only the
        /// status list may be refreshed, an error asking for configuration is logged, and false is
        /// returned. When both are configured, the pipeline runs only if CheckIntegracaoPDEmExec
        /// returns true. If it returns false, the method returns false without logging anything.
        /// </summary>
        public bool ImportarPedidos()
        {
            bool st = false;
            try
            {
                if (_Parametros.IdStatusBefImportPD == 0 || _Parametros.IdStatusAftImportPD == 0) {
                    if (_PedidosMestreB2B.CheckIntegracaoPDEmExec()) {
                        ImportarStatusesPedidos();
                    }

                    st = false;
                    BrireZa.Servico.JobLog _log = new BrireZa.Servico.JobLog {
                        ID_JOB = this._Parametros.IdJob,
                        ID_PDA = "0",
                        TEMPO_DURACAO = "0",
                        TEXTO_LOG = "Erro ao executar Importação PrestaShop B2B de Pedidos. Msg. Orig.: Configure os status de pedido nos Parâmetros B2B.",
                        TIPO = "E"
                    };
                    _log.Inserir();
                } else {
                    if (_PedidosMestreB2B.CheckIntegracaoPDEmExec()) {
                        // Items and freights are fetched only for orders that
                        // GetFiltersPedidoDetalhe lists from the local header table, so they
                        // follow the header import. Freights and headers are integrated only after
                        // ProcessaStatusPedAftImport. The wrapped steps log their own errors and
                        // let the sequence continue. ProcessaStatusPedAftImport and the conversion
                        // below throw into the outer catch, which stops the sequence and returns
                        // false.
                        ImportarStatusesPedidos();
                        ImportarPedidosMestre();
                        ImportarPedidoDetalhes();
                        ImportarPedidoFretes();
                        IntegrarPedidoFretes();
                        _PedidosMestreB2B.ProcessaStatusPedAftImport();
                        IntegrarPedidos();
                        //Converter pedido
                        UpIntegracaoDraveLio.DraveLioIntegracaoPedido mypedido = new DraveLioIntegracaoPedido(_Parametros.IdJob, _Parametros.CodEmpresa, _Parametros.CodFilial, _Parametros.IdLoja);
                        mypedido.ProcessaPedidosPendentes();
                        st = true;
                    }
                }
            }
            catch (Exception e)
            {
                BrireZa.Servico.JobLog _log = new BrireZa.Servico.JobLog {
                    ID_JOB = this._Parametros.IdJob,
                    ID_PDA = "0",
                    TEMPO_DURACAO = "0",
                    TEXTO_LOG = "Erro ao executar Importação PrestaShop B2B Pedido. Msg. Orig.: " + e.Message,
                    TIPO = "E"
                };
                _log.Inserir();
                st = false;
            }
            return st;
        }
    }
}
