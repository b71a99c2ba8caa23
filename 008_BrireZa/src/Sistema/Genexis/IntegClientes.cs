/*
 * Builds the client export block for the current manufacturer: a header line followed by one
 * fixed-width 320-character line per row of the client stored procedure, joined by line breaks.
 * Errors are added to sMsg rather than thrown. The block comes back empty when no client line was
 * formatted, and ArqTexto then writes an empty file.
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
    public class IntegClientes
    {
        /// <summary>
        /// Função que realiza a gravação do header de Clientes
        /// </summary>
        /// <param name="pCOD_EMP">Código da empresa</param>
        /// <param name="pCOD_DIV">Código da filial</param>

        public static string Executar(int pCOD_EMP, int pCOD_DIV, out String sMsg)
        {
            StringBuilder _Linhas = new StringBuilder();
            sMsg = "";
            try
            {
                using (var Conn = new CAD_MSSQL.Conexao())
                {
                    var Comm = new CAD_MSSQL.Comando(Conn, "SP_ERP_CONS_CLIENTES_GENEXIS_DANONE");
                    Comm.AddParametro("@PCOD_EMP", pCOD_EMP);
                    Comm.AddParametro("@PCOD_DIV", pCOD_DIV);
                    Comm.AddParametro("@PDATA_INI", Models.Parametros.DATA_INI_SERV.ToString(), 10);
                    Comm.AddParametro("@PDATA_FIM", Models.Parametros.DATA_FIM_SERV.ToString(), 10);
                    Comm.AddParametro("@PCOD_PES_CLI", Models.Parametros.PARAM_INT_CLI.ToString(), 1);
                    Comm.AddParametro("@PCOD_CLI_ATI_INAT", 1);

                    IDataReader _DtReader = (IDataReader)Comm.ExecutaStoredProc(ReturnType.Reader);

                    StringBuilder _Linha01 = new StringBuilder();

                    bool _Grava;

                    try
                    {
                        //Cabeçalho
                        _Linha01.Append(("HPDV" + Models.Parametros.VERSAO_LAYOUT_CLIENTES.ToString()).PadRight(8, ' '));
                        // The CNPJ comes from the manufacturer row the loop in ArqTexto is on.
                        // PadRight widens it to 14 but does not cut a longer value, and the "HPDV"
                        // plus version prefix is likewise only widened to 8.
                        _Linha01.Append(ArqTexto._dtFabri["CNPJ"].ToString().PadRight(14, ' '));


                        // Only the first line is appended bare; each later line is preceded by a
                        // line break, so the block has no trailing newline.
                        if (_Linhas.ToString().Length == 0)
                            _Linhas.Append(_Linha01);
                        else
                        {
                            _Linhas.AppendLine("");
                            _Linhas.Append(_Linha01);
                        }

                    }
                    catch (Exception er)
                    {
                        sMsg = sMsg + "Erro ao processar Header dos Clientes. Msg. Orig.: " + er.Message;
                    }

                    // Stays false unless at least one client line is appended; a block holding
                    // only the header is then cleared below.
                    _Grava = false;

                    while (_DtReader.Read())
                    {

                        StringBuilder _Linha02 = new StringBuilder();
                        try
                        {
                            // Each field uses PadRight(n).Substring(0, n), which gives exactly n
                            // characters. Shorter values are filled with spaces and longer ones
                            // are cut, so a 45-character RAZAO_SOCIAL keeps its first 40.
                            _Linha02.Append("D".PadRight(1, ' '));
                            _Linha02.Append(_DtReader["CNPJ_DIST"].ToString().PadRight(14, ' ').Substring(0, 14));
                            _Linha02.Append(_DtReader["CNPJ_CLI"].ToString().PadRight(18, ' ').Substring(0, 18));
                            _Linha02.Append(_DtReader["RAZAO_SOCIAL"].ToString().PadRight(40, ' ').Substring(0, 40));
                            _Linha02.Append(_DtReader["ENDERECO"].ToString().PadRight(40, ' ').Substring(0, 40));
                            _Linha02.Append(_DtReader["BAIRRO"].ToString().PadRight(30, ' ').Substring(0, 30));
                            // CEP is split into its first five and next three characters around a
                            // hyphen, so "01310100" gives "01310-100". A shorter CEP gets spaces
                            // in the missing positions.
                            _Linha02.Append(_DtReader["CEP"].ToString().PadRight(5, ' ').Substring(0, 5));
                            _Linha02.Append("-".PadRight(1, ' '));
                            _Linha02.Append(_DtReader["CEP"].ToString().PadRight(8, ' ').Substring(5, 3));
                            _Linha02.Append(_DtReader["CIDADE"].ToString().PadRight(30, ' ').Substring(0, 30));
                            _Linha02.Append(_DtReader["ESTADO"].ToString().PadRight(30, ' ').Substring(0, 30));
                            _Linha02.Append(_DtReader["RESPONSAVEL"].ToString().PadRight(20, ' ').Substring(0, 20));
                            _Linha02.Append(_DtReader["TELEFONES"].ToString().PadRight(40, ' ').Substring(0, 40));
                            // CNPJ_CLI is written a second time at this position, again 18 wide.
                            _Linha02.Append(_DtReader["CNPJ_CLI"].ToString().PadRight(18, ' ').Substring(0, 18));
                            _Linha02.Append(_DtReader["ROTA"].ToString().PadRight(10, ' ').Substring(0, 10));
                            _Linha02.Append(" ".PadRight(10, ' '));
                            _Linha02.Append(_DtReader["TIPO_LOJA"].ToString().PadRight(10, ' ').Substring(0, 10));
                           

                            if (_Linhas.ToString().Length == 0)
                                _Linhas.Append(_Linha02);
                            else
                            {
                                _Linhas.AppendLine("");
                                _Linhas.Append(_Linha02);
                            }

                             _Grava = true;


                        }
                        catch (Exception er)
                        {
                            // A failing row is left out and its message added; lines already
                            // appended stay in the block.
                            sMsg = sMsg + "Erro ao processar layout dos Clientes. Msg. Orig.: " + er.Message;
                        }

                        
                    }

                    if (_Grava == false)
                    {
                        _Linhas.Clear();
                    }
                    
                } //fim using
                return _Linhas.ToString();
            }
            catch (Exception e)
            {
                sMsg = sMsg + "Erro ao processar dados dos Clientes. Msg. Orig.:" + e.Message;
                // A failure outside the row loop, such as in the procedure call, discards the
                // whole block.
                return "";
            }
        }
    }
}
