/*
 * Produces the salesperson records for a point-of-sale terminal as fixed-width text, one line per
 * row returned by PRC_GERA_VENDEDOR_PDV for the given company and till. Each line is "VDR ", then
 * the code in 11 characters, then the trimmed name in 100, using the same joining and sMsg error
 * pattern as the product records.
 */
using System;
using System.Data;
using System.Text;

using CAD_MSSQL;
using CSB;
using BrireZa;

namespace BrabeRio.Modulos.PDV
{
    public class Vendedor
    {
        public static string Executar(int pCOD_EMP, int pCOD_CAIXA, out string sMsg)
        {
            StringBuilder ListaVendedores = new StringBuilder();
            sMsg = "";
            try
            {
                using (Conexao C = new Conexao())
                {
                    Comando Cmd = new Comando(C, "PRC_GERA_VENDEDOR_PDV");
                    Cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    Cmd.AddParametro("@PCOD_CAIXA", pCOD_CAIXA);
                    
                    IDataReader DR = (IDataReader)Cmd.ExecutaStoredProc(ReturnType.DataReader);
                    while (DR.Read())
                    {
                        StringBuilder LinhaVend = new StringBuilder();
                        try
                        {
                            LinhaVend.Append("VDR".PadRight(4, ' '));
                            // A null or empty code is written as 0. Code 42 becomes "42" plus 9
                            // spaces, and a full line is 115 characters when the name fits.
                            if (!string.IsNullOrEmpty(DR["COD_VEND"].ToString()))
                            {
                                int iCodVend = Convert.ToInt32(DR["COD_VEND"]);
                                LinhaVend.Append(iCodVend.ToString().PadRight(11, ' '));
                            }
                            else
                                LinhaVend.Append(0.ToString().PadRight(11, ' '));
                            
                            // Trimming before padding means stored trailing spaces don't use up
                            // the 100 characters; a longer name is not cut.
                            LinhaVend.Append(DR["NOME"].ToString().Trim().PadRight(100, ' '));

                            if (ListaVendedores.ToString().Length == 0)
                                ListaVendedores.Append(LinhaVend);
                            else
                            {
                                ListaVendedores.AppendLine("");
                                ListaVendedores.Append(LinhaVend);
                            }

                        }
                        catch (Exception exV)
                        {
                            // The failing row is left out and described in sMsg, and the loop
                            // moves on to the next row.
                            sMsg += "Erro ao gerar registro para vendedor " + DR["COD_VEND"].ToString() + " - " + DR["NOME"].ToString().Trim() + ". Msg. Orig.: " + exV.Message;
                        }
                    }
                }

                return ListaVendedores.ToString();;
            }
            catch (Exception ex)
            {
                sMsg += "Erro ao processar dados para registros de Vendedores. Msg. Orig.:" + ex.Message;
                return "";
            }
        }
    }
}
