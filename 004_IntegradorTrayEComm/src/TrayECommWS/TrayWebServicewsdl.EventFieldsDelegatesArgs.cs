/*
 * Holds the per-event delegate storage of the web service client, a helper that tests whether a
 * URL points at a local high port, and the typed completion arguments handed to asynchronous-call
 * handlers. Each operation gets a delegate type and an EventArgs subclass that adds nothing to
 * TrayCompletedEventArgs, whose Results getter rethrows the call's error or cancellation before
 * returning the raw object array. A handler must therefore check Error and Cancelled, or be ready
 * for an exception, before it reads Results. The event fields start out null and stay null until
 * something subscribes.
 */
namespace Integrador_TrayEComm.TrayECommWS {
    // Backing fields of the custom-accessor events, the event delegates and their EventArgs.
    public partial class TrayWebServicewsdl {
        /// <summary>
        /// Each field stores the combined invocation list for one completion event; it starts null,
        /// so code that raises the event needs a null check, and subscribing the same handler twice
        /// adds it twice, so it runs twice.
        /// </summary>
        private fWSCadastraDadosProdutoCompletedEventHandler _fWSCadastraDadosProdutoCompleted;
        private fWSCadastraGradeProdutoCompletedEventHandler _fWSCadastraGradeProdutoCompleted;
        private fWSCadastraVariaProdutosCompletedEventHandler _fWSCadastraVariaProdutosCompleted;
        private fWSCadastraPromocaoCompletedEventHandler _fWSCadastraPromocaoCompleted;
        private fWSRelacionaPromoProdutoCompletedEventHandler _fWSRelacionaPromoProdutoCompleted;
        private fWSCadastraClienteCompletedEventHandler _fWSCadastraClienteCompleted;
        private fWSConsultaEnderecosClienteCompletedEventHandler _fWSConsultaEnderecosClienteCompleted;
        /// <summary>
        /// Completion storage for the bulk product-variation import; like every field here it
        /// belongs to one instance, so handlers attached to one client object never fire for calls
        /// made on another.
        /// </summary>
        private fWSImportaVariaProdutosCompletedEventHandler _fWSImportaVariaProdutosCompleted;
        private fWSFormasPagamentosDisponiveisCompletedEventHandler _fWSFormasPagamentosDisponiveisCompleted;
        private fWSExcluiEnderecoClienteCompletedEventHandler _fWSExcluiEnderecoClienteCompleted;
        private fWSCadastraClienteAvancadoCompletedEventHandler _fWSCadastraClienteAvancadoCompleted;
        private fWSCadastraContatosClienteCompletedEventHandler _fWSCadastraContatosClienteCompleted;
        private fWSCadastraEnderecoClienteCompletedEventHandler _fWSCadastraEnderecoClienteCompleted;
        private fWSRelacionaDescontoAcrescimoProdutoCompletedEventHandler _fWSRelacionaDescontoAcrescimoProdutoCompleted;
        private fWSCadastraListaEnderecoCompletedEventHandler _fWSCadastraListaEnderecoCompleted;
        private fWSCadastraEnderecoClienteAvancadoCompletedEventHandler _fWSCadastraEnderecoClienteAvancadoCompleted;
        /// <summary>
        /// The customer import fields come in plain and Avancado pairs with separate delegate
        /// types, so a handler attached to one variant is not called when the other completes.
        /// </summary>
        private fWSImportaClientesCompletedEventHandler _fWSImportaClientesCompleted;
        private fWSImportaClientesAvancadoCompletedEventHandler _fWSImportaClientesAvancadoCompleted;
        private fWSImportaClientesComPedidoCompletedEventHandler _fWSImportaClientesComPedidoCompleted;
        private fWSImportaClientesComPedidoAvancadoCompletedEventHandler _fWSImportaClientesComPedidoAvancadoCompleted;
        private fWSImportaClientesSemDadosPedidoCompletedEventHandler _fWSImportaClientesSemDadosPedidoCompleted;
        private fWSImportaClientesSemDadosPedidoAvancadoCompletedEventHandler _fWSImportaClientesSemDadosPedidoAvancadoCompleted;
        /// <summary>
        /// The by-id, by-email, by-CPF and by-CNPJ lookups each have their own field, so attaching
        /// one handler to several lookups takes one subscription per event.
        /// </summary>
        private fWSImportaClientePorIdCompletedEventHandler _fWSImportaClientePorIdCompleted;
        private fWSImportaClientePorIdAvancadoCompletedEventHandler _fWSImportaClientePorIdAvancadoCompleted;
        private fWSImportaClientePorEmailCompletedEventHandler _fWSImportaClientePorEmailCompleted;
        private fWSImportaClientePorEmailAvancadoCompletedEventHandler _fWSImportaClientePorEmailAvancadoCompleted;
        private fWSImportaClientePorCPFCompletedEventHandler _fWSImportaClientePorCPFCompleted;
        private fWSImportaClientePorCPFAvancadoCompletedEventHandler _fWSImportaClientePorCPFAvancadoCompleted;
        private fWSImportaClientePorCNPJCompletedEventHandler _fWSImportaClientePorCNPJCompleted;
        private fWSImportaClientePorCNPJAvancadoCompletedEventHandler _fWSImportaClientePorCNPJAvancadoCompleted;
        private fWSImportaClientePorPedidoAvancadoCompletedEventHandler _fWSImportaClientePorPedidoAvancadoCompleted;
        /// <summary>
        /// Order headers, items and installments each complete through a separate field, so a
        /// caller that needs all three must track which events have fired, for example through the
        /// UserState carried in the arguments.
        /// </summary>
        private fWSImportaPedidosCompletedEventHandler _fWSImportaPedidosCompleted;
        private fWSImportaPedidoPorIdCompletedEventHandler _fWSImportaPedidoPorIdCompleted;
        private fWSImportaItensPedidosCompletedEventHandler _fWSImportaItensPedidosCompleted;
        private fWSImportaItensPedidoPorIdCompletedEventHandler _fWSImportaItensPedidoPorIdCompleted;
        private fWSImportaParcelasPedidosCompletedEventHandler _fWSImportaParcelasPedidosCompleted;
        private fWSImportaParcelasPedidoPorIdCompletedEventHandler _fWSImportaParcelasPedidoPorIdCompleted;
        /// <summary>
        /// Price, availability and stock updates have distinct fields; a handler for one kind of
        /// update is never invoked for another.
        /// </summary>
        private fWSAtualizaPrecoProdutoCompletedEventHandler _fWSAtualizaPrecoProdutoCompleted;
        private fWSAtualizaProdutoDisponivelCompletedEventHandler _fWSAtualizaProdutoDisponivelCompleted;
        private fWSAtualizaEstoqueProdutoCompletedEventHandler _fWSAtualizaEstoqueProdutoCompleted;
        private fWSAtualizaStatusPedidosCompletedEventHandler _fWSAtualizaStatusPedidosCompleted;
        private fWSChavesLojasCompletedEventHandler _fWSChavesLojasCompleted;
        private fWSAtualizaListaToDoCompletedEventHandler _fWSAtualizaListaToDoCompleted;
        /// <summary>
        /// The names fWSConsultaStatusPedido and fWSConcultaStatusPedido give two separate fields
        /// with different delegate types, so a handler attached to one is not raised when the other
        /// completes.
        /// </summary>
        private fWSConsultaStatusPedidoCompletedEventHandler _fWSConsultaStatusPedidoCompleted;
        private fWSConcultaStatusPedidoCompletedEventHandler _fWSConcultaStatusPedidoCompleted;
        private fWSCadastraCompreJuntoCompletedEventHandler _fWSCadastraCompreJuntoCompleted;
        private fWSCadastraCompreJuntoAvancadoCompletedEventHandler _fWSCadastraCompreJuntoAvancadoCompleted;
        private fWSRelacionaProdutoCompletedEventHandler _fWSRelacionaProdutoCompleted;
        /// <summary>
        /// Wish-list creation, product-list registration, list deletion and item removal each keep
        /// their own handler list.
        /// </summary>
        private fWSCadastraListaDesejosCompletedEventHandler _fWSCadastraListaDesejosCompleted;
        private fWSCadastraListaProdutosCompletedEventHandler _fWSCadastraListaProdutosCompleted;
        private fWSExcluiListaDesejosCompletedEventHandler _fWSExcluiListaDesejosCompleted;
        private fWSExcluirProdutoListaCompletedEventHandler _fWSExcluirProdutoListaCompleted;
        private fWSExportaPagamentosPedidoCompletedEventHandler _fWSExportaPagamentosPedidoCompleted;
        private fWSBuscavendaListasCompletedEventHandler _fWSBuscavendaListasCompleted;
        private fWSBuscaListasCompletedEventHandler _fWSBuscaListasCompleted;
        private fWSImportaListasDesejoCompletedEventHandler _fWSImportaListasDesejoCompleted;
        private fWSDadosRecursosExtrasCompletedEventHandler _fWSDadosRecursosExtrasCompleted;
        /// <summary>
        /// Customer-profile relate, activate and remove operations; all three start null like the
        /// others.
        /// </summary>
        private fWSRelacionaClientePerfilCompletedEventHandler _fWSRelacionaClientePerfilCompleted;
        private fWSAtivaClientePerfilCompletedEventHandler _fWSAtivaClientePerfilCompleted;
        private fWSRemoveClientePerfilCompletedEventHandler _fWSRemoveClientePerfilCompleted;
        private fWSCadastraListaPrecoCompletedEventHandler _fWSCadastraListaPrecoCompleted;
        /// <summary>
        /// The tax field set, the tax group and the tax relation each complete through a separate
        /// event.
        /// </summary>
        private fWSCadastraCamposGrupoImpostoCompletedEventHandler _fWSCadastraCamposGrupoImpostoCompleted;
        private fWSCadastraGrupoImpostoCompletedEventHandler _fWSCadastraGrupoImpostoCompleted;
        private fWSRelacionaImpostoCompletedEventHandler _fWSRelacionaImpostoCompleted;
        private fWSConvertePedidoComissaoCompletedEventHandler _fWSConvertePedidoComissaoCompleted;
        /// <summary>
        /// Last field; adding an operation means adding a field here plus the matching delegate and
        /// EventArgs pair below, because each field's type is declared in this file.
        /// </summary>
        private fWSImportaGradePorCodReferenciaCompletedEventHandler _fWSImportaGradePorCodReferenciaCompleted;

