/*
 * Drives the SAP RFC readers and writers through the service's job 7 and checks what they wrote to
 * SQL Server and sent to SAP. Each test calls Run, which loads the function answers and SQL rules
 * into the StandIns harness, registers the shared SAPConnect as destination configuration if none
 * is registered yet, and runs the job. The test then reads the logged SQL and SAP calls. R, P and
 * Fn build the JSON text of rules and answers, Filial supplies the branch row, and Par reads one
 * parameter from the first logged statement containing a text. The test's own rules go into the
 * array ahead of the fixed job, process, config and branch rules.
 */
using System.Linq;
using BrireZa.Servico;
using BrireZa.Sistema;
using Integrador_SAP;
using Newtonsoft.Json.Linq;
using SAP.Middleware.Connector;
using Xunit;

namespace AFV.Tests
{
    // 013 (SAP RFC readers and writers), run as the service runs job 7: the destinations come from
    // SAPConnect (PRC_AFVC_GETPDASCONFIG column 27), the functions answer from SAP_STANDIN_DIR.
    public class Sap013Tests
    {
        /// <summary>
        /// One SAPConnect is passed to every Processar call here, and it is the one registered as
        /// destination configuration when none is registered yet.
        /// </summary>
        static readonly SAPConnect Sap = new SAPConnect();

        // A rule (proc name or SQL regex) answering one result set of varchar columns.
        static string R(string key, string match, string cols, params object[][] rows) => new JObject
        {
            [key] = match,
            ["results"] = new JArray(new JObject { ["columns"] = new JArray(cols.Split(' ').Select(c => new JArray(c, "varchar"))), ["rows"] = new JArray(rows.Select(r => new JArray(r))) })
        }.ToString();

        // One row of n columns read by position, null except where set.
        static string P(string proc, int n, params (int i, object v)[] set) =>
            R("proc", proc, string.Join(" ", Enumerable.Range(0, n).Select(i => "C" + i)), Enumerable.Range(0, n).Select(i => set.FirstOrDefault(p => p.i == i).v).ToArray());

        // Branch 3 (Filiais reads its columns by name).
        static readonly string Filial = R("sql", @"ISNULL\(RAZAO_SOCIAL", string.Join(" ", typeof(Filiais).GetProperties().Select(p => p.Name)),
            typeof(Filiais).GetProperties().Select(p => (object)new JObject { ["COD_EMP"] = "1", ["COD_DIV"] = "3", ["UF"] = "SP", ["COD_DIV_INTEGRACAO"] = "C001", ["COD_ORG_VENDAS"] = "OV01", ["COD_EMP_INTEGRACAO"] = "E01" }[p.Name]).ToArray());

        // A function's answer: tables "NAME:COL COL" with rows, the first column's rows given.
        static (string, string) Fn(string name, string tables, params object[][] rows) => (name, new JObject
        {
            ["tables"] = new JObject(tables.Split(',').Select((t, k) => new JProperty(t.Split(':')[0], new JObject
            { ["columns"] = new JArray(t.Contains(':') ? t.Split(':')[1].Split(' ') : new string[0]), ["rows"] = new JArray(k == 0 ? rows.Select(r => new JArray(r)) : new JArray[0]) })))
        }.ToString());

