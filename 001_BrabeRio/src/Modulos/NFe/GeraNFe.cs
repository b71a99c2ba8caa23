/*
 * Takes an order through electronic invoice (NF-e) issuance with the Sefaz web services and
 * records each outcome in NF_LANC flag columns, XML files on disk and job log rows.
 * ProcessaPedidoPEparaNFe looks up the note's division, number and series, then ProcessaNFe builds
 * the XML and sends it through NFe_Util_2G; on return code 103 it stores the receipt number and
 * saves the batch and signed XML. After a two-second pause, ConsultaNFe queries that receipt and
 * writes the final flags. ConsultaLotesPendNFe repeats the query for notes listed by a stored
 * procedure, reloading the signed XML from the Serv folder. Helpers rethrow with a prefix of their
 * own, and both entry points turn exceptions into job log rows.
 */
#region Bibliotecas
using System;
using System.Data;
using System.Text;
using CAD_MSSQL;
#endregion

namespace BrabeRio.Modulos.NFe {
    /// <summary>
    /// Has only static methods and no fields, so calls share state only through the NF_LANC table,
    /// the XML folders and the job log.
    /// </summary>
    public class GeraNFe {

        #region FUNÇÕES PUBLICAS

        /// <summary>
        /// Returns true only when ConsultaNFe reports code 100, 301 or 302. A lookup, send or query
        /// failure throws, is caught below, is logged with type "E" and leaves the result false.
        /// </summary>
        public static bool ProcessaPedidoPEparaNFe(int pID_JOB, int pCOD_EMP, int pCOD_PED) {

            bool lRetorno = false; ;
            try {

                #region Gerar Nota Fiscal

                string lMsgEmis = "PROCESSO CONCLUIDO";
                Int32 lCOD_LANC = 24;
                if(lMsgEmis != "PROCESSO CONCLUIDO") {
                    throw new Exception(" Lanc: " + lCOD_LANC.ToString() + " " +  lMsgEmis);
                }

                #endregion //Gerar Nota Fiscal

                #region Buscar Dados da Nota Fiscal

                int lCOD_DIV = 0;
                int lNUM_NF = 0;
                string lSERIE_NF = "";
                // Looks the note up by company and order; if the order has no row, the exception
                // skips the send and query and goes to the catch.
                GetDadosNotaFiscal(pID_JOB, pCOD_EMP, pCOD_PED, lCOD_LANC, out lCOD_DIV, out lNUM_NF, out lSERIE_NF);

                #endregion //Buscar Dados da Nota Fiscal

                #region Processar NFe no Sefaz

                string lNro_Recibo;
                string lNFeAssinada;
                // Returns only when the send answered 103; any other code throws. So from here on
                // lNro_Recibo holds the receipt that ConsultaNFe needs.
                ProcessaNFe (pID_JOB, pCOD_EMP, lCOD_DIV, lNUM_NF, lSERIE_NF, out lNro_Recibo, out lNFeAssinada);

                #endregion //Processar NFe no Sefaz

                // Pauses two seconds between sending the batch and querying its receipt. If the
                // batch is still unprocessed, the query gets a pending code, which ConsultaNFe
                // flags with "9" and does not treat as a rejection.
                System.Threading.Thread.Sleep (2000);

                #region Consultar NFe no Sefaz

                // The layout version "4.00" here must match the one ProcessaNFe uses to build and
                // send the XML, since the same signed XML is passed back in for the query.
                lRetorno = ConsultaNFe (pID_JOB, pCOD_EMP, lCOD_DIV, lNUM_NF, lSERIE_NF, "4.00", lNro_Recibo, lNFeAssinada);


                // One summary row is written whatever the query outcome: TIPO "S" when it returned
                // true, "N" for a pending or rejected note. ConsultaNFe has already logged its own
                // detail row.
                BrireZa.Servico.JobLog lLOG = new BrireZa.Servico.JobLog();
                lLOG.ID_JOB = pID_JOB;
                lLOG.ID_PDA = "";
                lLOG.TEMPO_DURACAO = "0";

                
                if(lRetorno) {
           
                    lLOG.TEXTO_LOG = "Sucesso na emissão da NFe NFe Nr. " + lNUM_NF + " - Série : " + lSERIE_NF + " - Filial " + lCOD_DIV + ". Danfe disponível para impressão.";
                    lLOG.TIPO = "S";

                }else {

                    lLOG.TEXTO_LOG = "Falha na emissão/consulta da NFe Nr. " + lNUM_NF + " - Série : " + lSERIE_NF + " - Filial " + lCOD_DIV + ". Consulte a mensagem de retorno no log ou diretamente na Nota Fiscal, para verificar os ajustes para emissão!";
                    lLOG.TIPO = "N";
                
                }
                lLOG.Inserir();

                #endregion //Consultar NFe no Sefaz

            } catch(Exception ex) {

                // The message names the order rather than the note, because the failure may have
                // come from the lookup before the note number was known.
                BrireZa.Servico.JobLog lLOG = new BrireZa.Servico.JobLog();
                lLOG.ID_JOB = pID_JOB;
                lLOG.ID_PDA = "";
                lLOG.TEMPO_DURACAO = "0";
                lLOG.TEXTO_LOG = "Erro no Processamento da NFe do Pedido " + pCOD_PED + ", verifique a necessidade de intervenção direta, para emissão da NFe. Msg. Orig.: " + ex.Message;
                lLOG.TIPO = "E";
                lLOG.Inserir();
            }
            return lRetorno;
        }

