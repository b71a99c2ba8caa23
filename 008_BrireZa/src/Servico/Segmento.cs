/*
 * Builds one PDA's data export. A segment is loaded by ID, it names an ordered list of datasets,
 * and each dataset is written as XML to an XmlTextWriter supplied by the caller. The two-argument
 * constructor reads the segment's settings through a stored procedure. It has to run, or the
 * properties have to be set, before GetFileXML, which reads those fields. GetFileXML walks the
 * dataset list and hands each name to a matching writer in the BrireZa.Sistema classes. The static
 * AtribuiDataSet overloads and AtribuiDataSetSuper turn a DataSet's first table into elements.
 * Failures are recorded as job log rows of type "E".
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Xml;

namespace BrireZa.Servico
{
    /// <summary>
    /// Holds the settings of one segment. Each field is set in one of two ways: by the two-argument
    /// constructor from one result row, or through the plain property setters. No setter checks its
    /// value. A segment built with the empty constructor therefore reaches GetFileXML with
    /// IDSEGMENTO 0, IDJOB 0 and null strings, unless the caller fills them in first. The static
    /// methods at the end of the class use no instance state and can be called without a Segmento
    /// object.
    /// </summary>
    class Segmento
    {
        private int _IDSEGMENTO;
        private string _NOME;
        /// <summary>
        /// Passed to CSB.Formatar.RetDtHrSegmento to derive the timestamp that the NOTAFISCAL,
        /// RASCUNHOPED and RASCUNHOPEDITEM writers receive. GetFileXML reads it only when
        /// _ADIC_HORARIO_NOME_ARQUIVO is exactly "S". In every other case its value has no effect
        /// on the export.
        /// </summary>
        private string _NOME_ARQUIVO_XML;
        private string _SITUACAO;
        /// <summary>
        /// Job the export belongs to. It is copied into every job log entry this class writes and
        /// passed to every dataset writer. It must be set before GetFileXML runs. The constructor
        /// assigns it straight from its argument and never from the database, so a segment row
        /// cannot change which job it reports to.
        /// </summary>
        private int _IDJOB;
        /// <summary>
        /// Compared with the exact, case-sensitive string "S". When it matches, GetFileXML replaces
        /// the current time with a timestamp derived from the file name, and enables the
        /// NOTAFISCAL, RASCUNHOPED and RASCUNHOPEDITEM datasets. Any other value leaves those three
        /// datasets skipped: "s", " S", "N" or null.
        /// </summary>
        private string _ADIC_HORARIO_NOME_ARQUIVO;
        /// <summary>
        /// Passed unchanged, together with _HAB_SUPERDROID, to the DATASETXML, DATASETXML_CAMPOS,
        /// SEGMENTOS and SEGMENTOSDISTRIB writers. This class never tests either value itself. Any
        /// meaning they carry is decided by those writers.
        /// </summary>
        private string _HAB_PDADROID;
        private string _HAB_SUPERDROID;
        private string _NOME_ARQUIVO_XML_WEB;

        /// <summary>
        /// Reads and writes the backing field directly. Changing it after construction changes
        /// which dataset list GetFileXML loads, because the key is read only when GetFileXML
        /// starts.
        /// </summary>
        public int IDSEGMENTO
        {
            get { return _IDSEGMENTO; }
            set { _IDSEGMENTO = value; }
        }

        public string NOME
        {
            get { return _NOME; }
            set { _NOME = value; }
        }

        public string NOME_ARQUIVO_XML
        {
            get { return _NOME_ARQUIVO_XML; }
            set { _NOME_ARQUIVO_XML = value; }
        }

        public string SITUACAO
        {
            get { return _SITUACAO; }
            set { _SITUACAO = value; }
        }

        /// <summary>
        /// The constructor's catch does not rethrow. After a failed lookup, setting IDJOB here lets
        /// later log entries and writers carry the right job, since the constructor may have failed
        /// before copying its argument.
        /// </summary>
        public int IDJOB
        {
            get { return _IDJOB; }
            set { _IDJOB = value; }
        }

        /// <summary>
        /// Only the exact value "S" turns on the file-name timestamp and the NOTAFISCAL and
        /// draft-order datasets in GetFileXML. A lower-case "s" or a padded value leaves them off.
        /// </summary>
        public string ADIC_HORARIO_NOME_ARQUIVO
        {
            get { return _ADIC_HORARIO_NOME_ARQUIVO; }
            set { _ADIC_HORARIO_NOME_ARQUIVO = value; }
        }

        public string HAB_PDADROID
        {
            get { return _HAB_PDADROID; }
            set { _HAB_PDADROID = value; }
        }

        public string HAB_SUPERDROID
        {
            get { return _HAB_SUPERDROID; }
            set { _HAB_SUPERDROID = value; }
        }

        public string NOME_ARQUIVO_XML_WEB
        {
            get { return _NOME_ARQUIVO_XML_WEB; }
            set { _NOME_ARQUIVO_XML_WEB = value; }
        }

        /// <summary>
        /// Cria instância de Segmento (vazia).
        /// </summary> 
        public Segmento()
        {
        }

        /// <summary>
        /// Cria instância de Segmento passando os parâmetros de ID do Job e ID do Segmento.
        /// </summary> 
        public Segmento(int IDJOB, int IDSEGMENTO)
        {
            // Declared outside the try so it is still in scope for the Clear calls below. The
            // stored procedure's result replaces this empty instance as soon as it returns.
            DataSet dts = new DataSet();
            // Any exception inside this block ends up in the catch below: connection, procedure,
            // missing row, missing column or failed conversion. It is written to the job log and
            // does not propagate. The caller always receives an object. The fields assigned before
            // the failing step keep their values, and the rest stay at their defaults.
            try
            {
                // The connection is disposed as soon as the procedure returns. The DataSet keeps
                // the rows in memory, so the positional reads that follow need no open connection.
                // The IsInitialized check also runs after the close.
                using (CAD_MSSQL.Conexao conn = new CAD_MSSQL.Conexao())
                {
                    //Seleciona o segmento que será utilizado para a geração XML.
                    CAD_MSSQL.Comando cmdSegmento = new CAD_MSSQL.Comando(conn, "PRC_AFVC_GETSEGMENTO");
                    // The constructor parameter IDSEGMENTO shadows the property of the same name
                    // inside this constructor. The lookup therefore runs with the requested ID,
                    // even though the backing field is still 0 at this point.
                    cmdSegmento.AddParametro("@PID_SEGMENTO", IDSEGMENTO);
                    // The result is read by position further down. Columns 0 to 7 of the first
                    // table's first row must be, in order: the segment ID, name, XML file name,
                    // status, time-in-file-name flag, the two HAB flags and the web file name.
                    dts = (DataSet)cmdSegmento.ExecutaStoredProc(CSB.ReturnType.DATASET);
                }

                // IsInitialized is the DataSet's ISupportInitialize state, not a row count. A
                // result whose table is empty still passes this test and fails instead at Rows[0]
                // below. That failure also ends in the catch, with the indexer's message in place
                // of the not-found text.
                if (!dts.IsInitialized)
                {
                    // Clears any rows before raising the not-found error. The catch below turns
                    // that error into a log entry carrying this message.
                    dts.Clear();
                    throw new Exception("Segmento não encontrado.");
                }

                // The job ID comes from the argument, not from the result set. The catch logs
                // _IDJOB, so a failure raised before this line is logged with the field's value at
                // that moment, which is 0 for a freshly built object.
                _IDJOB = IDJOB;
                // Column 0 goes to the converter as the raw cell, without ToString, so the integer
                // conversion sees the database value itself. The cast to int assumes the converter
                // returns a boxed Int32 for DbType.Int32.
                _IDSEGMENTO = (int)CSB.Converter.DataValueToVar(dts.Tables[0].Rows[0][0], DbType.Int32);
                // The string columns are turned into text with ToString before conversion. A
                // DBNull cell therefore arrives as an empty string and never as null, and the
                // property holds "" for it. The same holds for columns 2 to 7 below.
                _NOME = (string)CSB.Converter.DataValueToVar(dts.Tables[0].Rows[0][1].ToString(), DbType.String);
                _NOME_ARQUIVO_XML = (string)CSB.Converter.DataValueToVar(dts.Tables[0].Rows[0][2].ToString(), DbType.String);
                _SITUACAO = (string)CSB.Converter.DataValueToVar(dts.Tables[0].Rows[0][3].ToString(), DbType.String);
                // Column 4 fills _ADIC_HORARIO_NOME_ARQUIVO, whose value "S" later turns on the
                // file-name timestamp. The text is not trimmed, so a stored "S " with a trailing
                // space does not match that exact comparison.
                _ADIC_HORARIO_NOME_ARQUIVO = (string)CSB.Converter.DataValueToVar(dts.Tables[0].Rows[0][4].ToString(), DbType.String);
                _HAB_PDADROID = (string)CSB.Converter.DataValueToVar(dts.Tables[0].Rows[0][5].ToString(), DbType.String);
                _HAB_SUPERDROID = (string)CSB.Converter.DataValueToVar(dts.Tables[0].Rows[0][6].ToString(), DbType.String);
                // Column 7 is the last one read. Extra columns in the result are ignored. A result
                // with fewer than eight columns makes the indexer throw, and control goes to the
                // catch with the earlier fields already assigned.
                _NOME_ARQUIVO_XML_WEB = (string)CSB.Converter.DataValueToVar(dts.Tables[0].Rows[0][7].ToString(), DbType.String);
                // Empties the in-memory result once every field has been copied out. The segment
                // keeps no reference to the DataSet afterwards.
                dts.Clear();
            }
            catch (Exception err)
            {
                // On failure a job log row records the message and the constructor returns
                // normally. Callers can only tell from the object that the lookup failed because
                // fields are left at defaults, such as IDSEGMENTO 0 or a null NOME.
                Servico.JobLog jobLog = new Servico.JobLog();
                // ID_JOB comes from _IDJOB. That field holds the constructor argument only if the
                // failure happened after the job assignment in the try block.
                jobLog.ID_JOB = _IDJOB;
                jobLog.TEXTO_LOG = "Erro ao Instanciar Segmento. Msg. Orig.: " + err.Message.ToString();
                // The log row carries duration "0", no PDA and type "E". GetFileXML uses the same
                // shape for failures of single datasets, so both kinds appear the same way in the
                // job log.
                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = null;
                jobLog.TIPO = "E";
                // Inserir writes the entry. An exception thrown by Inserir itself is not caught
                // here and leaves the constructor, so in that case the caller gets no object.
                jobLog.Inserir();
            }
        }

        /// <summary>
        /// Gera o arquivo XML para ser exportado utilizando o Segmento passado na instância da Classe.
        /// </summary> 
        public void GetFileXML(int COD_EMP, string ID_PDA, string PDA_GERENTE, int COD_VEND, int COD_FIL,  XmlTextWriter arqXML, string PREPOSTO, string PDA_SUPERIOR, int COD_VEND_SUP)
        {
            // Loaded once before the loop and read by many branches. It always describes ID_PDA,
            // even when PREPOSTO is "S" and other calls are redirected to the superior's PDA.
            // Flags such as HAB_SUPERVISOR and HAB_SELECAO_FILIAL_ATEND therefore come from the
            // exporting device.
            BrireZa.Sistema.PDAs pda;
            // ABREV_PROD is the only member of this object read here. It is passed to the ESTOQUES
            // and PRODUTOS writers and nowhere else.
            BrireZa.Sistema.PDAsConfig pdaConfig;
            DataSet dtsDV = new DataSet();
            // Defaults to the current time. It is replaced only when the segment asks for a time
            // in the file name. It reaches writers only through the NOTAFISCAL, RASCUNHOPED and
            // RASCUNHOPEDITEM branches, which test that same flag, so the plain DateTime.Now value
            // never leaves this method.
            DateTime _dtDataStampFile = DateTime.Now;
            int _cod_vend;
            string _pda_gerente;

            // PREPOSTO chooses whose identity the data is built for, and only the exact string "S"
            // switches to the superior. Example: COD_VEND 12, COD_VEND_SUP 40 and PREPOSTO "S"
            // give _cod_vend 40 and _pda_gerente equal to PDA_SUPERIOR. With "N", null or anything
            // else they stay 12 and ID_PDA.
            if (PREPOSTO == "S")
            {
                _cod_vend = COD_VEND_SUP;
                _pda_gerente = PDA_SUPERIOR;
            }
            else
            {
                _cod_vend = COD_VEND;
                _pda_gerente = ID_PDA;
            }

          // Only in this mode does RetDtHrSegmento derive a date and time from the segment's XML
          // file name. The result is later passed to GetNFPedido, GetRascunhoPed and
          // GetRascunhoPedItem. An exception from this call is not caught and leaves GetFileXML
          // before any dataset is written.
          if (_ADIC_HORARIO_NOME_ARQUIVO == "S")
                _dtDataStampFile = CSB.Formatar.RetDtHrSegmento(_NOME_ARQUIVO_XML);

            // The dataset lookup and the two configuration objects are created inside one
            // connection scope. The connection closes before the loop starts, and no writer below
            // receives it as an argument.
            using (CAD_MSSQL.Conexao conn = new CAD_MSSQL.Conexao())
            {
                //Seleciona a ordem das tags que serão utilizadas para a geração XML.
                CAD_MSSQL.Comando cmdSegmento = new CAD_MSSQL.Comando(conn, "PRC_AFVC_GETSEGMENTODISTRIBUICAO");
                // Ordered list of datasets for this segment. Each row must supply ID_DATASETXML
                // and DATASETXML columns. The order of the rows becomes the order of the blocks in
                // the output, because the loop below writes them one after another into the same
                // writer.
                cmdSegmento.AddParametro("@PID_SEGMENTO", _IDSEGMENTO);
                // This call is not inside a try. A failure of this procedure, or of loading pda
                // and pdaConfig, propagates to the caller of GetFileXML, unlike failures of single
                // datasets, which are only logged.
                dtsDV = (DataSet)cmdSegmento.ExecutaStoredProc(CSB.ReturnType.DATASET);

                //Instancia os dados do PDA para ver as flags de habilitação de cada item.
                pda = new BrireZa.Sistema.PDAs(COD_EMP, ID_PDA);
                // PDAsConfig is loaded by company alone, while the PDAs record above is loaded for
                // the company plus ID_PDA. Neither constructor is handed the open connection.
                pdaConfig = new BrireZa.Sistema.PDAsConfig(COD_EMP);
            }


            //Executa a rotina de criação da tag de acordo com a ordem e o segmento passado.
            foreach (DataRow LinhaSeg in dtsDV.Tables[0].Rows)
            {
                // Each dataset row gets its own try. An exception in one writer is logged and the
                // loop moves on to the next row. Blocks written before the failure stay in arqXML,
                // and so does whatever the failing writer had already written.
                try
                {
                // ID_DATASETXML is parsed with int.Parse, which reads the thread's current
                // culture. A DBNull value or non-numeric text throws here, so the row is logged
                // and its writer is skipped.
                int _ID_DATASETXML = int.Parse(LinhaSeg["ID_DATASETXML"].ToString());
                // The name is compared with each literal below exactly and case-sensitively. Every
                // test is a separate if, so all of them are evaluated for each row. The literals
                // are all different, so one row triggers at most one writer. An unknown name such
                // as "clientes" in lower case writes nothing and logs nothing.
                string _DATASETXML = LinhaSeg["DATASETXML"].ToString();

                // Most writers receive the company, the effective PDA and seller chosen by
                // PREPOSTO, the job ID, the shared writer and the dataset ID. The dataset ID is
                // the same kind of key that AtribuiDataSet uses to fetch field mappings.
                if (_DATASETXML == "BONIFICACOES") BrireZa.Sistema.Produtos.GetBonificacoes(COD_EMP, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                // Several datasets run only when PDAsConfig.IntegracaoSAP(1) returns true. The
                // argument is the literal 1 and not COD_EMP, so the check gives the same answer
                // whichever company is being exported. Because && stops at a false name test, the
                // flag is queried only when the name matches.
                if (_DATASETXML == "CANALDISTRIB" && BrireZa.Sistema.PDAsConfig.IntegracaoSAP(1)) BrireZa.Sistema.CanalDistribuicao.GetCanalDistrib(_pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                // This block also depends on the SAP check. Inside it, the seller type for the
                // price table is taken from the exporting PDA's record.
                if (_DATASETXML == "CANALTMOVTOFPAGTOFRETE" && BrireZa.Sistema.PDAsConfig.IntegracaoSAP(1))
                {
                    string _tipo_tbpreco;

                    // A null TIPOVENDEDOR falls back to "R". Any other value, including an empty
                    // string, is passed through unchanged, so "" reaches the writer as "".
                    if (pda.TIPOVENDEDOR == null)
                        _tipo_tbpreco = "R";
                    else
                        _tipo_tbpreco = pda.TIPOVENDEDOR;
                    
                    // Receives the company, the effective PDA and the seller type chosen above,
                    // besides the usual job, writer and dataset ID.
                    BrireZa.Sistema.FormasPagto.GetCanalTMovtoFPagtoFrete(COD_EMP, _pda_gerente, _tipo_tbpreco, _IDJOB, arqXML, _ID_DATASETXML);
                }

                // CIDADES and CLASSES take the effective seller code. With PREPOSTO "S" that is
                // COD_VEND_SUP, not the device's own seller code.
                if (_DATASETXML == "CIDADES")   BrireZa.Sistema.Cidades.GetCidades(COD_EMP, _cod_vend, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "CLASSES")   BrireZa.Sistema.Classes.GetClasses(COD_EMP, _cod_vend, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                // CLIENTE and CLIENTES call the same writer and differ only in the last string
                // argument, "Cliente" versus "Clientes". The raw PDA_GERENTE parameter is passed
                // alongside the effective PDA, so the writer receives both values.
                if (_DATASETXML == "CLIENTE")   BrireZa.Sistema.Clientes.GetClientes(COD_EMP, _pda_gerente, PDA_GERENTE, _IDJOB, arqXML, _ID_DATASETXML, "Cliente");
                if (_DATASETXML == "CLIENTES")  BrireZa.Sistema.Clientes.GetClientes(COD_EMP, _pda_gerente, PDA_GERENTE, _IDJOB, arqXML, _ID_DATASETXML, "Clientes");

                // CLIENDENTREGA runs without the SAP check, while ENDENTREGACLI further down
                // requires it. Both can appear in one segment.
                if (_DATASETXML == "CLIENDENTREGA")                             BrireZa.Sistema.CliEndEntrega.GetCliEndEntrega(COD_EMP, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                // The client-by-branch and client-by-seller lists require the SAP flag and use the
                // effective seller code. With the flag off, listing them in a segment has no
                // effect.
                if (_DATASETXML == "CLIENTESFILIAL"   && BrireZa.Sistema.PDAsConfig.IntegracaoSAP(1))     BrireZa.Sistema.Clientes.GetClientesFilial(COD_EMP, _cod_vend, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "CLIENTESVEND"     && BrireZa.Sistema.PDAsConfig.IntegracaoSAP(1))     BrireZa.Sistema.Clientes.GetClientesVendedor(COD_EMP, _cod_vend, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                // CONDPAGTO is the only one of the three payment-condition datasets that runs
                // without the SAP flag. CONDPAGTOPRODUTO also takes the effective seller code.
                if (_DATASETXML == "CONDPAGTO")                                 BrireZa.Sistema.CondPagto.GetCondPagto(COD_EMP, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "CONDPAGTOCATEGORIA" && BrireZa.Sistema.PDAsConfig.IntegracaoSAP(1))     BrireZa.Sistema.CondPagto.GetCondPagtoCategoria(COD_EMP, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "CONDPAGTOPRODUTO" && BrireZa.Sistema.PDAsConfig.IntegracaoSAP(1))     BrireZa.Sistema.CondPagto.GetCondPagtoProduto(COD_EMP, _cod_vend, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
               
                // CONFIG and CONFIG2 are written only for a positive effective seller code. With
                // _cod_vend 0 or below, the row is skipped silently. Both use ID_PDA directly, so
                // an export with PREPOSTO "S" still carries the device's own configuration and not
                // the superior's.
                if (_DATASETXML == "CONFIG") if (_cod_vend > 0) BrireZa.Sistema.Configuracoes.GetConfig(ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "CONFIG2") if (_cod_vend > 0) BrireZa.Sistema.Configuracoes.GetConfig2(ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                // CONFIGHISTVENDA and CONFIGVERBALISTA also read ID_PDA rather than the effective
                // PDA. Neither is gated on the seller code.
                if (_DATASETXML == "CONFIGHISTVENDA") BrireZa.Sistema.Pedidos.GetConfigHistVenda(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "CONFIGVERBALISTA") BrireZa.Sistema.VerbaComercial.GetConfigVerbaLista(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                
                // CONTATOSCLI needs the SAP flag. CONTRATOCOMERCIAL on the next line does not,
                // though both use the effective seller and PDA.
                if (_DATASETXML == "CONTATOSCLI"        && BrireZa.Sistema.PDAsConfig.IntegracaoSAP(1))     BrireZa.Sistema.Clientes.GetContatosCli(COD_EMP, _cod_vend, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "CONTRATOCOMERCIAL") BrireZa.Sistema.ContratoComercial.GetContratoComercial(COD_EMP, _cod_vend, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);

                // CREDCLI uses the effective seller and PDA. DADOSCLI and DASHCUSTOM below take
                // the PDA record's HABPALMGERENTE flag in place of a seller code.
                if (_DATASETXML == "CREDCLI")                                                               BrireZa.Sistema.Clientes.GetCredCli(COD_EMP, _cod_vend, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "DADOSCLI")                                                              BrireZa.Sistema.Clientes.GetDadosCli(COD_EMP, _pda_gerente, pda.HABPALMGERENTE, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "DASHCUSTOM")                                                            BrireZa.Sistema.PDAs.GetDashCustom(COD_EMP, _pda_gerente, pda.HABPALMGERENTE, _IDJOB, arqXML, _ID_DATASETXML);
                // The dataset-catalog writers receive both HAB flags loaded by the constructor,
                // and they use ID_PDA. If the constructor's lookup failed, these writers receive
                // null flags.
                if (_DATASETXML == "DATASETXML")                                                            BrireZa.Sistema.Configuracoes.GetDatasetXml(ID_PDA, _IDJOB, arqXML, _ID_DATASETXML, _HAB_PDADROID, _HAB_SUPERDROID);
                if (_DATASETXML == "DATASETXML_CAMPOS")                                                     BrireZa.Sistema.Configuracoes.GetDatasetXmlCampos(ID_PDA, _IDJOB, arqXML, _ID_DATASETXML, _HAB_PDADROID, _HAB_SUPERDROID);
                // DESCONTOS uses only the company and the effective PDA. It shares the Produtos
                // class with the packaging, brand, stock and product writers below.
                if (_DATASETXML == "DESCONTOS")                                                             BrireZa.Sistema.Produtos.GetDescontos(COD_EMP, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                // EMBALAGEMPRODUTO also receives the PDA record's PROD_VINCLSTPRECO.
                // AtribuiDataSet keeps a fixed-layout path reserved for the tag name
                // EMBALAGEMPRODUTO.
                if (_DATASETXML == "EMBALAGEMPRODUTO")                                                      BrireZa.Sistema.Produtos.GetEmbalagemProdutos(COD_EMP, _cod_vend, pda.PROD_VINCLSTPRECO, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "ENDENTREGACLI" && BrireZa.Sistema.PDAsConfig.IntegracaoSAP(1))          BrireZa.Sistema.Clientes.GetEndEntregaCli(COD_EMP, _cod_vend, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);

                // Stock is written only when three conditions hold: the name matches,
                // IntegracaoSAP is false for COD_EMP, and HAB_SELECAO_FILIAL_ATEND is exactly "N".
                // This is the only check that passes the company to IntegracaoSAP instead of 1.
                // With any other flag value, such as "S", this branch is skipped while
                // ESTOQUES_FILIAL on the next line still runs when listed.
                if (_DATASETXML == "ESTOQUES" && !BrireZa.Sistema.PDAsConfig.IntegracaoSAP(COD_EMP)  && pda.HAB_SELECAO_FILIAL_ATEND == "N") BrireZa.Sistema.Produtos.GetEstoques(COD_EMP, _cod_vend, pda.PROD_VINCLSTPRECO, COD_FIL, pda.HAB_PRONTA_ENTREGA, pdaConfig.ABREV_PROD, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                // ESTOQUES_FILIAL has no gate. It receives HAB_SELECAO_FILIAL_ATEND as an argument
                // instead of being filtered by it here.
                if (_DATASETXML == "ESTOQUES_FILIAL")   BrireZa.Sistema.Produtos.GetEstoquesFilial(COD_EMP, _pda_gerente, COD_FIL, pda.HAB_SELECAO_FILIAL_ATEND, _IDJOB, arqXML, _ID_DATASETXML);

                if (_DATASETXML == "FILIAIS_ATEND")                                                         BrireZa.Sistema.Filiais.GetFiliaisAtend(COD_EMP, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                
                // FORMAPAGTO passes no company code. The commercial variant and its
                // cross-reference with payment conditions require the SAP flag. FORMAPAGTOFILIAL
                // does not require it.
                if (_DATASETXML == "FORMAPAGTO")                                                            BrireZa.Sistema.FormasPagto.GetFormasPagto( _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "FORMAPAGTOCOMERCIAL" && BrireZa.Sistema.PDAsConfig.IntegracaoSAP(1))    BrireZa.Sistema.FormasPagto.GetFormasPagtoComercial(COD_EMP, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "FORMAPAGTOCOMERCIALXCONDPAGTO" && BrireZa.Sistema.PDAsConfig.IntegracaoSAP(1))     BrireZa.Sistema.FormasPagto.GetFormasPagtoXCondPagto(_pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "FORMAPAGTOFILIAL") BrireZa.Sistema.FormasPagto.GetFormaPagtoFilial(COD_EMP, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);

                // The four tax datasets run without gates. IMPOSTO_IPI is the only one called
                // without COD_EMP.
                if (_DATASETXML == "IMPOSTO_ICMS")                                      BrireZa.Sistema.Impostos.GetICMS(COD_EMP, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "IMPOSTO_IPI")                                       BrireZa.Sistema.Impostos.GetIPI(_pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "IMPOSTO_PISCOFINS")                                 BrireZa.Sistema.Impostos.GetPISCOFINS(COD_EMP, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "IMPOSTO_STB")                                       BrireZa.Sistema.Impostos.GetSTB(COD_EMP, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);

                // ITINERARIO takes its route data from the client writer, using the company and
                // the effective PDA.
                if (_DATASETXML == "ITINERARIO")                                                            BrireZa.Sistema.Clientes.GetItinerariosClientes(COD_EMP, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);

                // KITPRODUTOS depends on the SAP flag and passes only the effective PDA, besides
                // the job, writer and dataset ID.
                if (_DATASETXML == "KITPRODUTOS"    && BrireZa.Sistema.PDAsConfig.IntegracaoSAP(1))         BrireZa.Sistema.Produtos.GetKitProdutos(_pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);

                // The four sales-limit datasets use ID_PDA, not the effective PDA. They always
                // follow the exporting device, even when PREPOSTO is "S".
                if (_DATASETXML == "LIMITE_VDA")                                                            BrireZa.Sistema.Limite_Vda.GetLimiteVda(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "LIMITE_VDA_ITENS")                                                      BrireZa.Sistema.Limite_Vda.GetLimiteVdaItens(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "LIMITE_VDA_FIL")                                                        BrireZa.Sistema.Limite_Vda.GetLimiteVdaFil(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "LIMITE_VDA_CONTROLE")                                                   BrireZa.Sistema.Limite_Vda_Controle.GetLimiteVdaControle(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);

                // LISTAPRECO and LISTAPRECOS call one writer and differ only in the last argument,
                // "ListaPreco" or "ListaPrecos". Both pass COD_FIL and the PDA's
                // HAB_PRONTA_ENTREGA along with the effective seller.
                if (_DATASETXML == "LISTAPRECO")    BrireZa.Sistema.ListaPreco.GetListaPreco(COD_EMP, _cod_vend, COD_FIL, pda.HAB_PRONTA_ENTREGA, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML, "ListaPreco");
                if (_DATASETXML == "LISTAPRECOS")   BrireZa.Sistema.ListaPreco.GetListaPreco(COD_EMP, _cod_vend, COD_FIL, pda.HAB_PRONTA_ENTREGA, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML, "ListaPrecos");

                // The two quantity-price names share one writer and differ only in the last
                // string: "ListaPrecoItem_Qtd" with an underscore, and "ListaPrecoItemQtd" without
                // one.
                if (_DATASETXML == "LISTAPRECOITEM_QTD") BrireZa.Sistema.ListaPreco.GetListaPrecoItemQtd(COD_EMP, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML, "ListaPrecoItem_Qtd");
                if (_DATASETXML == "LISTAPRECOITEMQTD") BrireZa.Sistema.ListaPreco.GetListaPrecoItemQtd(COD_EMP, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML, "ListaPrecoItemQtd");
                
                // MARCAS uses the effective seller and PDA.
                if (_DATASETXML == "MARCAS")                                                        BrireZa.Sistema.Produtos.GetMarcasProdutos(COD_EMP, _cod_vend, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                
                // META and METAS share GetMetas, with "Meta" or "Metas" as the last argument.
                if (_DATASETXML == "META")                                                          BrireZa.Sistema.MetasComerciais.GetMetas(COD_EMP, _cod_vend, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML, "Meta");
                if (_DATASETXML == "METAS")                                                         BrireZa.Sistema.MetasComerciais.GetMetas(COD_EMP, _cod_vend, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML, "Metas");

                // All seven MIX_ branches pass ID_PDA and the effective seller code. MIX_PRODUTOS
                // below takes its arguments in a different order, starting with the job ID.
                if (_DATASETXML == "MIX_ATIV")                                                      BrireZa.Sistema.Clientes.GetMixAtividade(COD_EMP, _cod_vend, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "MIX_ATIV_ITENS")                                                BrireZa.Sistema.Clientes.GetMixAtividadeItens(COD_EMP, _cod_vend, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "MIX_CLI")                                                       BrireZa.Sistema.Clientes.GetMixClientes(COD_EMP, _cod_vend, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "MIX_CLI_ITENS")                                                 BrireZa.Sistema.Clientes.GetMixClientesItens(COD_EMP, _cod_vend, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "MIX_LIVREPROM")                                                 BrireZa.Sistema.Produtos.GetMixLivrePromocional(COD_EMP, _cod_vend, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "MIX_LIVREPROM_ITENS")                                           BrireZa.Sistema.Produtos.GetMixLivrePromocionalItens(COD_EMP, _cod_vend, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                // The argument order differs from the neighbouring calls: job, company, PDA,
                // seller, writer, dataset ID.
                if (_DATASETXML == "MIX_PRODUTOS")                                                  BrireZa.Sistema.Produtos.GetMixProdutos(_IDJOB, COD_EMP, ID_PDA, _cod_vend, arqXML, _ID_DATASETXML);

                // MOTNVENDA has a matching special case in AtribuiDataSet, where each of its rows
                // is written as a MotivoNVenda element.
                if (_DATASETXML == "MOTNVENDA")                                                     BrireZa.Sistema.MotivoNVenda.GetMotNVenda(_pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                // Invoice data requires timestamp mode, so _dtDataStampFile here is always the
                // value derived from the file name. The company argument is the literal 1, not
                // COD_EMP, and the PDA is ID_PDA.
                if (_DATASETXML == "NOTAFISCAL" && _ADIC_HORARIO_NOME_ARQUIVO == "S")               BrireZa.Sistema.NotafiscalPedido.GetNFPedido(1, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML, _dtDataStampFile);
                // Order history passes the PDA record's QTDPEDFAT and TIPO_HISTORICO_VENDAS
                // together with the effective seller and PDA.
                if (_DATASETXML == "PEDVENDA")                                                      BrireZa.Sistema.Pedidos.GetPedidos(COD_EMP, _cod_vend, pda.QTDPEDFAT, pda.TIPO_HISTORICO_VENDAS, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);

                // Both profile datasets use ID_PDA, with no gate.
                if (_DATASETXML == "PERFIL_INTERNO")                                                BrireZa.Sistema.PDAsConfig.GetPerfilInterno(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "PERFIL_PEDIDO")                                                 BrireZa.Sistema.PDAsConfig.GetPerfilPedido(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);

                // POSICFINANC, PRAZOS, PRECLIENTES and PRECODIF use the effective PDA. The last
                // three pass no company code. AtribuiDataSet writes each PRECLIENTES row as a
                // PreCliente element.
                if (_DATASETXML == "POSICFINANC")                                                   BrireZa.Sistema.Clientes.GetPosicFinanc(COD_EMP, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "PRAZOS")                                                        BrireZa.Sistema.Prazos.GetPrazos(_pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "PRECLIENTES")                                                   BrireZa.Sistema.Clientes.GetPreClientes(_pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "PRECODIF")                                                      BrireZa.Sistema.Clientes.GetPrecoDif(_pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);

                // PROD_FORN takes the job ID first, like MIX_PRODUTOS, and uses ID_PDA.
                if (_DATASETXML == "PROD_FORN")                                                     BrireZa.Sistema.Produtos.GetProdForn(_IDJOB, COD_EMP, ID_PDA, _cod_vend, arqXML, _ID_DATASETXML);
                // PRODUTOS passes ABREV_PROD before HAB_PRONTA_ENTREGA, the reverse of the order
                // in the ESTOQUES call above. It has no gate.
                if (_DATASETXML == "PRODUTOS")                                                      BrireZa.Sistema.Produtos.GetProdutos(COD_EMP, _cod_vend, pda.PROD_VINCLSTPRECO, COD_FIL, pdaConfig.ABREV_PROD, pda.HAB_PRONTA_ENTREGA, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "PRONTA_ENTREGA")                                                BrireZa.Sistema.ProntaEntrega.GetProntaEntrega(COD_EMP, _cod_vend, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);

                // Both PV_ order-status datasets follow ID_PDA.
                if (_DATASETXML == "PV_PEDIDO_STATUS_PED")                                          BrireZa.Sistema.PV_Pedido_Status.GetStatusPedido(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "PV_PEDIDO_STATUS_ITEM")                                         BrireZa.Sistema.PV_Pedido_Status.GetStatusPedItem(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);

                // Draft orders and their items run only in timestamp mode and receive the derived
                // time, like NOTAFISCAL. Unlike NOTAFISCAL, they pass COD_EMP and the effective
                // PDA.
                if (_DATASETXML == "RASCUNHOPED" && _ADIC_HORARIO_NOME_ARQUIVO == "S")              BrireZa.Sistema.Pedidos.GetRascunhoPed(COD_EMP, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML, _dtDataStampFile);
                if (_DATASETXML == "RASCUNHOPEDITEM" && _ADIC_HORARIO_NOME_ARQUIVO == "S")          BrireZa.Sistema.Pedidos.GetRascunhoPedItem(COD_EMP, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML, _dtDataStampFile);

                // REGRAS_VLR_KG has no gate. REGRASCOTACAO on the next line needs the SAP flag.
                if (_DATASETXML == "REGRAS_VLR_KG")                                                 BrireZa.Sistema.Pedidos.GetRegrasVlrKG(_pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                
                if (_DATASETXML == "REGRASCOTACAO"  && BrireZa.Sistema.PDAsConfig.IntegracaoSAP(1))     BrireZa.Sistema.Pedidos.GetRegrasCotacao(_pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);

                // RELATORIOS uses only ID_PDA.
                if (_DATASETXML == "RELATORIOS")                                                    BrireZa.Sistema.Relatorios.GetRelatorios(ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                
                // RETORNOPEDIDO needs the SAP flag and takes the effective seller and PDA.
                if (_DATASETXML == "RETORNOPEDIDO" && BrireZa.Sistema.PDAsConfig.IntegracaoSAP(1))  BrireZa.Sistema.Pedidos.GetRetornoPedido(COD_EMP, _cod_vend, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                // ROTEIROVISITAS, and VERBACOMERCIAL further down, pass the raw COD_VEND parameter
                // and ID_PDA. PREPOSTO "S" does not switch them to the superior's seller code.
                if (_DATASETXML == "ROTEIROVISITAS")                                                BrireZa.Sistema.RoteiroVisitas.GetRoteiroVisitas(COD_EMP, COD_VEND, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);

                // SEGMENTOS and SEGMENTOSDISTRIB pass the two HAB flags, like the DATASETXML
                // writers.
                if (_DATASETXML == "SEGMENTOS")                                                     BrireZa.Sistema.Configuracoes.GetSegmentos(ID_PDA, _IDJOB, arqXML, _ID_DATASETXML, _HAB_PDADROID, _HAB_SUPERDROID);
                if (_DATASETXML == "SEGMENTOSDISTRIB")                                              BrireZa.Sistema.Configuracoes.GetSegmentosDistrib(ID_PDA, _IDJOB, arqXML, _ID_DATASETXML, _HAB_PDADROID, _HAB_SUPERDROID);
                // SEQIMPOSTOS needs the SAP flag. SERVAGREG and SERVAGREGPROD pass the effective
                // PDA ahead of the job and the company.
                if (_DATASETXML == "SEQIMPOSTOS"    && BrireZa.Sistema.PDAsConfig.IntegracaoSAP(1))         BrireZa.Sistema.Impostos.GetSeqImpostos(_pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);                
                if (_DATASETXML == "SERVAGREG")                                                     BrireZa.Sistema.Produtos.GetServicosAgregados(_pda_gerente, _IDJOB, COD_EMP, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SERVAGREGPROD")                                                 BrireZa.Sistema.Produtos.GetServicosAgregadosProduto(_pda_gerente, _IDJOB, COD_EMP, arqXML, _ID_DATASETXML);
                // SINC_AUTO and both STATUS_ order datasets follow ID_PDA.
                if (_DATASETXML == "SINC_AUTO")                                                     BrireZa.Sistema.SincAuto.GetSincAuto(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "STATUS_PED_ITEM")                                               BrireZa.Sistema.PedidoStatus.GetStatusPedItem(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "STATUS_PEDIDO")                                                 BrireZa.Sistema.PedidoStatus.GetStatusPedido(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                // STATUSCLI uses the effective seller. STATUSPROD needs the SAP flag.
                if (_DATASETXML == "STATUSCLI")                                                     BrireZa.Sistema.Clientes.GetStatusCli(COD_EMP, _cod_vend, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "STATUSPROD"     && BrireZa.Sistema.PDAsConfig.IntegracaoSAP(1))         BrireZa.Sistema.Produtos.GetStatusProd(_pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                // TIPOSMOVTO, TPMOVTOVBCOM and VB_ONLINECMPCTAS use the effective PDA. The last
                // two also take the effective seller.
                if (_DATASETXML == "TIPOSMOVTO")                                                    BrireZa.Sistema.TipoMovimento.GetTipoMovimento(COD_EMP, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "TPMOVTOVBCOM")                                                  BrireZa.Sistema.VerbaComercial.GetTipoMovtoVerbaComercial(COD_EMP, _cod_vend, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "VB_ONLINECMPCTAS")                                              BrireZa.Sistema.VerbaComercial.GetVbOnlineCmpCtas(COD_EMP, _cod_vend, _pda_gerente, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "VERBACOMERCIAL")                                                BrireZa.Sistema.VerbaComercial.GetVerbaComercial(COD_EMP, COD_VEND, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);

                // Every SUPD_ dataset requires the PDA record's HAB_SUPERVISOR to be exactly "S",
                // and each passes ID_PDA, never the superior's PDA. With the flag off, these names
                // are skipped without a log entry.
                if (_DATASETXML == "SUPD_CIDADE" && pda.HAB_SUPERVISOR == "S")                                  BrireZa.Sistema.Supervisor.GetSuperCidade(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_CLIENTES" && pda.HAB_SUPERVISOR == "S")                                BrireZa.Sistema.Supervisor.GetSuperClientes(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_CONFIG" && pda.HAB_SUPERVISOR == "S")                                  BrireZa.Sistema.Supervisor.GetSuperConfig(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_FILIAIS" && pda.HAB_SUPERVISOR == "S")                                 BrireZa.Sistema.Supervisor.GetSuperFiliais(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_FORNECEDOR" && pda.HAB_SUPERVISOR == "S")                              BrireZa.Sistema.Supervisor.GetSuperFornecedor(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_LINHAS" && pda.HAB_SUPERVISOR == "S")                                  BrireZa.Sistema.Supervisor.GetSuperLinhas(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_META" && pda.HAB_SUPERVISOR == "S")                                    BrireZa.Sistema.Supervisor.GetSuperMeta(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_METAPRODUTO" && pda.HAB_SUPERVISOR == "S")                             BrireZa.Sistema.Supervisor.GetSuperMetaProduto(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_MIX_IDEAL" && pda.HAB_SUPERVISOR == "S")                               BrireZa.Sistema.Supervisor.GetSuperMixIdeal(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_PD_CARTEIRA" && pda.HAB_SUPERVISOR == "S")                             BrireZa.Sistema.Supervisor.GetSuperPDCarteira(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_PERIODOS" && pda.HAB_SUPERVISOR == "S")                                BrireZa.Sistema.Supervisor.GetSuperPeriodos(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_PLANILHAS" && pda.HAB_SUPERVISOR == "S")                               BrireZa.Sistema.Supervisor.GetSuperPlanilhas(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_PLAN_DATASET" && pda.HAB_SUPERVISOR == "S")                            BrireZa.Sistema.Supervisor.GetSuperPlanDatasets(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_PLAN_DATASET_CAMPOS" && pda.HAB_SUPERVISOR == "S")                     BrireZa.Sistema.Supervisor.GetSuperPlanDatasetsCampos(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_PRODUTOS" && pda.HAB_SUPERVISOR == "S")                                BrireZa.Sistema.Supervisor.GetSuperProdutos(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_RKG_CIDADEDEV" && pda.HAB_SUPERVISOR == "S")                           BrireZa.Sistema.Supervisor.GetSuperRKGCidadeDEV(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_RKG_CIDADEDEV_CLI" && pda.HAB_SUPERVISOR == "S")                       BrireZa.Sistema.Supervisor.GetSuperRKGCidadeDEVCli(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_RKG_CIDADEDEV_FORN" && pda.HAB_SUPERVISOR == "S")                      BrireZa.Sistema.Supervisor.GetSuperRKGCidadeDEVForn(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_RKG_CIDADEDEV_PROD" && pda.HAB_SUPERVISOR == "S")                      BrireZa.Sistema.Supervisor.GetSuperRKGCidadeDEVProd(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_RKG_CIDADEVDA" && pda.HAB_SUPERVISOR == "S")                           BrireZa.Sistema.Supervisor.GetSuperRKGCidadeVDA(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_RKG_CIDADEVDA_CLI" && pda.HAB_SUPERVISOR == "S")                       BrireZa.Sistema.Supervisor.GetSuperRKGCidadeVDACli(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_RKG_CIDADEVDA_FORN" && pda.HAB_SUPERVISOR == "S")                      BrireZa.Sistema.Supervisor.GetSuperRKGCidadeVDAForn(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_RKG_CIDADEVDA_PROD" && pda.HAB_SUPERVISOR == "S")                      BrireZa.Sistema.Supervisor.GetSuperRKGCidadeVDAProd(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_RKG_CLIENTEDEV_FORN" && pda.HAB_SUPERVISOR == "S")                     BrireZa.Sistema.Supervisor.GetSuperRKGClienteDEVForn(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_RKG_CLIENTESDEV" && pda.HAB_SUPERVISOR == "S")                         BrireZa.Sistema.Supervisor.GetSuperRKGClientesDEV(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_RKG_CLIENTESVDA" && pda.HAB_SUPERVISOR == "S")                         BrireZa.Sistema.Supervisor.GetSuperRKGClientesVDA(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_RKG_CLIENTEVDA_FORN" && pda.HAB_SUPERVISOR == "S")                     BrireZa.Sistema.Supervisor.GetSuperRKGClienteVDAForn(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_RKG_FORNDEV" && pda.HAB_SUPERVISOR == "S")                             BrireZa.Sistema.Supervisor.GetSuperRKGFornDEV(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_RKG_FORNVDA" && pda.HAB_SUPERVISOR == "S")                             BrireZa.Sistema.Supervisor.GetSuperRKGFornVDA(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_RKG_PRODUTOCOR" && pda.HAB_SUPERVISOR == "S")                          BrireZa.Sistema.Supervisor.GetSuperRKGProdutoCOR(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_RKG_PRODUTOCOR_CLI" && pda.HAB_SUPERVISOR == "S")                      BrireZa.Sistema.Supervisor.GetSuperRKGProdCORCli(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_RKG_PRODUTODEV" && pda.HAB_SUPERVISOR == "S")                          BrireZa.Sistema.Supervisor.GetSuperRKGProdutoDEV(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_RKG_PRODUTODEV_CLI" && pda.HAB_SUPERVISOR == "S")                      BrireZa.Sistema.Supervisor.GetSuperRKGProdDEVCli(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_RKG_PRODUTOVDA" && pda.HAB_SUPERVISOR == "S")                          BrireZa.Sistema.Supervisor.GetSuperRKGProdutoVDA(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_RKG_PRODUTOVDA_CLI" && pda.HAB_SUPERVISOR == "S")                      BrireZa.Sistema.Supervisor.GetSuperRKGProdVDACli(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_STATUS_PED" && pda.HAB_SUPERVISOR == "S")                              BrireZa.Sistema.Supervisor.GetSuperStatusPed(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_STATUS_PED_ITEM" && pda.HAB_SUPERVISOR == "S")                         BrireZa.Sistema.Supervisor.GetSuperStatusPedItem(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_VENDRCA" && pda.HAB_SUPERVISOR == "S")                                 BrireZa.Sistema.Supervisor.GetSuperVendRCA(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                if (_DATASETXML == "SUPD_VERBA" && pda.HAB_SUPERVISOR == "S")                                   BrireZa.Sistema.Supervisor.GetSuperVerba(COD_EMP, ID_PDA, _IDJOB, arqXML, _ID_DATASETXML);
                }
                catch (Exception err)
                {
                    // Logs the failure with the dataset name and the exception message. The loop
                    // then continues with the next row, so one broken dataset does not stop the
                    // export.
                    Servico.JobLog jobLog = new Servico.JobLog();
                    jobLog.ID_JOB = _IDJOB;
                    // Reads the name from the row again. If the DATASETXML column itself is
                    // missing, this indexer throws inside the catch, and that exception leaves
                    // GetFileXML.
                    jobLog.TEXTO_LOG = "Segmento: Erro ao criar arquivo xml " + LinhaSeg["DATASETXML"].ToString() + ": " + err.Message.ToString();
                    jobLog.TEMPO_DURACAO = "0";
                    jobLog.ID_PDA = null;
                    jobLog.TIPO = "E";
                    // An exception from Inserir is not caught either, and it stops the remaining
                    // datasets.
                    jobLog.Inserir();
                }
            }
        }

        /// <summary>
        /// Carrega os dados na tag para ser gravado o XML.
        /// </summary> 
        public static void AtribuiDataSet(string nomeTag, DataSet dts, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            // Only the first table is written. With no tables, nothing is emitted, not even the
            // wrapper. A table with zero rows still gets an empty wrapper, except for tag CONFIG,
            // whose remap below reads row 0 and throws first.
            if (dts.Tables.Count > 0)
            {
                // Any exception is rethrown below as a new Exception with the same message.
                // Elements already written to arqXML stay as they are, including any start
                // elements that were left open.
                try
                {
                    // The named table is replaced at once by a copy of the source table, so the
                    // copy keeps the source's own table name. The XML element names come from
                    // nomeTag, not from the table.
                    DataTable dtbTemp = new DataTable(nomeTag);
                    // Working on a copy lets the CONFIG remap below change values without touching
                    // the caller's DataSet.
                    dtbTemp = dts.Tables[0].Copy();

                    // CONFIG is matched without regard to case through ToUpper, unlike the exact
                    // matches in GetFileXML. "Config" and "CONFIG" both take this path.
                    if (nomeTag.ToUpper() == "CONFIG")
                    {
                        // Remaps the first row's TIPO_PESQ_CLIENTE. "3" becomes 1, "4" becomes 0,
                        // and every other value becomes 2, including "1" and DBNull. Only row 0
                        // changes. A CONFIG table with no rows, or without that column, throws
                        // here.
                        if (dtbTemp.Rows[0]["TIPO_PESQ_CLIENTE"].ToString() == "3")
                            dtbTemp.Rows[0]["TIPO_PESQ_CLIENTE"] = 1;
                        else if (dtbTemp.Rows[0]["TIPO_PESQ_CLIENTE"].ToString() == "4")
                            dtbTemp.Rows[0]["TIPO_PESQ_CLIENTE"] = 0;
                        else
                            dtbTemp.Rows[0]["TIPO_PESQ_CLIENTE"] = 2;


                    }

                    // With the SAP flag on, the wrapper name is upper-cased: tag "MotNVenda" gives
                    // DataSetMOTNVENDA. With the flag off, the caller's casing is kept and the
                    // wrapper is DataSetMotNVenda.
                    if (BrireZa.Sistema.PDAsConfig.IntegracaoSAP(1))
                    {
                        arqXML.WriteStartElement("DataSet" + nomeTag.ToUpper());
                    }
                    else
                    {
                        arqXML.WriteStartElement("DataSet" + nomeTag);
                    }
                        
                    // Field mapping for the dataset. Each row pairs a source column (NOME) with an
                    // output element name (FIELD_NAME) and a TIPO that selects the formatting.
                    DataSet dtsCampos = new DataSet();
                    
                    using (CAD_MSSQL.Conexao conn = new CAD_MSSQL.Conexao())
                    {
                        //Seleciona a ordem das tags que serão utilizadas para a geração XML.
                        CAD_MSSQL.Comando cmdSegmentoCampo = new CAD_MSSQL.Comando(conn, "PRC_AFVC_GETDATASETXML_CAMPOS");
                        // ID_DATASETXML selects the mapping. An ID with no mapping rows leaves
                        // every column unmatched, so each row element is written with no children.
                        cmdSegmentoCampo.AddParametro("@PID_DATASETXML", ID_DATASETXML);
                        dtsCampos = (DataSet)cmdSegmentoCampo.ExecutaStoredProc(CSB.ReturnType.DATASET);
                    }
                    // Picks the layout. The condition is false only when GetIDAutenticacaoCli(1)
                    // equals the fixed literal and the tag is EMBALAGEMPRODUTO, in any case. Every
                    // other combination uses the mapped layout. Tag PRODUTOS always takes the
                    // mapped path. Tag EMBALAGEMPRODUTO takes it too, unless the authentication
                    // value matches.
                    if ((nomeTag.ToUpper() != "EMBALAGEMPRODUTO" && BrireZa.Sistema.PDAsConfig.GetIDAutenticacaoCli(1) == "01239027") || BrireZa.Sistema.PDAsConfig.GetIDAutenticacaoCli(1) != "01239027")
                    {
                        // Writes one element per source row, in table order. The CONFIG remap has
                        // already been applied to row 0.
                        foreach (System.Data.DataRow Linha in dtbTemp.Rows)
                        {
                            // Two tag names get a different row element: MOTNVENDA rows are
                            // written as MotivoNVenda and PRECLIENTES rows as PreCliente. The
                            // wrapper still uses the original tag name. Every other tag uses
                            // nomeTag with the caller's casing.
                            if (nomeTag.ToUpper() == "MOTNVENDA")
                            {
                                arqXML.WriteStartElement("MotivoNVenda");
                            }
                            else if (nomeTag.ToUpper() == "PRECLIENTES")
                            {
                                arqXML.WriteStartElement("PreCliente");
                            }
                            else
                                arqXML.WriteStartElement(nomeTag);

                            // i pairs each value from ItemArray with its column name by position.
                            // It must advance exactly once per item, which the increment at the
                            // end of the loop body does.
                            int i = 0;
                            // Every column of the row is visited, mapped or not. Only the mapping
                            // decides which columns produce elements.
                            foreach (var Item in Linha.ItemArray)
                            {
                                // The column name is the lookup key into the mapping and must
                                // equal NOME exactly.
                                string tagCampo = dtbTemp.Columns[i].ToString();

                                UTF8Encoding encoder = new UTF8Encoding();
                                // Removes NUL characters and trims spaces before any formatting.
                                // DBNull converts to an empty string, so a null cell takes the
                                // empty-value branch of its TIPO. The UTF-8 encode and decode give
                                // back the same text for well-formed strings.
                                Byte[] rawBytes = Encoding.UTF8.GetBytes(Item.ToString().Replace("\0", "").Trim());
                                // _campo is the cleaned text that every TIPO branch below tests
                                // and writes. A cell of only spaces ends up empty here.
                                string _campo = Encoding.UTF8.GetString(rawBytes);                     

                                // The column name is inserted into a DataTable filter expression,
                                // so it must not contain a single quote. When nothing matches, the
                                // column is left out of the XML. Several mapping rows with the
                                // same NOME write the value once per row, each under its own
                                // FIELD_NAME.
                                foreach (System.Data.DataRow CampoRow in dtsCampos.Tables[0].Select("NOME='" + tagCampo + "'"))
                                {
                                    // Reassigning tagCampo does not affect the filter, which was
                                    // evaluated once before this loop started.
                                    tagCampo = CampoRow["FIELD_NAME"].ToString();

                                    // A mapping row with an empty FIELD_NAME keeps its column out
                                    // of the output, even though NOME matched.
                                    if (tagCampo != "")
                                    {
                                        // TIPO is compared as text. An unknown or empty TIPO falls
                                        // to default, which behaves like types 2 and 5.
                                        switch (CampoRow["TIPO"].ToString())
                                        {
                                            // Type 1 writes the text. An empty value stays an
                                            // empty element, <tag></tag>, rather than "0".
                                            case "1":
                                                if (_campo.ToString().Length > 0)
                                                    arqXML.WriteElementString(tagCampo, _campo.ToString().Trim());
                                                else
                                                    arqXML.WriteElementString(tagCampo, ""); break;
                                            // Type 2 writes the text, or "0" when empty. The value
                                            // is not parsed, so any text passes through.
                                            case "2":
                                                if (_campo.ToString().Length > 0)
                                                    arqXML.WriteElementString(tagCampo, _campo.ToString().Trim());
                                                else
                                                    arqXML.WriteElementString(tagCampo, "0"); break;
                                            // Types 3 and 6 format a number with three decimals in
                                            // pt-BR style and drop the thousands dots.
                                            // double.Parse reads the cell with the thread's
                                            // current culture. A value it cannot parse throws and
                                            // aborts the whole table through the outer catch.
                                            case "3":
                                                if (_campo.ToString().Length > 0)
                                                {
                                                    System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                    // Worked example: 1234.5 formats as "1.234,500" with
                                                    // n3, then becomes "1234,500" after the dots are
                                                    // removed. -7 gives "-7,000". 3.14159 rounds to
                                                    // "3,142".
                                                    arqXML.WriteElementString(tagCampo, double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                                }
                                                else
                                                {
                                                    // An empty number is written as "0,00", with two
                                                    // decimals, whereas a cell holding zero gives
                                                    // "0,000".
                                                    _campo = "0,00";
                                                    arqXML.WriteElementString(tagCampo, _campo);
                                                }

                                                break;
                                            // Type 4 writes a date as yyyy-MM-dd. An empty value
                                            // becomes "1999-01-01". The time of day is dropped,
                                            // and a value that DateTime.Parse cannot read throws,
                                            // as the numeric types do.
                                            case "4":
                                                if (_campo.ToString().Length > 0)
                                                    arqXML.WriteElementString(tagCampo, DateTime.Parse(_campo.ToString()).ToString("yyyy-MM-dd"));
                                                else
                                                    arqXML.WriteElementString(tagCampo, DateTime.Parse("1999-01-01").ToString("yyyy-MM-dd")); break;
                                            // Type 5 behaves exactly like type 2: trimmed text, or
                                            // "0" when empty.
                                            case "5":
                                                if (_campo.ToString().Length > 0)
                                                    arqXML.WriteElementString(tagCampo, _campo.ToString().Trim());
                                                else
                                                    arqXML.WriteElementString(tagCampo, "0"); break;
                                            // Type 6 repeats the type 3 formatting step for step,
                                            // for example 0.25 becomes "0,250".
                                            case "6":
                                                if (_campo.ToString().Length > 0)
                                                {
                                                    System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                    arqXML.WriteElementString(tagCampo, double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                                }
                                                else
                                                {
                                                    _campo = "0,00";
                                                    arqXML.WriteElementString(tagCampo, _campo);
                                                }
                                                break;
                                            // Unknown types get the type 2 treatment: the text, or
                                            // "0" when empty.
                                            default:
                                                if (_campo.ToString().Length > 0)
                                                    arqXML.WriteElementString(tagCampo, _campo.ToString().Trim());
                                                else
                                                    arqXML.WriteElementString(tagCampo, "0"); break;
                                        }
                                    }
                                }
                                // Advances even for columns with no mapping, which keeps the index
                                // aligned with Columns.
                                i++;
                            }
                            // Closes the row element opened at the start of this row.
                            arqXML.WriteEndElement();
                        }
                        // Closes the DataSet wrapper opened before the layout choice.
                        arqXML.WriteEndElement();
                    }
                    else
                    {
                        // Fixed layout. Columns are read by position, and the mapping loaded above
                        // is not consulted.
                        foreach (System.Data.DataRow Linha in dtbTemp.Rows)
                        {                            
                            // The row element uses nomeTag as given, with no MotivoNVenda-style
                            // renaming.
                            arqXML.WriteStartElement(nomeTag);

                            int i = 0;
                            foreach (var Item in Linha.ItemArray)
                            {                             
                                UTF8Encoding encoder = new UTF8Encoding();
                                // Same clean-up as the mapped path: NUL characters removed and the
                                // value trimmed before the empty test.
                                Byte[] rawBytes = Encoding.UTF8.GetBytes(Item.ToString().Replace("\0", "").Trim());
                                string _campo = Encoding.UTF8.GetString(rawBytes);
                                // Position 0 is written as COD_EMBALAGEM, 1 as
                                // COD_PROD_INTEGRACAO, 2 as COD_PROD. The first two stay empty
                                // when the value is empty, and COD_PROD gets "0". Position 3 and
                                // every position after 4 produce no element.
                                if (i == 0)
                                {
                                    if (_campo.ToString().Length > 0)
                                        arqXML.WriteElementString("COD_EMBALAGEM", _campo.ToString().Trim());
                                    else
                                        arqXML.WriteElementString("COD_EMBALAGEM", ""); 


                                }else if(i == 1)
                                {
                                    if (_campo.ToString().Length > 0)
                                        arqXML.WriteElementString("COD_PROD_INTEGRACAO", _campo.ToString().Trim());
                                    else
                                        arqXML.WriteElementString("COD_PROD_INTEGRACAO", ""); 

                                }else if(i == 2)
                                {
                                    if (_campo.ToString().Length > 0)
                                        arqXML.WriteElementString("COD_PROD", _campo.ToString().Trim());
                                    else
                                        arqXML.WriteElementString("COD_PROD", "0");
                                }
                                else if (i == 4)
                                {
                                    // Position 4 becomes QTD_EMBALAGEM. Unlike the mapped layout,
                                    // the thousands dots are kept, so 1500 is written "1.500,000".
                                    // double.Parse still uses the current culture.
                                    if (_campo.ToString().Length > 0)
                                    {
                                        System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                        arqXML.WriteElementString("QTD_EMBALAGEM", double.Parse(_campo.ToString()).ToString("n3", _cultura));
                                    }
                                    else
                                    {
                                        // An empty quantity becomes "0,00".
                                        _campo = "0,00";
                                        arqXML.WriteElementString("QTD_EMBALAGEM", _campo);
                                    }
                                }
                                i++;
                            }
                            arqXML.WriteEndElement();
                        }
                        // Closes the wrapper. Both layouts end with the same two-level structure:
                        // the DataSet wrapper, then one element per row.
                        arqXML.WriteEndElement();
                    }
                }
                catch (Exception error)
                {
                    // Only the message survives. The original exception type and stack trace are
                    // not carried into the new exception.
                    throw new Exception(error.Message);
                }
            }
        }

        /// <summary>
        /// Carrega os dados na tag para ser gravado o XML (versão para Pedidos e Itens).
        /// </summary> 
        public static void AtribuiDataSet(string nomeTag, string nomeTagItens, DataSet dtsPed, XmlTextWriter arqXMLPed, XmlTextWriter arqXMLPedItens, int ID_DATASETXML, int ID_DATASETXML_ITENS)
        {
            // Writes one table into two writers at once: order fields to arqXMLPed and item fields
            // to arqXMLPedItens, each with its own mapping ID. With no tables, neither writer
            // receives anything. With zero rows, each gets an empty wrapper.
            if (dtsPed.Tables.Count > 0)
            {
                try
                {
                    // As in the single-writer overload, the named table is replaced by a copy of
                    // the source table.
                    DataTable dtbTempPed = new DataTable(nomeTag);
                    dtbTempPed = dtsPed.Tables[0].Copy();
                    // Both wrapper names are always upper-cased here, with no SAP check. Tag
                    // "Pedido" gives DataSetPEDIDO in the order writer.
                    arqXMLPed.WriteStartElement("DataSet" + nomeTag.ToUpper());
                    arqXMLPedItens.WriteStartElement("DataSet" + nomeTagItens.ToUpper());

                    // For each source row, one order element goes to the order writer, followed by
                    // a series of item elements in the item writer.
                    foreach (System.Data.DataRow Linha in dtbTempPed.Rows)
                    {                        
                        // The row element keeps nomeTag's casing, while the wrapper above is
                        // upper-case.
                        arqXMLPed.WriteStartElement(nomeTag);
                        int i = 0;

                        // The order mapping is fetched inside the row loop, so the stored
                        // procedure runs once per row. A table of 100 rows makes 100 calls for the
                        // same ID_DATASETXML.
                        DataSet dtsCampos = new DataSet();

                        //Seleciona a ordem das tags que serão utilizadas para a geração XML.
                        using (CAD_MSSQL.Conexao conn = new CAD_MSSQL.Conexao())
                        {
                            CAD_MSSQL.Comando CmdSegmentoCampo = new CAD_MSSQL.Comando(conn, "PRC_AFVC_GETDATASETXML_CAMPOS");
                            CmdSegmentoCampo.AddParametro("@PID_DATASETXML", ID_DATASETXML);

                            dtsCampos = (DataSet)CmdSegmentoCampo.ExecutaStoredProc(CSB.ReturnType.DATASET);
                        }

                        // Walks the row's columns. Each pass writes at most one mapped order
                        // field, then a complete item element.
                        foreach (var Item in Linha.ItemArray)
                        {
                            // The column name is the filter key, under the same rules as the
                            // single-writer overload: NOME must match exactly, and the name must
                            // contain no single quotes.
                            string tagCampo = dtbTempPed.Columns[i].ToString();

                            UTF8Encoding encoder = new UTF8Encoding();
                            // Values are written raw, with no NUL removal, no Trim and no TIPO
                            // formatting. A DBNull cell becomes an empty element, and a number
                            // keeps its current-culture ToString form.
                            Byte[] rawBytes = Encoding.UTF8.GetBytes(Item.ToString());
                            string _campo = Encoding.UTF8.GetString(rawBytes); 

                            foreach (System.Data.DataRow CampoRow in dtsCampos.Tables[0].Select("NOME='" + tagCampo + "'"))
                            {
                                // An empty FIELD_NAME keeps the column out of the order element.
                                // Duplicate NOME rows write the value more than once.
                                tagCampo = CampoRow["FIELD_NAME"].ToString();
                                if (tagCampo != "")
                                    arqXMLPed.WriteElementString(tagCampo, _campo.ToString());
                            }
                            // Advanced before the item work, so i already points at the next
                            // column while the item element is written.
                            i++;

                            // This start element sits inside the per-column loop, so the item
                            // writer gets one item element for every column of the row. A row with
                            // 6 columns produces 6 item elements. Each holds the same row's values
                            // under the item mapping.
                            arqXMLPedItens.WriteStartElement(nomeTagItens);

                            // j restarts at 0 for each item element and walks all columns of the
                            // same row again.
                            int j = 0;

                            //Seleciona a ordem das tags que serão utilizadas para a geração XML.
                            DataSet dtsCamposItens = new DataSet();

                            // The item mapping is fetched once per column of every row. 100 rows
                            // of 6 columns make 600 calls with ID_DATASETXML_ITENS.
                            using (CAD_MSSQL.Conexao conn = new CAD_MSSQL.Conexao())
                            {
                                CAD_MSSQL.Comando CmdSegmentoCampoItens = new CAD_MSSQL.Comando(conn, "PRC_AFVC_GETDATASETXML_CAMPOS");
                                CmdSegmentoCampoItens.AddParametro("@PID_DATASETXML", ID_DATASETXML_ITENS);

                                dtsCamposItens = (DataSet)CmdSegmentoCampoItens.ExecutaStoredProc(CSB.ReturnType.DATASET);
                            }

                            // The inner loop reads the same DataRow as the outer one. Items do not
                            // come from a separate table.
                            foreach (var ItemItens in Linha.ItemArray)
                            {
                                string tagCampoItens = dtbTempPed.Columns[j].ToString();

                                UTF8Encoding encoderItens = new UTF8Encoding();
                                Byte[] rawBytesItens = Encoding.UTF8.GetBytes(ItemItens.ToString());
                                string _campoItens = Encoding.UTF8.GetString(rawBytesItens); 

                                // Item columns are matched by NOME in the item mapping. Columns
                                // without a match are left out, and an empty FIELD_NAME suppresses
                                // them too.
                                foreach (System.Data.DataRow CampoItensRow in dtsCamposItens.Tables[0].Select("NOME='" + tagCampoItens + "'"))
                                {
                                    tagCampoItens = CampoItensRow["FIELD_NAME"].ToString();
                                    if (tagCampoItens != "")
                                        arqXMLPedItens.WriteElementString(tagCampoItens, _campoItens.ToString());
                                }
                                j++;
                            }
                            // Closes one item element. The order element stays open until every
                            // column has been processed.
                            arqXMLPedItens.WriteEndElement();
                        }
                        // Closes the order element for this row.
                        arqXMLPed.WriteEndElement();
                    }
                    // Closes the order and item wrappers opened before the row loop.
                    arqXMLPed.WriteEndElement();
                    arqXMLPedItens.WriteEndElement();
                }
                catch (Exception error)
                {
                    // Rethrows with only the message, as the single-writer overload does.
                    throw new Exception(error.Message);
                }
            }
        }

        /// <summary>
        /// Método para carregar os dados na tag para ser gravado o XML para os relatórios da área do Supervisor.
        /// </summary> 
        public static void AtribuiDataSetSuper(string nomeTag, DataSet dts, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            // Holds the name of the last SUPD_CONFIG field attempted, and is put in front of the
            // error message if the outer catch fires. No other layout changes it, so their errors
            // carry an empty prefix followed by a space.
            string _nomeCampo = "";
            // Only the first table counts. If there are no tables, or the first table has no rows,
            // nothing is written, not even the wrapper.
            if (dts.Tables.Count > 0)
            {
                try
                {
                    if (dts.Tables[0].Rows.Count > 0)
                    {
                        DataTable dtbTemp = new DataTable(nomeTag);
                        // Copy of the first table. Values are read by column position, so each
                        // layout below depends on the column order of the source query, not on
                        // column names.
                        dtbTemp = dts.Tables[0].Copy();

                        #region PREENCHE TAG CONFIG CUSTOM
                        // Each layout is its own if on the upper-cased tag, so "supd_config"
                        // matches as well. A tag that matches none of the fifteen blocks writes
                        // nothing and raises no error.
                        if (nomeTag.ToUpper() == "SUPD_CONFIG")
                        {
                            // The wrapper and row elements both use the upper-cased tag:
                            // DataSetSUPD_CONFIG around SUPD_CONFIG rows.
                            arqXML.WriteStartElement("DataSet" + nomeTag.ToUpper());

                            foreach (System.Data.DataRow Linha in dtbTemp.Rows)
                            {
                               arqXML.WriteStartElement(nomeTag.ToUpper());

                                int i = 0;
                                // Columns map by position. Positions 0–7 and 16–24 are text left
                                // empty when empty. Positions 8–15 and 25–29 are text written as
                                // "0" when empty. Positions 30–33 are numbers, and 34–35 are
                                // dates. Positions from 36 on are ignored.
                                foreach (var Item in Linha.ItemArray)
                                {
                                    UTF8Encoding encoder = new UTF8Encoding();
                                    // NUL characters are removed and the value is trimmed, so a
                                    // cell of only spaces counts as empty and takes the default
                                    // for its position.
                                    Byte[] rawBytes = Encoding.UTF8.GetBytes(Item.ToString().Replace("\0", "").Trim());
                                    string _campo = Encoding.UTF8.GetString(rawBytes);

                                    // The per-column try has an empty catch. A value that fails to
                                    // parse, such as "abc" in a date column, leaves that one
                                    // element out, and the row continues with the next column.
                                    try
                                    {
                                        if (i == 0)
                                        {
                                            // _nomeCampo records the element about to be written,
                                            // here and in each position below.
                                            _nomeCampo = "SUP";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("SUP", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("SUP", ""); 
                                        }
                                        else if (i == 1)
                                        {
                                            _nomeCampo = "LG";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("LG", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("LG", ""); 
                                        }
                                        else if (i == 2)
                                        {
                                            _nomeCampo = "PW";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("PW", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("PW", ""); 
                                        }
                                        else if (i == 3)
                                        {
                                            _nomeCampo = "FLD";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("FLD", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("FLD", ""); 
                                        }
                                        else if (i == 4)
                                        {
                                            _nomeCampo = "ID";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("ID", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("ID", ""); 
                                        }
                                        else if (i == 5)
                                        {
                                            _nomeCampo = "UWS1";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("UWS1", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("UWS1", ""); 
                                        }
                                        else if (i == 6)
                                        {
                                            _nomeCampo = "UWS2";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("UWS2", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("UWS2", ""); 
                                        }
                                        else if (i == 7)
                                        {
                                            _nomeCampo = "UWS3";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("UWS3", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("UWS3", ""); 
                                        }
                                        else if (i == 8)
                                        {
                                            // From TKTMED through RKGPROLAST, positions 8 to 15,
                                            // an empty value is written as "0" instead of an empty
                                            // element.
                                            _nomeCampo = "TKTMED";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("TKTMED", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("TKTMED", "0"); 
                                        }
                                        else if (i == 9)
                                        {
                                            _nomeCampo = "VLRCMP";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("VLRCMP", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("VLRCMP", "0"); 
                                        }
                                        else if (i == 10)
                                        {
                                            _nomeCampo = "RKGCLI";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("RKGCLI", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("RKGCLI", "0"); 
                                        }

                                        else if (i == 11)
                                        {
                                            _nomeCampo = "RKGCLITOP";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("RKGCLITOP", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("RKGCLITOP", "0"); 
                                        }
                                        else if (i == 12)
                                        {
                                            _nomeCampo = "RKGCLILAST";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("RKGCLILAST", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("RKGCLILAST", "0"); 
                                        }
                                        else if (i == 13)
                                        {
                                            _nomeCampo = "RKGPRO";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("RKGPRO", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("RKGPRO", "0"); 
                                        }
                                        else if (i == 14)
                                        {
                                            _nomeCampo = "RKGPROTOP";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("RKGPROTOP", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("RKGPROTOP", "0"); 
                                        }
                                        else if (i == 15)
                                        {
                                            _nomeCampo = "RKGPROLAST";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("RKGPROLAST", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("RKGPROLAST", "0"); 
                                        }
                                        else if (i == 16)
                                        {
                                            // C01 to C09 keep an empty element for empty values.
                                            // C10 to C14 switch to "0".
                                            _nomeCampo = "C01";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("C01", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("C01", ""); 
                                        }
                                        else if (i == 17)
                                        {
                                            _nomeCampo = "C02";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("C02", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("C02", ""); 
                                        }
                                        else if (i == 18)
                                        {
                                            _nomeCampo = "C03";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("C03", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("C03", ""); 
                                        }
                                        else if (i == 19)
                                        {
                                            _nomeCampo = "C04";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("C04", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("C04", ""); 
                                        }
                                        else if (i == 20)
                                        {
                                            _nomeCampo = "C05";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("C05", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("C05", ""); 
                                        }
                                        else if (i == 21)
                                        {
                                            _nomeCampo = "C06";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("C06", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("C06", ""); 
                                        }
                                        else if (i == 22)
                                        {
                                            _nomeCampo = "C07";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("C07", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("C07", ""); 
                                        }
                                        else if (i == 23)
                                        {
                                            _nomeCampo = "C08";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("C08", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("C08", ""); 
                                        }
                                        else if (i == 24)
                                        {
                                            _nomeCampo = "C09";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("C09", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("C09", ""); 
                                        }
                                        else if (i == 25)
                                        {
                                            _nomeCampo = "C10";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("C10", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("C10", "0"); 
                                        }
                                        else if (i == 26)
                                        {
                                            _nomeCampo = "C11";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("C11", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("C11", "0"); 
                                        }
                                        else if (i == 27)
                                        {
                                            _nomeCampo = "C12";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("C12", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("C12", "0"); 
                                        }
                                        else if (i == 28)
                                        {
                                            _nomeCampo = "C13";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("C13", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("C13", "0"); 
                                        }
                                        else if (i == 29)
                                        {
                                            _nomeCampo = "C14";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("C14", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("C14", "0"); 
                                        }
                                        else if (i == 30)
                                        {
                                            // C15 to C18 are numeric. Unlike most numbers in this
                                            // method, the thousands dots are kept: 1234.5 is
                                            // written "1.234,500", and 0.5 "0,500".
                                            _nomeCampo = "C15";
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                // double.Parse uses the thread's current culture, so
                                                // the cell text must be in that culture's number
                                                // format. Otherwise the empty catch drops C15.
                                                arqXML.WriteElementString("C15", double.Parse(_campo.ToString()).ToString("n3", _cultura));
                                            }
                                            else
                                            {
                                                // Empty numbers become "0,00", with two decimals.
                                                _campo = "0,00";
                                                arqXML.WriteElementString("C15", _campo);
                                            }
                                        }
                                        else if (i == 31)
                                        {
                                            _nomeCampo = "C16";
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("C16", double.Parse(_campo.ToString()).ToString("n3", _cultura));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("C16", _campo);
                                            }
                                        }
                                        else if (i == 32)
                                        {
                                            _nomeCampo = "C17";
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("C17", double.Parse(_campo.ToString()).ToString("n3", _cultura));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("C17", _campo);
                                            }
                                        }
                                        else if (i == 33)
                                        {
                                            _nomeCampo = "C18";
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("C18", double.Parse(_campo.ToString()).ToString("n3", _cultura));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("C18", _campo);
                                            }
                                        }
                                        else if (i == 34)
                                        {
                                            // C19 and C20 are dates written as yyyy-MM-dd. An
                                            // empty value becomes "1999-01-01". An unparseable
                                            // value is dropped by the empty catch.
                                            _nomeCampo = "C19";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("C19", DateTime.Parse(_campo.ToString()).ToString("yyyy-MM-dd"));
                                            else
                                                arqXML.WriteElementString("C19", DateTime.Parse("1999-01-01").ToString("yyyy-MM-dd"));
                                        }
                                        else if (i == 35)
                                        {
                                            _nomeCampo = "C20";
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("C20", DateTime.Parse(_campo.ToString()).ToString("yyyy-MM-dd"));
                                            else
                                                arqXML.WriteElementString("C20", DateTime.Parse("1999-01-01").ToString("yyyy-MM-dd"));
                                        }
                                    }
                                    catch (Exception errFmt) { }
                                    // The index advances after the try, so a dropped element does
                                    // not shift the positions of later columns.
                                    i++;
                                }

                                // Closes one SUPD_CONFIG row element.
                                arqXML.WriteEndElement();
                            }
                            // Closes the DataSetSUPD_CONFIG wrapper after the last row.
                            arqXML.WriteEndElement();
                        }
                        #endregion

                        #region PREENCHE TAG VENDEDORES
                        // Seller summary layout. Position 0 is VDR ("0" if empty), 1 to 3 are text
                        // kept empty, and 4 to 41 are numbers. Positions 42 to 45 are codes copied
                        // as text with "0" for empty, and 46 is the date DG. Positions beyond 46
                        // are ignored.
                        if (nomeTag.ToUpper() == "SUPD_VENDRCA")
                        {
                            // The wrapper and row elements use the upper-cased tag, as in the
                            // SUPD_CONFIG block.
                            arqXML.WriteStartElement("DataSet" + nomeTag.ToUpper());

                            foreach (System.Data.DataRow Linha in dtbTemp.Rows)
                            {
                                arqXML.WriteStartElement(nomeTag.ToUpper());

                                int i = 0;
                                // Uses the same clean-up and per-column try as the SUPD_CONFIG
                                // layout. Only the element names and the formatting for each
                                // position differ.
                                foreach (var Item in Linha.ItemArray)
                                {
                                    UTF8Encoding encoder = new UTF8Encoding();
                                    Byte[] rawBytes = Encoding.UTF8.GetBytes(Item.ToString().Replace("\0", "").Trim());
                                    string _campo = Encoding.UTF8.GetString(rawBytes);

                                    try
                                    {
                                        // Unlike SUPD_CONFIG, this block and every block after it
                                        // leave _nomeCampo untouched.
                                        if (i == 0)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("VDR", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("VDR", "0"); 
                                        }
                                        else if (i == 1)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("NM", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("NM", ""); 
                                        }
                                        else if (i == 2)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("TEL", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("TEL", ""); 
                                        }
                                        else if (i == 3)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("ATV", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("ATV", ""); 
                                        }
                                        else if (i == 4)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                // Numbers in this layout drop the thousands dots:
                                                // 98765.4321 is written "98765,432", rounded to
                                                // three decimals.
                                                arqXML.WriteElementString("VMA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                // Empty numbers get "0,00", with two decimals, which
                                                // differs from the three decimals written for a real
                                                // zero, "0,000".
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VMA", _campo);
                                            }
                                        }
                                        else if (i == 5)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("DMA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("DMA", _campo);
                                            }
                                        }
                                        else if (i == 6)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("BMA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("BMA", _campo);
                                            }
                                        }
                                        else if (i == 7)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("CMA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("CMA", _campo);
                                            }
                                        }
                                        else if (i == 8)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("COMA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("COMA", _campo);
                                            }
                                        }
                                        else if (i == 9)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VMO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VMO", _campo);
                                            }
                                        }
                                        else if (i == 10)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("DMO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("DMO", _campo);
                                            }
                                        }
                                        else if (i == 11)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("BMO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("BMO", _campo);
                                            }
                                        }
                                        else if (i == 12)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("CMO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("CMO", _campo);
                                            }
                                        }
                                        else if (i == 13)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("COMO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("COMO", _campo);
                                            }
                                        }
                                        else if (i == 14)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VSA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VSA", _campo);
                                            }
                                        }
                                        else if (i == 15)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("DSA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("DSA", _campo);
                                            }
                                        }
                                        else if (i == 16)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("BSA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("BSA", _campo);
                                            }
                                        }
                                        else if (i == 17)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("CSA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("CSA", _campo);
                                            }
                                        }
                                        else if (i == 18)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("COSA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("COSA", _campo);
                                            }
                                        }
                                        else if (i == 19)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VSO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VSO", _campo);
                                            }
                                        }
                                        else if (i == 20)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("DSO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("DSO", _campo);
                                            }
                                        }
                                        else if (i == 21)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("BSO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("BSO", _campo);
                                            }
                                        }
                                        else if (i == 22)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("CSO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("CSO", _campo);
                                            }
                                        }
                                        else if (i == 23)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("COSO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("COSO", _campo);
                                            }
                                        }
                                        else if (i == 24)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VQA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VQA", _campo);
                                            }
                                        }
                                        else if (i == 25)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("DQA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("DQA", _campo);
                                            }
                                        }
                                        else if (i == 26)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("BQA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("BQA", _campo);
                                            }
                                        }
                                        else if (i == 27)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("CQA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("CQA", _campo);
                                            }
                                        }
                                        else if (i == 28)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("COQA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("COQA", _campo);
                                            }
                                        }
                                        else if (i == 29)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VQO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VQO", _campo);
                                            }
                                        }
                                        else if (i == 30)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("DQO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("DQO", _campo);
                                            }
                                        }
                                        else if (i == 31)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("BQO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("BQO", _campo);
                                            }
                                        }
                                        else if (i == 32)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("CQO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("CQO", _campo);
                                            }
                                        }
                                        else if (i == 33)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("COQO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("COQO", _campo);
                                            }
                                        }
                                        else if (i == 34)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VDO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VDO", _campo);
                                            }
                                        }
                                        else if (i == 35)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("DDO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("DDO", _campo);
                                            }
                                        }
                                        else if (i == 36)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("BDO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("BDO", _campo);
                                            }
                                        }
                                        else if (i == 37)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("CDO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("CDO", _campo);
                                            }
                                        }
                                        else if (i == 38)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("CODO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("CODO", _campo);
                                            }
                                        }
                                        else if (i == 39)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                // SVO, SFA and SFV at positions 39 to 41 are the
                                                // last numeric positions of this layout.
                                                arqXML.WriteElementString("SVO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SVO", _campo);
                                            }
                                        }
                                        else if (i == 40)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SFA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SFA", _campo);
                                            }
                                        }
                                        else if (i == 41)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SFV", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SFV", _campo);
                                            }
                                        }
                                        else if (i == 42)
                                        {
                                            // QCA through PVD are passed through as trimmed text
                                            // with "0" for empty. They are not parsed, so any text
                                            // survives.
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("QCA", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("QCA", "0"); 
                                        }
                                        else if (i == 43)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("QCMA", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("QCMA", "0"); 
                                        }
                                        else if (i == 44)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("QCMAN", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("QCMAN", "0"); 
                                        }
                                        else if (i == 45)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("PVD", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("PVD", "0"); 
                                        }
                                        else if (i == 46)
                                        {
                                            // DG at position 46 is the only date in this layout.
                                            // An empty value becomes "1999-01-01".
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("DG", DateTime.Parse(_campo.ToString()).ToString("yyyy-MM-dd"));
                                            else
                                                arqXML.WriteElementString("DG", DateTime.Parse("1999-01-01").ToString("yyyy-MM-dd"));
                                        }
                                    }
                                    catch (Exception errFmt) { }
                                    // The index moves on whether or not the element was written.
                                    i++;
                                }

                                // Closes one SUPD_VENDRCA row.
                                arqXML.WriteEndElement();
                            }
                            arqXML.WriteEndElement();
                        }
                        #endregion

                        #region PREENCHE TAG CLIENTES
                        // Client layout. Positions 0 (VDR) and 1 (CLI) are codes with "0" for
                        // empty. Positions 2 to 10 and 12 are text kept empty, 11 is CCID with
                        // "0", 13 to 17 are numbers and 18 is the date DG.
                        if (nomeTag.ToUpper() == "SUPD_CLIENTES")
                        {
                            arqXML.WriteStartElement("DataSet" + nomeTag.ToUpper());

                            foreach (System.Data.DataRow Linha in dtbTemp.Rows)
                            {
                                arqXML.WriteStartElement(nomeTag.ToUpper());

                                int i = 0;
                                foreach (var Item in Linha.ItemArray)
                                {
                                    UTF8Encoding encoder = new UTF8Encoding();
                                    Byte[] rawBytes = Encoding.UTF8.GetBytes(Item.ToString().Replace("\0", "").Trim());
                                    string _campo = Encoding.UTF8.GetString(rawBytes);

                                    try
                                    {
                                        if (i == 0)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("VDR", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("VDR", "0"); 
                                        }
                                        else if (i == 1)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("CLI", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("CLI", "0"); 
                                        }
                                        else if (i == 2)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("RAZ", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("RAZ", ""); 
                                        }
                                        else if (i == 3)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("NOM", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("NOM", ""); 
                                        }
                                        else if (i == 4)
                                        {
                                            // CNPJ and IE are written as trimmed text, with no
                                            // formatting or checks, so separators or leading zeros
                                            // in the source stay as they are.
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("CNPJ", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("CNPJ", ""); 
                                        }
                                        else if (i == 5)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("IE", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("IE", ""); 
                                        }
                                        else if (i == 6)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("ENDR", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("ENDR", ""); 
                                        }
                                        else if (i == 7)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("ENDN", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("ENDN", ""); 
                                        }
                                        else if (i == 8)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("ENDC", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("ENDC", ""); 
                                        }
                                        else if (i == 9)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("ENDB", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("ENDB", ""); 
                                        }
                                        else if (i == 10)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("ENDUF", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("ENDUF", ""); 
                                        }
                                        else if (i == 11)
                                        {
                                            // CCID is the only field in the address run that
                                            // defaults to "0". The other fields there default to
                                            // an empty element.
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("CCID", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("CCID", "0"); 
                                        }
                                        else if (i == 12)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("CID", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("CID", ""); 
                                        }
                                        else if (i == 13)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                // TMM through MMC are numbers with the thousands
                                                // dots removed: 2500 becomes "2500,000".
                                                arqXML.WriteElementString("TMM", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("TMM", _campo);
                                            }
                                        }
                                        else if (i == 14)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VTA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VTA", _campo);
                                            }
                                        }
                                        else if (i == 15)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VTC", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VTC", _campo);
                                            }
                                        }
                                        else if (i == 16)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VMC", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VMC", _campo);
                                            }
                                        }
                                        else if (i == 17)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("MMC", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("MMC", _campo);
                                            }
                                        }
                                        else if (i == 18)
                                        {
                                            // DG comes from position 18. A NULL becomes
                                            // "1999-01-01". Columns after 18 are not written.
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("DG", DateTime.Parse(_campo.ToString()).ToString("yyyy-MM-dd"));
                                            else
                                                arqXML.WriteElementString("DG", DateTime.Parse("1999-01-01").ToString("yyyy-MM-dd"));
                                        }
                                    }
                                    catch (Exception errFmt) { }
                                    i++;
                                }

                                arqXML.WriteEndElement();
                            }
                            arqXML.WriteEndElement();
                        }
                        #endregion


                        #region PREENCHE TAG CIDADES
                        // City ranking layout. VDR, FIL and COD are codes with "0" for empty, and
                        // CID and UF are text. Positions 5 to 11 are numbers, and position 12 is
                        // the date DG.
                        if (nomeTag.ToUpper() == "SUPD_RKG_CIDADEVDA")
                        {
                            arqXML.WriteStartElement("DataSet" + nomeTag.ToUpper());

                            foreach (System.Data.DataRow Linha in dtbTemp.Rows)
                            {
                                arqXML.WriteStartElement(nomeTag.ToUpper());

                                int i = 0;
                                foreach (var Item in Linha.ItemArray)
                                {
                                    UTF8Encoding encoder = new UTF8Encoding();
                                    Byte[] rawBytes = Encoding.UTF8.GetBytes(Item.ToString().Replace("\0", "").Trim());
                                    string _campo = Encoding.UTF8.GetString(rawBytes);

                                    try
                                    {
                                        if (i == 0)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("VDR", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("VDR", "0"); 
                                        }
                                        else if (i == 1)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("FIL", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("FIL", "0"); 
                                        }
                                        else if (i == 2)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("COD", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("COD", "0"); 
                                        }
                                        else if (i == 3)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("CID", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("CID", ""); 
                                        }
                                        else if (i == 4)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("UF", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("UF", ""); 
                                        }
                                        else if (i == 5)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                // VMA is the first of seven numeric columns. For
                                                // example, 0.5 is written "0,500" and 10000
                                                // "10000,000".
                                                arqXML.WriteElementString("VMA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VMA", _campo);
                                            }
                                        }
                                        else if (i == 6)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VMO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VMO", _campo);
                                            }
                                        }
                                        else if (i == 7)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VSA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VSA", _campo);
                                            }
                                        }
                                        else if (i == 8)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VSO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VSO", _campo);
                                            }
                                        }
                                        else if (i == 9)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VQA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VQA", _campo);
                                            }
                                        }
                                        else if (i == 10)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VQO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VQO", _campo);
                                            }
                                        }
                                        else if (i == 11)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VDO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VDO", _campo);
                                            }
                                        }
                                        else if (i == 12)
                                        {
                                            // A date at position 12 that DateTime.Parse cannot
                                            // read is swallowed, and DG is left out of that row.
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("DG", DateTime.Parse(_campo.ToString()).ToString("yyyy-MM-dd"));
                                            else
                                                arqXML.WriteElementString("DG", DateTime.Parse("1999-01-01").ToString("yyyy-MM-dd"));
                                        }
                                    }
                                    catch (Exception errFmt) { }
                                    i++;
                                }

                                arqXML.WriteEndElement();
                            }
                            arqXML.WriteEndElement();
                        }
                        #endregion

                        #region PREENCHE TAG PRODUTOS VENDAS

                        // Product sales ranking. VDR, FIL and PRO are codes at positions 0 to 2.
                        // Positions 3 to 16 are fourteen numbers, and position 17 is DG.
                        if (nomeTag.ToUpper() == "SUPD_RKG_PRODUTOVDA")
                        {
                            arqXML.WriteStartElement("DataSet" + nomeTag.ToUpper());

                            foreach (System.Data.DataRow Linha in dtbTemp.Rows)
                            {
                                arqXML.WriteStartElement(nomeTag.ToUpper());

                                int i = 0;
                                foreach (var Item in Linha.ItemArray)
                                {
                                    UTF8Encoding encoder = new UTF8Encoding();
                                    Byte[] rawBytes = Encoding.UTF8.GetBytes(Item.ToString().Replace("\0", "").Trim());
                                    string _campo = Encoding.UTF8.GetString(rawBytes);

                                    try
                                    {
                                        if (i == 0)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("VDR", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("VDR", "0"); 
                                        }
                                        else if (i == 1)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("FIL", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("FIL", "0"); 
                                        }
                                        else if (i == 2)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("PRO", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("PRO", "0"); 
                                        }
                                        else if (i == 3)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                // Numbers are formatted with n3 in pt-BR and the
                                                // dots removed: -1500 becomes "-1500,000".
                                                arqXML.WriteElementString("VMA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VMA", _campo);
                                            }
                                        }
                                        else if (i == 4)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("QMA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("QMA", _campo);
                                            }
                                        }
                                        else if (i == 5)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VMO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VMO", _campo);
                                            }
                                        }
                                        else if (i == 6)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("QMO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("QMO", _campo);
                                            }
                                        }
                                        else if (i == 7)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VSA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VSA", _campo);
                                            }
                                        }
                                        else if (i == 8)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("QSA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("QSA", _campo);
                                            }
                                        }
                                        else if (i == 9)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VSO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VSO", _campo);
                                            }
                                        }
                                        else if (i == 10)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("QSO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("QSO", _campo);
                                            }
                                        }
                                        else if (i == 11)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VQA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VQA", _campo);
                                            }
                                        }
                                        else if (i == 12)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("QQA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("QQA", _campo);
                                            }
                                        }
                                        else if (i == 13)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VQO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VQO", _campo);
                                            }
                                        }
                                        else if (i == 14)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("QQO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("QQO", _campo);
                                            }
                                        }
                                        else if (i == 15)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VDO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VDO", _campo);
                                            }
                                        }
                                        else if (i == 16)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("QDO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("QDO", _campo);
                                            }
                                        }
                                        else if (i == 17)
                                        {
                                            // Position 17 holds DG. The current-product and
                                            // product-devolution layouts below use the same
                                            // positions and element names.
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("DG", DateTime.Parse(_campo.ToString()).ToString("yyyy-MM-dd"));
                                            else
                                                arqXML.WriteElementString("DG", DateTime.Parse("1999-01-01").ToString("yyyy-MM-dd"));
                                        }
                                    }
                                    catch (Exception errFmt) { }
                                    i++;
                                }
                                arqXML.WriteEndElement();
                            }
                            arqXML.WriteEndElement();
                        }
                        #endregion

                        #region PREENCHE TAG CLIENTES DEVOLUÇÃO
                        // Client devolution ranking. VDR, FIL and CLI are codes, positions 3 to 9
                        // are seven numbers, and position 10 is DG. SUPD_RKG_CLIENTESVDA below has
                        // the same layout.
                        if (nomeTag.ToUpper() == "SUPD_RKG_CLIENTESDEV")
                        {
                            arqXML.WriteStartElement("DataSet" + nomeTag.ToUpper());

                            foreach (System.Data.DataRow Linha in dtbTemp.Rows)
                            {
                                arqXML.WriteStartElement(nomeTag.ToUpper());

                                int i = 0;
                                foreach (var Item in Linha.ItemArray)
                                {
                                    UTF8Encoding encoder = new UTF8Encoding();
                                    Byte[] rawBytes = Encoding.UTF8.GetBytes(Item.ToString().Replace("\0", "").Trim());
                                    string _campo = Encoding.UTF8.GetString(rawBytes);

                                    try
                                    {
                                        if (i == 0)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("VDR", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("VDR", "0"); 
                                        }
                                        else if (i == 1)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("FIL", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("FIL", "0"); 
                                        }
                                        else if (i == 2)
                                        {
                                            // CLI defaults to "0", so a row without a client code
                                            // still produces the element.
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("CLI", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("CLI", "0"); 
                                        }
                                        else if (i == 3)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VMA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VMA", _campo);
                                            }
                                        }
                                        else if (i == 4)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VMO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VMO", _campo);
                                            }
                                        }
                                        else if (i == 5)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VSA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VSA", _campo);
                                            }
                                        }
                                        else if (i == 6)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VSO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VSO", _campo);
                                            }
                                        }
                                        else if (i == 7)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VQA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VQA", _campo);
                                            }
                                        }
                                        else if (i == 8)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VQO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VQO", _campo);
                                            }
                                        }
                                        else if (i == 9)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VDO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VDO", _campo);
                                            }
                                        }
                                        else if (i == 10)
                                        {
                                            // DG comes from position 10. Columns after it are not
                                            // written.
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("DG", DateTime.Parse(_campo.ToString()).ToString("yyyy-MM-dd"));
                                            else
                                                arqXML.WriteElementString("DG", DateTime.Parse("1999-01-01").ToString("yyyy-MM-dd"));
                                        }
                                    }
                                    catch (Exception errFmt) { }
                                    i++;
                                }

                                arqXML.WriteEndElement();
                            }
                            arqXML.WriteEndElement();
                        }
                        #endregion

                        #region PREENCHE TAG CLIENTES VENDAS
                        // Client sales ranking. It has the same positions and element names as the
                        // devolution block above and is written under its own wrapper.
                        if (nomeTag.ToUpper() == "SUPD_RKG_CLIENTESVDA")
                        {
                            arqXML.WriteStartElement("DataSet" + nomeTag.ToUpper());

                            foreach (System.Data.DataRow Linha in dtbTemp.Rows)
                            {
                                arqXML.WriteStartElement(nomeTag.ToUpper());

                                int i = 0;
                                foreach (var Item in Linha.ItemArray)
                                {
                                    UTF8Encoding encoder = new UTF8Encoding();
                                    Byte[] rawBytes = Encoding.UTF8.GetBytes(Item.ToString().Replace("\0", "").Trim());
                                    string _campo = Encoding.UTF8.GetString(rawBytes);

                                    try
                                    {
                                        if (i == 0)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("VDR", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("VDR", "0"); 
                                        }
                                        else if (i == 1)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("FIL", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("FIL", "0"); 
                                        }
                                        else if (i == 2)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("CLI", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("CLI", "0"); 
                                        }
                                        else if (i == 3)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VMA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VMA", _campo);
                                            }
                                        }
                                        else if (i == 4)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VMO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VMO", _campo);
                                            }
                                        }
                                        else if (i == 5)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VSA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VSA", _campo);
                                            }
                                        }
                                        else if (i == 6)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VSO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VSO", _campo);
                                            }
                                        }
                                        else if (i == 7)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VQA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VQA", _campo);
                                            }
                                        }
                                        else if (i == 8)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VQO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VQO", _campo);
                                            }
                                        }
                                        else if (i == 9)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VDO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VDO", _campo);
                                            }
                                        }
                                        else if (i == 10)
                                        {
                                            // An empty date gives "1999-01-01", so DG always
                                            // appears unless parsing fails.
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("DG", DateTime.Parse(_campo.ToString()).ToString("yyyy-MM-dd"));
                                            else
                                                arqXML.WriteElementString("DG", DateTime.Parse("1999-01-01").ToString("yyyy-MM-dd"));
                                        }
                                    }
                                    catch (Exception errFmt) { }
                                    i++;
                                }

                                arqXML.WriteEndElement();
                            }
                            arqXML.WriteEndElement();
                        }
                        #endregion

                        #region PREENCHE TAG PRODUTOS CORRENTE

                        // Current-product ranking. Positions and names match SUPD_RKG_PRODUTOVDA,
                        // and only the wrapper and row names differ.
                        if (nomeTag.ToUpper() == "SUPD_RKG_PRODUTOCOR")
                        {
                            arqXML.WriteStartElement("DataSet" + nomeTag.ToUpper());

                            foreach (System.Data.DataRow Linha in dtbTemp.Rows)
                            {
                                arqXML.WriteStartElement(nomeTag.ToUpper());

                                int i = 0;
                                foreach (var Item in Linha.ItemArray)
                                {
                                    UTF8Encoding encoder = new UTF8Encoding();
                                    Byte[] rawBytes = Encoding.UTF8.GetBytes(Item.ToString().Replace("\0", "").Trim());
                                    string _campo = Encoding.UTF8.GetString(rawBytes);

                                    try
                                    {
                                        if (i == 0)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("VDR", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("VDR", "0"); 
                                        }
                                        else if (i == 1)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("FIL", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("FIL", "0"); 
                                        }
                                        else if (i == 2)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("PRO", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("PRO", "0"); 
                                        }
                                        else if (i == 3)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VMA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VMA", _campo);
                                            }
                                        }
                                        else if (i == 4)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("QMA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("QMA", _campo);
                                            }
                                        }
                                        else if (i == 5)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VMO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VMO", _campo);
                                            }
                                        }
                                        else if (i == 6)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("QMO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("QMO", _campo);
                                            }
                                        }
                                        else if (i == 7)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VSA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VSA", _campo);
                                            }
                                        }
                                        else if (i == 8)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("QSA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("QSA", _campo);
                                            }
                                        }
                                        else if (i == 9)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VSO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VSO", _campo);
                                            }
                                        }
                                        else if (i == 10)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("QSO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("QSO", _campo);
                                            }
                                        }
                                        else if (i == 11)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VQA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VQA", _campo);
                                            }
                                        }
                                        else if (i == 12)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("QQA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("QQA", _campo);
                                            }
                                        }
                                        else if (i == 13)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VQO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VQO", _campo);
                                            }
                                        }
                                        else if (i == 14)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("QQO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("QQO", _campo);
                                            }
                                        }
                                        else if (i == 15)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VDO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VDO", _campo);
                                            }
                                        }
                                        else if (i == 16)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("QDO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("QDO", _campo);
                                            }
                                        }
                                        else if (i == 17)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("DG", DateTime.Parse(_campo.ToString()).ToString("yyyy-MM-dd"));
                                            else
                                                arqXML.WriteElementString("DG", DateTime.Parse("1999-01-01").ToString("yyyy-MM-dd"));
                                        }
                                    }
                                    catch (Exception errFmt) { }
                                    i++;
                                }
                                arqXML.WriteEndElement();
                            }
                            arqXML.WriteEndElement();
                        }
                        #endregion                        

                        #region PREENCHE TAG PRODUTOS DEVOLUÇÃO

                        // Product devolution ranking, again with the SUPD_RKG_PRODUTOVDA
                        // positions.
                        if (nomeTag.ToUpper() == "SUPD_RKG_PRODUTODEV")
                        {
                            arqXML.WriteStartElement("DataSet" + nomeTag.ToUpper());

                            foreach (System.Data.DataRow Linha in dtbTemp.Rows)
                            {
                                arqXML.WriteStartElement(nomeTag.ToUpper());

                                int i = 0;
                                foreach (var Item in Linha.ItemArray)
                                {
                                    UTF8Encoding encoder = new UTF8Encoding();
                                    Byte[] rawBytes = Encoding.UTF8.GetBytes(Item.ToString().Replace("\0", "").Trim());
                                    string _campo = Encoding.UTF8.GetString(rawBytes);

                                    try
                                    {
                                        if (i == 0)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("VDR", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("VDR", "0"); 
                                        }
                                        else if (i == 1)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("FIL", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("FIL", "0"); 
                                        }
                                        else if (i == 2)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("PRO", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("PRO", "0"); 
                                        }
                                        else if (i == 3)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VMA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VMA", _campo);
                                            }
                                        }
                                        else if (i == 4)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("QMA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("QMA", _campo);
                                            }
                                        }
                                        else if (i == 5)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VMO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VMO", _campo);
                                            }
                                        }
                                        else if (i == 6)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("QMO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("QMO", _campo);
                                            }
                                        }
                                        else if (i == 7)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VSA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VSA", _campo);
                                            }
                                        }
                                        else if (i == 8)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("QSA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("QSA", _campo);
                                            }
                                        }
                                        else if (i == 9)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VSO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VSO", _campo);
                                            }
                                        }
                                        else if (i == 10)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("QSO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("QSO", _campo);
                                            }
                                        }
                                        else if (i == 11)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VQA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VQA", _campo);
                                            }
                                        }
                                        else if (i == 12)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("QQA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("QQA", _campo);
                                            }
                                        }
                                        else if (i == 13)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VQO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VQO", _campo);
                                            }
                                        }
                                        else if (i == 14)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("QQO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("QQO", _campo);
                                            }
                                        }
                                        else if (i == 15)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VDO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VDO", _campo);
                                            }
                                        }
                                        else if (i == 16)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("QDO", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("QDO", _campo);
                                            }
                                        }
                                        else if (i == 17)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("DG", DateTime.Parse(_campo.ToString()).ToString("yyyy-MM-dd"));
                                            else
                                                arqXML.WriteElementString("DG", DateTime.Parse("1999-01-01").ToString("yyyy-MM-dd"));
                                        }
                                    }
                                    catch (Exception errFmt) { }
                                    i++;
                                }
                                arqXML.WriteEndElement();
                            }
                            arqXML.WriteEndElement();
                        }
                        #endregion                                                

                        #region PREENCHE TAG VERBA
                        // Verba layout. VDR is at position 0 and thirty numbers SD01 to SD30 at
                        // positions 1 to 30. SDP, SDM and SDA follow at 31 to 33, and DG at 34.
                        if (nomeTag.ToUpper() == "SUPD_VERBA")
                        {
                            arqXML.WriteStartElement("DataSet" + nomeTag.ToUpper());

                            foreach (System.Data.DataRow Linha in dtbTemp.Rows)
                            {
                                arqXML.WriteStartElement(nomeTag.ToUpper());

                                int i = 0;
                                foreach (var Item in Linha.ItemArray)
                                {
                                    UTF8Encoding encoder = new UTF8Encoding();
                                    Byte[] rawBytes = Encoding.UTF8.GetBytes(Item.ToString().Replace("\0", "").Trim());
                                    string _campo = Encoding.UTF8.GetString(rawBytes);

                                    try
                                    {
                                        if (i == 0)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("VDR", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("VDR", "0"); 
                                        }
                                        else if (i == 1)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                // Each SDnn value drops the thousands dots:
                                                // 12345.678 becomes "12345,678".
                                                arqXML.WriteElementString("SD01", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD01", _campo);
                                            }
                                        }
                                        else if (i == 2)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD02", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD02", _campo);
                                            }
                                        }
                                        else if (i == 3)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD03", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD03", _campo);
                                            }
                                        }
                                        else if (i == 4)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD04", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD04", _campo);
                                            }
                                        }
                                        else if (i == 5)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD05", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD05", _campo);
                                            }
                                        }
                                        else if (i == 6)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD06", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD06", _campo);
                                            }
                                        }
                                        else if (i == 7)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD07", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD07", _campo);
                                            }
                                        }
                                        else if (i == 8)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD08", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD08", _campo);
                                            }
                                        }
                                        else if (i == 9)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD09", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD09", _campo);
                                            }
                                        }
                                        else if (i == 10)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD10", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD10", _campo);
                                            }
                                        }
                                        else if (i == 11)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD11", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD11", _campo);
                                            }
                                        }
                                        else if (i == 12)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD12", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD12", _campo);
                                            }
                                        }
                                        else if (i == 13)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD13", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD13", _campo);
                                            }
                                        }
                                        else if (i == 14)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD14", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD14", _campo);
                                            }
                                        }
                                        else if (i == 15)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD15", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD15", _campo);
                                            }
                                        }
                                        else if (i == 16)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD16", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD16", _campo);
                                            }
                                        }
                                        else if (i == 17)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD17", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD17", _campo);
                                            }
                                        }
                                        else if (i == 18)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD18", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD18", _campo);
                                            }
                                        }
                                        else if (i == 19)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD19", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD19", _campo);
                                            }
                                        }
                                        else if (i == 20)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD20", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD20", _campo);
                                            }
                                        }
                                        else if (i == 21)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD21", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD21", _campo);
                                            }
                                        }
                                        else if (i == 22)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD22", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD22", _campo);
                                            }
                                        }
                                        else if (i == 23)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD23", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD23", _campo);
                                            }
                                        }
                                        else if (i == 24)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD24", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD24", _campo);
                                            }
                                        }
                                        else if (i == 25)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD25", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD25", _campo);
                                            }
                                        }
                                        else if (i == 26)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD26", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD26", _campo);
                                            }
                                        }
                                        else if (i == 27)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD27", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD27", _campo);
                                            }
                                        }
                                        else if (i == 28)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD28", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD28", _campo);
                                            }
                                        }
                                        else if (i == 29)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD29", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD29", _campo);
                                            }
                                        }
                                        else if (i == 30)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SD30", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SD30", _campo);
                                            }
                                        }
                                        else if (i == 31)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                // SDP, SDM and SDA follow the numbered columns and
                                                // use the same number formatting.
                                                arqXML.WriteElementString("SDP", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SDP", _campo);
                                            }
                                        }
                                        else if (i == 32)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SDM", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SDM", _campo);
                                            }
                                        }
                                        else if (i == 33)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("SDA", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("SDA", _campo);
                                            }
                                        }
                                        else if (i == 34)
                                        {
                                            // DG at position 34 ends the row. Any further column
                                            // is ignored.
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("DG", DateTime.Parse(_campo.ToString()).ToString("yyyy-MM-dd"));
                                            else
                                                arqXML.WriteElementString("DG", DateTime.Parse("1999-01-01").ToString("yyyy-MM-dd"));
                                        }
                                    }
                                    catch (Exception errFmt) { }
                                    i++;
                                }

                                arqXML.WriteEndElement();
                            }
                            arqXML.WriteEndElement();
                        }
                        #endregion

                        #region PREENCHE TAG METAPRODUTO

                        // Product goal layout. VDR, FIL and PRO are codes, positions 3 to 10 are
                        // eight numbers, DR and DUM at 11 and 12 are text with "0" for empty, and
                        // DG is at 13.
                        if (nomeTag.ToUpper() == "SUPD_METAPRODUTO")
                        {
                            arqXML.WriteStartElement("DataSet" + nomeTag.ToUpper());

                            foreach (System.Data.DataRow Linha in dtbTemp.Rows)
                            {
                                arqXML.WriteStartElement(nomeTag.ToUpper());

                                int i = 0;
                                foreach (var Item in Linha.ItemArray)
                                {
                                    UTF8Encoding encoder = new UTF8Encoding();
                                    Byte[] rawBytes = Encoding.UTF8.GetBytes(Item.ToString().Replace("\0", "").Trim());
                                    string _campo = Encoding.UTF8.GetString(rawBytes);

                                    try
                                    {
                                        if (i == 0)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("VDR", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("VDR", "0"); 
                                        }
                                        else if (i == 1)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("FIL", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("FIL", "0"); 
                                        }
                                        else if (i == 2)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("PRO", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("PRO", "0"); 
                                        }
                                        else if (i == 3)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                // Numeric columns follow the usual rule, for example
                                                // 0.1 is written "0,100".
                                                arqXML.WriteElementString("MR", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("MR", _campo);
                                            }
                                        }
                                        else if (i == 4)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("MQ", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("MQ", _campo);
                                            }
                                        }
                                        else if (i == 5)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("ER", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("ER", _campo);
                                            }
                                        }
                                        else if (i == 6)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("EQ", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("EQ", _campo);
                                            }
                                        }
                                        else if (i == 7)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("OBV", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("OBV", _campo);
                                            }
                                        }
                                        else if (i == 8)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("OBQ", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("OBQ", _campo);
                                            }
                                        }
                                        else if (i == 9)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VELQ", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VELQ", _campo);
                                            }
                                        }
                                        else if (i == 10)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VELR", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VELR", _campo);
                                            }
                                        }
                                        else if (i == 11)
                                        {
                                            // DR and DUM are not parsed, so their text is copied
                                            // after trimming.
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("DR", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("DR", "0"); 
                                        }
                                        else if (i == 12)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("DUM", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("DUM", "0"); 
                                        }
                                        else if (i == 13)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("DG", DateTime.Parse(_campo.ToString()).ToString("yyyy-MM-dd"));
                                            else
                                                arqXML.WriteElementString("DG", DateTime.Parse("1999-01-01").ToString("yyyy-MM-dd"));
                                        }
                                    }
                                    catch (Exception errFmt) { }
                                    i++;
                                }

                                arqXML.WriteEndElement();
                            }
                            arqXML.WriteEndElement();
                        }
                        #endregion

                        #region PREENCHE TAG METAS

                        // Goal layout without product. VDR and FIL come first, then eight numbers
                        // at 2 to 9 in the order MR, ER, OBR, VELR, MQ, EQ, OBQ, VELQ. DR and DUM
                        // are at 10 and 11, and DG is at 12.
                        if (nomeTag.ToUpper() == "SUPD_META")
                        {
                            arqXML.WriteStartElement("DataSet" + nomeTag.ToUpper());

                            foreach (System.Data.DataRow Linha in dtbTemp.Rows)
                            {
                                arqXML.WriteStartElement(nomeTag.ToUpper());

                                int i = 0;
                                foreach (var Item in Linha.ItemArray)
                                {
                                    UTF8Encoding encoder = new UTF8Encoding();
                                    Byte[] rawBytes = Encoding.UTF8.GetBytes(Item.ToString().Replace("\0", "").Trim());
                                    string _campo = Encoding.UTF8.GetString(rawBytes);

                                    try
                                    {
                                        if (i == 0)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("VDR", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("VDR", "0"); 
                                        }
                                        else if (i == 1)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("FIL", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("FIL", "0"); 
                                        }
                                        else if (i == 2)
                                        {
                                            // Position 2 holds MR here, one position earlier than
                                            // in SUPD_METAPRODUTO, because this layout has no PRO
                                            // column.
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("MR", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("MR", _campo);
                                            }
                                        }
                                        else if (i == 3)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("ER", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("ER", _campo);
                                            }
                                        }
                                        else if (i == 4)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("OBR", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("OBR", _campo);
                                            }
                                        }
                                        else if (i == 5)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VELR", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VELR", _campo);
                                            }
                                        }
                                        else if (i == 6)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("MQ", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("MQ", _campo);
                                            }
                                        }
                                        else if (i == 7)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("EQ", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("EQ", _campo);
                                            }
                                        }
                                        else if (i == 8)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("OBQ", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("OBQ", _campo);
                                            }
                                        }
                                        else if (i == 9)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                arqXML.WriteElementString("VELQ", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("VELQ", _campo);
                                            }
                                        }
                                        else if (i == 10)
                                        {
                                            // DR and DUM sit one position earlier than in the
                                            // product goal layout.
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("DR", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("DR", "0"); 
                                        }
                                        else if (i == 11)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("DUM", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("DUM", "0"); 
                                        }
                                        else if (i == 12)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("DG", DateTime.Parse(_campo.ToString()).ToString("yyyy-MM-dd"));
                                            else
                                                arqXML.WriteElementString("DG", DateTime.Parse("1999-01-01").ToString("yyyy-MM-dd"));
                                        }
                                    }
                                    catch (Exception errFmt) { }
                                    i++;
                                }

                                arqXML.WriteEndElement();
                            }
                            arqXML.WriteEndElement();
                        }
                        #endregion

                        #region PREENCHE TAG PRODUTOS
                        // Product list. COD gets "0" for empty, then DES, UM, EAN and DUN are text
                        // kept empty. Positions after 4 are ignored.
                        if (nomeTag.ToUpper() == "SUPD_PRODUTOS")
                        {
                            arqXML.WriteStartElement("DataSet" + nomeTag.ToUpper());

                            foreach (System.Data.DataRow Linha in dtbTemp.Rows)
                            {
                                arqXML.WriteStartElement(nomeTag.ToUpper());

                                int i = 0;
                                foreach (var Item in Linha.ItemArray)
                                {
                                    UTF8Encoding encoder = new UTF8Encoding();
                                    Byte[] rawBytes = Encoding.UTF8.GetBytes(Item.ToString().Replace("\0", "").Trim());
                                    string _campo = Encoding.UTF8.GetString(rawBytes);

                                    try
                                    {
                                        if (i == 0)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("COD", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("COD", "0"); 
                                        }
                                        else if (i == 1)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("DES", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("DES", ""); 
                                        }
                                        else if (i == 2)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("UM", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("UM", ""); 
                                        }
                                        else if (i == 3)
                                        {
                                            // EAN and DUN are written as text, so leading zeros
                                            // survive.
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("EAN", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("EAN", ""); 
                                        }
                                        else if (i == 4)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("DUN", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("DUN", ""); 
                                        }

                                    }
                                    catch (Exception errFmt) { }
                                    i++;
                                }

                                arqXML.WriteEndElement();
                            }
                            arqXML.WriteEndElement();
                        }
                        #endregion

                        #region PREENCHE TAG FILIAIS
                        // Branch list. FIL gets "0" for empty, then RAZ, CNPJ and IE are text kept
                        // empty. Positions after 3 are ignored.
                        if (nomeTag.ToUpper() == "SUPD_FILIAIS")
                        {
                            arqXML.WriteStartElement("DataSet" + nomeTag.ToUpper());

                            foreach (System.Data.DataRow Linha in dtbTemp.Rows)
                            {
                                arqXML.WriteStartElement(nomeTag.ToUpper());

                                int i = 0;
                                foreach (var Item in Linha.ItemArray)
                                {
                                    UTF8Encoding encoder = new UTF8Encoding();
                                    Byte[] rawBytes = Encoding.UTF8.GetBytes(Item.ToString().Replace("\0", "").Trim());
                                    string _campo = Encoding.UTF8.GetString(rawBytes);

                                    try
                                    {
                                        if (i == 0)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("FIL", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("FIL", "0"); 
                                        }
                                        else if (i == 1)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("RAZ", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("RAZ", ""); 
                                        }
                                        else if (i == 2)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("CNPJ", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("CNPJ", ""); 
                                        }
                                        else if (i == 3)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("IE", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("IE", ""); 
                                        }
                                        
                                    }
                                    catch (Exception errFmt) { }
                                    i++;
                                }

                                arqXML.WriteEndElement();
                            }
                            arqXML.WriteEndElement();
                        }
                        #endregion

                        #region PREENCHE TAG PEDIDO CARTEIRA

                        // Order portfolio layout. VDR, FIL, PED and CLI are codes, followed by the
                        // date DT, the three date-times DTA, DTS and DTC, the number PDV, the text
                        // PDQI and the date DG.
                        if (nomeTag.ToUpper() == "SUPD_PD_CARTEIRA")
                        {
                            arqXML.WriteStartElement("DataSet" + nomeTag.ToUpper());

                            foreach (System.Data.DataRow Linha in dtbTemp.Rows)
                            {
                                arqXML.WriteStartElement(nomeTag.ToUpper());

                                int i = 0;
                                foreach (var Item in Linha.ItemArray)
                                {
                                    UTF8Encoding encoder = new UTF8Encoding();
                                    Byte[] rawBytes = Encoding.UTF8.GetBytes(Item.ToString().Replace("\0", "").Trim());
                                    string _campo = Encoding.UTF8.GetString(rawBytes);

                                    try
                                    {
                                        if (i == 0)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("VDR", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("VDR", "0"); 
                                        }
                                        else if (i == 1)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("FIL", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("FIL", "0"); 
                                        }
                                        else if (i == 2)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("PED", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("PED", "0"); 
                                        }
                                        else if (i == 3)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("CLI", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("CLI", "0"); 
                                        }
                                        else if (i == 4)
                                        {
                                            // DT keeps only the date part of the value.
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("DT", DateTime.Parse(_campo.ToString()).ToString("yyyy-MM-dd"));
                                            else
                                                arqXML.WriteElementString("DT", DateTime.Parse("1999-01-01").ToString("yyyy-MM-dd"));
                                        }
                                        else if (i == 5)
                                        {
                                            // DTA, DTS and DTC keep the time. An empty value
                                            // becomes "1999-01-01 00:00:00". HH is the 24-hour
                                            // clock, so 3 pm is written as 15.
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("DTA", DateTime.Parse(_campo.ToString()).ToString("yyyy-MM-dd HH:mm:ss"));
                                            else
                                                arqXML.WriteElementString("DTA", DateTime.Parse("1999-01-01").ToString("yyyy-MM-dd HH:mm:ss"));
                                        }
                                        else if (i == 6)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("DTS", DateTime.Parse(_campo.ToString()).ToString("yyyy-MM-dd HH:mm:ss"));
                                            else
                                                arqXML.WriteElementString("DTS", DateTime.Parse("1999-01-01").ToString("yyyy-MM-dd HH:mm:ss"));
                                        }
                                        else if (i == 7)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("DTC", DateTime.Parse(_campo.ToString()).ToString("yyyy-MM-dd HH:mm:ss"));
                                            else
                                                arqXML.WriteElementString("DTC", DateTime.Parse("1999-01-01").ToString("yyyy-MM-dd HH:mm:ss"));
                                        }
                                        else if (i == 8)
                                        {
                                            if (_campo.ToString().Length > 0)
                                            {
                                                System.Globalization.CultureInfo _cultura = new System.Globalization.CultureInfo("pt-BR");
                                                // PDV drops the thousands dots, like most numbers in
                                                // this method.
                                                arqXML.WriteElementString("PDV", double.Parse(_campo.ToString()).ToString("n3", _cultura).Replace(".", ""));
                                            }
                                            else
                                            {
                                                _campo = "0,00";
                                                arqXML.WriteElementString("PDV", _campo);
                                            }
                                        }
                                        else if (i == 9)
                                        {
                                            // PDQI is copied as text, with "0" for empty.
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("PDQI", _campo.ToString().Trim());
                                            else
                                                arqXML.WriteElementString("PDQI", "0"); 
                                        }
                                        else if (i == 10)
                                        {
                                            if (_campo.ToString().Length > 0)
                                                arqXML.WriteElementString("DG", DateTime.Parse(_campo.ToString()).ToString("yyyy-MM-dd"));
                                            else
                                                arqXML.WriteElementString("DG", DateTime.Parse("1999-01-01").ToString("yyyy-MM-dd"));
                                        }
                                    }
                                    catch (Exception errFmt) { }
                                    i++;
                                }

                                arqXML.WriteEndElement();
                            }
                            // Closes the portfolio wrapper.
                            arqXML.WriteEndElement();
                        }
                        #endregion
                    }
                }
                catch (Exception error)
                {
                    // The message gets the last SUPD_CONFIG element name as a prefix, or an empty
                    // prefix and a space otherwise. The original exception type and stack trace
                    // are not kept.
                    throw new Exception(_nomeCampo + " " + error.Message);
                }

            }

        }

        /// <summary>
        /// Retorna o iD do Dataset passando o nome da Tag.
        /// </summary> 
        public static int GetID_DataSetXml(string NomeTag)
        {
            // Stays 0 when no row matches the name.
            int retorno = 0;
            using (CAD_MSSQL.Conexao conn = new CAD_MSSQL.Conexao())
            {
                IDataReader dr;
                // The name is sent as a parameter, not inserted into the SQL text. Whether the
                // comparison is case-sensitive depends on the database column's collation.
                CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(conn, "SELECT ID_DATASETXML FROM AFVC_DATASETXML WHERE NOME = @NOME");
                cmd.AddParametro("@NOME", NomeTag);
                // Only the first row read is used. The query has no ORDER BY, so if several rows
                // share the name, which one comes first is not fixed.
                dr = (IDataReader)cmd.ExecutaQuery(CSB.ReturnType.DATAREADER);
                if (dr.Read())
                {
                    // Column 0 is converted to Int32 through the shared converter, and the cast
                    // assumes a boxed int comes back.
                    retorno = (int)CSB.Converter.DataReaderToVar(dr, 0, DbType.Int32);
                }

            }
            // The value was copied into retorno before the connection scope ended, so nothing read
            // from the database is needed after that point.
            return retorno;
        }

    }
}
