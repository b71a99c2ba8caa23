/*
 * Imports MotNVendaInterno records sent with an ID_PDA from an XML document and writes each one
 * through SP_PDA_INT_NAO_VENDA; GetMotNVenda separately hands SP_PDA_CONS_MOT_NVENDA's rows to
 * Segmento.AtribuiDataSet. Inserir calls LerXML, which walks each MotNVendaInterno element, resets
 * the instance fields, fills them from the child elements, and on the closing tag looks up
 * COD_VEND and calls _InsertMotNVda, which reads those same fields. One instance holds one record
 * at a time in its fields, so the reset, fill and insert steps must stay within one element.
 * Per-record errors are counted and logged, and Inserir turns any count above zero into an
 * exception.
 */
using System;
using System.Data;
using CAD_MSSQL;
using System.Xml;
using BrireZa.Servico;
using CSB;

namespace BrireZa.Sistema
{
    public class MotivoNVenda
    {

        /// <summary>
        /// The company is fixed at 1 for every record and the reset leaves it alone, unlike
        /// _COD_DIV, which the reset sets to 1.
        /// </summary>
        private int _COD_EMP = 1;
        /// <summary>
        /// These fields, down to _GPS_ENDERECO, hold the record being read: LerXML fills them and
        /// _InsertMotNVda sends them, so they only hold one record between a reset and its insert.
        /// </summary>
        private int _COD_VEND;
        private int _COD_DIV;
        private int _COD_MOTNVENDA_PDA;
        private int _COD_MOTIVO;
        private int _COD_CLI;
        private string _DATA_NVENDA;
        private string _S_HORACAD;
        private string _GERADO_SINC;
        private string _OBS;
        private string _S_DATA_NVENDA;
        private string _DATA_SINC;
        private string _S_HORASINC;
        private string _DESCRICAO;
        private string _NOME_FANTASIA_CLIENTE;
        private string _RAZAO_SOCIAL_CLIENTE;
        private string _LATITUDE;
        private string _LONGITUDE;
        private string _GPS_ENDERECO;
        /// <summary>
        /// _job supplies the ID_JOB used by LerXML and by the logs in Inserir and _InsertMotNVda,
        /// so it must not be null when Inserir runs.
        /// </summary>
        private Jobs _job = null;
        private ProcessoCarga _processcarga = null;


        public MotivoNVenda(Jobs job, ProcessoCarga processcarga)
        {
            this._job = job;
            this._processcarga = processcarga;
        }

        /// <summary>
        /// Returns the number of MotNVendaInterno elements met, counting ones that failed. If any
        /// record failed, no count is returned and an exception is thrown instead, and records
        /// inserted before the failure stay written.
        /// </summary>
        public int Inserir(Conexao conexaoDB, string ID_PDA, int COD_VEND, string NomeXML, XmlDocument xmldoc,string WebServCaptura)
        {
            int qtd = 0;
            int qtdErro = 0;

            try
            {
                qtd = LerXML(conexaoDB, _job.ID_JOB, ID_PDA, COD_VEND, NomeXML, xmldoc, out qtdErro, WebServCaptura);
                // Throwing here routes into the catch below, so the failure is logged a second
                // time with that handler's own prefix.
                if (qtdErro > 0)
                    throw new Exception("ERRO - Método .Inserir() Motivo Não Venda PDA " + ID_PDA + " : "+ "Arquivo " +NomeXML);
            }
            catch (Exception ex)
            {
                JobLog jobLog = new JobLog();
                jobLog.ID_JOB = this._job.ID_JOB;
                jobLog.TEXTO_LOG = "ERRO - Método .Inserir() de Motivo Não Venda : " + ex.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = ID_PDA;
                jobLog.TIPO = "E";
                jobLog.Inserir();
                // A new Exception carrying only the log text is rethrown, so the caller gets the
                // message but neither the original exception type nor its stack.
                throw new Exception(jobLog.TEXTO_LOG);
            }
            return qtd;
        }

