/*
 * Builds PrestaShop categories from ERP category rows and records each send in
 * B2B_PRESTASHOP_INTEGRACAO_CATEGORIAS. GetDados first runs the tree procedure, then caches every
 * category of the shop in _TodasCategorias, then fetches the rows to send. The base driver then
 * calls GetEntidade and RegistrarIntegracao once per row. Parents are found in the cache by their
 * NIVEL/ID_NIVEL pair. Each registered row writes its new PrestaShop id back into the cache, so a
 * child handled after its parent in the same run points at the parent's id.
 */
using System;
using System.Data;
using System.Linq;
using Bukimedia.PrestaSharp.Entities;
using CAD_MSSQL;
using CSB;
using UpApiPrestashop;

namespace UpIntegracaoB2B
{
    class UpB2BCategorias : UpB2BEntidadeImg<UpCategoria, category>
    {
        /// <summary>
        /// In-memory copy of all categories for the current company, branch and shop, looked up by
        /// NIVEL and ID_NIVEL. GetIdCategoriaPai reads it and SetIdCategoria updates its
        /// ID_CATEGORIA column. Only GetDados fills it, so it is null before that call.
        /// </summary>
        private DataSet _TodasCategorias;

        public UpB2BCategorias(UpB2B.ShopParams Parametros, UpCategorias Categorias)
            : base(Parametros, Categorias)
        {
        }

        /// <summary>
        /// The cache is filled here, before the rows are returned, because GetEntidade reads it for
        /// every row. The tree procedure runs before the cache is read.
        /// </summary>
        protected override DataSet GetDados(Conexao DbConnection)
        {
            MontarArvoreCategorias(DbConnection);
            _TodasCategorias = LoadBufferCategorias(DbConnection);

            DataSet Ret = new DataSet();

            // The result set is scoped by company, branch and shop, and the base driver walks only
            // its first table.
            Comando cmd = new Comando(DbConnection, "PRC_B2B_PRESTASHOP_GET_CATEGORIAS_PARA_INTEGRACAO");
            cmd.AddParametro("@PCOD_EMPRESA", _Parametros.CodEmpresa);
            cmd.AddParametro("@PCOD_FILIAL", _Parametros.CodFilial);
            cmd.AddParametro("@PID_LOJA", _Parametros.IdLoja);

            Ret = (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet);

            return Ret;
        }

        /// <summary>
        /// A row flagged NOVO_NO_B2B = "S" gets a fresh entity from the list. Any other value asks
        /// the list for ID_CATEGORIA, which reads as 0 when the column is null. The fields are then
        /// overwritten from the row, so an existing category takes the ERP values.
        /// </summary>
        protected override UpCategoria GetEntidade(DataRow Row)
        {
            UpCategoria Ret;

            bool _NovoNoB2B = UpB2BHelpers.GetValueAsBool(Row, "NOVO_NO_B2B");
            long _IdCategoria = UpB2BHelpers.GetValueAsLong(Row, "ID_CATEGORIA");
            bool _AtivoNoB2B = UpB2BHelpers.GetValueAsBool(Row, "ATIVO");
            string _Nome = UpB2BHelpers.GetValueAsString(Row, "NOME");
            string _Descricao = UpB2BHelpers.GetValueAsString(Row, "DESCRICAO");

            if (_NovoNoB2B)
            {
                Ret = _ListaEntidade.GetNew();
            }
            else
            {
                Ret = _ListaEntidade.Get(_IdCategoria);
            }

            // The parent id comes from the cache, not from the row's own ID_CATEGORIA_PAI column;
            // GetIdCategoriaPai supplies a fallback when the parent is not found.
            Ret.IdCategoriaPai = GetIdCategoriaPai(Row);
            Ret.Ativo = _AtivoNoB2B;
            Ret.Nome = _Nome;
            Ret.Descricao = _Descricao;
            // This is queried again for every row, each time on a separate connection outside the
            // row transaction.
            Ret.qtdLinguagem = LoadQtdLinguagens(_Parametros.CodEmpresa, _Parametros.CodFilial, _Parametros.IdLoja);

            return Ret;
        }

