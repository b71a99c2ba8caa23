using System;
using System.Collections.Generic;
using System.Data;
using CAD_MSSQL;
using CSB;
using SAP.Middleware.Connector;

namespace BrireZa.Servico.PrcCargaParametros
{
    /// <summary>
    /// The extra parameters of a load process (AFVC_DATASETEXT_PARAM_ADIC_VLRS, by ID_DATASETEXT
    /// and COMANDOEXECUCAO), read once when built. PARAM_TIPO "I" is an import value of the RFC
    /// function, "T" one row (SIGN I, OPTION EQ, LOW value) of the range table of that name, and
    /// any other type is read by the program only. A name may repeat to give several values.
    /// AUTO_CLEAN "S" empties the value after a successful run.
    /// </summary>
    public class PrcCargaParams
    {
        private readonly string _COMANDOEXECUCAO;
        private readonly DataTable _PARAMS;

        public PrcCargaParams(int ID_JOB, int ID_DATASETEXT, string COMANDOEXECUCAO)
        {
            _COMANDOEXECUCAO = COMANDOEXECUCAO;
            using (Conexao conn = new Conexao())
            {
                Comando cmd = new Comando(conn, "SELECT PARAM_NAME, ISNULL(PARAM_VALUE, '') PARAM_VALUE, ISNULL(PARAM_TIPO, '') PARAM_TIPO FROM AFVC_DATASETEXT_PARAM_ADIC_VLRS WHERE ID_DATASETEXT = @PID_DATASETEXT AND COMANDOEXECUCAO = @PCOMANDOEXECUCAO ORDER BY PARAM_NAME");
                cmd.AddParametro("@PID_DATASETEXT", ID_DATASETEXT, false);
                cmd.AddParametro("@PCOMANDOEXECUCAO", COMANDOEXECUCAO, false, 100);
                DataSet ds = (DataSet)cmd.ExecutaQuery(ReturnType.DataSet);
                _PARAMS = ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
            }
        }

        /// <summary>
        /// Sets the function's imports and range tables; empty values are left out. Called before
        /// Invoke, after the reader's own fixed imports, so a parameter of the same name wins.
        /// </summary>
        public void AdicionaParamsRFC(int ID_JOB, IRfcFunction FUNCAO)
        {
            foreach (DataRow linha in _PARAMS.Rows)
            {
                string nome = linha["PARAM_NAME"].ToString().Trim(), valor = linha["PARAM_VALUE"].ToString().Trim();
                if (valor == "")
                    continue;
                if (linha["PARAM_TIPO"].ToString() == "I")
                    FUNCAO.SetValue(nome, valor);
                else if (linha["PARAM_TIPO"].ToString() == "T")
                {
                    IRfcTable range = FUNCAO.GetTable(nome);
                    range.Append();
                    range.SetValue("SIGN", "I");
                    range.SetValue("OPTION", "EQ");
                    range.SetValue("LOW", valor);
                }
            }
        }

        /// <summary>Logs, as a success entry of the job, the parameters the run used.</summary>
        public void GeraLogParamsExecutados(int ID_JOB, int ID_DATASETEXT)
        {
            if (_PARAMS.Rows.Count == 0)
                return;
            List<string> usados = new List<string>();
            foreach (DataRow linha in _PARAMS.Rows)
                usados.Add(linha["PARAM_NAME"].ToString().Trim() + "=" + linha["PARAM_VALUE"].ToString().Trim());

            JobLog log = new JobLog();
            log.ID_JOB = ID_JOB;
            log.TEXTO_LOG = "SUCESSO - Parâmetros executados no Comando " + _COMANDOEXECUCAO + " (" + ID_DATASETEXT.ToString() + "): " + string.Join("; ", usados.ToArray());
            log.TEMPO_DURACAO = "0";
            log.ID_PDA = null;
            log.TIPO = "S";
            log.Inserir();
        }

        /// <summary>
        /// Empties the AUTO_CLEAN values once the run has used them, so the next run goes back to
        /// the function's defaults. A failure is logged; the load itself already succeeded.
        /// </summary>
        public void ProcessaAutoClean(int ID_JOB, int ID_DATASETEXT)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando cmd = new Comando(conn, "UPDATE AFVC_DATASETEXT_PARAM_ADIC_VLRS SET PARAM_VALUE = NULL WHERE ID_DATASETEXT = @PID_DATASETEXT AND COMANDOEXECUCAO = @PCOMANDOEXECUCAO AND AUTO_CLEAN = 'S'");
                    cmd.AddParametro("@PID_DATASETEXT", ID_DATASETEXT, false);
                    cmd.AddParametro("@PCOMANDOEXECUCAO", _COMANDOEXECUCAO, false, 100);
                    cmd.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                JobLog log = new JobLog();
                log.ID_JOB = ID_JOB;
                log.TEXTO_LOG = "Erro: Falha ao limpar os parâmetros AUTO_CLEAN do Comando " + _COMANDOEXECUCAO + ". Msg. Orig.: " + ex.Message;
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = "";
                log.TIPO = "E";
                log.Inserir();
            }
        }

        /// <summary>The parameter's value ("" and an alert in the job log when it is not set).</summary>
        public string PrcCargaParamAdcValor(int ID_JOB, string PARAM_NAME)
        {
            List<string> valores = PrcCargaParamAdcTabela(ID_JOB, PARAM_NAME);
            if (valores.Count > 0)
                return valores[0];

            JobLog log = new JobLog();
            log.ID_JOB = ID_JOB;
            log.TEXTO_LOG = "Alerta: Parâmetro adicional " + PARAM_NAME + " não informado para o Comando " + _COMANDOEXECUCAO + ".";
            log.TEMPO_DURACAO = "0";
            log.ID_PDA = "";
            log.TIPO = "A";
            log.Inserir();
            return "";
        }

        /// <summary>Every value given under the name, in table order; empty when there is none.</summary>
        public List<string> PrcCargaParamAdcTabela(int ID_JOB, string PARAM_NAME)
        {
            List<string> valores = new List<string>();
            foreach (DataRow linha in _PARAMS.Rows)
                if (string.Equals(linha["PARAM_NAME"].ToString().Trim(), PARAM_NAME, StringComparison.OrdinalIgnoreCase))
                    valores.Add(linha["PARAM_VALUE"].ToString().Trim());
            return valores;
        }
    }
}
