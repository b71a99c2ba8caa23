/*
 * Sends order invoice data to the store's web service and records the invoice ID the service
 * returns. ConsExportNFPed runs PRC_ECTRAY_GETDADOSNFE for the company and division and passes
 * each row to ExecExportNFPed. That method sends five named fields through
 * fWSCadastraNotaFiscalPedido. Only an "ok" reply leads to ExecAtuIDNFEcomm, which stores the
 * returned ID through PRC_ECTRAY_UPDATE_IDNOTAFISCAL. Each level logs its own failures and does
 * not rethrow.
 */
using System;

using Integrador_TrayEComm.TrayECommWS;
using System.Data;

namespace Integrador_TrayEComm.WS
{
    public class WSCadastraNotaFiscalPedido
    {
        /// <summary>
        /// The update is keyed by the row's own COD_DIV, COD_PED and ID_PEDIDO, each parsed as int.
        /// A value that does not parse is caught and logged like a database failure, and the using
        /// block disposes the connection either way.
        /// </summary>
        private static void ExecAtuIDNFEcomm(int ID_JOB, int COD_EMP, BrireZa.Sistema.ECommConfig config, string ID_NOTA_FISCAL, DataRow linhaNF)
        {
            try
            {
                using (CAD_MSSQL.Conexao conexao = new CAD_MSSQL.Conexao())
                {
                    CAD_MSSQL.Comando comando = new CAD_MSSQL.Comando(conexao, "PRC_ECTRAY_UPDATE_IDNOTAFISCAL");

                    comando.AddParametro("@PCOD_EMP", COD_EMP);
                    comando.AddParametro("@PCOD_DIV", int.Parse(linhaNF["COD_DIV"].ToString()));
                    comando.AddParametro("@PCOD_PED", int.Parse(linhaNF["COD_PED"].ToString()));
                    comando.AddParametro("@PID_PEDIDO", int.Parse(linhaNF["ID_PEDIDO"].ToString()));
                    comando.AddParametro("@PID_NF_ECOMM", ID_NOTA_FISCAL, 100);

                    comando.ExecutaStoredProc();
                }
            }
            catch(Exception errorInfo) 
            {
                BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();

                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Erro : Erro na execução da atualização de dados de NFe. Msg. Orig.: " + errorInfo.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = "0";
                log.TIPO = "E";
                log.Inserir();
            }
        }

