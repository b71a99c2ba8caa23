/*
 * Copies and refreshes CE_UNIDADES from the database named by bd. CadastraUnidade uses
 * PRC_ALIMENTA_TABS_FRANQUIA with a filter against existing keys, and AtualizaUnidade uses
 * PRC_ATUALIZA_TABS_FRANQUIA keyed on COD_UNID. A new Conexao is created for each call and
 * disposed afterwards.
 */
using CAD_MSSQL;

namespace Integrador_Franquias.Cadastros
{
    class IntegracaoUnidade
    {
        public void CadastraUnidade(string bd)
        {
            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ALIMENTA_TABS_FRANQUIA");
                Cmd.AddParametro("@TABELA", "CE_UNIDADES");
                // UND, passed as @APELIDO_TAB, prefixes the source columns here. A row is dropped
                // when CE_UNIDADES already holds its COD_EMP and COD_UNID pair.
                Cmd.AddParametro("@WHERE", "NOT EXISTS (SELECT 1 FROM CE_UNIDADES WHERE UND.COD_EMP = COD_EMP AND UND.COD_UNID = COD_UNID)", 5000, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "UND", 10, false);
                Cmd.ExecutaStoredProc();
            }
        }

        public void AtualizaUnidade(string bd)
        {
            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ATUALIZA_TABS_FRANQUIA");
                Cmd.AddParametro("@TABELA", "CE_UNIDADES");
                Cmd.AddParametro("@WHERE", "", 100, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "", 10, false);
                Cmd.AddParametro("@COLUNAS_NAO_USADAS", "", 100, false);
                Cmd.AddParametro("@CAMPO_JOIN", "COD_UNID", 100, false);
                Cmd.ExecutaStoredProc();
            }
        }
    }
}