        // TIPO_JOB tipo runs process 1 (ID_DATASETEXT 9, TIPO_DATASETEXTERNO 2) on branch 3.
        static StandIns Run(string tipo, string cmd, string tabela, string rules, params (string, string)[] sap)
        {
            // The returned harness takes this run's answers and rules, and the test reads the logs
            // from it afterwards.
            var s = StandIns.Get();
            // Answers are keyed by function name, as Fn builds them; a test that passes none
            // leaves sap empty.
            s.SapAnswers(sap);
            // With rules "" no comma is written, so the array starts at the GETJOB rule instead of
            // an empty element; otherwise the test's rules come first. GETJOB sets column 0 to job
            // 7, column 4 to the TIPO_JOB and column 22 to branch 3. PROCESSOCARGA sets column 5
            // to dataset 9, column 8 to type 2, column 9 to the RFC function and column 10 to its
            // table. PDASCONFIG column 27 holds the destination host.
            s.SqlRules("[" + rules + (rules == "" ? "" : ",") + P("PRC_AFVC_GETJOB", 24, (0, "7"), (4, tipo), (11, "1"), (13, "1"), (22, "3")) + "," +
                P("PRC_AFVC_GETPROCESSOCARGA", 11, (5, "9"), (7, "PEDIDOS"), (8, "2"), (9, cmd), (10, tabela)) + "," + P("PRC_AFVC_GETPDASCONFIG", 40, (27, "127.0.0.1")) + "," + Filial + "]");
            // The guard registers only on the first run in the process. Later runs find a
            // configuration already registered, which is this Sap unless another test class
            // registered its own first.
            if (!RfcDestinationManager.IsDestinationConfigurationRegistered()) RfcDestinationManager.RegisterDestinationConfiguration(Sap);
            // Schedule 1 is passed as the scheduling id. The tests read the logs right after
            // Processar returns, so everything they check happens within this call.
            new Jobs(7).Processar(1, Sap);
            return s;
        }

        /// <summary>
        /// Only the first matching statement is read, so a text that matches several calls checks
        /// the earliest one.
        /// </summary>
        static JToken Par(StandIns s, string text, string p) => StandIns.Param(s.SqlCalls(text)[0], p);

        [Fact]
        public void ClassicReadersUpsertAndReplace()
        {
            // Brand M2 finds an existing CE_MARCAS row through the regex, which answers code 5,
            // while M1 matches no row. The MAX rule answers 8.
            var s = Run("1", "ZSD_RFC_MARCA", "TE_MARCA", R("sql", @"CE_MARCAS\].*'M2'", "COD_MARCAS", new object[] { "5" }) + "," + R("sql", @"MAX\(\[COD_MARCAS\]\)", "X", new object[] { "8" }),
                Fn("ZSD_RFC_MARCA", "TE_MARCA:LINHA", new object[] { "M1|Um|U|20240115|G|SP|A|P|S" }, new object[] { "M2|Dois|D|20240115|G|RJ|A|P|S" }));
            // M1 is inserted with the code 8 taken as it stands from the MAX answer.
            Assert.Equal("M1 8", Par(s, "INSERT INTO CE_MARCAS", "@PCOD_MARCAS_INTEGRACAO") + " " + Par(s, "INSERT INTO CE_MARCAS", "@PCOD_MARCAS"));
            // M2 is updated rather than inserted and keeps its existing code 5.
            Assert.Equal("M2 5", Par(s, "UPDATE CE_MARCAS", "@PCOD_MARCAS_INTEGRACAO") + " " + Par(s, "UPDATE CE_MARCAS", "@PCOD_MARCAS"));

            // The second row's last two keys are empty, yet the row still loads.
            s = Run("1", "ZSD_RFC_SEQUENCIAIMPOSTOS", "TE_SEQ", "", Fn("ZSD_RFC_SEQUENCIAIMPOSTOS", "TE_SEQ:LINHA", new object[] { "S1|K1|K2|K3" }, new object[] { "S2|K4||" }));
            var seq = s.SqlCalls("NF_PROD_SEQIMPOSTO");
            // The table is cleared with one DELETE, followed by one INSERT per row, in that order.
            Assert.Equal("DELETE INSERT INSERT", string.Join(" ", seq.Select(c => ((string)c["text"]).Split(' ')[0])));
            // seq[2] is the second INSERT, so it carries the second row's fields: S2 and first key
            // K4.
            Assert.Equal("S2 K4", StandIns.Param(seq[2], "@PSEQ_IMPOSTO") + " " + StandIns.Param(seq[2], "@PCHAVE_1"));

            // A short row is skipped and the rows after it still load.
            s = Run("1", "ZSD_RFC_KITPRODUTO", "TE_KIT", "", Fn("ZSD_RFC_KITPRODUTO", "TE_KIT:LINHA", new object[] { "10|20|2" }, new object[] { "11" }, new object[] { "12|22|3" }));
            // Row "11" has one field where three are read, so it is skipped. The DELETE has no
            // @PCOD_PROD_UP and gets no suffix, while each INSERT shows the first field of its
            // row: 10 and 12, never 11.
            Assert.Equal("DELETE INSERT:10 INSERT:12", string.Join(" ", s.SqlCalls("CE_ARVOREPRODUTOS").Select(c => ((string)c["text"]).Split(' ')[0] + (StandIns.Param(c, "@PCOD_PROD_UP") is JToken p ? ":" + p : ""))));
            // Here the short row is P2, between two full four-field rows.
            s = Run("1", "ZSD_RFC_STATUSPRODUTO", "TE_STATUS", "", Fn("ZSD_RFC_STATUSPRODUTO", "TE_STATUS:LINHA", new object[] { "P1|A|1|X" }, new object[] { "P2" }, new object[] { "P3|B|2|Y" }));
            // The reader's SELECT statements on the same table are dropped before comparing, which
            // leaves the delete and the inserts for P1 and P3.
            Assert.Equal("DELETE INSERT INSERT", string.Join(" ", s.SqlCalls("CE_PRODUTOS_STATUS").Select(c => ((string)c["text"]).Split(' ')[0]).Where(w => w != "SELECT")));
        }

