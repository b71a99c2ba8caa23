/*
 * Imports sellers' payment captures from an XML document sent by a handheld device into one
 * collection batch in the database. Inserir hands the document to LerXML, which walks it with an
 * XmlNodeReader. On its first pass, LerXML creates one batch header through
 * InsertCxVendMestreRomCob. For each CaixaVendedor element it fills the instance fields with that
 * item's values and sends them to _InsertCxVendItemRomCob. The fields are state shared between
 * reading and inserting, so an item must be fully read before it is inserted, and one instance
 * handles one document at a time. Failures go to the job log, and item errors make Inserir throw
 * once the whole document has been read.
 */
using System;
using CAD_MSSQL;
using System.Xml;
using System.Data;

namespace BrireZa.Sistema
{
    public class CaixaVendedor
    {
        #region Atributos
        /// <summary>
        /// Company code used in the vendor lookup and in each item insert; it starts at 1 and the
        /// reset method sets it back to 1, so it never takes a value from the XML.
        /// </summary>
        private int _COD_EMP = 1;
        /// <summary>
        /// Vendor linked to the device, looked up again when each item closes; 0 means no link was
        /// found and the item is skipped.
        /// </summary>
        private int _COD_VEND;
        /// <summary>
        /// The fields from _TITULO to _JUROS hold the values of the item currently being read and
        /// are sent as parameters when its closing tag is reached.
        /// </summary>
        private int _TITULO;
        private int _PARCELA;
        private string _TIPO;
        private string _SERIE;
        private int _COD_FIL;
        private decimal _VALOR_PAGO;
        private decimal _VALOR_PRC;
        /// <summary>
        /// Payment date kept as the raw text from the XML and sent as a string parameter of size
        /// 10.
        /// </summary>
        private string _DATA_PAGTO;
        private int _COD_FORMA;
        private int _TIPO_LIQ;
        private decimal _DESCONTO;
        private decimal _JUROS;
        /// <summary>
        /// Job given to the constructor; its ID_JOB tags the log entries written by Inserir and by
        /// both insert helpers, and is passed on to LerXML.
        /// </summary>
        private BrireZa.Servico.Jobs _job;
        private BrireZa.Servico.ProcessoCarga _processcarga;

        /// <summary>
        /// Inicializa as variaveis dos campos da tabela CAIXA_VENDEDOR para os valores iniciais
        /// Variáveis de captura de XML
        /// </summary>
        private void _SetInicialValuesCxVend()
        {
            // Called at the start of every CaixaVendedor element, so a field missing from one item
            // is sent as zero or empty text rather than keeping the previous item's value.
            _COD_EMP = 1;
            _COD_VEND = 0;
            _TITULO = 0;
            _PARCELA = 0;
            _TIPO = "";
            _SERIE = "";
            _COD_FIL = 0;
            _VALOR_PAGO = 0;
            _VALOR_PRC = 0;
            _DATA_PAGTO = "";
            _COD_FORMA = 0;
            _TIPO_LIQ = 0;
            _DESCONTO = 0;
            _JUROS = 0;
        }
        #endregion

        #region Métodos

        public CaixaVendedor(BrireZa.Servico.Jobs job, BrireZa.Servico.ProcessoCarga processcarga)
        {
            _job = job;
            _processcarga = processcarga;
        }

