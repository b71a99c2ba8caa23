/*
 * Provides two entry points that each call the inherited getAPI once, using the URL, endpoint and
 * token that the base constructor loaded for the name passed in. Any exception is written to the
 * trace error log and not rethrown.
 */
using System;
using CAD_MSSQL;
using CSB;
using System.Net.Http;
using System.Diagnostics;
using Newtonsoft.Json;

namespace Integracao_IfoodMercado
{
    public class Metodos: Parameters
    {
        public Metodos(string param) : base(param) { }

        /// <summary>
        /// Integração para Envio de Produtos
        /// </summary>
        public async void SetEnviaProdutos()
        {
            try
            {
                // The boolean result is discarded, so only thrown exceptions reach the catch
                // below.
                await getAPI();
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
            }
        }
        /// <summary>
        /// Integração que Busca Pedidos
        /// </summary>
        public async void GetBuscaPedidos()
        {
            try
            {
                await getAPI();
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
            }
        }
    }
}
