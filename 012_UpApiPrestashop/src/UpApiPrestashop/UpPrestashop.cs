/*
 * Holds the PrestaShop API URL and token and, through Conectar, checks them and builds one helper
 * object for each area: products, categories, stock, brands, groups, customers, countries, states,
 * addresses, prices and the order objects. Conectar validates the settings, builds the countries
 * object and calls its Load, then builds the rest with the same URL and token and sets the
 * connected flag only if none of this throws. Every area property returns its object only while
 * the connected flag is set, and null otherwise. Desconectar just clears the flag, which hides the
 * objects until the next successful Conectar builds them again.
 */
using System;
using System.Security.Cryptography;
using Bukimedia.PrestaSharp;
using Bukimedia.PrestaSharp.Entities;
using Bukimedia.PrestaSharp.Entities.AuxEntities;
using Bukimedia.PrestaSharp.Factories;

namespace UpApiPrestashop
{
    public class UpPrestashop
    {
        public string ApiUrl { get; set; }
        public string ApiToken { get; set; }
        /// <summary>
        /// Last failure text from Conectar; a later successful Conectar does not clear it.
        /// </summary>
        private string _MensagemErro;
        public string MensagemErro { get { return _MensagemErro; } }

        /// <summary>
        /// Indica se a API foi conectada com sucesso.
        /// </summary>
        public bool Conectado { get { return _Conectado; } }
        /// <summary>
        /// Set only at the end of a successful Conectar and cleared by Desconectar; it gates every
        /// area property below.
        /// </summary>
        private bool _Conectado = false;

        /// <summary>
        /// All area properties follow this pattern: null before Conectar succeeds and after
        /// Desconectar, even though the field may still hold an object.
        /// </summary>
        public UpProdutos Produtos
        {
            get
            {
                if (Conectado)
                    return _Produtos;
                else
                    return null;
            }
        }
        private UpProdutos _Produtos;

        public UpCategorias Categorias
        {
            get
            {
                if (Conectado)
                    return _Categorias;
                else
                    return null;
            }
        }
        private UpCategorias _Categorias;

        public UpEstoques Estoques
        {
            get
            {
                if (Conectado)
                    return _Estoques;
                else
                    return null;
            }
        }
        private UpEstoques _Estoques;

        public UpMarcas Marcas
        {
            get
            {
                if (Conectado)
                    return _Marcas;
                else
                    return null;
            }
        }
        private UpMarcas _Marcas;

        public UpGrupos Grupos
        {
            get
            {
                if (Conectado)
                    return _Grupos;
                else
                    return null;
            }
        }
        private UpGrupos _Grupos;

        public UpClientes Clientes
        {
            get
            {
                if (Conectado)
                    return _Clientes;
                else
                    return null;
            }
        }
        private UpClientes _Clientes;

        public UpPaises Paises
        {
            get
            {
                if (Conectado)
                    return _Paises;
                else
                    return null;
            }
        }
        private UpPaises _Paises;

        public UpEstados Estados
        {
            get
            {
                if (Conectado)
                    return _Estados;
                else
                    return null;
            }
        }
        private UpEstados _Estados;

        public UpEnderecos Enderecos
        {
            get
            {
                if (Conectado)
                    return _Enderecos;
                else
                    return null;
            }
        }
        private UpEnderecos _Enderecos;

        public UpPrecos Precos
        {
            get
            {
                if (Conectado)
                    return _Precos;
                else
                    return null;
            }
        }
        private UpPrecos _Precos;

        public UpPedidoMestres PedidoMestres
        {
            get
            {
                if (Conectado)
                    return _PedidoMestres;
                else
                    return null;
            }
        }
        private UpPedidoMestres _PedidoMestres;

        public UpPedidoDetalhes PedidoDetalhes
        {
            get
            {
                if (Conectado)
                    return _PedidoDetalhes;
                else
                    return null;
            }
        }
        private UpPedidoDetalhes _PedidoDetalhes;

        public UpPedidoStatuses PedidoStatuses
        {
            get
            {
                if (Conectado)
                    return _PedidoStatuses;
                else
                    return null;
            }
        }
        private UpPedidoStatuses _PedidoStatuses;

        public UpPedidoFretes PedidoFretes
        {
            get
            {
                if (Conectado)
                    return _PedidoFretes;
                else
                    return null;
            }
        }
        private UpPedidoFretes _PedidoFretes;

        public UpStatusProcPedidos StatusProcPedidos
        {
            get
            {
                if (Conectado)
                    return _StatusProcPedidos;
                else
                    return null;
            }
        }
        private UpStatusProcPedidos _StatusProcPedidos;

        public bool Conectar()
        {
            // A second Conectar while connected does not rebuild anything; it reports the state
            // and returns false.
            if (this.Conectado)
            {
                _MensagemErro = "API já conectada.";
                return false;
            }
            else // Localmente inicia os objetos
            {
                // Settings are checked before any object is built, so empty values fail with a
                // specific message and no API objects are created.
                UpApiHelpers.Retorno Ret = UpApiHelpers.ValidateApiParams(this.ApiUrl, this.ApiToken);
                if (Ret.Success)
                {
                    try
                    {
                        _Paises = new UpPaises(this.ApiUrl, this.ApiToken, false);
                        // Countries are the only objects loaded during connect, so an exception
                        // from this Load, like one from any constructor, reaches the catch below
                        // and leaves the connection closed.
                        _Paises.Load();

                        _Estoques = new UpEstoques(this.ApiUrl, this.ApiToken, false);
                        _Produtos = new UpProdutos(this.ApiUrl, this.ApiToken, false);
                        _Categorias = new UpCategorias(this.ApiUrl, this.ApiToken, false);
                        _Marcas = new UpMarcas(this.ApiUrl, this.ApiToken, false);
                        _Grupos = new UpGrupos(this.ApiUrl, this.ApiToken, false);
                        _Clientes = new UpClientes(this.ApiUrl, this.ApiToken, false);
                        _Estados = new UpEstados(this.ApiUrl, this.ApiToken, false);
                        _Enderecos = new UpEnderecos(this.ApiUrl, this.ApiToken, false);
                        _Precos = new UpPrecos(this.ApiUrl, this.ApiToken, false);
                        _PedidoMestres = new UpPedidoMestres(this.ApiUrl, this.ApiToken, false);
                        _PedidoDetalhes = new UpPedidoDetalhes(this.ApiUrl, this.ApiToken, false);
                        _PedidoStatuses = new UpPedidoStatuses(this.ApiUrl, this.ApiToken, false);
                        _PedidoFretes = new UpPedidoFretes(this.ApiUrl, this.ApiToken, false);
                        _StatusProcPedidos = new UpStatusProcPedidos(this.ApiUrl, this.ApiToken, false);
                        // The flag is set last; if anything above throws, the fields already
                        // assigned stay set but stay hidden behind Conectado being false.
                        _Conectado = true;
                    }
                    catch (Exception e)
                    {
                        // The exception text becomes either the invalid-token or the invalid-URL
                        // message.
                        _MensagemErro = UpApiHelpers.GetApiConnectionErrorMessage(e);
                    }
                }
                else
                {
                    _MensagemErro = Ret.Message;
                }

                // True only when every object above was built without an exception.
                return this.Conectado;
            }
        }
        public bool Desconectar()
        {
            // The area objects are not released; calling Conectar again replaces them with new
            // ones.
            _Conectado = false;
            // The flag was just cleared, so this always returns true.
            return !Conectado;
        }
    }
}
