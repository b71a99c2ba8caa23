/*
 * Pulls files that mobile devices left on a web service and loads each one into the database
 * through a loader chosen by the load process's data-set name. The constructor reads the job and
 * the load process. Executar then picks a branch, and for each row of PRC_AFVC_GETTODOSPDAS it
 * loads that device's config and calls GetXMLCaptura on up to three URLs. It decompresses the
 * returned files, optionally writes them to the row's download folder, parses each as XML and
 * inserts it on its own connection. Each file is then renamed to .CAP or .ERRO locally and on the
 * service, every step writes a JobLog entry, and after the branch the job's next run is set and a
 * closing entry is written.
 */
using System;
using BrireZa.Sistema;
using System.Xml;
using System.IO;
using System.Data.OleDb;
using System.Data;
using System.Xml.Schema;
using CSB;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Linq;
using  CAD_MSSQL;
using BrireZa.wspdamobile;

namespace BrireZa.Servico
{
    /// <summary>
    /// Holds the ids for one capture run and performs it in Executar. Executar reads these fields
    /// but never assigns them, so a second call repeats the same capture with the same settings.
    /// </summary>
    public class Captura
    {
        /// <summary>
        /// Load-process settings for the run. Its NOME_DATASETSQL picks the branch in Executar, and
        /// the same object is handed to each loader (PedInterno, PreClientes, MotivoNVenda,
        /// CaixaVendedor).
        /// </summary>
        private ProcessoCarga _processocarga;
        /// <summary>
        /// Job record. Its ID_JOB tags every log entry Executar writes, setNextRun is called on it
        /// after the branch, and it is passed to each loader and to NeoGridPedido.
        /// </summary>
        private Jobs _jobs;

        /// <summary>
        /// Schedule id. It is passed to ProcessoCarga, NeoGridPedido and setNextRun.
        /// </summary>
        private int _ID_AGENDAMENTO;
        /// <summary>
        /// Load-process id. The orders branch uses it a second time to read a fresh ProcessoCarga
        /// for the SAP write.
        /// </summary>
        private int _ID_PROCESSO_PUT;
        /// <summary>
        /// Copied from the job in the three-argument constructor; the property exposes it to
        /// callers.
        /// </summary>
        private string _ID_PDA_SUPERIOR;
        /// <summary>
        /// Copied from the job's ID_ESTRUTURA in the three-argument constructor.
        /// </summary>
        private int _ID_ESTRUTURA;

        public int ID_AGENDAMENTO { get => _ID_AGENDAMENTO; set => _ID_AGENDAMENTO = value; }
        public int ID_PROCESSO_PUT { get => _ID_PROCESSO_PUT; set => _ID_PROCESSO_PUT = value; }
        public string ID_PDA_SUPERIOR { get => _ID_PDA_SUPERIOR; set => _ID_PDA_SUPERIOR = value; }
        public int ID_ESTRUTURA { get => _ID_ESTRUTURA; set => _ID_ESTRUTURA = value; }

        /// <summary>
        /// Leaves _processocarga and _jobs null. Executar reads both from its first statement on,
        /// so only an instance built with the three-argument constructor can run a capture.
        /// </summary>
        public Captura()
        {

        }
        /// <summary>
        /// Reads the load process and the job from the given ids and copies the schedule, process,
        /// structure and parent-device values into the fields. A failure anywhere in the block is
        /// logged with TIPO "E" and not rethrown. The caller therefore always gets an object, but
        /// any field after the failing statement keeps its default.
        /// </summary>
        public Captura(int ID_PROCESSO_PUT, int IDJOB, int ID_AGENDAMENTO)
        {
            try
            {
                // Runs first, so if it throws, _jobs and every id field are left unset as well.
                _processocarga = new ProcessoCarga(IDJOB, ID_PROCESSO_PUT, ID_AGENDAMENTO);
                _jobs = new Jobs(IDJOB);
                _ID_AGENDAMENTO = ID_AGENDAMENTO;
                _ID_PROCESSO_PUT = ID_PROCESSO_PUT;
                // These two values come from the job just loaded, so they are only set when both
                // lookups succeeded.
                _ID_ESTRUTURA = this._jobs.ID_ESTRUTURA;
                _ID_PDA_SUPERIOR = _jobs.ID_PDA_SUPERIOR;
            }
            catch (Exception ex)
            {

                // The log takes ID_JOB from the IDJOB argument rather than from _jobs, because
                // _jobs may not have been assigned when the error happened.
                JobLog la_Log = new JobLog();
                la_Log.ID_JOB = IDJOB;
                la_Log.TEXTO_LOG = "ERRO - Instancia da classe captura : " + ex.Message.ToString();
                // TEMPO_DURACAO is stored as text holding seconds; error entries throughout this
                // class record "0".
                la_Log.TEMPO_DURACAO = "0";
                la_Log.ID_PDA = null;
                la_Log.TIPO = "E";
                la_Log.Inserir();
            }
        }

