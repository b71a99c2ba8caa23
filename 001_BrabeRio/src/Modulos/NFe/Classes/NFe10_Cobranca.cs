/*
 * Builds the billing group of an invoice: the stored procedure PRC_AFVC_NFE_PARAXML_COBRANCA
 * returns one row per installment, and the constructor sums their values and discounts into the
 * invoice totals while turning each installment with a positive net value into a duplicata tag
 * through the nested NFe01_duplicata class. The duplicata fragments are concatenated into dup, and
 * GeraTag hands the totals plus that string to Util.cobr to produce the final tag. As with the
 * issuer class, the constructor must run first; the empty constructor leaves every field at its
 * default.
 */
using System;
using CAD_MSSQL;
using CSB;
using System.Data;
using NFe_Util_2G;


namespace BrabeRio.Modulos.NFe.Classes
{
    public class NFe10_Cobranca
    {

        #region Propriedades
        private Int32 ID_JOB { get; set; }
        private Int32 COD_EMP { get; set; }
        private Int32 COD_DIV { get; set; }
        private Int32 NUM_NF { get; set; }
        private String SERIE_NF { get; set; }
        
        /// <summary>
        /// These fields are private and set only by the constructor, so after the empty constructor
        /// GeraTag sends null nFat and dup and zero totals.
        /// </summary>
        private String nFat{ get; set; } 
        private Double vOrig{ get; set; }  
        private Double vDesc{ get; set; }  
        private Double vLiq{ get; set; }  
        private String dup{ get; set; }  
        #endregion

        public NFe10_Cobranca()
        { }

        public NFe10_Cobranca(Int32 pID_JOB, Int32 pCOD_EMP, Int32 pCOD_DIV, Int32 pNUM_NF, String pSERIE_NF)
        {
            try
            {
                
                using (Conexao conn = new Conexao())
                {
                    Comando cmd = new Comando(conn, "PRC_AFVC_NFE_PARAXML_COBRANCA");
                    cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    cmd.AddParametro("@PCOD_DIV", pCOD_DIV);
                    cmd.AddParametro("@PNUM_NF", pNUM_NF);
                    cmd.AddParametro("@PSERIE_NF", pSERIE_NF, 3);

                    IDataReader rd = (IDataReader)cmd.ExecutaStoredProc(ReturnType.DataReader);

                    NFe01_duplicata nFe01_duplicata = new NFe01_duplicata();

                    // VR_NF is overwritten on every row, so after the loop it holds the invoice
                    // total from the last row read.
                    double VR_NF = 0.0;
                    double VR_DESC = 0.0;
                    double vrCompl = 0.0;
                    Int32 seq = 0;


                    this.ID_JOB = pID_JOB;
                    this.COD_EMP = pCOD_EMP;
                    this.COD_DIV = pCOD_DIV;
                    this.NUM_NF = pNUM_NF;
                    this.SERIE_NF = pSERIE_NF;

                    // With no rows, nFat and dup stay null and all totals stay zero.
                    while (rd.Read())
                    {
                        this.nFat = pNUM_NF.ToString();
                        VR_NF = Decimal.ToDouble((Decimal)Converter.DataReaderToVar(rd, "VR_NF", DbType.Decimal));
                        this.vOrig = this.vOrig + Decimal.ToDouble((Decimal)Converter.DataReaderToVar(rd, "VALOR", DbType.Decimal));
                        // A row's discount is the sum of its two discount columns.
                        VR_DESC = Decimal.ToDouble((Decimal)Converter.DataReaderToVar(rd, "DESCONTO", DbType.Decimal)) + Decimal.ToDouble((Decimal)Converter.DataReaderToVar(rd, "DESCONTO_INST_CAIXA", DbType.Decimal));
                        this.vDesc = this.vDesc + VR_DESC;

                        // Only installments whose value exceeds their discount become duplicatas,
                        // and only those advance seq, so numbers stay consecutive (001, 002, ...)
                        // even when rows are skipped; skipped rows still count in vOrig and vDesc.
                        if ((Decimal.ToDouble((Decimal)Converter.DataReaderToVar(rd, "VALOR", DbType.Decimal)) - VR_DESC) > 0)
                        {
                            seq++;
                            nFe01_duplicata = new NFe01_duplicata(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF, seq.ToString().PadLeft(3, '0'), (DateTime)Converter.DataReaderToVar(rd, "DT_VENCTO", DbType.DateTime), Decimal.ToDouble((Decimal)Converter.DataReaderToVar(rd, "VALOR", DbType.Decimal)) - VR_DESC);
                            this.dup += nFe01_duplicata.GeraTag();
                        }
                    }

                    // The original value is capped at the invoice total: e.g. installments of 100
                    // and 50 with VR_NF 140 give vOrig 150, vrCompl 10 and then vOrig 140; with a
                    // discount total of 10, vLiq becomes 130.
                    if (this.vOrig > VR_NF)
                    {
                        vrCompl = this.vOrig - VR_NF;
                        this.vOrig = this.vOrig - vrCompl;
                    }

                    this.vLiq = this.vOrig - this.vDesc;
                } //DISPOSE
            }
            catch (Exception e)
            {
                throw new Exception("Erro ao gerar Tag Cobrança! Msg. Orig.: " + e.Message);
            }
        }

        /// <summary>
        /// Rethrows if the library call throws.
        /// </summary>
        public String GeraTag()
        {
            String Tag = "";
            try
            {
                Util util = new Util();
                Tag = util.cobr(nFat, vOrig, vDesc, vLiq, dup);                
            }
            catch (Exception) { throw; }
            return Tag;
        }

        /// <summary>
        /// Holds one installment's number, due date and value and renders it through Util.dup; it
        /// does no database access of its own.
        /// </summary>
        class NFe01_duplicata
        {
            #region Propriedades
            private Int32 ID_JOB { get; set; }
            private Int32 COD_EMP { get; set; }
            private Int32 COD_DIV { get; set; }
            private Int32 NUM_NF { get; set; }
            private String SERIE_NF { get; set; }
        
            private String nDup { get; set; } 
            private DateTime dVenc{ get; set; } 
            private Double vDup{ get; set; } 
            #endregion

            public NFe01_duplicata()
            { }

            public NFe01_duplicata(Int32 pID_JOB, Int32 pCOD_EMP, Int32 pCOD_DIV, Int32 pNUM_NF, String pSERIE_NF, String pnDup, DateTime pdVenc, Double pvDup)
            {
                this.ID_JOB = pID_JOB;
                this.COD_EMP = pCOD_EMP;
                this.COD_DIV = pCOD_DIV;
                this.NUM_NF = pNUM_NF;
                this.SERIE_NF = pSERIE_NF;

                this.nDup = pnDup;
                this.dVenc = pdVenc;
                this.vDup = pvDup;
            }

            public String GeraTag()
            {
                String Tag = "";
                try
                {
                    Util util = new Util();
                    Tag = util.dup(nDup, dVenc, vDup);                    
                }
                catch (Exception) { throw; }
                return Tag;
            }


        }
    }
}
