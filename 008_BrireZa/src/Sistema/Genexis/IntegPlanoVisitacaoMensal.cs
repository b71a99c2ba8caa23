/*
 * Builds the monthly visit plan export. Clients for today's date are read from one stored
 * procedure, and for each client a second procedure on its own connection returns the visit rules.
 * These rules mark each entry of a fresh PreencheDias as visited ("S") or not ("N"). The header
 * carries the current year and month, and each detail line holds the client CNPJ, the route and
 * one S or N column per day entry. A client whose formatting fails goes to sMsg and is skipped,
 * while a failure of the client query or of the second procedure call returns "".
 */
using System;
using System.Data;
using System.Text;
using CAD_MSSQL;

namespace BrireZa.Sistema.Genexis
{
    public class IntegPlanoVisitacaoMensal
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
                        "SP_ERP_CONS_CLIENTES_GENEXIS_DANONE");
                    xCmdp.AddParametro("@PCOD_EMP", pCOD_EMP);
                    xCmdp.AddParametro("@PCOD_DIV", pCOD_DIV);
                    // Both bounds are today's date as yyyy-MM-dd, exactly 10 characters, so the
                    // client query gets a one-day range of the day the export runs.
                    xCmdp.AddParametro("@PDATA_INI", DateTime.Now.ToString("yyyy-MM-dd"), 10);
                    xCmdp.AddParametro("@PDATA_FIM", DateTime.Now.ToString("yyyy-MM-dd"), 10);
                    xCmdp.AddParametro("@PCOD_PES_CLI", Parametros.PARAM_INT_CLI.ToString(), 2);
                    xCmdp.AddParametro("@PCOD_CLI_ATI_INAT", 1);

                    IDataReader xRend = (IDataReader)xCmdp.ExecutaStoredProc(CSB.ReturnType.Reader);

                    StringBuilder HeaderP = new StringBuilder();
                    {
                        //Geracao do Header
                        try
                        {
                            HeaderP.Append("HPLANVIS".PadRight(8, ' '));
                            HeaderP.Append(ArqTexto._dtFabri["CNPJ"].ToString().PadRight(14, ' '));
                            HeaderP.Append((Parametros.CNPJ_DIST).ToString().PadRight(14, ' '));
                            // Header: "HPLANVIS" (8), CNPJ from ArqTexto._dtFabri (14),
                            // Parametros.CNPJ_DIST (14) and the current yyyyMM (6), 42 columns.
                            // The month comes from the clock, not from the service date range.
                            HeaderP.Append((DateTime.Now).ToString("yyyyMM").PadRight(6, ' '));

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
                            sMsg = sMsg + "Erro ao processar Header Visitação Mensal. Msg. Orig.: " + ex.Message;
                        }
                    }

                    bool reg = false;

                    while (xRend.Read())
                    {
                        // A new PreencheDias is made for each client, so marks set for one client
                        // never carry into the next.
                        PreencheDias xDias = new PreencheDias();

                        // This connection is opened for each client while the client reader is
                        // still being read. It and the call below sit outside the per-client try,
                        // so a failure here ends the whole export with "".
                        using (Conexao xConn2 = new Conexao())
                        {
                            Comando xCmdp2 = new Comando(xConn2,
                                "SP_ERP_CONS_PLANO_DE_VISITACAO_GENEXIS_DANONE");
                            xCmdp2.AddParametro("@PCOD_CLI", xRend["COD_CLI"].ToString(), 8);

                            DataSet xRend2 = (DataSet)xCmdp2.ExecutaStoredProc(CSB.ReturnType.Data);

                            //Preenchimento do Layout
                            StringBuilder DetalheP = new StringBuilder();
                            {
                                string data = "";

                                try
                                {
                                    DetalheP.Append("D".PadRight(1, ' '));
                                    DetalheP.Append(xRend["CNPJ_CLI"].ToString().PadRight(14, ' '));
                                    DetalheP.Append(xRend["ROTA"].ToString().PadRight(20, ' ').Substring(0, 20));

                                    // With no rules the plan is 31 N columns, since
                                    // "N".PadRight(31, 'N') repeats N to 31 characters. With
                                    // rules, the columns come from _Dias instead, one per entry.
                                    if (xRend2.Tables[0].Rows.Count == 0)
                                        DetalheP.Append("N".PadRight(31, 'N'));
                                    else
                                    {
                                        // Every rule row goes over all day entries. An entry
                                        // already marked S is never changed, so the result is the
                                        // union of the rules. With a weekly rule for weekday A and
                                        // then one for weekday B, the first marks the A days S and
                                        // the rest N, and the second turns the B days to S while
                                        // the A days stay S. A row whose TIPO_VISITA is not 0, 1
                                        // or 2 changes nothing.
                                        foreach (DataRow xRow in xRend2.Tables[0].Rows)
                                        {
                                            //Settando o Dia de atendimento do cliente
                                            if (xRow["TIPO_VISITA"].ToString() == "0")
                                            {
                                                // Type 0: a valid day whose DIA_SEMANA matches the
                                                // row's VISITA is marked S, and every other unmarked
                                                // day N.
                                                foreach (PreencheDias.Dia xTrim in xDias._Dias)
                                                {
                                                    if (xTrim.VISITA != "S")
                                                    {
                                                        if (xTrim.DIA_VALIDO == "S" && xTrim.DIA_SEMANA == xRow["VISITA"].ToString())
                                                            xTrim.VISITA = "S";
                                                        else
                                                            xTrim.VISITA = "N";
                                                    }
                                                }

                                            }
                                            else if (xRow["TIPO_VISITA"].ToString() == "1")
                                            {
                                                // Type 1: as type 0, but the day's SEMANA_PAR_IMPAR
                                                // must also equal the row's, read as an integer. A
                                                // non-numeric value throws and skips the client.
                                                foreach (PreencheDias.Dia xTrim in xDias._Dias)
                                                {
                                                    if (xTrim.VISITA != "S")
                                                    {
                                                        if (xTrim.DIA_VALIDO == "S" && xTrim.DIA_SEMANA == xRow["VISITA"].ToString())
                                                        {
                                                            if (xTrim.SEMANA_PAR_IMPAR == Convert.ToInt32(xRow["SEMANA_PAR_IMPAR"].ToString()))
                                                                xTrim.VISITA = "S";
                                                            else
                                                                xTrim.VISITA = "N";
                                                        }
                                                        else
                                                            xTrim.VISITA = "N";
                                                    }
                                                }
                                            }
                                            else if (xRow["TIPO_VISITA"].ToString() == "2")
                                            {
                                                // Type 2: as type 0, but the row's SEMANA must also
                                                // equal the day's DIA_SEMANA_MES.
                                                foreach (PreencheDias.Dia xTrim in xDias._Dias)
                                                {
                                                    if (xTrim.VISITA != "S")
                                                    {
                                                        if (xTrim.DIA_VALIDO == "S" && xTrim.DIA_SEMANA == xRow["VISITA"].ToString())
                                                        {
                                                            // The day number is zero-padded to two digits: day 5
                                                            // gives "05", and day 12 stays "12".
                                                            if (xTrim.DIA.ToString().Length == 1)
                                                                data = 0 + xTrim.DIA.ToString();
                                                            else
                                                                data = xTrim.DIA.ToString();

                                                            // Parsing day/month/year follows the pt-BR
                                                            // culture, and an invalid date throws and skips this
                                                            // client's line. The result is not used afterwards.
                                                            DateTime xTrim2 = Convert.ToDateTime(data + "/" + DateTime.Now.ToString("MM") + "/" + DateTime.Now.ToString("yyyy"), new System.Globalization.CultureInfo("pt-BR"));

                                                            // This is a string comparison, so a SEMANA of "02"
                                                            // does not match a DIA_SEMANA_MES of 2, which
                                                            // converts to "2".
                                                            if (xRow["SEMANA"].ToString() == Convert.ToString(xTrim.DIA_SEMANA_MES))
                                                                xTrim.VISITA = "S";
                                                            else
                                                                xTrim.VISITA = "N";
                                                        }
                                                        else
                                                            xTrim.VISITA = "N";
                                                    }
                                                }
                                            }
                                        }
                                        // Writes one column per day entry in order, after all
                                        // rules are applied. PadRight(1) turns an empty VISITA
                                        // into a space.
                                        foreach (PreencheDias.Dia xRow in xDias._Dias)
                                        {
                                            DetalheP.Append(xRow.VISITA.PadRight(1, ' '));
                                        }
                                    }



                                    if (EscrevePll.ToString().Length == 0)
                                        EscrevePll.Append(DetalheP);
                                    else
                                    {
                                        EscrevePll.AppendLine("");
                                        EscrevePll.Append(DetalheP);
                                    }

                                    // Set only after a client's line is appended, so clients that
                                    // all fail leave reg false.
                                    reg = true;
                                }
                                catch (Exception ex)
                                {
                                    sMsg = sMsg + "Erro ao processar layout Visitação Mensal. Msg. Orig.: " + ex.Message;
                                }
                            }
                        }
                    }

                    if (!reg)
                    {
                        // Clears the header too, so with no client line the caller gets "".
                        EscrevePll.Clear();

                    }
                }

                return EscrevePll.ToString();
            }
            catch (Exception ex)
            {
                // Besides connection and reader errors, failures of the per-client procedure call
                // end here and drop every line built so far.
                sMsg = sMsg + "Erro ao processar dados Visitação Mensal. Msg. Orig.:" + ex.Message;
                return "";
            }
        }

    }
}
