/*
 * Runs one scheduled alert job and records each step in JobLog. The constructor loads the job by
 * id and copies its segment and alert code. Executar writes a start entry, checks the alert
 * through SQLAlertas, runs it into a DataSet and builds two texts from that result: gerarXml turns
 * the first table into a DATAPACKET document, and GetXml gives the DataSet's own XML. Both texts
 * are saved as a message, which then goes to users, to e-mail or to both, depending on the alert's
 * return type. Errors inside the try blocks are logged with TIPO "E" and not rethrown.
 */
using CAD_MSSQL;
using BrireZa.Sistema;
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;

namespace BrireZa.Servico
{
    public class Alertas
    {
        private int _ID_SEGMENTO;
        private int _ID_JOB;
        private int _ID_AGENDAMENTO;
        private int _COD_ALERTA;
        /// <summary>
        /// Only the constructor that takes a job id sets this field. Executar calls setNextRun on
        /// it, so an instance meant to run must be built with that constructor.
        /// </summary>
        private Jobs job;

        public int ID_SEGMENTO { get => _ID_SEGMENTO; set => _ID_SEGMENTO = value; }
        public int ID_JOB { get => _ID_JOB; set => _ID_JOB = value; }
        public int ID_AGENDAMENTO { get => _ID_AGENDAMENTO; set => _ID_AGENDAMENTO = value; }
        public int COD_ALERTA { get => _COD_ALERTA; set => _COD_ALERTA = value; }

