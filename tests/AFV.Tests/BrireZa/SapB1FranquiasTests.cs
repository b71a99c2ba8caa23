/*
 * Each test runs Jobs(7).Processar(1, null) after setting the job and configuration rows through
 * the StandIns fixture, then checks which SQL calls the run made. Run builds those rows by column
 * position and appends the rules each test passes. One test expects every SAP Business One load
 * command to log the licence refusal, and the other expects the franchise commands to copy each
 * table once per franchise database, in order.
 */
using System.Linq;
using BrireZa.Servico;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AFV.Tests
{
    // 014 (SAP Business One DI API) and 003 (franchise databases), run as the service runs job 7.
    public class SapB1FranquiasTests
    {
        // One row of n varchar columns, null except where set.
        static string Row(string proc, int n, params (int i, string v)[] set) => new JObject
        {
            ["proc"] = proc,
            ["results"] = new JArray(new JObject
            {
                ["columns"] = new JArray(Enumerable.Range(0, n).Select(i => new JArray("C" + i, "varchar"))),
                ["rows"] = new JArray { new JArray(Enumerable.Range(0, n).Select(i => (object)set.FirstOrDefault(p => p.i == i).v)) }
            })
        }.ToString();

        // TIPO_JOB "1" runs load process 1, "5" integration 1; the config row carries the SAP B1 company.
        static StandIns Run(string tipoJob, string rules)
        {
            // The rules set below decide every answer that the run gets.
            var s = StandIns.Get();
            // Only the set columns carry values. In the config row, columns 45 and 46 hold the
            // company SBO_LOJA and the user manager, which reappear in the expected refusal text.
            s.SqlRules("[" + Row("PRC_AFVC_GETJOB", 24, (0, "7"), (4, tipoJob), (11, "1"), (18, "1")) + "," +
                Row("PRC_AFVC_GETPDASCONFIG", 49, (40, "127.0.0.1"), (45, "SBO_LOJA"), (46, "manager"), (48, "127.0.0.1:30000")) + "," + rules + "]");
            // Job 7 is run with process 1, so the returned fixture holds the run's log.
            new Jobs(7).Processar(1, null);
            return s;
        }

        [Fact]
        public void B1JobsEndInTheLicenceRefusalLogged()
        {
            // Each command gets a run of its own, so each count covers one command only.
            foreach (var cmd in new[] { "CLASSESPROD", "UNIDSVDAPROD", "PRODUTOS", "LISTAPRECOS", "CIDADES", "CONDPAGTO", "VENDEDORES", "CLIENTES", "PEDIDOS", "IMPORTAPED", "CARGA_TOTAL" })
            {
                // Column 9 names the load process SAPB1_DI_API_ followed by the command.
                var s = Run("1", Row("PRC_AFVC_GETPROCESSOCARGA", 11, (8, "4"), (9, "SAPB1_DI_API_" + cmd)));
                int recusas = s.SqlCalls("PRC_AFVC_SETAGENDAMENTO_JOB_LOG").Count(c => (string)StandIns.Param(c, "@PTIPO") == "E" &&
                    ((string)StandIns.Param(c, "@PTEXTO_LOG")).Contains("REFUSED THE LICENCE FOR USER MANAGER ON COMPANY SBO_LOJA"));
                // A full load must log the refusal 8 times, with type E, and each single command
                // once.
                Assert.True(recusas == (cmd == "CARGA_TOTAL" ? 8 : 1), cmd + ": " + recusas);
            }
        }

        /// <summary>
        /// In each pattern {0} is replaced by the franchise database. An empty TABELA and BANCO
        /// give "ALIMENTA_TRIBUTACAO:@".
        /// </summary>
        [Theory]
        [InlineData("CadastroProduto", "ALIMENTA_TABS:CE_CLASSES@{0} ALIMENTA_TABS:CE_CLASSE_SIF@{0} ALIMENTA_TABS:CE_EMBALAGEM@{0} ALIMENTA_TABS:CE_FISCAL@{0} ALIMENTA_TABS:CE_GRUPOS@{0} ALIMENTA_TABS:CE_LOCAL@{0} ALIMENTA_TABS:CE_MARCAS@{0} ALIMENTA_TABS:CE_SETORESTOQUE@{0} ALIMENTA_TABS:CE_TIPOS@{0} ALIMENTA_TABS:CE_UNIDADES@{0} ALIMENTA_TABS:CE_PRODUTOS@{0} ALIMENTA_ESTOQUE:@ ALIMENTA_TRIBUTACAO:@ ALIMENTA_TABS:CE_PRODUTOS_NUTR@{0}")]
        [InlineData("AlteraPreco", "ATUALIZA_TABS:VD_LISTAPRECO@{0} ALIMENTA_TABS:VD_LISTAPRECO_ITEM@{0}")]
        [InlineData("CadastroTributacao-Franquia", "ALIMENTA_TABS:CE_PRODUTOS_TRIB@{0}")]
        [InlineData("CadastroTributacao-Franqueadora", "ALIMENTA_TRIBUTACAO:@")]
        public void FranchiseJobsCopyFromEachFranchiseBase(string cmd, string perBase)
        {
            // The franchise query returns three bases, one of them an empty string, which the
            // expected result skips.
            var s = Run("5", Row("PRC_AFVC_GETINTEGRACAO", 13, (10, "8"), (11, cmd)) +
                @",{ ""sql"": ""FROM TDIVISAO WHERE FRANQUIA = 'S'"", ""results"": [ { ""columns"": [[""BD_BASE"",""varchar""]], ""rows"": [[""FRQ_NORTE""],[""""],[""FRQ_SUL""]] } ] }");
            // Substring(4) drops a four-character prefix and "_FRANQUIA" becomes a colon. A null
            // @TABELA or @BANCO joins as an empty string.
            var got = s.SqlLog().Where(c => ((string)c["name"] ?? "").EndsWith("_FRANQUIA")).Select(c =>
                ((string)c["name"]).Substring(4).Replace("_FRANQUIA", ":") + StandIns.Param(c, "@TABELA") + "@" + StandIns.Param(c, "@BANCO"));
            // All calls for FRQ_NORTE must come before those for FRQ_SUL, in the order of the
            // pattern.
            Assert.Equal(string.Format(perBase, "FRQ_NORTE") + " " + string.Format(perBase, "FRQ_SUL"), string.Join(" ", got));
        }
    }
}
