/*
 * Produces a fixed-width text block of product kit rows for the point of sale, one line per row
 * returned by PRC_GERA_KIT_VENDA_PDV for the given company. Errors are reported through sMsg
 * instead of exceptions: a failing row is skipped and its message appended, while a failure
 * outside the row loop discards the result and returns an empty string.
 */
using System;
using CAD_MSSQL;
using CSB;
using System.Data;
using System.Text;

namespace BrabeRio.Modulos.PDV
{
    public class Kit
    {
        public static String Executar(Int32 pCOD_EMP, out String sMsg)
        {
            StringBuilder stb_kit = new StringBuilder();
            sMsg = "";
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando cmd = new Comando(conn, "PRC_GERA_KIT_VENDA_PDV");
                    cmd.AddParametro("@PCOD_EMP", pCOD_EMP);

                    IDataReader rd = (IDataReader)cmd.ExecutaStoredProc(ReturnType.DataReader);
                    while (rd.Read())
                    {
                        StringBuilder stb_auxi = new StringBuilder();
                        try
                        {
                            // Each line is "KIT" padded to 4 characters followed by four fields
                            // padded to 11, so a line is normally 48 characters; PadRight never
                            // truncates, so a longer value widens the line and shifts the later
                            // fields.
                            stb_auxi.Append("KIT".PadRight(4, ' '));
                            // A null or empty column is written as 0, so a missing value still
                            // fills its 11-character slot.
                            if (!String.IsNullOrEmpty(rd["COD_PROD"].ToString()))
                                stb_auxi.Append(((Int32)Converter.DataReaderToVar(rd, "COD_PROD", DbType.Int32)).ToString().PadRight(11, ' '));
                            else
                                stb_auxi.Append((0).ToString().PadRight(11, ' '));

                            if (!String.IsNullOrEmpty(rd["COD_ITEM"].ToString()))
                                stb_auxi.Append(((Int32)Converter.DataReaderToVar(rd, "COD_ITEM", DbType.Int32)).ToString().PadRight(11, ' '));
                            else
                                stb_auxi.Append((0).ToString().PadRight(11, ' '));

                            if (!String.IsNullOrEmpty(rd["QTD"].ToString()))
                                stb_auxi.Append(rd["QTD"].ToString().PadRight(11, ' '));
                            else
                                stb_auxi.Append((0).ToString().PadRight(11, ' '));

                            if (!String.IsNullOrEmpty(rd["VR_VENDA"].ToString()))
                                stb_auxi.Append(rd["VR_VENDA"].ToString().PadRight(11, ' '));
                            else
                                stb_auxi.Append((0).ToString().PadRight(11, ' '));

                            // A line break is added only before the second and later lines, so the
                            // block has no leading or trailing newline.
                            if (stb_kit.ToString().Length == 0)
                                stb_kit.Append(stb_auxi);
                            else
                            {
                                stb_kit.AppendLine("");
                                stb_kit.Append(stb_auxi);
                            }
                        }
                        catch (Exception e)
                        {
                            // Messages from several failing rows are concatenated with no
                            // separator between them.
                            sMsg = sMsg + "Erro ao gerar registro para Kit/Árvore de Produtos " + rd["COD_PROD"].ToString() + " - " + rd["COD_ITEM"].ToString().Trim() + ". Msg. Orig.: " + e.Message;
                        }
                    }
                }
                return stb_kit.ToString();
            }
            catch (Exception e)
            {
                sMsg = sMsg + "Erro ao processar dados para registros de Kit/Árvore de Produtos. Msg. Orig.:" + e.Message;
                return "";
            }
        }
    }
}