        /// <summary>
        /// Returns the count of MotNVendaInterno elements found and, through qtd_erros, how many of
        /// them raised an error. If the document has no DataSet root element, xmldoc["DataSet"] is
        /// null and the first access throws; Inserir catches and logs that.
        /// </summary>
        private int LerXML(Conexao conexaoDB, int ID_JOB, string ID_PDA, int COD_VEND, string NomeXML, XmlDocument xmldoc, out int qtd_erros, string WsCaptura)
        {
            int qtd = 0;
            int erros = 0;
            string nodeError = "";

            XmlNodeReader xnrArq;
            XmlNodeList objNodeList;

            // The count only decides whether to scan at all. The scan then reads every node under
            // DataSet, so MotNVendaInterno elements at any depth below it are processed.
            objNodeList = xmldoc["DataSet"].GetElementsByTagName("MotNVendaInterno");
            if (objNodeList.Count > 0)
            {
                // The reader starts at the DataSet element, so nodes outside it are never visited.
                xnrArq = new XmlNodeReader(xmldoc["DataSet"]);
                while (xnrArq.Read())
                {
                    #region "Look MotNVendaInterno"
                    try
                    {
                        // nodeError is set only after a field is stored. On failure it therefore
                        // names the last field read without error, or is empty if the first field
                        // failed, rather than the field being parsed.
                        nodeError = "";
                        if (xnrArq.NodeType == XmlNodeType.Element && xnrArq.Name.Equals("MotNVendaInterno"))
                        {
                            // The record is counted before any field is parsed, so qtd includes
                            // records that later fail.
                            qtd++;
                            // Clears the record fields, so no value carries over from the
                            // previous record.
                            _SetInicialValuesMotNVda();
                            // The inner loop consumes the record's nodes up to its closing tag,
                            // and child elements it does not recognise are read past with no
                            // effect.
                            while (xnrArq.Read())
                            {
                                #region "Primeira Identacao
                                if (xnrArq.NodeType == XmlNodeType.Element && xnrArq.Name.Equals("COD_MOTNVENDA_PDA"))
                                {
                                    // Moves to the element's text node. An empty element has no
                                    // text node, so the reader stays on it and its value is "".
                                    if (!xnrArq.IsEmptyElement) xnrArq.Read();
                                    // int.Parse throws on an empty or non-numeric value. An empty
                                    // <COD_MOTNVENDA_PDA/>, for example, yields "" and a
                                    // FormatException, which the outer handler counts as one
                                    // error.
                                    _COD_MOTNVENDA_PDA = int.Parse(xnrArq.Value);
                                    nodeError = "COD_MOTNVENDA_PDA";
                                }
                                #endregion
                                else if (xnrArq.NodeType == XmlNodeType.Element && xnrArq.Name.Equals("COD_MOTIVO"))
                                {
                                    if (!xnrArq.IsEmptyElement) xnrArq.Read();
                                    _COD_MOTIVO = int.Parse(xnrArq.Value);
                                    nodeError = "COD_MOTIVO";
                                }
                                else if (xnrArq.NodeType == XmlNodeType.Element && xnrArq.Name.Equals("COD_CLI"))
                                {
                                    if (!xnrArq.IsEmptyElement) xnrArq.Read();
                                    _COD_CLI = int.Parse(xnrArq.Value);
                                    nodeError = "COD_CLI";
                                }
                                else if (xnrArq.NodeType == XmlNodeType.Element && xnrArq.Name.Equals("DATA_NVENDA"))
                                {
                                    if (!xnrArq.IsEmptyElement) xnrArq.Read();
                                    _DATA_NVENDA = xnrArq.Value;
                                    nodeError = "DATA_NVENDA";
                                }
                                else if (xnrArq.NodeType == XmlNodeType.Element && xnrArq.Name.Equals("S_HORACAD"))
                                {
                                    if (!xnrArq.IsEmptyElement) xnrArq.Read();
                                    _S_HORACAD = xnrArq.Value;
                                    nodeError = "S_HORACAD";
                                }
                                else if (xnrArq.NodeType == XmlNodeType.Element && xnrArq.Name.Equals("GERADO_SINC"))
                                {
                                    if (!xnrArq.IsEmptyElement) xnrArq.Read();
                                    _GERADO_SINC = xnrArq.Value;
                                    nodeError = "GERADO_SINC";
                                }
                                else if (xnrArq.NodeType == XmlNodeType.Element && xnrArq.Name.Equals("OBS"))
                                {
                                    if (!xnrArq.IsEmptyElement) xnrArq.Read();
                                    _OBS = xnrArq.Value;
                                    nodeError = "OBS";
                                }
                                else if (xnrArq.NodeType == XmlNodeType.Element && xnrArq.Name.Equals("S_DATA_NVENDA"))
                                {
                                    if (!xnrArq.IsEmptyElement) xnrArq.Read();
                                    _S_DATA_NVENDA = xnrArq.Value;
                                    nodeError = "S_DATA_NVENDA";
                                }
                                else if (xnrArq.NodeType == XmlNodeType.Element && xnrArq.Name.Equals("DATA_SINC"))
                                {
                                    if (!xnrArq.IsEmptyElement) xnrArq.Read();
                                    _DATA_SINC = xnrArq.Value;
                                    nodeError = "DATA_SINC";
                                }
                                else if (xnrArq.NodeType == XmlNodeType.Element && xnrArq.Name.Equals("S_HORASINC"))
                                {
                                    if (!xnrArq.IsEmptyElement) xnrArq.Read();
                                    _S_HORASINC = xnrArq.Value;
                                    // Normalises the sync time to HH:mm when the colon is not at
                                    // index 2, which "14:30" already is. For any length other than
                                    // 3, colons are removed and one is put after two digits, so
                                    // "1430" becomes "14:30". If that hour exceeds 23, the two
                                    // hour digits are swapped, so "3015" becomes "30:15" and then
                                    // "03:15". A three-character value gets a leading zero and a
                                    // zero after the colon, so "9:5" becomes "09:05".
                                    if (_S_HORASINC.IndexOf(":") != 2)
                                    {
                                        if (_S_HORASINC.Length != 3)
                                        {
                                            _S_HORASINC = _S_HORASINC.Replace(":", "");
                                            _S_HORASINC = _S_HORASINC.Substring(0, 2) + ":" + _S_HORASINC.Substring(2, 2);
                                            if (int.Parse(_S_HORASINC.Substring(0, 2)) > 23)
                                                _S_HORASINC = _S_HORASINC.Substring(1, 1) + _S_HORASINC.Substring(0, 1) + _S_HORASINC.Substring(2, 3);
                                        }
                                        else
                                        {
                                            _S_HORASINC = "0" + _S_HORASINC.Replace(":", ":0");
                                        }
                                    }
                                    nodeError = "S_HORASINC";
                                }
                                else if (xnrArq.NodeType == XmlNodeType.Element && xnrArq.Name.Equals("DESCRICAO"))
                                {
                                    if (!xnrArq.IsEmptyElement) xnrArq.Read();
                                    _DESCRICAO = xnrArq.Value;
                                    nodeError = "DESCRICAO";
                                }
                                else if (xnrArq.NodeType == XmlNodeType.Element && xnrArq.Name.Equals("NOME_FANTASIA_CLIENTE"))
                                {
                                    if (!xnrArq.IsEmptyElement) xnrArq.Read();
                                    _NOME_FANTASIA_CLIENTE = xnrArq.Value;
                                    nodeError = "NOME_FANTASIA_CLIENTE";
                                }
                                else if (xnrArq.NodeType == XmlNodeType.Element && xnrArq.Name.Equals("RAZAO_SOCIAL_CLIENTE"))
                                {
                                    if (!xnrArq.IsEmptyElement) xnrArq.Read();
                                    _RAZAO_SOCIAL_CLIENTE = xnrArq.Value;
                                    nodeError = "RAZAO_SOCIAL_CLIENTE";
                                }
                                else if (xnrArq.NodeType == XmlNodeType.Element && xnrArq.Name.Equals("LATITUDE"))
                                {
                                    if (!xnrArq.IsEmptyElement) xnrArq.Read();
                                    _LATITUDE = xnrArq.Value;
                                    nodeError = "LATITUDE";
                                }
                                else if (xnrArq.NodeType == XmlNodeType.Element && xnrArq.Name.Equals("LONGITUDE"))
                                {
                                    if (!xnrArq.IsEmptyElement) xnrArq.Read();
                                    _LONGITUDE = xnrArq.Value;
                                    nodeError = "LONGITUDE";
                                }
                                else if (xnrArq.NodeType == XmlNodeType.Element && xnrArq.Name.Equals("GPS_ENDERECO"))
                                {
                                    if (!xnrArq.IsEmptyElement) xnrArq.Read();
                                    _GPS_ENDERECO = xnrArq.Value;
                                    nodeError = "GPS_ENDERECO";
                                }
                                else if (xnrArq.NodeType == XmlNodeType.EndElement && xnrArq.Name.Equals("MotNVendaInterno"))
                                {
                                    // COD_VEND is looked up from ID_PDA for every record instead
                                    // of being read from the XML. A result of 0 counts as no
                                    // linked salesperson: the record is logged and skipped, and
                                    // the error count does not grow.
                                    _COD_VEND = Vendedores.GetVendedorIDPDA(ID_JOB, _COD_EMP, ID_PDA);

                                    if (_COD_VEND != 0)
                                    {
                                        try
                                        {
                                            conexaoDB.BeginTransacao();
                                            // _InsertMotNVda writes the record on its own
                                            // connection, logs its own errors and rethrows them,
                                            // so an insert failure reaches the error count.
                                            this._InsertMotNVda(ID_JOB, ID_PDA, COD_VEND);
                                            conexaoDB.CommitTransacao();
                                        }
                                        catch (Exception)
                                        {
                                            conexaoDB.RollbackTransacao();
                                            // Rethrown after the rollback so the outer handler
                                            // counts the record as an error.
                                            throw;
                                        }
                                    }
                                    else
                                    {
                                        //Grava Erro de Job
                                        JobLog jobLog = new JobLog();
                                        jobLog.ID_JOB = ID_JOB;
                                        jobLog.TEXTO_LOG = "Put: Erro ao Ler Arquivo de Motivo de Não Venda " + NomeXML + "- PDA " + ID_PDA + " : Vendedor vinculado não encontrado!";
                                        jobLog.TEMPO_DURACAO = "0";
                                        jobLog.ID_PDA = ID_PDA;
                                        jobLog.TIPO = "E";
                                        jobLog.Inserir();
                                    }

                                    // Leaves the inner loop at the record's closing tag, so the
                                    // outer loop resumes with the node after it.
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // After a failure the inner loop is left mid-record. The outer loop then
                        // reads the record's remaining nodes and ignores them until the next
                        // MotNVendaInterno, so the failed record is neither inserted nor retried.
                        erros++; //Contador de erros no XML
                        JobLog jobLog = new JobLog();
                        jobLog.ID_JOB = ID_JOB;
                        jobLog.TEXTO_LOG = "Erro ao Ler Arquivo de Motivo de Não Venda " + NomeXML + "- PDA " + ID_PDA + " - XML Node: <" + nodeError + ">. Msg. Original : " + e.Message.ToString();
                        jobLog.TEMPO_DURACAO = "0";
                        jobLog.ID_PDA = ID_PDA;
                        jobLog.TIPO = "E";
                        jobLog.Inserir();
                    }
                    #endregion
                }//enquanto xml tiver linhas


            }
            // Both counts are returned even when errors occurred; deciding whether to fail is left
            // to Inserir.
            qtd_erros = erros;
            return qtd;
        }

        /// <summary>
        /// Called at the start of each record so that a field missing from one element does not
        /// keep the previous record's value. _DATA_SINC is set to null, so a record without
        /// DATA_SINC fails in _InsertMotNVda and is counted as an error.
        /// </summary>
        private void _SetInicialValuesMotNVda()
        {
            _COD_MOTNVENDA_PDA = 0;
            _COD_MOTIVO = 0;
            _DATA_NVENDA = "";
            _S_HORACAD = "";
            _OBS = "";
            _S_HORASINC = "";
            _S_DATA_NVENDA = "";
            _COD_VEND = 0;
            _COD_DIV = 1;
            _COD_CLI = 0;
            _DATA_SINC = null;
            _DESCRICAO = null;
            _NOME_FANTASIA_CLIENTE = null;
            _RAZAO_SOCIAL_CLIENTE = null;
            _LATITUDE = null;
            _LONGITUDE = null;
            _GPS_ENDERECO = null;
        }

        /// <summary>
        /// Reads the instance fields filled by LerXML. The procedure receives _COD_VEND from the
        /// PDA lookup, while the COD_VEND argument appears only in the error message.
        /// </summary>
        private void _InsertMotNVda(int ID_JOB, string ID_PDA, int COD_VEND)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando cmd = new Comando(conn, "SP_PDA_INT_NAO_VENDA");

                    cmd.AddParametro("@PCOD_EMP", _COD_EMP);
                    cmd.AddParametro("@PCOD_DIV", _COD_DIV);
                    cmd.AddParametro("@PCOD_CLI", _COD_CLI);
                    cmd.AddParametro("@PCOD_VEND", _COD_VEND);
                    cmd.AddParametro("@PID_PDA", ID_PDA, 5);
                    cmd.AddParametro("@PCOD_MOTNVENDA_PDA", _COD_MOTNVENDA_PDA);
                    cmd.AddParametro("@PCOD_MOTIVO", _COD_MOTIVO);
                    cmd.AddParametro("@PDATA_NVENDA", _DATA_NVENDA, 10);
                    cmd.AddParametro("@PS_HORACAD", _S_HORACAD, 5);
                    cmd.AddParametro("@POBS", _OBS, 250);
                    cmd.AddParametro("@PS_HORASINC", _S_HORASINC, 5);
                    cmd.AddParametro("@PS_DATA_NVENDA", _S_DATA_NVENDA, 10);
                    cmd.AddParametro("@PLATITUDE", _LATITUDE, 30);
                    cmd.AddParametro("@PLONGITUDE", _LONGITUDE, 30);
                    cmd.AddParametro("@PGPS_ENDERECO", _GPS_ENDERECO, 200);
                    // Builds the sync timestamp from the first 10 characters of DATA_SINC, a space
                    // and the normalised S_HORASINC, parsed by DateTime.Parse under the current
                    // culture. A null DATA_SINC, one shorter than 10 characters, or a text that
                    // does not parse throws, and the error is logged and rethrown below.
                    cmd.AddParametro("@PDATA_SINC", DateTime.Parse(_DATA_SINC.Substring(0, 10) + " " + _S_HORASINC));
                    // The capture time is the value returned by ConsultaDB.ConsGetDateSQLServer,
                    // not a value taken from the XML.
                    cmd.AddParametro("@PDATA_CAPTURA",ConsultaDB.ConsGetDateSQLServer());
                    cmd.ExecutaStoredProc();
                }
            }
            catch (Exception ex)
            {
                JobLog jobLog = new JobLog();
                jobLog.ID_JOB = this._job.ID_JOB;
                jobLog.TEXTO_LOG = "Insert : Erro Inclusão de Motivo de Não Venda " + ID_PDA + " - Vendedor: " + COD_VEND + ". Msg. Orig.:" + ex.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = ID_PDA;
                jobLog.TIPO = "E";
                jobLog.Inserir();
                // Rethrown so that LerXML rolls back and counts the record, after this method has
                // logged it with the COD_VEND argument.
                throw;
            }
        }

        /// <summary>
        /// A static call that is independent of the import fields. It runs SP_PDA_CONS_MOT_NVENDA
        /// with no parameters and hands the DataSet on as MotNVenda; failures are logged and
        /// swallowed.
        /// </summary>
        public static void GetMotNVenda(String ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando cmd = new Comando(conn, "SP_PDA_CONS_MOT_NVENDA");

                    Segmento.AtribuiDataSet("MotNVenda", (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                //Grava Erro de Job
                JobLog jobLog = new JobLog();
                jobLog.ID_JOB = ID_JOB;
                jobLog.TEXTO_LOG = "Get : Erro ao realizar GetMotNVenda. Msg. Orig.: " + ex.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = ID_PDA;
                jobLog.TIPO = "E";
                jobLog.Inserir();
            }

        }
    }
}
