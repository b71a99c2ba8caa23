/*
 * Holds one scheduled job row and drives its scheduling. getNextJob polls for the due job, marks
 * it status 2 and returns its id; the id constructor loads a job, and Processar dispatches on
 * TIPO_JOB to the carga, distribuição, captura, alerta or integração runner. Run times live in
 * AFVC_AGENDAMENTO_JOB, and setNextRun moves overdue entries forward without running them. At
 * service start, ControleJobOnStartService re-plans the next runs of active jobs and turns status
 * 2 back to 1. Most errors are logged through JobLog rather than thrown.
 */
using System;
using System.Data;
using CAD_MSSQL;
using BrabeRio;
using CSB;
using Integrador_SAP;

namespace BrireZa.Servico
{
	public class Jobs
	{
		#region "atributos"
		private int _ID_JOB;
		private string _NOME;
		private DateTime _DT_CRIACAO;
		private DateTime _DT_ALTERACAO;
		/// <summary>
		/// Code matched in Processar: "1" to "5". Any other value makes Processar do nothing.
		/// </summary>
		private string _TIPO_JOB;
		private string _SITUACAO_JOB;
		private string _STATUS_JOB;
		private int _ID_SEGMENTO;
		private int _ID_ESTRUTURA;
		private string _ID_PDA_SUPERIOR;
		private decimal _LAST_LEN_DISTR;
		private int _ID_PROCESSO_GET;
		private int _LAST_LEN_CARGA;
		private int _ID_PROCESSO_PUT;
		private int _NUMERO_QUEBRA_PROCESSOS;
		private int _LAST_LEN_CAPTURA;
		/// <summary>
		/// Same column that ControleJobOnStartService reads for each row. 0 recomputes the next
		/// run, 1 schedules it one minute ahead, and other values leave the schedule as it is.
		/// </summary>
		private int _OPCAO_CONTINGENCIA;
		private int _COD_ALERTA;
		private int _ID_INTEGRACAO;
		private int _COD_DIV_INTEG;
		private DateTime _LAST_EXEC_INTEG;
		private string _LAST_TEMPEXEC_INTEG;
		/// <summary>
		/// Filled only when PRC_AFVC_GETJOB returns more than 22 columns; _ID_LOJA_INTEG needs more
		/// than 23. Otherwise both stay at 0.
		/// </summary>
		private int _COD_DIV_CARGA;
		private int _ID_LOJA_INTEG;
		#endregion

