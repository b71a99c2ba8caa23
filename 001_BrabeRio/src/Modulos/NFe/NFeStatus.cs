/*
 * Reads the NFE_STATUS configuration row (service timeout, environment, operation type, default
 * division and the MDF-e settings) into read-only properties, then uses that environment to query
 * the NF-e service-status web service for a division through NFe_Util_2G. ConsultarStatus parses
 * _AMBIENTE, so it needs an instance built by the ID_JOB constructor; with the parameterless one,
 * _AMBIENTE is null, int.Parse throws, and the outer catch wraps the error. Results come back
 * through out parameters (emission type, date/time, message and average time), and the return
 * value is a status or error text.
 */
using CAD_MSSQL;
using System;
using System.Data;

namespace BrabeRio.Modulos.NFe
{
    public class NFeStatus
    {
        private int _TIMEOUT_SERVICO;

        public int TIMEOUT_SERVICO
        {
            get { return _TIMEOUT_SERVICO; }
        }

        private string _AMBIENTE;

        public string AMBIENTE
        {
            get { return _AMBIENTE; }
        }

        private string _TIPO_OPERACAO;

        public string TIPO_OPERACAO
        {
            get { return _TIPO_OPERACAO; }
        }

        private int _COD_DIV_PADRAO;

        public int COD_DIV_PADRAO
        {
            get { return _COD_DIV_PADRAO; }
        }

        private string _AMBIENTE_MDFE;

        public string AMBIENTE_MDFE
        {
            get { return _AMBIENTE_MDFE; }
        }

        private string _TIPO_OPERACAO_MDFE;

        public string TIPO_OPERACAO_MDFE
        {
            get { return _TIPO_OPERACAO_MDFE; }
        }

        private string _ENVIA_DADOS_ORIG_DEST;

        public string ENVIA_DADOS_ORIG_DEST
        {
            get { return _ENVIA_DADOS_ORIG_DEST; }
        }

        public NFeStatus()
        {
        }

        public NFeStatus(int ID_JOB)
        {
            try
            {
                // TOP 1 means only one row of the table is ever read, so the table is used as a
                // single configuration record.
                string sSql = "SELECT TOP 1 TIMEOUT_SERVICO, AMBIENTE, TIPO_OPERACAO, COD_DIV_PADRAO, AMBIENTE_MDFE, TIPO_OPERACAO_MDFE, ENVIA_DADOS_ORIG_DEST "
                    + "FROM NFE_STATUS";
                using (Conexao conn = new Conexao())
                {
                    Comando sql = new Comando(conn, sSql);
                    IDataReader dr = (IDataReader)sql.ExecutaQuery(CSB.ReturnType.IDataReader);
                    // The reader is closed before the not-found exception. The catch below then
                    // rewraps that message with its own prefix.
                    if (!dr.Read())
                    {
                        dr.Close();
                        throw new Exception("NFe Status não encontrado");
                    }
                    _TIMEOUT_SERVICO = (int)CSB.Converter.DataReaderToVar(dr, "TIMEOUT_SERVICO", DbType.Int32);
                    _AMBIENTE = (string)CSB.Converter.DataReaderToVar(dr, "AMBIENTE", DbType.String);
                    _TIPO_OPERACAO = (string)CSB.Converter.DataReaderToVar(dr, "TIPO_OPERACAO", DbType.String);
                    _COD_DIV_PADRAO = (int)CSB.Converter.DataReaderToVar(dr, "COD_DIV_PADRAO", DbType.Int32);
                    _AMBIENTE_MDFE = (string)CSB.Converter.DataReaderToVar(dr, "AMBIENTE_MDFE", DbType.String);
                    _TIPO_OPERACAO_MDFE = (string)CSB.Converter.DataReaderToVar(dr, "TIPO_OPERACAO_MDFE", DbType.String);
                    _ENVIA_DADOS_ORIG_DEST = (string)CSB.Converter.DataReaderToVar(dr, "ENVIA_DADOS_ORIG_DEST", DbType.String);
                }
            }
            catch (Exception erro)
            {
                throw new Exception("Erro: Pesquisa de NFe Status. Msg. Orig.: " + erro.Message);
            }
        }

