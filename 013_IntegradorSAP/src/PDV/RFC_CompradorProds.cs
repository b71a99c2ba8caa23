/*
 * Pulls buyer-to-product rows for one branch from an SAP RFC function and loads them into SQL
 * Server. The public entry point resolves the RFC destination by job id, sends the branch's
 * COD_DIV_INTEGRACAO as P_WERKS, and reads the result table named by PARAMETROADICIONAL. When rows
 * come back, that branch's rows in AFVC_COMPRADOR_PRODS are deleted, each returned row is
 * inserted, and two stored procedures then run in order: first the buyer one, then the
 * buyer-product relation one. An empty result or an exception that reaches the entry point becomes
 * a job log entry instead of being thrown.
 */
using System;
using System.Text;
using System.Data;


namespace Integrador_SAP.PDV
{
    public class RFC_CompradorProds
    {
        /// <summary>
        /// Only the cleanup step rethrows to this level, which stops the load before any insert;
        /// the insert, buyer and relation steps log their own errors, so the run carries on past
        /// them.
        /// </summary>
        public static void Read_TableCOMPRADORPRODS(int ID_JOB, int ID_DATASETEXT, string COMANDOEXECUCAO, string PARAMETROADICIONAL, int pCOD_EMP, int pCOD_DIV)
        {
            try
            {
                // The destination is looked up by the job id as text, so one must be registered
                // under that name; a missing one throws into the catch below.
                SAP.Middleware.Connector.RfcDestination oRfcDestination = SAP.Middleware.Connector.RfcDestinationManager.GetDestination(ID_JOB.ToString());
                SAP.Middleware.Connector.RfcRepository oRfcRepository = oRfcDestination.Repository;

                SAP.Middleware.Connector.IRfcFunction oRfcFunctionExecute = oRfcRepository.CreateFunction(COMANDOEXECUCAO.Trim());

                BrireZa.Sistema.Filiais prFil = new BrireZa.Sistema.Filiais(pCOD_EMP, pCOD_DIV);

                // The same branch code scopes the delete in LimpaCompradorXProdsAux and the
                // relation procedure, so all three steps work on one branch.
                oRfcFunctionExecute.SetValue("P_WERKS", prFil.COD_DIV_INTEGRACAO);

                oRfcFunctionExecute.Invoke(oRfcDestination);
                // An unknown table name throws here and is logged by the outer catch with that
                // name in the message.
                SAP.Middleware.Connector.IRfcTable oRfcTableDestination = oRfcFunctionExecute.GetTable(PARAMETROADICIONAL);

                if (oRfcTableDestination.RowCount > 0)
                {
                    using (CAD_MSSQL.Conexao db = new CAD_MSSQL.Conexao())
                    {
                        // The delete runs before the inserts so that a repeated run replaces the
                        // branch's rows instead of adding to them.
                        LimpaCompradorXProdsAux(ID_JOB, prFil.COD_DIV_INTEGRACAO);
                        // insere os registros do retorno para a tabela auxiliar
                        foreach (SAP.Middleware.Connector.IRfcStructure reg in oRfcTableDestination)
                            InsereTabelaAux(ID_JOB, reg);
                        
                        // Runs after every returned row has been attempted, including when some
                        // inserts failed and were only logged.
                        CadastroComprador(ID_JOB, pCOD_EMP);
                        CadRelCompradorxProd(ID_JOB, pCOD_EMP, prFil.COD_DIV_INTEGRACAO);
                    }
                }
                else
                {
                    BrireZa.Servico.JobLog logInt = new BrireZa.Servico.JobLog();
                    logInt.ID_JOB = ID_JOB;
                    // TIPO "A" marks this as an alert; the error paths use "E".
                    logInt.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    logInt.TEMPO_DURACAO = "0";
                    logInt.ID_PDA = "0";
                    logInt.TIPO = "A";
                    logInt.Inserir();
                }
            }
            catch (System.Exception ex)
            {
                BrireZa.Servico.JobLog logInt = new BrireZa.Servico.JobLog();
                logInt.ID_JOB = ID_JOB;
                logInt.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable " + PARAMETROADICIONAL + " sapnco () : " + ex.Message.ToString();
                logInt.TEMPO_DURACAO = "0";
                logInt.ID_PDA = "0";
                logInt.TIPO = "E";
                logInt.Inserir();
            }
        }

        /// <summary>
        /// Removes only rows of the given branch, leaving other branches' rows in the table; any
        /// failure is rethrown with the original message so the caller skips the inserts.
        /// </summary>
        private static void LimpaCompradorXProdsAux(int ID_JOB, string COD_DIV_INTEGRACAO)
        {
            try
            {
                using (CAD_MSSQL.Conexao db = new CAD_MSSQL.Conexao())
                {
                    CAD_MSSQL.Comando comando = new CAD_MSSQL.Comando(db, "DELETE FROM AFVC_COMPRADOR_PRODS WHERE COD_DIV_INTEGRACAO = @PCOD_DIV_INTEGRACAO");
                    comando.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, 10);
                    comando.ExecutaNonQuery();
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Erro: Não foi possível executar Limpeza Comprador x Produtos tabela Auxiliar. Msg. Orig.: " + ex.Message);
            }
        }

