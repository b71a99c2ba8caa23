/*
 * Imports customer pre-registrations and their addresses from an XML document into SQL Server.
 * PreCliXML walks the "Clientes" element with a forward-only reader. It fills one flat list of
 * PreCli records from each Cliente_Interno element and another of PreCliEndereco records from each
 * Cliente_Interno_Enderecos element. Inserir hands the document to LerXML. For each parsed
 * customer without a pending (SINCRONIZADO = 'N') pre-registration for the same CNPJ_CPF, LerXML
 * opens a transaction on the caller's connection, inserts the customer and every address with a
 * matching CNPJ_CPF, and commits. Failures roll back, are written to JobLog and counted, and
 * Inserir turns a nonzero count into a logged exception.
 */
using System;
using System.Collections.Generic;
using System.Xml;


namespace BrireZa.Sistema
{
    public class PreClientes
    {
        #region <Properties>

        /// <summary>
        /// One customer as read from a Cliente_Interno element. Every string field starts as "", so
        /// an element missing from the XML leaves an empty string rather than null. The two int
        /// fields stay 0.
        /// </summary>
        public class PreCli
        {
            int _CODIGO;
            public int CODIGO { get { return _CODIGO; } set { _CODIGO = value; } }

            string _CNPJ_CPF = "";
            public string CNPJ_CPF { get { return _CNPJ_CPF; } set { _CNPJ_CPF = value; } }
            string _RAZAO_SOCIAL = "";
            public string RAZAO_SOCIAL { get { return _RAZAO_SOCIAL; } set { _RAZAO_SOCIAL = value; } }
            string _NOME_FANTASIA = "";
            public string NOME_FANTASIA { get { return _NOME_FANTASIA; } set { _NOME_FANTASIA = value; } }
            string _CEP = "";
            public string CEP { get { return _CEP; } set { _CEP = value; } }
            string _ENDERECO = "";
            public string ENDERECO { get { return _ENDERECO; } set { _ENDERECO = value; } }
            string _NUMERO = "";
            public string NUMERO { get { return _NUMERO; } set { _NUMERO = value; } }
            string _BAIRRO = "";
            public string BAIRRO { get { return _BAIRRO; } set { _BAIRRO = value; } }
            string _CIDADE = "";
            public string CIDADE { get { return _CIDADE; } set { _CIDADE = value; } }
            string _UF = "";
            public string UF { get { return _UF; } set { _UF = value; } }
            string _TELEFONE = "";
            public string TELEFONE { get { return _TELEFONE; } set { _TELEFONE = value; } }
            string _OBS = "";
            public string OBS { get { return _OBS; } set { _OBS = value; } }
            string _SINCRONIZADO = "";
            public string SINCRONIZADO { get { return _SINCRONIZADO; } set { _SINCRONIZADO = value; } }
            string _TIPO_ENDERECO = "";
            public string TIPO_ENDERECO { get { return _TIPO_ENDERECO; } set { _TIPO_ENDERECO = value; } }
            string _COMPLEMENTO = "";
            public string COMPLEMENTO { get { return _COMPLEMENTO; } set { _COMPLEMENTO = value; } }
            string _DT_HORA_CAD = "";
            public string DT_HORA_CAD { get { return _DT_HORA_CAD; } set { _DT_HORA_CAD = value; } }
            string _DT_HORA_ALTER = "";
            public string DT_HORA_ALTER { get { return _DT_HORA_ALTER; } set { _DT_HORA_ALTER = value; } }
            string _AUTORIZADO = "";
            public string AUTORIZADO { get { return _AUTORIZADO; } set { _AUTORIZADO = value; } }
            string _MOTIVO_N_AUTORIZADO = "";
            public string MOTIVO_N_AUTORIZADO { get { return _MOTIVO_N_AUTORIZADO; } set { _MOTIVO_N_AUTORIZADO = value; } }
            int _CPG = 0;
            public int CPG { get { return _CPG; } set { _CPG = value; } }
            string _IE = "";
            public string IE { get { return _IE; } set { _IE = value; } }
            string _EMAIL = "";
            public string EMAIL { get { return _EMAIL; } set { _EMAIL = value; } }
        }

        /// <summary>
        /// One address as read from a Cliente_Interno_Enderecos element. Unlike PreCli, the string
        /// fields have no initializer, so any element absent from the XML leaves its field null
        /// when it is passed to the stored procedure.
        /// </summary>
        public class PreCliEndereco
        {
            int _CODIGO;
            int _COD_ENDERECO;
            string _CNPJ_CPF;
            string _APELIDO;
            string _ENDERECO;
            string _NUMERO;
            string _COMPLEMENTO;
            string _BAIRRO;
            string _CIDADE;
            string _CEP;
            string _UF;
            string _TIPO;
            string _PADRAO;
            int _TEMPO_SERVICO;      
            string _HORARIO_ENTREGA_INI_1;
            string _HORARIO_ENTREGA_FIM_1;
            string _HORARIO_ENTREGA_INI_2;
            string _HORARIO_ENTREGA_FIM_2;