        /// <summary>
        /// Runs the capture named by the load process. Four branches share one per-device, per-file
        /// flow, "PEDIDO NEOGRID" delegates, and any other name matches no case. An exception that
        /// escapes a branch is logged by the outer catch. After that, the next run is still set and
        /// a closing entry with TIPO "S" and the total seconds is written, so that entry also
        /// appears after a failed branch. SAPCON is used only by the orders branch.
        /// </summary>
        public void Executar(Integrador_SAP.SAPConnect SAPCON)
        {
            // Start of the whole run. Only the closing log after the switch uses it.
            DateTime ldt_Inicio = DateTime.Now;
            // Shared by every per-file success log inside the branches and by the closing log. The
            // closing log assigns it again before use, so no file's end time leaks into the
            // closing entry.
            DateTime ldt_DataTermino;
            JobLog la_Log;
            try
            {
                // The switch needs an exact, case-sensitive match. For example, "Pedidos" reaches
                // no case, so no capture happens and only the scheduling and closing log run.
                switch (_processocarga.NOME_DATASETSQL)
                {
                    // Orders. For each device row it fetches "PED" files and inserts each one
                    // through PedInterno. After all rows, the SAP write and the sales-limit check
                    // run when IntegracaoSAP(1) is true.
                    case "PEDIDOS":
                        #region Captura de Pedidos

                        // Replaced on every row. Later steps for a file read
                        // HAB_CAPTURA_EM_MEMORIA and URLs from the config of the row being
                        // processed.
                        PDAsConfig la_PdaConfig = null;

                        // This connection carries only the device-list reader. Every file gets its
                        // own connection below, so the reader stays open while inserts run.
                        using (Conexao conn = new Conexao())
                        {
                            // All four file branches call this procedure with the same arguments,
                            // @PID_ESTRUTURA 0 and an empty @PID_PDA. Columns are read both by
                            // name (ID_PDACONFIG, ID_PDA, END_DOWN, ID_PDAEXT, NM_VENDEDOR) and by
                            // position (2, and 9 in this branch), so the branches depend on the
                            // procedure's column order.
                            Comando command = new Comando(conn, "PRC_AFVC_GETTODOSPDAS");
                            command.AddParametro("@PID_ESTRUTURA", 0);
                            command.AddParametro("@PID_PDA", "", 5, TamanhoString.Variavel);
                            // The reader is closed explicitly after the loop, while the connection
                            // is still inside its using block.
                            IDataReader dr = (IDataReader)command.ExecutaStoredProc(ReturnType.DataReader);
                            // Two roles per row. First it receives the text GetXMLCaptura returns,
                            // which is tested against the success message. Then it is set to the
                            // row's ID_PDA for every later log and loader call. After the loop it
                            // holds the last row's ID_PDA, or "" when no row was read.
                            string ls_ID_PDA_ANT = "";
                            // Authentication id from the device config; every service call for the
                            // row sends it.
                            string ls_ID_HASH_ANT = "";

                            while (dr.Read())
                            {
                                //Busca Config de PDA
                                la_PdaConfig = new PDAsConfig((int)Converter.DataReaderToVar(dr, "ID_PDACONFIG", DbType.Int32));

                                ls_ID_HASH_ANT = la_PdaConfig.ID_AUTENTICACAO_CLI.ToString();

                                // Reset on each row so that, when all three calls fail, this row
                                // starts from an empty result and empty arrays and no file of the
                                // previous row is processed again.
                                ls_ID_PDA_ANT = "";
                                byte[][] lb_arquivo = new byte[0][];
                                string[] ArquivoName = new string[0];
                                // A new proxy per row. Its Url is reassigned before each attempt,
                                // so the URL later passed to the loader and used for renames is
                                // the one the last attempt set.
                                wspdamobile.WSPDAMobile Wspdamobile1 = new WSPDAMobile();
                                try
                                {
                                    // "S" selects the internal URL set, and any other value, null
                                    // included, selects the external set. The same test chooses
                                    // between the first, second and third URL of that set on the
                                    // three attempts.
                                    if (la_PdaConfig.HAB_WS_INTERNO_AFVSERVICE != "S")
                                    {
                                        Wspdamobile1.Url = la_PdaConfig.URL_WEBService1;
                                    }
                                    else if ((la_PdaConfig.HAB_WS_INTERNO_AFVSERVICE == "S"))
                                    {
                                        Wspdamobile1.Url = la_PdaConfig.URL_WEBSERVICE_INTERNO1;
                                    }

                                    // Column 2 of the row identifies the device to the service,
                                    // and "PED" selects order files. The out arrays return the
                                    // compressed files and their names, and later code pairs them
                                    // by index.
                                    ls_ID_PDA_ANT = Wspdamobile1.GetXMLCaptura(ls_ID_HASH_ANT, dr[2].ToString(), "PED", out lb_arquivo, out ArquivoName);
                                }
                                catch (Exception e)/*Tentativa 1*/
                                {
                                    // The first failure is logged with the URL tried, the device
                                    // id and the full exception text, and then the second URL is
                                    // tried.
                                    JobLog Log = new JobLog();
                                    Log.ID_JOB = _jobs.ID_JOB;
                                    Log.TEXTO_LOG = "ERRO - Captura arquivos do WebService " + Wspdamobile1.Url + " PDA " + (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String) + ". Msg. Orig.: " + e;
                                    Log.ID_PDA = (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String);
                                    Log.TIPO = "E";
                                    Log.Inserir();

                                    try
                                    {
                                        if (la_PdaConfig.HAB_WS_INTERNO_AFVSERVICE != "S")
                                        {
                                            Wspdamobile1.Url = la_PdaConfig.URL_WEBService2;
                                        }
                                        else if ((la_PdaConfig.HAB_WS_INTERNO_AFVSERVICE == "S"))
                                        {
                                            Wspdamobile1.Url = la_PdaConfig.URL_WEBSERVICE_INTERNO2;
                                        }
                                        // Second attempt, same arguments. If it succeeds, its
                                        // return value and arrays replace whatever the first call
                                        // left.
                                        ls_ID_PDA_ANT = Wspdamobile1.GetXMLCaptura(ls_ID_HASH_ANT, dr[2].ToString(), "PED", out lb_arquivo, out ArquivoName);
                                    }
                                    catch (Exception err)/*Tentativa 2*/
                                    {
                                        JobLog Log2 = new JobLog();
                                        Log2.ID_JOB = _jobs.ID_JOB;
                                        Log2.TEXTO_LOG = "ERRO - Captura arquivos do WebService " + Wspdamobile1.Url + " PDA " + (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String) + ". Msg. Orig.: " + err;
                                        Log2.ID_PDA = (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String);
                                        Log2.TIPO = "E";
                                        Log2.Inserir();


                                        // Last attempt. Its failure is only logged. ls_ID_PDA_ANT
                                        // then still holds "", because a call that throws never
                                        // assigns it, so the success test below fails and the row
                                        // processes no file.
                                        try
                                        {
                                            if (la_PdaConfig.HAB_WS_INTERNO_AFVSERVICE != "S")
                                            {
                                                Wspdamobile1.Url = la_PdaConfig.URL_WEBService3;
                                            }
                                            else if ((la_PdaConfig.HAB_WS_INTERNO_AFVSERVICE == "S"))
                                            {
                                                Wspdamobile1.Url = la_PdaConfig.URL_WEBSERVICE_INTERNO3;
                                            }
                                            ls_ID_PDA_ANT = Wspdamobile1.GetXMLCaptura(ls_ID_HASH_ANT, dr[2].ToString(), "PED", out lb_arquivo, out ArquivoName);
                                        }
                                        catch (Exception errw) /*Tentativa 3 [Erro Na Terceira Tentativa de Chamar Webservice] */
                                        {
                                            JobLog Log3 = new JobLog();
                                            Log3.ID_JOB = _jobs.ID_JOB;
                                            Log3.TEXTO_LOG = "ERRO - Captura arquivos do WebService " + Wspdamobile1.Url + " PDA " + (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String) + ". Msg. Orig.: " + errw;
                                            Log3.ID_PDA = (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String);
                                            Log3.TIPO = "E";
                                            Log3.Inserir();
                                        }
                                    }//Fim Tentativa 2
                                }//Fim Tentativa 1

                                // Stays empty, and the file loop then does nothing, unless the
                                // file array is non-null and the service returned exactly this
                                // success text. Any other text, such as an error message from the
                                // service, is dropped without a log entry.
                                string[] larr_xmlArq = new string[0];
                                if ((lb_arquivo != null) && (ls_ID_PDA_ANT == "Método executado com sucesso"))
                                {
                                    // An empty file array also leaves the list empty.
                                    if (Enumerable.Count(lb_arquivo) > 0)
                                    {
                                        // "N" writes every file to the row's END_DOWN folder and
                                        // then works from the disk copies. Any other value keeps
                                        // the decompressed XML text in memory.
                                        if (la_PdaConfig.HAB_CAPTURA_EM_MEMORIA == "N")
                                        {
                                            // The download folder is read per row, so each device
                                            // can use its own folder.
                                            string strarq = (string)Converter.DataReaderToVar(dr, "END_DOWN", DbType.String);
                                            // This array is filled with decompressed text only to
                                            // write each file. It is replaced by the file paths
                                            // right after the loop.
                                            larr_xmlArq = new string[lb_arquivo.Length];
                                            for (int i = 0; i < lb_arquivo.Length; i++)
                                            {
                                                // CaminhoNaPasta throws when a name resolves outside
                                                // the folder. This loop is not inside the per-file
                                                // try, so that exception, or a decompression or
                                                // write error, leaves the branch and reaches the
                                                // outer catch. The remaining devices and the SAP
                                                // write are then skipped for this run.
                                                StreamWriter Arq = new StreamWriter(CaminhoNaPasta(strarq, ArquivoName[i]));
                                                larr_xmlArq[i] = lb_arquivo[i].DescompactaToString();
                                                Arq.WriteLine(larr_xmlArq[i]);
                                                Arq.Close();
                                            }

                                            // From here on the list holds the paths of the files
                                            // just written, in the same order as ArquivoName, not
                                            // XML text. That is why the loop below uses Load
                                            // instead of LoadXml when HAB_CAPTURA_EM_MEMORIA is
                                            // "N".
                                            larr_xmlArq = ArquivoName.Take(lb_arquivo.Length).Select(n => CaminhoNaPasta(strarq, n)).ToArray();
                                        }
                                        else
                                        {
                                            // Memory mode: each entry holds the decompressed XML
                                            // text at the same index as its file name.
                                            larr_xmlArq = new string[lb_arquivo.Length];
                                            for (int i = 0; i < lb_arquivo.Length; i++)
                                            {
                                                larr_xmlArq[i] = lb_arquivo[i].DescompactaToString();
                                            }
                                        }
                                    }
                                }

                                // Holds the count the loader returned for the current file, which
                                // is shown as Qtd.Ped in that file's success log.
                                int li_RegInseridos = 0;
                                // From here on this is the device id, used in every log and passed
                                // to the loader.
                                ls_ID_PDA_ANT = (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String);

                                // ind is the position into ArquivoName used for the rename on the
                                // web-service side. It is advanced once per file, after the success
                                // log or at the end of the error path.
                                int ind = 0;
                                foreach (string ls_XMLPed in larr_xmlArq)
                                {
                                    // Each file's insert uses a fresh connection that is disposed
                                    // when the file is done, whether the file succeeded or failed.
                                    using (Conexao connTrans = new Conexao())
                                    {
                                        try
                                        {
                                            #region Inserir Pedido

                                            // Start of this file's processing. The success log's
                                            // duration is measured from here.
                                            DateTime ldt_DataInicio = DateTime.Now;

                                            XmlDocument ldoc_Xml = new XmlDocument();

                                            // Load reads a file path in disk mode, and LoadXml
                                            // parses text in memory mode. A malformed document
                                            // throws here and sends the file to the failure path.
                                            if (la_PdaConfig.HAB_CAPTURA_EM_MEMORIA == "N")
                                                ldoc_Xml.Load(ls_XMLPed);
                                            else
                                                ldoc_Xml.LoadXml(ls_XMLPed);

                                            // Column 9 of the device row is passed to the order
                                            // loader by position. The other three loaders take
                                            // ID_PDAEXT by name instead.
                                            PedInterno l_PedInterno = new PedInterno(_jobs, _processocarga, dr[9].ToString());
                                            // The loader receives the per-file connection, the
                                            // device id, the raw entry (a path or XML text), the
                                            // parsed document and the URL that delivered the file.
                                            // An exception from it sends the file to the failure
                                            // path.
                                            li_RegInseridos = l_PedInterno.Inserir(connTrans, ls_ID_PDA_ANT, ls_XMLPed, ldoc_Xml,Wspdamobile1.Url);

                                            #endregion

                                            #region Renomear Arquivos Capturados
                                            // Only disk mode has a local copy to rename.
                                            if (la_PdaConfig.HAB_CAPTURA_EM_MEMORIA == "N")
                                            {
                                                string ls_ArqTmpFile = "";
                                                try
                                                {
                                                    // Drops the last four characters of the trimmed path
                                                    // and appends ".CAP", so the name is expected to end
                                                    // in a four-character extension. Example:
                                                    // C:\down\P1.XML becomes C:\down\P1.CAP.
                                                    ls_ArqTmpFile = ls_XMLPed.Trim().Substring(0, ls_XMLPed.Trim().Length - 4) + ".CAP";

                                                    // The move's source is the untrimmed entry, the path
                                                    // as built by CaminhoNaPasta.
                                                    if (!File.Exists(ls_ArqTmpFile))
                                                        File.Move(ls_XMLPed, ls_ArqTmpFile);
                                                    else
                                                    {
                                                        // When the .CAP name is taken, a counter is appended
                                                        // after the extension, starting at 1 and rising to
                                                        // the first free name. With P1.CAP and P1.CAP1
                                                        // present, the file becomes P1.CAP2.
                                                        int li_CountRename = 1;
                                                        while (File.Exists(ls_ArqTmpFile + li_CountRename.ToString()))
                                                        {
                                                            li_CountRename++;
                                                        }
                                                        File.Move(ls_XMLPed, ls_ArqTmpFile + li_CountRename.ToString());
                                                    }
                                                }
                                                catch (Exception e)
                                                {
                                                    // A local rename failure is only logged. The file
                                                    // still counts as captured, and the service rename
                                                    // and the success log follow.
                                                    JobLog la_Log2 = new JobLog();
                                                    la_Log2.ID_JOB = _jobs.ID_JOB;
                                                    la_Log2.TEXTO_LOG = "ERRO - Método de renomear arquivo " + ls_XMLPed + " da captura para " + ls_ArqTmpFile + " no disco local: " + e.Message.ToString() + ". " + ls_ArqTmpFile;
                                                    la_Log2.TEMPO_DURACAO = "0";
                                                    la_Log2.ID_PDA = ls_ID_PDA_ANT;
                                                    la_Log2.TIPO = "E";
                                                    la_Log2.Inserir();
                                                }
                                            }

                                            #region Renomear Arquivos na Fonte
                                            try
                                            {
                                                // Skipped when the service returned no names.
                                                if (Enumerable.Count(ArquivoName) > 0)
                                                {
                                                    // Asks the service to rename its copy from the name
                                                    // without its last four characters plus ".XML" to
                                                    // the same stem plus ".CAP". For "P1.xml" that is
                                                    // P1.XML to P1.CAP. The returned text is not
                                                    // examined.
                                                    string RenameRes = Wspdamobile1.RenameFilesFreeFromPDA(ls_ID_HASH_ANT, ArquivoName[ind].Substring(0, ArquivoName[ind].Length - 4) + ".XML", dr[2].ToString(), ArquivoName[ind].Substring(0, ArquivoName[ind].Length - 4) + ".CAP");
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                // Only logged. The file is still reported as
                                                // captured below.
                                                JobLog la_Log3 = new JobLog();
                                                la_Log3.ID_JOB = _jobs.ID_JOB;
                                                la_Log3.TEXTO_LOG = "ERRO - Método de renomear arquivo " + ArquivoName[ind] + " da captura no DataCenter para: " + ArquivoName[ind].Substring(0, ArquivoName[ind].Length - 4) + ".CAP. " + e.Message.ToString();
                                                la_Log3.TEMPO_DURACAO = "0";
                                                la_Log3.ID_PDA = ls_ID_PDA_ANT;
                                                la_Log3.TIPO = "E";
                                                la_Log3.Inserir();
                                            }
                                            #endregion
                                            #endregion
                                            // Per-file success entry with TIPO "S", written after
                                            // both renames.
                                            ldt_DataTermino = DateTime.Now;
                                            JobLog la_Log4 = new JobLog();
                                            la_Log4.ID_JOB = _jobs.ID_JOB;
                                            // The device's external id and seller name are read by
                                            // name from the current device row.
                                            la_Log4.TEXTO_LOG = "SUCESSO - Captura dos arquivos de pedido de venda PDA : " +
                                                (string)Converter.DataValueToVar(dr["ID_PDAEXT"], DbType.String) +
                                                " - " + (string)Converter.DataValueToVar(dr["NM_VENDEDOR"], DbType.String) +
                                                " Inicio : " + ldt_DataInicio.ToString("dd/MM/yy HH:mm:ss") +
                                                " Fim    : " + ldt_DataTermino.ToString("dd/MM/yy HH:mm:ss") +
                                                " Qtd.Ped: " + li_RegInseridos.ToString();
                                            // Seconds as a double, formatted in the current
                                            // culture. For example, a file that took two and a
                                            // half seconds logs 2.5, or 2,5 under a comma-decimal
                                            // culture.
                                            la_Log4.TEMPO_DURACAO = (ldt_DataTermino - ldt_DataInicio).TotalSeconds.ToString();
                                            la_Log4.ID_PDA = ls_ID_PDA_ANT;
                                            la_Log4.TIPO = "S";
                                            la_Log4.Inserir();
                                            ind++;
                                        }
                                        catch (Exception e)
                                        {
                                            // Failure path for one file: mark it ".ERRO" locally
                                            // and on the service, then log the original error.
                                            try
                                            {
                                                #region Renomear Arquivos Capturados com Erro
                                                // Disk mode only. The File.Exists test is needed
                                                // because the file may already have been moved to
                                                // .CAP, for instance when the failure came from the
                                                // success log after the local rename.
                                                if (la_PdaConfig.HAB_CAPTURA_EM_MEMORIA == "N")
                                                {
                                                    string ls_ArqTmpFile = "";
                                                    try
                                                    {
                                                        if (File.Exists(ls_XMLPed))
                                                        {
                                                            // ".ERRO" replaces the last four characters, and a
                                                            // taken name gets the same numbered suffix as .CAP.
                                                            // Example: with P1.ERRO present, P1.XML becomes
                                                            // P1.ERRO1.
                                                            ls_ArqTmpFile = ls_XMLPed.Trim().Substring(0, ls_XMLPed.Trim().Length - 4) + ".ERRO";

                                                            if (!File.Exists(ls_ArqTmpFile))
                                                                File.Move(ls_XMLPed, ls_ArqTmpFile);
                                                            else
                                                            {
                                                                int li_CountRename = 1;
                                                                while (File.Exists(ls_ArqTmpFile + li_CountRename.ToString()))
                                                                {
                                                                    li_CountRename++;
                                                                }
                                                                File.Move(ls_XMLPed, ls_ArqTmpFile + li_CountRename.ToString());
                                                            }
                                                        }
                                                    }
                                                    catch (Exception errmt)
                                                    {
                                                        JobLog la_Log5 = new JobLog();
                                                        la_Log5.ID_JOB = _jobs.ID_JOB;
                                                        la_Log5.TEXTO_LOG = "ERRO - Método de renomear arquivo " + ls_XMLPed + " da captura para " + ls_ArqTmpFile + " no disco local: " + errmt.Message.ToString() + ". " + ls_ArqTmpFile;
                                                        la_Log5.TEMPO_DURACAO = "0";
                                                        la_Log5.ID_PDA = ls_ID_PDA_ANT;
                                                        la_Log5.TIPO = "E";
                                                        la_Log5.Inserir();
                                                    }
                                                }
                                                #region Renomear Arquivos na Fonte
                                                try
                                                {
                                                    // In this branch the service-side .ERRO rename is
                                                    // attempted only when the device's client
                                                    // authentication id equals this literal. The other
                                                    // three branches attempt it for every failed file.
                                                    if (la_PdaConfig.ID_AUTENTICACAO_CLI == "CLIENT_AUTH_ID")
                                                    {
                                                        if (Enumerable.Count(ArquivoName) > 0)
                                                        {
                                                            // Same stem rule as the .CAP rename, with ".ERRO" as
                                                            // the new extension.
                                                            string RenameRes = Wspdamobile1.RenameFilesFreeFromPDA(ls_ID_HASH_ANT, ArquivoName[ind].Substring(0, ArquivoName[ind].Length - 4) + ".XML", dr[2].ToString(), ArquivoName[ind].Substring(0, ArquivoName[ind].Length - 4) + ".ERRO");
                                                        }
                                                    }
                                                }
                                                catch (Exception e1)
                                                {
                                                    // A failed service rename is logged, and the
                                                    // original error is still logged after the outer
                                                    // try.
                                                    JobLog la_Log6 = new JobLog();
                                                    la_Log6.ID_JOB = _jobs.ID_JOB;
                                                    la_Log6.TEXTO_LOG = "ERRO - Método de renomear arquivo " + ArquivoName[ind] + " da captura no DataCenter para: " + ArquivoName[ind].Substring(0, ArquivoName[ind].Length - 4) + ".ERRO. " + e1.Message.ToString();
                                                    la_Log6.TEMPO_DURACAO = "0";
                                                    la_Log6.ID_PDA = ls_ID_PDA_ANT;
                                                    la_Log6.TIPO = "E";
                                                    la_Log6.Inserir();
                                                }
                                                #endregion
                                                #endregion
                                            }
                                            catch (Exception e11)
                                            {
                                                // Catches anything thrown while marking the file,
                                                // including from the inner log calls. The ind <
                                                // Length test keeps this message from indexing past
                                                // the name array.
                                                JobLog la_Log7 = new JobLog();
                                                la_Log7.ID_JOB = _jobs.ID_JOB;
                                                la_Log7.TEXTO_LOG = "ERRO - Método de renomear arquivo " + (ind < ArquivoName.Length ? ArquivoName[ind] : "") + " da captura no DataCenter para .ERRO. " + e11.Message.ToString();
                                                la_Log7.TEMPO_DURACAO = "0";
                                                la_Log7.ID_PDA = ls_ID_PDA_ANT;
                                                la_Log7.TIPO = "E";
                                                la_Log7.Inserir();
                                            }

                                            // The insert error itself is logged last, after both
                                            // rename attempts, with the message of the exception
                                            // that started the failure path.
                                            JobLog la_Log8 = new JobLog();
                                            la_Log8.ID_JOB = _jobs.ID_JOB;
                                            la_Log8.TEXTO_LOG = "ERRO - Método .executar() em processamento da captura : " + e.Message.ToString();
                                            la_Log8.TEMPO_DURACAO = "0";
                                            la_Log8.ID_PDA = ls_ID_PDA_ANT;
                                            la_Log8.TIPO = "E";
                                            la_Log8.Inserir();
                                            ind++;
                                        }
                                    }
                                }


                            }

                            // Runs once after every device row has been read, whether or not any
                            // file was captured, and only when IntegracaoSAP(1) is true.
                            if (PDAsConfig.IntegracaoSAP(1))
                            {
                                try
                                {
                                    // A fresh ProcessoCarga is read from the same three ids, and
                                    // its COMANDOEXECUCAO and PARAMETROADICIONAL drive the SAP
                                    // write together with the caller's SAPCON.
                                    ProcessoCarga processocarga = new ProcessoCarga(_jobs.ID_JOB, _ID_PROCESSO_PUT, _ID_AGENDAMENTO);
                                    Integrador_SAP.RFC_Pedidos.Write_TablePedidos(_jobs.ID_JOB, processocarga.COMANDOEXECUCAO, processocarga.PARAMETROADICIONAL, SAPCON);
                                }
                                catch (Exception e)
                                {
                                    JobLog la_Log9 = new JobLog();
                                    la_Log9.ID_JOB = _jobs.ID_JOB;
                                    la_Log9.TEXTO_LOG = "ERRO - Inserir pedido no SAP : " + e.Message.ToString();
                                    la_Log9.TEMPO_DURACAO = "0";
                                    // At this point the device id is the last row's ID_PDA, or ""
                                    // when the device list was empty.
                                    la_Log9.ID_PDA = ls_ID_PDA_ANT;
                                    la_Log9.TIPO = "E";
                                    la_Log9.Inserir();
                                }
                            }

                            // The reader is closed before the using block disposes the connection
                            // it was read from.
                            if (!dr.IsClosed)
                            {
                                dr.Close();
                            }
                        }

                        // Runs after the device connection is disposed. A failure is logged
                        // without a device id and does not stop the closing steps.
                        try
                        {
                            // IntegracaoSAP(1) is called again here rather than reusing the
                            // earlier answer.
                            if (PDAsConfig.IntegracaoSAP(1))
                            {
                                Limite_Vda_Controle limite_Vda_Controle = new Limite_Vda_Controle();
                                //Verifica Controles de Limite e Valor de Venda (SAP)
                                limite_Vda_Controle.VerificarControles(_jobs.ID_JOB);
                            }
                        }
                        catch (Exception e)
                        {
                            JobLog la_LogL = new JobLog();
                            la_LogL.ID_JOB = _jobs.ID_JOB;
                            la_LogL.TEXTO_LOG = "ERRO - Atualizar Controles de Limite de Venda (VerificarControles()) : " + e.Message.ToString();
                            la_LogL.TEMPO_DURACAO = "0";
                            la_LogL.TIPO = "E";
                            la_LogL.Inserir();
                        }
                        #endregion
                        break;
                    // Same flow as the orders case, with "PRECLIENTES" as the service type. The SAP
                    // push and the limit check are not run here.
                    case "PRECLIENTES":

                        #region Captura de Pre Clientes

                        // Config of the current device row; it drives URL choice and disk or
                        // memory mode as in the orders branch.
                        PDAsConfig la_PdaConfigp = null;

                        using (Conexao conn = new Conexao())
                        {
                            Comando command = new Comando(conn, "PRC_AFVC_GETTODOSPDAS");
                            command.AddParametro("@PID_ESTRUTURA", 0);
                            command.AddParametro("@PID_PDA", "", 5, TamanhoString.Variavel);
                            // Same procedure and arguments as the orders branch, so the same
                            // device rows are visited.
                            IDataReader dr = (IDataReader)command.ExecutaStoredProc(ReturnType.DataReader);
                            string ls_ID_PDA_ANT = "";
                            string ls_ID_HASH_ANT = "";

                            while (dr.Read())
                            {
                                //Busca Config de PDA
                                la_PdaConfigp = new PDAsConfig((int)Converter.DataReaderToVar(dr, "ID_PDACONFIG", DbType.Int32));

                                // The authentication id is read from the row's config and sent
                                // with every call for that row.
                                ls_ID_HASH_ANT = la_PdaConfigp.ID_AUTENTICACAO_CLI.ToString();
                                ls_ID_PDA_ANT = "";
                                byte[][] lb_arquivo = new byte[0][];
                                string[] ArquivoName = new string[0];

                                // A new proxy per row. The URL left by the last attempt is the one
                                // passed to the loader and used for renames.
                                wspdamobile.WSPDAMobile Wspdamobile1 = new WSPDAMobile();

                                try
                                {
                                    if (la_PdaConfigp.HAB_WS_INTERNO_AFVSERVICE != "S")
                                    {
                                        Wspdamobile1.Url = la_PdaConfigp.URL_WEBService1;
                                    }
                                    else if ((la_PdaConfigp.HAB_WS_INTERNO_AFVSERVICE == "S"))
                                    {
                                        Wspdamobile1.Url = la_PdaConfigp.URL_WEBSERVICE_INTERNO1;
                                    }
                                    // "PRECLIENTES" selects the file type, and column 2 again
                                    // identifies the device.
                                    ls_ID_PDA_ANT = Wspdamobile1.GetXMLCaptura(ls_ID_HASH_ANT, dr[2].ToString(), "PRECLIENTES", out lb_arquivo, out ArquivoName);
                                }
                                catch (Exception)/*Tentativa 1*/
                                {
                                    // These attempt logs carry the URL and device id but not the
                                    // exception text.
                                    JobLog Log = new JobLog();
                                    Log.ID_JOB = _jobs.ID_JOB;
                                    Log.TEXTO_LOG = "ERRO - Captura arquivos do WebService " + Wspdamobile1.Url + " PDA " + (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String);
                                    Log.ID_PDA = (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String);
                                    Log.TIPO = "E";
                                    Log.Inserir();

                                    try
                                    {
                                        if (la_PdaConfigp.HAB_WS_INTERNO_AFVSERVICE != "S")
                                        {
                                            Wspdamobile1.Url = la_PdaConfigp.URL_WEBService2;
                                        }
                                        else if ((la_PdaConfigp.HAB_WS_INTERNO_AFVSERVICE == "S"))
                                        {
                                            Wspdamobile1.Url = la_PdaConfigp.URL_WEBSERVICE_INTERNO2;
                                        }
                                        // Second attempt against the second URL of the chosen set.
                                        ls_ID_PDA_ANT = Wspdamobile1.GetXMLCaptura(ls_ID_HASH_ANT, dr[2].ToString(), "PRECLIENTES", out lb_arquivo, out ArquivoName);
                                    }
                                    catch (Exception)/*Tentativa 2*/
                                    {
                                        JobLog Log2 = new JobLog();
                                        Log2.ID_JOB = _jobs.ID_JOB;
                                        Log2.TEXTO_LOG = "ERRO - Captura arquivos do WebService " + Wspdamobile1.Url + " PDA " + (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String);
                                        Log2.ID_PDA = (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String);
                                        Log2.TIPO = "E";
                                        Log2.Inserir();


                                        try
                                        {
                                            if (la_PdaConfigp.HAB_WS_INTERNO_AFVSERVICE != "S")
                                            {
                                                Wspdamobile1.Url = la_PdaConfigp.URL_WEBService3;
                                            }
                                            else if ((la_PdaConfigp.HAB_WS_INTERNO_AFVSERVICE == "S"))
                                            {
                                                Wspdamobile1.Url = la_PdaConfigp.URL_WEBSERVICE_INTERNO3;
                                            }
                                            // Third and last attempt. A failure leaves the result
                                            // at "", so the row processes no file.
                                            ls_ID_PDA_ANT = Wspdamobile1.GetXMLCaptura(ls_ID_HASH_ANT, dr[2].ToString(), "PRECLIENTES", out lb_arquivo, out ArquivoName);
                                        }
                                        catch (Exception)/*Tentativa 3 [Erro Na Terceira Tentativa de Chamar Webservice] */
                                        {
                                            JobLog Log3 = new JobLog();
                                            Log3.ID_JOB = _jobs.ID_JOB;
                                            Log3.TEXTO_LOG = "ERRO - Captura arquivos do WebService " + Wspdamobile1.Url + " PDA " + (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String);
                                            Log3.ID_PDA = (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String);
                                            Log3.TIPO = "E";
                                            Log3.Inserir();
                                        }
                                    }//Fim Tentativa 2
                                }//Fim Tentativa 1

                                string[] larr_xmlArq = new string[0];
                                // Same acceptance test as for orders: a non-null file array and
                                // exactly the success text.
                                if ((lb_arquivo != null) && (ls_ID_PDA_ANT == "Método executado com sucesso"))
                                {
                                    if (Enumerable.Count(lb_arquivo) > 0)
                                    {
                                        if (la_PdaConfigp.HAB_CAPTURA_EM_MEMORIA == "N")
                                        {
                                            // Per-row download folder used in disk mode.
                                            string strarq = (string)Converter.DataReaderToVar(dr, "END_DOWN", DbType.String);
                                            larr_xmlArq = new string[lb_arquivo.Length];
                                            for (int i = 0; i < lb_arquivo.Length; i++)
                                            {
                                                // A name outside the folder throws here. That
                                                // exception is outside the per-file try and ends the
                                                // whole branch through the outer catch.
                                                StreamWriter Arq = new StreamWriter(CaminhoNaPasta(strarq, ArquivoName[i]));
                                                larr_xmlArq[i] = lb_arquivo[i].DescompactaToString();
                                                Arq.WriteLine(larr_xmlArq[i]);
                                                Arq.Close();
                                            }

                                            // From here the entries are the written paths, so the
                                            // disk-mode Load below receives paths.
                                            larr_xmlArq = ArquivoName.Take(lb_arquivo.Length).Select(n => CaminhoNaPasta(strarq, n)).ToArray();
                                        }
                                        else
                                        {
                                            larr_xmlArq = new string[lb_arquivo.Length];
                                            for (int i = 0; i < lb_arquivo.Length; i++)
                                            {
                                                // Memory mode keeps each decompressed XML text at
                                                // the index of its name.
                                                larr_xmlArq[i] = lb_arquivo[i].DescompactaToString();
                                            }
                                        }
                                    }
                                }

                                int li_RegInseridos = 0;
                                // Device id for the loader and for all logs of the row.
                                ls_ID_PDA_ANT = (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String);

                                // Position into ArquivoName. It advances once per pass, on success
                                // or in the failure path, so it always names the file being
                                // processed.
                                int ind = 0;
                                foreach (string ls_XMLPed in larr_xmlArq)
                                {
                                    // Fresh connection per file, disposed whatever the outcome.
                                    using (Conexao connTrans = new Conexao())
                                    {
                                        try
                                        {
                                            #region Inserir Pre Cadastro de Clientes

                                            DateTime ldt_DataInicio = DateTime.Now;

                                            XmlDocument ldoc_Xml = new XmlDocument();

                                            // Path in disk mode, text in memory mode. A parse
                                            // error goes to the failure path.
                                            if (la_PdaConfigp.HAB_CAPTURA_EM_MEMORIA == "N")
                                                ldoc_Xml.Load(ls_XMLPed);
                                            else
                                                ldoc_Xml.LoadXml(ls_XMLPed);

                                            PreClientes l_PreClientes= new PreClientes(_jobs, _processocarga);
                                            // Besides the usual arguments, this loader takes
                                            // ID_PDAEXT read by name and cast to int. The read and
                                            // cast are inside the try, so a failure there marks
                                            // the file as failed.
                                            li_RegInseridos = l_PreClientes.Inserir(connTrans, ls_ID_PDA_ANT, (int)Converter.DataReaderToVar(dr, "ID_PDAEXT", DbType.Int32), ls_XMLPed, ldoc_Xml, Wspdamobile1.Url);

                                            #endregion

                                            #region Renomear Arquivos Capturados
                                            // Local rename exists only in disk mode.
                                            if (la_PdaConfigp.HAB_CAPTURA_EM_MEMORIA == "N")
                                            {
                                                string ls_ArqTmpFile = "";
                                                try
                                                {
                                                    // Same stem rule as for orders: last four characters
                                                    // replaced by ".CAP", with a numbered suffix when
                                                    // the name is taken.
                                                    ls_ArqTmpFile = ls_XMLPed.Trim().Substring(0, ls_XMLPed.Trim().Length - 4) + ".CAP";

                                                    if (!File.Exists(ls_ArqTmpFile))
                                                        File.Move(ls_XMLPed, ls_ArqTmpFile);
                                                    else
                                                    {
                                                        int li_CountRename = 1;
                                                        while (File.Exists(ls_ArqTmpFile + li_CountRename.ToString()))
                                                        {
                                                            li_CountRename++;
                                                        }
                                                        File.Move(ls_XMLPed, ls_ArqTmpFile + li_CountRename.ToString());
                                                    }
                                                }
                                                catch (Exception e)
                                                {
                                                    // A local rename failure is logged, and the file
                                                    // still counts as captured.
                                                    JobLog la_Log1 = new JobLog();
                                                    la_Log1.ID_JOB = _jobs.ID_JOB;
                                                    la_Log1.TEXTO_LOG = "ERRO - Método de renomear arquivo " + ls_XMLPed + " da captura para " + ls_ArqTmpFile + " no disco local: " + e.Message.ToString() + ". " + ls_ArqTmpFile;
                                                    la_Log1.TEMPO_DURACAO = "0";
                                                    la_Log1.ID_PDA = ls_ID_PDA_ANT;
                                                    la_Log1.TIPO = "E";
                                                    la_Log1.Inserir();
                                                }
                                            }

                                            #region Renomear Arquivos na Fonte
                                            try
                                            {
                                                // No service rename when the service returned no
                                                // names.
                                                if (Enumerable.Count(ArquivoName) > 0)
                                                {
                                                    // Renames the service copy from stem plus ".XML" to
                                                    // stem plus ".CAP", using the name at ind.
                                                    string RenameRes = Wspdamobile1.RenameFilesFreeFromPDA(ls_ID_HASH_ANT, ArquivoName[ind].Substring(0, ArquivoName[ind].Length - 4) + ".XML", dr[2].ToString(), ArquivoName[ind].Substring(0, ArquivoName[ind].Length - 4) + ".CAP");
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                JobLog la_Log2 = new JobLog();
                                                la_Log2.ID_JOB = _jobs.ID_JOB;
                                                la_Log2.TEXTO_LOG = "ERRO - Método de renomear arquivo " + ArquivoName[ind] + " da captura no DataCenter para: " + ArquivoName[ind].Substring(0, ArquivoName[ind].Length - 4) + ".CAP. " + e.Message.ToString();
                                                la_Log2.TEMPO_DURACAO = "0";
                                                la_Log2.ID_PDA = ls_ID_PDA_ANT;
                                                la_Log2.TIPO = "E";
                                                la_Log2.Inserir();
                                            }
                                            #endregion
                                            #endregion
                                            // End time for this file's success entry.
                                            ldt_DataTermino = DateTime.Now;
                                            JobLog la_Log3 = new JobLog();
                                            la_Log3.ID_JOB = _jobs.ID_JOB;
                                            // The count shown after "Qtd. Arquivos" is the value
                                            // PreClientes.Inserir returned.
                                            la_Log3.TEXTO_LOG = "SUCESSO - Captura dos arquivos de pré cadastro de clientes : " +
                                                (string)Converter.DataValueToVar(dr["ID_PDAEXT"], DbType.String) +
                                                " - " + (string)Converter.DataValueToVar(dr["NM_VENDEDOR"], DbType.String) +
                                                " Inicio : " + ldt_DataInicio.ToString("dd/MM/yy HH:mm:ss") +
                                                " Fim    : " + ldt_DataTermino.ToString("dd/MM/yy HH:mm:ss") +
                                                " Qtd. Arquivos : " + li_RegInseridos.ToString();
                                            la_Log3.TEMPO_DURACAO = (ldt_DataTermino - ldt_DataInicio).TotalSeconds.ToString();
                                            la_Log3.ID_PDA = ls_ID_PDA_ANT;
                                            la_Log3.TIPO = "S";
                                            la_Log3.Inserir();
                                            ind++;
                                        }
                                        catch (Exception e)
                                        {
                                            try
                                            {
                                                #region Renomear Arquivos Capturados com Erro
                                                // Disk mode only. The file is renamed to .ERRO only
                                                // if it is still at its original path.
                                                if (la_PdaConfigp.HAB_CAPTURA_EM_MEMORIA == "N")
                                                {
                                                    string ls_ArqTmpFile = "";
                                                    try
                                                    {
                                                        if (File.Exists(ls_XMLPed))
                                                        {
                                                            // ".ERRO" replaces the last four characters, with
                                                            // the numbered suffix when taken.
                                                            ls_ArqTmpFile = ls_XMLPed.Trim().Substring(0, ls_XMLPed.Trim().Length - 4) + ".ERRO";

                                                            if (!File.Exists(ls_ArqTmpFile))
                                                                File.Move(ls_XMLPed, ls_ArqTmpFile);
                                                            else
                                                            {
                                                                int li_CountRename = 1;
                                                                while (File.Exists(ls_ArqTmpFile + li_CountRename.ToString()))
                                                                {
                                                                    li_CountRename++;
                                                                }
                                                                File.Move(ls_XMLPed, ls_ArqTmpFile + li_CountRename.ToString());
                                                            }
                                                        }
                                                    }
                                                    catch (Exception e1)
                                                    {
                                                        JobLog la_Log4 = new JobLog();
                                                        la_Log4.ID_JOB = _jobs.ID_JOB;
                                                        la_Log4.TEXTO_LOG = "ERRO - Método de renomear arquivo " + ls_XMLPed + " da captura para " + ls_ArqTmpFile + " no disco local: " + e1.Message.ToString() + ". " + ls_ArqTmpFile;
                                                        la_Log4.TEMPO_DURACAO = "0";
                                                        la_Log4.ID_PDA = ls_ID_PDA_ANT;
                                                        la_Log4.TIPO = "E";
                                                        la_Log4.Inserir();
                                                    }
                                                }
                                                #region Renomear Arquivos na Fonte
                                                try
                                                {
                                                    // No authentication-id test here, so every failed
                                                    // file with a name gets a service-side .ERRO rename
                                                    // attempt.
                                                    if (Enumerable.Count(ArquivoName) > 0)
                                                    {
                                                        string RenameRes = Wspdamobile1.RenameFilesFreeFromPDA(ls_ID_HASH_ANT, ArquivoName[ind].Substring(0, ArquivoName[ind].Length - 4) + ".XML", dr[2].ToString(), ArquivoName[ind].Substring(0, ArquivoName[ind].Length - 4) + ".ERRO");
                                                    }
                                                }
                                                catch (Exception e2)
                                                {
                                                    JobLog la_Log5 = new JobLog();
                                                    la_Log5.ID_JOB = _jobs.ID_JOB;
                                                    la_Log5.TEXTO_LOG = "ERRO - Método de renomear arquivo " + ArquivoName[ind] + " da captura no DataCenter para: " + ArquivoName[ind].Substring(0, ArquivoName[ind].Length - 4) + ".ERRO. " + e2.Message.ToString();
                                                    la_Log5.TEMPO_DURACAO = "0";
                                                    la_Log5.ID_PDA = ls_ID_PDA_ANT;
                                                    la_Log5.TIPO = "E";
                                                    la_Log5.Inserir();
                                                }
                                                #endregion
                                                #endregion
                                            }
                                            catch (Exception e12)
                                            {
                                                JobLog la_Log6 = new JobLog();
                                                la_Log6.ID_JOB = _jobs.ID_JOB;
                                                // Guards against ind being past the end of
                                                // ArquivoName when building the message.
                                                la_Log6.TEXTO_LOG = "ERRO - Método de renomear arquivo " + (ind < ArquivoName.Length ? ArquivoName[ind] : "") + " da captura no DataCenter para .ERRO. " + e12.Message.ToString();
                                                la_Log6.TEMPO_DURACAO = "0";
                                                la_Log6.ID_PDA = ls_ID_PDA_ANT;
                                                la_Log6.TIPO = "E";
                                                la_Log6.Inserir();
                                            }

                                            // The original insert error is logged after the rename
                                            // attempts.
                                            JobLog la_Log7 = new JobLog();
                                            la_Log7.ID_JOB = _jobs.ID_JOB;
                                            la_Log7.TEXTO_LOG = "ERRO - Método .executar() em processamento da captura : " + e.Message.ToString();
                                            la_Log7.TEMPO_DURACAO = "0";
                                            la_Log7.ID_PDA = ls_ID_PDA_ANT;
                                            la_Log7.TIPO = "E";
                                            la_Log7.Inserir();
                                            // Advances ind on the failure path too, keeping it
                                            // equal to the loop position.
                                            ind++;
                                        }
                                    }
                                }


                            }

                            // Closed before the connection's using block ends. This branch does no
                            // SAP write and no limit check.
                            if (!dr.IsClosed)
                            {
                                dr.Close();
                            }
                        }

                        #endregion

                        break;
                    // Same flow as the prospective-customer case, with "MOTNVENDA" as the service
                    // type.
                    case "MOTIVO NÃO VENDA":

                        #region Captura de Motivo Não venda

                        // Config of the current device row for this branch.
                        PDAsConfig la_PdaConfigM = null;

                        using (Conexao conn = new Conexao())
                        {
                            Comando command = new Comando(conn, "PRC_AFVC_GETTODOSPDAS");
                            command.AddParametro("@PID_ESTRUTURA", 0);
                            command.AddParametro("@PID_PDA", "", 5, TamanhoString.Variavel);
                            // Same device list as the other branches.
                            IDataReader dr = (IDataReader)command.ExecutaStoredProc(ReturnType.DataReader);
                            string ls_ID_PDA_ANT = "";
                            string ls_ID_HASH_ANT = "";

                            while (dr.Read())
                            {
                                //Busca Config de PDA
                                la_PdaConfigM = new PDAsConfig((int)Converter.DataReaderToVar(dr, "ID_PDACONFIG", DbType.Int32));

                                // Authentication id for this row's service calls.
                                ls_ID_HASH_ANT = la_PdaConfigM.ID_AUTENTICACAO_CLI.ToString();
                                ls_ID_PDA_ANT = "";
                                byte[][] lb_arquivo = new byte[0][];
                                string[] ArquivoName = new string[0];
                                wspdamobile.WSPDAMobile Wspdamobile1 = new WSPDAMobile();

                                try
                                {
                                    if (la_PdaConfigM.HAB_WS_INTERNO_AFVSERVICE != "S")
                                    {
                                        Wspdamobile1.Url = la_PdaConfigM.URL_WEBService1;
                                    }
                                    else if ((la_PdaConfigM.HAB_WS_INTERNO_AFVSERVICE == "S"))
                                    {
                                        Wspdamobile1.Url = la_PdaConfigM.URL_WEBSERVICE_INTERNO1;
                                    }
                                    // "MOTNVENDA" selects the file type. The three-URL retry that
                                    // follows is the same as in the other branches.
                                    ls_ID_PDA_ANT = Wspdamobile1.GetXMLCaptura(ls_ID_HASH_ANT, dr[2].ToString(), "MOTNVENDA", out lb_arquivo, out ArquivoName);
                                }
                                catch (Exception)/*Tentativa 1*/
                                {
                                    JobLog Log = new JobLog();
                                    Log.ID_JOB = _jobs.ID_JOB;
                                    Log.TEXTO_LOG = "ERRO - Captura arquivos do WebService " + Wspdamobile1.Url + " PDA " + (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String);
                                    Log.ID_PDA = (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String);
                                    Log.TIPO = "E";
                                    Log.Inserir();

                                    try
                                    {
                                        if (la_PdaConfigM.HAB_WS_INTERNO_AFVSERVICE != "S")
                                        {
                                            Wspdamobile1.Url = la_PdaConfigM.URL_WEBService2;
                                        }
                                        else if ((la_PdaConfigM.HAB_WS_INTERNO_AFVSERVICE == "S"))
                                        {
                                            Wspdamobile1.Url = la_PdaConfigM.URL_WEBSERVICE_INTERNO2;
                                        }
                                        // Second attempt after a logged first failure.
                                        ls_ID_PDA_ANT = Wspdamobile1.GetXMLCaptura(ls_ID_HASH_ANT, dr[2].ToString(), "MOTNVENDA", out lb_arquivo, out ArquivoName);
                                    }
                                    catch (Exception)/*Tentativa 2*/
                                    {
                                        JobLog Log2 = new JobLog();
                                        Log2.ID_JOB = _jobs.ID_JOB;
                                        Log2.TEXTO_LOG = "ERRO - Captura arquivos do WebService " + Wspdamobile1.Url + " PDA " + (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String);
                                        Log2.ID_PDA = (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String);
                                        Log2.TIPO = "E";
                                        Log2.Inserir();


                                        try
                                        {
                                            if (la_PdaConfigM.HAB_WS_INTERNO_AFVSERVICE != "S")
                                            {
                                                Wspdamobile1.Url = la_PdaConfigM.URL_WEBService3;
                                            }
                                            else if ((la_PdaConfigM.HAB_WS_INTERNO_AFVSERVICE == "S"))
                                            {
                                                Wspdamobile1.Url = la_PdaConfigM.URL_WEBSERVICE_INTERNO3;
                                            }
                                            // Third attempt. If it fails, no file of this row is
                                            // processed.
                                            ls_ID_PDA_ANT = Wspdamobile1.GetXMLCaptura(ls_ID_HASH_ANT, dr[2].ToString(), "MOTNVENDA", out lb_arquivo, out ArquivoName);
                                        }
                                        catch (Exception)/*Tentativa 3 [Erro Na Terceira Tentativa de Chamar Webservice] */
                                        {
                                            JobLog Log3 = new JobLog();
                                            Log3.ID_JOB = _jobs.ID_JOB;
                                            Log3.TEXTO_LOG = "ERRO - Captura arquivos do WebService " + Wspdamobile1.Url + " PDA " + (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String);
                                            Log3.ID_PDA = (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String);
                                            Log3.TIPO = "E";
                                            Log3.Inserir();
                                        }
                                    }//Fim Tentativa 2
                                }//Fim Tentativa 1

                                string[] larr_xmlArq = new string[0];
                                // Files are processed only when the array is non-null and the
                                // exact success text came back.
                                if ((lb_arquivo != null) && (ls_ID_PDA_ANT == "Método executado com sucesso"))
                                {
                                    if (Enumerable.Count(lb_arquivo) > 0)
                                    {
                                        if (la_PdaConfigM.HAB_CAPTURA_EM_MEMORIA == "N")
                                        {
                                            // Per-row download folder for disk mode.
                                            string strarq = (string)Converter.DataReaderToVar(dr, "END_DOWN", DbType.String);
                                            larr_xmlArq = new string[lb_arquivo.Length];
                                            for (int i = 0; i < lb_arquivo.Length; i++)
                                            {
                                                // CaminhoNaPasta keeps each written file inside the
                                                // folder or throws, which ends the branch through
                                                // the outer catch.
                                                StreamWriter Arq = new StreamWriter(CaminhoNaPasta(strarq, ArquivoName[i]));
                                                larr_xmlArq[i] = lb_arquivo[i].DescompactaToString();
                                                Arq.WriteLine(larr_xmlArq[i]);
                                                Arq.Close();
                                            }

                                            // Entries become the written paths, in name order, for
                                            // the disk-mode Load.
                                            larr_xmlArq = ArquivoName.Take(lb_arquivo.Length).Select(n => CaminhoNaPasta(strarq, n)).ToArray();
                                        }
                                        else
                                        {
                                            larr_xmlArq = new string[lb_arquivo.Length];
                                            for (int i = 0; i < lb_arquivo.Length; i++)
                                            {
                                                larr_xmlArq[i] = lb_arquivo[i].DescompactaToString();
                                            }
                                        }
                                    }
                                }

                                int li_RegInseridos = 0;
                                // Device id for the loader and the logs.
                                ls_ID_PDA_ANT = (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String);

                                // Index into ArquivoName, advanced once per file.
                                int ind = 0;
                                foreach (string ls_XMLPed in larr_xmlArq)
                                {
                                    // Each file is inserted on its own connection.
                                    using (Conexao connTrans = new Conexao())
                                    {
                                        try
                                        {
                                            #region Inserir Motivo Não Venda

                                            DateTime ldt_DataInicio = DateTime.Now;

                                            XmlDocument ldoc_Xml = new XmlDocument();

                                            // Disk mode loads from the path, and memory mode
                                            // parses the text.
                                            if (la_PdaConfigM.HAB_CAPTURA_EM_MEMORIA == "N")
                                                ldoc_Xml.Load(ls_XMLPed);
                                            else
                                                ldoc_Xml.LoadXml(ls_XMLPed);

                                            MotivoNVenda l_MotivoNVenda = new MotivoNVenda(_jobs, _processocarga);
                                            // Takes the same arguments as the pre-customer loader,
                                            // with ID_PDAEXT cast to int inside the try.
                                            li_RegInseridos = l_MotivoNVenda.Inserir(connTrans, ls_ID_PDA_ANT, (int)Converter.DataReaderToVar(dr, "ID_PDAEXT", DbType.Int32), ls_XMLPed, ldoc_Xml, Wspdamobile1.Url);

                                            #endregion

                                            #region Renomear Arquivos Capturados
                                            if (la_PdaConfigM.HAB_CAPTURA_EM_MEMORIA == "N")
                                            {
                                                string ls_ArqTmpFile = "";
                                                try
                                                {
                                                    // Local copy renamed to stem plus ".CAP", numbered
                                                    // when the name is taken.
                                                    ls_ArqTmpFile = ls_XMLPed.Trim().Substring(0, ls_XMLPed.Trim().Length - 4) + ".CAP";

                                                    if (!File.Exists(ls_ArqTmpFile))
                                                        File.Move(ls_XMLPed, ls_ArqTmpFile);
                                                    else
                                                    {
                                                        int li_CountRename = 1;
                                                        while (File.Exists(ls_ArqTmpFile + li_CountRename.ToString()))
                                                        {
                                                            li_CountRename++;
                                                        }
                                                        File.Move(ls_XMLPed, ls_ArqTmpFile + li_CountRename.ToString());
                                                    }
                                                }
                                                catch (Exception e)
                                                {
                                                    // Only logged; the capture of the file still counts
                                                    // as a success.
                                                    JobLog la_Log1 = new JobLog();
                                                    la_Log1.ID_JOB = _jobs.ID_JOB;
                                                    la_Log1.TEXTO_LOG = "ERRO - Método de renomear arquivo " + ls_XMLPed + " da captura para " + ls_ArqTmpFile + " no disco local: " + e.Message.ToString() + ". " + ls_ArqTmpFile;
                                                    la_Log1.TEMPO_DURACAO = "0";
                                                    la_Log1.ID_PDA = ls_ID_PDA_ANT;
                                                    la_Log1.TIPO = "E";
                                                    la_Log1.Inserir();
                                                }
                                            }

                                            #region Renomear Arquivos na Fonte
                                            try
                                            {
                                                if (Enumerable.Count(ArquivoName) > 0)
                                                {
                                                    // Service copy renamed from stem plus ".XML" to stem
                                                    // plus ".CAP".
                                                    string RenameRes = Wspdamobile1.RenameFilesFreeFromPDA(ls_ID_HASH_ANT, ArquivoName[ind].Substring(0, ArquivoName[ind].Length - 4) + ".XML", dr[2].ToString(), ArquivoName[ind].Substring(0, ArquivoName[ind].Length - 4) + ".CAP");
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                JobLog la_Log2 = new JobLog();
                                                la_Log2.ID_JOB = _jobs.ID_JOB;
                                                la_Log2.TEXTO_LOG = "ERRO - Método de renomear arquivo " + ArquivoName[ind] + " da captura no DataCenter para: " + ArquivoName[ind].Substring(0, ArquivoName[ind].Length - 4) + ".CAP. " + e.Message.ToString();
                                                la_Log2.TEMPO_DURACAO = "0";
                                                la_Log2.ID_PDA = ls_ID_PDA_ANT;
                                                la_Log2.TIPO = "E";
                                                la_Log2.Inserir();
                                            }
                                            #endregion
                                            #endregion
                                            ldt_DataTermino = DateTime.Now;
                                            JobLog la_Log3 = new JobLog();
                                            la_Log3.ID_JOB = _jobs.ID_JOB;
                                            // The success entry names the device's external id and
                                            // seller and shows the loader's returned count.
                                            la_Log3.TEXTO_LOG = "SUCESSO - Captura dos arquivos de Motivo Não Venda : " +
                                                (string)Converter.DataValueToVar(dr["ID_PDAEXT"], DbType.String) +
                                                " - " + (string)Converter.DataValueToVar(dr["NM_VENDEDOR"], DbType.String) +
                                                " Inicio : " + ldt_DataInicio.ToString("dd/MM/yy HH:mm:ss") +
                                                " Fim    : " + ldt_DataTermino.ToString("dd/MM/yy HH:mm:ss") +
                                                " Qtd. Arquivos : " + li_RegInseridos.ToString();
                                            // Elapsed seconds for this file alone, in the current
                                            // culture's number format.
                                            la_Log3.TEMPO_DURACAO = (ldt_DataTermino - ldt_DataInicio).TotalSeconds.ToString();
                                            la_Log3.ID_PDA = ls_ID_PDA_ANT;
                                            la_Log3.TIPO = "S";
                                            la_Log3.Inserir();
                                            ind++;
                                        }
                                        catch (Exception e)
                                        {
                                            try
                                            {
                                                #region Renomear Arquivos Capturados com Erro
                                                // Disk-mode .ERRO rename of the local copy, done
                                                // only if it is still at its original path.
                                                if (la_PdaConfigM.HAB_CAPTURA_EM_MEMORIA == "N")
                                                {
                                                    string ls_ArqTmpFile = "";
                                                    try
                                                    {
                                                        if (File.Exists(ls_XMLPed))
                                                        {
                                                            // Stem of the trimmed path plus ".ERRO".
                                                            ls_ArqTmpFile = ls_XMLPed.Trim().Substring(0, ls_XMLPed.Trim().Length - 4) + ".ERRO";

                                                            if (!File.Exists(ls_ArqTmpFile))
                                                                File.Move(ls_XMLPed, ls_ArqTmpFile);
                                                            else
                                                            {
                                                                int li_CountRename = 1;
                                                                while (File.Exists(ls_ArqTmpFile + li_CountRename.ToString()))
                                                                {
                                                                    li_CountRename++;
                                                                }
                                                                File.Move(ls_XMLPed, ls_ArqTmpFile + li_CountRename.ToString());
                                                            }
                                                        }
                                                    }
                                                    catch (Exception e1)
                                                    {
                                                        JobLog la_Log4 = new JobLog();
                                                        la_Log4.ID_JOB = _jobs.ID_JOB;
                                                        la_Log4.TEXTO_LOG = "ERRO - Método de renomear arquivo " + ls_XMLPed + " da captura para " + ls_ArqTmpFile + " no disco local: " + e1.Message.ToString() + ". " + ls_ArqTmpFile;
                                                        la_Log4.TEMPO_DURACAO = "0";
                                                        la_Log4.ID_PDA = ls_ID_PDA_ANT;
                                                        la_Log4.TIPO = "E";
                                                        la_Log4.Inserir();
                                                    }
                                                }
                                                #region Renomear Arquivos na Fonte
                                                try
                                                {
                                                    if (Enumerable.Count(ArquivoName) > 0)
                                                    {
                                                        // Service copy renamed to stem plus ".ERRO", for
                                                        // every failed file that has a name.
                                                        string RenameRes = Wspdamobile1.RenameFilesFreeFromPDA(ls_ID_HASH_ANT, ArquivoName[ind].Substring(0, ArquivoName[ind].Length - 4) + ".XML", dr[2].ToString(), ArquivoName[ind].Substring(0, ArquivoName[ind].Length - 4) + ".ERRO");
                                                    }
                                                }
                                                catch (Exception e2)
                                                {
                                                    JobLog la_Log5 = new JobLog();
                                                    la_Log5.ID_JOB = _jobs.ID_JOB;
                                                    la_Log5.TEXTO_LOG = "ERRO - Método de renomear arquivo " + ArquivoName[ind] + " da captura no DataCenter para: " + ArquivoName[ind].Substring(0, ArquivoName[ind].Length - 4) + ".ERRO. " + e2.Message.ToString();
                                                    la_Log5.TEMPO_DURACAO = "0";
                                                    la_Log5.ID_PDA = ls_ID_PDA_ANT;
                                                    la_Log5.TIPO = "E";
                                                    la_Log5.Inserir();
                                                }
                                                #endregion
                                                #endregion
                                            }
                                            catch (Exception e12)
                                            {
                                                JobLog la_Log6 = new JobLog();
                                                la_Log6.ID_JOB = _jobs.ID_JOB;
                                                // Message built with the ind < Length guard so that
                                                // building it does not index past the names.
                                                la_Log6.TEXTO_LOG = "ERRO - Método de renomear arquivo " + (ind < ArquivoName.Length ? ArquivoName[ind] : "") + " da captura no DataCenter para .ERRO. " + e12.Message.ToString();
                                                la_Log6.TEMPO_DURACAO = "0";
                                                la_Log6.ID_PDA = ls_ID_PDA_ANT;
                                                la_Log6.TIPO = "E";
                                                la_Log6.Inserir();
                                            }

                                            JobLog la_Log7 = new JobLog();
                                            la_Log7.ID_JOB = _jobs.ID_JOB;
                                            // Logs the exception that started the failure path.
                                            la_Log7.TEXTO_LOG = "ERRO - Método .executar() em processamento da captura : " + e.Message.ToString();
                                            la_Log7.TEMPO_DURACAO = "0";
                                            la_Log7.ID_PDA = ls_ID_PDA_ANT;
                                            la_Log7.TIPO = "E";
                                            la_Log7.Inserir();
                                            ind++;
                                        }
                                    }
                                }


                            }

                            // Closed before the connection is disposed. Like the pre-customer
                            // branch, this one has no SAP steps.
                            if (!dr.IsClosed)
                            {
                                dr.Close();
                            }
                        }

                        #endregion

                        break;
                    // Same flow again, with "CXVDR" as the service type.
                    case "CAIXA VENDEDOR":

                        #region Captura de Caixa Vendedor

                        // Config of the current device row for the seller-cash branch.
                        PDAsConfig la_PdaConfigCX = null;

                        using (Conexao conn = new Conexao())
                        {
                            Comando command = new Comando(conn, "PRC_AFVC_GETTODOSPDAS");
                            command.AddParametro("@PID_ESTRUTURA", 0);
                            command.AddParametro("@PID_PDA", "", 5, TamanhoString.Variavel);
                            // Same procedure and arguments as the other file branches.
                            IDataReader dr = (IDataReader)command.ExecutaStoredProc(ReturnType.DataReader);
                            string ls_ID_PDA_ANT = "";
                            string ls_ID_HASH_ANT = "";

                            while (dr.Read())
                            {
                                //Busca Config de PDA
                                la_PdaConfigCX = new PDAsConfig((int)Converter.DataReaderToVar(dr, "ID_PDACONFIG", DbType.Int32));

                                ls_ID_HASH_ANT = la_PdaConfigCX.ID_AUTENTICACAO_CLI.ToString();
                                ls_ID_PDA_ANT = "";
                                byte[][] lb_arquivo = new byte[0][];
                                string[] ArquivoName = new string[0];
                                // A new proxy per row; its final Url goes to the loader.
                                wspdamobile.WSPDAMobile Wspdamobile1 = new WSPDAMobile();

                                try
                                {
                                    if (la_PdaConfigCX.HAB_WS_INTERNO_AFVSERVICE != "S")
                                    {
                                        Wspdamobile1.Url = la_PdaConfigCX.URL_WEBService1;
                                    }
                                    else if ((la_PdaConfigCX.HAB_WS_INTERNO_AFVSERVICE == "S"))
                                    {
                                        Wspdamobile1.Url = la_PdaConfigCX.URL_WEBSERVICE_INTERNO1;
                                    }
                                    // "CXVDR" selects the file type. Internal or external URL is
                                    // chosen as in the other branches.
                                    ls_ID_PDA_ANT = Wspdamobile1.GetXMLCaptura(ls_ID_HASH_ANT, dr[2].ToString(), "CXVDR", out lb_arquivo, out ArquivoName);
                                }
                                catch (Exception)/*Tentativa 1*/
                                {
                                    JobLog Log = new JobLog();
                                    Log.ID_JOB = _jobs.ID_JOB;
                                    Log.TEXTO_LOG = "ERRO - Captura arquivos do WebService " + Wspdamobile1.Url + " PDA " + (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String);
                                    Log.ID_PDA = (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String);
                                    Log.TIPO = "E";
                                    Log.Inserir();

                                    try
                                    {
                                        if (la_PdaConfigCX.HAB_WS_INTERNO_AFVSERVICE != "S")
                                        {
                                            Wspdamobile1.Url = la_PdaConfigCX.URL_WEBService2;
                                        }
                                        else if ((la_PdaConfigCX.HAB_WS_INTERNO_AFVSERVICE == "S"))
                                        {
                                            Wspdamobile1.Url = la_PdaConfigCX.URL_WEBSERVICE_INTERNO2;
                                        }
                                        // Second attempt with the second URL.
                                        ls_ID_PDA_ANT = Wspdamobile1.GetXMLCaptura(ls_ID_HASH_ANT, dr[2].ToString(), "CXVDR", out lb_arquivo, out ArquivoName);
                                    }
                                    catch (Exception)/*Tentativa 2*/
                                    {
                                        JobLog Log2 = new JobLog();
                                        Log2.ID_JOB = _jobs.ID_JOB;
                                        Log2.TEXTO_LOG = "ERRO - Captura arquivos do WebService " + Wspdamobile1.Url + " PDA " + (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String);
                                        Log2.ID_PDA = (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String);
                                        Log2.TIPO = "E";
                                        Log2.Inserir();


                                        try
                                        {
                                            if (la_PdaConfigCX.HAB_WS_INTERNO_AFVSERVICE != "S")
                                            {
                                                Wspdamobile1.Url = la_PdaConfigCX.URL_WEBService3;
                                            }
                                            else if ((la_PdaConfigCX.HAB_WS_INTERNO_AFVSERVICE == "S"))
                                            {
                                                Wspdamobile1.Url = la_PdaConfigCX.URL_WEBSERVICE_INTERNO3;
                                            }
                                            // Third attempt. After a failure here the result stays
                                            // "" and no file is processed.
                                            ls_ID_PDA_ANT = Wspdamobile1.GetXMLCaptura(ls_ID_HASH_ANT, dr[2].ToString(), "CXVDR", out lb_arquivo, out ArquivoName);
                                        }
                                        catch (Exception)/*Tentativa 3 [Erro Na Terceira Tentativa de Chamar Webservice] */
                                        {
                                            JobLog Log3 = new JobLog();
                                            Log3.ID_JOB = _jobs.ID_JOB;
                                            Log3.TEXTO_LOG = "ERRO - Captura arquivos do WebService " + Wspdamobile1.Url + " PDA " + (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String);
                                            Log3.ID_PDA = (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String);
                                            Log3.TIPO = "E";
                                            Log3.Inserir();
                                        }
                                    }//Fim Tentativa 2
                                }//Fim Tentativa 1

                                string[] larr_xmlArq = new string[0];
                                // Same acceptance test: a non-null array and exactly the success
                                // text.
                                if ((lb_arquivo != null) && (ls_ID_PDA_ANT == "Método executado com sucesso"))
                                {
                                    if (Enumerable.Count(lb_arquivo) > 0)
                                    {
                                        if (la_PdaConfigCX.HAB_CAPTURA_EM_MEMORIA == "N")
                                        {
                                            // Download folder of this device row.
                                            string strarq = (string)Converter.DataReaderToVar(dr, "END_DOWN", DbType.String);
                                            larr_xmlArq = new string[lb_arquivo.Length];
                                            for (int i = 0; i < lb_arquivo.Length; i++)
                                            {
                                                // Throws for a name that resolves outside the
                                                // folder, which leaves the branch.
                                                StreamWriter Arq = new StreamWriter(CaminhoNaPasta(strarq, ArquivoName[i]));
                                                larr_xmlArq[i] = lb_arquivo[i].DescompactaToString();
                                                Arq.WriteLine(larr_xmlArq[i]);
                                                Arq.Close();
                                            }

                                            // Entries become the disk paths for Load.
                                            larr_xmlArq = ArquivoName.Take(lb_arquivo.Length).Select(n => CaminhoNaPasta(strarq, n)).ToArray();
                                        }
                                        else
                                        {
                                            larr_xmlArq = new string[lb_arquivo.Length];
                                            for (int i = 0; i < lb_arquivo.Length; i++)
                                            {
                                                // Memory mode keeps the XML text.
                                                larr_xmlArq[i] = lb_arquivo[i].DescompactaToString();
                                            }
                                        }
                                    }
                                }

                                int li_RegInseridos = 0;
                                // Device id for the loader and the logs.
                                ls_ID_PDA_ANT = (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String);

                                int ind = 0;
                                // Each pass either logs success or goes through the failure path,
                                // and both advance ind.
                                foreach (string ls_XMLPed in larr_xmlArq)
                                {
                                    // Per-file connection, disposed after the file.
                                    using (Conexao connTrans = new Conexao())
                                    {
                                        try
                                        {
                                            #region Inserir Caixa Vendedor

                                            DateTime ldt_DataInicio = DateTime.Now;

                                            XmlDocument ldoc_Xml = new XmlDocument();

                                            // Path or text, by the row's capture mode.
                                            if (la_PdaConfigCX.HAB_CAPTURA_EM_MEMORIA == "N")
                                                ldoc_Xml.Load(ls_XMLPed);
                                            else
                                                ldoc_Xml.LoadXml(ls_XMLPed);

                                            CaixaVendedor l_CaixaVendedor = new CaixaVendedor(_jobs, _processocarga);
                                            // Same argument list as the pre-customer and no-sale
                                            // loaders, with ID_PDAEXT by name.
                                            li_RegInseridos = l_CaixaVendedor.Inserir(connTrans, ls_ID_PDA_ANT, (int)Converter.DataReaderToVar(dr, "ID_PDAEXT", DbType.Int32), ls_XMLPed, ldoc_Xml, Wspdamobile1.Url);

                                            #endregion

                                            #region Renomear Arquivos Capturados
                                            if (la_PdaConfigCX.HAB_CAPTURA_EM_MEMORIA == "N")
                                            {
                                                string ls_ArqTmpFile = "";
                                                try
                                                {
                                                    // Local .CAP rename, with a numbered suffix when the
                                                    // name is taken.
                                                    ls_ArqTmpFile = ls_XMLPed.Trim().Substring(0, ls_XMLPed.Trim().Length - 4) + ".CAP";

                                                    if (!File.Exists(ls_ArqTmpFile))
                                                        File.Move(ls_XMLPed, ls_ArqTmpFile);
                                                    else
                                                    {
                                                        int li_CountRename = 1;
                                                        while (File.Exists(ls_ArqTmpFile + li_CountRename.ToString()))
                                                        {
                                                            li_CountRename++;
                                                        }
                                                        File.Move(ls_XMLPed, ls_ArqTmpFile + li_CountRename.ToString());
                                                    }
                                                }
                                                catch (Exception e)
                                                {
                                                    JobLog la_Log1 = new JobLog();
                                                    la_Log1.ID_JOB = _jobs.ID_JOB;
                                                    la_Log1.TEXTO_LOG = "ERRO - Método de renomear arquivo " + ls_XMLPed + " da captura para " + ls_ArqTmpFile + " no disco local: " + e.Message.ToString() + ". " + ls_ArqTmpFile;
                                                    la_Log1.TEMPO_DURACAO = "0";
                                                    la_Log1.ID_PDA = ls_ID_PDA_ANT;
                                                    la_Log1.TIPO = "E";
                                                    la_Log1.Inserir();
                                                }
                                            }

                                            #region Renomear Arquivos na Fonte
                                            try
                                            {
                                                if (Enumerable.Count(ArquivoName) > 0)
                                                {
                                                    // Service rename of this file to stem plus ".CAP".
                                                    string RenameRes = Wspdamobile1.RenameFilesFreeFromPDA(ls_ID_HASH_ANT, ArquivoName[ind].Substring(0, ArquivoName[ind].Length - 4) + ".XML", dr[2].ToString(), ArquivoName[ind].Substring(0, ArquivoName[ind].Length - 4) + ".CAP");
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                JobLog la_Log2 = new JobLog();
                                                la_Log2.ID_JOB = _jobs.ID_JOB;
                                                la_Log2.TEXTO_LOG = "ERRO - Método de renomear arquivo " + ArquivoName[ind] + " da captura no DataCenter para: " + ArquivoName[ind].Substring(0, ArquivoName[ind].Length - 4) + ".CAP. " + e.Message.ToString();
                                                la_Log2.TEMPO_DURACAO = "0";
                                                la_Log2.ID_PDA = ls_ID_PDA_ANT;
                                                la_Log2.TIPO = "E";
                                                la_Log2.Inserir();
                                            }
                                            #endregion
                                            #endregion
                                            ldt_DataTermino = DateTime.Now;
                                            JobLog la_Log3 = new JobLog();
                                            la_Log3.ID_JOB = _jobs.ID_JOB;
                                            // Success entry for one seller-cash file, with the
                                            // device, the seller and the loader's count.
                                            la_Log3.TEXTO_LOG = "SUCESSO - Captura dos arquivos de Caixa Vendedor : " +
                                                (string)Converter.DataValueToVar(dr["ID_PDAEXT"], DbType.String) +
                                                " - " + (string)Converter.DataValueToVar(dr["NM_VENDEDOR"], DbType.String) +
                                                " Inicio : " + ldt_DataInicio.ToString("dd/MM/yy HH:mm:ss") +
                                                " Fim    : " + ldt_DataTermino.ToString("dd/MM/yy HH:mm:ss") +
                                                " Qtd. Arquivos : " + li_RegInseridos.ToString();
                                            // Duration in seconds for this file.
                                            la_Log3.TEMPO_DURACAO = (ldt_DataTermino - ldt_DataInicio).TotalSeconds.ToString();
                                            la_Log3.ID_PDA = ls_ID_PDA_ANT;
                                            la_Log3.TIPO = "S";
                                            la_Log3.Inserir();
                                            ind++;
                                        }
                                        catch (Exception e)
                                        {
                                            try
                                            {
                                                #region Renomear Arquivos Capturados com Erro
                                                // Disk-mode .ERRO rename, only while the original
                                                // file still exists.
                                                if (la_PdaConfigCX.HAB_CAPTURA_EM_MEMORIA == "N")
                                                {
                                                    string ls_ArqTmpFile = "";
                                                    try
                                                    {
                                                        if (File.Exists(ls_XMLPed))
                                                        {
                                                            ls_ArqTmpFile = ls_XMLPed.Trim().Substring(0, ls_XMLPed.Trim().Length - 4) + ".ERRO";

                                                            if (!File.Exists(ls_ArqTmpFile))
                                                                File.Move(ls_XMLPed, ls_ArqTmpFile);
                                                            else
                                                            {
                                                                int li_CountRename = 1;
                                                                while (File.Exists(ls_ArqTmpFile + li_CountRename.ToString()))
                                                                {
                                                                    li_CountRename++;
                                                                }
                                                                File.Move(ls_XMLPed, ls_ArqTmpFile + li_CountRename.ToString());
                                                            }
                                                        }
                                                    }
                                                    catch (Exception e1)
                                                    {
                                                        JobLog la_Log4 = new JobLog();
                                                        la_Log4.ID_JOB = _jobs.ID_JOB;
                                                        la_Log4.TEXTO_LOG = "ERRO - Método de renomear arquivo " + ls_XMLPed + " da captura para " + ls_ArqTmpFile + " no disco local: " + e1.Message.ToString() + ". " + ls_ArqTmpFile;
                                                        la_Log4.TEMPO_DURACAO = "0";
                                                        la_Log4.ID_PDA = ls_ID_PDA_ANT;
                                                        la_Log4.TIPO = "E";
                                                        la_Log4.Inserir();
                                                    }
                                                }
                                                #region Renomear Arquivos na Fonte
                                                try
                                                {
                                                    if (Enumerable.Count(ArquivoName) > 0)
                                                    {
                                                        // Service rename to stem plus ".ERRO".
                                                        string RenameRes = Wspdamobile1.RenameFilesFreeFromPDA(ls_ID_HASH_ANT, ArquivoName[ind].Substring(0, ArquivoName[ind].Length - 4) + ".XML", dr[2].ToString(), ArquivoName[ind].Substring(0, ArquivoName[ind].Length - 4) + ".ERRO");
                                                    }
                                                }
                                                catch (Exception e2)
                                                {
                                                    JobLog la_Log5 = new JobLog();
                                                    la_Log5.ID_JOB = _jobs.ID_JOB;
                                                    la_Log5.TEXTO_LOG = "ERRO - Método de renomear arquivo " + ArquivoName[ind] + " da captura no DataCenter para: " + ArquivoName[ind].Substring(0, ArquivoName[ind].Length - 4) + ".ERRO. " + e2.Message.ToString();
                                                    la_Log5.TEMPO_DURACAO = "0";
                                                    la_Log5.ID_PDA = ls_ID_PDA_ANT;
                                                    la_Log5.TIPO = "E";
                                                    la_Log5.Inserir();
                                                }
                                                #endregion
                                                #endregion
                                            }
                                            catch (Exception e12)
                                            {
                                                JobLog la_Log6 = new JobLog();
                                                la_Log6.ID_JOB = _jobs.ID_JOB;
                                                // The guarded index keeps this message valid
                                                // whatever ind holds.
                                                la_Log6.TEXTO_LOG = "ERRO - Método de renomear arquivo " + (ind < ArquivoName.Length ? ArquivoName[ind] : "") + " da captura no DataCenter para .ERRO. " + e12.Message.ToString();
                                                la_Log6.TEMPO_DURACAO = "0";
                                                la_Log6.ID_PDA = ls_ID_PDA_ANT;
                                                la_Log6.TIPO = "E";
                                                la_Log6.Inserir();
                                            }

                                            JobLog la_Log7 = new JobLog();
                                            la_Log7.ID_JOB = _jobs.ID_JOB;
                                            // Original error of the failed file.
                                            la_Log7.TEXTO_LOG = "ERRO - Método .executar() em processamento da captura : " + e.Message.ToString();
                                            la_Log7.TEMPO_DURACAO = "0";
                                            la_Log7.ID_PDA = ls_ID_PDA_ANT;
                                            la_Log7.TIPO = "E";
                                            la_Log7.Inserir();
                                            ind++;
                                        }
                                    }
                                }


                            }

                            // Closes the device reader before the connection is disposed.
                            if (!dr.IsClosed)
                            {
                                dr.Close();
                            }
                        }

                        #endregion
                        break;
                    // Hands the whole capture to NeoGridPedido with the job and the ids. No device
                    // loop or rename runs here, and any exception it lets out is logged by the
                    // outer catch.
                    case "PEDIDO NEOGRID":
                        NeoGridPedido.ExecCapturaIntegracaoNeoGrid(1, _jobs, _ID_PROCESSO_PUT, _ID_AGENDAMENTO);
                        break;
                }
            }
            catch (Exception e)
            {
                // Logs an error that escaped a branch, such as a failed device-list query or a
                // file write outside the per-file try. Execution then continues to the scheduling
                // below.
                JobLog la_LogErro = new JobLog();
                la_LogErro.ID_JOB = _jobs.ID_JOB;
                la_LogErro.TEXTO_LOG = "ERRO - Método .executar() preparando processo da captura : " + e.Message.ToString();
                la_LogErro.TEMPO_DURACAO = "0";
                la_LogErro.ID_PDA = null;
                la_LogErro.TIPO = "E";
                la_LogErro.Inserir();
            }
            // Runs after the switch whatever happened, so the next run is set even when the
            // capture failed.
            _jobs.setNextRun(_jobs.ID_JOB, _ID_AGENDAMENTO);

            //Atualizando Logs
            ldt_DataTermino = DateTime.Now;
            // Closing entry with TIPO "S", written in every case.
            la_Log = new JobLog();
            la_Log.ID_JOB = _jobs.ID_JOB;
            la_Log.TEXTO_LOG = "SUCESSO - Job de Captura : " + _jobs.ID_JOB.ToString() +
                " Inicio : " + ldt_Inicio.ToString("dd/MM/yy HH:mm:ss") +
                " Fim    : " + ldt_DataTermino.ToString("dd/MM/yy HH:mm:ss");
            // Total seconds of the run. For example, a start at 10:00:00 and an end at 10:03:30
            // give 210.
            la_Log.TEMPO_DURACAO = (ldt_DataTermino - ldt_Inicio).TotalSeconds.ToString();
            la_Log.ID_PDA = null;
            la_Log.TIPO = "S";
            la_Log.Inserir();
        }

        /// <summary>
        /// Reads rows from PRC_AFVC_CONSPEDIDO_TESTE_PRICE... no.
        /// </summary>
        private void VerifPrecoDesatualizadoSAP(int ID_JOB)
        {
            try
            {
                IDataReader dr;
                // Holds the last order set to "B", with 0 meaning none yet. Only the most recent
                // such order is remembered.
                int LI_CodPed = 0;
                using (Conexao conn = new Conexao())
                {
                    // Called with @PTIPO_CONS 1.
                    Comando command = new Comando(conn, "PRC_AFVC_CONSPEDIDO_TESTE_PRECO_SAP");
                    command.AddParametro("@PTIPO_CONS", 1);
                    dr = (IDataReader)command.ExecutaStoredProc(ReturnType.DataReader);
                    while (dr.Read())
                    {
                        // Before any "B", every row sets its order's flag. Example: rows (10,N),
                        // (10,S) set order 10 to L, then to B, and remember 10.
                        if (LI_CodPed == 0)
                        { 
                            if (((string)Converter.DataReaderToVar(dr, "VLR_DIF", DbType.String)) == "S")
                            {
                                LI_CodPed = (int)Converter.DataReaderToVar(dr, "COD_PED", DbType.Int32);
                                AtualizaFlagPrecoDesatualizadoSAP(ID_JOB, (int)Converter.DataReaderToVar(dr, "COD_PED", DbType.Int32), (int)Converter.DataReaderToVar(dr, "COD_CLI", DbType.Int32), (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String), "B");
                            }
                            else
                            { 
                                AtualizaFlagPrecoDesatualizadoSAP(ID_JOB, (int)Converter.DataReaderToVar(dr, "COD_PED", DbType.Int32), (int)Converter.DataReaderToVar(dr, "COD_CLI", DbType.Int32), (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String), "L");
                            }
                        }
                        else
                        {
                            // After a "B", rows of the remembered order are skipped. Continuing
                            // the example, (10,N) is skipped and order 10 stays B, while (11,N)
                            // sets order 11 to L.
                            if (LI_CodPed != (int)Converter.DataReaderToVar(dr, "COD_PED", DbType.Int32))
                            {
                                if (((string)Converter.DataReaderToVar(dr, "VLR_DIF", DbType.String)) == "S")
                                {
                                    LI_CodPed = (int)Converter.DataReaderToVar(dr, "COD_PED", DbType.Int32);
                                    AtualizaFlagPrecoDesatualizadoSAP(ID_JOB, (int)Converter.DataReaderToVar(dr, "COD_PED", DbType.Int32), (int)Converter.DataReaderToVar(dr, "COD_CLI", DbType.Int32), (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String), "B");
                                }
                                else
                                {
                                    AtualizaFlagPrecoDesatualizadoSAP(ID_JOB, (int)Converter.DataReaderToVar(dr, "COD_PED", DbType.Int32), (int)Converter.DataReaderToVar(dr, "COD_CLI", DbType.Int32), (string)Converter.DataReaderToVar(dr, "ID_PDA", DbType.String), "L");
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure while reading the rows ends the scan and is logged. Flags already
                // written stay as set.
                JobLog la_Log = new JobLog();
                la_Log.ID_JOB = ID_JOB;
                la_Log.TEXTO_LOG = ". MSG. ORIG.:" + e.Message.ToString();
                la_Log.TEMPO_DURACAO = "0";
                la_Log.ID_PDA = null;
                la_Log.TIPO = "E";
                la_Log.Inserir();
            }
        }

        /// <summary>
        /// Writes one order's price flag on its own connection. Errors are logged with the order,
        /// the customer and the device and are not rethrown, so the caller's scan continues.
        /// </summary>
        private void AtualizaFlagPrecoDesatualizadoSAP(int ID_JOB, int COD_PED, int COD_CLI, string ID_PDA, string VALOR_FLAG_BLOQ)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    // Parameterized update. A row changes only when both COD_PED and COD_CLI
                    // match.
                    Comando update = new Comando(conn, "UPDATE PV_PEDIDO SET BLOQ_PRC_DESATUALIZADO_SAP = @PVALOR_FLAG_BLOQ WHERE COD_PED = @PCOD_PED AND COD_CLI = @PCOD_CLI");
                    update.AddParametro("@PCOD_PED", COD_PED);
                    update.AddParametro("@PCOD_CLI", COD_CLI);
                    // Size 1, matching the one-letter values the caller sends.
                    update.AddParametro("@PVALOR_FLAG_BLOQ", VALOR_FLAG_BLOQ, 1);
                    update.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog Log = new JobLog();
                Log.ID_JOB = ID_JOB;
                Log.TEXTO_LOG = "Update : Erro ao Atualizar flag de liberação de pedido por preço desatualizado Cod. Ped.: " + COD_PED.ToString() + " Cód. Cli.: " + COD_CLI.ToString() + ". MSG. ORIG.: " + e.Message.ToString();
                Log.TEMPO_DURACAO = "0";
                Log.ID_PDA = ID_PDA;
                Log.TIPO = "E";
                Log.Inserir();
            }
        }

        /// <summary>
        /// Builds the path of a file in the download folder and throws IOException when the name
        /// resolves outside that folder. Example: folder C:\down with name P1.XML gives
        /// C:\down\P1.XML, while name ..\P1.XML resolves to C:\P1.XML and throws.
        /// </summary>
        private static string CaminhoNaPasta(string pasta, string nome)
        {
            // Plain concatenation. This unresolved string is what the method returns.
            string caminho = pasta + "\\" + nome;
            // A separator is kept at the end of the resolved folder so the prefix test does not
            // accept a sibling folder. Without it, C:\down would also be a prefix of
            // C:\downX\a.XML.
            string baseCompleta = Path.GetFullPath(pasta + "\\");
            if (!baseCompleta.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseCompleta += Path.DirectorySeparatorChar;
            // Resolves "." and ".." in the combined path so the prefix test sees where the file
            // would really go.
            string completo = Path.GetFullPath(caminho);
            // Case-insensitive comparison, so a name that differs from the folder only in letter
            // case is still accepted.
            if (!completo.StartsWith(baseCompleta, StringComparison.OrdinalIgnoreCase))
                throw new IOException("Nome de arquivo fora da pasta de download: " + nome);
            // Returns the concatenated path, not the resolved one. The resolved form only decides
            // whether to throw.
            return caminho;
        }
    }
}