		#region "propriedades"
		public int ID_JOB
		{
			get
			{
				return _ID_JOB;
			}
			set
			{
				_ID_JOB = value;
			}
		}
		public string NOME
		{
			get
			{
				return _NOME;
			}
			set
			{
				_NOME = value;
			}
		}
		public DateTime DT_CRIACAO
		{
			get
			{
				return _DT_CRIACAO;
			}
			set
			{
				_DT_CRIACAO = value;
			}
		}
		public DateTime DT_ALTERACAO
		{
			get
			{
				return _DT_ALTERACAO;
			}
			set
			{
				_DT_ALTERACAO = value;
			}
		}
		public string TIPO_JOB
		{
			get
			{
				return _TIPO_JOB;
			}
			set
			{
				_TIPO_JOB = value;
			}
		}
		public string SITUACAO_JOB
		{
			get
			{
				return _SITUACAO_JOB;
			}
			set
			{
				_SITUACAO_JOB = value;
			}
		}
		public string STATUS_JOB
		{
			get
			{
				return _STATUS_JOB;
			}
			set
			{
				_STATUS_JOB = value;
			}
		}
		public int ID_SEGMENTO
		{
			get
			{
				return _ID_SEGMENTO;
			}
			set
			{
				_ID_SEGMENTO = value;
			}
		}
		public int ID_ESTRUTURA
		{
			get
			{
				return _ID_ESTRUTURA;
			}
			set
			{
				_ID_ESTRUTURA = value;
			}
		}
		public string ID_PDA_SUPERIOR
		{
			get
			{
				return _ID_PDA_SUPERIOR;
			}
			set
			{
				_ID_PDA_SUPERIOR = value;
			}
		}
		public decimal LAST_LEN_DISTR
		{
			get
			{
				return _LAST_LEN_DISTR;
			}
			set
			{
				_LAST_LEN_DISTR = value;
			}
		}
		public int ID_PROCESSO_GET
		{
			get
			{
				return _ID_PROCESSO_GET;
			}
			set
			{
				_ID_PROCESSO_GET = value;
			}
		}
		public int LAST_LEN_CARGA
		{
			get
			{
				return _LAST_LEN_CARGA;
			}
			set
			{
				_LAST_LEN_CARGA = value;
			}
		}
		public int ID_PROCESSO_PUT
		{
			get
			{
				return _ID_PROCESSO_PUT;
			}
			set
			{
				_ID_PROCESSO_PUT = value;
			}
		}
		public int NUMERO_QUEBRA_PROCESSOS
		{
			get
			{
				return _NUMERO_QUEBRA_PROCESSOS;
			}
			set
			{
				_NUMERO_QUEBRA_PROCESSOS = value;
			}
		}
		public int LAST_LEN_CAPTURA
		{
			get
			{
				return _LAST_LEN_CAPTURA;
			}
			set
			{
				_LAST_LEN_CAPTURA = value;
			}
		}
		public int OPCAO_CONTINGENCIA
		{
			get
			{
				return _OPCAO_CONTINGENCIA;
			}
			set
			{
				_OPCAO_CONTINGENCIA = value;
			}
		}
		public int COD_ALERTA
		{
			get
			{
				return _COD_ALERTA;
			}
			set
			{
				_COD_ALERTA = value;
			}
		}
		public int ID_INTEGRACAO
		{
			get
			{
				return _ID_INTEGRACAO;
			}
			set
			{
				_ID_INTEGRACAO = value;
			}
		}
		public int COD_DIV_INTEG
		{
			get
			{
				return _COD_DIV_INTEG;
			}
			set
			{
				_COD_DIV_INTEG = value;
			}
		}
		public DateTime LAST_EXEC_INTEG
		{
			get
			{
				return _LAST_EXEC_INTEG;
			}
			set
			{
				_LAST_EXEC_INTEG = value;
			}
		}
		public string LAST_TEMPEXEC_INTEG
		{
			get
			{
				return _LAST_TEMPEXEC_INTEG;
			}
			set
			{
				_LAST_TEMPEXEC_INTEG = value;
			}
		}
		public int COD_DIV_CARGA
		{
			get
			{
				return _COD_DIV_CARGA;
			}
			set
			{
				_COD_DIV_CARGA = value;
			}
		}
		public int ID_LOJA_INTEG
		{
			get
			{
				return _ID_LOJA_INTEG;
			}
			set
			{
				_ID_LOJA_INTEG = value;
			}
		}
		#endregion

		/// <summary>
		/// getNextJob creates one of these just to call setNextRun, and all its fields stay at
		/// their defaults.
		/// </summary>
		public Jobs()
		{
		}

