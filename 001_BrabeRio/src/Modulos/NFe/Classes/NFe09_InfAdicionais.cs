/*
 * Builds the additional-information group of an NF-e for one invoice. The five-argument
 * constructor reads the invoice's free text from NF_LANC through the nested NFe02_infCpl class and
 * keeps it, with company, division, number and series. GeraTag then hands that text to
 * Util.infAdic2G, with the other four fields set to empty strings. The remaining nested classes
 * have no members.
 */
using System;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Schema;
using System.Security.Cryptography;

using CSB;
using CAD_MSSQL;

using NFe_Util_2G;

namespace BrabeRio.Modulos.NFe.Classes
{
	public class NFe09_InfAdicionais
	{
		#region Atributos
		private int 	ID_JOB;
		private int 	COD_EMP;
		private int 	COD_DIV;
		private int 	NUM_NF;
		private string 	SERIE_NF;
		private string 	infAdFisco;
		private string 	infCpl;
		private string 	obsCont;
		private string 	obsFisco;
		private string 	procRef;
		#endregion

		public NFe09_InfAdicionais()
		{
		}

		/// <summary>
		/// The database read runs before any field is set. If it throws, the wrapped exception
		/// leaves this constructor and no object is produced.
		/// </summary>
		public NFe09_InfAdicionais(int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF)
		{
			NFe02_infCpl NFeInf02 = new NFe02_infCpl(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF);

			ID_JOB		= pID_JOB;
			COD_EMP		= pCOD_EMP;
			COD_DIV		= pCOD_DIV;
			NUM_NF		= pNUM_NF;
			SERIE_NF	= pSERIE_NF;

			infAdFisco	= "";
			// Only infCpl carries data from the database. The fisco, contributor-observation and
			// process-reference groups go out empty.
			infCpl		= NFeInf02.infCpl;
			obsCont		= "";
			obsFisco	= "";
			procRef		= "";
		}

		/// <summary>
		/// Returns whatever infAdic2G formats. If that call throws, it returns an empty string, so
		/// an empty result can mean either no content or a failed call.
		/// </summary>
		public string GeraTag()
		{
			string retorno = "";

			try
			{
				Util NFeUtil = new Util();

				retorno = NFeUtil.infAdic2G(infAdFisco, infCpl, obsCont, obsFisco, procRef);
			
			}
			catch (Exception)
			{
				retorno = "";
			}

			return retorno;
		}

		#region Grupo 1. Campos de uso livre do Fisco
		class NFe01_infAdFisco
		{
		}
		#endregion Grupo 1. Campos de uso livre do Fisco

		#region Grupo 2. Campos de uso livre do contribuinte
		class NFe02_infCpl
		{
			#region Atributos
			public string infCpl { get; set; }
			#endregion Atributos

			public NFe02_infCpl()
			{
			}

			public NFe02_infCpl(int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF)
			{
				try
				{
					using (Conexao cn = new Conexao())
					{

						// Rows are matched on company, division, invoice number and series. A NULL
						// NFE_DADOSADICIONAIS becomes '' before FN_NFE_RETIRARACENTOS is applied,
						// so a NULL column never reaches the function.
						Comando cm = new Comando(cn, "SELECT DBO.FN_NFE_RETIRARACENTOS(ISNULL(NFE_DADOSADICIONAIS,'')) FROM NF_LANC WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV AND NF = @PNF AND SERIE = @PSERIE");
						cm.AddParametro("@PCOD_EMP", pCOD_EMP);
						cm.AddParametro("@PCOD_DIV", pCOD_DIV);
						cm.AddParametro("@PNF", pNUM_NF);
						// The series is sent as a three-character parameter.
						cm.AddParametro("@PSERIE", pSERIE_NF, 3);

						infCpl = (string)cm.ExecutaExecuteScalar();
					}
				}
				catch (Exception x)
				{
					// Only the original message text is kept in the rethrown exception.
					throw new Exception("Erro ao gerar dados adicionais(InfCpl). Msg. Orig.: " + x.Message);
				}
			}
		}
		#endregion Grupo 2. Campos de uso livre do contribuinte

		#region Grupo 3. obsCont
		class NFe03_obsCont
		{

		}
		#endregion Grupo 3. obsCont

		#region Grupo 4. obsFisco
		class NFe04_obsFisco
		{

		}
		#endregion Grupo 4. obsFisco

		#region Grupo 5. procRef
		class NFe05_procRef
		{

		}
		#endregion Grupo 5. procRef

	}
}