        public Alertas() { }
        /// <summary>
        /// ID_JOB, ID_SEGMENTO and COD_ALERTA come from the loaded Jobs, while ID_AGENDAMENTO comes
        /// from the argument. If Jobs throws, _ID_JOB has not been assigned yet, so the error row
        /// is logged with ID_JOB 0 and every field stays 0.
        /// </summary>
        public Alertas(int IDJOB, int ID_AGENDAMENTO)
        {
            try
            {
                job = new Jobs(IDJOB);
                this._ID_JOB = job.ID_JOB;
                this._ID_SEGMENTO = job.ID_SEGMENTO;
                this._ID_AGENDAMENTO = ID_AGENDAMENTO;
                this._COD_ALERTA = job.COD_ALERTA;
            }
            catch (Exception e)
            {
                var log = new JobLog();
                log.ID_JOB = _ID_JOB;
                log.TEXTO_LOG = "Erro ao instanciar Alertas. Msg. Orig." + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        public void Executar()
        {
            // Starts as the default DateTime and gets its real value only when the run reaches the
            // end log.
            var _dtFim = new DateTime();
            var _dtIni = DateTime.Now;

            JobLog _Log = new JobLog();
            _Log.ID_JOB = _ID_JOB;
            _Log.TEXTO_LOG = "SUCESSO - Início de Execução dos Alertas. Início: " + _dtIni.ToString("dd/MM/yy HH:mm:ss");
            _Log.TEMPO_DURACAO = "0";
            _Log.ID_PDA = null;
            _Log.TIPO = "S";
            // The start entry is written before the try block, so a failure here goes to the
            // caller and is not logged as an "E" row.
            _Log.Inserir();

            try
            {
                using (Conexao _cn = new Conexao())
                {
                    var _sqlAlerta = new SQLAlertas(_ID_JOB);

                    // When validation fails, nothing is run, saved or sent, but the end log and
                    // setNextRun still happen.
                    if (_sqlAlerta.validarAlerta(this._COD_ALERTA))
                    {
                        var _dtRetorno = _sqlAlerta.executarAlerta(this._COD_ALERTA);

                        // _conteudoAlerta is the DATAPACKET text, or "" when the result has no
                        // tables or gerarXml fails. _conteudoXml is the DataSet's own XML with all
                        // single quotes removed.
                        string _conteudoAlerta = this.gerarXml(_dtRetorno);
                        string _conteudoXml = _dtRetorno.GetXml().Replace("'", "");

                        int _tipoRetorno = _sqlAlerta.obterRetornoAlerta(_COD_ALERTA);
                        int _codMensagem = _sqlAlerta.retornarCodigoMensagem(_COD_ALERTA);

                       
                        // The message is saved before it is sent. If sending throws, the saved
                        // message stays and the error is logged by the outer catch.
                        _sqlAlerta.salvarMensagem(_COD_ALERTA, _codMensagem, _conteudoAlerta, _conteudoXml);

                        // For example, a return type of 1 fills user alerts only and 2 sends
                        // e-mail only. Any other value, such as 0 or 3, does both.
                        if (_tipoRetorno == 1)
                        {
                            _sqlAlerta.preencherUsuariosAlertas(_COD_ALERTA, _codMensagem);
                        }
                        else if (_tipoRetorno == 2)
                        {
                            _sqlAlerta.emailAlerta(_COD_ALERTA, _conteudoXml);
                        }
                        else
                        {
                            _sqlAlerta.preencherUsuariosAlertas(_COD_ALERTA, _codMensagem);
                            _sqlAlerta.emailAlerta(_COD_ALERTA, _conteudoXml);
                        }

                        // Empties the rows of every table in the DataSet once both texts have been
                        // built from it.
                        _dtRetorno.Clear();
                    }

                    _dtFim = DateTime.Now;
                    JobLog log = new JobLog();
                    log.ID_JOB = _ID_JOB;
                    log.TEXTO_LOG = "SUCESSO - Fim de Execução dos Alertas. Início: " + _dtIni.ToString("dd/MM/yy HH:mm:ss") + " Fim " + _dtFim.ToString("dd/MM/yy HH:mm:ss");
                    // The duration is the elapsed seconds as a double, formatted with the current
                    // culture, for example "2.5" or "2,5".
                    log.TEMPO_DURACAO = (_dtFim - _dtIni).TotalSeconds.ToString();
                    log.ID_PDA = null;
                    log.TIPO = "S";
                    log.Inserir();
                }

                // This call sits inside the try block and after the using block, so it runs only
                // when every step above succeeded. A failure anywhere above skips it.
                job.setNextRun(job.ID_JOB, this._ID_AGENDAMENTO);
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = this._ID_JOB;
                log.TEXTO_LOG = "Erro ao realizar Executar o Alerta. Msg. Orig.: " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// Writes only Tables[0] as a DATAPACKET document: a METADATA/FIELDS section with one FIELD
        /// per column, then ROWDATA with one ROW per row. It returns "" when there are no tables or
        /// when any step throws, and in that case logs the error.
        /// </summary>
        public string gerarXml(DataSet dtRetorno)
        {
            try
            {
                var _sqlAlerta = new SQLAlertas(_ID_JOB);
                if (dtRetorno.Tables.Count > 0)
                {
                    using (var stream = new MemoryStream())
                    {
                        // UTF8Encoding(false) writes no byte order mark, so the string decoded at
                        // the end does not start with one.
                        XmlTextWriter w = new XmlTextWriter(stream, new UTF8Encoding(false));

                        w.Formatting = Formatting.Indented;
                        using (XmlTextWriter xmlWriter = w)
                        {
                            xmlWriter.WriteStartDocument();
                            xmlWriter.WriteStartElement("DATAPACKET");
                            xmlWriter.WriteAttributeString("Version", "2.0");

                            #region Metadata
                            xmlWriter.WriteStartElement("METADATA");
                            xmlWriter.WriteStartElement("FIELDS");

                            foreach (DataColumn dt in dtRetorno.Tables[0].Columns)
                            {
                                // The column's .NET type name goes through
                                // CSB.Converter.retornarTipoDado, and only a result of exactly
                                // "string" adds the width attribute.
                                string tipoDado = CSB.Converter.retornarTipoDado(dt.DataType.Name.ToString());

                                xmlWriter.WriteStartElement("FIELD");
                                xmlWriter.WriteAttributeString("attrname", dt.ColumnName);
                                xmlWriter.WriteAttributeString("fieldtype", tipoDado);

                                if (tipoDado == "string")
                                    xmlWriter.WriteAttributeString("width", "70");

                                xmlWriter.WriteEndElement();
                            }

                            xmlWriter.WriteEndElement(); //fim fields
                            xmlWriter.WriteEndElement(); //Fim Metadata    
                            #endregion

                            #region Rowdata
                            xmlWriter.WriteStartElement("ROWDATA");

                            // Each column becomes an attribute named after the column. The value
                            // has single quotes removed before CnvStringWS, and every row gets the
                            // same RowState attribute.
                            foreach (DataRow dr in dtRetorno.Tables[0].Rows)
                            {
                                xmlWriter.WriteStartElement("ROW");

                                foreach (DataColumn dt in dtRetorno.Tables[0].Columns)
                                {
                                    xmlWriter.WriteAttributeString(dt.ColumnName, CSB.Converter.CnvStringWS(dr[dt].ToString().Replace("'",""), false));
                                }

                                xmlWriter.WriteAttributeString("RowState", "4");
                                xmlWriter.WriteEndElement();
                            }

                            xmlWriter.WriteEndElement(); //Fim da Rowdata
                            #endregion

                            xmlWriter.WriteEndElement();
                            // Flush pushes all buffered output into the stream. Close also closes
                            // the MemoryStream, but ToArray still works on a closed MemoryStream.
                            xmlWriter.Flush();
                            xmlWriter.Close();

                            return Encoding.UTF8.GetString(stream.ToArray());
                        }
                    }
                }
                else
                {
                    return "";
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = _ID_JOB;
                log.TEXTO_LOG = "Erro ao realizar Executar Alerta - gerarXml() - Msg. Orig.: " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();

                return "";
            }
        }
    }
}
