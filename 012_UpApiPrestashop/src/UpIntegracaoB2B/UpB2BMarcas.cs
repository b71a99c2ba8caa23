/*
 * Sends ERP brands to PrestaShop as manufacturers and records each send in
 * B2B_PRESTASHOP_INTEGRACAO_MARCAS. The base driver calls GetDados once, then calls GetEntidade
 * and RegistrarIntegracao for each row inside a row transaction. Unlike categories, no cache is
 * kept between rows.
 */
using System;
using System.Data;
using Bukimedia.PrestaSharp.Entities;
using CAD_MSSQL;
using CSB;
using UpApiPrestashop;

namespace UpIntegracaoB2B
{
    class UpB2BMarcas : UpB2BEntidade<UpMarca, manufacturer>
    {
        public UpB2BMarcas(UpB2B.ShopParams Parametros, UpMarcas Marcas)
            : base(Parametros, Marcas)
        {
        }

        protected override DataSet GetDados(Conexao DbConnection)
        {
            DataSet Ret = new DataSet();

            Comando cmd = new Comando(DbConnection, "PRC_B2B_PRESTASHOP_GET_MARCAS_PARA_INTEGRACAO");
            cmd.AddParametro("@PCOD_EMPRESA", _Parametros.CodEmpresa);
            cmd.AddParametro("@PCOD_FILIAL", _Parametros.CodFilial);
            cmd.AddParametro("@PID_LOJA", _Parametros.IdLoja);

            Ret = (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet);

            return Ret;
        }

        /// <summary>
        /// NOVO_NO_B2B = "S" takes a fresh entity; otherwise the list is asked for ID_MARCA, which
        /// reads as 0 when null. The name and active flag are always overwritten from the row.
        /// </summary>
        protected override UpMarca GetEntidade(DataRow Row)
        {
            UpMarca Ret;

            bool _NovoNoB2B = UpB2BHelpers.GetValueAsBool(Row, "NOVO_NO_B2B");
            long _IdMarca = UpB2BHelpers.GetValueAsLong(Row, "ID_MARCA");

            if (_NovoNoB2B)
            {
                Ret = _ListaEntidade.GetNew();
            }
            else
            {
                Ret = _ListaEntidade.Get(_IdMarca);
            }

            Ret.Nome = UpB2BHelpers.GetValueAsString(Row, "NOME");
            Ret.Ativo = UpB2BHelpers.GetValueAsBool(Row, "ATIVO_NO_B2B");

            return Ret;
        }
        /// <summary>
        /// New rows insert a record keyed by company, branch, shop and COD_MARCA; other rows update
        /// that record. The stored active flag is the row's ATIVO_NO_B2B text, not the entity's
        /// Ativo. ID_MARCA is the entity Id after the write, so a new brand records the id it
        /// received.
        /// </summary>
        protected override void RegistrarIntegracao(Conexao DbConnection, UpMarca Marca, DataRow Row)
        {
            bool _NovoNoB2B = UpB2BHelpers.GetValueAsBool(Row, "NOVO_NO_B2B");
            string _Sql;

            if (_NovoNoB2B)
            {
                _Sql = @"INSERT INTO B2B_PRESTASHOP_INTEGRACAO_MARCAS
                            (COD_EMP, COD_DIV, ID_LOJA, COD_MARCA, NOME, ID_MARCA, ATIVO_NO_B2B, ULTIMA_INTEGRACAO, HASHBYTE_INTEGRACAO)
                        VALUES
                            (@COD_EMP, @COD_DIV, @ID_LOJA, @COD_MARCA, @NOME, @ID_MARCA, @ATIVO_NO_B2B, GETDATE(), @HASHBYTE_INTEGRACAO)";
            }
            else
            {
                _Sql = @"UPDATE B2B_PRESTASHOP_INTEGRACAO_MARCAS
                           SET NOME = @NOME
                             , ID_MARCA = @ID_MARCA
                             , ATIVO_NO_B2B = @ATIVO_NO_B2B
	                         , ULTIMA_INTEGRACAO = GETDATE()
	                         , HASHBYTE_INTEGRACAO = @HASHBYTE_INTEGRACAO
                         WHERE COD_EMP = @COD_EMP
                           AND COD_DIV = @COD_DIV
                           AND ID_LOJA = @ID_LOJA
                           AND COD_MARCA = @COD_MARCA";
            }

            Comando cmd = new Comando(DbConnection, _Sql);

            int _CodMarca = UpB2BHelpers.GetValueAsInt(Row, "COD_MARCA");
            string _AtivoNoB2B = UpB2BHelpers.GetValueAsString(Row, "ATIVO_NO_B2B");
            string _Nome = UpB2BHelpers.GetValueAsString(Row, "NOME");

            cmd.AddParametro("@COD_EMP", _Parametros.CodEmpresa);
            cmd.AddParametro("@COD_DIV", _Parametros.CodFilial);
            // The sizes follow the actual string lengths of the name and the active flag.
            cmd.AddParametro("@NOME", _Nome, _Nome.Length);
            cmd.AddParametro("@ID_LOJA", _Parametros.IdLoja);
            cmd.AddParametro("@COD_MARCA", _CodMarca);
            cmd.AddParametro("@ID_MARCA", Marca.Id);
            cmd.AddParametro("@ATIVO_NO_B2B", _AtivoNoB2B, _AtivoNoB2B.Length);
            cmd.AddParametro("@HASHBYTE_INTEGRACAO", Row["HASH_BYTE"], 255, ParameterDirection.Input, DbType.VarNumeric);

            cmd.ExecutaNonQuery();
        }

        protected override void RegistrarImportacao(Conexao DbConnection, UpMarca Marca)
        {
            throw new NotImplementedException();
        }
    }
}
