/*
 * Builds a fixed-width export of each client's PRAZO value: a stored procedure is run for the
 * company and division over the service date range, and each row becomes one line of client CNPJ
 * and PRAZO after a fixed header. A row that fails goes to sMsg and is skipped, and other failures
 * return "". If no detail line is written, the header is dropped and the result is empty.
 */
using System;
using System.Data;
using System.Text;
using CAD_MSSQL;

namespace BrireZa.Sistema.Genexis
{
    public class IntegPrazoPagtoClientes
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
                        "SP_ERP_CONS_PRAZOS_CLIENTES_GENEXIS_DANONE");
                    xCmdp.AddParametro("@PCOD_EMP", pCOD_EMP);
                    xCmdp.AddParametro("@PCOD_DIV", pCOD_DIV);
                    xCmdp.AddParametro("@PGER_PERIODO", "S", 1);
                    xCmdp.AddParametro("@PDATA_INI", Parametros.DATA_INI_SERV.ToString(), 10);
                    xCmdp.AddParametro("@PDATA_FIM", Parametros.DATA_FIM_SERV.ToString(), 10);
                    xCmdp.AddParametro("@PCOD_CLI_ATI_INAT", 1);

                    IDataReader xRend = (IDataReader)xCmdp.ExecutaStoredProc(CSB.ReturnType.Reader);

                    StringBuilder HeaderP = new StringBuilder();
                    {
                        //Geracao do Header
                        try
                        {
                            // Header: "HPRPGCLI" (8), CNPJ from ArqTexto._dtFabri (14) and
                            // Parametros.CNPJ_DIST (14), 36 columns, padded but not cut.
                            HeaderP.Append("HPRPGCLI".PadRight(8, ' '));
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
                            sMsg = sMsg + "Erro ao processar Header dos Prazos Clientes. Msg. Orig.: " + ex.Message;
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
                                // Detail: D (1), CNPJ_CLI (14, padded but not cut) and PRAZO (3),
                                // 18 columns for a 14-character CNPJ.
                                DetalheP.Append("D".PadRight(1, ' '));
                                DetalheP.Append(xRend["CNPJ_CLI"].ToString().PadRight(14, ' '));
                                // Zero-padded on the left and cut to the first three characters:
                                // "30" gives "030", "7" gives "007" and "1234" gives "123". A null
                                // PRAZO becomes "" and then "000".
                                DetalheP.Append(xRend["PRAZO"].ToString().PadLeft(3, '0').Substring(0, 3));

                                if (EscrevePll.ToString().Length == 0)
                                    EscrevePll.Append(DetalheP);
                                else
                                {
                                    EscrevePll.AppendLine("");
                                    EscrevePll.Append(DetalheP);
                                }

                                // Set only after a complete line is appended, so if every row
                                // fails the result is cleared below.
                                reg = true;
                            }
                            catch (Exception ex)
                            {
                                sMsg = sMsg + "Erro ao processar Layout dos Prazos Clientes. Msg. Orig.: " + ex.Message;
                            }
                        }
                    }

                    if (!reg)
                    {
                        // Also removes the header, so an empty or all-failed query yields "".
                        EscrevePll.Clear();

                    }
                }

                return EscrevePll.ToString();
            }
            catch (Exception ex)
            {
                // Connection, procedure and reader failures end here, and the partial text is
                // discarded.
                sMsg = sMsg + "Erro ao processar dados dos Prazos Clientes. Msg. Orig.:" + ex.Message;
                return "";
            }
        }
    }
}
