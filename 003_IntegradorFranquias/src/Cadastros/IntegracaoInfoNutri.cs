/*
 * Brings nutrition rows for products into CE_PRODUTOS_NUTR. The insert path builds a two-part
 * filter and calls PRC_ALIMENTA_TABS_FRANQUIA. The update path calls PRC_ATUALIZA_TABS_FRANQUIA
 * joined on COD_PROD. bd names the source database in both calls.
 */
using CAD_MSSQL;

namespace Integrador_Franquias.Cadastros
{
    class IntegracaoInfoNutri
    {
        public void CadastraInfoNutri(string bd)
        {
            // The first part skips rows whose COD_EMP, COD_PROD and ID_NUTR triple is already
            // stored. The second keeps only rows whose product already exists in CE_PRODUTOS, so
            // nutrition rows for products not yet integrated are left out until a later run.
            string where = "";
            where = "NOT EXISTS (SELECT 1 FROM CE_PRODUTOS_NUTR WHERE NUTR.COD_EMP = COD_EMP AND NUTR.COD_PROD = COD_PROD AND NUTR.ID_NUTR = ID_NUTR)";
            where += " AND EXISTS (SELECT 1 FROM CE_PRODUTOS WHERE NUTR.COD_EMP = COD_EMP AND NUTR.COD_PROD = COD_PROD)";

            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ALIMENTA_TABS_FRANQUIA");
                Cmd.AddParametro("@TABELA", "CE_PRODUTOS_NUTR");
                Cmd.AddParametro("@WHERE", where, 5000, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "NUTR", 10, false);
                Cmd.ExecutaStoredProc();
            }
        }

        public void AtualizaInfoNutri(string bd)
        {
            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ATUALIZA_TABS_FRANQUIA");
                Cmd.AddParametro("@TABELA", "CE_PRODUTOS_NUTR");
                Cmd.AddParametro("@WHERE", "", 100, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "", 10, false);
                Cmd.AddParametro("@COLUNAS_NAO_USADAS", "", 100, false);
                Cmd.AddParametro("@CAMPO_JOIN", "COD_PROD", 100, false);
                Cmd.ExecutaStoredProc();
            }
        }
    }
}