        /// <summary>
        /// The four tax readers share a twelve-field row layout; perc and perc2 are the parameters
        /// filled from the ninth and tenth fields.
        /// </summary>
        [Theory]
        [InlineData("ZSD_RFC_ICMS", "NF_PROD_ICMS", "@PPERC_ICMS", "@PPERC_BC_ICMS")]
        [InlineData("ZSD_RFC_IPI", "NF_PROD_IPI", "@PPERC_IPI", "@PPERC_BASE_IPI")]
        [InlineData("ZSD_RFC_PISCOFINS", "NF_PROD_PISCOFINS", "@PPERC_PIS", "@PPERC_COFINS")]
        [InlineData("ZSD_RFC_STB", "NF_PROD_STB", "@PPERC_MVA", "@PPERC_ICMS_STB")]
        public void TaxReadersFlagInsertThenDeleteFlagged(string cmd, string tabela, string perc, string perc2)
        {
            // The row holds sequence S1, keys K1 and K2, an empty third key, SP and RJ, the period
            // 20240101 to 20241231, and then 18.00 and 0.
            var s = Run("1", cmd, "TE_IMPOSTO", "", Fn(cmd, "TE_IMPOSTO:LINHA", new object[] { "S1|K1|K2||SP|RJ|20240101|20241231|18.00|0|1|2" }));
            var log = s.SqlCalls(tabela);
            // Existing rows are marked first, then the new row is inserted, then the marked rows
            // are deleted, in exactly this order.
            Assert.Equal("UPDATE INSERT DELETE", string.Join(" ", log.Select(c => ((string)c["text"]).Split(' ')[0])));
            // The UPDATE sets the FLAG_SAP value D, and the DELETE filters on the same value.
            Assert.Equal("D D", StandIns.Param(log[0], "@PFLAG_SAP") + " " + StandIns.Param(log[2], "@PFLAG_SAP"));
            // The yyyyMMdd date arrives as a DateTime, and 18.00 and 0 arrive as decimals that
            // print as 18 and 0.
            Assert.Equal("2024-01-01 18 0", ((System.DateTime)StandIns.Param(log[1], "@PDT_INI")).ToString("yyyy-MM-dd") + " " + (decimal)StandIns.Param(log[1], perc) + " " + (decimal)StandIns.Param(log[1], perc2));
        }