		/// <summary>
		/// Construtor com a chave de relacionamento.
		/// Carrega os dados do registro com a chave passada 
		/// por parametro com os dados do arquivo do banco
		/// </summary>
		public Jobs(int idJob)
		{
			// Columns are read by position, 0 to 21, in the order shown, so the procedure's column
			// order must match these assignments.
			IDataReader dtr;
			using (Conexao cnx = new Conexao())
			{
				Comando cmd = new Comando(cnx,"PRC_AFVC_GETJOB");
				cmd.AddParametro("@PID_JOB",idJob);
				dtr = cmd.ExecutaStoredProc(ReturnType.DataReader) as IDataReader;

				// A missing job closes the reader and throws before the try, so this exception
				// reaches the caller without being logged.
				if (dtr.Read()==false)
				{
					dtr.Close();
					throw new Exception("Job não encontrada.");
				}
				try
				{
					this._ID_JOB=(int)Converter.DataReaderToVar(dtr,		0 ,DbType.Int32	);
					this._NOME=(string)	Converter.DataReaderToVar(dtr,		1 ,DbType.String	);
					this._DT_CRIACAO=(DateTime) Converter.DataReaderToVar(dtr, 2 ,DbType.DateTime);
					this._DT_ALTERACAO=	(DateTime)	Converter.DataReaderToVar(dtr, 3 ,DbType.DateTime);
					this._TIPO_JOB  = (string) Converter.DataReaderToVar(dtr,	4,DbType.String );
					this._SITUACAO_JOB=(string)Converter.DataReaderToVar(dtr,	5,DbType.String	);
					this._STATUS_JOB=(string)Converter.DataReaderToVar(dtr,		6,DbType.String	);
					this._ID_SEGMENTO=(int)Converter.DataReaderToVar(dtr,		7,DbType.Int32	);
					this._ID_ESTRUTURA=(int)Converter.DataReaderToVar(dtr,		8,DbType.Int32	);
					this._ID_PDA_SUPERIOR=	(string)Converter.DataReaderToVar(dtr,		9,DbType.String	);
					this._LAST_LEN_DISTR=(decimal)Converter.DataReaderToVar(dtr,10 ,DbType.Decimal	);
					this._ID_PROCESSO_GET=	(int)Converter.DataReaderToVar(dtr,			11,DbType.Int32		);
					this._LAST_LEN_CARGA=	(int)Converter.DataReaderToVar(dtr,		12,DbType.Int32		);
					this._ID_PROCESSO_PUT=(int)Converter.DataReaderToVar(dtr,		13,DbType.Int32		);
					this._NUMERO_QUEBRA_PROCESSOS=(int)Converter.DataReaderToVar(dtr,14,DbType.Int32		);
					this._LAST_LEN_CAPTURA=(int)Converter.DataReaderToVar(dtr,	15,DbType.Int32		);
					this._OPCAO_CONTINGENCIA=(int)Converter.DataReaderToVar(dtr,16,DbType.Int32		);
					this._COD_ALERTA= (int)	Converter.DataReaderToVar(dtr,			17,DbType.Int32		);
					this._ID_INTEGRACAO=(int)	Converter.DataReaderToVar(dtr,			18,DbType.Int32		);
					this._COD_DIV_INTEG=(int)		Converter.DataReaderToVar(dtr,		19,DbType.Int32		);
					this._LAST_EXEC_INTEG=(DateTime)	Converter.DataReaderToVar(dtr,	20,DbType.DateTime);
					this._LAST_TEMPEXEC_INTEG=(string)Converter.DataReaderToVar(dtr,21,DbType.String	);
					// Columns 22 and 23 are optional: a 22-column result leaves COD_DIV_CARGA and
					// ID_LOJA_INTEG at 0.
					if (dtr.FieldCount > 22)
					{
						this._COD_DIV_CARGA=(int)Converter.DataReaderToVar(dtr, 22, DbType.Int32);
					}
					if (dtr.FieldCount > 23)
					{
						this._ID_LOJA_INTEG = (int)Converter.DataReaderToVar(dtr, 23, DbType.Int32);
					}
					if (dtr.IsClosed==false)
					{
						dtr.Close();
					}	
				}
				catch(Exception e)
				{
					// A conversion failure is logged as an E entry and the constructor still
					// returns. Fields read before the failing column are set and the rest keep
					// their defaults.
					JobLog jl = new JobLog();
                    jl.ID_JOB = idJob;
                    jl.TEXTO_LOG = "Erro : Erro ao iniciar Job. Msg.Orig.: " + e.Message.ToString();
					jl.TEMPO_DURACAO = "0";
					jl.ID_PDA = "0";
					jl.TIPO = "E";
					jl.Inserir();
				}
			}
		}

