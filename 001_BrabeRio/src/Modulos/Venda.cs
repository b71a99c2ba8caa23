/*
 * Keeps PV_ULTPRECO, the last sale price per client and product, up to date. ProcessaPVUltPrecoVda
 * looks up the existing row through GetPVUltPrcVda, which opens its own connection. It then
 * inserts or updates through the Conexao the caller passed in. An update moves the stored VR_VENDA
 * into VR_ANTER, while an insert starts VR_ANTER at 0. Every method rewraps failures, keeping only
 * the original message.
 */
using System;
using System.Data;
using CSB;
using CAD_CORP.Dados;
using CAD_MSSQL;

namespace BrabeRio.Modulos
{
	public class Venda
	{
				#region ULTPRECO

		public static void ProcessaPVUltPrecoVda(Conexao db, int COD_CLI, string COD_PROD, double VR_UNIT, decimal QTD)
		{
			DataSet dtP = new DataSet();

			try
			{
				dtP = GetPVUltPrcVda(COD_CLI, COD_PROD);
				// No stored row means a first sale for this pair, so a row is inserted. Otherwise
				// the first row found is updated, using its own key values.
				if (dtP.Tables[0].Rows.Count == 0)
				{
					InsertPVUltPrcVda(db,COD_CLI, COD_PROD, VR_UNIT, QTD);
				}
				else
				{
					UpdatePVUltPrcVda(db,int.Parse(dtP.Tables[0].Rows[0]["COD_CLI"].ToString()), dtP.Tables[0].Rows[0]["COD_PROD"].ToString(), VR_UNIT, QTD);
				}

			}
			catch (Exception x)
			{
				throw new Exception("Erro ao executar ProcessaPVUltPrecoVda. Msg. Orig.: " + x.Message);
			}
		}

		public static DataSet GetPVUltPrcVda(int COD_CLI, string COD_PROD)
		{
			DataSet dtP = new DataSet();
			try
			{
				#region Busca U.Preco Vda

				using (Conexao db = new Conexao())
				{

					// COD_PROD is sent as a parameter of size 25, the same size the insert and
					// update use.
					Comando cm = new Comando(db, "SELECT COD_CLI,COD_PROD,VR_VENDA,VR_ANTER,DATA,QTD FROM PV_ULTPRECO WHERE COD_CLI=@PCOD_CLI AND COD_PROD=@PCOD_PROD");
					cm.AddParametro("@PCOD_CLI", COD_CLI);
					cm.AddParametro("@PCOD_PROD", COD_PROD, 25);

					dtP = (DataSet)cm.ExecutaQuery(ReturnType.DataSetType);

				}

				#endregion
			}
			catch (Exception x)
			{
				throw new Exception("Get: Erro ao executar GetProdsCadSimplesEC. Msg. Orig.: " + x.Message.ToString());
			}
			return dtP;
		}

		/// <summary>
		/// Returns true after the insert. On failure it throws rather than returning false.
		/// </summary>
		public static bool InsertPVUltPrcVda(Conexao db, int COD_CLI, string COD_PROD, double VR_VENDA, decimal QTD)
		{
			bool bRetorno = false;
			try
			{
				// DATA gets the database server's current time, not the client's clock.
				Comando cm = new Comando(db, "INSERT PV_ULTPRECO(COD_CLI,COD_PROD,VR_VENDA,VR_ANTER,DATA,QTD) VALUES (@PCOD_CLI,@PCOD_PROD,@PVR_VENDA,0,GETDATE(),@PQTD)");
				cm.AddParametro("@PCOD_CLI", COD_CLI);
				cm.AddParametro("@PCOD_PROD", COD_PROD, 25);
				cm.AddParametro("@PVR_VENDA", VR_VENDA);
				cm.AddParametro("@PQTD", QTD);

				cm.ExecutaNonQuery();
				bRetorno = true;
			
			}
			catch (Exception x)
			{
				bRetorno = false;
				throw new Exception("Erro ao executar InsertPVUltPrcVda. Msg. Orig.: " + x.Message.ToString());
			}
			return bRetorno;
		}

		public static bool UpdatePVUltPrcVda(Conexao db, int COD_CLI, string COD_PROD, double VR_VENDA, decimal QTD)
		{
			bool bRetorno = false;
			try
			{
				// SQL evaluates the right side of each SET against the row as it was before the
				// update. For example, a stored VR_VENDA of 10.00 with a new price of 12.50 leaves
				// VR_ANTER at 10.00 and VR_VENDA at 12.50.
				Comando cm = new Comando(db, "UPDATE PV_ULTPRECO SET VR_ANTER=VR_VENDA,VR_VENDA=@PVR_VENDA,DATA=GETDATE(),QTD=@PQTD WHERE COD_CLI=@PCOD_CLI AND COD_PROD=@PCOD_PROD");
				cm.AddParametro("@PCOD_CLI", COD_CLI);
				cm.AddParametro("@PCOD_PROD", COD_PROD, 25);
				cm.AddParametro("@PVR_VENDA", VR_VENDA);
				cm.AddParametro("@PQTD", QTD);

				cm.ExecutaNonQuery();
				bRetorno = true;
			}
			catch (Exception x)
			{
				bRetorno = false;
				throw new Exception("Get: Erro ao executar GetProdsCadSimplesEC. Msg. Orig.: " + x.Message.ToString());
			}
			return bRetorno;
		}

		#endregion

	}
}
