/*
 * Runs one export stored procedure for a franchise division inside a transaction. It commits on
 * success; on any exception it rolls back and writes an error job log entry without rethrowing, so
 * callers see failures only in the log.
 */
using System;

namespace Integrador_SAP.PDV.FRQ_PDV
{
    public class EXP_LinhaFiscal
    {
        public static void ExecutaExport(int pID_JOB, int pCOD_EMP, int pCOD_DIV)
        {
            using (var con = new CAD_MSSQL.Conexao())
            {
                // Declared before the try so the error message can name the integration code. If
                // the Filiais lookup throws first, the message shows it as empty.
                String vCOD_DIV_INTEGRACAO = "";
                try
                {
                    BrireZa.Sistema.Filiais filial = new BrireZa.Sistema.Filiais(pCOD_EMP, pCOD_DIV);
                    vCOD_DIV_INTEGRACAO = filial.COD_DIV_INTEGRACAO;

                    con.BeginTransacao();

                    CAD_MSSQL.Comando comando = new CAD_MSSQL.Comando(con, "PRC_AFVC_EXP_LINHAFISCAL_FRQ");
                    comando.AddParametro("@PCOD_EMP", pCOD_EMP);
                    comando.AddParametro("@PCOD_DIV_INTEGRACAO", filial.COD_DIV_INTEGRACAO, 10);
                    comando.AddParametro("@PFRQ_VALUE", filial.FRQ_VALUE, 60);
                    // Nothing is read back from the procedure, so success is just the absence of
                    // an exception before the commit.
                    comando.ExecutaStoredProc();
                    con.CommitTransacao();
                }
                catch (Exception e)
                {
                    con.RollbackTransacao();
                    BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                    log.ID_JOB = pID_JOB;
                    log.ID_PDA = "";
                    log.TEMPO_DURACAO = "0";
                    log.TEXTO_LOG = "Erro: Não foi possível realizar exportação da linha fiscal, para Franquia " + 
                        pCOD_DIV.ToString() + " - " + vCOD_DIV_INTEGRACAO + "! Operação cancelada. Msg. Orig.: " + e.Message;
                    log.TIPO = "E";
                    log.Inserir();
                }
            }
        }
    }
}
