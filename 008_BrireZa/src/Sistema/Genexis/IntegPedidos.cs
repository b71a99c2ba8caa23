/*
 * Builds the orders export: a stored procedure is run for the company, division and service date
 * range, filtered by the factory code, the COD_TIPO_MOVTO_BONIF and COD_TIPO_MOVTO_VENDA lists and
 * INF_PED_CANC. Each returned row becomes one fixed-width detail line after a fixed header.
 * Quantities keep a sign column, and prices are reformatted with a dot as decimal separator. A row
 * that fails goes to sMsg and is skipped, other failures return "", and no detail line means an
 * empty result.
 */
using System;
using System.Data;
using System.Text;
using CAD_MSSQL;

namespace BrireZa.Sistema.Genexis
{
    public class IntegPedidos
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
                        "SP_ERP_CONS_VENDAS_GENEXIS_DANONE");
                    xCmdp.AddParametro("@PCOD_EMP", pCOD_EMP);
                    xCmdp.AddParametro("@PCOD_DIV", pCOD_DIV);
                    xCmdp.AddParametro("@PDT_INI ", Parametros.DATA_INI_SERV.ToString(), 10);
                    xCmdp.AddParametro("@PDT_FIM", Parametros.DATA_FIM_SERV.ToString(), 10);
                    // The factory code comes from ArqTexto._dtFabri and is sent as text of at most
                    // 3 characters.
                    xCmdp.AddParametro("@PCOD_FAB", ArqTexto._dtFabri["COD_FABRIC"].ToString(), 3);
                    // Each movement type setting is wrapped in parentheses, so a configured text X
                    // is sent as "(X)", up to 30 characters.
                    xCmdp.AddParametro("@PTIPO_MOVTO", "(" + Parametros.COD_TIPO_MOVTO_BONIF.ToString() + ")", 30);
                    xCmdp.AddParametro("@PTIPO_MOVTO_VENDA", "(" + Parametros.COD_TIPO_MOVTO_VENDA.ToString() + ")", 30);
                    xCmdp.AddParametro("@PINF_PED_CANC", Parametros.INF_PED_CANC.ToString(), 1);
                    xCmdp.AddParametro("@PCOD_CLI_ATI_INAT", 1);

                    IDataReader xRend = (IDataReader)xCmdp.ExecutaStoredProc(CSB.ReturnType.Reader);

                    StringBuilder HeaderP = new StringBuilder();
                    {
                        //Geracao do Header
                        try
                        {
                            // Header: "HPEDIDO" (7), CNPJ from ArqTexto._dtFabri (14) and
                            // Parametros.CNPJ_DIST (14), 35 columns; these fields are padded but
                            // not cut.
                            HeaderP.Append("HPEDIDO".PadRight(7, ' '));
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
                            sMsg = sMsg + "Erro ao processar Header dos Pedidos. Msg. Orig.: " + ex.Message;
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
                                // Detail layout within widths: D (1), CNPJ_CLI (14), DT_VENDA (8),
                                // NUM_DOC (20), COD_VEND (20), COD_PROD (14), QTD (8), PRECO_VENDA
                                // (8), PRAZO (3), 96 columns. A positive QTD of "15" is
                                // zero-padded to "00000015".
                                DetalheP.Append("D".PadRight(1, ' '));
                                DetalheP.Append(xRend["CNPJ_CLI"].ToString().PadRight(14, ' '));
                                // The date is turned into text and parsed back with the current
                                // culture, then written as yyyyMMdd, which is already 8
                                // characters. A null DT_VENDA gives "", the parse throws and the
                                // row is skipped.
                                DetalheP.Append(Convert.ToDateTime(xRend["DT_VENDA"].ToString()).ToString("yyyyMMdd").PadRight(8, ' '));
                                DetalheP.Append(xRend["NUM_DOC"].ToString().PadRight(20, ' ').Substring(0, 20));
                                DetalheP.Append(xRend["COD_VEND"].ToString().PadRight(20, ' ').Substring(0, 20));
                                DetalheP.Append(xRend["COD_PROD"].ToString().PadRight(14, ' ').Substring(0, 14));

                                // An empty QTD makes Substring throw, so that row is skipped.
                                // Negative quantities carry the sign in the first column of the
                                // 8-column field, followed by 7 digits.
                                if (xRend["QTD"].ToString().Substring(0, 1) == "-")
                                {
                                    // This single column holds the sign, and the 7 digits that
                                    // follow complete the 8-column quantity field.
                                    DetalheP.Append("-".PadLeft(1, ' '));
                                    // Pads before replacing the sign: -15 gives "0000-15", then
                                    // "0000015", after the "-" column, so negative lines keep the
                                    // same length as positive ones.
                                    DetalheP.Append(xRend["QTD"].ToString().PadLeft(7, '0').Replace("-", "0").Substring(0, 7));
                                }
                                else
                                    DetalheP.Append(xRend["QTD"].ToString().PadLeft(8, '0').Substring(0, 8));

                                // Group separators are removed before commas become dots. Under a
                                // comma-decimal culture, 1234.5 gives "1.234,50", then "1234.50",
                                // then "01234.50".
                                DetalheP.Append(Convert.ToDecimal(xRend["PRECO_VENDA"].ToString()).ToString("#,##0.00").Replace(".", "").Replace(",", ".").PadLeft(8, '0').Substring(0, 8));
                                // PRAZO is zero-padded and cut from the left: "7" gives "007",
                                // while "1234" keeps "123".
                                DetalheP.Append(xRend["PRAZO"].ToString().PadLeft(3, '0').Substring(0, 3));

                                if (EscrevePll.ToString().Length == 0)
                                    EscrevePll.Append(DetalheP);
                                else
                                {
                                    EscrevePll.AppendLine("");
                                    EscrevePll.Append(DetalheP);
                                }

                                // Set only after the line is appended, so a result whose rows all
                                // fail is cleared below.
                                reg = true;
                            }
                            catch (Exception ex)
                            {
                                sMsg = sMsg + "Erro ao processar layout dos Pedidos. Msg. Orig.: " + ex.Message;
                            }
                        }
                    }

                    if (!reg)
                    {
                        // Drops the header when no detail line exists, so the result is "".
                        EscrevePll.Clear();

                    }
                }

                return EscrevePll.ToString();
            }
            catch (Exception ex)
            {
                // Failures in the connection, the procedure call or reading end here, and any text
                // built so far is discarded.
                sMsg = sMsg + "Erro ao processar dados dos Pedidos. Msg. Orig.:" + ex.Message;
                return "";
            }

        }
    }
}
