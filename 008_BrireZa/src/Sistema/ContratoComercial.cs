/*
 * Reads, checks, inserts, updates and clears commercial contract rows in VD_CONTRATOCOMERCIAL, and
 * runs one stored-procedure read whose DataSet is passed to Segmento.AtribuiDataSet as section
 * "ContratoComercial". GetContrato, InsertContratoComercial and UpdateContratoComercial identify a
 * contract by the same five values: company, description, CNPJ_BASE and the two validity dates,
 * sent with the same parameter sizes. A true result from GetContrato therefore means an update
 * with those values will match at least one row. Each method opens and disposes its own Conexao
 * and keeps no shared state. Failures are logged as error JobLog entries and are not rethrown.
 */
using System;
using System.Data;
using System.Xml;
using CAD_MSSQL;
using BrireZa.Servico;

namespace BrireZa.Sistema
{
    public class ContratoComercial
    {

        /// <summary>
        /// Calls PRC_AFVC_GETCONTRATO for one company and seller; ID_PDA is used only in the error
        /// log and is not sent to the procedure.
        /// </summary>
        public static void GetContratoComercial(int COD_EMP, int COD_VEND, String ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao oConexao = new Conexao())
                {
                    Comando oComando = new Comando(oConexao, "PRC_AFVC_GETCONTRATO");

                    oComando.AddParametro("@PCOD_EMP", COD_EMP);
                    oComando.AddParametro("@PVENDEDOR", COD_VEND);

                    Segmento.AtribuiDataSet("ContratoComercial", (DataSet)oComando.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                JobLog LOG = new JobLog();
                LOG.ID_JOB = ID_JOB;
                LOG.TEXTO_LOG = "Get : Erro ao realizar GetContrato. Msg. Orig.: " + ex.Message.ToString();
                LOG.TEMPO_DURACAO = "0";
                LOG.ID_PDA = ID_PDA;
                LOG.TIPO = "E";
                LOG.Inserir();
            }
        }

