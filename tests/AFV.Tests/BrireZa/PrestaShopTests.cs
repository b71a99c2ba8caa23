/*
 * UpB2B's public Integrar and Importar methods run against the StandIns fixture, which answers SQL
 * from rules matched by procedure name or by a regex on the SQL text, and answers the shop's HTTP
 * calls with PrestaShop XML. Loja installs both rule sets and only then builds the UpB2B, so every
 * test first chooses its extra rules and then calls one method. The assertions read back what the
 * fixture recorded: the HTTP log, the SQL calls with their parameters, and the job log that is
 * shown as the failure message.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UpIntegracaoB2B;
using Xunit;

namespace AFV.Tests
{
    /// <summary>PrestaShop B2B (012): UpB2B called as Integracao's B2B_UP case calls it, shop at the HTTP stand-in.</summary>
    public class PrestaShopTests
    {
        /// <summary>
        /// The rules set through this object decide every answer that the tested code gets, and
        /// Loja replaces them in each test.
        /// </summary>
        readonly StandIns s = StandIns.Get();

        // One result set of columns ("A,B:varbinary,C", varchar unless typed) with rows ("1|x|\n2|y|") or none (row null).
        static string Rs(string cols, string row) => new JObject
        {
            ["columns"] = new JArray(cols.Split(',').Select(c => new JArray(c.Split(':')[0], c.Contains(":") ? c.Split(':')[1] : "varchar"))),
            ["rows"] = row == null ? new JArray() : new JArray(row.Split('\n').Select(r => new JArray(r.Split('|').Select(v => v == "" ? null : v))))
        }.ToString();

        /// <summary>
        /// Builds a rule for a procedure call with one result set. For example, Proc("P",
        /// "ID_PAIS", "58") gives
        /// {"proc":"P","results":[{"columns":[["ID_PAIS","varchar"]],"rows":[["58"]]}]}. The name
        /// is pasted into the JSON unescaped, so it must hold no quote.
        /// </summary>
        static string Proc(string name, string cols, string row) => "{\"proc\":\"" + name + "\",\"results\":[" + Rs(cols, row) + "]}";
        /// <summary>
        /// Names the columns C0 to Cn-1 for procedures that are read by position. The row may hold
        /// fewer values than there are columns: "77" followed by 18 bars and "9" splits into 19
        /// fields, so C0 is 77, C1 to C17 are null and C18 is 9, out of 24 columns.
        /// </summary>
        static string Pos(string name, int n, string row) => Proc(name, string.Join(",", Enumerable.Range(0, n).Select(i => "C" + i)), row);
        /// <summary>
        /// The regex goes into a JSON string as it stands, so a backslash in it must already be
        /// doubled.
        /// </summary>
        static string Sql(string regex, string cols, string row) => "{\"sql\":\"" + regex + "\",\"results\":[" + Rs(cols, row) + "]}";

        // Every store record answers as id 5 with the fields the loaders read; one body holds it under each entity name.
        static readonly string Entidade = "<id>5</id><reference>ABC123456</reference><iso_code>BR</iso_code><tracking_number>T1</tracking_number>"
            + "<date_add>2024-01-02 03:04:05</date_add><date_upd>2024-01-02 03:04:05</date_upd>"
            + string.Concat(("id_parent id_manufacturer id_category_default id_gender id_shop id_shop_group id_customer id_country id_state id_currency"
                + " id_group id_product id_product_attribute id_carrier id_cart id_lang id_order id_order_invoice id_warehouse id_address_delivery"
                + " id_address_invoice product_id product_attribute_id current_state active").Split(' ').Select(f => $"<{f}>1</{f}>"))
            + string.Concat("name description description_short meta_title meta_description meta_keywords template".Split(' ')
                .Select(f => $"<{f}><language id=\"1\">X</language></{f}>"));
        /// <summary>
        /// Wraps the same record in each entity's element, so whatever resource the loader reads,
        /// and whatever write the shop answers, yields id 5. That is why the tests expect "5" in
        /// the registry calls.
        /// </summary>
        static readonly string Todas = string.Concat(("category manufacturer product stock_available group customer address specific_price"
            + " country state order_state order order_detail order_carrier").Split(' ').Select(e => $"<{e}>{Entidade}</{e}>"));

        /// <summary>
        /// The caller's SQL rules are placed ahead of the default ones. The http text must be empty
        /// or end with a comma, because it is pasted in front of the default HTTP rules.
        /// </summary>
        UpB2B Loja(string http = "", params string[] sql)
        {
            // The parameter row gives COD_EMP 1, COD_DIV 2 and ID_LOJA 3, the API_URL of the HTTP
            // fixture plus "/api", and the token TOKEN. It then gives 1 and 2 as the order
            // statuses before and after import, and 1 as QTD_LINGUAGEM. The default categories
            // query has no rows, and the enabled country and state are 58 and 1.
            s.SqlRules("[" + string.Join(",", sql.Concat(new[] {
                Sql("(?i)FROM B2B_PRESTASHOP_PARAMETROS", "COD_EMP,COD_DIV,ID_LOJA,API_URL,API_TOKEN,ID_STATUS_BEF_IMPORT_PD,ID_STATUS_AFT_IMPORT_PD,QTD_LINGUAGEM,"
                    + "ID_PARAMETRO,NOME_LOJA,COD_LISTA_PRECO,ATIVO,COD_TIPO_MOVTO_PDR,CADASTRO_DATA,CADASTRO_COD_USER,CADASTRO_NOME_USER,ALTERACAO_DATA,"
                    + "ALTERACAO_COD_USER,ALTERACAO_NOME_USER", "1|2|3|" + s.HttpUrl + "/api|TOKEN|1|2|1"),
                Sql("FROM B2B_PRESTASHOP_CATEGORIAS C", "NIVEL,ID_NIVEL,ID_CATEGORIA", null),
                Proc("PRC_B2B_CONS_PAISES_HABILITADOS", "ID_PAIS", "58"),
                Proc("PRC_B2B_CONS_ESTADOS_HABILITADOS", "ID_ESTADO", "1") })) + "]");
            // "\\\\w" in C# becomes "\\w" in the JSON and the regex \w. A GET on a single resource
            // name, such as /api/countries?filter..., gets every record inside an <l> list
            // element. Any other /api/ path gets them bare, and /recuperar gets a rule with no
            // body.
            s.HttpRules("[" + http + "{\"method\":\"GET\",\"path\":\"^/api/\\\\w+(\\\\?|$)\",\"body\":" + JsonConvert.ToString("<prestashop><l>" + Todas + "</l></prestashop>")
                + "},{\"path\":\"^/api/\",\"body\":" + JsonConvert.ToString("<prestashop>" + Todas + "</prestashop>") + "},{\"path\":\"^/recuperar\"}]");
            // The values 1, 2 and 3 match the company, division and store of the parameter row.
            // The value 77 is also the first column of the PRC_AFVC_GETJOB row in the order test.
            return new UpB2B(1, 2, 3, 77);
        }

        string Log() => string.Join("\n", s.SqlCalls("PRC_AFVC_SETAGENDAMENTO_JOB_LOG").Select(c => StandIns.Param(c, "@PTEXTO_LOG")));
        /// <summary>
        /// Matches against "METHOD url body". The url starts with the path, as the test for a
        /// refused token shows, so a space after the path in a pattern ends the path exactly: "^PUT
        /// /api/orders/5 " does not match /api/orders/55.
        /// </summary>
        bool Http(string regex) => s.HttpLog().Any(r => Regex.IsMatch(r["method"] + " " + r["url"] + " " + r["body"], regex));
        /// <summary>
        /// Compares the parameter as a string, so numeric ids are given as "5".
        /// </summary>
        bool Sent(string cmd, string param, string value) => s.SqlCalls(cmd).Any(c => (string)StandIns.Param(c, param) == value);

        /// <summary>
        /// Each row gives the method, the procedure that feeds it with its columns and row, the
        /// registry call and parameter expected to carry id 5, and a regex the shop request must
        /// match. Decimal commas in the rows reach the shop as points: a price of "12,5" is sent as
        /// &lt;price&gt;12.5&lt;. "Café Moído" becomes the link text caf-modo, so accented letters
        /// are dropped. The two Importar rows add no SQL rule, and the states filter uses the
        /// country 58 from the default enabled-country rule.
        /// </summary>
        [Theory]
        [InlineData("IntegrarCategorias", "PRC_B2B_PRESTASHOP_GET_CATEGORIAS_PARA_INTEGRACAO", "NOVO_NO_B2B,ID_CATEGORIA,ATIVO,NOME,DESCRICAO,NIVEL,ID_NIVEL,NIVEL_PAI,ID_NIVEL_PAI,HASH_BYTE",
            "S||S|Bebidas|Frias|1|5|0|0", "B2B_PRESTASHOP_INTEGRACAO_CATEGORIAS", "@ID_CATEGORIA", "^POST /api/categories .*<id_parent>2<.*Bebidas")]
        [InlineData("IntegrarMarcas", "PRC_B2B_PRESTASHOP_GET_MARCAS_PARA_INTEGRACAO", "NOVO_NO_B2B,ID_MARCA,NOME,ATIVO_NO_B2B,COD_MARCA,HASH_BYTE",
            "S||Acme|S|9", "B2B_PRESTASHOP_INTEGRACAO_MARCAS", "@ID_MARCA", "^POST /api/manufacturers .*<name>Acme<")]
        // An existing brand after a new one is read from the shop by its id and updated.
        [InlineData("IntegrarMarcas", "PRC_B2B_PRESTASHOP_GET_MARCAS_PARA_INTEGRACAO", "NOVO_NO_B2B,ID_MARCA,NOME,ATIVO_NO_B2B,COD_MARCA,HASH_BYTE",
            "S||Acme|S|9\nN|22|Beta|S|10", "B2B_PRESTASHOP_INTEGRACAO_MARCAS", "@ID_MARCA", "^PUT /api/manufacturers/22 .*<name>Beta<")]
        [InlineData("IntegrarProdutos", "PRC_B2B_PRESTASHOP_GET_PRODUTOS_PARA_INTEGRACAO", "NOVO_NO_B2B,ID_PRODUTO,NOME,REFERENCIA,DESCRICAO,DETALHAMENTO,ID_MARCA,ID_CATEGORIA,"
            + "QTD_MINIMA_COMPRA,PRECO_LISTA_PDR,COD_EAN,ATIVO_NO_B2B,IMAGEM,COD_PROD,UNID_VDA,UNID_ECOMM,MULT_UNID_ECOMM,LOJA_ATIVA_NO_ERP,HASH_BYTE",
            "S||Café Moído|CF500|||5|5|1|12,5", "PRC_B2B_CONTROLA_INTEGRACAO_PRODUTOS", "@PID_PRODUTO", "^POST /api/products .*<price>12.5<.*>caf-modo<")]
        // A product's picture (a 2x2 PNG) is uploaded after the product.
        [InlineData("IntegrarProdutos", "PRC_B2B_PRESTASHOP_GET_PRODUTOS_PARA_INTEGRACAO", "NOVO_NO_B2B,ID_PRODUTO,NOME,REFERENCIA,DESCRICAO,DETALHAMENTO,ID_MARCA,ID_CATEGORIA,"
            + "QTD_MINIMA_COMPRA,PRECO_LISTA_PDR,COD_EAN,ATIVO_NO_B2B,IMAGEM:varbinary,COD_PROD,UNID_VDA,UNID_ECOMM,MULT_UNID_ECOMM,LOJA_ATIVA_NO_ERP,HASH_BYTE", "S||Café Moído|CF500|||5|5|1|12,5|||0x89504e470d0a1a0a0000000d4948445200000002000000020802000000"
            + "fdd49a730000001049444154789c6338212707440c100a001f260411a28f22af0000000049454e44ae426082", "PRC_B2B_CONTROLA_INTEGRACAO_PRODUTOS", "@PID_PRODUTO", "^POST /api/images/products/5 ")]
        [InlineData("IntegrarEstoques", "PRC_B2B_PRESTASHOP_GET_ESTOQUES_PARA_INTEGRACAO", "ID_ESTOQUE,QUANTIDADE,NOVO_NO_B2B,HASH_BYTE",
            "5|12|N", "UPDATE B2B_PRESTASHOP_INTEGRACAO_ESTOQUES", "@ID_ESTOQUE", "^PUT /api/stock_availables/5 .*<quantity>12<")]
        [InlineData("IntegrarGrupos", "PRC_B2B_PRESTASHOP_GET_GRUPOS_PARA_INTEGRACAO", "NOVO_NO_B2B,ID_GRUPO,DESCONTO,MOSTRAR_PRECOS,ID_UP_GRUPO,METODO_EXIB_PRECO,HASHBYTE",
            "S||2,5|S|VAREJO|1", "PRC_B2B_CONTROLA_INTEGRACAO_GRUPOS", "@PID_GRUPO", "^POST /api/groups .*<reduction>2.5<.*VAREJO")]
        [InlineData("IntegrarClientes", "PRC_B2B_PRESTASHOP_GET_LOGINS_PARA_INTEGRACAO", "NOVO_NO_B2B,ID_LOGIN,PRIMEIRO_NOME,ULTIMO_NOME,ATIVO,DT_NASCIMENTO,EMAIL,EMPRESA,GENERO,"
            + "NEWSLETTER,ID_GRUPO_PADRAO_B2B,COD_CLI,COD_CONTATO,ATIVO_CPG,ATIVO_ENDERECO,ATIVO_CLIENTE,ATIVO_CREDITO,ATIVO_LOGIN,DELETADO,HASH_BYTE",
            "S||Ana|Silva|S||ana@x.com||1||4", "PRC_B2B_CONTROLA_INTEGRACAO_LOGINS", "@PID_LOGIN", "^POST /api/customers .*ana@x.com.*<id>4</id>")]
        [InlineData("IntegrarEnderecos", "PRC_B2B_PRESTASHOP_GET_ENDERECOS_PARA_INTEGRACAO", "NOVO_NO_B2B,ID_ENDERECO,ID_LOGIN,PRIMEIRO_NOME,ULTIMO_NOME,EMPRESA,APELIDO_ENDERECO,"
            + "ENDERECO1,ENDERECO2,NUMERO,CEP,CIDADE,ID_ESTADO,ID_PAIS,ATIVO,COD_CLI,COD_CONTATO,COD_ENDERECO,BAIRRO,COD_CID,UF,HASHBYTE",
            "S||4|Ana|Silva||Loja|Rua A||10|01000-000|Santos|3|58|S", "PRC_B2B_CONTROLA_INTEGRACAO_ENDERECOS", "@PID_ENDERECO", "^POST /api/addresses .*<id_country>58<.*Rua A")]
        [InlineData("IntegrarPrecos", "PRC_B2B_PRESTASHOP_GET_PRECOS_PARA_INTEGRACAO", "NOVO_NO_B2B,ID_PRECO,ID_LOJA,ID_GRUPO,ID_PAIS,ID_PRODUTO,VR_VENDA,QTD_INICIAL,COD_LSTPRC,COD_PROD,SEQ,HASHBYTE",
            "S||1|4|58|8|9,9|1|LP1|10|1", "PRC_B2B_CONTROLA_INTEGRACAO_PRECOS", "@PID_PRECO", "^POST /api/specific_prices .*<id_product>8<.*<price>9.9<")]
        [InlineData("ImportarPaises", null, null, null, "PRC_B2B_CONTROLA_INTEGRACAO_PAISES", "@PID_PAIS", @"^GET /api/countries\?filter\[name\]=\[Brasil\]")]
        [InlineData("ImportarEstados", null, null, null, "PRC_B2B_CONTROLA_INTEGRACAO_ESTADOS", "@PID_ESTADO", @"^GET /api/states\?filter\[id_country\]=58")]
        public void ApiPS_escreve_na_loja_e_registra(string metodo, string proc, string cols, string row, string registro, string param, string pedido)
        {
            // The extra HTTP rule, which comes first, gives manufacturer 22 a record that carries
            // id 22, for the row that updates an existing brand.
            var loja = Loja("{\"method\":\"GET\",\"path\":\"^/api/manufacturers/22$\",\"body\":" + JsonConvert.ToString("<prestashop><manufacturer>" + Entidade.Replace("<id>5<", "<id>22<") + "</manufacturer></prestashop>") + "},",
                proc == null ? new string[0] : new[] { Proc(proc, cols, row) });
            // The method is found by name through reflection, so it must be public, take no
            // arguments and return bool.
            Assert.True((bool)typeof(UpB2B).GetMethod(metodo).Invoke(loja, null), Log());
            Assert.True(Http(pedido), Log());
            Assert.True(Sent(registro, param, "5"), Log());
        }

        [Fact]
        public void ApiPSClientes_envia_email_de_ativacao()
        {
            var loja = Loja("", Proc("PRC_B2B_PRESTASHOP_GETLOGINS_ENVIO_EMAIL_ATIV", "COD_EMP,COD_DIV,ID_LOJA,COD_CLI,COD_CONTATO,ID_LOGIN,EMAIL", "1|2|3|10|1|5|ana@x.com"));
            loja.IntegrarClientes();
            // The @ in the email must be percent-encoded in the password-recovery request.
            Assert.True(Http(@"^GET /recuperar-palavra-passe\?email=ana%40x.com"));
            // The activation flag must be set exactly once, for ID_LOGIN 5, and inside a
            // transaction.
            var flag = s.SqlCalls("PRC_B2B_PRESTASHOP_UPDATE_FLAG_EMAIL_ATIV_LOGIN").Single();
            Assert.Equal(5, (int)StandIns.Param(flag, "@PID_LOGIN"));
            Assert.True((bool)flag["transaction"]);
        }

        [Fact]
        public void Token_recusado_pela_loja_fica_no_log_do_job()
        {
            // A 401 on /api/countries, with PrestaShop error code 18 in CDATA, is how the shop
            // refuses the token.
            var loja = Loja("{\"path\":\"^/api/countries\",\"status\":401,\"body\":\"<prestashop><errors><error><code><![CDATA[18]]></code></error></errors></prestashop>\"},");
            // The run must return false and log the connection error, and it must stop before it
            // sends any request to /api/categories.
            Assert.False(loja.IntegrarCategorias());
            Assert.Contains("PRESTASHOP B2B. MSG. ORIG.: ERRO AO CONECTAR", Log().ToUpper());
            Assert.Contains("TOKEN INVÁLIDO", Log().ToUpper());
            Assert.DoesNotContain(s.HttpLog(), r => ((string)r["url"]).StartsWith("/api/categories"));
        }

        [Fact]
        public void ApiPSPedidos_importa_converte_e_devolve_status()
        {
            // These key columns begin each row of the order procedures, so the test repeats the
            // same values 1|2|3|5|ABC123456 in each.
            string ped = "COD_EMP,COD_DIV,ID_LOJA,ID_PEDIDO,PS_REFERENCIA_PD";
            // The AFVC_JOB query returns no row, and SELECT ISNULL returns 0 in an int column.
            // PRC_AFVC_INSERE_PV_PEDIDO hands back 321 as @PCOD_PED, and the status row later uses
            // 321 as its COD_PED.
            var loja = Loja("",
                Sql("FROM AFVC_JOB", "ID_JOB,NOME,COD_DIV_INTEG,ID_LOJA_INTEG", null),
                "{\"sql\":\"SELECT ISNULL\",\"results\":[{\"columns\":[[\"PEDIDO\",\"int\"]],\"rows\":[[0]]}]}",
                Sql("SELECT ID_PEDIDO, PS_REFERENCIA_PD", "ID_PEDIDO,PS_REFERENCIA_PD", "5|ABC123456"),
                Proc("PRC_B2B_GET_PEDIDOS_PARA_DRAVELIO", ped, "1|2|3|5|ABC123456"),
                Proc("PRC_B2B_GET_PEDIDOMESTRE_CAPTURA", ped + ",COD_CLI,COD_PAGTO,COD_VEND,COD_LSTPRC,STATUS,VLR_TOTBRUTO,VLR_TOTDESC,VLR_TOTLIQ,GERADO_SYNC,DATA_VENDA,HORA_CAD,"
                    + "DATA_SINC,HORA_SINC,S_DATA_ENTREGA,S_DATA_SINC,COD_TIPO_OP,VLR_TOTVERBA,FRETE,COD_ENDERECO,COD_ENDERECO_COB",
                    "1|2|3|5|ABC123456|10|1|7|LP1|F|100|0|100|S|2024-01-02|2024-01-02|2024-01-02|2024-01-02|2024-01-05|2024-01-02|1|0|0|8|9"),
                Proc("PRC_B2B_GET_PEDIDODETALHE_CAPTURA", ped + ",ID_PEDIDO_DETALHE,COD_PED,COD_PROD,UNID,QTD,VLR_UNID,VLR_VENDA_ORIG,VLR_TOTAL,COD_LSTPRC,DESCONTO",
                    "1|2|3|5|ABC123456|5|0|10|UN|2|50|50|100|LP1|0"),
                Pos("PRC_AFVC_GETJOB", 24, "77" + new string('|', 18) + "9"), Pos("PRC_AFVC_GETPDASCONFIG", 50, "1"),
                Pos("PRC_AFVC_GETINTEGRACAO", 13, "9||||||||||5|ApiPSPedidos"), "{\"proc\":\"PRC_AFVC_INSERE_PV_PEDIDO\",\"output\":{\"@PCOD_PED\":321}}",
                Proc("PRC_B2B_PRESTASHOP_GET_STATUS_PED_MESTRE_PARA_INTEGRACAO", "ID_PEDIDO,ID_STATUS_PS,COD_PED,SITUACAO_DRAVELIO,DT_INCLUSAO,DT_ALTERACAO,FINALIZADO,DT_FINALIZADO,HASH_BYTE",
                    "5|4|321|I|2024-01-02|2024-01-02|0"));
            // The import must run before the status step, because the status row refers to the
            // order code that the import produced.
            Assert.True(loja.ImportarPedidos());
            loja.IntegrarStatusProcPedidos();
            // The orders are filtered by state 1, the ID_STATUS_BEF_IMPORT_PD of the parameter
            // row.
            Assert.True(Http(@"^GET /api/orders\?filter\[current_state\]=1 "));
            // "X" is the name text that the shared record carries for every entity.
            Assert.True(Sent("PRC_B2B_CONTROLA_INTEGRACAO_STATUSPED", "@PPS_NAME", "X"));
            Assert.True(Sent("PRC_B2B_CONTROLA_INTEGRACAO_PED_MESTRE", "@PPS_REFERENCIA_PD", "ABC123456"));
            Assert.True(Http(@"^GET /api/order_details\?filter\[id_order\]=5 ") && Sent("PRC_B2B_CONTROLA_INTEGRACAO_PED_DETALHE", "@PID_PEDIDO_DETALHE", "5"));
            // The tracking number T1 comes from the order_carrier record.
            Assert.True(Http(@"^GET /api/order_carriers\?filter\[id_order\]=5 ") && Sent("PRC_B2B_CONTROLA_IMPORTACAO_FRETE_PEDIDO", "@PRASTREAMENTO", "T1"));
            // The value 2 is ID_STATUS_AFT_IMPORT_PD from the parameter row.
            Assert.True(Sent("PRC_B2B_UPDATE_STATUSPED_AFT_IMPORT", "@PSTATUS_UPDATE_PDS", "2"));
            Assert.True(Sent("PRC_AFVC_INSERE_PVPEDIDOB2B", "@PPEDIDO_REF", "ABC123456"), Log());
            // ID_STATUS_PS 4 for order 5 must become a PUT of current_state 4, which is then
            // recorded against order code 321.
            Assert.True(Http("^PUT /api/orders/5 .*<current_state>4<") && Sent("PRC_B2B_CONTROLA_INTEGRACAO_STATUS_PED_MESTRE", "@PCOD_PED", "321"));
        }
    }
}
