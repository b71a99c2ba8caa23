using System;

using Bukimedia.PrestaSharp.Factories;
using Bukimedia.PrestaSharp.Entities;

namespace UpApiPrestashop
{
    public abstract class UpEntidade<T> where T : PrestaShopEntity, IPrestaShopFactoryEntity, new()
    {


        protected GenericFactory<T> _Api;
        private String _ApiUrl;
        private String _ApiToken;

        protected long _Id;

        protected abstract void InicializarPropriedades();
        public abstract bool Load(T Entidade);
        protected abstract T GetAsEntity();



        public String ApiUrl { get { return _ApiUrl; } }
        public String ApiToken { get { return _ApiToken; } }

        public long Id { get { return _Id; } }

        /// <summary>
        /// Construtor Padrão, onde juntos ApiUrl e token é feito a primeira consulta para verificar se os dados estão corretos e não tem erro. Caso alguma exception seja lançada significa que 
        /// a URL ou Token estão incorretos
        /// </summary>
        /// <param name="ApiUrl">Url da Api</param>
        /// <param name="ApiToken">Token de acesso no Prestashop</param>
        /// <param name="Api">Fábrica já existente a ser utilizada; se nula, uma nova é criada</param>
        public UpEntidade(String ApiUrl, String ApiToken, GenericFactory<T> Api = null)
        {


            // Both values are checked before any network call, so a malformed URL or token fails
            // fast with the validator's message.
            UpApiHelpers.Retorno Ret = UpApiHelpers.ValidateApiParams(ApiUrl, ApiToken);

            if (!Ret.Success) throw new ArgumentException(Ret.Message);

            _ApiUrl = ApiUrl;
            _ApiToken = ApiToken;

            _Api = Api;

            if (_Api == null)
            {

                // The first listing call below only confirms the URL and token for a factory built
                // here, while a factory passed in is trusted as already working.
                _Api = CreateFactory(ApiUrl, ApiToken);
                try
                {
                    _Api.GetIds();
                }
                catch (Exception e)
                {
                    throw new ArgumentException(UpApiHelpers.GetApiConnectionErrorMessage(e));
                }

            }

            // Subclass initialisation runs last, after URL, token and factory are set, so
            // overrides can use them.
            InicializarPropriedades();

        }

        protected GenericFactory<T> CreateFactory(String ApiUrl, String ApiToken)
        {
            GenericFactory<T> ret = null;

            Type facT = UpApiHelpers.GetFactoryClass(typeof(T));
            if (facT != null)
            {
                // The third constructor argument is passed as an empty string.
                Object[] p = new Object[] { ApiUrl, ApiToken, "" };
                ret = (GenericFactory<T>)Activator.CreateInstance(facT, p);
            }

            return ret;
        }
        public bool Load(long IdEntidade = 0)
        {

            // Zero means "use the current Id", so a new entity with Id 0 asks the API for id 0.
            if (IdEntidade == 0) IdEntidade = this.Id;

            T Ent = _Api.Get(IdEntidade);

            return Load(Ent);

        }
        public bool Reload()
        {
            return Load(0);
        }
        public long Write()
        {
            long IdRet = 0;
            T Ent = GetAsEntity();
            if (this.Id == 0)
            {
                T entAdd = _Api.Add(Ent);
                // The id the API assigns to the new record replaces the zero Id once it is
                // reloaded below.
                IdRet = (long)entAdd.id.Value;

            }
            else
            {

                try
                {
                    _Api.Update(Ent);
                    IdRet = this.Id;
                }
                catch (Exception e)
                {
                    IdRet = this.Id;
                    throw new Exception("ERRo ao atualizar entendidade: " + e.Message);
                }
            }

            // Reloading from the API makes the object mirror the stored record, including the new
            // Id after an add.
            this.Load(IdRet);

            return IdRet;
        }
    }
}
