/*
 * Records order states fetched from the shop through PRC_B2B_CONTROLA_INTEGRACAO_STATUSPED for the
 * company, branch and shop in _Parametros. RegistrarImportacao is the only override that does any
 * work; GetDados, GetEntidade and RegistrarIntegracao throw NotImplementedException, so any path
 * that reaches them fails.
 */
using CAD_MSSQL;
using System;
using System.Data;

namespace UpIntegracaoB2B
{
    class UpB2BPedidoStatus : UpB2BEntidade<UpApiPrestashop.UpPedidoStatus, Bukimedia.PrestaSharp.Entities.order_state>
    {
        public UpB2BPedidoStatus(UpB2B.ShopParams Parametros, UpApiPrestashop.UpPedidoStatuses Statuses) : base(Parametros, Statuses)
        {

        }

        protected override DataSet GetDados(Conexao DbConnection)
        {
            throw new NotImplementedException();
        }

        protected override UpApiPrestashop.UpPedidoStatus GetEntidade(DataRow Row)
        {
            throw new NotImplementedException();
        }

        protected override void RegistrarIntegracao(Conexao DbConnection, UpApiPrestashop.UpPedidoStatus Status, DataRow Row)
        {
            throw new NotImplementedException();
        }

        protected override void RegistrarImportacao(CAD_MSSQL.Conexao DbConnection, UpApiPrestashop.UpPedidoStatus Status)
        {
            try
            {

                Comando Cmd = new Comando(DbConnection, "PRC_B2B_CONTROLA_INTEGRACAO_STATUSPED");
                Cmd.AddParametro("@PCOD_EMP", _Parametros.CodEmpresa);
                Cmd.AddParametro("@PCOD_DIV", _Parametros.CodFilial);
                Cmd.AddParametro("@PID_LOJA", _Parametros.IdLoja);
                Cmd.AddParametro("@PID_STATUS", Status.Id);
                // Each integer flag goes through GetValueIntAsBoolChar and is sent with the length
                // argument 1.
                Cmd.AddParametro("@PPS_UNREMOVABLE", UpB2BHelpers.GetValueIntAsBoolChar(Status.Unremovable), 1);
                Cmd.AddParametro("@PPS_DELIVERY", UpB2BHelpers.GetValueIntAsBoolChar(Status.Delivery), 1);
                Cmd.AddParametro("@PPS_HIDDEN", UpB2BHelpers.GetValueIntAsBoolChar(Status.Hidden), 1);
                Cmd.AddParametro("@PPS_SENDEMAIL", UpB2BHelpers.GetValueIntAsBoolChar(Status.SendEmail), 1);
                Cmd.AddParametro("@PPS_INVOICE", UpB2BHelpers.GetValueIntAsBoolChar(Status.Invoice), 1);
                Cmd.AddParametro("@PPS_LOGABLE", UpB2BHelpers.GetValueIntAsBoolChar(Status.Logable), 1);
                Cmd.AddParametro("@PPS_SHIPPED", UpB2BHelpers.GetValueIntAsBoolChar(Status.Shipped), 1);
                Cmd.AddParametro("@PPS_PAID", UpB2BHelpers.GetValueIntAsBoolChar(Status.Paid), 1);
                Cmd.AddParametro("@PPS_DELETED", UpB2BHelpers.GetValueIntAsBoolChar(Status.Deleted), 1);
                Cmd.AddParametro("@PPS_MODULENAME", Status.ModuleName, false, 255);
                Cmd.AddParametro("@PPS_COLOR", Status.Color, false, 32);
                // Only the first entry of NameLang and of TemplateLang is sent; an empty
                // collection makes the indexer throw, and the catch rewraps that like any other
                // failure.
                Cmd.AddParametro("@PPS_NAME", Status.NameLang[0].Value, false, 200);
                Cmd.AddParametro("@PPS_TEMPLATE", Status.TemplateLang[0].Value, false, 255);
                // The token comes from the status entity, whereas prices send
                // _Parametros.ApiToken.
                Cmd.AddParametro("@PAPI_TOKEN", Status.ApiToken, false, 255);

                Cmd.ExecutaStoredProc();
            }
            catch (Exception x)
            {
                // Only the original message text is kept, behind the "Erro ao importar StatusPed"
                // prefix.
                throw new Exception("Erro ao importar StatusPed. Msg. Orig.: " + x.Message);
            }
        }
    }
}
