/*
 * Rebuilds product taxation rows in CE_PRODUTOS_TRIB, choosing the path from localChamada. For
 * "franquia", one transaction deletes all local rows and reloads them from the database named by
 * db; on failure, the work is rolled back and an error entry is written to the job log. For
 * "franqueadora", the parameterless PRC_ALIMENTA_TRIBUTACAO_FRANQUIA is run instead. For any other
 * value, only a Conexao is created and disposed.
 */
using System;
using CAD_MSSQL;
using BrireZa.Servico;
using Integrador_Franquias;

namespace Integrador_Franquias
{
    public class TributacaoFRQ : IDisposable
    {
        public void IntegraTributacao(int pID_JOB, string db = "", string localChamada = "")
        {
            using (Conexao Cn = new Conexao())
            {
                if (localChamada == "franquia")
                {
                    try
                    {
                        // The delete and the reload share this transaction, so the commit or the
                        // rollback covers both together.
                        Cn.BeginTransacao();

                        Comando CmdDel = new Comando(Cn, "DELETE FROM CE_PRODUTOS_TRIB");
                        CmdDel.ExecutaNonQuery();

                        Comando Cmd = new Comando(Cn, "PRC_ALIMENTA_TABS_FRANQUIA");

                        // Keeps rows for products already in CE_PRODUTOS, for UF values used in
                        // TDIVISAO and for CFOP codes that TDIVISAO reaches through TCFO. After
                        // the delete above, the final NOT EXISTS only guards against repeated
                        // COD_PROD, UF and CFOP triples.
                        string where = "";
                        where = "EXISTS (SELECT 1 FROM CE_PRODUTOS WHERE TRIB.COD_PROD = COD_PROD )";
                        where += " AND UF IN (SELECT DISTINCT UF FROM TDIVISAO)";
                        where += " AND CFOP IN (SELECT DISTINCT C.COD_FISCAL FROM TDIVISAO D INNER JOIN TCFO C ON D.COD_EMP = C.COD_EMP AND D.COD_CFO = C.COD_CFO)";
                        where += " AND NOT EXISTS (SELECT 1 FROM CE_PRODUTOS_TRIB WHERE TRIB.COD_PROD = COD_PROD AND TRIB.UF = UF AND TRIB.CFOP = CFOP)";

                        Cmd.AddParametro("@TABELA", "CE_PRODUTOS_TRIB");
                        Cmd.AddParametro("@WHERE", where, 5000, false);
                        Cmd.AddParametro("@BANCO", db, 100, false);
                        Cmd.AddParametro("@APELIDO_TAB", "TRIB", 10, false);
                        Cmd.ExecutaStoredProc();

                        Cn.CommitTransacao();
                    }
                    catch(Exception ex)
                    {
                        // The exception is not rethrown, so the caller returns normally. pID_JOB
                        // is used only here, and a JobLog entry with TIPO "E" carries the message.
                        // If the rollback itself throws, no log is written.
                        Cn.RollbackTransacao();

                        JobLog job = new JobLog();
                        job.ID_JOB = pID_JOB;
                        job.ID_PDA = "";
                        job.TEMPO_DURACAO = "0";
                        job.TEXTO_LOG = "Erro: Não foram inseridos novas tributações. Mensagem Original: " + ex.Message;
                        job.TIPO = "E";
                        job.Inserir();
                    }

                }
                else if (localChamada == "franqueadora")
                {
                    // This branch has no try/catch and ignores db, so any exception reaches the
                    // caller.
                    Comando Cmd = new Comando(Cn, "PRC_ALIMENTA_TRIBUTACAO_FRANQUIA");
                    Cmd.ExecutaStoredProc();
                }
            }
        }

        #region Métodos do IDisposable

        public void Dispose()
        {
            try
            {
                GC.SuppressFinalize(this);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        #endregion
    }
}
