/*
 * Loads the issuer data for one invoice from the stored procedure PRC_AFVC_NFE_PARAXML_EMITENTE,
 * keyed by company, division, invoice number and series, and turns it into the issuer XML fragment
 * through the NFe_Util_2G call Util.emitente2G. The five-argument constructor does all the
 * database work and fills the public properties. GeraTag only reads those properties, so it must
 * run after that constructor, or after a caller has set the properties by hand when using the
 * empty constructor. Only the first row the procedure returns is used.
 */
using System;
using CAD_MSSQL;
using CSB;
using System.Data;
using NFe_Util_2G;

namespace BrabeRio.Modulos.NFe.Classes
{
    public class NFe03_Emitente
    {

        #region Propriedades
        /// <summary>
        /// Key values kept from the constructor arguments; nothing in this class reads them after
        /// they are set.
        /// </summary>
        private Int32 ID_JOB{get;set;}
        private Int32 COD_EMP { get; set; }
        private Int32 COD_DIV { get; set; }
        private Int32 NUM_NF { get; set; }
        private String SERIE_NF { get; set; }

        public String CNPJ { get; set; }
        public String CPF { get; set; }
        public String xNome { get; set; }
        public String xFant { get; set; }
        public String xLgr { get; set; }
        public String nro { get; set; }
        public String xCpl { get; set; }
        public String xBairro { get; set; }
        public String cMun { get; set; }
        public String xMun { get; set; }
        public String UF { get; set; }
        public String CEP { get; set; }
        public String cPais { get; set; }
        public String xPais { get; set; }
        public String fone { get; set; }
        public String IE { get; set; }
        public String IEST { get; set; }
        public String IM { get; set; }
        public String CNAE { get; set; }
        public String CRT { get; set; }
        #endregion

        /// <summary>
        /// Leaves every property null, so a later GeraTag passes nulls to the library unless the
        /// caller fills them first.
        /// </summary>
        public NFe03_Emitente()
        { }

        public NFe03_Emitente(Int32 pID_JOB, Int32 pCOD_EMP, Int32 pCOD_DIV, Int32 pNUM_NF, String pSERIE_NF )
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando cmd = new Comando(conn, "PRC_AFVC_NFE_PARAXML_EMITENTE");
                    cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    cmd.AddParametro("@PCOD_DIV", pCOD_DIV);
                    cmd.AddParametro("@PNUM_NF", pNUM_NF);
                    cmd.AddParametro("@PSERIE_NF", pSERIE_NF, 3);

                    IDataReader rd = (IDataReader)cmd.ExecutaStoredProc(ReturnType.DataReader);
                    // No row means there is no issuer setup for this invoice; the reader is closed
                    // and the thrown error is then rewrapped by the outer catch with the generic
                    // tag-error prefix.
                    if (!rd.Read())
                    {
                        rd.Close();
                        throw new Exception("NFe Parâmetros não encontrado");
                    }
                    else
                    {
                        this.ID_JOB = pID_JOB;
                        this.COD_EMP = pCOD_EMP;
                        this.COD_DIV = pCOD_DIV ;
                        this.NUM_NF = pNUM_NF;
                        this.SERIE_NF = pSERIE_NF;

                        // The column holds either document: an 11-character value is stored as CPF
                        // and any other length as CNPJ, with the unused one set to empty, e.g.
                        // "12345678901" fills CPF while a 14-digit value fills CNPJ.
                        if (((String)Converter.DataReaderToVar(rd, "CNPJ_EMIT", DbType.String)).Length == 11)
                        {
                            this.CPF = (String)Converter.DataReaderToVar(rd, "CNPJ_EMIT", DbType.String); // CPF e CNPJ no mesmo campo com varchar 14
                            this.CNPJ = String.Empty;
                        }
                        else 
                        {
                            this.CPF = String.Empty;
                            this.CNPJ = (String)Converter.DataReaderToVar(rd, "CNPJ_EMIT", DbType.String); // CPF e CNPJ no mesmo campo com varchar 14
                        }

                        this.xNome = (String)Converter.DataReaderToVar(rd, "RAZAO_SOCIAL_EMIT", DbType.String);
                        this.xFant = (String)Converter.DataReaderToVar(rd, "NOME_EMIT", DbType.String);
                        this.xLgr = (String)Converter.DataReaderToVar(rd, "ENDERECO_EMIT", DbType.String);
                        this.nro = (String)Converter.DataReaderToVar(rd, "NUMERO_EMIT", DbType.String);
                        // Each optional column is read twice, once to test its length and once to
                        // store it; an empty complement stays empty, while an empty neighbourhood
                        // is replaced by the text "NAO INFORMADO" so that field is never blank.
                        if (((String)Converter.DataReaderToVar(rd, "COMPL_EMIT", DbType.String)).Length > 0) this.xCpl = (String)Converter.DataReaderToVar(rd, "COMPL_EMIT", DbType.String); else this.xCpl = String.Empty;
                        if (((String)Converter.DataReaderToVar(rd, "BAIRRO_EMIT", DbType.String)).Length > 0) this.xBairro = (String)Converter.DataReaderToVar(rd, "BAIRRO_EMIT", DbType.String); else this.xBairro = "NAO INFORMADO";
                        // Municipality code and CRT come back as integers and are stored as their
                        // decimal text.
                        this.cMun = ((Int32)Converter.DataReaderToVar(rd, "COD_IBGE_EMIT", DbType.Int32)).ToString();
                        this.xMun = (String)Converter.DataReaderToVar(rd, "CIDADE_EMIT", DbType.String);
                        this.UF = (String)Converter.DataReaderToVar(rd, "UF_EMIT", DbType.String);
                        this.CEP = (String)Converter.DataReaderToVar(rd, "CEP_EMIT", DbType.String);
                        // Country code and name are fixed here, not read from the row.
                        this.cPais = "1058";
                        this.xPais = "Brasil";
                        this.fone = (String)Converter.DataReaderToVar(rd, "TELEFONE_EMIT", DbType.String);
                        this.IE = (String)Converter.DataReaderToVar(rd, "IE_EMIT", DbType.String);
                        if (((String)Converter.DataReaderToVar(rd, "IE_ST_EMIT", DbType.String)).Length > 0) this.IEST = (String)Converter.DataReaderToVar(rd, "IE_ST_EMIT", DbType.String); else this.IEST = String.Empty;
                        // IM and CNAE are always sent empty.
                        this.IM = String.Empty;
                        this.CNAE = String.Empty;
                        this.CRT = ((Int32)Converter.DataReaderToVar(rd, "CRT", DbType.Int32)).ToString();
                    }
                } //DISPOSE
            }
            catch (Exception e)
            {
                // Any failure, including the missing-row case, is replaced by a new exception
                // carrying only the original message text, so the original exception type and
                // stack trace are not kept.
                throw new Exception("Erro ao gera Tag Emitente " + e.Message);
            }
        }

        public String GeraTag()
        {
            String Tag = "";
            try
            {
                // Unlike NFe10_Cobranca.GeraTag, an error from the library is swallowed here and
                // an empty string is returned, so callers cannot tell a failure from an empty tag.
                Util util = new Util();
                Tag = util.emitente2G( CNPJ, CPF, xNome, xFant, xLgr, nro, xCpl, xBairro, cMun, xMun, UF, CEP, cPais, xPais, fone, IE, IEST, IM, CNAE, CRT );
            }
            catch (Exception) { Tag = ""; }
            return Tag;
        }
    }
}
