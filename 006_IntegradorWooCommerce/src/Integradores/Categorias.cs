/*
 * Reads the categories waiting to be integrated for one company and division from a stored
 * procedure. Each row is then sent to the WooCommerce REST API as a new or updated product
 * category, and the result is recorded through a second stored procedure. The two-argument
 * constructor loads the configuration, builds the REST client and fetches the rows, so
 * ProcessaIntegracao needs an instance built that way; the parameterless constructor leaves every
 * field null. Rows are sent one at a time, and an error in one row is caught so later rows still
 * run.
 */
using CAD_MSSQL;
using CSB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using WooCommerceNET;
using WooCommerceNET.WooCommerce.v3;

namespace Integrador_WooCommerce.Integradores
{
    public class Categorias
    {
        DataSet _lCategorias;

        RestAPI _Rest;
        WCObject _Wc;

        ECWooParams _Params;

        int _CodEmp;
        int _CodDiv;

        public Categorias() { }

        public Categorias(int pCodEmp, int pCodDiv)
        {
            try
            {
                // ECWooParams throws when no active configuration is found, and the catch below
                // passes on only that message in a new Exception.
                _Params = new ECWooParams(pCodEmp, pCodDiv);

                _Rest = new RestAPI(_Params.API_HOST, _Params.API_CUSTOMER_KEY, _Params.API_CUSTOMER_SECRET);
                _lCategorias = GetDados(pCodEmp, pCodDiv);
            }
            catch (Exception lEx)
            {
                throw new Exception(lEx.Message);
            }
        }

        /// <summary>
        /// ProcessaIntegracao reads only the first table of the returned DataSet, one category per
        /// row.
        /// </summary>
        private DataSet GetDados(int pCodEmp, int pCodDiv)
        {
            using (Conexao lConn = new Conexao())
            {
                Comando lComm = new Comando(lConn, "PRC_ECWOO_GET_INTEGR_CATEGORIAS");
                lComm.AddParametro("@PCOD_EMP", pCodEmp);
                lComm.AddParametro("@PCOD_DIV", pCodDiv);
                return (DataSet)lComm.ExecutaStoredProc(ReturnType.DataSet);
            }
        }

        public bool ProcessaIntegracao()
        {
            try
            {
                // Each call is waited for before the next row, so the loop ends after the
                // requests finish and true is returned even if some fail.
                foreach (DataRow lRegCateg in _lCategorias.Tables[0].Rows)
                {
                    try
                    {
                        // Task.Run puts the async call on the thread pool before GetResult blocks
                        // on it, so its continuations do not need the calling thread's context.
                        Task task = Task.Run(() => this.ProcessaRegApi(lRegCateg));
                        task.GetAwaiter().GetResult();

                    }
                    catch (Exception)
                    {
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private async Task ProcessaRegApi(DataRow Categ)
        {
            try
            {
                // _Wc is rebuilt from the shared _Rest client for each row.
                _Wc = new WCObject(_Rest);

                // Only name and parent are sent. An empty or non-numeric ID_CATEGORIAPAI makes
                // int.Parse throw, and that row is then dropped without being registered.
                var wCateg = new ProductCategory
                {
                    name = Categ["DESCRICAO"].ToString(),
                    parent = int.Parse(Categ["ID_CATEGORIAPAI"].ToString()),
                };

                // A NOVO value of "S" creates the category. Any other value updates the category
                // whose WooCommerce id is in ID_CATEGORIA.
                if (Categ["NOVO"].ToString() == "S")
                    wCateg = await _Wc.Category.Add(wCateg);
                else
                    wCateg = await _Wc.Category.Update(int.Parse(Categ["ID_CATEGORIA"].ToString()), wCateg);

                // Runs only after the API call succeeds and receives the category WooCommerce
                // returned, so its id can be stored.
                this.RegistraIntegracao(wCateg, Categ);

            }
            catch (Exception)
            {
            }
        }

        public void RegistraIntegracao(WooCommerceNET.WooCommerce.v3.ProductCategory Categoria, DataRow Categ)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "PRC_ECWOO_CONTROLA_INTEGRACAO_CATEGORIAS");
                    comm.AddParametro("@PCOD_EMP", int.Parse(Categ["COD_EMP"].ToString()));
                    comm.AddParametro("@PCOD_DIV", int.Parse(Categ["COD_DIV"].ToString()));

                    comm.AddParametro("@PNIVEL", int.Parse(Categ["NIVEL"].ToString()));
                    comm.AddParametro("@PID_NIVEL", int.Parse(Categ["ID_NIVEL"].ToString()));
                    comm.AddParametro("@PID_NIVEL_PAI", int.Parse(Categ["ID_NIVEL_PAI"].ToString()), false);

                    // The id comes from the API response, not from the row, and a null id is sent
                    // as 0.
                    comm.AddParametro("@PID_CATEGORIA", Categoria.id.GetValueOrDefault());
                    comm.AddParametro("@PID_CATEGORIAPAI", int.Parse(Categ["ID_CATEGORIAPAI"].ToString()), false);
                    comm.AddParametro("@PDESCRICAO", Categ["DESCRICAO"].ToString(), false, 100);
                    comm.AddParametro("@PNOVO", Categ["NOVO"].ToString(), 1);
                    comm.AddParametro("@PHASHBYTE", Categ["HASHBYTE"], 255, System.Data.ParameterDirection.Input, System.Data.DbType.VarNumeric);

                    comm.ExecutaStoredProc();

                }
            }
            catch (Exception)
            {
            }

        }
    }
}
