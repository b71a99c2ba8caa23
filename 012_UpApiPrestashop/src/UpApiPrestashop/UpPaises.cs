/*
 * Lists country records as UpPais items through UpListaEntidade; the constructor only forwards
 * URL, token and load flag.
 */
using Bukimedia.PrestaSharp.Entities.AuxEntities;
using Bukimedia.PrestaSharp.Factories;
using Bukimedia.PrestaSharp.Entities;

namespace UpApiPrestashop
{
    public class UpPaises : UpListaEntidade<country, UpPais>
    {
        #region "Construtores"
        public UpPaises(string ApiUrl, string ApiToken, bool LoadData = false) : base(ApiUrl, ApiToken, LoadData)
        {
        }
        #endregion
    }
}
