/*
 * Runs a Windows service that, on start, logs the start, records its version and execution row,
 * runs the updater, and checks version and scripts. If that check fails, the service logs the
 * reason through OnStop and asks the service controller to stop itself. Otherwise it registers the
 * shared SAPConnect as the RFC destination configuration, runs the job start-up control, and
 * enables a 1500 ms timer. On each tick the timer asks Jobs for the next job id and client code
 * and processes that job with the same SAPConnect. MsgLogEventViewer carries the check's failure
 * text from OnStart into the stop log entry.
 */
using AFVWindowsService;
using CAD_MSSQL;
using BrireZa.Servico;
using BrireZa.Sistema;
using Integrador_SAP;
using SAP.Middleware.Connector;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Reflection;
using System.ServiceProcess;
using System.Timers;

namespace AFVWindowsService
{
    public class Service_Principal : ServiceBase
    {
        /// <summary>
        /// Enabled only on the successful start path and disabled again in OnStop, so it never
        /// ticks after a failed version check.
        /// </summary>
        Timer timer = new Timer();
        JobLog _joblog;
        Versao versao;
        /// <summary>
        /// Filled by reference by CheckVersionAndScripts and appended after the stop message in
        /// OnStop. It is cleared on a successful start so a later stop logs only the stop text.
        /// </summary>
        string MsgLogEventViewer = "";
        /// <summary>
        /// One instance serves two roles: it is registered as the process-wide RFC destination
        /// configuration, and it is passed to every job that is processed.
        /// </summary>
        private Integrador_SAP.SAPConnect con = new Integrador_SAP.SAPConnect();
        private System.ComponentModel.IContainer components = null;

        public Service_Principal()
        {
            // Sets ServiceName before the instance reaches ServiceBase.Run.
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            _joblog = new JobLog();
            _joblog.GerarLogEventViewer("OnStartService", "Serviço iniciado as : " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " Por: " + Environment.UserName, "");

            // Both calls catch their own exceptions and write them to the event log, so a database
            // failure here does not prevent the updater from running.
            salvarVersao();
            versaoExecucao();

            Atualizador atualizador = new Atualizador();
            atualizador.ProcessaAtualizacao();

            // On failure, OnStop is called directly so the check's message is logged, and a stop
            // is then requested for this service by name. The timer is never enabled on this path.
            if (!atualizador.CheckVersionAndScripts(ref MsgLogEventViewer))
            {
                OnStop();
                ServiceController servicoControl = new ServiceController(this.ServiceName);
                servicoControl.Stop();
            }
            else
            {
                MsgLogEventViewer = "";
                // The jobs' SAP destinations are read from this SAPConnect.
                if (!RfcDestinationManager.IsDestinationConfigurationRegistered())
                    RfcDestinationManager.RegisterDestinationConfiguration(con);
                Jobs.ControleJobOnStartService();

                timer.Elapsed += new ElapsedEventHandler(OnElapsedTime);
                // A System.Timers.Timer repeats by default, so ExecutaPrincipal runs about every
                // 1.5 seconds.
                timer.Interval = 1500;
                timer.Enabled = true;
            }
        }

        protected override void OnStop()
        {
            _joblog = new JobLog();

            string msgFinal = "Serviço finalizado as : " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " Por: " + Environment.UserName;
            // When the version check left a message, the entry reads as the stop text, then ".",
            // then that message.
            if (MsgLogEventViewer.Length > 0)
                MsgLogEventViewer = msgFinal + "." + MsgLogEventViewer;
            else
                MsgLogEventViewer = msgFinal;

            _joblog.GerarLogEventViewer("OnStopService", MsgLogEventViewer, "");
            timer.Enabled = false;
        }

        private void OnElapsedTime(object source, ElapsedEventArgs e)
        {
            this.ExecutaPrincipal();
        }

        private void ExecutaPrincipal()
        {
            try
            {
                int codCliente;
                // The client code comes back through the out parameter. An id of zero or less
                // means there is no job, and nothing is processed.
                int idJob = Jobs.getNextJob(out codCliente);

                // Runs on every tick, even when there is no job, so DT_LOG on this version's row
                // keeps moving forward while the service is alive.
                versaoExecucao();

                if (idJob > 0)
                {
                    Jobs job = new Jobs(idJob);
                    job.Processar(codCliente, con);
                }
            }
            catch (Exception ex)
            {
                _joblog = new JobLog();
                // The error is logged and the next tick simply tries again.
                _joblog.GerarLogEventViewer("ExecutaPrincipal()", "Erro ExecutaPrincipal. Msg Orig.: " + ex.Message + " -" + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " Por: " + Environment.UserName, "");
            }
        }

        private void salvarVersao()
        {
            try
            {
                versao = new Versao();
                // The same product version string is passed to both version calls.
                versao.AtualizarVersao(versaoProjeto());
                versao.ExecControleVersao(versaoProjeto());
            }
            catch (Exception x)
            {
                _joblog = new JobLog();
                _joblog.GerarLogEventViewer("salvarVersao()", "Erro ao salvar versão. Msg Orig.: " + x.Message + " -" + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " Por: " + Environment.UserName, "");
            }
        }

