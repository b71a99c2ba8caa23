/*
 * Copies closed sales orders from the local SQL Server tables into SAP Business One as sales order
 * documents through the DI API, and records each outcome in the job log. EnviaPedidos reads the
 * order headers of one company and builds a document per header from the mapped B1 codes. It loads
 * each order's non-cancelled items on a second connection, then marks the order integrated and
 * adds the document inside one local transaction. The header query only selects orders whose
 * FLAG_DTINTEG_B1 is still null, so an order whose add is rolled back is read again on a later
 * run. Failures are caught per order and around the whole run, and each catch builds an error
 * entry with the exception text.
 */
using System;
using System.Data;
using SAPbobsCOM;
using CAD_MSSQL;
using BrireZa.Servico;
using CSB;

namespace Integrador_SAPB1.G3
{
    /// <summary>
    /// Has no instance state; its only method and its two error fields are static.
    /// </summary>
    public class DIAPI_Pedidos
    {
        /// <summary>
        /// Code and message of the last SAP error, filled by GetLastError when Pedido.Add returns
        /// non-zero and then copied into the log text. Being static, they keep the values of the
        /// latest failure across calls.
        /// </summary>
        public static int iErrSAP;
        public static string sMsgErrSAP;

        /// <summary>
        /// ID_JOB tags every log entry, and COD_EMP limits both queries and the flag update to one
        /// company.
        /// </summary>
        public static void EnviaPedidos(int ID_JOB, int COD_EMP, string ID_CLIENTE)
        {            
            try
            {
                using (ConexaoB1 oCon = new ConexaoB1())
                {
                    // The method does any work only when Con is 0; any other value ends it without
                    // a log entry.
                    if (oCon.Con == 0)
                    {
                        using (Conexao Conn = new Conexao())
                        {
                            #region Query Base
                            // Selects orders with SITUACAO 'F' that carry no integration date yet,
                            // joined to the B1 codes of client, salesperson and payment terms. The
                            // inner joins drop any order whose client, seller or payment term has
                            // no matching row. Column order matters, because the code below reads
                            // fields by ordinal (0 COD_PED, 2 CODCLI_B1, 5 CODVEND_B1, 8
                            // CODPAGTO_B1, 9 ID_PDA, 10 OBS).
                            Comando Cmd = new Comando(Conn, "SELECT PD.COD_PED, PD.COD_CLI, CLI.CODCLI_B1, PD.DATA, PD.COD_VEND," +
                                          " VD.CODVEND_B1, PD.DT_ENTREGA, PD.COD_PAGTO, CPG.CODPAGTO_B1, PD.ID_PDA, ISNULL(PD.OBS,'') OBS" +
                                          " FROM PV_PEDIDO PD WITH(NOLOCK) INNER JOIN VD_VENDEDOR VD WITH(NOLOCK) ON(PD.COD_EMP=VD.COD_EMP AND PD.COD_VEND=VD.COD_VEND)" +
                                          " INNER JOIN TCPG CPG WITH(NOLOCK) ON(PD.COD_EMP=CPG.COD_EMP AND PD.COD_PAGTO=CPG.COD_PAGTO)" +
                                          " INNER JOIN TCLIENTES CLI WITH(NOLOCK) ON(PD.COD_EMP=CLI.COD_EMP AND PD.COD_CLI=CLI.COD_CLI)" +
                                          " WHERE PD.COD_EMP = " + COD_EMP.ToString() +
                                          " AND PD.SITUACAO = 'F' AND PD.FLAG_DTINTEG_B1 IS NULL");
                            #endregion

                            IDataReader dr = (IDataReader)Cmd.ExecutaQuery(ReturnType.DataReader);

                            while (dr.Read())
                            {
                                try
                                {
                                    // A new order document is created for each header row, and its
                                    // header fields take the B1 code columns rather than the local
                                    // codes.
                                    Documents Pedido = (Documents)oCon.Company.GetBusinessObject(BoObjectTypes.oOrders);
                                    Pedido.CardCode = (string)Converter.DataReaderToVar(dr, 2, DbType.String);
                                    Pedido.DocDate = (DateTime)Converter.DataReaderToVar(dr, 3, DbType.DateTime);
                                    // The B1 salesperson code is stored as text and parsed, so
                                    // "12" becomes 12. A non-numeric value throws, and the
                                    // per-order catch logs it.
                                    Pedido.SalesPersonCode = int.Parse((string)Converter.DataReaderToVar(dr, 5, DbType.String));
                                    Pedido.DocDueDate = (DateTime)Converter.DataReaderToVar(dr, 6, DbType.DateTime);
                                    // GroupNumber takes the B1 payment term code, parsed the same
                                    // way as the salesperson code.
                                    Pedido.GroupNumber = int.Parse((string)Converter.DataReaderToVar(dr, 8, DbType.String));
                                    Pedido.Comments = (string)Converter.DataReaderToVar(dr, 10, DbType.String);
                                    Pedido.HandWritten = SAPbobsCOM.BoYesNoEnum.tNO;

                                    // Items are read on a separate connection while the header
                                    // reader stays open on Conn.
                                    using (Conexao conexaoItens = new Conexao())
                                    {
                                        // Loads only items not flagged as cancelled, where a null
                                        // CANCELADO counts as 'N', joined to the B1 product code
                                        // in column 2. An item without a CE_PRODUTOS row is
                                        // dropped by the inner join.
                                        Comando cmdItens = new Comando(conexaoItens, "SELECT PD.COD_PED, IT.COD_PROD, PROD.CODPROD_B1, IT.QTD, IT.ITEM, IT.VR_UNIT, IT.VR_TOTAL" +
                                                                         " FROM PV_PEDIDO PD WITH(NOLOCK) INNER JOIN PV_PED_ITEM IT WITH(NOLOCK) ON(PD.COD_EMP=IT.COD_EMP AND PD.COD_PED=IT.COD_PED)" +
                                                                         " INNER JOIN CE_PRODUTOS PROD WITH(NOLOCK) ON(IT.COD_EMP=PROD.COD_EMP AND IT.COD_PROD=PROD.COD_PROD)" +
                                                                         " LEFT JOIN CE_UNIDADES UNID WITH(NOLOCK) ON(IT.COD_EMP=UNID.COD_EMP AND IT.UNID=UNID.COD_UNID)" +
                                                                         " WHERE PD.COD_EMP = " + COD_EMP.ToString() + " AND PD.COD_PED = " + Converter.DataReaderToVar(dr, 0, DbType.Int32).ToString() + " AND ISNULL(IT.CANCELADO,'N') <> 'S'");

                                        IDataReader dr2 = (IDataReader)cmdItens.ExecutaQuery(ReturnType.DataReader);

                                        // An item query that returns a closed reader is treated as
                                        // an order with no items. The readers and the document are
                                        // closed before the exception is raised.
                                        if (dr2.IsClosed)
                                        {
                                            dr2.Close(); dr.Close(); Pedido.Close();
                                            throw new Exception("Não existem itens para o pedido " + (string)Converter.DataReaderToVar(dr, 0, DbType.String) + " e este não será integrado!");
                                        }

                                        while (dr2.Read())
                                        {
                                            // Each item fills the document's current line, and
                                            // Lines.Add then starts the next one, so line order
                                            // follows the reader's rows.
                                            Pedido.Lines.ItemCode = (string)Converter.DataReaderToVar(dr2, 2, DbType.String);
                                            // Quantity and the unit value (column 5, VR_UNIT) are
                                            // converted to text and then parsed as double, so the
                                            // parse follows the current culture's decimal
                                            // separator.
                                            Pedido.Lines.Quantity = double.Parse(Converter.DataReaderToVar(dr2, 3, DbType.Decimal).ToString());
                                            // Price takes VR_UNIT; with quantity 2 and unit value
                                            // 5.00 the line price is 5.00.
                                            Pedido.Lines.Price = double.Parse(Converter.DataReaderToVar(dr2, 5, DbType.Decimal).ToString());
                                            Pedido.Lines.Add();
                                        }
                                                                           
                                        try
                                        {
                                            using(Conexao transac = new Conexao())
                                            {
                                                // The flag update runs first, inside the
                                                // transaction, so it can be undone if SAP rejects
                                                // the document. Committing only after a successful
                                                // Add means the flag is set for the orders that SAP
                                                // accepted.
                                                transac.BeginTransacao();
                                                Comando Cm = new Comando(transac, "UPDATE PV_PEDIDO SET FLAG_DTINTEG_B1 = GETDATE() WHERE COD_EMP = " + COD_EMP.ToString() + " AND COD_PED = " + Converter.DataReaderToVar(dr, 0, DbType.Int32).ToString());
                                                Cm.ExecutaNonQuery();

                                                // Add returns 0 on success; any other value means
                                                // SAP rejected the document, and GetLastError reads
                                                // back the details.
                                                int retornoAdd = Pedido.Add();
                                                if (retornoAdd != 0)
                                                {
                                                    // Rolling back leaves FLAG_DTINTEG_B1 null, so the
                                                    // header query selects this order again on the next
                                                    // run.
                                                    transac.RollbackTransacao();
                                                    oCon.Company.GetLastError(out iErrSAP, out sMsgErrSAP);
                                                    BrireZa.Servico.JobLog oJobL = new JobLog();
                                                    oJobL.ID_JOB = ID_JOB;
                                                    oJobL.TEXTO_LOG = "Erro: Integração do Pedido " + Converter.DataReaderToVar(dr, 0, DbType.Int32).ToString() +
                                                                      " SAP B1. Cód. Erro: " + iErrSAP.ToString() + " - Msg. Erro: " + sMsgErrSAP;
                                                    // TEMPO_DURACAO is written as "0" in every log entry
                                                    // here, and ID_PDA comes from column 9 of the header
                                                    // row.
                                                    oJobL.TEMPO_DURACAO = "0";
                                                    oJobL.ID_PDA = (string)Converter.DataReaderToVar(dr, 9, DbType.String);
                                                    // TIPO "E" marks an error entry; the success branch
                                                    // uses "S".
                                                    oJobL.TIPO = "E";
                                                    oJobL.Inserir();
                                                }
                                                else
                                                {
                                                    transac.CommitTransacao();
                                                    BrireZa.Servico.JobLog oJobL = new JobLog();
                                                    oJobL.ID_JOB = ID_JOB;
                                                    oJobL.TEXTO_LOG = "Sucesso: Integração do Pedido " + Converter.DataReaderToVar(dr, 0, DbType.Int32).ToString() + " SAP B1 realizada com sucesso!";
                                                    oJobL.TEMPO_DURACAO = "0";
                                                    oJobL.ID_PDA = (string)Converter.DataReaderToVar(dr, 9, DbType.String);
                                                    oJobL.TIPO = "S";
                                                    oJobL.Inserir();
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // Exceptions from opening the transaction connection,
                                            // running the update or calling Add land here and are
                                            // logged with the exception message. The header loop
                                            // then goes on to the next order.
                                            BrireZa.Servico.JobLog oJobL = new JobLog();
                                            oJobL.ID_JOB = ID_JOB;
                                            oJobL.TEXTO_LOG = "Erro: Integração do Pedido " + Converter.DataReaderToVar(dr, 0, DbType.Int32).ToString() +
                                                              " SAP B1 não foi realizada. Msg. Orig.: " + ex.Message;
                                            oJobL.TEMPO_DURACAO = "0";
                                            oJobL.ID_PDA = (string)Converter.DataReaderToVar(dr, 9, DbType.String);
                                            oJobL.TIPO = "E";
                                            oJobL.Inserir();
                                        }
                                    }
                                }
                                catch (Exception eX)
                                {
                                    // Catches failures while building the document or loading
                                    // items, such as a failed int.Parse of a B1 code, and logs
                                    // them against the order's COD_PED.
                                    BrireZa.Servico.JobLog oJobL = new JobLog();
                                    oJobL.ID_JOB = ID_JOB;
                                    oJobL.TEXTO_LOG = "Erro: Integração do Pedido SAP B1 " + Converter.DataReaderToVar(dr, 0, DbType.Int32).ToString() +
                                                      ". Msg. Orig.: " + eX.Message;
                                    oJobL.TEMPO_DURACAO = "0";
                                    oJobL.ID_PDA = (string)Converter.DataReaderToVar(dr, 9, DbType.String);
                                    oJobL.TIPO = "E";
                                    oJobL.Inserir();
                                }
                            }
                        }                        
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures outside any single order, such as opening the connections or running
                // the header query, end the run. With no current row, ID_PDA is set to "0".
                BrireZa.Servico.JobLog oJobL = new JobLog();
                oJobL.ID_JOB = ID_JOB;
                oJobL.TEXTO_LOG = "Erro: Integração do Pedido SAP B1. Msg. Orig.: " + ex.Message;
                oJobL.TEMPO_DURACAO = "0";
                oJobL.ID_PDA = "0";
                oJobL.TIPO = "E";
                oJobL.Inserir();
            }
        }
    }
}
