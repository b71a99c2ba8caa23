using System;
using System.Data;
using System.Data.SqlClient;
using CSB;
namespace CAD_MSSQL
{
    /// <summary>
    /// Each static method opens and disposes its own Conexao, so none of these lookups take part in
    /// a transaction begun on another instance.
    /// </summary>
    public class ConsultaDB
    {
        #region Definições da Consulta

        #region "Métodos de Consulta ao Banco de Dados"
        /// <summary>
        /// Metodo que retorna o proximo codigo disponível para uma tabela
        /// </summary>
        /// <param name="pNomeTabela">Nome da Tabela – Exemplo: GERENCIAL_EST_AGEN</param>
        /// <param name="pNomeColuna">Nome do Campo – Exemplo: COD_AGENTE</param>
        /// <returns>Retorna o proximo codigo disponível</returns>
        public static int MaxCodTabela(string pNomeTabela, string pNomeColuna)
        {
            int codigo = 0;
            using (Conexao cnx = new Conexao())
            {

                IDataReader dr;

                // Cria um objeto de comando e executa uma consulta Read Only;
                Comando cmd = new Comando(cnx, "SELECT ISNULL(MAX(" + NomeObjeto(pNomeColuna) + "),0) + 1 FROM " + NomeObjeto(pNomeTabela));
                dr = (IDataReader)cmd.ExecutaQuery(CSB.ReturnType.IDataReader);

                // The aggregate always yields one row, so the else branch only guards against an
                // unexpected empty result.
                if (dr.Read())
                    codigo = Int32.Parse(dr[0].ToString());
                else
                    codigo = 1;
                // The reader is closed only on the normal path; if Read or Parse throws, disposing
                // cnx still closes the underlying connection.
                dr.Close();

            }
            return codigo;
        }

        /// <summary>
        /// Metodo que retorna o valor de um campo conforme seu Código de Integração
        /// </summary>
        /// <param name="pNomeTabela">Tabela onde será Pesquisado – Exemplo: GERENCIAL_EST_AGEN</param>
        /// <param name="pNomeColunaUP">Coluna que retornará o valor do Parâmetro – Exemplo: COD_AGENTE</param>
        /// <param name="pNomeColunaIntegracao">Coluna que terá o valor Comparado – Exemplo: COD_AGENTE_INTEGRACAO </param>
        /// <param name="pValorColunaIntegracao">Valor da Coluna que será Comparada – Exemplo: “Cod001”</param>
        /// <returns>Retorna o Valor Solicitado (COD_AGENTE)</returns>
        public static string RetornaCodUP(string pNomeTabela, string pNomeColunaUP, string pNomeColunaIntegracao, string pValorColunaIntegracao)
        {
            // Returns the string "0" when no row matches, so callers cannot tell "not found" from
            // a stored value of 0; a NULL column gives an empty string.
            string codigoUP = null;
            using (Conexao cnx = new Conexao())
            {

                IDataReader dr;

                // Cria um objeto de comando e executa uma consulta Read Only;
                Comando cmd = new Comando(
                    cnx,
                    "SELECT " + NomeObjeto(pNomeColunaUP) +
                    " FROM " + NomeObjeto(pNomeTabela) +
                    " WHERE " + NomeObjeto(pNomeColunaIntegracao) +
                    " = '" + EscapaValor(pValorColunaIntegracao) + "'");
                dr = (IDataReader)cmd.ExecutaQuery(CSB.ReturnType.IDataReader);

                // Only the first row is read; with duplicate integration codes the row chosen
                // depends on the server's plan.
                if (dr.Read())
                    codigoUP = dr[0].ToString();
                else
                    codigoUP = "0"; // Cod não encontradO
                dr.Close();

            }
            return codigoUP;
        }

