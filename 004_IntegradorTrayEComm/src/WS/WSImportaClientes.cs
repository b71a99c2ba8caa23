/*
 * Lists the staged orders whose clients still need importing and looks each client up on the store
 * by id. The first returned record, with punctuation removed from a few fields, goes to the back
 * office write. Each row is handled on its own: a missing answer or any exception is logged with
 * the client id, and the next row goes on.
 */
using System;
using System.Data;

using Integrador_TrayEComm.TrayECommWS;

using BrireZa.Sistema;
using CAD_MSSQL;

namespace Integrador_TrayEComm.WS
{
    /// <summary>
    /// Fetches from the store the clients of the staged orders still pending (ID_CLIENTE,
    /// ID_PEDIDO) and writes them to the back office, inserting new clients and updating known ones.
    /// </summary>
    public class WSImportaClientes
    {
        private static void ImportaClienteSite(int ID_JOB, int COD_EMP, int COD_DIV, ECommConfig config, TrayWebServicewsdl client, DataRow item)
        {
            string idCliente = item["ID_CLIENTE"].ToString();

            try
            {
                Cliente[] retCliente = client.fWSImportaClientePorId(config.ID_PROVEDOR, config.LOGIN_PROVEDOR, config.SENHA_PROVEDOR, idCliente);

                // A null or empty answer is logged and the row is skipped without touching the
                // back office.
                if (retCliente == null || retCliente.Length == 0)
                {
                    WSLog.Gravar(ID_JOB, "Erro : Cliente " + idCliente + " não obteve retorno do e-Commerce. Verifique junto ao seu provedor se o serviço está online. Função: fWSImportaClientePorId - Url: " + config.WS_HOST, "E");
                    return;
                }

                // Only the first record is used, and any further ones are ignored.
                Cliente cli = retCliente[0];
                int codCli;

                // A known client (COD_CLI_INTEGRACAO = store id) is updated, a new one inserted.
                using (Conexao con = new Conexao())
                    codCli = Clientes.GetCodCliPorCodCliInteg(con, ID_JOB, COD_EMP, COD_DIV, idCliente);

                // Punctuation is stripped from the document number and postal code, so
                // "123.456.789-01" becomes "12345678901" and "01234-567" becomes "01234567". A
                // null value is sent as "". The city and price list come from config, not from the
                // store. A non-numeric ID_PEDIDO or ID_CLIENTE makes int.Parse throw, which the
                // catch below logs.
                Clientes.ExecClienteIntegECxUP(ID_JOB, codCli, COD_EMP, COD_DIV, int.Parse(item["ID_PEDIDO"].ToString()), int.Parse(idCliente),
                    cli.tipo_pessoa, cli.cliente, (cli.cnpj_cpf ?? "").Replace(".", "").Replace("/", "").Replace("-", ""), cli.ie_rg,
                    cli.data_nasc, cli.data_cadastro, cli.email, cli.observacao, cli.logradouro, cli.numero, cli.bairro, cli.complemento,
                    (cli.cep ?? "").Replace("-", ""), config.COD_CID_PDR, cli.uf, cli.telefone, cli.fax, cli.celular, cli.sexo, config.COD_LSTPRC_PDR);
            }
            catch (Exception ex)
            {
                WSLog.Gravar(ID_JOB, "Erro : Erro ao importar dados do cliente " + idCliente + " do e-Commerce. Msg. Orig.: " + ex.Message, "E");
            }
        }

        public static void ImportaClientes(int ID_JOB, int COD_EMP, int COD_DIV, ECommConfig config)
        {
            try
            {
                // A null DataSet is allowed here and is treated like an empty one.
                DataSet ds = Clientes.GetDadosClientesPreIntEC(ID_JOB, COD_EMP, COD_DIV);

                // Having no pending client is the usual case and is not logged.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    TrayWebServicewsdl client = new TrayWebServicewsdl();
                    client.Url = config.WS_HOST;

                    foreach (DataRow item in ds.Tables[0].Rows)
                        ImportaClienteSite(ID_JOB, COD_EMP, COD_DIV, config, client, item);
                }
            }
            catch (Exception ex)
            {
                WSLog.Gravar(ID_JOB, "Erro: Erro na execução da importação de clientes e-commerce. Msg. Orig.: " + ex.Message, "E");
            }
        }
    }
}