        #endregion //FUNÇÕES PUBLICAS

        #region FUNÇÕES PRIVADAS

        #region Geração da Nota Fiscal

        private static void GeraNotaFiscal(int pID_JOB, int pCOD_EMP, int pCOD_PED, out int pCOD_LANC, out string pMsg) {
            try {


                using (Conexao lCon = new Conexao()) {

                    Comando lComando = new Comando(lCon, "PRC_ERP_GERACAO_DOC_FISCAL");
                    lComando.AddParametro("@PCOD_EMP", pCOD_EMP);
                    lComando.AddParametro("@PCOD_PED", pCOD_PED);
                    lComando.AddParametro("@PCOD_LANCAMENTO", 0, ParameterDirection.Output);
                    lComando.AddParametro("@PMENS_PROCESSO", "", 2000, ParameterDirection.Output);
                    lComando.ExecutaStoredProc();

                    pMsg = (string)lComando.GetParametro("@PMENS_PROCESSO");

                    try {
                        pCOD_LANC = (int)lComando.GetParametro("@PCOD_LANCAMENTO");
                    } catch {
                        pCOD_LANC = 0;
                    }
                }
            } catch (Exception ex) {
                throw new Exception("Erro ao gerar Nota Fiscal . Msg Orig.: " + ex.Message);
            }
        }

        #endregion //Gerar Nota Fiscal

        #region PROCESSAMENTO NFe SEFAZ

