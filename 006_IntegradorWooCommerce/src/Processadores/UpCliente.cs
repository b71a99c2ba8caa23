using CAD_MSSQL;
using BrireZa.Servico;
using CSB;
using System;
using System.Data;

namespace Integrador_WooCommerce.Processadores
{
    /// <summary>
    /// Copies the customer, address and contact of each pending shop order into the business
    /// system. Each order is handled in its own transaction, and failures are written to the job
    /// log.
    /// </summary>
    public class UpCliente
    {
        private int ID_JOB { get; }
        private ECWooParams _ParamsB2B;
        private DataSet _dtsClientes;

        /// <summary>
        /// Construtor chamado pela classe Dravelio
        /// </summary>
        public UpCliente(){

        }

        /// <summary>
        /// Construto chamado em GUI
        /// </summary>
        /// <param name="pID_JOB"></param>
        public UpCliente(int pID_JOB, int pCodEmp, int pCodDiv)
        {
            ID_JOB = pID_JOB;
            _ParamsB2B = new ECWooParams(pCodEmp, pCodDiv);   
            // This result is loaded here but never read. ExecProcClientesPend queries again.
            _dtsClientes = GetClientesPend();
        }

        /// <summary>
        /// Executa Estrutura de Processamento de Integração
        /// </summary>
        ///
        public void ExecProcClientesPend()
        {
            try
            {
                // Rows are fetched again on every run, so the list reflects the pending orders as
                // they are at that moment.
                foreach (DataRow CliPend in GetClientesPend().Tables[0].Rows)
                {
                    using (Conexao BD = new Conexao())
                    {
                        try
                        {
                            // The four steps succeed or fail as one unit per customer, with the
                            // finalising step last. Each step runs on BD, so the commit and
                            // rollback here cover their work.
                            BD.BeginTransacao();
                            ExecRegClienteDraveLio(CliPend, BD);
                            ExecRegEnderecoCliDraveLio(CliPend, BD);
                            ExecRegContatoCliDraveLio(CliPend, BD);
                            ExecFinalizaRegCliWooDraveLio(CliPend,BD);
                            BD.CommitTransacao();
                        }
                        catch (Exception ex)
                        {
                            // A failed order is logged and the loop continues with the next one.
                            // Errors outside the per-row block are logged by the outer catch.
                            BD.RollbackTransacao();
                            new JobLog() { ENVIA_EMAIL = false
                                        , ID_JOB = ID_JOB
                                        , ID_PDA = ""
                                        , TEMPO_DURACAO = "0"
                                        ,TEXTO_LOG = "Erro ao processar registro de cliente: " + ex.Message
                                        , TIPO = "E" }.Inserir();                                
                        }  
                    }
                }
            }
            catch (Exception ex)
            {
                new JobLog() { ENVIA_EMAIL = false
                            , ID_JOB = ID_JOB
                            , ID_PDA = ""
                            , TEMPO_DURACAO = "0"
                            ,TEXTO_LOG = "Erro ao processar clientes pendentes: " + ex.Message
                            , TIPO = "E" }.Inserir();
            }
        }

        /// <summary>
        /// Recupera dados de Clientes, Endereços e Contato com o processo não realizado 
        /// </summary>
        /// <returns>DataSet</returns>
        ///
        private DataSet GetClientesPend()
        {
            try
            {
                using (Conexao BD = new Conexao())
                {
                    Comando CMD = new Comando(BD, "PRC_ECWOO_GET_CLIENTES_PEND");
                    CMD.AddParametro("@PCOD_EMP", _ParamsB2B.COD_EMP);
                    CMD.AddParametro("@PCOD_DIV", _ParamsB2B.COD_DIV);
                    return (DataSet)CMD.ExecutaStoredProc(ReturnType.DataSet);
                }
            }
            catch (Exception ex)
            {
                // A failed query yields a DataSet with no tables. Tables[0] in the caller then
                // throws, and that error is logged by the outer catch.
                return new DataSet();
            }

         }

        /// <summary>
        /// Executa Registro de Cliente na estrutura DraveLio (Clientes)
        /// </summary>
        /// <param name="CliPend"></param>
        /// <param name="BD"></param>
        private void ExecRegClienteDraveLio(DataRow CliPend, Conexao BD)
        {
            try
            {
                {
                    Comando CMD = new Comando(BD, "PRC_ECWOO_EXEC_EXPORT_CLI_DRAVELIO");
                    CMD.AddParametro("@PCOD_EMP", int.Parse(CliPend["COD_EMP"].ToString()) );
                    CMD.AddParametro("@PCOD_DIV", int.Parse(CliPend["COD_DIV"].ToString()) );
                    CMD.AddParametro("@PID_PEDIDO", int.Parse(CliPend["ID_PEDIDO"].ToString()) );
                    CMD.AddParametro("@PORDER_KEY", CliPend["ORDER_KEY"].ToString(), 100);
                    CMD.AddParametro("@PID_CLIENTE", int.Parse(CliPend["ID_CLIENTE"].ToString()) );
                    CMD.ExecutaStoredProc();
                }

            }
            catch (Exception e)
            {
                // The step name is added to the message so the job log shows which of the four
                // steps failed.
                throw new Exception("Erro no Processo Exportar Cliente para DraveLio. Msg.Orig.: " + e.Message);
            }
        }

