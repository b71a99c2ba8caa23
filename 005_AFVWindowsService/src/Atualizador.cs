using System;
using System.Diagnostics;
using BrireZa.Sistema;
using CAD_MSSQL;

namespace AFVWindowsService
{
    /// <summary>
    /// Atualização do banco na partida do serviço: aplica os scripts de controle de versão (TSERV_CTRL,
    /// Versao.ExecControleVersao) até a versão deste executável e confere se banco e executável concordam.
    /// </summary>
    public class Atualizador
    {
        private readonly string versaoExe = FileVersionInfo.GetVersionInfo(typeof(Atualizador).Assembly.Location).ProductVersion;

        /// <summary>Aplica os scripts quando o banco está atrás do executável.</summary>
        public void ProcessaAtualizacao()
        {
            string banco = null;
            try { banco = VersaoBanco(""); }
            catch (Exception) { } // TSERV_CTRL ainda não existe: ExecControleVersao a cria.
            if (string.CompareOrdinal(banco, versaoExe) < 0)
                new Versao().ExecControleVersao(versaoExe);
        }

        /// <summary>
        /// Falso, com o motivo em msg, quando o banco não tem os scripts desta versão ou já foi levado
        /// por um executável mais novo a uma versão obrigatória.
        /// </summary>
        public bool CheckVersionAndScripts(ref string msg)
        {
            try
            {
                string banco = VersaoBanco("");
                string obrigatoria = VersaoBanco(" WHERE VERSAO_SERV > @PVERSAO AND OBRIGA_VERSAO = 'S'");
                if (banco == null)
                    msg = "Scripts da versão " + versaoExe + " não aplicados no banco de dados (TSERV_CTRL vazia).";
                else if (string.CompareOrdinal(banco, versaoExe) < 0)
                    msg = "Scripts da versão " + versaoExe + " não aplicados no banco de dados (TSERV_CTRL na versão " + banco + ").";
                else if (obrigatoria != null)
                    msg = "Banco de dados na versão " + obrigatoria + ", que exige executável dessa versão; executável na versão " + versaoExe + ".";
                else
                    return true;
            }
            catch (Exception ex)
            {
                msg = "Erro ao verificar a versão do banco de dados. Msg Orig.: " + ex.Message;
            }
            return false;
        }

        private string VersaoBanco(string filtro)
        {
            using (Conexao cnx = new Conexao())
            {
                Comando cmd = new Comando(cnx, "SELECT MAX(VERSAO_SERV) FROM TSERV_CTRL" + filtro);
                if (filtro != "") cmd.AddParametro("@PVERSAO", versaoExe, 20);
                object versao = cmd.ExecutaExecuteScalar();
                return versao == null || versao is DBNull ? null : (string)versao;
            }
        }
    }
}
