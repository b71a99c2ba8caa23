// Entities of the PrestaSharp replacement: only the properties 012 (UpApiPrestashop) uses, named
// as PrestaShop's web service XML names them; PrestaShopXml (de)serialises them by reflection.
using System.Collections.Generic;

namespace Bukimedia.PrestaSharp.Entities.AuxEntities
{
    using Bukimedia.PrestaSharp.Entities;

    public class language
    {
        public language() { }
        public language(long id, string value) { this.id = id; Value = value; }
        public long id { get; set; }
        public string Value { get; set; }
    }
    public class group { public long id { get; set; } }
    public class category
    {
        public category() { }
        public category(long id) { this.id = id; }
        public long id { get; set; }
    }
    public class stock_available { public long id { get; set; } public long id_product_attribute { get; set; } }
    public class AssociationsCustomer { public List<group> groups { get; set; } = new List<group>(); }
    /// <summary>
    /// This class is empty, unlike the library's, which carries the order rows. An order read
    /// through this stub has no rows, and Write leaves the element out because it has no children.
    /// </summary>
    public class AssociationsOrder { }
    public class AssociationsProduct
    {
        /// <summary>
        /// The library's product associations also hold images, combinations and other lists. This
        /// stub keeps only categories and stock availables, so all other associations are lost when
        /// read.
        /// </summary>
        public List<category> categories { get; set; } = new List<category>();
        public List<stock_available> stock_availables { get; set; } = new List<stock_available>();
    }
}

namespace Bukimedia.PrestaSharp.Entities.FilterEntities
{
    internal class FilterNamespace { }
}

namespace Bukimedia.PrestaSharp.Entities
{
    using Bukimedia.PrestaSharp.Entities.AuxEntities;

    public interface IPrestaShopFactoryEntity { long? id { get; set; } }
    public abstract class PrestaShopEntity { }

    public class declination { public long id { get; set; } }

    public class category : PrestaShopEntity, IPrestaShopFactoryEntity
    {
        public long? id { get; set; }
        public long? id_parent { get; set; }
        public long id_shop_default { get; set; }
        public int active { get; set; }
        public int is_root_category { get; set; }
        public long position { get; set; }
        public string date_add { get; set; }
        public string date_upd { get; set; }
        public List<language> name { get; set; }
        public List<language> link_rewrite { get; set; }
        public List<language> description { get; set; }
        public List<language> meta_title { get; set; }
        public List<language> meta_description { get; set; }
        public List<language> meta_keywords { get; set; }
    }

    public class customer : PrestaShopEntity, IPrestaShopFactoryEntity
    {
        public long? id { get; set; }
        public long? id_default_group { get; set; }
        public long? id_lang { get; set; }
        public string newsletter_date_add { get; set; }
        public string ip_registration_newsletter { get; set; }
        public string last_passwd_gen { get; set; }
        public string secure_key { get; set; }
        public int deleted { get; set; }
        public string passwd { get; set; }
        public string lastname { get; set; }
        public string firstname { get; set; }
        public string email { get; set; }
        public long? id_gender { get; set; }
        public string birthday { get; set; }
        public int newsletter { get; set; }
        public int optin { get; set; }
        public string website { get; set; }
        public string company { get; set; }
        public string siret { get; set; }
        public string ape { get; set; }
        public decimal outstanding_allow_amount { get; set; }
        public int show_public_prices { get; set; }
        public long? id_risk { get; set; }
        public long max_payment_days { get; set; }
        public int active { get; set; }
        public string note { get; set; }
        public int is_guest { get; set; }
        public long? id_shop { get; set; }
        public long? id_shop_group { get; set; }
        public string date_add { get; set; }
        public string date_upd { get; set; }
        public AssociationsCustomer associations { get; set; }
    }

    public class address : PrestaShopEntity, IPrestaShopFactoryEntity
    {
        public long? id { get; set; }
        public long? id_customer { get; set; }
        public long? id_manufacturer { get; set; }
        public long? id_supplier { get; set; }
        public long? id_warehouse { get; set; }
        public long? id_country { get; set; }
        public long? id_state { get; set; }
        public string alias { get; set; }
        public string company { get; set; }
        public string lastname { get; set; }
        public string firstname { get; set; }
        public string vat_number { get; set; }
        public string address1 { get; set; }
        public string address2 { get; set; }
        public string postcode { get; set; }
        public string city { get; set; }
        public string other { get; set; }
        public string phone { get; set; }
        public string phone_mobile { get; set; }
        public string dni { get; set; }
        public int deleted { get; set; }
        public string date_add { get; set; }
        public string date_upd { get; set; }
    }

