/*
 * Wraps one PrestaShop order state. Load copies every field of an order_state into private fields,
 * and InicializarPropriedades resets those fields to zero, empty text or null. GetAsEntity builds
 * a fresh order_state from the properties. All properties are read-only, so an instance carries
 * only values that came from Load or from the reset, and Load followed by GetAsEntity reproduces
 * the same field values.
 */
using Bukimedia.PrestaSharp.Entities.AuxEntities;
using System.Collections.Generic;

namespace UpApiPrestashop
{
    public class UpPedidoStatus : UpEntidade<Bukimedia.PrestaSharp.Entities.order_state>
    {
        /// <summary>
        /// The int fields hold the shop's values as given, with no conversion to bool.
        /// </summary>
        private int _Unremovable;
        private int _Delivery;
        private int _Hidden;
        private int _SendEmail;
        private string _ModuleName;
        private int _Invoice;
        private string _Color;
        private int _Logable;
        private int _Shipped;
        private int _Paid;
        private int _Deleted;
        /// <summary>
        /// Per-language texts: these List objects are taken from the entity and handed back to the
        /// next one as the same instances, and they are null after a reset.
        /// </summary>
        private List<language> _NameLang;
        private List<language> _TemplateLang;

        public int Unremovable { get { return _Unremovable; } }

        public int Delivery { get { return _Delivery; } }

        public int Hidden { get { return _Hidden; } }

        public int SendEmail { get { return _SendEmail; } }

        public string ModuleName { get { return _ModuleName; } }

        public int Invoice { get { return _Invoice; } }

        public string Color { get { return _Color; } }

        public int Logable { get { return _Logable; } }

        public int Shipped { get { return _Shipped; } }

        public int Paid { get { return _Paid; } }

        public int Deleted { get { return _Deleted; } }

        public List<language> NameLang { get { return _NameLang; } }

        public List<language> TemplateLang { get { return _TemplateLang; } }


        public UpPedidoStatus(string ApiUrl, string ApiToken, Bukimedia.PrestaSharp.Factories.OrderStateFactory Api = null) : base(ApiUrl, ApiToken, Api) { }

        /// <summary>
        /// Returns false and changes nothing when given null. Status.id must have a value, because
        /// .Value on an empty nullable throws InvalidOperationException.
        /// </summary>
        public override bool Load(Bukimedia.PrestaSharp.Entities.order_state Status)
        {
            bool retorno = false;

            if (Status != null)
            {
                _Id = Status.id.Value;
                _Color = Status.color;
                _Deleted = Status.deleted;
                _Delivery = Status.delivery;
                _Hidden = Status.hidden;
                _Invoice = Status.invoice;
                _Logable = Status.logable;
                _ModuleName = Status.module_name;
                _NameLang = Status.name;
                _Paid = Status.paid;
                _SendEmail = Status.send_email;
                _Shipped = Status.shipped;
                _TemplateLang = Status.template;
                _Unremovable = Status.unremovable;

                retorno = true;

            }

            return retorno;


        }

        /// <summary>
        /// Resets every field that Load sets, field for field, with no text left null except the
        /// two language lists.
        /// </summary>
        protected override void InicializarPropriedades()
        {
            _Id = 0;
            _Color = "";
            _Deleted = 0;
            _Delivery = 0;
            _Hidden = 0;
            _Invoice = 0;
            _Logable = 0;
            _ModuleName = "";
            _NameLang = null;
            _Paid = 0;
            _SendEmail = 0;
            _Shipped = 0;
            _TemplateLang = null;
            _Unremovable = 0;
        }

        /// <summary>
        /// Writes back exactly the fields Load reads, so an entity built here carries the loaded
        /// id, flags and language lists.
        /// </summary>
        protected override Bukimedia.PrestaSharp.Entities.order_state GetAsEntity()
        {
            Bukimedia.PrestaSharp.Entities.order_state Status = new Bukimedia.PrestaSharp.Entities.order_state();

            Status.id = this.Id;
            Status.color = this.Color;
            Status.deleted = this.Deleted;
            Status.delivery = this.Delivery;
            Status.hidden = this.Hidden;
            Status.invoice = this.Invoice;
            Status.logable = this.Logable;
            Status.module_name = this.ModuleName;
            Status.name = this.NameLang;
            Status.paid = this.Paid;
            Status.send_email = this.SendEmail;
            Status.shipped = this.Shipped;
            Status.template = this.TemplateLang;
            Status.unremovable = this.Unremovable;





            return Status;
        }


    }
}