        [Fact]
        public void ListaPrecoReadsColumnsByName()
        {
            // The price table is read by column name, not by position; MATNR carries leading zeros
            // and PRECO uses a dot as decimal separator.
            var s = Run("1", "ZSD_RFC_TABELAPRECO", "TE_PRECO", "", Fn("ZSD_RFC_TABELAPRECO", "TE_PRECO:PLTYP MATNR PRECO VERPR CAMPOAD4 VTWEG WERKS CAMPOAD5 VKP02 DATBI DATAB PMIN PMAX DOCITM VLRICMSST_S VLRICMSST ALI_ICMS",
                new object[] { "L1", "000123", "10.50", "0", "5", "10", "C001", "0", "0", "20240101", "20991231", "0", "0", "D1", "0", "0", "18" }));
            // The open parenthesis keeps this text from also matching the INSERT into
            // VD_LISTAPRECO_ITEM.
            Assert.Equal("L1", (string)Par(s, "INSERT INTO VD_LISTAPRECO (", "@PCOD_LSTPRC"));
            // MATNR 000123 becomes product 123 with its zeros dropped, and WERKS C001 is passed on
            // as the branch's integration code.
            Assert.Equal("123 C001", Par(s, "INSERT INTO VD_LISTAPRECO_ITEM", "@PCOD_PROD") + " " + Par(s, "INSERT INTO VD_LISTAPRECO_ITEM", "@PCOD_DIV_INTEGRACAO"));
            // PRECO "10.50" is parsed as 10.5.
            Assert.Equal(10.5m, (decimal)Par(s, "INSERT INTO VD_LISTAPRECO_ITEM", "@PVR_VENDA"));
        }

        [Fact]
        public void FaturamentoUpQueuesFlexBalanceAndRunsTheFlexProcedures()
        {
            // The row has 33 positional fields, each holding its own index as text, except field
            // 4, a dd/MM/yyyy date; field 11, plant C001; field 24, product 123; and field 32, AFV
            // order AFV9.
            var row = Enumerable.Range(0, 33).Select(i => (object)(i == 4 ? "15/01/2024" : i == 11 ? "C001" : i == 24 ? "123" : i == 32 ? "AFV9" : i.ToString())).ToArray();
            // AFV9 resolves to order 55 through PV_PEDIDO_SAP, and plant C001 resolves to branch 3
            // through TDIVISAO. Only the first column is named DOCFATITEM.
            var s = Run("1", "ZSDRFC_FATURAMENTO_UP", "TE_FAT", R("sql", @"PV_PEDIDO_SAP\].*'AFV9'", "COD_PED", new object[] { "55" }) + "," + R("sql", @"TDIVISAO\].*'C001'", "COD_DIV", new object[] { "3" }),
                Fn("ZSDRFC_FATURAMENTO_UP", "TE_FAT:" + string.Join(" ", Enumerable.Range(0, 33).Select(i => i == 0 ? "DOCFATITEM" : "C" + i)), row));
            // The 15/01/2024 date is stored as 2024-01-15.
            Assert.Equal("2024-01-15 AFV9", Par(s, "INSERT INTO VD_HISTORICOVDA_SAP", "@PDATAFAT") + " " + Par(s, "INSERT INTO VD_HISTORICOVDA_SAP", "@PNRAFV"));
            // The balance release gets the resolved order 55, branch 3 and product 123.
            Assert.Equal("55 3 123", Par(s, "VB_LIBERASALDO_FAT_SAP(", "@PCOD_PED") + " " + Par(s, "VB_LIBERASALDO_FAT_SAP(", "@PCOD_DIV") + " " + Par(s, "VB_LIBERASALDO_FAT_SAP(", "@PCOD_PROD"));
            // Substring(18) strips the PRC_AFVC_VBFATSAP_ prefix. Plain SQL calls have no name and
            // become "", which the filter drops, so the flex procedures must run in exactly this
            // order.
            Assert.Equal("M002 M003 M005 M499 M500 M700 M999", string.Join(" ", s.SqlLog().Select(c => (string)c["name"] ?? "").Where(n => n.StartsWith("PRC_AFVC_VBFATSAP_")).Select(n => n.Substring(18))));
        }

