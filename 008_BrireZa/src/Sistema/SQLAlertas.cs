/*
 * Runs the database steps around SQL alerts: validating and executing an alert, reading its code
 * and return type, emailing it, storing a numbered message and linking users to that message. Each
 * method opens its own Conexao and runs one command. The one exception is
 * preencherUsuariosAlertas, which calls inserirUsuariosAlertas once per user row it reads. On any
 * exception a method writes an error JobLog tagged with the job id given to the constructor, then
 * returns a fallback (false, null or 0) or just returns, so callers never see the exception.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using CAD_MSSQL;
using CSB;
using BrireZa.Servico;


namespace BrireZa.Sistema
{
    public class SQLAlertas
    {

        /// <summary>
        /// Job id set once in the constructor and used only to tag error log entries. It is never
        /// sent to the database as a filter.
        /// </summary>
        private int ID_JOB;

        public SQLAlertas(int pID_JOB) {
            ID_JOB = pID_JOB;
        }

        /// <summary>
        /// Returns true only when the validation procedure's scalar, upper-cased, equals TRUE. For
        /// example, true or True give true, while any other text gives false.
        /// </summary>
        public bool validarAlerta(int pCOD_ALERTA)
        {
            bool retorno = false;
            try
            {
                using (Conexao cn = new Conexao())
                {
                    Comando cmd1 = new Comando(cn, "PRC_AFVC_VALIDACAO_ALERTA");
                    cmd1.AddParametro("@PCOD_ALERTA", pCOD_ALERTA);
                    // If the scalar is not a string, or is null so that ToUpper throws, the catch
                    // logs the error and the method returns false.
                    string ret = (string)cmd1.ExecutaExecuteScalar(CommandType.StoredProcedure);
                    if (ret.ToUpper() == "TRUE") retorno = true;
                    else retorno = false;
                }
            }
            catch (Exception Erro)
            {
                JobLog jobLog = new JobLog();
                jobLog.ID_JOB = ID_JOB;
                jobLog.TEXTO_LOG = "Erro ao realizar Executar Alerta - validarAlerta () - Msg. Orig.: " + Erro.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = null;
                jobLog.TIPO = "E";
                jobLog.Inserir();

                retorno = false;
            }
            return retorno;
        }

        /// <summary>
        /// Returns the procedure's DataSet from inside the using block, so the connection is
        /// disposed after the result is read. On failure it returns null, and callers must check
        /// for that.
        /// </summary>
        public DataSet executarAlerta(int pCOD_ALERTA)
        {
            try
            {
                using (Conexao cn = new Conexao())
                {
                    Comando cmd1 = new Comando(cn, "PRC_AFVC_EXECUCAO_ALERTA");
                    cmd1.AddParametro("@PCOD_ALERTA", pCOD_ALERTA);
                    return (DataSet)cmd1.ExecutaStoredProc(ReturnType.DataSet);
                }
            }
            catch (Exception Erro)
            {
                JobLog jobLog = new JobLog();
                jobLog.ID_JOB = ID_JOB;
                jobLog.TEXTO_LOG = "Erro ao realizar Executar Alerta - executarAlerta() - Msg. Orig.: " + Erro.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = null;
                jobLog.TIPO = "E";
                jobLog.Inserir();


                return null;
            }
            
        }

        /// <summary>
        /// Filters by the pID_JOB argument, while any error is logged under the constructor's
        /// ID_JOB. The two can differ.
        /// </summary>
        public int retornarCodigoAlerta(int pID_JOB)
        {
                int retorno = 0;
                try
                {
                    using (Conexao cn = new Conexao())
                    {
                    Comando cmd1 = new Comando(cn, "SELECT COD_ALERTA FROM TSQL_ALERTAS WHERE ID_JOB = " + pID_JOB.ToString());
                    // The cast needs the scalar to be a boxed int. With no matching row or another
                    // type the cast throws, and the method returns 0 after logging.
                    retorno =  (int)cmd1.ExecutaExecuteScalar();
                    return retorno;
                    }
                }
                catch (Exception Erro)
                {
                    JobLog jobLog = new JobLog();
                    jobLog.ID_JOB = ID_JOB;
                    jobLog.TEXTO_LOG = "Erro ao realizar Executar Alerta - retornarCodigoAlerta() - Msg. Orig.: " + Erro.Message.ToString();
                    jobLog.TEMPO_DURACAO = "0";
                    jobLog.ID_PDA = null;
                    jobLog.TIPO = "E";
                    jobLog.Inserir();
                    return retorno;
                }
        }

        /// <summary>
        /// Only the first row is read, so when the alert has several TSQL_ALERTAS_EMAIL rows, only
        /// the first PARA value receives the email. With no row, no email is sent and nothing is
        /// logged.
        /// </summary>
        public void emailAlerta(int pCOD_ALERTA, string pXML_ALERTA) 
        {
            try
            {
                using (Conexao cn = new Conexao())
                {
                    Comando cmd1 = new Comando(cn, " SELECT EM.PARA,AL.NOME_ALERTA FROM TSQL_ALERTAS AL "+
                                                    " INNER JOIN TSQL_ALERTAS_EMAIL EM ON (AL.COD_ALERTA = EM.COD_ALERTA)" +
                                                    "  WHERE AL.COD_ALERTA = " + pCOD_ALERTA.ToString());
                    IDataReader dr = (IDataReader)cmd1.ExecutaQuery(ReturnType.DataReader);
                    if (dr.Read())
                    {
                        Email sendEMails = new Email();
                        // Column 0 is the recipient (PARA) and column 1 the alert name, matching
                        // the SELECT order. GetString throws if either is NULL, which ends in the
                        // catch.
                        sendEMails.enviarEmailAlerta(dr.GetString(0), dr.GetString(1), pXML_ALERTA, true);
                    }
                }
            }
            catch (Exception Erro)
            {
                JobLog jobLog = new JobLog();
                jobLog.ID_JOB = ID_JOB;
                jobLog.TEXTO_LOG = "Erro ao realizar Executar Alerta - emailAlerta() - Msg. Orig.: " + Erro.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = null;
                jobLog.TIPO = "E";
                jobLog.Inserir();

            }

        }

        /// <summary>
        /// The SQL casts TIPO_RETORNO to an integer so that the unboxing cast to int can succeed. A
        /// missing alert or any error yields 0, which cannot be told apart from a stored 0.
        /// </summary>
        public int  obterRetornoAlerta(int pCOD_ALERTA)
        {
            int retorno = 0;
            try
            {
                using (Conexao cn = new Conexao())
                {
                    Comando cmd1 = new Comando(cn, "SELECT CAST(TIPO_RETORNO AS INTEGER) FROM TSQL_ALERTAS WHERE COD_ALERTA = " + pCOD_ALERTA.ToString());
                    retorno =  (int)cmd1.ExecutaExecuteScalar();
                    return retorno;
                }
            }
            catch (Exception Erro)
            {
                JobLog jobLog = new JobLog();
                jobLog.ID_JOB = ID_JOB;
                jobLog.TEXTO_LOG = "Erro ao realizar Executar Alerta - obterRetornoAlerta() - Msg. Orig.: " + Erro.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = null;
                jobLog.TIPO = "E";
                jobLog.Inserir();

                return retorno;
            }
        }

        /// <summary>
        /// DT_DISPARO is set by the server's GETDATE(), not by the client clock. A failed insert is
        /// only logged, so the caller cannot tell the message was not stored.
        /// </summary>
        public void salvarMensagem(int pCOD_ALERTA, int pCOD_MSG, string pXML_GRID, string pXML_EMAIL)
        {
            try
            {
                using (Conexao cn = new Conexao())
                {
                    Comando cmd1 = new Comando(cn, " INSERT INTO TSQL_ALERTAS_MENSAGENS (COD_ALERTA, COD_MSG, DT_DISPARO, XML_GRID, XML_EMAIL) "+ 
                                                    " VALUES (" + pCOD_ALERTA.ToString() + "," + pCOD_MSG.ToString() + ", GETDATE()," +
                                                    "'" + (pXML_GRID ?? "").Replace("'", "''") + "','" + (pXML_EMAIL ?? "").Replace("'", "''") + "')");
                    cmd1.ExecutaNonQuery();
                }
            }
            catch (Exception Erro)
            {
                JobLog jobLog = new JobLog();
                jobLog.ID_JOB = ID_JOB;
                jobLog.TEXTO_LOG = "Erro ao realizar Executar Alerta - salvarMensagem() - Msg. Orig.: " + Erro.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = null;
                jobLog.TIPO = "E";
                jobLog.Inserir();

            }
        }

        /// <summary>
        /// Gives the next COD_MSG for one alert, of the kind salvarMensagem and
        /// preencherUsuariosAlertas take. Existing codes 1, 2 and 5 give 6, and an alert with no
        /// messages gives 1 through ISNULL.
        /// </summary>
        public int retornarCodigoMensagem(int pCOD_ALERTA)
        {
            int retorno = 0;
            try
            {
                using (Conexao cn = new Conexao())
                {
                    Comando cmd1 = new Comando(cn, "SELECT  ISNULL((MAX(COD_MSG)+1),1) AS CODIGO FROM TSQL_ALERTAS_MENSAGENS"+ 
                                                   " WHERE COD_ALERTA = " + pCOD_ALERTA.ToString());
                    retorno = (int)cmd1.ExecutaExecuteScalar();
                    return retorno;
                }
            }
            catch (Exception Erro)
            {
                JobLog jobLog = new JobLog();
                jobLog.ID_JOB = ID_JOB;
                jobLog.TEXTO_LOG = "Erro ao realizar Executar Alerta - retornarCodigoMensagem() - Msg. Orig.: " + Erro.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = null;
                jobLog.TIPO = "E";
                jobLog.Inserir();

                // On error this returns 0, which is never produced by the query itself, since the
                // query yields at least 1.
                return retorno;
            }
        }

        /// <summary>
        /// Copies every SA_USUARIOS user whose COD_ALERTA matches into TSQL_MENSAGENS_USUARIOS for
        /// this message, always with VISIVEL S.
        /// </summary>
        public void preencherUsuariosAlertas(int pCOD_ALERTA, int pCOD_MSG)
        {
            try
            {
                using (Conexao cn = new Conexao())
                {
                    Comando cmd1 = new Comando(cn, " SELECT COD_USER FROM SA_USUARIOS WHERE COD_ALERTA =" + pCOD_ALERTA.ToString());
                   IDataReader dr = (IDataReader)cmd1.ExecutaQuery(ReturnType.DataReader);
                   while (dr.Read()) {
                        // Each insert opens its own connection while this reader stays open.
                        // Because inserirUsuariosAlertas catches and logs its own errors, one
                        // failed user insert does not stop the loop.
                        inserirUsuariosAlertas(pCOD_ALERTA, dr.GetInt32(0), pCOD_MSG, "S");
                   }
                }
            }
            catch (Exception Erro)
            {
                // Unlike the other handlers, this one leaves ID_PDA unset on the log entry.
                JobLog jobLog = new JobLog();
                jobLog.ID_JOB = ID_JOB;
                jobLog.TEXTO_LOG = "Erro ao realizar Executar Alerta - preencherUsuariosAlertas() - Msg. Orig.: " + Erro.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                jobLog.TIPO = "E";
                jobLog.Inserir();

            }
        }

        /// <summary>
        /// Integer values go into the SQL as text. pVISIVEL is null-coalesced to empty and has its
        /// quotes doubled, the same as the XML strings in salvarMensagem.
        /// </summary>
        public void inserirUsuariosAlertas(int pCOD_ALERTA, int pCOD_USUARIO, int pCOD_MSG, string pVISIVEL)
        {
            try
            {
                using (Conexao cn = new Conexao())
                {
                    Comando cmd1 = new Comando(cn, " INSERT INTO TSQL_MENSAGENS_USUARIOS (COD_ALERTA, COD_USER, COD_MSG, VISIVEL) " +
                                                    " VALUES (" + pCOD_ALERTA.ToString() + "," + pCOD_USUARIO.ToString() + "," + pCOD_MSG.ToString() + ",'" +
                                                    (pVISIVEL ?? "").Replace("'", "''") + "')");
                    cmd1.ExecutaNonQuery();
                }
            }
            catch (Exception Erro)
            {
                JobLog jobLog = new JobLog();
                jobLog.ID_JOB = ID_JOB;
                jobLog.TEXTO_LOG = "Erro ao realizar Executar Alerta - inserirUsuariosAlertas() - Msg. Orig.: " + Erro.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = null;
                jobLog.TIPO = "E";
                jobLog.Inserir();
                

            }
        }


    }
}
