/*
 * Keeps a local list of wrapper objects for one kind of PrestaShop web-service entity and keeps it
 * in step with the shop. The constructor checks the URL and token, builds the matching PrestaSharp
 * factory by reflection and can fill the list at once. The Load overloads clear the list and
 * refill it, either with every entity or with the ids a filter returns. Get serves from memory and
 * fetches what is missing, GetNew adds a blank wrapper, and Delete removes an entity in the shop
 * before dropping it here. Every wrapper is built with the list's URL, token and factory.
 */
using Bukimedia.PrestaSharp.Entities;
using Bukimedia.PrestaSharp.Factories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace UpApiPrestashop
{
    /// <summary>
    /// E is created by reflection, so it needs a public constructor that takes the URL, the token
    /// and this list's factory, in that order.
    /// </summary>
    public abstract class UpListaEntidade<T, E> : List<E>
        where T : PrestaShopEntity, IPrestaShopFactoryEntity, new()
        where E : UpEntidade<T>

    {


        /// <summary>
        /// Shared by the list and every wrapper it creates; stays null when GetFactoryClass finds
        /// no factory class for T.
        /// </summary>
        protected GenericFactory<T> _Api;

        private string _ApiUrl;

        public string ApiUrl { get { return _ApiUrl; } }

        private string _ApiToken;

        public string ApiToken { get { return _ApiToken; } }

        /// <summary>
        /// Written only by Delete when a request throws; later successful calls leave the old text
        /// in place.
        /// </summary>
        private string _ErrorMessage;

        public string ErrorMessage { get { return _ErrorMessage; } }

        public UpListaEntidade(string ApiUrl, string ApiToken, bool LoadData = false)
        {
            var retorno = UpApiHelpers.ValidateApiParams(ApiUrl, ApiToken);

            // Bad parameters stop construction before any field is stored or any factory is built.
            if (retorno.Success == false)
            {
                throw new ArgumentException(retorno.Message);
            }



            _ApiUrl = ApiUrl;
            _ApiToken = ApiToken;

            _Api = CreateFactory(ApiUrl, ApiToken);

            // Any failure of the first load, not only bad input, reaches the caller as an
            // ArgumentException whose text comes from GetApiConnectionErrorMessage.
            try
            {
                if (LoadData)
                {
                    Load();
                }


            }
            catch (Exception ex)
            {
                throw new ArgumentException(UpApiHelpers.GetApiConnectionErrorMessage(ex));
            }
        }


        protected GenericFactory<T> CreateFactory(string ApiUrl, string ApiToken)
        {
            GenericFactory<T> _myFac = null;

            var FacClass = UpApiHelpers.GetFactoryClass(typeof(T));

            if (FacClass != null)
            {
                _myFac = (GenericFactory<T>)Activator.CreateInstance(FacClass, new object[] { ApiUrl, ApiToken, "" });
            }

            return _myFac;
        }


        public void Load()
        {

            this.Clear();

            // Sorting by id fixes the list order: ids 7, 3, 5 from the shop become 3, 5, 7. Each
            // wrapper is filled from the entity already fetched.
            var _entidades = _Api.GetAll().OrderBy(entity => entity.id).ToList();

            foreach (var _ent in _entidades)
            {

                E _entidade = InstantiateEntidade(this.ApiUrl, this.ApiToken, _Api);
                _entidade.Load(_ent);
                this.Add(_entidade);



            }



        }

        public void Load(Dictionary<string, string> Filtro)
        {
            this.Clear();

            // The filter yields ids only, so each wrapper fills itself through its Load(long)
            // overload.
            var _listaIds = _Api.GetIdsByFilter(Filtro, "", "");

            foreach (var Id in _listaIds)
            {
                E _entidade = InstantiateEntidade(this.ApiUrl, this.ApiToken, _Api);
                _entidade.Load(Id);
                this.Add(_entidade);
            }



        }


        /// <summary>
        /// Loads everything when the list is empty; an id that is not in memory is then loaded from
        /// the shop on its own and added.
        /// </summary>
        public E Get(long IdEntidade)
        {
            E _result;
            _result = null;

            if (this.Count == 0)
            {
                Load();
            }

            foreach (var entidade in this)
            {
                if (entidade.Id == IdEntidade)
                {
                    _result = entidade;
                    break;
                }

            }

            // An id not found in memory gets a new wrapper, which is added to the list after its
            // Load(long) call, whatever that call returns.
            if (_result == null)
            {
                _result = InstantiateEntidade(this.ApiUrl, this.ApiToken, _Api);
                _result.Load(IdEntidade);
                this.Add(_result);
            }

            return _result;


        }

        public E GetNew()
        {
            var _result = InstantiateEntidade(this.ApiUrl, this.ApiToken, _Api);
            // The new wrapper joins the list at once, before anything is sent to the shop.
            this.Add(_result);

            return _result;


        }

        private E InstantiateEntidade(string ApiUrl, string ApiToken, GenericFactory<T> Api)
        {
            // Wrappers are built with the list's stored URL, token and factory, so they all share
            // one factory.
            var Entidade = (E)Activator.CreateInstance(typeof(E), new object[] { this.ApiUrl, this.ApiToken, this._Api });

            return Entidade;
        }


        public bool Delete(long IdEntidade)
        {
            bool _result = false;

            // Get may load the whole list or fetch this one id, and it adds what it fetches.
            var _Entidade = Get(IdEntidade);

            if (_Entidade != null)
            {

                try
                {
                    // After the delete request, a filter on the id checks the shop. For example,
                    // deleting 42 and then getting no ids for id=42 gives true, and only then is
                    // the wrapper removed locally.
                    _Api.Delete(IdEntidade);

                    var _filtro = new Dictionary<string, string>();

                    _filtro.Add("id", IdEntidade.ToString());

                    _result = (_Api.GetIdsByFilter(_filtro, "", "").Count == 0);

                    if (_result)
                    {
                        this.Remove(_Entidade);
                    }







                }
                catch (Exception ex)
                {
                    // A throwing request leaves the result false and the wrapper in the list; the
                    // message names the concrete list type.
                    _ErrorMessage = String.Format("[{0}] Erro ao deletar entidade: {1}", this.GetType().Name, ex.Message);


                }



            }

            return _result;
        }


    }
}