        // The extra parameters: "I" an import, "T" a range row, any other type stays in the program.
        const string Params = @"{ ""sql"": ""FROM AFVC_DATASETEXT_PARAM_ADIC_VLRS"", ""params"": { ""@PID_DATASETEXT"": 9 }, ""results"": [ { ""columns"": [[""PARAM_NAME"",""varchar""],[""PARAM_VALUE"",""varchar""],[""PARAM_TIPO"",""varchar""]],
            ""rows"": [[""P_DATA"",""20240101"",""I""],[""S_MATNR"",""100"",""T""],[""S_MATNR"",""200"",""T""],[""DIR_CRIACAO"",""C:\\x"",""L""]] } ] }";

        /// <summary>
        /// The Params rule answers the extra parameters for dataset 9: one import, two range rows
        /// and one entry of another type.
        /// </summary>
        [Fact]
        public void PdvAndFrqReadersSendTheBranchAndTheExtraParameters()
        {
            // The row has 32 fields, and only field 4 is a date.
            var row = Enumerable.Range(0, 32).Select(i => (object)(i == 4 ? "15/01/2024" : "F" + i)).ToArray();
            // The answer has TE_FAT with the row and an S_MATNR table with no columns or rows,
            // since Fn fills only the first table.
            var s = Run("1", "ZSDRFC_FATURAMENTO_UP_PDV", "TE_FAT", Params, Fn("ZSDRFC_FATURAMENTO_UP_PDV", "TE_FAT:" + string.Join(" ", Enumerable.Range(0, 32).Select(i => "C" + i)) + ",S_MATNR", row));
            // Single requires exactly one function call.
            var call = s.SapCalls().Single();
            // The imports are compared as compact JSON, so names, values and order must all match
            // and the "L" entry must be absent. The sales org and company codes come from the
            // branch row, P_CENTRO from its integration code, and P_DATA from the "I" parameter.
            Assert.Equal(@"{""P_ORGVENDAS"":""OV01"",""P_EMPRESA"":""E01"",""P_CENTRO"":""C001"",""P_DATA"":""20240101""}", call["imports"].ToString(Newtonsoft.Json.Formatting.None));
            // Each "T" parameter becomes a range row with SIGN I, OPTION EQ and the value as LOW.
            Assert.Equal("I EQ 100,I EQ 200", string.Join(",", call["tables"]["S_MATNR"].Select(r => r["SIGN"] + " " + r["OPTION"] + " " + r["LOW"])));
            Assert.Equal("2024-01-15", (string)Par(s, "INSERT INTO VD_HISTORICOVDA_SAP", "@PDATAFAT"));
            // The job log lists the parameters sent, in the order the rule returns them.
            Assert.Contains(s.SqlCalls("PRC_AFVC_SETAGENDAMENTO_JOB_LOG"), c => ((string)StandIns.Param(c, "@PTEXTO_LOG")).Contains("P_DATA=20240101; S_MATNR=100; S_MATNR=200"));
            // The AUTO_CLEAN statement runs for dataset 9, the id from the process row.
            Assert.Equal(9, (int)Par(s, "AUTO_CLEAN = 'S'", "@PID_DATASETEXT"));

            // The job runs the _FRQ command, while the answer is registered under
            // ZSD_RFC_PRODUTOUNIDFAT_PDV. The added rule returns a CE_ESTOQUEFILIAL row only for
            // product 000123, so 000124 has none.
            s = Run("1", "ZSD_RFC_PRODUTOUNIDFAT_PDV_FRQ", "TE_ESTOQUE", Params + "," + @"{ ""sql"": ""SELECT \\* FROM CE_ESTOQUEFILIAL"", ""params"": { ""@PCOD_PROD_INTEGRACAO"": ""000123"" }, ""results"": [ { ""columns"": [[""X"",""int""]], ""rows"": [[1]] } ] }",
                Fn("ZSD_RFC_PRODUTOUNIDFAT_PDV", "TE_ESTOQUE:MATNR WERKS ESTOQUE,S_MATNR", new object[] { "000123", "C001", "12.7" }, new object[] { "000124", "C001", "3" }));
            // P_WERKS is the branch's integration code, and both range rows are sent.
            Assert.Equal("C001 20240101 2", s.SapCalls()[0]["imports"]["P_WERKS"] + " " + s.SapCalls()[0]["imports"]["P_DATA"] + " " + s.SapCalls()[0]["tables"]["S_MATNR"].Count());
            // A statement setting stock to zero runs for branch 3.
            Assert.Equal(3, (int)Par(s, "ESTOQUE = 0", "@PCOD_FIL"));
            // 000123 already has a row, so it is updated.
            Assert.Equal("000123", (string)Par(s, "UPDATE CE_ESTOQUEFILIAL SET COD_FIL", "@PCOD_PROD_INTEGRACAO"));
            // 12.7 keeps its fraction.
            Assert.Equal(12.7, (double)Par(s, "UPDATE CE_ESTOQUEFILIAL SET COD_FIL", "@PESTOQUE"));
            // 000124 has no row, so it is inserted.
            Assert.Equal("000124", (string)Par(s, "INSERT INTO CE_ESTOQUEFILIAL", "@PCOD_PROD_INTEGRACAO"));
        }

        [Fact]
        public void EstoqueEmTransitoAsksSapOncePerOpenOrder()
        {
            // Two open purchase orders on different plants. The SAP answer is the same for every
            // call and carries O_BSTKD 41.
            var s = Run("1", "ZSD_RFC_RET_ESTOQUE_TRANSITO", "", R("proc", "PRC_AFVC_RETORNA_PEDIDO_COMPRA_ABERTO", "COD_PED COD_CENTRO", new object[] { "41", "C001" }, new object[] { "42", "C002" }),
                ("ZSD_RFC_RET_ESTOQUE_TRANSITO", @"{ ""exports"": { ""O_BSTKD"": ""41"", ""O_WERKS"": ""C001"", ""O_STATUS"": ""Pedido de compra já entregue"", ""O_DATA"": ""20240101"" } }"));
            // One call is made per order, in row order, each with that order's number and plant.
            Assert.Equal("41 C001,42 C002", string.Join(",", s.SapCalls().Select(c => c["imports"]["I_BSTKD"] + " " + c["imports"]["I_WERKS"])));
            // Both orders get situation F, 42 included, so the update takes the order from the
            // database row and not from O_BSTKD.
            Assert.Equal("41 F,42 F", string.Join(",", s.SqlCalls("PRC_AFVC_ATUALIZA_PEDIDO_COMPRA").Select(c => StandIns.Param(c, "@PCOD_PED") + " " + StandIns.Param(c, "@PSITUACAO"))));
        }

        [Fact]
        public void WritersSendOrdersStatusRequestsAndTalvaTecSales()
        {
            // The header row has key K1, AFV number AFV1, date 2024-01-15, plant C001 and order 55
            // in column 21. The item row shares key K1 and has product 000123, quantity 2 and unit
            // UN.
            var s = Run("3", "ZSD_RFC_PEDIDO", "TE_PEDIDO", P("PRC_AFVC_CONSPEDIDO_SAP_PARA_RFC", 22, (0, "K1"), (1, "AFV1"), (2, "2024-01-15"), (11, "C001"), (21, "55")) + "," +
                P("PRC_AFVC_CONSITENSPEDIDO_SAP_PARA_RFC", 31, (0, "K1"), (4, "000123"), (5, "2"), (18, "UN")), Fn("ZSD_RFC_PEDIDO", "TE_PEDIDO,TE_ITENS"));
            // Exactly one call carries both tables.
            var pedido = s.SapCalls().Single()["tables"];
            // The date goes out as 20240115, and MATNR keeps its leading zeros.
            Assert.Equal("AFV1 20240115 C001 000123 2 UN", pedido["TE_PEDIDO"][0]["NRAFV"] + " " + pedido["TE_PEDIDO"][0]["BSTDK"] + " " + pedido["TE_PEDIDO"][0]["WERKS"] + " " + pedido["TE_ITENS"][0]["MATNR"] + " " + pedido["TE_ITENS"][0]["KWMENG"] + " " + pedido["TE_ITENS"][0]["MEINS"]);
            // Once sent, order 55 is marked as integrated with S.
            Assert.Equal("55 S", Par(s, "UPDATE PV_PEDIDO_SAP", "@PCOD_PED") + " " + Par(s, "UPDATE PV_PEDIDO_SAP", "@PINTEGRADO_SAP"));

            // Two invoiced orders go out together; SAP answers a status only for AFV1.
            s = Run("1", "ZSD_RFC_STATUS_OV_UP", "", R("proc", "PRC_AFVC_GETPED_STATUS_FATURADOS", "NRAFV", new object[] { "AFV1" }, new object[] { "AFV2" }),
                Fn("ZSD_RFC_STATUS_OV_UP", "ET_STATUS_PED:NRAFV VBELN REMESSA ZNRMAPA DOCNUM STATUS_ITENS,IT_PEDIDOS,ET_STATUS_ITENS:NRAFV MATNR CORTE", new object[] { "AFV1", "V1", "R1", "", "0000000000", "X" }));
            // Both orders travel in the single IT_PEDIDOS table of one call.
            Assert.Equal("AFV1,AFV2", string.Join(",", s.SapCalls().Single()["tables"]["IT_PEDIDOS"].Select(r => r["NRAFV"])));
            // The AFV1 status row is stored with situation 3.
            Assert.Equal("AFV1 3", Par(s, "PRC_AFVC_INSERT_STATUSPED", "@PCOD_PED_SAP") + " " + Par(s, "PRC_AFVC_INSERT_STATUSPED", "@PSITUACAO"));

            // A first report of a cut item stores it in packages, as the later ones do.
            s = Run("1", "ZSD_RFC_STATUS_OV_UP", "", R("proc", "PRC_AFVC_GETPED_STATUS_FATURADOS", "NRAFV", new object[] { "AFV1" }) + "," + R("sql", "QTD_EMBALAGEM", "Q", new object[] { "12" }),
                ("ZSD_RFC_STATUS_OV_UP", @"{ ""tables"": { ""ET_STATUS_PED"": { ""columns"": [""NRAFV"", ""VBELN"", ""REMESSA"", ""ZNRMAPA"", ""DOCNUM"", ""STATUS_ITENS""], ""rows"": [[""AFV1"", ""V1"", ""R1"", """", ""0"", ""X""]] }, ""IT_PEDIDOS"": { ""columns"": [], ""rows"": [] },
                    ""ET_STATUS_ITENS"": { ""columns"": [""NRAFV"", ""MATNR"", ""CORTE""], ""rows"": [[""AFV1"", ""123"", ""24""]] } } }"));
            // A cut of 24 units against a package quantity of 12 is stored as 24 / 12 = 2
            // packages.
            Assert.Equal(2.0, (double)Par(s, "INSERT INTO AFVC_STATUS_PED_ITEM", "@PQTD_CORTE"));

            // The net value comes with four decimals and goes to its two-decimal field rounded.
            s = Run("1", "ZPOSCS_RFC_I002", "TG_SAIDA", P("PRC_AFVC_GET_PARA_PROCESSAMENTO_ZPOSCS01", 38, (0, "1"), (1, "3"), (2, "77"), (3, "2"), (4, "L001"), (23, "12,3456")) + "," +
                string.Join(",", new[] { 38, 51, 18, 38, 30 }.Select((n, k) => P("PRC_AFVC_GET_PARA_PROCESSAMENTO_ZPOSCS0" + (k + 1), n, (0, "1"), (1, "3"), (2, "77"), (3, "2"), (4, "L001")))),
                Fn("ZPOSCS_RFC_I002", "TG_SAIDA:C0 C1 C2 C3 C4 C5 C6 C7 C8 C9 C10 C11,TG_ENTRADA_01,TG_ENTRADA_02,TG_ENTRADA_03,TG_ENTRADA_04,TG_ENTRADA_05", new object[] { "L001", "1", "2", "1", "1", "20240115", "77", "S", "ZPOS", "001", "Ok", "A1" }));
            // One call carries the five input tables. The ZPOSCS01 rule with net value 12,3456
            // precedes the generated ZPOSCS01 rule, and the value checked below shows that it is
            // the one answered.
            var zpos = s.SapCalls().Single();
            // Each QTDE import counts the one row of its table; 12,3456 goes out as 12,35, rounded
            // to two places with its comma kept.
            Assert.Equal("1 1 1 1 1 L001 12,35", string.Join(" ", Enumerable.Range(1, 5).Select(i => zpos["imports"]["QTDE" + i])) + " " + zpos["tables"]["TG_ENTRADA_01"][0]["WERKS01"] + " " + zpos["tables"]["TG_ENTRADA_01"][0]["VLR_LIQUIDO01"]);
            // The return message Ok is stored upper-cased as OK.
            Assert.Equal("S OK", Par(s, "INSERT INTO VD_ZPOSCSERET", "@PRET_TYPE") + " " + Par(s, "INSERT INTO VD_ZPOSCSERET", "@PRET_MESSAGE"));
        }

        [Fact]
        public void GuepardoSendsEquipmentAndOneCallPerCoupon()
        {
            // The return table's fourteen columns are shared by both Guepardo functions.
            const string ret = "ET_RETURN:TYPE ID NUMBER MESSAGE LOG_NO LOG_MSG_NO V1 V2 V3 V4 PARAMETER ROW FIELD SYSTEM";
            // There is one pending equipment row, and the answer is an error return whose V1 names
            // equipment EQ1.
            var s = Run("1", "/FHRC/EQUIP_INTERFACE", "ET_RETURN", R("proc", "PRC_AFVC_GET_DADOS_EQUIP_PEND_GUEPARDOFH_SAP", "I_PROCESSAMENTO SIS_LOG CHAVE BURKS BRANCH WERKS ECF_FAB ECF_CX ECF_MOD DATA_INI COD_CAIXA",
                new object[] { "1", "FH", "EQ1", "B1", "BR", "C001", "F1", "2", "M1", "20240101", "2" }),
                Fn("/FHRC/EQUIP_INTERFACE", ret + ",IT_EQUIP_DADOS", new object[] { "E", "ZFH", "001", "Falhou", "", "", "EQ1", "", "", "", "", "0", "", "" }));
            var eq = s.SapCalls().Single();
            // Column BURKS of the procedure row goes out as field BUKRS.
            Assert.Equal("1 EQ1 B1", eq["imports"]["I_PROCESSAMENTO"] + " " + eq["tables"]["IT_EQUIP_DADOS"][0]["CHAVE"] + " " + eq["tables"]["IT_EQUIP_DADOS"][0]["BUKRS"]);
            // The error is stored with its V1 and with till code 2 from the pending row.
            Assert.Equal("E EQ1 2", Par(s, "INSERT INTO VD_FH_RET_CADASTRA_EQUIP", "@PRET_TYPE") + " " + Par(s, "INSERT INTO VD_FH_RET_CADASTRA_EQUIP", "@PRET_MESSAGE_V1") + " " + Par(s, "INSERT INTO VD_FH_RET_CADASTRA_EQUIP", "@PCOD_CAIXA"));

            // Three coupon items: two under key C1 and one under C2.
            s = Run("1", "/FHRC/DV_INTERFACE", "ET_RETURN", R("proc", "PRC_AFVC_GET_DADOS_CUPOM_PEND_GUEPARDOFH_SAP", "I_PROCESSAMENTO COD_CAIXA CHAVE MATNR",
                new object[] { "1", "2", "C1", "100" }, new object[] { "1", "2", "C1", "200" }, new object[] { "1", "2", "C2", "300" }),
                Fn("/FHRC/DV_INTERFACE", ret + ",IT_DV_DADOS", new object[] { "S", "ZFH", "000", "Ok", "", "", "", "", "", "", "", "0", "", "" }));
            // The movement procedure is called once, not once per coupon.
            Assert.Single(s.SqlCalls("PRC_AFVC_GET_MOVIM_CUPOM_GUEPARDOFH_SAP"));
            // Items are grouped by CHAVE into one call per key, keeping row order.
            Assert.Equal("C1:100 C1:200|C2:300", string.Join("|", s.SapCalls().Select(c => string.Join(" ", c["tables"]["IT_DV_DADOS"].Select(r => r["CHAVE"] + ":" + r["MATNR"])))));
            // One return row is stored per coupon, each with the S of its answer.
            Assert.Equal("C1 S,C2 S", string.Join(",", s.SqlCalls("INSERT INTO VD_FH_RET_INTEGRA_CUPOM").Select(c => StandIns.Param(c, "@PCHAVE") + " " + StandIns.Param(c, "@PRET_TYPE"))));
            // Each coupon's pending rows are then updated once.
            Assert.Equal("C1,C2", string.Join(",", s.SqlCalls("UPDATE VD_FH_IT_DV_DADOS").Select(c => StandIns.Param(c, "@PCHAVE"))));
        }
    }
}
