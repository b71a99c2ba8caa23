/*
 * Runs two stored-procedure exports for one branch: first the product-by-branch export, then the
 * distribution-center stock export. Both are keyed by the company code plus the
 * distribution-center supplier code and FRQ_VALUE loaded from Filiais. Errors are never rethrown.
 * Each method writes its own error JobLog entry (TIPO "E", no e-mail) and returns, so a failure in
 * the first export does not stop the second.
 */
using System;
using CAD_MSSQL;
using BrireZa.Servico;
using CSB;

namespace Integrador_SAP.PDV.FRQ_PDV
{
    public class EXP_Estoque_CD
    {
        public static void ExecutaExport(int pID_JOB, int pCOD_EMP, int pCOD_DIV)
        {
            // Declared before the try so the catch message can include them even when the failure
            // happens before they are assigned.
            string codDIVIntegracao = "";
            string codCentroDistribForn = "";

            try
            {
                BrireZa.Sistema.Filiais ObjFil = new BrireZa.Sistema.Filiais(pCOD_EMP, pCOD_DIV);
                codDIVIntegracao =        ObjFil.COD_DIV_INTEGRACAO;
                codCentroDistribForn =    ObjFil.COD_CENTRO_DISTRIB_FORN;

                // ---- Gera exportação dos cadastros de Produtos x Filial ----
                // ---- Usado para atualizar classe de estoque                 
                ProcessaProdxFilial(pID_JOB, pCOD_EMP, ObjFil.COD_CENTRO_DISTRIB_FORN, ObjFil);

                using (Conexao conexaoBD = new Conexao())
                {
                    Comando exe_comando = new Comando(conexaoBD, "PRC_AFVC_EXP_ESTOQUE_CD_FRQ");
                    exe_comando.AddParametro("@PCOD_EMP", pCOD_EMP);
                    // The parameter named for the integration division receives the
                    // distribution-center supplier code; codDIVIntegracao only appears in the
                    // error message.
                    exe_comando.AddParametro("@PCOD_DIV_INTEGRACAO", ObjFil.COD_CENTRO_DISTRIB_FORN, 10);
                    exe_comando.AddParametro("@PFRQ_VALUE", ObjFil.FRQ_VALUE, 60);

                    exe_comando.ExecutaStoredProc();
                }
            }
            catch (Exception e)
            {
                // Reached if the Filiais lookup or the stock procedure fails; the error is logged
                // and the caller sees a normal return.
                JobLog JobLog = new JobLog();

                JobLog.ENVIA_EMAIL = false;
                JobLog.ID_JOB = pID_JOB;
                JobLog.ID_PDA = "";
                JobLog.TEMPO_DURACAO = "0";
                JobLog.TEXTO_LOG = "Erro: Não foi possível executar exportação do estoque CD " + codCentroDistribForn +
                                                                       ", para FRQ " + pCOD_DIV.ToString() +
                                                                   " - " + codDIVIntegracao + ". Msg. Orig.: " +
                                                                   e.Message;
                JobLog.TIPO = "E";
                JobLog.Inserir();
            }
        }
        /// <summary>
        /// Calls PRC_AFVC_EXP_PRODXFILIAL_FRQ for the company, using the supplier code passed in by
        /// ExecutaExport and the branch's FRQ_VALUE; any failure becomes an "E" JobLog entry naming
        /// that code.
        /// </summary>
        private static void ProcessaProdxFilial(int pID_JOB, int pCOD_EMP, string pCOD_DIV_INTEGRACAO
                                                 , BrireZa.Sistema.Filiais ObjFil)
        {
            try
            {
                using (Conexao conexaoBD = new Conexao())
                {
                    Comando exe_comando = new Comando(conexaoBD, "PRC_AFVC_EXP_PRODXFILIAL_FRQ");
                    exe_comando.AddParametro("@PCOD_EMP", pCOD_EMP);
                    exe_comando.AddParametro("@PCOD_DIV_INTEGRACAO", pCOD_DIV_INTEGRACAO, 10);
                    exe_comando.AddParametro("@PFRQ_VALUE", ObjFil.FRQ_VALUE, 30);

                    exe_comando.ExecutaStoredProc();
                }
            }
            catch (Exception e)
            {
                JobLog JobLog = new JobLog();
                JobLog.ENVIA_EMAIL = false;
                JobLog.ID_JOB = pID_JOB;
                JobLog.ID_PDA = "";
                JobLog.TEMPO_DURACAO = "0";
                JobLog.TEXTO_LOG = "Erro: Não foi possível executar exportação do filial x produto, para FRQ " + 
                                    pCOD_DIV_INTEGRACAO + ". Msg. Orig.: " + e.Message;
                JobLog.TIPO = "E";
                JobLog.Inserir();
            }
        }
    }
}