        /// <summary>
        /// Ler o XML de Caixa Vendedor
        /// </summary>
        /// <param name="conexaoDB">Conexão do DB</param>
        /// <param name="ID_PDA">ID do PDA/Pocket PC que gerou o arquivo XML</param>
        /// <param name="COD_VEND">Código do vendedor</param>
        /// <param name="NomeXML">Nome do arquivo XML lido</param>
        /// <param name="xmldoc">Conteúdo que recebeu do arquivo</param>
        /// <returns>Quantidade de itens de Caixa Vendedor encontrados no arquivo.</returns>
        public int Inserir(Conexao conexaoDB, string ID_PDA, int COD_VEND, string NomeXML, XmlDocument xmldoc, string WebServCaptura)
        {
            int retorno = 0;
            int qtd_erros = 0;
            try
            {
                // Items inserted before an error stay in the database, because LerXML commits each
                // pass on its own; qtd_erros only reports how many passes were rolled back.
                retorno = LerXML(conexaoDB, _job.ID_JOB, ID_PDA, COD_VEND, NomeXML, xmldoc, out qtd_erros, WebServCaptura);
                // Example: a file with three items, one of which has an unparseable VALOR_PAGO,
                // gives retorno 3 and qtd_erros 1, so the method throws instead of returning 3.
                if (qtd_erros > 0)
                {
                    throw new Exception("ERRO - Método .Inserir() Caixa Vendedor PDA " + ID_PDA + " : Arquivo " + NomeXML);
                }
            }
            catch (Exception ex)
            {
                // Both the exception thrown above and any that escapes LerXML land here; the
                // message is stored as an error entry in the job log and raised again with the
                // same text, so the caller sees what was logged.
                BrireZa.Servico.JobLog joblog = new BrireZa.Servico.JobLog();

                joblog.ID_JOB = _job.ID_JOB;
                joblog.TEXTO_LOG = "ERRO - Método .Inserir() de Caixa Vendedor: " + ex.Message.ToString();
                joblog.TEMPO_DURACAO = "0";
                joblog.ID_PDA = ID_PDA;
                joblog.TIPO = "E";
                joblog.Inserir();

                throw new Exception(joblog.TEXTO_LOG);
            }
            return retorno;
        }

