using System.Linq;
using System.Text.RegularExpressions;
using BrireZa.Servico;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AFV.Tests
{
    // 004 (Tray e-commerce, SOAP RPC/encoded), run as the service runs an Ecommerce integration job.
    public class TrayEcommTests
    {
        // One result set: positional columns C0..Cn-1 with values set by index, or named columns (NAME:type, varchar by default).
        static string Row(string proc, int n, params (int i, string v)[] set) => Tab(proc, string.Join(" ", Enumerable.Range(0, n).Select(i => "C" + i)),
            Enumerable.Range(0, n).Select(i => set.FirstOrDefault(p => p.i == i).v).ToArray());
        static string Tab(string proc, string cols, params string[][] rows) => new JObject
        {
            [proc.StartsWith("PRC_") ? "proc" : "sql"] = proc,
            ["results"] = new JArray(new JObject
            {
                ["columns"] = new JArray(cols.Split(' ').Select(c => new JArray(c.Split(':')[0], c.Contains(":") ? c.Split(':')[1] : "varchar"))),
                ["rows"] = new JArray(rows.Select(r => new JArray(r)))
            })
        }.ToString();

        // The store's SOAP answer to one operation (a fault when parts start with "!").
        static JObject Soap(string op, string parts, string bodyMatch = null) => new JObject
        {
            ["method"] = "POST", ["header"] = new JObject { ["SOAPAction"] = "#" + op + "$" }, ["bodyMatch"] = bodyMatch,
            ["status"] = parts.StartsWith("!") ? 500 : 200, ["contentType"] = "text/xml; charset=utf-8",
            ["body"] = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><E:Envelope xmlns:E=\"http://schemas.xmlsoap.org/soap/envelope/\" " +
                "xmlns:C=\"http://schemas.xmlsoap.org/soap/encoding/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" " +
                "xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:t=\"http://loja.commercesuite.example/webservice/v2/ws_servidor.php\" " +
                "E:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\"><E:Body>" + (parts.StartsWith("!")
                ? "<E:Fault><faultcode>E:Server</faultcode><faultstring>" + parts.Substring(1) + "</faultstring></E:Fault>"
                : "<r:" + op + "Response xmlns:r=\"urn:" + op + "wsdl\">" + parts + "</r:" + op + "Response>") + "</E:Body></E:Envelope>"
        };
        /// <summary>
        /// Builds a SOAP-encoded array whose arrayType carries the item count, e.g. Arr("itens",
        /// "Item_pedido", x) declares t:Item_pedido[1] and wraps x in one typed item element.
        /// </summary>
        static string Arr(string name, string type, params string[] items) => "<" + name + " xsi:type=\"C:Array\" C:arrayType=\"t:" + type + "[" + items.Length + "]\">" +
            string.Concat(items.Select(i => "<item xsi:type=\"t:" + type + "\">" + i + "</item>")) + "</" + name + ">";

        // Job 7, integration 1 of type Ecommerce running cmd for division 2; the store answers at WS_HOST.
        static StandIns Run(string cmd, JObject[] soap, params string[] rules)
        {
            // One shared instance for the whole run, so every rule set below replaces what the
            // previous test loaded.
            var s = StandIns.Get();
            // Replaces the HTTP rules and empties the HTTP log, so HttpLog only shows requests
            // made by this run.
            s.HttpRules(new JArray(soap).ToString());
            s.SqlRules("[" + string.Join(",", new[] {
                Row("PRC_AFVC_GETJOB", 24, (0, "7"), (4, "5"), (18, "1"), (19, "2")),
                Row("PRC_AFVC_GETPDASCONFIG", 49, (12, "01999103")),
                Row("PRC_AFVC_GETINTEGRACAO", 13, (0, "1"), (10, "3"), (11, cmd)),
                Row("PRC_AFVC_GETCONFIG_ECOMM", 27, (1, "2"), (3, "77"), (4, "loja"), (5, "segredo"), (6, "2"), (16, s.HttpUrl + "/webservice/v2/ws_servidor.php"),
                    (17, "5"), (18, "1"), (20, "4"), (21, "9"), (22, "PAGO"), (23, "S"), (24, "N"), (25, "3")) }.Concat(rules)) + "]");
            // The tests read both logs as soon as Processar returns, so they depend on every SOAP
            // request and SQL call having been made by then.
            new Jobs(7).Processar(1, null);
            return s;
        }

        // "op:value:value ..." of every SOAP request: the values of the elements named, in that order.
        static string Requests(StandIns s, params string[] parts) => string.Join(" ", s.HttpLog().Select(r =>
            Regex.Match((string)r["headers"]["SOAPAction"], "#(\\w+)").Groups[1].Value + string.Concat(parts.SelectMany(p =>
                Regex.Matches((string)r["body"], "<" + p + "\\b[^>]*>([^<]*)<").Cast<Match>().Select(m => ":" + m.Groups[1].Value)))));

        // "v/v/v ..." of the parameters named, for each call of the procedure.
        static string Params(StandIns s, string proc, params string[] names) =>
            string.Join(" ", s.SqlCalls(proc).Select(c => string.Join("/", names.Select(n => StandIns.Param(c, n)))));

        /// <summary>
        /// Categories with no store id are sent level by level, and the ids the store returns are
        /// written back before parents are linked.
        /// </summary>
        [Fact]
        public void CategoriesAreCreatedLevelByLevelThenLinkedToTheirParents()
        {
            // The first SOAP rule answers only a body containing Bebidas, with id 501, and the
            // second answers any other body, with id 502. The Replace calls add a @PNIVEL value to
            // each rule, so level 1 returns Bebidas and level 2 returns Sucos.
            var s = Run("fWSCadastraCategoria", new[] {
                Soap("fWSCadastraCategoria", "<status>ok</status><id_categoria>501</id_categoria>", ">Bebidas<"),
                Soap("fWSCadastraCategoria", "<status>ok</status><id_categoria>502</id_categoria>") },
                Tab("PRC_ECTRAY_RETCATEGSEMID", "ID_NIVEL DESCRICAO", new[] { "10", "Bebidas" }).Replace("\"results\"", "\"params\": { \"@PNIVEL\": 1 }, \"results\""),
                Tab("PRC_ECTRAY_RETCATEGSEMID", "ID_NIVEL DESCRICAO", new[] { "20", "Sucos" }).Replace("\"results\"", "\"params\": { \"@PNIVEL\": 2 }, \"results\""),
                Tab("PRC_ECTRAY_PROCESSA_RELACCATEG", "CATEG_FILHO CATEG_PAI NIVEL_FILHO ID_NIVEL_FILHO", new[] { "502", "501", "2", "20" }));
            // Both new categories are sent with id 0, and the linking call then sends child 502
            // with parent 501 taken from the relation row.
            Assert.Equal("fWSCadastraCategoria:0:Bebidas:0 fWSCadastraCategoria:0:Sucos:0 fWSCadastraCategoria:502::501", Requests(s, "id_categoria", "nome", "id_categoria_pai"));
            // Level 1 row 10 gets 501, level 2 row 20 gets 502, and the third update sets parent
            // 501 for 502.
            Assert.Equal("1/10/501/ 2/20/502/ 2/20/502/501", Params(s, "UPDATE EC_CATEGORIA", "@PNIVEL", "@PID_NIVEL", "@PID_CATEGORIA", "@PID_CATEGORIAPAI"));

            // The relation procedure's flag "S" (categories not yet in the store) stops the linking.
            s = Run("fWSCadastraCategoria", new JObject[0], Tab("PRC_ECTRAY_PROCESSA_RELACCATEG", "CATEG_FILHO CATEG_PAI NIVEL_FILHO ID_NIVEL_FILHO", new[] { "502", "501", "2", "20" })
                .Replace("\"results\"", "\"output\": { \"@PFLAG\": \"S\" }, \"results\""));
            // With no SOAP rules loaded, an empty log shows that no request was attempted at all.
            Assert.Empty(s.HttpLog());
            // The assertion checks for the message as a substring, because Params joins the log
            // texts of every job-log call into one string.
            Assert.Contains("EXISTEM CATEGORIAS AINDA NÃO INTEGRADAS", Params(s, "PRC_AFVC_SETAGENDAMENTO_JOB_LOG", "@PTEXTO_LOG"));
        }

        /// <summary>
        /// Both commands end by sending the price, but they differ in what comes before it and in
        /// whether the product row is marked as integrated.
        /// </summary>
        [Theory]
        [InlineData("fWSCadastraProdutoSimples", "fWSCadastraProdutoSimples:123:Suco de uva:S fWSRelacionaCategProduto:555:502:502:501 fWSAtualizaPrecoProduto:555:10.90")]
        [InlineData("fWSAtualizaEstoqueProduto", "fWSAtualizaEstoqueProduto:555:12.5 fWSAtualizaPrecoProduto:555:10.90 fWSAtualizaProdutoDisponivel:555:S")]
        public void ProductsStockAndPricesReachTheStore(string cmd, string expected)
        {
            // Every operation gets the same answer carrying id_produto 555, which is why 555
            // appears in each request after the first. Prices and stock come back from SQL with
            // decimal commas ("10,90", "12,5").
            var s = Run(cmd, new[] { "fWSCadastraProdutoSimples", "fWSRelacionaCategProduto", "fWSAtualizaPrecoProduto", "fWSAtualizaEstoqueProduto", "fWSAtualizaProdutoDisponivel" }
                    .Select(op => Soap(op, "<status>ok</status><id_produto>555</id_produto><id>1</id>")).ToArray(),
                Row("PRC_ECTRAY_CADPRODSIMPLES", 12, (0, "123"), (2, "Suco de uva"), (5, "MOD-1"), (9, "10/01/2024"), (10, "N"), (11, "01/01/2024")),
                Row("PRC_ECTRAY_GETRELACPRODXCATEGS", 6, (2, "555"), (3, ""), (4, "502"), (5, "501")),
                Row("PRC_ECTRAY_GETPRECOLSTPRCPDR", 6, (1, "555"), (4, "10,90"), (5, "0,00")),
                Tab("PRC_ECTRAY_GETPRODS_ESTOQDISPONIB", "ID_PRODUTO QTD_ESTOQUE DISPONIVEL", new[] { "555", "12,5", "S" }));
            // The SQL values "10,90" and "12,5" reach the store as 10.90 and 12.5, with a dot as
            // the decimal separator.
            Assert.Equal(expected, Requests(s, "id_produto", "nome", "id_categoria", "preco", "estoque", "disponivel"));
            // A zero promotional price is sent empty, which clears it, not as 0.00.
            Assert.DoesNotContain(":0.00", Requests(s, "preco_promocao"));
            // Only product registration writes the store id back, pairing product 123 with 555.
            // The stock command makes no such call, so Params gives "".
            Assert.Equal(cmd == "fWSCadastraProdutoSimples" ? "123/555" : "", Params(s, "UPDATE CE_PRODUTOS SET INTEGRADO_ECOMM", "@PCOD_PROD", "@PCOD_PROD_INTEGRACAO"));
        }

        /// <summary>
        /// Customers of pending orders are fetched and staged, then the order with its items and
        /// instalments is staged and inserted as a sales order, and the store's to-do entry is
        /// updated.
        /// </summary>
        [Fact]
        public void ClientsAndOrdersAreStagedThenTheOrderReachesTheSalesSystem()
        {
            // The client list is answered for order 899, while the order, item and instalment
            // answers belong to order 900.
            var s = Run("fWSImportaPedidos", new[] {
                Soap("fWSImportaClientePorId", Arr("clientes", "Cliente", "<id_pedido>899</id_pedido><id_cliente>300</id_cliente><tipo_pessoa>F</tipo_pessoa><cliente>Ana Souza</cliente>" +
                    "<cnpj_cpf>123.456.789-01</cnpj_cpf><ie_rg>MG123</ie_rg><data_nasc>1990-05-01</data_nasc><email>ana@loja.example</email><cep>30100-000</cep><uf>MG</uf>")),
                Soap("fWSImportaPedidos", Arr("pedidos", "Pedido", "<id_pedido>900</id_pedido><id_cliente>300</id_cliente><data_pedido>2024-03-25</data_pedido><hora_pedido>1435</hora_pedido>" +
                    "<total>150.00</total><desconto>10.00</desconto><valor_cupom>0.00</valor_cupom><comissao>0.00</comissao><valor_frete>12.00</valor_frete><valor_imposto>0.00</valor_imposto><status>PAGO</status>")),
                Soap("fWSImportaItensPedidoPorId", Arr("itens", "Item_pedido", "<id_pedido>900</id_pedido><id_produto>555</id_produto><preco>75.00</preco><custo>0</custo><comissao>0</comissao><quantidade>2</quantidade><status>PAGO</status>")),
                Soap("fWSImportaParcelasPedidoPorId", Arr("parcelas", "Parcela_pedido", "<id_parcela>1</id_parcela><id_pedido>900</id_pedido><forma_pagamento>Boleto</forma_pagamento><data_vencimento>2024-03-30</data_vencimento>" +
                    "<valor>152.00</valor><data_pagamento>2024-03-26</data_pagamento><data_confirmacao>2024-03-26</data_confirmacao><valor_pago>152.00</valor_pago><id_forma_pagamento>4</id_forma_pagamento><qt_parcelas>1</qt_parcelas><status>PAGO</status>")),
                Soap("fWSAtualizaListaToDo", "<status>ok</status><id_entidade>900</id_entidade>") },
                Tab("PRC_ECTRAY_GETCLIPENDENTEPREINTEGRA", "ID_CLIENTE ID_PEDIDO", new[] { "300", "899" }),
                Tab("COD_CLI FROM TCLIENTES", "COD_CLI", new[] { "0" }),
                Tab("FROM EC_PED(IDO|ITEM|PARC)_PREINTEGRACAO", "COD_EMP:int", new[] { "0" }),
                Tab("PRC_ECTRAY_GETPREINTEGRACAOPED", "ID_PEDIDO QTD_ITENS COD_PED FRETE COD_CLI DATA HORA TOTAL DESCONTO CUPOM VLR_FRETE RASTREIO OBS OBS_FRETE IMPOSTO ID_CUPOM CLIPEDFIN CONF_PGT_EC C18 C19 COD_CPG DT_SINC C22 OBS_LOJA",
                    new[] { "900", "1", "900", "SEDEX", "41", "2024-03-25", "1435", "150,00", "10,00", "0,00", "12,00", "", "", "", "0,00", "", "S", "1", "", "", "0", "2024-03-25 14:35:00", "", "" }),
                Row("PRC_ECTRAY_GETPREINTEGRACAOITENS", 8, (2, "900"), (3, "555"), (4, "150,00"), (6, "UN"), (7, "2")),
                @"{ ""proc"": ""PRC_AFVC_INSERE_PV_PEDIDO"", ""output"": { ""@PCOD_PED"": 5001 } }");
            // The client request carries id 300 from the pending row, and the order import sends
            // neither id. Items, instalments and the to-do update all send order 900.
            Assert.Equal("fWSImportaClientePorId:300 fWSImportaPedidos fWSImportaItensPedidoPorId:900 fWSImportaParcelasPedidoPorId:900 fWSAtualizaListaToDo:900", Requests(s, "id_cliente", "id_pedido", "id_entidade"));
            // The CPF reaches the client insert as digits only (123.456.789-01 becomes
            // 12345678901), and 9 and 5 match indexes 21 and 17 of the configuration row. The
            // sales order value is 150 total minus 10 discount, which gives 140; the freight of 12
            // is not added. It goes to client 41 from the pre-integration row with payment code 3,
            // matching index 25 of the configuration row.
            Assert.Equal("12345678901/9/5 150/S 75/2 152/4 140/41/3 555/2", string.Join(" ", Params(s, "PRC_ECTRAY_INSERE_TCLIENTES", "@PCNPJ_CPF", "@PCOD_CID_UP", "@PCOD_LSTPRC"),
                Params(s, "PRC_ECTRAY_INSERE_PEDPREINTEGRA", "@PTOTAL", "@PFINALIZA"), Params(s, "PRC_ECTRAY_INSEREITEM_PREINTEGRACAO", "@PVLR_VENDA", "@PQTD"),
                Params(s, "PRC_ECTRAY_INSEREPARC_PREINTEGRACAO", "@PVALOR", "@PID_FPECOMM"), Params(s, "PRC_AFVC_INSERE_PV_PEDIDO", "@PVR_PEDIDO", "@PCOD_CLI", "@PCOD_PAGTO"),
                Params(s, "PRC_AFVC_INSERE_PV_PED_ITEM", "@PCOD_PROD", "@PQTD")));
        }

        [Theory]
        [InlineData("<status>ok</status><id_nota>NF77</id_nota>", "5001/900/NF77", "")]
        [InlineData("!Pedido 900 inexistente", "", "ERRO : ERRO AO EXECUTAR ATUALIZAÇÃO DE DADOS DE NFE. MSG. ORIG.: PEDIDO 900 INEXISTENTE")]
        public void InvoicesAreExportedAndAFaultReachesTheJobLog(string answer, string stored, string error)
        {
            // The invoice row holds a date with time, a comma decimal and the store order id 900
            // beside the local order 5001.
            var s = Run("fWSCadastraNotaFiscalPedido", new[] { Soap("fWSCadastraNotaFiscalPedido", answer) },
                Tab("PRC_ECTRAY_GETDADOSNFE", "COD_DIV COD_PED ID_PEDIDO DATA_EMISSAO NUMERO_NOTA SERIE_NOTA VALOR_NOTA CHAVE_NOTA",
                    new[] { "2", "5001", "900", "25/03/2014 00:00:00", "123", "1", "1234,50", "3514" }));
            // The request is the same in both cases: "25/03/2014 00:00:00" is sent as 20140325 and
            // "1234,50" as 1234.50.
            Assert.Equal("fWSCadastraNotaFiscalPedido:900:20140325:123:1:1234.50:3514", Requests(s, "id_pedido", "valor"));
            // After a fault no write-back is made, so Params gives "".
            Assert.Equal(stored, Params(s, "PRC_ECTRAY_UPDATE_IDNOTAFISCAL", "@PCOD_PED", "@PID_PEDIDO", "@PID_NF_ECOMM"));
            // Only job-log lines starting with ERRO are kept, so informational log entries don't
            // affect the comparison. The fault text appears upper-cased inside the message.
            Assert.Equal(error, string.Join(" ", s.SqlCalls("PRC_AFVC_SETAGENDAMENTO_JOB_LOG").Select(c => (string)StandIns.Param(c, "@PTEXTO_LOG")).Where(l => l.StartsWith("ERRO"))));
        }
    }
}
