/*
 * Runs the service's job dispatch as ExecutaPrincipal does, one job kind per test, against the
 * StandIns harness. Each test loads SQL rules, and HTTP rules or SAP answers where needed, into S.
 * Run then lets Jobs.getNextJob hand out job 7 with schedule 3 and passes both to Processar, and
 * the test checks the logged SQL calls, HTTP requests, SAP calls and job log entries. Rs, Row,
 * Proc, Sql and Config build rule JSON. Handheld supplies one handheld whose datacenter is the
 * harness's HTTP URL, and Soap shapes its replies. The last test starts the service class by
 * reflection and checks that it stops before polling for jobs.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using BrireZa.Servico;
using Integrador_SAP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SAP.Middleware.Connector;
using Xunit;

namespace AFV.Tests
{
    // 008 Servico dispatchers and 005 start: each job is handed out and run as ExecutaPrincipal does.
    public class ServicoTests
    {
        /// <summary>
        /// xUnit builds the class for each test, so every test makes its own StandIns.Get call
        /// before setting its rules.
        /// </summary>
        readonly StandIns S = StandIns.Get();

        // A result set: columns "A,B:int,..." (varchar unless typed; "*N" adds N unnamed ones), rows as arrays.
        static JObject Rs(string cols, params object[][] rows) => new JObject
        {
            ["columns"] = new JArray(cols.Split(',').SelectMany(c => c.StartsWith("*") ? Enumerable.Repeat("C", int.Parse(c.Substring(1))) : new[] { c })
                .Select(c => new JArray(c.Split(':')[0], c.Contains(":") ? c.Split(':')[1] : "varchar"))),
            ["rows"] = JArray.FromObject(rows)
        };
        // A row of n nulls with values at the given positions: Row(24, 4, "1", 11, "2").
        static object[] Row(int n, params object[] at)
        {
            // Positions that are not set stay null.
            var r = new object[n];
            // at holds position/value pairs: Row(24, 4, "1", 11, "2") sets r[4] = "1" and r[11] =
            // "2". Positions must be boxed ints, since (int) unboxes them. An odd count leaves the
            // last position without a value, and at[i + 1] then runs past the end.
            for (int i = 0; i < at.Length; i += 2) r[(int)at[i]] = at[i + 1];
            return r;
        }
        /// <summary>
        /// The rule answers a call to the named procedure with these result sets, in order.
        /// </summary>
        static JObject Proc(string name, params JObject[] results) => new JObject { ["proc"] = name, ["results"] = new JArray(results) };
        /// <summary>
        /// The regex is matched against the statement text.
        /// </summary>
        static JObject Sql(string regex, params JObject[] results) => new JObject { ["sql"] = regex, ["results"] = new JArray(results) };
        static JObject Config(params object[] at) => Proc("PRC_AFVC_GETPDASCONFIG", Rs("*50", Row(50, at)));

        // The handhelds' datacenter (WSPDAMobile) answering op with the given result elements.
        static JObject Soap(string op, string result) => new JObject
        {
            ["method"] = "POST", ["header"] = new JObject { ["SOAPAction"] = op }, ["contentType"] = "text/xml; charset=utf-8",
            ["body"] = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><" + op +
                "Response xmlns=\"http://tempuri.org/\"><" + op + "Result>Método executado com sucesso</" + op + "Result>" + result + "</" + op + "Response></soap:Body></soap:Envelope>"
        };
        // Handheld 001 of company 1 (config 1, datacenter folder PASTA1, 5 records to send) and the
        // config row pointing at the datacenter, client CLI1, capture and distribution in memory.
        JObject[] Handheld() => new[] {
            Proc("PRC_AFVC_GETTODOSPDAS", Rs("ID_PDA,ID_PDACONFIG,PASTA,END_DOWN,ID_PDAEXT,COD_EMP,NM_VENDEDOR,TOTAL,*7",
                new object[] { "001", "1", "PASTA1", null, "P001", "1", "JOAO", "5", null, "JOAO", "N", null, "0", "N", "N" })),
            Config(9, S.HttpUrl + "/WSPDAMobile.asmx", 12, "CLI1", 34, "S", 35, "S", 36, "N") };

        // Job 7 (PRC_AFVC_GETJOB columns set by position/value pairs), due now by the server clock, handed out
        // by PRC_AFVC_GETNEXTJOBS with schedule 3 and run as ExecutaPrincipal runs it; rules given first win.
        void Run(object[] job, params JObject[] rules)
        {
            // The rules go in this order: the test's rules, the next-job row due at 08:00:00, the
            // server clock at 08:00:40 on the same day, the job row with column 0 set to 7
            // followed by the test's pairs, and the empty config. Concat flattens {0, "7"} and the
            // job pairs into one list for Row.
            S.SqlRules(new JArray(rules.Concat(new[] {
                Proc("PRC_AFVC_GETNEXTJOBS", Rs("ID_JOB,NOME,ID_AGENDAMENTO,NEXTRUN_JOB:datetime", new object[] { 7, "Job", 3, "2025-03-01T08:00:00" })),
                Sql("SELECT GETDATE", Rs("DATA:datetime", new object[] { "2025-03-01T08:00:40" })),
                Proc("PRC_AFVC_GETJOB", Rs("*24", Row(24, new object[] { 0, "7" }.Concat(job).ToArray()))), Config() })).ToString(Formatting.None));
            // Job 7 is due because the clock falls within its minute; the out value is schedule 3
            // from the same row.
            int id = Jobs.getNextJob(out int agendamento);
            Assert.Equal(7, id);
            // Each run passes a new SAPConnect.
            new Jobs(id).Processar(agendamento, new SAPConnect());
        }

        [Fact]
        public void GetNextJob_LeavesAJobDueOnAnotherDayAtTheSameMinute()
        {
            // The next run is 2025-03-02 at 08:00 and the clock reads 2025-03-01 08:00:40: the
            // same hour and minute, but another day.
            S.SqlRules(new JArray(Proc("PRC_AFVC_GETNEXTJOBS", Rs("ID_JOB,NOME,ID_AGENDAMENTO,NEXTRUN_JOB:datetime", new object[] { 7, "Job", 3, "2025-03-02T08:00:00" })),
                Sql("SELECT GETDATE", Rs("DATA:datetime", new object[] { "2025-03-01T08:00:40" }))).ToString(Formatting.None));
            // 0 means no job is handed out.
            Assert.Equal(0, Jobs.getNextJob(out int agendamento));
            // No job status was set either.
            Assert.Empty(S.SqlCalls("PRC_AFVC_SETSTATUSJOB"));
        }

        /// <summary>
        /// The assertions below use "S" entries for successes and "E" entries for errors. With no
        /// match the result is "", which some tests compare against.
        /// </summary>
        string Logs(string tipo) => string.Join("\n", S.SqlCalls("PRC_AFVC_SETAGENDAMENTO_JOB_LOG").Where(c => (string)StandIns.Param(c, "@PTIPO") == tipo)
            .Select(c => (string)StandIns.Param(c, "@PTEXTO_LOG")));
        /// <summary>
        /// Joins the parameter values of every matching call with spaces, in call order.
        /// </summary>
        string Calls(string name, string param) => string.Join(" ", S.SqlCalls(name).Select(c => StandIns.Param(c, param)));

        [Fact]
        public void ProcessoCargaSql_RunsTheLoadProcedurePerSupervisorHandheld()
        {
            // The job has TIPO_JOB 1 in column 4 and column 11 set to 2. The process row names the
            // load procedure in column 9, and PDAS_PDA answers two handhelds.
            Run(new object[] { 4, "1", 11, "2" },
                Proc("PRC_AFVC_GETPROCESSOCARGA", Rs("*11", Row(11, 0, "2", 8, "1", 9, "PRC_CARGA_SUPD_CIDADE_LOJA", 10, "PRC_CARGA_SUPD_CIDADE"))),
                Sql("FROM PDAS_PDA WHERE COD_EMP", Rs("ID_PDA", new object[] { "001" }, new object[] { "002" })));
            // The load procedure runs once per handheld, in row order.
            Assert.Equal("001 002", Calls("PRC_CARGA_SUPD_CIDADE_LOJA", "@PID_PDA"));
            // Success is logged with the command's name.
            Assert.Contains("SUCESSO - FIM DE EXECUÇÃO DO COMANDO PRC_CARGA_SUPD_CIDADE_LOJA", Logs("S"));
            // Schedule 3's next run is set.
            Assert.Equal("3", Calls("PRC_AFVC_SETNEXTRUNJOB", "@PID_AGENDAMENTO"));
        }

        [Fact]
        public void ProcessoCargaSap_ReadsTheRfcTableIntoTheDatabase()
        {
            // The service registers its SAPConnect at start (OnStart).
            if (!RfcDestinationManager.IsDestinationConfigurationRegistered()) RfcDestinationManager.RegisterDestinationConfiguration(new SAPConnect());
            // The table has one row of pipe-separated fields; the second field is the description
            // ACME.
            S.SapAnswers(("ZSD_RFC_MARCA", @"{ ""tables"": { ""T_MARCAS"": { ""columns"": [""WA""], ""rows"": [[""10|ACME|ACME LTDA|20250102|FORN|SP|ATIVO|IND|SUP""]] } } }"));
            // Process type 2 names the RFC function and its table, and config column 27 gives the
            // destination host.
            Run(new object[] { 4, "1", 11, "2" },
                Proc("PRC_AFVC_GETPROCESSOCARGA", Rs("*11", Row(11, 8, "2", 9, "ZSD_RFC_MARCA", 10, "T_MARCAS"))),
                Config(27, "127.0.0.1", 28, "00", 32, "100"));
            // Exactly one RFC call is made, to the function from the process row.
            Assert.Equal("ZSD_RFC_MARCA", (string)S.SapCalls().Single()["function"]);
            var insert = S.SqlCalls("INSERT INTO CE_MARCAS").Single();
            // DESCRICAO takes the second field.
            Assert.Equal("ACME", (string)StandIns.Param(insert, "@PDESCRICAO"));
        }

        [Fact]
        public void ProcessoCargaB1_EndsInTheLicenceRefusalLogged()
        {
            // Process type 4 names a DI API command; the config columns carry company SBO_LOJA and
            // user manager, both of which appear in the log.
            Run(new object[] { 4, "1", 11, "2" },
                Proc("PRC_AFVC_GETPROCESSOCARGA", Rs("*11", Row(11, 8, "4", 9, "SAPB1_DI_API_CIDADES"))),
                Config(40, "127.0.0.1", 45, "SBO_LOJA", 46, "manager", 48, "127.0.0.1:30000"));
            // Processar returns, and the refusal is recorded as an error log entry.
            Assert.Contains("REFUSED THE LICENCE FOR USER MANAGER ON COMPANY SBO_LOJA", Logs("E"));
        }

        /// <summary>
        /// One order, 501, for client 33 by seller 12 with a total of 10.50, and one item: two
        /// units of product 1001 at 5.25.
        /// </summary>
        const string Pedido = "<Pedidos><AFV><VENDEDOR>12</VENDEDOR><TIPO>Android</TIPO></AFV><PedInterno><COD_PED>501</COD_PED><COD_CLI>33</COD_CLI>" +
                "<DATA_VENDA>2025-03-01</DATA_VENDA><COD_PAGTO>2</COD_PAGTO><VLR_TOTBRUTO>10.50</VLR_TOTBRUTO></PedInterno>" +
                "<PedInternoItem><COD_PED>501</COD_PED><COD_PROD>1001</COD_PROD><QTD>2</QTD><VLR_UNID>5.25</VLR_UNID></PedInternoItem></Pedidos>";

        [Fact]
        public void Captura_InsertsTheHandheldOrdersAndMarksTheFilesCaptured()
        {
            // The capture reply carries the order compressed with CSB.Zip and base64-encoded, next
            // to its file name; the rename call gets an empty reply.
            S.HttpRules(new JArray(Soap("GetXMLCaptura", "<mensagem><base64Binary>" + Convert.ToBase64String(CSB.Zip.CompactarString(Pedido)) +
                "</base64Binary></mensagem><nomesarquivos><string>XMLPED_001_20250301080000_1.XML</string></nomesarquivos>"), Soap("RenameFilesFreeFromPDA", "")).ToString());
            // The job has TIPO_JOB 3 and column 13 set to 4, the process is PEDIDOS of type 1, and
            // the header insert outputs order 9001.
            Run(new object[] { 4, "3", 13, "4" }, new[] {
                Proc("PRC_AFVC_GETPROCESSOCARGA", Rs("*11", Row(11, 7, "PEDIDOS", 8, "1"))),
                new JObject { ["proc"] = "PRC_AFVC_INSERE_PV_PEDIDO", ["output"] = new JObject { ["@PCOD_PED"] = 9001 } } }.Concat(Handheld()).ToArray());
            var pv = S.SqlCalls("PRC_AFVC_INSERE_PV_PEDIDO").Single();
            // The handheld's order number, client and seller reach the header insert; 10.50 is
            // logged as 10,5.
            Assert.Equal("501 33 12 10,5", string.Join(" ", new[] { "@PCOD_PEDIDO_PDA", "@PCOD_CLI", "@PCOD_VEND", "@PVR_PEDIDO" }.Select(p => StandIns.Param(pv, p))));
            // The item is inserted under order 9001 from the header insert's output, not under the
            // handheld's 501.
            Assert.Equal("9001/1001x2", string.Join(" ", S.SqlCalls("PRC_AFVC_INSERE_PV_PED_ITEM").Select(c => StandIns.Param(c, "@PCOD_PED") + "/" + StandIns.Param(c, "@PCOD_PROD") + "x" + StandIns.Param(c, "@PQTD"))));
            // The second request renames the captured file in folder PASTA1 from .XML to .CAP.
            Assert.Contains("<pasta>PASTA1</pasta><novonome>XMLPED_001_20250301080000_1.CAP</novonome>", (string)S.HttpLog()[1]["body"]);
            // No error entries are logged.
            Assert.Equal("", Logs("E"));
        }

        // After a broken first file, the next file of the same handheld is still inserted and captured.
        [Fact]
        public void Captura_ABrokenOrderFileDoesNotFailTheNextOne()
        {
            // One reply carries two files: the first is cut off after <AFV>, and the second is the
            // full order.
            S.HttpRules(new JArray(Soap("GetXMLCaptura", "<mensagem><base64Binary>" + Convert.ToBase64String(CSB.Zip.CompactarString("<Pedidos><AFV>")) + "</base64Binary><base64Binary>" +
                Convert.ToBase64String(CSB.Zip.CompactarString(Pedido)) + "</base64Binary></mensagem><nomesarquivos><string>XMLPED_001_20250301080000_1.XML</string>" +
                "<string>XMLPED_001_20250301080000_2.XML</string></nomesarquivos>"), Soap("RenameFilesFreeFromPDA", "")).ToString());
            Run(new object[] { 4, "3", 13, "4" }, new[] {
                Proc("PRC_AFVC_GETPROCESSOCARGA", Rs("*11", Row(11, 7, "PEDIDOS", 8, "1"))),
                new JObject { ["proc"] = "PRC_AFVC_INSERE_PV_PEDIDO", ["output"] = new JObject { ["@PCOD_PED"] = 9001 } } }.Concat(Handheld()).ToArray());
            // Exactly one order is inserted, and it comes from the second file.
            Assert.Equal("501", (string)StandIns.Param(S.SqlCalls("PRC_AFVC_INSERE_PV_PEDIDO").Single(), "@PCOD_PEDIDO_PDA"));
            // The second file is still renamed to .CAP.
            Assert.Contains(S.HttpLog(), r => ((string)r["body"]).Contains("<novonome>XMLPED_001_20250301080000_2.CAP</novonome>"));
        }

        [Fact]
        public void Distribuicao_SendsTheSegmentFileToTheDatacenter()
        {
            // Only the upload call is answered.
            S.HttpRules(new JArray(Soap("PutXMLFilesFromMonitor", "")).ToString());
            // TIPO_JOB 2 sends segment 6, dataset CONDPAGTO written to CONDPAGTO.XML, to handheld
            // 001 of company 1. The field map renames COD_PAGTO to CODIGO and keeps DESCRICAO.
            Run(new object[] { 4, "2", 7, "6", 8, "1" }, new[] {
                Proc("PRC_AFVC_GETSEGMENTO", Rs("*8", new object[] { "6", "CONDPAGTO", "CONDPAGTO.XML", "A", "N", "N", "N", null })),
                Proc("PRC_AFVC_GETSEGMENTODISTRIBUICAO", Rs("ID_DATASETXML,DATASETXML", new object[] { "11", "CONDPAGTO" })),
                Proc("PRC_AFVC_GETPDAS", Rs("*57", Row(57, 0, "1", 1, "001"))),
                Proc("SP_ERP_CONSPDA_CONDPAGTO", Rs("COD_PAGTO,DESCRICAO", new object[] { "2", "30 DIAS" })),
                Proc("PRC_AFVC_GETDATASETXML_CAMPOS", Rs("NOME,FIELD_NAME,TIPO", new object[] { "COD_PAGTO", "CODIGO", "2" }, new object[] { "DESCRICAO", "DESCRICAO", "1" })) }
                .Concat(Handheld()).ToArray());
            // Exactly one request is made, and it is the upload.
            var put = (string)S.HttpLog().Single()["body"];
            // Client CLI1 comes from config column 12, and the folder comes from the handheld row.
            Assert.Contains("<idcliente>CLI1</idcliente><pasta>PASTA1</pasta><arquivo>", put);
            // The file is unpacked from the base64 in <arquivo>, with \r dropped so line endings
            // do not matter; the record shows the renamed field.
            Assert.Contains("<CondPagto>\n      <CODIGO>2</CODIGO>\n      <DESCRICAO>30 DIAS</DESCRICAO>",
                CSB.Zip.DescompactaToString(Convert.FromBase64String(System.Text.RegularExpressions.Regex.Match(put, "<arquivo>(.*)</arquivo>").Groups[1].Value)).Replace("\r", ""));
            Assert.Equal("", Logs("E"));
        }

        [Fact]
        public void Distribuicao_InvoicesOfAnAfternoonStampAreReadAndRevertedOnThe24HourClock()
        {
            // The datacenter refuses the file, so the invoices of that sync time are reverted.
            Run(new object[] { 4, "2", 7, "6", 8, "1" }, new[] {
                Proc("PRC_AFVC_GETSEGMENTO", Rs("*8", new object[] { "6", "NFPEDIDO", "NF_20250301143000.XML", "A", "S", "N", "N", null })),
                Proc("PRC_AFVC_GETSEGMENTODISTRIBUICAO", Rs("ID_DATASETXML,DATASETXML", new object[] { "11", "NOTAFISCAL" })),
                Proc("PRC_AFVC_GETPDAS", Rs("*57", Row(57, 0, "1", 1, "001"))),
                Proc("PRC_AFVC_GETNF_PEDIDO", Rs("COD_PED", new object[] { "9001" })),
                Proc("PRC_AFVC_GETDATASETXML_CAMPOS", Rs("NOME,FIELD_NAME,TIPO", new object[] { "COD_PED", "COD_PED", "2" })) }.Concat(Handheld()).ToArray());
            // The stamp 143000 in NF_20250301143000.XML is read as 14:30:00, and the same time is
            // used both to read the invoices and to revert them.
            Assert.Equal("2025-03-01 14:30:00 2025-03-01 14:30:00", Calls("PRC_AFVC_GETNF_PEDIDO", "@PDT_HRSINC") + " " + Calls("PRC_AFVC_EXTSINC_NF_PEDIDO", "@PDTHR_SINC"));
        }

        [Fact]
        public void Distribuicao_OrderHistoryOfACompanyWithSapFiltersByItsOwnSetting()
        {
            // Handheld 001 of company 2, which integrates with SAP while company 1 does not.
            Run(new object[] { 4, "2", 7, "6", 8, "1" },
                Proc("PRC_AFVC_GETSEGMENTO", Rs("*8", new object[] { "6", "PEDVENDA", "PEDVENDA.XML", "A", "N", "N", "N", null })),
                Proc("PRC_AFVC_GETSEGMENTODISTRIBUICAO", Rs("ID_DATASETXML,DATASETXML", new object[] { "11", "PEDVENDA" })),
                Proc("PRC_AFVC_GETTODOSPDAS", Rs("ID_PDA,ID_PDACONFIG,PASTA,END_DOWN,ID_PDAEXT,COD_EMP,NM_VENDEDOR,COD_VEND,*7", new object[] { "001", "1", "PASTA1", null, "P001", "2", "JOAO", "5", null, "JOAO", "N", null, "0", "N", "N" })),
                Proc("PRC_AFVC_GETPDAS", Rs("*57", Row(57, 0, "2", 1, "001", 20, "2", 55, "0"))),
                new JObject { ["proc"] = "PRC_AFVC_GETPDASCONFIG", ["params"] = new JObject { ["@PCOD_EMP"] = 2 }, ["results"] = new JArray(Rs("*50", Row(50, 27, "127.0.0.1"))) },
                Proc("PRC_AFVC_CONSHISTPEDIDOS_PARAM2", Rs("COD_CLI,NOME,COD_VEND,PED1,PED2", new object[] { "33", "CLIENTE", "5", "9001", "9002" })));
            // The two orders in the client's history row become an IN clause, passed as @PCOD_PED.
            Assert.Equal(" AND PED.DOCFAT IN ('9001','9002')", Calls("PRC_AFVC_CONSULTAHISTORICOPEDIDOS", "@PCOD_PED"));
        }

        [Fact]
        public void Alertas_StoresTheAlertAndHandsItToItsUsers()
        {
            // The job has TIPO_JOB 4 and column 17 set to 5. The alert validates as TRUE and
            // returns one row, ARROZ with stock 0; the next message code is answered as 4, and two
            // users, 11 and 12, are found.
            Run(new object[] { 4, "4", 17, "5" },
                Proc("PRC_AFVC_VALIDACAO_ALERTA", Rs("V", new object[] { "TRUE" })),
                Proc("PRC_AFVC_EXECUCAO_ALERTA", Rs("PRODUTO,ESTOQUE", new object[] { "ARROZ", "0" })),
                Sql("TIPO_RETORNO", Rs("T:int", new object[] { 1 })),
                Sql("MAX\\(COD_MSG\\)", Rs("C:int", new object[] { 4 })),
                Sql("SELECT COD_USER FROM SA_USUARIOS", Rs("U:int", new object[] { 11 }, new object[] { 12 })));
            // The message goes out as literal SQL, so the check is on the statement text itself.
            var msg = (string)S.SqlCalls("INSERT INTO TSQL_ALERTAS_MENSAGENS").Single()["text"];
            // The 5 comes from job column 17, and message code 4 is the MAX(COD_MSG) answer as it
            // stands.
            Assert.Contains("VALUES (5,4, GETDATE(),'<?xml", msg);
            // The row's PRODUTO column appears as an attribute in the alert XML.
            Assert.Contains("PRODUTO=\"ARROZ\"", msg);
            // There is one insert per user, with alert 5, message 4 and S; splitting on "VALUES "
            // keeps the tuple that follows it.
            Assert.Equal("(5,11,4,'S') (5,12,4,'S')", string.Join(" ", S.SqlCalls("INSERT INTO TSQL_MENSAGENS_USUARIOS").Select(c => ((string)c["text"]).Split(new[] { "VALUES " }, 0)[1].Trim())));
        }

        /// <summary>
        /// Each external dataset type, given a command its integrator handles, must reach a
        /// statement containing firstRead.
        /// </summary>
        [Theory]
        [InlineData(tipoDatasetExterno.Ecommerce, "fWSCadastraCategoria", "PRC_AFVC_GETCONFIG_ECOMM")]
        [InlineData(tipoDatasetExterno.B2B_UP, "ApiPSCategoria", "FROM B2B_PRESTASHOP_PARAMET")]
        [InlineData(tipoDatasetExterno.Woocomerce, "ApiWooCategorias", "COD_PROVEDOR = 2")]
        [InlineData(tipoDatasetExterno.Tray_API, "ApiTRCategorias", "COD_TPMOVTO_PDR FROM TCONFIG_ECOMM")]
        [InlineData(tipoDatasetExterno.IntegradorFranquias, "CadastroPreco", "FROM TDIVISAO WHERE FRANQUIA")]
        [InlineData(tipoDatasetExterno.Fenrevan, "stock", "FENREVAN_CONSULTA_API")]
        [InlineData(tipoDatasetExterno.IfoodShop, "Estoque", "EP_AFV_API_ESTOQUE")]
        [InlineData(tipoDatasetExterno.ZaldaLor, "Empresa", "INSERE_EMPRESA")]
        [InlineData(tipoDatasetExterno.IfoodMercado, "Estoque", "EP_ENVIA_PRODUTO")]
        [InlineData(tipoDatasetExterno.Galneno, "Vendas", "EP_ENVIA_VENDAS")]
        public void Integracao_EachTypeReachesItsIntegrator(tipoDatasetExterno tipo, string cmd, string firstRead)
        {
            // The job has TIPO_JOB 5 with columns 18 and 19 set. The integration row carries the
            // type's number in column 10 and the command in column 11.
            Run(new object[] { 4, "5", 18, "1", 19, "2" },
                Proc("PRC_AFVC_GETINTEGRACAO", Rs("*13", Row(13, 10, ((int)tipo).ToString(), 11, cmd))),
                Sql("FN_MINIMAL_SQL_VERSION", Rs("S", new object[] { "S" })));
            // Any logged call whose compact JSON contains firstRead satisfies this check.
            Assert.Contains(S.SqlLog(), c => c.ToString(Formatting.None).Contains(firstRead));
            // The job still sets schedule 3's next run.
            Assert.Equal("3", Calls("PRC_AFVC_SETNEXTRUNJOB", "@PID_AGENDAMENTO"));
        }

        [Theory]
        [InlineData(null, "(TSERV_CTRL vazia)")]
        [InlineData("31.13.21.0", "(TSERV_CTRL na versão 31.13.21.0)")]
        public void OnStart_StopsWithoutPollingWhenTheDatabaseLacksTheVersionScripts(string versaoBanco, string motivo)
        {
            // With versaoBanco null, no rule is given. Otherwise the rule answers the version
            // query, and the $ ties it to a statement ending with FROM TSERV_CTRL.
            S.SqlRules(new JArray(versaoBanco == null ? new JObject[0] : new[] { Sql("MAX\\(VERSAO_SERV\\) FROM TSERV_CTRL$", Rs("VERSAO", new object[] { versaoBanco })) }).ToString(Formatting.None));
            // The service class is found by name in the assembly that holds Atualizador and is
            // created with its parameterless constructor.
            var svc = Activator.CreateInstance(typeof(AFVWindowsService.Atualizador).Assembly.GetType("AFVWindowsService.Service_Principal"));
            // On Mono, ServiceController.Stop then throws (no service manager); OnStop has already run.
            Record.Exception(() => svc.GetType().GetMethod("OnStart", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(svc, new object[] { new string[0] }));
            // Allows two seconds for the start-up work before the logs are read.
            System.Threading.Thread.Sleep(2000);
            // The version was queried.
            Assert.NotEmpty(S.SqlCalls("FROM TSERV_CTRL"));
            // Neither the maintenance query nor the job polling ran.
            Assert.Empty(S.SqlCalls("PRC_AFVC_CONS_JOB_MANUTENCAO_ONSTART").Concat(S.SqlCalls("PRC_AFVC_GETNEXTJOBS")));
            // The event log entry names the reason, which differs between an empty table and an
            // older version.
            Assert.Contains(new EventLog("Log de Eventos do AFVConnect").Entries.Cast<EventLogEntry>(), e => e.Message.Contains("não aplicados no banco de dados " + motivo));
        }
    }
}
