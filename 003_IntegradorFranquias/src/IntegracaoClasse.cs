/*
 * Inserts and updates CE_CLASSES from the database named by bd. CadastraClasse calls
 * PRC_ALIMENTA_TABS_FRANQUIA with a filter excluding existing keys, and AtualizaClasse calls
 * PRC_ATUALIZA_TABS_FRANQUIA joined on COD_CLASSES. Each method disposes its own connection, and
 * CadastrosFRQ.IntegraClasse selects between them.
 */
using CAD_MSSQL;

namespace Integrador_Franquias
{
    class IntegracaoClasse
    {
        public void CadastraClasse(string bd)
        {
            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ALIMENTA_TABS_FRANQUIA");
                Cmd.AddParametro("@TABELA", "CE_CLASSES");
                // Here the local column is written first and the CL-prefixed source column second.
                // CL must match @APELIDO_TAB, and rows whose COD_EMP and COD_CLASSES pair already
                // exists are skipped.
                Cmd.AddParametro("@WHERE", "NOT EXISTS (SELECT 1 FROM CE_CLASSES WHERE COD_EMP = CL.COD_EMP AND COD_CLASSES = CL.COD_CLASSES)", 5000, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "CL", 10, false);
                Cmd.ExecutaStoredProc();
            }
        }

        public void AtualizaClasse(string bd)
        {
            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ATUALIZA_TABS_FRANQUIA");
                Cmd.AddParametro("@TABELA", "CE_CLASSES");
                Cmd.AddParametro("@WHERE", "", 100, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "", 10, false);
                Cmd.AddParametro("@COLUNAS_NAO_USADAS", "", 100, false);
                Cmd.AddParametro("@CAMPO_JOIN", "COD_CLASSES", 100, false);
                Cmd.ExecutaStoredProc();
            }
        }
    }
}
