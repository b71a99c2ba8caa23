/*
 * Keeps CE_MARCAS in step with the database named by bd. CadastraMarca inserts through
 * PRC_ALIMENTA_TABS_FRANQUIA with a filter that skips known keys, and AtualizaMarca updates
 * through PRC_ATUALIZA_TABS_FRANQUIA with COD_MARCAS as the join column. Each call runs on its own
 * connection.
 */
using CAD_MSSQL;

namespace Integrador_Franquias.Cadastros
{
    class IntegracaoMarca
    {
        public void CadastraMarca(string bd)
        {
            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ALIMENTA_TABS_FRANQUIA");
                Cmd.AddParametro("@TABELA", "CE_MARCAS");
                // The filter names the source rows MARC, the same alias passed as @APELIDO_TAB.
                // Rows whose COD_EMP and COD_MARCAS pair already sits in CE_MARCAS are excluded.
                Cmd.AddParametro("@WHERE", "NOT EXISTS (SELECT 1 FROM CE_MARCAS WHERE MARC.COD_EMP = COD_EMP AND MARC.COD_MARCAS = COD_MARCAS)", 5000, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "MARC", 10, false);
                Cmd.ExecutaStoredProc();
            }
        }

        public void AtualizaMarca(string bd)
        {
            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ATUALIZA_TABS_FRANQUIA");
                Cmd.AddParametro("@TABELA", "CE_MARCAS");
                Cmd.AddParametro("@WHERE", "", 100, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "", 10, false);
                Cmd.AddParametro("@COLUNAS_NAO_USADAS", "", 100, false);
                Cmd.AddParametro("@CAMPO_JOIN", "COD_MARCAS", 100, false);
                Cmd.ExecutaStoredProc();
            }
        }
    }
}
