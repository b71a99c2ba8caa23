using System;
using System.Web;
using System.Xml;
using System.Data;
using System.Data.SqlClient;

using CSB;
using BrireZa.Servico;
using CAD_MSSQL;
using CAD_SQLite;

namespace BrireZa.Sistema
{
    public class Clientes
    {
        /// <summary>
        /// Checks whether a customer code exists for a company by selecting COD_CLI from TCLIENTES
        /// with both keys. A hit returns the code that was passed in, and a miss returns 0. For
        /// example, COD_EMP 3 and COD_CLI 120 with a matching row return 120, and without one they
        /// return 0. Any exception is logged and also yields 0, so the result alone cannot tell a
        /// missing row from a failed query.
        /// </summary>
        public static int GetCliente(int ID_JOB, int COD_EMP, int COD_CLI)
        {
            int retorno;

            using (Conexao conn = new Conexao())
            {
                try
                {
                    // retorno is set inside the try and again in the catch, so every path reaches
                    // the final return with a value, as C# definite assignment requires.
                    retorno = 0;
                    
                    IDataReader dr;
                    Comando comm = new Comando(conn, "SELECT COD_CLI FROM TCLIENTES WHERE COD_EMP = @PCOD_EMP AND COD_CLI = @PCOD_CLI");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_CLI", COD_CLI);

                    // ExecutaQuery returns an object that is cast to IDataReader. Only the first
                    // row is read, so several rows for the same key give the same result as one.
                    dr = (IDataReader)comm.ExecutaQuery(CSB.ReturnType.DataReader);
                    if (dr.Read())
                        retorno = (int)Converter.DataReaderToVar(dr, 0, DbType.Int32);
                    else
                        retorno = 0;
                }
                catch (Exception e)
                {
                    // The error entry carries ID_PDA null because this lookup has no device. TIPO
                    // "E" and TEMPO_DURACAO "0" match every other error entry in this class.
                    JobLog log = new JobLog();
                    log.ID_JOB = ID_JOB;
                    log.TEXTO_LOG = "Get : Erro ao realizar GetCliente. Msg. Orig.: " + e.Message.ToString();
                    log.TEMPO_DURACAO = "0";
                    log.ID_PDA = null;
                    log.TIPO = "E";
                    log.Inserir();
                    retorno = 0;
                }
            }

            return retorno;
        }

        /// <summary>
        /// Finds a customer's internal code by company, person type and document number, reading
        /// one scalar instead of a data reader. It returns 0 when no row matches, when the value is
        /// blank, and when any step throws, after logging the error.
        /// </summary>
        public static int GetCliente(int ID_JOB, int COD_EMP, string CPF_CNPJ, string TIPO_CLIENTE)
        {
            int retorno;

            using (Conexao conn = new Conexao())
            {
                try
                {
                    retorno = 0;

                    string Retorno = "";

                    // PESSOA_FJ must equal TIPO_CLIENTE exactly, and the document is compared
                    // against the CNPJ column. Passing "J" for a customer stored with another type
                    // therefore returns nothing, even when the document matches.
                    Comando comm = new Comando(conn, "SELECT COD_CLI FROM TCLIENTES WHERE COD_EMP = @PCOD_EMP AND PESSOA_FJ = @PTIPO_CLIENTE AND CNPJ = @PCPF_CNPJ");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    // The person type goes with length 1 and the document with length 14. These
                    // are the same sizes used for these columns by InsertClientesEC and
                    // GetClienteNeoGrid.
                    comm.AddParametro("@PTIPO_CLIENTE", TIPO_CLIENTE, 1);
                    comm.AddParametro("@PCPF_CNPJ", CPF_CNPJ, 14);
                    // Convert.ToString turns a null scalar (no row) and DBNull into an empty
                    // string, which the length test maps to 0. A value such as "85" parses to 85.
                    // A non-numeric value makes int.Parse throw, and the catch then returns 0.
                    Retorno = Convert.ToString(comm.ExecutaExecuteScalar());
                    if (Retorno.Trim().Length > 0)
                        retorno = int.Parse(Retorno);
                    else
                        retorno = 0;
                }
                catch (Exception e)
                {
                    JobLog log = new JobLog();
                    log.ID_JOB = ID_JOB;
                    log.TEXTO_LOG = "Get : Erro ao realizar GetCliente p/ Tipo de Cliente + CNPJ/CPF. Msg. Orig.: " + e.Message.ToString();
                    log.TEMPO_DURACAO = "0";
                    log.ID_PDA = null;
                    log.TIPO = "E";
                    log.Inserir();
                    retorno = 0;
                }
            }

            return retorno;
        }
        /// <summary>
        /// Reads COD_CLI, CPG, COD_LSTPRC and VENDEDOR of the customer whose CNPJ column equals
        /// NUMDOC, returning them through out parameters. Unlike the lookups above, a failure is
        /// not only logged: it is rethrown as a new Exception whose message carries NUMDOC and the
        /// original message, so callers must catch it.
        /// </summary>
        public static void GetClienteNeoGrid(int ID_JOB, int COD_EMP, string NUMDOC, out int COD_CLI, out int CPG, out string COD_LSTPRC, out int COD_VEND) 
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    // TOP 1 without ORDER BY picks one unspecified row when several customers of
                    // the company share the document. WITH(NOLOCK) reads without shared locks, so
                    // rows from uncommitted transactions can be returned.
                    Comando comm = new Comando(conn, "SELECT TOP 1 COD_CLI, CPG, COD_LSTPRC, VENDEDOR FROM TCLIENTES WITH(NOLOCK) WHERE COD_EMP = @PCOD_EMP AND CNPJ = @PNUMDOC");

                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PNUMDOC", NUMDOC, 14);

                    System.Data.IDataReader dr;
                    dr = (System.Data.IDataReader)comm.ExecutaQuery(CSB.ReturnType.DataReader);

