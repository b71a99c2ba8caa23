/*
 * Reads stock rows for one company, branch and store and updates the quantity on existing stock
 * objects. It writes each sync result directly into B2B_PRESTASHOP_INTEGRACAO_ESTOQUES with inline
 * SQL. The mapping always looks a record up by ID_ESTOQUE and never creates one. The registration
 * step still uses NOVO_NO_B2B to choose between inserting and updating the control row. Importing
 * stock is not supported.
 */
using System;
using System.Data;
using CAD_MSSQL;
using CSB;
using UpApiPrestashop;
using static UpIntegracaoB2B.UpB2B;
using Bukimedia.PrestaSharp.Entities;

namespace UpIntegracaoB2B
{
    internal class UpB2BEstoques : UpB2BEntidade<UpEstoque, stock_available>
    {
        public UpB2BEstoques(ShopParams Parametros, UpApiPrestashop.UpEstoques Estoques) : base(Parametros, Estoques)
        {

        }

        protected override System.Data.DataSet GetDados(Conexao DbConnection)
        {
            DataSet dados = new DataSet();
            Comando cmd = new Comando(DbConnection, "PRC_B2B_PRESTASHOP_GET_ESTOQUES_PARA_INTEGRACAO");
            cmd.AddParametro("@PCOD_EMPRESA", _Parametros.CodEmpresa);
            cmd.AddParametro("@PCOD_FILIAL", _Parametros.CodFilial);
            cmd.AddParametro("@PID_LOJA", _Parametros.IdLoja);

            dados = (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet);

            return dados;
        }

        protected override UpEstoque GetEntidade(DataRow Row)
        {
            UpEstoque estoque;

            // There is no new-record branch: every row must refer to an existing stock id, and
            // only Quantidade is changed.
            long idEstoque = UpB2BHelpers.GetValueAsLong(Row, "ID_ESTOQUE");

            estoque = _ListaEntidade.Get(idEstoque);

            estoque.Quantidade = UpB2BHelpers.GetValueAsInt(Row, "QUANTIDADE");
            
            return estoque;
        }

        protected override void RegistrarIntegracao(Conexao DbConnection, UpEstoque Estoque, DataRow Row)
        {
            // A new row gets an INSERT; any other row UPDATEs the control row matched on company,
            // branch, store and stock id, so an update with no matching row changes nothing.
            bool novoNoSite = UpB2BHelpers.GetValueAsBool(Row, "NOVO_NO_B2B");
            string SQLReg = "";
            if (novoNoSite)
            {
                // ULTIMA_INTEGRACAO is stamped with the database server's clock through GETDATE(),
                // not the client's.
                SQLReg = @"INSERT INTO B2B_PRESTASHOP_INTEGRACAO_ESTOQUES
                            (COD_EMP, COD_DIV, ID_LOJA, ID_ESTOQUE, ID_PRODUTO, ULTIMA_INTEGRACAO, HASHBYTE_INTEGRACAO)
                        VALUES
                            (@COD_EMP, @COD_DIV, @ID_LOJA, @ID_ESTOQUE, @ID_PRODUTO, GETDATE(), @HASHBYTE_INTEGRACAO)";
            } else
            {
                SQLReg = @"UPDATE B2B_PRESTASHOP_INTEGRACAO_ESTOQUES
                           SET ID_PRODUTO = @ID_PRODUTO
	                         , ULTIMA_INTEGRACAO = GETDATE()
	                         , HASHBYTE_INTEGRACAO = @HASHBYTE_INTEGRACAO
                         WHERE COD_EMP = @COD_EMP
                           AND COD_DIV = @COD_DIV
                           AND ID_LOJA = @ID_LOJA
                           AND ID_ESTOQUE = @ID_ESTOQUE";
            }
            Comando cmd = new Comando(DbConnection, SQLReg);
            cmd.AddParametro("@COD_EMP", _Parametros.CodEmpresa);
            cmd.AddParametro("@COD_DIV", _Parametros.CodFilial);
            cmd.AddParametro("@ID_LOJA", _Parametros.IdLoja);
            cmd.AddParametro("@ID_ESTOQUE", Estoque.Id);
            // ID_PRODUTO comes from the stock object, not from the row.
            cmd.AddParametro("@ID_PRODUTO", Estoque.IdProduto);
            cmd.AddParametro("@HASHBYTE_INTEGRACAO", Row["HASH_BYTE"], 255, ParameterDirection.Input, DbType.VarNumeric);
            // The command is plain SQL text, so it runs as a non-query rather than through
            // ExecutaStoredProc.
            cmd.ExecutaNonQuery();
        }

        protected override void RegistrarImportacao(Conexao DbConnection, UpEstoque Estoque)
        {
            // Stock import is not supported and throws NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
