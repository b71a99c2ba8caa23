/*
 * Builds the text of the sales export for one company and division. A stored procedure supplies
 * the sales, filtered by date range, manufacturer, sale and bonus movement types, and the
 * cancelled-order setting, all taken from Parametros and ArqTexto._dtFabri. A header line with
 * "HVENDA", the layout version and the manufacturer CNPJ comes first, then one fixed-width "D"
 * line per sale. VERSAO_LAYOUT_VENDAS decides how the quantity is written and whether the version
 * "11" trailing columns are added. Lines are joined and errors reported the same way as in the
 * product export, and the method returns "" when no sale line was built.
 */
using System;
using System.Text;
using CAD_MSSQL;
using System.Data;
using BrireZa.Servico;
using BrireZa.Sistema.Genexis;

namespace BrireZa.Sistema.Genexis
{
    public class IntegVendas
    {
        // ------------------------------------------------------------------------------
        // Montar Arquivo de Saída
        // ------------------------------------------------------------------------------
        public static string Executar(int pCOD_EMP, int pCOD_DIV, out string sMsg)
        {
            StringBuilder _linha = new StringBuilder();
            sMsg = "";

            try
            {
                using (Conexao _Conn = new Conexao())
                {
                    Comando _Cmd = new Comando(_Conn, "SP_ERP_CONS_VENDAS_GENEXIS_DANONE");
                    _Cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    _Cmd.AddParametro("@PCOD_DIV", pCOD_DIV);
                    _Cmd.AddParametro("@PDT_INI", Parametros.DATA_INI_SERV.ToString(), 10);
                    _Cmd.AddParametro("@PDT_FIM", Parametros.DATA_FIM_SERV.ToString(), 10);
                    _Cmd.AddParametro("@PCOD_FAB", ArqTexto._dtFabri["COD_FABRIC"].ToString(), 3);
                    // Each code list is wrapped in parentheses, so "1,5" is sent as "(1,5)".
                    // COD_TIPO_MOVTO_VENDA already has the bonus codes appended by Parametros.
                    _Cmd.AddParametro("@PTIPO_MOVTO", "(" + Parametros.COD_TIPO_MOVTO_BONIF.ToString() + ")", 30);
                    _Cmd.AddParametro("@PTIPO_MOVTO_VENDA", "(" + Parametros.COD_TIPO_MOVTO_VENDA.ToString() + ")", 30);
                    _Cmd.AddParametro("@PINF_PED_CANC", Parametros.INF_PED_CANC.ToString(), 1);
                    _Cmd.AddParametro("@PCOD_CLI_ATI_INAT", 1);
                    IDataReader _drVenda = (IDataReader)_Cmd.ExecutaStoredProc(CSB.ReturnType.DataReader);

                    //Monta Header do Arquivo
                    StringBuilder _linhaH = new StringBuilder();
                    try
                    {
                        // PadRight(6) does not cut, so version "10" gives "HVENDA10" and the CNPJ
                        // follows directly after it.
                        _linhaH.Append(("HVENDA" + Parametros.VERSAO_LAYOUT_VENDAS.ToString()).PadRight(6, ' '));
                        _linhaH.Append(ArqTexto._dtFabri["CNPJ"].ToString().PadRight(14, ' '));

                        if (_linha.ToString().Length == 0)
                            _linha.Append(_linhaH);
                        else
                        {
                            _linha.AppendLine("");
                            _linha.Append(_linhaH);
                        }
                    }
                    catch (Exception ex)
                    {
                        sMsg += "Erro ao processar Header das Vendas. Msg. Orig.: " + ex.Message;
                    }

                    bool _okVenda = false;

                    while (_drVenda.Read())
                    {
                        StringBuilder _convLinha = new StringBuilder();

                        try
                        {
                            _convLinha.Append("D".PadRight(1, ' '));
                            // Both CNPJ fields are padded but not cut, so longer values shift
                            // every column after them.
                            _convLinha.Append(_drVenda["CNPJ_DIST"].ToString().PadRight(14, ' '));
                            _convLinha.Append(_drVenda["CNPJ_CLI"].ToString().PadRight(18, ' '));
                            // DT_VENDA is turned into a string and parsed again with the current
                            // culture. A value that cannot be parsed makes the whole row be
                            // skipped.
                            _convLinha.Append(Convert.ToDateTime(_drVenda["DT_VENDA"].ToString()).ToString("yyyyMMdd").PadRight(8, ' '));
                            _convLinha.Append(_drVenda["NUM_DOC"].ToString().PadRight(20, ' ').Substring(0, 20));
                            _convLinha.Append(_drVenda["COD_PROD"].ToString().PadRight(14, ' ').Substring(0, 14));

                            // Versions "10" and "09" use the same code: the QTD text is written as
                            // 8 columns.
                            if (Parametros.VERSAO_LAYOUT_VENDAS.ToString() == "10")
                            {
                                // An empty QTD makes Substring throw, so that row is skipped with
                                // a message. For "-12", the sign is written first and the digits
                                // become "0000012", 8 columns in all. Longer values keep only
                                // their first 8 columns.
                                if (_drVenda["QTD"].ToString().Substring(0, 1) == "-")
                                {
                                    _convLinha.Append("-".PadLeft(1, ' '));
                                    _convLinha.Append(_drVenda["QTD"].ToString().PadLeft(7, '0').Replace("-", "0").Substring(0, 7));
                                }
                                else
                                    _convLinha.Append(_drVenda["QTD"].ToString().PadLeft(8, '0').Substring(0, 8));
                            }
                            else if (Parametros.VERSAO_LAYOUT_VENDAS.ToString() == "09")
                            {
                                if (_drVenda["QTD"].ToString().Substring(0, 1) == "-")
                                {
                                    _convLinha.Append("-".PadLeft(1, ' '));
                                    _convLinha.Append(_drVenda["QTD"].ToString().PadLeft(7, '0').Replace("-", "0").Substring(0, 7));
                                }
                                else
                                    _convLinha.Append(_drVenda["QTD"].ToString().PadLeft(8, '0').Substring(0, 8));
                            }
                            else
                            {
                                Double _Qtd = Convert.ToDouble(_drVenda["QTD_NUMERIC"].ToString());

                                if (_Qtd < 0)//Número Negativo
                                {
                                    _convLinha.Append("-".PadLeft(1, ' '));
                                    // The replacements expect comma decimals with dot grouping.
                                    // For -1234.5 the text "-1.234,5000" becomes "1234.5000",
                                    // padded to 19 digits after the "-", which gives 20 columns in
                                    // all.
                                    _convLinha.Append(Convert.ToDecimal(_drVenda["QTD_NUMERIC"].ToString()).ToString("#,##0.0000").Replace(".", "").Replace("-", "").Replace(",", ".").PadLeft(19, '0').Substring(0, 19));
                                }
                                else//Número Positivo
                                    _convLinha.Append(Convert.ToDecimal(_drVenda["QTD_NUMERIC"].ToString()).ToString("#,##0.0000").Replace(".", "").Replace("-", "").Replace(",", ".").PadLeft(20, '0').Substring(0, 20));
                            }

                            // This field is not cut. With comma decimals, 8.9 becomes "8,90", then
                            // "8.90", and is written as "00008.90".
                            _convLinha.Append(Convert.ToDecimal(_drVenda["PRECO_VENDA"].ToString()).ToString("#,##0.00").Replace(".", "").Replace(",", ".").PadLeft(8, '0'));
                            // The seller code is cut to 20 columns and followed by 10 spaces of
                            // filler.
                            _convLinha.Append(_drVenda["COD_VEND"].ToString().PadRight(20, ' ').Substring(0, 20));
                            _convLinha.Append(" ".PadRight(10, ' '));
                            // Only the first character of TIPO_DOC is kept, and an empty value
                            // gives a single space.
                            _convLinha.Append(_drVenda["TIPO_DOC"].ToString().PadLeft(1, ' ').Substring(0, 1));
                            // The postal code is split into its first 5 characters, a "-", then
                            // characters 5 to 7. "12345678" is written as "12345-678", and "12345"
                            // as "12345-" followed by three spaces.
                            _convLinha.Append(_drVenda["CEP"].ToString().PadRight(5, ' ').Substring(0, 5));
                            _convLinha.Append("-".PadRight(1, ' '));
                            _convLinha.Append(_drVenda["CEP"].ToString().PadRight(8, ' ').Substring(5, 3));
                            _convLinha.Append(_drVenda["COD_LOTE"].ToString().PadRight(13, ' ').Substring(0, 13));
                            // The lot expiry value is cut to 6 columns and the expiry day to 2.
                            _convLinha.Append(_drVenda["VALIDADE_LOTE"].ToString().PadRight(6, ' ').Substring(0, 6));
                            _convLinha.Append(_drVenda["DIA_VALIDADE_LOTE"].ToString().PadRight(2, ' ').Substring(0, 2));

                            // Only layout "11" adds these 13 columns: 9 spaces, then "0002" when
                            // UNID is exactly "KG" and "0001" for any other unit.
                            if (Parametros.VERSAO_LAYOUT_VENDAS.ToString() == "11")
                            {
                                _convLinha.Append(" ".PadRight(1, ' '));
                                _convLinha.Append(" ".PadRight(8, ' '));

                                if (_drVenda["UNID"].ToString() == "KG")
                                    _convLinha.Append("0002".PadRight(4, ' '));
                                else
                                    _convLinha.Append("0001".PadRight(4, ' '));
                            }

                            if (_linha.ToString().Length == 0)
                                _linha.Append(_convLinha);
                            else
                            {
                                _linha.AppendLine("");
                                _linha.Append(_convLinha);
                            }

                            // Set only after the line has been appended. If every row throws, the
                            // header is removed below as well.
                            _okVenda = true;
                        }
                        catch (Exception ex)
                        {
                            sMsg += "Erro ao processar layout das Vendas. Msg. Orig.: " + ex.Message;
                        }
                    }

                    if (_okVenda == false)
                    {
                        _linha.Clear();
                    }
                }

                return _linha.ToString();
            }
            catch (Exception ex)
            {
                sMsg += "Erro ao processar dados das Vendas. Msg. Orig.:" + ex.Message;
                return "";
            }
        }
    }
}
