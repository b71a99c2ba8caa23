#pragma warning disable xUnit1031 // Fenrevan is called as Integracao calls it, blocking on .Result
using System.IO;
using System.Linq;
using System.Threading;
using Integrador_Fenrevan.basicParameters;
using Integrador_IfoodShop;
using Integrador_TrayAPI.Model;
using Integrador_ZaldaLor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AFV.Tests
{
    // 002, 007, 010, 011, 015 and iFood Shop, each called as 008 Integracao calls it (Tray API for company 1, division 2).
    public class RestIntegratorsTests
    {
        readonly StandIns s = StandIns.Get();

        // Rules in JSON with single quotes; $URL stands for the HTTP stand-in.
        void Rules(string sql, string http)
        {
            s.SqlRules(JToken.Parse(sql.Replace("$URL", s.HttpUrl)).ToString());
            s.HttpRules(JToken.Parse(http).ToString());
        }
        /// <summary>
        /// The line holds the method and the logged path, then the Authorization header and the
        /// body with no space between them; with neither, it ends in one space, as in "GET
        /// /tray/api ".
        /// </summary>
        static string Req(JObject r) => $"{r["method"]} {r["url"]} {r["headers"]["Authorization"]}{r["body"]}";
        /// <summary>
        /// Only input parameter values are listed, in the order they were logged.
        /// </summary>
        static string Line(JObject c) => c["name"] + " " + string.Join(" ", c["params"].Where(p => !(bool)p["output"]).Select(p => p["value"]));
        /// <summary>
        /// sp_executesql commands and those without a name are left out, so only procedure calls
        /// remain, in log order.
        /// </summary>
        string Procs() => string.Join("|", s.SqlLog().Where(c => c["name"].Type == JTokenType.String && (string)c["name"] != "sp_executesql").Select(Line));
        static string Login(object body) => JsonConvert.SerializeObject(body);
        /// <summary>
        /// This is the client id a login must send, computed by the same function from the 'abc'
        /// that Pdas answers for ID_AUTENTICACAO_CLI.
        /// </summary>
        static readonly string Id = CSB.Criptografia.CryptoSCVA("abc", "C", "U");

        const string Pdas = "{'sql':'FROM PDAS_CONFIG','results':[{'columns':[['ID_AUTENTICACAO_CLI','varchar']],'rows':[['abc']]}]}";
        // The API refuses the old token and takes the new one, which the login gives.
        const string Relogin = @"[{'method':'GET','header':{'Authorization':'Bearer new'},'status':200,'body':'{}'},
            {'method':'GET','status':401,'body':'expirado'}, {'method':'POST','status':200,'body':'{""token"":""new""}'}]";

        const string Tray = @"{'sql':'FROM TCONFIG_ECOMM','results':[{'columns':[['COD_EMP','int'],['COD_DIV','int'],['API_HOST','varchar'],['ATIVO','varchar'],
            ['COD_LSTPRC_PDR','varchar'],['COD_TPMOVTO_PDR','int']],'rows':[[1,2,'$URL/tray/api','S','7',5]]}]}";

        [Theory]
        [InlineData("ApiTRCategorias", "PRC_TRAYAPI_INTEGR_CATEGORIAS")]
        [InlineData("ApiTRProdutos", "PRC_TRAYAPI_INTEGR_PRODUTOS")]
        public void TrayApi_Cadastros(string comando, string proc)
        {
            Rules("[" + Tray + "]", "[{'method':'GET','path':'^/tray/api$','status':200,'body':'{}'}]");
            var t = new EnviaCadastros(1, 2);
            if (comando == "ApiTRCategorias") t.EnviaCategorias(1, 2); else t.EnviaProdutos(1, 2);
            // One GET goes to the API host, carrying no token and no body.
            Assert.Equal("GET /tray/api ", Req(s.HttpLogWait(1).Single()));
            Assert.Equal(proc + " 1 2", Procs());
        }

        [Fact]
        public void TrayApi_ClientesPedidos()
        {
            Rules("[" + Tray + @",{'proc':'PRC_TRAYAPI_GET_CLIENTES','results':[{'columns':[['TrayId','int']],'rows':[[11],[12]]}]},
                {'proc':'PRC_TRAYAPI_GET_PEDIDOS','results':[{'columns':[['TrayId','int']],'rows':[[21]]}]}]", "[{'method':'GET','status':200,'body':'{}'}]");
            new RecebeDados(1, 2).RecebeClientePedido(1, 2);
            Assert.Equal("GET /tray/api ", Req(s.HttpLogWait(1).Single()));
            // Each listed id is passed on with company and division. The order also gets the
            // movement type 5 and price list 7 from the configuration, and the queue insert comes
            // first.
            Assert.Equal("SP_ERP_INSERT_QUEUE_FIFO TRAYORDERSQUEUE |PRC_TRAYAPI_GET_CLIENTES 1|PRC_TRAYAPI_GET_CLIENTES_INC 1 2 11|PRC_TRAYAPI_GET_CLIENTES_INC 1 2 12|" +
                "PRC_TRAYAPI_GET_PEDIDOS 1|PRC_TRAYAPI_GET_PEDIDOS_INC 1 2 5 7 21 ", Procs());
        }

        /// <summary>
        /// The endpoint and token paths are joined to the base URL, so calls go to /zl/metodo and
        /// logins to /zl/token, starting with the token 'old'.
        /// </summary>
        const string ZaldaLorApi = "[{'proc':'PRC_MOB_GET_PARAMETROS_API','results':[{'columns':[['URL_BASE_API','varchar'],['URL_EP_API','varchar'],['URL_EP_TOKEN','varchar'],['TOKEN','varchar']]," +
            "'rows':[['$URL','/zl/metodo','/zl/token','old']]}]}," + Pdas + "]";

        [Theory]
        [InlineData("INSERE_EMPRESA")]
        [InlineData("INSERE_ROMANEIO")]
        [InlineData("INSERE_OCORRENCIAS")]
        [InlineData("INSERE_PARADAS")]
        public void ZaldaLor(string metodo)
        {
            Rules(ZaldaLorApi, "[{'method':'GET','path':'^/zl/metodo$','status':200,'body':'gravado'}]");
            var r = new ZaldaLorComunicacao(metodo).chamaMobile();
            // The answer body becomes mensRetorno, and the parameters are read with 1, 12 and the
            // method name.
            Assert.True(r.retorno);
            Assert.Equal("gravado", r.mensRetorno);
            Assert.Equal("GET /zl/metodo Bearer old", Req(s.HttpLog().Single()));
            Assert.Equal("PRC_MOB_GET_PARAMETROS_API 1 12 " + metodo, Procs());
        }

        [Fact]
        public void ZaldaLor_401_NovoToken()
        {
            Rules(ZaldaLorApi, Relogin);
            Assert.True(new ZaldaLorComunicacao("INSERE_EMPRESA").chamaMobile().retorno);
            // The ZaldaLor login sends integrador "2" with the client id, and the new token is
            // stored with the same 1, 12 and method.
            Assert.Equal(new[] { "GET /zl/metodo Bearer old", "POST /zl/token " + Login(new { ID_Cliente = Id, integrador = "2" }), "GET /zl/metodo Bearer new" },
                s.HttpLog().Select(Req));
            Assert.Equal("PRC_MOB_POST_TOKEN_PARAMETROS_API 1 12 INSERE_EMPRESA new", Line(s.SqlCalls("PRC_MOB_POST_TOKEN_PARAMETROS_API").Single()));
        }

        /// <summary>
        /// times is pasted in as raw rule text such as "'times':1,", so that answer is given once
        /// before the next rule takes over. URL_API with EP_API makes every call go to
        /// /fen/endpoint, and EP_API_AUTH makes the login go to /fen/auth.
        /// </summary>
        static string Fenrevan(string token, string times = "") => "{'proc':'PRC_INTEGRADORES_SET_FENREVAN_CONSULTA_API'," + times + "'results':[{'columns':[['URL_API','varchar'],['TOKEN','varchar']," +
            "['EP_API','varchar'],['EP_API_AUTH','varchar']],'rows':[['$URL/fen/','" + token + "','endpoint','auth']]}]}";

        [Theory]
        [InlineData("STOCK")]
        [InlineData("VOUCHER")]
        [InlineData("TRACKING")]
        [InlineData("PRICE")]
        public void Fenrevan_Endpoints(string endPoint)
        {
            Rules("[" + Fenrevan("old") + "]", "[{'method':'GET','path':'^/fen/endpoint$','status':200,'body':'{}'}]");
            var r = new RetornoAPI();
            using (var com = new communicationAPI())
                Assert.True(com.getAPI(endPoint, r).Result.ok);
            // Whatever endPoint is named, the request goes to /fen/endpoint; the log file's last
            // three lines are the start marker, the URL and the success marker.
            Assert.Equal("GET /fen/endpoint Bearer old", Req(s.HttpLog().Single()));
            Assert.Equal("PRC_INTEGRADORES_SET_FENREVAN_CONSULTA_API " + endPoint, Procs());
            Assert.Equal(new[] { "Inicio", s.HttpUrl + "/fen/endpoint", "Sucesso" }, File.ReadAllLines(@"C:\logs\log.txt").Reverse().Take(3).Reverse());
        }

        [Fact]
        public void Fenrevan_401_NovoToken()
        {
            // The first parameter answer gives the old token once and later answers give the new
            // one, while Pdas supplies the client id for the login.
            Rules("[" + Fenrevan("old", "'times':1,") + "," + Fenrevan("new") + "," + Pdas + "]", Relogin);
            var r = new RetornoAPI();
            using (var com = new communicationAPI())
                Assert.True(com.getAPI("STOCK", r).Result.ok);
            // The Fenrevan login sends the client id alone, with no integrador field.
            Assert.Equal(new[] { "GET /fen/endpoint Bearer old", "POST /fen/auth " + Login(new { ID_Cliente = Id }), "GET /fen/endpoint Bearer new" }, s.HttpLog().Select(Req));
            Assert.Equal("PRC_INTEGRADORES_GET_FENREVAN_ATUALIZACAO_TOKEN new", Line(s.SqlCalls("PRC_INTEGRADORES_GET_FENREVAN_ATUALIZACAO_TOKEN").Single()));
        }

        // PRC_INTEGRADORES_SOLICITA_PARAMETRO_CNN: the login's address, the token (old, then new once saved), the job's URL and endpoint.
        const string Cnn = @"[{'proc':'PRC_INTEGRADORES_SOLICITA_PARAMETRO_CNN','params':{'@nomeParam':'EP_AFV_API_TOKEN'},'output':{'@PARAMETRO_OUTPUT':'$URL/auth/','@PARAMETRO_AUX_OUTPUT':'token'}},
            {'proc':'PRC_INTEGRADORES_SOLICITA_PARAMETRO_CNN','params':{'@nomeParam':'AFV_API_TOKEN'},'times':1,'output':{'@PARAMETRO_OUTPUT':'old','@PARAMETRO_AUX_OUTPUT':'old'}},
            {'proc':'PRC_INTEGRADORES_SOLICITA_PARAMETRO_CNN','params':{'@nomeParam':'AFV_API_TOKEN'},'output':{'@PARAMETRO_OUTPUT':'new','@PARAMETRO_AUX_OUTPUT':'new'}},
            {'proc':'PRC_INTEGRADORES_SOLICITA_PARAMETRO_CNN','output':{'@PARAMETRO_OUTPUT':'$URL/api/','@PARAMETRO_AUX_OUTPUT':'job'}}," + Pdas + "]";

        // 010 iFood Mercado and 011 Galneno (async void: they return before their request), iFood Shop.
        static void Chama(string ep)
        {
            switch (ep)
            {
                case "EP_ENVIA_PRODUTO": new Integracao_IfoodMercado.Metodos(ep).SetEnviaProdutos(); break;
                case "EP_BUSCA_PEDIDO": new Integracao_IfoodMercado.Metodos(ep).GetBuscaPedidos(); break;
                case "EP_ENVIA_VENDAS": new Integrador_Galneno.Metodos(ep).SetEnviaVendas(); break;
                default: new IfShopComunicacao(ep).Chamada(); break;
            }
        }

        /// <summary>
        /// origem is the integrator number passed to PRC_INTEGRADORES_SOLICITA_PARAMETRO_CNN: 6 for
        /// iFood Mercado, 7 for Galneno and 5 for every iFood Shop endpoint.
        /// </summary>
        [Theory]
        [InlineData("EP_ENVIA_PRODUTO", 6)]
        [InlineData("EP_BUSCA_PEDIDO", 6)]
        [InlineData("EP_ENVIA_VENDAS", 7)]
        [InlineData("EP_AFV_API_ESTOQUE", 5)]
        [InlineData("EP_AFV_API_PRECO", 5)]
        [InlineData("EP_AFV_API_EVENTOS", 5)]
        [InlineData("EP_AFV_API_TRACKING", 5)]
        public void ParametroCnn_Jobs(string ep, int origem)
        {
            Rules(Cnn, "[{'method':'GET','path':'^/api/job$','status':200,'body':'{}'}]");
            Chama(ep);
            // The test waits for the request because some of these jobs return before sending it;
            // the URL is $URL/api/ plus 'job'.
            Assert.Equal("GET /api/job Bearer old", Req(s.HttpLogWait(1).Single()));
            // The endpoint parameter is asked for before the token.
            Assert.Equal($"PRC_INTEGRADORES_SOLICITA_PARAMETRO_CNN 1 {origem} {ep}|PRC_INTEGRADORES_SOLICITA_PARAMETRO_CNN 1 {origem} AFV_API_TOKEN", Procs());
        }

        [Theory]
        [InlineData("EP_ENVIA_PRODUTO", 6)]
        [InlineData("EP_ENVIA_VENDAS", 7)]
        [InlineData("EP_AFV_API_ESTOQUE", 5)]
        public void ParametroCnn_401_NovoToken(string ep, int origem)
        {
            Rules(Cnn, Relogin);
            Chama(ep);
            // The login goes to $URL/auth/ plus 'token' from EP_AFV_API_TOKEN and sends the
            // integrator number as text.
            Assert.Equal(new[] { "GET /api/job Bearer old", "POST /auth/token " + Login(new { ID_Cliente = Id, integrador = origem.ToString() }), "GET /api/job Bearer new" },
                s.HttpLogWait(3).Select(Req));
            // The new token is written back under AFV_API_TOKEN for the same integrator.
            Assert.Equal($"PRC_INTEGRADORES_GRAVA_PARAMETRO_CNN 1 new {origem} AFV_API_TOKEN", Line(s.SqlCalls("PRC_INTEGRADORES_GRAVA_PARAMETRO_CNN").Single()));
        }

        // The new token is refused too: one login and one retry, then the call gives up instead of logging in again.
        [Theory]
        [InlineData("ZaldaLor")]
        [InlineData("Fenrevan")]
        [InlineData("EP_ENVIA_PRODUTO")]
        [InlineData("EP_ENVIA_VENDAS")]
        public void Token401_NovoTokenRecusado_UmaRetentativa(string quem)
        {
            // Every GET is refused and only one login is answered with a token.
            const string Recusa = @"[{'method':'GET','status':401,'body':'expirado'}, {'method':'POST','times':1,'status':200,'body':'{""token"":""new""}'}]";
            if (quem == "ZaldaLor")
            {
                Rules(ZaldaLorApi, Recusa);
                Assert.False(new ZaldaLorComunicacao("INSERE_EMPRESA").chamaMobile().retorno);
            }
            else if (quem == "Fenrevan")
            {
                Rules("[" + Fenrevan("old", "'times':1,") + "," + Fenrevan("new") + "," + Pdas + "]", Recusa);
                using (var com = new communicationAPI())
                    Assert.False(com.getAPI("STOCK", new RetornoAPI()).Result.ok);
            }
            else
            {
                Rules(Cnn, Recusa);
                Chama(quem);
                // After the third request, one more second lets any extra request reach the log
                // before the count is checked.
                s.HttpLogWait(3);
                Thread.Sleep(1000);
            }
            // The log must show exactly the first call, one login and one retry.
            Assert.Equal(new[] { "GET", "POST", "GET" }, s.HttpLog().Select(r => (string)r["method"]));
        }
    }
}
