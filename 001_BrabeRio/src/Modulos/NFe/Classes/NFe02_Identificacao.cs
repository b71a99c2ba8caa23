/*
 * Builds the identification block of an NF-e for one invoice. The constructor runs the stored
 * procedure PRC_AFVC_NFE_PARAXML_IDENTIFICACAO with company, division, number and series, reads
 * the first row, and fills the fields. Along the way it parses several text columns to integers
 * and turns dates into "yyyy-MM-ddTHH:mm:ss" text followed by Biblio.GetUTC's result for the
 * emitter's state. GeraTag then passes those fields in a fixed order to
 * NFe_Util_2G.Util.identificador400 and returns its XML text, so it is meant to be called on an
 * instance built by the loading constructor.
 */
using System;
using System.Data;

namespace BrabeRio.Modulos.NFe.Classes
{
    public class NFe02_Identificacao
    {
        /// <summary>
        /// Key of the invoice the row was loaded for, copied unchanged from the constructor
        /// arguments.
        /// </summary>
        private Int32 ID_JOB        { get; set; }
        private Int32 COD_EMP       { get; set; }
        private Int32 COD_DIV       { get; set; }
        private Int32 NUM_NF        { get; set; }
        private String SERIE_NF     { get; set; }

        public Int32 cUF            { get; set; }
        public Int32 cNF            { get; set; }
        public String natOpe        { get; set; }
        public Int32 mod            { get; set; }
        /// <summary>
        /// Kept private yet still sent by GeraTag; its value comes from the SERIE column parsed to
        /// an integer, not from SERIE_NF.
        /// </summary>
        private Int32 serie         { get; set; }
        public Int32 nNF            { get; set; }
        public String dhEmi         { get; set; }
        public String dhSaiEnt      { get; set; }
        public Int32 tpNF           { get; set; }
        public Int32 idDest         { get; set; }
        public String cMunFG        { get; set; }
        public String NFRef         { get; set; }
        public Int32 tpImp          { get; set; }
        public Int32 tpEmis         { get; set; }
        public Int32 cDV            { get; set; }
        public Int32 tpAmb          { get; set; }
        public Int32 finNFe         { get; set; }
        public Int32 indFinal       { get; set; }
        public Int32 indPres        { get; set; }
        public Int32 procEmi        { get; set; }
        public String verProc       { get; set; }
        public String dhCont        { get; set; }
        public String xJust         { get; set; }