                    // When no row matches, every out value gets its neutral value (0 or ""). A
                    // caller can therefore test COD_CLI == 0 for "not found".
                    if (dr.Read())
                    {
                        // Positions 0 to 3 follow the SELECT list. Changing the order of the
                        // selected columns without changing these indexes would put values into
                        // the wrong outputs, or make an unboxing cast throw.
                        COD_CLI = (int) Converter.DataReaderToVar(dr, 0, DbType.Int32);
                        CPG = (int) Converter.DataReaderToVar(dr, 1, DbType.Int32);
                        COD_LSTPRC = (string) Converter.DataReaderToVar(dr, 2, DbType.String);
                        COD_VEND = (int) Converter.DataReaderToVar(dr, 3, DbType.Int32);
                    }
                    else
                    {
                        COD_CLI = 0;
                        CPG = 0;
                        COD_LSTPRC = "";
                        COD_VEND = 0;
                    }
                }
            }
            catch (Exception e)
            {
                // The outputs are reset before the throw. The new Exception is built from the
                // message only, so the original exception type and stack trace do not reach the
                // caller.
                COD_CLI = 0;
                CPG = 0;
                COD_LSTPRC = "";
                COD_VEND = 0;
                throw new Exception("Erro: Consulta do Cliente Doc: " + NUMDOC + " para captura de Pedido NeoGrid. Msg. Orig.: " + e.Message);
            }
        }
        /// <summary>
        /// Fills the customer dataset for a device. The stored procedure is chosen by
        /// PDAsConfig.IntegracaoSAP for the company, and its DataSet goes to
        /// Segmento.AtribuiDataSet under the caller's NomeDataset, with the XML writer and dataset
        /// id. Errors are logged with the device id and not rethrown, so the caller carries on as
        /// if the call had returned normally.
        /// </summary>
        public static void GetClientes(int COD_EMP, string ID_PDA, string PDA_GERENTE, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML, string NomeDataset)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm;
                    
                    if (PDAsConfig.IntegracaoSAP(COD_EMP))
                    {
                        comm = new Comando(conn, "PRC_AFVC_GETCLIENTES_VENDEDOR_SAP");
                        comm.AddParametro("@PCOD_EMP", COD_EMP);
                        // The device id is sent with length 5 and TamanhoString.Fixo. Every method
                        // in this class that passes @PID_PDA uses this same form.
                        comm.AddParametro("@PID_PDA", ID_PDA, 5, CSB.TamanhoString.Fixo);
                    }
                    else
                    {
                        // This branch runs the same procedure and parameters as GetDadosCli. It
                        // adds @PGERENTE with length 1 and TamanhoString.Variavel, which the other
                        // procedure does not receive.
                        comm = new Comando(conn, "SP_ERP_CONSCLIENTE_PARA_GERAR_PDB");
                        comm.AddParametro("@PCOD_EMP", COD_EMP);
                        comm.AddParametro("@PID_PDA", ID_PDA, 5, CSB.TamanhoString.Fixo);
                        comm.AddParametro("@PGERENTE", PDA_GERENTE, 1, CSB.TamanhoString.Variavel);
                    }

                    // The cast assumes ExecutaStoredProc returns a DataSet when asked for
                    // ReturnType.DataSet. Any other object raises InvalidCastException, which the
                    // catch logs like a database error.
                    BrireZa.Servico.Segmento.AtribuiDataSet(NomeDataset, (DataSet)comm.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                // Unlike the lookup methods, the entry records the device id, so errors from these
                // dataset builders can be traced to the device they were built for.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Get : Erro ao realizar GetClientes. Msg. Orig.: " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Builds the "CredCli" dataset. COD_EMP only chooses between the two procedures through
        /// PDAsConfig.IntegracaoSAP. The one parameter either procedure receives is the seller
        /// code, and ID_PDA appears only in the log entry on failure.
        /// </summary>
        public static void GetCredCli(int COD_EMP, int COD_VEND, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm;

                    if (PDAsConfig.IntegracaoSAP(COD_EMP))
                        comm = new Comando(conn, "PRC_AFVC_GETCREDCLI_SAP");
                    else
                        comm = new Comando(conn, "PRC_AFVC_GETCREDCLI");

                    // The parameter is added after the procedure is chosen, so both procedures
                    // must accept @PCOD_VEND and no other required parameter.
                    comm.AddParametro("@PCOD_VEND", COD_VEND);

                    BrireZa.Servico.Segmento.AtribuiDataSet("CredCli", (DataSet)comm.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Get : Erro ao realizar GetCredCli. Msg. Orig.: " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Runs the same procedure with the same three parameters as the GetClientes branch taken
        /// when PDAsConfig.IntegracaoSAP is false. This method makes no such check and always uses
        /// the fixed dataset name "DadosCli".
        /// </summary>
        public static void GetDadosCli(int COD_EMP, string ID_PDA, string PDA_GERENTE, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "SP_ERP_CONSCLIENTE_PARA_GERAR_PDB");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PID_PDA", ID_PDA, 5, CSB.TamanhoString.Fixo);
                    comm.AddParametro("@PGERENTE", PDA_GERENTE, 1, CSB.TamanhoString.Variavel);

                    BrireZa.Servico.Segmento.AtribuiDataSet("DadosCli", (DataSet)comm.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Get : Erro ao realizar GetDadosCli. Msg. Orig.: " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Builds the "PosicFinanc" dataset from one of two procedures chosen per company. Both get
        /// the same company and device parameters, added after the choice, so the two procedures
        /// must share that signature.
        /// </summary>
        public static void GetPosicFinanc(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm;
                    
                    if (PDAsConfig.IntegracaoSAP(COD_EMP))
                        comm = new Comando(conn, "PRC_AFVC_GETPOSIC_FINANC_SAP");
                    else
                        comm = new Comando(conn, "SP_ERP_CONSPARCELAS_PARA_GERAR_PDB");

                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PID_PDA", ID_PDA, 5, CSB.TamanhoString.Fixo);

                    BrireZa.Servico.Segmento.AtribuiDataSet("PosicFinanc", (DataSet)comm.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Get : Erro ao realizar GetPosicFinanc. Msg. Orig.: " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Builds the "PreClientes" dataset filtered only by device id; no company code is passed
        /// to the procedure.
        /// </summary>
        public static void GetPreClientes(string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "SP_PDA_CONSPRECADASTRO");
                    comm.AddParametro("@PID_PDA", ID_PDA, 5, CSB.TamanhoString.Fixo);

                    BrireZa.Servico.Segmento.AtribuiDataSet("PreClientes", (DataSet)comm.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Get : Erro ao realizar GetPreClientes. Msg. Orig.: " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Builds the "PrecoDif" dataset, again with the fixed-length device id as the only
        /// procedure parameter.
        /// </summary>
        public static void GetPrecoDif(string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "PRC_AFVC_GETPRECODIF");
                    comm.AddParametro("@PID_PDA", ID_PDA, 5, CSB.TamanhoString.Fixo);

                    BrireZa.Servico.Segmento.AtribuiDataSet("PrecoDif", (DataSet)comm.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Get : Erro ao realizar GetPrecoDif. Msg. Orig.: " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Builds the "ClientesVend" dataset from the company and seller codes. The device id is
        /// used only to tag a logged error.
        /// </summary>
        public static void GetClientesVendedor(int COD_EMP, int COD_VEND, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "PRC_AFVC_GETCLIENTES_VENDEDOR");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_VEND", COD_VEND);

                    BrireZa.Servico.Segmento.AtribuiDataSet("ClientesVend", (DataSet)comm.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Get : Erro ao realizar GetClientesVendedor. Msg. Orig.: " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Builds the "ContatosCli" dataset from the company and seller codes, in the same shape as
        /// GetClientesVendedor.
        /// </summary>
        public static void GetContatosCli(int COD_EMP, int COD_VEND, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "PRC_AFVC_GETCLIENTES_CONTATOS");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_VEND", COD_VEND);

                    BrireZa.Servico.Segmento.AtribuiDataSet("ContatosCli", (DataSet)comm.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Get : Erro ao realizar GetContatosCli. Msg. Orig.: " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Builds the "EndEntregaCli" dataset. The procedure gets the company and the device id;
        /// the seller code in the signature is not sent to it.
        /// </summary>
        public static void GetEndEntregaCli(int COD_EMP, int COD_VEND, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "PRC_AFVC_GETCLIENTES_ENDENTREGA");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PID_PDA", ID_PDA, 5, CSB.TamanhoString.Fixo);

                    BrireZa.Servico.Segmento.AtribuiDataSet("EndEntregaCli", (DataSet)comm.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Get : Erro ao realizar GetEndEntregaCli. Msg. Orig.: " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Builds the "StatusCli" dataset with the company code as the procedure's only parameter,
        /// so every device of a company gets the same status rows.
        /// </summary>
        public static void GetStatusCli(int COD_EMP, int COD_VEND, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "PRC_AFVC_GETCLIENTES_STATUS");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);

                    BrireZa.Servico.Segmento.AtribuiDataSet("StatusCli", (DataSet)comm.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Get : Erro ao realizar GetStatusCli. Msg. Orig.: " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }
        }        
        /// <summary>
        /// Builds the "ClientesFilial" dataset from the company and seller codes. A bool overload
        /// with the same name, further down, checks VD_CLIENTE_FILIAL for one row instead.
        /// </summary>
        public static void GetClientesFilial(int COD_EMP, int COD_VEND, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "PRC_AFVC_GETCLIENTE_FILIAL");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_VEND", COD_VEND);

                    BrireZa.Servico.Segmento.AtribuiDataSet("ClientesFilial", (DataSet)comm.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Get : Erro ao realizar GetClientesFilial. Msg. Orig.: " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Translates an integration activity code into the internal COD_ATIV of TATIVIDADES for a
        /// company. For example, a row with COD_EMP 1, COD_ATIV_INTEGRACAO "A7" and COD_ATIV 4
        /// makes GetCanalCliente(job, 1, "A7") return 4. No match and any error both return 0, the
        /// error after a log entry.
        /// </summary>
        public static int GetCanalCliente(int ID_JOB, int COD_EMP, string COD_ATIV_INTEGRACAO)
        {
            int retorno;

            using (Conexao conn = new Conexao())
            {
                try
                {
                    retorno = 0;

                    IDataReader dr;
                    Comando comm = new Comando(conn, "SELECT COD_ATIV FROM TATIVIDADES WHERE COD_EMP = @PCOD_EMP AND COD_ATIV_INTEGRACAO = @PCOD_ATIV_INTEGRACAO");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    // The integration code is sent with length 10. InsertCanalCliente,
                    // UpdateCanalCliente and the keyed DeleteCanalCliente use this same length, so
                    // the four statements compare the same form of the code.
                    comm.AddParametro("@PCOD_ATIV_INTEGRACAO", COD_ATIV_INTEGRACAO, 10);

                    dr = (IDataReader)comm.ExecutaQuery(CSB.ReturnType.DataReader);
                    if (dr.Read())
                        retorno = (int)Converter.DataReaderToVar(dr, 0, DbType.Int32);
                    else
                        retorno = 0;
                }
                catch (Exception e)
                {
                    JobLog log = new JobLog();
                    log.ID_JOB = ID_JOB;
                    log.TEXTO_LOG = "Get : Erro ao realizar GetCanalCliente. Msg. Orig.: " + e.Message.ToString();
                    log.TEMPO_DURACAO = "0";
                    log.ID_PDA = null;
                    log.TIPO = "E";
                    log.Inserir();
                    retorno = 0;
                }
            }

            return retorno;
        }

        /// <summary>
        /// Deletes every row of TCLIENTES for all companies, since the DELETE has no WHERE. A
        /// failure is only logged, so the caller cannot tell from this method whether the table was
        /// emptied.
        /// </summary>
        public static void DeleteClientes(int ID_JOB)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "DELETE FROM TCLIENTES");
                    comm.ExecutaNonQuery();
                } 
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Delete : ERRO ao excluir Clientes  : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Inserts one TCLIENTES row including COD_CLI_INTEGRACAO. PESSOA_FJ is written as the
        /// literal 'J' whatever the data, COD_CID goes into the CIDADE column, and each string
        /// carries the length written beside it. A duplicate key or other database error is only
        /// logged, so the row is silently skipped.
        /// </summary>
        public static void InsertClientes(int ID_JOB, int COD_EMP, int COD_CLI, string COD_CLI_INTEGRACAO, string RAZAO_SOCIAL, string CNPJ, string IE, string ENDERECO, int COD_CID, string UF, string BAIRRO, string TELEFONES, string FAX, string CEP, string COD_STATUS, string NOME_FANTASIA, double PERC_DESC_SUFRAMA, 
            string DT_CADASTRO, string COD_ENDERECO, string COD_REG_VDA, string COD_REGIAO, string COND_ENTREGA, int ATIVIDADE, string COD_SUB_CANAL, string COD_CHECKOUT, string COD_LSTPRC_PDR, string DT_ULT_VISITA, string DT_ULT_COMPRA, string FORMA_PG, int CPG, string COD_CLI_PAI, string OBS_FECHTO_FAT, string OBS, string COD_PED_PERMITIDO, string COD_EMPRESA_ESPECIFICO, string EMAIL, int FLAG_ENVIA_COPIA_PED, string COD_ZONA_NIELSEN, string COD_SETOR_INDUSTRIAL, string COD_SETOR_1, string COD_SETOR_2, string COD_SETOR_3, string COD_SETOR_4, string COD_SETOR_5, string EPPME, string EPPME_INTEGRACAO)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    // SQL pairs the column list with the VALUES list by position, not by parameter
                    // name. A column added to one list must go to the same position in the other.
                    Comando comm = new Comando(conn, "INSERT INTO TCLIENTES (COD_EMP,COD_CLI,COD_CLI_INTEGRACAO,PESSOA_FJ,RAZAO_SOCIAL,CNPJ,IE,ENDERECO,CIDADE,UF,BAIRRO,TELEFONES,FAX,CEP,COD_STATUS,NOME_FANTASIA,PERC_DESC_SUFRAMA,DT_CADASTRO,COD_ENDERECO,COD_REG_VDA,COD_REGIAO,COND_ENTREGA,ATIVIDADE,COD_SUB_CANAL,COD_CHECKOUT,COD_LSTPRC_PDR,DT_ULT_VISITA,DT_ULT_COMPRA,FORMA_PG,CPG,COD_CLI_PAI,OBS_FECHTO_FAT,OBS,COD_PED_PERMITIDO,COD_EMPRESA_ESPECIFICO,EMAIL,FLAG_ENVIA_COPIA_PED,COD_ZONA_NIELSEN,COD_SETOR_INDUSTRIAL,COD_SETOR_1,COD_SETOR_2,COD_SETOR_3,COD_SETOR_4,COD_SETOR_5,EPP_ME,EPP_ME_INTEGRACAO) VALUES (@PCOD_EMP,@PCOD_CLI,@PCOD_CLI_INTEGRACAO,'J',@PRAZAO_SOCIAL,@PCNPJ,@PIE,@PENDERECO,@PCOD_CID,@PUF,@PBAIRRO,@PTELEFONES,@PFAX,@PCEP,@PCOD_STATUS,@PNOME_FANTASIA,@PPERC_DESC_SUFRAMA,@PDT_CADASTRO,@PCOD_ENDERECO,@PCOD_REG_VDA,@PCOD_REGIAO,@PCOND_ENTREGA,@PATIVIDADE,@PCOD_SUB_CANAL,@PCOD_CHECKOUT,@PCOD_LSTPRC_PDR,@PDT_ULT_VISITA,@PDT_ULT_COMPRA,@PFORMA_PG,@PCPG,@PCOD_CLI_PAI,@POBS_FECHTO_FAT,@POBS,@PCOD_PED_PERMITIDO,@PCOD_EMPRESA_ESPECIFICO,@PEMAIL,@PFLAG_ENVIA_COPIA_PED,@PCOD_ZONA_NIELSEN,@PCOD_SETOR_INDUSTRIAL,@PCOD_SETOR_1,@PCOD_SETOR_2,@PCOD_SETOR_3,@PCOD_SETOR_4,@PCOD_SETOR_5,@PEPPME,@PEPPME_INTEGRACAO)");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_CLI", COD_CLI);
                    comm.AddParametro("@PCOD_CLI_INTEGRACAO", COD_CLI_INTEGRACAO, 20);
                    comm.AddParametro("@PRAZAO_SOCIAL", RAZAO_SOCIAL, 100);
                    comm.AddParametro("@PCNPJ", CNPJ, 20);
                    comm.AddParametro("@PIE", IE, 20);
                    comm.AddParametro("@PENDERECO", ENDERECO, 100);
                    comm.AddParametro("@PCOD_CID", COD_CID);
                    comm.AddParametro("@PUF", UF, 2);
                    comm.AddParametro("@PBAIRRO", BAIRRO, 80);
                    comm.AddParametro("@PTELEFONES", TELEFONES, 20);
                    comm.AddParametro("@PFAX", FAX, 20);
                    comm.AddParametro("@PCEP", CEP, 8);
                    comm.AddParametro("@PCOD_STATUS", COD_STATUS, 10);
                    comm.AddParametro("@PNOME_FANTASIA", NOME_FANTASIA, 50);
                    // Numeric values (int and double) are added without a length; only string
                    // parameters carry a size.
                    comm.AddParametro("@PPERC_DESC_SUFRAMA", PERC_DESC_SUFRAMA);
                    comm.AddParametro("@PDT_CADASTRO", DT_CADASTRO, 10);
                    comm.AddParametro("@PCOD_ENDERECO", COD_ENDERECO, 10);
                    comm.AddParametro("@PCOD_REG_VDA", COD_REG_VDA, 10);
                    comm.AddParametro("@PCOD_REGIAO", COD_REGIAO, 10);
                    comm.AddParametro("@PCOND_ENTREGA", COND_ENTREGA, 3);
                    comm.AddParametro("@PATIVIDADE", ATIVIDADE);
                    comm.AddParametro("@PCOD_SUB_CANAL", COD_SUB_CANAL, 10);
                    comm.AddParametro("@PCOD_CHECKOUT", COD_CHECKOUT, 10);
                    comm.AddParametro("@PCOD_LSTPRC_PDR", COD_LSTPRC_PDR, 10);
                    comm.AddParametro("@PDT_ULT_VISITA", DT_ULT_VISITA, 10);
                    comm.AddParametro("@PDT_ULT_COMPRA", DT_ULT_COMPRA, 10);
                    comm.AddParametro("@PFORMA_PG", FORMA_PG, 10);
                    comm.AddParametro("@PCPG", CPG);
                    comm.AddParametro("@PCOD_CLI_PAI", COD_CLI_PAI, 20);
                    comm.AddParametro("@POBS_FECHTO_FAT", OBS_FECHTO_FAT, 200);
                    comm.AddParametro("@POBS", OBS, 200);
                    comm.AddParametro("@PCOD_PED_PERMITIDO", COD_PED_PERMITIDO, 250);
                    comm.AddParametro("@PCOD_EMPRESA_ESPECIFICO", COD_EMPRESA_ESPECIFICO, 10);
                    comm.AddParametro("@PEMAIL", EMAIL, 100);
                    comm.AddParametro("@PFLAG_ENVIA_COPIA_PED", FLAG_ENVIA_COPIA_PED);
                    comm.AddParametro("@PCOD_ZONA_NIELSEN", COD_ZONA_NIELSEN, 2);
                    comm.AddParametro("@PCOD_SETOR_INDUSTRIAL", COD_SETOR_INDUSTRIAL, 4);
                    comm.AddParametro("@PCOD_SETOR_1", COD_SETOR_1, 4);
                    comm.AddParametro("@PCOD_SETOR_2", COD_SETOR_2, 4);
                    comm.AddParametro("@PCOD_SETOR_3", COD_SETOR_3, 4);
                    comm.AddParametro("@PCOD_SETOR_4", COD_SETOR_4, 4);
                    comm.AddParametro("@PCOD_SETOR_5", COD_SETOR_5, 4);
                    comm.AddParametro("@PEPPME", EPPME, 1);
                    comm.AddParametro("@PEPPME_INTEGRACAO", EPPME_INTEGRACAO, 10);
                    comm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                // The message starts with "Insert :", which tells these errors apart from the
                // same-named overload below, whose message has no prefix.
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Insert : ERRO ao incluir Clientes : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Inserts the same TCLIENTES row as the overload above but does not set
        /// COD_CLI_INTEGRACAO. Queries that filter on that column, such as GetCodCliPorCodCliInteg,
        /// find the row only if the column gets a value some other way. PESSOA_FJ is again fixed to
        /// 'J'.
        /// </summary>
        public static void InsertClientes(int ID_JOB, int COD_EMP, int COD_CLI, string RAZAO_SOCIAL, string CNPJ, string IE, string ENDERECO, int COD_CID, string UF, string BAIRRO, string TELEFONES, string FAX, string CEP, string COD_STATUS, string NOME_FANTASIA, double PERC_DESC_SUFRAMA, string DT_CADASTRO, 
            string COD_ENDERECO, string COD_REG_VDA, string COD_REGIAO, string COND_ENTREGA, int ATIVIDADE, string COD_SUB_CANAL, string COD_CHECKOUT, string COD_LSTPRC_PDR, string DT_ULT_VISITA, string DT_ULT_COMPRA, string FORMA_PG, int CPG, string COD_CLI_PAI, string OBS_FECHTO_FAT, string OBS, string COD_PED_PERMITIDO, string COD_EMPRESA_ESPECIFICO, string EMAIL, int FLAG_ENVIA_COPIA_PED, string COD_ZONA_NIELSEN, string COD_SETOR_INDUSTRIAL, string COD_SETOR_1, string COD_SETOR_2, string COD_SETOR_3, string COD_SETOR_4, string COD_SETOR_5, string EPPME, string EPPME_INTEGRACAO)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    // The column list differs from the first overload only by COD_CLI_INTEGRACAO.
                    // The remaining parameters are added in the same order and with the same
                    // lengths.
                    Comando comm = new Comando(conn, "INSERT INTO TCLIENTES (COD_EMP,COD_CLI,PESSOA_FJ,RAZAO_SOCIAL,CNPJ,IE,ENDERECO,CIDADE,UF,BAIRRO,TELEFONES,FAX,CEP,COD_STATUS,NOME_FANTASIA,PERC_DESC_SUFRAMA,DT_CADASTRO,COD_ENDERECO,COD_REG_VDA,COD_REGIAO,COND_ENTREGA,ATIVIDADE,COD_SUB_CANAL,COD_CHECKOUT,COD_LSTPRC_PDR,DT_ULT_VISITA,DT_ULT_COMPRA,FORMA_PG,CPG,COD_CLI_PAI,OBS_FECHTO_FAT,OBS,COD_PED_PERMITIDO,COD_EMPRESA_ESPECIFICO,EMAIL,FLAG_ENVIA_COPIA_PED,COD_ZONA_NIELSEN,COD_SETOR_INDUSTRIAL,COD_SETOR_1,COD_SETOR_2,COD_SETOR_3,COD_SETOR_4,COD_SETOR_5,EPP_ME,EPP_ME_INTEGRACAO) VALUES (@PCOD_EMP,@PCOD_CLI,'J',@PRAZAO_SOCIAL,@PCNPJ,@PIE,@PENDERECO,@PCOD_CID,@PUF,@PBAIRRO,@PTELEFONES,@PFAX,@PCEP,@PCOD_STATUS,@PNOME_FANTASIA,@PPERC_DESC_SUFRAMA,@PDT_CADASTRO,@PCOD_ENDERECO,@PCOD_REG_VDA,@PCOD_REGIAO,@PCOND_ENTREGA,@PATIVIDADE,@PCOD_SUB_CANAL,@PCOD_CHECKOUT,@PCOD_LSTPRC_PDR,@PDT_ULT_VISITA,@PDT_ULT_COMPRA,@PFORMA_PG,@PCPG,@PCOD_CLI_PAI,@POBS_FECHTO_FAT,@POBS,@PCOD_PED_PERMITIDO,@PCOD_EMPRESA_ESPECIFICO,@PEMAIL,@PFLAG_ENVIA_COPIA_PED,@PCOD_ZONA_NIELSEN,@PCOD_SETOR_INDUSTRIAL,@PCOD_SETOR_1,@PCOD_SETOR_2,@PCOD_SETOR_3,@PCOD_SETOR_4,@PCOD_SETOR_5,@PEPPME,@PEPPME_INTEGRACAO)");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_CLI", COD_CLI);
                    comm.AddParametro("@PRAZAO_SOCIAL", RAZAO_SOCIAL, 100);
                    comm.AddParametro("@PCNPJ", CNPJ, 20);
                    comm.AddParametro("@PIE", IE, 20);
                    comm.AddParametro("@PENDERECO", ENDERECO, 100);
                    comm.AddParametro("@PCOD_CID", COD_CID);
                    comm.AddParametro("@PUF", UF, 2);
                    comm.AddParametro("@PBAIRRO", BAIRRO, 80);
                    comm.AddParametro("@PTELEFONES", TELEFONES, 20);
                    comm.AddParametro("@PFAX", FAX, 20);
                    comm.AddParametro("@PCEP", CEP, 8);
                    comm.AddParametro("@PCOD_STATUS", COD_STATUS, 10);
                    comm.AddParametro("@PNOME_FANTASIA", NOME_FANTASIA, 50);
                    comm.AddParametro("@PPERC_DESC_SUFRAMA", PERC_DESC_SUFRAMA);
                    comm.AddParametro("@PDT_CADASTRO", DT_CADASTRO, 10);
                    comm.AddParametro("@PCOD_ENDERECO", COD_ENDERECO, 10);
                    comm.AddParametro("@PCOD_REG_VDA", COD_REG_VDA, 10);
                    comm.AddParametro("@PCOD_REGIAO", COD_REGIAO, 10);
                    comm.AddParametro("@PCOND_ENTREGA", COND_ENTREGA, 3);
                    comm.AddParametro("@PATIVIDADE", ATIVIDADE);
                    comm.AddParametro("@PCOD_SUB_CANAL", COD_SUB_CANAL, 10);
                    comm.AddParametro("@PCOD_CHECKOUT", COD_CHECKOUT, 10);
                    comm.AddParametro("@PCOD_LSTPRC_PDR", COD_LSTPRC_PDR, 10);
                    comm.AddParametro("@PDT_ULT_VISITA", DT_ULT_VISITA, 10);
                    comm.AddParametro("@PDT_ULT_COMPRA", DT_ULT_COMPRA, 10);
                    comm.AddParametro("@PFORMA_PG", FORMA_PG, 10);
                    comm.AddParametro("@PCPG", CPG);
                    comm.AddParametro("@PCOD_CLI_PAI", COD_CLI_PAI, 20);
                    comm.AddParametro("@POBS_FECHTO_FAT", OBS_FECHTO_FAT, 200);
                    comm.AddParametro("@POBS", OBS, 200);
                    comm.AddParametro("@PCOD_PED_PERMITIDO", COD_PED_PERMITIDO, 250);
                    comm.AddParametro("@PCOD_EMPRESA_ESPECIFICO", COD_EMPRESA_ESPECIFICO, 10);
                    comm.AddParametro("@PEMAIL", EMAIL, 100);
                    comm.AddParametro("@PFLAG_ENVIA_COPIA_PED", FLAG_ENVIA_COPIA_PED);
                    comm.AddParametro("@PCOD_ZONA_NIELSEN", COD_ZONA_NIELSEN, 2);
                    comm.AddParametro("@PCOD_SETOR_INDUSTRIAL", COD_SETOR_INDUSTRIAL, 4);
                    comm.AddParametro("@PCOD_SETOR_1", COD_SETOR_1, 4);
                    comm.AddParametro("@PCOD_SETOR_2", COD_SETOR_2, 4);
                    comm.AddParametro("@PCOD_SETOR_3", COD_SETOR_3, 4);
                    comm.AddParametro("@PCOD_SETOR_4", COD_SETOR_4, 4);
                    comm.AddParametro("@PCOD_SETOR_5", COD_SETOR_5, 4);
                    comm.AddParametro("@PEPPME", EPPME, 1);
                    comm.AddParametro("@PEPPME_INTEGRACAO", EPPME_INTEGRACAO, 10);
                    comm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "ERRO ao incluir Clientes : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Inserts a customer with separators stripped from its document numbers and returns true
        /// once the insert has run. Any exception, including one from ConsultaDB.MaxCodTabela or
        /// from a null argument, is logged and turns into false.
        /// </summary>
        public static bool InsertClientesEC(int ID_JOB, int COD_EMP, string TIPO_CLI, string CNPJCPF, string COD_CLI_INTEGRACAO, string RAZAO_SOCIAL, string RG, string IE, string ENDERECO, string CIDADE, string UF, string BAIRRO, string COMPLEMENTO, string TELEFONES, string CEP, string NOME_FANTASIA, string EMAIL)
        {
            bool retorno = false;

            string SQLInsert;
            // The concatenation yields "TCLIENTES(COD_EMP" and ")VALUES(" with no spaces, which
            // SQL Server parses without trouble.
            SQLInsert = "INSERT INTO TCLIENTES" +
                        "(COD_EMP,COD_CLI,COD_CLI_INTEGRACAO,NOME_FANTASIA,CNPJ,RG,PESSOA_FJ,IE,RAZAO_SOCIAL,ENDERECO,BAIRRO,COMPLEMENTO,OBS,UF,CEP,EMAIL,TELEFONES)" +
                        "VALUES" +
                        "(@PCOD_EMP,@PCOD_CLI,@PCOD_CLI_INTEGRACAO,@PNOME_FANTASIA,@PCNPJ,@PRG,@PPESSOA_FJ,@PIE,@PRAZAO_SOCIAL,@PENDERECO,@PBAIRRO,@PCOMPLEMENTO,@POBS,@PUF,@PCEP,@PEMAIL,@PTELEFONES)";

            using (Conexao conn = new Conexao())
            {
                // The try is inside the using, so an exception from the Conexao constructor
                // escapes the method instead of returning false.
                try
                {
                    Comando comm = new Comando(conn, SQLInsert);
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    // The number that ConsultaDB.MaxCodTabela("TCLIENTES", "COD_CLI") returns
                    // becomes the new COD_CLI as is. It is computed while the parameters are
                    // built, right before the insert runs.
                    comm.AddParametro("@PCOD_CLI", ConsultaDB.MaxCodTabela("TCLIENTES", "COD_CLI"));
                    comm.AddParametro("@PCOD_CLI_INTEGRACAO", COD_CLI_INTEGRACAO, 20);
                    comm.AddParametro("@PRAZAO_SOCIAL", RAZAO_SOCIAL, 100);
                    comm.AddParametro("@PNOME_FANTASIA", NOME_FANTASIA, 50);
                    // Dots, slashes and hyphens are removed, so "11.222-3/4" becomes "1122234"
                    // before going out with length 14. A null CNPJCPF, RG, IE or CEP makes Replace
                    // throw NullReferenceException, which the catch turns into false.
                    comm.AddParametro("@PCNPJ", CNPJCPF.Replace(".", "").Replace("/", "").Replace("-", ""), 14);
                    comm.AddParametro("@PRG", RG.Replace(".", "").Replace("/", "").Replace("-", ""), 15);
                    // Unlike InsertClientes, PESSOA_FJ comes from the caller here instead of being
                    // fixed to 'J'.
                    comm.AddParametro("@PPESSOA_FJ", TIPO_CLI, 1);
                    comm.AddParametro("@PIE", IE.Replace(".", "").Replace("/", "").Replace("-", ""), 18);
                    comm.AddParametro("@PENDERECO", ENDERECO, 100);
                    comm.AddParametro("@PBAIRRO", BAIRRO, 40);
                    comm.AddParametro("@PCOMPLEMENTO", COMPLEMENTO, 60);
                    // CIDADE is written to the OBS column; this insert has no CIDADE column.
                    comm.AddParametro("@POBS", CIDADE, 200);
                    comm.AddParametro("@PUF", UF, 2);
                    // Only hyphens are stripped from CEP, so "01310-100" becomes "01310100", eight
                    // characters for the length 8.
                    comm.AddParametro("@PCEP", CEP.Replace("-", ""), 8);
                    comm.AddParametro("@PEMAIL", EMAIL, 80);
                    comm.AddParametro("@PTELEFONES", TELEFONES, 30);
                    comm.ExecutaNonQuery();

                    // Reached only when ExecutaNonQuery returns without throwing, so true means
                    // the statement ran.
                    retorno = true;
                }
                catch (Exception e)
                {
                    // false is returned after logging, so a duplicate key and a null argument look
                    // the same to the caller.
                    retorno = false;
                    
                    JobLog log = new JobLog();
                    log.ID_JOB = ID_JOB;
                    log.TEXTO_LOG = "Get : ERRO ao Get Clientes Filial : " + e.Message.ToString();
                    log.TEMPO_DURACAO = "0";
                    log.ID_PDA = null;
                    log.TIPO = "E";
                    log.Inserir();
                }
            }

            return retorno;
        }
        /// <summary>
        /// Writes one CLIENTE row into the SQLite store. Every value, numeric ones included, is
        /// embedded in the SQL text as a quoted literal built by TextoSQLite; for example,
        /// VLR_LIM_CREDITO "150.5" goes in as '150.5'. The method has no try/catch, so any failure
        /// propagates to the caller instead of being logged.
        /// </summary>
        public static void InsertClientesSQLite(string CODIGO, string RAZAO_SOCIAL, string NOME_FANTASIA, string CNPJ_CPF, string IE_RG, string COMPLEMENTO, string CEP, string UF, string ENDERECO, string NUMERO, string BAIRRO, string CIDADE, string TELEFONE, string CONTATO, string ATIVIDADE, string VENDEDOR, string CPG_APROV_CRED, string ATENDIMENTO, string SETOR, string SEQUENCIA, string VLR_LIM_CREDITO, string DAT_LIM_CRED, string QTD_TIT_ABE, string QTD_TIT_VEN, string ATIVO, string COD_LSTPRC, string COD_CPG, string EMAIL, string COD_CLI_INTEGRACAO, string COD_STATUS, string COD_ENDERECO, string COD_REG_VDA, string COD_REGIAO, string COND_ENTREGA, string COD_SUB_CANAL, string COD_CHECKOUT, string COD_LSTPRC_PDR, string DT_ULT_VISITA, string DT_ULT_COMPRA, string COD_PED_PERMITIDO, string COD_EMPRESA_ESPECIFICO, string FLAG_ENVIA_COPIA_PED, string COD_ZONA_NIELSEN, string COD_SETOR_INDUSTRIAL, string COD_SETOR_1, string COD_SETOR_2, string COD_SETOR_3, string COD_SETOR_4, string COD_SETOR_5)
        {
            using (ConexaoSQLite conn = new ConexaoSQLite())
            {
                // The column list and the TextoSQLite values must stay in the same order. A column
                // added in one place without its value in the matching position shifts every later
                // value or makes SQLite reject the mismatched counts.
                ComandoSQLite com = new ComandoSQLite(conn,
                    "INSERT INTO CLIENTE (" +
                        "CODIGO, " +
                        "RAZAO_SOCIAL, " +
                        "NOME_FANTASIA, " +
                        "CNPJ_CPF, " +
                        "IE_RG, " +
                        "COMPLEMENTO, " +
                        "CEP, " +
                        "UF, " +
                        "ENDERECO, " +
                        "NUMERO, " +
                        "BAIRRO, " +
                        "CIDADE, " +
                        "TELEFONE, " +
                        "CONTATO, " +
                        "ATIVIDADE, " +
                        "VENDEDOR, " +
                        "CPG_APROV_CRED, " +
                        "ATENDIMENTO, " +
                        "SETOR, " +
                        "SEQUENCIA, " +
                        "VLR_LIM_CREDITO, " +
                        "DAT_LIM_CRED, " +
                        "QTD_TIT_ABE, " +
                        "QTD_TIT_VEN, " +
                        "ATIVO, " +
                        "COD_LSTPRC, " +
                        "COD_CPG, " +
                        "EMAIL, " +
                        "COD_CLI_INTEGRACAO, " +
                        "COD_STATUS, " +
                        "COD_ENDERECO, " +
                        "COD_REG_VDA, " +
                        "COD_REGIAO, " +
                        "COND_ENTREGA, " +
                        "COD_SUB_CANAL, " +
                        "COD_CHECKOUT, " +
                        "COD_LSTPRC_PDR, " +
                        "DT_ULT_VISITA, " +
                        "DT_ULT_COMPRA, " +
                        "COD_PED_PERMITIDO, " +
                        "COD_EMPRESA_ESPECIFICO, " +
                        "FLAG_ENVIA_COPIA_PED, " +
                        "COD_ZONA_NIELSEN, " +
                        "COD_SETOR_INDUSTRIAL, " +
                        "COD_SETOR_1, " +
                        "COD_SETOR_2, " +
                        "COD_SETOR_3, " +
                        "COD_SETOR_4, " +
                        "COD_SETOR_5) " +
                    "VALUES(" +
                        TextoSQLite(CODIGO) + "," +
                        TextoSQLite(RAZAO_SOCIAL) + "," +
                        TextoSQLite(NOME_FANTASIA) + "," +
                        TextoSQLite(CNPJ_CPF) + "," +
                        TextoSQLite(IE_RG) + "," +
                        TextoSQLite(COMPLEMENTO) + "," +
                        TextoSQLite(CEP) + "," +
                        TextoSQLite(UF) + "," +
                        TextoSQLite(ENDERECO) + "," +
                        TextoSQLite(NUMERO) + "," +
                        TextoSQLite(BAIRRO) + "," +
                        TextoSQLite(CIDADE) + "," +
                        TextoSQLite(TELEFONE) + "," +
                        TextoSQLite(CONTATO) + "," +
                        TextoSQLite(ATIVIDADE) + "," +
                        TextoSQLite(VENDEDOR) + "," +
                        TextoSQLite(CPG_APROV_CRED) + "," +
                        TextoSQLite(ATENDIMENTO) + "," +
                        TextoSQLite(SETOR) + "," +
                        TextoSQLite(SEQUENCIA) + "," +
                        TextoSQLite(VLR_LIM_CREDITO) + "," +
                        TextoSQLite(DAT_LIM_CRED) + "," +
                        TextoSQLite(QTD_TIT_ABE) + "," +
                        TextoSQLite(QTD_TIT_VEN) + "," +
                        TextoSQLite(ATIVO) + "," +
                        TextoSQLite(COD_LSTPRC) + "," +
                        TextoSQLite(COD_CPG) + "," +
                        TextoSQLite(EMAIL) + "," +
                        TextoSQLite(COD_CLI_INTEGRACAO) + "," +
                        TextoSQLite(COD_STATUS) + "," +
                        TextoSQLite(COD_ENDERECO) + "," +
                        TextoSQLite(COD_REG_VDA) + "," +
                        TextoSQLite(COD_REGIAO) + "," +
                        TextoSQLite(COND_ENTREGA) + "," +
                        TextoSQLite(COD_SUB_CANAL) + "," +
                        TextoSQLite(COD_CHECKOUT) + "," +
                        TextoSQLite(COD_LSTPRC_PDR) + "," +
                        TextoSQLite(DT_ULT_VISITA) + "," +
                        TextoSQLite(DT_ULT_COMPRA) + "," +
                        TextoSQLite(COD_PED_PERMITIDO) + "," +
                        TextoSQLite(COD_EMPRESA_ESPECIFICO) + "," +
                        TextoSQLite(FLAG_ENVIA_COPIA_PED) + "," +
                        TextoSQLite(COD_ZONA_NIELSEN) + "," +
                        TextoSQLite(COD_SETOR_INDUSTRIAL) + "," +
                        TextoSQLite(COD_SETOR_1) + "," +
                        TextoSQLite(COD_SETOR_2) + "," +
                        TextoSQLite(COD_SETOR_3) + "," +
                        TextoSQLite(COD_SETOR_4) + "," +
                        TextoSQLite(COD_SETOR_5) +
                    ")");
                            
                // The statement runs inside the using, so the SQLite connection is disposed
                // afterwards even when ExecutaNonQuery throws.
                com.ExecutaNonQuery();
            }
        }
        /// <summary>
        /// Overwrites the listed columns of the TCLIENTES row matched by COD_EMP and COD_CLI.
        /// COD_CLI_INTEGRACAO and PESSOA_FJ are not in the SET list and keep their stored values.
        /// When no row matches, zero rows change and nothing is logged, so this never creates a
        /// customer.
        /// </summary>
        public static void UpdateClientes(int ID_JOB, int COD_EMP, int COD_CLI, string RAZAO_SOCIAL, string CNPJ, string IE, string ENDERECO, int COD_CID, string UF, string BAIRRO, string TELEFONES, string FAX, string CEP, string COD_STATUS, string NOME_FANTASIA, double PERC_DESC_SUFRAMA, string DT_CADASTRO, 
            string COD_ENDERECO, string COD_REG_VDA, string COD_REGIAO, string COND_ENTREGA, int ATIVIDADE, string COD_SUB_CANAL, string COD_CHECKOUT, string COD_LSTPRC_PDR, string DT_ULT_VISITA, string DT_ULT_COMPRA, string FORMA_PG, int CPG, string COD_CLI_PAI, string OBS_FECHTO_FAT, string OBS, string COD_PED_PERMITIDO, string COD_EMPRESA_ESPECIFICO, string EMAIL, int FLAG_ENVIA_COPIA_PED, string COD_ZONA_NIELSEN, string COD_SETOR_INDUSTRIAL, string COD_SETOR_1, string COD_SETOR_2, string COD_SETOR_3, string COD_SETOR_4, string COD_SETOR_5, string EPPME, string EPPME_INTEGRACAO)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    // The parameter lengths follow InsertClientes, so a value the insert accepts
                    // is sent in the same shape here. Like the insert, COD_CID is written to
                    // CIDADE.
                    Comando comm = new Comando(conn, "UPDATE TCLIENTES SET RAZAO_SOCIAL = @PRAZAO_SOCIAL, CNPJ = @PCNPJ, IE = @PIE, ENDERECO = @PENDERECO, CIDADE = @PCOD_CID, UF = @PUF, BAIRRO = @PBAIRRO, TELEFONES = @PTELEFONES, FAX = @PFAX, CEP = @PCEP, COD_STATUS = @PCOD_STATUS, NOME_FANTASIA = @PNOME_FANTASIA, PERC_DESC_SUFRAMA = @PPERC_DESC_SUFRAMA, DT_CADASTRO = @PDT_CADASTRO, COD_ENDERECO = @PCOD_ENDERECO, COD_REG_VDA = @PCOD_REG_VDA, COD_REGIAO = @PCOD_REGIAO, COND_ENTREGA = @PCOND_ENTREGA, ATIVIDADE = @PATIVIDADE, COD_SUB_CANAL = @PCOD_SUB_CANAL, COD_CHECKOUT = @PCOD_CHECKOUT, COD_LSTPRC_PDR = @PCOD_LSTPRC_PDR, DT_ULT_VISITA = @PDT_ULT_VISITA, DT_ULT_COMPRA = @PDT_ULT_COMPRA, FORMA_PG = @PFORMA_PG, CPG = @PCPG, COD_CLI_PAI = @PCOD_CLI_PAI, OBS_FECHTO_FAT = @POBS_FECHTO_FAT, OBS = @POBS, COD_PED_PERMITIDO = @PCOD_PED_PERMITIDO, COD_EMPRESA_ESPECIFICO = @PCOD_EMPRESA_ESPECIFICO, EMAIL = @PEMAIL, FLAG_ENVIA_COPIA_PED = @PFLAG_ENVIA_COPIA_PED, COD_ZONA_NIELSEN = @PCOD_ZONA_NIELSEN, COD_SETOR_INDUSTRIAL = @PCOD_SETOR_INDUSTRIAL, COD_SETOR_1 = @PCOD_SETOR_1, COD_SETOR_2 = @PCOD_SETOR_2, COD_SETOR_3 = @PCOD_SETOR_3, COD_SETOR_4 = @PCOD_SETOR_4, COD_SETOR_5 = @PCOD_SETOR_5, EPP_ME = @PEPPME, EPP_ME_INTEGRACAO = @PEPPME_INTEGRACAO WHERE COD_EMP = @PCOD_EMP AND COD_CLI = @PCOD_CLI");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_CLI", COD_CLI);
                    comm.AddParametro("@PRAZAO_SOCIAL", RAZAO_SOCIAL, 100);
                    comm.AddParametro("@PCNPJ", CNPJ, 20);
                    comm.AddParametro("@PIE", IE, 20);
                    comm.AddParametro("@PENDERECO", ENDERECO, 100);
                    comm.AddParametro("@PCOD_CID", COD_CID);
                    comm.AddParametro("@PUF", UF, 2);
                    comm.AddParametro("@PBAIRRO", BAIRRO, 80);
                    comm.AddParametro("@PTELEFONES", TELEFONES, 20);
                    comm.AddParametro("@PFAX", FAX, 20);
                    comm.AddParametro("@PCEP", CEP, 8);
                    comm.AddParametro("@PCOD_STATUS", COD_STATUS, 10);
                    comm.AddParametro("@PNOME_FANTASIA", NOME_FANTASIA, 50);
                    comm.AddParametro("@PPERC_DESC_SUFRAMA", PERC_DESC_SUFRAMA);
                    comm.AddParametro("@PDT_CADASTRO", DT_CADASTRO, 10);
                    comm.AddParametro("@PCOD_ENDERECO", COD_ENDERECO, 10);
                    comm.AddParametro("@PCOD_REG_VDA", COD_REG_VDA, 10);
                    comm.AddParametro("@PCOD_REGIAO", COD_REGIAO, 10);
                    comm.AddParametro("@PCOND_ENTREGA", COND_ENTREGA, 3);
                    comm.AddParametro("@PATIVIDADE", ATIVIDADE);
                    comm.AddParametro("@PCOD_SUB_CANAL", COD_SUB_CANAL, 10);
                    comm.AddParametro("@PCOD_CHECKOUT", COD_CHECKOUT, 10);
                    comm.AddParametro("@PCOD_LSTPRC_PDR", COD_LSTPRC_PDR, 10);
                    comm.AddParametro("@PDT_ULT_VISITA", DT_ULT_VISITA, 10);
                    comm.AddParametro("@PDT_ULT_COMPRA", DT_ULT_COMPRA, 10);
                    comm.AddParametro("@PFORMA_PG", FORMA_PG, 10);
                    comm.AddParametro("@PCPG", CPG);
                    comm.AddParametro("@PCOD_CLI_PAI", COD_CLI_PAI, 20);
                    comm.AddParametro("@POBS_FECHTO_FAT", OBS_FECHTO_FAT, 200);
                    comm.AddParametro("@POBS", OBS, 200);
                    comm.AddParametro("@PCOD_PED_PERMITIDO", COD_PED_PERMITIDO, 250);
                    comm.AddParametro("@PCOD_EMPRESA_ESPECIFICO", COD_EMPRESA_ESPECIFICO, 10);
                    comm.AddParametro("@PEMAIL", EMAIL, 100);
                    comm.AddParametro("@PFLAG_ENVIA_COPIA_PED", FLAG_ENVIA_COPIA_PED);
                    comm.AddParametro("@PCOD_ZONA_NIELSEN", COD_ZONA_NIELSEN, 2);
                    comm.AddParametro("@PCOD_SETOR_INDUSTRIAL", COD_SETOR_INDUSTRIAL, 4);
                    comm.AddParametro("@PCOD_SETOR_1", COD_SETOR_1, 4);
                    comm.AddParametro("@PCOD_SETOR_2", COD_SETOR_2, 4);
                    comm.AddParametro("@PCOD_SETOR_3", COD_SETOR_3, 4);
                    comm.AddParametro("@PCOD_SETOR_4", COD_SETOR_4, 4);
                    comm.AddParametro("@PCOD_SETOR_5", COD_SETOR_5, 4);
                    comm.AddParametro("@PEPPME", EPPME, 1);
                    comm.AddParametro("@PEPPME_INTEGRACAO", EPPME_INTEGRACAO, 10);
                    comm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Update : ERRO Update Clientes : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Returns whether VD_CLIENTE_FILIAL holds a row for the company, customer integration
        /// code, division integration code and channel. These four columns are the same key that
        /// InsertClientesFilial writes and UpdateClientesFilial matches, so the result tells which
        /// of the two applies. An error is logged and returns false, the same as "absent".
        /// </summary>
        public static bool GetClientesFilial(int ID_JOB, int COD_EMP, string COD_CLI_INTEGRACAO, string COD_DIV_INTEGRACAO, string COD_CANAL)
        {
            bool retorno = false;

            try
            {
                using (Conexao conn = new Conexao())
                {
                    // The row is used only to see whether one exists; none of the columns that
                    // SELECT * returns are read.
                    Comando comm = new Comando(conn, "SELECT * FROM VD_CLIENTE_FILIAL WHERE COD_EMP = @PCOD_EMP AND COD_CLI_INTEGRACAO = @PCOD_CLI_INTEGRACAO AND COD_DIV_INTEGRACAO = @PCOD_DIV_INTEGRACAO AND COD_CANAL = @PCOD_CANAL");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_CLI_INTEGRACAO", COD_CLI_INTEGRACAO, 10);
                    comm.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, 10);
                    comm.AddParametro("@PCOD_CANAL", COD_CANAL, 10);

                    IDataReader dr;
                    dr = (IDataReader)comm.ExecutaQuery(CSB.ReturnType.DataReader);
                    if (dr.Read())
                        retorno = true;
                    else
                        retorno = false;
                }
            }
            catch (Exception e)
            {
                retorno = false;
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Get : ERRO ao Get Clientes Filial : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }

            return retorno;
        }
        /// <summary>
        /// Deletes every row of VD_CLIENTE_FILIAL for all companies. A failure is logged and
        /// swallowed.
        /// </summary>
        public static void DeleteClientesFilial(int ID_JOB)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "DELETE FROM VD_CLIENTE_FILIAL");
                    comm.ExecutaNonQuery();
                } 
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Delete : ERRO ao excluir Clientes por Filial : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Inserts one branch price-list row. The three codes and COD_LSTPRC all go with length 10,
        /// matching the lengths used by the existence check and the update.
        /// </summary>
        public static void InsertClientesFilial(int ID_JOB, int COD_EMP, string COD_CLI_INTEGRACAO, string COD_DIV_INTEGRACAO, string COD_CANAL, string COD_LSTPRC)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "INSERT INTO VD_CLIENTE_FILIAL (COD_EMP,COD_CLI_INTEGRACAO,COD_DIV_INTEGRACAO,COD_CANAL,COD_LSTPRC) VALUES (@PCOD_EMP,@PCOD_CLI_INTEGRACAO,@PCOD_DIV_INTEGRACAO,@PCOD_CANAL,@PCOD_LSTPRC)");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_CLI_INTEGRACAO", COD_CLI_INTEGRACAO, 10);
                    comm.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, 10);
                    comm.AddParametro("@PCOD_CANAL", COD_CANAL, 10);
                    comm.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, 10);
                    comm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Insert : ERRO ao incluir Clientes Filial : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Changes only COD_LSTPRC of the row matched by the four-column key. A key that matches
        /// nothing changes zero rows without any log entry.
        /// </summary>
        public static void UpdateClientesFilial(int ID_JOB, int COD_EMP, string COD_CLI_INTEGRACAO, string COD_DIV_INTEGRACAO, string COD_CANAL, string COD_LSTPRC)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "UPDATE VD_CLIENTE_FILIAL SET COD_LSTPRC = @PCOD_LSTPRC WHERE COD_EMP = @PCOD_EMP AND COD_CLI_INTEGRACAO = @PCOD_CLI_INTEGRACAO AND COD_DIV_INTEGRACAO = @PCOD_DIV_INTEGRACAO AND COD_CANAL = @PCOD_CANAL");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_CLI_INTEGRACAO", COD_CLI_INTEGRACAO, 10);
                    comm.AddParametro("@PCOD_DIV_INTEGRACAO", COD_DIV_INTEGRACAO, 10);
                    comm.AddParametro("@PCOD_CANAL", COD_CANAL, 10);
                    comm.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, 10);
                    comm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Update : ERRO ao Atualizar Clientes Filial : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// This overload deletes every row of TATIVIDADES for all companies. The keyed overload
        /// below removes a single integration code.
        /// </summary>
        public static void DeleteCanalCliente(int ID_JOB)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "DELETE FROM TATIVIDADES");
                    comm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Delete : ERRO ao excluir Canal do Cliente(atividade)  : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Deletes the rows of one company with the given integration activity code. COD_ATIV is
        /// not part of the WHERE, so every internal code linked to that integration code is
        /// removed.
        /// </summary>
        public static void DeleteCanalCliente(int ID_JOB, int COD_EMP, string COD_ATIV_INTEGRACAO)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "DELETE FROM TATIVIDADES WHERE COD_EMP = @PCOD_EMP AND COD_ATIV_INTEGRACAO = @PCOD_ATIV_INTEGRACAO");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_ATIV_INTEGRACAO", COD_ATIV_INTEGRACAO, 10);
                    comm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Delete : ERRO ao excluir Canal do Cliente(atividade) : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Inserts an activity with both its internal code and its integration code.
        /// GetCanalCliente maps the second to the first.
        /// </summary>
        public static void InsertCanalCliente(int ID_JOB, int COD_EMP, int COD_ATIV, string COD_ATIV_INTEGRACAO, string DESCRICAO)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "INSERT INTO TATIVIDADES (COD_EMP,COD_ATIV,COD_ATIV_INTEGRACAO,DESCRICAO) VALUES (@PCOD_EMP,@PCOD_ATIV,@PCOD_ATIV_INTEGRACAO,@PDESCRICAO)");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_ATIV", COD_ATIV);
                    comm.AddParametro("@PCOD_ATIV_INTEGRACAO", COD_ATIV_INTEGRACAO, 10);
                    comm.AddParametro("@PDESCRICAO", DESCRICAO, 50);
                    comm.ExecutaNonQuery();
                } 
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Insert : ERRO ao incluir Canal Cliente : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Changes only DESCRICAO. The WHERE needs COD_ATIV and COD_ATIV_INTEGRACAO both to match,
        /// so a call with a new COD_ATIV for an existing integration code updates nothing.
        /// </summary>
        public static void UpdateCanalCliente(int ID_JOB, int COD_EMP, int COD_ATIV, string COD_ATIV_INTEGRACAO, string DESCRICAO)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "UPDATE TATIVIDADES SET DESCRICAO = @PDESCRICAO WHERE COD_EMP = @PCOD_EMP AND COD_ATIV = @PCOD_ATIV AND COD_ATIV_INTEGRACAO = @PCOD_ATIV_INTEGRACAO");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_ATIV", COD_ATIV);
                    comm.AddParametro("@PCOD_ATIV_INTEGRACAO", COD_ATIV_INTEGRACAO, 10);
                    comm.AddParametro("@PDESCRICAO", DESCRICAO, 50);
                    comm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Update : ERRO ao atualizar Canal Cliente : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Deletes every row of TCLIENTES_CONTATOS for all companies.
        /// </summary>
        public static void DeleteClienteContato(int ID_JOB)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "DELETE FROM TCLIENTES_CONTATOS");
                    comm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Delete : ERRO ao excluir Cliente Contatos : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// Inserts one contact keyed by the customer's integration code rather than its internal
        /// COD_CLI. ANIVERSARIO is sent with length 5 and EMAIL with 250.
        /// </summary>
        public static void InsertClienteContato(int ID_JOB, int COD_EMP, string COD_CLI_INTEGRACAO, string NOME, string HOBBY, string TORCEDOR_TIME, string TELEFONE, string ANIVERSARIO, string CARGO, string EMAIL)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "INSERT INTO TCLIENTES_CONTATOS (COD_EMP,COD_CLI_INTEGRACAO,NOME,HOBBY,TORCEDOR_TIME,TELEFONE,ANIVERSARIO,CARGO,EMAIL) VALUES (@PCOD_EMP,@PCOD_CLI_INTEGRACAO,@PNOME,@PHOBBY,@PTORCEDOR_TIME,@PTELEFONE,@PANIVERSARIO,@PCARGO,@PEMAIL)");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_CLI_INTEGRACAO", COD_CLI_INTEGRACAO, 20);
                    comm.AddParametro("@PNOME", NOME, 80);
                    comm.AddParametro("@PHOBBY", HOBBY, 50);
                    comm.AddParametro("@PTORCEDOR_TIME", TORCEDOR_TIME, 50);
                    comm.AddParametro("@PTELEFONE", TELEFONE, 20);
                    comm.AddParametro("@PANIVERSARIO", ANIVERSARIO, 5);
                    comm.AddParametro("@PCARGO", CARGO, 50);
                    comm.AddParametro("@PEMAIL", EMAIL, 250);
                    comm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Insert : ERRO ao incluir Cliente Contato : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// The WHERE holds only COD_EMP and COD_CLI_INTEGRACAO, with NOME in the SET list. Every
        /// contact of that customer therefore receives these values, the name included.
        /// </summary>
        public static void UpdateClienteContato(int ID_JOB, int COD_EMP, string COD_CLI_INTEGRACAO, string NOME, string HOBBY, string TORCEDOR_TIME, string TELEFONE, string ANIVERSARIO, string CARGO, string EMAIL)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "UPDATE TCLIENTES_CONTATOS SET NOME = @PNOME,HOBBY = @PHOBBY,TORCEDOR_TIME = @PTORCEDOR_TIME,TELEFONE = @PTELEFONE,ANIVERSARIO = @PANIVERSARIO,CARGO = @PCARGO,EMAIL = @PEMAIL WHERE COD_EMP = @PCOD_EMP AND COD_CLI_INTEGRACAO = @PCOD_CLI_INTEGRACAO");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_CLI_INTEGRACAO", COD_CLI_INTEGRACAO, 20);
                    comm.AddParametro("@PNOME", NOME, 80);
                    comm.AddParametro("@PHOBBY", HOBBY, 50);
                    comm.AddParametro("@PTORCEDOR_TIME", TORCEDOR_TIME, 50);
                    comm.AddParametro("@PTELEFONE", TELEFONE, 20);
                    comm.AddParametro("@PANIVERSARIO", ANIVERSARIO, 5);
                    comm.AddParametro("@PCARGO", CARGO, 50);
                    comm.AddParametro("@PEMAIL", EMAIL, 250);
                    comm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Update : ERRO ao Atualizar Cliente Contato : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Returns whether a contact with this company, integration code and exact NOME exists. An
        /// error is logged and returns false, the same as "absent".
        /// </summary>
        public static Boolean GetClienteContato(int ID_JOB, int COD_EMP, string COD_CLI_INTEGRACAO, string NOME)
        {
            Boolean retornoOpt;
            
            try
            {
                using (Conexao conn = new Conexao())
                {
                    IDataReader dr;
                    // NOME is part of this check but not of UpdateClienteContato's WHERE. A true
                    // result here does not mean an update will touch only this contact.
                    Comando comm = new Comando(conn, "SELECT * FROM TCLIENTES_CONTATOS WHERE COD_EMP = @PCOD_EMP AND COD_CLI_INTEGRACAO = @PCOD_CLI_INTEGRACAO AND NOME = @PNOME");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_CLI_INTEGRACAO", COD_CLI_INTEGRACAO, 20);
                    comm.AddParametro("@PNOME", NOME, 80);

                    dr = (IDataReader)comm.ExecutaQuery(CSB.ReturnType.DataReader);
                    if (dr.Read())
                        retornoOpt = true;
                    else
                        retornoOpt = false;
                } 
            }
            catch (Exception e)
            {
                retornoOpt = false;
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Update : ERRO ao Atualizar Cliente Contato : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }

            return retornoOpt;
        }
        /// <summary>
        /// Deletes every row of TCLIENTES_LIMITECREDCLI for all companies.
        /// </summary>
        public static void DeleteLimiteCredCli(int ID_JOB)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "DELETE FROM TCLIENTES_LIMITECREDCLI");
                    comm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Delete : ERRO ao excluir Limite de Crédito Cliente : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Returns whether a credit-limit row exists for the company and integration code. The
        /// error entry also records that code, so the failing customer can be identified.
        /// </summary>
        public static Boolean GetLimiteCredCli(int ID_JOB, int COD_EMP, string COD_CLI_INTEGRACAO)
        {
            Boolean retornoOpt;
                        
            try
            {
                using (Conexao conn = new Conexao())
                {
                    IDataReader dr;
                    Comando comm = new Comando(conn, "SELECT * FROM TCLIENTES_LIMITECREDCLI WHERE COD_EMP = @PCOD_EMP AND COD_CLI_INTEGRACAO = @PCOD_CLI_INTEGRACAO");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_CLI_INTEGRACAO", COD_CLI_INTEGRACAO, 20);

                    dr = (IDataReader)comm.ExecutaQuery(CSB.ReturnType.DataReader);
                    if (dr.Read())
                        retornoOpt = true;
                    else
                        retornoOpt = false;
                }
            }
            catch (Exception e)
            {
                retornoOpt = false;
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Get : ERRO Get Cliente Limite Créd. " + COD_CLI_INTEGRACAO + ": " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }

            return retornoOpt;
        }
        /// <summary>
        /// Inserts the total and the available limit as doubles, keyed by company and integration
        /// code. The same key is what GetLimiteCredCli and UpdateLimiteCredCli use.
        /// </summary>
        public static void InsertLimiteCredCli(int ID_JOB, int COD_EMP, string COD_CLI_INTEGRACAO, double LIMITE_CREDITO, double LIMITE_CREDITO_DISP)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "INSERT INTO TCLIENTES_LIMITECREDCLI (COD_EMP,COD_CLI_INTEGRACAO,LIMITE_CREDITO,LIMITE_CREDITO_DISP) VALUES (@PCOD_EMP,@PCOD_CLI_INTEGRACAO,@PLIMITE_CREDITO,@PLIMITE_CREDITO_DISP)");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_CLI_INTEGRACAO", COD_CLI_INTEGRACAO, 20);
                    comm.AddParametro("@PLIMITE_CREDITO", LIMITE_CREDITO);
                    comm.AddParametro("@PLIMITE_CREDITO_DISP", LIMITE_CREDITO_DISP);
                    comm.ExecutaNonQuery();
                } 
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Insert : ERRO ao incluir Cliente Limite Créd. : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Overwrites both limit values of the matching row. No match changes nothing and is not
        /// logged.
        /// </summary>
        public static void UpdateLimiteCredCli(int ID_JOB, int COD_EMP, string COD_CLI_INTEGRACAO, double LIMITE_CREDITO, double LIMITE_CREDITO_DISP)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "UPDATE TCLIENTES_LIMITECREDCLI SET LIMITE_CREDITO = @PLIMITE_CREDITO, LIMITE_CREDITO_DISP = @PLIMITE_CREDITO_DISP WHERE COD_EMP = @PCOD_EMP AND COD_CLI_INTEGRACAO = @PCOD_CLI_INTEGRACAO");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_CLI_INTEGRACAO", COD_CLI_INTEGRACAO, 20);
                    comm.AddParametro("@PLIMITE_CREDITO", LIMITE_CREDITO);
                    comm.AddParametro("@PLIMITE_CREDITO_DISP", LIMITE_CREDITO_DISP);
                    comm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Update : ERRO ao Atualizar Cliente Limite Créd. : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Deletes every row of TCLIENTES_STATUS for all companies.
        /// </summary>
        public static void DeleteClienteStatus(int ID_JOB)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "DELETE FROM TCLIENTES_STATUS");
                    comm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Delete : ERRO ao excluir Limite de Cliente Status : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// Inserts a status whose three FLAG values go as ints, together with the internal and
        /// integration status codes and COD_COR as text of length 50.
        /// </summary>
        public static void InsertClienteStatus(int ID_JOB, int COD_EMP, int COD_STATUS, string COD_STATUS_INTEGRACAO, string DESCRICAO_STATUS, int FLAG_AVISO_PED_BLOQ, int FLAG_PED_BLOQ, int FLAG_LIM_CREDITO, string COD_COR)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "INSERT INTO TCLIENTES_STATUS (COD_EMP,COD_STATUS,COD_STATUS_INTEGRACAO,DESCRICAO_STATUS,FLAG_AVISO_PED_BLOQ,FLAG_PED_BLOQ,FLAG_LIM_CREDITO,COD_COR) VALUES (@PCOD_EMP,@PCOD_STATUS,@PCOD_STATUS_INTEGRACAO,@PDESCRICAO_STATUS,@PFLAG_AVISO_PED_BLOQ,@PFLAG_PED_BLOQ,@PFLAG_LIM_CREDITO,@PCOD_COR)");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_STATUS", COD_STATUS);
                    comm.AddParametro("@PCOD_STATUS_INTEGRACAO", COD_STATUS_INTEGRACAO, 10);
                    comm.AddParametro("@PDESCRICAO_STATUS", DESCRICAO_STATUS, 100);
                    comm.AddParametro("@PFLAG_AVISO_PED_BLOQ", FLAG_AVISO_PED_BLOQ);
                    comm.AddParametro("@PFLAG_PED_BLOQ", FLAG_PED_BLOQ);
                    comm.AddParametro("@PFLAG_LIM_CREDITO", FLAG_LIM_CREDITO);
                    comm.AddParametro("@PCOD_COR", COD_COR, 50);
                    comm.ExecutaNonQuery();
                } 
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Insert : ERRO ao incluir Cliente Status : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// Returns whether a delivery address exists for company, integration code and
        /// COD_ENDERECO. Those are the same three columns UpdateClientesEnderecoEntrega matches, so
        /// the result tells whether that update would find the row.
        /// </summary>
        public static Boolean GetClienteEndEntrega(int ID_JOB, int COD_EMP, string COD_CLI_INTEGRACAO, string COD_ENDERECO)
        {
            Boolean retorno = false;

            try
            {
                using (Conexao conn = new Conexao())
                {
                    IDataReader dr;
                    Comando comm = new Comando(conn, "SELECT * FROM TCLIENTES_ENDENTREGA WHERE COD_EMP = @PCOD_EMP AND COD_CLI_INTEGRACAO = @PCOD_CLI_INTEGRACAO AND COD_ENDERECO = @PCOD_ENDERECO");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_CLI_INTEGRACAO", COD_CLI_INTEGRACAO, 20);
                    comm.AddParametro("@PCOD_ENDERECO", COD_ENDERECO, 10);

                    dr = (IDataReader)comm.ExecutaQuery(CSB.ReturnType.DataReader);
                    if (dr.Read())
                        retorno = true;
                    else
                        retorno = false;
                }
            }
            catch (Exception e)
            {
                retorno = false;
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Get : ERRO ao Get Clientes Endereco Entrega : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }

            return retorno;
        }
        /// <summary>
        /// Deletes every row of TCLIENTES_ENDENTREGA for all companies.
        /// </summary>
        public static void DeleteClientesEnderecoEntrega(int ID_JOB)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "DELETE FROM TCLIENTES_ENDENTREGA");
                    comm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Delete : ERRO ao excluir Endereço de Entrega de Clientes : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Inserts one delivery address. LONGITUDE and LATITUDE are passed as strings of length 30,
        /// and FLAGPADRAO as an int.
        /// </summary>
        public static void InsertClientesEnderecoEntrega(int ID_JOB, int COD_EMP, string COD_CLI_INTEGRACAO, string COD_ENDERECO, string ENDERECO, string COMPLEMENTO, string NOME_CIDADE, string CEP, string BAIRRO, string COD_EMP_ESPECIFICO, string TELEFONE, string LONGITUDE, string LATITUDE, int FLAGPADRAO, string NUMERO, string ESTADO)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "INSERT INTO TCLIENTES_ENDENTREGA (COD_EMP,COD_CLI_INTEGRACAO,COD_ENDERECO,ENDERECO,COMPLEMENTO,NOME_CIDADE,CEP,BAIRRO,COD_EMP_ESPECIFICO,TELEFONE,LONGITUDE,LATITUDE,FLAGPADRAO,NUMERO,ESTADO) VALUES (@PCOD_EMP,@PCOD_CLI_INTEGRACAO,@PCOD_ENDERECO,@PENDERECO,@PCOMPLEMENTO,@PNOME_CIDADE,@PCEP,@PBAIRRO,@PCOD_EMP_ESPECIFICO,@PTELEFONE,@PLONGITUDE,@PLATITUDE,@PFLAGPADRAO,@PNUMERO,@PESTADO)");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_CLI_INTEGRACAO", COD_CLI_INTEGRACAO, 20);
                    comm.AddParametro("@PCOD_ENDERECO", COD_ENDERECO, 10);
                    comm.AddParametro("@PENDERECO", ENDERECO, 100);
                    comm.AddParametro("@PCOMPLEMENTO", COMPLEMENTO, 50);
                    comm.AddParametro("@PNOME_CIDADE", NOME_CIDADE, 100);
                    comm.AddParametro("@PCEP", CEP, 10);
                    comm.AddParametro("@PBAIRRO", BAIRRO, 80);
                    comm.AddParametro("@PCOD_EMP_ESPECIFICO", COD_EMP_ESPECIFICO, 10);
                    comm.AddParametro("@PTELEFONE", TELEFONE, 20);
                    comm.AddParametro("@PLONGITUDE", LONGITUDE, 30);
                    comm.AddParametro("@PLATITUDE", LATITUDE, 30);
                    comm.AddParametro("@PFLAGPADRAO", FLAGPADRAO);
                    comm.AddParametro("@PNUMERO", NUMERO, 20);
                    comm.AddParametro("@PESTADO", ESTADO, 50);
                    comm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Insert : ERRO ao incluir Clientes Endereco Entrega : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Updates every non-key column of the delivery address matched by company, integration
        /// code and COD_ENDERECO. A key that matches nothing changes no rows and is not logged.
        /// </summary>
        public static void UpdateClientesEnderecoEntrega(int ID_JOB, int COD_EMP, string COD_CLI_INTEGRACAO, string COD_ENDERECO, string ENDERECO, string COMPLEMENTO, string NOME_CIDADE, string CEP, string BAIRRO, string COD_EMP_ESPECIFICO, string TELEFONE, string LONGITUDE, string LATITUDE, int FLAGPADRAO, string NUMERO, string ESTADO)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "UPDATE TCLIENTES_ENDENTREGA SET ENDERECO = @PENDERECO, COMPLEMENTO = @PCOMPLEMENTO, NOME_CIDADE = @PNOME_CIDADE, CEP = @PCEP, BAIRRO = @PBAIRRO, COD_EMP_ESPECIFICO = @PCOD_EMP_ESPECIFICO, TELEFONE = @PTELEFONE, LONGITUDE = @PLONGITUDE, LATITUDE = @PLATITUDE, FLAGPADRAO = @PFLAGPADRAO, NUMERO = @PNUMERO, ESTADO = @PESTADO WHERE COD_EMP = @PCOD_EMP AND COD_CLI_INTEGRACAO = @PCOD_CLI_INTEGRACAO AND COD_ENDERECO = @PCOD_ENDERECO");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_CLI_INTEGRACAO", COD_CLI_INTEGRACAO, 20);
                    comm.AddParametro("@PCOD_ENDERECO", COD_ENDERECO, 10);
                    comm.AddParametro("@PENDERECO", ENDERECO, 100);
                    comm.AddParametro("@PCOMPLEMENTO", COMPLEMENTO, 50);
                    comm.AddParametro("@PNOME_CIDADE", NOME_CIDADE, 100);
                    comm.AddParametro("@PCEP", CEP, 10);
                    comm.AddParametro("@PBAIRRO", BAIRRO, 80);
                    comm.AddParametro("@PCOD_EMP_ESPECIFICO", COD_EMP_ESPECIFICO, 10);
                    comm.AddParametro("@PTELEFONE", TELEFONE, 20);
                    comm.AddParametro("@PLONGITUDE", LONGITUDE, 30);
                    comm.AddParametro("@PLATITUDE", LATITUDE, 30);
                    comm.AddParametro("@PFLAGPADRAO", FLAGPADRAO);
                    comm.AddParametro("@PNUMERO", NUMERO, 20);
                    comm.AddParametro("@PESTADO", ESTADO, 50);
                    comm.ExecutaNonQuery();
                } 
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Update : ERRO ao Atualizar Clientes Endereco Entrega : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// Deletes every row of AFVC_TITULOS_SAP for all companies. The overload below removes a
        /// single title.
        /// </summary>
        public static void DeleteTituloFinancSAP(int ID_JOB)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "DELETE FROM AFVC_TITULOS_SAP");
                    comm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Delete : ERRO ao excluir Títulos Financ. SAP : " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Deletes the title matched on six columns. All six must match exactly, DT_EMISSAO
        /// included, and it is compared as the text passed in.
        /// </summary>
        public static void DeleteTituloFinancSAP(int ID_JOB, int COD_EMP, string COD_CLI_INTEGRACAO, string NUMERO_DOC, string NUMERO_PARC, string TIPO_DOC, string DT_EMISSAO)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "DELETE FROM AFVC_TITULOS_SAP WHERE COD_EMP = @PCOD_EMP AND COD_CLI_INTEGRACAO = @PCOD_CLI_INTEGRACAO AND NUMERO_DOC = @PNUMERO_DOC AND NUMERO_PARC = @PNUMERO_PARC AND TIPO_DOC = @PTIPO_DOC AND DT_EMISSAO = @PDT_EMISSAO");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_CLI_INTEGRACAO", COD_CLI_INTEGRACAO, 10);
                    comm.AddParametro("@PNUMERO_DOC", NUMERO_DOC, 20);
                    comm.AddParametro("@PNUMERO_PARC", NUMERO_PARC, 20);
                    comm.AddParametro("@PTIPO_DOC", TIPO_DOC, 10);
                    comm.AddParametro("@PDT_EMISSAO", DT_EMISSAO, 10);
                    comm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                // The message names the document and installment, so one failing title can be told
                // apart from the others in a batch.
                log.TEXTO_LOG = "Delete : Erro ao realizar delete para documento/parcela " + NUMERO_DOC + "/" + NUMERO_PARC + ". Motivo:" + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Marks as sent the titles of one company whose FLAG_ENVIO is still NULL.
        /// </summary>
        public static void UpdateFlagTitulosFinancSAP(int ID_JOB, int COD_EMP)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    // Rows already holding 'S' are not touched, so a second call right after the
                    // first changes nothing. Rows of other companies are never affected.
                    Comando comm = new Comando(conn, "UPDATE AFVC_TITULOS_SAP SET FLAG_ENVIO = 'S' WHERE COD_EMP = @PCOD_EMP AND FLAG_ENVIO IS NULL");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Update : Erro ao atualizar Títulos Financ anteriores. Motivo: " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Inserts one title. Dates arrive as strings, and the placeholder "0000-00-00" becomes a
        /// NULL parameter. The error entry names the document and installment.
        /// </summary>
        public static void InsertTituloFinancSAP(int ID_JOB, int COD_EMP, string COD_CLI_INTEGRACAO, string NUMERO_DOC, string NUMERO_PARC, string TIPO_DOC, string DT_EMISSAO, string DT_VENCIMENTO, double VLR_ORIGINAL, double SALDO_TITULO, string NUM_NOTA_FISCAL, double TAXA_JUROS, double VLR_PAGO, string DT_PAGTO)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "INSERT INTO AFVC_TITULOS_SAP (COD_EMP,COD_CLI_INTEGRACAO,NUMERO_DOC,NUMERO_PARC,TIPO_DOC,DT_EMISSAO,DT_VENCIMENTO,VLR_ORIGINAL,SALDO_TITULO,NUM_NOTA_FISCAL,TAXA_JUROS,VLR_PAGO,DT_PAGTO) VALUES (@PCOD_EMP,@PCOD_CLI_INTEGRACAO,@PNUMERO_DOC,@PNUMERO_PARC,@PTIPO_DOC,@PDT_EMISSAO,@PDT_VENCIMENTO,@PVLR_ORIGINAL,@PSALDO_TITULO,@PNUM_NOTA_FISCAL,@PTAXA_JUROS,@PVLR_PAGO,@PDT_PAGTO)");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_CLI_INTEGRACAO", COD_CLI_INTEGRACAO, 20);
                    comm.AddParametro("@PNUMERO_DOC", NUMERO_DOC, 20);
                    comm.AddParametro("@PNUMERO_PARC", NUMERO_PARC, 10);
                    comm.AddParametro("@PTIPO_DOC", TIPO_DOC, 10);

                    // Only the exact string "0000-00-00" becomes null. Any other value, an empty
                    // string included, is passed through unchanged with length 10. The same rule
                    // applies to DT_VENCIMENTO and DT_PAGTO below.
                    if (DT_EMISSAO == "0000-00-00")
                        comm.AddParametro("@PDT_EMISSAO", null, 10);
                    else
                        comm.AddParametro("@PDT_EMISSAO", DT_EMISSAO, 10);

                    if (DT_VENCIMENTO == "0000-00-00")
                        comm.AddParametro("@PDT_VENCIMENTO", null, 10);
                    else
                        comm.AddParametro("@PDT_VENCIMENTO", DT_VENCIMENTO, 10);

                    comm.AddParametro("@PVLR_ORIGINAL", VLR_ORIGINAL);
                    comm.AddParametro("@PSALDO_TITULO", SALDO_TITULO);
                    comm.AddParametro("@PNUM_NOTA_FISCAL", NUM_NOTA_FISCAL, 20);
                    comm.AddParametro("@PTAXA_JUROS", TAXA_JUROS);
                    comm.AddParametro("@PVLR_PAGO", VLR_PAGO);

                    if (DT_PAGTO == "0000-00-00")
                        comm.AddParametro("@PDT_PAGTO", null, 10);
                    else
                        comm.AddParametro("@PDT_PAGTO", DT_PAGTO, 10);

                    comm.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Insert : Erro ao realizar insert para documento/parcela " + NUMERO_DOC + "/" + NUMERO_PARC + ". Motivo: " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// Maps a client type to "S" or "N". Only the exact string "1A" gives "S"; "1B", "2", "3",
        /// "1a", null and any other value give "N", because == on strings is an ordinal,
        /// case-sensitive comparison.
        /// </summary>
        public static string RetornaSimplesRFCSAP(string TIPO_CLIENTE)
        {
            // VALORES SIMPLES NACIONAL RFC NA NFE/SAP 
            // 1A =SIM(Optante pelo SIMPLES NACIONAL sem cobrança de SN tipo pK)
            // 1B =NÃO(Optante pelo SIMPLES NACIONAL com cobrança de SN tipo Pk)
            // 2 =NÃO(Não é optante pelo SIMPLES NACIONAL)
            // 3 =NÃO (Cliente no exterior)

            if (TIPO_CLIENTE == "1A")
                return "S";
            else if (TIPO_CLIENTE == "1B")
                return "N";
            else
                return "N";
        }

        /// <summary>
        /// Returns the ID_CLIENTE of a pre-integration row for this company, division, client and
        /// order as text, or "" when there is none. Only rows whose DATA_INTEGRACAO_UP is still
        /// NULL count. Errors are wrapped and rethrown, not logged.
        /// </summary>
        public static string GetClientePreIntegExits(int ID_JOB, int COD_EMP, int COD_DIV, int ID_CLIENTE, int ID_PEDIDO)
        {
            string retorno = "";

            try
            {
                using (Conexao conn = new Conexao())
                {
                    // ISNULL replaces a missing subquery result with '', so the outer SELECT
                    // always returns one row and the scalar is never null. For example, a pending
                    // row with ID_CLIENTE 42 gives "42". If the subquery matches more than one
                    // row, SQL Server raises an error that comes back as the rethrown exception.
                    Comando comm = new Comando(conn, "SELECT ISNULL((SELECT CAST(ID_CLIENTE AS VARCHAR) FROM EC_CLIENTE_PREINTEGRACAO WITH(NOLOCK) WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV AND ID_CLIENTE = @PID_CLIENTE AND ID_PEDIDO = @PID_PEDIDO AND DATA_INTEGRACAO_UP IS NULL),'') ID_CLIENTE");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_DIV", COD_DIV);
                    comm.AddParametro("@PID_CLIENTE", ID_CLIENTE);
                    comm.AddParametro("@PID_PEDIDO", ID_PEDIDO);

                    retorno = comm.ExecutaExecuteScalar().ToString();
                }
            }
            catch (Exception e)
            {
                retorno = "";
                throw new Exception("Erro execução GetClientePreIntegExits. Msg. Orig.: " + e.Message);
            }

            return retorno;
        }
        /// <summary>
        /// Runs PRC_ECTRAY_GETCLIPENDENTEPREINTEGRA for a company and division and returns its
        /// DataSet. Since a DataSet is disconnected, it stays usable after the using has disposed
        /// the connection. The caller gets either the DataSet or the rethrown exception.
        /// </summary>
        public static DataSet GetDadosClientesPreIntEC(int ID_JOB, int COD_EMP, int COD_DIV)
        {
            DataSet retornoDataSet = null;

            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "PRC_ECTRAY_GETCLIPENDENTEPREINTEGRA");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_DIV", COD_DIV);

                    retornoDataSet = (DataSet)comm.ExecutaStoredProc(CSB.ReturnType.DataSet);
                }
            }
            catch (Exception e)
            {
                retornoDataSet = null;
                throw new Exception("Erro ao executar GetDadosClientesPreIntEC. Msg. Orig.: " + e.Message);
            }

            return retornoDataSet;
        }
        /// <summary>
        /// Maps a customer integration code to its internal COD_CLI on the caller's open Conexao
        /// instead of opening one. This method does not dispose that connection, so the caller
        /// keeps ownership and must keep it open for the call.
        /// </summary>
        public static int GetCodCliPorCodCliInteg(Conexao ObjBD, int ID_JOB, int COD_EMP, int COD_DIV, string COD_CLI_INTEGRACAO)
        {
            string retorno = "0";

            try
            {
                // The cast to VARCHAR makes the scalar a string, as the (string) cast expects.
                // ISNULL gives "0" when no customer has the code, so int.Parse returns 0, and "57"
                // gives 57. More than one matching row makes SQL Server raise an error, which is
                // rethrown.
                Comando comm = new Comando(ObjBD, "SELECT CAST(ISNULL((SELECT COD_CLI FROM TCLIENTES WITH(NOLOCK) WHERE COD_EMP = @PCOD_EMP AND COD_CLI_INTEGRACAO = @PCOD_CLI_INTEGRACAO),0) AS VARCHAR) AS COD_CLI");
                comm.AddParametro("@PCOD_EMP", COD_EMP);
                comm.AddParametro("@PCOD_CLI_INTEGRACAO", COD_CLI_INTEGRACAO, 20);

                retorno = (string)comm.ExecutaExecuteScalar();
            }
            catch (Exception e)
            {
                retorno = "0";
                throw new Exception("Erro ao executar GetCodCliPorCodCliInteg. Msg. Orig.: " + e.Message);
            }

            return int.Parse(retorno);
        }
        /// <summary>
        /// Inserts or updates a store customer through one of two stored procedures. ACAO picks the
        /// procedure and, when positive, is also the existing COD_CLI. The method returns true when
        /// the procedure has run; any error is wrapped and rethrown, so callers never see false.
        /// </summary>
        public static bool ExecClienteIntegECxUP(int ID_JOB, int ACAO, int COD_EMP, int COD_DIV, int ID_PEDIDO, int ID_CLIENTE, string TIPO_PESSOA, string CLIENTE, string CNPJ_CPF, string IE_RG, string DATA_NASC, string DATA_CADASTRO, string EMAIL, string OBS, string LOGRADOURO, string NUMERO, string BAIRRO, string COMPLEMENTO, string CEP, int COD_CID_UP, string UF, string TELEFONE, string FAX, string CELULAR, string SEXO, string COD_LSTPRC)
        {
            bool retorno = false;

            // For example, ACAO 0 or a negative value runs the insert procedure with no @PCOD_CLI,
            // while ACAO 57 runs the update procedure with @PCOD_CLI 57.
            string SP = "PRC_ECTRAY_INSERE_TCLIENTES";
            if (ACAO > 0)
                SP = "PRC_ECTRAY_UPDATE_TCLIENTES";

            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, SP);
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_DIV", COD_DIV);
                    // Only the update procedure receives @PCOD_CLI, so the two procedures'
                    // parameter lists differ by exactly that parameter.
                    if (ACAO > 0)
                        comm.AddParametro("@PCOD_CLI", ACAO);
                    // The numeric client id is sent as text; 1234 becomes "1234" with length 20.
                    comm.AddParametro("@PID_CLIENTE", ID_CLIENTE.ToString(), 20);
                    comm.AddParametro("@PTIPO_PESSOA", TIPO_PESSOA, 1);
                    // The single CLIENTE text feeds both NOME_FANTASIA (length 50) and
                    // RAZAO_SOCIAL (length 100). Each value passes through
                    // Formatar.TrataTxtTamanhoUp with its own size.
                    comm.AddParametro("@PNOME_FANTASIA", Formatar.TrataTxtTamanhoUp(CLIENTE, 50), 50);
                    comm.AddParametro("@PRAZAO_SOCIAL", Formatar.TrataTxtTamanhoUp(CLIENTE, 100), 100);
                    comm.AddParametro("@PCNPJ_CPF", Formatar.TrataTxtTamanhoUp(CNPJ_CPF, 14), 14);

                    // Only the exact "F" sends IE_RG as RG and IE as null. Any other value, "J",
                    // "f" and "" included, sends it as IE with a null RG.
                    if (TIPO_PESSOA == "F")
                    {
                        comm.AddParametro("@PRG", Formatar.TrataTxtTamanhoUp(IE_RG, 15), 15);
                        comm.AddParametro("@PIE", null, 18);
                    }
                    else
                    {
                        comm.AddParametro("@PRG", null, 15);
                        comm.AddParametro("@PIE", Formatar.TrataTxtTamanhoUp(IE_RG, 18), 18);
                    }

                    // The same "0000-00-00" placeholder used for title dates becomes a null birth
                    // date; any other string is passed as given.
                    if (DATA_NASC == "0000-00-00")
                        comm.AddParametro("@PDATA_NASC", null, 10);
                    else
                        comm.AddParametro("@PDATA_NASC", DATA_NASC, 10);

                    comm.AddParametro("@PDATA_CADASTRO", Formatar.TrataTxtTamanhoUp(DATA_CADASTRO, 10), 10);
                    comm.AddParametro("@PEMAIL", Formatar.TrataTxtTamanhoUp(EMAIL, 80), 80);
                    comm.AddParametro("@POBS", Formatar.TrataTxtTamanhoUp(OBS, 200), 200);

                    comm.AddParametro("@PLOGRADOURO", Formatar.TrataTxtTamanhoUp(LOGRADOURO, 100), 100);
                    comm.AddParametro("@PNUMERO", Formatar.TrataTxtTamanhoUp(NUMERO, 6), 6);
                    comm.AddParametro("@PBAIRRO", Formatar.TrataTxtTamanhoUp(BAIRRO, 40), 40);
                    comm.AddParametro("@PCOMPLEMENTO", Formatar.TrataTxtTamanhoUp(COMPLEMENTO, 60), 60);
                    comm.AddParametro("@PCEP", Formatar.TrataTxtTamanhoUp(CEP, 8), 8);
                    comm.AddParametro("@PCOD_CID_UP", COD_CID_UP);
                    // UF and COD_LSTPRC are passed without going through
                    // Formatar.TrataTxtTamanhoUp, unlike the other text fields.
                    comm.AddParametro("@PUF", UF, 2);
                    comm.AddParametro("@PTELEFONE", Formatar.TrataTxtTamanhoUp(TELEFONE, 30), 30);
                    comm.AddParametro("@PFAX", Formatar.TrataTxtTamanhoUp(FAX, 20), 20);
                    comm.AddParametro("@PCELULAR", Formatar.TrataTxtTamanhoUp(CELULAR, 15), 15);

                    comm.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, 10);

                    // ExecutaStoredProc is called without a return type, and its result is not
                    // read.
                    comm.ExecutaStoredProc();

                    retorno = true;
                }
            }
            catch (Exception e)
            {
                retorno = false;
                throw new Exception("Erro ao executar ExecClienteIntegECxUP. Msg. Orig.: " + e.Message);
            }

            return retorno;
        }
        /// <summary>
        /// Builds the "Mix_Ativ" dataset with the company code as the procedure's only parameter.
        /// The seller code is not passed, so every device of the company gets the same rows.
        /// </summary>
        public static void GetMixAtividade(int COD_EMP, int COD_VEND, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "PRC_VD_MIXIDEAL_ATIVIDADE");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);

                    BrireZa.Servico.Segmento.AtribuiDataSet("Mix_Ativ", (DataSet)comm.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Get : Erro ao realizar GetMixAtividade. Msg. Orig.: " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Builds the "Mix_Ativ_Itens" dataset in the same way, from the company code alone.
        /// </summary>
        public static void GetMixAtividadeItens(int COD_EMP, int COD_VEND, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "PRC_VD_MIXIDEAL_ATIVIDADE_ITENS");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);

                    BrireZa.Servico.Segmento.AtribuiDataSet("Mix_Ativ_Itens", (DataSet)comm.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Get : Erro ao realizar GetMixAtividadeItens. Msg. Orig.: " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Builds the "Mix_Cli" dataset from the company code alone; the device id appears only in
        /// the log entry.
        /// </summary>
        public static void GetMixClientes(int COD_EMP, int COD_VEND, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "PRC_VD_MIXIDEAL_CLIENTE");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);

                    BrireZa.Servico.Segmento.AtribuiDataSet("Mix_Cli", (DataSet)comm.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Get : Erro ao realizar GetMixClientes. Msg. Orig.: " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }
        }
        /// <summary>
        /// Builds the "Mix_Cli_Itens" dataset from the company code alone, the fourth of these four
        /// same-shaped builders.
        /// </summary>
        public static void GetMixClientesItens(int COD_EMP, int COD_VEND, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "PRC_VD_MIXIDEAL_CLIENTE_ITENS");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);

                    BrireZa.Servico.Segmento.AtribuiDataSet("Mix_Cli_Itens", (DataSet)comm.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Get : Erro ao realizar GetMixClientesItens. Msg. Orig.: " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>
        /// Inserts a customer and writes VALOR_COLUNA_INTEGRA into a column whose name the caller
        /// supplies. The try sits inside the using, so an exception from the Conexao constructor
        /// escapes unlogged. Errors inside are logged with the integration value and RAZAO_SOCIAL.
        /// </summary>
        public static void InsertClientesIntegra(int ID_JOB, int COD_EMP, int COD_CLI, string RAZAO_SOCIAL, string NOME_FANTASIA, string TELEFONES, int VENDEDOR, double CLIVLRLIMCRD, string COD_LSTPRC, string EMAIL, int CPG, string ATIVO, string ENDERECO, string BAIRRO, string CEP, int CIDADE, string UF, string COMPLEMENTO, string NUMERO, string CNPJ, string PESSOA_FJ, string IE, string NOME_COLUNA_INTEGRA, string VALOR_COLUNA_INTEGRA)
        {
            using (Conexao conn = new Conexao())
            {
                try
                {
                    // The column name becomes SQL text in brackets, with each "]" doubled: "COD_X"
                    // becomes [COD_X] and "A]B" becomes [A]]B]. The value itself goes as a
                    // parameter of length 50. A null NOME_COLUNA_INTEGRA throws
                    // NullReferenceException, which is caught and logged.
                    Comando comm = new Comando(conn, "INSERT INTO TCLIENTES(COD_EMP, COD_CLI, RAZAO_SOCIAL, NOME_FANTASIA, TELEFONES, VENDEDOR, CLIVLRLIMCRD, COD_LSTPRC, EMAIL, CPG, ATIVO, ENDERECO, BAIRRO, CEP, CIDADE, UF, COMPLEMENTO, NUMERO, CNPJ, PESSOA_FJ, IE, [" + NOME_COLUNA_INTEGRA.Replace("]", "]]") + "]) VALUES (@PCOD_EMP, @PCOD_CLI, @PRAZAO_SOCIAL, @PNOME_FANTASIA, @PTELEFONES, @PVENDEDOR, @PCLIVLRLIMCRD, @PCOD_LSTPRC, @PEMAIL, @PCPG, @PATIVO, @PENDERECO, @PBAIRRO, @PCEP, @PCIDADE, @PUF, @PCOMPLEMENTO, @PNUMERO, @PCNPJ, @PPESSOA_FJ, @PIE, @PVALOR_COLUNA_INTEGRA)");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_CLI", COD_CLI);
                    comm.AddParametro("@PRAZAO_SOCIAL", RAZAO_SOCIAL, 100);
                    comm.AddParametro("@PNOME_FANTASIA", NOME_FANTASIA, 50);
                    comm.AddParametro("@PTELEFONES", TELEFONES, 30);
                    comm.AddParametro("@PVENDEDOR", VENDEDOR);
                    comm.AddParametro("@PCLIVLRLIMCRD", CLIVLRLIMCRD);
                    comm.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, 10);
                    comm.AddParametro("@PEMAIL", EMAIL, 80);
                    comm.AddParametro("@PCPG", CPG);
                    comm.AddParametro("@PATIVO", ATIVO, 1);
                    comm.AddParametro("@PENDERECO", ENDERECO, 100);
                    comm.AddParametro("@PBAIRRO", BAIRRO, 40);
                    comm.AddParametro("@PCEP", CEP, 8);
                    comm.AddParametro("@PCIDADE", CIDADE);
                    comm.AddParametro("@PUF", UF, 2);
                    comm.AddParametro("@PCOMPLEMENTO", COMPLEMENTO, 60);
                    comm.AddParametro("@PNUMERO", NUMERO, 6);
                    comm.AddParametro("@PCNPJ", CNPJ, 14);
                    comm.AddParametro("@PPESSOA_FJ", PESSOA_FJ, 1);
                    comm.AddParametro("@PIE", IE, 18);
                    comm.AddParametro("@PVALOR_COLUNA_INTEGRA", VALOR_COLUNA_INTEGRA, 50);
                    comm.ExecutaNonQuery();
                }
                catch (Exception e)
                {
                    JobLog log = new JobLog();
                    log.ID_JOB = ID_JOB;
                    log.TEXTO_LOG = "ERRO ao Inserir Cliente " + VALOR_COLUNA_INTEGRA + " - " + RAZAO_SOCIAL + ". Msg. Orig.: " + e.Message.ToString();
                    log.TEMPO_DURACAO = "0";
                    log.ID_PDA = null;
                    log.TIPO = "E";
                    log.Inserir();
                }
            }
        }
        /// <summary>
        /// Updates the customer matched by COD_EMP, COD_CLI and the caller-named column holding
        /// VALOR_COLUNA_INTEGRA. That column is only compared, never changed, so a row with the
        /// same COD_CLI but another value there stays as it is.
        /// </summary>
        public static void UpdateClientesIntegra(int ID_JOB, int COD_EMP, int COD_CLI, string RAZAO_SOCIAL, string NOME_FANTASIA, string TELEFONES, int VENDEDOR, double CLIVLRLIMCRD, string COD_LSTPRC, string EMAIL, int CPG, string ATIVO, string ENDERECO, string BAIRRO, string CEP, int CIDADE, string UF, string COMPLEMENTO, string NUMERO, string CNPJ, string PESSOA_FJ, string IE, string NOME_COLUNA_INTEGRA, string VALOR_COLUNA_INTEGRA)
        {
            using (Conexao conn = new Conexao())
            {
                try
                {
                    // The column name is bracketed with "]" doubled, exactly as in
                    // InsertClientesIntegra, so both statements address the same column for the
                    // same input.
                    Comando comm = new Comando(conn, "UPDATE TCLIENTES SET RAZAO_SOCIAL = @PRAZAO_SOCIAL, NOME_FANTASIA = @PNOME_FANTASIA, TELEFONES = @PTELEFONES, VENDEDOR = @PVENDEDOR, CLIVLRLIMCRD = @PCLIVLRLIMCRD, COD_LSTPRC = @PCOD_LSTPRC, EMAIL = @PEMAIL, CPG = @PCPG, ATIVO = @PATIVO, ENDERECO = @PENDERECO, BAIRRO = @PBAIRRO, CEP = @PCEP, CIDADE = @PCIDADE, UF = @PUF, COMPLEMENTO = @PCOMPLEMENTO, NUMERO = @PNUMERO, CNPJ = @PCNPJ, PESSOA_FJ = @PPESSOA_FJ, IE = @PIE WHERE COD_EMP = @PCOD_EMP AND COD_CLI = @PCOD_CLI AND [" + NOME_COLUNA_INTEGRA.Replace("]", "]]") + "] = @PVALOR_COLUNA_INTEGRA");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_CLI", COD_CLI);
                    comm.AddParametro("@PRAZAO_SOCIAL", RAZAO_SOCIAL, 100);
                    comm.AddParametro("@PNOME_FANTASIA", NOME_FANTASIA, 50);
                    comm.AddParametro("@PTELEFONES", TELEFONES, 30);
                    comm.AddParametro("@PVENDEDOR", VENDEDOR);
                    comm.AddParametro("@PCLIVLRLIMCRD", CLIVLRLIMCRD);
                    comm.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, 10);
                    comm.AddParametro("@PEMAIL", EMAIL, 80);
                    comm.AddParametro("@PCPG", CPG);
                    comm.AddParametro("@PATIVO", ATIVO, 1);
                    comm.AddParametro("@PENDERECO", ENDERECO, 100);
                    comm.AddParametro("@PBAIRRO", BAIRRO, 40);
                    comm.AddParametro("@PCEP", CEP, 8);
                    comm.AddParametro("@PCIDADE", CIDADE);
                    comm.AddParametro("@PUF", UF, 2);
                    comm.AddParametro("@PCOMPLEMENTO", COMPLEMENTO, 60);
                    comm.AddParametro("@PNUMERO", NUMERO, 6);
                    comm.AddParametro("@PCNPJ", CNPJ, 14);
                    comm.AddParametro("@PPESSOA_FJ", PESSOA_FJ, 1);
                    comm.AddParametro("@PIE", IE, 18);
                    comm.AddParametro("@PVALOR_COLUNA_INTEGRA", VALOR_COLUNA_INTEGRA, 50);
                    comm.ExecutaNonQuery();
                }
                catch (Exception e)
                {
                    JobLog log = new JobLog();
                    log.ID_JOB = ID_JOB;
                    log.TEXTO_LOG = "ERRO ao atualizar Cliente " + VALOR_COLUNA_INTEGRA + " - " + RAZAO_SOCIAL + ". Msg. Orig.: " + e.Message.ToString();
                    log.TEMPO_DURACAO = "0";
                    log.ID_PDA = null;
                    log.TIPO = "E";
                    log.Inserir();
                }
            }

        }
        /// <summary>
        /// Inserts a row into TCLIENTES_CONTATOS_ADICIONAIS with the internal COD_CLI and the
        /// external CODCLI_B1 and CODCONTATO_B1. COMERCIAL, FINANCEIRO and FISCAL go as
        /// one-character strings.
        /// </summary>
        public static void InsertContatosB1(int ID_JOB, int COD_EMP, int COD_CLI, string NOME, string TELEFONE, string EMAIL, string COMERCIAL, string FINANCEIRO, string FISCAL, string CODCLI_B1, string CODCONTATO_B1, string NOME_B1)
        {
            using (Conexao conn = new Conexao())
            {
                try
                {
                    Comando comm = new Comando(conn, "INSERT INTO TCLIENTES_CONTATOS_ADICIONAIS(COD_EMP, COD_CLI, NOME, TELEFONE, EMAIL, COMERCIAL, FINANCEIRO, FISCAL, CODCLI_B1, CODCONTATO_B1, NOME_B1) VALUES (@PCOD_EMP, @PCOD_CLI, @PNOME, @PTELEFONE, @PEMAIL, @PCOMERCIAL, @PFINANCEIRO, @PFISCAL, @PCODCLI_B1, @PCODCONTATO_B1, @PNOME_B1)");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_CLI", COD_CLI);
                    comm.AddParametro("@PNOME", NOME, 50);
                    comm.AddParametro("@PTELEFONE", TELEFONE, 50);
                    comm.AddParametro("@PEMAIL", EMAIL, 100);
                    comm.AddParametro("@PCOMERCIAL", COMERCIAL, 1);
                    comm.AddParametro("@PFINANCEIRO", FINANCEIRO, 1);
                    comm.AddParametro("@PFISCAL", FISCAL, 1);
                    comm.AddParametro("@PCODCLI_B1", CODCLI_B1, 30);
                    comm.AddParametro("@PCODCONTATO_B1", CODCONTATO_B1, 10);
                    comm.AddParametro("@PNOME_B1", NOME_B1, 100);
                    comm.ExecutaNonQuery();
                }
                catch (Exception e)
                {
                    JobLog log = new JobLog();
                    log.ID_JOB = ID_JOB;
                    log.TEXTO_LOG = "ERRO ao inserir Contato de Cliente " + CODCLI_B1 + " - " + NOME_B1 + ". Msg. Orig.: " + e.Message;
                    log.TEMPO_DURACAO = "0";
                    log.ID_PDA = null;
                    log.TIPO = "E";
                    log.Inserir();
                }
            }
        }
        /// <summary>
        /// Changes only NOME, TELEFONE, EMAIL and NOME_B1. The row must match COD_EMP, COD_CLI,
        /// COD_CONTATO, CODCLI_B1 and CODCONTATO_B1 all at once, or nothing changes.
        /// </summary>
        public static void UpdateContatosB1(int ID_JOB, int COD_EMP, int COD_CLI, int COD_CONTATO, string NOME, string TELEFONE, string EMAIL, string CODCLI_B1, string CODCONTATO_B1, string NOME_B1)
        {
            using (Conexao conn = new Conexao())
            {
                try
                {
                    Comando comm = new Comando(conn, "UPDATE TCLIENTES_CONTATOS_ADICIONAIS SET NOME = @PNOME, TELEFONE = @PTELEFONE, EMAIL = @PEMAIL,  NOME_B1 = @PNOME_B1 WHERE COD_EMP = @PCOD_EMP AND COD_CLI = @PCOD_CLI AND COD_CONTATO = @PCOD_CONTATO AND CODCLI_B1 = @PCODCLI_B1 AND CODCONTATO_B1 = @PCODCONTATO_B1");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_CLI", COD_CLI);
                    comm.AddParametro("@PCOD_CONTATO", COD_CONTATO);
                    comm.AddParametro("@PNOME", NOME, 50);
                    comm.AddParametro("@PTELEFONE", TELEFONE, 50);
                    comm.AddParametro("@PEMAIL", EMAIL, 100);
                    comm.AddParametro("@PCODCLI_B1", CODCLI_B1, 30);
                    comm.AddParametro("@PCODCONTATO_B1", CODCONTATO_B1, 10);
                    comm.AddParametro("@PNOME_B1", NOME_B1, 100);
                    comm.ExecutaNonQuery();
                }
                catch (Exception e)
                {
                    JobLog log = new JobLog();
                    log.ID_JOB = ID_JOB;
                    log.TEXTO_LOG = "ERRO ao atualizar Contato de Cliente " + CODCLI_B1 + " - " + NOME_B1 + ". Msg. Orig.: " + e.Message.ToString();
                    log.TEMPO_DURACAO = "0";
                    log.ID_PDA = null;
                    log.TIPO = "E";
                    log.Inserir();
                }
            }
        }
        /// <summary>
        /// Finds the internal COD_CLI and COD_ENDERECO of an address by its external keys,
        /// returning them as strings through out parameters. A miss and an error both give "0", the
        /// error after a log entry.
        /// </summary>
        public static void GetEnderecoB1(int ID_JOB, int COD_EMP, string CODCLI_B1, string CODEND_B1, string TIPOEND_B1, out string COD_CLI, out string COD_ENDERECO)
        {
            // The values are built in locals and copied to the out parameters only at the end, so
            // both outputs are set together on every path that returns.
            string L_COD_CLI = "0";
            string L_COD_ENDERECO = "0";

            using (Conexao conn = new Conexao())
            {
                try
                {
                    IDataReader dr;
                    Comando comm = new Comando(conn, "SELECT COD_CLI, COD_ENDERECO FROM TCLIENTES_ENDERECOS WHERE COD_EMP = @PCOD_EMP AND CODCLI_B1 = @PCODCLI_B1 AND CODEND_B1 = @PCODEND_B1 AND TIPOEND_B1 = @PTIPOEND_B1");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCODCLI_B1", CODCLI_B1, 30);
                    comm.AddParametro("@PCODEND_B1", CODEND_B1, 100);
                    comm.AddParametro("@PTIPOEND_B1", TIPOEND_B1, 1);

                    dr = (IDataReader)comm.ExecutaQuery(CSB.ReturnType.DataReader);
                    if (dr.Read())
                    {
                        // Values are converted with ToString whatever their column type, and a
                        // DBNull column becomes "", not "0".
                        L_COD_CLI = dr[0].ToString();
                        L_COD_ENDERECO = dr[1].ToString();
                    }
                    else
                    {
                        L_COD_CLI = "0";
                        L_COD_ENDERECO = "0";
                    }

                    // The reader is closed before the using disposes the connection. This happens
                    // only when the query succeeds.
                    dr.Close();
                }
                catch (Exception e)
                {
                    L_COD_CLI = "0";
                    L_COD_ENDERECO = "0";

                    JobLog log = new JobLog();
                    log.ID_JOB = ID_JOB;
                    log.TEXTO_LOG = "ERRO ao executar GetEnderecoB1 Cliente " + CODCLI_B1 + " - " + CODEND_B1 + ". Msg. Orig.: " + e.Message.ToString();
                    log.TEMPO_DURACAO = "0";
                    log.ID_PDA = null;
                    log.TIPO = "E";
                    log.Inserir();
                }
            }

            COD_CLI = L_COD_CLI;
            COD_ENDERECO = L_COD_ENDERECO;
        }

        /// <summary>
        /// Computes the next COD_ENDERECO for one customer as the highest existing code plus one.
        /// For example, existing codes 1, 2 and 5 give 6, and a customer with no addresses gets
        /// ISNULL(NULL,0)+1 = 1. An error is logged and also returns 1.
        /// </summary>
        public static int GeraCodEndCliIntegra(int ID_JOB, int COD_EMP, int COD_CLI)
        {
            int L_COD_ENDERECO = 0;

            try
            {
                using (Conexao conn = new Conexao())
                {
                    IDataReader dr;
                    Comando comm = new Comando(conn, "SELECT ISNULL(MAX(COD_ENDERECO),0) + 1 FROM TCLIENTES_ENDERECOS WHERE COD_EMP = @PCOD_EMP AND COD_CLI = @PCOD_CLI");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_CLI", COD_CLI);

                    dr = (IDataReader)comm.ExecutaQuery(CSB.ReturnType.DataReader);
                    // An aggregate without GROUP BY always returns exactly one row, so Read
                    // succeeds whenever the query runs. int.Parse then reads the computed number.
                    if (dr.Read())
                    {
                        L_COD_ENDERECO = int.Parse(dr[0].ToString());
                    }
                    else
                    {
                        L_COD_ENDERECO = 1;
                    }

                    dr.Close();
                }
            }
            catch (Exception e)
            {
                L_COD_ENDERECO = 1;

                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "ERRO ao executar GeraCodEndCliIntegra Cliente " + COD_CLI.ToString() + ". Msg. Orig.: " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = null;
                log.TIPO = "E";
                log.Inserir();
            }

            return L_COD_ENDERECO;
        }
        /// <summary>
        /// Inserts an address row with its internal key (company, customer, address code) and its
        /// external keys CODCLI_B1, CODEND_B1 and TIPOEND_B1. TIPO, PADRAO and ATIVO go as
        /// one-character strings.
        /// </summary>
        public static void InsertEnderecosB1(int ID_JOB, int COD_EMP, int COD_CLI, int COD_ENDERECO, string APELIDO, string ENDERECO, string NUMERO, string COMPLEMENTO, string BAIRRO, int CIDADE, string CEP, string UF, string TIPO, string PADRAO, string ATIVO, string CODCLI_B1, string CODEND_B1, string TIPOEND_B1)
        {
            using (Conexao conn = new Conexao())
            {
                try
                {
                    Comando comm = new Comando(conn, " INSERT INTO TCLIENTES_ENDERECOS(COD_EMP, COD_CLI, COD_ENDERECO, APELIDO, ENDERECO, NUMERO, COMPLEMENTO, BAIRRO, CIDADE, CEP, UF, TIPO, PADRAO, ATIVO, CODCLI_B1, CODEND_B1, TIPOEND_B1) VALUES (@PCOD_EMP, @PCOD_CLI, @PCOD_ENDERECO, @PAPELIDO, @PENDERECO, @PNUMERO, @PCOMPLEMENTO, @PBAIRRO, @PCIDADE, @PCEP, @PUF, @PTIPO, @PPADRAO, @PATIVO, @PCODCLI_B1, @PCODEND_B1, @PTIPOEND_B1)");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_CLI", COD_CLI);
                    comm.AddParametro("@PCOD_ENDERECO", COD_ENDERECO);
                    comm.AddParametro("@PAPELIDO", APELIDO, 50);
                    comm.AddParametro("@PENDERECO", ENDERECO, 100);
                    comm.AddParametro("@PNUMERO", NUMERO, 6);
                    comm.AddParametro("@PCOMPLEMENTO", COMPLEMENTO, 60);
                    comm.AddParametro("@PBAIRRO", BAIRRO, 40);
                    comm.AddParametro("@PCIDADE", CIDADE);
                    comm.AddParametro("@PCEP", CEP, 8);
                    comm.AddParametro("@PUF", UF, 2);
                    comm.AddParametro("@PTIPO", TIPO, 1);
                    comm.AddParametro("@PPADRAO", PADRAO, 1);
                    comm.AddParametro("@PATIVO", ATIVO, 1);
                    comm.AddParametro("@PCODCLI_B1", CODCLI_B1, 30);
                    comm.AddParametro("@PCODEND_B1", CODEND_B1, 100);
                    comm.AddParametro("@PTIPOEND_B1", TIPOEND_B1, 1);
                    comm.ExecutaNonQuery();
                }
                catch (Exception e)
                {
                    JobLog log = new JobLog();
                    log.ID_JOB = ID_JOB;
                    log.TEXTO_LOG = "ERRO ao Inserir Endereço do Cliente " + CODCLI_B1 + " - " + CODEND_B1 + ". Msg. Orig.: " + e.Message;
                    log.TEMPO_DURACAO = "0";
                    log.ID_PDA = null;
                    log.TIPO = "E";
                    log.Inserir();
                }
            }
        }
        /// <summary>
        /// Updates an address matched by both its internal and external keys. The external key
        /// columns are only compared, never changed.
        /// </summary>
        public static void UpdateEnderecosB1(int ID_JOB, int COD_EMP, int COD_CLI, int COD_ENDERECO, string APELIDO, string ENDERECO, string NUMERO, string COMPLEMENTO, string BAIRRO, int CIDADE, string CEP, string UF, string TIPO, string PADRAO, string ATIVO, string CODCLI_B1, string CODEND_B1, string TIPOEND_B1)
        {
            using (Conexao conn = new Conexao())
            {
                try
                {
                    // COD_EMP, COD_CLI and COD_ENDERECO appear in SET with the same parameters the
                    // WHERE matches on, so they keep their values. Only the descriptive columns
                    // really change.
                    Comando comm = new Comando(conn, "UPDATE TCLIENTES_ENDERECOS SET COD_EMP = @PCOD_EMP, COD_CLI = @PCOD_CLI, COD_ENDERECO = @PCOD_ENDERECO, APELIDO = @PAPELIDO, ENDERECO = @PENDERECO, NUMERO = @PNUMERO, COMPLEMENTO = @PCOMPLEMENTO, BAIRRO = @PBAIRRO, CIDADE = @PCIDADE, CEP = @PCEP, UF = @PUF, TIPO = @PTIPO, PADRAO = @PPADRAO, ATIVO = @PATIVO WHERE COD_EMP = @PCOD_EMP AND COD_CLI = @PCOD_CLI AND COD_ENDERECO = @PCOD_ENDERECO  AND CODCLI_B1 = @PCODCLI_B1 AND CODEND_B1 = @PCODEND_B1 AND TIPOEND_B1 = @PTIPOEND_B1");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_CLI", COD_CLI);
                    comm.AddParametro("@PCOD_ENDERECO", COD_ENDERECO);
                    comm.AddParametro("@PAPELIDO", APELIDO, 50);
                    comm.AddParametro("@PENDERECO", ENDERECO, 100);
                    comm.AddParametro("@PNUMERO", NUMERO, 6);
                    comm.AddParametro("@PCOMPLEMENTO", COMPLEMENTO, 60);
                    comm.AddParametro("@PBAIRRO", BAIRRO, 40);
                    comm.AddParametro("@PCIDADE", CIDADE);
                    comm.AddParametro("@PCEP", CEP, 8);
                    comm.AddParametro("@PUF", UF, 2);
                    comm.AddParametro("@PTIPO", TIPO, 1);
                    comm.AddParametro("@PPADRAO", PADRAO, 1);
                    comm.AddParametro("@PATIVO", ATIVO, 1);
                    comm.AddParametro("@PCODCLI_B1", CODCLI_B1, 30);
                    comm.AddParametro("@PCODEND_B1", CODEND_B1, 100);
                    comm.AddParametro("@PTIPOEND_B1", TIPOEND_B1, 1);
                    comm.ExecutaNonQuery();
                }
                catch (Exception e)
                {
                    JobLog log = new JobLog();
                    log.ID_JOB = ID_JOB;
                    log.TEXTO_LOG = "ERRO ao Atualizar Endereço de CLiente " + CODCLI_B1 + " - " + CODEND_B1 + ". Msg. Orig.: " + e.Message;
                    log.TEMPO_DURACAO = "0";
                    log.ID_PDA = null;
                    log.TIPO = "E";
                    log.Inserir();
                }
            }
        }

        /// <summary>
        /// Turns a string into a SQLite text literal for InsertClientesSQLite. null gives the
        /// keyword NULL without quotes. Otherwise each single quote is doubled and the result
        /// wrapped in quotes, so it's becomes 'it''s' and "" becomes ''.
        /// </summary>
        private static string TextoSQLite(string valor)
        {
            if (valor == null)
                return "NULL";
            return "'" + valor.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Builds the "Itinerario" dataset for the seller tied to a device. The seller code is
        /// looked up by Vendedores.GetVendedorIDPDA before the procedure runs.
        /// </summary>
        public static void GetItinerariosClientes(int COD_EMP, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando comm = new Comando(conn, "PRC_PDA_CONSDISTRIB_ITINERARIOS");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    // The lookup runs as its own call while the parameters are built. An exception
                    // from it is caught by this method's catch and logged with the device id.
                    comm.AddParametro("@PCOD_VEND", Vendedores.GetVendedorIDPDA(ID_JOB, COD_EMP, ID_PDA));

                    BrireZa.Servico.Segmento.AtribuiDataSet("Itinerario", (DataSet)comm.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception e)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Get : Erro ao realizar GetItinerariosClientes. Msg. Orig.: " + e.Message.ToString();
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = ID_PDA;
                log.TIPO = "E";
                log.Inserir();
            }
        }
    }
}