        /// <summary>
        /// Metodo que retorna o valor de um campo conforme seu Código de Integração
        /// </summary>
        /// <param name="COD_EMP">Codigo da Empresa para filtro</param>
        /// <param name="pNomeTabela">Tabela onde será Pesquisado – Exemplo: GERENCIAL_EST_AGEN</param>
        /// <param name="pNomeColunaUP">Coluna que retornará o valor do Parâmetro – Exemplo: COD_AGENTE</param>
        /// <param name="pNomeColunaIntegracao">Coluna que terá o valor Comparado – Exemplo: COD_AGENTE_INTEGRACAO </param>
        /// <param name="pValorColunaIntegracao">Valor da Coluna que será Comparada – Exemplo: “Cod001”</param>
        /// <returns>Retorna o Valor Solicitado (COD_AGENTE)</returns>
        public static string RetornaCodUP(string COD_EMP, string pNomeTabela, string pNomeColunaUP, string pNomeColunaIntegracao, string pValorColunaIntegracao)
        {
            string codigoUP = null;
            using (Conexao cnx = new Conexao())
            {

                IDataReader dr;

                // Cria um objeto de comando e executa uma consulta Read Only;
                Comando cmd = new Comando(
                    cnx,
                    "SELECT " + NomeObjeto(pNomeColunaUP) +
                    " FROM " + NomeObjeto(pNomeTabela) +
                    " WHERE COD_EMP = '" + EscapaValor(COD_EMP) + "'" +
                    " AND " + NomeObjeto(pNomeColunaIntegracao) +
                    " = '" + EscapaValor(pValorColunaIntegracao) + "'");
                dr = (IDataReader)cmd.ExecutaQuery(CSB.ReturnType.IDataReader);

                if (dr.Read())
                    codigoUP = dr[0].ToString();
                else
                    codigoUP = "0"; // Cod não encontradO
                dr.Close();

            }
            return codigoUP;
        }

        /// <summary>
        /// Metodo que verifica se existe um campo em uma tabela conforme o código de Integração
        /// </summary>
        /// <param name="pNomeTabela">Tabela onde será Pesquisado – Exemplo: GERENCIAL_EST_AGEN</param>
        /// <param name="pNomeColunaUP">Coluna que retornará o valor do Parâmetro – Exemplo: COD_AGENTE</param>
        /// <param name="pNomeColunaIntegracao">Coluna que terá o valor Comparado – Exemplo: COD_AGENTE_INTEGRACAO </param>
        /// <param name="pValorColunaIntegracao">Valor da Coluna que será Comparada – Exemplo: “Cod001”</param>
        /// <returns>Verdadeiro ou Falso (Existe a linha com o registro solicitado?)</returns>
        public static bool ConsRegExistente(string pNomeTabela, string pNomeColunaUP, string pNomeColunaIntegracao, string pValorColunaIntegracao)
        {
            // Existence is decided by any row matching, even if pNomeColunaUP is NULL in that row;
            // the selected column only has to exist.
            bool retorno = false;
            using (Conexao cnx = new Conexao())
            {

                IDataReader dr;

                // Cria um objeto de comando e executa uma consulta Read Only;
                Comando cmd = new Comando(cnx,
                    "SELECT " + NomeObjeto(pNomeColunaUP) +
                    " FROM " + NomeObjeto(pNomeTabela) +
                    " WHERE " + NomeObjeto(pNomeColunaIntegracao) +
                    " = '" + EscapaValor(pValorColunaIntegracao) + "'");
                dr = (IDataReader)cmd.ExecutaQuery(CSB.ReturnType.IDataReader);

                if (dr.Read())
                    retorno = true;
                else
                    retorno = false;
                dr.Close();

            }
            return retorno;
        }

        /// <summary>
        /// Metodo que verifica se existe um campo em uma tabela conforme o código de Integração
        /// </summary>
        /// <param name="COD_EMP">Codigo da Empresa para filtro</param>
        /// <param name="pNomeTabela">Tabela onde será Pesquisado – Exemplo: GERENCIAL_EST_AGEN</param>
        /// <param name="pNomeColunaUP">Coluna que retornará o valor do Parâmetro – Exemplo: COD_AGENTE</param>
        /// <param name="pNomeColunaIntegracao">Coluna que terá o valor Comparado – Exemplo: COD_AGENTE_INTEGRACAO </param>
        /// <param name="pValorColunaIntegracao">Valor da Coluna que será Comparada – Exemplo: “Cod001”</param>
        /// <returns>Verdadeiro ou Falso (Existe a linha com o registro solicitado?)</returns>
        public static bool ConsRegExistente(string COD_EMP, string pNomeTabela, string pNomeColunaUP, string pNomeColunaIntegracao, string pValorColunaIntegracao)
        {
            bool retorno = false;
            using (Conexao cnx = new Conexao())
            {

                IDataReader dr;

                // Cria um objeto de comando e executa uma consulta Read Only;
                Comando cmd = new Comando(cnx,
                    "SELECT " + NomeObjeto(pNomeColunaUP) +
                    " FROM " + NomeObjeto(pNomeTabela) +
                    " WHERE COD_EMP = '" + EscapaValor(COD_EMP) + "'" +
                    " AND " + NomeObjeto(pNomeColunaIntegracao) +
                    " = '" + EscapaValor(pValorColunaIntegracao) + "'");
                dr = (IDataReader)cmd.ExecutaQuery(CSB.ReturnType.IDataReader);

                if (dr.Read())
                    retorno = true;
                else
                    retorno = false;
                dr.Close();

            }
            return retorno;
        }

