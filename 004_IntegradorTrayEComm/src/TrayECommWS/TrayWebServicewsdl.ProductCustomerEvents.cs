/*
 * Exposes one completion event per web-service operation on the SOAP client proxy
 * TrayWebServicewsdl, covering products, promotions, clients, addresses and payment forms. Each
 * event has explicit add and remove accessors. They combine a subscriber into, or strip it from, a
 * private delegate field named like the event with a leading underscore, so each operation keeps
 * its own invocation list. These fields are instance state, so handlers attached on one proxy
 * object are not seen by another. The accessors never raise the event; they only change which
 * handlers the fields hold.
 */
namespace Integrador_TrayEComm.TrayECommWS {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class TrayWebServicewsdl : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event fWSCadastraDadosProdutoCompletedEventHandler fWSCadastraDadosProdutoCompleted {
            // The += builds a new combined delegate and stores it back in the field. Adding the
            // same handler twice puts it in the list twice, so it runs twice per completion.
            // Adding a null value leaves the list unchanged.
            add { _fWSCadastraDadosProdutoCompleted += value; }
            // When the last handler is removed, _fWSCadastraDadosProdutoCompleted goes back to
            // null. Code that raises this event has to check for null before invoking it.
            remove { _fWSCadastraDadosProdutoCompleted -= value; }
        }
        
        /// <remarks/>
        public event fWSCadastraGradeProdutoCompletedEventHandler fWSCadastraGradeProdutoCompleted {
            // Removing a handler that was never added leaves the field as it was and throws
            // nothing. If a handler was added twice, one removal strips only its last occurrence,
            // so it still runs once.
            add { _fWSCadastraGradeProdutoCompleted += value; }
            remove { _fWSCadastraGradeProdutoCompleted -= value; }
        }
        
        /// <remarks/>
        public event fWSCadastraVariaProdutosCompletedEventHandler fWSCadastraVariaProdutosCompleted {
            // Subscribers to fWSCadastraVariaProdutosCompleted get no calls for
            // fWSCadastraDadosProdutoCompleted or fWSCadastraGradeProdutoCompleted, because each
            // of these events needs its own attach.
            add { _fWSCadastraVariaProdutosCompleted += value; }
            remove { _fWSCadastraVariaProdutosCompleted -= value; }
        }
        
        /// <remarks/>
        public event fWSCadastraPromocaoCompletedEventHandler fWSCadastraPromocaoCompleted {
            // fWSCadastraPromocaoCompleted and fWSRelacionaPromoProdutoCompleted use separate
            // fields, so code that waits on both must attach a handler to each.
            add { _fWSCadastraPromocaoCompleted += value; }
            remove { _fWSCadastraPromocaoCompleted -= value; }
        }
        
        /// <remarks/>
        public event fWSRelacionaPromoProdutoCompletedEventHandler fWSRelacionaPromoProdutoCompleted {
            add { _fWSRelacionaPromoProdutoCompleted += value; }
            remove { _fWSRelacionaPromoProdutoCompleted -= value; }
        }
        
        /// <remarks/>
        public event fWSCadastraClienteCompletedEventHandler fWSCadastraClienteCompleted {
            // fWSCadastraClienteCompleted and fWSCadastraClienteAvancadoCompleted keep separate
            // lists, and a handler on one is not called for the other.
            add { _fWSCadastraClienteCompleted += value; }
            remove { _fWSCadastraClienteCompleted -= value; }
        }
        
        /// <remarks/>
        public event fWSConsultaEnderecosClienteCompletedEventHandler fWSConsultaEnderecosClienteCompleted {
            add { _fWSConsultaEnderecosClienteCompleted += value; }
            remove { _fWSConsultaEnderecosClienteCompleted -= value; }
        }
        
        /// <remarks/>
        public event fWSImportaVariaProdutosCompletedEventHandler fWSImportaVariaProdutosCompleted {
            // _fWSImportaVariaProdutosCompleted holds only the handlers for the variation-import
            // completion. Variation saving uses _fWSCadastraVariaProdutosCompleted, so the two
            // sets of subscribers stay separate.
            add { _fWSImportaVariaProdutosCompleted += value; }
            remove { _fWSImportaVariaProdutosCompleted -= value; }
        }
        
        /// <remarks/>
        public event fWSFormasPagamentosDisponiveisCompletedEventHandler fWSFormasPagamentosDisponiveisCompleted {
            // The delegate type fWSFormasPagamentosDisponiveisCompletedEventHandler fixes the
            // handler signature. A method written for another event's handler type can only be
            // attached here if its signature is compatible.
            add { _fWSFormasPagamentosDisponiveisCompleted += value; }
            remove { _fWSFormasPagamentosDisponiveisCompleted -= value; }
        }
        
