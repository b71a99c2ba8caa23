/*
 * Maintains sales-limit control balances keyed by company, rule, division, client and product.
 * VerificarControles drives the batch path. SelecionarPedidoLimVda lists the pending orders, and
 * ObterDtsProdutos fetches each order's product rows. AtualizarControles writes available minus
 * sold, floored at zero, through execPrcControleLimVda, and AtualizaFlag then marks the order
 * CONSIDERADO='S'. AtualizarCortes adds a cut quantity back onto one product's balance, capped at
 * QTD_MAXIMA. AtualizarDevolucao applies a return only when VerificarDevolucao finds the movement
 * code. The public entry points log their errors to JobLog, while the private helpers rethrow them
 * as new exceptions carrying order or product context.
 */
using System;
using System.Xml;
using System.Data;
using CAD_MSSQL;
using System.Data.OleDb;
using CSB;
using BrireZa.Servico;

namespace BrireZa.Sistema
{
    /// <summary>
    /// The class has no fields, so its instance methods share no state and an instance can be
    /// reused across calls.
    /// </summary>
    public class Limite_Vda_Controle
    {
        /// <summary>
        /// Returns the control rows for an order, optionally narrowed by product.
        /// VerificarControles passes product 0 and AtualizarCortes passes a real product code. Any
        /// failure is rethrown as a new Exception that keeps only the original message text.
        /// </summary>
        private DataSet ObterDtsProdutos(string COD_PED_SAP, int COD_PROD)
        {
            try
            {
                using (Conexao objConn = new Conexao())
                {
                    Comando objCmd = new Comando(objConn, "PRC_CONS_CONTROLE_LIM_VDA");
                    // The company is fixed at 1 here, so the COD_EMP argument of AtualizarCortes
                    // does not reach this query.
                    objCmd.AddParametro("@PCOD_EMP", 1);
                    objCmd.AddParametro("@PCOD_PED_SAP", COD_PED_SAP, 30, TamanhoString.StringSize30);
                    objCmd.AddParametro("@PCOD_PROD", COD_PROD);
                    return (DataSet)objCmd.ExecutaStoredProc(CSB.ReturnType.DataSet); ;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Select : ERRO ao Executar ObterDtsProdutos Pedido: " + COD_PED_SAP + ". Msg. Orig.: " + e.Message.ToString());
            }
        }
        /// <summary>
        /// For each row of the first table, this computes QTD_DISPONIVEL minus QTD_VENDIDA and
        /// writes it with the row's own key columns and INSERIR value. For example, 10 available
        /// and 4 sold saves 6, while 10 available and 12 sold gives -2, which is saved as 0.
        /// </summary>
        private void AtualizarControles(DataSet pDtsProdutos, int ID_JOB)
        {
            // These are declared outside the loop so the error messages can show the last values
            // assigned. If parsing COD_PED fails, the message pairs the current COD_PROD with the
            // previous row's COD_PED, or with 0 on the first row.
            Int32 COD_PROD = 0;
            Int32 COD_PED = 0;
            Double QTD_DISPONIVEL = 0;
            try
            {
                // When the DataSet has no tables, nothing is written and the method returns
                // normally.
                if (pDtsProdutos.Tables.Count > 0)
                {
                    foreach (DataRow dr in pDtsProdutos.Tables[0].Rows)
                    {
                        try
                        {
                            // Values are read through ToString and int.Parse or Double.Parse. A
                            // DBNull column becomes an empty string and fails to parse, which
                            // sends the row to the inner catch.
                            COD_PROD = int.Parse(dr["COD_PROD"].ToString());
                            COD_PED = int.Parse(dr["COD_PED"].ToString());
                            QTD_DISPONIVEL = Double.Parse(dr["QTD_DISPONIVEL"].ToString()) - Double.Parse(dr["QTD_VENDIDA"].ToString());
                            // Negative results, where more was sold than was available, are
                            // floored so the stored balance never drops below zero.
                            if (QTD_DISPONIVEL < 0)
                                QTD_DISPONIVEL = 0;
                            execPrcControleLimVda(int.Parse(dr["COD_EMP"].ToString()),
                                          int.Parse(dr["COD_REGRA"].ToString()),
                                          int.Parse(dr["COD_DIV"].ToString()),
                                          int.Parse(dr["COD_CLI"].ToString()),
                                          COD_PROD,
                                          QTD_DISPONIVEL,
                                          int.Parse(dr["INSERIR"].ToString())); 

                        }
                        catch (Exception e)
                        {
                            // A failing row is logged and skipped, and the loop goes on with the
                            // next row. The caller therefore still sees success even when some
                            // rows were not written.
                            JobLog objJobLog = new JobLog();
                            objJobLog.ID_JOB = ID_JOB;
                            objJobLog.TEXTO_LOG = "Get : Erro ao realizar execPrcControleLimVda - Pedido:" + COD_PED.ToString() + "  Prod:" + COD_PROD.ToString() + " . Msg. Orig.: " + e.Message;
                            objJobLog.TEMPO_DURACAO = "0";
                            objJobLog.ID_PDA = "";
                            objJobLog.TIPO = "E";
                            objJobLog.Inserir();
                        }
                    }
                   
                }
            }
            catch (Exception e)
            {
                // This is reached only for errors outside the per-row try, such as reading Tables
                // or Rows, because row errors are already caught inside the loop.
                throw new Exception("Insert : ERRO ao Executar AtualizarControles Pedido: " + COD_PED.ToString() + " Produto: " + COD_PROD.ToString() + ". Msg. Orig.: " + e.Message.ToString());
            }

        }

        /// <summary>
        /// Atualiza a qtd em um controle de produto / Pedido.
        /// É somado o corte ao controle do cliente.
        /// O corte é adicionado ao valor de QTD_DISPONIVEL até o limite de QTD_MAXIMA.
        /// </summary>
        public void AtualizarCortes(int COD_EMP, string COD_PED_SAP, int COD_PROD, Double QTD_CORTE)
        {
            // Only the first control row returned for this order and product is used. When there
            // is no table or no row, nothing is written and no error is raised.
            try
            {
                DataSet dtsControle = ObterDtsProdutos(COD_PED_SAP, COD_PROD);
                Double QTD_FINAL = 0;
                if (dtsControle.Tables.Count >0) 
                {
                    if (dtsControle.Tables[0].Rows.Count > 0)
                    {
                    // For example, with QTD_MAXIMA 50 and QTD_DISPONIVEL 40, a cut of 15 gives 55,
                    // which is above 50, so 50 is stored. A cut of 5 gives 45, which is stored as
                    // is.
                    if (Double.Parse(dtsControle.Tables[0].Rows[0]["QTD_MAXIMA"].ToString()) <
                       (Double.Parse(dtsControle.Tables[0].Rows[0]["QTD_DISPONIVEL"].ToString()) + QTD_CORTE))
                    {
                        QTD_FINAL = Double.Parse(dtsControle.Tables[0].Rows[0]["QTD_MAXIMA"].ToString());
                    }
                    else
                    {
                        QTD_FINAL = Double.Parse(dtsControle.Tables[0].Rows[0]["QTD_DISPONIVEL"].ToString()) + QTD_CORTE;
                    }
                    // INSERIR is always 0 on this path, whereas the batch path in
                    // AtualizarControles takes it from each row.
                    execPrcControleLimVda(int.Parse(dtsControle.Tables[0].Rows[0]["COD_EMP"].ToString()),
                                          int.Parse(dtsControle.Tables[0].Rows[0]["COD_REGRA"].ToString()),
                                          int.Parse(dtsControle.Tables[0].Rows[0]["COD_DIV"].ToString()),
                                          int.Parse(dtsControle.Tables[0].Rows[0]["COD_CLI"].ToString()),
                                          COD_PROD,
                                          QTD_FINAL,
                                          0);                     


                    }

                }
            }
            catch (Exception e)
            {
                throw new Exception("Insert : ERRO ao Executar AtualizarCortes Pedido: " + COD_PED_SAP + " Produto: " + COD_PROD.ToString() + ". Msg. Orig.: " + e.Message.ToString());
            }


        }
        /// <summary>
        /// This single write path is shared by AtualizarControles and AtualizarCortes. It runs
        /// PRC_ALT_CONTROLE_LIM_VDA with the full key and the new SALDO, and ignores any result.
        /// Failures are rethrown with the rule, division, client and product codes in the message.
        /// </summary>
        private void execPrcControleLimVda(int COD_EMP, int COD_REGRA, int COD_DIV, int COD_CLI, int COD_PROD, Double SALDO, int INSERIR)
        {
            try
            {
                using (Conexao objConn = new Conexao())
                {
                    Comando objCmd = new Comando(objConn, "PRC_ALT_CONTROLE_LIM_VDA");
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    objCmd.AddParametro("@PCOD_REGRA", COD_REGRA);
                    objCmd.AddParametro("@PCOD_DIV", COD_DIV);
                    objCmd.AddParametro("@PCOD_CLI", COD_CLI);
                    objCmd.AddParametro("@PCOD_PROD", COD_PROD);
                    objCmd.AddParametro("@PSALDO", SALDO);
                    objCmd.AddParametro("@PINSERIR", INSERIR);
                    objCmd.ExecutaStoredProc();
                }
            }
            catch (Exception e)
            {
                throw new Exception("UPDATE : ERRO ao Executar SelecionarPedidoLimVda.Regra " + COD_REGRA.ToString() + " Filial: " + COD_DIV.ToString() + " Cliente: " + COD_CLI.ToString() + " Produto: " + COD_PROD.ToString() + ". Msg. Orig.: " + e.Message.ToString());
            }
        }

        /// <summary>
        /// Fetches PRC_AFVC_LIMITE_VDA_CONTROLE for the company and device and hands it to
        /// Segmento.AtribuiDataSet labelled "Limite_Vda_Controle". Errors are logged as type "E"
        /// and not rethrown.
        /// </summary>
        public static void GetLimiteVdaControle(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao objConn = new Conexao())
                {
                    Comando objCmd = new Comando(objConn, "PRC_AFVC_LIMITE_VDA_CONTROLE");
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    objCmd.AddParametro("@PID_PDA", ID_PDA, 5, TamanhoString.StringSize30);

                    Segmento.AtribuiDataSet("Limite_Vda_Controle", (DataSet)objCmd.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog objJobLog = new JobLog();
                objJobLog.ID_JOB = ID_JOB;
                objJobLog.TEXTO_LOG = "Get : Erro ao realizar GetLimiteVdaControle. Msg. Orig.: " + e.Message.ToString();
                objJobLog.TEMPO_DURACAO = "0";
                objJobLog.ID_PDA = ID_PDA;
                objJobLog.TIPO = "E";
                objJobLog.Inserir();
            }
        }

        /// <summary>
        /// Runs PRC_INSERT_LIMITE_VDA_PED for one order and discards its result. ID_PDA and ID_JOB
        /// are used only for the error log, and failures are logged, not thrown.
        /// </summary>
        public void InserirPedidoLimVda(int ID_JOB, string ID_PDA, int COD_EMP, int COD_PED)
        {
            try
            {
                using (Conexao objConn = new Conexao())
                {
                    Comando objCmd = new Comando(objConn, "PRC_INSERT_LIMITE_VDA_PED");
                    objCmd.AddParametro("@PCOD_EMP", COD_EMP);
                    objCmd.AddParametro("@PCOD_PED", COD_PED);
                    objCmd.ExecutaStoredProc(CSB.ReturnType.DataSet);
                }
            }
            catch (Exception e)
            {
                JobLog objJobLog = new JobLog();
                objJobLog.ID_JOB = ID_JOB;
                objJobLog.TEXTO_LOG = "Get : Erro ao realizar InserirPedidoLimVda. Msg. Orig.: " + e.Message.ToString();
                objJobLog.TEMPO_DURACAO = "0";
                objJobLog.ID_PDA = ID_PDA;
                objJobLog.TIPO = "E";
                objJobLog.Inserir();
            }
        }

        /// <summary>
        /// Runs PRC_AFVC_LIMITE_VDA_PED with no parameters. VerificarControles expects each
        /// returned row to have COD_PED_SAP and COD_PED columns.
        /// </summary>
        private DataSet SelecionarPedidoLimVda()
        {
            try
            {
                using (Conexao objConn = new Conexao())
                {
                    Comando objCmd = new Comando(objConn, "PRC_AFVC_LIMITE_VDA_PED");
                    return (DataSet)objCmd.ExecutaStoredProc(CSB.ReturnType.DataSet); ;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Select : ERRO ao Executar SelecionarPedidoLimVda. Msg. Orig.: " + e.Message.ToString());
            }
        }
        public void VerificarControles(int ID_JOB)
        {
            // This is declared outside the try so the outer catch can report the order being
            // handled when the failure happened; it stays empty if the failure came before the
            // first row.
            string COD_PED_SAP = "";
            try
            {
                //Verifica qual pedidos não foram Atualizado os controles.
               DataSet dtsPedidos = SelecionarPedidoLimVda();
               // When no table is returned, no order is processed and the method returns normally.
               if (dtsPedidos.Tables.Count > 0)
               {
                   foreach (DataRow dr in dtsPedidos.Tables[0].Rows)
                   {
                       try
                       {
                           COD_PED_SAP = dr["COD_PED_SAP"].ToString();
                           // Product 0 is passed so the control rows are looked up for the order
                           // as a whole, not for a single product.
                           AtualizarControles(ObterDtsProdutos(COD_PED_SAP, 0), ID_JOB);
                           // The flag is set only after AtualizarControles returns. If the lookup
                           // or the update throws, the order stays unflagged and is listed again
                           // on the next run. Rows that failed inside AtualizarControles were only
                           // logged, so the order is still flagged.
                           AtualizaFlag(int.Parse(dr["COD_PED"].ToString()));
                       }
                       catch (Exception e)
                       {
                           // A failing order is logged and the loop moves on, so one bad order
                           // does not stop the others.
                           JobLog objJobLog = new JobLog();
                           objJobLog.ID_JOB = ID_JOB;
                           objJobLog.TEXTO_LOG = "Get : Erro ao realizar VerificarControles Pedido Sap:" + COD_PED_SAP + ". Msg. Orig.: " + e.Message.ToString();
                           objJobLog.TEMPO_DURACAO = "0";
                           objJobLog.ID_PDA = "";
                           objJobLog.TIPO = "E";
                           objJobLog.Inserir();
                       }
                   }
               }
            }
            catch (Exception e)
            {
                throw new Exception(" Atualizacao Controles: ERRO ao Executar VerificarControles - COD_PED_SAP = " + COD_PED_SAP + ". Msg. Orig.: " + e.Message.ToString());
            }

        }
        /// <summary>
        /// Only rows still marked CONSIDERADO='N' are changed, so calling this again for an order
        /// already flagged changes nothing. COD_PED is an int, so it is appended to the SQL as
        /// digits only.
        /// </summary>
        private void AtualizaFlag(int COD_PED)
        {
            try
            {
                
                using (Conexao objConn = new Conexao())
                {
                    Comando objCmd = new Comando(objConn, " UPDATE AFVC_LIMITE_VDA_PED SET CONSIDERADO ='S' WHERE CONSIDERADO='N' AND COD_PED = "
                        +COD_PED.ToString());

                    objCmd.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                throw new Exception("Update : ERRO ao Executar AtualizaFlag Pedido: " + COD_PED.ToString() +". Msg. Orig.: " + e.Message.ToString());
            }
        }
        /// <summary>
        /// The return quantity is applied only when VerificarDevolucao accepts MOVTO; otherwise the
        /// method does nothing. COD_DIV is a string here, unlike the int division codes used
        /// elsewhere in this class.
        /// </summary>
        public void AtualizarDevolucao(string MOVTO, string COD_DIV, int COD_CLI, int COD_PROD, Double QTD_DEV)
        {
            try
            {
                
                if (VerificarDevolucao(MOVTO))
                {
                    using (Conexao objConn = new Conexao())
                    {
                        // This runs only for movements found in the return-type table, and sends
                        // the division, client, product and returned quantity.
                        Comando objCmd = new Comando(objConn, "PRC_DEVOLUCAO_LIM_VDA");
                        objCmd.AddParametro("@PCOD_DIV",COD_DIV, 20, TamanhoString.StringSize30);
                        objCmd.AddParametro("@PCOD_CLI", COD_CLI);
                        objCmd.AddParametro("@PCOD_PROD", COD_PROD);
                        objCmd.AddParametro("@PQTD_DEV", QTD_DEV);
                        objCmd.ExecutaStoredProc();
                    }
                }
 

            }
            catch (Exception e)
            {
                throw new Exception("Update : ERRO ao Executar AtualizarDevolucao Filial: " + COD_DIV.ToString() + " Cliente: " + COD_CLI.ToString() + "Produto: " + COD_PROD.ToString() + ". Msg. Orig.: " + e.Message.ToString());
            }
        }


        /// <summary>
        /// Returns true when the trimmed MOVTO matches an APELIDO_MOVTO in
        /// VD_PDAS_TIPOSDOCTO_DEVOLUCAO. Single quotes are doubled so the value stays inside the
        /// SQL string literal. A null MOVTO fails at Trim, and the failure is rethrown as the
        /// wrapped exception.
        /// </summary>
        public Boolean VerificarDevolucao(string MOVTO)
        {
            string verficaMovto = "";

            Boolean retorno = false;
            try
            {
                using (Conexao objConn = new Conexao())
                {
                    // ISNULL turns a missing match into an empty string, so the scalar is never
                    // NULL. If the alias appears in more than one row, SQL Server rejects the
                    // scalar subquery and the method throws.
                    Comando objCmd = new Comando(objConn, @"SELECT ISNULL((SELECT APELIDO_MOVTO FROM VD_PDAS_TIPOSDOCTO_DEVOLUCAO WHERE APELIDO_MOVTO ='" + MOVTO.Trim().Replace("'", "''") + "'),'')");

                    verficaMovto = (string)objCmd.ExecutaExecuteScalar();
                    // An empty string means no matching movement and gives false; any non-empty
                    // alias gives true.
                    if (verficaMovto.Length > 0)
                        retorno = true;
                    else
                        retorno = false;
                    
                }

            }
            catch (Exception e)
            {
                throw new Exception("Select : ERRO ao Executar VerificarDevolucao Tipo Movto: " + MOVTO + ". Msg. Orig.: " + e.Message.ToString());
            }
            return retorno;
        }
    }
}