        /// <summary>
        /// Loads the division's NFeParametros, calls the status service, and maps the numeric
        /// return code to an emission type: 1 for normal, 2 when the call fails, 6 or 7 for SVC-AN
        /// or SVC-RS.
        /// </summary>
        public string ConsultarStatus(int ID_JOB, int COD_DIV, out int iTpEmi, out string DtHrExec, out string MsgRet, out string TmpMed)
        {
            string sMsgConsStatEv = "";

            int iOpToStart = 0, iRet = 0;
            string UF, sChave, sOpToStart, XMLRet, sCUF, sCodVal, sMsgRetSvrOff;
            string sXMLRet = "";

            // These defaults are set up front so every normal return path leaves the out
            // parameters assigned. That includes the SVC branch when the code is not one of the
            // three it recognises.
            iTpEmi = 0;

            DtHrExec = "";
            MsgRet = "";
            TmpMed = "";

            try
            {
                NFe_Util_2G.Util util = new NFe_Util_2G.Util();
                NFeParametros param;

                try
                {
                    param = new NFeParametros(ID_JOB, COD_DIV);
                }
                catch (Exception erro)
                {
                    throw new Exception("Erro ao consultar NFe parâmetros da Filial " + COD_DIV.ToString() + ". Msg. Orig.: " + erro.Message);
                }

                // UF is the routing abbreviation from RetornaSiglaWS, so "MA" becomes "SVAN" and
                // "RJ" becomes "SVRS", while sCUF keeps the raw UF_EMISSAO. Other values pass
                // through unchanged.
                UF = Biblio.RetornaSiglaWS(param.UF_EMISSAO.ToString());
                sChave = param.PATH_CERTIFICADO_DIGITAL.ToString();
                sCUF = param.UF_EMISSAO.ToString();
                sOpToStart = "";
                XMLRet = "";

                // _AMBIENTE must be numeric text. If the parse fails, the outer catch wraps the
                // error.
                iOpToStart = int.Parse(_AMBIENTE);
                sCodVal = "4.00";

                // The return code drives the branches below. XMLRet holds the response that the
                // tags are read from, and sXMLRet is appended to the error text.
                iRet = util.ConsultaStatus2G(UF, sCUF, iOpToStart, sChave, sCodVal, ref XMLRet, ref sOpToStart, ref sXMLRet, "", "", "");

                // The SVC branch is reached only when UF_EMISSAO itself is "SVC-RS" or "SVC-AN",
                // because RetornaSiglaWS returns such values unchanged.
                if (UF != "SVC-RS" && UF != "SVC-AN")
                {

                    // Codes above 107 count as a failed call. For example, 5011 falls in 5001–5017
                    // and gives the connection/network reason, and 108 gives the rejection reason.
                    // DtHrExec then comes from the local clock and TmpMed is "0".
                    if (iRet > 107)
                    {
                        sMsgConsStatEv = "Erro na chamada do WS de consulta de status ..." + sXMLRet;

                        //Check if the folder exists
                        if (!System.IO.Directory.Exists(param.PATHXML_STATUS_SERVICO.ToString().Trim()))
                        {
                            throw new Exception("Problemas com configuração dos diretórios da filial padrão." +
                                "Verifique os parâmetros da filial " + COD_DIV.ToString());
                        }

                        sMsgRetSvrOff = Biblio.MotivoContingencia(iRet);
                        iTpEmi = 2;
                        DtHrExec = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        MsgRet = sMsgRetSvrOff;
                        TmpMed = "0";
                    }
                    else
                    {
                        iTpEmi = 1;

                        //Check if the folder exists
                        if (!System.IO.Directory.Exists(param.PATHXML_STATUS_SERVICO.ToString().Trim()))
                        {
                            throw new Exception("Problemas com configuração dos diretórios da filial padrão." +
                                "Verifique os parâmetros da filial " + COD_DIV.ToString());
                        }

                        // ObtemValueTagXML returns the text between the first opening and closing
                        // tag. If a tag is absent, the substring length is wrong and the call
                        // throws, which the outer catch wraps.
                        TmpMed = Biblio.ObtemValueTagXML(XMLRet, "tMed");

                        DtHrExec = Biblio.ObtemValueTagXML(XMLRet, "dhRecbto");
                        MsgRet = Biblio.ObtemValueTagXML(XMLRet, "xMotivo");
                    }

                }
                else
                {

                    if (UF == "SVC-RS" || UF == "SVC-AN")
                    {
                        // 7 marks SVC-RS and 6 marks SVC-AN as the emission type.
                        if (UF == "SVC-RS")
                            iTpEmi = 7; //SVC-RS
                        else
                            iTpEmi = 6; //SVC-AN

                        //Check if the folder exists
                        if (!System.IO.Directory.Exists(param.PATHXML_STATUS_SERVICO.ToString().Trim()))
                        {
                            throw new Exception("Problemas com configuração dos diretórios da filial padrão." +
                                "Verifique os parâmetros da filial " + COD_DIV.ToString());
                        }

                        try
                        {
                            DtHrExec = "";
                            MsgRet = "";
                            TmpMed = "1";


                            // Only 107, 113 and 114 set a message. Any other code returns an empty
                            // string, with TmpMed set to "1".
                            if (iRet == 107)
                                sMsgConsStatEv = "SVC - Normal";
                            else if (iRet == 113)
                                sMsgConsStatEv = "SVC em processo de desativação - Inoperante";
                            else if (iRet == 114)
                                sMsgConsStatEv = "SVC - Desabilitado";

                        }
                        catch (Exception erro)
                        {
                            throw new Exception("Erro ao consumir WS do SVC! " + sMsgConsStatEv + ". Msg. Orig.: " + erro.Message);
                        }

                    }

                }

            }
            catch (Exception erro)
            {
                // Every failure, including the ones already wrapped inside, gets this prefix plus
                // whatever sMsgConsStatEv held. For codes above 107, that includes the response
                // XML.
                throw new Exception("Erro: Consulta Status WS NFe. " + sMsgConsStatEv + ". Msg. Orig.: " + erro.Message);
            }

            // The result is empty after a normal non-SVC call. After a failed call it is the error
            // text with the response. In the SVC branch it is the SVC status.
            return sMsgConsStatEv;

        }


    }
}
