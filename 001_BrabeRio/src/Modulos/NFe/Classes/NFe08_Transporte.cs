/*
 * Builds the transport section of an invoice as a string for the invoice identified by company,
 * division, number and series. The outer constructor first asks a stored procedure for the freight
 * modality. Unless that value is "9", it creates carrier, vehicle, trailer and volume helpers.
 * Each helper runs its own stored procedure on its own connection and copies the first row into
 * private properties. The outer constructor then calls each helper's GeraTag and keeps the
 * returned fragments. The outer GeraTag passes the modality and those fragments to
 * NFe_Util_2G.Util.transportador2G, so the full constructor must run first; with the parameterless
 * constructor every value passed is null.
 */
using System;
using System.Data;
using CAD_MSSQL;
using CSB;

namespace BrabeRio.Modulos.NFe.Classes
{
    /// <summary>
    /// Holds the freight modality plus one text fragment per transport sub-group, all filled once
    /// by the five-argument constructor and then read only by GeraTag.
    /// </summary>
    public class NFe08_Transporte
    {
        #region Properties

        /// <summary>
        /// Key fields copied unchanged from the constructor arguments; the same five values are
        /// forwarded to every helper constructor.
        /// </summary>
        private int ID_JOB
        {
            get; set;
        }

        private int COD_EMP
        {
            get; set;
        }

        private int COD_DIV
        {
            get; set;
        }

        private int NUM_NF
        {
            get; set;
        }

        private string SERIE_NF
        {
            get; set;
        }

        /// <summary>
        /// Raw scalar from PRC_NFE_OBTEM_MODALIDADE_TRANSPORTE; compared as a string against "9" to
        /// decide whether any fragment is built.
        /// </summary>
        private string modFrete
        {
            get; set;
        }

        /// <summary>
        /// Each fragment below is either the string produced by a helper's GeraTag, a fixed empty
        /// string, or null when the modality is "9".
        /// </summary>
        private string transporta
        {
            get; set;
        }

        private string retTransp
        {
            get; set;
        }

        private string veicTransp
        {
            get; set;
        }

        private string reboque
        {
            get; set;
        }

        private string vagao
        {
            get; set;
        }

        private string balsa
        {
            get; set;
        }

        private string vol
        {
            get; set;
        }
        #endregion

        #region Construtor
        /// <summary>
        /// Leaves every property null; calling GeraTag on such an instance sends eight nulls to
        /// transportador2G.
        /// </summary>
        public NFe08_Transporte()
        {
        }