        private static void ExecExportNFPed(int ID_JOB, int COD_EMP, BrireZa.Sistema.ECommConfig config, DataRow linhaNF)
        {
            TrayWebServicewsdl    webService;
            DadosNotaFiscal[]     dadosNF;
            string                retornoFuncao, idNotaFiscalLoja;

            BrireZa.Servico.JobLog log;
            
            try
            {
                webService          = new TrayECommWS.TrayWebServicewsdl();
                webService.Url      = config.WS_HOST;

                dadosNF = new DadosNotaFiscal[5];
                dadosNF[0] = new DadosNotaFiscal();
                dadosNF[0].campo = "data_emissao";
                // The first ten characters of DATA_EMISSAO are read as dd/MM/yyyy and rearranged
                // into yyyyMMdd: positions 6 to 9, then 3 to 4, then 0 to 1. If the column is a
                // DateTime, its text follows the current culture, so this depends on that culture
                // producing that layout.
                dadosNF[0].valor = linhaNF["DATA_EMISSAO"].ToString().Substring(0, 10).Trim().Substring(6, 4) + linhaNF["DATA_EMISSAO"].ToString().Substring(0, 10).Trim().Substring(3, 2) + linhaNF["DATA_EMISSAO"].ToString().Substring(0, 10).Trim().Substring(0, 2);

                dadosNF[1] = new DadosNotaFiscal();
                dadosNF[1].campo = "numero_nota";
                dadosNF[1].valor = linhaNF["NUMERO_NOTA"].ToString().Trim();

                dadosNF[2] = new DadosNotaFiscal();
                dadosNF[2].campo = "serie_nota";
                dadosNF[2].valor = linhaNF["SERIE_NOTA"].ToString().Trim();

                dadosNF[3] = new DadosNotaFiscal();
                dadosNF[3].campo = "valor_nota";
                // A decimal comma becomes a dot; for example, "150,75" is sent as "150.75".
                dadosNF[3].valor = linhaNF["VALOR_NOTA"].ToString().Trim().Replace(",", ".");

                dadosNF[4] = new DadosNotaFiscal();
                dadosNF[4].campo = "chave_nota";
                dadosNF[4].valor = linhaNF["CHAVE_NOTA"].ToString().Trim();

                // idNotaFiscalLoja is the out value from the service. It is only used as the store
                // invoice ID when the result is "ok".
                retornoFuncao = webService.fWSCadastraNotaFiscalPedido(config.ID_PROVEDOR, config.LOGIN_PROVEDOR, config.SENHA_PROVEDOR, linhaNF["ID_PEDIDO"].ToString(), dadosNF, out idNotaFiscalLoja);

                // Any reply other than "ok" is logged as an alert, not an error, and the update
                // procedure is not run.
                if (retornoFuncao == "ok")
                {
                    ExecAtuIDNFEcomm(ID_JOB, COD_EMP, config, idNotaFiscalLoja, linhaNF);
                }
                else
                {
                    log = new BrireZa.Servico.JobLog();

                    log.ID_JOB = ID_JOB;
                    log.TEXTO_LOG = "Alerta: Não foi possível atualizar os dados de NFe ao pedido " + linhaNF["ID_PEDIDO"].ToString() + ". Retorno do integrador não foi válido. Verifique junto ao seu provedor se o serviço está online. Função: fWSCadastraNotaFiscalPedido - Url: " + config.WS_HOST;
                    log.TEMPO_DURACAO = "0";
                    log.ID_PDA = "0";
                    log.TIPO = "A";
                    log.Inserir();
                }


            }
            catch (Exception errorInfo)
            {
                log = new BrireZa.Servico.JobLog();

                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Erro : Erro ao executar atualização de dados de NFe. Msg. Orig.: " + errorInfo.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = "0";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        
        /// <summary>
        /// A result with no tables makes Tables[0] throw, and the catch below logs that as an
        /// error.
        /// </summary>
        public static  void ConsExportNFPed(int ID_JOB, int COD_EMP, int COD_DIV, BrireZa.Sistema.ECommConfig config)
        {
            CAD_MSSQL.Conexao         conexao;
            CAD_MSSQL.Comando         comando;

            DataSet                   retSet;

            BrireZa.Servico.JobLog    log;

            try
            {
                using (conexao = new CAD_MSSQL.Conexao())
                {
                    comando = new CAD_MSSQL.Comando(conexao, "PRC_ECTRAY_GETDADOSNFE");
                    comando.AddParametro("@PCOD_EMP", COD_EMP);
                    comando.AddParametro("@PCOD_DIV", COD_DIV);

                    retSet = (DataSet)comando.ExecutaStoredProc(CSB.ReturnType.DataSet);

                    if (retSet.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow drow in retSet.Tables[0].Rows)
                        {
                            // Exceptions from building the fields and calling the service are
                            // logged inside ExecExportNFPed, so those failures do not stop the
                            // loop.
                            ExecExportNFPed(ID_JOB, COD_EMP, config, drow);
                        }
                    }
                    else
                    {
                        log = new BrireZa.Servico.JobLog();

                        log.ID_JOB = ID_JOB;
                        log.TEXTO_LOG = "Alerta: Não existem notas para atualização junto ao provedor de e-Commerce!";
                        log.TEMPO_DURACAO = "0";
                        log.ID_PDA = "0";
                        log.TIPO = "A";
                        log.Inserir();
                    }
                }
            }
            catch(Exception errorInfo) 
            {
                log = new BrireZa.Servico.JobLog();

                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Erro : Erro durante a execução da exportação de Dados de NFe ao e-Commerce. Msg. Orig.: " + errorInfo.Message.ToString() ;
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = "0";
                log.TIPO = "E";
                log.Inserir();
            }
        }
    }
}
