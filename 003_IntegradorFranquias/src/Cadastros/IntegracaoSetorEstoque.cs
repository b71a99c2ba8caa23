/*
 * Handles CE_SETORESTOQUE through the two shared franchise procedures. The insert call filters out
 * sectors whose keys already exist, and the update call pairs rows on COD_SET. Both take the
 * source database name in bd and work on separate, disposed connections.
 */
using CAD_MSSQL;

namespace Integrador_Franquias.Cadastros
{
    class IntegracaoSetorEstoque
    {
        public void CadastraSetorEstoque(string bd)
        {
            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ALIMENTA_TABS_FRANQUIA");
                Cmd.AddParametro("@TABELA", "CE_SETORESTOQUE");
                // SET_EST is the alias given in @APELIDO_TAB and used in this filter. A row is
                // kept only if CE_SETORESTOQUE has no row with the same COD_EMP and COD_SET.
                Cmd.AddParametro("@WHERE", "NOT EXISTS (SELECT 1 FROM CE_SETORESTOQUE WHERE SET_EST.COD_EMP = COD_EMP AND SET_EST.COD_SET = COD_SET)", 5000, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "SET_EST", 10, false);
                Cmd.ExecutaStoredProc();
            }
        }

        public void AtualizaSetorEstoque(string bd)
        {
            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ATUALIZA_TABS_FRANQUIA");
                Cmd.AddParametro("@TABELA", "CE_SETORESTOQUE");
                Cmd.AddParametro("@WHERE", "", 100, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "", 10, false);
                Cmd.AddParametro("@COLUNAS_NAO_USADAS", "", 100, false);
                Cmd.AddParametro("@CAMPO_JOIN", "COD_SET", 100, false);
                Cmd.ExecutaStoredProc();
            }
        }
    }
}
