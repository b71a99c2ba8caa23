/*
 * Records a job's execution message by calling a stored procedure with the job id, text, duration,
 * device id and type, then mails error and warning entries when mail is on. Callers set the
 * properties and then call Inserir. Failures in the insert or in the mail go to the Windows event
 * log through GerarLogEventViewer and are not thrown.
 */
using System;
using System.Diagnostics;
using CAD_MSSQL;
using CSB;

namespace BrireZa.Servico
{
	public class JobLog
	{
		private int _IDJOB;
		private string _TEXTO_LOG;
		private string _TEMPO_DURACAO;
		private string _ID_PDA;
		private string _TIPO;
		private bool _ENVIA_EMAIL;
		private bool _TEXTO_UPPERCASE;
		private bool _TIPO_SQL_TEXT;
		
		public int ID_JOB
		{
			get
			{
				return _IDJOB;
			}
			set
			{
				_IDJOB = value;
			}
		}
		public string TEXTO_LOG
		{
			get
			{
				return _TEXTO_LOG;
			}
			set
			{
				_TEXTO_LOG = value;
			}
		}
		public string TEMPO_DURACAO
		{
			get
			{
				return _TEMPO_DURACAO;
			}
			set
			{
				_TEMPO_DURACAO = value;
			}
		}
		public string ID_PDA
		{
			get
			{
				return _ID_PDA;
			}
			set
			{
				_ID_PDA = value;
			}
		}
		public string TIPO
		{
			get
			{
				return _TIPO;
			}
			set
			{
				_TIPO = value;
			}
		}
		public bool ENVIA_EMAIL
		{
			get
			{
				return _ENVIA_EMAIL;
			}
			set
			{
				_ENVIA_EMAIL = value;
			}
		}
		public bool TEXTO_UPPERCASE
		{
			get
			{
				return _TEXTO_UPPERCASE;
			}
			set
			{
				_TEXTO_UPPERCASE = value;
			}
		}
		public bool TIPO_SQL_TEXT
		{
			get
			{
				return _TIPO_SQL_TEXT;
			}
			set
			{
				_TIPO_SQL_TEXT = value;
			}
		}
		/// <summary>
		/// Defaults: mail on, fixed-size text parameter on, SQL-text parameter off. A caller that
		/// sets only the data properties gets this path.
		/// </summary>
		public JobLog()
		{
			this.ENVIA_EMAIL = true;
			this.TEXTO_UPPERCASE = true;
			this.TIPO_SQL_TEXT = false;
		}
		public void Inserir()
		{
			try 
			{
				using (Conexao objConn = new Conexao())
				{
					Comando cmd = new Comando(objConn,"PRC_AFVC_SETAGENDAMENTO_JOB_LOG");
					cmd.AddParametro("@PID_JOB",_IDJOB);
					// The text parameter takes one of three shapes: the SQL-text overload when
					// TIPO_SQL_TEXT is set, else a fixed 2000-size parameter when TEXTO_UPPERCASE
					// is set, else the overload taking false and 2000.
					if (TIPO_SQL_TEXT) 
						cmd.AddParametro("@PTEXTO_LOG",_TEXTO_LOG,TEXTO_UPPERCASE,true);
					else
					{
						if (TEXTO_UPPERCASE)
							cmd.AddParametro("@PTEXTO_LOG",_TEXTO_LOG,2000,TamanhoString.Fixo);
						else
							cmd.AddParametro("@PTEXTO_LOG",_TEXTO_LOG,false,2000);
					}
					// Sizes 8, 5 and 1 bound duration, device id and type, so TIPO carries a
					// single character such as E or A.
					cmd.AddParametro("@PTEMPO_DURACAO",_TEMPO_DURACAO,8);
					cmd.AddParametro("@PID_PDA",_ID_PDA,5);
					cmd.AddParametro("@PTIPO",_TIPO,1);
					cmd.ExecutaStoredProc();				
				}
				// Mail goes out only after the insert succeeds, and only for type E (labelled
				// Erro) or A (labelled Advertência). A mail failure is logged separately, so the
				// stored row stands.
				if (ENVIA_EMAIL)
				{
					try 
					{
						CSB.Email email = new CSB.Email();
						switch(_TIPO)
						{
							case "E":
								email.enviaEmail("Execução da job " + _IDJOB.ToString(), email.preparaMensagemEmail(true, "Erro", _TEXTO_LOG), true);
								break;
							case "A":
								email.enviaEmail("Execução da job " + _IDJOB.ToString(), email.preparaMensagemEmail(true, "Advertência", _TEXTO_LOG), true);
								break;
						}				
					} 
					catch(Exception ex) 
					{
						GerarLogEventViewer("Erro no envio do email", ex.Message.ToString(), ex.Data.ToString());
					}
				}
			}
			catch(Exception ex) 
			{
				GerarLogEventViewer("JobLog.Inserir", ex.Message.ToString(), ex.Data.ToString());
			}
		}
		public void GerarLogEventViewer(string MetodoChamada, string Mensagem, string NomeException)
		{
			// When the source is missing, the method only creates it and prints console messages.
			// The three values passed in are written only when the source already exists, each as
			// its own entry.
			if (!System.Diagnostics.EventLog.SourceExists("AFVConnectRenroDor"))
			{
				System.Diagnostics.EventLog.CreateEventSource("AFVConnectRenroDor", "Log de Eventos do AFVConnect"); 
				System.Console.WriteLine("Criando Log de Eventos");
				System.Console.WriteLine("Finalizando, execute a aplicação novamente.");
			}
			else
			{
				EventLog olog = new System.Diagnostics.EventLog();
				olog.Source= "AFVConnectRenroDor";
				olog.WriteEntry("Método Assembly : " + MetodoChamada);
				olog.WriteEntry("Mensagem        : " + Mensagem);
				olog.WriteEntry("Exception       : " + NomeException);
			}
		}
	}
}
