/*
 * Sends product rows to the store's web service as simple product registrations. CadProdutoSimples
 * fetches candidate rows through GetProdsCadSimplesEC and passes each row to IncAtuSiteTrayBaseUP.
 * That method chooses the SKU and decides whether the row is sent, builds three extra information
 * entries and calls fWSCadastraProdutoSimples. On an "ok" reply, the product is updated locally
 * with the SKU held after the call. Other replies and caught exceptions go to the job log and are
 * not rethrown.
 */
using System;
using Integrador_TrayEComm.TrayECommWS;

using System.Data;

namespace Integrador_TrayEComm.WS
{
    public class WSCadProdutoSimples
    {
        /// <summary>
        /// Reads the row by column position: 0 is the product code (parsed as int after a
        /// successful call), 1 is an existing SKU, and 2, 3 and 5 go straight to the service.
        /// Columns 4, 6 and 7 become the extra information texts, 9 and 11 are timestamps, and 10
        /// is a flag compared with "S".
        /// </summary>
        private static void IncAtuSiteTrayBaseUP(int ID_JOB, int COD_EMP, int COD_DIV, BrireZa.Sistema.ECommConfig config, DataRow item)
        {
            bool                              preenchidoOK = false, preExistOK = true;
            string                            sku = "";
            DateTime                          alteradoBD, alteradoEcomm;

            BrireZa.Servico.JobLog            log;

            InformacaoSimples[]               extraInfo;
            TrayWebServicewsdl                webService;
            string                            result;

            try
            {
                // Both timestamps are parsed for every row before any branch. If either fails, the
                // catch below logs an error and the row is not sent.
                alteradoBD = Convert.ToDateTime(item[9].ToString());
                alteradoEcomm = Convert.ToDateTime(item[11].ToString());

                // If the row's flag is not "S", PRE_EXISTENTE "S" takes the SKU from column 1 ("0"
                // when blank), and "N" takes the row's own code from column 0. A row flagged "S"
                // keeps column 1 untrimmed and is sent only when the column 9 time is later than
                // the column 11 time. Any other PRE_EXISTENTE value on an unflagged row means
                // nothing is sent and nothing is logged.
                if (config.PRE_EXISTENTE == "S" && item[10].ToString() != "S")
                {
                    if (item[1].ToString().Trim().Length > 0)
                        sku = item[1].ToString().Trim();
                    else
                        sku = "0";

                    preenchidoOK = true;
                }
                else if (config.PRE_EXISTENTE == "N" && item[10].ToString() != "S")
                {
                    sku = item[0].ToString().Trim();

                    preenchidoOK = true;
                }
                else if (item[10].ToString() == "S")
                {
                    sku = item[1].ToString();

                    // Equal timestamps count as unchanged, so the row is skipped and an alert is
                    // logged below.
                    if (alteradoBD > alteradoEcomm)
                    {
                        preenchidoOK = true;
                    }
                    else
                    {
                        preenchidoOK = false;
                        preExistOK = false;
                    }
                }
            }
            catch(Exception errorInfo)
            {
                log = new BrireZa.Servico.JobLog();
                
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Erro: Erro ao realizar os controles de preparação para integração do produto " + item[0].ToString() + ". Operação não realizada. Msg. Orig.: " + errorInfo.Message;
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = "0";
                log.TIPO = "E";
                log.Inserir();
            }

            if (preenchidoOK)
            {
                extraInfo = new InformacaoSimples[3];
                extraInfo[0] = new InformacaoSimples();
                extraInfo[0].TipoNome = "GARANTIA";
                extraInfo[0].Texto = item[4].ToString();

                extraInfo[1] = new InformacaoSimples();
                extraInfo[1].TipoNome = "ITENS INCLUSOS";
                extraInfo[1].Texto = item[6].ToString();

                extraInfo[2] = new InformacaoSimples();
                extraInfo[2].TipoNome = "DESCRICAO CURTA";
                extraInfo[2].Texto = item[7].ToString();

                webService = new TrayWebServicewsdl();
                webService.Url = config.WS_HOST;

                try
                {
                    // sku is passed by ref, so the local update uses whatever value it holds after
                    // the call.
                    result = webService.fWSCadastraProdutoSimples(config.ID_PROVEDOR, config.LOGIN_PROVEDOR, config.SENHA_PROVEDOR, ref sku,
                                                                  item[2].ToString().Trim(), item[3].ToString().Trim(),
                                                                  extraInfo, "", item[5].ToString().Trim(),
                                                                  "", "", "S");

                    // Only the exact string "ok" counts as success; any other reply is logged as
                    // an error that includes the service URL.
                    if (result == "ok")
                    {
                        BrireZa.Sistema.Produtos.UpdateProdutoEC(ID_JOB, COD_EMP, COD_DIV, config, int.Parse(item[0].ToString()), sku);
                    }
                    else
                    {
                        log = new BrireZa.Servico.JobLog();

                        log.ID_JOB = ID_JOB;
                        log.TEXTO_LOG = "Erro : Não foi possível atualizar/cadastrar o produto " + item[0].ToString() + ". Retorno do integrador não foi válido. Verifique junto ao seu provedor se o serviço está online. Função: fWSCadastraProdutoSimples - Url: " + config.WS_HOST;
                        log.TEMPO_DURACAO = "0";
                        log.ID_PDA = "0";
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
                catch (Exception errorInfo)
                {
                    log = new BrireZa.Servico.JobLog();

                    log.ID_JOB = ID_JOB;
                    log.TEXTO_LOG = "Erro ao executar cadastro/atualização do produto " + item[0].ToString() + ". Msg. Orig.: " + errorInfo.Message;
                    log.TEMPO_DURACAO = "0";
                    log.ID_PDA = "0";
                    log.TIPO = "E";
                    log.Inserir();
                }
            }
            else
            {
                preenchidoOK = false;

                // Only the timestamp case sets preExistOK to false, so only that case writes this
                // alert.
                if (!preExistOK)
                {
                    log = new BrireZa.Servico.JobLog();

                    log.ID_JOB = ID_JOB;
                    log.TEXTO_LOG = "Alerta : Não foi possível integrar o produto " + item[0].ToString() + ", pois ele não atende aos requisitos necessários ao processo.";
                    log.TEMPO_DURACAO = "0";
                    log.ID_PDA = "0";
                    log.TIPO = "A";
                    log.Inserir();
                }
            }
        }

        /// <summary>
        /// Logs an error when the query returns no table and an alert when the table has no rows.
        /// Any exception that reaches here, including one from a row, is logged and ends the run
        /// without being rethrown.
        /// </summary>
        public static void CadProdutoSimples(int ID_JOB, int COD_EMP, int COD_DIV, BrireZa.Sistema.ECommConfig config)
        {
            DataSet                               retSet;
            
            BrireZa.Servico.JobLog                log;

            try
            {
                retSet = BrireZa.Sistema.Produtos.GetProdsCadSimplesEC(ID_JOB, COD_EMP, COD_DIV, config);
                
                if (retSet.Tables.Count > 0)
                {
                    if (retSet.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow drow in retSet.Tables[0].Rows)
                        {
                            IncAtuSiteTrayBaseUP(ID_JOB, COD_EMP, COD_DIV, config, drow);
                        }
                    }
                    else
                    {
                        log = new BrireZa.Servico.JobLog();

                        log.ID_JOB = ID_JOB;
                        log.TEXTO_LOG = "Alerta : Não existe produto para ser atualizado/cadastrado junto ao e-Commerce!";
                        log.TEMPO_DURACAO = "0";
                        log.ID_PDA = "0";
                        log.TIPO = "A";
                        log.Inserir();
                    }
                }
                else
                {
                        log = new BrireZa.Servico.JobLog();

                        log.ID_JOB = ID_JOB;
                        log.TEXTO_LOG = "Erro : Não foi possível executar a pesquisa de produtos para integração e-Commerce!";
                        log.TEMPO_DURACAO = "0";
                        log.ID_PDA = "0";
                        log.TIPO = "E";
                        log.Inserir();
                }
            }
            catch(Exception errorInfo)
            {
                log = new BrireZa.Servico.JobLog();

                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Erro : Não foi possível executar a integração de produtos ao e-Commerce. Msg. Orig.: " + errorInfo.Message;
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = "0";
                log.TIPO = "E";
                log.Inserir();
            }
        }
    }
}