        /// <summary>
        /// Returns the division, note number and series of the first row that
        /// PRC_AFVC_NFE_GETDADOS_NF gives for the company and order. Any failure, including "order
        /// not found", is rethrown with the prefix "Erro ao obter dados para emissão da NFe".
        /// </summary>
        private static void GetDadosNotaFiscal(int pID_JOB, int pCOD_EMP, int pCOD_PED, Int32 pCOD_LANC, out int pCOD_DIV, out int pNUM_NF, out string pSERIE_NF) {
            try {

                using (Conexao lCon = new Conexao()) {

                    Comando lComando = new Comando(lCon, "PRC_AFVC_NFE_GETDADOS_NF");
                    lComando.AddParametro("@PCOD_EMP", pCOD_EMP);
                    lComando.AddParametro("@PCOD_PED", pCOD_PED);

                    IDataReader lDR_NF = (IDataReader)lComando.ExecutaStoredProc(CSB.ReturnType.DataReader);

                    // Only the first row is read; further rows from the procedure are ignored.
                    bool lTemLinhas = lDR_NF.Read();

                    if (!lTemLinhas) {
                        lDR_NF.Close();
                        throw new Exception("Pedido " + pCOD_PED + " não foi encontrado");
                    }

                    pCOD_DIV = (int)CSB.Converter.DataReaderToVar(lDR_NF, "COD_DIV", DbType.Int32);
                    pNUM_NF = (int)CSB.Converter.DataReaderToVar(lDR_NF, "NF", DbType.Int32);
                    pSERIE_NF = (string)CSB.Converter.DataReaderToVar(lDR_NF, "SERIE", DbType.String);

                }

            } catch (Exception ex) {
                throw new Exception("Erro ao obter dados para emissão da NFe. Msg. Orig.: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads the stored access key of one note, identified by company, division, series and
        /// number. The key is used to name the saved XML files and is repeated in log text.
        /// </summary>
        private static string GetChaveAcessoNFe(int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF) {

            try {

                using (Conexao lCon = new Conexao()) {
                    // ISNULL turns a null key column into an empty string, so a note without a key
                    // gives file names ending in the prefix alone, such as "NFE_SERV_".
                    Comando lComando = new Comando(lCon, "SELECT ISNULL(NFE_CHAVEACESSO,'') FROM NF_LANC WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV AND SERIE = @PSERIE_NF AND NF = @PNUM_NF");
                    lComando.AddParametro("@PCOD_EMP", pCOD_EMP);
                    lComando.AddParametro("@PCOD_DIV", pCOD_DIV);
                    lComando.AddParametro("@PNUM_NF", pNUM_NF);
                    // The series is sent as a parameter sized to 3 characters, the same size
                    // AtualizaFlagsNFe uses.
                    lComando.AddParametro("@PSERIE_NF", pSERIE_NF, 3);

                    return (string)lComando.ExecutaExecuteScalar();
                }
            } catch (Exception ex) {
                throw new Exception("Erro ao consultar chave de acesso NFe. Msg. Orig.: " + ex.Message);
            }


        }

        /// <summary>
        /// Builds, signs and sends the note and returns the receipt number and the signed XML. It
        /// returns normally only for code 103. Every other outcome throws "Erro ao enviar NFe para
        /// o Sefaz", after NFE_SITUACAO is set to "0".
        /// </summary>
        private static void ProcessaNFe(int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF, out string pNro_Recibo, out string pXML_Assinada) {
            String lNFeXML = "";
            String lCaminhoXML = "";
            String lNomeArqXML = "";
            int lhErr = 0;

            string lmsgDados = "";
            string lmsgRetWS = "";
            string lmsgResultado = "";
            string ldhRecbto = "";
            string ltMed = "";

            try {
                //Obtem parametros do NFe para Divisão/Filial
                NFeParametros lParam = new NFeParametros(pID_JOB, pCOD_DIV);
                NFeStatus lStatusNFe = new NFeStatus(pID_JOB);

                #region XML
                // GeraNFeXML loads its own parameters and status objects, so XML generation does
                // not share lParam or lStatusNFe with the send.
                lNFeXML = GeraNFeXML(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF, "4.00");
                #endregion

                // The code is the one set by the component, or 0 when the component call itself
                // threw (see EnviaNFe). A 0 falls through to the final else and counts as a
                // failure.
                lhErr = EnviaNFe(pID_JOB, "4.00",  lNFeXML, lParam, lStatusNFe, out lmsgDados, out lmsgRetWS, out lmsgResultado, out pNro_Recibo, out ldhRecbto, out ltMed, out pXML_Assinada);

                #region Tratar erros da funcs para análise de envio novamento, ou nao, realizar o envio manual da nota
                // Component error codes are grouped into ranges, each mapped to a category
                // message. All of them throw into the catch below, which marks the note with
                // situation "0".
                if (lhErr >= 5001 && lhErr <= 5017)
                    throw new Exception("Falha na tentativa de consumir o WS (problema de conexão/rede). Msg. Orig.: cStat " + lhErr + " - " + lmsgResultado);

                if (lhErr >= 5101 && lhErr <= 5105)
                    throw new Exception("Falha no tratamento do XML de resposta do WS (problema na resposta do WS). Msg. Orig.: cStat " + lhErr + " - " + lmsgResultado);

                if (lhErr >= 5201 && lhErr <= 5206)
                    throw new Exception("Falha na recuperação da URL do WS desejado (problema no arquivo de configuração da URL). Msg. Orig.: cStat " + lhErr + " - " + lmsgResultado);

                if (lhErr >= 5403 && lhErr <= 5408)
                    throw new Exception("Falha no acesso ao certificado digital. Msg. Orig.: cStat " + lhErr + " - " + lmsgResultado);

                if (lhErr >= 6301 && lhErr <= 6314)
                    throw new Exception("Falha no tratamento dos pârametros da chamada da DLL. Msg. Orig.: cStat " + lhErr + " - " + lmsgResultado);

                if (lhErr >= 7001 && lhErr <= 7003)
                    throw new Exception("Falha na validação da licença. Msg. Orig.: cStat " + lhErr + " - " + lmsgResultado);
                #endregion

                // Only 103 counts as success here. The note gets just its receipt number;
                // situation and status stay as they were until ConsultaNFe sets them.
                if (lhErr == 103) {
                    //Atualiza os Flags de NFe na nota
                    AtualizaFlagsNFe(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF, "", "", "", "", "", "", pNro_Recibo, "");

                    try {
                        // Saves the raw data returned by the send under PATHXML_LOTE_NFE\Serv,
                        // named with the receipt and the access key. A write or key-lookup failure
                        // is logged with TIPO "E" and does not stop the process.
                        SalvaXML(lParam.PATHXML_LOTE_NFE + @"\Serv\", "LOTE_SERV_PEND_" + pNro_Recibo + "_" + GetChaveAcessoNFe(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF), lmsgDados);
                    } catch(Exception ex) {
                        BrireZa.Servico.JobLog lLOG = new BrireZa.Servico.JobLog();
                        lLOG.ID_JOB = pID_JOB;
                        lLOG.ID_PDA = "";
                        lLOG.TEMPO_DURACAO = "0";
                        lLOG.TEXTO_LOG = "Erro: não foi possível salvar o arquivo lote NFe Nro.: " + pNUM_NF + " Série: " + pSERIE_NF + " Filial " + pCOD_DIV + "(Msg. Orig.: " + ex.Message + ") - Recibo " + pNro_Recibo + " - " + lmsgDados;
                        lLOG.TEXTO_UPPERCASE = false;
                        lLOG.TIPO_SQL_TEXT = true;
                        lLOG.TIPO = "E";
                        lLOG.Inserir();
                    }


                    try {
                        // This NFE_SERV_<key>.xml file is what ConsultaLotesPendNFe reads back for
                        // later queries and what ConsultaNFe deletes when the note is rejected.
                        // Losing it is logged, not thrown.
                        SalvaXML(lParam.PATHXML_NFE + @"\Serv\", "NFE_SERV_" + GetChaveAcessoNFe(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF), pXML_Assinada);
                    } catch (Exception ex) {
                        BrireZa.Servico.JobLog lLOG = new BrireZa.Servico.JobLog();
                        lLOG.ID_JOB = pID_JOB;
                        lLOG.ID_PDA = "";
                        lLOG.TEMPO_DURACAO = "0";
                        lLOG.TEXTO_LOG = "Erro: não foi possível salvar o arquivo NFe Assinada Nro.: " + pNUM_NF + " Série: " + pSERIE_NF + " Filial " + pCOD_DIV + "(Msg. Orig.: " + ex.Message + ") - " + pXML_Assinada;
                        lLOG.TEXTO_UPPERCASE = false;
                        lLOG.TIPO_SQL_TEXT = true;
                        lLOG.TIPO = "E";
                        lLOG.Inserir();
                    }
                } else {
                    // Any code not handled above, including 0 from a failed component call, ends
                    // here. The message also carries the certificate path and license parameter
                    // used for the call.
                    throw new Exception("Falha não especificada. Msg. Orig.: cStat " + lhErr + " - cert " + lParam.PATH_CERTIFICADO_DIGITAL + " - " + lParam.LICENCA_FLEXDOCS + " - Msg: " + lmsgResultado);
                }


            } catch (Exception ex) {

                //Se não não houve sucesso no processo, marca a nota como Rejeitada - 103=Lote Recebido com Sucesso, os demais são rejeição
                if (lNFeXML == "" || lhErr != 103) {
                    // lhErr is still 0 when XML generation failed and non-103 for every rejection
                    // path. The note is therefore flagged with situation "0"; the other flag
                    // columns are left untouched because they are passed as empty strings.
                    AtualizaFlagsNFe(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF, "0", "", "", "", "", "", "", "");

                }
                throw new Exception("Erro ao enviar NFe para o Sefaz. Msg. Orig:" + ex.Message);
            }

        }

        /// <summary>
        /// Builds the XML through NFe01_NFe using the division's parameters and the requested
        /// layout version. Any failure is rethrown with its own prefix, so the caller never
        /// receives a partial XML.
        /// </summary>
        private static string GeraNFeXML(int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF, string pVERSAO) {
            string lNFeXML = "";

            try {
                NFeParametros lParam = new NFeParametros(pID_JOB, pCOD_DIV);
                NFeStatus lStatusNFe = new NFeStatus(pID_JOB);

                Classes.NFe01_NFe lNFe = new Classes.NFe01_NFe(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF,pVERSAO,lParam, lStatusNFe);
                lNFeXML = lNFe.GeraXML(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF,pSERIE_NF);

            } catch (Exception ex) {
                lNFeXML = "";
                throw new Exception("Erro ao gerar XML NFe Individualizada. Msg. Orig.:" + ex.Message);
            }

            return lNFeXML;

        }

        /// <summary>
        /// Sends one note through NFe_Util_2G.Util.EnviaNFe2G and returns the component's status
        /// code. The signed XML comes back through pXML_Assinada and the receipt, dates and
        /// messages through the other outs.
        /// </summary>
        private static int EnviaNFe(int pID_JOB, string pVERSAO, string pNFeXML, NFeParametros pNFeParam, NFeStatus pNFeStatus, out string pmsgDados,out string pmsgRetWS, out string pmsgResultado, out string pnroRecibo, out string pdhRecbto, out string ptMed, out string pXML_Assinada) {
            int retorno = 0;
            // The component takes the XML by ref, so it receives this local copy and the caller's
            // string is not rebound.
            string lNFeXML = pNFeXML;

            try {

                NFe_Util_2G.Util lUtil = new NFe_Util_2G.Util();

                // The outs are passed on as ref arguments below, and C# requires them to be
                // assigned before that.
                pmsgDados = "";
                pmsgRetWS = "";
                pmsgResultado = "";
                pnroRecibo = "";
                pdhRecbto = "";
                ptMed = "";

                // The first argument is the web-service code that Biblio.RetornaSiglaWS derives
                // from the issuing state. retorno is filled in by the component and becomes the
                // method's result.
                pXML_Assinada = lUtil.EnviaNFe2G(
                    Biblio.RetornaSiglaWS(pNFeParam.UF_EMISSAO),
                    ref lNFeXML,
                    pNFeParam.PATH_CERTIFICADO_DIGITAL, //Caminho Certificado Digital
                    pVERSAO,
                    ref pmsgDados,
                    ref pmsgRetWS,
                    ref retorno,
                    ref pmsgResultado,
                    ref pnroRecibo,
                    ref pdhRecbto,
                    ref ptMed,
                    "", //Revalida o cert
                    "", //Revalida a licenca
                    "", //Somente Valida
                    pNFeParam.LICENCA_FLEXDOCS ); //(licensa da Flex)

                return retorno;
            } catch (Exception) {
                pmsgDados = "";
                pmsgRetWS = "";
                pmsgResultado = "";
                pnroRecibo = "";
                pdhRecbto = "";
                ptMed = "";

                pXML_Assinada = "";

                return 0;

            }
        }

        /// <summary>
        /// Writes the text as sDir + name + ".xml" in UTF-8, replacing any existing file and
        /// creating the folder if needed. The path is concatenated directly, so sDir must already
        /// end with a separator, as the @"\Serv\" callers do.
        /// </summary>
        private static void SalvaXML(string sDir, string NomeArquivoXML, string DadosArqXML) {
            if (!System.IO.Directory.Exists(sDir))
                System.IO.Directory.CreateDirectory(sDir);

            System.IO.File.WriteAllText(sDir + NomeArquivoXML + ".xml", DadosArqXML, System.Text.Encoding.UTF8);
        }

        /// <summary>
        /// Queries the Sefaz for a batch receipt using the signed XML, then writes the outcome to
        /// NF_LANC, the job log and the XML folders. It returns true only for 100, 301 or 302. An
        /// unexpected exception is rethrown as "Erro ao consultar retorno da NF".
        /// </summary>
        public static bool ConsultaNFe(int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF, string pVERSAO, string pNroRecibo, string pNFeAssinada) {
            bool lReturn = false;

            try {


                //Obtem parametros do NFe para Divisão/Filial
                NFeParametros lParam = new NFeParametros(pID_JOB, pCOD_DIV);
                NFeStatus lStatusNFe = new NFeStatus(pID_JOB);

                // Built here for its tpAmb value, which selects the environment of the query.
                Classes.NFe02_Identificacao lDadosNFe = new Classes.NFe02_Identificacao(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF, lParam, lStatusNFe);

                #region Consumo do Webservice do Sefaz

                string lAssinada = "";
                string lretMsgDados = "";
                string lretMsgRetWS = "";
                int lretMsgRetorno = 0;
                string lretMsgResultado = "";
                string lretRetWSAssinado = "";
                string lretMsgComplementar = "";
                string lretXmlComplementar = "";
                string lMsg_ProRecbto = "";

                NFe_Util_2G.Util lUtil = new NFe_Util_2G.Util();

                // lretMsgRetorno receives the status code that all branches below depend on. The
                // returned string is what gets saved as the DISTR_NFE file when the note is
                // authorized or denied.
                lMsg_ProRecbto = lUtil.BuscaNFe2G(Biblio.RetornaSiglaWS(lParam.UF_EMISSAO), lDadosNFe.tpAmb, ref pNFeAssinada, pNroRecibo, lParam.PATH_CERTIFICADO_DIGITAL, pVERSAO, ref lAssinada, ref lretMsgDados, ref lretMsgRetorno, ref lretMsgResultado, ref lretRetWSAssinado, ref lretMsgRetWS, ref lretMsgComplementar, ref lretXmlComplementar, "", "", "", lParam.LICENCA_FLEXDOCS);

                #endregion


                #region Autorizada (100) ou Denegada (301 , 302)
                // 100 is authorized, and 301 or 302 are denied (see the region names). Denied
                // notes still count as a completed process, so this method returns true for them
                // too.
                if (lretMsgRetorno == 100 || lretMsgRetorno == 301 || lretMsgRetorno == 302) {

                    // lAssinada and lretMsgDados are reused here only to carry the situation and
                    // status values: "7" and "0" for 100, "8" and "2" for 301 or 302.
                    if (lretMsgRetorno == 100) {
                        lAssinada = "7";
                        lretMsgDados = "0";
                    } else {
                        lAssinada = "8";
                        lretMsgDados = "2";
                    }
                    // By position, lretRetWSAssinado fills NFE_PROTOCOLO_NFE, lretMsgRetWS fills
                    // NFE_DATA_PROTOCOLO_NFE and "S" fills NFE_DANFE_IMPRESSO. The receipt column
                    // stays empty, so it is not changed.
                    AtualizaFlagsNFe(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF, lAssinada, lretMsgDados, lretMsgRetorno.ToString(), lretMsgResultado, lretRetWSAssinado, lretMsgRetWS, "", "S");


                    BrireZa.Servico.JobLog lLOG = new BrireZa.Servico.JobLog();
                    lLOG.ID_JOB = pID_JOB;
                    lLOG.ID_PDA = "";
                    lLOG.TEMPO_DURACAO = "0";
                    lLOG.TEXTO_LOG = "Sucesso no processo de emissão da NFe Nro. " + pNUM_NF + " -  Série " + pSERIE_NF + " - Filial " + pCOD_DIV + " - Chave Acesso " + GetChaveAcessoNFe(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF) + " - Retorno " + lretMsgRetorno + " - " + lretMsgResultado;
                    lLOG.TIPO = "S";
                    lLOG.Inserir();

                    try {
                        // PATHXML_DISTRIBUICAONFE is used without an added separator, so it must
                        // end with one. A failed save is logged but does not change the true
                        // result.
                        SalvaXML(lParam.PATHXML_DISTRIBUICAONFE, "DISTR_NFE_" + GetChaveAcessoNFe(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF), lMsg_ProRecbto);
                    } catch (Exception ex) {
                        BrireZa.Servico.JobLog lLOGSAVE = new BrireZa.Servico.JobLog();
                        lLOGSAVE.ID_JOB = pID_JOB;
                        lLOGSAVE.ID_PDA = "";
                        lLOGSAVE.TEMPO_DURACAO = "0";
                        lLOGSAVE.TEXTO_LOG = "Erro: não foi possível salvar o arquivo NFe Distribuicao Nro.: " + pNUM_NF + " Série: " + pSERIE_NF + " Filial " + pCOD_DIV + "(Msg. Orig.: " + ex.Message + ") - " + lMsg_ProRecbto;
                        lLOGSAVE.TEXTO_UPPERCASE = false;
                        lLOGSAVE.TIPO_SQL_TEXT = true;
                        lLOGSAVE.TIPO = "E";
                        lLOGSAVE.Inserir();
                    }


                    lReturn = true;

                #endregion //Autorizada - Denegada

                } else {

                    #region Lote Pendente (105, 106, 108 e 109)

                    // Pending codes leave the note to be queried again. The signed NFE_SERV file
                    // is kept so that ConsultaLotesPendNFe can reload it.
                    if (lretMsgRetorno == 105 || lretMsgRetorno == 106 || lretMsgRetorno == 108 || lretMsgRetorno == 109) {
                        BrireZa.Servico.JobLog lLOG = new BrireZa.Servico.JobLog();
                        lLOG.ID_JOB = pID_JOB;
                        lLOG.ID_PDA = "";
                        lLOG.TEMPO_DURACAO = "0";
                        lLOG.TEXTO_LOG = "Lote da NFe Nro. " + pNUM_NF + " -  Série " + pSERIE_NF + " - " + pCOD_DIV + " está pendente de processamento pelo SEFAZ - Retorno " + lretMsgRetorno + " - " + lretMsgResultado;
                        lLOG.TIPO = "E";
                        lLOG.Inserir();

                        // Situation "9" and status "3", plus the return code and message. lReturn
                        // stays false.
                        AtualizaFlagsNFe(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF, "9", "3", lretMsgRetorno.ToString(), lretMsgResultado, "", "", "", "");
                    #endregion

                    } else {

                        #region Consulta com Outros Retornos (Rejeitada)
                        BrireZa.Servico.JobLog lLOG = new BrireZa.Servico.JobLog();
                        lLOG.ID_JOB = pID_JOB;
                        lLOG.ID_PDA = "";
                        lLOG.TEMPO_DURACAO = "0";
                        lLOG.TEXTO_LOG = "Rejeição no processo de emissão da NFe Nro. " + pNUM_NF + " -  Série " + pSERIE_NF + " - " + pCOD_DIV + " - Retorno " + lretMsgRetorno + " - " + lretMsgResultado;
                        lLOG.TIPO = "E";
                        lLOG.Inserir();

                        // Any other code is treated as a rejection: situation "6" and status "3"
                        // are set, and the signed XML file for that key is deleted.
                        AtualizaFlagsNFe(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF, "6", "3", lretMsgRetorno.ToString(), lretMsgResultado, "", "", "", "");

                        try {
                            // File.Delete does not throw when the file is simply absent. Other
                            // failures, such as a missing folder or a locked file, are logged
                            // below with TIPO "A" and no e-mail.
                            System.IO.File.Delete(lParam.PATHXML_NFE + @"\Serv\NFE_SERV_" + GetChaveAcessoNFe(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF) + ".xml");
                        } catch (Exception ex) {
                            BrireZa.Servico.JobLog lLOGDEL = new BrireZa.Servico.JobLog();
                            lLOGDEL.ID_JOB = pID_JOB;
                            lLOGDEL.ID_PDA = "";
                            lLOGDEL.TEMPO_DURACAO = "0";
                            lLOGDEL.TEXTO_LOG = "Erro: Não foi possível deletar arquivo XML Assinado da NFe Rejeitada " + pNUM_NF + " - Série: " + pSERIE_NF + " - Filial " + pCOD_DIV + ". Msg. Orig.: " + ex.Message;
                            lLOGDEL.TIPO = "A";
                            lLOGDEL.ENVIA_EMAIL = false;
                            lLOGDEL.Inserir();
                        }


                        lReturn = false;
                        #endregion //Outros Retornos

                    }
                }


            } catch(Exception ex) {

                throw new Exception("Erro ao consultar retorno da NF. Msg. Orig.: " + ex.Message);
            }

            return lReturn;
        }

        /// <summary>
        /// Updates only the NF_LANC columns whose argument is not blank after trimming, for one
        /// note identified by company, division, number and series. Callers pass "" to leave a
        /// column unchanged. A failure is logged with every value passed and is never rethrown.
        /// </summary>
        private static void AtualizaFlagsNFe(int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF, string pNFE_SITUACAO, string pNFE_STATUS, string pNFE_STATUS_RET, string pNFE_MOTIVO_RET, string pNFE_PROTOCOLO_NFE, string pNFE_DATA_PROTOCOLO_NFE, string pNFE_NUM_RECIBO_LOTE, string pNFE_DANFE_IMPRESSO) {

            try {

                using(Conexao lCon = new Conexao()) {
                    // Each included column adds its "col = @param, " fragment. The same blank
                    // tests are repeated when adding parameters, so the SQL and its parameter list
                    // stay in step.
                    string lSQL = "UPDATE NF_LANC SET ";
                    if (pNFE_SITUACAO.Trim().Length > 0)
                        lSQL += "NFE_SITUACAO = @PNFE_SITUACAO, ";
                    if (pNFE_STATUS.Trim().Length > 0)
                        lSQL += "NFE_STATUS = @PNFE_STATUS, ";
                    if (pNFE_STATUS_RET.Trim().Length > 0)
                        lSQL += "NFE_STATUS_RET = @PNFE_STATUS_RET, ";
                    if (pNFE_MOTIVO_RET.Trim().Length > 0)
                        lSQL += "NFE_MOTIVO_RET = @PNFE_MOTIVO_RET, ";
                    if (pNFE_PROTOCOLO_NFE.Trim().Length > 0)
                        lSQL += "NFE_PROTOCOLO_NFE = @PNFE_PROTOCOLO_NFE, ";
                    if (pNFE_DATA_PROTOCOLO_NFE.Trim().Length > 0)
                        lSQL += "NFE_DATA_PROTOCOLO_NFE = @PNFE_DATA_PROTOCOLO_NFE, ";
                    if (pNFE_NUM_RECIBO_LOTE.Trim().Length > 0)
                        lSQL += "NFE_NUM_RECIBO_LOTE = @PNFE_NUM_RECIBO_LOTE, ";
                    if (pNFE_DANFE_IMPRESSO.Trim().Length > 0)
                        lSQL += "NFE_DANFE_IMPRESSO = @PNFE_DANFE_IMPRESSO, ";
                    // The fixed "COD_EMP = @PCOD_EMP" assignment ends the SET list, so the
                    // trailing comma of the last optional column is always followed by a valid
                    // item. It also keeps the SQL valid when every optional argument is blank.
                    lSQL += "COD_EMP = @PCOD_EMP WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV AND NF = @PNUM_NF AND SERIE = @PSERIE_NF ";


                    Comando lComando = new Comando(lCon, lSQL);
                    lComando.AddParametro("@PCOD_EMP", pCOD_EMP);
                    lComando.AddParametro("@PCOD_DIV", pCOD_DIV);
                    lComando.AddParametro("@PNUM_NF", pNUM_NF);
                    // The sizes given (1, 3, 255, 20, 15) cap each value at the declared length of
                    // its parameter.
                    lComando.AddParametro("@PSERIE_NF", pSERIE_NF, 3);
                    if (pNFE_SITUACAO.Trim().Length > 0)
                        lComando.AddParametro("@PNFE_SITUACAO", pNFE_SITUACAO, 1);
                    if (pNFE_STATUS.Trim().Length > 0)
                        lComando.AddParametro("@PNFE_STATUS", pNFE_STATUS, 1);
                    if (pNFE_STATUS_RET.Trim().Length > 0)
                        lComando.AddParametro("@PNFE_STATUS_RET", pNFE_STATUS_RET, 3);
                    if (pNFE_MOTIVO_RET.Trim().Length > 0)
                        lComando.AddParametro("@PNFE_MOTIVO_RET", pNFE_MOTIVO_RET, 255);
                    if (pNFE_PROTOCOLO_NFE.Trim().Length > 0)
                        lComando.AddParametro("@PNFE_PROTOCOLO_NFE", pNFE_PROTOCOLO_NFE, 20);
                    // Replaces "T" with a space and keeps the first 19 characters, so an ISO-style
                    // timestamp with a time-zone suffix becomes "yyyy-MM-dd HH:mm:ss". A non-blank
                    // value shorter than 19 characters makes Substring throw; the update is then
                    // skipped and logged.
                    if (pNFE_DATA_PROTOCOLO_NFE.Trim().Length > 0)
                        lComando.AddParametro("@PNFE_DATA_PROTOCOLO_NFE", pNFE_DATA_PROTOCOLO_NFE.Replace("T", " ").Substring(0,19),20);
                    if (pNFE_NUM_RECIBO_LOTE.Trim().Length > 0)
                        lComando.AddParametro("@PNFE_NUM_RECIBO_LOTE", pNFE_NUM_RECIBO_LOTE, 15);
                    if (pNFE_DANFE_IMPRESSO.Trim().Length > 0)
                        lComando.AddParametro("@PNFE_DANFE_IMPRESSO", pNFE_DANFE_IMPRESSO, 1);

                    lComando.ExecutaNonQuery();
                }

               
            } catch (Exception ex) {
                // The log repeats every value passed, including the blank ones, so a failed update
                // can be applied by hand.
                BrireZa.Servico.JobLog lLOG = new BrireZa.Servico.JobLog();
                lLOG.ID_JOB = pID_JOB;
                lLOG.ID_PDA = "";
                lLOG.TEMPO_DURACAO = "0";
                lLOG.TEXTO_LOG = "Erro: Não foi possível atualizar os dados NFe(Msg. Orig.: " + ex.Message + ") Nro. " + pNUM_NF + " - Série " + pSERIE_NF + " - " + pCOD_DIV + ": NFE_SITUACAO (" + 
                        pNFE_SITUACAO + ") - NFE_STATUS (" +pNFE_STATUS+ ") - NFE_STATUS_RET (" +pNFE_STATUS_RET+ ") - NFE_MOTIVO_RET (" +pNFE_MOTIVO_RET+ 
                        ") - NFE_PROTOCOLO_NFE (" +pNFE_PROTOCOLO_NFE+ ") - NFE_DATA_PROTOCOLO_NFE (" + pNFE_DATA_PROTOCOLO_NFE.Replace("T", " ") + ") - NFE_NUM_RECIBO_LOTE (" + pNFE_NUM_RECIBO_LOTE + ") .";
                lLOG.TIPO = "E";
                lLOG.Inserir();
            }
        }

        /// <summary>
        /// Re-queries every note that PRC_AFVC_NFE_CONS_LOTES_PEND returns for the company. For
        /// each one it reloads the signed XML saved by ProcessaNFe and calls ConsultaNFe with the
        /// stored receipt number. Results go only to NF_LANC and the job log; nothing is returned.
        /// </summary>
        public static void ConsultaLotesPendNFe(int pID_JOB, int pCOD_EMP, string pVERSAO) {
            try {

                #region 2. Consulta NFes pendentes

                NFeParametros lParam;
                string lXMLNFe = "";

                using (Conexao lCon = new Conexao()) {
                    Comando lComando = new Comando(lCon, "PRC_AFVC_NFE_CONS_LOTES_PEND");
                    lComando.AddParametro("@PCOD_EMP", pCOD_EMP);

                    IDataReader lDR = (IDataReader)lComando.ExecutaStoredProc(CSB.ReturnType.DataReader);
                    while (lDR.Read()) {
                        // Errors are caught per row, so one missing file or failed query is logged
                        // and the loop moves on to the next note.
                        try {

                            lParam = new NFeParametros(pCOD_EMP, (int)CSB.Converter.DataReaderToVar(lDR, "COD_DIV", DbType.Int32));

                            // The file name is built from the row's NFE_CHAVEACESSO in the same
                            // way as ProcessaNFe saved it. If the file was deleted after a
                            // rejection, this read throws and the row is logged.
                            lXMLNFe = System.IO.File.ReadAllText(lParam.PATHXML_NFE + @"\Serv\NFE_SERV_" + (string)CSB.Converter.DataReaderToVar(lDR, "NFE_CHAVEACESSO", DbType.String) + ".xml");
                            ConsultaNFe(pID_JOB, pCOD_EMP,
                                    (int)CSB.Converter.DataReaderToVar(lDR, "COD_DIV", DbType.Int32),
                                    (int)CSB.Converter.DataReaderToVar(lDR, "NF", DbType.Int32),
                                    (string)CSB.Converter.DataReaderToVar(lDR, "SERIE", DbType.String),
                                    pVERSAO, (string)CSB.Converter.DataReaderToVar(lDR, "NFE_NUM_RECIBO_LOTE", DbType.String), lXMLNFe);

                        } catch (Exception ex) {
                            BrireZa.Servico.JobLog lLOG = new BrireZa.Servico.JobLog();
                            lLOG.ID_JOB = pID_JOB;
                            lLOG.ID_PDA = "";
                            lLOG.TEMPO_DURACAO = "0";
                            // The row's fields are read again here to identify the note in the
                            // log.
                            lLOG.TEXTO_LOG = "Erro: Não foi possível consultar lote da Nfe Nro.: " + (int)CSB.Converter.DataReaderToVar(lDR, "NF", DbType.Int32) + " - Série: " + (string)CSB.Converter.DataReaderToVar(lDR, "SERIE", DbType.String) + " - Filial: " + (int)CSB.Converter.DataReaderToVar(lDR, "COD_DIV", DbType.Int32) + " . Msg. Orig.: " + ex.Message;
                            lLOG.TIPO = "E";
                            lLOG.Inserir();
                        }

                    }
                }



                #endregion

            } catch(Exception ex) {
                // Only failures outside the per-row handling, such as the connection or the
                // procedure call, reach this log entry. It is written without e-mail.
                BrireZa.Servico.JobLog lLOG = new BrireZa.Servico.JobLog();
                lLOG.ID_JOB = pID_JOB;
                lLOG.ID_PDA = "";
                lLOG.TEMPO_DURACAO = "0";
                lLOG.TEXTO_LOG = "Erro: Falha no processo de busca de lotes/Nfes pendentes para retorno! Msg. Orig.: " + ex.Message;
                lLOG.ENVIA_EMAIL = false;
                lLOG.TIPO = "E";
                lLOG.Inserir();




            }


        }

        #endregion //Processamento NFe no Sefaz

        #endregion //FUNÇÕES PRIVADAS
    }
}
