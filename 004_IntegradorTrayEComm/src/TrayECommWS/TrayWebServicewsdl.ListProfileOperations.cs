/*
 * Turns each remote SOAP RPC operation of TrayWebServicewsdl into a blocking method and two
 * non-blocking overloads. The blocking method packs its inputs into an object array in declared
 * order and calls the base Invoke. It then reads the returned array: element 0 is the return part,
 * and any later elements fill out or ref parameters in order. The non-blocking overloads send the
 * same array through InvokeAsync with a per-operation SendOrPostCallback field, which is created
 * on first use. That callback wraps the InvokeCompletedEventArgs in an operation-specific
 * event-args object and raises the matching completion delegate, so each client instance routes
 * all completions of one operation through one callback.
 */
namespace Integrador_TrayEComm.TrayECommWS {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;


    public partial class TrayWebServicewsdl : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// The first attribute argument is the SOAPAction header value, and the two namespaces
        /// qualify the RPC request and response wrappers, so editing any of them changes what goes
        /// on the wire. The return attribute names the "status" part that ends up in results[0].
        /// DataType="integer" makes the serializer emit these string values as xsd:integer instead
        /// of xsd:string.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fWSCadastraListaDesejoswsdl#fWSCadastraListaDesejos", RequestNamespace="urn:fWSCadastraListaDesejoswsdl", ResponseNamespace="urn:fWSCadastraListaDesejoswsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("status")]
        public string fWSCadastraListaDesejos([System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string pid_loja, string plogin, string psenha, DadosListaDesejos[] dados_lista, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] out string id) {
            // Only four values are sent, because the out parameter id exists only in the response.
            // Invoke blocks until the reply arrives and throws SoapException on a server fault, so
            // on failure id is never seen by the caller.
            object[] results = this.Invoke("fWSCadastraListaDesejos", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        dados_lista});
            // Results follow response order. If the reply carries status "x" and id "17", id
            // becomes "17" and "x" is returned. A null element casts to null without throwing.
            id = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Passes null as userState, so overlapping calls of this operation cannot be told apart by
        /// UserState in the completion event.
        /// </summary>
        public void fWSCadastraListaDesejosAsync(string pid_loja, string plogin, string psenha, DadosListaDesejos[] dados_lista) {
            this.fWSCadastraListaDesejosAsync(pid_loja, plogin, psenha, dados_lista, null);
        }
        
