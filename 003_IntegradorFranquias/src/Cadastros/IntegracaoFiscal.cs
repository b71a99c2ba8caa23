/*
 * Loads and refreshes CE_FISCAL from the database named by bd. CadastraFiscal inserts through
 * PRC_ALIMENTA_TABS_FRANQUIA, filtered so existing keys are not sent again, and AtualizaFiscal
 * updates through PRC_ATUALIZA_TABS_FRANQUIA, pairing rows on COD_FISCAL. Both methods are
 * independent and each disposes its connection when its block ends.
 */
using CAD_MSSQL;

namespace Integrador_Franquias.Cadastros
{
    class IntegracaoFiscal
    {
        public void CadastraFiscal(string bd)
        {
            using (Conexao Cn = new Conexao())
            {

                Comando Cmd = new Comando(Cn, "PRC_ALIMENTA_TABS_FRANQUIA"); 
                Cmd.AddParametro("@TABELA", "CE_FISCAL");
                // The filter refers to the source rows as FISC, matching @APELIDO_TAB. It keeps
                // only rows whose COD_EMP and COD_FISCAL pair is not yet in CE_FISCAL.
                Cmd.AddParametro("@WHERE", "NOT EXISTS (SELECT 1 FROM CE_FISCAL WHERE FISC.COD_EMP = COD_EMP AND FISC.COD_FISCAL = COD_FISCAL)", 5000, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "FISC", 10, false);
                Cmd.ExecutaStoredProc();
            }
        }

        public void AtualizaFiscal(string bd)
        {
            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ATUALIZA_TABS_FRANQUIA");
                Cmd.AddParametro("@TABELA", "CE_FISCAL");
                Cmd.AddParametro("@WHERE", "", 100, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "", 10, false);
                Cmd.AddParametro("@COLUNAS_NAO_USADAS", "", 100, false);
                Cmd.AddParametro("@CAMPO_JOIN", "COD_FISCAL", 100, false);
                Cmd.ExecutaStoredProc();
            }
        }
    }
}