        /// <summary>
        /// Leaves integers at 0 and strings at null, so GeraTag on such an instance passes those
        /// defaults to identificador400.
        /// </summary>
        public NFe02_Identificacao() { }
        public NFe02_Identificacao(Int32 pID_JOB, Int32 pCOD_EMP, Int32 pCOD_DIV, Int32 pNUM_NF, String pSERIE_NF,
                                   NFeParametros pNFeParam, NFeStatus pNFeStatus)
        {
            try
            {
                using (CAD_MSSQL.Conexao Conn = new CAD_MSSQL.Conexao()) {
                    CAD_MSSQL.Comando CommDados = new CAD_MSSQL.Comando(Conn, "PRC_AFVC_NFE_PARAXML_IDENTIFICACAO");
                    CommDados.AddParametro("@PCOD_EMP", pCOD_EMP);
                    CommDados.AddParametro("@PCOD_DIV", pCOD_DIV);
                    CommDados.AddParametro("@PNUM_NF", pNUM_NF);
                    CommDados.AddParametro("@PSERIE_NF", pSERIE_NF, 3);
                    IDataReader RD_dados = (IDataReader)CommDados.ExecutaStoredProc(CSB.ReturnType.DataReader);

                    // With no row the load stops here, and the outer catch rewraps this message,
                    // so callers see it prefixed by "Erro ao gerar Tag Identificação".
                    if (!RD_dados.Read()) {
                        RD_dados.Close();
                        throw (new Exception("NFe Parâmetros não encontrado"));
                    }
                    ID_JOB          = pID_JOB;
                    COD_EMP         = pCOD_EMP;
                    COD_DIV         = pCOD_DIV;
                    NUM_NF          = pNUM_NF;
                    SERIE_NF        = pSERIE_NF;
                    cUF             = (Int32)CSB.Converter.DataReaderToVar(RD_dados, "COD_EST_IBGE_IDE", DbType.Int32);
                    // cNF arrives as text and is parsed; a non-numeric value throws
                    // FormatException, which ends up wrapped by the outer catch.
                    cNF             = Int32.Parse((String)CSB.Converter.DataReaderToVar(RD_dados, "cNF", DbType.String));
                    natOpe          = (String)CSB.Converter.DataReaderToVar(RD_dados, "DESCRICAO_CFOP", DbType.String);
                    mod             = (Int32)CSB.Converter.DataReaderToVar(RD_dados, "MODELO", DbType.Int32);
                    serie           = Int32.Parse((String)CSB.Converter.DataReaderToVar(RD_dados, "SERIE", DbType.String));
                    nNF             = (Int32)CSB.Converter.DataReaderToVar(RD_dados, "nNF", DbType.Int32);
                    // The emission date and time is read twice, once for the local text and once
                    // for GetUTC, whose result is appended directly after the seconds.
                    dhEmi           = ((DateTime)CSB.Converter.DataReaderToVar(RD_dados, "DT_HR_EMISSAO", DbType.DateTime)).ToString("yyyy-MM-ddTHH:mm:ss") +
                           Biblio.GetUTC((String)CSB.Converter.DataReaderToVar(RD_dados, "UF_EMIT", DbType.String),
                           (DateTime)CSB.Converter.DataReaderToVar(RD_dados, "DT_HR_EMISSAO", DbType.DateTime));
                    // The exit date is filled only when DESTACA_DT_SAIDA is exactly "S"; any other
                    // value, including "s", leaves it empty.
                    if (pNFeParam.DESTACA_DT_SAIDA == "S")
                        dhSaiEnt        = ((DateTime)CSB.Converter.DataReaderToVar(RD_dados, "DT_HR_SAIDA", DbType.DateTime)).ToString("yyyy-MM-ddTHH:mm:ss") +
                            Biblio.GetUTC((String)CSB.Converter.DataReaderToVar(RD_dados, "UF_EMIT", DbType.String),
                            (DateTime)CSB.Converter.DataReaderToVar(RD_dados, "DT_HR_SAIDA", DbType.DateTime));
                    else
                        dhSaiEnt    = String.Empty;
                    tpNF            = (Int32)CSB.Converter.DataReaderToVar(RD_dados, "NFE_TIPO_ENTSAI", DbType.Int32);
                    idDest          = (Int32)CSB.Converter.DataReaderToVar(RD_dados, "IDDEST", DbType.Int32);
                    // The city code is read as an integer and stored as its decimal text.
                    cMunFG          = ((Int32)CSB.Converter.DataReaderToVar(RD_dados, "COD_CID_IBGE_IDE", DbType.Int32)).ToString();
                    // No referenced document is ever loaded here, so this is always empty.
                    NFRef           = String.Empty;
                    tpImp           = Int32.Parse((String)CSB.Converter.DataReaderToVar(RD_dados, "NFE_TIPOIMPRESSAODANFE", DbType.String));
                    tpEmis          = Int32.Parse((String)CSB.Converter.DataReaderToVar(RD_dados, "NFE_TIPOEMISSAO", DbType.String));
                    cDV             = (Int32)CSB.Converter.DataReaderToVar(RD_dados, "NFE_DIV", DbType.Int32);
                    tpAmb           = Int32.Parse((String)CSB.Converter.DataReaderToVar(RD_dados, "NFE_TIPOAMBIENTE", DbType.String));
                    // The complement key is checked first, so when both access keys are filled
                    // finNFe is 2; a filled return key alone gives 4; otherwise the stored purpose
                    // column is parsed.
                    if (((String)CSB.Converter.DataReaderToVar(RD_dados, "NFE_CHAVEACESSO_NFCOMP", DbType.String)).Length > 0)
                        finNFe      = 2;
                    else
                        if (((String)CSB.Converter.DataReaderToVar(RD_dados, "NFE_CHAVEACESSO_NFDEVOL", DbType.String)).Length > 0)
                        finNFe      = 4;
                    else
                        finNFe      = Int32.Parse((String)CSB.Converter.DataReaderToVar(RD_dados, "NFE_FINALIDADE_EMISSAO", DbType.String));
                    indFinal        = (Int32)CSB.Converter.DataReaderToVar(RD_dados, "IND_FINAL", DbType.Int32);
                    indPres         = (Int32)CSB.Converter.DataReaderToVar(RD_dados, "IND_PRES", DbType.Int32);
                    // Process and version values are fixed here rather than read from the row.
                    procEmi         = 0;
                    verProc         = "NF-eletronica.com";
                    // Contingency data is read only for emission types other than 0 and 1; for
                    // example tpEmis 6 loads NFE_DH_CONTINGENCIA and the justification, while
                    // tpEmis 1 sets both to empty.
                    if (tpEmis != 1 && tpEmis != 0) {
                        dhCont      = ((DateTime)CSB.Converter.DataReaderToVar(RD_dados, "NFE_DH_CONTINGENCIA", DbType.DateTime)).ToString("yyyy-MM-ddTHH:mm:ss") +
                            Biblio.GetUTC((String)CSB.Converter.DataReaderToVar(RD_dados, "UF_EMIT", DbType.String),
                            (DateTime)CSB.Converter.DataReaderToVar(RD_dados, "NFE_DH_CONTINGENCIA", DbType.DateTime));
                        xJust       = (String)CSB.Converter.DataReaderToVar(RD_dados, "NFE_JUSTIF_CONTINGENCIA", DbType.String);
                    }
                    else {
                        dhCont      = String.Empty;
                        xJust       = String.Empty;
                    }
                }
            }
            catch (Exception ex) {
                // Only the original message text is carried into the new exception; the original
                // exception object is not attached.
                throw (new Exception("Erro ao gerar Tag Identificação. Msg. Orig.: " + ex.Message));
            }
        }

        /// <summary>
        /// Returns the identification XML produced from the loaded fields, or an empty string on
        /// any failure.
        /// </summary>
        public String GeraTag()
        {
            String retXML = "";
            try
            {
                NFe_Util_2G.Util Biblio = new NFe_Util_2G.Util();
                // Arguments are positional, so their order must match identificador400's parameter
                // list exactly.
                retXML = Biblio.identificador400(cUF, cNF, natOpe, mod, serie, nNF, dhEmi, dhSaiEnt, tpNF, idDest, 
                                                 cMunFG, NFRef, tpImp, tpEmis, cDV, tpAmb, finNFe, indFinal, indPres, 
                                                 procEmi, verProc, dhCont, xJust);
            }
            catch (Exception) {
                // Errors are swallowed, so an empty result is the only sign that generation
                // failed.
                retXML = "";
            }
            return retXML;
        }
    }
}
