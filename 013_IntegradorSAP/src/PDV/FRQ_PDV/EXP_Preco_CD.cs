/*
 * Exports the franchise replenishment price list for one company and division by running one
 * stored procedure inside a transaction. Any failure is written as an error job log entry (TIPO E)
 * instead of being thrown.
 */
using System;
using CAD_MSSQL;
using BrireZa.Sistema;
using BrireZa.Servico;

namespace Integrador_SAP.PDV.FRQ_PDV
{
    public class EXP_Preco_CD
    {
        public static void ExecutaExport(int pID_JOB, int pCOD_EMP, int pCOD_DIV)
        {
            // Declared outside the try so the catch can name the division in its log; it stays
            // empty if the Filiais lookup itself fails.
            string _COD_DIV_INTEGRACAO = "";

            using (Conexao cx = new Conexao())
            {
                try
                {
                    Filiais ObjFil = new Filiais(pCOD_EMP, pCOD_DIV);
                    _COD_DIV_INTEGRACAO = ObjFil.COD_DIV_INTEGRACAO;
                    // Branch data is read before the transaction opens, so only the stored
                    // procedure call is committed or rolled back as one unit.
                    cx.BeginTransacao();

                    Comando cmd = new Comando(cx, "PRC_AFVC_EXP_LISTAPRECO_CD_FRQ");
                    cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    cmd.AddParametro("@PCOD_LSTPRC", ObjFil.COD_LSTPRC_REPOSICAO, 10);
                    cmd.AddParametro("@PFRQ_VALUE", ObjFil.FRQ_VALUE, 60);
                    cmd.ExecutaStoredProc();
                    cx.CommitTransacao();
                }
                catch (Exception ex)
                {
                    cx.RollbackTransacao();
                    JobLog JL = new JobLog();
                    JL.ID_JOB = pID_JOB;
                    JL.ID_PDA = "";
                    JL.TEMPO_DURACAO = "0";
                    JL.TEXTO_LOG = "Erro: Não foi possível executar exportação do Preço CD, para a FRQ " + pCOD_DIV.ToString() + " - " + _COD_DIV_INTEGRACAO + "! Operação cancelada. Msg. Orig.: " + ex.Message;
                    JL.TIPO = "E";
                    JL.Inserir();
                }
            }
        }
    }
}
