/*
 * Builds the seller objectives export: a stored procedure is run for the company and division over
 * the service date range, and the first row read supplies both the header line and the first
 * detail line. Each row gives one fixed-width line with seller, class and two formatted target
 * values. A row that fails is skipped and its error is appended to sMsg, while failures outside
 * the row handling return "". With no rows no header is built at all, and when no detail line is
 * written the result is empty.
 */
using System;
using System.Data;
using System.Text;
using CAD_MSSQL;

namespace BrireZa.Sistema.Genexis
{
    public class IntegObjetivosVendedor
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
                       "SP_ERP_CONS_OBJETIVOS_VENDEDOR_GENEXIS_DANONE");
                    xCmdp.AddParametro("@PCOD_EMP", pCOD_EMP);
                    xCmdp.AddParametro("@PCOD_DIV", pCOD_DIV);
                    xCmdp.AddParametro("@PGER_PERIODO", "S", 1);
                    xCmdp.AddParametro("@PDATA_INI", Parametros.DATA_INI_SERV.ToString(), 10);
                    xCmdp.AddParametro("@PDATA_FIM", Parametros.DATA_FIM_SERV.ToString(), 10);

                    IDataReader xRend = (IDataReader)xCmdp.ExecutaStoredProc(CSB.ReturnType.Reader);

                    bool reg = false;
                    // p1 marks that the header was written. It is set only after the header append
                    // succeeds, so a header that throws is tried again on the next row, and its
                    // error can then appear in sMsg once per row.
                    bool p1 = false;
                    while (xRend.Read())
                    {
                        if (p1 == false)
                        {
                            StringBuilder HeaderP = new StringBuilder();

                            //Geracao do Header
                            try
                            {
                                // Header: "HOBJVEND" (8), CNPJ from ArqTexto._dtFabri (14), then
                                // CNPJ_DIST (14), ANO (4) and MES (2) taken from the first row, 42
                                // columns within widths. ANO and MES are cut to width, so an ANO
                                // of "12345" keeps "1234".
                                HeaderP.Append("HOBJVEND".PadRight(8, ' '));
                                HeaderP.Append(ArqTexto._dtFabri["CNPJ"].ToString().PadRight(14, ' '));
                                HeaderP.Append(xRend["CNPJ_DIST"].ToString().PadRight(14, ' '));
                                HeaderP.Append(xRend["ANO"].ToString().PadRight(4, ' ').Substring(0, 4));
                                HeaderP.Append(xRend["MES"].ToString().PadRight(2, ' ').Substring(0, 2));

                                if (EscrevePll.ToString().Length == 0)
                                    EscrevePll.Append(HeaderP);
                                else
                                {
                                    EscrevePll.AppendLine("");
                                    EscrevePll.Append(HeaderP);
                                }
                                p1 = true;
                            }
                            catch (Exception ex)
                            {
                                sMsg = sMsg + "Erro ao processar Header dos Vendedores. Msg. Orig.: " + ex.Message;
                            }
                        }

                        //Preenchimento do Layout
                        StringBuilder DetalheP = new StringBuilder();
                        {
                            try
                            {
                                // Detail layout: D (1), VENDEDOR (20) and CLASSE (14), both cut to
                                // width, then META_QTD (10) and META_VLR (9), 54 columns in all.
                                DetalheP.Append("D".PadRight(1, ' '));
                                DetalheP.Append(xRend["VENDEDOR"].ToString().PadRight(20, ' ').Substring(0, 20));
                                DetalheP.Append(xRend["CLASSE"].ToString().PadRight(14, ' ').Substring(0, 14));
                                // Formats with the current culture, removes group separators,
                                // changes commas to dots and left-pads with zeros to 10. In a
                                // culture with "." as group and "," as decimal, 1234.5 gives
                                // "1.234,50", which becomes "1234.50", then "0001234.50".
                                DetalheP.Append(Convert.ToDecimal(xRend["META_QTD"].ToString()).ToString("#,##0.00").Replace(".", "").Replace(",", ".").PadLeft(10, '0').Substring(0, 10));
                                // Same conversion as META_QTD but 9 wide: 1234.5 gives "1234.50",
                                // then "001234.50". Substring keeps the left part, so "1234567.89"
                                // loses its last digit and becomes "1234567.8". A null value turns
                                // into an empty string, which Convert.ToDecimal rejects, so the
                                // row is skipped.
                                DetalheP.Append(Convert.ToDecimal(xRend["META_VLR"].ToString()).ToString("#,##0.00").Replace(".", "").Replace(",", ".").PadLeft(9, '0').Substring(0, 9));

                                if (EscrevePll.ToString().Length == 0)
                                    EscrevePll.Append(DetalheP);
                                else
                                {
                                    EscrevePll.AppendLine("");
                                    EscrevePll.Append(DetalheP);
                                }

                                // Set only after the line is appended, so reg stays false when
                                // every row fails.
                                reg = true;
                            }
                            catch (Exception ex)
                            {
                                sMsg = sMsg + "Erro ao processar layout dos Vendedores. Msg. Orig.: " + ex.Message;
                            }
                        }
                    }

                    if (!reg)
                    {
                        // Clears the header too when no detail line was written, so the caller
                        // gets "".
                        EscrevePll.Clear();

                    }
                }

                return EscrevePll.ToString();
            }
            catch (Exception ex)
            {
                // Errors from the connection, the procedure call or the reader end here and drop
                // any text built so far.
                sMsg = sMsg + "Erro ao processar dados dos Vendedores. Msg. Orig.:" + ex.Message;
                return "";
            }
        }
    }
}