            public int CODIGO { get { return _CODIGO; } set { _CODIGO = value; } }
            public int COD_ENDERECO { get { return _COD_ENDERECO; } set { _COD_ENDERECO = value; } }
            public string CNPJ_CPF { get { return _CNPJ_CPF; } set { _CNPJ_CPF = value; } }
            public string APELIDO { get { return _APELIDO; } set { _APELIDO = value; } }
            public string ENDERECO { get { return _ENDERECO; } set { _ENDERECO = value; } }
            public string NUMERO { get { return _NUMERO; } set { _NUMERO = value; } }
            public string COMPLEMENTO { get { return _COMPLEMENTO; } set { _COMPLEMENTO = value; } }
            public string BAIRRO { get { return _BAIRRO; } set { _BAIRRO = value; } }
            public string CIDADE { get { return _CIDADE; } set { _CIDADE = value; } }
            public string CEP { get { return _CEP; } set { _CEP = value; } }
            public string UF { get { return _UF; } set { _UF = value; } }
            public string TIPO { get { return _TIPO; } set { _TIPO = value; } }
            public string PADRAO { get { return _PADRAO; } set { _PADRAO = value; } }
            public int TEMPO_SERVICO { get { return _TEMPO_SERVICO; } set { _TEMPO_SERVICO = value; } }
            public string HORARIO_ENTREGA_INI_1 { get { return _HORARIO_ENTREGA_INI_1; } set { _HORARIO_ENTREGA_INI_1 = value; } }
            public string HORARIO_ENTREGA_FIM_1 { get { return _HORARIO_ENTREGA_FIM_1; } set { _HORARIO_ENTREGA_FIM_1 = value; } }
            public string HORARIO_ENTREGA_INI_2 { get { return _HORARIO_ENTREGA_INI_2; } set { _HORARIO_ENTREGA_INI_2 = value; } }
            public string HORARIO_ENTREGA_FIM_2 { get { return _HORARIO_ENTREGA_FIM_2; } set { _HORARIO_ENTREGA_FIM_2 = value; } }
        }
        #endregion

        #region GLOBAIS

        /// <summary>
        /// Class-level copy of the customer columns. Only _SetInicialValuesPreCliente and the
        /// _InsertPreCliente overload that opens its own connection read or write these fields. The
        /// XML import path passes PreCli objects instead.
        /// </summary>
        private int _CODIGO;
        private string _CNPJ_CPF;
        private string _RAZAO_SOCIAL;
        private string _NOME_FANTASIA;
        private string _CEP;
        private string _ENDERECO;
        private string _NUMERO;
        private string _BAIRRO;
        private string _CIDADE;
        private string _UF;
        private string _TELEFONE;
        private string _OBS;
        private string _SINCRONIZADO;
        private string _TIPO_ENDERECO;
        private string _COMPLEMENTO;
        private string _DT_HORA_CAD;
        private string _DT_HORA_ALTER;
        private string _AUTORIZADO;
        private string _MOTIVO_N_AUTORIZADO;
        private int _CPG;
        private string _IE;
        private string _EMAIL;

        private int _COD_EMP = 1;

        #endregion

        #region <CONSTRUTORES>

        /// <summary>
        /// _job supplies ID_JOB for the JobLog entries written by Inserir and by the
        /// self-connecting helpers.
        /// </summary>
        BrireZa.Servico.Jobs _job;
        BrireZa.Servico.ProcessoCarga _processcarga;

        /// <summary>
        /// Stores the job context; nothing is parsed or opened until Inserir is called.
        /// </summary>
        public PreClientes(BrireZa.Servico.Jobs job, BrireZa.Servico.ProcessoCarga processcarga)
        {
            _job = job;
            _processcarga = processcarga;
            _XML = null;
        }

        #endregion

        #region <XML>

        /// <summary>
        /// Holds the result of one parse. Both lists are created in the constructor, so they are
        /// never null, only empty. Addresses are not nested under their customer; LerXML pairs them
        /// later by CNPJ_CPF.
        /// </summary>
        public class GPreCli
        {
            private System.Collections.Generic.List<PreClientes.PreCli> _Cliente;
            public System.Collections.Generic.List<PreClientes.PreCli> Cliente
            {
                get { return _Cliente; }
                set { _Cliente = value; }
            }
            private System.Collections.Generic.List<PreClientes.PreCliEndereco> _Enderecos;
            public System.Collections.Generic.List<PreClientes.PreCliEndereco> Enderecos
            {
                get { return _Enderecos; }
                set { _Enderecos = value; }
            }

            public GPreCli()
            {
                Cliente = new System.Collections.Generic.List<BrireZa.Sistema.PreClientes.PreCli>();
                Enderecos = new System.Collections.Generic.List<BrireZa.Sistema.PreClientes.PreCliEndereco>();
            }
        }

        public class PreCliXML
        {
            private PreClientes.GPreCli _Cliente;
            public PreClientes.GPreCli Cliente
            {
                get { return _Cliente; }
                set { _Cliente = value; }
            }