        /// <param name="ID_PDA">Identificador do PDa</param>
        /// <param name="COD_VEND">Código do Vendedor</param>
        /// <param name="NomeXML">Nome do arquivo</param>
        /// <param name="xmldoc">Objeto XMLDocument</param>
        /// <param name="qtd_erros">Saída: Quantidade de erros na inserção</param>
        /// <returns>Quantidade de itens desse tipo que foram recebidos</returns>
        private int LerXML(Conexao conexaoDB, int ID_JOB, string ID_PDA, int COD_VEND, string NomeXML, XmlDocument xmldoc, out int qtd_erros, string WsCaptura)
        {
            // Counts passes that failed and were rolled back; it is copied to the out parameter at
            // the end.
            int qtd_aux = 0;
            int qtd_encontrado = 0;
            // Batch id returned by InsertCxVendMestreRomCob; it stays 0 until a header is created,
            // and every item of the document is inserted under this one id.
            int ROMID = 0;
            // Name of the last field parsed without error in the current item, used in the error
            // log; it is cleared on each outer pass.
            string CampoAtual = "";
            // When the document has no CaixaVendedor element, the loop is skipped: no batch header
            // is created and the method returns 0 with zero errors.
            if (xmldoc["DataSetCaixaVendedor"].GetElementsByTagName("CaixaVendedor").Count > 0)
            {
                XmlNodeReader reader = new XmlNodeReader(xmldoc["DataSetCaixaVendedor"]);
                // Each outer pass reads one node inside its own transaction. Nodes other than a
                // CaixaVendedor start element are committed with no work. A CaixaVendedor start
                // element makes the inner loop consume the whole item before the commit.
                while (reader.Read())
                {
                    try
                    {
                        conexaoDB.BeginTransacao();
                        // InsertCxVendMestreRomCob logs its own errors and returns 0 instead of
                        // throwing, so a failed header leaves ROMID at 0 and the call is repeated
                        // on the next pass.
                        if (ROMID == 0)
                        {
                            ROMID = InsertCxVendMestreRomCob(conexaoDB, ID_JOB, ID_PDA);
                        }

                        CampoAtual = "";
                        if ((reader.NodeType == XmlNodeType.Element) && (reader.Name.Equals("CaixaVendedor")))
                        {
                            qtd_encontrado++;
                            _SetInicialValuesCxVend();//inicializa variaveis
                            // Reads the item's children; each matching start element is followed
                            // by one extra Read to reach its text node, whose Value is then parsed
                            // into the field.
                            while (reader.Read()) //le os dados do nó atual
                            {
                                #region Recebimento de itens de Captura do Caixa Vendedor
                                if ((reader.NodeType == XmlNodeType.Element && reader.Name.Equals("TITULO")))
                                {
                                    reader.Read();
                                    // int.Parse throws on text that is not an integer; the
                                    // exception leaves the inner loop and is caught below, which
                                    // rolls back this pass.
                                    _TITULO = int.Parse(reader.Value);
                                    CampoAtual = "TITULO";
                                }
                                if ((reader.NodeType == XmlNodeType.Element && reader.Name.Equals("PARCELA")))
                                {
                                    reader.Read();
                                    _PARCELA = int.Parse(reader.Value);
                                    CampoAtual = "PARCELA";
                                }
                                if ((reader.NodeType == XmlNodeType.Element && reader.Name.Equals("TIPO")))
                                {
                                    reader.Read();
                                    _TIPO = reader.Value;
                                    CampoAtual = "TIPO";
                                }
                                if ((reader.NodeType == XmlNodeType.Element && reader.Name.Equals("SERIE")))
                                {
                                    reader.Read();
                                    _SERIE = reader.Value;
                                    CampoAtual = "SERIE";
                                }
                                if ((reader.NodeType == XmlNodeType.Element && reader.Name.Equals("COD_FIL")))
                                {
                                    reader.Read();
                                    _COD_FIL = int.Parse(reader.Value);
                                    CampoAtual = "COD_FIL";
                                }
                                if ((reader.NodeType == XmlNodeType.Element && reader.Name.Equals("VALOR_PAGO")))
                                {
                                    reader.Read();
                                    // Dots are turned into commas before parsing, so a value such
                                    // as 12.50 becomes 12,50, which decimal.Parse reads as twelve
                                    // and a half under a culture whose decimal separator is a
                                    // comma.
                                    _VALOR_PAGO = decimal.Parse(reader.Value.Replace(".", ","));
                                    CampoAtual = "VALOR_PAGO";
                                }
                                if ((reader.NodeType == XmlNodeType.Element && reader.Name.Equals("VALOR_PRC")))
                                {
                                    reader.Read();
                                    _VALOR_PRC = decimal.Parse(reader.Value.Replace(".", ","));
                                    CampoAtual = "VALOR_PRC";
                                }
                                if ((reader.NodeType == XmlNodeType.Element && reader.Name.Equals("DATA_PAGTO")))
                                {
                                    reader.Read();
                                    _DATA_PAGTO = reader.Value;
                                    CampoAtual = "DATA_PAGTO";
                                }
                                if ((reader.NodeType == XmlNodeType.Element && reader.Name.Equals("COD_FORMA")))
                                {
                                    reader.Read();
                                    _COD_FORMA = int.Parse(reader.Value);
                                    CampoAtual = "COD_FORMA";
                                }
                                if ((reader.NodeType == XmlNodeType.Element && reader.Name.Equals("TIPO_LIQ")))
                                {
                                    reader.Read();
                                    _TIPO_LIQ = int.Parse(reader.Value);
                                    CampoAtual = "TIPO_LIQ";
                                }
                                if ((reader.NodeType == XmlNodeType.Element && reader.Name.Equals("DESCONTO")))
                                {
                                    reader.Read();
                                    _DESCONTO = decimal.Parse(reader.Value.Replace(".", ","));
                                    CampoAtual = "DESCONTO";
                                }
                                if ((reader.NodeType == XmlNodeType.Element && reader.Name.Equals("JUROS")))
                                {
                                    reader.Read();
                                    _JUROS = decimal.Parse(reader.Value.Replace(".", ","));
                                    CampoAtual = "JUROS";
                                }

                                #endregion

                                #region Inserção dos recebimentos

                                //Executa a inserção, quando fecha o no Caixa Vendedor
                                if ((reader.NodeType == XmlNodeType.EndElement) && (reader.Name.Equals("CaixaVendedor")))
                                {
                                    // The vendor is looked up again for each item. When none is
                                    // linked to the device, the item is logged and skipped without
                                    // counting as an error, and the pass is still committed.
                                    _COD_VEND = Sistema.Vendedores.GetVendedorIDPDA(ID_JOB, _COD_EMP, ID_PDA);
                                    if (_COD_VEND != 0)
                                    {
                                        // This call logs its own failures and rethrows them, so
                                        // a failed item insert is rolled back and counted as an
                                        // error.
                                        _InsertCxVendItemRomCob(conexaoDB, ID_JOB, ID_PDA, ROMID);
                                    }
                                    else
                                    {
                                        BrireZa.Servico.JobLog joblog = new BrireZa.Servico.JobLog();

                                        joblog.ID_JOB = ID_JOB;
                                        joblog.TEXTO_LOG = "Put: Erro ao Ler Arquivo de Caixa Vendedor " + NomeXML + "- PDA " + ID_PDA + " : Vendedor vinculado não encontrado!";
                                        joblog.TEMPO_DURACAO = "0";
                                        joblog.ID_PDA = ID_PDA;
                                        joblog.TIPO = "E";
                                        joblog.Inserir();
                                    }
                                    // Leaves the inner loop after the item's closing tag, so the
                                    // outer loop commits and goes on with the node that follows.
                                    break;
                                }

                                #endregion
                            }
                        }
                        conexaoDB.CommitTransacao();
                    }

                    catch (Exception ex)
                    {
                        // Undoes whatever this pass wrote, then the error is counted and logged
                        // and reading continues with the next node, so one bad item does not stop
                        // the rest.
                        conexaoDB.RollbackTransacao();
                        qtd_aux++;
                        //Inserir Log JOB
                        BrireZa.Servico.JobLog joblog = new BrireZa.Servico.JobLog();

                        joblog.ID_JOB = ID_JOB;
                        joblog.TEXTO_LOG = "Erro ao Ler Arquivo de Caixa de Vendedor " + NomeXML + "- PDA " + ID_PDA + " - XML Node: <" + CampoAtual + ">. Msg. Original : " + ex.Message.ToString();
                        joblog.TEMPO_DURACAO = "0";
                        joblog.ID_PDA = ID_PDA;
                        joblog.TIPO = "E";
                        joblog.Inserir();
                    }
                }
            }
            qtd_erros = qtd_aux;
            return qtd_encontrado;
        }

