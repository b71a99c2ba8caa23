/*
 * Reads address rows for one company, branch and store from a stored procedure, maps each onto an
 * address object and records each synced address through a second procedure. Like the other entity
 * classes, it overrides the UpB2BEntidade hooks and shares its _Parametros and _ListaEntidade.
 * NOVO_NO_B2B decides between a blank object and a lookup by ID_ENDERECO. An address is tied to
 * its owner through ID_LOGIN, the column the customer mapping uses for its own lookup.
 * Registration also sends district, city code and state abbreviation, which the address object
 * never receives, and importing addresses is not supported.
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
    internal class UpB2BEnderecos : UpB2BEntidade<UpEndereco, address>
    {
        public UpB2BEnderecos(ShopParams Parametros, UpApiPrestashop.UpEnderecos Enderecos) : base(Parametros, Enderecos)
        {

        }

        /// <summary>
        /// Uses the same three store keys as the other readers and returns the procedure's DataSet
        /// as it comes.
        /// </summary>
        protected override System.Data.DataSet GetDados(Conexao DbConnection)
        {
            DataSet dados = new DataSet();
            Comando cmd = new Comando(DbConnection, "PRC_B2B_PRESTASHOP_GET_ENDERECOS_PARA_INTEGRACAO");
            cmd.AddParametro("@PCOD_EMPRESA", _Parametros.CodEmpresa);
            cmd.AddParametro("@PCOD_FILIAL", _Parametros.CodFilial);
            cmd.AddParametro("@PID_LOJA", _Parametros.IdLoja);

            dados = (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet);

            return dados;
        }

        protected override UpEndereco GetEntidade(DataRow Row)
        {
            UpEndereco endereco;

            // When the flag is set, ID_ENDERECO is still read but not used.
            bool novoNoSite = UpB2BHelpers.GetValueAsBool(Row, "NOVO_NO_B2B");
            long idEndereco = UpB2BHelpers.GetValueAsLong(Row, "ID_ENDERECO");
            if (novoNoSite)
                endereco = _ListaEntidade.GetNew();
            else
                endereco = _ListaEntidade.Get(idEndereco);

            // Owner link: the address points at the customer through the ID_LOGIN column value.
            endereco.IdCliente = UpB2BHelpers.GetValueAsInt(Row, "ID_LOGIN");
            endereco.PrimeiroNome = UpB2BHelpers.GetValueAsString(Row, "PRIMEIRO_NOME");
            endereco.UltimoNome = UpB2BHelpers.GetValueAsString(Row, "ULTIMO_NOME");
            // The EMPRESA column fills the address's NomeFantasia.
            endereco.NomeFantasia = UpB2BHelpers.GetValueAsString(Row, "EMPRESA");
            endereco.ApelidoEndereco = UpB2BHelpers.GetValueAsString(Row, "APELIDO_ENDERECO");

            endereco.Endereco1 = UpB2BHelpers.GetValueAsString(Row, "ENDERECO1");
            endereco.Endereco2 = UpB2BHelpers.GetValueAsString(Row, "ENDERECO2");
            endereco.Numero = UpB2BHelpers.GetValueAsString(Row, "NUMERO");
            endereco.CEP = UpB2BHelpers.GetValueAsString(Row, "CEP");
            endereco.Cidade = UpB2BHelpers.GetValueAsString(Row, "CIDADE");
            endereco.IdEstado = UpB2BHelpers.GetValueAsInt(Row, "ID_ESTADO");
            endereco.IdPais = UpB2BHelpers.GetValueAsInt(Row, "ID_PAIS");
            // Unlike the customer mapping, the active flag is converted from a one-character value
            // to an int by GetValueBoolCharAsInt.
            endereco.Ativo = UpB2BHelpers.GetValueBoolCharAsInt(Row, "ATIVO");

            return endereco;
        }

        /// <summary>
        /// The login id stored here comes from the row, while the address id comes from
        /// Endereco.Id, so the two ids in one call can come from different sources.
        /// </summary>
        protected override void RegistrarIntegracao(Conexao DbConnection, UpEndereco Endereco, DataRow Row)
        {
            Comando cmd = new Comando(DbConnection, "PRC_B2B_CONTROLA_INTEGRACAO_ENDERECOS");
            cmd.AddParametro("@PCOD_EMP", _Parametros.CodEmpresa);
            cmd.AddParametro("@PCOD_DIV", _Parametros.CodFilial);
            cmd.AddParametro("@PID_LOJA", _Parametros.IdLoja);
            cmd.AddParametro("@PCOD_CLI", UpB2BHelpers.GetValueAsInt(Row, "COD_CLI"));
            cmd.AddParametro("@PCOD_CONTATO", UpB2BHelpers.GetValueAsInt(Row, "COD_CONTATO"));
            cmd.AddParametro("@PID_LOGIN", UpB2BHelpers.GetValueAsInt(Row, "ID_LOGIN"));
            cmd.AddParametro("@PCOD_ENDERECO", UpB2BHelpers.GetValueAsInt(Row, "COD_ENDERECO"));
            cmd.AddParametro("@PID_ENDERECO", Endereco.Id);
            // Names allow 64 characters here, twice the 32 used when registering customer names.
            cmd.AddParametro("@PPRIMEIRO_NOME", UpB2BHelpers.GetValueAsString(Row, "PRIMEIRO_NOME"), 64);
            cmd.AddParametro("@PULTIMO_NOME", UpB2BHelpers.GetValueAsString(Row, "ULTIMO_NOME"), 64);
            cmd.AddParametro("@PEMPRESA", UpB2BHelpers.GetValueAsString(Row, "EMPRESA"), 255);
            cmd.AddParametro("@PAPELIDO_ENDERECO", UpB2BHelpers.GetValueAsString(Row, "APELIDO_ENDERECO"), 32);
            cmd.AddParametro("@PENDERECO1", UpB2BHelpers.GetValueAsString(Row, "ENDERECO1"), 128);
            cmd.AddParametro("@PENDERECO2", UpB2BHelpers.GetValueAsString(Row, "ENDERECO2"), 128);
            cmd.AddParametro("@PNUMERO", UpB2BHelpers.GetValueAsString(Row, "NUMERO"), 32);
            cmd.AddParametro("@PCEP", UpB2BHelpers.GetValueAsString(Row, "CEP"), 12);
            cmd.AddParametro("@PCIDADE", UpB2BHelpers.GetValueAsString(Row, "CIDADE"), 64);
            cmd.AddParametro("@PID_ESTADO", UpB2BHelpers.GetValueAsInt(Row, "ID_ESTADO"));
            cmd.AddParametro("@PID_PAIS", UpB2BHelpers.GetValueAsInt(Row, "ID_PAIS"));
            cmd.AddParametro("@PATIVO", UpB2BHelpers.GetValueAsString(Row, "ATIVO"), 1);
            // BAIRRO, COD_CID and UF are only passed to the procedure; GetEntidade never sets them
            // on the address object.
            cmd.AddParametro("@PBAIRRO", UpB2BHelpers.GetValueAsString(Row, "BAIRRO"), 100);
            cmd.AddParametro("@PCOD_CID", UpB2BHelpers.GetValueAsInt(Row, "COD_CID"));
            cmd.AddParametro("@PUF", UpB2BHelpers.GetValueAsString(Row, "UF"), 2);
            cmd.AddParametro("@PNOVO_NO_B2B", UpB2BHelpers.GetValueAsString(Row, "NOVO_NO_B2B"), 1);
            cmd.AddParametro("@PDATA_CADASTRO", Endereco.DataCriacao.ToString("yyyy-MM-dd HH:mm:ss"), 20);
            cmd.AddParametro("@PDATA_UPDATE", Endereco.DataAlteracao.ToString("yyyy-MM-dd HH:mm:ss"), 20);
            cmd.AddParametro("@PAPI_TOKEN", _Parametros.ApiToken, false, 255);
            // Here the hash is read from the HASHBYTE column, while the customer and stock classes
            // read HASH_BYTE; Row throws if the procedure's result lacks this exact name.
            cmd.AddParametro("@PHASHBYTE_INTEGRACAO", Row["HASHBYTE"], 255, ParameterDirection.Input, DbType.VarNumeric);
            cmd.ExecutaStoredProc();
        }

        protected override void RegistrarImportacao(Conexao DbConnection, UpEndereco Endereco)
        {
            // Address import is not supported and throws NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
