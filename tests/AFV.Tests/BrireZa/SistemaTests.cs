/*
 * Exercises batch jobs end to end: each test loads canned database answers through Rules, calls
 * one job entry point with the arguments its dispatcher case passes, then checks the logged SQL
 * calls, HTTP requests, mail output or files the job left behind. Rs, Row, Named and Fix build the
 * canned result sets and input lines, and Proc, Sql and Out wrap them into rules matched by
 * procedure name, command-text pattern or output parameter. Ps and Call read back what a single
 * logged command received, so asserts compare plain strings. Each test calls Rules first, then the
 * job, then asserts, because the checks only see what the job logged or wrote in between.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using BrireZa.Sistema;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AFV.Tests
{
    // 008 Sistema and 001 BrabeRio jobs, each called as its dispatcher case calls it.
    public class SistemaTests
    {
        /// <summary>
        /// xUnit creates a new instance of the test class for each test, so this initializer runs
        /// again before every test.
        /// </summary>
        readonly StandIns S = StandIns.Get();

        // A result set: columns "A,B:int,..." (varchar unless typed; "*N" adds N unnamed ones), rows as arrays.
        static JObject Rs(string cols, params object[][] rows)
        {
            // Trace: "A,*2,B:int" splits into "A", "*2" and "B:int", and "*2" expands to two
            // columns named "C", giving A, C, C, B:int; duplicate names are kept as they are.
            var names = cols.Split(',').SelectMany(c => c.StartsWith("*") ? Enumerable.Repeat("C", int.Parse(c.Substring(1))) : new[] { c });
            // Each name becomes a [name, type] pair, so "B:int" gives ["B","int"] and "A" gives
            // ["A","varchar"]; rows are serialised as given, so a row shorter than the column list
            // is not padded here.
            return new JObject { ["columns"] = new JArray(names.Select(n => new JArray(n.Split(':')[0], n.Contains(":") ? n.Split(':')[1] : "varchar"))), ["rows"] = JArray.FromObject(rows) };
        }
        // A row of n nulls with values at the given positions: Row(40, 9, "url", 12, "cli").
        static object[] Row(int n, params object[] at)
        {
            // Positions that are not set stay null, which is how the positional readers below see
            // unused columns.
            var r = new object[n];
            // Arguments come in index, value pairs and the index must be a boxed int; Row(40, 9,
            // "url", 12, "cli") sets r[9] = "url" and r[12] = "cli" and leaves the other 38
            // entries null.
            for (int i = 0; i < at.Length; i += 2) r[(int)at[i]] = at[i + 1];
            return r;
        }
        // One row for a reader that reads its columns by name: every name read in the given source file of the
        // project (so the answer follows the reader), with the values given as name, value pairs.
        static JObject Named(string file, params object[] nv)
        {
            // The path climbs four directories from the test output folder to the source tree; the
            // pattern captures each quoted word that follows "DataReaderToVar(x, " or an opening
            // bracket, so both DataReaderToVar(dr, "COD_EMP") and dr["COD_EMP"] yield COD_EMP.
            var names = Regex.Matches(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../", file)), "(?:DataReaderToVar\\(\\w+, *|\\[)\"(\\w+)\"")
                .Cast<Match>().Select(m => m.Groups[1].Value).Concat(nv.Where((v, i) => i % 2 == 0).Cast<string>()).Distinct().ToList();
            // Each column takes the value that follows its name in nv (names at even positions,
            // values at odd ones) or null if none is given; every column is varchar because no
            // ":type" is added, and the single array becomes one row.
            return Rs(string.Join(",", names), names.Select(n => nv.Where((v, i) => i % 2 == 1 && (string)nv[i - 1] == n).FirstOrDefault()).ToArray());
        }
        /// <summary>
        /// Rule matched by stored procedure name; its result sets are answered in the listed order.
        /// </summary>
        static JObject Proc(string name, params JObject[] results) => new JObject { ["proc"] = name, ["results"] = new JArray(results) };
        /// <summary>
        /// Rule matched by a regular expression over the command text, which is why callers escape
        /// parentheses, as in "MAX\\(COD_MSG\\)".
        /// </summary>
        static JObject Sql(string regex, params JObject[] results) => new JObject { ["sql"] = regex, ["results"] = new JArray(results) };
        /// <summary>
        /// Rule that carries an output-parameter map in place of result sets; the value is what the
        /// job later reads back, such as a new order or romaneio id.
        /// </summary>
        static JObject Out(string proc, string param, int value) => new JObject { ["proc"] = proc, ["output"] = new JObject { [param] = value } };
        /// <summary>
        /// The rules are serialised as one compact JSON array and handed to SqlRules in a single
        /// call; LimiteVda_ResetRegra passes none at all.
        /// </summary>
        void Rules(params JObject[] rules) => S.SqlRules(new JArray(rules).ToString(Newtonsoft.Json.Formatting.None));
        // The values one logged command received, as text.
        static string[] Ps(JObject call, params string[] names) => names.Select(n => (string)StandIns.Param(call, n)).ToArray();
        /// <summary>
        /// Single makes a test fail when the name or text matched no logged call or more than one.
        /// </summary>
        JObject Call(string nameOrText) => S.SqlCalls(nameOrText).Single();
        /// <summary>
        /// LoadXml throws on malformed markup, so a broken test document fails before the job runs.
        /// </summary>
        static XmlDocument Xml(string x) { var d = new XmlDocument(); d.LoadXml(x); return d; }

        // ProcessoCarga PRC_AFVC_CC_PEDIDO: PedidoCompra.GerarPedidoCompra(IDJOB, 1, COD_DIV_CARGA).
        [Fact]
        public void PedidoCompra_EnviaAoWebServiceEMarcaEnviados()
        {
            // Named reads the column names Filiais.cs reads, so this row fits that reader;
            // FTP_SINCRON "PASTA2" later appears as the <pasta> element of the upload.
            Rules(Sql("FROM TDIVISAO WHERE COD_EMP", Named("008_BrireZa/src/Sistema/Filiais.cs", "COD_EMP", 1, "COD_DIV", 2, "FTP_SINCRON", "PASTA2")),
                Proc("PRC_AFVC_GETPDASCONFIG", Rs("*40", Row(40, 0, 1, 9, S.HttpUrl + "/WSPDAMobile.asmx", 12, "CLI1"))),
                Proc("PRC_AFVC_CC_PEDIDO", Rs("C,COD_PED,*34", Row(36, 0, 5, 1, 70, 3, "2024-01-02", 4, "2024-01-03", 8, "10,5", 13, "2024-01-02 10:00", 21, "2024-01-02"))),
                Proc("PRC_AFVC_CC_PED_ITEM", Rs("*39", Row(39, 0, 70, 1, 33, 3, "2"))));
            // Answers a POST to a path containing WSPDAMobile that carries the given SOAPAction
            // header with a success envelope, so the job goes on to mark the order as sent.
            S.HttpRules(@"[{""method"":""POST"",""path"":""WSPDAMobile"",""header"":{""SOAPAction"":""\""http://tempuri.org/PutXMLFilesFreeFromPDA\""""},""status"":200,""contentType"":""text/xml; charset=utf-8"",""body"":""<soap:Envelope xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'><soap:Body><PutXMLFilesFreeFromPDAResponse xmlns='http://tempuri.org/'><PutXMLFilesFreeFromPDAResult>Método executado com sucesso</PutXMLFilesFreeFromPDAResult></PutXMLFilesFreeFromPDAResponse></soap:Body></soap:Envelope>""}]");

            // Arguments as the dispatcher passes them: job 9, company 1 and division 2.
            PedidoCompra.GerarPedidoCompra(9, 1, 2);

            // Single asserts that exactly one HTTP request was sent for the one order.
            var body = (string)S.HttpLog().Single()["body"];
            Assert.Contains("<idcliente>CLI1</idcliente><pasta>PASTA2</pasta><nomearquivo>XMLPED_AD_", body);
            // The <arquivo> element carries base64 of a compressed file;
            // CSB.Zip.DescompactaToString turns it back into XML text for the asserts that follow.
            var xml = CSB.Zip.DescompactaToString(Convert.FromBase64String(Regex.Match(body, "<arquivo>(.*)</arquivo>").Groups[1].Value));
            Assert.Contains("<COD_PED>70</COD_PED>", xml);
            Assert.Contains("<VLR_TOTBRUTO>10.5</VLR_TOTBRUTO>", xml);
            // Only after the upload is answered is the order flagged, by its COD_PED 70.
            Assert.Equal("70", Ps(Call("PRC_AFVC_UPDATE_CC_PEDIDO"), "@PCOD_PED")[0]);
        }

        // ProcessoCarga PRC_CARGA_SUPD_*: Supervisor.PutSuper*(1, IDJOB, COMANDOEXECUCAO), once per supervisor handheld.
        [Fact]
        public void Supervisor_CargaPorPdaSupervisor()
        {
            Rules(Sql("FROM PDAS_PDA WHERE", Rs("ID_PDA", new object[] { "S01" }, new object[] { "S02" })));
            Supervisor.PutSuperCidade(1, 7, "PRC_CARGA_SUPD_CIDADE");
            Assert.Equal(new[] { "S01", "S02" }, S.SqlCalls("PRC_CARGA_SUPD_CIDADE").Select(c => Ps(c, "@PID_PDA")[0]));
        }

        // ProcessoCarga PRC_UPDATE_VIG_LIMITE_VDA: Limite_Vda.ResetRegra(1, IDJOB, COMANDOEXECUCAO).
        [Fact]
        public void LimiteVda_ResetRegra()
        {
            // No canned answers are needed; the assert relies only on the procedure call being
            // logged.
            Rules();
            Limite_Vda.ResetRegra(1, 7, "PRC_UPDATE_VIG_LIMITE_VDA");
            // COD_EMP comes from the first argument, 1.
            Assert.Equal("1", Ps(Call("PRC_UPDATE_VIG_LIMITE_VDA"), "@PCOD_EMP")[0]);
        }

        // Captura PRECLIENTES, MOTIVO NÃO VENDA and CAIXA VENDEDOR: new X(job, processo).Inserir(conn, ID_PDA, ID_PDAEXT, file, xml, url).
        [Fact]
        public void Captura_PreClientesMotivoNVendaCaixaVendedor()
        {
            Rules(Sql("FROM VD_VENDEDOR WHERE", Rs("COD_VEND", new object[] { 12 })), Sql("FROM TCLIENTES_PRECADASTRO", Rs("CNPJ_CPF", new object[] { "N" })),
                Out("SP_ERP_INT_ROMANEIO_COBRANCA", "@PROMID", 44));
            // Only ID_JOB is set; the jobs under test need nothing else from these objects.
            var job = new BrireZa.Servico.Jobs { ID_JOB = 7 };
            var pc = new BrireZa.Servico.ProcessoCarga();
            // One connection is shared by all three Inserir calls and disposed after them.
            using (var cn = new CAD_MSSQL.Conexao())
            {
                // An empty field written last (<EMAIL/>, <GPS_ENDERECO/>) keeps its record.
                Assert.Equal(1, new PreClientes(job, pc).Inserir(cn, "P01", 3, "PRECLI.XML", Xml("<Clientes><Cliente_Interno><CODIGO>5</CODIGO><CNPJ_CPF>123</CNPJ_CPF><DT_HORA_CAD>2024-01-02 10:30:00</DT_HORA_CAD>" +
                    "<CPG>1</CPG><EMAIL/></Cliente_Interno><Cliente_Interno_Enderecos><CODIGO>5</CODIGO><COD_ENDERECO>2</COD_ENDERECO><CNPJ_CPF>123</CNPJ_CPF></Cliente_Interno_Enderecos></Clientes>"), "u"));
                // MotivoNVenda takes its vendor from the VD_VENDEDOR lookup (12), while
                // PreClientes sends the ID_PDAEXT 3 directly; S_HORASINC 1030 must arrive as
                // "10:30".
                Assert.Equal(1, new MotivoNVenda(job, pc).Inserir(cn, "P01", 3, "MOTNV.XML", Xml("<DataSet><MotNVendaInterno><COD_MOTIVO>4</COD_MOTIVO><COD_CLI>9</COD_CLI>" +
                    "<DATA_SINC>2024-01-02T00:00:00</DATA_SINC><S_HORASINC>1030</S_HORASINC><GPS_ENDERECO/></MotNVendaInterno></DataSet>"), "u"));
                // TITULO 55 becomes @PCOD_PED and VALOR_PAGO 10.5 is passed as "10.5" on the
                // romaneio item.
                Assert.Equal(1, new CaixaVendedor(job, pc).Inserir(cn, "P01", 3, "CXVDR.XML", Xml("<DataSetCaixaVendedor><CaixaVendedor><TITULO>55</TITULO><PARCELA>1</PARCELA>" +
                    "<COD_FIL>2</COD_FIL><VALOR_PAGO>10.5</VALOR_PAGO></CaixaVendedor></DataSetCaixaVendedor>"), "u"));
            }
            // DT_HORA_CAD is reformatted to day/month/year hours:minutes, dropping the seconds of
            // the input.
            Assert.Equal(new[] { "3", "123", "02/01/2024 10:30" }, Ps(Call("SP_PDA_INT_TCLIENTES_PRECADASTRO"), "@PCOD_VEND", "@PCNPJ_CPF", "@PDT_HORA_CAD"));
            // The address record of the same CODIGO is inserted with COD_ENDERECO 2.
            Assert.Equal("2", Ps(Call("PRC_PDA_INT_TCLIEND_PRECAD"), "@PCOD_ENDERECO")[0]);
            Assert.Equal(new[] { "12", "4", "10:30" }, Ps(Call("SP_PDA_INT_NAO_VENDA"), "@PCOD_VEND", "@PCOD_MOTIVO", "@PS_HORASINC"));
            Assert.Equal(new[] { "44", "55", "10.5" }, Ps(Call("SP_ERP_INT_ROMANEIO_ITENS"), "@PROMID", "@PCOD_PED", "@PVALOR_PAGO"));
        }

        // Jobs.Processar case "4": new Alertas(ID_JOB, ID_AGENDAMENTO).Executar(), in a domain whose config
        // points system.net/mailSettings at Debian's aiosmtpd (python3-aiosmtpd), started here.
        [Fact]
        public void Alertas_GravaMensagemUsuariosEEnviaEmail()
        {
            Rules(Proc("PRC_AFVC_GETJOB", Rs("*24", Row(24, 0, 7, 17, 3))), Proc("PRC_AFVC_VALIDACAO_ALERTA", Rs("R", new object[] { "True" })),
                Proc("PRC_AFVC_EXECUCAO_ALERTA", Rs("CLIENTE,VALOR:int", new object[] { "Ana", 10 })), Sql("TIPO_RETORNO", Rs("T:int", new object[] { 3 })),
                Sql("MAX\\(COD_MSG\\)", Rs("C:int", new object[] { 5 })), Sql("FROM SA_USUARIOS", Rs("U:int", new object[] { 21 })),
                Sql("FROM TSQL_ALERTAS AL", Rs("PARA,NOME", new object[] { "gerente@loja.test", "Vendas" })));
            // Binding to port 0 lets the operating system pick a free port, which is read and
            // released for the SMTP server below.
            var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            l.Start();
            int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            string cfg = Path.Combine(S.Dir, "smtp.config");
            File.WriteAllText(cfg, "<configuration><system.net><mailSettings><smtp from=\"afv@loja.test\"><network host=\"127.0.0.1\" port=\"" + port + "\"/></smtp></mailSettings></system.net></configuration>");
            // "-u" keeps Python's output unbuffered so each received message is already in the
            // redirected pipe when the process is killed.
            var smtp = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("/usr/bin/python3", "-u -m aiosmtpd -n -l 127.0.0.1:" + port) { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                // A fixed wait so the server is listening before the job sends mail.
                System.Threading.Thread.Sleep(1500);
                // The configuration file is fixed per AppDomain, so a new domain with
                // ConfigurationFile = cfg is what makes the job's mail use the local server.
                var d = AppDomain.CreateDomain("mail", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = cfg });
                d.DoCallBack(() => new BrireZa.Servico.Alertas(7, 1).Executar());
                // Unloading the domain ends the job's run before the server is killed.
                AppDomain.Unload(d);
            }
            finally { smtp.Kill(); }
            // Reading after Kill returns everything the server printed, including the headers
            // asserted below.
            string mail = smtp.StandardOutput.ReadToEnd();
            Assert.Contains("To: gerente@loja.test", mail);
            Assert.Contains("Subject: Alerta: Vendas", mail);
            Assert.Contains("VALUES (3,5, GETDATE(),'<?xml", (string)Call("INSERT INTO TSQL_ALERTAS_MENSAGENS")["text"]);
            Assert.Contains("VALUES (3,21,5,'S')", (string)Call("INSERT INTO TSQL_MENSAGENS_USUARIOS")["text"]);
        }

        // ProcessoCarga GER_ARQTXT_PDV_DRAVELIO: DraveLioPDV.ProcessaArqsCaixas(IDJOB, 1, COD_DIV_CARGA).
        [Fact]
        public void DraveLioPDV_GeraArquivoDoCaixa()
        {
            // A folder of its own, which the caixa row points PATH_CAIXA at.
            string dir = Directory.CreateDirectory(Path.Combine(S.Dir, "caixa4")).FullName;
            Rules(Sql("FROM PV_CAIXAS WHERE", Rs("COD_CAIXA,PATH_CAIXA,NOME_ARQ_PRODUTOS", new object[] { 4, dir, "CARGA.TXT" })),
                Proc("PRC_GERA_VENDEDOR_PDV", Rs("COD_VEND,NOME", new object[] { "12", " Ana " })),
                Proc("PRC_GERA_PARAMETROS_CAIXA", Rs("RATEIA_DESC_UNIT,RATEIA_DESC_PROMO_CRIT_QTD,RATEIA_DESC_CONVENIO,TIPO_RATEIO_DESC_KIT", new object[] { "S", "N", "S", "1" })));
            DraveLioPDV.ProcessaArqsCaixas(7, 1, 2);
            // The vendor line holds the code "12" padded with spaces and the name " Ana " trimmed,
            // then padded to 100; the CAI line joins the four flags with single spaces and keeps a
            // trailing one.
            Assert.Equal(new[] { "VDR 12         " + "Ana".PadRight(100), "CAI S N S 1 " }, File.ReadAllLines(Path.Combine(dir, "CARGA.TXT")));
            // The product procedure receives the caixa code 4 from the PV_CAIXAS row.
            Assert.Equal("4", Ps(Call("PRC_GERA_PRODUTOS_PDV"), "@PCOD_CAIXA")[0]);
        }

        // ProcessoCarga GER_ARQTXT_BUSCAPRECO_DRAVELIO: new BuscaPreco(IDJOB, 1, COD_DIV_CARGA).GeraArqBuscaPreco(IDJOB, ID_DATASETEXT, COMANDOEXECUCAO).
        [Fact]
        public void BuscaPreco_GeraArquivo()
        {
            // Parameters arrive as name/value rows: target directory, price list 3, a blank MODELO
            // and the file name BP.TXT.
            Rules(Sql("FROM AFVC_DATASETEXT_PARAM_ADIC_VLRS", Rs("PARAM_NAME,PARAM_VALUE,PARAM_TIPO", new object[] { "DIR_CRIACAO", S.Dir, "" },
                    new object[] { "LISTA_PRECO", "3", "" }, new object[] { "MODELO", "", "" }, new object[] { "NOME_ARQ", "BP.TXT", "" })),
                Proc("PRC_ERP_GER_ARQ_BUSCA_PRECO", Rs("L", new object[] { "789|Café|2,50" }, new object[] { null })));
            new BrabeRio.Modulos.PDV.BuscaPreco(7, 1, 2).GeraArqBuscaPreco(7, 30, "PRC_ERP_GER_ARQ_BUSCA_PRECO");
            // Read as ISO-8859-1 so "Café" compares equal to the text the procedure returned.
            Assert.Equal(new[] { "789|Café|2,50" }, File.ReadAllLines(Path.Combine(S.Dir, "BP.TXT"), System.Text.Encoding.GetEncoding("ISO-8859-1")));
            // The list is passed quoted as "'3'", and the blank MODELO is sent as "0".
            Assert.Equal(new[] { "'3'", "0" }, Ps(Call("PRC_ERP_GER_ARQ_BUSCA_PRECO"), "@PCOD_LSTPRC", "@PMODELO"));
        }

        // ProcessoCarga GER_ARQ_GENEXIS: new Genexis.ArqTexto.Escreve().Executar(IDJOB, 1, COD_DIV_CARGA); 12 files per manufacturer.
        [Fact]
        public void Genexis_GeraArquivosDoFabricante()
        {
            Rules(Sql("FROM VD_PARAM_GENEXIS", Named("008_BrireZa/src/Sistema/Genexis/Parametros.cs", "VERSAO_LAYOUT_CLIENTES", "03", "DIR_ARQ_SERV", S.Dir + "/gx/", "DATA_INI_SERV", "5")),
                Sql("FROM CE_FABRICANTE", Rs("COD_FABRIC,CNPJ", new object[] { 5, "111" })),
                Proc("SP_ERP_CONS_CLIENTES_GENEXIS_DANONE", Named("008_BrireZa/src/Sistema/Genexis/IntegClientes.cs", "CNPJ_DIST", "222", "CNPJ_CLI", "333", "RAZAO_SOCIAL", "Mercado", "CEP", "01234567", "COD_CLI", "44", "ROTA", "R1")),
                Proc("SP_ERP_CONS_PLANO_DE_VISITACAO_GENEXIS_DANONE", Rs("TIPO_VISITA,VISITA,SEMANA_PAR_IMPAR,SEMANA", new object[] { "0", "SEGUNDA-FEIRA", "0", "1" })),
                new JObject { ["proc"] = "SP_ERP_CONS_DIA_MES_ANO_DANONE", ["error"] = new JObject { ["message"] = "dia falhou" } },
                Proc("SP_ERP_CONS_VENDAS_GENEXIS_DANONE", Named("008_BrireZa/src/Sistema/Genexis/IntegVendas.cs", "DT_VENDA", "05/03/2025", "QTD_NUMERIC", "-3,5", "QTD", "-3", "PRECO_VENDA", "1234,5", "PRAZO", "7")),
                Proc("SP_ERP_CONS_OBJETIVOS_VENDEDOR_GENEXIS_DANONE", Named("008_BrireZa/src/Sistema/Genexis/IntegObjetivosVendedor.cs", "META_QTD", "12345,5", "META_VLR", "1234,56")));
            new BrireZa.Sistema.Genexis.ArqTexto.Escreve().Executar(7, 1, 2);
            // Files go under Filial_<division>/Fabricante_Codigo_<manufacturer>: division 2 from
            // the Executar argument and manufacturer 5 from CE_FABRICANTE.
            string fab = Path.Combine(S.Dir, "gx", "Filial_2", "Fabricante_Codigo_5");
            // Twelve .TXT files across all subfolders for the one manufacturer.
            Assert.Equal(12, Directory.GetFiles(fab, "*.TXT", SearchOption.AllDirectories).Length);
            var cli = File.ReadAllLines(Directory.GetFiles(Path.Combine(fab, "Clientes"), "CLIENTESDA*.TXT").Single());
            // Header: "HPDV", the layout version "03" padded with spaces, then the manufacturer's
            // CNPJ.
            Assert.Equal("HPDV03  111", cli[0].TrimEnd());
            // Detail: distributor 222, client 333 and the company name, each in a fixed-width
            // field.
            Assert.StartsWith("D222           333               Mercado", cli[1]);
            // A negative quantity keeps its sign before the 19 digits; the price of 1000 or more keeps its 8.
            Assert.StartsWith("D" + new string(' ', 32) + "20250305" + new string(' ', 34) + "-00000000000003.500001234.50", File.ReadAllLines(Directory.GetFiles(Path.Combine(fab, "Vendas"), "VENDASDA*.TXT").Single())[1]);
            // Orders' and salesman targets' values of 1000 or more lose their group separators.
            Assert.EndsWith("-000000301234.50007", File.ReadAllLines(Directory.GetFiles(Path.Combine(fab, "Pedidos"), "PEDIDO*.TXT").Single())[1]);
            // The quantity 12345,5 comes out with four decimals and the value 1234,56 with two,
            // both with a point and no group separators.
            Assert.EndsWith("0012345.50001234.56", File.ReadAllLines(Directory.GetFiles(Path.Combine(fab, "Objetivos Vendedor"), "OBJVEND*.TXT").Single())[1]);
            // Trace: DATA_INI_SERV "5" gives today minus 5 days in yyyy-MM-dd.
            Assert.Equal(DateTime.Now.AddDays(-5).ToString("yyyy-MM-dd"), Ps(S.SqlCalls("SP_ERP_CONS_CLIENTES_GENEXIS_DANONE")[0], "@PDATA_INI")[0]);
            // A day the database fails to describe stops the visit plan with its error, not a line without visits.
            Assert.Equal("", File.ReadAllText(Directory.GetFiles(Path.Combine(fab, "Plano de Visitacao Mensal"), "PLANVIS*.TXT").Single()).Trim());
            // The failure is logged with its message upper-cased rather than dropped.
            Assert.Contains(S.SqlCalls("PRC_AFVC_SETAGENDAMENTO_JOB_LOG"), c => ((string)StandIns.Param(c, "@PTEXTO_LOG")).Contains("DIA FALHOU"));
        }

        // Captura PEDIDO NEOGRID: NeoGridPedido.ExecCapturaIntegracaoNeoGrid(1, job, ID_PROCESSO_PUT, ID_AGENDAMENTO).
        [Fact]
        public void NeoGrid_LeArquivoEncenaPedidoERenomeia()
        {
            // A folder of its own that the configuration row points the capture at.
            string dir = Directory.CreateDirectory(Path.Combine(S.Dir, "neogrid")).FullName;
            // Records of types 01 (header), 04 (item) and 09 (summary), told apart by their first
            // two columns; amounts carry two implied decimals, so "…250" becomes 2.5, "…007" 0.07
            // and "…1050" 10.5.
            File.WriteAllLines(Path.Combine(dir, "PED1.TXT"), new[] { Fix(272, 0, "01", 5, "000", 8, "PC123", 166, "11111111000111", 180, "22222222000122"),
                Fix(305, 0, "04", 2, "1", 17, "7891234567890", 99, "000000000000250", 290, "000000000000007"), Fix(122, 0, "09", 107, "000000000001050") });
            // Config row: folder at index 1, pattern "PED*" at 2 and extension ".TXT" at 3; the
            // flag procedure answers "I" and 900, which becomes the NeoGrid order code.
            Rules(Proc("PRC_AFVC_GETCONFIG_NEOGRID", Rs("*26", Row(26, 0, 1, 1, dir, 2, "PED*", 3, ".TXT"))), Proc("PRC_AFVC_NEOGRID_FLAG_CODPED", Rs("F,C:int", new object[] { "I", 900 })));
            NeoGridPedido.ExecCapturaIntegracaoNeoGrid(1, new BrireZa.Servico.Jobs { ID_JOB = 7 }, 3, 1);
            // The captured file is renamed to the .CAP extension so it is not read again.
            Assert.True(File.Exists(Path.Combine(dir, "PED1.CAP")));
            // The buyer order number comes from column 8 and the buyer CNPJ from column 180, not
            // the one at 166.
            Assert.Equal(new[] { "900", "PC123", "22222222000122" }, Ps(Call("PRC_AFVC_NEOGRID_INSERE_CABECALHO"), "@PCOD_PED_NEOGRID", "@PNUMPED_COMPRADOR", "@PCNPJ_COMPRADOR"));
            Assert.Equal(new[] { "2.5", "0.07" }, Ps(Call("PRC_AFVC_NEOGRID_INSERE_ITEM"), "@PQTD_PEDIDA_NUMERIC", "@PVLR_ENC_FRETE_NUMERIC"));
            Assert.Equal("10.5", Ps(Call("PRC_AFVC_NEOGRID_INSERE_SUMARIO"), "@PVLR_TOT_PEDIDO_NUMERIC")[0]);
            // The entry right after the summary insert must be a commit, so header, items and
            // summary are committed together.
            Assert.Equal("commit", (string)S.SqlLog().SkipWhile(c => (string)c["name"] != "PRC_AFVC_NEOGRID_INSERE_SUMARIO").ElementAt(1)["name"]);
        }
        // A fixed-width line of n spaces with the values at the given columns.
        static string Fix(int n, params object[] at)
        {
            // Starts as n spaces, so any column not given stays blank and the line keeps length n.
            var b = new System.Text.StringBuilder(new string(' ', n));
            // Remove then Insert overwrites exactly the value's length at its column; a value
            // running past n throws ArgumentOutOfRangeException.
            for (int i = 0; i < at.Length; i += 2) b.Remove((int)at[i], ((string)at[i + 1]).Length).Insert((int)at[i], (string)at[i + 1]);
            return b.ToString();
        }

        // Captura PEDIDOS: new PedInterno(job, processo, NM_VENDEDOR).Inserir(conn, ID_PDA, file, xml, url); the
        // pronta-entrega order it inserted is then finalised by ProntaEntrega.ExecFinalizaPD in one transaction.
        [Fact]
        public void PedInterno_InsereEFinalizaProntaEntrega()
        {
            // Only index 0 of the config row is set; the Out rule returns 500 as the new order
            // number.
            Rules(Proc("PRC_AFVC_GETPDASCONFIG", Rs("*40", Row(40, 0, 1))), Out("PRC_AFVC_INSERE_PV_PEDIDO", "@PCOD_PED", 500),
                Sql("FROM PV_PEDIDO .* AND FLAG_PE", Rs("COD_EMP,COD_PED,TIPO_MOVTO", new object[] { 1, 500, 5 })),
                Sql("FROM PV_PEDIDO .* AND COD_PED", Rs("COD_EMP,COD_PED,COD_DIV,COD_CLI,COD_VEND,COD_PAGTO,DT_ENTREGA,VR_PEDIDO,TIPO_MOVTO,FLAG_PE,ID_CARREGAMENTO_PE",
                    new object[] { 1, 500, 2, 9, 12, 1, "2024-01-03", "10,5", 5, "S", 3 })),
                Sql("FROM PV_PED_ITEM", Rs("COD_PED,COD_PROD,UNID,QTD,VR_UNIT", new object[] { 500, 33, "UN", "2", "5,25" })),
                Sql("FROM VD_TIPOMOVTO", Rs("*24", Row(24, 0, 1, 1, 5, 3, "N", 4, "S", 5, "N", 11, "S", 16, 0))),
                Sql("FROM PE_CARREGTO_ROMANEIO", Rs("R:int", new object[] { 77 })), Sql("FROM CR_PARAMETROS", Rs("*16", new object[16])));
            // The vendor 12 comes from the AFV node, while PRONTA_ENTREGA "S" and ID_CARREGAMENTO
            // 3 are expected to reach the insert unchanged.
            var xml = Xml("<Pedidos><AFV><TIPO>AFV</TIPO><VENDEDOR>12</VENDEDOR></AFV><PedInterno><COD_PED>70</COD_PED><COD_CLI>9</COD_CLI><DATA_VENDA>2024-01-02T00:00:00</DATA_VENDA>" +
                "<DATA_ENTREGA>2024-01-03T00:00:00</DATA_ENTREGA><COD_PAGTO>1</COD_PAGTO><STATUS>F</STATUS><VLR_TOTBRUTO>10.5</VLR_TOTBRUTO><VLR_TOTLIQ>10.5</VLR_TOTLIQ><COD_FIL>2</COD_FIL><COD_TIPO_OP>5</COD_TIPO_OP>" +
                "<PRONTA_ENTREGA>S</PRONTA_ENTREGA><ID_CARREGAMENTO>3</ID_CARREGAMENTO></PedInterno><PedInternoItem><COD_PED>70</COD_PED><COD_PROD>33</COD_PROD><UNID>UN</UNID>" +
                "<QTD>2</QTD><VLR_UNID>5.25</VLR_UNID><VLR_TOTAL>10.5</VLR_TOTAL></PedInternoItem></Pedidos>");
            // TIPO_DATASETEXTERNO is the only process field set for this insert.
            using (var cn = new CAD_MSSQL.Conexao())
                Assert.Equal(1, new PedInterno(new BrireZa.Servico.Jobs { ID_JOB = 7 }, new BrireZa.Servico.ProcessoCarga { TIPO_DATASETEXTERNO = 1 }, "Ana").Inserir(cn, "P01", "XMLPED1.XML", xml, "u"));
            Assert.Equal(new[] { "70", "12", "10.5", "S", "3" }, Ps(Call("PRC_AFVC_INSERE_PV_PEDIDO"), "@PCOD_PEDIDO_PDA", "@PCOD_VEND", "@PVR_PEDIDO", "@PPRONTA_ENTREGA", "@PID_CARREGAMENTO_PE"));
            Assert.Equal(new[] { "500", "33", "2" }, Ps(Call("PRC_AFVC_INSERE_PV_PED_ITEM"), "@PCOD_PED", "@PCOD_PROD", "@PQTD"));
            Assert.Equal("77", Ps(Call("PRC_AFVC_PROCESSA_ROMANEIO_PE"), "@PIDROM")[0]);
            // stock, audit, manifest and flags of the finalisation share one transaction, committed after the flags
            var fin = S.SqlLog().SkipWhile(c => (string)c["name"] != "SP_ERP_ALTCE_PRODUTO_ESTOQUE").ToList();
            // Entries without command text are read as "", so StartsWith skips them.
            int f = fin.FindIndex(c => ((string)c["text"] ?? "").StartsWith("UPDATE PV_PEDIDO SET SITUACAO='F'"));
            // The first stock movement must already run inside a transaction, logged as "True".
            Assert.Equal(new[] { "33", "S", "2", "True" }, Ps(fin[0], "@PCOD_PROD", "@PTIPO_MOVTO", "@PQTD_MOVTO").Append((string)fin[0]["transaction"]));
            // The UPDATE setting SITUACAO 'F' is for order 500 and is followed directly by the
            // commit.
            Assert.Equal(new[] { "500", "commit" }, new[] { Ps(fin[f], "@PCOD_PED")[0], (string)fin[f + 1]["name"] });
            // No entry of kind "tm" may come before that update within the finalisation.
            Assert.DoesNotContain(fin.Take(f), c => (string)c["kind"] == "tm");
        }

        // NFe settings, service status and identification of NF 123 series 1 of branch 2.
        const string Nfe = "001_BrabeRio/src/Modulos/NFe/";
        /// <summary>
        /// Shared settings, status and identification rules come first, and each test's own rules
        /// are appended after them.
        /// </summary>
        JObject[] NFeBase(params JObject[] more) => new[] {
            Proc("PRC_AFVC_NFE_PARAMETROS", Named(Nfe + "NFeParametros.cs", "UF_EMISSAO", "SP", "LICENCA_FLEXDOCS", "LIC-1", "PATHXML_NFE", S.Dir, "PATHXML_STATUS_SERVICO", S.Dir)),
            Sql("FROM NFE_STATUS", Named(Nfe + "NFeStatus.cs", "AMBIENTE", "2")),
            Proc("PRC_AFVC_NFE_PARAXML_IDENTIFICACAO", Named(Nfe + "Classes/NFe02_Identificacao.cs", "COD_EST_IBGE_IDE", 35, "cNF", "1", "MODELO", 55, "SERIE", "1", "nNF", 123,
                "DT_HR_EMISSAO", "2024-01-02 10:00", "UF_EMIT", "SP", "NFE_TIPOIMPRESSAODANFE", "1", "NFE_TIPOEMISSAO", "1", "NFE_TIPOAMBIENTE", "2", "NFE_FINALIDADE_EMISSAO", "1")) }.Concat(more).ToArray();

        // PedInterno's pronta-entrega step, for a movement type with TIPO_FISC 1: GeraNFe.ProcessaPedidoPEparaNFe(ID_JOB, COD_EMP, COD_PED).
        [Fact]
        public void GeraNFe_EmiteAteRecusaDaLicenca()
        {
            // The NF lookup answers division 2, NF 123 and series 1, matching the identification
            // rules.
            Rules(NFeBase(Proc("PRC_AFVC_NFE_GETDADOS_NF", Rs("COD_DIV,NF,SERIE", new object[] { 2, 123, "1" })),
                Proc("PRC_AFVC_NFE_PARAXML_EMITENTE", Named(Nfe + "Classes/NFe03_Emitente.cs", "CNPJ_EMIT", "11111111000111", "UF_EMIT", "SP")),
                Proc("PRC_AFVC_NFE_PARAXML_DESTINATARIO", Named(Nfe + "Classes/NFe04_Destinatario.cs", "CNPJ_DEST", "22222222000122", "UF_DEST", "SP", "CFOP_MESTRE", "5102")),
                Proc("PRC_AFVC_NFE_PARAXML_ENTREGA", Named(Nfe + "Classes/NFe05_Entrega.cs")), Proc("PRC_AFVC_NFE_PARAXML_TOTAL_ICMS", Named(Nfe + "Classes/NFe07_Total.cs")),
                Proc("PRC_NFE_OBTEM_MODALIDADE_TRANSPORTE", Rs("M", new object[] { "9" }))));
            // The run returns false once the licence is refused, but the key and NF_LANC update
            // before that point are still written.
            Assert.False(BrabeRio.Modulos.NFe.GeraNFe.ProcessaPedidoPEparaNFe(7, 1, 500));
            Assert.StartsWith("35240111111111000111550010000001231", Ps(Call("PRC_AFVC_NFE_SET_CHAVEACESSO"), "@PNFE_CHAVEACESSO")[0]);
            // NF_LANC is updated with situation 0 for NF 123.
            Assert.Equal(new[] { "0", "123" }, Ps(Call("UPDATE NF_LANC SET"), "@PNFE_SITUACAO", "@PNUM_NF"));
            // The refusal is recorded in the last job log entry with "CSTAT 7001".
            Assert.Contains("CSTAT 7001", Ps(S.SqlCalls("PRC_AFVC_SETAGENDAMENTO_JOB_LOG").Last(), "@PTEXTO_LOG")[0]);
        }

        // ProcessoCarga NFE_BUSCALOTE_PEND_PE: GeraNFe.ConsultaLotesPendNFe(IDJOB, 1, "4.00"); the batch query is refused (rejection path).
        [Fact]
        public void GeraNFe_ConsultaLotesPendentes()
        {
            string xml = Path.Combine(Directory.CreateDirectory(Path.Combine(S.Dir, "Serv")).FullName, "NFE_SERV_CHAVE1.xml");
            File.WriteAllText(xml, "<NFe/>");
            // One pending batch with key CHAVE1 and receipt REC9; the key lookup returns the same
            // key.
            Rules(NFeBase(Proc("PRC_AFVC_NFE_CONS_LOTES_PEND", Rs("COD_DIV,NF,SERIE,NFE_CHAVEACESSO,NFE_NUM_RECIBO_LOTE", new object[] { 2, 123, "1", "CHAVE1", "REC9" })),
                Sql("SELECT ISNULL\\(NFE_CHAVEACESSO", Rs("C", new object[] { "CHAVE1" }))));
            // Version "4.00" as the dispatcher case passes it.
            BrabeRio.Modulos.NFe.GeraNFe.ConsultaLotesPendNFe(7, 1, "4.00");
            // On the rejection path NF 123 is updated to situation 6 and status 3.
            Assert.Equal(new[] { "6", "3", "123" }, Ps(Call("UPDATE NF_LANC SET"), "@PNFE_SITUACAO", "@PNFE_STATUS", "@PNUM_NF"));
            Assert.False(File.Exists(xml));
        }
    }
}
