/*
 * Copies one order line read from the shop into the local database through a single call to a
 * stored procedure with 45 parameters. The parameters are keyed by company, branch and shop from
 * _Parametros, then by order and line ids. RegistrarImportacao runs on a Conexao that it opens and
 * disposes itself, not on the DbConnection argument, so the write does not share the caller's
 * connection. Conversion or database failures are rethrown as a plain Exception that keeps only
 * the original message.
 */
using System;
using System.Data;
using UpApiPrestashop;
using Bukimedia.PrestaSharp.Entities.AuxEntities;
using Conexao = CAD_MSSQL.Conexao;
using Comando = CAD_MSSQL.Comando;
using static Bukimedia.PrestaSharp.Entities.order_detail;
using static UpIntegracaoB2B.UpB2B;

namespace UpIntegracaoB2B
{
    /// <summary>
    /// Ties UpPedidoDetalhe to the PrestaSharp order_detail entity in the generic base, with the
    /// order lines list passed through the constructor.
    /// </summary>
    class UpB2BPedidoDetalhes : UpB2BEntidade<UpPedidoDetalhe, Bukimedia.PrestaSharp.Entities.order_detail>
    {
        public UpB2BPedidoDetalhes(UpB2B.ShopParams Parametros, UpPedidoDetalhes Detalhes) : base(Parametros, Detalhes)
        {
        }

        #region Sobreescritas
        protected override DataSet GetDados(Conexao DbConnection)
        {
            throw new NotImplementedException();
        }

        protected override UpPedidoDetalhe GetEntidade(DataRow Row)
        {
            throw new NotImplementedException();
        }

        protected override void RegistrarIntegracao(Conexao DbConnection, UpPedidoDetalhe Detalhe, DataRow Row)
        {
            throw new NotImplementedException();
        }

