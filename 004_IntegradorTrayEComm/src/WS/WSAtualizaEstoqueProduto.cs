/*
 * Reads the back office stock rows for the company and division, then calls the store's stock
 * update once per row with that row's product id and quantity. A bad status or an exception is
 * logged for that product, and the loop goes on with the next one. Failures outside the loop, such
 * as the read itself, are logged once under the job and end the run.
 */
using System;
using System.Data;

using Integrador_TrayEComm.TrayECommWS;

using BrireZa.Sistema;

namespace Integrador_TrayEComm.WS
{
    /// <summary>
    /// Pushes back-office stock to the store, one web service call per product row
    /// (ID_PRODUTO = store product id, QTD_ESTOQUE).
    /// </summary>
    public class WSAtualizaEstoqueProduto
    {
        public static void AtuEstoqProd(int ID_JOB, int COD_EMP, int COD_DIV, ECommConfig config)
        {
            try
            {
                DataSet ds = Produtos.GetEstoqDispEC(ID_JOB, COD_EMP, COD_DIV, config);

                // With no table nothing is logged. With an empty table only the alert is written,
                // and the loop below runs zero times.
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count == 0)
                        WSLog.Gravar(ID_JOB, "Alerta : Não existem dados para atualização de estoque dos produtos!", "A");

                    TrayWebServicewsdl client = new TrayWebServicewsdl();
                    client.Url = config.WS_HOST;

                    foreach (DataRow item in ds.Tables[0].Rows)
                    {
                        // CodProduto is passed by ref. After a call that returns, the error text
                        // therefore shows the id the service sent back.
                        string CodProduto = item["ID_PRODUTO"].ToString();

                        try
                        {
                            // Quantities go with a dot decimal separator, e.g. "12,5" becomes "12.5".
                            if (client.fWSAtualizaEstoqueProduto(config.ID_PROVEDOR, config.LOGIN_PROVEDOR, config.SENHA_PROVEDOR, "N", ref CodProduto, item["QTD_ESTOQUE"].ToString().Replace(",", ".")) != "ok")
                                WSLog.Gravar(ID_JOB, "Erro : Não foi possível atualizar o estoque do produto " + CodProduto + ". Retorno do integrador não foi válido. Verifique junto ao seu provedor se o serviço está online. Função: fWSAtualizaEstoqueProduto - Url: " + config.WS_HOST, "E");
                        }
                        catch (Exception ex)
                        {
                            // Catching per row means one failing product does not stop the others
                            // from being sent.
                            WSLog.Gravar(ID_JOB, "Erro ao executar atualização do estoque do produto " + CodProduto + ". Msg. Orig.: " + ex.Message, "E");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WSLog.Gravar(ID_JOB, "Erro: Erro na execução da atualização do estoque dos produtos. Msg. Orig.: " + ex.Message, "E");
            }
        }
    }
}
