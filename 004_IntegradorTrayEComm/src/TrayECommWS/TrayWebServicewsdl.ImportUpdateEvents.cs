namespace Integrador_TrayEComm.TrayECommWS {
    
    public partial class TrayWebServicewsdl : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event fWSImportaClientePorIdCompletedEventHandler fWSImportaClientePorIdCompleted {
            // Each event keeps its handlers in its own backing field. An add and its remove must
            // name the same field, or unsubscribing quietly leaves the handler in place.
            add {
                // Delegate combination appends, so handlers run in the order they subscribed. A
                // handler added twice runs twice per completion.
                this.ai += value;
            }
            remove {
                // Removing a handler that was never added leaves the list unchanged and throws
                // nothing. If it was added twice, only the last copy is removed.
                this.ai -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaClientePorIdAvancadoCompletedEventHandler fWSImportaClientePorIdAvancadoCompleted {
            add {
                this.aj += value;
            }
            remove {
                this.aj -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaClientePorEmailCompletedEventHandler fWSImportaClientePorEmailCompleted {
            add {
                this.ak += value;
            }
            remove {
                this.ak -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaClientePorEmailAvancadoCompletedEventHandler fWSImportaClientePorEmailAvancadoCompleted {
            add {
                this.al += value;
            }
            remove {
                this.al -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaClientePorCPFCompletedEventHandler fWSImportaClientePorCPFCompleted {
            add {
                this.am += value;
            }
            remove {
                this.am -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaClientePorCPFAvancadoCompletedEventHandler fWSImportaClientePorCPFAvancadoCompleted {
            add {
                this.an += value;
            }
            remove {
                this.an -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaClientePorCNPJCompletedEventHandler fWSImportaClientePorCNPJCompleted {
            add {
                this.ao += value;
            }
            remove {
                this.ao -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaClientePorCNPJAvancadoCompletedEventHandler fWSImportaClientePorCNPJAvancadoCompleted {
            add {
                this.ap += value;
            }
            remove {
                this.ap -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaClientePorPedidoAvancadoCompletedEventHandler fWSImportaClientePorPedidoAvancadoCompleted {
            add {
                this.aq += value;
            }
            remove {
                this.aq -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaPedidosCompletedEventHandler fWSImportaPedidosCompleted {
            // Orders use the same pattern as customers: one field per operation, so a handler on
            // one import never fires for another.
            add {
                this.ar += value;
            }
            remove {
                this.ar -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaPedidoPorIdCompletedEventHandler fWSImportaPedidoPorIdCompleted {
            // This field follows the same one-per-event rule. Keep it distinct from every other
            // event's field, because sharing one would fire these handlers for the other
            // operation's completion.
            add {
                this.at += value;
            }
            remove {
                this.at -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaItensPedidosCompletedEventHandler fWSImportaItensPedidosCompleted {
            add {
                this.au += value;
            }
            remove {
                this.au -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaItensPedidoPorIdCompletedEventHandler fWSImportaItensPedidoPorIdCompleted {
            add {
                this.av += value;
            }
            remove {
                this.av -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaParcelasPedidosCompletedEventHandler fWSImportaParcelasPedidosCompleted {
            add {
                this.aw += value;
            }
            remove {
                this.aw -= value;
            }
        }
        
        /// <remarks/>
        public event fWSImportaParcelasPedidoPorIdCompletedEventHandler fWSImportaParcelasPedidoPorIdCompleted {
            add {
                this.ax += value;
            }
            remove {
                this.ax -= value;
            }
        }
        
        /// <remarks/>
        public event fWSAtualizaPrecoProdutoCompletedEventHandler fWSAtualizaPrecoProdutoCompleted {
            // Update operations follow the same rule as imports. Subscribe before starting the
            // asynchronous call, because a handler added after the completion is raised is not
            // called for that completion.
            add {
                this.ay += value;
            }
            remove {
                this.ay -= value;
            }
        }
        
        /// <remarks/>
        public event fWSAtualizaProdutoDisponivelCompletedEventHandler fWSAtualizaProdutoDisponivelCompleted {
            add {
                this.az += value;
            }
            remove {
                this.az -= value;
            }
        }
        
        /// <remarks/>
        public event fWSAtualizaEstoqueProdutoCompletedEventHandler fWSAtualizaEstoqueProdutoCompleted {
            add {
                this.ba += value;
            }
            remove {
                this.ba -= value;
            }
        }
        
        /// <remarks/>
        public event fWSAtualizaStatusPedidosCompletedEventHandler fWSAtualizaStatusPedidosCompleted {
            // Adding a null handler leaves the stored list unchanged, so a later raise still sees
            // only the handlers added before.
            add {
                this.bb += value;
            }
            remove {
                this.bb -= value;
            }
        }
        
        /// <remarks/>
        public event fWSChavesLojasCompletedEventHandler fWSChavesLojasCompleted {
            add {
                this.bc += value;
            }
            remove {
                this.bc -= value;
            }
        }
        
        /// <remarks/>
        public event fWSAtualizaListaToDoCompletedEventHandler fWSAtualizaListaToDoCompleted {
            add {
                this.bd += value;
            }
            remove {
                this.bd -= value;
            }
        }
        
        /// <remarks/>
        public event fWSConsultaStatusPedidoCompletedEventHandler fWSConsultaStatusPedidoCompleted {
            // This is the last event in the list. A new asynchronous operation needs its own field
            // here, with add and remove both pointing at it.
            add {
                this.be += value;
            }
            remove {
                this.be -= value;
            }
        }
    }
}
