using System;
using Bukimedia.PrestaSharp.Entities;
using Bukimedia.PrestaSharp.Entities.FilterEntities;
using Bukimedia.PrestaSharp.Factories;

namespace UpApiPrestashop
{
    /// <summary>
    /// List base whose items must be UpEntidadeImg&lt;T&gt;; it passes URL, token and the load flag
    /// straight to UpListaEntidade.
    /// </summary>
    public abstract class UpListaEntidadeImg<T, E> : UpListaEntidade<T, E> where T : PrestaShopEntity, IPrestaShopFactoryEntity, new() where E : UpEntidadeImg<T>
    {

        public UpListaEntidadeImg(String ApiUrl, String ApiToken, Boolean LoadData = false) : base(ApiUrl, ApiToken, LoadData)
        {

        }
    }
}