        /// <summary>
        /// Reads the language count for the shop. It stays 1 when no parameter row matches, and
        /// when several match, the last one read wins.
        /// </summary>
        private int LoadQtdLinguagens(int codEmp, int codDiv, int idLoja)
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
        /// Registers the sent category. The cache is updated first so later children see the new
        /// id. Then an INSERT runs for new rows, or an UPDATE keyed by company, branch, shop, NIVEL
        /// and ID_NIVEL runs for existing ones. Both run on DbConnection inside the per-row
        /// transaction opened by Write.
        /// </summary>
        protected override void RegistrarIntegracao(Conexao DbConnection, UpCategoria Categoria, DataRow Row)
        {
            SetIdCategoria(Categoria.Id, Row);

            bool _NovoNoB2B = UpB2BHelpers.GetValueAsBool(Row, "NOVO_NO_B2B");
            string _Sql;

            if (_NovoNoB2B)
            {
                _Sql = @"INSERT INTO B2B_PRESTASHOP_INTEGRACAO_CATEGORIAS
                            (COD_EMP, COD_DIV, ID_LOJA, NIVEL, ID_NIVEL, NIVEL_PAI, ID_NIVEL_PAI, ID_CATEGORIA, ID_CATEGORIA_PAI, ATIVO_NO_B2B, ULTIMA_INTEGRACAO, HASHBYTE_INTEGRACAO)
                        VALUES
                            (@COD_EMP, @COD_DIV, @ID_LOJA, @NIVEL, @ID_NIVEL, @NIVEL_PAI, @ID_NIVEL_PAI, @ID_CATEGORIA, @ID_CATEGORIA_PAI, @ATIVO_NO_B2B, GETDATE(), @HASHBYTE_INTEGRACAO)";
            }
            else
            {
                _Sql = @"UPDATE B2B_PRESTASHOP_INTEGRACAO_CATEGORIAS
                           SET NIVEL_PAI = @NIVEL_PAI
                             , ID_NIVEL_PAI = @ID_NIVEL_PAI
                             , ID_CATEGORIA = @ID_CATEGORIA
                             , ID_CATEGORIA_PAI = @ID_CATEGORIA_PAI
                             , ATIVO_NO_B2B = @ATIVO_NO_B2B
	                         , ULTIMA_INTEGRACAO = GETDATE()
	                         , HASHBYTE_INTEGRACAO = @HASHBYTE_INTEGRACAO
                         WHERE COD_EMP = @COD_EMP
                           AND COD_DIV = @COD_DIV
                           AND ID_LOJA = @ID_LOJA
                           AND NIVEL = @NIVEL
                           AND ID_NIVEL = @ID_NIVEL";
            }

            Comando cmd = new Comando(DbConnection, _Sql);

            int _Nivel = UpB2BHelpers.GetValueAsInt(Row, "NIVEL");
            int _IdNivel = UpB2BHelpers.GetValueAsInt(Row, "ID_NIVEL");
            int _NivelPai = UpB2BHelpers.GetValueAsInt(Row, "NIVEL_PAI");
            int _IdNivelPai = UpB2BHelpers.GetValueAsInt(Row, "ID_NIVEL_PAI");
            // Stored as "S" or "N" from the entity's Ativo, with size 1.
            string _AtivoNoB2B = UpB2BHelpers.ConvertBool(Categoria.Ativo);

            cmd.AddParametro("@COD_EMP", _Parametros.CodEmpresa);
            cmd.AddParametro("@COD_DIV", _Parametros.CodFilial);
            cmd.AddParametro("@ID_LOJA", _Parametros.IdLoja);
            cmd.AddParametro("@NIVEL", _Nivel);
            cmd.AddParametro("@ID_NIVEL", _IdNivel);
            cmd.AddParametro("@NIVEL_PAI", _NivelPai);
            cmd.AddParametro("@ID_NIVEL_PAI", _IdNivelPai);
            cmd.AddParametro("@ID_CATEGORIA", Categoria.Id);
            cmd.AddParametro("@ID_CATEGORIA_PAI", Categoria.IdCategoriaPai);
            cmd.AddParametro("@ATIVO_NO_B2B", _AtivoNoB2B, 1);
            cmd.AddParametro("@ULTIMA_INTEGRACAO", DateTime.Now);
            // The row's HASH_BYTE value is stored unchanged with the integration record, with size
            // 255.
            cmd.AddParametro("@HASHBYTE_INTEGRACAO", Row["HASH_BYTE"], 255, ParameterDirection.Input, DbType.VarNumeric);

            cmd.ExecutaNonQuery();
        }

