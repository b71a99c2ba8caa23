/*
 * Gives a SOAP client's "Completed" events explicit add and remove accessors so that subscribing
 * and unsubscribing from several threads at once cannot lose a handler. Each accessor forwards to
 * the single generic helper UpdateHandler, passing the event's backing field by reference and a
 * flag that says whether to add or remove. The helper swaps a new delegate list into that field
 * with a compare-and-exchange retry loop instead of a lock. The field is the only state shared
 * between callers, and no call order is required.
 */
namespace Integrador_TrayEComm.TrayECommWS {

    public partial class TrayWebServicewsdl : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// T is treated as a delegate type. The class constraint lets Interlocked.CompareExchange
        /// work on it, and the casts through object let the generic value be passed to
        /// Delegate.Combine and Delegate.Remove.
        /// </summary>
        private static void UpdateHandler<T>(ref T handlerField, T value, bool subscribe) where T : class {
            // The field is read only once up front. Later passes reuse the value that
            // CompareExchange returned instead of reading the field again.
            T current = handlerField;
            T previous;
            do {
                previous = current;
                // Combine with an empty (null) list gives just the new handler. Remove of a
                // handler that is not in the list returns the list unchanged, and removing the
                // last handler gives null.
                System.Delegate updated = subscribe
                    ? System.Delegate.Combine((System.Delegate)(object)previous, (System.Delegate)(object)value)
                    : System.Delegate.Remove((System.Delegate)(object)previous, (System.Delegate)(object)value);
                // The new list is stored only if the field still holds the snapshot it was built
                // from, and the return value is whatever the field held at that moment. Example:
                // the field holds A and two threads add B and C at the same time. One stores A+B.
                // The other's exchange finds A+B instead of A, so it fails and loops to build
                // A+B+C, and neither handler is dropped.
                current = System.Threading.Interlocked.CompareExchange(ref handlerField, (T)(object)updated, previous);
            } while (current != previous);
        }
        
        /// <summary>
        /// Every event below follows this pattern: add passes true and remove passes false, both on
        /// the event's own field.
        /// </summary>
        public event fWSConcultaStatusPedidoCompletedEventHandler fWSConcultaStatusPedidoCompleted {
            add { UpdateHandler(ref _fWSConcultaStatusPedidoCompleted, value, true); }
            // Unsubscribing the only handler puts the field back to null, the same state it had
            // before any subscription.
            remove { UpdateHandler(ref _fWSConcultaStatusPedidoCompleted, value, false); }
        }
        
        /// <summary>
        /// Adding the same handler twice appends it twice, so it runs twice per completion. One
        /// remove takes out only its last occurrence.
        /// </summary>
        public event fWSCadastraCompreJuntoCompletedEventHandler fWSCadastraCompreJuntoCompleted {
            add { UpdateHandler(ref _fWSCadastraCompreJuntoCompleted, value, true); }
            remove { UpdateHandler(ref _fWSCadastraCompreJuntoCompleted, value, false); }
        }
        
        public event fWSCadastraCompreJuntoAvancadoCompletedEventHandler fWSCadastraCompreJuntoAvancadoCompleted {
            add { UpdateHandler(ref _fWSCadastraCompreJuntoAvancadoCompleted, value, true); }
            remove { UpdateHandler(ref _fWSCadastraCompreJuntoAvancadoCompleted, value, false); }
        }
        
        public event fWSRelacionaProdutoCompletedEventHandler fWSRelacionaProdutoCompleted {
            add { UpdateHandler(ref _fWSRelacionaProdutoCompleted, value, true); }
            remove { UpdateHandler(ref _fWSRelacionaProdutoCompleted, value, false); }
        }
        
        public event fWSCadastraListaDesejosCompletedEventHandler fWSCadastraListaDesejosCompleted {
            add { UpdateHandler(ref _fWSCadastraListaDesejosCompleted, value, true); }
            remove { UpdateHandler(ref _fWSCadastraListaDesejosCompleted, value, false); }
        }
        
        public event fWSCadastraListaProdutosCompletedEventHandler fWSCadastraListaProdutosCompleted {
            add { UpdateHandler(ref _fWSCadastraListaProdutosCompleted, value, true); }
            remove { UpdateHandler(ref _fWSCadastraListaProdutosCompleted, value, false); }
        }
        
        public event fWSExcluiListaDesejosCompletedEventHandler fWSExcluiListaDesejosCompleted {
            add { UpdateHandler(ref _fWSExcluiListaDesejosCompleted, value, true); }
            remove { UpdateHandler(ref _fWSExcluiListaDesejosCompleted, value, false); }
        }
        
        public event fWSExcluirProdutoListaCompletedEventHandler fWSExcluirProdutoListaCompleted {
            add { UpdateHandler(ref _fWSExcluirProdutoListaCompleted, value, true); }
            remove { UpdateHandler(ref _fWSExcluirProdutoListaCompleted, value, false); }
        }
        
