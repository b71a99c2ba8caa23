namespace Integrador_TrayEComm.TrayECommWS {

    public partial class TrayWebServicewsdl : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Lock-free add/remove of a delegate on an event's backing field, so concurrent
        /// subscribers never lose each other's handlers. T must be a delegate type; the casts
        /// through object fail at runtime otherwise.
        /// </summary>
        private static void UpdateHandler<T>(ref T handlerField, T value, bool subscribe) where T : class {
            // The loop ends only when the field matched previous at the moment of the swap,
            // meaning this thread's update was the one stored.
            T current = handlerField;
            T previous;
            // Starts from one read of the field; each retry reuses the value CompareExchange
            // returned instead of reading again.
            do {
                previous = current;
                // Delegate lists are immutable, so Combine and Remove build a new list and leave
                // previous untouched for the retry comparison. Removing a handler that is not
                // subscribed leaves the list unchanged; removing the last one yields null, and
                // adding to null yields just the new handler.
                System.Delegate updated = subscribe
                    ? System.Delegate.Combine((System.Delegate)(object)previous, (System.Delegate)(object)value)
                    : System.Delegate.Remove((System.Delegate)(object)previous, (System.Delegate)(object)value);
                // Publish only if the field still holds the value the new list was built from; if
                // another thread changed it meanwhile, CompareExchange returns that newer value
                // and the loop rebuilds from it, so no update is dropped.
                current = System.Threading.Interlocked.CompareExchange(ref handlerField, (T)(object)updated, previous);
            } while (current != previous);
        }
        
        /// <summary>
        /// Every event below follows the same pattern, each with its own backing field; giving two
        /// events the same field would make their handler lists overwrite each other.
        /// </summary>
        public event fWSConcultaStatusPedidoCompletedEventHandler fWSConcultaStatusPedidoCompleted {
            add { UpdateHandler(ref bf, value, true); }
            remove { UpdateHandler(ref bf, value, false); }
        }
        
        public event fWSCadastraCompreJuntoCompletedEventHandler fWSCadastraCompreJuntoCompleted {
            add { UpdateHandler(ref bg, value, true); }
            remove { UpdateHandler(ref bg, value, false); }
        }
        
        public event fWSCadastraCompreJuntoAvancadoCompletedEventHandler fWSCadastraCompreJuntoAvancadoCompleted {
            add { UpdateHandler(ref bh, value, true); }
            remove { UpdateHandler(ref bh, value, false); }
        }
        
        public event fWSRelacionaProdutoCompletedEventHandler fWSRelacionaProdutoCompleted {
            add { UpdateHandler(ref bi, value, true); }
            remove { UpdateHandler(ref bi, value, false); }
        }
        
        public event fWSCadastraListaDesejosCompletedEventHandler fWSCadastraListaDesejosCompleted {
            add { UpdateHandler(ref bj, value, true); }
            remove { UpdateHandler(ref bj, value, false); }
        }
        
        public event fWSCadastraListaProdutosCompletedEventHandler fWSCadastraListaProdutosCompleted {
            add { UpdateHandler(ref bk, value, true); }
            remove { UpdateHandler(ref bk, value, false); }
        }
        
        public event fWSExcluiListaDesejosCompletedEventHandler fWSExcluiListaDesejosCompleted {
            add { UpdateHandler(ref bl, value, true); }
            remove { UpdateHandler(ref bl, value, false); }
        }
        
        public event fWSExcluirProdutoListaCompletedEventHandler fWSExcluirProdutoListaCompleted {
            add { UpdateHandler(ref bm, value, true); }
            remove { UpdateHandler(ref bm, value, false); }
        }
        
        public event fWSExportaPagamentosPedidoCompletedEventHandler fWSExportaPagamentosPedidoCompleted {
            add { UpdateHandler(ref bn, value, true); }
            remove { UpdateHandler(ref bn, value, false); }
        }
        
        public event fWSBuscavendaListasCompletedEventHandler fWSBuscavendaListasCompleted {
            add { UpdateHandler(ref bo, value, true); }
            remove { UpdateHandler(ref bo, value, false); }
        }
        
        public event fWSBuscaListasCompletedEventHandler fWSBuscaListasCompleted {
            add { UpdateHandler(ref bp, value, true); }
            remove { UpdateHandler(ref bp, value, false); }
        }
        
        public event fWSImportaListasDesejoCompletedEventHandler fWSImportaListasDesejoCompleted {
            add { UpdateHandler(ref bq, value, true); }
            remove { UpdateHandler(ref bq, value, false); }
        }
        
        public event fWSDadosRecursosExtrasCompletedEventHandler fWSDadosRecursosExtrasCompleted {
            add { UpdateHandler(ref br, value, true); }
            remove { UpdateHandler(ref br, value, false); }
        }
        
        public event fWSRelacionaClientePerfilCompletedEventHandler fWSRelacionaClientePerfilCompleted {
            add { UpdateHandler(ref bs, value, true); }
            remove { UpdateHandler(ref bs, value, false); }
        }
        
        public event fWSAtivaClientePerfilCompletedEventHandler fWSAtivaClientePerfilCompleted {
            add { UpdateHandler(ref bt, value, true); }
            remove { UpdateHandler(ref bt, value, false); }
        }
        
        public event fWSRemoveClientePerfilCompletedEventHandler fWSRemoveClientePerfilCompleted {
            add { UpdateHandler(ref bu, value, true); }
            remove { UpdateHandler(ref bu, value, false); }
        }
        
        public event fWSCadastraListaPrecoCompletedEventHandler fWSCadastraListaPrecoCompleted {
            add { UpdateHandler(ref bv, value, true); }
            remove { UpdateHandler(ref bv, value, false); }
        }
        
        public event fWSCadastraCamposGrupoImpostoCompletedEventHandler fWSCadastraCamposGrupoImpostoCompleted {
            add { UpdateHandler(ref bw, value, true); }
            remove { UpdateHandler(ref bw, value, false); }
        }
        
        public event fWSCadastraGrupoImpostoCompletedEventHandler fWSCadastraGrupoImpostoCompleted {
            add { UpdateHandler(ref bx, value, true); }
            remove { UpdateHandler(ref bx, value, false); }
        }
        
        /// <summary>
        /// Backs onto bz, not the by that the alphabetical order of the other fields would suggest;
        /// keep this field as it is.
        /// </summary>
        public event fWSRelacionaImpostoCompletedEventHandler fWSRelacionaImpostoCompleted {
            add { UpdateHandler(ref bz, value, true); }
            remove { UpdateHandler(ref bz, value, false); }
        }
        
        public event fWSConvertePedidoComissaoCompletedEventHandler fWSConvertePedidoComissaoCompleted {
            add { UpdateHandler(ref ca, value, true); }
            remove { UpdateHandler(ref ca, value, false); }
        }
        
        public event fWSImportaGradePorCodReferenciaCompletedEventHandler fWSImportaGradePorCodReferenciaCompleted {
            add { UpdateHandler(ref cb, value, true); }
            remove { UpdateHandler(ref cb, value, false); }
        }
    }
}
