/*
 * Exports a price list for one company and division, then the price labels, by running two stored
 * procedures in turn. Both steps read the price-list code and FRQ_VALUE from one Filiais object,
 * built once in ExecutaExport. The labels step runs only after the price-list step has committed.
 * Each step opens its own connection and transaction and commits on success. On any exception it
 * rolls back and writes an "E" job-log entry instead of rethrowing. A failed labels step therefore
 * leaves the committed price list in place.
 */
using CAD_MSSQL;
using System;
using BrireZa;
using BrireZa.Sistema;
using BrireZa.Servico;

namespace Integrador_SAP.PDV.FRQ_PDV
{
    public class EXP_Preco_Filial
    {
        /// <summary>
        /// The Filiais object is built outside the try blocks, so an exception from its constructor
        /// reaches the caller, while failures in either procedure are only logged.
        /// </summary>
        public static void ExecutaExport(Int32 pID_JOB, Int32 pCOD_EMP, Int32 pCOD_DIV)
        {
            BrireZa.Sistema.Filiais ObjFil = new BrireZa.Sistema.Filiais(pCOD_EMP, pCOD_DIV);

            // The return value is the only link between the steps; false means the price list was
            // rolled back and logged, so no labels are exported.
            if (ExecBloco_ListaPreco(pID_JOB, pCOD_EMP, ObjFil))
                ExecBloco_Etiquetas(pID_JOB, pCOD_EMP, ObjFil);

        }

        /// <summary>
        /// Returns true only after CommitTransacao succeeds, and false after a rollback and a log
        /// entry.
        /// </summary>
        private static Boolean ExecBloco_ListaPreco (Int32 pID_JOB, Int32 pCOD_EMP, BrireZa.Sistema.Filiais ObjFil)
        {
            using (CAD_MSSQL.Conexao con = new CAD_MSSQL.Conexao())
            {
                try
                {
                    con.BeginTransacao();
                    Comando comExe = new Comando(con, "PRC_AFVC_EXP_LISTAPRECO_CD_FRQ");
                    comExe.AddParametro("@PCOD_EMP", pCOD_EMP);
                    // The labels procedure gets the same code and FRQ_VALUE, so both steps act on
                    // the same list.
                    comExe.AddParametro("@PCOD_LSTPRC", ObjFil.COD_LSTPRC_FRQ, 10);
                    comExe.AddParametro("@PFRQ_VALUE", ObjFil.FRQ_VALUE, 60);
                    comExe.ExecutaStoredProc();
                    con.CommitTransacao();
                    return true;
                }
                catch (Exception ex)
                {
                    // The rollback runs before the log is built, so a failed procedure leaves no
                    // partial price-list changes in this transaction.
                    con.RollbackTransacao();

                    BrireZa.Servico.JobLog jobLog = new JobLog
                    {
                        ID_JOB= pID_JOB,
                        ID_PDA ="",
                        TEXTO_LOG ="Erro: Não foi possível executar exportação do Preço Filial, para a FRQ " + ObjFil.COD_DIV + " - " + ObjFil.COD_DIV_INTEGRACAO + "! Operação cancelada. Msg. Orig.: " + ex.Message,
                        TEMPO_DURACAO = "0",
                        TIPO = "E",
                    };

                    jobLog.Inserir();
                    return false;
                }
            }

        }

        /// <summary>
        /// Returns nothing, so a failure here shows only in the job log, and the price list
        /// committed earlier is not undone.
        /// </summary>
        private static void ExecBloco_Etiquetas(Int32 pID_JOB, Int32 pCOD_EMP, BrireZa.Sistema.Filiais ObjFil)
        {
            using (CAD_MSSQL.Conexao con = new CAD_MSSQL.Conexao())
            {
                try
                {
                    con.BeginTransacao();
                    Comando comExe = new Comando(con, "PRC_AFVC_EXP_LOTEETIQGOND_PEND");
                    comExe.AddParametro("@PCOD_EMP", pCOD_EMP);
                    // Of the two procedures, only this one also receives COD_DIV_INTEGRACAO.
                    comExe.AddParametro("@PCOD_DIV_INTEGRACAO", ObjFil.COD_DIV_INTEGRACAO, 10);
                    comExe.AddParametro("@PCOD_LSTPRC", ObjFil.COD_LSTPRC_FRQ, 10);
                    comExe.AddParametro("@PFRQ_VALUE", ObjFil.FRQ_VALUE, 60);
                    comExe.ExecutaStoredProc();
                    con.CommitTransacao();
                }
                catch (Exception ex)
                {
                    con.RollbackTransacao();

                    BrireZa.Servico.JobLog jobLog = new JobLog
                    {
                        ID_JOB = pID_JOB,
                        ID_PDA = "",
                        TEXTO_LOG = "Erro: Não foi possível executar exportação Etiquetas de Preços, para a FRQ " + ObjFil.COD_DIV + " - " + ObjFil.COD_DIV_INTEGRACAO + "! Operação cancelada. Msg. Orig.: " + ex.Message,
                        TEMPO_DURACAO = "0",
                        TIPO = "E",
                    };

                    jobLog.Inserir();
                }
            }
        }
    }
}