        /// <remarks/>
        public event fWSExcluiEnderecoClienteCompletedEventHandler fWSExcluiEnderecoClienteCompleted {
            // The field keeps a reference to each handler's target object, so a subscriber stays
            // reachable from this proxy until it is detached with -=.
            add { _fWSExcluiEnderecoClienteCompleted += value; }
            remove { _fWSExcluiEnderecoClienteCompleted -= value; }
        }
        
        /// <remarks/>
        public event fWSCadastraClienteAvancadoCompletedEventHandler fWSCadastraClienteAvancadoCompleted {
            add { _fWSCadastraClienteAvancadoCompleted += value; }
            remove { _fWSCadastraClienteAvancadoCompleted -= value; }
        }
        
        /// <remarks/>
        public event fWSCadastraContatosClienteCompletedEventHandler fWSCadastraContatosClienteCompleted {
            add { _fWSCadastraContatosClienteCompleted += value; }
            remove { _fWSCadastraContatosClienteCompleted -= value; }
        }
        
        /// <remarks/>
        public event fWSCadastraEnderecoClienteCompletedEventHandler fWSCadastraEnderecoClienteCompleted {
            // The plain, advanced and list address events each have their own field, so one
            // handler covers only the variant it was attached to.
            add { _fWSCadastraEnderecoClienteCompleted += value; }
            remove { _fWSCadastraEnderecoClienteCompleted -= value; }
        }
        
        /// <remarks/>
        public event fWSRelacionaDescontoAcrescimoProdutoCompletedEventHandler fWSRelacionaDescontoAcrescimoProdutoCompleted {
            // fWSRelacionaDescontoAcrescimoProdutoCompleted holds a list of its own, apart from
            // the promotion-linking event, and needs its own subscription.
            add { _fWSRelacionaDescontoAcrescimoProdutoCompleted += value; }
            remove { _fWSRelacionaDescontoAcrescimoProdutoCompleted -= value; }
        }
        
        /// <remarks/>
        public event fWSCadastraListaEnderecoCompletedEventHandler fWSCadastraListaEnderecoCompleted {
            add { _fWSCadastraListaEnderecoCompleted += value; }
            remove { _fWSCadastraListaEnderecoCompleted -= value; }
        }
        
        /// <remarks/>
        public event fWSCadastraEnderecoClienteAvancadoCompletedEventHandler fWSCadastraEnderecoClienteAvancadoCompleted {
            add { _fWSCadastraEnderecoClienteAvancadoCompleted += value; }
            remove { _fWSCadastraEnderecoClienteAvancadoCompleted -= value; }
        }
        
        /// <remarks/>
        public event fWSImportaClientesCompletedEventHandler fWSImportaClientesCompleted {
            // The six client-import events from here to
            // fWSImportaClientesSemDadosPedidoAvancadoCompleted each have their own field. A
            // handler must be attached to the exact variant it awaits; attaching it to the plain
            // import will not catch the advanced or order-based ones.
            add { _fWSImportaClientesCompleted += value; }
            remove { _fWSImportaClientesCompleted -= value; }
        }
        
        /// <remarks/>
        public event fWSImportaClientesAvancadoCompletedEventHandler fWSImportaClientesAvancadoCompleted {
            add { _fWSImportaClientesAvancadoCompleted += value; }
            remove { _fWSImportaClientesAvancadoCompleted -= value; }
        }
        
        /// <remarks/>
        public event fWSImportaClientesComPedidoCompletedEventHandler fWSImportaClientesComPedidoCompleted {
            add { _fWSImportaClientesComPedidoCompleted += value; }
            remove { _fWSImportaClientesComPedidoCompleted -= value; }
        }
        
        /// <remarks/>
        public event fWSImportaClientesComPedidoAvancadoCompletedEventHandler fWSImportaClientesComPedidoAvancadoCompleted {
            add { _fWSImportaClientesComPedidoAvancadoCompleted += value; }
            remove { _fWSImportaClientesComPedidoAvancadoCompleted -= value; }
        }
        
        /// <remarks/>
        public event fWSImportaClientesSemDadosPedidoCompletedEventHandler fWSImportaClientesSemDadosPedidoCompleted {
            add { _fWSImportaClientesSemDadosPedidoCompleted += value; }
            remove { _fWSImportaClientesSemDadosPedidoCompleted -= value; }
        }
        
        /// <remarks/>
        public event fWSImportaClientesSemDadosPedidoAvancadoCompletedEventHandler fWSImportaClientesSemDadosPedidoAvancadoCompleted {
            // As with every event here, this accessor only updates its field and calls no handler
            // itself.
            add { _fWSImportaClientesSemDadosPedidoAvancadoCompleted += value; }
            remove { _fWSImportaClientesSemDadosPedidoAvancadoCompleted -= value; }
        }
    }
}
