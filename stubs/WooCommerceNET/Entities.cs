// Entities of the WooCommerceNET replacement: only the properties 006's callers use, named as the
// WooCommerce REST API v3 names them in JSON.
using System;
using System.Collections.Generic;

namespace WooCommerceNET.WooCommerce.v3
{
    public class ProductCategory
    {
        public int? id { get; set; }
        public string name { get; set; }
        public int? parent { get; set; }
    }

    public class ProductCategoryLine
    {
        public int? id { get; set; }
        public string name { get; set; }
    }

    public class ProductMeta
    {
        public string key { get; set; }
        public object value { get; set; }
    }

    public class Product
    {
        public int? id { get; set; }
        public string name { get; set; }
        public string sku { get; set; }
        public string status { get; set; }
        public string stock_status { get; set; }
        public decimal? weight { get; set; }
        public decimal? regular_price { get; set; }
        public decimal? sale_price { get; set; }
        public int? stock_quantity { get; set; }
        public List<ProductCategoryLine> categories { get; set; }
        public List<ProductMeta> meta_data { get; set; }
    }

    public class Order
    {
        public int? id { get; set; }
        public string order_key { get; set; }
        public string status { get; set; }
        public string payment_method { get; set; }
        public string payment_method_title { get; set; }
        public string transaction_id { get; set; }
        public DateTime? date_created_gmt { get; set; }
        public DateTime? date_modified_gmt { get; set; }
        public DateTime? date_paid_gmt { get; set; }
        public DateTime? date_completed_gmt { get; set; }
        public decimal? discount_total { get; set; }
        public decimal? discount_tax { get; set; }
        public decimal? shipping_total { get; set; }
        public decimal? shipping_tax { get; set; }
        public decimal? total { get; set; }
        public decimal? total_tax { get; set; }
        public int? customer_id { get; set; }
        public v2.OrderBilling billing { get; set; }
        public v2.OrderShipping shipping { get; set; }
        public List<v2.OrderLineItem> line_items { get; set; }
        public List<v2.OrderShippingLine> shipping_lines { get; set; }
        public List<v2.OrderMeta> meta_data { get; set; }
    }
}

namespace WooCommerceNET.WooCommerce.v2
{
    public class OrderLineItem
    {
        public int? id { get; set; }
        public string name { get; set; }
        public int? product_id { get; set; }
        public string sku { get; set; }
        public decimal? quantity { get; set; }
        public decimal? price { get; set; }
        public decimal? subtotal { get; set; }
        public decimal? subtotal_tax { get; set; }
        public decimal? total { get; set; }
        public decimal? total_tax { get; set; }
    }

    public class OrderShipping
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string company { get; set; }
        public string address_1 { get; set; }
        public string address_2 { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string postcode { get; set; }
        public string country { get; set; }
        public string number { get; set; }
        public string neighborhood { get; set; }
    }

    // WooCommerce gives billing the shipping fields plus email and phone; the Brazilian extra
    // checkout fields add persontype, cpf, rg, cnpj and ie.
    public class OrderBilling : OrderShipping
    {
        public string email { get; set; }
        public string phone { get; set; }
        public string persontype { get; set; }
        public string cpf { get; set; }
        public string rg { get; set; }
        public string cnpj { get; set; }
        public string ie { get; set; }
    }

    // ids of shipping lines and meta entries make Get-then-Update change them instead of adding new ones.
    public class OrderShippingLine
    {
        public int? id { get; set; }
        public decimal? total { get; set; }
    }

    public class OrderMeta
    {
        public int? id { get; set; }
        public string key { get; set; }
        public object value { get; set; }
    }
}
