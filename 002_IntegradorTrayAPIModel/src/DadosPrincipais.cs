/*
 * Loads the e-commerce integration settings for one company and division from TCONFIG_ECOMM when
 * constructed, and exposes host, price list and movement type as properties. EnviaCadastros and
 * RecebeDados build it only to copy these values. Construction throws if no row exists or the
 * configuration is not active, so a built instance always holds an active configuration.
 */
using System;
using System.Data;
using CAD_MSSQL;
using CSB;

namespace Integrador_TrayAPI.Model
{
	class DadosPrincipais : IDisposable
	{
		public int COD_EMP { get; set; }
		public int COD_DIV { get; set; }
		public string API_HOST { get; set; }
		public string ATIVO { get; set; }
		public string LIST_PRECO { get; set; }
		public int TIPO_MOVTO { get; set; }

		public DadosPrincipais(int COD_EMP, int COD_DIV)
		{
			try
			{
				DataSet dtParams = new DataSet();

				using (Conexao conexao = new Conexao())
				{
					Comando cmd = new Comando(conexao, @"SELECT COD_EMP, COD_DIV, API_HOST, ATIVO, COD_LSTPRC_PDR, COD_TPMOVTO_PDR FROM TCONFIG_ECOMM WITH(NOLOCK) WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV ");
					cmd.AddParametro("@PCOD_EMP", COD_EMP);
					cmd.AddParametro("@PCOD_DIV", COD_DIV);

					dtParams = (DataSet)cmd.ExecutaQuery(ReturnType.DataSet);

					// Only the first row is read; an empty result means the pair has no
					// configuration.
					if (!dtParams.Tables[0].IsInitialized || dtParams.Tables[0].Rows.Count == 0)
					{
						throw new Exception("Configuração TrayApi não encontrada!");
					}

					this.COD_EMP = (int)Converter.DataValueToVar(dtParams.Tables[0].Rows[0]["COD_EMP"], DbType.Int32);
					this.COD_DIV = (int)Converter.DataValueToVar(dtParams.Tables[0].Rows[0]["COD_DIV"], DbType.Int32);
					API_HOST     = (string)Converter.DataValueToVar(dtParams.Tables[0].Rows[0]["API_HOST"], DbType.String);
					ATIVO = (string)Converter.DataValueToVar(dtParams.Tables[0].Rows[0]["ATIVO"], DbType.String);
					LIST_PRECO = (string)Converter.DataValueToVar(dtParams.Tables[0].Rows[0]["COD_LSTPRC_PDR"], DbType.String);
					TIPO_MOVTO = (int)Converter.DataValueToVar(dtParams.Tables[0].Rows[0]["COD_TPMOVTO_PDR"], DbType.Int32);

					// Any value other than exactly "S", including null, counts as inactive.
					if (ATIVO != "S")
					{
						throw new Exception("Configuração Inativa!");
					}
				}
			}
			catch (Exception ex)
			{
				// Every failure, including the two above, is rewrapped with the division number
				// and the original message; the inner exception itself is not kept.
				throw new Exception("Não foi possível consultar parâmetros TrayAPI para Filial " + COD_DIV + ". Msg.Orig: " + ex.Message);
			}
		}

		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}
	}
}
