/*
 * Publishes one completion event per operation of this SOAP client class. Each event uses explicit
 * add and remove accessors that do nothing but update a private delegate field of the same class
 * with the matching name and delegate type. Subscribing adds a handler to that field's invocation
 * list, and unsubscribing takes it back out. Each pair only stays consistent because both of its
 * accessors touch the same field. If one accessor pointed at another field, handlers could be
 * added but never removed.
 */
namespace Integrador_TrayEComm.TrayECommWS {
    
    public partial class TrayWebServicewsdl : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event fWSImportaClientePorIdCompletedEventHandler fWSImportaClientePorIdCompleted {
            // The += replaces the field with a new combined delegate. When the field is null, the
            // first handler is stored as is. Adding the same handler twice puts it in the list
            // twice, so it runs twice each time the field is invoked. Adding null leaves the field
            // unchanged.
            add {
                this._fWSImportaClientePorIdCompleted += value;
            }
            // The -= removes only the last matching occurrence. For example, if h was added twice
            // and removed once, it still runs once. Removing a handler that was never added, or
            // removing from a null field, changes nothing.
            remove {
                this._fWSImportaClientePorIdCompleted -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaClientePorIdAvancadoCompletedEventHandler fWSImportaClientePorIdAvancadoCompleted {
            // This event has its own field, separate from the one behind
            // fWSImportaClientePorIdCompleted. A handler attached to one of the two lists is not
            // attached to the other.
            add {
                this._fWSImportaClientePorIdAvancadoCompleted += value;
            }
            // Removing the only remaining handler sets the field back to null. Any code that
            // invokes it must check for null first.
            remove {
                this._fWSImportaClientePorIdAvancadoCompleted -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaClientePorEmailCompletedEventHandler fWSImportaClientePorEmailCompleted {
            // The add accessor follows the same combine rule as the others, so subscription order
            // is kept in the invocation list.
            add {
                this._fWSImportaClientePorEmailCompleted += value;
            }
            remove {
                // Delegates match by target and method. A lambda written a second time for removal
                // may be a different instance and not match, so keep the delegate that was
                // subscribed.
                this._fWSImportaClientePorEmailCompleted -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaClientePorEmailAvancadoCompletedEventHandler fWSImportaClientePorEmailAvancadoCompleted {
            add {
                this._fWSImportaClientePorEmailAvancadoCompleted += value;
            }
            remove {
                this._fWSImportaClientePorEmailAvancadoCompleted -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaClientePorCPFCompletedEventHandler fWSImportaClientePorCPFCompleted {
            add {
                this._fWSImportaClientePorCPFCompleted += value;
            }
            remove {
                this._fWSImportaClientePorCPFCompleted -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaClientePorCPFAvancadoCompletedEventHandler fWSImportaClientePorCPFAvancadoCompleted {
            // The accessors add no locking, so subscription is exactly the plain delegate combine
            // on the field.
            add {
                this._fWSImportaClientePorCPFAvancadoCompleted += value;
            }
            remove {
                this._fWSImportaClientePorCPFAvancadoCompleted -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaClientePorCNPJCompletedEventHandler fWSImportaClientePorCNPJCompleted {
            add {
                this._fWSImportaClientePorCNPJCompleted += value;
            }
            remove {
                this._fWSImportaClientePorCNPJCompleted -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaClientePorCNPJAvancadoCompletedEventHandler fWSImportaClientePorCNPJAvancadoCompleted {
            add {
                this._fWSImportaClientePorCNPJAvancadoCompleted += value;
            }
            remove {
                this._fWSImportaClientePorCNPJAvancadoCompleted -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaClientePorPedidoAvancadoCompletedEventHandler fWSImportaClientePorPedidoAvancadoCompleted {
            add {
                this._fWSImportaClientePorPedidoAvancadoCompleted += value;
            }
            remove {
                this._fWSImportaClientePorPedidoAvancadoCompleted -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaPedidosCompletedEventHandler fWSImportaPedidosCompleted {
            // The plural pedidos event and the single-id pedido event below have separate fields.
            // Subscribe to the one whose call is actually used.
            add {
                this._fWSImportaPedidosCompleted += value;
            }
            remove {
                // Removal here changes only this event's list. Other events that share the same
                // handler instance are left subscribed.
                this._fWSImportaPedidosCompleted -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaPedidoPorIdCompletedEventHandler fWSImportaPedidoPorIdCompleted {
            add {
                this._fWSImportaPedidoPorIdCompleted += value;
            }
            remove {
                this._fWSImportaPedidoPorIdCompleted -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaItensPedidosCompletedEventHandler fWSImportaItensPedidosCompleted {
            add {
                this._fWSImportaItensPedidosCompleted += value;
            }
            remove {
                this._fWSImportaItensPedidosCompleted -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaItensPedidoPorIdCompletedEventHandler fWSImportaItensPedidoPorIdCompleted {
            add {
                this._fWSImportaItensPedidoPorIdCompleted += value;
            }
            remove {
                this._fWSImportaItensPedidoPorIdCompleted -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaParcelasPedidosCompletedEventHandler fWSImportaParcelasPedidosCompleted {
            // The handler must match the fWSImportaParcelasPedidosCompletedEventHandler type
            // exactly, because the field it is combined into is declared with that type.
            add {
                this._fWSImportaParcelasPedidosCompleted += value;
            }
            remove {
                this._fWSImportaParcelasPedidosCompleted -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaParcelasPedidoPorIdCompletedEventHandler fWSImportaParcelasPedidoPorIdCompleted {
            add {
                this._fWSImportaParcelasPedidoPorIdCompleted += value;
            }
            remove {
                this._fWSImportaParcelasPedidoPorIdCompleted -= value;
            }
        }
        
        /// <remarks/>
        public event fWSAtualizaPrecoProdutoCompletedEventHandler fWSAtualizaPrecoProdutoCompleted {
            // The three product update events each have an independent field. A handler that
            // should react to all of them must be added to each one.
            add {
                this._fWSAtualizaPrecoProdutoCompleted += value;
            }
            remove {
                this._fWSAtualizaPrecoProdutoCompleted -= value;
            }
        }
        
        /// <remarks/>
        public event fWSAtualizaProdutoDisponivelCompletedEventHandler fWSAtualizaProdutoDisponivelCompleted {
            add {
                this._fWSAtualizaProdutoDisponivelCompleted += value;
            }
            remove {
                this._fWSAtualizaProdutoDisponivelCompleted -= value;
            }
        }
        
        /// <remarks/>
        public event fWSAtualizaEstoqueProdutoCompletedEventHandler fWSAtualizaEstoqueProdutoCompleted {
            add {
                this._fWSAtualizaEstoqueProdutoCompleted += value;
            }
            remove {
                this._fWSAtualizaEstoqueProdutoCompleted -= value;
            }
        }
        
        /// <remarks/>
        public event fWSAtualizaStatusPedidosCompletedEventHandler fWSAtualizaStatusPedidosCompleted {
            // Combining creates a new delegate and does not change the old one. A copy of the
            // field read before this add will not include the new handler.
            add {
                this._fWSAtualizaStatusPedidosCompleted += value;
            }
            remove {
                this._fWSAtualizaStatusPedidosCompleted -= value;
            }
        }
        
        /// <remarks/>
        public event fWSChavesLojasCompletedEventHandler fWSChavesLojasCompleted {
            // This follows the same combine semantics as the other events, so duplicates
            // accumulate here too.
            add {
                this._fWSChavesLojasCompleted += value;
            }
            remove {
                this._fWSChavesLojasCompleted -= value;
            }
        }
        
        /// <remarks/>
        public event fWSAtualizaListaToDoCompletedEventHandler fWSAtualizaListaToDoCompleted {
            add {
                this._fWSAtualizaListaToDoCompleted += value;
            }
            remove {
                this._fWSAtualizaListaToDoCompleted -= value;
            }
        }
        
        /// <remarks/>
        public event fWSConsultaStatusPedidoCompletedEventHandler fWSConsultaStatusPedidoCompleted {
            // This is the last event in the class and works the same way: add combines the handler
            // into its own field.
            add {
                this._fWSConsultaStatusPedidoCompleted += value;
            }
            remove {
                // Removal has no effect on the field if the handler is not present, so repeated
                // unsubscribing is harmless.
                this._fWSConsultaStatusPedidoCompleted -= value;
            }
        }
    }
}
