/*
 * Inserts and updates CE_LOCAL from the database named by bd through the shared franchise
 * procedures. The insert uses a filter against keys already present, and the update pairs rows on
 * COD_LOCAL. Each method opens its own Conexao and releases it at the end of its using block.
 */
using CAD_MSSQL;

namespace Integrador_Franquias.Cadastros
{
    class IntegracaoLocal
    {
        public void CadastraLocal(string bd)
        {
            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ALIMENTA_TABS_FRANQUIA");
                Cmd.AddParametro("@TABELA", "CE_LOCAL");
                // LOC must match @APELIDO_TAB, since the filter qualifies columns with it. A row
                // passes only if CE_LOCAL lacks its COD_EMP and COD_LOCAL pair.
                Cmd.AddParametro("@WHERE", "NOT EXISTS (SELECT 1 FROM CE_LOCAL WHERE LOC.COD_EMP = COD_EMP AND LOC.COD_LOCAL = COD_LOCAL)", 5000, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "LOC", 10, false);
                Cmd.ExecutaStoredProc();
            }
        }

        public void AtualizaLocal(string bd)
        {
            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ATUALIZA_TABS_FRANQUIA");
                Cmd.AddParametro("@TABELA", "CE_LOCAL");
                Cmd.AddParametro("@WHERE", "", 100, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "", 10, false);
                Cmd.AddParametro("@COLUNAS_NAO_USADAS", "", 100, false);
                Cmd.AddParametro("@CAMPO_JOIN", "COD_LOCAL", 100, false);
                Cmd.ExecutaStoredProc();
            }
        }
    }
}
