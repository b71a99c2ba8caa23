/*
 * Builds one XML file per qualifying PDA row of a job's segment and ships it to a chain of web
 * services with failover. The constructor loads the job's segment, structure and superior PDA ids
 * from Jobs. Executar then reads the PDA list from a stored procedure and, for each row, writes
 * the XML into memory through Segmento.GetFileXML. For order, status and NF segments it checks
 * that the XML is not empty. It may save the file to disk, uploads it and may copy it for the
 * web-PDA; each step is logged through JobLog, and the job's next run is scheduled at the end.
 */
using System;
using System.IO;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Xml;
using System.Text;
using CAD_MSSQL;
using BrireZa.Sistema;
using CSB;


namespace BrireZa.Servico
{
    /// <summary>
    /// Runs the distribution of one job: holds the ids copied from the job, and Executar uses them
    /// for the PDA query and the file build.
    /// </summary>
    public class Distribuicao
    {

        #region Fields

        /// <summary>
        /// Copied from Jobs.ID_SEGMENTO; passed with the job id to Segmento to pick the segment
        /// whose XML is built.
        /// </summary>
        private int _ID_SEGMENTO;
        private int _ID_ESTRUTURA;
        private string _ID_PDA_SUPERIOR;
        /// <summary>
        /// Job id stamped on every JobLog entry and passed to setNextRun and the delta routines.
        /// </summary>
        private int _ID_JOB;
        /// <summary>
        /// Scheduling id given only to job.setNextRun at the end of Executar.
        /// </summary>
        private int _ID_AGENDAMENTO;
        /// <summary>
        /// Job loaded in the constructor; Executar calls setNextRun on it after all rows are
        /// handled.
        /// </summary>
        private Jobs job;

        #endregion Fields
        #region Properties
        public int ID_SEGMENTO
        {
            get { return _ID_SEGMENTO; }
            set { _ID_SEGMENTO = value; }
        }
        public int ID_ESTRUTURA
        {
            get { return _ID_ESTRUTURA; }
            set { _ID_ESTRUTURA = value; }
        }
        public string ID_PDA_SUPERIOR
        {
            get { return _ID_PDA_SUPERIOR; }
            set { _ID_PDA_SUPERIOR = value; }
        }
        public int ID_JOB
        {
            get { return _ID_JOB; }
            set { _ID_JOB = value; }
        }
        public int ID_AGENDAMENTO
        {
            get { return _ID_AGENDAMENTO; }
            set { _ID_AGENDAMENTO = value; }
        }
        #endregion Properties
        #region Constructors
        /// <summary>
        /// Leaves every field at its default and job unassigned; ids can then be set only through
        /// the properties.
        /// </summary>
        public Distribuicao() { }
        /// <summary>
        /// Loads the job and copies its ids into the fields; ID_AGENDAMENTO comes from the
        /// argument, not from the job. If anything throws, no exception leaves the constructor: an
        /// "E" log entry is written with whatever _ID_JOB held at that moment (0 if Jobs failed
        /// first).
        /// </summary>
        public Distribuicao(int IDJOB, int ID_AGENDAMENTO)
        {
            try
            {
                this.job = new Jobs(IDJOB);
                _ID_JOB = job.ID_JOB;
                _ID_SEGMENTO = job.ID_SEGMENTO;
                _ID_ESTRUTURA = job.ID_ESTRUTURA;
                _ID_PDA_SUPERIOR = job.ID_PDA_SUPERIOR;
                _ID_AGENDAMENTO = ID_AGENDAMENTO;
            }
            catch (Exception exc)
            {
                // Error entry for a failed construction; duration is "0" and no PDA is tied to it.
                JobLog jl = new JobLog();

                jl.ID_JOB = _ID_JOB;
                jl.TEXTO_LOG = "Erro ao instanciar Distribuicao. Msg. Orig." + exc.Message.ToString();
                jl.TEMPO_DURACAO = "0";
                jl.ID_PDA = null;
                jl.TIPO = "E";
                jl.Inserir();
            }

        }
        #endregion Constructors

