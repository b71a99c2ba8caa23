/*
 * Typed list of UpPreco wrappers over specific_price records, using the shared loading, lookup and
 * deletion.
 */
using System.Security.Cryptography;
using UpApiPrestashop;

namespace UpApiPrestashop
{
    public class UpPrecos : UpListaEntidade<Bukimedia.PrestaSharp.Entities.specific_price, UpPreco>
    {

        public UpPrecos(string ApiUrl, string ApiToken, bool LoadData = false) : base(ApiUrl, ApiToken, LoadData)
        {
        }

    }
}
