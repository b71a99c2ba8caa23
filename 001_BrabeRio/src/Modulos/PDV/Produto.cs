/*
 * Produces the product records for a point-of-sale terminal as fixed-width text, one line per row
 * returned by PRC_GERA_PRODUTOS_PDV for the given company and till. Each line starts with a "PRO "
 * marker followed by 30 values, each left-aligned and right-padded with spaces to its own width.
 * Numeric columns fall back to 0 when null or empty. Lines are joined by line breaks, with none at
 * the end. Errors are reported through sMsg instead of being thrown: a bad row is skipped and
 * described, while a failure outside the row loop discards everything and returns an empty string.
 */
using System;
using System.Data;
using System.Text;

using CAD_MSSQL;
using CSB;
using BrireZa;

namespace BrabeRio.Modulos.PDV
{
    public class Produto
    {
        /// <summary>
        /// Returns the joined lines. sMsg gathers error texts run together with no separator and
        /// stays empty when every row succeeds. An empty result with an empty sMsg means the
        /// procedure returned no rows.
        /// </summary>
        public static string Executar(int pCOD_EMP, int pCOD_CAIXA, out string sMsg)
        {
            StringBuilder ListaProdutos = new StringBuilder();
            sMsg = "";
            try
            {
                using (Conexao C = new Conexao())
                {
                    Comando Cmd = new Comando(C, "PRC_GERA_PRODUTOS_PDV");
                    Cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    Cmd.AddParametro("@PCOD_CAIXA", pCOD_CAIXA);
                    
                    IDataReader DR = (IDataReader)Cmd.ExecutaStoredProc(ReturnType.DataReader);
                    while (DR.Read())
                    {
                        // Each row is built in its own builder and added to the list only when
                        // complete, so a row that throws halfway leaves no partial text in the
                        // output.
                        StringBuilder LinhaProd = new StringBuilder();
                        try
                        {
                            // When every value fits its width, a line is exactly 423 characters: 4
                            // for the marker plus the widths used below. PadRight never truncates,
                            // so a longer value pushes every later field to the right and breaks
                            // the fixed positions.
                            LinhaProd.Append("PRO".PadRight(4, ' '));
                            LinhaProd.Append(DR["PROCOD"].ToString().PadRight(26, ' '));
                            LinhaProd.Append(DR["PRODES"].ToString().PadRight(61, ' '));
                            // Calling ToString on a database null gives an empty string, so this
                            // test catches both null and empty values.
                            if (!string.IsNullOrEmpty(DR["PROALI"].ToString()))
                            {
                                // decimal.ToInt32 truncates toward zero, so 17.5 is written as
                                // "17" and 0.9 as "0". The unboxing cast works only if Converter
                                // returns a boxed decimal.
                                int iVR = decimal.ToInt32((decimal)Converter.DataReaderToVar(DR, "PROALI", DbType.Decimal)); 
                                LinhaProd.Append(iVR.ToString().PadRight(14, ' '));
                            }
                            else
                                LinhaProd.Append(0.ToString().PadRight(14, ' '));

                            // Unlike PROALI, this value is written through its own ToString, so it
                            // keeps its fraction and uses the current culture's decimal separator.
                            if (!string.IsNullOrEmpty(DR["PROVEN"].ToString()))
                                LinhaProd.Append(DR["PROVEN"].ToString().PadRight(14, ' '));
                            else
                                LinhaProd.Append(0.ToString().PadRight(14, ' '));

                            // Columns without an empty check, like this one, become all spaces
                            // when null.
                            LinhaProd.Append(DR["PROUND"].ToString().PadRight(6, ' '));

                            if (!string.IsNullOrEmpty(DR["PROREDICM"].ToString()))
                                LinhaProd.Append(DR["PROREDICM"].ToString().PadRight(14, ' '));
                            else
                                LinhaProd.Append(0.ToString().PadRight(14, ' '));

                            if (!string.IsNullOrEmpty(DR["PROVRCUSTO"].ToString()))
                                LinhaProd.Append(DR["PROVRCUSTO"].ToString().PadRight(14, ' '));
                            else
                                LinhaProd.Append(0.ToString().PadRight(14, ' '));

                            if (!string.IsNullOrEmpty(DR["PRODESC"].ToString()))
                                LinhaProd.Append(DR["PRODESC"].ToString().PadRight(14, ' '));
                            else
                                LinhaProd.Append(0.ToString().PadRight(14, ' '));

                            if (!string.IsNullOrEmpty(DR["PROVRCMS"].ToString()))
                                LinhaProd.Append(DR["PROVRCMS"].ToString().PadRight(8, ' '));
                            else
                                LinhaProd.Append(0.ToString().PadRight(8, ' '));

                            if (!string.IsNullOrEmpty(DR["PROCODINT"].ToString()))
                            {
                                // The value is written as a plain integer in 11 characters; for
                                // example, 1234 is followed by 7 spaces.
                                int iProCod = Convert.ToInt32(Converter.DataReaderToVar(DR, "PROCODINT", DbType.Int32));
                                LinhaProd.Append(iProCod.ToString().PadRight(11, ' '));
                            }
                            else
                                LinhaProd.Append(0.ToString().PadRight(11, ' '));
                            
                            // With width 2, a one-character value gets one trailing space.
                            LinhaProd.Append(DR["PROTXTFISAPLTOD"].ToString().PadRight(2, ' '));

                            if (!string.IsNullOrEmpty(DR["PROFATOR"].ToString()))
                            {
                                // Truncated the same way as PROALI, so a factor of 2.5 is written
                                // as "2".
                                int iVR = decimal.ToInt32((decimal)Converter.DataReaderToVar(DR, "PROFATOR", DbType.Decimal)); 
                                LinhaProd.Append(iVR.ToString().PadRight(14, ' '));
                            }
                            else
                                LinhaProd.Append(0.ToString().PadRight(14, ' '));

                            if (!string.IsNullOrEmpty(DR["PROPE"].ToString()))
                                LinhaProd.Append(DR["PROPE"].ToString().PadRight(11, ' '));
                            else
                                LinhaProd.Append(0.ToString().PadRight(11, ' '));

                            LinhaProd.Append(DR["PROOBRFATUNDAUX"].ToString().PadRight(2, ' '));
                            LinhaProd.Append(DR["DESCR_IMP"].ToString().PadRight(61, ' '));

                            if (!string.IsNullOrEmpty(DR["TRIB_LEI_TRANSP"].ToString()))
                                LinhaProd.Append(DR["TRIB_LEI_TRANSP"].ToString().PadRight(17, ' '));
                            else
                                LinhaProd.Append(0.ToString().PadRight(17, ' '));

                            LinhaProd.Append(DR["PRONCM"].ToString().PadRight(9, ' '));
                            LinhaProd.Append(DR["PROCST_ICMS"].ToString().PadRight(4, ' '));
                            LinhaProd.Append(DR["PROCST_PIS"].ToString().PadRight(3, ' '));

                            if (!string.IsNullOrEmpty(DR["PROALIQ_PIS"].ToString()))
                                LinhaProd.Append(DR["PROALIQ_PIS"].ToString().PadRight(17, ' '));
                            else
                                LinhaProd.Append(0.ToString().PadRight(17, ' '));

                            LinhaProd.Append(DR["PROCST_COFINS"].ToString().PadRight(3, ' '));

                            if (!string.IsNullOrEmpty(DR["PROALIQ_COFINS"].ToString()))
                                LinhaProd.Append(DR["PROALIQ_COFINS"].ToString().PadRight(17, ' '));
                            else
                                LinhaProd.Append(0.ToString().PadRight(17, ' '));

                            LinhaProd.Append(DR["PROCST_IPI"].ToString().PadRight(3, ' '));

                            if (!string.IsNullOrEmpty(DR["PROALIQ_IPI"].ToString()))
                                LinhaProd.Append(DR["PROALIQ_IPI"].ToString().PadRight(10, ' '));
                            else
                                LinhaProd.Append(0.ToString().PadRight(10, ' '));

                            if (!string.IsNullOrEmpty(DR["PROFATOR_QTD_TRIB"].ToString()))
                                LinhaProd.Append(DR["PROFATOR_QTD_TRIB"].ToString().PadRight(17, ' '));
                            else
                                LinhaProd.Append(0.ToString().PadRight(17, ' '));

                            if (!string.IsNullOrEmpty(DR["PROVLR_IPI_PAUTA"].ToString()))
                                LinhaProd.Append(DR["PROVLR_IPI_PAUTA"].ToString().PadRight(17, ' '));
                            else
                                LinhaProd.Append(0.ToString().PadRight(17, ' '));

                            LinhaProd.Append(DR["PROORIGEM_MERC"].ToString().PadRight(2, ' '));
                            LinhaProd.Append(DR["PROCFOP"].ToString().PadRight(5, ' '));
                            LinhaProd.Append(DR["PROCODBARPE"].ToString().PadRight(15, ' '));
                            LinhaProd.Append(DR["PROCEST"].ToString().PadRight(8, ' '));                        

                            // The first line goes in bare, and each later line is preceded by
                            // AppendLine(""), which adds Environment.NewLine. The text therefore
                            // has no leading or trailing break.
                            if (ListaProdutos.ToString().Length == 0)
                                ListaProdutos.Append(LinhaProd);
                            else
                            {
                                ListaProdutos.AppendLine("");
                                ListaProdutos.Append(LinhaProd);
                            }

                        }
                        catch (Exception ex)
                        {
                            // The row is left out and the loop continues. This message reads
                            // PROCODINT and PRODES again, and messages from several failed rows
                            // are joined without separators.
                            sMsg += "Erro ao gerar registro para Produto " + DR["PROCODINT"].ToString() + " - " + DR["PRODES"].ToString().Trim() + ". Msg. Orig.: " + ex.Message;
                        }
                    }
                }
                return ListaProdutos.ToString(); ;
            }
            catch (Exception ex)
            {
                // A failure outside a single row, such as opening the connection or running the
                // procedure, returns an empty string even if some lines were already built.
                sMsg += "Erro ao processar dados para registros de Produtos. Msg. Orig.:" + ex.Message;
                return "";
            }
        }
    }
}
