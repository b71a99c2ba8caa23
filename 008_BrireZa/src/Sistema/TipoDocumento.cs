/*
 * Reads, clears and fills the document type table VD_TIPODOCTO through the Conexao and Comando
 * data-access classes. GetTipoDocto runs a stored procedure and hands the resulting DataSet to
 * Segmento.AtribuiDataSet, with the caller's XmlTextWriter, under the name "TipoDocto".
 * DeletaTipoDocumento and InsertTipoDocumento change the table directly with SQL text. Each method
 * catches every exception and records it as a JobLog entry of type "E" with duration "0", so the
 * caller gets no exception and a failure shows only in the log.
 */
using System;
using System.Data;
using System.Xml;
using CAD_MSSQL;
using CSB;
using BrireZa.Servico;

namespace BrireZa.Sistema
{
    public class TipoDocumento
    {
        /// <summary>
        /// ID_PDA and ID_JOB are only used by the error log; the procedure itself is called with no
        /// parameters.
        /// </summary>
        public static void GetTipoDocto(string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                // The using block disposes the connection even when an exception is thrown, before
                // the catch block runs.
                using (Conexao cnn = new Conexao())
                {
                    Comando cmd         = new Comando(cnn, "PRC_AFVC_GETTIPODOCTO");
                    // The cast expects ExecutaStoredProc with ReturnType.DataSet to return a
                    // DataSet; any other object raises InvalidCastException, which ends up in the
                    // catch below.
                    Segmento.AtribuiDataSet("TipoDocto", (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                JobLog LOG      = new JobLog();
                LOG.ID_JOB      = ID_JOB;                                                                   // Job Atual em Execução
                LOG.TEXTO_LOG   = "Get : Erro ao realizar GetTipoDocto. Msg. Orig.: " + ex.Message.ToString(); // Monta Mensagem de Erro
                LOG.TEMPO_DURACAO = "0";                                                                    // Atribui Duração do Log
                LOG.ID_PDA      = ID_PDA;                                                                   // Id do PDA
                LOG.TIPO        = "E";                                                                      // Tipo de Log a ser cadastrado ( E - Erro / W - Warning / I - Information / S - Success )
                LOG.Inserir();
            }
        }
        /// <summary>
        /// Takes only the job id, since the delete has no filter and no device is involved.
        /// </summary>
        public static void DeletaTipoDocumento(int ID_JOB)
        {
            try
            {
                using(Conexao cnn = new Conexao())
                {
                    // With no WHERE clause, this removes every row, for every COD_EMP.
                    Comando cmd = new Comando(cnn, "DELETE FROM VD_TIPODOCTO");
                    cmd.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                JobLog DelTipoDocLog = new JobLog();                                                                //Inicializa Variável de LOG
                DelTipoDocLog.ID_JOB = ID_JOB;                                                                      //JobLog.ID_JOB = Atual em Execução
                DelTipoDocLog.TEXTO_LOG = "Delete : ERRO ao excluir Tipos de Documentos : " + ex.Message.ToString();// Monta Mensagem de Erro
                DelTipoDocLog.TEMPO_DURACAO = "0";                                                                  // Zera Duração
                // No device is tied to this operation, so the log carries a null ID_PDA.
                DelTipoDocLog.ID_PDA = null;                                                                        // Id do PDA
                DelTipoDocLog.TIPO = "E";                                                                           // E = Erro | I = Informação | S = Sucesso
                DelTipoDocLog.Inserir();
            }
        }
        public static void InsertTipoDocumento(int ID_JOB, int COD_EMP, string COD_TIPO_DOCTO, string DESCRICAO)
        {
            try
            {
                using (Conexao cnn = new Conexao())
                {
                    // Values go in as bound parameters rather than being joined into the SQL text.
                    Comando cmd     = new Comando(cnn, "INSERT INTO VD_TIPODOCTO (COD_EMP,COD_TIPO_DOCTO,DESCRICAO) VALUES (@PCOD_EMP,@PCOD_TIPO_DOCTO,@PDESCRICAO)");

                    // Adiciona Parametros ao Query
                    cmd.AddParametro("@PCOD_EMP",           COD_EMP);
                    // The two string parameters get sizes, 4 and 50, while the integer COD_EMP
                    // gets none.
                    cmd.AddParametro("@PCOD_TIPO_DOCTO",    COD_TIPO_DOCTO,     4);
                    cmd.AddParametro("@PDESCRICAO",         DESCRICAO,          50);

                    cmd.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                // A failed row is only logged, so a caller inserting several rows carries on with
                // the next one.
                JobLog InsertTipoDocLog = new JobLog();                         // Inicializa Variável de Log
                InsertTipoDocLog.ID_JOB = ID_JOB;                               // ID_JOB atual em Execução
                InsertTipoDocLog.TEXTO_LOG = "Insert : ERRO ao incluir Tipo de Documento : " + ex.Message.ToString(); // Mensagem de Erro
                InsertTipoDocLog.TEMPO_DURACAO = "0";                           // Zera Duração
                InsertTipoDocLog.ID_PDA = null;                                 // ID do PDA
                InsertTipoDocLog.TIPO = "E";                                    // E = Erro | I = Informação | S = Sucesso
                InsertTipoDocLog.Inserir();
            }
        }
    }
}
