/*
 * Pushes product prices from the local price list to the e-commerce web service, with one call per
 * row. AtuPrecoProdutos loads the rows through ListaPreco.GetPrecosProdutoEC and passes each one
 * to AtuPrecoProdSite. AtuPrecoProdSite builds its own client from config.WS_HOST and sends the
 * update. Failures are written to JobLog with TIPO "E" and swallowed, so the job keeps running. A
 * table with no rows is logged as an alert with TIPO "A".
 */
using System;
using System.Data;

using Integrador_TrayEComm.TrayECommWS;

using BrireZa.Servico;
using BrireZa.Sistema;
using BrireZa;


namespace Integrador_TrayEComm.WS
{
    public class WSAtualizaPrecoProduto
    {
        /// <summary>
        /// Errors for a single row are caught here, so one bad product does not stop
        /// AtuPrecoProdutos from sending the rest. Columns are read by position: 1 as the product
        /// code, 4 as the price and 5 as the promotional price.
        /// </summary>
        private static void AtuPrecoProdSite(int ID_JOB, int COD_EMP, int COD_DIV, BrireZa.Sistema.ECommConfig config, DataRow item)
        {
            TrayWebServicewsdl client = new TrayWebServicewsdl();
            client.Url = config.WS_HOST;

            string retorno;

            string CodProduto = item[1].ToString();
            string PrecoPromocao;
            
            // Decimal commas become points before sending. A promotional value of "0,00" becomes
            // "0.00" and is sent as an empty string, while "12,50" is sent as "12.50". A zero
            // written any other way, such as "0", is sent as it is.
            if (item[5].ToString().Replace(",", ".") == "0.00")
                PrecoPromocao = "";
            else
                PrecoPromocao = item[5].ToString().Replace(",", ".");

            try
            {
                // CodProduto is passed by ref, so the logs below show whatever value the call left
                // in it. Only the reply "no" is logged; any other reply counts as done.
                retorno = client.fWSAtualizaPrecoProduto(config.ID_PROVEDOR, config.LOGIN_PROVEDOR, config.SENHA_PROVEDOR, "N", ref CodProduto, item[4].ToString().Replace(",", "."), PrecoPromocao, "", "");

                if (retorno == "no")
                {
                    JobLog objlog = new JobLog();
                    objlog.ID_JOB = ID_JOB;
                    objlog.TEXTO_LOG = "Erro : Não foi possível atualizar o preço do produto " + CodProduto + ". Retorno do integrador não foi válido. Verifique junto ao seu provedor se o serviço está online. Função: fWSAtualizaPrecoProduto - Url: " + config.WS_HOST;
                    objlog.TEMPO_DURACAO = "0";
                    objlog.ID_PDA = "0";
                    objlog.TIPO = "E";
                    objlog.Inserir();
                }
            }
            catch (Exception ex)
            {
                JobLog objlog = new JobLog();
                objlog.ID_JOB = ID_JOB;
                objlog.TEXTO_LOG = "Erro ao executar atualização do preço do produto " + CodProduto + ". Msg. Orig.: " + ex.Message;
                objlog.TEMPO_DURACAO = "0";
                objlog.ID_PDA = "0";
                objlog.TIPO = "E";
                objlog.Inserir();
            }
        }

        public static void AtuPrecoProdutos(int ID_JOB, int COD_EMP, int COD_DIV, BrireZa.Sistema.ECommConfig config)
        {
            try
            {
                DataSet ds = ListaPreco.GetPrecosProdutoEC(ID_JOB, COD_EMP, COD_DIV, config);

                // When the DataSet has no tables, nothing is logged at all; only a first table
                // with zero rows gives the alert.
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow item in ds.Tables[0].Rows)
                        {
                            AtuPrecoProdSite(ID_JOB, COD_EMP, COD_DIV, config, item);
                        }
                    }
                    else
                    {
                        JobLog objlog = new JobLog();
                        objlog.ID_JOB = ID_JOB;
                        objlog.TEXTO_LOG = "Alerta : Não existem dados para atualização de preço dos produtos!";
                        objlog.TEMPO_DURACAO = "0";
                        objlog.ID_PDA = "0";
                        objlog.TIPO = "A";
                        objlog.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                JobLog objlog = new JobLog();
                objlog.ID_JOB = ID_JOB;
                objlog.TEXTO_LOG = "Erro: Erro na execução da atualização do preço dos produtos. Msg. Orig.: " + ex.Message.ToString();
                objlog.TEMPO_DURACAO = "0";
                objlog.ID_PDA = "0";
                objlog.TIPO = "E";
                objlog.Inserir();
            }
        }
    }
}