        /// <summary>
        /// Executa Registro de Endereco do Cliente na estrutura DraveLio (Clientes_Endereco)
        /// </summary>
        /// <param name="CliPend"></param>
        /// <param name="BD"></param>
        private void ExecRegEnderecoCliDraveLio(DataRow CliPend, Conexao BD)
        {
            try
            {
                {
                    Comando CMD = new Comando(BD, "PRC_ECWOO_EXEC_EXPORT_CLI_ENDERECO_DRAVELIO");
                    CMD.AddParametro("@PCOD_EMP", int.Parse(CliPend["COD_EMP"].ToString()) );
                    CMD.AddParametro("@PCOD_DIV", int.Parse(CliPend["COD_DIV"].ToString()) );
                    CMD.AddParametro("@PID_PEDIDO", int.Parse(CliPend["ID_PEDIDO"].ToString()) );
                    CMD.AddParametro("@PORDER_KEY", CliPend["ORDER_KEY"].ToString(), 100);
                    CMD.AddParametro("@PID_CLIENTE", int.Parse(CliPend["ID_CLIENTE"].ToString()) );
                    CMD.ExecutaStoredProc();
                }

            }
            catch (Exception e)
            {
                throw new Exception("Erro no Processo Exportar Endereço Cliente para DraveLio. Msg.Orig.: " + e.Message);
            }
        }

        /// <summary>
        /// Executa Registro de Contato de Cliente na estrutura DraveLio (Clientes_Contato)
        /// </summary>
        /// <param name="CliPend"></param>
        /// <param name="BD"></param>
        private void ExecRegContatoCliDraveLio(DataRow CliPend, Conexao BD)
        {
            try
            {
                {
                    Comando CMD = new Comando(BD, "PRC_ECWOO_EXEC_EXPORT_CLI_CONTATO_DRAVELIO");
                    CMD.AddParametro("@PCOD_EMP", int.Parse(CliPend["COD_EMP"].ToString()) );
                    CMD.AddParametro("@PCOD_DIV", int.Parse(CliPend["COD_DIV"].ToString()) );
                    CMD.AddParametro("@PID_PEDIDO", int.Parse(CliPend["ID_PEDIDO"].ToString()) );
                    CMD.AddParametro("@PORDER_KEY", CliPend["ORDER_KEY"].ToString(), 100);
                    CMD.AddParametro("@PID_CLIENTE", int.Parse(CliPend["ID_CLIENTE"].ToString()) );
                    CMD.ExecutaStoredProc();
                }

            }
            catch (Exception e)
            {
                throw new Exception("Erro no Processo Exportar Contato Cliente para DraveLio. Msg.Orig.: " + e.Message);
            }
        }

        /// <summary>
        /// Finaliza a exportação do Cliente na estrutura DraveLio
        /// </summary>
        /// <param name="CliPend"></param>
        /// <param name="BD"></param>
        
        private void ExecFinalizaRegCliWooDraveLio( DataRow CliPend, Conexao BD)
        {
                // Marks the order's customer as exported. It runs only after the customer, address
                // and contact steps have all succeeded.
                try
                {
                    {
                        Comando CMD = new Comando(BD, "PRC_ECWOO_EXEC_FINA_EXPORT_CLI_DRAVELIO");
                        CMD.AddParametro("@PCOD_EMP", int.Parse(CliPend["COD_EMP"].ToString()) );
                        CMD.AddParametro("@PCOD_DIV", int.Parse(CliPend["COD_DIV"].ToString()) );
                        CMD.AddParametro("@PID_PEDIDO", int.Parse(CliPend["ID_PEDIDO"].ToString()) );
                        CMD.AddParametro("@PORDER_KEY", CliPend["ORDER_KEY"].ToString(), 100);
                        CMD.AddParametro("@PID_CLIENTE", int.Parse(CliPend["ID_CLIENTE"].ToString()) );
                        CMD.ExecutaStoredProc();
                    }

                }
                catch (Exception e)
                {
                    throw new Exception("Erro finalizar exportação de Cliente para DraveLio. Msg.Orig.: " + e.Message);
                }            
        }

    }
}