    public class state : PrestaShopEntity, IPrestaShopFactoryEntity
    {
        public long? id { get; set; }
        public long? id_zone { get; set; }
        public long? id_country { get; set; }
        public string iso_code { get; set; }
        public string name { get; set; }
        public int active { get; set; }
    }

    public class stock_available : PrestaShopEntity, IPrestaShopFactoryEntity
    {
        public long? id { get; set; }
        public long? id_product { get; set; }
        public long? id_product_attribute { get; set; }
        public long? id_shop { get; set; }
        public long? id_shop_group { get; set; }
        public int quantity { get; set; }
        public int depends_on_stock { get; set; }
        public int out_of_stock { get; set; }
    }

    public class group : PrestaShopEntity, IPrestaShopFactoryEntity
    {
        public long? id { get; set; }
        public decimal reduction { get; set; }
        public int price_display_method { get; set; }
        public int show_prices { get; set; }
        public string date_add { get; set; }
        public string date_upd { get; set; }
        public List<language> name { get; set; }
    }

    public class manufacturer : PrestaShopEntity, IPrestaShopFactoryEntity
    {
        public long? id { get; set; }
        public int active { get; set; }
        public string name { get; set; }
        public string date_add { get; set; }
        public string date_upd { get; set; }
    }

    public class country : PrestaShopEntity, IPrestaShopFactoryEntity
    {
        public long? id { get; set; }
        public long? id_zone { get; set; }
        public long? id_currency { get; set; }
        public int? call_prefix { get; set; }
        public string iso_code { get; set; }
        public int active { get; set; }
        public int contains_states { get; set; }
        public int need_identification_number { get; set; }
        public int need_zip_code { get; set; }
        public string zip_code_format { get; set; }
        public int display_tax_label { get; set; }
        public List<language> name { get; set; }
    }

    public class order_detail : PrestaShopEntity, IPrestaShopFactoryEntity
    {
        public long? id { get; set; }
        public long? id_order { get; set; }
        public long? product_id { get; set; }
        public long? product_attribute_id { get; set; }
        public int product_quantity_reinjected { get; set; }
        public decimal group_reduction { get; set; }
        public int discount_quantity_applied { get; set; }
        public string download_hash { get; set; }
        public string download_deadline { get; set; }
        public long? id_order_invoice { get; set; }
        public long? id_warehouse { get; set; }
        public long? id_shop { get; set; }
        public string product_name { get; set; }
        public int product_quantity { get; set; }
        public int product_quantity_in_stock { get; set; }
        public int product_quantity_return { get; set; }
        public int product_quantity_refunded { get; set; }
        public decimal product_price { get; set; }
        public decimal reduction_percent { get; set; }
        public decimal reduction_amount { get; set; }
        public decimal reduction_amount_tax_incl { get; set; }
        public decimal reduction_amount_tax_excl { get; set; }
        public decimal product_quantity_discount { get; set; }
        public string product_ean13 { get; set; }
        public string product_upc { get; set; }
        public string product_reference { get; set; }
        public string product_supplier_reference { get; set; }
        public decimal product_weight { get; set; }
        public int tax_computation_method { get; set; }
        public int id_tax_rules_group { get; set; }
        public decimal ecotax { get; set; }
        public decimal ecotax_tax_rate { get; set; }
        public int download_nb { get; set; }
        public decimal unit_price_tax_incl { get; set; }
        public decimal unit_price_tax_excl { get; set; }
        public decimal total_price_tax_incl { get; set; }
        public decimal total_price_tax_excl { get; set; }
        public decimal total_shipping_price_tax_excl { get; set; }
        public decimal total_shipping_price_tax_incl { get; set; }
        public decimal purchase_supplier_price { get; set; }
        public decimal original_product_price { get; set; }
        public decimal original_wholesale_price { get; set; }
    }

    public class order_carrier : PrestaShopEntity, IPrestaShopFactoryEntity
    {
        public long? id { get; set; }
        public long? id_order { get; set; }
        public long? id_carrier { get; set; }
        public long? id_order_invoice { get; set; }
        public decimal weight { get; set; }
        public decimal shipping_cost_tax_excl { get; set; }
        public decimal shipping_cost_tax_incl { get; set; }
        public string tracking_number { get; set; }
        public string date_add { get; set; }
    }

