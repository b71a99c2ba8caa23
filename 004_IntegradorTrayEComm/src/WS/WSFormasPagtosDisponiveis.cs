/*
 * Fetches the payment methods offered by the e-commerce web service and stores each one locally
 * through FormasPagto.InsertFrmPagtoEC for the given company and division. The client is built
 * from config.WS_HOST on each run. Any reply other than "ok", and any exception, is written to
 * JobLog with TIPO "E" instead of being thrown to the caller.
 */
using System;

using Integrador_TrayEComm.TrayECommWS;

using BrireZa.Servico;
using BrireZa.Sistema;
using BrireZa;

namespace Integrador_TrayEComm.WS
{
    public class WSFormasPagtosDisponiveis
    {
        public static void ConsWSFrmPagtoDisponiveis(int ID_JOB, int COD_EMP, int COD_DIV, BrireZa.Sistema.ECommConfig config)
        {
            try
            {
                TrayWebServicewsdl client = new TrayWebServicewsdl();
                client.Url = config.WS_HOST;

                FormaPagamento[] FormaPagto;

                string retorno = client.fWSFormasPagamentosDisponiveis(config.ID_PROVEDOR, config.LOGIN_PROVEDOR, config.SENHA_PROVEDOR, "", out FormaPagto);

                if (retorno.ToString() == "ok")
                {
                    // Methods are inserted one at a time. If int.Parse fails on an id, the loop
                    // stops and jumps to the catch below, and the methods already inserted stay
                    // stored.
                    foreach (FormaPagamento item in FormaPagto)
                    {
                        FormasPagto.InsertFrmPagtoEC(ID_JOB, COD_EMP, COD_DIV, int.Parse(item.id_forma_pagamento), item.nome_forma_pagamento.ToString());
                    }
                }
                else
                {
                    JobLog objlog = new JobLog();
                    objlog.ID_JOB = ID_JOB;
                    objlog.TEXTO_LOG = "Erro : Não foi possível consultar as formas de pagamento disponíveis. Retorno do integrador não foi válido. Verifique junto ao seu provedor se o serviço está online. Função: fWSFormasPagamentosDisponiveis - Url: " + config.WS_HOST;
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
                objlog.TEXTO_LOG = "Erro: Erro ao executar Consulta de formas de pagamento disponíveis. Msg. Orig.: " + ex.Message;
                objlog.TEMPO_DURACAO = "0";
                objlog.ID_PDA = "0";
                objlog.TIPO = "E";
                objlog.Inserir();
            }
        }
    }
}
