/*
 * Moves CE_GRUPOS rows from the database named by bd into the local one. CadastraGrupo passes
 * PRC_ALIMENTA_TABS_FRANQUIA a filter that drops keys already present, and AtualizaGrupo passes
 * PRC_ATUALIZA_TABS_FRANQUIA the join column COD_GRUPO. Neither method shares state, and each runs
 * on a fresh Conexao.
 */
using CAD_MSSQL;

namespace Integrador_Franquias.Cadastros
{
    class IntegracaoGrupo
    {
        public void CadastraGrupo(string bd)
        {
            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ALIMENTA_TABS_FRANQUIA");
                Cmd.AddParametro("@TABELA", "CE_GRUPOS");
                // GRP is the alias sent as @APELIDO_TAB, so both must be renamed together. Rows
                // whose COD_EMP and COD_GRUPO pair already exists in CE_GRUPOS are left out.
                Cmd.AddParametro("@WHERE", "NOT EXISTS (SELECT 1 FROM CE_GRUPOS WHERE GRP.COD_EMP = COD_EMP AND GRP.COD_GRUPO = COD_GRUPO)", 5000, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "GRP", 10, false);
                Cmd.ExecutaStoredProc();
            }
        }

        public void AtualizaGrupo(string bd)
        {
            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ATUALIZA_TABS_FRANQUIA");
                Cmd.AddParametro("@TABELA", "CE_GRUPOS");
                Cmd.AddParametro("@WHERE", "", 100, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "", 10, false);
                Cmd.AddParametro("@COLUNAS_NAO_USADAS", "", 100, false);
                Cmd.AddParametro("@CAMPO_JOIN", "COD_GRUPO", 100, false);
                Cmd.ExecutaStoredProc();
            }
        }
    }
}
