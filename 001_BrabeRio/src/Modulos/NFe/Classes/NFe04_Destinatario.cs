/*
 * Builds the recipient block of an NF-e from one row that the stored procedure
 * PRC_AFVC_NFE_PARAXML_DESTINATARIO returns for a given company, division, invoice number and
 * series. The constructor reads that row into private properties. NFeStatus.AMBIENTE and
 * NFeStatus.ENVIA_DADOS_ORIG_DEST decide whether the real recipient identity and IE are used or
 * fixed values are put in their place. GeraTag then passes all twenty fields, in order, to
 * Util.destinatario310 and returns the tag text. An instance is only useful after the six-argument
 * constructor has finished without throwing.
 */
using System;
using CSB;
using CAD_MSSQL;
using NFe_Util_2G;

namespace BrabeRio.Modulos.NFe.Classes
{
    public class NFe04_Destinatario
    {
        private int ID_JOB { get; set; }

        private int COD_EMP { get; set; }

        private int COD_DIV { get; set; }

        private int NUM_NF { get; set; }

        private string SERIE_NF { get; set; }

        //TAG destinatario
        private string CNPJ { get; set; }

        /// <summary>
        /// Set only when CNPJ_DEST has exactly 11 characters, and in that case CNPJ stays null, so
        /// at most one of CPF and CNPJ is ever filled.
        /// </summary>
        private string CPF { get; set; }

        /// <summary>
        /// Filled only when UF_DEST is "EX", in both the real-data branch and the fixed-data
        /// branch.
        /// </summary>
        private string idEstrangeiro { get; set; }

        private string xNome { get; set; }

        //TAG endereco
        private string xLgr { get; set; }

        private string nro { get; set; }

        private string xCpl { get; set; }

        private string xBairro { get; set; }

        private string cMun { get; set; }

        private string xMun { get; set; }

        private string UF { get; set; }

        private string CEP { get; set; }

        private string cPais { get; set; }

        private string xPais { get; set; }

        private string fone { get; set; }

        //TAG Destinatario
        private string indIEDest { get; set; }

        private string IE { get; set; }

        private string ISUF { get; set; }

        private string IM { get; set; }

        private string eMail { get; set; }


        /// <summary>
        /// Leaves every field null, so calling GeraTag on such an instance passes nulls to
        /// destinatario310.
        /// </summary>
        public NFe04_Destinatario()
        {

        }

