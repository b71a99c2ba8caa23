/*
 * Moves rows between the database and the sync flow for the TFORMAPAGTO family of data. The Get
 * methods each open a Conexao, run one stored procedure and pass the returned DataSet, under a
 * fixed name, to Segmento.AtribuiDataSet along with the caller's XmlTextWriter and ID_DATASETXML.
 * DeleteFormaPagto, InsertFormaPagto and InsertFrmPagtoEC run plain SQL against TFORMAPAGTO and
 * EC_FORMPGT_RELAC. Every method catches any exception, writes a JobLog row with TIPO "E" and
 * duration "0" tied to ID_JOB, and returns normally, so a caller only learns of a failure by
 * reading the job log.
 */
using System;
using CAD_MSSQL;
using BrireZa.Servico;
using System.Xml;
using CSB;
using System.Data;

namespace BrireZa.Sistema
{
    /// <summary>
    /// Holds only static methods and no state, and each call opens and disposes its own connection,
    /// so calls are independent of each other.
    /// </summary>
    public class FormasPagto
    {
        /// <summary>
        /// Passes no parameters to SP_ERP_CONS_FPG, so ID_PDA only tags the log entry; the result
        /// goes out under the name FormaPagto.
        /// </summary>
        public static void GetFormasPagto(String ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {

            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando cmd = new Comando(conn, "SP_ERP_CONS_FPG");
                    // The cast expects ExecutaStoredProc to return a DataSet for
                    // ReturnType.DataSet; a bad cast or a database error lands in the catch below,
                    // and AtribuiDataSet is then not reached.
                    Segmento.AtribuiDataSet("FormaPagto", (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                //Grava Erro de Job
                JobLog jobLog = new JobLog();
                // The exception is logged and swallowed with no rethrow, so the caller carries on
                // as if the fetch had run.
                jobLog.ID_JOB = ID_JOB;
                jobLog.TEXTO_LOG = "Get : Erro ao realizar GetFormasPagto. Msg. Orig.: " + ex.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = ID_PDA;
                jobLog.TIPO = "E";
                jobLog.Inserir();
            }

        }
        //-----<Vendedores Comerciais>-----
        public static void GetFormasPagtoComercial(int COD_EMP, String ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {

            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando cmd = new Comando(conn, "PRC_AFVC_GETFORMAPAGTO");
                    // Unlike GetFormasPagto, this sends COD_EMP as @PCOD_EMP, so the rows come
                    // back filtered by company, under the name FormaPagtoComercial.
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    Segmento.AtribuiDataSet("FormaPagtoComercial", (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                //Grava Erro de Job
                JobLog jobLog = new JobLog();
                jobLog.ID_JOB = ID_JOB;
                jobLog.TEXTO_LOG = "Get : Erro ao realizar GetFormasPagtoComercial. Msg. Orig.: " + ex.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = ID_PDA;
                jobLog.TIPO = "E";
                jobLog.Inserir();
            }

        }

        //-----<Vendedores Comerciais>-----
        public static void GetFormasPagtoXCondPagto(String ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {

            try
            {
                using (Conexao conn = new Conexao())
                {
                    // No parameters are sent, and the result name FormaPagtoComercialXCondPagto
                    // differs from the method name; whatever reads the output has to look for this
                    // exact name.
                    Comando cmd = new Comando(conn, "PRC_AFVC_GETFORMACPG");
                    Segmento.AtribuiDataSet("FormaPagtoComercialXCondPagto", (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                //Grava Erro de Job
                JobLog jobLog = new JobLog();
                jobLog.ID_JOB = ID_JOB;
                jobLog.TEXTO_LOG = "Get : Erro ao realizar GetFormasPagtoXCondPagto. Msg. Orig.: " + ex.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = ID_PDA;
                jobLog.TIPO = "E";
                jobLog.Inserir();
            }

        }
        //--------------------------------------
        //  Get Forma Pagto x Filial
        //--------------------------------------
        public static void GetFormaPagtoFilial(int COD_EMP, String ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {

            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando cmd = new Comando(conn, "PRC_AFVC_GETTFORMAPAGTO_CENTRO");
                    // The result is handed on under the name FormaPagtoFilial.
                    Segmento.AtribuiDataSet("FormaPagtoFilial", (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                //Grava Erro de Job
                JobLog jobLog = new JobLog();
                jobLog.ID_JOB = ID_JOB;
                jobLog.TEXTO_LOG = "Get : Erro ao realizar GetFormaPagtoFilial. Msg. Orig.: " + ex.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = ID_PDA;
                jobLog.TIPO = "E";
                jobLog.Inserir();
            }
        }
        //--------------------------------------
        //  Canal x Tipo Movto x FPagto x Frete
        //--------------------------------------
        public static void GetCanalTMovtoFPagtoFrete(int COD_EMP, String ID_PDA, String TIPOVENDEDOR, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {

            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando cmd = new Comando(conn, "PRC_AFVC_GETVD_CANAL_TIPOMOVTO_FORMAPAGTO_FRETE");
                    // TIPOVENDEDOR is the only parameter sent, as @PTIPO_VEND with a size argument
                    // of 1; the result goes out as CanalTMovtoFPagtoFrete.
                    cmd.AddParametro("@PTIPO_VEND", TIPOVENDEDOR, 1);
                    Segmento.AtribuiDataSet("CanalTMovtoFPagtoFrete", (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                //Grava Erro de Job
                JobLog jobLog = new JobLog();
                jobLog.ID_JOB = ID_JOB;
                jobLog.TEXTO_LOG = "Get : Erro ao realizar GetCanalTMovtoFPagtoFrete. Msg. Orig.: " + ex.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = ID_PDA;
                jobLog.TIPO = "E";
                jobLog.Inserir();
            }

        }
        public static void DeleteFormaPagto(int ID_JOB)
        {
            //delecao de Formas de Pagto sempre que sincronizar

            try
            {

                using (Conexao conn = new Conexao())
                {
                    // There is no WHERE clause, so every row of TFORMAPAGTO is removed whatever
                    // its COD_EMP.
                    Comando cmd = new Comando(conn, "DELETE FROM TFORMAPAGTO");
                    cmd.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                //Grava Erro de Job
                JobLog jobLog = new JobLog();
                jobLog.ID_JOB = ID_JOB;
                jobLog.TEXTO_LOG = "Delete : ERRO ao excluir Forma Pagto : " + ex.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                // No PDA is tied to this step, so the log row carries a null ID_PDA.
                jobLog.ID_PDA = null;
                jobLog.TIPO = "E";
                jobLog.Inserir();
            }
        }

        public static void InsertFormaPagto(int ID_JOB, int COD_EMP, int COD_FORMA_PAGTO, string DESCRICAO,string COD_FORMA_PAGTO_INTEGRACAO)
        {
            //Inclusao de Forma Pagamento

            try
            {

                using (Conexao conn = new Conexao())
                {
                    // Adds one parameterised row per call. Any database error is only logged, so
                    // the caller cannot tell that a row was skipped.
                    Comando cmd = new Comando(conn, "INSERT INTO TFORMAPAGTO (COD_EMP,COD_FORMA_PAGTO,DESCRICAO,COD_FORMA_PAGTO_INTEGRACAO) VALUES (@PCOD_EMP,@PCOD_FORMA_PAGTO,@PDESCRICAO,@PCOD_FORMA_PAGTO_INTEGRACAO)");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_FORMA_PAGTO", COD_FORMA_PAGTO);
                    cmd.AddParametro("@PDESCRICAO", DESCRICAO, 60);
                    cmd.AddParametro("@PCOD_FORMA_PAGTO_INTEGRACAO", COD_FORMA_PAGTO_INTEGRACAO, 10);
                    cmd.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                //Grava Erro de Job
                JobLog jobLog = new JobLog();
                jobLog.ID_JOB = ID_JOB;
                jobLog.TEXTO_LOG = "Insert : ERRO ao incluir Forma de Pagamento : " + ex.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = null;
                jobLog.TIPO = "E";
                jobLog.Inserir();
            }
        }

        public static void InsertFrmPagtoEC(int ID_JOB, int COD_EMP, int COD_DIV, int ID_FPECOMM, string NOME_FPECOMM)
        {
            try
            {
              
                using (Conexao conn = new Conexao())
                {
                    // Adds one row to EC_FORMPGT_RELAC keyed by company, division and ID_FPECOMM;
                    // this class has no matching delete for that table.
                    Comando cmd = new Comando(conn, "INSERT INTO EC_FORMPGT_RELAC(COD_EMP,COD_DIV,ID_FPECOMM,NOME_FPECOMM) VALUES (@PCOD_EMP,@PCOD_DIV,@PID_FPECOMM,@PNOME_FPECOMM)");

                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_DIV", COD_DIV);
                    cmd.AddParametro("@PID_FPECOMM", ID_FPECOMM);
                    cmd.AddParametro("@PNOME_FPECOMM", NOME_FPECOMM, 120);
                    cmd.ExecutaNonQuery();
                }

            }
            catch (Exception eSQL)
            {
                JobLog jobLog = new JobLog();
                jobLog.ID_JOB = ID_JOB;
                // Unlike the other logs here, this message names the failing ID_FPECOMM and
                // NOME_FPECOMM, so the rejected row can be found from the log alone.
                jobLog.TEXTO_LOG = "Erro : Erro ao realizar inclusão de forma de pagamento e-Commerce! Frm.Pgt. " + ID_FPECOMM.ToString() + " " + NOME_FPECOMM + " Msg. Orig.: " + eSQL.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                // ID_PDA is logged as the string "0" here, where the other insert and the delete
                // use null.
                jobLog.ID_PDA = "0";
                jobLog.TIPO = "E";
                jobLog.Inserir();
            }

        }

    }
}
