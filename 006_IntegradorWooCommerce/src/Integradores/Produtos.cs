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
    /// <summary>
    /// Pushes each product row returned by the integration procedure to the shop, adding or
    /// updating the item, then records the outcome. Rows are fetched once, in the parameterised
    /// constructor; the parameterless constructor leaves every field null.
    /// </summary>
    public class Produtos
    {
        private DataSet _lProdutos;
        private RestAPI _Rest;
        private WCObject _Wc;
        private ECWooParams _Params;

        private int _CodEmp;
        private int _CodDiv;

        /// <summary>
        /// Construtor para utilizar na Classe pela System ( Exec job)
        /// </summary>
        public Produtos()
        {

        }

        /// <summary>
        /// Contrutor para uso na classe pela Aplicação ( GUI )
        /// </summary>
        /// <param name="pCodEmp"></param>
        /// <param name="pCodDiv"></param>
        public Produtos(int pCodEmp, int pCodDiv)
        {
            try
            {
                _Params = new ECWooParams(pCodEmp, pCodDiv);
                // The trailing true is the library's flag for authorising with the key and secret,
                // as opposed to the OAuth signature flow.
                _Rest = new RestAPI(_Params.API_HOST, _Params.API_CUSTOMER_KEY, _Params.API_CUSTOMER_SECRET, true);
                _lProdutos = GetDados(pCodEmp, pCodDiv);
            }
            catch (Exception ex)
            {
                // Rethrowing with only the message discards the original exception type and stack
                // trace.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Executa Stored Procedure para recuperar os dados para Integração de Produtos
        /// </summary>
        /// <param name="pCodEmp">Código de Empresa no Sistema Dravelio</param>
        /// <param name="pCodDiv">Código de Divisão no Sitema Dravelio</param>
        /// <returns></returns>
        private DataSet GetDados(int pCodEmp, int pCodDiv)
        {
            using (Conexao BD = new Conexao())
            {
                Comando CMD = new Comando(BD, "PRC_ECWOO_GET_INTEGR_PRODUTOS");
                CMD.AddParametro("@PCOD_EMP", pCodEmp);
                CMD.AddParametro("@PCOD_DIV", pCodDiv);
                return (DataSet)CMD.ExecutaStoredProc(ReturnType.DataSet);
            }
        }

        /// <summary>
        /// Processa procedure para PRODUTOS
        /// </summary>
        /// <returns></returns>
        public bool ProcessaIntegracao()
        {
            try
            {
                bool ok = true;
                foreach (DataRow Prod in _lProdutos.Tables[0].Rows)
                {
                    try
                    {
                        // Each request is run off the caller's context and waited on, so failures
                        // reach this catch and the method returns only after every request.
                        Task.Run(() => ProcessaRegApi(Prod)).GetAwaiter().GetResult();
                    }
                    catch (Exception ex)
                    {
                        ok = false;
                    }

                }

                return ok;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        ///  Processa chamada a API
        /// </summary>
        /// <param name="Prod">DataRow</param>
        /// <returns></returns>
        private async Task ProcessaRegApi(DataRow Prod)
        {
            try
            {
                // A single shared field is reassigned for every row. All calls wrap the same
                // RestAPI instance.
                _Wc = new WCObject(_Rest);
                Product wProd = GetProduto(Prod);

                // "S" marks a product that does not yet exist in the shop. Any other value is
                // treated as an update of the shop id held in ID_PRODUTO.
                if (Prod["NOVO"].ToString() == "S")
                    wProd = await _Wc.Product.Add(wProd);
                else
                    wProd = await _Wc.Product.Update(int.Parse(Prod["ID_PRODUTO"].ToString()), wProd);

                // Runs with the object the shop returned, so the id it assigned on creation is
                // what gets recorded.
                RegistraIntegracao(wProd, Prod);

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Recupera DataRow e cria objeto Woo
        /// </summary>
        /// <param name="Produto"></param>
        /// <returns></returns>
        private Product GetProduto(DataRow Produto)
        {
            try
            {
                // Parsing uses the current culture, so the weight and multiple columns must be
                // formatted to match it. Any parse failure is passed on to the caller.
                Product wProd = new Product()
                {
                    name = Produto["DESCRICAO"].ToString()
                    ,
                    sku = Produto["COD_EAN"].ToString()
                    ,
                    weight = decimal.Parse(Produto["PESO_BRT_UN_VDA"].ToString())
                    ,
                    categories = GetCategorias(int.Parse(Produto["COD_EMP"].ToString())
                    , int.Parse(Produto["COD_DIV"].ToString())
                    , Produto["LISTA_CATEGORIAS"].ToString()),
                    meta_data = GetMetaProd(_Params.COD_EMP, _Params.COD_DIV, decimal.Parse(Produto["MULT_UNID_ECOMM"].ToString()))
                };


                // Only new items are forced to unpublished and out of stock. Updates leave both
                // fields unset so the values already in the shop stay as they are.
                if (Produto["NOVO"].ToString() == "S")
                {
                    wProd.status = "pending";  // Não Publicado
                    wProd.stock_status = "outofstock";// Sem Estoque ( Independente de Qde em estoque)
                }
                    
                return wProd;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Recupera categorias para criação do produto no cadastro da API
        /// </summary>
        /// <param name="pCodEmp"></param>
        /// <param name="pCodDiv"></param>
        /// <param name="pCategorias"></param>
        /// <returns>List<ProductCategoryLine></returns>
        private List<ProductCategoryLine> GetCategorias(int pCodEmp, int pCodDiv, string pCategorias)
        {
            try
            {
                // The list is positional: the first entry is level 1, the second level 2, and so
                // on. For example "12,0,40" asks for id 12 at level 1, skips level 2, and asks for
                // id 40 at level 3.
                string[] Cat = pCategorias.Split(',');
                int nivel = 1;
                List<ProductCategoryLine> L = new List<ProductCategoryLine>();
                // A non-numeric entry throws, and the catch then returns an empty list, dropping
                // every category for the product.
                foreach (string i in Cat)
                {
//  Evita erro de processamento
if (int.Parse(i) > 0)
{
                    using (Conexao BD = new Conexao())
                    {
                        Comando CMD = new Comando(BD, "PRC_ECWOO_GETCATEGORIA_INTEGR_PRODUTO");

                        CMD.AddParametro("@PCOD_EMP", pCodEmp);
                        CMD.AddParametro("@PCOD_DIV", pCodDiv);
                        CMD.AddParametro("@PNIVEL", nivel);
                        CMD.AddParametro("@PID_NIVEL", int.Parse(i));

                        IDataReader C = (IDataReader)CMD.ExecutaStoredProc(ReturnType.DataReader);

                        while (C.Read())
                              L.Add(new ProductCategoryLine
                              {
                                  id = (int?)Converter.DataReaderToVar(C, "ID_CATEGORIA", DbType.Int32)
                                  ,
                                  name = (String)Converter.DataReaderToVar(C, "DESCRICAO", DbType.String)
                              });
                        }
                    }

                    // The level advances even when the entry is zero, which keeps each later id
                    // matched to its position.
                    nivel++;
                }

                return L;
            }
            catch (Exception e)
            {
                return new List<ProductCategoryLine>();
            }

        }

        /// <summary>
        /// Retorna lista de meta(Multiplo de Unidade)
        /// </summary>
        /// <param name="pCodEmp">Código da Empresa p Stored Procedure</param>
        /// <param name="pCodDiv">Código da Divisã p/stored Procedure</param>
        /// <param name="MultiploUnid">Decimal com valor do multiplo de embalagem</param>
        /// <returns>List<ProductMeta></returns>
        private List<ProductMeta> GetMetaProd(int pCodEmp, int pCodDiv, decimal MultiploUnid)
        {
            try
            {
                List<ProductMeta> wMeta = new List<ProductMeta>();

                // Zero or a negative multiple adds no meta entry, so the shop keeps no pack-size
                // rule for that item.
                if (MultiploUnid > 0)
                    wMeta.Add(new ProductMeta() { key = "group_of_quantity", value = MultiploUnid });

                return wMeta;
            }
            catch (Exception e)
            {
                return new List<ProductMeta>();
            }
        }

        /// <summary>
        /// Registra no controle de integração ECWOO_INTEGRACAO_PRODUTO
        /// </summary>
        /// <param name="Produto"></param>
        /// <param name="Prod"></param>
        public void RegistraIntegracao(Product Produto, DataRow Prod)
        {
            try
            {
                using (Conexao BD = new Conexao())
                {
                    Comando CMD = new Comando(BD, "PRC_ECWOO_CONTROLA_INTEGRACAO_PRODUTOS");
                    CMD.AddParametro("@PCOD_EMP", int.Parse(Prod["COD_EMP"].ToString()));
                    CMD.AddParametro("@PCOD_DIV", int.Parse(Prod["COD_DIV"].ToString()));
                    CMD.AddParametro("@PCOD_PROD", int.Parse(Prod["COD_PROD"].ToString()));
                    // If the shop returned no id, zero is recorded.
                    CMD.AddParametro("@PID_PRODUTO", Produto.id.GetValueOrDefault());
                    CMD.AddParametro("@PDESCRICAO", Prod["DESCRICAO"].ToString(), false, 100);
                    CMD.AddParametro("@PUNID_VDA", Prod["UNID_VDA"].ToString(), 5);
                    CMD.AddParametro("@PUNID_ECOMM", Prod["UNID_ECOMM"].ToString(), 5);
                    CMD.AddParametro("@PMULT_UNID_ECOMM", decimal.Parse(Prod["MULT_UNID_ECOMM"].ToString()));
                    CMD.AddParametro("@PCOD_EAN", Prod["COD_EAN"].ToString(), 25);
                    CMD.AddParametro("@PLISTA_CATEGORIAS", Prod["LISTA_CATEGORIAS"].ToString(), 60);
                    CMD.AddParametro("@PNOVO", Prod["NOVO"].ToString(), 1);
                    // The hash from the source row is stored with the result, so the procedure can
                    // tell later whether the product has changed.
                    CMD.AddParametro("@PHASHBYTE", Prod["HASHBYTE"], 255, System.Data.ParameterDirection.Input, System.Data.DbType.VarNumeric);
                    CMD.ExecutaStoredProc();
                }

            }
            catch (Exception e)
            {
                throw;
            }
        }
    }
}
