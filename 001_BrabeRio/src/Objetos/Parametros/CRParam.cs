/*
 * Loads the settings kept in CR_PARAMETROS into an object when it is constructed. The constructor
 * reads the first row with a data reader and converts each column by its position with
 * Converter.DataReaderToVar. If the table is empty, it throws. Each property is a plain get/set
 * over a private field, so changing a value affects only this instance and writes nothing back to
 * the table. DT_ATUAL_LIQ_REGRA_CRED is not part of the query.
 */
using System;
using System.Data;
using CSB;
using CAD_MSSQL;

namespace BrabeRio.Objetos.Parametros
{
	public class CRParam
	{
        #region Propriedades

		/// <summary>
		/// These fields are filled only in the constructor, each from a fixed column index. The
		/// names follow the columns of CR_PARAMETROS.
		/// </summary>
		private int _DATA_TITULO_CR;
		private string _CONSIDERAR_PREBXAS_CCRED;
		private string _HAB_AGRUPAMENTO_BOL_ROMCARGA;
		private string _COD_CLI_BXCR_OBRG;
		private int _FPG_BX_SIMPLIFICADA;
		private string _OBRIG_VINC_CXBC;
		private string _DEF_BAN_CAR_BOLETOS;
		private int _GERAR_TITULO_NF;
		private int _CONTA_RESULTADO_DESC_CONC;
		private int _CONTA_RESULTADO_JUROS_COB;
		private string _CONTA_RESULTADO_DESC_CONC_TIPO;
		private string _CONTA_RESULTADO_JUROS_COB_TIPO;
		private string _ALTERA_TIT_BOL;
		private int _DT_LIQ_REGRA_CREDITO;
		/// <summary>
		/// This field is not read from the table, so it stays at default(DateTime) until a caller
		/// assigns it.
		/// </summary>
		private DateTime _DT_ATUAL_LIQ_REGRA_CRED;
		private string _LIBERA_DTMOV_BXAUT;
		private string _AGRUPA_QTD_TIT_REGRA_CRED;

		public int DATA_TITULO_CR { get { return _DATA_TITULO_CR; } set { _DATA_TITULO_CR = value; } }
		public string CONSIDERAR_PREBXAS_CCRED { get { return _CONSIDERAR_PREBXAS_CCRED; } set { _CONSIDERAR_PREBXAS_CCRED = value; } }
		public string HAB_AGRUPAMENTO_BOL_ROMCARGA { get { return _HAB_AGRUPAMENTO_BOL_ROMCARGA; } set { _HAB_AGRUPAMENTO_BOL_ROMCARGA = value; } }
		public string COD_CLI_BXCR_OBRG { get { return _COD_CLI_BXCR_OBRG; } set { _COD_CLI_BXCR_OBRG = value; } }
		public int FPG_BX_SIMPLIFICADA { get { return _FPG_BX_SIMPLIFICADA; } set { _FPG_BX_SIMPLIFICADA = value; } }
		public string OBRIG_VINC_CXBC { get { return _OBRIG_VINC_CXBC; } set { _OBRIG_VINC_CXBC = value; } }
		public string DEF_BAN_CAR_BOLETOS { get { return _DEF_BAN_CAR_BOLETOS; } set { _DEF_BAN_CAR_BOLETOS = value; } }
		public int GERAR_TITULO_NF { get { return _GERAR_TITULO_NF; } set { _GERAR_TITULO_NF = value; } }
		public int CONTA_RESULTADO_DESC_CONC { get { return _CONTA_RESULTADO_DESC_CONC; } set { _CONTA_RESULTADO_DESC_CONC = value; } }
		public int CONTA_RESULTADO_JUROS_COB { get { return _CONTA_RESULTADO_JUROS_COB; } set { _CONTA_RESULTADO_JUROS_COB = value; } }
		public string CONTA_RESULTADO_DESC_CONC_TIPO { get { return _CONTA_RESULTADO_DESC_CONC_TIPO; } set { _CONTA_RESULTADO_DESC_CONC_TIPO = value; } }
		public string CONTA_RESULTADO_JUROS_COB_TIPO { get { return _CONTA_RESULTADO_JUROS_COB_TIPO; } set { _CONTA_RESULTADO_JUROS_COB_TIPO = value; } }
		public string ALTERA_TIT_BOL { get { return _ALTERA_TIT_BOL; } set { _ALTERA_TIT_BOL = value; } }
		public int DT_LIQ_REGRA_CREDITO { get { return _DT_LIQ_REGRA_CREDITO; } set { _DT_LIQ_REGRA_CREDITO = value; } }
		public DateTime DT_ATUAL_LIQ_REGRA_CRED { get { return _DT_ATUAL_LIQ_REGRA_CRED; } set { _DT_ATUAL_LIQ_REGRA_CRED = value; } }
		public string LIBERA_DTMOV_BXAUT { get { return _LIBERA_DTMOV_BXAUT; } set { _LIBERA_DTMOV_BXAUT = value; } }
		public string AGRUPA_QTD_TIT_REGRA_CRED { get { return _AGRUPA_QTD_TIT_REGRA_CRED; } set { _AGRUPA_QTD_TIT_REGRA_CRED = value; } }

