/*
 * Builds a text block of fixed-width promotion records for one company and cash register by
 * running a stored procedure and formatting each row it returns. Records are joined by line
 * breaks. A row that fails to format is skipped and its error is added to the out message. A
 * failure of the whole run returns an empty string and extends that message.
 */
using System;
using System.Data;
using System.Text;
namespace BrabeRio.Modulos.PDV
{
    public class Promocao
    {
        /// <summary>
        /// Returns the joined records. sMsg stays empty when no error occurred.
        /// </summary>
        public static string Executar(int pCOD_EMP, int pCOD_CAIXA, out string sMsg)
        {
            StringBuilder result = new StringBuilder();
            sMsg = "";
            try
            {
                using (CAD_MSSQL.Conexao oConexao = new CAD_MSSQL.Conexao())
                {
                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(oConexao, "PRC_GERA_PROMO_CRIT_QTD_PDV");
                    cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    cmd.AddParametro("@PCOD_CAIXA", pCOD_CAIXA);
                    IDataReader dr = (IDataReader)cmd.ExecutaStoredProc(CSB.ReturnType.DataReader);
                    while (dr.Read())
                    {
                        StringBuilder oRegistro = new StringBuilder();
                        try
                        {                            
                            // Each record is a 4-character tag followed by four 11-character
                            // left-aligned fields. For example, product 123 becomes "123" plus
                            // eight spaces. PadRight only pads, so a longer value keeps its full
                            // length.
                            oRegistro.Append("PCQ".PadRight(4, ' '));
                            // A database null turns into an empty string through ToString, so the
                            // field is written as 0.
                            if (!string.IsNullOrEmpty(dr["COD_PROD"].ToString()))
                            {
                                // The product code goes through an int conversion, so a
                                // non-numeric value throws and the catch below drops this record.
                                int iCOD_PROD = Convert.ToInt32(dr["COD_PROD"]);
                                oRegistro.Append(iCOD_PROD.ToString().PadRight(11, ' '));
                            }
                            else
                                oRegistro.Append(0.ToString().PadRight(11, ' '));
                            // Quantities and the price are written in the string form the reader
                            // returns, without any conversion.
                            if (!string.IsNullOrEmpty(dr["QTD_MIN"].ToString()))
                                oRegistro.Append(dr["QTD_MIN"].ToString().PadRight(11, ' '));
                            else
                                oRegistro.Append(0.ToString().PadRight(11, ' '));
                            if (!string.IsNullOrEmpty(dr["QTD_MAX"].ToString()))
                                oRegistro.Append(dr["QTD_MAX"].ToString().PadRight(11, ' '));
                            else
                                oRegistro.Append(0.ToString().PadRight(11, ' '));
                            if (!string.IsNullOrEmpty(dr["VLR_VENDA"].ToString()))
                                oRegistro.Append(dr["VLR_VENDA"].ToString().PadRight(11, ' '));
                            else
                                oRegistro.Append(0.ToString().PadRight(11, ' '));

                            // A line break is added only before the second and later records, so
                            // the text has no trailing newline.
                            if (result.ToString().Length == 0)
                                result.Append(oRegistro);
                            else
                            {
                                result.AppendLine("");
                                result.Append(oRegistro);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Messages from several failed rows are joined with no separator
                            // between them.
                            sMsg += "Erro ao gerar registro para Promoção " + dr["COD_PROD"].ToString()
                                    + " - " + dr["QTD_MIN"].ToString().Trim()
                                    + " - " + dr["QTD_MAX"].ToString().Trim()
                                    + ". Msg. Orig.: " + ex.Message;
                        }
                    }
                }
                return result.ToString();
            }
            catch (Exception e)
            {
                // This is appended after any per-row messages already collected.
                sMsg = sMsg + "Erro ao processar dados para registros de Promoção. Msg. Orig.:" + e.Message;
                return "";
            }           
        }
    }
}