        protected override void RegistrarImportacao(Conexao DbConnection, UpCategoria Categoria)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Loads every category of the shop joined with its integration record. NOVO_NO_B2B is 'S'
        /// when no integration row exists, and ID_CATEGORIA is null for those rows until
        /// SetIdCategoria fills it in the cache.
        /// </summary>
        private DataSet LoadBufferCategorias(Conexao DbConnection)
        {
            DataSet Ret = new DataSet();

            string _Sql = @"SELECT C.COD_EMP AS COD_EMPRESA
                                , C.COD_DIV AS COD_FILIAL
                                , C.ID_LOJA
                                , C.NIVEL              
                                , C.ID_NIVEL           
                                , C.NOME
                                , C.NIVEL_PAI
                                , C.ID_NIVEL_PAI
                                , I.ID_CATEGORIA
                                , I.ID_CATEGORIA_PAI
                                , C.ATIVO AS ATIVO_NO_B2B       
                                , C.HASHBYTE AS HASH_BYTE
                                , CASE WHEN I.COD_EMP IS NULL THEN 'S' ELSE 'N' END AS NOVO_NO_B2B
                             FROM B2B_PRESTASHOP_CATEGORIAS C
                             LEFT JOIN B2B_PRESTASHOP_INTEGRACAO_CATEGORIAS I ON (I.COD_EMP = C.COD_EMP AND I.COD_DIV = C.COD_DIV AND I.ID_LOJA = C.ID_LOJA AND I.NIVEL = C.NIVEL AND I.ID_NIVEL = C.ID_NIVEL)
                            WHERE C.COD_EMP = @COD_EMP
                              AND C.COD_DIV = @COD_DIV
                              AND C.ID_LOJA = @ID_LOJA";
            Comando cmd = new Comando(DbConnection, _Sql);

            cmd.AddParametro("@COD_EMP", _Parametros.CodEmpresa);
            cmd.AddParametro("@COD_DIV", _Parametros.CodFilial);
            cmd.AddParametro("@ID_LOJA", _Parametros.IdLoja);

            Ret = (DataSet)cmd.ExecutaQuery(ReturnType.DataSet);

            return Ret;
        }

        /// <summary>
        /// Runs the tree procedure for the shop; no result from it is used here.
        /// </summary>
        private void MontarArvoreCategorias(Conexao DbConnection)
        {
            Comando cmd = new Comando(DbConnection, "PRC_B2B_PRESTASHOP_MONTA_ARVORE_CATEGORIAS");
            cmd.AddParametro("@PCOD_EMP", _Parametros.CodEmpresa);
            cmd.AddParametro("@PCOD_DIV", _Parametros.CodFilial);
            cmd.AddParametro("@PID_LOJA", _Parametros.IdLoja);
            cmd.ExecutaStoredProc();
        }

        /// <summary>
        /// Writes the PrestaShop id into the cached row with the same NIVEL and ID_NIVEL. For
        /// example, NIVEL 2 and ID_NIVEL 15 give the filter "NIVEL=2 AND ID_NIVEL=15". When no row
        /// matches, nothing changes; when several match, only the first is updated.
        /// </summary>
        private void SetIdCategoria(long IdCategoria, DataRow Row)
        {
            int _Nivel = UpB2BHelpers.GetValueAsInt(Row, "NIVEL");
            int _IdNivel = UpB2BHelpers.GetValueAsInt(Row, "ID_NIVEL");
            string _Filtro = string.Format("NIVEL={0} AND ID_NIVEL={1}", _Nivel, _IdNivel);

            DataRow[] _Row = _TodasCategorias.Tables[0].Select(_Filtro);
            if (_Row.Count() > 0)
            {
                _Row[0].BeginEdit();
                _Row[0]["ID_CATEGORIA"] = IdCategoria;
                _Row[0].EndEdit();
            }
        }

        /// <summary>
        /// Finds the parent in the cache by NIVEL_PAI and ID_NIVEL_PAI and returns its
        /// ID_CATEGORIA. For example, a row with NIVEL_PAI 1 and ID_NIVEL_PAI 4, whose cached
        /// parent holds ID_CATEGORIA 37, returns 37. A missing parent, or one whose ID_CATEGORIA is
        /// null (read as 0), gives 2. Null parent keys read as 0 and filter on NIVEL=0 AND
        /// ID_NIVEL=0.
        /// </summary>
        private int GetIdCategoriaPai(DataRow Row)
        {
            int _Nivel = UpB2BHelpers.GetValueAsInt(Row, "NIVEL");
            int _NivelPai = UpB2BHelpers.GetValueAsInt(Row, "NIVEL_PAI");
            int _IdNivel = UpB2BHelpers.GetValueAsInt(Row, "ID_NIVEL");
            int _IdNivelPai = UpB2BHelpers.GetValueAsInt(Row, "ID_NIVEL_PAI");
            string _Filtro = string.Format("NIVEL={0} AND ID_NIVEL={1}", _NivelPai, _IdNivelPai);

            DataRow[] _Row = _TodasCategorias.Tables[0].Select(_Filtro);

            int Ret = 2;
            if (_Row.Count() > 0)
            {
                Ret = UpB2BHelpers.GetValueAsInt(_Row[0], "ID_CATEGORIA");
                if (Ret == 0)
                {
                    Ret = 2; // Categoria Home
                }
            }

            return Ret;
        }
    }
}
