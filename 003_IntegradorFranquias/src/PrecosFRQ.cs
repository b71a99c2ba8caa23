/*
 * Exposes price list integration through one method that hands "cad" to
 * IntegracaoPreco.CadastraPreco and "alt" to AtualizaPreco, passing bd through. Any other value
 * does nothing.
 */
using System;
using CAD_MSSQL;
using Integrador_Franquias;

namespace Integrador_Franquias
{
    public class PrecosFRQ : IDisposable
    {
        /// <summary>
        /// Each call creates a fresh IntegracaoPreco. The string match is exact and case-sensitive.
        /// </summary>
        public void IntegraPreco(string tipoIntegracao = "", string bd = "")
        {
            IntegracaoPreco preco = new IntegracaoPreco();
            if (tipoIntegracao == "cad")
            {
                preco.CadastraPreco(bd);
            }
            else if (tipoIntegracao == "alt")
            {
                preco.AtualizaPreco(bd);
            }
        }

        #region Métodos do IDisposable

        public void Dispose()
        {
            try
            {
                GC.SuppressFinalize(this);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        #endregion
    }
}
