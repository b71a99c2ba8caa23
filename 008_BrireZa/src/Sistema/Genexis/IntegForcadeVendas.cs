/*
 * Builds the sales-force export as one string: a stored procedure is run for the company and
 * division over the service date range, a fixed header line is written, then one fixed-width
 * detail line per returned row. Lines are joined by newlines, with none after the last. A row that
 * fails to format is skipped and its error is appended to sMsg, while a failure outside the
 * per-row handling returns an empty string. If no detail line is written, the header is dropped as
 * well and the result is empty.
 */
using CAD_MSSQL;
using System;
using System.Data;
using System.Text;

namespace BrireZa.Sistema.Genexis
{
    public class IntegForcadeVendas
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
                       "SP_ERP_CONS_FORCAVENDA_GENEXIS_DANONE");
                    xCmdp.AddParametro("@PCOD_EMP", pCOD_EMP);
                    xCmdp.AddParametro("@PCOD_DIV", pCOD_DIV);
                    xCmdp.AddParametro("@PGER_PERIODO", "N", 1);
                    xCmdp.AddParametro("@PDATA_INI", Parametros.DATA_INI_SERV.ToString(), 10);
                    xCmdp.AddParametro("@PDATA_FIM", Parametros.DATA_FIM_SERV.ToString(), 10);

                    IDataReader xRend = (IDataReader)xCmdp.ExecutaStoredProc(CSB.ReturnType.Reader);

                    StringBuilder HeaderP = new StringBuilder();
                    {
                        //Geracao do Header
                        try
                        {
                            // Header: "HFV" plus the layout version padded to 8 columns, then the
                            // CNPJ from ArqTexto._dtFabri padded to 14. Both are padded but never
                            // cut, so a longer value widens the line.
                            HeaderP.Append(("HFV" + Parametros.VERSAO_LAYOUT_FORCA_VENDAS.ToString()).PadRight(8, ' '));
                            HeaderP.Append(ArqTexto._dtFabri["CNPJ"].ToString().PadRight(14, ' '));

                            // EscrevePll is still empty here, so the header becomes the first
                            // line. The same test before every line writes a newline only between
                            // lines, never before the first.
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
                            sMsg = sMsg + "Erro ao processar Header das Vendas. Msg. Orig.: " + ex.Message;
                        }
                    }

                    // reg becomes true only once a detail line is fully appended, so rows that all
                    // fail count the same as no rows.
                    bool reg = false;
                    while (xRend.Read())
                    {
                        //Preenchimento do Layout
                        StringBuilder DetalheP = new StringBuilder();
                        {
                            try
                            {
                                // Detail layout within widths: D (1), CNPJ_DIST (14), CNPJ_CLI
                                // (18), then code and name for COD_GER/NOME_GER (13, 50),
                                // COD_SUP/NOME_SUP (13, 50) and COD_VEND/NOME_VEND (20, 50), 229
                                // columns. Substring cuts a field to its width, so a 60-character
                                // name keeps its first 50; the two CNPJ fields are only padded.
                                DetalheP.Append("D".PadRight(1, ' '));
                                DetalheP.Append(xRend["CNPJ_DIST"].ToString().PadRight(14, ' '));

                                DetalheP.Append(xRend["CNPJ_CLI"].ToString().PadRight(18, ' '));

                                DetalheP.Append(xRend["COD_GER"].ToString().PadRight(13, ' ').Substring(0, 13));

                                DetalheP.Append(xRend["NOME_GER"].ToString().PadRight(50, ' ').Substring(0, 50));

                                DetalheP.Append(xRend["COD_SUP"].ToString().PadRight(13, ' ').Substring(0, 13));

                                DetalheP.Append(xRend["NOME_SUP"].ToString().PadRight(50, ' ').Substring(0, 50));

                                DetalheP.Append(xRend["COD_VEND"].ToString().PadRight(20, ' ').Substring(0, 20));

                                DetalheP.Append(xRend["NOME_VEND"].ToString().PadRight(50, ' ').Substring(0, 50));

                                if (EscrevePll.ToString().Length == 0)
                                    EscrevePll.Append(DetalheP);
                                else
                                {
                                    EscrevePll.AppendLine("");
                                    EscrevePll.Append(DetalheP);
                                }

                                reg = true;
                            }
                            catch (Exception ex)
                            {
                                // DetalheP is new for each row, so a row that throws midway leaves
                                // no partial text in the output.
                                sMsg = sMsg + "Erro ao processar layout das Vendas. Msg. Orig.: " + ex.Message;
                            }
                        }
                    }

                    if (!reg)
                    {
                        // Removes the header as well, so both an empty query and a query whose
                        // rows all failed give "".
                        EscrevePll.Clear();

                    }
                }

                return EscrevePll.ToString();
            }
            catch (Exception ex)
            {
                // Failures opening the connection, running the procedure or reading rows end here,
                // and any text built so far is discarded.
                sMsg = sMsg + "Erro ao processar dados das Vendas. Msg. Orig.:" + ex.Message;
                return "";
            }
        }
    }
}