        private bool IsLocalFileSystemWebService(string url) {
            // Null and empty return false before the Uri constructor, which would throw on either;
            // any other string that is not an absolute URI still throws UriFormatException out of
            // this method.
            if (((url == null) || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            // Uri.Port reports the scheme's default port when none is written, so an https URL to
            // localhost with no port has port 443 and passes the test, while plain http without a
            // port fails it.
            if (((wsUri.Port >= 1024) && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Shared base for every completion argument type below: it keeps the result array and reports
    /// errors and cancellation through AsyncCompletedEventArgs.
    /// </summary>
    public class TrayCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Raw, untyped results; nothing here checks their count or element types, so the reader
        /// must cast each element.
        /// </summary>
        private object[] results;
        /// <summary>
        /// Internal, so only code in this assembly creates these arguments; the array reference is
        /// stored as given, not copied, so later changes made to it by the creator show through
        /// Results.
        /// </summary>
        internal TrayCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
            this.results = results;
        }
        public object[] Results {
            get {
                // Throws if the call failed or was cancelled: RaiseExceptionIfNecessary wraps a
                // non-null Error in TargetInvocationException and throws InvalidOperationException
                // when Cancelled is true, so a handler must check e.Error and e.Cancelled or catch
                // these before using the array.
                this.RaiseExceptionIfNecessary();
                // Returns the same array object on every read, so a handler that changes an
                // element changes what any later handler on the same event sees.
                return this.results;
            }
        }
    }

    /// <summary>
    /// From here on each operation gets a delegate and an EventArgs subclass; the subclass adds no
    /// members and only forwards its arguments to the base, so its whole value is a distinct type
    /// per event.
    /// </summary>
    public delegate void fWSCadastraPerfilCompletedEventHandler(object sender, fWSCadastraPerfilCompletedEventArgs e);
    /// <summary>
    /// The short parameter names r, e, c and u map in that order to results, exception, cancelled
    /// and userState of the TrayCompletedEventArgs constructor.
    /// </summary>
    public class fWSCadastraPerfilCompletedEventArgs : TrayCompletedEventArgs { internal fWSCadastraPerfilCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// Category registration completion; like every delegate here it takes the sender as object, so
    /// a handler that needs the client must cast it.
    /// </summary>
    public delegate void fWSCadastraCategoriaCompletedEventHandler(object sender, fWSCadastraCategoriaCompletedEventArgs e);
    public class fWSCadastraCategoriaCompletedEventArgs : TrayCompletedEventArgs { internal fWSCadastraCategoriaCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSCadastraMarcaCompletedEventHandler(object sender, fWSCadastraMarcaCompletedEventArgs e);
    public class fWSCadastraMarcaCompletedEventArgs : TrayCompletedEventArgs { internal fWSCadastraMarcaCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// Product registration completion; the handler receives its Results array untyped, so it must
    /// know this operation's element layout to cast the entries.
    /// </summary>
    public delegate void fWSCadastraProdutoCompletedEventHandler(object sender, fWSCadastraProdutoCompletedEventArgs e);
    public class fWSCadastraProdutoCompletedEventArgs : TrayCompletedEventArgs { internal fWSCadastraProdutoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// A method declared with (object, TrayCompletedEventArgs) converts to any of these delegate
    /// types through parameter contravariance, so one handler can serve several events as long as
    /// it needs only the shared members.
    /// </summary>
    public delegate void fWSImportaProdutoPorIDCompletedEventHandler(object sender, fWSImportaProdutoPorIDCompletedEventArgs e);
    public class fWSImportaProdutoPorIDCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaProdutoPorIDCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSImportaProdutoPorCodReferenciaCompletedEventHandler(object sender, fWSImportaProdutoPorCodReferenciaCompletedEventArgs e);
    public class fWSImportaProdutoPorCodReferenciaCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaProdutoPorCodReferenciaCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// Simple product registration; its argument class, like all the others, has an internal
    /// constructor, so code outside this assembly can read instances but not build them.
    /// </summary>
    public delegate void fWSCadastraProdutoSimplesCompletedEventHandler(object sender, fWSCadastraProdutoSimplesCompletedEventArgs e);
    public class fWSCadastraProdutoSimplesCompletedEventArgs : TrayCompletedEventArgs { internal fWSCadastraProdutoSimplesCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// Characteristic registration completion; Error holds the exception from the call and
    /// Cancelled the cancellation flag, both fixed when the object is constructed.
    /// </summary>
    public delegate void fWSCadastraCaracteristicaCompletedEventHandler(object sender, fWSCadastraCaracteristicaCompletedEventArgs e);
    public class fWSCadastraCaracteristicaCompletedEventArgs : TrayCompletedEventArgs { internal fWSCadastraCaracteristicaCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// Category-to-profile and characteristic-to-profile relations get separate handler types even
    /// though their argument classes have identical shape.
    /// </summary>
    public delegate void fWSRelacionaCategPerfilCompletedEventHandler(object sender, fWSRelacionaCategPerfilCompletedEventArgs e);
    public class fWSRelacionaCategPerfilCompletedEventArgs : TrayCompletedEventArgs { internal fWSRelacionaCategPerfilCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSRelacionaCaractPerfilCompletedEventHandler(object sender, fWSRelacionaCaractPerfilCompletedEventArgs e);
    public class fWSRelacionaCaractPerfilCompletedEventArgs : TrayCompletedEventArgs { internal fWSRelacionaCaractPerfilCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// Category-to-product relation; these classes are not sealed, so a subclass could add members,
    /// though none of the ones here does.
    /// </summary>
    public delegate void fWSRelacionaCategProdutoCompletedEventHandler(object sender, fWSRelacionaCategProdutoCompletedEventArgs e);
    public class fWSRelacionaCategProdutoCompletedEventArgs : TrayCompletedEventArgs { internal fWSRelacionaCategProdutoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// From this pair to the end, each delegate type also has a backing field in the class above,
    /// and the field's declared type must match the delegate declared here.
    /// </summary>
    public delegate void fWSCadastraDadosProdutoCompletedEventHandler(object sender, fWSCadastraDadosProdutoCompletedEventArgs e);
    public class fWSCadastraDadosProdutoCompletedEventArgs : TrayCompletedEventArgs { internal fWSCadastraDadosProdutoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSCadastraGradeProdutoCompletedEventHandler(object sender, fWSCadastraGradeProdutoCompletedEventArgs e);
    public class fWSCadastraGradeProdutoCompletedEventArgs : TrayCompletedEventArgs { internal fWSCadastraGradeProdutoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSCadastraVariaProdutosCompletedEventHandler(object sender, fWSCadastraVariaProdutosCompletedEventArgs e);
    public class fWSCadastraVariaProdutosCompletedEventArgs : TrayCompletedEventArgs { internal fWSCadastraVariaProdutosCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// Promotion registration completion; Results throws here as everywhere else when Error is set,
    /// so testing Results for null does not detect a failed call.
    /// </summary>
    public delegate void fWSCadastraPromocaoCompletedEventHandler(object sender, fWSCadastraPromocaoCompletedEventArgs e);
    public class fWSCadastraPromocaoCompletedEventArgs : TrayCompletedEventArgs { internal fWSCadastraPromocaoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSRelacionaPromoProdutoCompletedEventHandler(object sender, fWSRelacionaPromoProdutoCompletedEventArgs e);
    public class fWSRelacionaPromoProdutoCompletedEventArgs : TrayCompletedEventArgs { internal fWSRelacionaPromoProdutoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// Customer registration, plain and Avancado, deliver the same argument shape; only the
    /// delegate type tells them apart.
    /// </summary>
    public delegate void fWSCadastraClienteCompletedEventHandler(object sender, fWSCadastraClienteCompletedEventArgs e);
    public class fWSCadastraClienteCompletedEventArgs : TrayCompletedEventArgs { internal fWSCadastraClienteCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// Address query completion; when the call was cancelled, reading Results throws
    /// InvalidOperationException instead of returning null.
    /// </summary>
    public delegate void fWSConsultaEnderecosClienteCompletedEventHandler(object sender, fWSConsultaEnderecosClienteCompletedEventArgs e);
    public class fWSConsultaEnderecosClienteCompletedEventArgs : TrayCompletedEventArgs { internal fWSConsultaEnderecosClienteCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSImportaVariaProdutosCompletedEventHandler(object sender, fWSImportaVariaProdutosCompletedEventArgs e);
    public class fWSImportaVariaProdutosCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaVariaProdutosCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// Payment-methods completion; the user state passed to the base is exposed as UserState, which
    /// lets a handler tell several overlapping calls of the same operation apart.
    /// </summary>
    public delegate void fWSFormasPagamentosDisponiveisCompletedEventHandler(object sender, fWSFormasPagamentosDisponiveisCompletedEventArgs e);
    public class fWSFormasPagamentosDisponiveisCompletedEventArgs : TrayCompletedEventArgs { internal fWSFormasPagamentosDisponiveisCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSExcluiEnderecoClienteCompletedEventHandler(object sender, fWSExcluiEnderecoClienteCompletedEventArgs e);
    public class fWSExcluiEnderecoClienteCompletedEventArgs : TrayCompletedEventArgs { internal fWSExcluiEnderecoClienteCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSCadastraClienteAvancadoCompletedEventHandler(object sender, fWSCadastraClienteAvancadoCompletedEventArgs e);
    public class fWSCadastraClienteAvancadoCompletedEventArgs : TrayCompletedEventArgs { internal fWSCadastraClienteAvancadoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSCadastraContatosClienteCompletedEventHandler(object sender, fWSCadastraContatosClienteCompletedEventArgs e);
    public class fWSCadastraContatosClienteCompletedEventArgs : TrayCompletedEventArgs { internal fWSCadastraContatosClienteCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSCadastraEnderecoClienteCompletedEventHandler(object sender, fWSCadastraEnderecoClienteCompletedEventArgs e);
    public class fWSCadastraEnderecoClienteCompletedEventArgs : TrayCompletedEventArgs { internal fWSCadastraEnderecoClienteCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSRelacionaDescontoAcrescimoProdutoCompletedEventHandler(object sender, fWSRelacionaDescontoAcrescimoProdutoCompletedEventArgs e);
    public class fWSRelacionaDescontoAcrescimoProdutoCompletedEventArgs : TrayCompletedEventArgs { internal fWSRelacionaDescontoAcrescimoProdutoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSCadastraListaEnderecoCompletedEventHandler(object sender, fWSCadastraListaEnderecoCompletedEventArgs e);
    public class fWSCadastraListaEnderecoCompletedEventArgs : TrayCompletedEventArgs { internal fWSCadastraListaEnderecoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSCadastraEnderecoClienteAvancadoCompletedEventHandler(object sender, fWSCadastraEnderecoClienteAvancadoCompletedEventArgs e);
    public class fWSCadastraEnderecoClienteAvancadoCompletedEventArgs : TrayCompletedEventArgs { internal fWSCadastraEnderecoClienteAvancadoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// The customer import variants each get their own pair, differing only in names, so renaming
    /// one side without the other breaks compilation of the matching field.
    /// </summary>
    public delegate void fWSImportaClientesCompletedEventHandler(object sender, fWSImportaClientesCompletedEventArgs e);
    public class fWSImportaClientesCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaClientesCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSImportaClientesAvancadoCompletedEventHandler(object sender, fWSImportaClientesAvancadoCompletedEventArgs e);
    public class fWSImportaClientesAvancadoCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaClientesAvancadoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSImportaClientesComPedidoCompletedEventHandler(object sender, fWSImportaClientesComPedidoCompletedEventArgs e);
    public class fWSImportaClientesComPedidoCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaClientesComPedidoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSImportaClientesComPedidoAvancadoCompletedEventHandler(object sender, fWSImportaClientesComPedidoAvancadoCompletedEventArgs e);
    public class fWSImportaClientesComPedidoAvancadoCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaClientesComPedidoAvancadoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSImportaClientesSemDadosPedidoCompletedEventHandler(object sender, fWSImportaClientesSemDadosPedidoCompletedEventArgs e);
    public class fWSImportaClientesSemDadosPedidoCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaClientesSemDadosPedidoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSImportaClientesSemDadosPedidoAvancadoCompletedEventHandler(object sender, fWSImportaClientesSemDadosPedidoAvancadoCompletedEventArgs e);
    public class fWSImportaClientesSemDadosPedidoAvancadoCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaClientesSemDadosPedidoAvancadoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// Customer lookups by id, email, CPF and CNPJ, each in plain and Avancado form, give eight
    /// distinct handler types.
    /// </summary>
    public delegate void fWSImportaClientePorIdCompletedEventHandler(object sender, fWSImportaClientePorIdCompletedEventArgs e);
    public class fWSImportaClientePorIdCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaClientePorIdCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSImportaClientePorIdAvancadoCompletedEventHandler(object sender, fWSImportaClientePorIdAvancadoCompletedEventArgs e);
    public class fWSImportaClientePorIdAvancadoCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaClientePorIdAvancadoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSImportaClientePorEmailCompletedEventHandler(object sender, fWSImportaClientePorEmailCompletedEventArgs e);
    public class fWSImportaClientePorEmailCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaClientePorEmailCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSImportaClientePorEmailAvancadoCompletedEventHandler(object sender, fWSImportaClientePorEmailAvancadoCompletedEventArgs e);
    public class fWSImportaClientePorEmailAvancadoCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaClientePorEmailAvancadoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSImportaClientePorCPFCompletedEventHandler(object sender, fWSImportaClientePorCPFCompletedEventArgs e);
    public class fWSImportaClientePorCPFCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaClientePorCPFCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSImportaClientePorCPFAvancadoCompletedEventHandler(object sender, fWSImportaClientePorCPFAvancadoCompletedEventArgs e);
    public class fWSImportaClientePorCPFAvancadoCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaClientePorCPFAvancadoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSImportaClientePorCNPJCompletedEventHandler(object sender, fWSImportaClientePorCNPJCompletedEventArgs e);
    public class fWSImportaClientePorCNPJCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaClientePorCNPJCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSImportaClientePorCNPJAvancadoCompletedEventHandler(object sender, fWSImportaClientePorCNPJAvancadoCompletedEventArgs e);
    public class fWSImportaClientePorCNPJAvancadoCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaClientePorCNPJAvancadoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// The by-order customer lookup appears only in Avancado form; it has no plain counterpart
    /// among these pairs.
    /// </summary>
    public delegate void fWSImportaClientePorPedidoAvancadoCompletedEventHandler(object sender, fWSImportaClientePorPedidoAvancadoCompletedEventArgs e);
    public class fWSImportaClientePorPedidoAvancadoCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaClientePorPedidoAvancadoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// Order, item and installment imports, each in list and by-id form, use six separate pairs; a
    /// handler written for the list form binds to the by-id event only through a base-typed
    /// signature.
    /// </summary>
    public delegate void fWSImportaPedidosCompletedEventHandler(object sender, fWSImportaPedidosCompletedEventArgs e);
    public class fWSImportaPedidosCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaPedidosCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSImportaPedidoPorIdCompletedEventHandler(object sender, fWSImportaPedidoPorIdCompletedEventArgs e);
    public class fWSImportaPedidoPorIdCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaPedidoPorIdCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSImportaItensPedidosCompletedEventHandler(object sender, fWSImportaItensPedidosCompletedEventArgs e);
    public class fWSImportaItensPedidosCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaItensPedidosCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSImportaItensPedidoPorIdCompletedEventHandler(object sender, fWSImportaItensPedidoPorIdCompletedEventArgs e);
    public class fWSImportaItensPedidoPorIdCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaItensPedidoPorIdCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSImportaParcelasPedidosCompletedEventHandler(object sender, fWSImportaParcelasPedidosCompletedEventArgs e);
    public class fWSImportaParcelasPedidosCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaParcelasPedidosCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSImportaParcelasPedidoPorIdCompletedEventHandler(object sender, fWSImportaParcelasPedidoPorIdCompletedEventArgs e);
    public class fWSImportaParcelasPedidoPorIdCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaParcelasPedidoPorIdCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// Price, availability and stock update completions; a failure in one appears only in that
    /// operation's Error, not in the others.
    /// </summary>
    public delegate void fWSAtualizaPrecoProdutoCompletedEventHandler(object sender, fWSAtualizaPrecoProdutoCompletedEventArgs e);
    public class fWSAtualizaPrecoProdutoCompletedEventArgs : TrayCompletedEventArgs { internal fWSAtualizaPrecoProdutoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSAtualizaProdutoDisponivelCompletedEventHandler(object sender, fWSAtualizaProdutoDisponivelCompletedEventArgs e);
    public class fWSAtualizaProdutoDisponivelCompletedEventArgs : TrayCompletedEventArgs { internal fWSAtualizaProdutoDisponivelCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSAtualizaEstoqueProdutoCompletedEventHandler(object sender, fWSAtualizaEstoqueProdutoCompletedEventArgs e);
    public class fWSAtualizaEstoqueProdutoCompletedEventArgs : TrayCompletedEventArgs { internal fWSAtualizaEstoqueProdutoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSAtualizaStatusPedidosCompletedEventHandler(object sender, fWSAtualizaStatusPedidosCompletedEventArgs e);
    public class fWSAtualizaStatusPedidosCompletedEventArgs : TrayCompletedEventArgs { internal fWSAtualizaStatusPedidosCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// Store keys completion; like all these argument types it inherits Error and Cancelled, which
    /// do not throw when read, unlike Results.
    /// </summary>
    public delegate void fWSChavesLojasCompletedEventHandler(object sender, fWSChavesLojasCompletedEventArgs e);
    public class fWSChavesLojasCompletedEventArgs : TrayCompletedEventArgs { internal fWSChavesLojasCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSAtualizaListaToDoCompletedEventHandler(object sender, fWSAtualizaListaToDoCompletedEventArgs e);
    public class fWSAtualizaListaToDoCompletedEventArgs : TrayCompletedEventArgs { internal fWSAtualizaListaToDoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSConsultaStatusPedidoCompletedEventHandler(object sender, fWSConsultaStatusPedidoCompletedEventArgs e);
    public class fWSConsultaStatusPedidoCompletedEventArgs : TrayCompletedEventArgs { internal fWSConsultaStatusPedidoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// This pair is spelled Conculta and is a separate type from the Consulta pair above, so
    /// handlers typed for one cannot be attached to the other's field.
    /// </summary>
    public delegate void fWSConcultaStatusPedidoCompletedEventHandler(object sender, fWSConcultaStatusPedidoCompletedEventArgs e);
    public class fWSConcultaStatusPedidoCompletedEventArgs : TrayCompletedEventArgs { internal fWSConcultaStatusPedidoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// Buy-together registration in plain and Avancado form, each with its own handler type.
    /// </summary>
    public delegate void fWSCadastraCompreJuntoCompletedEventHandler(object sender, fWSCadastraCompreJuntoCompletedEventArgs e);
    public class fWSCadastraCompreJuntoCompletedEventArgs : TrayCompletedEventArgs { internal fWSCadastraCompreJuntoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSCadastraCompreJuntoAvancadoCompletedEventHandler(object sender, fWSCadastraCompreJuntoAvancadoCompletedEventArgs e);
    public class fWSCadastraCompreJuntoAvancadoCompletedEventArgs : TrayCompletedEventArgs { internal fWSCadastraCompreJuntoAvancadoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSRelacionaProdutoCompletedEventHandler(object sender, fWSRelacionaProdutoCompletedEventArgs e);
    public class fWSRelacionaProdutoCompletedEventArgs : TrayCompletedEventArgs { internal fWSRelacionaProdutoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// Wish-list creation, product-list registration, list deletion and product removal get four
    /// pairs.
    /// </summary>
    public delegate void fWSCadastraListaDesejosCompletedEventHandler(object sender, fWSCadastraListaDesejosCompletedEventArgs e);
    public class fWSCadastraListaDesejosCompletedEventArgs : TrayCompletedEventArgs { internal fWSCadastraListaDesejosCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSCadastraListaProdutosCompletedEventHandler(object sender, fWSCadastraListaProdutosCompletedEventArgs e);
    public class fWSCadastraListaProdutosCompletedEventArgs : TrayCompletedEventArgs { internal fWSCadastraListaProdutosCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSExcluiListaDesejosCompletedEventHandler(object sender, fWSExcluiListaDesejosCompletedEventArgs e);
    public class fWSExcluiListaDesejosCompletedEventArgs : TrayCompletedEventArgs { internal fWSExcluiListaDesejosCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSExcluirProdutoListaCompletedEventHandler(object sender, fWSExcluirProdutoListaCompletedEventArgs e);
    public class fWSExcluirProdutoListaCompletedEventArgs : TrayCompletedEventArgs { internal fWSExcluirProdutoListaCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// Payment export completion; Results returns whatever array the constructor received, null
    /// included, since nothing here replaces a missing array.
    /// </summary>
    public delegate void fWSExportaPagamentosPedidoCompletedEventHandler(object sender, fWSExportaPagamentosPedidoCompletedEventArgs e);
    public class fWSExportaPagamentosPedidoCompletedEventArgs : TrayCompletedEventArgs { internal fWSExportaPagamentosPedidoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// Buscavenda and BuscaListas are distinct pairs; the lowercase v in Buscavenda is part of the
    /// type name and must match wherever the type is used.
    /// </summary>
    public delegate void fWSBuscavendaListasCompletedEventHandler(object sender, fWSBuscavendaListasCompletedEventArgs e);
    public class fWSBuscavendaListasCompletedEventArgs : TrayCompletedEventArgs { internal fWSBuscavendaListasCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSBuscaListasCompletedEventHandler(object sender, fWSBuscaListasCompletedEventArgs e);
    public class fWSBuscaListasCompletedEventArgs : TrayCompletedEventArgs { internal fWSBuscaListasCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSImportaListasDesejoCompletedEventHandler(object sender, fWSImportaListasDesejoCompletedEventArgs e);
    public class fWSImportaListasDesejoCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaListasDesejoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSDadosRecursosExtrasCompletedEventHandler(object sender, fWSDadosRecursosExtrasCompletedEventArgs e);
    public class fWSDadosRecursosExtrasCompletedEventArgs : TrayCompletedEventArgs { internal fWSDadosRecursosExtrasCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// Customer-profile relate, activate and remove completions, three pairs of identical shape.
    /// </summary>
    public delegate void fWSRelacionaClientePerfilCompletedEventHandler(object sender, fWSRelacionaClientePerfilCompletedEventArgs e);
    public class fWSRelacionaClientePerfilCompletedEventArgs : TrayCompletedEventArgs { internal fWSRelacionaClientePerfilCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSAtivaClientePerfilCompletedEventHandler(object sender, fWSAtivaClientePerfilCompletedEventArgs e);
    public class fWSAtivaClientePerfilCompletedEventArgs : TrayCompletedEventArgs { internal fWSAtivaClientePerfilCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSRemoveClientePerfilCompletedEventHandler(object sender, fWSRemoveClientePerfilCompletedEventArgs e);
    public class fWSRemoveClientePerfilCompletedEventArgs : TrayCompletedEventArgs { internal fWSRemoveClientePerfilCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// Price-list registration completion; like every argument class it holds no reference to the
    /// client that raised it, only to results, exception and user state.
    /// </summary>
    public delegate void fWSCadastraListaPrecoCompletedEventHandler(object sender, fWSCadastraListaPrecoCompletedEventArgs e);
    public class fWSCadastraListaPrecoCompletedEventArgs : TrayCompletedEventArgs { internal fWSCadastraListaPrecoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// Tax field set, tax group and tax relation completions, three pairs.
    /// </summary>
    public delegate void fWSCadastraCamposGrupoImpostoCompletedEventHandler(object sender, fWSCadastraCamposGrupoImpostoCompletedEventArgs e);
    public class fWSCadastraCamposGrupoImpostoCompletedEventArgs : TrayCompletedEventArgs { internal fWSCadastraCamposGrupoImpostoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSCadastraGrupoImpostoCompletedEventHandler(object sender, fWSCadastraGrupoImpostoCompletedEventArgs e);
    public class fWSCadastraGrupoImpostoCompletedEventArgs : TrayCompletedEventArgs { internal fWSCadastraGrupoImpostoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    public delegate void fWSRelacionaImpostoCompletedEventHandler(object sender, fWSRelacionaImpostoCompletedEventArgs e);
    public class fWSRelacionaImpostoCompletedEventArgs : TrayCompletedEventArgs { internal fWSRelacionaImpostoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// Commission conversion completion; a handler that reads only Error and UserState never
    /// reaches the throw inside Results.
    /// </summary>
    public delegate void fWSConvertePedidoComissaoCompletedEventHandler(object sender, fWSConvertePedidoComissaoCompletedEventArgs e);
    public class fWSConvertePedidoComissaoCompletedEventArgs : TrayCompletedEventArgs { internal fWSConvertePedidoComissaoCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
    /// <summary>
    /// Last pair, for the grid import by reference code; it matches the final backing field above.
    /// </summary>
    public delegate void fWSImportaGradePorCodReferenciaCompletedEventHandler(object sender, fWSImportaGradePorCodReferenciaCompletedEventArgs e);
    public class fWSImportaGradePorCodReferenciaCompletedEventArgs : TrayCompletedEventArgs { internal fWSImportaGradePorCodReferenciaCompletedEventArgs(object[] r, System.Exception e, bool c, object u) : base(r, e, c, u) { } }
}
