/*
 * Builds the text of the product export for one company and division. A stored procedure, filtered
 * by the manufacturer code and the date range held in static fields, supplies the products. The
 * output starts with a header line of "HCADPROD" and today's date, then an "I" line with the
 * distributor CNPJ, then one fixed-width "V" line per product. Parametros.Pes_Parametros and
 * ArqTexto._dtFabri must already hold current values. Errors are added to sMsg instead of being
 * thrown. The method returns "" when no product line could be built or when the query fails.
 */
using System;
using System.Text;
using CAD_MSSQL;
using System.Data;
using BrireZa.Servico;
using BrireZa.Sistema.Genexis;

namespace BrireZa.Sistema.Genexis
{
    public class IntegProdutos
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
                    // The dates are sent as strings of at most 10 characters, which fits the
                    // yyyy-MM-dd form that Parametros stores.
                    Comando _Cmd = new Comando(_Conn, "SP_ERP_CONS_PRODUTOS_GENEXIS_DANONE");
                    _Cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    _Cmd.AddParametro("@PCOD_DIV", pCOD_DIV);
                    _Cmd.AddParametro("@PCOD_FAB", ArqTexto._dtFabri["COD_FABRIC"].ToString(), 3);
                    _Cmd.AddParametro("@PGER_PERIODO", "S", 1);
                    _Cmd.AddParametro("@PDATA_INI", Parametros.DATA_INI_SERV.ToString(), 10);
                    _Cmd.AddParametro("@PDATA_FIM", Parametros.DATA_FIM_SERV.ToString(), 10);
                    IDataReader _drProduto = (IDataReader)_Cmd.ExecutaStoredProc(CSB.ReturnType.DataReader);

                    //Monta Header do Arquivo
                    StringBuilder _linhaH = new StringBuilder();
                    try
                    {
                        // "HCADPROD" is padded to 11 columns and followed by the 8-digit date, so
                        // the header line is 19 characters long.
                        _linhaH.Append("HCADPROD".PadRight(11, ' '));
                        _linhaH.Append(DateTime.Now.ToString("yyyyMMdd"));

                        // The same joining rule is used for every line: the first piece is
                        // appended directly and each later piece comes after AppendLine(""), so
                        // lines are separated by Environment.NewLine and the text has no trailing
                        // newline.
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
                        sMsg += "Erro ao processar Header dos Produtos. Msg. Orig.: " + ex.Message;
                    }

                    //Identificador da Distrubuidora
                    StringBuilder _linhaI = new StringBuilder();
                    try
                    {
                        _linhaI.Append("I".PadRight(1, ' '));
                        // PadRight only lengthens the value, so a CNPJ longer than 14 characters
                        // is kept whole and makes this line wider.
                        _linhaI.Append(Parametros.CNPJ_DIST.ToString().PadRight(14, ' '));

                        if (_linha.ToString().Length == 0)
                            _linha.Append(_linhaI);
                        else
                        {
                            _linha.AppendLine("");
                            _linha.Append(_linhaI);
                        }
                    }
                    catch (Exception ex)
                    {
                        sMsg += "Erro ao processar Indentificar dos Produtos. Msg. Orig.: " + ex.Message;
                    }

                    bool _okProduto = false;

                    // Each product line is built in its own StringBuilder and added to _linha only
                    // after every field succeeds. A row that throws is left out completely and its
                    // error is added to sMsg.
                    while (_drProduto.Read())
                    {
                        StringBuilder _convLinha = new StringBuilder();

                        try
                        {
                            _convLinha.Append("V".PadRight(1, ' '));
                            // The manufacturer CNPJ is padded to 18 but not cut. Every other field
                            // is padded and then cut with Substring to its width, so the line is
                            // 277 characters when that CNPJ fits.
                            _convLinha.Append(ArqTexto._dtFabri["CNPJ"].ToString().PadRight(18, ' '));
                            // For example, a 35-character manufacturer name is cut to its first 30
                            // characters, and a 4-character one gets 26 trailing spaces.
                            _convLinha.Append(_drProduto["RAZAO_FABRICANTE"].ToString().PadRight(30, ' ').Substring(0, 30));
                            _convLinha.Append(_drProduto["COD_PROD"].ToString().PadRight(14, ' ').Substring(0, 14));
                            _convLinha.Append(_drProduto["TIPO_EMBALAGEM"].ToString().PadRight(1, ' ').Substring(0, 1));
                            _convLinha.Append(_drProduto["CODBARRAS"].ToString().PadRight(14, ' ').Substring(0, 14));
                            _convLinha.Append(_drProduto["TIPO_COD_BAR"].ToString().PadRight(1, ' ').Substring(0, 1));
                            _convLinha.Append(_drProduto["NOME_PRODUTO"].ToString().PadRight(100, ' ').Substring(0, 100));
                            _convLinha.Append(_drProduto["DIVISAO"].ToString().PadRight(40, ' ').Substring(0, 40));
                            _convLinha.Append(" ".PadRight(30, ' '));
                            _convLinha.Append(_drProduto["STATUS"].ToString().PadRight(1, ' ').Substring(0, 1));
                            _convLinha.Append(" ".PadRight(27, ' '));

                            if (_linha.ToString().Length == 0)
                                _linha.Append(_convLinha);
                            else
                            {
                                _linha.AppendLine("");
                                _linha.Append(_convLinha);
                            }

                            _okProduto = true;
                        }
                        catch (Exception ex)
                        {
                            sMsg += "Erro ao processar layout dos Produtos. Msg. Orig.: " + ex.Message;
                        }
                    }

                    // When no product line was added, the header and "I" lines are removed too, so
                    // the caller gets "" exactly as it would on an error.
                    if (_okProduto == false)
                    {
                        _linha.Clear();
                    }
                }
                return _linha.ToString();
            }
            catch (Exception ex)
            {
                // The message is added to any row errors already in sMsg, and the partial text is
                // thrown away.
                sMsg += "Erro ao processar dados dos Produtos. Msg. Orig.:" + ex.Message;
                return "";
            }
        }
    }
}
