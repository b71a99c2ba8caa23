/*
 * Integrates price lists (VD_LISTAPRECO) and their items (VD_LISTAPRECO_ITEM) from the database
 * named by bd, on one connection per method. The insert path loads list headers first and then
 * items, keeping only lists referenced by TDIVISAO.COD_LSTPRC_REPOSICAO. The update path refreshes
 * headers, empties the local item table and reloads items for every list header that now exists.
 * In both paths, items need a matching product in CE_PRODUTOS.
 */
using CAD_MSSQL;

namespace Integrador_Franquias
{
    class IntegracaoPreco
    {
        public void CadastraPreco(string bd)
        {
            using (Conexao Cn = new Conexao())
            {
                // Header filter: the list key must be new locally and must appear as a
                // COD_LSTPRC_REPOSICAO value in TDIVISAO.
                string where = "";
                where = "NOT EXISTS (SELECT 1 FROM VD_LISTAPRECO WHERE LISTPRC.COD_EMP = COD_EMP AND LISTPRC.COD_LSTPRC = COD_LSTPRC)";
                where += " AND COD_LSTPRC IN (SELECT DISTINCT COD_LSTPRC_REPOSICAO FROM TDIVISAO)";

                Comando Cmd = new Comando(Cn, "PRC_ALIMENTA_TABS_FRANQUIA");
                Cmd.AddParametro("@TABELA", "VD_LISTAPRECO");
                Cmd.AddParametro("@WHERE", where, 5000, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "LISTPRC", 10, false);
                Cmd.ExecutaStoredProc();

                where = "NOT EXISTS (SELECT 1 FROM VD_LISTAPRECO_ITEM WHERE LISTPRC.COD_EMP = COD_EMP AND LISTPRC.COD_LSTPRC = COD_LSTPRC)";
                where += " AND EXISTS (SELECT 1 FROM CE_PRODUTOS WHERE LISTPRC.COD_EMP = COD_EMP AND LISTPRC.COD_PROD = COD_PROD)";
                where += " AND COD_LSTPRC IN (SELECT DISTINCT COD_LSTPRC_REPOSICAO FROM TDIVISAO)";
                
                // This item filter compares only COD_EMP and COD_LSTPRC, so a list that already
                // has one item locally gets no further items from this call. It reuses the LISTPRC
                // alias and the same TDIVISAO restriction as the headers.
                Comando Cmd2 = new Comando(Cn, "PRC_ALIMENTA_TABS_FRANQUIA");
                Cmd2.AddParametro("@TABELA", "VD_LISTAPRECO_ITEM");
                Cmd2.AddParametro("@WHERE", where, 5000, false);
                Cmd2.AddParametro("@BANCO", bd, 100, false);
                Cmd2.AddParametro("@APELIDO_TAB", "LISTPRC", 10, false);
                Cmd2.ExecutaStoredProc();
            }
        }

        public void AtualizaPreco(string bd)
        {
            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ATUALIZA_TABS_FRANQUIA");
                Cmd.AddParametro("@TABELA", "VD_LISTAPRECO");
                Cmd.AddParametro("@WHERE", "", 100, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "", 10, false);
                Cmd.AddParametro("@COLUNAS_NAO_USADAS", "", 100, false);
                Cmd.AddParametro("@CAMPO_JOIN", "COD_LSTPRC", 100, false);
                Cmd.ExecutaStoredProc();

                // Empties the whole local item table before reloading. Without this step, the NOT
                // EXISTS below would skip every list that already has items, so changed items
                // would never be replaced.
                Comando Cmd2 = new Comando(Cn, "DELETE VD_LISTAPRECO_ITEM");
                Cmd2.ExecutaNonQuery();

                // Right after the delete, the NOT EXISTS part excludes nothing. Items are kept
                // only if both their product and their list header exist locally, with no TDIVISAO
                // restriction.
                string where = "";
                where = "NOT EXISTS (SELECT 1 FROM VD_LISTAPRECO_ITEM WHERE LISTPRC.COD_EMP = COD_EMP AND LISTPRC.COD_LSTPRC = COD_LSTPRC)";
                where += " AND EXISTS (SELECT 1 FROM CE_PRODUTOS WHERE LISTPRC.COD_EMP = COD_EMP AND LISTPRC.COD_PROD = COD_PROD)";
                where += " AND EXISTS (SELECT 1 FROM VD_LISTAPRECO WHERE LISTPRC.COD_EMP = COD_EMP AND LISTPRC.COD_LSTPRC = COD_LSTPRC)";

                Comando Cmd3 = new Comando(Cn, "PRC_ALIMENTA_TABS_FRANQUIA");
                Cmd3.AddParametro("@TABELA", "VD_LISTAPRECO_ITEM");
                Cmd3.AddParametro("@WHERE", where, 5000, false);
                Cmd3.AddParametro("@BANCO", bd, 100, false);
                Cmd3.AddParametro("@APELIDO_TAB", "LISTPRC", 10, false);
                Cmd3.ExecutaStoredProc();
            }
        }
    }
}