            /// <summary>
            /// Parses the document eagerly in the constructor. xmldoc["Clientes"] is the first
            /// child element named Clientes; if there is none, the indexer yields null and the
            /// Count check throws NullReferenceException.
            /// </summary>
            public PreCliXML(XmlDocument xmldoc)
            {
                Cliente = new PreClientes.GPreCli();
                // Parsing only happens when at least one Cliente_Interno exists anywhere under
                // Clientes. A document with addresses but no customers yields two empty lists.
                if (xmldoc["Clientes"].GetElementsByTagName("Cliente_Interno").Count > 0)
                {
                    PreClientes.PreCli cli;
                    PreClientes.PreCliEndereco end;

                    // XmlNodeReader walks the Clientes subtree once, forward only. Each inner loop
                    // consumes nodes up to its record's closing tag, and the outer loop then
                    // resumes from there.
                    XmlNodeReader rd = new XmlNodeReader(xmldoc["Clientes"]);
                    while (rd.Read())
                    {
                        // Container names are compared case-sensitively here, while field names
                        // below are upper-cased before comparison. For example, <codigo> and
                        // <CODIGO> both fill CODIGO, but <cliente_interno> is not recognised as a
                        // record.
                        if ((rd.NodeType == XmlNodeType.Element) && (rd.Name == "Cliente_Interno"))
                        {
                            cli = new PreClientes.PreCli();
                            while (rd.Read())
                            {
                                if (rd.NodeType == XmlNodeType.Element)
                                {
                                    // For a non-empty element, Read() moves onto its content, and
                                    // that node's Value is the text. For <X/> or <X></X>, Value is
                                    // "", so string fields become "" and int.Parse("") throws
                                    // FormatException. That exception propagates out of the
                                    // constructor, and LerXML wraps it. Elements with unlisted
                                    // names are skipped.
                                    if (rd.Name.ToUpper() == "CODIGO") { if (!rd.IsEmptyElement) rd.Read(); cli.CODIGO = int.Parse(rd.Value); }
                                    else if (rd.Name.ToUpper() == "CNPJ_CPF") { if (!rd.IsEmptyElement) rd.Read(); cli.CNPJ_CPF = rd.Value; }
                                    else if (rd.Name.ToUpper() == "RAZAO_SOCIAL") { if (!rd.IsEmptyElement) rd.Read(); cli.RAZAO_SOCIAL = rd.Value; }
                                    else if (rd.Name.ToUpper() == "NOME_FANTASIA") { if (!rd.IsEmptyElement) rd.Read(); cli.NOME_FANTASIA = rd.Value; }
                                    else if (rd.Name.ToUpper() == "CEP") { if (!rd.IsEmptyElement) rd.Read(); cli.CEP = rd.Value; }
                                    else if (rd.Name.ToUpper() == "ENDERECO") { if (!rd.IsEmptyElement) rd.Read(); cli.ENDERECO = rd.Value; }
                                    else if (rd.Name.ToUpper() == "NUMERO") { if (!rd.IsEmptyElement) rd.Read(); cli.NUMERO = rd.Value; }
                                    else if (rd.Name.ToUpper() == "BAIRRO") { if (!rd.IsEmptyElement) rd.Read(); cli.BAIRRO = rd.Value; }
                                    else if (rd.Name.ToUpper() == "CIDADE") { if (!rd.IsEmptyElement) rd.Read(); cli.CIDADE = rd.Value; }
                                    else if (rd.Name.ToUpper() == "UF") { if (!rd.IsEmptyElement) rd.Read(); cli.UF = rd.Value; }
                                    else if (rd.Name.ToUpper() == "TELEFONE") { if (!rd.IsEmptyElement) rd.Read(); cli.TELEFONE = rd.Value; }
                                    else if (rd.Name.ToUpper() == "OBS") { if (!rd.IsEmptyElement) rd.Read(); cli.OBS = rd.Value; }
                                    else if (rd.Name.ToUpper() == "SINCRONIZADO") { if (!rd.IsEmptyElement) rd.Read(); cli.SINCRONIZADO = rd.Value; }
                                    else if (rd.Name.ToUpper() == "TIPO_ENDERECO") { if (!rd.IsEmptyElement) rd.Read(); cli.TIPO_ENDERECO = rd.Value; }
                                    else if (rd.Name.ToUpper() == "COMPLEMENTO") { if (!rd.IsEmptyElement) rd.Read(); cli.COMPLEMENTO = rd.Value; }
                                    else if (rd.Name.ToUpper() == "DT_HORA_CAD") { if (!rd.IsEmptyElement) rd.Read(); cli.DT_HORA_CAD = rd.Value; }
                                    else if (rd.Name.ToUpper() == "DT_HORA_ALTER") { if (!rd.IsEmptyElement) rd.Read(); cli.DT_HORA_ALTER = rd.Value; }
                                    else if (rd.Name.ToUpper() == "AUTORIZADO") { if (!rd.IsEmptyElement) rd.Read(); cli.AUTORIZADO = rd.Value; }
                                    else if (rd.Name.ToUpper() == "MOTIVO_N_AUTORIZADO") { if (!rd.IsEmptyElement) rd.Read(); cli.MOTIVO_N_AUTORIZADO = rd.Value; }
                                    else if (rd.Name.ToUpper() == "CPG") { if (!rd.IsEmptyElement) rd.Read(); cli.CPG = int.Parse(rd.Value); }
                                    else if (rd.Name.ToUpper() == "IE") { if (!rd.IsEmptyElement) rd.Read(); cli.IE = rd.Value; }
                                    else if (rd.Name.ToUpper() == "EMAIL") { if (!rd.IsEmptyElement) rd.Read(); cli.EMAIL = rd.Value; }
                                }
                                else if ((rd.NodeType == XmlNodeType.EndElement) && (rd.Name == "Cliente_Interno"))
                                {
                                    // The customer is added only when its closing tag is reached,
                                    // then the inner loop exits with the reader on that end tag.
                                    Cliente.Cliente.Add(cli);
                                    break;
                                }
                            }
                        }
                        // This is a separate if, not an else. After a customer block the reader
                        // sits on an EndElement, so this test fails and the outer loop simply
                        // reads on.
                        if ((rd.NodeType == XmlNodeType.Element) && (rd.Name == "Cliente_Interno_Enderecos"))
                        {
                            end = new PreClientes.PreCliEndereco();
                            while (rd.Read())
                            {
                                if (rd.NodeType == XmlNodeType.Element)
                                {
                                    // CODIGO, COD_ENDERECO and TEMPO_SERVICO are parsed with
                                    // int.Parse, so an empty or non-numeric value in any of them
                                    // throws and aborts the whole parse.
                                    if (rd.Name.ToUpper() == "CODIGO") { if (!rd.IsEmptyElement) rd.Read(); end.CODIGO = int.Parse(rd.Value); }
                                    else if (rd.Name.ToUpper() == "COD_ENDERECO") { if (!rd.IsEmptyElement) rd.Read(); end.COD_ENDERECO = int.Parse(rd.Value); }
                                    else if (rd.Name.ToUpper() == "CNPJ_CPF") { if (!rd.IsEmptyElement) rd.Read(); end.CNPJ_CPF = rd.Value; }
                                    else if (rd.Name.ToUpper() == "APELIDO") { if (!rd.IsEmptyElement) rd.Read(); end.APELIDO = rd.Value; }
                                    else if (rd.Name.ToUpper() == "ENDERECO") { if (!rd.IsEmptyElement) rd.Read(); end.ENDERECO = rd.Value; }
                                    else if (rd.Name.ToUpper() == "NUMERO") { if (!rd.IsEmptyElement) rd.Read(); end.NUMERO = rd.Value; }
                                    else if (rd.Name.ToUpper() == "COMPLEMENTO") { if (!rd.IsEmptyElement) rd.Read(); end.COMPLEMENTO = rd.Value; }
                                    else if (rd.Name.ToUpper() == "BAIRRO") { if (!rd.IsEmptyElement) rd.Read(); end.BAIRRO = rd.Value; }
                                    else if (rd.Name.ToUpper() == "CIDADE") { if (!rd.IsEmptyElement) rd.Read(); end.CIDADE = rd.Value; }
                                    else if (rd.Name.ToUpper() == "CEP") { if (!rd.IsEmptyElement) rd.Read(); end.CEP = rd.Value; }
                                    else if (rd.Name.ToUpper() == "UF") { if (!rd.IsEmptyElement) rd.Read(); end.UF = rd.Value; }
                                    else if (rd.Name.ToUpper() == "TIPO") { if (!rd.IsEmptyElement) rd.Read(); end.TIPO = rd.Value; }
                                    else if (rd.Name.ToUpper() == "PADRAO") { if (!rd.IsEmptyElement) rd.Read(); end.PADRAO = rd.Value; }
                                    else if (rd.Name.ToUpper() == "TEMPO_SERVICO") { if (!rd.IsEmptyElement) rd.Read(); end.TEMPO_SERVICO = int.Parse(rd.Value); }
                                    else if (rd.Name.ToUpper() == "HORARIO_ENTREGA_INI_1") { if (!rd.IsEmptyElement) rd.Read(); if (rd.NodeType == XmlNodeType.Text) end.HORARIO_ENTREGA_INI_1 = rd.Value; else end.HORARIO_ENTREGA_INI_1 = ""; }
                                    else if (rd.Name.ToUpper() == "HORARIO_ENTREGA_FIM_1") { if (!rd.IsEmptyElement) rd.Read(); if (rd.NodeType == XmlNodeType.Text) end.HORARIO_ENTREGA_FIM_1 = rd.Value; else end.HORARIO_ENTREGA_FIM_1 = ""; }
                                    else if (rd.Name.ToUpper() == "HORARIO_ENTREGA_INI_2") { if (!rd.IsEmptyElement) rd.Read(); if (rd.NodeType == XmlNodeType.Text) end.HORARIO_ENTREGA_INI_2 = rd.Value; else end.HORARIO_ENTREGA_INI_2 = ""; }
                                    else if (rd.Name.ToUpper() == "HORARIO_ENTREGA_FIM_2") { if (!rd.IsEmptyElement) rd.Read(); if (rd.NodeType == XmlNodeType.Text) end.HORARIO_ENTREGA_FIM_2 = rd.Value; else end.HORARIO_ENTREGA_FIM_2 = ""; }
                                }
                                else if ((rd.NodeType == XmlNodeType.EndElement) && (rd.Name == "Cliente_Interno_Enderecos"))
                                {
                                    // Each address is kept regardless of whether any customer in
                                    // the file shares its CNPJ_CPF.
                                    Cliente.Enderecos.Add(end);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Backing field for XML; the constructor sets it to null.
        /// </summary>
        private PreCliXML _XML;

        private PreCliXML XML
        {
            get { return _XML; }
            set { _XML = value; }
        }

        #endregion


        /// <summary>
        /// Returns how many customers were parsed, counting skipped and failed ones. For example,
        /// if a file has 3 customers and one insert fails, LerXML returns 3 with qtd_erros = 1.
        /// This method then throws, so the caller never receives the 3. Every exception, including
        /// parse errors, is logged once more with TIPO "E" and rethrown carrying that log text.
        /// </summary>
        public int Inserir(CAD_MSSQL.Conexao conexaoDB, string ID_PDA, int COD_VEND, string NomeXML, XmlDocument xmldoc, string WebServCaptura)
        {

            int qtd_erros = 0;
            int qtd_itens = 0;

            try
            {
                // The job ID comes from the Jobs object given to the constructor, not from a
                // parameter.
                qtd_itens = LerXML(conexaoDB, _job.ID_JOB, ID_PDA, COD_VEND, NomeXML, xmldoc, out qtd_erros, WebServCaptura);

                if (qtd_erros > 0)
                    throw new Exception("ERRO - Método .Inserir() Pré-Cliente PDA " + ID_PDA + " : Arquivo " + NomeXML);
            }
            catch (Exception ex)
            {
                BrireZa.Servico.JobLog joblog = new BrireZa.Servico.JobLog();
                joblog.ID_JOB = _job.ID_JOB;
                joblog.TEXTO_LOG = "ERRO - Método .Inserir() de pre-cliente : " + ex.Message.ToString();
                joblog.TEMPO_DURACAO = "0";
                joblog.ID_PDA = ID_PDA;
                joblog.TIPO = "E";
                joblog.Inserir();

                throw new Exception(joblog.TEXTO_LOG);
            }
            return qtd_itens;
        }

        /// <summary>
        /// Parses the document, then processes customers one at a time, so one failed customer does
        /// not undo the ones already committed. qtd_erros is assigned only on normal return; any
        /// exception leaves through the outer catch instead.
        /// </summary>
        private int LerXML(CAD_MSSQL.Conexao conexaoDB, int ID_JOB, string ID_PDA, int COD_VEND, string NomeXML, XmlDocument xmldoc, out int qtd_erros, string WsCaptura)
        {
            int erros = 0;
            int itens = 0;
            try
            {

                PreClientes.PreCliXML objConfigXML = new PreClientes.PreCliXML(xmldoc);

                // An empty customer list is treated as an error rather than as zero work. The
                // exception below is rewrapped by the outer catch.
                if (objConfigXML.Cliente.Cliente.Count > 0)
                {
                    itens = objConfigXML.Cliente.Cliente.Count;

                    foreach (PreClientes.PreCli clientes in objConfigXML.Cliente.Cliente)
                    {
                        // A true result means a pending pre-registration for this CNPJ_CPF already
                        // exists, so the customer is skipped with an alert. This check runs before
                        // the per-customer try. An exception from it is not counted as a
                        // per-customer error; it aborts the remaining customers and reaches
                        // Inserir through the outer catch.
                        if (!_ValidaPreCliente(conexaoDB, ID_JOB, ID_PDA, COD_VEND, clientes))
                        {
                            try
                            {
                                // The transaction groups the customer row with its address rows,
                                // so a failed address also removes the customer insert.
                                conexaoDB.BeginTransacao();

                                this._InsertPreCliente(conexaoDB, ID_JOB, ID_PDA, COD_VEND, clientes);



                                // The full address list is scanned once per customer, and matching
                                // is exact string equality on CNPJ_CPF. Addresses whose CNPJ_CPF
                                // matches no inserted customer are never written.
                                foreach (PreClientes.PreCliEndereco enderecos in objConfigXML.Cliente.Enderecos)
                                {
                                    if (enderecos.CNPJ_CPF == clientes.CNPJ_CPF)
                                    {
                                        try
                                        {
                                            this._InsertPreCliEndereco(conexaoDB, ID_JOB, ID_PDA, COD_VEND, enderecos);
                                        }
                                        catch (Exception ex)
                                        {
                                            // Adds the CNPJ to the message. The catch below then
                                            // rolls back the whole customer.
                                            throw new Exception("Erro ao ler Endereços de CNPJ " + enderecos.CNPJ_CPF + ". Msg.Orig.: " + ex.Message);
                                        }
                                    }
                                }

                                conexaoDB.CommitTransacao();
                            }
                            catch (Exception ex)
                            {
                                // Rolls back, counts the failure, logs it, and continues with the
                                // next customer.
                                conexaoDB.RollbackTransacao();
                                erros++;

                                BrireZa.Servico.JobLog joblog = new BrireZa.Servico.JobLog();
                                joblog.ID_JOB = ID_JOB;
                                joblog.TEXTO_LOG = "Erro ao Ler Arquivo de Pré Cadastro de Clietes " + NomeXML + "- PDA " + ID_PDA + ". Msg. Original : " + ex.Message.ToString();
                                joblog.TEMPO_DURACAO = "0";
                                joblog.ID_PDA = ID_PDA;
                                joblog.TIPO = "E";
                                joblog.Inserir();
                            }
                        }
                        else
                        {
                            // Skipped duplicates are logged with TIPO "A" and do not add to the
                            // error count.
                            BrireZa.Servico.JobLog joblog = new BrireZa.Servico.JobLog();
                            joblog.ID_JOB = ID_JOB;
                            joblog.TEXTO_LOG = "Alerta: Pré-Cliente " + clientes.RAZAO_SOCIAL + " CNPJ/CPF: " + clientes.CNPJ_CPF + " teve sua captura ignorada, por já estar presente no processo de aprovação de cadastro";
                            joblog.TEMPO_DURACAO = "0";
                            joblog.ID_PDA = ID_PDA;
                            joblog.TIPO = "A";
                            joblog.Inserir();
                        }
                    }
                }
                else
                {

                    throw new Exception("Arquivo sem dados de Pré Cadastro de Clientes!");
                }


            }
            catch (Exception ex)
            {
                // Wraps every failure, including parse errors and the empty-file case, with the
                // file name; Inserir logs it again.
                throw new Exception("Erro ao ler arquivo Pré Cadastro de Clientes " + NomeXML + " . Msg. Orig.: " + ex.Message);
            }
            qtd_erros = erros;
            return itens;
        }

        #region REGRAS DE NEGÓCIO PRÉ-CLIENTES

        /// <summary>
        /// Resets the class-level fields to the same defaults that PreCli uses: "" for strings and
        /// 0 for the ints.
        /// </summary>
        private void _SetInicialValuesPreCliente()
        {
            _CODIGO = 0;
            _CNPJ_CPF = "";
            _RAZAO_SOCIAL = "";
            _NOME_FANTASIA = "";
            _CEP = "";
            _ENDERECO = "";
            _NUMERO = "";
            _BAIRRO = "";
            _CIDADE = "";
            _UF = "";
            _TELEFONE = "";
            _OBS = "";
            _SINCRONIZADO = "";
            _TIPO_ENDERECO = "";
            _COMPLEMENTO = "";
            _DT_HORA_CAD = "";
            _DT_HORA_ALTER = "";
            _AUTORIZADO = "";
            _MOTIVO_N_AUTORIZADO = "";
            _CPG = 0;
            _IE = "";
            _EMAIL = "";
        }

        /// <summary>
        /// Opens and disposes its own connection, so it runs outside any transaction held by the
        /// caller. Values come from the class-level fields. Errors are logged under _job.ID_JOB and
        /// swallowed, so the caller cannot tell a failed insert from a successful one.
        /// </summary>
        private void _InsertPreCliente(int ID_JOB, string ID_PDA, int COD_VEND)
        {
            try
            {
                using (CAD_MSSQL.Conexao conexaoDB = new CAD_MSSQL.Conexao())
                {
                    // The second argument of each AddParametro call below is the parameter size
                    // given to the command, such as 14 for CNPJ_CPF and 2 for UF.
                    CAD_MSSQL.Comando objComando = new CAD_MSSQL.Comando(conexaoDB, "SP_PDA_INT_TCLIENTES_PRECADASTRO");

                    objComando.AddParametro("@PCOD_EMP", this._COD_EMP);
                    objComando.AddParametro("@PCOD_VEND", COD_VEND);
                    objComando.AddParametro("@PID_PDA", ID_PDA, 5);
                    objComando.AddParametro("@PCODIGO", _CODIGO);
                    objComando.AddParametro("@PCNPJ_CPF", _CNPJ_CPF, 14);
                    objComando.AddParametro("@PRAZAO_SOCIAL", _RAZAO_SOCIAL, 60);
                    objComando.AddParametro("@PNOME_FANTASIA", _NOME_FANTASIA, 40);
                    objComando.AddParametro("@PCEP", _CEP, 9);
                    objComando.AddParametro("@PENDERECO", _ENDERECO, 60);
                    objComando.AddParametro("@PNUMERO", _NUMERO, 10);
                    objComando.AddParametro("@PCOMPLEMENTO", _COMPLEMENTO, 60);
                    objComando.AddParametro("@PBAIRRO", _BAIRRO, 40);
                    objComando.AddParametro("@PCIDADE", _CIDADE, 40);
                    objComando.AddParametro("@PUF", _UF, 2);
                    objComando.AddParametro("@PTELEFONE", _TELEFONE, 40);
                    objComando.AddParametro("@POBS", _OBS, 150);
                    objComando.AddParametro("@PTIPO_ENDERECO", _TIPO_ENDERECO, 1);
                    objComando.AddParametro("@PDT_HORA_CAD", _DT_HORA_CAD, 17);
                    objComando.AddParametro("@PDT_HORA_ALTER", _DT_HORA_ALTER, 17);
                    objComando.AddParametro("@PCPG", _CPG);
                    objComando.AddParametro("@PIE", _IE, 18);
                    objComando.AddParametro("@PEMAIL", _EMAIL, 80);

                    objComando.ExecutaStoredProc();
                }
            }
            catch (Exception ex)
            {
                BrireZa.Servico.JobLog joblog = new BrireZa.Servico.JobLog();
                joblog.ID_JOB = _job.ID_JOB;
                joblog.TEXTO_LOG = "Insert : Erro Inclusão de Pré-Cliente " + ID_PDA + " - Vendedor: " + COD_VEND.ToString() + ". Msg. Orig.:" + ex.Message.ToString();
                joblog.TEMPO_DURACAO = "0";
                joblog.ID_PDA = ID_PDA;
                joblog.TIPO = "E";
                joblog.Inserir();
            }
        }

        /// <summary>
        /// Runs on the caller's connection, the one on which LerXML began the transaction. Any
        /// exception is rethrown with only its message, which LerXML catches to roll back.
        /// </summary>
        private void _InsertPreCliente(CAD_MSSQL.Conexao conexaoDB, int ID_JOB, string ID_PDA, int COD_VEND, PreClientes.PreCli Cli)
        {
            try
            {
                CAD_MSSQL.Comando objComando = new CAD_MSSQL.Comando(conexaoDB, "SP_PDA_INT_TCLIENTES_PRECADASTRO");

                objComando.AddParametro("@PCOD_EMP", this._COD_EMP);
                objComando.AddParametro("@PCOD_VEND", COD_VEND);
                objComando.AddParametro("@PID_PDA", ID_PDA, 5);
                objComando.AddParametro("@PCODIGO", Cli.CODIGO);
                objComando.AddParametro("@PCNPJ_CPF", Cli.CNPJ_CPF, 14);
                objComando.AddParametro("@PRAZAO_SOCIAL", Cli.RAZAO_SOCIAL, 60);
                objComando.AddParametro("@PNOME_FANTASIA", Cli.NOME_FANTASIA, 40);
                objComando.AddParametro("@PCEP", Cli.CEP, 9);
                objComando.AddParametro("@PENDERECO", Cli.ENDERECO, 60);
                objComando.AddParametro("@PNUMERO", Cli.NUMERO, 10);
                objComando.AddParametro("@PCOMPLEMENTO", Cli.COMPLEMENTO, 60);
                objComando.AddParametro("@PBAIRRO", Cli.BAIRRO, 40);
                objComando.AddParametro("@PCIDADE", Cli.CIDADE, 40);
                objComando.AddParametro("@PUF", Cli.UF, 2);
                objComando.AddParametro("@PTELEFONE", Cli.TELEFONE, 40);
                objComando.AddParametro("@POBS", Cli.OBS, 150);
                objComando.AddParametro("@PTIPO_ENDERECO", Cli.TIPO_ENDERECO, 1);
                // DT_HORA_CAD is normalised to dd/MM/yyyy HH:mm. If positions 2 and 5 are "/", the
                // value is taken as dd/MM/yy HH:mm: "25/12/23 14:30" becomes "25/12/2023 14:30",
                // with "20" prefixed to the year. Otherwise it is read as yyyy-MM-dd?HH:mm:
                // "2023-12-25T14:30:00" gives day (8,2)="25", month (5,2)="12", year (0,4)="2023"
                // and time (11,5)="14:30", producing the same result. Shorter strings, including
                // "", make Substring throw.
                if (Cli.DT_HORA_CAD.Substring(2, 1) == "/" && Cli.DT_HORA_CAD.Substring(5, 1) == "/")
                    objComando.AddParametro("@PDT_HORA_CAD", Cli.DT_HORA_CAD.Substring(0, 2) + "/" + Cli.DT_HORA_CAD.Substring(3, 2) + "/20" + Cli.DT_HORA_CAD.Substring(6, 2) + " " + Cli.DT_HORA_CAD.Substring(9, 5), 17);
                else
                    objComando.AddParametro("@PDT_HORA_CAD", Cli.DT_HORA_CAD.Substring(8, 2) + "/" + Cli.DT_HORA_CAD.Substring(5, 2) + "/" + Cli.DT_HORA_CAD.Substring(0, 4) + " " + Cli.DT_HORA_CAD.Substring(11, 5), 17);

                // DT_HORA_ALTER is passed exactly as read, with no date conversion.
                objComando.AddParametro("@PDT_HORA_ALTER", Cli.DT_HORA_ALTER, 17);
                objComando.AddParametro("@PCPG", Cli.CPG);
                objComando.AddParametro("@PIE", Cli.IE, 18);
                objComando.AddParametro("@PEMAIL", Cli.EMAIL, 80);

                objComando.ExecutaStoredProc();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Opens its own connection and returns true when any TCLIENTES_PRECADASTRO row with this
        /// CNPJ_CPF has SINCRONIZADO = 'N'. On an exception it logs and returns false, so a failed
        /// check reads as "no pending record".
        /// </summary>
        private bool _ValidaPreCliente(int ID_JOB, string ID_PDA, int COD_VEND, string CNPJ_CPF)
        {
            bool flag = false;
            try
            {
                using (CAD_MSSQL.Conexao conexaoDB = new CAD_MSSQL.Conexao())
                {
                    CAD_MSSQL.Comando objComando = new CAD_MSSQL.Comando(conexaoDB, "SELECT CNPJ_CPF FROM TCLIENTES_PRECADASTRO WHERE CNPJ_CPF = @PCNPJ_CPF AND SINCRONIZADO = 'N' ");
                    objComando.AddParametro("@PCNPJ_CPF", CNPJ_CPF, 14);

                    System.Data.IDataReader fdr = (System.Data.IDataReader)objComando.ExecutaQuery(CSB.ReturnType.DataReader);
                    if (fdr.Read())
                        flag = true;
                    else
                        flag = false;
                }
            }
            catch (Exception ex)
            {
                BrireZa.Servico.JobLog joblog = new BrireZa.Servico.JobLog();
                joblog.ID_JOB = _job.ID_JOB;
                joblog.TEXTO_LOG = "Get : Erro Validação de Pré-Cliente " + ID_PDA + " - Vendedor: " + COD_VEND.ToString() + ". Msg. Orig.:" + ex.Message.ToString();
                joblog.TEMPO_DURACAO = "0";
                joblog.ID_PDA = ID_PDA;
                joblog.TIPO = "E";
                joblog.Inserir();
            }
            return flag;
        }

        /// <summary>
        /// Runs on the shared connection, before LerXML begins the transaction. ISNULL turns "no
        /// matching row" into the literal 'N', so the scalar holds either the stored CNPJ_CPF or
        /// "N". If more than one pending row matches, the subquery raises a SQL Server error, which
        /// is rethrown here.
        /// </summary>
        private bool _ValidaPreCliente(CAD_MSSQL.Conexao conexaoDB, int ID_JOB, string ID_PDA, int COD_VEND, PreClientes.PreCli Cli)
        {
            bool flag = false;
            try
            {
                CAD_MSSQL.Comando objComando = new CAD_MSSQL.Comando(conexaoDB, @"SELECT ISNULL((SELECT CNPJ_CPF FROM TCLIENTES_PRECADASTRO WHERE CNPJ_CPF = @PCNPJ_CPF AND SINCRONIZADO = 'N'),'N') CNPJ_CPF");
                objComando.AddParametro("@PCNPJ_CPF", Cli.CNPJ_CPF, 14);

                string _CNPJ_CPF = (string)objComando.ExecutaExecuteScalar();
                if (_CNPJ_CPF != "N")
                    flag = true;
                else
                    flag = false;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return flag;
        }

        /// <summary>
        /// Inserts one address through PRC_PDA_INT_TCLIEND_PRECAD on the caller's connection,
        /// inside LerXML's transaction. Null fields are passed as they are, because PreCliEndereco
        /// has no defaults.
        /// </summary>
        private void _InsertPreCliEndereco(CAD_MSSQL.Conexao conexaoDB, int ID_JOB, string ID_PDA, int COD_VEND, PreClientes.PreCliEndereco End)
        {
            try
            {
                CAD_MSSQL.Comando objComando = new CAD_MSSQL.Comando(conexaoDB, "PRC_PDA_INT_TCLIEND_PRECAD");

                objComando.AddParametro("@PCOD_EMP", this._COD_EMP);
                objComando.AddParametro("@PCOD_ENDERECO", End.COD_ENDERECO);
                objComando.AddParametro("@PCOD_VEND", COD_VEND);
                objComando.AddParametro("@PID_PDA", ID_PDA, 5);
                objComando.AddParametro("@PCODIGO", End.CODIGO);
                objComando.AddParametro("@PCNPJ_CPF", End.CNPJ_CPF, 14);
                objComando.AddParametro("@PAPELIDO", End.APELIDO, 50);
                objComando.AddParametro("@PENDERECO", End.ENDERECO, 100);
                objComando.AddParametro("@PNUMERO", End.NUMERO, 6);
                objComando.AddParametro("@PCOMPLEMENTO", End.COMPLEMENTO, 60);
                objComando.AddParametro("@PBAIRRO", End.BAIRRO, 40);
                objComando.AddParametro("@PCIDADE", End.CIDADE, 40);
                // The address CEP is sent with size 8, while the customer insert uses size 9 for
                // its CEP.
                objComando.AddParametro("@PCEP", End.CEP, 8);
                objComando.AddParametro("@PUF", End.UF, 2);
                objComando.AddParametro("@PTIPO", End.TIPO, 1);
                objComando.AddParametro("@PPADRAO", End.PADRAO, 1);

                // Every imported address is sent as active ("S"); no value from the XML affects
                // this flag.
                objComando.AddParametro("@PATIVO", "S", 1);

                objComando.AddParametro("@PTEMPO_SERVICO", End.TEMPO_SERVICO);

                // The delivery windows are sent with size 5, matching an HH:mm value such as
                // "08:00". An empty time element arrives here as "".
                objComando.AddParametro("@PHORARIO_ENTREGA_INI_1", End.HORARIO_ENTREGA_INI_1, 5);
                objComando.AddParametro("@PHORARIO_ENTREGA_FIM_1", End.HORARIO_ENTREGA_FIM_1, 5);
                objComando.AddParametro("@PHORARIO_ENTREGA_INI_2", End.HORARIO_ENTREGA_INI_2, 5);
                objComando.AddParametro("@PHORARIO_ENTREGA_FIM_2", End.HORARIO_ENTREGA_FIM_2, 5);

                objComando.ExecutaStoredProc();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        #endregion
    }
}
