/*
 * Records version information in SQL Server. AtualizarVersao sends one version string to
 * PRC_INSERT_TVERSAO. ExecControleVersao first makes sure TSERV_CTRL exists, then walks a fixed
 * ascending list of server versions. For each listed version not greater than the installed one,
 * it inserts a row pairing that version with a second version and an obligation flag. The private
 * helpers rethrow database errors, so ExecControleVersao's catch stops the walk and writes an
 * event-log entry.
 */
using System;
using CAD_MSSQL;
using CSB;
using BrireZa.Servico;

namespace BrireZa.Sistema
{
    public class Versao
    {
        /// <summary>
        /// Company 1 and product 8 are fixed values, and the user parameter is sent as null.
        /// Failures are logged to JobLog without an ID_JOB.
        /// </summary>
        public void AtualizarVersao(String pVERSAO)
        {
            try
            {
                using (CAD_MSSQL.Conexao _db = new CAD_MSSQL.Conexao())
                {
                    // executa proc PRC_INSERT_TVERSAO
                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(_db, "PRC_INSERT_TVERSAO");
                    cmd.AddParametro("@PCOD_EMP", 1);
                    cmd.AddParametro("@PVERSAO", pVERSAO, 20);
                    cmd.AddParametro("@PPRODUTO", 8);
                    cmd.AddParametro("@PUSUARIO", null, 50);
                    cmd.ExecutaStoredProc();
                }
            }
            catch (Exception ex)
            {
                JobLog log = new JobLog();
                log.TEXTO_LOG = "Erro ao Executar AtualizarVersao() Msg. Orig.: " + ex.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// Creates TSERV_CTRL only when no user table of that name exists, so repeated calls do
        /// nothing. The primary key on (VERSAO_SERV, VERSAO_DRAVELIO) allows one row per version
        /// pair.
        /// </summary>
        private void CriaTabela()
        {
            // cria tabela TSERV_CTRL caso não exista
            using (Conexao _db = new Conexao())
            {
                try
                {
                    Comando cmd = new Comando(_db,
                            "IF NOT EXISTS (SELECT * FROM DBO.SYSOBJECTS WHERE ID = OBJECT_ID(N'[DBO].[TSERV_CTRL]') AND OBJECTPROPERTY(ID, N'ISUSERTABLE') = 1) BEGIN " +
                            "    CREATE TABLE TSERV_CTRL( " +
                            "        VERSAO_SERV VARCHAR(20), " +
                            "        VERSAO_DRAVELIO VARCHAR(20), " +
                            "        OBRIGA_VERSAO CHAR(1) NOT NULL CHECK (OBRIGA_VERSAO IN('S','N')), " +
                            "        DT_INCLUSAO DATETIME NOT NULL, " +
                            "        CONSTRAINT PK_TSERVCTRL_VERSAOSERVVERSAOMYUP PRIMARY KEY(VERSAO_SERV, VERSAO_DRAVELIO) " +
                            "    ) END ");

                    cmd.ExecutaNonQuery();
                }
                catch (Exception ex)
                {
                    // Only the message text reaches the caller, which is ExecControleVersao's
                    // catch.
                    throw new Exception(ex.Message);
                }
            }
        }
        /// <summary>
        /// Runs the given text as a non-query on a new connection. Failures surface as a new
        /// Exception carrying the original message.
        /// </summary>
        private void ExecScriptVersao(String Script)
        {
            using (Conexao _db = new Conexao())
            {
                try
                {
                    Comando cmd = new Comando(_db, Script);
                    cmd.ExecutaNonQuery();
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }
        }
        /// <summary>
        /// Inserts the version pair only if no row already has the same VERSAO_SERV and, treating
        /// NULL as "", the same VERSAO_DRAVELIO. Calling it again with the same pair therefore
        /// neither duplicates the row nor hits the primary key.
        /// </summary>
        private void ExecScriptVersao(String pVersaoServ, String pVersaoDraveLio, Boolean pObrigVersao)
        {
            using (Conexao _db = new Conexao())
            {
                try
                {
                    Comando cmd = new Comando(_db, "IF NOT EXISTS(SELECT VERSAO_SERV FROM TSERV_CTRL WHERE VERSAO_SERV = @PVERSAO_SERV AND ISNULL(VERSAO_DRAVELIO,'') = ISNULL(@PVERSAO_DRAVELIO,'')) BEGIN " +
                        "    INSERT INTO TSERV_CTRL(VERSAO_SERV, VERSAO_DRAVELIO, OBRIGA_VERSAO, DT_INCLUSAO) " +
                        "    VALUES(@PVERSAO_SERV, ISNULL(@PVERSAO_DRAVELIO,''), @POBRIGA_VERSAO, GETDATE()) END ");
                    cmd.AddParametro("@PVERSAO_SERV", pVersaoServ, 20);
                    cmd.AddParametro("@PVERSAO_DRAVELIO", pVersaoDraveLio, 20);
                    // Maps the flag to "S" or "N", the only values TSERV_CTRL's CHECK constraint
                    // accepts.
                    if (pObrigVersao) cmd.AddParametro("@POBRIGA_VERSAO", "S", 1);
                    else cmd.AddParametro("@POBRIGA_VERSAO", "N", 1);
                    cmd.ExecutaNonQuery();
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }
        }
        private Boolean TestaVersao(String VersaoInstall, String VersaoScript)
        {
            using (Conexao _db = new Conexao())
            {
                try
                {
                    Comando cmd = new Comando(_db,
                    "SELECT CASE WHEN @PVERSAO_INSTALL >= @PVERSAO_SCRIPT THEN 1 ELSE 0 END");
                    cmd.AddParametro("@PVERSAO_INSTALL", VersaoInstall, 20);
                    cmd.AddParametro("@PVERSAO_SCRIPT", VersaoScript, 20);
                    return ((Int32)cmd.ExecutaExecuteScalar() > 0);

                }
                catch (Exception)
                {
                    // Any failure, including a null scalar, counts as "not reached", so that
                    // version's row is skipped instead of stopping the walk.
                    return false;
                }
            }
        }
        public void ExecControleVersao(String VersaoInstall)
        {
            try
            {
                // The table must exist before the inserts below. If creation throws, no version is
                // checked.
                CriaTabela();
                if (TestaVersao(VersaoInstall, "31.12.11.0")) ExecScriptVersao("31.12.11.0", "11.12.11.0", true);
                if (TestaVersao(VersaoInstall, "31.12.11.1")) ExecScriptVersao("31.12.11.1", "11.12.11.0", true);
                if (TestaVersao(VersaoInstall, "31.12.12.0")) ExecScriptVersao("31.12.12.0", "", false);
                if (TestaVersao(VersaoInstall, "31.12.14.0")) ExecScriptVersao("31.12.14.0", "", false);
                if (TestaVersao(VersaoInstall, "31.12.14.1")) ExecScriptVersao("31.12.14.1", "", false);
                if (TestaVersao(VersaoInstall, "31.12.15.0")) ExecScriptVersao("31.12.15.0", "11.12.14.4", true);
                if (TestaVersao(VersaoInstall, "31.12.16.0")) ExecScriptVersao("31.12.16.0", "11.12.16.0", true);
                if (TestaVersao(VersaoInstall, "31.12.17.0")) ExecScriptVersao("31.12.17.0", "11.12.17.0", true);
                if (TestaVersao(VersaoInstall, "31.12.17.1")) ExecScriptVersao("31.12.17.1", "11.12.17.5", true);
                if (TestaVersao(VersaoInstall, "31.12.18.0")) ExecScriptVersao("31.12.18.0", "11.12.18.0", true);
                if (TestaVersao(VersaoInstall, "31.12.20.0")) ExecScriptVersao("31.12.20.0", "11.12.20.0", true);
                if (TestaVersao(VersaoInstall, "31.12.21.0")) ExecScriptVersao("31.12.21.0", "", false);
                if (TestaVersao(VersaoInstall, "31.12.21.1")) ExecScriptVersao("31.12.21.1", "", false);
                if (TestaVersao(VersaoInstall, "31.12.21.2")) ExecScriptVersao("31.12.21.2", "", false);

                if (TestaVersao(VersaoInstall, "31.13.11.0")) ExecScriptVersao("31.13.11.0", "11.13.11.1", true);
                if (TestaVersao(VersaoInstall, "31.13.12.0")) ExecScriptVersao("31.13.12.0", "", false);
                if (TestaVersao(VersaoInstall, "31.13.14.0")) ExecScriptVersao("31.13.14.0", "11.13.14.2", true);
                if (TestaVersao(VersaoInstall, "31.13.16.0")) ExecScriptVersao("31.13.16.0", "", false);
                if (TestaVersao(VersaoInstall, "31.13.17.0")) ExecScriptVersao("31.13.17.0", "11.13.15.0", true);
                if (TestaVersao(VersaoInstall, "31.13.17.1")) ExecScriptVersao("31.13.17.1", "11.13.15.0", true);
                if (TestaVersao(VersaoInstall, "31.13.18.0")) ExecScriptVersao("31.13.18.0", "11.13.18.2", false);
                if (TestaVersao(VersaoInstall, "31.13.19.0")) ExecScriptVersao("31.13.19.0", "", false);
                if (TestaVersao(VersaoInstall, "31.13.21.0")) ExecScriptVersao("31.13.21.0", "", false);

                if (TestaVersao(VersaoInstall, "31.14.11.0")) ExecScriptVersao("31.14.11.0", "", false);
            }
            catch (Exception ex)
            {
                JobLog log = new JobLog();
                // The error goes to the event viewer rather than JobLog, stamped with the local
                // time and the Windows user name. Entries after the failing one are not processed.
                log.GerarLogEventViewer("ExecControleVersao()",
                    "Erro ao Executar Controle Versão. Msg Orig.: " + ex.Message +
                    " -" + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " Por: " + Environment.UserName, "");
            }
        }
    }
}
