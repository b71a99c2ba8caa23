using Bukimedia.PrestaSharp.Factories;
using Bukimedia.PrestaSharp.Entities;

namespace UpApiPrestashop
{
    /// <summary>
    /// Classe de status de pedido
    /// </summary>
    public class UpPedidoStatuses : UpListaEntidade<order_state, UpPedidoStatus>
    {
        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="ApiUrl">Url de acesso</param>
        /// <param name="ApiToken">Token de acesso</param>
        /// <param name="LoadData">Indica se já executa auto o carregamento dos dados na construção da classe</param>
        public UpPedidoStatuses(string ApiUrl, string ApiToken, bool LoadData = false) : base(ApiUrl, ApiToken, LoadData)
        {
        }
    }
}
