/*
 * Reads customer group rows for one company, branch and store, maps them onto group objects and
 * records each synced group through a stored procedure. GetEntidade follows the same new-or-lookup
 * rule as the other entity classes, keyed on ID_GRUPO. It also stamps each group with the store's
 * language count read from B2B_PRESTASHOP_PARAMETROS. That count is queried on a fresh connection
 * for every mapped row, separate from the connection passed to the other hooks. Importing groups
 * is not supported.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using CAD_MSSQL;
using CSB;
using UpApiPrestashop;
using static UpIntegracaoB2B.UpB2B;
using Bukimedia.PrestaSharp.Entities;

namespace UpIntegracaoB2B
{
    internal class UpB2BGrupos : UpB2BEntidade<UpGrupo, group>
    {
        public UpB2BGrupos(ShopParams Parametros, UpApiPrestashop.UpGrupos Grupos) : base(Parametros, Grupos)
        {

        }

        protected override System.Data.DataSet GetDados(Conexao DbConnection)
        {
            DataSet dados = new DataSet();
            Comando cmd = new Comando(DbConnection, "PRC_B2B_PRESTASHOP_GET_GRUPOS_PARA_INTEGRACAO");
            cmd.AddParametro("@PCOD_EMPRESA", _Parametros.CodEmpresa);
            cmd.AddParametro("@PCOD_FILIAL", _Parametros.CodFilial);
            cmd.AddParametro("@PID_LOJA", _Parametros.IdLoja);

            dados = (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet);

            return dados;
        }

        protected override UpGrupo GetEntidade(DataRow Row)
        {
            UpGrupo grupo;

            bool novoNoSite = UpB2BHelpers.GetValueAsBool(Row, "NOVO_NO_B2B");
            long idGrupo = UpB2BHelpers.GetValueAsLong(Row, "ID_GRUPO");
            if (novoNoSite)
                grupo = _ListaEntidade.GetNew();
            else
                grupo = _ListaEntidade.Get(idGrupo);
            grupo.Desconto = UpB2BHelpers.GetValueAsDecimal(Row, "DESCONTO");
            grupo.MostrarPrecos = UpB2BHelpers.GetValueAsBool(Row, "MOSTRAR_PRECOS");
            // The group's name is the ID_UP_GRUPO code itself; registration later sends that same
            // value as both code and name.
            grupo.Nome = UpB2BHelpers.GetValueAsString(Row, "ID_UP_GRUPO");
            // The int column is cast straight to the enum with no range check, so its numbers must
            // match TipoExibicaoPrecos members.
            grupo.TipoPreco = (UpGrupo.TipoExibicaoPrecos)UpB2BHelpers.GetValueAsInt(Row, "METODO_EXIB_PRECO");
            // Runs one database query per group row, using the same store keys each time.
            grupo.qtdLinguagem = this.LoadQtdLinguagens(this._Parametros.CodEmpresa, this._Parametros.CodFilial, this._Parametros.IdLoja);
            return grupo;
        }

        /// <summary>
        /// Returns 1 when no parameter row matches; if several rows match, the loop keeps the last
        /// value read.
        /// </summary>
        private int LoadQtdLinguagens(int codEmp, int codDiv, int idLoja)
        {
            int result = 1;

            // Opens its own connection, which is disposed when the block ends.
            using (Conexao dbConnection = new Conexao())
            {
                StringBuilder sql = new StringBuilder();
                sql.AppendLine("select QTD_LINGUAGEM ")
                    .AppendLine("from B2B_PRESTASHOP_PARAMETROS ")
                    .AppendLine("where COD_EMP = @COD_EMP ")
                    .AppendLine("and COD_DIV = @COD_DIV ")
                    .AppendLine("and ID_LOJA = @ID_LOJA");

                Comando cmd = new Comando(dbConnection, sql.ToString());
                cmd.AddParametro("@COD_EMP", codEmp);
                cmd.AddParametro("@COD_DIV", codDiv);
                cmd.AddParametro("@ID_LOJA", idLoja);
                IDataReader dr = (IDataReader)cmd.ExecutaQuery(ReturnType.DataReader);

                while (dr.Read())
                {
                    result = (int)Converter.DataReaderToVar(dr,
                                              "QTD_LINGUAGEM",
                                              DbType.Int32);
                }
            }

            return result;
        }

        protected override void RegistrarIntegracao(Conexao DbConnection, UpGrupo Grupo, DataRow Row)
        {
            Comando cmd = new Comando(DbConnection, "PRC_B2B_CONTROLA_INTEGRACAO_GRUPOS");
            cmd.AddParametro("@PCOD_EMP", _Parametros.CodEmpresa);
            cmd.AddParametro("@PCOD_DIV", _Parametros.CodFilial);
            cmd.AddParametro("@PID_LOJA", _Parametros.IdLoja);
            // ID_UP_GRUPO goes in twice: with size 30 as the group code and with size 40 as the
            // name.
            cmd.AddParametro("@PID_UP_GRUPO", UpB2BHelpers.GetValueAsString(Row, "ID_UP_GRUPO"), 30);
            cmd.AddParametro("@PID_GRUPO", Grupo.Id);
            cmd.AddParametro("@PNOME", UpB2BHelpers.GetValueAsString(Row, "ID_UP_GRUPO"), 40);
            cmd.AddParametro("@PDESCONTO", UpB2BHelpers.GetValueAsDecimal(Row, "DESCONTO"));
            cmd.AddParametro("@PMOSTRAR_PRECOS", UpB2BHelpers.GetValueAsString(Row, "MOSTRAR_PRECOS"), 1);
            // The display method is sent as its decimal text with size 1; for example, the value 2
            // becomes "2".
            cmd.AddParametro("@PMETODO_EXIB_PRECO", UpB2BHelpers.GetValueAsInt(Row, "METODO_EXIB_PRECO").ToString(), 1);
            cmd.AddParametro("@PDATA_CADASTRO", Grupo.DataCriacao.ToString("yyyy-MM-dd HH:mm:ss"), 20);
            cmd.AddParametro("@PDATA_UPDATE", Grupo.DataAlteracao.ToString("yyyy-MM-dd HH:mm:ss"), 20);
            cmd.AddParametro("@PAPI_TOKEN", _Parametros.ApiToken, false, 255);
            cmd.AddParametro("@PNOVO_NO_B2B", UpB2BHelpers.GetValueAsString(Row, "NOVO_NO_B2B"), 1);
            // The hash comes from the HASHBYTE column, passed unconverted as VarNumeric with size
            // 255.
            cmd.AddParametro("@PHASHBYTE_INTEGRACAO", Row["HASHBYTE"], 255, ParameterDirection.Input, DbType.VarNumeric);
            cmd.ExecutaStoredProc();
        }

        protected override void RegistrarImportacao(Conexao DbConnection, UpGrupo Grupo)
        {
            // Group import is not supported and throws NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
