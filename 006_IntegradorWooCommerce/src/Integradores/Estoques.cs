/*
 * Reads the stock and price rows waiting to be integrated for one company and division from a
 * stored procedure. It updates each matching WooCommerce product over the REST API and then
 * records the values sent through a second stored procedure. The two-argument constructor loads
 * the configuration, creates the REST client and fetches the rows, so ProcessaIntegracao needs an
 * instance built that way. Unlike the category integration, an error in a row is rethrown up to
 * ProcessaIntegracao. That method marks the run as failed but still processes the remaining rows.
 */
using CAD_MSSQL;
using CSB;
using System;
using System.Data;
using System.Threading.Tasks;
using WooCommerceNET;
using WooCommerceNET.WooCommerce.v3;

namespace Integrador_WooCommerce.Integradores
{
    public class Estoques
    {
        DataSet _lEstoques;

        RestAPI _Rest;
        WCObject _Wc;

        ECWooParams _Params;

        int _CodEmp;
        int _CodDiv;

        public Estoques() { }

        public Estoques(int pCodEmp, int pCodDiv)
        {
            try
            {
                // Any failure here reaches the caller as a plain Exception that holds only the
                // original message, including a missing or inactive configuration.
                _Params = new ECWooParams(pCodEmp, pCodDiv);

                _Rest = new RestAPI(_Params.API_HOST, _Params.API_CUSTOMER_KEY, _Params.API_CUSTOMER_SECRET);
                _lEstoques = GetDados(pCodEmp, pCodDiv);
            }
            catch (Exception lEx)
            {
                throw new Exception(lEx.Message);
            }
        }

        private DataSet GetDados(int pCodEmp, int pCodDiv)
        {
            using (Conexao lConn = new Conexao())
            {
                Comando lComm = new Comando(lConn, "PRC_ECWOO_GET_INTEGR_ESTOQUES");
                lComm.AddParametro("@PCOD_EMP", pCodEmp);
                lComm.AddParametro("@PCOD_DIV", pCodDiv);
                return (DataSet)lComm.ExecutaStoredProc(ReturnType.DataSet);
            }
        }

        public bool ProcessaIntegracao()
        {
            try
            {
                // Each update is waited on; a failed row does not stop the others, but the method
                // then returns false.
                bool lOk = true;
                foreach (DataRow lRegEstoques in _lEstoques.Tables[0].Rows)
                {
                    try
                    {
                        // The task is started directly and then blocked on. The
                        // ConfigureAwait(false) inside lets the continuation after Update run
                        // without the context this thread holds while it waits.
                        Task task = this.ProcessaRegApi(lRegEstoques);
                        task.GetAwaiter().GetResult();
                    }
                    catch (Exception)
                    {
                        lOk = false;
                    }
                }

                return lOk;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private async Task ProcessaRegApi(DataRow Prod)
        {
            try
            {
                // _Wc is rebuilt from the shared _Rest client for each row.
                _Wc = new WCObject(_Rest);

                // Only these five fields are sent, with status and stock_status lowercased. The
                // int.Parse and decimal.Parse calls throw on empty or malformed values, which
                // fails the row before any API call. decimal.Parse uses the current culture, so
                // "12,50" reads as 12.50 only under a culture that uses a decimal comma.
                Product wProd = new Product
                {
                    stock_quantity = int.Parse(Prod["WOO_STOCK_QUANTITY"].ToString()),
                    status = Prod["WOO_STATUS"].ToString().ToLower(),
                    regular_price = decimal.Parse(Prod["WOO_REGULAR_PRICE"].ToString()),
                    sale_price = decimal.Parse(Prod["WOO_SALE_PRICE"].ToString()),
                    stock_status = Prod["WOO_STOCK_STATUS"].ToString().ToLower(),
                };

                // ID_PRODUTO must hold the WooCommerce product id. Only Update is called, so
                // products are never created here.
                wProd = await _Wc.Product.Update(int.Parse(Prod["ID_PRODUTO"].ToString()), wProd).ConfigureAwait(false);

                // Runs only after a successful update, and any exception it throws fails the row.
                this.RegistraIntegracao(wProd, Prod);

            }
            catch (Exception e)
            {
                    // Rethrowing lets ProcessaIntegracao set lOk to false, but only the message is
                    // kept.
                    throw new Exception(e.Message);
            }
        }

        public void RegistraIntegracao(WooCommerceNET.WooCommerce.v3.Product Produto, DataRow Prod)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "PRC_ECWOO_CONTROLA_INTEGRACAO_ESTOQUES");
                    comm.AddParametro("@PCOD_EMP", int.Parse(Prod["COD_EMP"].ToString()));
                    comm.AddParametro("@PCOD_DIV", int.Parse(Prod["COD_DIV"].ToString()));
                    comm.AddParametro("@PCOD_PROD", int.Parse(Prod["COD_PROD"].ToString()));

                    comm.AddParametro("@PID_PRODUTO", int.Parse(Prod["ID_PRODUTO"].ToString()));
                    // Values come from the row as it was read, so status and prices are recorded
                    // as their original text rather than lowercased or parsed.
                    comm.AddParametro("@PWOO_STATUS", Prod["WOO_STATUS"].ToString(), 20);
                    comm.AddParametro("@PWOO_REGULAR_PRICE", Prod["WOO_REGULAR_PRICE"].ToString(), 20);
                    comm.AddParametro("@PWOO_SALE_PRICE", Prod["WOO_SALE_PRICE"].ToString(), 20);
                    comm.AddParametro("@PWOO_STOCK_QUANTITY", int.Parse(Prod["WOO_STOCK_QUANTITY"].ToString()));
                    comm.AddParametro("@PWOO_STOCK_STATUS", Prod["WOO_STOCK_STATUS"].ToString(), 20);

                    comm.AddParametro("@PMD_UNID_PRECO", Prod["MD_UNID_PRECO"].ToString(), 5);
                    comm.AddParametro("@PMD_UNID_COM", Prod["MD_UNID_COM"].ToString(), 5);
                    // An empty MD_MULT_UNID_PRC makes decimal.Parse throw here. The row is then
                    // counted as failed even though the WooCommerce update already went through.
                    comm.AddParametro("@PMD_MULT_UNID_PRC", decimal.Parse(Prod["MD_MULT_UNID_PRC"].ToString()));


                    comm.AddParametro("@PHASHBYTE", Prod["HASHBYTE"], 255, System.Data.ParameterDirection.Input, System.Data.DbType.VarNumeric);

                    comm.ExecutaStoredProc();

                }
            }
            catch (Exception)
            {
                throw;
            }

        }
    }
}
