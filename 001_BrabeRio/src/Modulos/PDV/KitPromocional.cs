/*
 * Runs PRC_GERA_KIT_PROMOCIONAL_PDV for one company and till and turns each returned row into a
 * fixed-width text record that starts with "KTP". The records are joined by line breaks. If a
 * single row fails, its message is added to sMsg and that row is skipped while the rest continue.
 * A failure outside the loop returns an empty string with the message set.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;

using CSB;
using CAD_MSSQL;

namespace BrabeRio.Modulos.PDV
{
	public class KitPromocional
	{
		public static string Executar(int pCOD_EMP, int pCOD_CAIXA, out string sMsg)
		{
			StringBuilder sbMovRet = new StringBuilder();

			sMsg = "";
			try
			{
				using (Conexao db = new Conexao())
				{

					Comando cm = new Comando(db, "PRC_GERA_KIT_PROMOCIONAL_PDV");
					cm.AddParametro("@PCOD_EMP", pCOD_EMP);
					cm.AddParametro("@PCOD_CAIXA", pCOD_CAIXA);

					IDataReader dr = (IDataReader)cm.ExecutaStoredProc(ReturnType.DataReaderType);

					while (dr.Read())
					{
						StringBuilder sMov = new StringBuilder();
						try
						{
							// The fields are padded on the right and never cut. For example, a
							// COD_KIT of 12 becomes "12" followed by nine spaces, and a longer
							// value widens the record.
							sMov.Append("KTP".PadRight(4,' '));

							// A NULL column turns into an empty string here, so a missing kit code
							// is written as 0.
							if (!string.IsNullOrEmpty(dr["COD_KIT"].ToString()))
							{
								// The variable iCOD_CLI holds the COD_KIT value.
								int iCOD_CLI = (int)Converter.DataReaderToVar(dr, "COD_KIT", DbType.Int32);
								sMov.Append(iCOD_CLI.ToString().PadRight(11, ' '));
							}
							else
							{
								sMov.Append((0).ToString().PadRight(11, ' '));
							}

							if (!string.IsNullOrEmpty(dr["COD_PROD"].ToString()))
							{
								int iCOD_PROD = (int)Converter.DataReaderToVar(dr, "COD_PROD", DbType.Int32);
								sMov.Append(iCOD_PROD.ToString().PadRight(11, ' '));
							}
							else
							{
								sMov.Append((0).ToString().PadRight(11, ' '));
							}

							if (!string.IsNullOrEmpty(dr["QTD"].ToString()))
								sMov.Append(dr["QTD"].ToString().PadRight(14,' '));
							else
								sMov.Append((0).ToString().PadRight(14,' '));

							if (!string.IsNullOrEmpty(dr["TIPO"].ToString()))
								sMov.Append(dr["TIPO"].ToString().PadRight(6,  ' '));
							else
								sMov.Append((0).ToString().PadRight(11,' '));

							// The first record is written without a separator, and each later one
							// is preceded by a newline. As a result the output has no trailing
							// line break.
							if (sbMovRet.ToString().Length == 0)
								sbMovRet.Append(sMov);
							else
							{
								sbMovRet.AppendLine("");
								sbMovRet.Append(sMov);
							}

						}
						catch (Exception x)
						{
							// Messages pile up in sMsg with no separator between them.
							sMsg = sMsg + "Erro ao gerar registro para Kit Promocional " + dr["COD_KIT"].ToString() + " - " + dr["COD_PROD"].ToString().Trim() + ". Msg. Orig.: " + x.Message;
						}
					}
				}

				return sbMovRet.ToString();
			}
			catch (Exception x)
			{
				sMsg = sMsg + "Erro ao processar dados para registros de Kit Promocional. Msg. Orig.:" + x.Message;
				return "";
			}
		}

	}
}