		#region "métodos"
		/// <summary>
		/// Returns the id of the first row from PRC_AFVC_GETNEXTJOBS when its NEXTRUN_JOB falls in
		/// the current server minute, else 0. Once a row is read, idagendamento receives column 2
		/// even when 0 is returned.
		/// </summary>
		public static int getNextJob(out int idagendamento)
		{
			IDataReader dtr = null;
			int idjob = 0;
			idagendamento = 0;
			try
			{
				using (Conexao cnx = new Conexao())
				{
					Comando cmd = new Comando(cnx,"PRC_AFVC_GETNEXTJOBS");
					dtr = cmd.ExecutaStoredProc(ReturnType.DataReader) as IDataReader;
					if (dtr.Read()==true)
					{
						idjob = (int) Converter.DataReaderToVar(dtr,0,DbType.Int32);
						idagendamento = (int) Converter.DataReaderToVar(dtr,2,DbType.Int32);
						// Compared as date and "HH:mm" text with the database server time, so the job
						// must be polled within that same minute of its day.
						if (Converter.DateTimeToString((DateTime) dtr["NEXTRUN_JOB"], "yyyy-MM-dd HH:mm") == ConsultaDB.ConsGetDateSQLServer().ToString("yyyy-MM-dd HH:mm"))
						{
							try
							{
								if (dtr.IsClosed==false)
								{
									dtr.Close();
								}
								setStatusJob(idjob, 2);//Status de Processando
								return idjob;
							}
							catch(Exception) 
							{
								if (dtr.IsClosed==false)
								{
									dtr.Close();
								}
								// Falls back to status 1 if closing the reader or marking throws.
								// setStatusJob catches its own database errors, so this mainly
								// covers the reader close.
								setStatusJob(idjob, 1); 
								return 0;
							}
						}
						else if ((DateTime) dtr["NEXTRUN_JOB"] < ConsultaDB.ConsGetDateSQLServer())
						{
							// Overdue case: a run time already past its minute, e.g. 10:05 seen at
							// 10:06, is moved to the agenda's next run instead of being executed,
							// and the caller gets 0.
							Jobs jb = new Jobs();
							jb.setNextRun(idjob,idagendamento);
							return 0;
						}
						else
						{
							// The run time is still in the future, so there is nothing to do yet.
							if (dtr.IsClosed==false) dtr.Close();					
							return 0;
						}

					}
					else 
					{
						// No scheduled row came back.
						if (dtr.IsClosed==false) dtr.Close();
						return 0;
					}
				}
			}
			catch(Exception exe)
			{
				// Any failure goes to the event log and yields 0, including a reader that is not
				// an IDataReader or a NEXTRUN_JOB that cannot cast to DateTime.
				if (dtr != null && dtr.IsClosed==false) dtr.Close();
				JobLog jl = new JobLog();
				jl.GerarLogEventViewer("Job.getNextJob",exe.Message.ToString(),exe.Data.ToString());
				return 0;
			}
		}

		public static int getNextJob(out int idagendamento, string idCliente)
		{
			IDataReader dtr = null;
			int idjob = 0;
			idagendamento = 0;
			try
			{
				using (Conexao cnx = new Conexao())
				{
					Comando cmd = new Comando(cnx, "PRC_AFVC_GETNEXTJOBS");
					cmd.AddParametro("@PNOME_SERV", idCliente, 100);
					dtr = cmd.ExecutaStoredProc(ReturnType.DataReader) as IDataReader;
					if (dtr.Read()==true)
					{
						idjob = (int) Converter.DataReaderToVar(dtr,0,DbType.Int32);
						idagendamento = (int) Converter.DataReaderToVar(dtr,2,DbType.Int32);
						if (Converter.DateTimeToString((DateTime) dtr["NEXTRUN_JOB"], "yyyy-MM-dd HH:mm") == ConsultaDB.ConsGetDateSQLServer().ToString("yyyy-MM-dd HH:mm"))
						{
							try
							{
								if (dtr.IsClosed==false)
								{
									dtr.Close();
								}
								setStatusJob(idjob, 2);//Status de Processando
								return idjob;
							}
							catch(Exception) 
							{
								if (dtr.IsClosed==false)
								{
									dtr.Close();
								}
								setStatusJob(idjob, 1); 
								return 0;
							}
						}
						else if ((DateTime) dtr["NEXTRUN_JOB"] < ConsultaDB.ConsGetDateSQLServer())
						{
							Jobs jb = new Jobs();
							jb.setNextRun(idjob,idagendamento);
							return 0;
						}
						else
						{
							if (dtr.IsClosed==false) dtr.Close();					
							return 0;
						}

					}
					else 
					{
						if (dtr.IsClosed==false) dtr.Close();
						return 0;
					}
				}
			}
			catch(Exception exe)
			{
				if (dtr != null && dtr.IsClosed==false) dtr.Close();
				JobLog jl = new JobLog();
				jl.GerarLogEventViewer("Job.getNextJob",exe.Message.ToString(),exe.Data.ToString());
				return 0;
			}
		}

