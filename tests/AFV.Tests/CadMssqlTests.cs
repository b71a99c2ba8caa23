using System.Data;
using System.Data.SqlClient;
using System.Linq;
using CAD_MSSQL;
using CSB;
using Xunit;

namespace AFV.Tests
{
    /// <summary>Round trips of the data layer, through the SQL Server stand-in.</summary>
    public class CadMssqlTests
    {
        /// <summary>
        /// Getting the instance here makes sure conexaoGeral.xml exists before the first Conexao is
        /// created.
        /// </summary>
        readonly StandIns si = StandIns.Get();

        [Fact]
        public void Conexao_reads_conexaoGeral_xml_next_to_the_assembly()
        {
            // No rules are needed here, but the call still empties the log left by an earlier
            // test.
            si.SqlRules("[]");
            using (var cnx = new Conexao())
            {
                // The constructor alone opens the connection, with no separate open call.
                Assert.Equal(ConnectionState.Open, cnx.ConexaoAtiva.State);
                Assert.Equal("AFV", cnx.ConexaoAtiva.Database);
                Assert.StartsWith("127.0.0.1,", cnx.ConexaoAtiva.DataSource);
            }
        }

        [Fact]
        public void Stored_procedure_takes_inputs_and_returns_outputs_and_row_count()
        {
            // The rule answers PRC_GRAVA when @PID is 7, setting two outputs and reporting 3
            // affected rows.
            si.SqlRules(@"[{ ""proc"": ""PRC_GRAVA"", ""params"": { ""@PID"": 7 }, ""output"": { ""@PRET"": 42, ""@PMSG"": ""ok"" }, ""rowsAffected"": 3 }]");
            using (var cnx = new Conexao())
            {
                var cmd = new Comando(cnx, "PRC_GRAVA");
                cmd.AddParametro("@PID", 7);
                cmd.AddParametro("@PNOME", "joão", 50);
                cmd.AddParametro("@PRET", 0, ParameterDirection.Output);
                cmd.AddParametro("@PMSG", "", 500, ParameterDirection.Output);
                Assert.Equal(3, (int)cmd.ExecutaStoredProc());
                Assert.Equal(42, (int)cmd.GetParametro("@PRET"));
                Assert.Equal("ok", (string)cmd.GetParametro("@PMSG"));
            }
            var call = si.SqlCalls("PRC_GRAVA").Single();
            // The string was passed as "joão" and was logged upper-cased by the time it reached
            // the server.
            Assert.Equal("JOÃO", (string)StandIns.Param(call, "@PNOME"));
        }

        [Fact]
        public void Reader_DataSet_and_scalar_come_back_through_every_ReturnType_name()
        {
            // Two result sets; the second row has NOME as null.
            si.SqlRules(@"[{ ""sql"": ""FROM T"", ""results"": [
                { ""columns"": [[""ID"",""int""],[""NOME"",""varchar""]], ""rows"": [[1,""A""],[2,null]] },
                { ""columns"": [[""V"",""decimal""]], ""rows"": [[1.5]] } ] }]");
            using (var cnx = new Conexao())
            {
                using (var dr = (IDataReader)new Comando(cnx, "SELECT * FROM T").ExecutaQuery(ReturnType.Reader))
                {
                    Assert.True(dr.Read());
                    Assert.Equal("A", (string)Converter.DataReaderToVar(dr, "NOME", DbType.String));
                    Assert.True(dr.Read());
                    // Reading the null NOME by column index as DbType.String yields "" rather than
                    // null.
                    Assert.Equal("", (string)Converter.DataReaderToVar(dr, 1, DbType.String));
                }
                // DATASET loads every result set as its own table, and the decimal column comes
                // back as 1.5m.
                var ds = (DataSet)new Comando(cnx, "SELECT * FROM T").ExecutaQuery(ReturnType.DATASET);
                Assert.Equal(2, ds.Tables.Count);
                Assert.Equal(1.5m, ds.Tables[1].Rows[0][0]);
                // The scalar is the first column of the first row, ID = 1.
                Assert.Equal(1, new Comando(cnx, "SELECT * FROM T").ExecutaExecuteScalar());
                // A ReturnType value that has no name gives null instead of throwing.
                Assert.Null(new Comando(cnx, "SELECT * FROM T").ExecutaQuery((ReturnType)9));
            }
        }

        [Fact]
        public void Commit_and_rollback_reach_the_server_and_a_server_error_reaches_the_caller()
        {
            si.SqlRules(@"[{ ""proc"": ""PRC_FALHA"", ""error"": { ""number"": 50001, ""message"": ""falhou"" } },
                           { ""sql"": ""UPDATE"", ""rowsAffected"": 2 }]");
            using (var cnx = new Conexao())
            {
                cnx.BeginTransacao();
                Assert.Equal(2, new Comando(cnx, "UPDATE T SET A = 1").ExecuteSqlText());
                cnx.CommitTransacao();
                cnx.BeginTransacao();
                var ex = Assert.Throws<SqlException>(() => new Comando(cnx, "PRC_FALHA").ExecutaStoredProc());
                Assert.Equal(50001, ex.Number);
                cnx.RollbackTransacao();
            }
            var log = si.SqlLog();
            // The UPDATE is logged as running inside a transaction, which shows that Comando
            // enlists in the open transaction.
            Assert.True((bool)log.Single(c => ((string)c["text"] ?? "").StartsWith("UPDATE"))["transaction"]);
            // The "tm" entries show each begin, commit and rollback reaching the server, in call
            // order.
            Assert.Equal(new[] { "begin", "commit", "begin", "rollback" },
                log.Where(c => (string)c["kind"] == "tm").Select(c => (string)c["name"]));
        }

        [Fact]
        public void A_server_out_of_reach_reaches_the_caller_also_when_the_event_source_is_new()
        {
            string xml = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(new System.Uri(typeof(Conexao).Assembly.CodeBase).LocalPath), "conexaoGeral.xml");
            string ok = System.IO.File.ReadAllText(xml);
            // Removing the event source first lets the test check that a connection failure is
            // still reported when the source has to be created anew.
            if (System.Diagnostics.EventLog.SourceExists("AFVConnectRenroDor")) System.Diagnostics.EventLog.DeleteEventSource("AFVConnectRenroDor");
            // Port 1 with a one-second timeout makes the connection fail fast.
            System.IO.File.WriteAllText(xml, System.Text.RegularExpressions.Regex.Replace(ok, "<DataSource>[^<]*", "<DataSource>127.0.0.1,1").Replace("<ConnectionTimeOut>15<", "<ConnectionTimeOut>1<"));
            try { Assert.ThrowsAny<System.Exception>(() => new Conexao()); }
            finally { System.IO.File.WriteAllText(xml, ok); }
        }
    }
}
