/*
 * Builds a fixed-width export of movement rows: a stored procedure is run for the company,
 * division and service date range, filtered by the factory code and the COD_TIPO_MOVTO_TROCA list.
 * Each row becomes one detail line after a header. The detail uses the same sign and price
 * handling as the orders export, but orders its fields differently and adds a fixed "2" column. A
 * row that fails goes to sMsg and is skipped, other failures return "", and no detail line means
 * an empty result.
 */
using System;
using System.Data;
using System.Text;
using CAD_MSSQL;

namespace BrireZa.Sistema.Genexis
{
    public class IntegPerdaTroca
    {
        public static string Executar(int pCOD_EMP, int pCOD_DIV, out string sMsg)
        {
            StringBuilder EscrevePll = new StringBuilder();
            sMsg = "";

            try
            {
                using (Conexao xConn = new Conexao())
                {
                    Comando xCmdp = new Comando(xConn,
                        "SP_ERP_CONS_TROCAS_GENEXIS_DANONE");
                    xCmdp.AddParametro("@PCOD_EMP", pCOD_EMP);
                    xCmdp.AddParametro("@PCOD_DIV", pCOD_DIV);
                    xCmdp.AddParametro("@PDT_INI", Parametros.DATA_INI_SERV.ToString(), 10);
                    xCmdp.AddParametro("@PDT_FIM", Parametros.DATA_FIM_SERV.ToString(), 10);
                    xCmdp.AddParametro("@PCOD_FAB", ArqTexto._dtFabri["COD_FABRIC"].ToString(), 3);
                    // The movement type setting is wrapped in parentheses, so text X is sent as
                    // "(X)", at most 30 characters.
                    xCmdp.AddParametro("@PTIPO_MOVTO", "(" + Parametros.COD_TIPO_MOVTO_TROCA.ToString() + ")", 30);

                    IDataReader xRend = (IDataReader)xCmdp.ExecutaStoredProc(CSB.ReturnType.Reader);

                    StringBuilder HeaderP = new StringBuilder();
                    {
                        //Geracao do Header
                        try
                        {
                            // Header: "HPERDDES" (8), CNPJ from ArqTexto._dtFabri (14) and
                            // Parametros.CNPJ_DIST (14), 36 columns, padded but not cut.
                            HeaderP.Append("HPERDDES".PadRight(8, ' '));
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
                            sMsg = sMsg + "Erro ao processar Header das Perdas e Trocas. Msg. Orig.: " + ex.Message;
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
                                // Detail layout: D (1), DT_VENDA as yyyyMMdd (8), the constant 2
                                // (1), NUM_DOC (20), CNPJ_CLI (14), COD_PROD (14), QTD (8),
                                // PRECO_VENDA (8), 74 columns. Here CNPJ_CLI is cut to 14, unlike
                                // in the orders export, and a positive QTD of "15" becomes
                                // "00000015".
                                DetalheP.Append("D".PadRight(1, ' '));
                                // DT_VENDA is read as text and parsed with the current culture. A
                                // null value gives "", which throws and skips the row.
                                DetalheP.Append(Convert.ToDateTime(xRend["DT_VENDA"].ToString()).ToString("yyyyMMdd").PadRight(8, ' '));
                                DetalheP.Append("2".PadRight(1, ' '));
                                DetalheP.Append(xRend["NUM_DOC"].ToString().PadRight(20, ' ').Substring(0, 20));
                                DetalheP.Append(xRend["CNPJ_CLI"].ToString().PadRight(14, ' ').Substring(0, 14));
                                DetalheP.Append(xRend["COD_PROD"].ToString().PadRight(14, ' ').Substring(0, 14));

                                // An empty QTD throws here and skips the row. Negative values take
                                // a "-" column and the minus inside the padded digits becomes "0",
                                // so -15 gives "-" plus "0000015", 8 columns as for positives.
                                if (xRend["QTD"].ToString().Substring(0, 1) == "-")
                                {
                                    DetalheP.Append("-".PadLeft(1, ' '));
                                    DetalheP.Append(xRend["QTD"].ToString().PadLeft(7, '0').Replace("-", "0").Substring(0, 7));
                                }
                                else
                                    DetalheP.Append(xRend["QTD"].ToString().PadLeft(8, '0').Substring(0, 8));
                                // As in orders, dots are removed before commas become dots. Under
                                // a comma-decimal culture, 1234.5 gives "1.234,50", then
                                // "1234,50", then "1234.50", then "01234.50".
                                DetalheP.Append(Convert.ToDecimal(xRend["PRECO_VENDA"].ToString()).ToString("#,##0.00").Replace(".", "").Replace(",", ".").PadLeft(8, '0').Substring(0, 8));

                                if (EscrevePll.ToString().Length == 0)
                                    EscrevePll.Append(DetalheP);
                                else
                                {
                                    EscrevePll.AppendLine("");
                                    EscrevePll.Append(DetalheP);
                                }

                                // Set only after a complete line is appended, so rows that all
                                // fail leave reg false.
                                reg = true;
                            }
                            catch (Exception ex)
                            {
                                sMsg = sMsg + "Erro ao processar layout das Perdas e Trocas. Msg. Orig.: " + ex.Message;
                            }
                        }
                    }

                    if (!reg)
                    {
                        // Clears the header as well, so no detail line means the caller gets "".
                        EscrevePll.Clear();

                    }
                }

                return EscrevePll.ToString();
            }
            catch (Exception ex)
            {
                // Connection, procedure and reader failures end here and drop the text built so
                // far.
                sMsg = sMsg + "Erro ao processar dados das Perdas e Trocas. Msg. Orig.:" + ex.Message;
                return "";
            }
        }
    }
}