        /// <summary>
        /// Any failure in here, including the missing-row case, reaches the outer catch and is
        /// rethrown as a plain Exception that carries only the original message.
        /// </summary>
        public NFe04_Destinatario(int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF, NFeStatus NFeStatus)
        {
            try
            {

                using (Conexao db = new Conexao())
                {
                    Comando cmd = new Comando(db, "PRC_AFVC_NFE_PARAXML_DESTINATARIO");
                    cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    cmd.AddParametro("@PCOD_DIV", pCOD_DIV);
                    cmd.AddParametro("@PNUM_NF", pNUM_NF);
                    // The series parameter is sent with a size of 3 characters.
                    cmd.AddParametro("@PSERIE_NF", pSERIE_NF, 3);
                    System.Data.IDataReader reader = (System.Data.IDataReader)cmd.ExecutaStoredProc(ReturnType.DataReader);

                    // Only the first row is used. With no row the reader is closed and the
                    // constructor throws, so no half-filled object is returned.
                    if (!reader.Read())
                    {
                        reader.Close();
                        throw new Exception("NFe Parâmetros não encontrado");
                    }

                    // The key values are stored only after a row has been found.
                    this.ID_JOB = pID_JOB;

                    this.COD_EMP = pCOD_EMP;

                    this.COD_DIV = pCOD_DIV;

                    this.NUM_NF = pNUM_NF;

                    this.SERIE_NF = pSERIE_NF;

                    #region TAG Destinatario

                    // Real recipient data is used in production (AMBIENTE "1") or when
                    // ENVIA_DADOS_ORIG_DEST is "S". Otherwise the else branch puts fixed values in
                    // its place.
                    if (NFeStatus.AMBIENTE == "1" || NFeStatus.ENVIA_DADOS_ORIG_DEST == "S")
                    {
                        // The document type is chosen by length: an 11-character value such as
                        // "12345678901" goes to CPF. A 14-character value goes to CNPJ, but only
                        // if it is non-empty and UF_DEST is not "EX".
                        if (((string)Converter.DataReaderToVar(reader, "CNPJ_DEST", System.Data.DbType.String)).Length == 11)
                            this.CPF = (string)Converter.DataReaderToVar(reader, "CNPJ_DEST", System.Data.DbType.String);
                        else
                        {
                            if (((string)Converter.DataReaderToVar(reader, "CNPJ_DEST", System.Data.DbType.String)).Length > 0 && (string)Converter.DataReaderToVar(reader, "UF_DEST", System.Data.DbType.String) != "EX")
                                this.CNPJ = (string)Converter.DataReaderToVar(reader, "CNPJ_DEST", System.Data.DbType.String);
                        }

                        if ((string)Converter.DataReaderToVar(reader, "UF_DEST", System.Data.DbType.String) == "EX")
                            this.idEstrangeiro = (string)Converter.DataReaderToVar(reader, "ID_ESTRANGEIRO", System.Data.DbType.String);

                        // Even when ENVIA_DADOS_ORIG_DEST is "S", the real name is sent only in
                        // production. Any other AMBIENTE gets the fixed homologation text.
                        if (NFeStatus.AMBIENTE == "1")
                            this.xNome = (string)Converter.DataReaderToVar(reader, "RAZAO_SOCIAL_DEST", System.Data.DbType.String);
                        else
                            this.xNome = "NF-E EMITIDA EM AMBIENTE DE HOMOLOGACAO - SEM VALOR FISCAL";           
                    }
                    else
                    {
                        // A foreign recipient still gets its ID_ESTRANGEIRO. Every other recipient
                        // gets the literal CNPJ below, whatever CNPJ_DEST holds.
                        if ((string)Converter.DataReaderToVar(reader, "UF_DEST", System.Data.DbType.String) == "EX")
                            this.idEstrangeiro = (string)Converter.DataReaderToVar(reader, "ID_ESTRANGEIRO", System.Data.DbType.String);
                        else
                        this.CNPJ = "99999999000191";
                        
                        this.xNome = "NF-E EMITIDA EM AMBIENTE DE HOMOLOGACAO - SEM VALOR FISCAL";  
                    }
                
                    #endregion TAG Destinatario
                
                    #region TAG Endereco

                    this.xLgr = (string)Converter.DataReaderToVar(reader, "ENDERECO_DEST", System.Data.DbType.String);

                    this.nro = (string)Converter.DataReaderToVar(reader, "NUMERO_DEST", System.Data.DbType.String);

                    // An empty complement becomes string.Empty instead of the raw column value.
                    if (((string)Converter.DataReaderToVar(reader, "COMPL_DEST", System.Data.DbType.String)).Length > 0)
                        this.xCpl = (string)Converter.DataReaderToVar(reader, "COMPL_DEST", System.Data.DbType.String);
                    else
                        this.xCpl = string.Empty;

                    // An empty neighbourhood is replaced by the fixed text "NAO INFORMADO", so
                    // xBairro is never empty.
                    if (((string)Converter.DataReaderToVar(reader, "BAIRRO_DEST", System.Data.DbType.String)).Length > 0)
                        this.xBairro = (string)Converter.DataReaderToVar(reader, "BAIRRO_DEST", System.Data.DbType.String);
                    else
                        this.xBairro = "NAO INFORMADO";

                    // The Int32 code is turned into its decimal text, for example 1234567 becomes
                    // "1234567".
                    this.cMun = ((System.Int32)Converter.DataReaderToVar(reader, "COD_IBGE_DEST", System.Data.DbType.Int32)).ToString();

                    // The second character of CFOP_MESTRE is tested. For "5301", Substring(1, 1)
                    // gives "3", so with HAB_IMPORTACAO "S" the city is "EXTERIOR". A CFOP_MESTRE
                    // shorter than two characters makes Substring throw.
                    if (((string)Converter.DataReaderToVar(reader, "CFOP_MESTRE", System.Data.DbType.String)).Substring(1, 1) == "3" && (string)Converter.DataReaderToVar(reader, "HAB_IMPORTACAO", System.Data.DbType.String) == "S")
                        this.xMun = "EXTERIOR";
                    else
                        this.xMun = (string)Converter.DataReaderToVar(reader, "CIDADE_DEST", System.Data.DbType.String);

                    // UF is copied as it is, so a foreign recipient keeps "EX" here.
                    this.UF = (string)Converter.DataReaderToVar(reader, "UF_DEST", System.Data.DbType.String);

                    if (((string)Converter.DataReaderToVar(reader, "CEP_DEST", System.Data.DbType.String)).Length > 0)
                        this.CEP = (string)Converter.DataReaderToVar(reader, "CEP_DEST", System.Data.DbType.String);
                    else
                        this.CEP = string.Empty;

                    //USA-ESTRANGEIRO PARA MANDAR AS TAGS PRECISA USAR O CODIGO DO PAIS
                    if (((System.Int32)Converter.DataReaderToVar(reader, "COD_IBGE_PAIS_DEST", System.Data.DbType.Int32)).ToString().Length > 0)
                        this.cPais = ((System.Int32)Converter.DataReaderToVar(reader, "COD_IBGE_PAIS_DEST", System.Data.DbType.Int32)).ToString();
                    else
                        this.cPais = string.Empty;                        

                    if (((string)Converter.DataReaderToVar(reader, "NOME_PAIS_DEST", System.Data.DbType.String)).Length > 0)
                        this.xPais = (string)Converter.DataReaderToVar(reader, "NOME_PAIS_DEST", System.Data.DbType.String);
                    else
                        this.xPais = string.Empty;

                    if (((string)Converter.DataReaderToVar(reader, "TELEFONE_DEST", System.Data.DbType.String)).Length > 0)
                        this.fone = (string)Converter.DataReaderToVar(reader, "TELEFONE_DEST", System.Data.DbType.String);
                    else
                        this.fone = string.Empty;
                    #endregion TAG Endereco
                
                    #region TAG Destinatario

                    //1 – Contribuinte ICMS (informar a IE do destinatário);
                    //2 – Contribuinte isento de Inscrição no cadastro de Contribuintes do ICMS;
                    //9 – Não Contribuinte, que pode ou não possuir a Inscrição Estadual no Cadastro de Contribuintes do ICMS.     
                      
                    if (NFeStatus.AMBIENTE == "1" || NFeStatus.ENVIA_DADOS_ORIG_DEST == "S")
                    {
                        // The indicator is taken from the row as it stands, as one of the codes
                        // listed above.
                        this.indIEDest = (string)Converter.DataReaderToVar(reader, "INDIEDEST", System.Data.DbType.String);

                        // IE is sent only for indicator "1". Indicators "2" and "9" get an empty
                        // IE.
                        if ((string)Converter.DataReaderToVar(reader, "INDIEDEST", System.Data.DbType.String) == "1")
                            this.IE = (string)Converter.DataReaderToVar(reader, "IE_DEST", System.Data.DbType.String);
                        else
                            this.IE = string.Empty;
                    }
                    else
                    {
                        // Without real data, the recipient is always sent as a non-contributor
                        // with no IE.
                        this.indIEDest = "9";                            
                        this.IE = string.Empty;
                    }

                    if (((string)Converter.DataReaderToVar(reader, "EMAIL_DEST", System.Data.DbType.String)).Length > 0)
                        this.eMail = (string)Converter.DataReaderToVar(reader, "EMAIL_DEST", System.Data.DbType.String);
                    else
                        this.eMail = string.Empty;

                    // ISUF and IM are never read from the row and always go out empty.
                    this.ISUF = string.Empty; 

                    this.IM = string.Empty;
                
                    #endregion TAG Destinatario
                }
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }           
        }

             
        /// <summary>
        /// Builds the recipient tag from the fields the constructor filled. Any exception from Util
        /// turns into an empty string instead of reaching the caller.
        /// </summary>
        public string GeraTag()
        {
            string Tag = "";

            try
            {

                Util TAG = new Util();

                // The arguments are positional, so their order must match the parameter list of
                // destinatario310 exactly.
                Tag = TAG.destinatario310(this.CNPJ, this.CPF, this.idEstrangeiro, this.xNome, 
                                        this.xLgr, this.nro, this.xCpl, this.xBairro, this.cMun, this.xMun, this.UF, 
                                        this.CEP, this.cPais, this.xPais, this.fone,
                                        this.indIEDest, this.IE, this.ISUF, this.IM, this.eMail);
                
            }
            catch (Exception exception)
            {
                //Com objetivo de pegar o erro sem derrubar o processo
                Tag = "";
            }

            // Callers must treat an empty result as a failure to build the tag.
            return Tag;
        }
    }
}
