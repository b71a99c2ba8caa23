namespace Integrador_TrayEComm.TrayECommWS {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class TrayWebServicewsdl : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event fWSCadastraDadosProdutoCompletedEventHandler fWSCadastraDadosProdutoCompleted {
            // The add and remove accessors below write straight to their own backing field with
            // delegate combine and remove, so the usual event rules hold. A handler added twice
            // runs twice. Removing it takes out only its last occurrence. Removing a handler that
            // was never added changes nothing.
            add { m += value; }
            // When the last handler is removed, m goes back to null. Code that raises this event
            // has to check for null before invoking it.
            remove { m -= value; }
        }
        
        /// <remarks/>
        public event fWSCadastraGradeProdutoCompletedEventHandler fWSCadastraGradeProdutoCompleted {
            // Each event has its own field. If two events pointed at the same field, one call
            // finishing would run the other call's handlers as well.
            add { n += value; }
            remove { n -= value; }
        }
        
        /// <remarks/>
        public event fWSCadastraVariaProdutosCompletedEventHandler fWSCadastraVariaProdutosCompleted {
            add { o += value; }
            remove { o -= value; }
        }
        
        /// <remarks/>
        public event fWSCadastraPromocaoCompletedEventHandler fWSCadastraPromocaoCompleted {
            add { p += value; }
            remove { p -= value; }
        }
        
        /// <remarks/>
        public event fWSRelacionaPromoProdutoCompletedEventHandler fWSRelacionaPromoProdutoCompleted {
            add { q += value; }
            remove { q -= value; }
        }
        
        /// <remarks/>
        public event fWSCadastraClienteCompletedEventHandler fWSCadastraClienteCompleted {
            add { r += value; }
            remove { r -= value; }
        }
        
        /// <remarks/>
        public event fWSConsultaEnderecosClienteCompletedEventHandler fWSConsultaEnderecosClienteCompleted {
            add { s += value; }
            remove { s -= value; }
        }
        
        /// <remarks/>
        public event fWSImportaVariaProdutosCompletedEventHandler fWSImportaVariaProdutosCompleted {
            // t holds only the handlers for the variation-import completion. Variation saving uses
            // o, so the two sets of subscribers stay separate.
            add { t += value; }
            remove { t -= value; }
        }
        
        /// <remarks/>
        public event fWSFormasPagamentosDisponiveisCompletedEventHandler fWSFormasPagamentosDisponiveisCompleted {
            add { u += value; }
            remove { u -= value; }
        }
        
        /// <remarks/>
        public event fWSExcluiEnderecoClienteCompletedEventHandler fWSExcluiEnderecoClienteCompleted {
            add { v += value; }
            remove { v -= value; }
        }
        
        /// <remarks/>
        public event fWSCadastraClienteAvancadoCompletedEventHandler fWSCadastraClienteAvancadoCompleted {
            add { w += value; }
            remove { w -= value; }
        }
        
        /// <remarks/>
        public event fWSCadastraContatosClienteCompletedEventHandler fWSCadastraContatosClienteCompleted {
            add { x += value; }
            remove { x -= value; }
        }
        
        /// <remarks/>
        public event fWSCadastraEnderecoClienteCompletedEventHandler fWSCadastraEnderecoClienteCompleted {
            add { y += value; }
            remove { y -= value; }
        }
        
        /// <remarks/>
        public event fWSRelacionaDescontoAcrescimoProdutoCompletedEventHandler fWSRelacionaDescontoAcrescimoProdutoCompleted {
            add { z += value; }
            remove { z -= value; }
        }
        
        /// <remarks/>
        public event fWSCadastraListaEnderecoCompletedEventHandler fWSCadastraListaEnderecoCompleted {
            add { aa += value; }
            remove { aa -= value; }
        }
        
        /// <remarks/>
        public event fWSCadastraEnderecoClienteAvancadoCompletedEventHandler fWSCadastraEnderecoClienteAvancadoCompleted {
            add { ab += value; }
            remove { ab -= value; }
        }
        
        /// <remarks/>
        public event fWSImportaClientesCompletedEventHandler fWSImportaClientesCompleted {
            // The six client-import events from here to ah each have their own field. A handler
            // must be attached to the exact variant it awaits; attaching it to the plain import
            // will not catch the advanced or order-based ones.
            add { ac += value; }
            remove { ac -= value; }
        }
        
        /// <remarks/>
        public event fWSImportaClientesAvancadoCompletedEventHandler fWSImportaClientesAvancadoCompleted {
            add { ad += value; }
            remove { ad -= value; }
        }
        
        /// <remarks/>
        public event fWSImportaClientesComPedidoCompletedEventHandler fWSImportaClientesComPedidoCompleted {
            add { ae += value; }
            remove { ae -= value; }
        }
        
        /// <remarks/>
        public event fWSImportaClientesComPedidoAvancadoCompletedEventHandler fWSImportaClientesComPedidoAvancadoCompleted {
            add { af += value; }
            remove { af -= value; }
        }
        
        /// <remarks/>
        public event fWSImportaClientesSemDadosPedidoCompletedEventHandler fWSImportaClientesSemDadosPedidoCompleted {
            add { ag += value; }
            remove { ag -= value; }
        }
        
        /// <remarks/>
        public event fWSImportaClientesSemDadosPedidoAvancadoCompletedEventHandler fWSImportaClientesSemDadosPedidoAvancadoCompleted {
            add { ah += value; }
            // Remove with the same delegate instance or an equal one, meaning the same target and
            // method. A new lambda with the same body will not match.
            remove { ah -= value; }
        }
    }
}
