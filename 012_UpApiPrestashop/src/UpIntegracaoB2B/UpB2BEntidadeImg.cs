/*
 * Specializes the generic driver for entities with images by constraining E to UpEntidadeImg<T>
 * and its list type; only the write step is overridden.
 */
using UpApiPrestashop;
using CAD_MSSQL;

namespace UpIntegracaoB2B
{
    public abstract class UpB2BEntidadeImg<E, T> : UpB2BEntidade<E, T>
        where E : UpEntidadeImg<T>
        where T : Bukimedia.PrestaSharp.Entities.PrestaShopEntity, Bukimedia.PrestaSharp.Entities.IPrestaShopFactoryEntity, new()
    {
        public UpB2BEntidadeImg(UpB2B.ShopParams Parametros, UpListaEntidadeImg<T, E> ListaEntidade)
            : base(Parametros, ListaEntidade)
        {
        }

        /// <summary>
        /// The call binds to the Write that UpEntidadeImg&lt;T&gt; exposes.
        /// </summary>
        protected override void WriteEntidade(E Entidade)
        {
            Entidade.Write();
        }
    }
}
