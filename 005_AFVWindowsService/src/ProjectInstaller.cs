/*
 * Registers the service at install time. It runs under the NetworkService account, starts
 * automatically, and takes its description from resources. Its display and service names come from
 * the executable config's ServiceName setting, falling back to AFVConnector.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Configuration.Install;
using System.Reflection;
using System.ServiceProcess;

namespace AFVWindowsService
{
    /// <summary>
    /// The service name adds ".RenroDor" to the configured ServiceName, but the display name does
    /// not. Service_Principal.InitializeComponent builds the same name, and the two must stay in
    /// step.
    /// </summary>
    [System.ComponentModel.RunInstaller(true)]
    public class ProjectInstaller : System.Configuration.Install.Installer
    {
        private System.ServiceProcess.ServiceProcessInstaller AFVWindowsServiceProcess;
        private System.ServiceProcess.ServiceInstaller AFVConnector;
        private System.ComponentModel.IContainer components = null;

        public ProjectInstaller()
        {
            InitializeComponent();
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
        /// Both installers are added to Installers, so installing sets up the process account and
        /// the service entry together.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectInstaller));
            this.AFVWindowsServiceProcess = new System.ServiceProcess.ServiceProcessInstaller();
            this.AFVConnector = new System.ServiceProcess.ServiceInstaller();
            // 
            // AFVWindowsServiceProcess
            // 
            this.AFVWindowsServiceProcess.Account = System.ServiceProcess.ServiceAccount.NetworkService;
            this.AFVWindowsServiceProcess.Password = null;
            this.AFVWindowsServiceProcess.Username = null;

            Assembly asm = Assembly.GetAssembly(typeof(ProjectInstaller));
            var configFile = ConfigurationManager.OpenExeConfiguration(asm.Location);

            // 
            // AFVConnector
            // 
            this.AFVConnector.Description = resources.GetString("AFVConnector.Description");
            if (configFile.HasFile)
            {
                if (configFile.AppSettings.Settings["ServiceName"]?.Value != null)
                {
                    this.AFVConnector.DisplayName = configFile.AppSettings.Settings["ServiceName"].Value;
                    this.AFVConnector.ServiceName = configFile.AppSettings.Settings["ServiceName"].Value + ".RenroDor";
                }
                else
                {
                    this.AFVConnector.DisplayName = "AFVConnector";
                    this.AFVConnector.ServiceName = "AFVConnector.RenroDor";
                }
            }
            else
            {
                this.AFVConnector.DisplayName = "AFVConnector";
                this.AFVConnector.ServiceName = "AFVConnector.RenroDor";
            }
            this.AFVConnector.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.AFVWindowsServiceProcess,
            this.AFVConnector});
        }
    }
}
