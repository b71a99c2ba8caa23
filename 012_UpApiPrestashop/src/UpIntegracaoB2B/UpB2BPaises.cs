/*
 * Records countries read from the shop into the local database, and tells whether the configured
 * company, branch and shop has any country enabled. RegistrarImportacao writes one UpPais through
 * a stored procedure on the caller's connection. PaisesHabilitados opens its own connection and
 * only counts rows. Both calls are scoped by CodEmpresa, CodFilial and IdLoja from _Parametros,
 * and errors are rewrapped with a message prefix.
 */
using System;
using System.Data;
using UpApiPrestashop;
using Conexao = CAD_MSSQL.Conexao;
using Comando = CAD_MSSQL.Comando;
using static Bukimedia.PrestaSharp.Entities.country;
using static UpIntegracaoB2B.UpB2B;

namespace UpIntegracaoB2B
{
    /// <summary>
    /// Binds UpPais to the PrestaSharp country entity in the generic base; the constructor only
    /// forwards the parameters and the country list.
    /// </summary>
    class UpB2BPaises : UpB2BEntidade<UpPais, Bukimedia.PrestaSharp.Entities.country>
    {
        public UpB2BPaises(UpB2B.ShopParams Parametros, UpPaises Paises) : base(Parametros, Paises)
        {
        }

        #region Sobreescritas
        protected override DataSet GetDados(Conexao DbConnection)
        {
            throw new NotImplementedException();
        }

        protected override UpPais GetEntidade(DataRow Row)
        {
            throw new NotImplementedException();
        }

        protected override void RegistrarIntegracao(Conexao DbConnection, UpPais Pais, DataRow Row)
        {
            throw new NotImplementedException();
        }

        protected override void RegistrarImportacao(Conexao DbConnection, UpPais Pais)
        {
            try
            {
                Comando Command = new Comando(DbConnection, "PRC_B2B_CONTROLA_INTEGRACAO_PAISES");
                Command.AddParametro("@PCOD_EMP", _Parametros.CodEmpresa);
                Command.AddParametro("@PCOD_DIV", _Parametros.CodFilial);
                Command.AddParametro("@PID_LOJA", _Parametros.IdLoja);
                Command.AddParametro("@PID_PAIS", Pais.Id);
                Command.AddParametro("@PISO_CODE", Pais.IsoCode, 5);
                // Only the first language entry of the multilingual name is stored. An empty list
                // makes the index throw, and the catch below turns that into an import error.
                Command.AddParametro("@PNOME", Pais.NameLang[0].Value.ToString(), false, 64);
                Command.AddParametro("@PATIVO", UpB2BHelpers.GetValueIntAsBoolChar(Pais.Active), 1);
                Command.AddParametro("@PAPI_TOKEN", Pais.ApiToken, false, 255);

                Command.ExecutaStoredProc();
            }
            catch (Exception ex)
            {
                // The new exception carries the original message only, so callers lose the
                // original type and stack trace.
                throw new Exception("Erro ao importar País. Msg. Orig.: " + ex.Message);
            }
        }
        #endregion

        public bool PaisesHabilitados()
        {
            bool Retorno = false;

            using (Conexao Conn = new Conexao())
            {
                try
                {
                    Comando Command = new Comando(Conn, "PRC_B2B_CONS_PAISES_HABILITADOS");
                    Command.AddParametro("@PCOD_EMP", _Parametros.CodEmpresa);
                    Command.AddParametro("@PCOD_DIV", _Parametros.CodFilial);
                    Command.AddParametro("@PID_LOJA", _Parametros.IdLoja);

                    DataSet Ds = (DataSet)Command.ExecutaStoredProc(CSB.ReturnType.DataSet);

                    // The result is true whenever the procedure returns at least one row in its
                    // first table, regardless of the row contents.
                    Retorno = Ds.Tables[0].Rows.Count > 0;
                }
                catch (Exception ex)
                {
                    Retorno = false;
                    throw new Exception("Erro ao Consultar País(es) Habilitado(s). Msg.Orig.: " + ex.Message);
                }
            }

            return Retorno;
        }
    }
}
