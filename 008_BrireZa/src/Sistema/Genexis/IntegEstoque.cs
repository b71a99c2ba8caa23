/*
 * Builds the stock export block for the current manufacturer and branch: a header with layout
 * version, manufacturer CNPJ and today's date, then one line per stock row from the stored
 * procedure. The quantity format depends on VERSAO_LAYOUT_ESTOQUES. Versions "10" and "09" use an
 * 8-character field; any other version uses a 20-character decimal field followed by blank fields
 * and a unit code. Lines are joined, errors collected and empty results handled as in
 * IntegClientes.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using CAD_MSSQL;
using CSB;

using System.Data;
using BrireZa.Servico;
using Models = BrireZa.Sistema.Genexis;

namespace BrireZa.Sistema.Genexis
{
    public class IntegEstoque
    {
        /// <summary>
        /// Função que realiza a gravação do header de estoques
        /// </summary>
        /// <param name="pCOD_EMP">Código da empresa</param>
        /// <param name="pCOD_DIV">Código da filial</param>

        public static string Executar(int pCOD_EMP, Int32 pCOD_DIV, out String sMsg)
        {
            StringBuilder _Linhas = new StringBuilder();
            sMsg = "";
            try
            {
                using (var Conn = new CAD_MSSQL.Conexao())
                {
                    var Comm = new CAD_MSSQL.Comando(Conn, "SP_ERP_CONS_ESTOQUE_GENEXIS_DANONE");
                    Comm.AddParametro("@PCOD_EMP", pCOD_EMP);
                    // The branch is sent wrapped in parentheses, so 5 becomes "(5)". The
                    // manufacturer code comes from the current ArqTexto._dtFabri row, and the base
                    // date is today.
                    Comm.AddParametro("@PCOD_DIV", "(" + pCOD_DIV.ToString()  + ")", 7);
                    Comm.AddParametro("@PCOD_FAB", ArqTexto._dtFabri["COD_FABRIC"].ToString(), 3);
                    Comm.AddParametro("@PDT_BASE", DateTime.Now.ToString("yyyy-MM-dd"), 10);


                    IDataReader _DtReader = (IDataReader)Comm.ExecutaStoredProc(ReturnType.Reader);

                    StringBuilder _HType = new StringBuilder();

                    bool _Grava;

                    try
                    {
                        //Cabeçalho

                        _HType.Append(("HESTOQ" + Models.Parametros.VERSAO_LAYOUT_ESTOQUES.ToString()).PadRight(7, ' '));
                        // "HESTOQ" plus version is widened to 7 but not cut, so version "10" gives
                        // the 8-character "HESTOQ10". The CNPJ widened to 14 and today as yyyyMMdd
                        // follow.
                        _HType.Append(ArqTexto._dtFabri["CNPJ"].ToString().PadRight(14, ' '));
                        _HType.Append(DateTime.Now.ToString ("yyyyMMdd").PadRight(8, ' '));

                        if (_Linhas.ToString().Length == 0)
                            _Linhas.Append(_HType);
                        else
                        {
                            _Linhas.AppendLine("");
                            _Linhas.Append(_HType);
                        }

                    }
                    catch (Exception er)
                    {
                        sMsg = sMsg + "Erro ao processar Header do Estoque. Msg. Orig.: " + er.Message;
                    }

                    _Grava = false;

                    while (_DtReader.Read())
                    {

                        StringBuilder _DType = new StringBuilder();
                        try
                        {
                            _DType.Append("E".PadRight(1, ' '));
                            // CNPJ_DIST is widened to 14 but not cut, while COD_PROD is forced to
                            // exactly 14.
                            _DType.Append(_DtReader["CNPJ_DIST"].ToString().PadRight(14, ' '));
                            _DType.Append(_DtReader["COD_PROD"].ToString().PadRight(14, ' ').Substring(0, 14));

                            if (Models.Parametros.VERSAO_LAYOUT_ESTOQUES.ToString() == "10" || Models.Parametros.VERSAO_LAYOUT_ESTOQUES.ToString() == "09")
                            {
                                // Convert.ToDecimal parses the column text with the current
                                // culture. Text that does not parse throws, so the row is skipped
                                // with a message.
                                decimal valor = System.Convert.ToDecimal(_DtReader["ESTOQUE"].ToString());
                                // Whole values are written as zero-filled integers, so 42.0000
                                // gives "00000042". Values with a fraction keep their own text,
                                // zero-filled on the left and cut to 8 characters. A whole value
                                // beyond the Int32 range makes Convert.ToInt32 throw and skips the
                                // row.
                                if (valor > System.Math.Floor(valor))
                                { _DType.Append(_DtReader["ESTOQUE"].ToString().PadLeft(8, '0').Substring(0, 8)); }
                                else
                                {
                                    Int32 valor2 = System.Convert.ToInt32(valor);
                                    _DType.Append(valor2.ToString().PadLeft(8, '0').Substring(0, 8));
                                }
                            }
                            else
                            {
                                // The text depends on the current culture. Where '.' groups
                                // thousands and ',' marks decimals, 1234.5 gives "1.234,5000",
                                // then "1234,5000", then "1234.5000", and finally
                                // "000000000001234.5000" after zero-filling to 20.
                                _DType.Append((System.Convert.ToDecimal(_DtReader["ESTOQUE"].ToString())).ToString("#,##0.0000").Replace(".", "").Replace(",", ".").PadLeft(20, '0').Substring(0, 20));
                                // Two blank fields of 20 and 8 spaces follow, then the unit code:
                                // "0002" only when UNID is exactly "KG", and "0001" for any other
                                // value.
                                _DType.Append(" ".PadRight(20, ' '));
                                _DType.Append(" ".PadRight(8, ' '));
                                if (_DtReader["UNID"].ToString() == "KG")
                                    _DType.Append("0002".PadRight(4, ' '));
                                else
                                    _DType.Append("0001".PadRight(4, ' '));
                            }

                            if (_Linhas.ToString().Length == 0)
                                _Linhas.Append(_DType);
                            else
                            {
                                _Linhas.AppendLine("");
                                _Linhas.Append(_DType);
                            }

                            _Grava = true;
                        }
                        catch (Exception er)
                        {
                            sMsg = sMsg + "Erro ao processar layout do Estoque. Msg. Orig.: " + er.Message;
                        }

                        
                    }

                    // With no stock line appended, the header is dropped and an empty string is
                    // returned.
                    if (_Grava == false)
                    {
                        _Linhas.Clear();
                    }
                    
                } //fim using

                return _Linhas.ToString();
            }
            catch (Exception e)
            {
                // A failure outside the row loop, such as in the procedure call or in reading the
                // manufacturer code, returns an empty block with this message.
                sMsg = sMsg + "Erro ao processar dados do Estoque. Msg. Orig.:" + e.Message;
                return "";
            }
        }
    }
}
