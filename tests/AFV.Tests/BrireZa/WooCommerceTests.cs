using System;
using System.Linq;
using System.Threading;
using Integrador_WooCommerce.Integradores;
using Integrador_WooCommerce.Processadores;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AFV.Tests
{
    // 006 (WooCommerce REST), called as Integracao's Woocomerce case calls it for company 1, division 2.
    public class WooCommerceTests
    {
        // One result set; a column is int when its first-row value is, HASHBYTE varbinary ("0x.."), else varchar. "PRC_X?@P=1" adds a parameter filter.
        static string Tab(string match, string cols, params object[][] rows)
        {
            // Cutting at both '?' and '=' turns "PRC_X?@P=1" into PRC_X, @P and 1, so the name may
            // hold neither character and the value must parse as an int.
            var m = match.Split('?', '=');
            // Column types come from the first row alone, so with no rows every column except
            // HASHBYTE is varchar.
            var r = new JObject
            {
                [m[0].StartsWith("PRC_") ? "proc" : "sql"] = m[0],
                ["results"] = new JArray(new JObject
                {
                    ["columns"] = new JArray(cols.Split(' ').Select((c, i) => new JArray(c, c == "HASHBYTE" ? "varbinary" : rows.Length > 0 && rows[0][i] is int ? "int" : "varchar"))),
                    ["rows"] = JArray.FromObject(rows)
                })
            };
            if (m.Length > 1) r["params"] = new JObject { [m[1]] = int.Parse(m[2]) };
            return r.ToString();
        }
        /// <summary>
        /// One row over columns named C0 to Cn-1. Listed positions get their values and all others
        /// an empty string; for a position listed twice, the first pair wins. Pos("P", 3, (1, 5))
        /// gives "", 5 as int, "".
        /// </summary>
        static string Pos(string proc, int n, params (int i, object v)[] set) => Tab(proc, string.Join(" ", Enumerable.Range(0, n).Select(i => "C" + i)),
            Enumerable.Range(0, n).Select(i => set.FirstOrDefault(p => p.i == i).v ?? "").ToArray());

        // TCONFIG_ECOMM of division 2 pointing at the HTTP stand-in, then the job's own rules.
        static StandIns Rules(string http, params string[] sql)
        {
            var s = StandIns.Get();
            s.HttpRules(http);
            // The configuration row for company 1 and division 2 holds the key ck_1 and the secret
            // cs_2, and it comes before the job's own rules.
            s.SqlRules("[" + string.Join(",", new[] { Tab("FROM TCONFIG_ECOMM", "COD_EMP COD_DIV COD_PROVEDOR TIPO_INTEGRACAO HAB_ORCAMENTO COD_LSTPRC_PDR " +
                "COD_TPMOVTO_PDR COD_VEND_PDR COD_CID_PDR STATUS_FINALIZA_PD ATIVO COD_CPG_PDR COD_FPG_PDR HAB_DESCPROD_CUSTOMIZADA API_HOST API_CUSTOMER_KEY API_CUSTOMER_SECRET",
                new object[] { 1, 2, 2, "3", "N", "1", 5, 9, 100, "completed", "S", 3, 4, "N", s.HttpUrl + "/wp-json/wc/v3", "ck_1", "cs_2" }) }.Concat(sql)) + "]");
            return s;
        }
        /// <summary>
        /// The path is a regular expression anchored at both ends below /wp-json/wc/v3/, so a
        /// literal '?' must be escaped, as in "orders\\?status=processing".
        /// </summary>
        static string Answer(string method, string path, string body, int status = 200) =>
            new JObject { ["method"] = method, ["path"] = "^/wp-json/wc/v3/" + path + "$", ["status"] = status, ["contentType"] = "application/json", ["body"] = body }.ToString();

        // Waits until n commands named name reached the SQL stand-in.
        static JObject[] SqlWait(StandIns s, string name, int n)
        {
            // Polls every 100 ms for about 10 s at most; if n is never reached, it returns what
            // came and the caller's assertion fails on that.
            for (int i = 0; i < 100 && s.SqlCalls(name).Count < n; i++) Thread.Sleep(100);
            // The extra 200 ms lets calls after the nth land too, so the returned list also shows
            // any extras.
            Thread.Sleep(200);
            return s.SqlCalls(name).ToArray();
        }
        /// <summary>
        /// Lines are sorted, so the assertion does not depend on the order in which the job sent
        /// its requests.
        /// </summary>
        static string Requests(StandIns s, int n) => string.Join("\n", s.HttpLogWait(n).Select(r => r["method"] + " " +
            ((string)r["url"]).Replace("/wp-json/wc/v3/", "") + " " + r["body"]).OrderBy(x => x));
        static string Params(JObject c, string names) => string.Join(" ", names.Split(' ').Select(p => StandIns.Param(c, "@P" + p)).Where(v => v != null && v.Type != JTokenType.Null));
        // The given parameters (those it has, not NULL) of each command whose name starts with prefix, less the prefix.
        static string Calls(StandIns s, string prefix, string names) => string.Join("|", s.SqlLog().Where(c => ((string)c["name"] ?? "").StartsWith(prefix))
            .Select(c => (((string)c["name"]).Substring(prefix.Length) + " " + Params(c, names)).Trim()));

        [Fact]
        public void CategoriesAreAddedOrUpdatedAndOnlyAcceptedOnesRecorded()
        {
            const string cols = "COD_EMP COD_DIV NIVEL ID_NIVEL ID_NIVEL_PAI ID_CATEGORIA ID_CATEGORIAPAI DESCRICAO NOVO HASHBYTE";
            // POST answers id 501 to every new category, PUT 45 succeeds and PUT 46 fails with
            // 500. The first listing answer is used once ("times": 1) and holds the three level-1
            // rows; later calls get only Sucos, a new level-2 row under 501.
            var s = Rules("[" + Answer("POST", "products/categories", "{\"id\":501,\"name\":\"Bebidas\"}") + "," +
                    Answer("PUT", "products/categories/45", "{\"id\":45}") + "," + Answer("PUT", "products/categories/46", "{\"message\":\"x\"}", 500) + "]",
                Tab("PRC_ECWOO_GET_INTEGR_CATEGORIAS", cols, new object[] { 1, 2, 1, 10, 0, 0, 0, "Bebidas", "S", "0x0A" },
                    new object[] { 1, 2, 1, 11, 0, 45, 0, "Doces", "N", "0x0B" }, new object[] { 1, 2, 1, 12, 0, 46, 0, "Velha", "N", "0x0C" })
                    .Replace("\"proc\"", "\"times\": 1, \"proc\""),
                Tab("PRC_ECWOO_GET_INTEGR_CATEGORIAS", cols, new object[] { 1, 2, 2, 20, 10, 0, 501, "Sucos", "S", "0x14" }));

            // The second run meets the later listing answer, because the first one is used up
            // after a single call.
            for (int i = 0; i < 2; i++) new Categorias(1, 2).ProcessaIntegracao();

            // Bebidas and Sucos, with ID_CATEGORIA 0, are POSTed, while Doces and Velha are PUT to
            // their ids 45 and 46. Each body holds only the name, with ID_CATEGORIAPAI as parent.
            Assert.Equal("POST products/categories {\"name\":\"Bebidas\",\"parent\":0}\nPOST products/categories {\"name\":\"Sucos\",\"parent\":501}\n" +
                "PUT products/categories/45 {\"name\":\"Doces\",\"parent\":0}\nPUT products/categories/46 {\"name\":\"Velha\",\"parent\":0}", Requests(s, 4));
            // Basic authentication is built from the configuration's key and secret.
            Assert.Equal("Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("ck_1:cs_2")), (string)s.HttpLog()[0]["headers"]["Authorization"]);
            // The sorted records show Bebidas and Sucos with the 501 from the POST answer and
            // Doces with its own 45. Velha, whose PUT got 500, is not recorded.
            Assert.Equal("1 10 501 S|1 11 45 N|2 20 501 S", string.Join("|", SqlWait(s, "PRC_ECWOO_CONTROLA_INTEGRACAO_CATEGORIAS", 3)
                .Select(c => Params(c, "NIVEL ID_NIVEL ID_CATEGORIA NOVO")).OrderBy(x => x)));
        }

        [Fact]
        public void ProductsGoWithTheirCategoryLevelsAndPackMultiple()
        {
            // The category lookups match on @PNIVEL alone, so any level-1 id answers Bebidas and
            // any level-3 id answers Sucos.
            var s = Rules("[" + Answer("POST", "products", "{\"id\":900}") + "," + Answer("PUT", "products/77", "{\"id\":77}") + "]",
                Tab("PRC_ECWOO_GET_INTEGR_PRODUTOS", "COD_EMP COD_DIV COD_PROD ID_PRODUTO DESCRICAO COD_EAN PESO_BRT_UN_VDA LISTA_CATEGORIAS MULT_UNID_ECOMM UNID_VDA UNID_ECOMM NOVO HASHBYTE",
                    new object[] { 1, 2, 30, 0, "Suco", "789", "1,5", "10,0,20", "6,00", "CX", "UN", "S", "0x01" },
                    new object[] { 1, 2, 31, 77, "Doce", "790", "0,25", "11", "0", "UN", "UN", "N", "0x02" }),
                Tab("PRC_ECWOO_GETCATEGORIA_INTEGR_PRODUTO?@PNIVEL=1", "ID_CATEGORIA DESCRICAO", new object[] { 501, "Bebidas" }),
                Tab("PRC_ECWOO_GETCATEGORIA_INTEGR_PRODUTO?@PNIVEL=3", "ID_CATEGORIA DESCRICAO", new object[] { 503, "Sucos" }));

            new Produtos(1, 2).ProcessaIntegracao();

            // The new product goes out pending and out of stock, with its EAN as sku, weight "1,5"
            // as "1.5" and multiple "6,00" as group_of_quantity "6.00". The known one, with
            // multiple 0 and units UN and UN, gets no status and an empty meta_data.
            Assert.Equal("POST products {\"name\":\"Suco\",\"sku\":\"789\",\"status\":\"pending\",\"stock_status\":\"outofstock\",\"weight\":\"1.5\"," +
                "\"categories\":[{\"id\":501,\"name\":\"Bebidas\"},{\"id\":503,\"name\":\"Sucos\"}],\"meta_data\":[{\"key\":\"group_of_quantity\",\"value\":\"6.00\"}]}\n" +
                "PUT products/77 {\"name\":\"Doce\",\"sku\":\"790\",\"weight\":\"0.25\",\"categories\":[{\"id\":501,\"name\":\"Bebidas\"}],\"meta_data\":[]}", Requests(s, 2));
            // Suco records the 900 from the POST answer. For Doce the multiple is missing or NULL,
            // so Params leaves it out.
            Assert.Equal("30 900 6 S|31 77 N", string.Join("|", SqlWait(s, "PRC_ECWOO_CONTROLA_INTEGRACAO_PRODUTOS", 2)
                .Select(c => Params(c, "COD_PROD ID_PRODUTO MULT_UNID_ECOMM NOVO")).OrderBy(x => x)));
            // LISTA_CATEGORIAS is read by position: in "10,0,20" the 10 is looked up at level 1,
            // the 0 at level 2 is skipped and the 20 goes to level 3.
            Assert.Equal("1/10 3/20 1/11", string.Join(" ", s.SqlCalls("PRC_ECWOO_GETCATEGORIA_INTEGR_PRODUTO").Select(c => Params(c, "NIVEL") + "/" + Params(c, "ID_NIVEL"))));
        }

        [Fact]
        public void StockPricesAndStatusUpdateTheShopProduct()
        {
            var s = Rules("[" + Answer("PUT", "products/77", "{\"id\":77}") + "]",
                Tab("PRC_ECWOO_GET_INTEGR_ESTOQUES", "COD_EMP COD_DIV COD_PROD ID_PRODUTO WOO_STOCK_QUANTITY WOO_STATUS WOO_REGULAR_PRICE WOO_SALE_PRICE WOO_STOCK_STATUS " +
                    "MD_UNID_PRECO MD_UNID_COM MD_MULT_UNID_PRC HASHBYTE", new object[] { 1, 2, 31, 77, 5, "Publish", "10,50", "9,90", "InStock", "UN", "CX", "12,00", "0x03" }));

            new Estoques(1, 2).ProcessaIntegracao();

            // Statuses arrive lowercased, prices with a decimal point and the quantity as a JSON
            // number.
            Assert.Equal("PUT products/77 {\"status\":\"publish\",\"stock_status\":\"instock\",\"regular_price\":\"10.50\",\"sale_price\":\"9.90\",\"stock_quantity\":5}", Requests(s, 1));
            // The record keeps the price text "10,50", uppercases the stock status and passes the
            // multiple "12,00" as 12.
            Assert.Equal("31 77 10,50 5 INSTOCK 12", Params(SqlWait(s, "PRC_ECWOO_CONTROLA_INTEGRACAO_ESTOQUES", 1).Single(),
                "COD_PROD ID_PRODUTO WOO_REGULAR_PRICE WOO_STOCK_QUANTITY WOO_STOCK_STATUS MD_MULT_UNID_PRC"));
        }

        [Fact]
        public void OrdersAreImportedThenCustomersAndPendingOrdersGoToPedInterno()
        {
            const string ped = "COD_EMP COD_DIV ID_PEDIDO ORDER_KEY";
            // The rule filtered on id 101 finds order 101 in EC_WOO_IMPORT_PED_MESTRE, while every
            // other lookup answers 0. Order 103 has empty addresses and an item with only an id,
            // and its item import fails with error 50000.
            var s = Rules("[" + Answer("GET", "orders\\?status=processing", @"[{""id"":101,""order_key"":""wc_a""},
                {""id"":102,""order_key"":""wc_b"",""status"":""processing"",""date_created_gmt"":""2026-12-01T10:00:00"",""shipping_total"":""10.00"",""total"":""110.50"",""customer_id"":7,
                 ""billing"":{""first_name"":""Ana"",""city"":""Recife"",""state"":""PE"",""number"":""10"",""email"":""ana@example.com"",""persontype"":""F"",""cpf"":""123""},
                 ""shipping"":{""first_name"":""Ana"",""city"":""Olinda"",""state"":""PE""},
                 ""line_items"":[{""id"":1,""name"":""Suco"",""product_id"":900,""sku"":""789"",""quantity"":2,""price"":""50.25"",""total"":""100.50""}]},
                {""id"":103,""order_key"":""wc_c"",""billing"":{},""shipping"":{},""line_items"":[{""id"":2}]}]") + "]",
                Tab("FROM EC_WOO_IMPORT_PED_MESTRE?@PID_PEDIDO=101", "ID_PEDIDO", new object[] { 101 }),
                Tab("FROM EC_WOO_IMPORT_PED_MESTRE", "ID_PEDIDO", new object[] { 0 }),
                "{ \"proc\": \"PRC_ECWOO_IMPORT_PED_ITEM\", \"params\": { \"@PID_PEDIDO\": 103 }, \"error\": { \"number\": 50000, \"message\": \"x\" } }",
                Tab("PRC_ECWOO_GET_CLIENTES_PEND", ped + " ID_CLIENTE", new object[] { 1, 2, 102, "wc_b", 7 }),
                Tab("PRC_ECWOO_GET_PEDIDOS_PEND", ped, new object[] { 1, 2, 102, "wc_b" }),
                Tab("PRC_WOO_GET_PEDIDOMESTRE_CAPTURA", ped + " COD_CLI COD_PAGTO COD_VEND COD_LSTPRC STATUS VLR_TOTBRUTO VLR_TOTDESC VLR_TOTLIQ GERADO_SYNC DATA_VENDA " +
                    "HORA_CAD DATA_SINC HORA_SINC S_DATA_ENTREGA S_DATA_SINC COD_TIPO_OP VLR_TOTVERBA FRETE", new object[] { 1, 2, 102, "wc_b", 55, 3, 9, "1", "F", "110,50", "0",
                    "110,50", "S", "2026-12-01 10:00", "2026-12-01 10:00", "2026-12-01 10:00", "2026-12-01 10:00", "2026-12-01", "2026-12-01", 4, "0", "10,00" }),
                Tab("PRC_WOO_GET_PED_ITENS_CAPTURA", ped + " ID_PED_ITEM COD_PED COD_PROD UNID QTD VLR_UNID VLR_VENDA_ORIG VLR_TOTAL COD_LSTPRC DESCONTO",
                    new object[] { 1, 2, 102, "wc_b", 1, 102, 30, "UN", "2", "50,25", "50,25", "100,50", "1", "0" }),
                Pos("PRC_AFVC_GETJOB", 24, (0, 7), (4, "5"), (18, 1), (19, 2)),
                Pos("PRC_AFVC_GETPDASCONFIG", 49),
                "{ \"proc\": \"PRC_AFVC_INSERE_PV_PEDIDO\", \"output\": { \"@PCOD_PED\": 5001 } }",
                Pos("PRC_AFVC_GETINTEGRACAO", 13, (0, 1), (10, "6"), (11, "ApiWooPedidos")));

            new Pedidos(1, 2).ProcessaPedidos();
            // The import has ended before the customers and orders it brought are handed on.
            Assert.Equal(2, s.SqlCalls("PRC_ECWOO_IMPORT_PED_ITEM").Count);
            // Both pending lists name order 102 with key wc_b, and the customer list adds customer
            // 7.
            new UpCliente(7, 1, 2).ExecProcClientesPend();
            new UpPedido(7, 1, 2).ProcessaPedidosPendentes();

            // The hand-offs send nothing over HTTP; the order fetch is the only request.
            Assert.Equal("GET orders?status=processing", string.Join(" ", s.HttpLog().Select(r => r["method"] + " " + ((string)r["url"]).Replace("/wp-json/wc/v3/", ""))));
            SqlWait(s, "PRC_ECWOO_IMPORT_PED_ITEM", 2);
            // Order 101 is not imported again. Order 103, which has no customer, goes in with
            // TOTAL 0 and no ID_CLIENTE.
            Assert.Equal("102 100,5 7|103 0", Calls(s, "PRC_ECWOO_IMPORT_PED_MESTRE", "ID_PEDIDO TOTAL ID_CLIENTE"));
            // The bare item of order 103 is still sent, with product 0 and quantity 0.
            Assert.Equal("102 900 2|103 0 0", Calls(s, "PRC_ECWOO_IMPORT_PED_ITEM", "ID_PEDIDO ID_PRODUTO QTD"));
            // Only order 102 has addresses: billing as type C, which carries the CPF, and shipping
            // as type E.
            Assert.Equal("102 C Recife 123|102 E Olinda", Calls(s, "PRC_ECWOO_IMPORT_PED_ENDERECO", "ID_PEDIDO TIPO_END ENDERECO_CIDADE CPF"));
            // The customer export steps for order 102 and customer 7 come first, then the order
            // finish, in log order.
            Assert.Equal("EXPORT_CLI_DRAVELIO 102 7|EXPORT_CLI_ENDERECO_DRAVELIO 102 7|EXPORT_CLI_CONTATO_DRAVELIO 102 7|FINA_EXPORT_CLI_DRAVELIO 102 7|FINA_EXPORT_PED_DRAVELIO 102",
                Calls(s, "PRC_ECWOO_EXEC_", "ID_PEDIDO ID_CLIENTE"));
            // The 5001 that PRC_AFVC_INSERE_PV_PEDIDO returns as output links order 102, and its
            // item for product 30, to the PV_PEDIDO of customer 55.
            Assert.Equal("PV_PEDIDO 55 110,5|PVPEDIDOWOOB2C 5001 102 wc_b|PV_PED_ITEM 5001 30 5", Calls(s, "PRC_AFVC_INSERE_", "COD_PED COD_CLI VR_PEDIDO ID_PEDIDO ORDER_KEY COD_PROD VLR_FRETE_PROD"));
        }
    }
}
