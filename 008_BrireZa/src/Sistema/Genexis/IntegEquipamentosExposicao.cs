/*
 * Builds the display-equipment export block for the current manufacturer. It writes a header with
 * the manufacturer CNPJ and the distributor CNPJ from Parametros, then one line per row with
 * client CNPJ, equipment code and quantity. As in IntegClientes, lines are joined by line breaks,
 * errors go to sMsg, and an empty string is returned when no detail line was produced.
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
    public class IntegEquipamentosExposicao
    {
        public static string Executar(int pCOD_EMP, int pCOD_DIV, out String sMsg)
        {
            StringBuilder _Linhas = new StringBuilder();
            sMsg = "";
            try
            {
                using (var Conn = new CAD_MSSQL.Conexao())
                {
                    var Comm = new CAD_MSSQL.Comando(Conn, "SP_ERP_CONS_EQUIPEXP_GENEXIS_DANONE");
                    Comm.AddParametro("@PCOD_EMP", pCOD_EMP);
                    Comm.AddParametro("@PCOD_DIV", pCOD_DIV);
                    // The period flag is fixed to "S", and the date range comes from the
                    // Parametros static values.
                    Comm.AddParametro("@PGER_PERIODO", ("S"), 1);
                    Comm.AddParametro("@PDATA_INI", Models.Parametros.DATA_INI_SERV.ToString(), 10);
                    Comm.AddParametro("@PDATA_FIM", Models.Parametros.DATA_FIM_SERV.ToString(), 10);

                    IDataReader _DtReader = (IDataReader)Comm.ExecutaStoredProc(ReturnType.Reader);

                    StringBuilder _HType = new StringBuilder();

                    bool _Grava;


                    try
                    {
                        //Cabeçalho

                        _HType.Append(("HEQUIEXP").PadRight(8, ' '));
                        // The header is "HEQUIEXP" (already 8 characters), then the manufacturer
                        // CNPJ widened to 14, then CNPJ_DIST with no padding, so the header's
                        // length follows that value.
                        _HType.Append(ArqTexto._dtFabri["CNPJ"].ToString().PadRight(14, ' '));
                        _HType.Append(Models.Parametros.CNPJ_DIST.ToString());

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
                        sMsg = sMsg + "Erro ao processar Header dos Equipamentos de Exposição. Msg. Orig.: " + er.Message;
                    }
                    _Grava = false;
                    while (_DtReader.Read())
                    {

                        StringBuilder _DType = new StringBuilder();
                        try
                        {
                            _DType.Append("D".PadRight(1, ' '));
                            // CNPJ_CLI is widened to 14 but not cut, so a longer value shifts the
                            // following fields.
                            _DType.Append(_DtReader["CNPJ_CLI"].ToString().PadRight(14, ' '));
                            // Equipment and quantity are zero-filled on the left to 2 characters
                            // and then cut to their first 2. So 3 gives "03", while 125 gives
                            // "12".
                            _DType.Append(_DtReader["EQUIPAMENTO"].ToString().PadLeft(2, '0').Substring(0, 2));
                            _DType.Append(_DtReader["QTD"].ToString().PadLeft(2, '0').Substring(0, 2));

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
                            // The failing row is skipped, and the lines already appended stay.
                            sMsg = sMsg + "Erro ao processar layout dos Equipamentos de Exposição. Msg. Orig.: " + er.Message;
                        }

                       
                    }

                    // With no detail line, the header is dropped and an empty string is returned.
                    if (_Grava == false)
                    {
                        _Linhas.Clear();
                    }

                } //fim using

                return _Linhas.ToString();
            }
            catch (Exception e)
            {
                sMsg = sMsg + "Erro ao processar dados dos Equipamentos de Exposição. Msg. Orig.:" + e.Message;
                return "";
            }
        }
    }
}
