/*
 * Feeds CE_EMBALAGEM the same way as the other catalogue helpers. The insert step sends
 * PRC_ALIMENTA_TABS_FRANQUIA a filter that skips keys already present locally, and the update step
 * sends PRC_ATUALIZA_TABS_FRANQUIA the join column COD_EMB. Every call gets its own Conexao, and
 * the caller's bd value goes out as @BANCO.
 */
using CAD_MSSQL;

namespace Integrador_Franquias.Cadastros
{
    class IntegracaoEmbalagem
    {
        public void CadastraEmbalagem(string bd)
        {
            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ALIMENTA_TABS_FRANQUIA");
                Cmd.AddParametro("@TABELA", "CE_EMBALAGEM");
                // EMB in this filter is the alias passed as @APELIDO_TAB below. A row is skipped
                // when CE_EMBALAGEM already holds its COD_EMB and COD_EMP pair.
                Cmd.AddParametro("@WHERE", "NOT EXISTS (SELECT 1 FROM CE_EMBALAGEM WHERE EMB.COD_EMB = COD_EMB AND EMB.COD_EMP = COD_EMP)", 5000, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "EMB", 10, false);
                Cmd.ExecutaStoredProc();
            }
        }

        public void AtualizaEmbalagem(string bd)
        {
            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ATUALIZA_TABS_FRANQUIA");
                Cmd.AddParametro("@TABELA", "CE_EMBALAGEM");
                Cmd.AddParametro("@WHERE", "", 100, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "", 10, false);
                Cmd.AddParametro("@COLUNAS_NAO_USADAS", "", 100, false);
                Cmd.AddParametro("@CAMPO_JOIN", "COD_EMB", 100, false);
                Cmd.ExecutaStoredProc();
            }
        }
    }
}
