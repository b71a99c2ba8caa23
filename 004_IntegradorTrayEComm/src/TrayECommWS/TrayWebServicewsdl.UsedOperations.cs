/*
 * Synchronous SOAP RPC calls to the store's web service. Each method packs its arguments into an
 * object array in parameter order, passes it to the inherited Invoke with the operation name, and
 * unpacks the array that comes back. Every call repeats the store id, login and password as its
 * first three arguments, and the methods keep no state of their own between calls. Invoke puts the
 * return value at index 0 and any ref or out values after it. So methods with a ref or out
 * parameter also read index 1, and those without one read only index 0. The target address is the
 * inherited Url property, which the callers set before the first call.
 */
namespace Integrador_TrayEComm.TrayECommWS {
    // The synchronous operations the callers use, in the pattern of TrayWebServicewsdl.ListProfileOperations.cs.
    public partial class TrayWebServicewsdl : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// The SOAPAction header is the operation's urn, then '#', then the operation name. The
        /// same urn names both the request and the response elements, and the return value is read
        /// from the response element named status.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fWSCadastraCategoriawsdl#fWSCadastraCategoria", RequestNamespace="urn:fWSCadastraCategoriawsdl", ResponseNamespace="urn:fWSCadastraCategoriawsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("status")]
        public string fWSCadastraCategoria([System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string pid_loja, string plogin, string psenha, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] ref string id_categoria, string nome, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string id_categoria_pai) {
            // Invoke matches this array to the method's parameters by position, so the order here
            // must follow the signature. id_categoria is sent as a ref value. Like pid_loja and
            // id_categoria_pai, it is declared xsd:integer on the wire but held as a string.
            object[] results = this.Invoke("fWSCadastraCategoria", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        id_categoria,
                        nome,
                        id_categoria_pai});
            // Whatever the caller passed in id_categoria is replaced by the value the service
            // returns. A response value of another type makes this cast throw
            // InvalidCastException.
            id_categoria = ((string)(results[1]));
            // The status text is handed back unchecked, and judging success is left to the caller.
            return ((string)(results[0]));
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fWSCadastraProdutoSimpleswsdl#fWSCadastraProdutoSimples", RequestNamespace="urn:fWSCadastraProdutoSimpleswsdl", ResponseNamespace="urn:fWSCadastraProdutoSimpleswsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("status")]
        public string fWSCadastraProdutoSimples([System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string pid_loja, string plogin, string psenha, ref string id_produto, string nome, string descricao, InformacaoSimples[] informacoes, string marca, string modelo, string peso, string ean, string disponivel) {
            // All twelve parameters go out, with id_produto as a ref value. Unlike the ids of the
            // other operations, it carries no xsd:integer mark, so it is sent as a plain string.
            object[] results = this.Invoke("fWSCadastraProdutoSimples", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        id_produto,
                        nome,
                        descricao,
                        informacoes,
                        marca,
                        modelo,
                        peso,
                        ean,
                        disponivel});
            // The id the service returns replaces the caller's id_produto.
            id_produto = ((string)(results[1]));
            return ((string)(results[0]));
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fWSRelacionaCategProdutowsdl#fWSRelacionaCategProduto", RequestNamespace="urn:fWSRelacionaCategProdutowsdl", ResponseNamespace="urn:fWSRelacionaCategProdutowsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("status")]
        public string fWSRelacionaCategProduto([System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string pid_loja, string plogin, string psenha, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string id_categoria, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string id_produto, Categoria[] categorias, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] out string id) {
            // The out parameter id is not sent, so the array has six entries for seven parameters.
            // categorias goes out as an array of Categoria.
            object[] results = this.Invoke("fWSRelacionaCategProduto", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        id_categoria,
                        id_produto,
                        categorias});
            // id is filled only from the response, at index 1 after the status.
            id = ((string)(results[1]));
            return ((string)(results[0]));
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fWSFormasPagamentosDisponiveiswsdl#fWSFormasPagamentosDisponiveis", RequestNamespace="urn:fWSFormasPagamentosDisponiveiswsdl", ResponseNamespace="urn:fWSFormasPagamentosDisponiveiswsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("status")]
        public string fWSFormasPagamentosDisponiveis([System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string pid_loja, string plogin, string psenha, string id_forma_pagamento, out FormaPagamento[] formas_pagamento) {
            // formas_pagamento is an out parameter and is not sent. id_forma_pagamento has no
            // xsd:integer mark and goes out as a plain string.
            object[] results = this.Invoke("fWSFormasPagamentosDisponiveis", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        id_forma_pagamento});
            // The payment forms arrive at index 1. If the element there is not a FormaPagamento
            // array, the cast throws.
            formas_pagamento = ((FormaPagamento[])(results[1]));
            return ((string)(results[0]));
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fWSImportaClientePorIdwsdl#fWSImportaClientePorId", RequestNamespace="urn:fWSImportaClientePorIdwsdl", ResponseNamespace="urn:fWSImportaClientePorIdwsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("clientes")]
        public Cliente[] fWSImportaClientePorId([System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string pid_loja, string plogin, string psenha, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string id_cliente) {
            // With no ref or out parameter, the response holds only the clientes array, so only
            // index 0 is read.
            object[] results = this.Invoke("fWSImportaClientePorId", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        id_cliente});
            // WSImportaClientes treats a null or empty array here as no answer from the store.
            return ((Cliente[])(results[0]));
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fWSImportaPedidoswsdl#fWSImportaPedidos", RequestNamespace="urn:fWSImportaPedidoswsdl", ResponseNamespace="urn:fWSImportaPedidoswsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("pedidos")]
        public Pedido[] fWSImportaPedidos([System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string pid_loja, string plogin, string psenha, string data_inicial, string data_final, string status, string id_inicial, string id_final) {
            // The dates, status and id range are sent as plain strings in whatever form the caller
            // gives, because this method applies no format or check to them.
            object[] results = this.Invoke("fWSImportaPedidos", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        data_inicial,
                        data_final,
                        status,
                        id_inicial,
                        id_final});
            return ((Pedido[])(results[0]));
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fWSImportaItensPedidoPorIdwsdl#fWSImportaItensPedidoPorId", RequestNamespace="urn:fWSImportaItensPedidoPorIdwsdl", ResponseNamespace="urn:fWSImportaItensPedidoPorIdwsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("itens")]
        public Item_pedido[] fWSImportaItensPedidoPorId([System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string pid_loja, string plogin, string psenha, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string id_pedido) {
            // Same shape as the client lookup: one integer-marked id after the credentials, and
            // only the itens array read back.
            object[] results = this.Invoke("fWSImportaItensPedidoPorId", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        id_pedido});
            return ((Item_pedido[])(results[0]));
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fWSImportaParcelasPedidoPorIdwsdl#fWSImportaParcelasPedidoPorId", RequestNamespace="urn:fWSImportaParcelasPedidoPorIdwsdl", ResponseNamespace="urn:fWSImportaParcelasPedidoPorIdwsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("parcelas")]
        public Parcela_pedido[] fWSImportaParcelasPedidoPorId([System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string pid_loja, string plogin, string psenha, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string id_pedido) {
            // Same shape as the item lookup, reading the parcelas array for the order id.
            object[] results = this.Invoke("fWSImportaParcelasPedidoPorId", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        id_pedido});
            return ((Parcela_pedido[])(results[0]));
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fWSAtualizaPrecoProdutowsdl#fWSAtualizaPrecoProduto", RequestNamespace="urn:fWSAtualizaPrecoProdutowsdl", ResponseNamespace="urn:fWSAtualizaPrecoProdutowsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("status")]
        public string fWSAtualizaPrecoProduto([System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string pid_loja, string plogin, string psenha, string cod_referencia, ref string id_produto, string preco, string preco_promocao, string data_inicial_promocao, string data_final_promocao) {
            // Nine values go out. id_produto is ref and cod_referencia is a plain string. preco,
            // preco_promocao and the promotion dates are strings whose format is up to the caller.
            object[] results = this.Invoke("fWSAtualizaPrecoProduto", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        cod_referencia,
                        id_produto,
                        preco,
                        preco_promocao,
                        data_inicial_promocao,
                        data_final_promocao});
            // The product id returned by the service replaces the caller's value, so the caller's
            // variable holds the returned id afterwards.
            id_produto = ((string)(results[1]));
            return ((string)(results[0]));
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fWSAtualizaProdutoDisponivelwsdl#fWSAtualizaProdutoDisponivel", RequestNamespace="urn:fWSAtualizaProdutoDisponivelwsdl", ResponseNamespace="urn:fWSAtualizaProdutoDisponivelwsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("status")]
        public string fWSAtualizaProdutoDisponivel([System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string pid_loja, string plogin, string psenha, string cod_referencia, ref string id_produto, string disponivel) {
            // Six values go out with id_produto as ref. WSAtualizaProdutoDisponivel passes the
            // literal "N" as cod_referencia and the row's DISPONIVEL text as disponivel.
            object[] results = this.Invoke("fWSAtualizaProdutoDisponivel", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        cod_referencia,
                        id_produto,
                        disponivel});
            // The returned id overwrites the caller's id_produto before the status is returned.
            id_produto = ((string)(results[1]));
            return ((string)(results[0]));
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fWSAtualizaEstoqueProdutowsdl#fWSAtualizaEstoqueProduto", RequestNamespace="urn:fWSAtualizaEstoqueProdutowsdl", ResponseNamespace="urn:fWSAtualizaEstoqueProdutowsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("status")]
        public string fWSAtualizaEstoqueProduto([System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string pid_loja, string plogin, string psenha, string cod_referencia, ref string id_produto, string estoque) {
            // Same order as the availability call, with estoque in place of disponivel.
            // WSAtualizaEstoqueProduto sends the quantity with its commas turned into dots.
            object[] results = this.Invoke("fWSAtualizaEstoqueProduto", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        cod_referencia,
                        id_produto,
                        estoque});
            id_produto = ((string)(results[1]));
            // In WSAtualizaEstoqueProduto only the exact string "ok" counts as success. Any other
            // status, null included, is logged there as an error.
            return ((string)(results[0]));
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fWSAtualizaListaToDowsdl#fWSAtualizaListaToDo", RequestNamespace="urn:fWSAtualizaListaToDowsdl", ResponseNamespace="urn:fWSAtualizaListaToDowsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("status")]
        public string fWSAtualizaListaToDo([System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string pid_loja, string plogin, string psenha, string entidade, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] ref string id_entidade) {
            // entidade is a plain string and id_entidade is an xsd:integer ref value, the fifth
            // and last entry.
            object[] results = this.Invoke("fWSAtualizaListaToDo", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        entidade,
                        id_entidade});
            // The service's id_entidade overwrites the caller's.
            id_entidade = ((string)(results[1]));
            return ((string)(results[0]));
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:fWSCadastraNotaFiscalPedidowsdl#fWSCadastraNotaFiscalPedido", RequestNamespace="urn:fWSCadastraNotaFiscalPedidowsdl", ResponseNamespace="urn:fWSCadastraNotaFiscalPedidowsdl")]
        [return: System.Xml.Serialization.SoapElementAttribute("status")]
        public string fWSCadastraNotaFiscalPedido([System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string pid_loja, string plogin, string psenha, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] string id_pedido, DadosNotaFiscal[] dados_nota, [System.Xml.Serialization.SoapElementAttribute(DataType="integer")] out string id_nota) {
            // The out id_nota is left out of the request, which ends with the dados_nota array.
            object[] results = this.Invoke("fWSCadastraNotaFiscalPedido", new object[] {
                        pid_loja,
                        plogin,
                        psenha,
                        id_pedido,
                        dados_nota});
            // id_nota comes only from index 1 of the response.
            id_nota = ((string)(results[1]));
            return ((string)(results[0]));
        }
    }
}