        private string versaoProjeto()
        {
            // Reads the ProductVersion from the file resource of the running executable, not the
            // assembly version.
            FileVersionInfo myFileVersionInfo =
            FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
            return myFileVersionInfo.ProductVersion;
        }

        private void versaoExecucao()
        {
            try
            {
                using (Conexao conexao = new Conexao())
                {
                    // The batch creates TSERV_CTRL_EXEC if it is missing and reads the client id
                    // from PDAS_CONFIG, using an empty string when there is none. It then inserts
                    // or refreshes one row keyed by version, machine, executable path and client
                    // id, with DT_LOG set to the server time.
                    string sql =
                    @"IF NOT EXISTS (SELECT * FROM DBO.SYSOBJECTS
                                    WHERE ID = OBJECT_ID(N'[DBO].[TSERV_CTRL_EXEC]') 
                                    AND OBJECTPROPERTY(ID, N'ISUSERTABLE') = 1) 
                    BEGIN 	
                        CREATE TABLE TSERV_CTRL_EXEC 
                        ( 		
                            VERSAO VARCHAR(20) NOT NULL, 		
                            AMBIENTE_NOME VARCHAR(100) NOT NULL, 		
                            AMBIENTE_DIRETORIO VARCHAR(500) NOT NULL, 		
                            ID_CLIENTE VARCHAR(20) NOT NULL, 		
                            DT_LOG DATETIME NOT NULL, 		
                            CONSTRAINT PK_TSERVCTRLEXEC_VERAMBNOMEDIR PRIMARY KEY (VERSAO, AMBIENTE_NOME, AMBIENTE_DIRETORIO, ID_CLIENTE) 	
                        ) 
                    END 
                    DECLARE @VID_CLI VARCHAR(20); 
                    SET @VID_CLI = (SELECT ISNULL((SELECT ID_AUTENTICACAO_CLI FROM PDAS_CONFIG),'')) 
                    IF NOT EXISTS(SELECT VERSAO FROM TSERV_CTRL_EXEC 
                                  WHERE VERSAO = @PVERSAO 
                                  AND AMBIENTE_NOME = @PAMBIENTE_NOME 
                                  AND AMBIENTE_DIRETORIO = @PAMBIENTE_DIRETORIO  
                                  AND ID_CLIENTE = @VID_CLI) 
                    BEGIN 	
                        INSERT INTO TSERV_CTRL_EXEC(VERSAO, AMBIENTE_NOME, AMBIENTE_DIRETORIO, ID_CLIENTE, DT_LOG) 	
                        VALUES (@PVERSAO, @PAMBIENTE_NOME, @PAMBIENTE_DIRETORIO, @VID_CLI, GETDATE()) 
                    END 
                    ELSE 
                    BEGIN 	
                        UPDATE TSERV_CTRL_EXEC SET DT_LOG = GETDATE() 	
                        WHERE VERSAO = @PVERSAO 	
                        AND AMBIENTE_NOME = @PAMBIENTE_NOME 	
                        AND AMBIENTE_DIRETORIO = @PAMBIENTE_DIRETORIO  
                        AND ID_CLIENTE = @VID_CLI 
                    END ";

                    Comando comando = new Comando(conexao, sql);
                    // The parameter sizes 20, 100 and 500 match the VARCHAR widths of the target
                    // columns.
                    comando.AddParametro("@PVERSAO", versaoProjeto(), 20);
                    comando.AddParametro("@PAMBIENTE_NOME", Environment.MachineName, 100);
                    comando.AddParametro("@PAMBIENTE_DIRETORIO", System.Reflection.Assembly.GetExecutingAssembly().Location, 500);
                    comando.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                _joblog = new JobLog();
                _joblog.GerarLogEventViewer("versaoExecucao()", "Erro ao salvar execução. Msg Orig.: " + ex.Message + " -" + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " Por: " + Environment.UserName, "");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Reads the ServiceName setting from the executable's own config file. For example, the
        /// value "Loja1" yields "Loja1.RenroDor", and the default name applies when there is no
        /// file or no setting.
        /// </summary>
        private void InitializeComponent()
        {
            Assembly asm = Assembly.GetAssembly(typeof(ProjectInstaller));
            var configFile = ConfigurationManager.OpenExeConfiguration(asm.Location);
            if (configFile.HasFile)
            {
                if (configFile.AppSettings.Settings["ServiceName"]?.Value != null)
                {
                    this.ServiceName = configFile.AppSettings.Settings["ServiceName"].Value + ".RenroDor";
                }
                else
                {
                    this.ServiceName = "AFVConnector.RenroDor";
                }
            }
            else
            {
                this.ServiceName = "AFVConnector.RenroDor";
            }
        }
    }

    internal static class Program
    {
        private static void Main()
        {
            // Hands the single service instance to the service control manager. ServiceBase.Run
            // blocks until the service stops.
            ServiceBase[] servicesToRun = new ServiceBase[]
            {
                new Service_Principal()
            };
            ServiceBase.Run(servicesToRun);
        }
    }
}