        public event fWSExportaPagamentosPedidoCompletedEventHandler fWSExportaPagamentosPedidoCompleted {
            add { UpdateHandler(ref _fWSExportaPagamentosPedidoCompleted, value, true); }
            remove { UpdateHandler(ref _fWSExportaPagamentosPedidoCompleted, value, false); }
        }
        
        public event fWSBuscavendaListasCompletedEventHandler fWSBuscavendaListasCompleted {
            add { UpdateHandler(ref _fWSBuscavendaListasCompleted, value, true); }
            remove { UpdateHandler(ref _fWSBuscavendaListasCompleted, value, false); }
        }
        
        public event fWSBuscaListasCompletedEventHandler fWSBuscaListasCompleted {
            add { UpdateHandler(ref _fWSBuscaListasCompleted, value, true); }
            remove { UpdateHandler(ref _fWSBuscaListasCompleted, value, false); }
        }
        
        public event fWSImportaListasDesejoCompletedEventHandler fWSImportaListasDesejoCompleted {
            add { UpdateHandler(ref _fWSImportaListasDesejoCompleted, value, true); }
            remove { UpdateHandler(ref _fWSImportaListasDesejoCompleted, value, false); }
        }
        
        public event fWSDadosRecursosExtrasCompletedEventHandler fWSDadosRecursosExtrasCompleted {
            add { UpdateHandler(ref _fWSDadosRecursosExtrasCompleted, value, true); }
            remove { UpdateHandler(ref _fWSDadosRecursosExtrasCompleted, value, false); }
        }
        
        public event fWSRelacionaClientePerfilCompletedEventHandler fWSRelacionaClientePerfilCompleted {
            add { UpdateHandler(ref _fWSRelacionaClientePerfilCompleted, value, true); }
            remove { UpdateHandler(ref _fWSRelacionaClientePerfilCompleted, value, false); }
        }
        
        public event fWSAtivaClientePerfilCompletedEventHandler fWSAtivaClientePerfilCompleted {
            add { UpdateHandler(ref _fWSAtivaClientePerfilCompleted, value, true); }
            remove { UpdateHandler(ref _fWSAtivaClientePerfilCompleted, value, false); }
        }
        
        public event fWSRemoveClientePerfilCompletedEventHandler fWSRemoveClientePerfilCompleted {
            add { UpdateHandler(ref _fWSRemoveClientePerfilCompleted, value, true); }
            remove { UpdateHandler(ref _fWSRemoveClientePerfilCompleted, value, false); }
        }
        
        public event fWSCadastraListaPrecoCompletedEventHandler fWSCadastraListaPrecoCompleted {
            add { UpdateHandler(ref _fWSCadastraListaPrecoCompleted, value, true); }
            remove { UpdateHandler(ref _fWSCadastraListaPrecoCompleted, value, false); }
        }
        
        public event fWSCadastraCamposGrupoImpostoCompletedEventHandler fWSCadastraCamposGrupoImpostoCompleted {
            add { UpdateHandler(ref _fWSCadastraCamposGrupoImpostoCompleted, value, true); }
            remove { UpdateHandler(ref _fWSCadastraCamposGrupoImpostoCompleted, value, false); }
        }
        
        public event fWSCadastraGrupoImpostoCompletedEventHandler fWSCadastraGrupoImpostoCompleted {
            add { UpdateHandler(ref _fWSCadastraGrupoImpostoCompleted, value, true); }
            remove { UpdateHandler(ref _fWSCadastraGrupoImpostoCompleted, value, false); }
        }
        
        /// <summary>
        /// Backs onto its own field, _fWSRelacionaImpostoCompleted.
        /// </summary>
        public event fWSRelacionaImpostoCompletedEventHandler fWSRelacionaImpostoCompleted {
            add { UpdateHandler(ref _fWSRelacionaImpostoCompleted, value, true); }
            remove { UpdateHandler(ref _fWSRelacionaImpostoCompleted, value, false); }
        }
        
        public event fWSConvertePedidoComissaoCompletedEventHandler fWSConvertePedidoComissaoCompleted {
            add { UpdateHandler(ref _fWSConvertePedidoComissaoCompleted, value, true); }
            remove { UpdateHandler(ref _fWSConvertePedidoComissaoCompleted, value, false); }
        }
        
        /// <summary>
        /// Adds and removes on different events touch different fields, so they never make each
        /// other's loop retry.
        /// </summary>
        public event fWSImportaGradePorCodReferenciaCompletedEventHandler fWSImportaGradePorCodReferenciaCompleted {
            add { UpdateHandler(ref _fWSImportaGradePorCodReferenciaCompleted, value, true); }
            remove { UpdateHandler(ref _fWSImportaGradePorCodReferenciaCompleted, value, false); }
        }
    }
}
