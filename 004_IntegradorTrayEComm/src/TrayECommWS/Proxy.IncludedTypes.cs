/*
 * Plain classes that give the SOAP reader a .NET type for each encoded type name the service can
 * send, so that xsi:type references in a response resolve to an object. Four classes carry
 * properties read elsewhere in the program; the rest declare no members, so their child elements
 * are skipped and an instance holds no data. Every class shares one SoapType namespace, and
 * changing it on a single class would stop that type from matching the server's type references.
 */
namespace Integrador_TrayEComm.TrayECommWS {
    using System.Xml.Serialization;

    // Data classes named by the proxy's SoapInclude attributes and signatures, in the SOAP type
    // namespace of Proxy.cs so that RPC/encoded arrays of them deserialise. Members: those the callers use.

    [SoapType(Namespace="http://loja.commercesuite.example/webservice/v2/ws_servidor.php")]
    public class FormaPagamento {
        /// <summary>
        /// The id is tagged as xsd:integer for the SOAP encoding but kept as a string, so the
        /// program never parses it into a numeric type and a value of any length passes through as
        /// text.
        /// </summary>
        [SoapElement(DataType="integer")] public string id_forma_pagamento { get; set; }
        public string nome_forma_pagamento { get; set; }
    }

    [SoapType(Namespace="http://loja.commercesuite.example/webservice/v2/ws_servidor.php")]
    public class Categoria {
        /// <summary>
        /// Same integer-as-string mapping as the payment id; this is the only property, so the
        /// serialiser ignores any other category element in a response.
        /// </summary>
        [SoapElement(DataType="integer")] public string id_categoria { get; set; }
    }

    [SoapType(Namespace="http://loja.commercesuite.example/webservice/v2/ws_servidor.php")]
    public class InformacaoSimples {
        /// <summary>
        /// Plain strings with no DataType, so the text the server sends is kept as it is, empty
        /// strings included.
        /// </summary>
        public string TipoNome { get; set; }
        public string Texto { get; set; }
    }

    [SoapType(Namespace="http://loja.commercesuite.example/webservice/v2/ws_servidor.php")]
    public class DadosNotaFiscal {
        /// <summary>
        /// Each instance holds one name and value pair as text; nothing here checks the name
        /// against a known set.
        /// </summary>
        public string campo { get; set; }
        public string valor { get; set; }
    }

    /// <summary>
    /// These classes declare no members, so deserialising one yields an empty object that only
    /// satisfies type resolution.
    /// </summary>
    [SoapType(Namespace="http://loja.commercesuite.example/webservice/v2/ws_servidor.php")] public class DadosListaProdutos { }
    [SoapType(Namespace="http://loja.commercesuite.example/webservice/v2/ws_servidor.php")] public class ProdutosRelacionados { }
    [SoapType(Namespace="http://loja.commercesuite.example/webservice/v2/ws_servidor.php")] public class ProdutosKit { }
    [SoapType(Namespace="http://loja.commercesuite.example/webservice/v2/ws_servidor.php")] public class Chaves { }
    [SoapType(Namespace="http://loja.commercesuite.example/webservice/v2/ws_servidor.php")] public class StatusPedidos { }
    [SoapType(Namespace="http://loja.commercesuite.example/webservice/v2/ws_servidor.php")] public class Endereco { }
    [SoapType(Namespace="http://loja.commercesuite.example/webservice/v2/ws_servidor.php")] public class ImportaVariaProduto { }
    [SoapType(Namespace="http://loja.commercesuite.example/webservice/v2/ws_servidor.php")] public class EnderecoClienteComId { }
    [SoapType(Namespace="http://loja.commercesuite.example/webservice/v2/ws_servidor.php")] public class Informacao { }
    [SoapType(Namespace="http://loja.commercesuite.example/webservice/v2/ws_servidor.php")] public class DadosListaDesejos { }
    [SoapType(Namespace="http://loja.commercesuite.example/webservice/v2/ws_servidor.php")] public class Valor { }
    [SoapType(Namespace="http://loja.commercesuite.example/webservice/v2/ws_servidor.php")] public class DadosPedidosEtiquetaMercadoLivre { }
    [SoapType(Namespace="http://loja.commercesuite.example/webservice/v2/ws_servidor.php")] public class NotaFiscalPedido { }
    [SoapType(Namespace="http://loja.commercesuite.example/webservice/v2/ws_servidor.php")] public class RelacionamentoImposto { }
    [SoapType(Namespace="http://loja.commercesuite.example/webservice/v2/ws_servidor.php")] public class GrupoImposto { }
    [SoapType(Namespace="http://loja.commercesuite.example/webservice/v2/ws_servidor.php")] public class ProdutoPreco { }
    [SoapType(Namespace="http://loja.commercesuite.example/webservice/v2/ws_servidor.php")] public class DadosBuscaLista { }
    [SoapType(Namespace="http://loja.commercesuite.example/webservice/v2/ws_servidor.php")] public class DadosBuscaListaVendas { }
    [SoapType(Namespace="http://loja.commercesuite.example/webservice/v2/ws_servidor.php")] public class Pagamentos { }
}
