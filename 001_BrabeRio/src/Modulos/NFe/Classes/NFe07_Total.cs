/*
 * Builds the totals block of an NF-e invoice as a string, for one invoice identified by company,
 * division, number and series. Constructing NFe07_Total creates the nested NFe01_ICMSTot at once.
 * That object runs a stored procedure, reads the first result row into double fields and renders
 * its own tag, which the outer object stores. Later, GeraTag hands that string and two empty
 * strings to NFe_Util_2G.Util.total. All database work happens in the constructors, so GeraTag
 * only formats what was already loaded. Both GeraTag methods turn any exception into an empty
 * string, while constructor failures propagate to the caller.
 */
using System;
using System.Data;

using CAD_MSSQL;
using CSB;
using BrireZa;

namespace BrabeRio.Modulos.NFe.Classes
{
    public class NFe07_Total
    {
        private int ID_JOB { get; set; }
        private int COD_EMP { get; set; }
        private int COD_DIV { get; set; }
        private int NUM_NF { get; set; }
        private string SERIE_NF { get; set; }

        /// <summary>
        /// Holds the ICMS totals string already rendered by NFe01_ICMSTot.GeraTag; it is empty if
        /// that rendering failed, and GeraTag still passes it on.
        /// </summary>
        private string ICMSTot { get; set; }
        /// <summary>
        /// The parameterized constructor sets this and retTrib to empty strings, so GeraTag sends
        /// no ISSQN or retTrib content to total.
        /// </summary>
        private string ISSQNTot { get; set; }
        private string retTrib { get; set; }

        /// <summary>
        /// This constructor leaves all three strings null, so GeraTag passes nulls to total; if
        /// total throws because of that, the result is simply an empty string.
        /// </summary>
        public NFe07_Total() { }
        public NFe07_Total(int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF)
        {
            // This call reaches the database. If the procedure returns no row or the read fails,
            // the wrapped exception leaves this constructor before any field below is set.
            NFe01_ICMSTot TotalICMS = new NFe01_ICMSTot(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF);
            ID_JOB = pID_JOB;
            COD_EMP = pCOD_EMP;
            COD_DIV = pCOD_DIV;
            NUM_NF = pNUM_NF;
            SERIE_NF = pSERIE_NF;
            // The tag is rendered here, so changes made to the database after construction never
            // reach GeraTag.
            ICMSTot = TotalICMS.GeraTag();
            ISSQNTot = "";
            retTrib = "";
        }
        public string GeraTag()
        {
            string sTag = "";
            try
            {
                NFe_Util_2G.Util NF2G = new NFe_Util_2G.Util();
                sTag = NF2G.total(ICMSTot, ISSQNTot, retTrib);
            }
            catch (Exception)
            {
                // An empty string is the only failure signal, so callers must treat "" as an error
                // rather than expect an exception.
                sTag = "";
            }
            return sTag;
        }

        /// <summary>
        /// Loads one row of ICMS-related invoice totals in its constructor and renders them with
        /// totalICMS400.
        /// </summary>
        private class NFe01_ICMSTot
        {
            private int ID_JOB { get; set; }
            private int COD_EMP { get; set; }
            private int COD_DIV { get; set; }
            private int NUM_NF { get; set; }
            private string SERIE_NF { get; set; }

