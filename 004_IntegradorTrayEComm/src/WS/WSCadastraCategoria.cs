/*
 * Sends back-office categories to the store's web service in two passes, using one client pointed
 * at config.WS_HOST. When PreparaIncCategSite returns true, the first pass creates levels 1 to 3
 * in order and saves each id the store returns. The second pass always runs and sends each parent
 * link that RetRelacCategEC returns. Each row's failure is logged through WSLog and the loop moves
 * on; a failure outside the rows is logged once and ends the run.
 */
using System;
using System.Data;

using Integrador_TrayEComm.TrayECommWS;

using BrireZa.Sistema;

namespace Integrador_TrayEComm.WS
{
    /// <summary>
    /// Creates in the store the back-office categories (levels 1 to 3) that still have no store id,
    /// then links each category the relationship procedure returns to its parent.
    /// </summary>
    public class WSCadastraCategoria
    {
        /// <summary>
        /// Creates one category (id "0" = new, under parent "0" = root) and stores the id the store returns by ref.
        /// </summary>
        private static void CadCategSite(int ID_JOB, int COD_EMP, int COD_DIV, ECommConfig config, TrayWebServicewsdl client, int NIVEL, DataRow item)
        {
            // Passed by ref, so after an "ok" reply it holds the id the store returned, and that
            // id is what AtualizaIDCategEC saves.
            string idCateg = "0";
            string nome = item["DESCRICAO"].ToString().Trim();

            try
            {
                // Only the exact reply "ok" counts as success; any other reply is logged and
                // nothing is saved. A non-numeric ID_NIVEL makes int.Parse throw, which the catch
                // below logs for this row only.
                if (client.fWSCadastraCategoria(config.ID_PROVEDOR, config.LOGIN_PROVEDOR, config.SENHA_PROVEDOR, ref idCateg, nome, "0") == "ok")
                    Categorias.AtualizaIDCategEC(COD_EMP, COD_DIV, NIVEL, int.Parse(item["ID_NIVEL"].ToString()), idCateg);
                else
                    WSLog.Gravar(ID_JOB, "Erro : Não foi possível cadastrar a categoria " + nome + ". Retorno do integrador não foi válido. Verifique junto ao seu provedor se o serviço está online. Função: fWSCadastraCategoria - Url: " + config.WS_HOST, "E");
            }
            catch (Exception ex)
            {
                WSLog.Gravar(ID_JOB, "Erro ao executar cadastro da categoria " + nome + ". Msg. Orig.: " + ex.Message, "E");
            }
        }

        /// <summary>
        /// Sends the parent of one category (CATEG_FILHO, CATEG_PAI, NIVEL_FILHO, ID_NIVEL_FILHO) and
        /// stores the link.
        /// </summary>
        private static void RelacCategPaiSite(int ID_JOB, int COD_EMP, int COD_DIV, ECommConfig config, TrayWebServicewsdl client, DataRow item)
        {
            string idCateg = item["CATEG_FILHO"].ToString();
            string idPai = item["CATEG_PAI"].ToString();

            try
            {
                // This is the same service call, here with an empty name and the parent id.
                // idCateg starts as the child's existing id, and whatever the call leaves in it is
                // saved together with idPai.
                if (client.fWSCadastraCategoria(config.ID_PROVEDOR, config.LOGIN_PROVEDOR, config.SENHA_PROVEDOR, ref idCateg, "", idPai) == "ok")
                    Categorias.AtualizaIDCategPaiEC(ID_JOB, COD_EMP, COD_DIV, int.Parse(item["NIVEL_FILHO"].ToString()), int.Parse(item["ID_NIVEL_FILHO"].ToString()), idCateg, idPai);
                else
                    WSLog.Gravar(ID_JOB, "Erro : Não foi possível relacionar a categoria " + idCateg + " à categoria pai " + idPai + ". Retorno do integrador não foi válido. Verifique junto ao seu provedor se o serviço está online. Função: fWSCadastraCategoria - Url: " + config.WS_HOST, "E");
            }
            catch (Exception ex)
            {
                WSLog.Gravar(ID_JOB, "Erro ao executar relacionamento da categoria " + idCateg + " à categoria pai " + idPai + ". Msg. Orig.: " + ex.Message, "E");
            }
        }

        public static void IntegraCategSite(int ID_JOB, int COD_EMP, int COD_DIV, ECommConfig config)
        {
            try
            {
                TrayWebServicewsdl client = new TrayWebServicewsdl();
                client.Url = config.WS_HOST;

                // Categories are created only when the store's are not pre-existing (the procedure
                // ran); parents' levels go first.
                if (Categorias.PreparaIncCategSite(COD_EMP, COD_DIV, config))
                {
                    // Levels go 1, 2, 3, so every row of a level is sent before any row of the
                    // next level.
                    for (int nivel = 1; nivel <= 3; nivel++)
                    {
                        DataSet dsCateg = Categorias.RetCategoriasEC(COD_EMP, COD_DIV, nivel);

                        // A DataSet with no tables is skipped, and only its first table is read.
                        if (dsCateg.Tables.Count > 0)
                            foreach (DataRow item in dsCateg.Tables[0].Rows)
                                CadCategSite(ID_JOB, COD_EMP, COD_DIV, config, client, nivel, item);
                    }
                }

                // This runs whether or not the creation pass ran.
                DataSet dsRelac = Categorias.RetRelacCategEC(COD_EMP, COD_DIV, config);

                if (dsRelac.Tables.Count > 0)
                    foreach (DataRow item in dsRelac.Tables[0].Rows)
                        RelacCategPaiSite(ID_JOB, COD_EMP, COD_DIV, config, client, item);
            }
            catch (Exception ex)
            {
                // This catches failures outside the per-row handlers, such as the Categorias
                // queries. Any levels or links not yet reached are not sent.
                WSLog.Gravar(ID_JOB, "Erro: Erro na execução da integração de categorias ao e-Commerce. Msg. Orig.: " + ex.Message, "E");
            }
        }
    }
}
