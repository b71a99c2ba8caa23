/*
 * Records states read from the shop into the local SQL Server database, and reports whether any
 * state is enabled for the configured company, branch and shop. RegistrarImportacao binds one
 * UpEstado's fields to a stored procedure on a connection the caller supplies. EstadosHabilitados
 * opens and disposes its own connection. Both methods key their call on the same three values from
 * _Parametros. Failures come back as a plain Exception whose message wraps the original one.
 */
using System;
using System.Data;
using UpApiPrestashop;
using Conexao = CAD_MSSQL.Conexao;
using Comando = CAD_MSSQL.Comando;
using static Bukimedia.PrestaSharp.Entities.state;
using static UpIntegracaoB2B.UpB2B;

namespace UpIntegracaoB2B
{
    /// <summary>
    /// Pairs the local UpEstado type with the PrestaSharp state entity in the generic base, which
    /// receives the shop parameters and the state list through the constructor.
    /// </summary>
    class UpB2BEstados : UpB2BEntidade<UpEstado, Bukimedia.PrestaSharp.Entities.state>
    {
        public UpB2BEstados(UpB2B.ShopParams Parametros, UpEstados Estados) : base(Parametros, Estados)
        {
        }

        #region Sobreescritas
        protected override DataSet GetDados(Conexao DbConnection)
        {
            throw new NotImplementedException();
        }

        protected override UpEstado GetEntidade(DataRow Row)
        {
            throw new NotImplementedException();
        }

        protected override void RegistrarIntegracao(Conexao DbConnection, UpEstado Estado, DataRow Row)
        {
            throw new NotImplementedException();
        }

        protected override void RegistrarImportacao(Conexao DbConnection, UpEstado Estado)
        {
            try
            {
                Comando Command = new Comando(DbConnection, "PRC_B2B_CONTROLA_INTEGRACAO_ESTADOS");
                Command.AddParametro("@PCOD_EMP", _Parametros.CodEmpresa);
                Command.AddParametro("@PCOD_DIV", _Parametros.CodFilial);
                Command.AddParametro("@PID_LOJA", _Parametros.IdLoja);
                Command.AddParametro("@PID_ESTADO", Estado.Id);
                // The country id reaches int through its text form. Text that is not an integer,
                // or a value beyond Int32 range such as 3000000000, makes Parse throw, and the
                // catch below rewraps it.
                Command.AddParametro("@PID_PAIS", Int32.Parse(Estado.IdCountry.ToString()));
                Command.AddParametro("@PISO_CODE", Estado.IsoCode, 5);
                Command.AddParametro("@PNOME", Estado.Name, false, 64);
                Command.AddParametro("@PATIVO", UpB2BHelpers.GetValueIntAsBoolChar(Estado.Active), 1);
                Command.AddParametro("@PAPI_TOKEN", Estado.ApiToken, false, 255);

                Command.ExecutaStoredProc();
            }
            catch (Exception ex)
            {
                // Only the original message text survives; the original exception type and stack
                // trace are not attached to the new exception.
                throw new Exception("Erro ao importar Estado. Msg. Orig.: " + ex.Message);
            }
        }
        #endregion

        public bool EstadosHabilitados()
        {
            bool Retorno = false;

            using (Conexao Conn = new Conexao())
            {
                try
                {
                    Comando Command = new Comando(Conn, "PRC_B2B_CONS_ESTADOS_HABILITADOS");
                    Command.AddParametro("@PCOD_EMP", _Parametros.CodEmpresa);
                    Command.AddParametro("@PCOD_DIV", _Parametros.CodFilial);
                    Command.AddParametro("@PID_LOJA", _Parametros.IdLoja);

                    DataSet Ds = (DataSet)Command.ExecutaStoredProc(CSB.ReturnType.DataSet);

                    // Any row in the first result table counts as enabled. One row or a hundred
                    // both give true; an empty table gives false.
                    Retorno = Ds.Tables[0].Rows.Count > 0;
                }
                catch (Exception ex)
                {
                    Retorno = false;
                    throw new Exception("Erro ao Consultar Estados Habilitados. Msg.Orig.: " + ex.Message);
                }
            }

            return Retorno;
        }
    }
}
