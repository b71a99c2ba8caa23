/*
 * Builds the payment group of an NF-e as an XML fragment. The data constructor runs
 * PRC_AFVC_NFE_PARAXML_TOTAL_PAG_DETPAG for one company, division, invoice number and series, and
 * turns each returned row into a nested NFe01_DetPag. It then appends each row's tag to the detPag
 * field. GeraTag passes that combined text and the change value vTroco_Opc to Util.pagamento400 to
 * produce the final tag, so it depends on the constructor having run first.
 */
using CAD_MSSQL;
using CSB;
using NFe_Util_2G;
using System;
using System.Data;

namespace BrabeRio.Modulos.NFe.Classes
{
    public class NFe11_Pagamento
    {
        
        /// <summary>
        /// The tags of all rows joined in reader order; it stays empty when the procedure returns
        /// no rows.
        /// </summary>
        string detPag;
        /// <summary>
        /// The change amount passed to pagamento400; the data constructor always sets it to 0.
        /// </summary>
        double vTroco_Opc;
        private int ID_JOB { get; set; }
        private int COD_EMP { get; set; }
        private int COD_DIV { get; set; }
        private int NUM_NF { get; set; }
        private string SERIE_NF { get; set; }

        /// <summary>
        /// Leaves detPag null and vTroco_Opc 0, so GeraTag then passes null as the payment details.
        /// </summary>
        public NFe11_Pagamento()
        {

        }


        public NFe11_Pagamento(int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF)
        {
            this.ID_JOB = pID_JOB;
            this.COD_EMP = pCOD_EMP;
            this.COD_DIV = pCOD_DIV;
            this.NUM_NF = pNUM_NF;
            this.SERIE_NF = pSERIE_NF;

            // Starts empty so that rows can be appended with +=; with zero rows, GeraTag receives
            // an empty string.
            this.detPag = "";

            try
            {

                //PGI 8 Detalhe do pagamento da NF-e 

                NFe01_DetPag detPag;

                using (Conexao conexao = new Conexao())
                {
                    Comando command = new Comando(conexao, "PRC_AFVC_NFE_PARAXML_TOTAL_PAG_DETPAG");
                    command.AddParametro("@PCOD_EMP", pCOD_EMP);
                    command.AddParametro("@PCOD_DIV", pCOD_DIV);
                    command.AddParametro("@PNUM_NF", pNUM_NF);
                    command.AddParametro("@PSERIE_NF", pSERIE_NF, 3);

                    // Rows are read forward once, and the procedure's row order becomes the tag
                    // order.
                    IDataReader reader = (IDataReader)command.ExecutaStoredProc(ReturnType.DataReader);
                    while (reader.Read())
                    {

                        // This local detPag shadows the field of the same name, which is why the
                        // append uses this.detPag. VPAG is read as Decimal and converted to
                        // double, the type that NFe01_DetPag takes.
                        detPag = new NFe01_DetPag((string)Converter.DataReaderToVar(reader, "INDPAG_OPC", DbType.String),
                                                       (string)Converter.DataReaderToVar(reader, "TPAG", DbType.String),
                                                       Decimal.ToDouble((Decimal)Converter.DataReaderToVar(reader, "VPAG", DbType.Decimal)),
                                                       (string)Converter.DataReaderToVar(reader, "TPINTEGRA_OPC", DbType.String),
                                                       (string)Converter.DataReaderToVar(reader, "CNPJ_OPC", DbType.String),
                                                       (string)Converter.DataReaderToVar(reader, "TBAND_OPC", DbType.String),
                                                       (string)Converter.DataReaderToVar(reader, "CAUT_OPC", DbType.String));

                        // A row whose tag could not be built throws, so the whole constructor
                        // fails through the catch below.
                        this.detPag += detPag.GeraTag();
                    }
                }


            }
            catch (Exception erro)
            {
                // Only the original message is kept, after a fixed prefix; the original exception
                // is not attached as the inner exception.
                throw new Exception("Erro ao gerar tag DetPag! Msg. Orig.: " + erro.Message);
            }

            this.vTroco_Opc = 0;

        }

        //gerando string da tag
        public string GeraTag()
        {
            string tag;

            try
            {
                Util xml = new Util();
                // Any failure is rethrown.
                tag = xml.pagamento400(this.detPag, this.vTroco_Opc);
            }
            catch (Exception)
            {
                throw;
            }

            return tag;
        }

        /// <summary>
        /// Holds one payment-detail row's seven column values unchanged and turns them into a
        /// single tag through Util.detPag.
        /// </summary>
        private class NFe01_DetPag
        {
            private string indPag_Opc { get; set; }
            private string tPag { get; set; }
            private double vPag { get; set; }
            private string tpIntegra_Opc { get; set; }
            private string CNPJ_Opc { get; set; }
            private string tBand_Opc { get; set; }
            private string cAut_Opc { get; set; }

            public NFe01_DetPag()
            {

            }

            public NFe01_DetPag(string pindPag_Opc, string ptPag, double pvPag, string ptpIntegra_Opc, string pCNPJ_Opc, string ptBand_Opc, string pcAut_Opc)
            {
                this.indPag_Opc = pindPag_Opc;
                this.tPag = ptPag;
                this.vPag = pvPag;
                this.tpIntegra_Opc = ptpIntegra_Opc;
                this.CNPJ_Opc = pCNPJ_Opc;
                this.tBand_Opc = ptBand_Opc;
                this.cAut_Opc = pcAut_Opc;
            }

            public string GeraTag()
            {
                string tag;

                try
                {
                    Util xml = new Util();
                    // Arguments go in the order the constructor received them; after the
                    // parameterless constructor they are null, and vPag is 0.
                    tag = xml.detPag(indPag_Opc, tPag, vPag, tpIntegra_Opc, CNPJ_Opc, tBand_Opc, cAut_Opc);
                }
                catch (Exception)
                {
                    throw;
                }

                return tag;
            }


        }
    }
}