        /// <summary>
        /// Removes every row of VD_CONTRATOCOMERCIAL, since the statement has no WHERE clause;
        /// ID_JOB only tags the error log.
        /// </summary>
        public static void DeleteContratoComercial(int ID_JOB)
        {
            try
            {
                using (Conexao oConexao = new Conexao())
                {
                    Comando oComando = new Comando(oConexao, "DELETE FROM VD_CONTRATOCOMERCIAL");

                    oComando.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                JobLog LOG = new JobLog();
                LOG.ID_JOB = ID_JOB;
                LOG.TEXTO_LOG = "Delete : ERRO ao excluir Contratos Comerciais : " + ex.Message.ToString();
                LOG.TEMPO_DURACAO = "0";
                // No device is involved in a table-wide delete, so the log's ID_PDA is null.
                LOG.ID_PDA = null;
                LOG.TIPO = "E";
                LOG.Inserir();
            }
        }

        /// <summary>
        /// Returns true when at least one row matches all five values and false otherwise. Example:
        /// for company 1 and a contract stored with the same description, CNPJ_BASE and date
        /// strings, reader.Read() succeeds on the first row and the result is true; change either
        /// date string and no row matches, giving false.
        /// </summary>
        public static Boolean GetContrato(int ID_JOB, int COD_EMP_UP, String DESCRICAO, String CNPJ_BASE, String DT_INICIAL_VIGENCIA, String DT_FINAL_VIGENCIA)
        {
            Boolean retorno = false;
            try
            {
                IDataReader reader;

                using (Conexao oConexao = new Conexao())
                {
                    Comando oComando = new Comando(oConexao, "SELECT * FROM VD_CONTRATOCOMERCIAL WHERE COD_EMP = @PCOD_EMP AND DESCRICAO = @PDESCRICAO AND CNPJ_BASE = @PCNPJ_BASE AND DT_INICIAL_VIGENCIA = @PDT_INICIAL_VIGENCIA AND DT_FINAL_VIGENCIA = @PDT_FINAL_VIGENCIA");

                    oComando.AddParametro("@PCOD_EMP", COD_EMP_UP);
                    // These sizes (30, 8, 10, 10) are the same ones Insert and Update use, so all
                    // three compare and store the same values.
                    oComando.AddParametro("@PDESCRICAO", DESCRICAO, 30);
                    oComando.AddParametro("@PCNPJ_BASE", CNPJ_BASE, 8);
                    oComando.AddParametro("@PDT_INICIAL_VIGENCIA", DT_INICIAL_VIGENCIA, 10);
                    oComando.AddParametro("@PDT_FINAL_VIGENCIA", DT_FINAL_VIGENCIA, 10);

                    reader = (IDataReader)oComando.ExecutaQuery(CSB.ReturnType.DataReader);

                    // Only the first Read is checked, so additional matching rows do not change
                    // the result.
                    if (reader.Read())
                        retorno = true;
                    else
                        retorno = false;
                }
            }
            catch (Exception ex)
            {
                // A query error also returns false, so the caller cannot tell a failure apart from
                // a contract that is not there.
                retorno = false;

                JobLog LOG = new JobLog();
                LOG.ID_JOB = ID_JOB;
                LOG.TEXTO_LOG = "Get : ERRO Get Contratos Comerciais : " + ex.Message.ToString();
                LOG.TEMPO_DURACAO = "0";
                LOG.ID_PDA = null;
                LOG.TIPO = "E";
                LOG.Inserir();
            }
            return retorno;
        }

        /// <summary>
        /// Adds one contract row with its percentage. Nothing in this method looks for an existing
        /// row with the same five values, so choosing between this and UpdateContratoComercial is
        /// left to the caller.
        /// </summary>
        public static void InsertContratoComercial(int ID_JOB, int COD_EMP_UP, String DESCRICAO, String CNPJ_BASE, String DT_INICIAL_VIGENCIA, String DT_FINAL_VIGENCIA, Double PERC_ACRESCIMO)
        {
            try
            {
                using (Conexao oConexao = new Conexao())
                {
                    Comando oComando = new Comando(oConexao, "INSERT INTO VD_CONTRATOCOMERCIAL (COD_EMP,DESCRICAO,CNPJ_BASE,DT_INICIAL_VIGENCIA,DT_FINAL_VIGENCIA,PERC_ACRESCIMO) VALUES (@PCOD_EMP,@PDESCRICAO,@PCNPJ_BASE,@PDT_INICIAL_VIGENCIA,@PDT_FINAL_VIGENCIA,@PPERC_ACRESCIMO)");

                    oComando.AddParametro("@PCOD_EMP", COD_EMP_UP);
                    oComando.AddParametro("@PDESCRICAO", DESCRICAO, 30);
                    oComando.AddParametro("@PCNPJ_BASE", CNPJ_BASE, 8);
                    oComando.AddParametro("@PDT_INICIAL_VIGENCIA", DT_INICIAL_VIGENCIA, 10);
                    oComando.AddParametro("@PDT_FINAL_VIGENCIA", DT_FINAL_VIGENCIA, 10);
                    // PERC_ACRESCIMO is passed as a Double with no size, unlike the string fields.
                    oComando.AddParametro("@PPERC_ACRESCIMO", PERC_ACRESCIMO);

                    oComando.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                JobLog LOG = new JobLog();
                LOG.ID_JOB = ID_JOB;
                LOG.TEXTO_LOG = "Insert : ERRO ao incluir Contratos Comerciais : " + ex.Message.ToString();
                LOG.TEMPO_DURACAO = "0";
                LOG.ID_PDA = null;
                LOG.TIPO = "E";
                LOG.Inserir();
            }
        }

        /// <summary>
        /// The WHERE clause matches on company, description, CNPJ_BASE and both dates, so only the
        /// contract sharing those five values gets the new percentage.
        /// </summary>
        public static void UpdateContratoComercial(int ID_JOB, int COD_EMP_UP, String DESCRICAO, String CNPJ_BASE, String DT_INICIAL_VIGENCIA, String DT_FINAL_VIGENCIA, Double PERC_ACRESCIMO)
        {
            try
            {
                using (Conexao oConexao = new Conexao())
                {
                    // The key fields are set to the same values they are matched on, so in
                    // practice only PERC_ACRESCIMO changes.
                    Comando oComando = new Comando(oConexao, "UPDATE VD_CONTRATOCOMERCIAL SET COD_EMP = @PCOD_EMP, DESCRICAO = @PDESCRICAO, CNPJ_BASE = @PCNPJ_BASE, DT_INICIAL_VIGENCIA = @PDT_INICIAL_VIGENCIA, DT_FINAL_VIGENCIA = @PDT_FINAL_VIGENCIA, PERC_ACRESCIMO = @PPERC_ACRESCIMO WHERE COD_EMP = @PCOD_EMP AND DESCRICAO = @PDESCRICAO AND CNPJ_BASE = @PCNPJ_BASE AND DT_INICIAL_VIGENCIA = @PDT_INICIAL_VIGENCIA AND DT_FINAL_VIGENCIA = @PDT_FINAL_VIGENCIA");

                    // Each parameter name appears in both the SET list and the WHERE clause, so
                    // one set of values serves both.
                    oComando.AddParametro("@PCOD_EMP", COD_EMP_UP);
                    oComando.AddParametro("@PDESCRICAO", DESCRICAO, 30);
                    oComando.AddParametro("@PCNPJ_BASE", CNPJ_BASE, 8);
                    oComando.AddParametro("@PDT_INICIAL_VIGENCIA", DT_INICIAL_VIGENCIA, 10);
                    oComando.AddParametro("@PDT_FINAL_VIGENCIA", DT_FINAL_VIGENCIA, 10);
                    oComando.AddParametro("@PPERC_ACRESCIMO", PERC_ACRESCIMO);

                    oComando.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with a null ID_PDA, like the other table-level methods in
                // this class.
                JobLog LOG = new JobLog();
                LOG.ID_JOB = ID_JOB;
                LOG.TEXTO_LOG = "Update : ERRO ao Atualizar Contratos Comerciais : " + ex.Message.ToString();
                LOG.TEMPO_DURACAO = "0";
                LOG.ID_PDA = null;
                LOG.TIPO = "E";
                LOG.Inserir();
            }
        }

    }

}