        protected override void RegistrarImportacao(Conexao DbConnection, UpPedidoDetalhe Detalhe)
        {
            try
            {
                // A fresh connection is used for each order line. The using block disposes it
                // after the procedure has run or has thrown.
                using (Conexao Conn = new Conexao())
                {
                    Comando Command = new Comando(Conn, "PRC_B2B_CONTROLA_INTEGRACAO_PED_DETALHE");
                    Command.AddParametro("@PCOD_EMP", _Parametros.CodEmpresa);
                    Command.AddParametro("@PCOD_DIV", _Parametros.CodFilial);
                    Command.AddParametro("@PID_LOJA", _Parametros.IdLoja);
                    // Ids reach int through their text form. The same pattern for the product,
                    // product attribute, NF order and warehouse ids throws on non-integer text or
                    // on values beyond Int32 range. The outer catch then reports the failure as an
                    // import error.
                    Command.AddParametro("@PID_PEDIDO", Int32.Parse(Detalhe.IdPedido.ToString()));
                    Command.AddParametro("@PID_PEDIDO_DETALHE", Detalhe.Id);
                    Command.AddParametro("@PID_PRODUTO", Int32.Parse(Detalhe.IdProduto.ToString()));
                    Command.AddParametro("@PNOME_PRODUTO", Detalhe.NomeProduto, false, 255);
                    Command.AddParametro("@PQTD_PRODUTO", Detalhe.QtdProduto);
                    Command.AddParametro("@PPRECO_PRODUTO", Detalhe.PrecoProduto);
                    Command.AddParametro("@PEAN13_PRODUTO", Detalhe.Ean13Produto, false, 13);
                    Command.AddParametro("@PREFERENCIA_PRODUTO", Detalhe.ReferenciaProduto, false, 32);
                    // The total and unit prices, each with and without taxes, are bound as four
                    // separate values. None is derived from another here, so each must already be
                    // filled on the entity.
                    Command.AddParametro("@PPRECOTOTAL_IMPOSTOSINCL", Detalhe.PrecoTotalImpIncl);
                    Command.AddParametro("@PPRECOTOTAL_IMPOSTOSEXCL", Detalhe.PrecoTotalImpExcl);
                    Command.AddParametro("@PPRECOUNIT_IMPOSTOSINCL", Detalhe.PrecoUnitImpIncl);
                    Command.AddParametro("@PPRECOUNIT_IMPOSTOSEXCL", Detalhe.PrecoUnitImpExcl);
                    Command.AddParametro("@PPRECO_PRODUTO_ORIGINAL", Detalhe.PrecoProdutoOriginal);
                    Command.AddParametro("@PID_ATRIBUTO_PRODUTO", Int32.Parse(Detalhe.IdAtributoProduto.ToString()));
                    Command.AddParametro("@PQTD_PROD_REINJETADA", Detalhe.QtdProdReinjetada);
                    Command.AddParametro("@PGRUPO_DESCONTO", Detalhe.GrupoDesconto);
                    Command.AddParametro("@PDESCONTO_QTD_APLICADO", Detalhe.DescontoQtdAplicado);
                    Command.AddParametro("@PHASH_DOWNLOAD", Detalhe.HashDownload, false, 255);
                    // The deadline text goes through the helper before binding, so the procedure
                    // receives the helper's result rather than the raw string.
                    Command.AddParametro("@PDOWNLOAD_DEADLINE", UpB2BHelpers.ConvertStringDateToDate(Detalhe.DownloadDeadline), false, 20);
                    Command.AddParametro("@PIDORDER_NF", Int32.Parse(Detalhe.IdOrderNF.ToString()));
                    Command.AddParametro("@PID_WAREHOUSE", Int32.Parse(Detalhe.IdWarehouse.ToString()));
                    Command.AddParametro("@PQTDPROD_EMESTOQUE", Detalhe.QtdProdEmEstoque);
                    Command.AddParametro("@PQTDPRODUTO_RETORNADA", Detalhe.QtdProdutoRetornada);
                    Command.AddParametro("@PQTDPRODUTO_DEVOLVIDA", Detalhe.QtdProdutoDevolvida);
                    Command.AddParametro("@PDESCONTO_PERCENTUAL", Detalhe.DescontoPercentual);
                    Command.AddParametro("@PDESCONTO_MONTANTE", Detalhe.DescontoMontante);
                    // Like the prices above, the discount amounts with and without taxes are
                    // passed as given. Nothing here checks that they agree with the percentage
                    // discount.
                    Command.AddParametro("@PDESCONTO_MONTANTE_IMPOSTOSINCL", Detalhe.DescontoMontanteImpostosIncl);
                    Command.AddParametro("@PDESCONTO_MONTANTE_IMPOSTOSEXCL", Detalhe.DescontoMontanteImpostosExcl);
                    Command.AddParametro("@PQTDPRODUTO_DESCONTO", Detalhe.QtdProdutoDesconto);
                    Command.AddParametro("@PPRODUTO_UPC", Detalhe.ProdutoUPC, false, 12);
                    Command.AddParametro("@PREFERENCIA_PRODUTO_FORNECEDOR", Detalhe.ReferenciaProdutoFornecedor, false, 32);
                    Command.AddParametro("@PPESO_PRODUTO", Detalhe.PesoProduto);
                    Command.AddParametro("@PMETODO_CALCIMPOSTOS", Detalhe.MetodoCalcImpostos);
                    Command.AddParametro("@PIDREGRA_IMPOSTOSGRUPO", Detalhe.IdRegraImpostosGrupo);
                    Command.AddParametro("@PECO_TAXA", Detalhe.EcoTaxa);
                    Command.AddParametro("@PECO_TAXA_ALIQ", Detalhe.EcoTaxaAliq);
                    Command.AddParametro("@PDOWNLOAD_NB", Detalhe.DownloadNB);
                    Command.AddParametro("@PTOTAL_FRETE_IMPOSTOSEXCL", Detalhe.TotalFreteImpExcl);
                    Command.AddParametro("@PTOTAL_FRETE_IMPOSTOSINCL", Detalhe.TotalFreteImpIncl);
                    Command.AddParametro("@PPRECO_COMPRA_FORNECEDOR", Detalhe.PrecoCompraFornecedor);
                    Command.AddParametro("@PPRECO_ORIGINAL_ATACADO", Detalhe.PrecoOriginalAtacado);
                    Command.AddParametro("@PAPI_TOKEN", Detalhe.ApiToken, false, 255);

                    // No result is read, so only an exception signals that the line was not
                    // recorded.
                    Command.ExecutaStoredProc();
                }
            }
            catch (Exception ex)
            {
                // Only the message text of the original failure is kept in the rethrown exception.
                throw new Exception("Erro ao importar Pedido Detalhe. Msg. Orig.: " + ex.Message);
            }
        }
        #endregion
    }
}
