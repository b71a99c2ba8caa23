/*
 * Reads the same stock rows the stock update uses and sends each product's availability text to
 * the store, one call per row. A non-"ok" status or an exception is logged for that product and
 * the loop continues. Errors outside the loop are logged once and end the run.
 */
using System;
using System.Data;

using Integrador_TrayEComm.TrayECommWS;

using BrireZa.Sistema;

namespace Integrador_TrayEComm.WS
{
    /// <summary>
    /// Pushes each product's availability ("S"/"N", column DISPONIVEL of the stock rows) to the store.
    /// </summary>
    public class WSAtualizaProdutoDisponivel
    {
        public static void AtuDisponibilidadeProd(int ID_JOB, int COD_EMP, int COD_DIV, ECommConfig config)
        {
            try
            {
                DataSet ds = Produtos.GetEstoqDispEC(ID_JOB, COD_EMP, COD_DIV, config);

                if (ds.Tables.Count > 0)
                {
                    // An empty table logs an alert, while a missing table logs nothing.
                    if (ds.Tables[0].Rows.Count == 0)
                        WSLog.Gravar(ID_JOB, "Alerta : Não existem dados para atualização da disponibilidade dos produtos!", "A");

                    // One client serves every row, pointed at the configured host.
                    TrayWebServicewsdl client = new TrayWebServicewsdl();
                    client.Url = config.WS_HOST;

                    foreach (DataRow item in ds.Tables[0].Rows)
                    {
                        string CodProduto = item["ID_PRODUTO"].ToString();

                        try
                        {
                            // DISPONIVEL is sent as its text, unchanged, and the literal "N" fills
                            // cod_referencia. The ref CodProduto takes the id the service returns,
                            // which is what a failure message then shows.
                            if (client.fWSAtualizaProdutoDisponivel(config.ID_PROVEDOR, config.LOGIN_PROVEDOR, config.SENHA_PROVEDOR, "N", ref CodProduto, item["DISPONIVEL"].ToString()) != "ok")
                                WSLog.Gravar(ID_JOB, "Erro : Não foi possível atualizar a disponibilidade do produto " + CodProduto + ". Retorno do integrador não foi válido. Verifique junto ao seu provedor se o serviço está online. Função: fWSAtualizaProdutoDisponivel - Url: " + config.WS_HOST, "E");
                        }
                        catch (Exception ex)
                        {
                            WSLog.Gravar(ID_JOB, "Erro ao executar atualização da disponibilidade do produto " + CodProduto + ". Msg. Orig.: " + ex.Message, "E");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WSLog.Gravar(ID_JOB, "Erro: Erro na execução da atualização da disponibilidade dos produtos. Msg. Orig.: " + ex.Message, "E");
            }
        }
    }
}
