namespace Integrador_TrayEComm.TrayECommWS {
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="TrayWebServicewsdlBinding", Namespace="http://store.example/webservice/v2/ws_servidor.php")]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(EnderecoCliente))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(DadosListaProdutos))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(ProdutosRelacionados))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(ProdutosKit))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Chaves))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(StatusPedidos))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Parcela_pedido))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Item_pedido))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(ClienteSemDadosPedidoAvancado))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(ClienteSemDadosPedido))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(DadoExtra))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(ClienteAvancado))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Cliente))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Endereco))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(FormaPagamento))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(ImportaVariaProduto))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(EnderecoClienteComId))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Categoria))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(InformacaoSimples))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Informacao))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(DadosListaDesejos))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Valor))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(DadosPedidosEtiquetaMercadoLivre))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(DadosNotaFiscal))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(NotaFiscalPedido))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(RelacionamentoImposto))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(GrupoImposto))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(ProdutoPreco))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(DadosBuscaLista))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(DadosBuscaListaVendas))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Pagamentos))]
    public partial class TrayWebServicewsdl : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback fWSCadastraPerfilOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSCadastraCategoriaOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSCadastraMarcaOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSCadastraProdutoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaProdutoPorIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaProdutoPorCodReferenciaOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSCadastraProdutoSimplesOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSCadastraCaracteristicaOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSRelacionaCategPerfilOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSRelacionaCaractPerfilOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSRelacionaCategProdutoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSCadastraDadosProdutoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSCadastraGradeProdutoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSCadastraVariaProdutosOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSCadastraPromocaoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSRelacionaPromoProdutoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSCadastraClienteOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSConsultaEnderecosClienteOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaVariaProdutosOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSFormasPagamentosDisponiveisOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSExcluiEnderecoClienteOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSCadastraClienteAvancadoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSCadastraContatosClienteOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSCadastraEnderecoClienteOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSRelacionaDescontoAcrescimoProdutoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSCadastraListaEnderecoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSCadastraEnderecoClienteAvancadoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaClientesOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaClientesAvancadoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaClientesComPedidoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaClientesComPedidoAvancadoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaClientesSemDadosPedidoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaClientesSemDadosPedidoAvancadoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaClientePorIdOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaClientePorIdAvancadoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaClientePorEmailOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaClientePorEmailAvancadoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaClientePorCPFOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaClientePorCPFAvancadoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaClientePorCNPJOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaClientePorCNPJAvancadoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaClientePorPedidoAvancadoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaPedidosOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaPedidoPorIdOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaItensPedidosOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaItensPedidoPorIdOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaParcelasPedidosOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaParcelasPedidoPorIdOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSAtualizaPrecoProdutoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSAtualizaProdutoDisponivelOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSAtualizaEstoqueProdutoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSAtualizaStatusPedidosOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSChavesLojasOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSAtualizaListaToDoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSConsultaStatusPedidoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSConcultaStatusPedidoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSCadastraCompreJuntoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSCadastraCompreJuntoAvancadoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSRelacionaProdutoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSCadastraListaDesejosOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSCadastraListaProdutosOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSExcluiListaDesejosOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSExcluirProdutoListaOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSExportaPagamentosPedidoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSBuscavendaListasOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSBuscaListasOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaListasDesejoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSDadosRecursosExtrasOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSRelacionaClientePerfilOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSAtivaClientePerfilOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSRemoveClientePerfilOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSCadastraListaPrecoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSCadastraCamposGrupoImpostoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSCadastraGrupoImpostoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSRelacionaImpostoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSConvertePedidoComissaoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaGradePorCodReferenciaOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaCategoriaPorDescricaoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaNotaFiscalPedidoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSCadastraNotaFiscalPedidoOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSImportaEtiquetaMercadoLivreOperationCompleted;
        
        private System.Threading.SendOrPostCallback fWSCadastraDadosPerfisProdutoOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        public TrayWebServicewsdl() {
            this.Url = global::Integrador_TrayEComm.Properties.Settings.Default.Integrador_TrayEComm_TrayECommWS_TrayWebServicewsdl;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public event fWSCadastraPerfilCompletedEventHandler fWSCadastraPerfilCompleted;
        
        public event fWSCadastraCategoriaCompletedEventHandler fWSCadastraCategoriaCompleted;
        
        public event fWSCadastraMarcaCompletedEventHandler fWSCadastraMarcaCompleted;
        
        public event fWSCadastraProdutoCompletedEventHandler fWSCadastraProdutoCompleted;
        
        public event fWSImportaProdutoPorIDCompletedEventHandler fWSImportaProdutoPorIDCompleted;
        
        public event fWSImportaProdutoPorCodReferenciaCompletedEventHandler fWSImportaProdutoPorCodReferenciaCompleted;
        
        public event fWSCadastraProdutoSimplesCompletedEventHandler fWSCadastraProdutoSimplesCompleted;
        
        public event fWSCadastraCaracteristicaCompletedEventHandler fWSCadastraCaracteristicaCompleted;
        
        public event fWSRelacionaCategPerfilCompletedEventHandler fWSRelacionaCategPerfilCompleted;
        
        public event fWSRelacionaCaractPerfilCompletedEventHandler fWSRelacionaCaractPerfilCompleted;
        
        public event fWSRelacionaCategProdutoCompletedEventHandler fWSRelacionaCategProdutoCompleted;
    }
}
