/*
 * Loads the delivery-location data of one invoice through the stored procedure
 * PRC_AFVC_NFE_PARAXML_ENTREGA, then hands it to the NFe_Util_2G builder to produce the tag text.
 * The parameterised constructor does all the reading and fills private properties, which GeraTag
 * later passes on in a fixed order. An instance must be built that way for GeraTag to receive
 * filled values. Optional fields are normalized to empty text, and a missing district becomes a
 * fixed placeholder.
 */
using System;
using System.Data;
using CAD_MSSQL;
using CSB;
using NFe_Util_2G;

namespace BrabeRio.Modulos.NFe.Classes
{
    public class NFe05_Entrega
    {
        int ID_JOB;
        int COD_EMP;
        int COD_DIV;
        int NUM_NF;
        string SERIE_NF;

        /// <summary>
        /// These private values are filled only by the parameterised constructor and read only by
        /// GeraTag; the parameterless constructor leaves them null.
        /// </summary>
        string CNPJ { get; set; }
        string CPF { get; set; }
        string xLgr { get; set; }
        string nro { get; set; }
        string xCpl { get; set; }
        string xBairro { get; set; }
        string cMun { get; set; }
        string xMun { get; set; }
        string UF { get; set; }
        string xNome { get; set; }
        string CEP { get; set; }
        string cPais { get; set; }
        string xPais { get; set; }
        string fone { get; set; }
        string email { get; set; }
        string IE { get; set; }



        public NFe05_Entrega() { }

        /// <summary>
        /// Any error, including the missing-row case below, comes out wrapped with the "Erro ao
        /// gerar Tag Entrega" prefix.
        /// </summary>
        public NFe05_Entrega(int pID_JOB
            , int pCOD_EMP
            , int pCOD_DIV
            , int pNUM_NF
            , string pSERIE_NF)
        {
            try
            {
                using (Conexao db = new Conexao())
                {
                    Comando cmd = new Comando(db, "PRC_AFVC_NFE_PARAXML_ENTREGA");
                    cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    cmd.AddParametro("@PCOD_DIV", pCOD_DIV);
                    cmd.AddParametro("@PNUM_NF", pNUM_NF);
                    cmd.AddParametro("@PSERIE_NF", pSERIE_NF, 3);
                    IDataReader dr = (IDataReader)cmd.ExecutaStoredProc(CSB.ReturnType.DataReaderCloseConnection);
                    // Without a row there is no delivery data for that invoice. The reader is
                    // closed here because it is not inside a using block.
                    if (!dr.Read())
                    {
                        dr.Close();
                        throw new Exception("NFe Parâmetros não encontrado");
                    }

                    ID_JOB = pID_JOB;
                    COD_EMP = pCOD_EMP;
                    COD_DIV = pCOD_DIV;
                    NUM_NF = pNUM_NF;
                    SERIE_NF = pSERIE_NF;

                    // Person type J sends CNPJ_ENT to CNPJ, and any other value sends the same
                    // column to CPF. The other identifier is set to empty text, so only one of the
                    // two is filled.
                    if ((string)Converter.DataReaderToVar(dr, "CLIPESSOA_ENT", DbType.String) == "J")
                    {
                        CNPJ = (string)Converter.DataReaderToVar(dr, "CNPJ_ENT", DbType.String);
                        CPF = string.Empty;
                    }
                    else
                    {
                        CNPJ = string.Empty;
                        CPF = (string)Converter.DataReaderToVar(dr, "CNPJ_ENT", DbType.String);
                    }
                    xNome = (string)Converter.DataReaderToVar(dr, "RAZAO_SOCIAL_ENT", DbType.String);
                    xLgr = (string)Converter.DataReaderToVar(dr, "ENDERECO_ENT", DbType.String);
                    nro = (string)Converter.DataReaderToVar(dr, "NUMERO_ENT", DbType.String);
                    // Optional text columns are read twice, once to test the length and once to
                    // store. Empty text is stored as string.Empty, while BAIRRO_ENT falls back to
                    // the literal NAO INFORMADO.
                    if (((string)Converter.DataReaderToVar(dr, "COMPL_ENT", DbType.String)).Length > 0)
                        xCpl = (string)Converter.DataReaderToVar(dr, "COMPL_ENT", DbType.String);
                    else
                        xCpl = string.Empty;
                    if (((string)Converter.DataReaderToVar(dr, "BAIRRO_ENT", DbType.String)).Length > 0)
                        xBairro = (string)Converter.DataReaderToVar(dr, "BAIRRO_ENT", DbType.String);
                    else
                        xBairro = "NAO INFORMADO";
                    // The municipality code is read as Int32 and converted to its decimal text.
                    cMun = ((int)Converter.DataReaderToVar(dr, "COD_IBGE_ENT", DbType.Int32)).ToString();
                    xMun = (string)Converter.DataReaderToVar(dr, "CIDADE_ENT", DbType.String);
                    UF = (string)Converter.DataReaderToVar(dr, "UF_ENT", DbType.String);
                    CEP = (string)Converter.DataReaderToVar(dr, "CEP_ENT", DbType.String);
                    cPais = (string)Converter.DataReaderToVar(dr, "COD_PAIS_ENT", DbType.String);
                    xPais = (string)Converter.DataReaderToVar(dr, "NOME_PAIS_ENT", DbType.String);
                    if (((string)Converter.DataReaderToVar(dr, "FONE_ENT", DbType.String)).Length > 0)
                        fone = (string)Converter.DataReaderToVar(dr, "FONE_ENT", DbType.String);
                    else
                        fone = string.Empty;
                    if (((string)Converter.DataReaderToVar(dr, "EMAIL_ENT", DbType.String)).Length > 0)
                        email = (string)Converter.DataReaderToVar(dr, "EMAIL_ENT", DbType.String);
                    else
                        email = string.Empty;
                    if (((string)Converter.DataReaderToVar(dr, "IE_ENT", DbType.String)).Length > 0)
                        IE = (string)Converter.DataReaderToVar(dr, "IE_ENT", DbType.String);
                    else
                        IE = string.Empty;
                }
            }
            catch (Exception Ex)
            {
                throw new Exception("Erro ao gerar Tag Entrega! Msg. Orig.: " + Ex.Message);
            }
        }
        /// <summary>
        /// Returns the delivery tag text built from the loaded fields. Any error from the builder
        /// is rethrown with only the original message text.
        /// </summary>
        public string GeraTag()
        {
            string local = "";
            try
            {
                // A new builder is created on each call. The arguments are positional, so their
                // order must match the builder's parameter list.
                Util util = new Util();
                local = util.localEntregaNT201805(this.CNPJ, this.CPF, this.xNome, this.xLgr, this.nro, this.xCpl, this.xBairro, this.cMun, this.xMun, this.UF, this.CEP, this.cPais, this.xPais, this.fone, this.email, this.IE);
            }
            catch (Exception Ex)
            {
                throw new Exception("Erro ao gerar Tag Entrega! Msg. Orig.: " + Ex.Message);
            }
            return local;
        }
    }
}
