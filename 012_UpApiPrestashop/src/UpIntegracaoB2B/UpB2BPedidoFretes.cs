/*
 * Moves order shipping records between the local database and the shop in both directions.
 * GetDados asks a stored procedure for the shipments pending integration for one company, branch
 * and shop. GetEntidade maps such a row onto the matching UpPedidoFrete held in the base list.
 * RegistrarIntegracao logs a row, including its HASH_BYTE value, as integrated.
 * RegistrarImportacao goes the other way and stores a shipment read from the shop.
 */
using System;
using System.Data;
using UpApiPrestashop;
using Conexao = CAD_MSSQL.Conexao;
using Comando = CAD_MSSQL.Comando;
using static Bukimedia.PrestaSharp.Entities.order_carrier;
using static UpIntegracaoB2B.UpB2B;

namespace UpIntegracaoB2B
{
    /// <summary>
    /// Pairs UpPedidoFrete with the PrestaSharp order_carrier entity in the generic base.
    /// </summary>
    class UpB2BPedidoFretes : UpB2BEntidade<UpPedidoFrete, Bukimedia.PrestaSharp.Entities.order_carrier>
    {
        public UpB2BPedidoFretes(UpB2B.ShopParams Parametros, UpPedidoFretes PedidoFretes) : base(Parametros, PedidoFretes)
        {
        }

        #region Sobreescritas
        protected override DataSet GetDados(Conexao DbConnection)
        {
            DataSet Ds = new DataSet();
            // This procedure takes @PCOD_EMPRESA and @PCOD_FILIAL, while the registration
            // procedures below take @PCOD_EMP and @PCOD_DIV. Each name must match its own
            // procedure's declaration.
            Comando Command = new Comando(DbConnection, "PRC_B2B_PRESTASHOP_GET_PED_FRETE_PARA_INTEGRACAO");
            Command.AddParametro("@PCOD_EMPRESA", _Parametros.CodEmpresa);
            Command.AddParametro("@PCOD_FILIAL", _Parametros.CodFilial);
            Command.AddParametro("@PID_LOJA", _Parametros.IdLoja);

            Ds = (DataSet)Command.ExecutaStoredProc(CSB.ReturnType.DataSet);

            return Ds;
        }

        protected override UpPedidoFrete GetEntidade(DataRow Row)
        {
            UpPedidoFrete UpEntidade;

            // ID_FRETE chooses which existing entity in _ListaEntidade is updated. Only the four
            // fields below are overwritten; every other field keeps what the list already held.
            long IdFrete = UpB2BHelpers.GetValueAsLong(Row, "ID_FRETE");

            UpEntidade = _ListaEntidade.Get(IdFrete);

            UpEntidade.Weight = UpB2BHelpers.GetValueAsDecimal(Row, "PESO_BRUTO_FRETE");
            UpEntidade.Shipping_cost_tax_excl = UpB2BHelpers.GetValueAsDecimal(Row, "FRETE_TAXAS_EXCL");
            UpEntidade.Shipping_cost_tax_incl = UpB2BHelpers.GetValueAsDecimal(Row, "FRETE_TAXAS_INCL");
            UpEntidade.Tracking_number = UpB2BHelpers.GetValueAsString(Row, "RASTREAMENTO");

            return UpEntidade;
        }

        protected override void RegistrarIntegracao(Conexao DbConnection, UpPedidoFrete FretePed, DataRow Row)
        {
            // There is no try/catch here, unlike RegistrarImportacao, so failures reach the caller
            // with their own type and message.
            Comando Command = new Comando(DbConnection, "PRC_B2B_CONTROLA_INTEGRACAO_FRETE_PEDIDO");
            Command.AddParametro("@PCOD_EMP", _Parametros.CodEmpresa);
            Command.AddParametro("@PCOD_DIV", _Parametros.CodFilial);
            Command.AddParametro("@PID_LOJA", _Parametros.IdLoja);
            Command.AddParametro("@PID_FRETE", FretePed.Id);
            // The ids come from the row because GetEntidade copies none of them onto the entity.
            Command.AddParametro("@PID_PEDIDO", UpB2BHelpers.GetValueAsInt(Row, "ID_PEDIDO"));
            Command.AddParametro("@PID_TRANSPORTADORA", UpB2BHelpers.GetValueAsInt(Row, "ID_TRANSPORTADORA"));
            Command.AddParametro("@PID_PED_INVOICE", UpB2BHelpers.GetValueAsInt(Row, "ID_PED_INVOICE"));
            Command.AddParametro("@PPESO_BRUTO_FRETE", UpB2BHelpers.GetValueAsDecimal(Row, "PESO_BRUTO_FRETE"));
            Command.AddParametro("@PFRETE_TAXAS_EXCL", UpB2BHelpers.GetValueAsDecimal(Row, "FRETE_TAXAS_EXCL"));
            Command.AddParametro("@PFRETE_TAXAS_INCL", UpB2BHelpers.GetValueAsDecimal(Row, "FRETE_TAXAS_INCL"));
            Command.AddParametro("@PRASTREAMENTO", UpB2BHelpers.GetValueAsString(Row, "RASTREAMENTO"), 64);
            // HASH_BYTE is passed as the raw row value with DbType VarNumeric. If the column is
            // missing, the DataRow indexer throws ArgumentException.
            Command.AddParametro("@PHASHBYTE_INTEGRACAO", Row["HASH_BYTE"], 255, ParameterDirection.Input, DbType.VarNumeric);

            Command.ExecutaStoredProc();
        }

        protected override void RegistrarImportacao(Conexao DbConnection, UpPedidoFrete FretePed)
        {
            try
            {
                Comando Command = new Comando(DbConnection, "PRC_B2B_CONTROLA_IMPORTACAO_FRETE_PEDIDO");
                Command.AddParametro("@PCOD_EMP", _Parametros.CodEmpresa);
                Command.AddParametro("@PCOD_DIV", _Parametros.CodFilial);
                Command.AddParametro("@PID_LOJA", _Parametros.IdLoja);
                Command.AddParametro("@PID_FRETE", FretePed.Id);
                // The order, carrier and invoice ids reach int through text, so a non-integer or
                // out-of-range value throws and is reported as an import error.
                Command.AddParametro("@PID_PEDIDO", Int32.Parse(FretePed.Id_order.ToString()));
                Command.AddParametro("@PID_TRANSPORTADORA", Int32.Parse(FretePed.Id_carrier.ToString()));
                Command.AddParametro("@PID_PED_INVOICE", Int32.Parse(FretePed.Id_order_invoice.ToString()));
                Command.AddParametro("@PPESO_BRUTO_FRETE", FretePed.Weight);
                Command.AddParametro("@PFRETE_TAXAS_EXCL", FretePed.Shipping_cost_tax_excl);
                Command.AddParametro("@PFRETE_TAXAS_INCL", FretePed.Shipping_cost_tax_incl);
                // A null tracking number (order not dispatched yet) is sent as NULL, like an empty one.
                Command.AddParametro("@PRASTREAMENTO", FretePed.Tracking_number, 64);
                // Date_add is parsed from its text using the current culture's rules. A string in
                // another layout can throw FormatException or have its day and month read swapped.
                Command.AddParametro("@PDATA_CRIACAO", DateTime.Parse(FretePed.Date_add.ToString()));

                Command.ExecutaStoredProc();
            }
            catch (Exception ex)
            {
                // The rethrown exception keeps only the original message, not its type or stack
                // trace.
                throw new Exception("Erro ao importar Frete do Pedido. Msg. Orig.: " + ex.Message);
            }
        }
        #endregion
    }
}
