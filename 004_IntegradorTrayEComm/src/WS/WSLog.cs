namespace Integrador_TrayEComm.WS
{
    /// <summary>
    /// Writes one job log line with device "0", as every Tray web service class does.
    /// </summary>
    internal static class WSLog
    {
        internal static void Gravar(int ID_JOB, string TEXTO_LOG, string TIPO)
        {
            BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
            log.ID_JOB = ID_JOB;
            log.TEXTO_LOG = TEXTO_LOG;
            log.TEMPO_DURACAO = "0";
            log.ID_PDA = "0";
            log.TIPO = TIPO;
            log.Inserir();
        }
    }
}