        /// <summary>
        /// Drives the whole distribution: start log, PDA query, one file per qualifying row,
        /// failover upload, optional web-PDA copy, then setNextRun and a closing log. Errors inside
        /// the row loop end the loop but are logged and swallowed, so setNextRun and the final
        /// success log still run after a failed row.
        /// </summary>
        public void Executar()
        {
            // Start time, reused for the opening log text and for the total duration in the
            // closing log.
            DateTime dt = DateTime.Now;
            // Shared across rows and recomputed for each file; it gates disk write, upload, delta
            // control and web-PDA copy.
            bool _HasErroXMLVazio = false;

            // The segment supplies the XML file names, the flags HAB_SUPERDROID, HAB_PDADROID and
            // ADIC_HORARIO_NOME_ARQUIVO, and GetFileXML.
            Segmento Vsegmento;
            using (Conexao myconn = new Conexao())
            {
                Vsegmento = new Segmento(_ID_JOB, _ID_SEGMENTO);
            }

            // Declared outside the try so the outer catch and the cleanup after it can close the
            // reader.
            IDataReader dr = null;
            // Holds the id of the last PDA whose file was started, so the inner catch can tie its
            // error entry to that PDA.
            String ID_PDA_msg = null;
            // Opening "S" entry, written before any query so the log shows the run started even if
            // the PDA query fails.
            JobLog jl = new JobLog();
            jl.ID_JOB = _ID_JOB;
            jl.TEXTO_LOG = "SUCESSO - Início de Execução de Distribuição. Início: " + dt.ToString("dd/MM/yy HH:mm:ss");
            jl.TEMPO_DURACAO = "0";
            jl.ID_PDA = null;
            jl.TIPO = "S";
            jl.Inserir();
            
            try
            {
                using (Conexao myconn = new Conexao())
                {
                    // Lists the PDAs for the job's structure under its superior PDA; the reader is
                    // consumed row by row below, while this connection stays open.
                    Comando cmPDAs = new Comando(myconn, "PRC_AFVC_GETTODOSPDAS");
                    cmPDAs.AddParametro("@PID_ESTRUTURA", _ID_ESTRUTURA);
                    cmPDAs.AddParametro("@PID_PDA", _ID_PDA_SUPERIOR, 5, TamanhoString.Variavel);
                    dr = (IDataReader)cmPDAs.ExecutaStoredProc(ReturnType.DataReader);

                    try
                    {
                        // One configuration object serves every row: it gives the web service
                        // URLs, the client authentication id and the in-memory and
                        // internal-service flags.
                        PDAsConfig pc = new PDAsConfig(1);



                        // Each row is one PDA; columns are read by position: 0 PDA id, 3 file path
                        // prefix, 5 the value passed as COD_EMP, 7 record total, 13 and 14 flags,
                        // and 2 the value sent to the web service.
                        while (dr.Read())
                        {
                            // Rows are skipped when the segment has HAB_SUPERDROID "S" and column
                            // 13 is "N". Otherwise a file is built if column 7 is above zero or
                            // column 13 is "S". Example: HAB_SUPERDROID "N", total 0, column 13
                            // "N" builds nothing; same row with column 13 "S" builds a file even
                            // with no records.
                            if (Vsegmento.HAB_SUPERDROID == "S" && (string)Converter.DataReaderToVar(dr, 13, DbType.String) == "N") { }
                            else if ((Int32)Converter.DataReaderToVar(dr, 7, DbType.Int32) > 0 || (string)Converter.DataReaderToVar(dr, 13, DbType.String) == "S")  //Se o Total de Registros (coluna 7) for maior que zero chama a proc para gerar o arquivo, ou....
                            {                                                                  //Ou, se o PDA for superdroid ou superdroidmobile, mesmo sem registros precisará criar o arquivo vazio.        
                                // Per-file start time, used for the duration in the per-file
                                // success log.
                                DateTime dt1 = DateTime.Now;

                                // The whole XML lives in this buffer; disk write, empty check and
                                // every upload read it back with ToArray.
                                using (System.IO.MemoryStream mStream = new System.IO.MemoryStream())   // first in-memory file
                                {
                                    // UTF-8 without a byte order mark, so the bytes sent to the
                                    // web services start directly with the XML declaration.
                                    XmlTextWriter xtwSav = new XmlTextWriter(mStream, new UTF8Encoding(false));
                                    xtwSav.Formatting = Formatting.Indented;

                                    // The using wraps the same writer created above, so it is
                                    // disposed when the block ends.
                                    using (XmlTextWriter MyTW = xtwSav)
                                    {
                                        // Local path is column 3 followed by the segment's XML
                                        // file name, e.g. prefix "C:\out\" and name "PEDIDOS.XML"
                                        // give "C:\out\PEDIDOS.XML".
                                        String filename = (string)Converter.DataReaderToVar(dr, 3, DbType.String) + Vsegmento.NOME_ARQUIVO_XML;
                                        ID_PDA_msg = (string)Converter.DataReaderToVar(dr, 0, DbType.String);

                                        // Root element "DataSet" wraps whatever GetFileXML writes;
                                        // the empty check below only counts elements whose names
                                        // contain "DataSet" but are not exactly "DataSet".
                                        MyTW.WriteStartDocument();
                                        MyTW.WriteStartElement("DataSet");



                                        // Arguments in order: column 5, PDA id from column 0, the
                                        // literal "N", record total from column 7, 0, the open
                                        // writer, then columns 10, 11 and 12.
                                        Vsegmento.GetFileXML((Int32)Converter.DataReaderToVar(dr, 5, DbType.Int32), (String)Converter.DataReaderToVar(dr, 0, DbType.String), "N", (Int32)Converter.DataReaderToVar(dr, 7, DbType.Int32), 0, MyTW, (String)Converter.DataReaderToVar(dr, 10, DbType.String), (String)Converter.DataReaderToVar(dr, 11, DbType.String), (Int32)Converter.DataReaderToVar(dr, 12, DbType.Int32));

                                        MyTW.WriteEndElement();
                                        // Closing the writer flushes it into mStream and closes
                                        // that stream too; MemoryStream.ToArray still returns the
                                        // bytes after it is closed, which every later step relies
                                        // on.
                                        MyTW.Close();

                                        BrireZa.wspdamobile.WSPDAMobile controle;

                                        // Each flag turns true only when the upload to URL 1, 2 or
                                        // 3 returns without an exception.
                                        bool executou1 = false;
                                        bool executou2 = false;
                                        bool executou3 = false;

                                        #region Verifica XML Vazio
                                        // A fresh stream over a copy of the bytes is needed
                                        // because mStream is already closed and cannot be read.
                                        try
                                        {
                                            using (Stream Str = new MemoryStream(mStream.ToArray()))
                                            {
                                                // Only the order, NF and status segments can come
                                                // back as empty; the others always give false.
                                                _HasErroXMLVazio = _CtrlDistribXMLVazio(Str, Vsegmento.NOME);
                                                if (_HasErroXMLVazio)
                                                {
                                                    // Informs that the empty file is neither saved nor
                                                    // sent, and ties the entry to the row's PDA.
                                                    JobLog jlVAZIO = new JobLog();
                                                    jlVAZIO.ID_JOB = _ID_JOB;
                                                    jlVAZIO.TEXTO_LOG = @"O Arquivo " + Vsegmento.NOME_ARQUIVO_XML + @" não possui dados, portanto não será criado no diretório local, e também não será enviado ao datacenter para sincronização!";
                                                    jlVAZIO.TEMPO_DURACAO = "0";
                                                    jlVAZIO.ID_PDA = (string)Converter.DataReaderToVar(dr, 0, DbType.String);
                                                    // The entry is "S" for one fixed client
                                                    // authentication value or for NFPEDIDO and
                                                    // STATUSPEDIDO, and "A" for every other case.
                                                    if (pc.ID_AUTENTICACAO_CLI == @"00000000" || Vsegmento.NOME == @"NFPEDIDO" || Vsegmento.NOME == @"STATUSPEDIDO")
                                                        jlVAZIO.TIPO = "S";
                                                    else
                                                        jlVAZIO.TIPO = "A";
                                                    jlVAZIO.Inserir();
                                                }
                                            }
                                        }
                                        catch
                                        {
                                            // A failure in the check counts as not empty, so the
                                            // file still goes on to be saved and sent.
                                            _HasErroXMLVazio = false;
                                        }
                                        #endregion
                                        #region Gravar em Disco, Transmitir p/ WS e Encerrar
                                        //Se não for distribuição em memória deve-se gravar o arquivo XML no diretório local
                                        if (pc.HAB_DISTRIBUICAO_EM_MEMORIA == "N" && !_HasErroXMLVazio)
                                        {
                                            // Disk copy is made only when in-memory distribution
                                            // is "N" and the XML is not empty; a failure here is
                                            // logged and the upload still goes ahead.
                                            try
                                            {
                                                //Escreve o Arquivo XML no diretorio local
                                                StreamWriter sw = new StreamWriter(filename, false, System.Text.Encoding.UTF8);
                                                // The bytes are decoded to text and written again
                                                // with Encoding.UTF8, which adds a byte order mark,
                                                // and WriteLine appends a line break, so the disk
                                                // file differs slightly from the uploaded bytes.
                                                sw.WriteLine(System.Text.Encoding.UTF8.GetString(mStream.ToArray()));
                                                sw.AutoFlush = true;
                                                sw.Close();
                                            }
                                            catch (Exception exc)
                                            {
                                                // Error entry naming the path and PDA; the loop
                                                // continues with the upload.
                                                JobLog jl2 = new JobLog();
                                                jl2.ID_JOB = _ID_JOB;
                                                jl2.TEXTO_LOG = "Erro - Geração do arquivo " + filename.ToString() + " PDA " + (string)Converter.DataReaderToVar(dr, 0, DbType.String) + "." + exc.Message.ToString();
                                                jl2.ID_PDA = (string)Converter.DataReaderToVar(dr, 0, DbType.String);
                                                jl2.TIPO = "E";
                                                jl2.Inserir();
                                            }
                                        }

                                        //Transmite o arquivo para o Diretório Final no datacenter
                                        controle = new BrireZa.wspdamobile.WSPDAMobile();

                                        // Upload failover: URL 1 first, then 2 only if 1 threw,
                                        // then 3 only if 2 threw; each failure writes its own "E"
                                        // entry.
                                        if (!_HasErroXMLVazio)
                                        {
                                            try
                                            {
                                                // HAB_WS_INTERNO_AFVSERVICE "S" selects the internal
                                                // URL set, any other value the external set; the
                                                // same choice repeats for every attempt below.
                                                if (pc.HAB_WS_INTERNO_AFVSERVICE != "S")
                                                    controle.Url = pc.URL_WEBService1;
                                                else if (pc.HAB_WS_INTERNO_AFVSERVICE == "S")
                                                    controle.Url = pc.URL_WEBSERVICE_INTERNO1;

                                                // Sends the client authentication id, column 2, the
                                                // XML text compressed by Zip.CompactarString and the
                                                // segment file name; the return value is not read.
                                                string retPut1 = controle.PutXMLFilesFromMonitor(pc.ID_AUTENTICACAO_CLI, dr[2].ToString(), Zip.CompactarString(Encoding.UTF8.GetString(mStream.ToArray())), Vsegmento.NOME_ARQUIVO_XML);
                                                executou1 = true;
                                            }
                                            catch (Exception exc1)
                                            {
                                                // Logs the URL that failed, then falls through to
                                                // the second URL.
                                                JobLog jl3 = new JobLog();
                                                jl3.ID_JOB = _ID_JOB;
                                                jl3.TEXTO_LOG = "ERRO - Envio do arquivo " + Vsegmento.NOME_ARQUIVO_XML + " para o WebService" + controle.Url + " PDA " + (string)Converter.DataReaderToVar(dr, 0, DbType.String) + "." + exc1.Message.ToString();
                                                jl3.ID_PDA = (string)Converter.DataReaderToVar(dr, 0, DbType.String);
                                                jl3.TIPO = "E";
                                                jl3.Inserir();
                                                try
                                                {
                                                    if (pc.HAB_WS_INTERNO_AFVSERVICE != "S")
                                                        controle.Url = pc.URL_WEBService2;
                                                    else if (pc.HAB_WS_INTERNO_AFVSERVICE == "S")
                                                        controle.Url = pc.URL_WEBSERVICE_INTERNO2;

                                                    // Second attempt, same payload, rebuilt from the
                                                    // stored bytes.
                                                    string retPut2 = controle.PutXMLFilesFromMonitor(pc.ID_AUTENTICACAO_CLI, dr[2].ToString(), Zip.CompactarString(Encoding.UTF8.GetString(mStream.ToArray())), Vsegmento.NOME_ARQUIVO_XML);
                                                    executou2 = true;
                                                }
                                                catch (Exception exc2)
                                                {
                                                    // Logs the second failure, then falls through to the
                                                    // third URL.
                                                    JobLog jl4 = new JobLog();
                                                    jl4.ID_JOB = _ID_JOB;
                                                    jl4.TEXTO_LOG = "ERRO - Envio do arquivo " + Vsegmento.NOME_ARQUIVO_XML + " para o WebService" + controle.Url + " PDA " + (string)Converter.DataReaderToVar(dr, 0, DbType.String) + "." + exc2.Message.ToString();
                                                    jl4.ID_PDA = (string)Converter.DataReaderToVar(dr, 0, DbType.String);
                                                    jl4.TIPO = "E";
                                                    jl4.Inserir();
                                                    try
                                                    {
                                                        if (pc.HAB_WS_INTERNO_AFVSERVICE != "S")
                                                            controle.Url = pc.URL_WEBService3;
                                                        else if (pc.HAB_WS_INTERNO_AFVSERVICE == "S")
                                                            controle.Url = pc.URL_WEBSERVICE_INTERNO3;

                                                        // Last attempt; if it fails, all three flags stay
                                                        // false.
                                                        string retPut3 = controle.PutXMLFilesFromMonitor(pc.ID_AUTENTICACAO_CLI, dr[2].ToString(), Zip.CompactarString(Encoding.UTF8.GetString(mStream.ToArray())), Vsegmento.NOME_ARQUIVO_XML);
                                                        executou3 = true;
                                                    }
                                                    catch (Exception exc3)
                                                    {
                                                        // Third failure is only logged; no further URL is
                                                        // tried.
                                                        JobLog jl5 = new JobLog();
                                                        jl5.ID_JOB = _ID_JOB;
                                                        jl5.TEXTO_LOG = "ERRO - Envio do arquivo " + Vsegmento.NOME_ARQUIVO_XML + " para o WebService" + controle.Url + " PDA " + (string)Converter.DataReaderToVar(dr, 0, DbType.String) + "." + exc3.Message.ToString();
                                                        jl5.ID_PDA = (string)Converter.DataReaderToVar(dr, 0, DbType.String);
                                                        jl5.TIPO = "E";
                                                        jl5.Inserir();
                                                    }
                                                }
                                            }
                                        }

                                        //Encerrando o Arquivo no Stream
                                        mStream.Flush();
                                        // Releases the buffer; later steps no longer need the
                                        // bytes.
                                        mStream.Close();


                                        // Delta control runs only when none of the three uploads
                                        // succeeded and the XML was not empty.
                                        if (!executou1 && !executou2 && !executou3 && !_HasErroXMLVazio)
                                        {
                                            // Passes the date-time that Formatar.RetDtHrSegmento
                                            // returns for the XML file name, with column 5 as
                                            // COD_EMP and column 0 as the PDA id.
                                            if (Vsegmento.ADIC_HORARIO_NOME_ARQUIVO == "S") //Controle de sincronização por Delta
                                                _CtrlDadosSincDelta(Formatar.RetDtHrSegmento(Vsegmento.NOME_ARQUIVO_XML), Vsegmento.NOME, (Int32)Converter.DataReaderToVar(dr, 5, DbType.Int32), (String)Converter.DataReaderToVar(dr, 0, DbType.String), _ID_JOB);
                                        }
                                        //Copia arquivo para o diretório web-PDA, caso esse seja o desejado:
                                        if ((string)Converter.DataReaderToVar(dr, 14, DbType.String) == "S" && Vsegmento.HAB_PDADROID == "S" && !_HasErroXMLVazio)
                                        {
                                            // Runs only when column 14 is "S", the segment has
                                            // HAB_PDADROID "S" and the XML was not empty; it
                                            // follows the same URL 1, 2, 3 failover as the upload.
                                            try
                                            {
                                                if (pc.HAB_WS_INTERNO_AFVSERVICE != "S")
                                                    controle.Url = pc.URL_WEBService1;
                                                else if (pc.HAB_WS_INTERNO_AFVSERVICE == "S")
                                                    controle.Url = pc.URL_WEBSERVICE_INTERNO1;

                                                // The second argument is the file name from position
                                                // 7 up to ".XML". Example: "ABCDEFGPEDIDOS.XML" has
                                                // ".XML" at 14, so Substring(7, 7) gives "PEDIDOS".
                                                // Without ".XML" the length is negative, Substring
                                                // throws and the catch logs it.
                                                string ret_CopyXMLFilesFromMonitor = controle.CopyXMLFilesFromMonitor(pc.ID_AUTENTICACAO_CLI, Vsegmento.NOME_ARQUIVO_XML.Substring(7, Vsegmento.NOME_ARQUIVO_XML.IndexOf(".XML") - 7), dr[2].ToString(), Vsegmento.NOME_ARQUIVO_XML_WEB);
                                            }
                                            catch (Exception exc1)
                                            {
                                                // The message names URL_WEBService1 whatever URL set
                                                // was chosen.
                                                JobLog jl3 = new JobLog();
                                                jl3.ID_JOB = _ID_JOB;
                                                jl3.TEXTO_LOG = "ERRO - Cópia do arquivo original " + Vsegmento.NOME_ARQUIVO_XML + " para o WebService" + pc.URL_WEBService1 + " WEB-PDA " + (string)Converter.DataReaderToVar(dr, 0, DbType.String) + "." + exc1.Message.ToString();
                                                jl3.ID_PDA = (string)Converter.DataReaderToVar(dr, 0, DbType.String);
                                                jl3.TIPO = "E";
                                                jl3.Inserir();
                                                try
                                                {
                                                    if (pc.HAB_WS_INTERNO_AFVSERVICE != "S")
                                                        controle.Url = pc.URL_WEBService2;
                                                    else if (pc.HAB_WS_INTERNO_AFVSERVICE == "S")
                                                        controle.Url = pc.URL_WEBSERVICE_INTERNO2;

                                                    // Second copy attempt on URL 2 after the first
                                                    // threw.
                                                    string ret_CopyXMLFilesFromMonitor = controle.CopyXMLFilesFromMonitor(pc.ID_AUTENTICACAO_CLI, Vsegmento.NOME_ARQUIVO_XML.Substring(7, Vsegmento.NOME_ARQUIVO_XML.IndexOf(".XML") - 7), dr[2].ToString(), Vsegmento.NOME_ARQUIVO_XML_WEB);
                                                }
                                                catch (Exception exc2)
                                                {
                                                    JobLog jl4 = new JobLog();
                                                    jl4.ID_JOB = _ID_JOB;
                                                    jl4.TEXTO_LOG = "ERRO - Cópia do arquivo original " + Vsegmento.NOME_ARQUIVO_XML + " para o WebService" + pc.URL_WEBService2 + " WEB-PDA " + (string)Converter.DataReaderToVar(dr, 0, DbType.String) + "." + exc2.Message.ToString();
                                                    jl4.ID_PDA = (string)Converter.DataReaderToVar(dr, 0, DbType.String);
                                                    jl4.TIPO = "E";
                                                    jl4.Inserir();
                                                    try
                                                    {
                                                        if (pc.HAB_WS_INTERNO_AFVSERVICE != "S")
                                                            controle.Url = pc.URL_WEBService3;
                                                        else if (pc.HAB_WS_INTERNO_AFVSERVICE == "S")
                                                            controle.Url = pc.URL_WEBSERVICE_INTERNO3;

                                                        // Third and last copy attempt; its failure is only
                                                        // logged.
                                                        string ret_CopyXMLFilesFromMonitor = controle.CopyXMLFilesFromMonitor(pc.ID_AUTENTICACAO_CLI, Vsegmento.NOME_ARQUIVO_XML.Substring(7, Vsegmento.NOME_ARQUIVO_XML.IndexOf(".XML") - 7), dr[2].ToString(), Vsegmento.NOME_ARQUIVO_XML_WEB);
                                                    }
                                                    catch (Exception exc3)
                                                    {
                                                        JobLog jl5 = new JobLog();
                                                        jl5.ID_JOB = _ID_JOB;
                                                        jl5.TEXTO_LOG = "ERRO - Cópia do arquivo original " + Vsegmento.NOME_ARQUIVO_XML + " para o WebService" + pc.URL_WEBService3 + " WEB-PDA " + (string)Converter.DataReaderToVar(dr, 0, DbType.String) + "." + exc3.Message.ToString();
                                                        jl5.ID_PDA = (string)Converter.DataReaderToVar(dr, 0, DbType.String);
                                                        jl5.TIPO = "E";
                                                        jl5.Inserir();
                                                    }
                                                }
                                            }
                                        }
                                        #endregion
                                        // Per-file "S" entry, written even when uploads or copies
                                        // failed; controle.Url shows the last URL tried.
                                        JobLog jl1 = new JobLog();
                                        DateTime dt2 = DateTime.Now;
                                        jl1.ID_JOB = _ID_JOB;
                                        jl1.TEXTO_LOG = "SUCESSO - Geração do arquivo " + Vsegmento.NOME_ARQUIVO_XML.ToString() + " WebService " + controle.Url + " PDA " + (string)Converter.DataReaderToVar(dr, 0, DbType.String) + " Inicio : " + dt1.ToString("dd/MM/yy HH:mm:ss") + " Fim    : " + dt2.ToString("dd/MM/yy HH:mm:ss");
                                        // Duration in seconds from dt1 to dt2, e.g. 2.5 s gives
                                        // "2.5" (the decimal sign follows the current culture).
                                        jl1.TEMPO_DURACAO = ((TimeSpan)(dt2 - dt1)).TotalSeconds.ToString();
                                        jl1.ID_PDA = (string)Converter.DataReaderToVar(dr, 0, DbType.String);
                                        jl1.TIPO = "S";
                                        jl1.Inserir();
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        // Any exception from a row ends the whole loop; the remaining PDAs are not
                        // processed in this run.
                        JobLog jl2 = new JobLog();
                        jl2.ID_JOB = _ID_JOB;
                        jl2.TEXTO_LOG = " ERRO - " + exc.Message.ToString();
                        jl2.TEMPO_DURACAO = "0";
                        jl2.ID_PDA = ID_PDA_msg;
                        jl2.TIPO = "E";
                        jl2.Inserir();
                    }
                }
            }
            catch (Exception exc)
            {
                // Failure outside the row loop, such as opening the connection or running the
                // procedure.
                JobLog jl2 = new JobLog();
                jl2.ID_JOB = _ID_JOB;
                jl2.TEXTO_LOG = "Erro ao realizar Executar Distribuicao. Msg. Orig.: " + exc.Message.ToString();
                jl2.TEMPO_DURACAO = "0";
                jl2.ID_PDA = null;
                jl2.TIPO = "E";
                // The reader is closed before the log entry is inserted.
                if (dr != null)
                    dr.Close();
                jl2.Inserir();
            }
            // Covers the paths where neither catch ran, so the reader is closed before the job is
            // rescheduled.
            if (dr != null && !dr.IsClosed)
            {
                dr.Close();
            }
            //********************
            //Atualiza a próxima execução mais exatamente depois de ter atualizado todos os registros.
            //********************
            job.setNextRun(_ID_JOB, _ID_AGENDAMENTO);
            //********************
            //Atualiza a próxima execução mais exatamente depois de ter atualizado todos os registros.
            //********************
            DateTime dt_Fim = System.DateTime.Now;
            // Closing "S" entry with total run time from dt; unlike the per-file entries, its
            // duration ends with " seg ".
            JobLog jlF = new JobLog();
            jlF.ID_JOB = _ID_JOB;
            jlF.TEXTO_LOG = "SUCESSO - Geração da Distribuição conforme Job : " + _ID_JOB.ToString() + " Inicio : " + dt.ToString("dd/MM/yy HH:mm:ss") + " Fim    : " + dt_Fim.ToString("dd/MM/yy HH:mm:ss");
            jlF.TEMPO_DURACAO = ((TimeSpan)(dt_Fim - dt)).TotalSeconds.ToString() + " seg ";
            jlF.ID_PDA = null;
            jlF.TIPO = "S";
            jlF.Inserir();
        }


        #region Controle de Sincronização Delta
        /// <summary>
        /// Dispatches on the segment name: RASCUNHOPED goes to Pedidos.ExecEstornoRascunhoPed,
        /// NFPEDIDO to NotafiscalPedido.ExecEstornoNFPedidoSinc, and any other name does nothing.
        /// </summary>
        private void _CtrlDadosSincDelta(DateTime delta, String NomeSegmento, Int32 COD_EMP, String ID_PDA, int ID_JOB)
        {
            if (NomeSegmento == @"RASCUNHOPED")     //Estorna pedidos e estoque antigos do celular conforme ultimo delta.
                Pedidos.ExecEstornoRascunhoPed(COD_EMP, ID_PDA, ID_JOB, delta);
            else if (NomeSegmento == @"NFPEDIDO")   //Estorna pedidos convertidos do rascunhos conforme ultimo delta.
                NotafiscalPedido.ExecEstornoNFPedidoSinc(COD_EMP, ID_PDA, ID_JOB, delta);
        }
        #endregion

        #region Controles de Distribuição
        /// <summary>
        /// Returns true when the XML should count as empty; only STATUSPEDIDO, RASCUNHOPED and
        /// NFPEDIDO are checked. For these, it counts start and end tags whose local name contains
        /// "DataSet" but is not exactly "DataSet".
        /// </summary>
        private bool _CtrlDistribXMLVazio(Stream StrXML, String NomeSegmento)
        {
            bool hasErroXMLVazio = false;
            int dataSetStartCount = 0;
            int dataSetEndCount = 0;

            //Controles de XML vazio: nos segmentos de pedidos, nf e status o XML é verificado e, caso vazio, não será gravado em disco nem transmitido para o servidor.
            if (NomeSegmento == @"STATUSPEDIDO" || NomeSegmento == @"RASCUNHOPED" || NomeSegmento == @"NFPEDIDO")
            {
                try
                {
                    using (XmlTextReader r = new XmlTextReader(StrXML))
                    {
                        // Turns off resolution of external resources while the in-memory XML is
                        // read.
                        r.XmlResolver = null;
                        while (r.Read())
                        {
                            if (r.NodeType == XmlNodeType.Element && r.LocalName.Contains("DataSet") && r.LocalName != "DataSet")
                                dataSetStartCount += 1;                         //Soma a quantidade de element dataSet NomeDataSet (diferente de DataSet)
                            else if (r.NodeType == XmlNodeType.EndElement && r.LocalName.Contains("DataSet") && r.LocalName != "DataSet")
                                dataSetEndCount += 1;                           //Soma a quantidade de element finais dataSet NomeDataSet (diferente de DataSet)
                        }
                    }
                    // Example: "<DataSet><PedidoDataSet/></DataSet>" gives start 1, end 0 (an
                    // empty element has no end tag), so it is empty. With no inner DataSet element
                    // the start count is 0, also empty. "<PedidoDataSet>...</PedidoDataSet>" gives
                    // 1 and 1, so it is not empty.
                    if (dataSetStartCount > 0 && dataSetEndCount == 0)
                        hasErroXMLVazio = true;
                    else if (dataSetStartCount == 0)
                        hasErroXMLVazio = true;
                    else
                        hasErroXMLVazio = false;
                }
                catch
                {
                    // Unreadable XML is reported as not empty, so the caller still saves and sends
                    // it.
                    hasErroXMLVazio = false;
                }
            }
            else
                hasErroXMLVazio = false;

            // False for every segment outside the three checked names.
            return hasErroXMLVazio;
        }
        #endregion
    }
}