            /// <summary>
            /// The totals are read from the database as decimals and stored as doubles; a double
            /// keeps about 15 significant digits.
            /// </summary>
            private double vBC { get; set; }
            private double vICMS { get; set; }
            private double vBCST { get; set; }
            private double vST { get; set; }
            private double vProd { get; set; }
            private double vFrete { get; set; }
            private double vSeg { get; set; }
            private double vDesc { get; set; }
            private double vII { get; set; }
            private double vIPI { get; set; }
            private double vPIS { get; set; }
            private double vCOFINS { get; set; }
            private double vOutro { get; set; }
            private double vNF { get; set; }
            private double vTotTrib { get; set; }
            private double vICMSDeson { get; set; }
            private double vICMSUFDest_Opc { get; set; }
            private double vICMSUFRemet_Opc { get; set; }
            private double vFCPUFDest_Opc { get; set; }
            private double vFCP { get; set; }
            private double vFCPST { get; set; }
            private double vFCPSTRet { get; set; }
            private double vIPIDevol { get; set; }
            public NFe01_ICMSTot() { }
            public NFe01_ICMSTot(int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF)
            {
                try
                {
                    using (Conexao C = new Conexao())
                    {
                        // Only the first row returned by this procedure is read; any further rows
                        // are ignored.
                        Comando Cmd = new Comando(C, "PRC_AFVC_NFE_PARAXML_TOTAL_ICMS");
                        Cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                        Cmd.AddParametro("@PCOD_DIV", pCOD_DIV);
                        Cmd.AddParametro("@PNUM_NF", pNUM_NF);
                        Cmd.AddParametro("@PSERIE_NF", pSERIE_NF, 3);

                        IDataReader DRTotal = (IDataReader)Cmd.ExecutaStoredProc(ReturnType.DataReader);
                        // No row means no totals exist for these keys. The reader is closed and an
                        // exception is raised, and the catch below rewraps it.
                        if (!DRTotal.Read())
                        {
                            DRTotal.Close();
                            throw new Exception("NFe Total não encontrado");
                        }
                        else
                        {
                            ID_JOB = pID_JOB;
                            COD_EMP = pCOD_EMP;
                            COD_DIV = pCOD_DIV;
                            NUM_NF = pNUM_NF;
                            SERIE_NF = pSERIE_NF;
                            // Values are matched by column name, so the procedure's result columns
                            // must keep the names used here. The property and column names do not
                            // always correspond, so check both sides before changing a pair.
                            vBC = Convert.ToDouble(Converter.DataReaderToVar(DRTotal, "VR_LV_BASE_CALC_ICMS", DbType.Decimal));
                            vICMS = Convert.ToDouble(Converter.DataReaderToVar(DRTotal, "VR_LV_ICMS", DbType.Decimal));
                            vBCST = Convert.ToDouble(Converter.DataReaderToVar(DRTotal, "B_ICMS_SUB", DbType.Decimal));
                            vST = Convert.ToDouble(Converter.DataReaderToVar(DRTotal, "VR_ICMS_SUB", DbType.Decimal));
                            vProd = Convert.ToDouble(Converter.DataReaderToVar(DRTotal, "VR_PRODUTOS", DbType.Decimal));
                            vFrete = Convert.ToDouble(Converter.DataReaderToVar(DRTotal, "VR_FRETE", DbType.Decimal));
                            vSeg = Convert.ToDouble(Converter.DataReaderToVar(DRTotal, "VR_SEGURO", DbType.Decimal));
                            vDesc = Convert.ToDouble(Converter.DataReaderToVar(DRTotal, "VR_DESCONTO_MESTRE", DbType.Decimal));
                            vII = Convert.ToDouble(Converter.DataReaderToVar(DRTotal, "VR_II_MESTRE", DbType.Decimal));
                            vIPI = Convert.ToDouble(Converter.DataReaderToVar(DRTotal, "VR_IPI_MESTRE", DbType.Decimal));
                            vPIS = Convert.ToDouble(Converter.DataReaderToVar(DRTotal, "VR_PIS_MESTRE", DbType.Decimal));
                            vCOFINS = Convert.ToDouble(Converter.DataReaderToVar(DRTotal, "VR_COFINS_MESTRE", DbType.Decimal));
                            vOutro = Convert.ToDouble(Converter.DataReaderToVar(DRTotal, "DESP_ACESSOR", DbType.Decimal));
                            vNF = Convert.ToDouble(Converter.DataReaderToVar(DRTotal, "VR_NF", DbType.Decimal));
                            vTotTrib = Convert.ToDouble(Converter.DataReaderToVar(DRTotal, "TOT_TRIB_LEI_TRANSP", DbType.Decimal));
                            vICMSDeson = Convert.ToDouble(Converter.DataReaderToVar(DRTotal, "TOT_ICMS_DESONERADO", DbType.Decimal));
                            vICMSUFDest_Opc = Convert.ToDouble(Converter.DataReaderToVar(DRTotal, "TOT_VL_FCP", DbType.Decimal));
                            vICMSUFRemet_Opc = Convert.ToDouble(Converter.DataReaderToVar(DRTotal, "TOT_VL_ICMS_UF_REMET", DbType.Decimal));
                            vFCPUFDest_Opc = Convert.ToDouble(Converter.DataReaderToVar(DRTotal, "TOT_VL_ICMS_UF_DEST", DbType.Decimal));
                            vFCP = Convert.ToDouble(Converter.DataReaderToVar(DRTotal, "TOT_VL_FCP_vFCP", DbType.Decimal));
                            vFCPST = Convert.ToDouble(Converter.DataReaderToVar(DRTotal, "TOT_VL_FCP_ST", DbType.Decimal));
                            vFCPSTRet = Convert.ToDouble(Converter.DataReaderToVar(DRTotal, "TOT_VL_FCP_ST_vFCPSTRet", DbType.Decimal));
                            vIPIDevol = Convert.ToDouble(Converter.DataReaderToVar(DRTotal, "TOT_VL_IPI_DEVOL", DbType.Decimal));
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Only the original message survives, behind this prefix. The "not found" case
                    // also passes through here, so callers see both texts joined.
                    throw new Exception("Erro ao gerar tag Total! Msg. Orig.: " + ex.Message);
                }
            }
            public string GeraTag()
            {
                string sTag = "";
                try
                {
                    NFe_Util_2G.Util NF2G = new NFe_Util_2G.Util();
                    // The arguments are positional doubles, so their order must match the
                    // totalICMS400 parameter list exactly. The compiler cannot catch a swap.
                    sTag = NF2G.totalICMS400(vBC, vICMS, vBCST, vST, vProd, vFrete, vSeg, vDesc, vII, vIPI, vPIS,
                        vCOFINS, vOutro, vNF, vTotTrib, vICMSDeson, vICMSUFDest_Opc, vICMSUFRemet_Opc, vFCPUFDest_Opc,
                        vFCP, vFCPST, vFCPSTRet, vIPIDevol);
                }
                catch (Exception)
                {
                    sTag = "";
                }
                return sTag;
            }
        }
    }
}
