/*
 * Sends categories and products to the store: each method runs a stored procedure for the given
 * company and division, then makes a GET to the configured API host through ComunicaAPI. The host
 * is read once in the constructor, which throws if the configuration is missing or inactive.
 */
using CAD_MSSQL;
using System;

namespace Integrador_TrayAPI.Model
{
    public class EnviaCadastros
    {
        /// <summary>
        /// Passed to ChamaAPI as the full request URI, with no path added.
        /// </summary>
        private String _API_HOST;

        public EnviaCadastros(int emp, int div)
        {
            var DadosPrincipais = new DadosPrincipais(emp, div);
            _API_HOST           = DadosPrincipais.API_HOST;
        }

        public void EnviaCategorias(int emp, int div)
        {
            using (Conexao conexao = new Conexao())
            {
                Comando cmd = new Comando(conexao, "PRC_TRAYAPI_INTEGR_CATEGORIAS");
                cmd.AddParametro("@PCOD_EMP", emp);
                cmd.AddParametro("@PCOD_DIV", div);
                // The procedure finishes and its connection closes before the API request starts.
                cmd.ExecutaStoredProc();
            }

            using (ComunicaAPI comunAPI = new ComunicaAPI())
            {
                // The returned task is waited on, so the call completes before the using block ends
                // and its errors reach the caller.
                comunAPI.ChamaAPI(_API_HOST, "GET").GetAwaiter().GetResult();
            }
        }

        public void EnviaProdutos(int emp, int div)
        {

            using (Conexao conexao = new Conexao())
            {
                Comando cmd = new Comando(conexao, "PRC_TRAYAPI_INTEGR_PRODUTOS");
                cmd.AddParametro("@PCOD_EMP", emp);
                cmd.AddParametro("@PCOD_DIV", div);
                cmd.ExecutaStoredProc();
            }
			ComunicaAPI comunAPI = new ComunicaAPI();
			// Blocks until the request ends; ChamaAPI ignores non-success statuses, so only
			// exceptions reach the caller.
			comunAPI.ChamaAPI(_API_HOST, "GET").GetAwaiter().GetResult();
		}
    }
}