        private int InsertCxVendMestreRomCob(Conexao conexaoDB, int ID_JOB, string ID_PDA)
        {
            int retorno = 0;
            int COD_VEND = 0;
            try
            {
                // The insert is attempted even when the lookup returns 0; the log below uses that
                // 0 to report that no vendor was found.
                COD_VEND = Sistema.Vendedores.GetVendedorIDPDA(ID_JOB, _COD_EMP, ID_PDA);

                Comando comando = new Comando(conexaoDB, "SP_ERP_INT_ROMANEIO_COBRANCA");

                comando.AddParametro("@PDATA", DateTime.Now);
                comando.AddParametro("@PCOD_VEND", COD_VEND);
                comando.AddParametro("@POBSSAI", "INTEGRADO VIA CAPTURA CAIXA VENDEDOR", 80);
                // Output parameter that starts at 0; after execution its value is cast to int.
                comando.AddParametro("@PROMID", 0, ParameterDirection.Output);

                comando.ExecutaStoredProc();

                retorno = (int)comando.GetParametro("@PROMID");
            }
            catch (Exception ex)
            {
                // Errors are logged but not rethrown, so the caller receives 0 and treats the
                // header as not yet created.
                BrireZa.Servico.JobLog joblog = new BrireZa.Servico.JobLog();
                joblog.ID_JOB = _job.ID_JOB;
                if (COD_VEND != 0)
                {
                    joblog.TEXTO_LOG = "Insert : Erro Inclusão de Rom. Cobrança para captura de Caixa Vendedor " + ID_PDA + " - Vendedor: " + COD_VEND + ". Msg. Orig.:" + ex.Message.ToString();
                }
                else
                {
                    joblog.TEXTO_LOG = "Insert : Erro Inclusão de Rom. Cobrança para captura de Caixa Vendedor " + ID_PDA + " - Vendedor não encontrado!. Msg. Orig.:" + ex.Message.ToString();
                }
                joblog.TEMPO_DURACAO = "0";
                joblog.ID_PDA = ID_PDA;
                joblog.TIPO = "E";
                joblog.Inserir();
            }

            return retorno;
        }
        /// <summary>
        /// Inserts the current item under batch ROMID using the fields set by LerXML. Errors are
        /// logged and rethrown, so the caller's transaction is rolled back.
        /// </summary>
        private void _InsertCxVendItemRomCob(Conexao conexaoDB, int ID_JOB, string ID_PDA, int ROMID)
        {
            try
            {
                // Each item becomes one call of SP_ERP_INT_ROMANEIO_ITENS under batch id ROMID.
                Comando comando = new Comando(conexaoDB, "SP_ERP_INT_ROMANEIO_ITENS");

                comando.AddParametro("@PCOD_EMP", _COD_EMP);
                comando.AddParametro("@PROMID", ROMID);
                comando.AddParametro("@PCOD_FIL", _COD_FIL);
                // _TITULO is sent as @PCOD_PED and _VALOR_PRC as @PVR_TITULO; the other fields go
                // to the parameter with the matching name.
                comando.AddParametro("@PCOD_PED", _TITULO);
                // String parameters carry sizes: 4 for the document type, 3 for the series and 10
                // for the date.
                comando.AddParametro("@PTIPO_DOCTO", _TIPO, 4);
                comando.AddParametro("@PSERIE", _SERIE, 3);
                comando.AddParametro("@PPARCELA", _PARCELA);
                comando.AddParametro("@PJUROS", _JUROS);
                comando.AddParametro("@PDESCONTO", _DESCONTO);
                comando.AddParametro("@PVALOR_PAGO", _VALOR_PAGO);
                comando.AddParametro("@PDATA_PAGTO", _DATA_PAGTO, 10);
                comando.AddParametro("@PVR_TITULO", _VALOR_PRC);
                comando.AddParametro("@PCOD_FPG", _COD_FORMA);
                comando.AddParametro("@PTIPO_LIQ", _TIPO_LIQ);

                comando.ExecutaStoredProc();
            }
            catch (Exception ex)
            {
                BrireZa.Servico.JobLog joblog = new BrireZa.Servico.JobLog();
                joblog.ID_JOB = _job.ID_JOB;

                // The log identifies the item by title, type, series, branch and installment.
                joblog.TEXTO_LOG = "Insert : Erro Inclusão de Item do Rom. Cobrança para captura de Caixa Vendedor " + ID_PDA + " - Título: " + _TITULO + " - tipo: " + _TIPO + " - Série: " + _SERIE + " - Filial: " + _COD_FIL + " - Parcela: " + _PARCELA + ". Msg. Orig.:" + ex.Message.ToString();
                joblog.TEMPO_DURACAO = "0";
                joblog.ID_PDA = ID_PDA;
                joblog.TIPO = "E";
                joblog.Inserir();
                // throw without an argument raises the original exception with its stack trace,
                // which makes LerXML roll back and count the item.
                throw;
            }
        }
        #endregion
    }
}
