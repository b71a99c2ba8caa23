/*
 * Brings CE_TIPOS rows in from the database named by bd. CadastraTipo inserts with a filter that
 * ignores keys already stored, and AtualizaTipo updates with COD_TIPO as the join column. The two
 * methods share nothing, and each opens and disposes its own Conexao.
 */
using CAD_MSSQL;

namespace Integrador_Franquias.Cadastros
{
    class IntegracaoTipo
    {
        public void CadastraTipo(string bd)
        {
            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ALIMENTA_TABS_FRANQUIA");
                Cmd.AddParametro("@TABELA", "CE_TIPOS");
                // TP is both the alias sent as @APELIDO_TAB and the prefix in this filter.
                // Existing COD_EMP and COD_TIPO pairs in CE_TIPOS block the row.
                Cmd.AddParametro("@WHERE", "NOT EXISTS (SELECT 1 FROM CE_TIPOS WHERE TP.COD_EMP = COD_EMP AND TP.COD_TIPO = COD_TIPO)", 5000, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "TP", 10, false);
                Cmd.ExecutaStoredProc();
            }
        }

        public void AtualizaTipo(string bd)
        {
            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ATUALIZA_TABS_FRANQUIA");
                Cmd.AddParametro("@TABELA", "CE_TIPOS");
                Cmd.AddParametro("@WHERE", "", 100, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "", 10, false);
                Cmd.AddParametro("@COLUNAS_NAO_USADAS", "", 100, false);
                Cmd.AddParametro("@CAMPO_JOIN", "COD_TIPO", 100, false);
                Cmd.ExecutaStoredProc();
            }
        }
    }
}