        /// <summary>
        /// Maps the row by position: field 0 to product, 1 to branch, 2 to buyer code, 3 to buyer
        /// name, sent with lengths 30, 10, 10 and 20. The branch column takes the value returned by
        /// SAP, not the job's branch. A failed row is logged and the caller moves to the next one.
        /// </summary>
        private static void InsereTabelaAux(int ID_JOB, SAP.Middleware.Connector.IRfcStructure reg)
        {
            try
            {
                using (CAD_MSSQL.Conexao db = new CAD_MSSQL.Conexao())
                {
                    CAD_MSSQL.Comando comando = new CAD_MSSQL.Comando(db, "INSERT INTO AFVC_COMPRADOR_PRODS(COD_PROD_INTEGRACAO, COD_DIV_INTEGRACAO, COD_COMPRADOR_INTEGRACAO, NOME_COMPRADOR) VALUES(@PCOD_PROD_INTEGRACAO, @PCOD_DIV_INTEGRACAO, @PCOD_COMPRADOR_INTEGRACAO, @PNOME_COMPRADOR)");
                    comando.AddParametro("@PCOD_PROD_INTEGRACAO", reg[0].GetString(), 30);
                    comando.AddParametro("@PCOD_DIV_INTEGRACAO", reg[1].GetString(), 10);
                    comando.AddParametro("@PCOD_COMPRADOR_INTEGRACAO", reg[2].GetString(), 10);
                    comando.AddParametro("@PNOME_COMPRADOR", reg[3].GetString(), 20);
                    comando.ExecutaNonQuery();
                }
            }
            catch (System.Exception ex)
            {
                BrireZa.Servico.JobLog logInt = new BrireZa.Servico.JobLog();
                logInt.ID_JOB = ID_JOB;
                // The log names branch, buyer and product so the rejected row can be found in the
                // SAP result.
                logInt.TEXTO_LOG = "Erro: Não foi possível processar registro retorno da RFC. Centro " + reg[1].GetString() +
                    " - Comprador " + reg[2].GetString() + 
                    " - Produto " + reg[0].GetString() +
                    ". Msg. Orig.: " + ex.Message;
                logInt.TEMPO_DURACAO = "0";
                logInt.ID_PDA = "0";
                logInt.TIPO = "E";
                logInt.Inserir();
            }
        }

        /// <summary>
        /// Runs PRC_AFVC_PROCCAD_COMPRADOR_INTEGRACAO for the company; a failure is logged, not
        /// thrown, so CadRelCompradorxProd still runs afterwards.
        /// </summary>
        private static void CadastroComprador(int ID_JOB, int COD_EMP)
        {
            try
            {
                using (CAD_MSSQL.Conexao db = new CAD_MSSQL.Conexao())
                {
                    CAD_MSSQL.Comando comando = new CAD_MSSQL.Comando(db, "PRC_AFVC_PROCCAD_COMPRADOR_INTEGRACAO");
                    comando.AddParametro("@PCOD_EMP", COD_EMP);
                    comando.ExecutaStoredProc();
                }
            }
            catch (System.Exception ex)
            {
                BrireZa.Servico.JobLog logInt = new BrireZa.Servico.JobLog();
                logInt.ID_JOB = ID_JOB;
                logInt.TEXTO_LOG = "Erro: Não foi possível processar cadastro de compradores. Msg. Orig.: " + ex.Message.ToString();
                logInt.TEMPO_DURACAO = "0";
                logInt.ID_PDA = "0";
                logInt.TIPO = "E";
                logInt.Inserir();
            }
        }

        /// <summary>
        /// Runs the relation procedure inside a transaction on its own connection, so its work is
        /// committed as a whole or not at all.
        /// </summary>
        private static void CadRelCompradorxProd(int ID_JOB, int COD_EMP, string COD_DIV_INTEGRACAO)
        {
            using (CAD_MSSQL.Conexao db = new CAD_MSSQL.Conexao())
            {
                try
                {
                    db.BeginTransacao();
                    CAD_MSSQL.Comando comando = new CAD_MSSQL.Comando(db, "PRC_PROC_CAD_REL_COMPRADORXPROD");
                    comando.AddParametro("@PCOD_EMP", COD_EMP);
                    comando.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, 10);
                    comando.ExecutaStoredProc();
                    db.CommitTransacao();
                }
                catch (System.Exception ex)
                {
                    // Rolling back before logging undoes whatever the procedure changed before it
                    // failed; the error is then logged with the branch code.
                    db.RollbackTransacao();
                    BrireZa.Servico.JobLog logInt = new BrireZa.Servico.JobLog();
                    logInt.ID_JOB = ID_JOB;
                    logInt.TEXTO_LOG = "Erro: Não foi possível processar o retorno de Comprador x Produtos para o centro " + COD_DIV_INTEGRACAO + ". Msg. Orig.: " + ex.Message.ToString();
                    logInt.TEMPO_DURACAO = "0";
                    logInt.ID_PDA = "0";
                    logInt.TIPO = "E";
                    logInt.Inserir();
                }
            }
        }
    }
}
