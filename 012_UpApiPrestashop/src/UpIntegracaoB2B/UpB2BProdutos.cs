/*
 * Sends ERP products to PrestaShop and hands the integration bookkeeping to a stored procedure.
 * The rows come from one procedure. For each row, GetEntidade fills a new or existing product from
 * the row, including the language count and an optional image, and the base driver writes it.
 * RegistrarIntegracao then passes the product's values and several raw row columns to
 * PRC_B2B_CONTROLA_INTEGRACAO_PRODUTOS inside the row's transaction.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Bukimedia.PrestaSharp.Entities;
using CAD_MSSQL;
using CSB;
using UpApiPrestashop;

namespace UpIntegracaoB2B
{
    class UpB2BProdutos : UpB2BEntidadeImg<UpProduto, product>
    {
        public UpB2BProdutos(UpB2B.ShopParams Parametros, UpProdutos Produtos)
            : base(Parametros, Produtos)
        {
        }

        protected override DataSet GetDados(Conexao DbConnection)
        {
            DataSet Ret = new DataSet();

            Comando cmd = new Comando(DbConnection, "PRC_B2B_PRESTASHOP_GET_PRODUTOS_PARA_INTEGRACAO");
            cmd.AddParametro("@PCOD_EMPRESA", _Parametros.CodEmpresa);
            cmd.AddParametro("@PCOD_FILIAL", _Parametros.CodFilial);
            cmd.AddParametro("@PID_LOJA", _Parametros.IdLoja);

            Ret = (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet);

            return Ret;
        }


        #region Versao OracleIdent
        /// <summary>
        /// Starts the language-count query first and reads its Result when setting qtdLinguagem;
        /// that query uses its own connection, outside the row transaction. NOVO_NO_B2B = "S"
        /// yields a fresh product; otherwise the list is asked for ID_PRODUTO, which reads as 0
        /// when null.
        /// </summary>
        protected override UpProduto GetEntidade(DataRow Row)
        {
            UpProduto Ret;    
            Task<int> _QtdLinguagem = LoadQtdLinguagens(_Parametros.CodEmpresa, _Parametros.CodFilial, _Parametros.IdLoja);
            bool _NovoNoB2B = UpB2BHelpers.GetValueAsBool(Row, "NOVO_NO_B2B");
            long _IdProduto = UpB2BHelpers.GetValueAsLong(Row, "ID_PRODUTO");
            if (_NovoNoB2B)
            {
                Ret = _ListaEntidade.GetNew();
            }
            else
            {
                Ret = _ListaEntidade.Get(_IdProduto);
            }

            // Null columns read as 0 or "", so an unset brand or category becomes id 0 on the
            // entity.
            Ret.IdMarca = UpB2BHelpers.GetValueAsLong(Row, "ID_MARCA");
            Ret.Nome = UpB2BHelpers.GetValueAsString(Row, "NOME");
            Ret.Descricao = UpB2BHelpers.GetValueAsString(Row, "DESCRICAO");
            Ret.Detalhamento = UpB2BHelpers.GetValueAsString(Row, "DETALHAMENTO");
            Ret.Referencia = UpB2BHelpers.GetValueAsString(Row, "REFERENCIA");
            Ret.IdCategoria = UpB2BHelpers.GetValueAsLong(Row, "ID_CATEGORIA");
            Ret.QtdMinimaCompra = UpB2BHelpers.GetValueAsLong(Row, "QTD_MINIMA_COMPRA");
            // Parsed with the current culture from the column's text form.
            Ret.Preco = UpB2BHelpers.GetValueAsDecimal(Row, "PRECO_LISTA_PDR");
            Ret.Ean13 = UpB2BHelpers.GetValueAsString(Row, "COD_EAN");
            Ret.Ativo = UpB2BHelpers.GetValueAsBool(Row, "ATIVO_NO_B2B");
            Ret.qtdLinguagem = _QtdLinguagem.Result;            
            // Only a byte array sets the image; a null or non-binary column leaves the entity's
            // current image as it was.
            byte[] _Imagem = Row["IMAGEM"] as byte[] ?? null;
            if (_Imagem != null)
            {
                Ret.Imagem = UpApiHelpers.ByteToImage(_Imagem);
            }

            return Ret;
        }

        /// <summary>
        /// Returns 1 when no parameter row matches; when several match, the last one read wins.
        /// </summary>
        private async Task<int> LoadQtdLinguagens(int codEmp, int codDiv, int idLoja)
        {
            int _QtdRet = 1;
            using (Conexao cnn = new Conexao())
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                builder.AppendLine("select QTD_LINGUAGEM ")
                       .AppendLine("from B2B_PRESTASHOP_PARAMETROS ")
                       .AppendLine("where COD_EMP = @COD_EMP ")
                       .AppendLine("and COD_DIV = @COD_DIV ")
                       .AppendLine("and ID_LOJA = @ID_LOJA");
                
                Comando cmd = new Comando(cnn, builder.ToString());
                cmd.AddParametro("@COD_EMP", codEmp);
                cmd.AddParametro("@COD_DIV", codDiv);
                cmd.AddParametro("@ID_LOJA", idLoja);
                IDataReader dr = (IDataReader)cmd.ExecutaQuery(ReturnType.DataReader);

                while (dr.Read())
                {
                    _QtdRet = (int)Converter.DataReaderToVar(dr, "QTD_LINGUAGEM", DbType.Int32);
                }
            }
            return _QtdRet;
        }

        /// <summary>
        /// The reference, id, name, stock id and active flag come from the entity; the other values
        /// come straight from the row, with NOVO_NO_B2B passed through as its raw flag. The string
        /// sizes are 32 for the reference, 60 for the name, 5 for the sale unit and 25 for the EAN.
        /// </summary>
        protected override void RegistrarIntegracao(Conexao DbConnection, UpProduto Produto, DataRow Row)
        {
           Comando cmd = new Comando(DbConnection, "PRC_B2B_CONTROLA_INTEGRACAO_PRODUTOS");
            cmd.AddParametro("@PCOD_EMP", _Parametros.CodEmpresa);
            cmd.AddParametro("@PCOD_DIV", _Parametros.CodFilial);
            cmd.AddParametro("@PID_LOJA", _Parametros.IdLoja);
            cmd.AddParametro("@PPROD_REFERENCIA", Produto.Referencia, false, 32);
            cmd.AddParametro("@PCOD_PROD", UpB2BHelpers.GetValueAsInt(Row, "COD_PROD"));
            cmd.AddParametro("@PID_PRODUTO", Produto.Id);
            cmd.AddParametro("@PNOME", Produto.Nome, false, 60);
            cmd.AddParametro("@PUNID_VDA", UpB2BHelpers.GetValueAsString(Row, "UNID_VDA"),5);
            cmd.AddParametro("@PUNID_ECOMM", UpB2BHelpers.GetValueAsInt(Row, "UNID_ECOMM"),false);
            cmd.AddParametro("@PMULT_UNID_ECOMM", UpB2BHelpers.GetValueAsInt(Row, "MULT_UNID_ECOMM"));
            cmd.AddParametro("@PPRECO_LISTA_PDR", UpB2BHelpers.GetValueAsDecimal(Row, "PRECO_LISTA_PDR"));
            cmd.AddParametro("@PCOD_EAN", UpB2BHelpers.GetValueAsString(Row, "COD_EAN"), 25);
            // ID_MARCA and ID_CATEGORIA are read as int, so an id beyond the int range throws
            // OverflowException here, even though the entity holds them as long.
            cmd.AddParametro("@PID_MARCA", UpB2BHelpers.GetValueAsInt(Row, "ID_MARCA"));
            cmd.AddParametro("@PID_CATEGORIA", UpB2BHelpers.GetValueAsInt(Row, "ID_CATEGORIA"));
            cmd.AddParametro("@PID_ESTOQUE", Produto.IdEstoque);
            cmd.AddParametro("@PQTD_MINIMA_COMPRA", UpB2BHelpers.GetValueAsInt(Row, "QTD_MINIMA_COMPRA"));
            cmd.AddParametro("@PATIVO_NO_B2B", UpB2BHelpers.ConvertBool(Produto.Ativo), 1);
            cmd.AddParametro("@PLOJA_ATIVA_NO_ERP", UpB2BHelpers.GetValueAsString(Row, "LOJA_ATIVA_NO_ERP"), 1);
            cmd.AddParametro("@PNOVO_NO_B2B", UpB2BHelpers.GetValueAsString(Row, "NOVO_NO_B2B"), 1);
            cmd.AddParametro("@PHASHBYTE_INTEGRACAO", Row["HASH_BYTE"], 255, ParameterDirection.Input, DbType.VarNumeric);            
            cmd.ExecutaStoredProc();
        }

        #endregion
        protected override void RegistrarImportacao(Conexao DbConnection, UpProduto Produto)
        {
            throw new NotImplementedException();
        }
    }
}
