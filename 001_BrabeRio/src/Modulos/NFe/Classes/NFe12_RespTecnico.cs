/*
 * Loads the technical-responsible contact data for one invoice, identified by company, division,
 * number and series, from a stored procedure, and turns it into the infRespTec XML fragment
 * through the NFe_Util_2G library. The data-loading constructor fills the private properties, and
 * GeraTag then passes them to the library. An instance built with the parameterless constructor
 * has all properties null when GeraTag runs.
 */
using CAD_MSSQL;
using System;
using System.Data;

namespace BrabeRio.Modulos.NFe.Classes
{
    internal class NFe12_RespTecnico
    {
        public NFe12_RespTecnico()
        {
        }

        /// <summary>
        /// Only the first row returned is used. If the procedure returns no row, every property
        /// stays null. Any failure is rethrown with the original message appended.
        /// </summary>
        public NFe12_RespTecnico(int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF)
        {
            using (Conexao conn = new Conexao())
            {
                try
                {
                    Comando sql = new Comando(conn, "PRC_AFVC_NFE_PARAXML_RESPONSAVEL_TECNICO");
                    sql.AddParametro("@PCOD_EMP", pCOD_EMP);
                    sql.AddParametro("@PCOD_DIV", pCOD_DIV);
                    sql.AddParametro("@PNUM_NF", pNUM_NF);
                    sql.AddParametro("@PSERIE_NF", pSERIE_NF,3);

                    IDataReader dr = (IDataReader)sql.ExecutaStoredProc(CSB.ReturnType.IDataReader);
                    if (dr.Read())
                    {
                        CNPJ = (string)CSB.Converter.DataReaderToVar(dr, "CNPJ", DbType.String);
                        xContato = (string)CSB.Converter.DataReaderToVar(dr, "CONTATO", DbType.String);
                        email = (string)CSB.Converter.DataReaderToVar(dr, "EMAIL", DbType.String);
                        fone = (string)CSB.Converter.DataReaderToVar(dr, "FONE", DbType.String);
                        // The CSRT identifier, the CSRT and the key are always sent empty, and
                        // they are set only when a row was read.
                        idCSRT = "";
                        CSRT = "";
                        chaveNFe = "";
                    }
                }
                catch (Exception erro)
                {
                    throw new Exception("Erro ao gerar dados XML Responsável Técnico. Msg. Orig.: " + erro.Message);
                }
            }
        }

        private string CNPJ { get; set; }
        private string xContato { get; set; }
        private string email { get; set; }
        private string fone { get; set; }
        private string idCSRT { get; set; }
        private string CSRT { get; set; }
        private string chaveNFe { get; set; }

        /// <summary>
        /// Any exception from the library is swallowed and an empty string is returned, so callers
        /// receive an empty tag instead of an error.
        /// </summary>
        public string GeraTag()
        {
            string sTag = "";

            try
            {
                NFe_Util_2G.Util nfu = new NFe_Util_2G.Util();
                sTag = nfu.infRespTec(CNPJ, xContato, email, fone, idCSRT, CSRT, chaveNFe);
            }
            catch (Exception)
            { 
                sTag = "";
            }
            
            return sTag;
        }
    }
}