		/// <summary>
		/// Values used in this class are 2 when a job is picked up and 1 when it is released or
		/// fails. Failures are logged as E entries with no device id and are never thrown.
		/// </summary>
		public static void setStatusJob(int idjob,int status)
		{
			try
			{
				using (Conexao cnx = new Conexao())
				{
					Comando cmd = new Comando(cnx,"PRC_AFVC_SETSTATUSJOB");
					cmd.AddParametro("@PID_JOB",idjob);
					cmd.AddParametro("@PSTATUS",status);
					cmd.ExecutaStoredProc();
				}
			}
			catch(Exception exe)
			{
				JobLog jl = new JobLog();
				jl.ID_JOB = idjob;
				jl.TEXTO_LOG = "Erro ao Realizar setStatusJob. Msg. Orig.:" + exe.Message.ToString();
				jl.TEMPO_DURACAO = "0";
				jl.ID_PDA = null;
				jl.TIPO = "E";
				jl.Inserir();
			}
		}

		/// <summary>
		/// Reads the agenda's next run on one connection, then stores it for the job on a second.
		/// If the agenda returns no row, dtNextRun stays at the default DateTime and goes through
		/// the same check.
		/// </summary>
		public void setNextRun(int idjob,int idagendamento)
		{
			IDataReader dtr;
			DateTime dtNextRun = new DateTime();
			try
			{
				using (Conexao cnx = new Conexao())
				{
					Comando cmd = new Comando(cnx,"PRC_AFVC_GETNEXTRUNAGENDA");
					cmd.AddParametro("@PID_AGENDAMENTO",idagendamento);
					dtr = cmd.ExecutaStoredProc(ReturnType.DataReader) as IDataReader;
					if (dtr.Read()==true)
					{
						dtNextRun = (DateTime) Converter.DataReaderToVar(dtr,0,DbType.DateTime);
					}
				}
				using (Conexao cnx = new Conexao())
				{
					Comando cmd = new Comando(cnx,"PRC_AFVC_SETNEXTRUNJOB");
					cmd.AddParametro("@PID_JOB",idjob);
					cmd.AddParametro("@PID_AGENDAMENTO",idagendamento);
					string strDate = Converter.DateTimeToString(dtNextRun, "YYYY-MM-DD HH:mm");
					// When the formatted string is empty, a null string parameter of size 23 is
					// sent instead of the date.
					if (strDate != "")
						cmd.AddParametro("@PNEXT_RUN",dtNextRun);
					else
						cmd.AddParametro("@PNEXT_RUN",(string)null,23);
					cmd.ExecutaStoredProc();
				}
			}
			catch(Exception exe)
			{
				JobLog jl = new JobLog();
				jl.ID_JOB = idjob;
				jl.TEXTO_LOG = "Erro ao realizar setNextRun. Msg. Orig.: " + exe.Message.ToString();
				jl.TEMPO_DURACAO = "0";
				jl.ID_PDA = null;
				jl.TIPO = "E";
				jl.Inserir();
			}
		}
		/// <summary>
		/// Runs the work chosen by TIPO_JOB using this instance's loaded fields. Any exception from
		/// a runner sets status 1 for the job and writes an E entry.
		/// </summary>
		public void Processar(int ID_AGENDAMENTO, SAPConnect SAPCON)
		{
			try 
			{
				//INICIALIZA A EXECUÇÃO DO JOB PARA EXECUTA-LO
				switch(_TIPO_JOB)
				{
					case "1" : 
						InvokeProcessoCarga(ID_AGENDAMENTO, SAPCON);
						break;
					case "2" :
						InvokeDistribuicao(ID_AGENDAMENTO);
						break;
					case "3" :
						InvokeCaptura(ID_AGENDAMENTO, SAPCON);
						break;
					case "4" :
						InvokeAlerta(ID_AGENDAMENTO);
						break;
					case "5" :
						// Integração takes the loaded ID_INTEGRACAO besides the schedule id.
						InvokeIntegracao(ID_INTEGRACAO, ID_AGENDAMENTO);
						break;
				}
			}
			catch(Exception exe)
			{
				setStatusJob(_ID_JOB,1);
				JobLog jl = new JobLog();
				jl.ID_JOB=_ID_JOB;
				jl.TEXTO_LOG="Erro ao realizar Processar Job. Msg. Orig.:" + exe.Message.ToString();
				jl.TEMPO_DURACAO="0";
				jl.ID_PDA = null;
				jl.TIPO="E";
				jl.Inserir();
			}
		}