        /// <summary>
        /// The steps run strictly in sequence, and the first exception stops the rest, so a missing
        /// carrier row means no vehicle, trailer or volume query is run.
        /// </summary>
        public NFe08_Transporte(int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF)
        {
            try
            {
                ID_JOB = pID_JOB;
                COD_EMP = pCOD_EMP;
                COD_DIV = pCOD_DIV;
                NUM_NF = pNUM_NF;
                SERIE_NF = pSERIE_NF;

                // The modality is fetched before anything else because its value decides whether
                // the four helper queries happen at all.
                modFrete = RetModalidadeFrete(pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF);

                // This is an ordinal string comparison, so a null or " 9" result counts as
                // different from "9" and the helpers are still built. When it equals "9",
                // transporta, retTransp, veicTransp, reboque, vagao, balsa and vol all stay null.
                if (modFrete != "9")
                {
                    // Each helper constructor opens a separate Conexao and throws when its
                    // procedure returns no row, so all four rows must exist for this block to
                    // finish.
                    var NFe01_transporta = new NFe01_transporta(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF);
                    var NFe03_veicTransp = new NFe03_veicTransp(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF);
                    var NFe04_reboque = new NFe04_reboque(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF);
                    var NFe07_vol = new NFe07_vol(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF);

                    // Helper GeraTag calls never throw; on failure they return "", so a fragment
                    // may be empty even though its data row was found.
                    transporta = NFe01_transporta.GeraTag();
                    // The retained-ICMS, wagon and ferry fragments are always empty strings here;
                    // no query is made for them.
                    retTransp = "";
                    veicTransp = NFe03_veicTransp.GeraTag();
                    reboque = NFe04_reboque.GeraTag();
                    vagao = "";
                    balsa = "";
                    vol = NFe07_vol.GeraTag();
                }
            }
            catch (Exception ex)
            {
                // Messages nest through the wrappers, for example "Erro ao gerar tag Transporte!
                // Msg. Orig.: Erro Transportadora. Msg. Orig.: NFe Transportadora não encontrada".
                // Only the message text is carried into the new exception.
                throw new Exception("Erro ao gerar tag Transporte! Msg. Orig.: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs the modality procedure as a scalar query and returns its first column of the first
        /// row cast to string.
        /// </summary>
        private string RetModalidadeFrete(int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF)
        {
            try
            {
                using (var cn = new Conexao())
                {
                    var cmd = new Comando(cn, "PRC_NFE_OBTEM_MODALIDADE_TRANSPORTE");
                    cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    cmd.AddParametro("@PCOD_DIV", pCOD_DIV);
                    cmd.AddParametro("@PNUM_NF", pNUM_NF);
                    cmd.AddParametro("@PSERIE_NF", pSERIE_NF, 3);
                    // The explicit cast requires the scalar to be a string or null; any other
                    // runtime type throws InvalidCastException, which the catch below reports with
                    // its own prefix.
                    return (string)cmd.ExecutaExecuteScalar(CommandType.StoredProcedure);
                }
            }
            catch (Exception ex)
            {
                // Wraps any connection, command or cast failure; the outer constructor then wraps
                // this message a second time.
                throw new Exception("Não foi possível encontrar modalidade do frete. Msg Orig.: " + ex.Message);
            }
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Combines the stored modality and fragments into one string through transportador2G; it
        /// does not query the database.
        /// </summary>
        public string GeraTag()
        {
            string retorno = "";

            try
            {
                NFe_Util_2G.Util oNFe_Util = new NFe_Util_2G.Util();
                retorno = oNFe_Util.transportador2G(
                    modFrete, transporta, retTransp,
                    veicTransp, reboque, vagao,
                    balsa, vol);
            }
            catch (Exception)
            {
                // Any failure yields "", so callers cannot tell a failed build from an empty
                // result without checking for an empty string.
                retorno = "";
            }

            return retorno;
        }
        #endregion

        #region Transportador do pedido de venda
        /// <summary>
        /// Carrier data: reads the carrier's identification, name, registration, address, city and
        /// state from PRC_AFVC_NFE_PARAXML_TRANSPORTADORA.
        /// </summary>
        private class NFe01_transporta
        {
            #region Properties
            private int ID_JOB
            {
                get; set;
            }

            private int COD_EMP
            {
                get; set;
            }

            private int COD_DIV
            {
                get; set;
            }

            private int NUM_NF
            {
                get; set;
            }

            private string SERIE_NF
            {
                get; set;
            }

            private string CNPJ
            {
                get; set;
            }

            private string CPF
            { 
                get; set;
            }

            private string xNome 
            { 
                get; set;
            }

            private string IE 
            { 
                get; set;
            }

            private string xEnder 
            { 
                get; set;
            }

            private string xMun 
            { 
                get; set;
            }

            private string UF { get; set; }
            #endregion

            #region Construtor
            public NFe01_transporta() { }

            /// <summary>
            /// Only the first row of the reader is used; any further rows are ignored.
            /// </summary>
            public NFe01_transporta(int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF)
            {
                try
                {
                    using (Conexao cn = new Conexao())
                    {
                        var cmd = new Comando(cn, "PRC_AFVC_NFE_PARAXML_TRANSPORTADORA");
                        cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                        cmd.AddParametro("@PCOD_DIV", pCOD_DIV);
                        cmd.AddParametro("@PNUM_NF", pNUM_NF);
                        cmd.AddParametro("@PSERIE_NF", pSERIE_NF, 3);
                        
                        var dr = (IDataReader)cmd.ExecutaStoredProc(ReturnType.DataReader);

                        // With no row, the reader is closed and the exception is caught below,
                        // then rethrown with the "Erro Transportadora" prefix.
                        if (!dr.Read())
                        {
                            dr.Close();
                            throw new Exception("NFe Transportadora não encontrada");
                        }

                        ID_JOB = pID_JOB;
                        COD_EMP = pCOD_EMP;
                        COD_DIV = pCOD_DIV;
                        NUM_NF = pNUM_NF;
                        SERIE_NF = pSERIE_NF;

                        // One column, CNPJ_TRA, feeds either CNPJ or CPF depending on
                        // PESSOA_FJ_TRA. For example, "J" with CNPJ_TRA "123" gives CNPJ "123" and
                        // CPF ""; any other value, including null or lowercase "j", gives CNPJ ""
                        // and CPF "123".
                        if ((string)Converter.DataReaderToVar(dr, "PESSOA_FJ_TRA", DbType.String) == "J")
                        {
                            //transportadora é uma pessoa Jurídica
                            CNPJ = (string)Converter.DataReaderToVar(dr, "CNPJ_TRA", DbType.String);
                            CPF = string.Empty;
                        }
                        else
                        {
                            //transportadora é uma pessoa fisica
                            CNPJ = string.Empty;
                            CPF = (string)Converter.DataReaderToVar(dr, "CNPJ_TRA", DbType.String);
                        }

                        // These casts need Converter.DataReaderToVar to return a string or null
                        // for each column; another runtime type would throw and be wrapped below.
                        xNome = (string)Converter.DataReaderToVar(dr, "RAZAO_SOCIAL_TRA", DbType.String);
                        IE = (string)Converter.DataReaderToVar(dr, "IE_TRA", DbType.String);
                        xEnder = (string)Converter.DataReaderToVar(dr, "ENDERECO_TRA", DbType.String);
                        xMun = (string)Converter.DataReaderToVar(dr, "CIDADE_TRA", DbType.String);
                        UF = (string)Converter.DataReaderToVar(dr, "UF_TRA", DbType.String);
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Erro Transportadora. Msg. Orig.: " + ex.Message);
                }
            }
            #endregion

            /// <summary>
            /// Passes the seven carrier values to NFe_Util_2G.Util.transporta; any exception is
            /// turned into an empty string.
            /// </summary>
            public string GeraTag()
            {
                string retorno = "";
                try
                {
                    NFe_Util_2G.Util oNFe_Util = new NFe_Util_2G.Util();
                    retorno = oNFe_Util.transporta(CNPJ, CPF, xNome, IE, xEnder, xMun, UF);
                }
                catch (Exception)
                {
                    retorno = "";
                }

                return retorno;
            }
        }
        #endregion

        #region Retenção do ICMS no trasporte
        private class NFe02_retTransp
        {
            #region Properties
            private int ID_JOB
            {
                get; set;
            }

            private int COD_EMP
            {
                get; set;
            }

            private int COD_DIV
            {
                get; set;
            }

            private int NUM_NF
            {
                get; set;
            }

            private string SERIE_NF
            {
                get; set;
            }

            private double vServ
            {
                get; set;
            }

            private double vBCRet
            {
                get; set;
            }

            private double pICMSRet
            {
                get; set;
            }

            private double vICMSRet
            {
                get; set;
            }

            private int CFOP
            {
                get; set;
            }

            private string cMunFG
            {
                get; set;
            }

            #endregion
            public NFe02_retTransp() { }
        }
        #endregion

        #region Veiculo de transporte.
        /// <summary>
        /// Vehicle data: reads plate, plate state and RNTC from PRC_AFVC_NFE_PARAXML_VEICTRANSP and
        /// formats them through veicTransp.
        /// </summary>
        private class NFe03_veicTransp
        {
            #region Properties
            private int ID_JOB
            {
                get; set;
            }

            private int COD_EMP
            {
                get; set;
            }

            private int COD_DIV
            {
                get; set;
            }

            private int NUM_NF
            {
                get; set;
            }

            private string SERIE_NF
            {
                get; set;
            }

            private string placa
            {
                get; set;
            }

            private string UF 
            { 
                get; set;
            }

            private string RNTC
            { 
                get; set;
            }

            #endregion

            #region Construtor

            public NFe03_veicTransp() { }

            public NFe03_veicTransp(int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF)
            {
                try
                {
                    using (Conexao cn = new Conexao())
                    {
                        var cmd = new Comando(cn, "PRC_AFVC_NFE_PARAXML_VEICTRANSP");
                        cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                        cmd.AddParametro("@PCOD_DIV", pCOD_DIV);
                        cmd.AddParametro("@PNUM_NF", pNUM_NF);
                        cmd.AddParametro("@PSERIE_NF", pSERIE_NF, 3);
                        
                        // Only the first row is read; a missing row throws and is rewrapped with
                        // the prefix in the catch below.
                        var dr = (IDataReader)cmd.ExecutaStoredProc(ReturnType.DataReader);

                        if (!dr.Read())
                        {
                            dr.Close();
                            throw new Exception("NFe Transp Reboque não encontrado");
                        }

                        ID_JOB = pID_JOB;
                        COD_EMP = pCOD_EMP;
                        COD_DIV = pCOD_DIV;
                        NUM_NF = pNUM_NF;
                        SERIE_NF = pSERIE_NF;

                        // Column names PLACA_TRA, UF_PLACA_TRA and RNTC are the same ones the
                        // trailer helper reads, but here they come from the vehicle procedure.
                        placa = (string)Converter.DataReaderToVar(dr, "PLACA_TRA", DbType.String);
                        UF = (string)Converter.DataReaderToVar(dr, "UF_PLACA_TRA", DbType.String);
                        RNTC = (string)Converter.DataReaderToVar(dr, "RNTC", DbType.String);
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Erro Transp Reboque. Msg. Orig.: " + ex.Message);
                }
            }
            #endregion

            /// <summary>
            /// Formats plate, state and RNTC through veicTransp and returns "" if that call throws.
            /// </summary>
            public string GeraTag()
            {
                string retorno = "";
                try
                {
                    NFe_Util_2G.Util oNFe_Util = new NFe_Util_2G.Util();
                    retorno = oNFe_Util.veicTransp(
                        placa, UF, RNTC);
                }
                catch (Exception)
                {
                    retorno = "";
                }

                return retorno;
            }
        }
        #endregion

        #region Reboque do veiculo de transporte
        /// <summary>
        /// Trailer data: same three columns as the vehicle helper, taken from
        /// PRC_AFVC_NFE_PARAXML_REBOQUE and formatted through reboque.
        /// </summary>
        private class NFe04_reboque
        {
            #region Properties

            private int ID_JOB
            {
                get; set;
            }

            private int COD_EMP
            {
                get; set;
            }

            private int COD_DIV
            {
                get; set;
            }

            private int NUM_NF
            {
                get; set;
            }

            private string SERIE_NF
            {
                get; set;
            }

            private string placa
            {
                get; set;
            }

            private string UF
            {
                get; set;
            }

            private string RNTC
            {
                get; set;
            }

            #endregion

            #region Construtor
            public NFe04_reboque() 
            { 
            }

            public NFe04_reboque(int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF)
            {
                try
                {
                    using (Conexao cn = new Conexao())
                    {
                        var cmd = new Comando(cn, "PRC_AFVC_NFE_PARAXML_REBOQUE");
                        cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                        cmd.AddParametro("@PCOD_DIV", pCOD_DIV);
                        cmd.AddParametro("@PNUM_NF", pNUM_NF);
                        cmd.AddParametro("@PSERIE_NF", pSERIE_NF, 3);
                        
                        var dr = (IDataReader)cmd.ExecutaStoredProc(ReturnType.DataReader);

                        // No row means no trailer data; that throws here and makes the whole outer
                        // constructor fail rather than producing an empty trailer fragment.
                        if (!dr.Read())
                        {
                            dr.Close();
                            throw new Exception("NFe Transp Reboque não encontrado");
                        }

                        ID_JOB = pID_JOB;
                        COD_EMP = pCOD_EMP;
                        COD_DIV = pCOD_DIV;
                        NUM_NF = pNUM_NF;
                        SERIE_NF = pSERIE_NF;
                        
                        placa = (string)Converter.DataReaderToVar(dr, "PLACA_TRA", DbType.String);
                        UF = (string)Converter.DataReaderToVar(dr, "UF_PLACA_TRA", DbType.String);
                        RNTC = (string)Converter.DataReaderToVar(dr, "RNTC", DbType.String);
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Erro Transp Reboque. Msg. Orig.: " + ex.Message);
                }
            }
            #endregion

            /// <summary>
            /// Formats the trailer's plate, state and RNTC; any exception becomes "".
            /// </summary>
            public string GeraTag()
            {
                string retorno = "";
                try
                {
                    NFe_Util_2G.Util oNFe_Util = new NFe_Util_2G.Util();
                    retorno = oNFe_Util.reboque(
                        placa, UF, RNTC);
                }
                catch (Exception)
                {
                    retorno = "";
                }

                return retorno;
            }
        }
        #endregion

        #region Vagão
        private class NFe05_vagao
        {

        }
        #endregion

        #region Balsa
        private class NFe06_balsa
        {

        }
        #endregion

        #region Volume
        /// <summary>
        /// Volume data: quantity, kind, brand, numbering and weights from
        /// PRC_AFVC_NFE_PARAXML_VOLUMES, formatted through vol.
        /// </summary>
        private class NFe07_vol
        {
            #region Properties
            private int ID_JOB
            {
                get; set;
            }

            private int COD_EMP
            {
                get; set;
            }

            private int COD_DIV
            {
                get; set;
            }

            private int NUM_NF
            {
                get; set;
            }

            private string SERIE_NF
            {
                get; set;
            }

            private double qVol
            {
                get; set;
            }

            private string esp
            {
                get; set;
            }

            private string marca
            {
                get; set;
            }

            private string nVol
            {
                get; set;
            }

            private double pesoL
            {
                get; set;
            }

            private double pesoB
            {
                get; set;
            }

            private string lacres
            {
                get; set;
            }

            #endregion

            #region Construtor
            public NFe07_vol()
            {
            }

            public NFe07_vol(int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF)
            {
                try
                {
                    using (Conexao cn = new Conexao())
                    {
                        var cmd = new Comando(cn, "PRC_AFVC_NFE_PARAXML_VOLUMES");
                        cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                        cmd.AddParametro("@PCOD_DIV", pCOD_DIV);
                        cmd.AddParametro("@PNUM_NF", pNUM_NF);
                        cmd.AddParametro("@PSERIE_NF", pSERIE_NF, 3);
                        
                        // Only the first row is used, so a single volume fragment is produced per
                        // invoice.
                        var dr = (IDataReader)cmd.ExecutaStoredProc(ReturnType.DataReader);

                        if (!dr.Read())
                        {
                            dr.Close();
                            throw new Exception("NFe Transp - Vol não encontrado");
                        }

                        ID_JOB = pID_JOB;
                        COD_EMP = pCOD_EMP;
                        COD_DIV = pCOD_DIV;
                        NUM_NF = pNUM_NF;
                        SERIE_NF = pSERIE_NF;

                        // The value must come back as a boxed decimal; null or any other type
                        // makes the unboxing cast throw. Converting to double can change digits
                        // beyond double precision, for example 0.1m becomes the nearest double to
                        // 0.1.
                        qVol = decimal.ToDouble((decimal)Converter.DataReaderToVar(dr, "qVOL", DbType.Decimal));
                        esp = (string)Converter.DataReaderToVar(dr, "ESPECIE", DbType.String);
                        marca = (string)Converter.DataReaderToVar(dr, "MARCA", DbType.String);
                        nVol = (string)Converter.DataReaderToVar(dr, "nVOL", DbType.String);
                        // Both weights go through the same decimal unboxing and double conversion
                        // as the quantity, so they have the same requirements.
                        pesoL = decimal.ToDouble((decimal)Converter.DataReaderToVar(dr, "PESO_LIQ", DbType.Decimal));
                        pesoB = decimal.ToDouble((decimal)Converter.DataReaderToVar(dr, "PESO_BRUTO", DbType.Decimal));
                        // Seals are never read from the database; an empty string is always passed
                        // on.
                        lacres = "";
                    }
                }
                catch (Exception ex)
                {
                    // Unlike the other helpers, no prefix is added, so the outer message reads
                    // "Erro ao gerar tag Transporte! Msg. Orig.: NFe Transp - Vol não encontrado".
                    throw new Exception(ex.Message);
                }
            }
            #endregion

            /// <summary>
            /// Formats the volume values through vol, passing the doubles as converted above; any
            /// exception yields "".
            /// </summary>
            public string GeraTag()
            {
                string retorno = "";
                try
                {
                    NFe_Util_2G.Util oNFe_Util = new NFe_Util_2G.Util();
                    retorno = oNFe_Util.vol(
                         qVol, esp, marca, nVol,
                         pesoL, pesoB, lacres);
                }
                catch (Exception)
                {
                    retorno = "";
                }

                return retorno;
            }
        }
        #endregion
    }
}
