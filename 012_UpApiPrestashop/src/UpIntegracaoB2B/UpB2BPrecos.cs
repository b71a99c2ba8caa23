/*
 * Builds price entities from database rows and records their integration, scoped by the company,
 * branch and shop in _Parametros. GetDados reads pending rows from a stored procedure, GetEntidade
 * turns each row into a new or existing price, and RegistrarIntegracao records the outcome with
 * the row's HASHBYTE; the import direction is refused.
 */
using CAD_MSSQL;
using CSB;
using BrireZa;
using System;
using System.Data;

namespace UpIntegracaoB2B
{
    class UpB2BPrecos : UpB2BEntidade<UpApiPrestashop.UpPreco, Bukimedia.PrestaSharp.Entities.specific_price>
    {
        public UpB2BPrecos(UpB2B.ShopParams Parametros, UpApiPrestashop.UpPrecos Precos) : base(Parametros, Precos)
        {
        }

        protected override DataSet GetDados(CAD_MSSQL.Conexao DbConnection)
        {
            DataSet Ds = new DataSet();

            Comando Cmd = new Comando(DbConnection, "PRC_B2B_PRESTASHOP_GET_PRECOS_PARA_INTEGRACAO");
            Cmd.AddParametro("@PCOD_EMPRESA", _Parametros.CodEmpresa);
            Cmd.AddParametro("@PCOD_FILIAL", _Parametros.CodFilial);
            Cmd.AddParametro("@PID_LOJA", _Parametros.IdLoja);

            Ds = (DataSet)Cmd.ExecutaStoredProc(ReturnType.DataSet);
            return Ds;
        }

        /// <summary>
        /// NOVO_NO_B2B chooses between a fresh entity from GetNew and an existing one fetched by
        /// ID_PRECO. For example, a row with the flag false and ID_PRECO 42 updates price 42, while
        /// a true flag ignores ID_PRECO even though it is still read.
        /// </summary>
        protected override UpApiPrestashop.UpPreco GetEntidade(DataRow Row)
        {
            UpApiPrestashop.UpPreco Preco;
            bool InsertNewPreco = UpB2BHelpers.GetValueAsBool(Row, "NOVO_NO_B2B");
            long IdPreco = UpB2BHelpers.GetValueAsLong(Row, "ID_PRECO");
            if (InsertNewPreco)
                Preco = _ListaEntidade.GetNew();
            else
                Preco = this._ListaEntidade.Get(IdPreco);

            // Shop, group, country, product, sale price and starting quantity are overwritten from
            // the row on both new and existing prices.
            Preco.IdLoja = UpB2BHelpers.GetValueAsInt(Row, "ID_LOJA");
            Preco.IdGrupo = UpB2BHelpers.GetValueAsInt(Row, "ID_GRUPO");
            Preco.IdPais = UpB2BHelpers.GetValueAsInt(Row, "ID_PAIS");
            Preco.IdProduto = UpB2BHelpers.GetValueAsInt(Row, "ID_PRODUTO");
            Preco.PrecoVenda = UpB2BHelpers.GetValueAsDecimal(Row, "VR_VENDA");
            Preco.QtdInicial = UpB2BHelpers.GetValueAsInt(Row, "QTD_INICIAL");

            return Preco;
        }

        protected override void RegistrarIntegracao(CAD_MSSQL.Conexao DbConnection, UpApiPrestashop.UpPreco Preco, DataRow Row)
        {
            Comando Cmd = new Comando(DbConnection, "PRC_B2B_CONTROLA_INTEGRACAO_PRECOS");
            Cmd.AddParametro("@PCOD_EMP", _Parametros.CodEmpresa);
            Cmd.AddParametro("@PCOD_DIV", _Parametros.CodFilial);
            Cmd.AddParametro("@PID_LOJA", _Parametros.IdLoja);
            Cmd.AddParametro("@PID_PRODUTO", UpB2BHelpers.GetValueAsInt(Row, "ID_PRODUTO"));
            // The currency id is the only id sent as text, via ToString with length 10, and it
            // comes from the entity; the product, country and group ids are taken from the row
            // instead.
            Cmd.AddParametro("@PID_MOEDA", Preco.IdMoeda.ToString(), 10);
            Cmd.AddParametro("@PID_PAIS", UpB2BHelpers.GetValueAsInt(Row, "ID_PAIS"));
            Cmd.AddParametro("@PID_GRUPO", UpB2BHelpers.GetValueAsInt(Row, "ID_GRUPO"));
            Cmd.AddParametro("@PID_PRECO", Preco.Id);
            Cmd.AddParametro("@PCOD_LSTPRC", UpB2BHelpers.GetValueAsString(Row, "COD_LSTPRC"), 10);
            Cmd.AddParametro("@PCOD_PROD", UpB2BHelpers.GetValueAsInt(Row, "COD_PROD"));
            Cmd.AddParametro("@PSEQ", UpB2BHelpers.GetValueAsInt(Row, "SEQ"), false);
            Cmd.AddParametro("@PVR_VENDA", UpB2BHelpers.GetValueAsDecimal(Row, "VR_VENDA"));
            Cmd.AddParametro("@PQTD_INICIAL", UpB2BHelpers.GetValueAsInt(Row, "QTD_INICIAL"));
            Cmd.AddParametro("@PDESCONTO", Preco.Desconto);
            Cmd.AddParametro("@PTIPO_DESCONTO", Preco.TipoDesconto, false, 20);
            Cmd.AddParametro("@PDESCONTO_IMPOSTO", UpB2BHelpers.GetValueIntAsBoolChar(Preco.DescontoImposto), 1);
            // When a validity date holds the all-zero text "0000-00-00 00:00:00", its parameter is
            // left off the call entirely rather than sent.
            if (Preco.DtIniVig != "0000-00-00 00:00:00") Cmd.AddParametro("@PDT_VIG_INI", Preco.DtIniVig, 20);
            if (Preco.DtFimVig != "0000-00-00 00:00:00") Cmd.AddParametro("@PDT_VIG_FIM", Preco.DtFimVig, 20);            
            // The token comes from _Parametros, not from the price entity.
            Cmd.AddParametro("@PAPI_TOKEN", _Parametros.ApiToken, false, 255);
            Cmd.AddParametro("@PNOVO_NO_B2B", UpB2BHelpers.GetValueAsString(Row, "NOVO_NO_B2B"), 1);
            // The column read here is HASHBYTE, not HASH_BYTE as in the order rows; if the row
            // lacks it, the DataRow indexer throws ArgumentException.
            Cmd.AddParametro("@PHASHBYTE_INTEGRACAO", Row["HASHBYTE"],255, ParameterDirection.Input, System.Data.DbType.VarNumeric);

            Cmd.ExecutaStoredProc();
        }

        /// <summary>
        /// Prices cannot be imported through this class: every call throws NotSupportedException.
        /// </summary>
        protected override void RegistrarImportacao(CAD_MSSQL.Conexao DbConnection, UpApiPrestashop.UpPreco Preco)
        {
            throw new NotSupportedException();
        }
    }
}