        public void fWSCadastraListaDesejosAsync(string pid_loja, string plogin, string psenha, DadosListaDesejos[] dados_lista, object userState) {
            // Builds the delegate once per instance on the first async call and reuses it
            // afterwards, so every completion of this operation goes through
            // OnfWSCadastraListaDesejosOperationCompleted.
            if ((this.fWSCadastraListaDesejosOperationCompleted == null)) {
                this.fWSCadastraListaDesejosOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfWSCadastraListaDesejosOperationCompleted);
            }
            // Returns at once. When the exchange ends, the base class posts an
            // InvokeCompletedEventArgs with results, error, cancel flag and userState to the
            // callback, using the context that was current when the call began.
            this.InvokeAsync("fWSCadastraListaDesejos", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        dados_lista}, this.fWSCadastraListaDesejosOperationCompleted, userState);
        }
        
        /// <summary>
        /// When no handler is attached to _fWSCadastraListaDesejosCompleted, the completion is
        /// dropped, including any error it carries.
        /// </summary>
        private void OnfWSCadastraListaDesejosOperationCompleted(object arg) {
            if ((this._fWSCadastraListaDesejosCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Error and Cancelled are forwarded, not thrown here, so a failed call reaches
                // subscribers only as event data. The whole Results array is handed on unchanged.
                this._fWSCadastraListaDesejosCompleted(this, new fWSCadastraListaDesejosCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same shape as fWSCadastraListaDesejos, but dados_lista holds DadosListaProdutos elements
        /// and goes out as a SOAP-encoded array.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fWSCadastraListaProdutoswsdl#fWSCadastraListaProdutos", RequestNamespace="urn:fWSCadastraListaProdutoswsdl", ResponseNamespace="urn:fWSCadastraListaProdutoswsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("status")]
        public string fWSCadastraListaProdutos([System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string pid_loja, string plogin, string psenha, DadosListaProdutos[] dados_lista, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] out string id) {
            // Invoke maps array positions to the method's in-parameters by order, so this order
            // must stay pid_loja, plogin, psenha, dados_lista.
            object[] results = this.Invoke("fWSCadastraListaProdutos", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        dados_lista});
            // Index 1 is the out id that follows the "status" part. Index 0 is returned.
            id = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Convenience overload that supplies a null userState.
        /// </summary>
        public void fWSCadastraListaProdutosAsync(string pid_loja, string plogin, string psenha, DadosListaProdutos[] dados_lista) {
            this.fWSCadastraListaProdutosAsync(pid_loja, plogin, psenha, dados_lista, null);
        }
        
        public void fWSCadastraListaProdutosAsync(string pid_loja, string plogin, string psenha, DadosListaProdutos[] dados_lista, object userState) {
            // The callback is created lazily and kept in an instance field for reuse by later
            // calls.
            if ((this.fWSCadastraListaProdutosOperationCompleted == null)) {
                this.fWSCadastraListaProdutosOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfWSCadastraListaProdutosOperationCompleted);
            }
            // The callback receives the outcome, and the event args carry both status and id.
            this.InvokeAsync("fWSCadastraListaProdutos", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        dados_lista}, this.fWSCadastraListaProdutosOperationCompleted, userState);
        }
        
        /// <summary>
        /// No subscriber means the result and any fault are discarded silently.
        /// </summary>
        private void OnfWSCadastraListaProdutosOperationCompleted(object arg) {
            if ((this._fWSCadastraListaProdutosCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The results array keeps the same order as the blocking call: status, then id.
                this._fWSCadastraListaProdutosCompleted(this, new fWSCadastraListaProdutosCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// id_lista goes out as xsd:integer. The reply again has a "status" part plus an out id.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fWSExcluiListaDesejoswsdl#fWSExcluiListaDesejos", RequestNamespace="urn:fWSExcluiListaDesejoswsdl", ResponseNamespace="urn:fWSExcluiListaDesejoswsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("status")]
        public string fWSExcluiListaDesejos([System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string pid_loja, string plogin, string psenha, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string id_lista, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] out string id) {
            // id_lista takes the fourth slot, matching its position in the method signature.
            object[] results = this.Invoke("fWSExcluiListaDesejos", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        id_lista});
            // The out id is read from the second response element, and the status from the first.
            id = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void fWSExcluiListaDesejosAsync(string pid_loja, string plogin, string psenha, string id_lista) {
            this.fWSExcluiListaDesejosAsync(pid_loja, plogin, psenha, id_lista, null);
        }
        
        public void fWSExcluiListaDesejosAsync(string pid_loja, string plogin, string psenha, string id_lista, object userState) {
            // Lazily creates the completion callback, once per client instance.
            if ((this.fWSExcluiListaDesejosOperationCompleted == null)) {
                this.fWSExcluiListaDesejosOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfWSExcluiListaDesejosOperationCompleted);
            }
            // Non-blocking send of the same four inputs. The completion is routed to
            // OnfWSExcluiListaDesejosOperationCompleted.
            this.InvokeAsync("fWSExcluiListaDesejos", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        id_lista}, this.fWSExcluiListaDesejosOperationCompleted, userState);
        }
        
        /// <summary>
        /// Drops the completion when _fWSExcluiListaDesejosCompleted has no handler.
        /// </summary>
        private void OnfWSExcluiListaDesejosOperationCompleted(object arg) {
            if ((this._fWSExcluiListaDesejosCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the base event data into fWSExcluiListaDesejosCompletedEventArgs without
                // reading the results.
                this._fWSExcluiListaDesejosCompleted(this, new fWSExcluiListaDesejosCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// idProdLista goes out as xsd:integer. The reply holds "status" and an out id.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fWSExcluirProdutoListawsdl#fWSExcluirProdutoLista", RequestNamespace="urn:fWSExcluirProdutoListawsdl", ResponseNamespace="urn:fWSExcluirProdutoListawsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("status")]
        public string fWSExcluirProdutoLista([System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string pid_loja, string plogin, string psenha, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string idProdLista, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] out string id) {
            // The request carries four values, with idProdLista last.
            object[] results = this.Invoke("fWSExcluirProdutoLista", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        idProdLista});
            // The out id comes from index 1 and the status from index 0.
            id = ((string)(results[1]));
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void fWSExcluirProdutoListaAsync(string pid_loja, string plogin, string psenha, string idProdLista) {
            this.fWSExcluirProdutoListaAsync(pid_loja, plogin, psenha, idProdLista, null);
        }
        
        public void fWSExcluirProdutoListaAsync(string pid_loja, string plogin, string psenha, string idProdLista, object userState) {
            // The callback is created only on the first async call of this operation.
            if ((this.fWSExcluirProdutoListaOperationCompleted == null)) {
                this.fWSExcluirProdutoListaOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfWSExcluirProdutoListaOperationCompleted);
            }
            // Starts the call and returns immediately. The outcome reaches the callback below.
            this.InvokeAsync("fWSExcluirProdutoLista", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        idProdLista}, this.fWSExcluirProdutoListaOperationCompleted, userState);
        }
        
        /// <summary>
        /// With no subscriber, the completion is ignored.
        /// </summary>
        private void OnfWSExcluirProdutoListaOperationCompleted(object arg) {
            if ((this._fWSExcluirProdutoListaCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Error and Cancelled pass through to subscribers, so they must check them before
                // using Results.
                this._fWSExcluirProdutoListaCompleted(this, new fWSExcluirProdutoListaCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The reply part is named "pagamentos" and is deserialized as a Pagamentos array. There is
        /// no out parameter.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fWSExportaPagamentosPedidowsdl#fWSExportaPagamentosPedidowsdl", RequestNamespace="fWSExportaPagamentosPedidowsdl", ResponseNamespace="fWSExportaPagamentosPedidowsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("pagamentos")]
        public Pagamentos[] fWSExportaPagamentosPedido([System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string pid_loja, string plogin, string psenha) {
            // Only the three leading values are sent, because this operation takes no further
            // input.
            object[] results = this.Invoke("fWSExportaPagamentosPedido", new object[] {
                        pid_loja,
                        plogin,
                        psenha});
            // The whole array is the single result element, so only index 0 is read.
            return ((Pagamentos[])(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void fWSExportaPagamentosPedidoAsync(string pid_loja, string plogin, string psenha) {
            this.fWSExportaPagamentosPedidoAsync(pid_loja, plogin, psenha, null);
        }
        
        public void fWSExportaPagamentosPedidoAsync(string pid_loja, string plogin, string psenha, object userState) {
            // Lazy, one-time creation of the completion callback.
            if ((this.fWSExportaPagamentosPedidoOperationCompleted == null)) {
                this.fWSExportaPagamentosPedidoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfWSExportaPagamentosPedidoOperationCompleted);
            }
            // Sends the same three values without blocking.
            this.InvokeAsync("fWSExportaPagamentosPedido", new object[] {
                        pid_loja,
                        plogin,
                        psenha}, this.fWSExportaPagamentosPedidoOperationCompleted, userState);
        }
        
        /// <summary>
        /// Discards the completion when nothing subscribes to _fWSExportaPagamentosPedidoCompleted.
        /// </summary>
        private void OnfWSExportaPagamentosPedidoOperationCompleted(object arg) {
            if ((this._fWSExportaPagamentosPedidoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The Pagamentos array stays inside Results, and the event-args type is what
                // exposes it.
                this._fWSExportaPagamentosPedidoCompleted(this, new fWSExportaPagamentosPedidoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Both idLista and idCliente go out as xsd:integer. The reply part "resultado" becomes a
        /// DadosBuscaListaVendas array.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fWSBuscavendaListaswsdl#fWSBuscavendaListas", RequestNamespace="urn:fWSBuscavendaListaswsdl", ResponseNamespace="urn:fWSBuscavendaListaswsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("resultado")]
        public DadosBuscaListaVendas[] fWSBuscavendaListas([System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string pid_loja, string plogin, string psenha, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string idLista, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string idCliente) {
            // Five inputs in signature order, with idCliente last.
            object[] results = this.Invoke("fWSBuscavendaListas", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        idLista,
                        idCliente});
            // The array is the only response element, so there is no out value to read.
            return ((DadosBuscaListaVendas[])(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void fWSBuscavendaListasAsync(string pid_loja, string plogin, string psenha, string idLista, string idCliente) {
            this.fWSBuscavendaListasAsync(pid_loja, plogin, psenha, idLista, idCliente, null);
        }
        
        public void fWSBuscavendaListasAsync(string pid_loja, string plogin, string psenha, string idLista, string idCliente, object userState) {
            // The callback is built once and reused for later calls.
            if ((this.fWSBuscavendaListasOperationCompleted == null)) {
                this.fWSBuscavendaListasOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfWSBuscavendaListasOperationCompleted);
            }
            // Non-blocking send of the five inputs. The completion is routed to
            // OnfWSBuscavendaListasOperationCompleted.
            this.InvokeAsync("fWSBuscavendaListas", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        idLista,
                        idCliente}, this.fWSBuscavendaListasOperationCompleted, userState);
        }
        
        /// <summary>
        /// When no handler is attached, the result and any error are lost.
        /// </summary>
        private void OnfWSBuscavendaListasOperationCompleted(object arg) {
            if ((this._fWSBuscavendaListasCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results, Error, Cancelled and UserState are copied into the operation-specific
                // event args.
                this._fWSBuscavendaListasCompleted(this, new fWSBuscavendaListasCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Like fWSBuscavendaListas but with only idLista as a filter. It returns DadosBuscaLista
        /// elements from the "resultado" part.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fWSBuscaListaswsdl#fWSBuscaListas", RequestNamespace="urn:fWSBuscaListaswsdl", ResponseNamespace="urn:fWSBuscaListaswsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("resultado")]
        public DadosBuscaLista[] fWSBuscaListas([System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string pid_loja, string plogin, string psenha, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string idLista) {
            // Four inputs, with idLista last.
            object[] results = this.Invoke("fWSBuscaListas", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        idLista});
            // The single response element is cast to DadosBuscaLista[].
            return ((DadosBuscaLista[])(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void fWSBuscaListasAsync(string pid_loja, string plogin, string psenha, string idLista) {
            this.fWSBuscaListasAsync(pid_loja, plogin, psenha, idLista, null);
        }
        
        public void fWSBuscaListasAsync(string pid_loja, string plogin, string psenha, string idLista, object userState) {
            // Lazily creates the completion callback for this operation.
            if ((this.fWSBuscaListasOperationCompleted == null)) {
                this.fWSBuscaListasOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfWSBuscaListasOperationCompleted);
            }
            // Returns immediately. The callback receives the outcome later.
            this.InvokeAsync("fWSBuscaListas", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        idLista}, this.fWSBuscaListasOperationCompleted, userState);
        }
        
        /// <summary>
        /// No subscriber means the completion is discarded.
        /// </summary>
        private void OnfWSBuscaListasOperationCompleted(object arg) {
            if ((this._fWSBuscaListasCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Event data is forwarded unchanged in fWSBuscaListasCompletedEventArgs.
                this._fWSBuscaListasCompleted(this, new fWSBuscaListasCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The reply part here is named "return", not "resultado", yet it maps to the same
        /// DadosBuscaLista type. data_inicial and data_final have no DataType, so they go out as
        /// plain xsd:string with whatever format the caller supplies.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fWSImportaListasDesejowsdl#fWSImportaListasDesejo", RequestNamespace="urn:fWSImportaListasDesejowsdl", ResponseNamespace="urn:fWSImportaListasDesejowsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public DadosBuscaLista[] fWSImportaListasDesejo([System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string pid_loja, string plogin, string psenha, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string idLista, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string idCliente, string data_inicial, string data_final) {
            // Seven inputs in signature order. The two date strings take the last two slots.
            object[] results = this.Invoke("fWSImportaListasDesejo", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        idLista,
                        idCliente,
                        data_inicial,
                        data_final});
            // The result array is the only response element.
            return ((DadosBuscaLista[])(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void fWSImportaListasDesejoAsync(string pid_loja, string plogin, string psenha, string idLista, string idCliente, string data_inicial, string data_final) {
            this.fWSImportaListasDesejoAsync(pid_loja, plogin, psenha, idLista, idCliente, data_inicial, data_final, null);
        }
        
        public void fWSImportaListasDesejoAsync(string pid_loja, string plogin, string psenha, string idLista, string idCliente, string data_inicial, string data_final, object userState) {
            // The callback is created once per instance.
            if ((this.fWSImportaListasDesejoOperationCompleted == null)) {
                this.fWSImportaListasDesejoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfWSImportaListasDesejoOperationCompleted);
            }
            // Non-blocking send of all seven inputs.
            this.InvokeAsync("fWSImportaListasDesejo", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        idLista,
                        idCliente,
                        data_inicial,
                        data_final}, this.fWSImportaListasDesejoOperationCompleted, userState);
        }
        
        /// <summary>
        /// The completion is dropped when _fWSImportaListasDesejoCompleted has no handler.
        /// </summary>
        private void OnfWSImportaListasDesejoOperationCompleted(object arg) {
            if ((this._fWSImportaListasDesejoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the base results and status flags into
                // fWSImportaListasDesejoCompletedEventArgs.
                this._fWSImportaListasDesejoCompleted(this, new fWSImportaListasDesejoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// id_registro and entidade are ref, so they are both sent and read back. campo and valor
        /// are sent only. id_registro goes out as xsd:integer.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fWSDadosRecursosExtraswsdl#fWSDadosRecursosExtras", RequestNamespace="urn:fWSDadosRecursosExtraswsdl", ResponseNamespace="urn:fWSDadosRecursosExtraswsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("status")]
        public string fWSDadosRecursosExtras([System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string pid_loja, string plogin, string psenha, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] ref string id_registro, ref string entidade, string campo, string valor) {
            // The ref values go in at positions 3 and 4, in their current state, alongside the
            // other inputs.
            object[] results = this.Invoke("fWSDadosRecursosExtras", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        id_registro,
                        entidade,
                        campo,
                        valor});
            // Response order is status, id_registro, entidade. Sending id_registro "5" and
            // receiving "9" leaves the caller's variable holding "9", and the same overwrite
            // applies to entidade.
            id_registro = ((string)(results[1]));
            entidade = ((string)(results[2]));
            // The status part is returned after both ref values have been updated.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// This overload takes id_registro and entidade by value, so the caller's variables are
        /// never updated. Any values read back arrive only inside the completion event's results.
        /// </summary>
        public void fWSDadosRecursosExtrasAsync(string pid_loja, string plogin, string psenha, string id_registro, string entidade, string campo, string valor) {
            this.fWSDadosRecursosExtrasAsync(pid_loja, plogin, psenha, id_registro, entidade, campo, valor, null);
        }
        
        public void fWSDadosRecursosExtrasAsync(string pid_loja, string plogin, string psenha, string id_registro, string entidade, string campo, string valor, object userState) {
            // Creates the completion callback lazily, once per instance.
            if ((this.fWSDadosRecursosExtrasOperationCompleted == null)) {
                this.fWSDadosRecursosExtrasOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfWSDadosRecursosExtrasOperationCompleted);
            }
            // Sends the same seven values without blocking.
            this.InvokeAsync("fWSDadosRecursosExtras", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        id_registro,
                        entidade,
                        campo,
                        valor}, this.fWSDadosRecursosExtrasOperationCompleted, userState);
        }
        
        /// <summary>
        /// Ignores the completion when no handler is attached.
        /// </summary>
        private void OnfWSDadosRecursosExtrasOperationCompleted(object arg) {
            if ((this._fWSDadosRecursosExtrasCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The three-element Results array, holding status, id_registro and entidade, is
                // passed on whole.
                this._fWSDadosRecursosExtrasCompleted(this, new fWSDadosRecursosExtrasCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// id_cliente and id_perfil go out as xsd:integer. The reply carries only the "status"
        /// part.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fWSRelacionaClientePerfilwsdl#fWSRelacionaClientePerfil", RequestNamespace="urn:fWSRelacionaClientePerfilwsdl", ResponseNamespace="urn:fWSRelacionaClientePerfilwsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("status")]
        public string fWSRelacionaClientePerfil([System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string pid_loja, string plogin, string psenha, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string id_cliente, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string id_perfil) {
            // Five inputs in signature order.
            object[] results = this.Invoke("fWSRelacionaClientePerfil", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        id_cliente,
                        id_perfil});
            // No out values, so only index 0 is read.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void fWSRelacionaClientePerfilAsync(string pid_loja, string plogin, string psenha, string id_cliente, string id_perfil) {
            this.fWSRelacionaClientePerfilAsync(pid_loja, plogin, psenha, id_cliente, id_perfil, null);
        }
        
        public void fWSRelacionaClientePerfilAsync(string pid_loja, string plogin, string psenha, string id_cliente, string id_perfil, object userState) {
            // The callback is created on the first async call and kept.
            if ((this.fWSRelacionaClientePerfilOperationCompleted == null)) {
                this.fWSRelacionaClientePerfilOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfWSRelacionaClientePerfilOperationCompleted);
            }
            // Non-blocking send. The result arrives at
            // OnfWSRelacionaClientePerfilOperationCompleted.
            this.InvokeAsync("fWSRelacionaClientePerfil", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        id_cliente,
                        id_perfil}, this.fWSRelacionaClientePerfilOperationCompleted, userState);
        }
        
        /// <summary>
        /// Without a subscriber, the completion and any fault are discarded.
        /// </summary>
        private void OnfWSRelacionaClientePerfilOperationCompleted(object arg) {
            if ((this._fWSRelacionaClientePerfilCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Event data is forwarded as fWSRelacionaClientePerfilCompletedEventArgs.
                this._fWSRelacionaClientePerfilCompleted(this, new fWSRelacionaClientePerfilCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same parameters and result as fWSRelacionaClientePerfil. Only the SOAPAction, the
        /// namespaces and the operation name tell the two calls apart.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fWSAtivaClientePerfilwsdl#fWSAtivaClientePerfil", RequestNamespace="urn:fWSAtivaClientePerfilwsdl", ResponseNamespace="urn:fWSAtivaClientePerfilwsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("status")]
        public string fWSAtivaClientePerfil([System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string pid_loja, string plogin, string psenha, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string id_cliente, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string id_perfil) {
            // The operation name passed to Invoke must match this method's name for the base class
            // to find its SOAP metadata.
            object[] results = this.Invoke("fWSAtivaClientePerfil", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        id_cliente,
                        id_perfil});
            // Returns the status part, the only response element.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void fWSAtivaClientePerfilAsync(string pid_loja, string plogin, string psenha, string id_cliente, string id_perfil) {
            this.fWSAtivaClientePerfilAsync(pid_loja, plogin, psenha, id_cliente, id_perfil, null);
        }
        
        public void fWSAtivaClientePerfilAsync(string pid_loja, string plogin, string psenha, string id_cliente, string id_perfil, object userState) {
            // The callback is created lazily and reused.
            if ((this.fWSAtivaClientePerfilOperationCompleted == null)) {
                this.fWSAtivaClientePerfilOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfWSAtivaClientePerfilOperationCompleted);
            }
            // Returns immediately. The outcome comes back through the callback.
            this.InvokeAsync("fWSAtivaClientePerfil", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        id_cliente,
                        id_perfil}, this.fWSAtivaClientePerfilOperationCompleted, userState);
        }
        
        /// <summary>
        /// Dropped when _fWSAtivaClientePerfilCompleted has no handler.
        /// </summary>
        private void OnfWSAtivaClientePerfilOperationCompleted(object arg) {
            if ((this._fWSAtivaClientePerfilCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results and status flags are passed on unchanged.
                this._fWSAtivaClientePerfilCompleted(this, new fWSAtivaClientePerfilCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same signature again. Only the action and namespace strings select this remote operation
        /// over the two similar ones.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fWSRemoveClientePerfilwsdl#fWSRemoveClientePerfil", RequestNamespace="urn:fWSRemoveClientePerfilwsdl", ResponseNamespace="urn:fWSRemoveClientePerfilwsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("status")]
        public string fWSRemoveClientePerfil([System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string pid_loja, string plogin, string psenha, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string id_cliente, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string id_perfil) {
            // Five inputs in the same order as the other client-profile calls.
            object[] results = this.Invoke("fWSRemoveClientePerfil", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        id_cliente,
                        id_perfil});
            // Only the status element is read.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void fWSRemoveClientePerfilAsync(string pid_loja, string plogin, string psenha, string id_cliente, string id_perfil) {
            this.fWSRemoveClientePerfilAsync(pid_loja, plogin, psenha, id_cliente, id_perfil, null);
        }
        
        public void fWSRemoveClientePerfilAsync(string pid_loja, string plogin, string psenha, string id_cliente, string id_perfil, object userState) {
            // One-time creation of this operation's completion callback.
            if ((this.fWSRemoveClientePerfilOperationCompleted == null)) {
                this.fWSRemoveClientePerfilOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfWSRemoveClientePerfilOperationCompleted);
            }
            // Non-blocking send of the five inputs.
            this.InvokeAsync("fWSRemoveClientePerfil", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        id_cliente,
                        id_perfil}, this.fWSRemoveClientePerfilOperationCompleted, userState);
        }
        
        /// <summary>
        /// With no subscriber, the result and any error go unreported.
        /// </summary>
        private void OnfWSRemoveClientePerfilOperationCompleted(object arg) {
            if ((this._fWSRemoveClientePerfilCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the completion data in fWSRemoveClientePerfilCompletedEventArgs for
                // subscribers.
                this._fWSRemoveClientePerfilCompleted(this, new fWSRemoveClientePerfilCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}
