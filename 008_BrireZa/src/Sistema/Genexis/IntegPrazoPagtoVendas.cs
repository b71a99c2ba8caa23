/*
 * Builds a fixed-width export of each sale's PRAZO. A stored procedure is run for the company,
 * division and service date range, filtered by the factory code and the COD_TIPO_MOVTO_VENDA list,
 * and each row becomes one detail line after a fixed header. A row that fails goes to sMsg and is
 * skipped, other failures return "", and no detail line means an empty result.
 */
using System;
using System.Data;
using System.Text;
using CAD_MSSQL;

namespace BrireZa.Sistema.Genexis
{
    public class IntegPrazoPagtoVendas
    {
        public static string Executar(int pCOD_EMP, int pCOD_DIV, out string sMsg)
        {




            StringBuilder EscrevePll = new StringBuilder();

            sMsg = "";

            try
            {
                using (Conexao xConn = new Conexao())
                {
                    // The ;1 suffix is SQL Server's numbered-procedure form, naming procedure
                    // number 1 of that name.
                    Comando xCmdp = new Comando(xConn,
                       "SP_ERP_CONS_PRAZOS_VENDAS_GENEXIS_DANONE;1");
                    xCmdp.AddParametro("@PCOD_EMP", pCOD_EMP);
                    xCmdp.AddParametro("@pCOD_DIV", pCOD_DIV);
                    xCmdp.AddParametro("@PDT_INI", Parametros.DATA_INI_SERV.ToString(), 10);
                    xCmdp.AddParametro("@PDT_FIM", Parametros.DATA_FIM_SERV.ToString(), 10);
                    xCmdp.AddParametro("@PCOD_FAB", ArqTexto._dtFabri["COD_FABRIC"].ToString(), 3);
                    // The movement type setting is wrapped in parentheses, so text X is sent as
                    // "(X)", at most 30 characters.
                    xCmdp.AddParametro("@PTIPO_MOVTO ", "(" + Parametros.COD_TIPO_MOVTO_VENDA.ToString() + ")", 30);

                    IDataReader xRend = (IDataReader)xCmdp.ExecutaStoredProc(CSB.ReturnType.Reader);

                    StringBuilder HeaderP = new StringBuilder();
                    {
                        //Geracao do Header
                        try
                        {
                            // Header: "HPRPGVDA" (8), CNPJ from ArqTexto._dtFabri (14) and
                            // Parametros.CNPJ_DIST (14), 36 columns.
                            HeaderP.Append("HPRPGVDA".PadRight(8, ' '));
                            HeaderP.Append(ArqTexto._dtFabri["CNPJ"].ToString().PadRight(14, ' '));
                            HeaderP.Append((Parametros.CNPJ_DIST).ToString().PadRight(14, ' '));

                            if (EscrevePll.ToString().Length == 0)
                                EscrevePll.Append(HeaderP);
                            else
                            {
                                EscrevePll.AppendLine("");
                                EscrevePll.Append(HeaderP);
                            }
                        }
                        catch (Exception ex)
                        {
                            sMsg = sMsg + "Erro ao processar Header dos Prazos Vendas . Msg. Orig.: " + ex.Message;
                        }
                    }

                    bool reg = false;
                    while (xRend.Read())
                    {
                        //Preenchimento do Layout
                        StringBuilder DetalheP = new StringBuilder();
                        {
                            try
                            {
                                // Detail: D (1), DT_VENDA as yyyyMMdd (8), NUM_DOC (20), CNPJ_CLI
                                // (14) and PRAZO (3), 46 columns. The text fields are cut to
                                // width, so a 25-character NUM_DOC keeps its first 20.
                                DetalheP.Append("D".PadRight(1, ' '));
                                // The date is parsed from text with the current culture. A null
                                // DT_VENDA gives "", which throws, so the row is skipped.
                                DetalheP.Append(Convert.ToDateTime(xRend["DT_VENDA"].ToString()).ToString("yyyyMMdd").PadRight(8, ' '));
                                DetalheP.Append(xRend["NUM_DOC"].ToString().PadRight(20, ' ').Substring(0, 20));
                                DetalheP.Append(xRend["CNPJ_CLI"].ToString().PadRight(14, ' ').Substring(0, 14));
                                // Zero-padded and then cut from the left: "45" gives "045".
                                DetalheP.Append(xRend["PRAZO"].ToString().PadLeft(3, '0').Substring(0, 3));

                                if (EscrevePll.ToString().Length == 0)
                                    EscrevePll.Append(DetalheP);
                                else
                                {
                                    EscrevePll.AppendLine("");
                                    EscrevePll.Append(DetalheP);
                                }

                                // Set only once a full line is appended, so rows that all fail
                                // leave it false.
                                reg = true;
                            }
                            catch (Exception ex)
                            {
                                sMsg = sMsg + "Erro ao processar Layout dos Prazos Vendas. Msg. Orig.: " + ex.Message;
                            }
                        }
                    }

                    if (!reg)
                    {
                        // Drops the header too, so no detail line gives "".
                        EscrevePll.Clear();

                    }
                }

                return EscrevePll.ToString();
            }
            catch (Exception ex)
            {
                // Failures in the connection, the procedure call or the reader end here and
                // discard the text built so far.
                sMsg = sMsg + "Erro ao processar dados dos Prazos Vendas. Msg. Orig.:" + ex.Message;
                return "";
            }
        }
    }
}