		private void InvokeCaptura(int ID_AGENDAMENTO, SAPConnect SAPCON)
		{
			// Captura is keyed by the PUT process id, while ProcessoCarga below uses the GET
			// process id.
			Captura cap = new Captura(_ID_PROCESSO_PUT, _ID_JOB, ID_AGENDAMENTO);
			cap.Executar(SAPCON);
		}

		private void InvokeDistribuicao(int ID_AGENDAMENTO)
		{
			Distribuicao dist = new Distribuicao(_ID_JOB, ID_AGENDAMENTO);
			dist.Executar();
		}

		private void InvokeProcessoCarga(int ID_AGENDAMENTO, SAPConnect SAPCON)
		{
			ProcessoCarga prcg = new ProcessoCarga(_ID_JOB, _ID_PROCESSO_GET, ID_AGENDAMENTO);
			prcg.Executar(_ID_JOB, SAPCON);
		}

		private void InvokeAlerta(int ID_AGENDAMENTO)
		{
			Alertas alerta = new Alertas(_ID_JOB, ID_AGENDAMENTO);
			alerta.Executar();
		}

		private void InvokeIntegracao(int ID_INTEGRACAO, int ID_AGENDAMENTO)
		{
			Integracao integ = new Integracao(_ID_JOB, ID_INTEGRACAO);
			// The job is reloaded from the database by id, and that fresh instance, not this one,
			// is handed to Integracao.
			Jobs jb = new Jobs(_ID_JOB);
			integ.Executar(jb, ID_AGENDAMENTO);
		}

		/// <summary>
		/// At service start, reads every row from the onstart query, re-plans the schedule of rows
		/// whose SITUACAO_JOB is "1", then resets every status 2 job to 1. If the query or loop
		/// throws, the reset step is skipped and only an event-log entry is written.
		/// </summary>
		public static void ControleJobOnStartService()
		{
			try
			{
				using (Conexao cnx = new Conexao())
				{
					IDataReader dr;
					Comando cmd = new Comando(cnx, "PRC_AFVC_CONS_JOB_MANUTENCAO_ONSTART");
					dr = cmd.ExecutaQuery(ReturnType.DataReader) as IDataReader;
					while (dr.Read())
					{
						if ((string)Converter.DataReaderToVar(dr, "SITUACAO_JOB", DbType.String) == "1") //ATIVO
						{
							ManutencaoJobsAgendamentos((int)Converter.DataReaderToVar(dr, "ID_JOB", DbType.Int32), (int)Converter.DataReaderToVar(dr, "OPCAO_CONTINGENCIA", DbType.Int32), (int)Converter.DataReaderToVar(dr, "ID_AGENDAMENTO", DbType.Int32));
						}
					}
					UpdateStatusJob();
				}
			}
			catch(Exception e)
			{
				JobLog jl = new JobLog();
				jl.GerarLogEventViewer("ControleJobOnStartService", "Controle de Start do Serviço", "Msg. Orig.:" + e.Message);
			}
		}

		/// <summary>
		/// Branches on the row's contingency option. 0 takes the agenda's next run and stores it, 1
		/// schedules a run one minute ahead, and any other value changes nothing. If the agenda
		/// returns no row under option 0, nothing is written.
		/// </summary>
		private static void ManutencaoJobsAgendamentos(int ID_JOB, int OPCAO_CONTINGENCIA, int ID_AGENDAMENTO)
		{
			Comando cmd;
			IDataReader dtr;
			DateTime dtNextRun = new DateTime();
			try
			{
				using (Conexao cnx = new Conexao())
				{
					if (OPCAO_CONTINGENCIA == 0)
					{
						cmd = new Comando(cnx, "PRC_AFVC_GETNEXTRUNAGENDA");
						cmd.AddParametro("@PID_AGENDAMENTO", ID_AGENDAMENTO);
						dtr = cmd.ExecutaStoredProc(ReturnType.DataReader) as IDataReader;
						if (dtr.Read() == true)
						{
							dtNextRun = (DateTime)Converter.DataReaderToVar(dtr, 0, DbType.DateTime);
							setNextRunStartService(ID_JOB, ID_AGENDAMENTO, dtNextRun);
						}
					}
					else if (OPCAO_CONTINGENCIA == 1)
					{
						setNextRunExecutarAgora(ID_JOB, ID_AGENDAMENTO);
					}
				}
			}
			catch(Exception e)
			{
				JobLog jl = new JobLog();
				jl.ID_JOB = ID_JOB;
				jl.TEXTO_LOG = "Update: ManutencaoJobsAgendamentos. Msg. Original.: " + e.Message.ToString();
				jl.TEMPO_DURACAO = "0";
				jl.ID_PDA = null;
				jl.TIPO = "E";
				jl.Inserir();
			}
		}

