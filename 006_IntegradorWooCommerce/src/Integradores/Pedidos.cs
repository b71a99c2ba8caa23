/*
 * Pulls WooCommerce orders in "processing" status through the REST client and writes each order
 * not yet flagged as exported into SQL Server through stored procedures: header, line items,
 * billing address, then delivery address, all inside one transaction per order. ProcessaPedidos
 * runs this import and waits for it, swallowing any error that escapes. A failing procedure call
 * rolls back only that order, and the loop moves on to the next one. The company and division
 * codes given to the constructor choose the API settings and scope every query and procedure call.
 * A second entry point, ProcessaUpdatePed, reads one order, rewrites its amounts, status and
 * metadata, and sends it back to the store.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WooCommerceNET;
using WooCommerceNET.WooCommerce.v2;
using CAD_MSSQL;
using Order = WooCommerceNET.WooCommerce.v3.Order;

namespace Integrador_WooCommerce.Integradores
{
    public class Pedidos
    {
        /// <summary>
        /// Built once in the two-argument constructor. With the parameterless constructor it stays
        /// null, and both codes stay 0.
        /// </summary>
        private RestAPI _Rest;
        /// <summary>
        /// Rebuilt from _Rest at the start of each import or update run. The two runs overwrite
        /// this shared field.
        /// </summary>
        private WooCommerceNET.WooCommerce.v3.WCObject _Wc;
        private ECWooParams _Params;

        private int _CodEmp;
        private int _CodDiv;

        public Pedidos()
        {

        }

        /// <summary>
        /// Loads the store host, key and secret for this company and division, then creates the
        /// REST client that every later call reuses.
        /// </summary>
        public Pedidos(int pCodEmp, int pCodDiv)
        {
            _CodEmp = pCodEmp;
            _CodDiv = pCodDiv;
            _Params = new ECWooParams(pCodEmp, pCodDiv);
            _Rest = new RestAPI(_Params.API_HOST, _Params.API_CUSTOMER_KEY, _Params.API_CUSTOMER_SECRET);
        }

        /// <summary>
        /// Returns normally whether the import succeeded or failed, so callers get no signal of
        /// failure.
        /// </summary>
        public void ProcessaPedidos()
        {
            try
            {
                // The import runs on the thread pool and this method waits for it to finish, so
                // later exceptions surface in this catch.
                var t1 = Task.Run(() => GetPedidosPendentes());
                t1.GetAwaiter().GetResult();
            }
            catch (Exception)
            {
            }
        }

        private async Task GetPedidosPendentes()
        {
            try
            {
                // A null status filter would fetch every order. The "processing" value limits the
                // run to orders waiting for fulfilment.
                _Wc = new WooCommerceNET.WooCommerce.v3.WCObject(_Rest);
                List<Order> Peds = new List<Order>();

                var parameters = new Dictionary<string, string>();
                parameters.Add("status", "processing");
                
                Peds = await _Wc.Order.GetAll(parameters);               
                
                foreach (Order ped in Peds)
                {
                    // Only orders with a header row flagged EXPORT_PD_DRAVELIO = 'S' are skipped. A
                    // stored but unexported order passes this check and is sent to the procedures
                    // again on every run.
                    if (!GetPedMestreExists(ped))
                    {

                        using (Conexao db = new Conexao())
                        {
                            try
                            {
                                // Each order gets its own connection and transaction, so the rows
                                // written for one order commit or roll back together.
                                db.BeginTransacao();
                                // The && chain short-circuits. If the header call returns false,
                                // the items and addresses are not attempted, and the else branch
                                // rolls back.
                                if (ProcPedMestre(db, ped) && ProcPedItens(db, ped, ped.line_items) && ProcPedEndCobr(db, ped, ped.billing))
                                {
                                    // A failed delivery address throws into the catch below
                                    // instead of returning, so it also ends in a rollback.
                                    if (ProcPedEndEntr(db, ped, ped.shipping)) db.CommitTransacao();
                                    else throw new Exception("");
                                }
                                else db.RollbackTransacao();
                            }
                            catch (Exception)
                            {
                                db.RollbackTransacao();
                            }

                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Only the message is carried into the new exception. ProcessaPedidos then
                // discards it.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// ISNULL turns a missing row into 0, so the scalar is always an int. The method returns
        /// true only when a matching header row is marked 'S'. A query error returns false, which
        /// lets the order be imported.
        /// </summary>
        private bool GetPedMestreExists(Order Ped)
        {
            try
            {
                using (Conexao db = new Conexao())
                {
                    Comando com = new Comando(db, @"SELECT ISNULL((SELECT ID_PEDIDO FROM EC_WOO_IMPORT_PED_MESTRE WITH(NOLOCK) WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV AND ID_PEDIDO = @PID_PEDIDO AND ORDER_KEY = @PORDER_KEY AND EXPORT_PD_DRAVELIO = 'S'), 0) ID_PEDIDO");
                    com.AddParametro("@PCOD_EMP", _CodEmp);
                    com.AddParametro("@PCOD_DIV", _CodDiv);
                    // A null order id is sent as 0 here and in every procedure call below.
                    com.AddParametro("@PID_PEDIDO", Ped.id ?? 0, false);
                    com.AddParametro("@PORDER_KEY", Ped.order_key, 100);

                    return (int)com.ExecutaExecuteScalar() > 0;
                }
            }
            catch (Exception)
            {                
                return false;
            }
        }

        /// <summary>
        /// Sends the order header. It returns false instead of throwing, so the caller's &amp;&amp;
        /// chain can stop and roll back.
        /// </summary>
        private bool ProcPedMestre(Conexao DB, Order Ped)
        {
            try
            {
                Comando com = new Comando(DB, @"PRC_ECWOO_IMPORT_PED_MESTRE");

                com.AddParametro("@PCOD_EMP", _CodEmp);
                com.AddParametro("@PCOD_DIV", _CodDiv);
                com.AddParametro("@PID_PEDIDO", Ped.id ?? 0, false);
                com.AddParametro("@PORDER_KEY", Ped.order_key, false, 100);
                com.AddParametro("@PSTATUS_DESC", Ped.status, false, 20);
                // Passes the position of the status text in GetIdStatus's list, alongside the raw
                // text sent just above.
                com.AddParametro("@PID_STATUS", GetIdStatus(Ped.status), false);
                com.AddParametro("@PDATA_CRIACAO", Ped.date_created_gmt.ToString(), 20);
                com.AddParametro("@PDATA_ALTERACAO", Ped.date_modified_gmt.ToString(), 20);
                com.AddParametro("@PDESCONTO_TOTAL", (Ped.discount_total ?? 0));
                com.AddParametro("@PDESCONTO_TAXA", (Ped.discount_tax ?? 0));
                com.AddParametro("@PFRETE_TOTAL", (Ped.shipping_total ?? 0));
                com.AddParametro("@PFRETE_TAXA", (Ped.shipping_tax ?? 0));
                // The stored total leaves out freight. For example, a total of 107.50 with
                // shipping_total 7.50 sends 100.00, while freight travels separately in
                // @PFRETE_TOTAL.
                com.AddParametro("@PTOTAL", (Ped.total ?? 0) - (Ped.shipping_total ?? 0));
                com.AddParametro("@PTOTAL_TAX", (Ped.total_tax ?? 0));
                com.AddParametro("@PID_CLIENTE", Ped.customer_id ?? 0, false);
                com.AddParametro("@PMETODO_PAGTO", Ped.payment_method, false, 20);
                com.AddParametro("@PMETODO_PAGTO_DESC", Ped.payment_method_title, false, 50);
                com.AddParametro("@PID_TRANSACT_PAGTO", Ped.transaction_id, false, 50);
                com.AddParametro("@PDATA_PAGTO", Ped.date_paid_gmt.ToString(), 20);
                com.AddParametro("@PDATA_FINALIZACAO", Ped.date_completed_gmt.ToString(), 20);

                com.ExecutaStoredProc();

                return true;
            }
            catch (Exception)
            {                
                return false;
            }
        }

        /// <summary>
        /// Runs one procedure call per line item on the shared transaction. An error on any item
        /// returns false, and the caller rolls back the items already sent.
        /// </summary>
        private bool ProcPedItens(Conexao DB, Order Ped, List<OrderLineItem> ItemPed)
        {
            try
            {
                Comando com;
                int nItem = 0;

                foreach(OrderLineItem item in ItemPed)
                {
                    com = new Comando(DB, @"PRC_ECWOO_IMPORT_PED_ITEM");

                    com.AddParametro("@PCOD_EMP", _CodEmp);
                    com.AddParametro("@PCOD_DIV", _CodDiv);
                    com.AddParametro("@PID_PEDIDO", Ped.id ?? 0, false);
                    com.AddParametro("@PORDER_KEY", Ped.order_key, false, 100);
                    com.AddParametro("@PID_PED_ITEM", item.id ?? 0, false);
                    // Post-increment numbers items in API order from 0: the first item sends 0,
                    // the second 1, and so on.
                    com.AddParametro("@PITEM_UP", nItem++, false);
                    com.AddParametro("@PDESCRICAO", item.name, false, 100);
                    com.AddParametro("@PID_PRODUTO", item.product_id ?? 0, false);
                    com.AddParametro("@PQTD", item.quantity ?? 0, false);
                    com.AddParametro("@PSUBTOTAL", item.subtotal ?? 0, false);
                    com.AddParametro("@PSUBSTOTAL_TAXAS", item.subtotal_tax ?? 0, false);
                    com.AddParametro("@PTOTAL", item.total ?? 0, false);
                    com.AddParametro("@PTOTAL_TAXAS", item.total_tax ?? 0, false);
                    com.AddParametro("@PEAN_PROD", item.sku, false, 25);
                    com.AddParametro("@PPRECO_VENDA", item.price ?? 0, false);
                    
                    com.ExecutaStoredProc();
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the billing address as a type "C" row, including contact and document fields.
        /// </summary>
        private bool ProcPedEndCobr(Conexao DB, Order Ped, OrderBilling EndCobr)
        {
            try
            {
                Comando com = new Comando(DB, @"PRC_ECWOO_IMPORT_PED_ENDERECO");

                com.AddParametro("@PCOD_EMP", _CodEmp);
                com.AddParametro("@PCOD_DIV", _CodDiv);
                com.AddParametro("@PID_PEDIDO", Ped.id ?? 0, false);
                com.AddParametro("@PORDER_KEY", Ped.order_key, false, 100);
                com.AddParametro("@PTIPO_END", "C", 1);
                com.AddParametro("@PNOME", EndCobr.first_name, false, 50);
                com.AddParametro("@PSOBRENOME", EndCobr.last_name, false, 50);
                com.AddParametro("@PEMPRESA", EndCobr.company, false, 60);
                com.AddParametro("@PENDERECO_RUA", EndCobr.address_1, false, 100);
                com.AddParametro("@PENDERECO_COMPLTO", EndCobr.address_2, false, 100);
                com.AddParametro("@PENDERECO_CIDADE", EndCobr.city, false, 100);
                com.AddParametro("@PENDERECO_UF", EndCobr.state, 2);
                com.AddParametro("@PENDERECO_CEP", EndCobr.postcode, false, 10);
                com.AddParametro("@PENDERECO_PAIS", EndCobr.country, false, 10);
                com.AddParametro("@PENDERECO_NUMERO", EndCobr.number, false, 20);
                com.AddParametro("@PENDERECO_BAIRRO", EndCobr.neighborhood, false, 50);
                com.AddParametro("@PEMAIL", EndCobr.email, false, 100);
                com.AddParametro("@PTELEFONE", EndCobr.phone, false, 30);
                com.AddParametro("@PTIPO_PESSOA", EndCobr.persontype, false, 1);
                com.AddParametro("@PCPF", EndCobr.cpf, false, 20);
                com.AddParametro("@PRG", EndCobr.rg, false, 20);
                com.AddParametro("@PCNPJ", EndCobr.cnpj, false, 20);
                com.AddParametro("@PIE", EndCobr.ie, false, 20);
                
                com.ExecutaStoredProc();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the delivery address through the same procedure as a type "E" row, so one order
        /// ends up with two address rows.
        /// </summary>
        private bool ProcPedEndEntr(Conexao DB, Order Ped, OrderShipping EndEntr)
        {
            try
            {
                Comando com = new Comando(DB, @"PRC_ECWOO_IMPORT_PED_ENDERECO");

                com.AddParametro("@PCOD_EMP", _CodEmp);
                com.AddParametro("@PCOD_DIV", _CodDiv);
                com.AddParametro("@PID_PEDIDO", Ped.id ?? 0, false);
                com.AddParametro("@PORDER_KEY", Ped.order_key, false, 100);
                com.AddParametro("@PTIPO_END", "E", 1);
                com.AddParametro("@PNOME", EndEntr.first_name, false, 50);
                com.AddParametro("@PSOBRENOME", EndEntr.last_name, false, 50);
                com.AddParametro("@PEMPRESA", EndEntr.company, false, 60);
                com.AddParametro("@PENDERECO_RUA", EndEntr.address_1, false, 100);
                com.AddParametro("@PENDERECO_COMPLTO", EndEntr.address_2, false, 100);
                com.AddParametro("@PENDERECO_CIDADE", EndEntr.city, false, 100);
                com.AddParametro("@PENDERECO_UF", EndEntr.state, false, 2);
                com.AddParametro("@PENDERECO_CEP", EndEntr.postcode, false, 10);
                com.AddParametro("@PENDERECO_PAIS", EndEntr.country, false, 10);
                com.AddParametro("@PENDERECO_NUMERO", EndEntr.number, false, 20);
                com.AddParametro("@PENDERECO_BAIRRO", EndEntr.neighborhood, false, 50);
                // The procedure takes the same parameter list for both address types. For
                // delivery, the contact and document fields are sent as empty strings, and only
                // the billing row carries them.
                com.AddParametro("@PEMAIL", "", false, 100);
                com.AddParametro("@PTELEFONE", "", false, 30);
                com.AddParametro("@PTIPO_PESSOA", "", false, 1);
                com.AddParametro("@PCPF", "", false, 20);
                com.AddParametro("@PRG", "", false, 20);
                com.AddParametro("@PCNPJ", "", false, 20);
                com.AddParametro("@PIE", "", false, 20);

                com.ExecutaStoredProc();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }                

        /// <summary>
        /// Maps a status text to its index in the list: for example, "on-hold" gives 2 and
        /// "completed" gives 3.
        /// </summary>
        private int GetIdStatus(string statusWoo)
        {
            List<string> lStatus = new List<string>() 
            { 
                "pending",
                "processing",
                "on-hold",
                "completed",
                "cancelled",
                "refunded",
                "failed",
                "trash"
            };

            int ptrStatus = 0;
            string OK = "";          
                        
            try
            {
                // A match breaks out of the loop. For text not in the list, ptrStatus reaches 8,
                // lStatus[8] throws, and the catch below sets 0.
                while(OK == "" || ptrStatus > 7)           
                {
                    if(statusWoo == lStatus[ptrStatus])
                    {
                        OK = lStatus[ptrStatus];
                        break;
                    }
                    ptrStatus++;
                }

                // Any status that isn't found ends as 0, the same code as "pending". For example,
                // "peso-oficial" maps to 0.
                if (OK == "") ptrStatus = 0;
            }
            catch
            {
                ptrStatus = 0;                
            }

            return ptrStatus;
        }

        /// <summary>
        /// Its members line up by position with the first seven entries of GetIdStatus's list,
        /// Pendente = 0 through Malsucedido = 6. No member matches "trash".
        /// </summary>
        private enum StatusPedPort 
        { 
            Pendente,
            Processando,
            Aguardando,
            Concluido,
            Cancelado,
            Reembolsado,
            Malsucedido,            
        }

        public void ProcessaUpdatePed()
        {
            try
            {
                // As with the import, the task is waited on, so errors after the first await
                // reach this catch.
                var t1 = Task.Run(() => GetPedido());
                t1.GetAwaiter().GetResult();

            }
            catch (Exception)
            {                
            }
        }

        /// <summary>
        /// Reads order 3138 and overwrites the first item's amounts, the order total and the first
        /// shipping line. It sets a custom status, appends a metadata entry, then sends the whole
        /// order back.
        /// </summary>
        private async Task GetPedido()
        {
            try
            {
                _Wc = new WooCommerceNET.WooCommerce.v3.WCObject(_Rest);
                Order Ped = new Order();

               Ped = await _Wc.Order.Get(3138);

                // These lines require at least one line item and one shipping line. Otherwise
                // indexing throws, and the error is rethrown and then swallowed by
                // ProcessaUpdatePed.
                Ped.line_items[0].subtotal = Convert.ToDecimal(6.23);
                Ped.line_items[0].total = Convert.ToDecimal(6.23);                

                // 7.33 is the item total 6.23 plus the 1.1 shipping line set just below.
                Ped.total = Convert.ToDecimal(7.33);
                Ped.shipping_lines[0].total = Convert.ToDecimal(1.1);
                Ped.status = "peso-oficial";

                    // The list is the order's own meta_data, so the entry added below travels with
                    // the update. If meta_data is null, the Add call throws.
                    List<OrderMeta> pedMeta = Ped.meta_data;
                    OrderMeta itPedMeta = new OrderMeta();
                    {
                    itPedMeta.key = "_mundipagg_charges";
                    itPedMeta.value = "teste";
                    }
                pedMeta.Add(itPedMeta);                

                // Sends the full modified order object, so every field read in the Get call above
                // goes back with it.
                await _Wc.Order.Update(3138, Ped);

            }
            catch (Exception ex)
            {                
                throw new Exception(ex.Message);
            }

        }

    }
}