        public static string ConsValorCampoTabela(string COLUNAS_PESQUISA, string COLUNAS_VALORES, string NOME_TABELA, string COLUNA_RETORNO, string RETORNO_CASO_NULL)
        {
            string retorno;
            try
            {
                IDataReader dr;
                using (Conexao cnx = new Conexao())
                {
                    // Columns and values pair up by position after splitting on commas, so a value
                    // containing a comma shifts the pairing; extra columns beyond the values raise
                    // IndexOutOfRange, which the catch turns into RETORNO_CASO_NULL.
                    string[] cols = COLUNAS_PESQUISA.Split(',');
                    string[] values = COLUNAS_VALORES.Split(',');
                    // The fallback is inserted as a string literal, so a numeric column is
                    // converted to text by ISNULL only if SQL Server can reconcile the types.
                    string str = "SELECT ISNULL(" + NomeObjeto(COLUNA_RETORNO) + ",'" + EscapaValor(RETORNO_CASO_NULL) + "') FROM "
                        + NomeObjeto(NOME_TABELA) + " WHERE";
                    int i = 0;
                    foreach (String col in cols)
                    {
                        if (i == 0)
                            str = str + " " + NomeObjeto(col) + " = '" + EscapaValor(values[i]) + "'";
                        else
                            str = str + " AND " + NomeObjeto(col) + " = '" + EscapaValor(values[i]) + "'";
                        i++;
                    }
                    // Cria um objeto de comando e executa uma consulta Read Only;
                    Comando cmd = new Comando(cnx, str);
                    dr = (IDataReader)cmd.ExecutaQuery(CSB.ReturnType.IDataReader);

                    if (dr.Read())
                        retorno = dr[0].ToString();
                    else
                        retorno = RETORNO_CASO_NULL;
                }
            }
            catch
            {
                retorno = RETORNO_CASO_NULL;
            }

            return retorno;
        }
        /// <summary>
        /// Metodo que retorna a data e hora do SQL Server
        /// </summary>
        /// <returns>Data e hora do servidor</returns>
        public static DateTime ConsGetDateSQLServer()
        {
            DateTime dataServidor;
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx,
                        "SELECT GETDATE() AS DATA");
                    IDataReader reader = (IDataReader)cmd.ExecutaQuery(CSB.ReturnType.IDataReader);
                    // The server value passes through ToString and DateTime.Parse, both using the
                    // current culture, so the round trip depends on that culture matching.
                    if (reader.Read())
                        dataServidor = DateTime.Parse(reader[0].ToString());
                    else
                        dataServidor = DateTime.Now;
                }
            }
            catch (Exception)
            {
                // On any failure the local machine clock is used, which may differ from the
                // server's.
                dataServidor = DateTime.Now;
            }
            return dataServidor;
        }

        /// <summary>
        /// Duplica as aspas simples de um valor literal a ser comparado na instrução SQL;
        /// </summary>
        private static string EscapaValor(string valor)
        {
            // Doubling single quotes keeps the value inside one '...' literal; null passes through
            // and concatenates as an empty string.
            return valor == null ? null : valor.Replace("'", "''");
        }

        /// <summary>
        /// Delimita com colchetes cada parte do nome de uma tabela ou coluna (ex.: dbo.TABELA) a ser usado na instrução SQL;
        /// </summary>
        private static string NomeObjeto(string nome)
        {
            // A null name throws here. "dbo.[A.B]" is split at every dot, including inside
            // brackets, giving [dbo].[[A].[B]]].
            string[] partes = nome.Split('.');
            for (int i = 0; i < partes.Length; i++)
            {
                string parte = partes[i].Trim();
                // Already bracketed parts are unwrapped first so "[TAB]" does not become
                // "[[TAB]]]"; "]]" is reverted before escaping so it is not doubled twice.
                if (parte.Length > 1 && parte.StartsWith("[") && parte.EndsWith("]"))
                    parte = parte.Substring(1, parte.Length - 2).Replace("]]", "]");
                partes[i] = "[" + parte.Replace("]", "]]") + "]";
            }
            return string.Join(".", partes);
        }
        #endregion

        #endregion
    }
}