		/// <summary>
		/// Copies the current NEXTRUN_JOB into LASTRUN_JOB, then stores the new time as "yyyy-MM-dd
		/// HH:mm" text. That format is exactly 16 characters, so seconds are dropped.
		/// </summary>
		public static void setNextRunStartService(int ID_JOB, int ID_AGENDAMENTO, DateTime NEXT_RUN)
		{
			try
			{
				using (Conexao cnx = new Conexao())
				{
					Comando cmd = new Comando(cnx, "UPDATE AFVC_AGENDAMENTO_JOB SET LASTRUN_JOB = NEXTRUN_JOB, NEXTRUN_JOB = @PNEXT_RUN WHERE ID_JOB = @PID_JOB AND ID_AGENDAMENTO = @PID_AGENDAMENTO ");
					cmd.AddParametro("@PNEXT_RUN", Converter.DateTimeToString(NEXT_RUN, "yyyy-MM-dd HH:mm"), 16);
					cmd.AddParametro("@PID_AGENDAMENTO", ID_AGENDAMENTO);
					cmd.AddParametro("@PID_JOB", ID_JOB);
					cmd.ExecutaNonQuery();
				}
			}
			catch(Exception exe)
			{
				JobLog jl = new JobLog();
				jl.ID_JOB = ID_JOB;
				jl.TEXTO_LOG = "Set: setNextRunStartService. Msg Original: " + exe.Message.ToString();
				jl.TEMPO_DURACAO = "0";
				jl.ID_PDA = null;
				jl.TIPO = "E";
				jl.Inserir();
			}
		}

		/// <summary>
		/// Sets the next run to the local machine clock plus one minute, e.g. 14:30:50 becomes
		/// 14:31, and leaves LASTRUN_JOB untouched. getNextJob compares against the database server
		/// clock, so both clocks must agree to the minute for the run to fire.
		/// </summary>
		public static void setNextRunExecutarAgora(int ID_JOB, int ID_AGENDAMENTO)
		{
			try
			{
				using (Conexao cnx = new Conexao())
				{
					Comando cmd = new Comando(cnx, "UPDATE AFVC_AGENDAMENTO_JOB SET NEXTRUN_JOB = @PNEXTRUN WHERE ID_JOB = @PID_JOB AND ID_AGENDAMENTO = @PID_AGENDAMENTO");
					cmd.AddParametro("@PID_JOB", ID_JOB);
					cmd.AddParametro("@PNEXTRUN", DateTime.Now.AddMinutes(1).ToString("yyyy-MM-dd HH:mm"), 16);
					cmd.AddParametro("@PID_AGENDAMENTO", ID_AGENDAMENTO);
					cmd.ExecutaNonQuery();
				}
			}
			catch(Exception e)
			{
				JobLog jl = new JobLog();
				jl.ID_JOB = ID_JOB;
				jl.TEXTO_LOG = "Set: setNextRunExecutarAgora. Msg. Original: " + e.Message.ToString();
				jl.TEMPO_DURACAO = "0";
				jl.ID_PDA = null;
				jl.TIPO = "E";
				jl.Inserir();
			}
		}

		/// <summary>
		/// Releases every job still marked 2 by setting it to 1. Failures go only to the event log.
		/// </summary>
		private static void UpdateStatusJob()
		{
			try
			{
				using (Conexao cnx = new Conexao())
				{
					Comando cmd = new Comando(cnx, " UPDATE AFVC_JOB SET STATUS_JOB = '1' WHERE STATUS_JOB = '2' ");
					cmd.ExecutaNonQuery();
				}
			}
			catch(Exception e)
			{
				JobLog jl = new JobLog();
				jl.GerarLogEventViewer
					("UpdateStatusJob", 
					"Update do Status de Job em Execução - Start Service", 
					"Msg. Orig.:" + e.Message);
			}
		}
		#endregion
	}
}