    public class order : PrestaShopEntity, IPrestaShopFactoryEntity
    {
        public long? id { get; set; }
        public long? id_address_delivery { get; set; }
        public long? id_address_invoice { get; set; }
        public long? id_cart { get; set; }
        public long? id_currency { get; set; }
        public long? id_lang { get; set; }
        public long? id_customer { get; set; }
        public long? id_carrier { get; set; }
        public long? current_state { get; set; }
        public string module { get; set; }
        public long invoice_number { get; set; }
        public string invoice_date { get; set; }
        public long delivery_number { get; set; }
        public string delivery_date { get; set; }
        public int valid { get; set; }
        public string date_add { get; set; }
        public string date_upd { get; set; }
        public string shipping_number { get; set; }
        public long id_shop_group { get; set; }
        public long id_shop { get; set; }
        public string secure_key { get; set; }
        public string payment { get; set; }
        public int recyclable { get; set; }
        public int gift { get; set; }
        public string gift_message { get; set; }
        public int mobile_theme { get; set; }
        public decimal total_discounts { get; set; }
        public decimal total_discounts_tax_incl { get; set; }
        public decimal total_discounts_tax_excl { get; set; }
        public decimal total_paid { get; set; }
        public decimal total_paid_tax_incl { get; set; }
        public decimal total_paid_tax_excl { get; set; }
        public decimal total_paid_real { get; set; }
        public decimal total_products { get; set; }
        public decimal total_products_wt { get; set; }
        public decimal total_shipping { get; set; }
        public decimal total_shipping_tax_incl { get; set; }
        public decimal total_shipping_tax_excl { get; set; }
        public decimal carrier_tax_rate { get; set; }
        public decimal total_wrapping { get; set; }
        public decimal total_wrapping_tax_incl { get; set; }
        public decimal total_wrapping_tax_excl { get; set; }
        public decimal conversion_rate { get; set; }
        public string reference { get; set; }
        public AssociationsOrder associations { get; set; }
    }

    public class order_state : PrestaShopEntity, IPrestaShopFactoryEntity
    {
        public long? id { get; set; }
        public int unremovable { get; set; }
        public int delivery { get; set; }
        public int hidden { get; set; }
        public int send_email { get; set; }
        public string module_name { get; set; }
        public int invoice { get; set; }
        public string color { get; set; }
        public int logable { get; set; }
        public int shipped { get; set; }
        public int paid { get; set; }
        public int deleted { get; set; }
        public List<language> name { get; set; }
        public List<language> template { get; set; }
    }

    public class specific_price : PrestaShopEntity, IPrestaShopFactoryEntity
    {
        public long? id { get; set; }
        public long? id_shop { get; set; }
        public long? id_cart { get; set; }
        public long? id_product { get; set; }
        public long? id_currency { get; set; }
        public long? id_country { get; set; }
        public long? id_group { get; set; }
        public long? id_customer { get; set; }
        public decimal price { get; set; }
        public int from_quantity { get; set; }
        public decimal reduction { get; set; }
        public int reduction_tax { get; set; }
        public string reduction_type { get; set; }
        public string from { get; set; }
        public string to { get; set; }
    }

    /// <summary>
    /// Unlike the library's product, which has many more fields, this class keeps only a subset.
    /// Elements not listed here are dropped when read, and Update never sends them back.
    /// </summary>
    public class product : PrestaShopEntity, IPrestaShopFactoryEntity
    {
        public long? id { get; set; }
        public long? id_manufacturer { get; set; }
        public long? id_category_default { get; set; }
        public string type { get; set; }
        public long id_shop_default { get; set; }
        public string reference { get; set; }
        public string ean13 { get; set; }
        public long state { get; set; }
        public long minimal_quantity { get; set; }
        public long? low_stock_threshold { get; set; }
        public int low_stock_alert { get; set; }
        public decimal price { get; set; }
        public int on_sale { get; set; }
        public int active { get; set; }
        public string redirect_type { get; set; }
        public int available_for_order { get; set; }
        public int show_condition { get; set; }
        public string condition { get; set; }
        public int show_price { get; set; }
        public string visibility { get; set; }
        public long pack_stock_type { get; set; }
        public string date_add { get; set; }
        public string date_upd { get; set; }
        public List<language> name { get; set; }
        public List<language> link_rewrite { get; set; }
        public List<language> description { get; set; }
        public List<language> description_short { get; set; }
        public AssociationsProduct associations { get; set; } = new AssociationsProduct();
    }
}