		#endregion

		/// <summary>
		/// Every new instance runs the query again, so it reflects the table at the moment it is
		/// built rather than a cached copy.
		/// </summary>
		public CRParam()
		{
			try
			{

				IDataReader dr;
				using (Conexao db = new Conexao())
				{

					// The reads below depend on the column positions in this list, from 0 for
					// DATA_TITULO_CR to 15 for AGRUPA_QTD_TIT_REGRA_CRED. Adding or reordering a
					// column here shifts every later index. Only the first row is read, and any
					// others are ignored.
					Comando cm = new Comando(db, "SELECT DATA_TITULO_CR,CONSIDERAR_PREBXAS_CCRED,HAB_AGRUPAMENTO_BOL_ROMCARGA,COD_CLI_BXCR_OBRG,FPG_BX_SIMPLIFICADA,OBRIG_VINC_CXBC,DEF_BAN_CAR_BOLETOS,GERAR_TITULO_NF,CONTA_RESULTADO_DESC_CONC,CONTA_RESULTADO_JUROS_COB,CONTA_RESULTADO_DESC_CONC_TIPO,CONTA_RESULTADO_JUROS_COB_TIPO,ALTERA_TIT_BOL,DT_LIQ_REGRA_CREDITO,LIBERA_DTMOV_BXAUT,AGRUPA_QTD_TIT_REGRA_CRED FROM CR_PARAMETROS");

					dr = (IDataReader)cm.ExecutaQuery(ReturnType.DataReaderType);

					// If the table has no rows, the reader is closed and an exception is thrown.
					// The catch below rewraps it, so callers see "ERRO Objeto CRParam. Msg.Orig.:
					// CRParam não encontrada."
					bool bHaDados = dr.Read();

					if (bHaDados == false)
					{
						dr.Close();
						throw new Exception("CRParam não encontrada.");
					}

					// Each cast must match the DbType requested. Indices 0, 4, 7, 8, 9 and 13 are
					// read as Int32 and the rest as String.
					_DATA_TITULO_CR = (System.Int32)Converter.DataReaderToVar(dr, 0, System.Data.DbType.Int32);
					_CONSIDERAR_PREBXAS_CCRED = (System.String)Converter.DataReaderToVar(dr, 1, System.Data.DbType.String);
					_HAB_AGRUPAMENTO_BOL_ROMCARGA = (System.String)Converter.DataReaderToVar(dr, 2, System.Data.DbType.String);
					_COD_CLI_BXCR_OBRG = (System.String)Converter.DataReaderToVar(dr, 3, System.Data.DbType.String);
					_FPG_BX_SIMPLIFICADA = (System.Int32)Converter.DataReaderToVar(dr, 4, System.Data.DbType.Int32);
					_OBRIG_VINC_CXBC = (System.String)Converter.DataReaderToVar(dr, 5, System.Data.DbType.String);
					_DEF_BAN_CAR_BOLETOS = (System.String)Converter.DataReaderToVar(dr, 6, System.Data.DbType.String);
					_GERAR_TITULO_NF = (System.Int32)Converter.DataReaderToVar(dr, 7, System.Data.DbType.Int32);
					_CONTA_RESULTADO_DESC_CONC = (System.Int32)Converter.DataReaderToVar(dr, 8, System.Data.DbType.Int32);
					_CONTA_RESULTADO_JUROS_COB = (System.Int32)Converter.DataReaderToVar(dr, 9, System.Data.DbType.Int32);
					_CONTA_RESULTADO_DESC_CONC_TIPO = (System.String)Converter.DataReaderToVar(dr, 10, System.Data.DbType.String);
					_CONTA_RESULTADO_JUROS_COB_TIPO = (System.String)Converter.DataReaderToVar(dr, 11, System.Data.DbType.String);
					_ALTERA_TIT_BOL = (System.String)Converter.DataReaderToVar(dr, 12, System.Data.DbType.String);
					// Index 13 is DT_LIQ_REGRA_CREDITO and index 14 is LIBERA_DTMOV_BXAUT. The
					// DateTime property has no column, so the indices skip over it.
					_DT_LIQ_REGRA_CREDITO = (System.Int32)Converter.DataReaderToVar(dr, 13, System.Data.DbType.Int32);
					_LIBERA_DTMOV_BXAUT = (System.String)Converter.DataReaderToVar(dr, 14, System.Data.DbType.String);
					_AGRUPA_QTD_TIT_REGRA_CRED = (System.String)Converter.DataReaderToVar(dr, 15, System.Data.DbType.String);

					// The reader is closed before the using block disposes the connection.
					if (!dr.IsClosed) { dr.Close(); }

				}
			}
			catch (Exception x)
			{
				// Only the message text of the inner exception is kept.
				throw new Exception("ERRO Objeto CRParam. Msg.Orig.: " + x.Message);
			}
		}
	}
}
