/*
 * Supplies SAP connection parameters to the SAP .NET Connector by implementing
 * IDestinationConfiguration. GetParameters does not use the requested destination name to choose
 * settings and always reads them from PDAsConfig(1), so every job ID used as a destination name
 * reaches the same system.
 */
using System;
using BrireZa.Sistema;
using BrireZa.Servico;
using SAP.Middleware.Connector;

namespace Integrador_SAP
{
    public class SAPConnect : IDestinationConfiguration
    {
        /// <summary>
        /// Returning true tells the connector that this configuration may announce changes through
        /// ConfigurationChanged.
        /// </summary>
        public bool ChangeEventsSupported()
        {
            return true;
        }

        public event RfcDestinationManager.ConfigurationChangeHandler ConfigurationChanged;

        /// <summary>
        /// On an exception the partly filled parameter set is still returned. The destination name
        /// must parse as an int for the error log, which holds for the job ID strings the RFC
        /// readers pass.
        /// </summary>
        public RfcConfigParameters GetParameters(string destination)
        {
            RfcConfigParameters oParameters = new RfcConfigParameters();
            try
            {
                /*
                 *RFC Destination names must be unique!  
                 *Don't use different names (where the parameter sets are equial except the name)
                 *for the same CLIENT/SYSTEM etc.
                 *Within one program, the same name will access the same RfcDestination object
                 */
                #region variaveis PDA
                PDAsConfig cPDA = new PDAsConfig(1);
                #endregion
                
                oParameters.Add(RfcConfigParameters.AppServerHost, cPDA.SAP_APPSERVERHOST);
                oParameters.Add(RfcConfigParameters.SystemNumber, cPDA.SAP_SYSTEMNUMBER);
                oParameters.Add("SYSID", cPDA.SAP_SYSTEMID);
                oParameters.Add(RfcConfigParameters.User, cPDA.SAP_USER);
                oParameters.Add(RfcConfigParameters.Password, cPDA.SAP_PASSWORD);
                oParameters.Add(RfcConfigParameters.Client, cPDA.SAP_CLIENT);
                oParameters.Add(RfcConfigParameters.Language, cPDA.SAP_LANGUAGE);
                // The router parameter is added only when the configured router host is a
                // non-empty string.
                if (cPDA.SAP_ROUTER_HOST != "")
                    oParameters.Add(RfcConfigParameters.SAPRouter, cPDA.SAP_ROUTER_HOST);
            }
            catch (Exception ex)
            {
                JobLog siDSCIA = new JobLog();
                siDSCIA.ID_JOB = int.Parse(destination);
                siDSCIA.TEXTO_LOG = "ERRO - Método .getparameters sapnco () : " + ex.Message.ToString();
                siDSCIA.TEMPO_DURACAO = "0";
                siDSCIA.ID_PDA = "0";
                siDSCIA.TIPO = "E";
                siDSCIA.Inserir();
            }
            return oParameters;
        }
    }
}
