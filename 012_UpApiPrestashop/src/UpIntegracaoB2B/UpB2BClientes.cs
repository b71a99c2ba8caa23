/*
 * Reads customer login rows for one company, branch and store from a stored procedure. It turns
 * each row into a customer object and records the result of each sync through a second procedure.
 * GetDados, GetEntidade and RegistrarIntegracao override hooks of UpB2BEntidade, which supplies
 * the shared _Parametros and _ListaEntidade (the customer list handed to the constructor). Mapping
 * takes a blank customer when NOVO_NO_B2B is set and an existing one by ID_LOGIN otherwise.
 * Registration then stores the customer's Id, timestamps and secure key next to the row's own
 * values, and importing customers is not supported.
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
    /// <summary>
    /// Binds the generic sync base to the customer type and the PrestaSharp customer entity, so
    /// _ListaEntidade hands out UpCliente objects.
    /// </summary>
    internal class UpB2BClientes : UpB2BEntidade<UpCliente, customer>
    {
        public UpB2BClientes(ShopParams Parametros, UpApiPrestashop.UpClientes Clientes) : base(Parametros, Clientes)
        {

        }

        /// <summary>
        /// Filters only by the three store keys taken from _Parametros; the DataSet created first
        /// is replaced by whatever the procedure returns.
        /// </summary>
        protected override System.Data.DataSet GetDados(Conexao DbConnection)
        {
            DataSet dados = new DataSet();
            Comando cmd = new Comando(DbConnection, "PRC_B2B_PRESTASHOP_GET_LOGINS_PARA_INTEGRACAO");
            cmd.AddParametro("@PCOD_EMPRESA", _Parametros.CodEmpresa);
            cmd.AddParametro("@PCOD_FILIAL", _Parametros.CodFilial);
            cmd.AddParametro("@PID_LOJA", _Parametros.IdLoja);

            dados = (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet);

            return dados;
        }

        protected override UpCliente GetEntidade(DataRow Row)
        {
            UpCliente cliente;

            // A row flagged new gets a fresh object from the list instead of a lookup, so ID_LOGIN
            // is only used when the flag is false.
            bool novoNoSite = UpB2BHelpers.GetValueAsBool(Row, "NOVO_NO_B2B");
            long idLogin = UpB2BHelpers.GetValueAsLong(Row, "ID_LOGIN");
            if (novoNoSite)
                cliente = _ListaEntidade.GetNew();
            else
                cliente = _ListaEntidade.Get(idLogin);

            cliente.Nome = UpB2BHelpers.GetValueAsString(Row, "PRIMEIRO_NOME");
            cliente.Sobrenome = UpB2BHelpers.GetValueAsString(Row, "ULTIMO_NOME");
            cliente.Ativo = UpB2BHelpers.GetValueAsBool(Row, "ATIVO");
            // Birth date is carried as text, in whatever form GetValueAsStringDate produces, and
            // the same text is sent again at registration.
            cliente.DtNascimento = UpB2BHelpers.GetValueAsStringDate(Row, "DT_NASCIMENTO");
            cliente.Email = UpB2BHelpers.GetValueAsString(Row, "EMAIL");
            cliente.Empresa = UpB2BHelpers.GetValueAsString(Row, "EMPRESA");
            cliente.Genero = UpB2BHelpers.GetValueAsInt(Row, "GENERO");
            cliente.NewsLetter = UpB2BHelpers.GetValueAsBool(Row, "NEWSLETTER");
            cliente.IdGrupoDefault = UpB2BHelpers.GetValueAsInt(Row, "ID_GRUPO_PADRAO_B2B");

            return cliente;
        }

        /// <summary>
        /// Sends the row's values plus what the customer object now holds: Id, the
        /// password-generation value, both dates and the secure key come from Cliente, everything
        /// else is read again from Row.
        /// </summary>
        protected override void RegistrarIntegracao(Conexao DbConnection, UpCliente Cliente, DataRow Row)
        {
            Comando cmd = new Comando(DbConnection, "PRC_B2B_CONTROLA_INTEGRACAO_LOGINS");
            cmd.AddParametro("@PCOD_EMP", _Parametros.CodEmpresa);
            cmd.AddParametro("@PCOD_DIV", _Parametros.CodFilial);
            cmd.AddParametro("@PID_LOJA", _Parametros.IdLoja);
            cmd.AddParametro("@PCOD_CLI", UpB2BHelpers.GetValueAsInt(Row, "COD_CLI"));
            cmd.AddParametro("@PCOD_CONTATO", UpB2BHelpers.GetValueAsInt(Row, "COD_CONTATO"));
            cmd.AddParametro("@PID_LOGIN", Cliente.Id);
            cmd.AddParametro("@PPRIMEIRO_NOME", UpB2BHelpers.GetValueAsString(Row, "PRIMEIRO_NOME"), 32);
            cmd.AddParametro("@PULTIMO_NOME", UpB2BHelpers.GetValueAsString(Row, "ULTIMO_NOME"), 32);
            cmd.AddParametro("@PEMAIL", UpB2BHelpers.GetValueAsString(Row, "EMAIL"), false, 128);
            // Flag columns go as one-character text read straight from the row, not as the
            // booleans GetEntidade derived from the same columns.
            cmd.AddParametro("@PATIVO", UpB2BHelpers.GetValueAsString(Row, "ATIVO"), 1);
            cmd.AddParametro("@PATIVO_CPG", UpB2BHelpers.GetValueAsString(Row, "ATIVO_CPG"), 1);
            cmd.AddParametro("@PATIVO_ENDERECO", UpB2BHelpers.GetValueAsString(Row, "ATIVO_ENDERECO"), 1);
            cmd.AddParametro("@PATIVO_CLIENTE", UpB2BHelpers.GetValueAsString(Row, "ATIVO_CLIENTE"), 1);
            cmd.AddParametro("@PATIVO_CREDITO", UpB2BHelpers.GetValueAsString(Row, "ATIVO_CREDITO"), 1);
            cmd.AddParametro("@PATIVO_LOGIN", UpB2BHelpers.GetValueAsString(Row, "ATIVO_LOGIN"), 1);
            cmd.AddParametro("@PEMPRESA", UpB2BHelpers.GetValueAsString(Row, "EMPRESA"), 100);
            cmd.AddParametro("@PGENERO", UpB2BHelpers.GetValueAsString(Row, "GENERO"), 1);
            cmd.AddParametro("@PDT_NASCIMENTO", UpB2BHelpers.GetValueAsStringDate(Row, "DT_NASCIMENTO"), 10);
            cmd.AddParametro("@PNEWSLETTER", UpB2BHelpers.GetValueAsString(Row, "NEWSLETTER"), 1);
            cmd.AddParametro("@PID_GRUPO_PADRAO_B2B", UpB2BHelpers.GetValueAsInt(Row, "ID_GRUPO_PADRAO_B2B"));
            cmd.AddParametro("@PDELETADO", UpB2BHelpers.GetValueAsString(Row, "DELETADO"), 1);
            cmd.AddParametro("@PNOVO_NO_B2B", UpB2BHelpers.GetValueAsString(Row, "NOVO_NO_B2B"), 1);
            cmd.AddParametro("@PULT_TROCA_SENHA", Cliente.Last_passwd_gen, 20);
            // The format yields 19 characters, which fits the declared size of 20.
            cmd.AddParametro("@PDATA_CADASTRO", Cliente.DataCriacao.ToString("yyyy-MM-dd HH:mm:ss"), 20);
            cmd.AddParametro("@PDATA_UPDATE", Cliente.DataAlteracao.ToString("yyyy-MM-dd HH:mm:ss"), 20);
            cmd.AddParametro("@PCHAVE_SEGURA", Cliente.ChaveSegura, false, 200);
            cmd.AddParametro("@PAPI_TOKEN", _Parametros.ApiToken, false, 255);
            // The raw HASH_BYTE cell is passed unconverted, typed VarNumeric with size 255; the
            // indexer throws if the result has no column with that exact name.
            cmd.AddParametro("@PHASHBYTE_INTEGRACAO", Row["HASH_BYTE"], 255, ParameterDirection.Input, DbType.VarNumeric);
            cmd.ExecutaStoredProc();
        }

        protected override void RegistrarImportacao(Conexao DbConnection, UpCliente Cliente)
        {
            // Customers flow only outward here; any call to the import hook raises
            // NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
