/*
 * Integrates CE_PRODUTOS and then runs follow-up procedures. The insert path adds only products
 * marked FRANQUIA_ENVIA = 'S' and then runs PRC_ALIMENTA_ESTOQUE_FRANQUIA and
 * PRC_ALIMENTA_TRIBUTACAO_FRANQUIA. The update path refreshes products and then runs
 * PRC_DESATIVA_PRODS_FRANQUIA. Every step opens its own Conexao, in a fixed order.
 */
using CAD_MSSQL;

namespace Integrador_Franquias.Cadastros
{
    class IntegracaoProduto
    {
        public void CadastraProduto(string bd)
        {
            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ALIMENTA_TABS_FRANQUIA");
                Cmd.AddParametro("@TABELA", "CE_PRODUTOS");
                // Unlike the other catalogue filters, this one matches on COD_PROD alone, without
                // COD_EMP, and adds the FRANQUIA_ENVIA = 'S' condition on the source row.
                Cmd.AddParametro("@WHERE", "NOT EXISTS (SELECT 1 FROM CE_PRODUTOS WHERE COD_PROD = prod.COD_PROD) AND FRANQUIA_ENVIA = 'S'", 5000, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "prod", 10, false);
                Cmd.ExecutaStoredProc();
            }
            // The two parameterless procedures run only after the product insert returns. No
            // transaction spans the three steps, and an exception from any of them stops the ones
            // after it.
            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ALIMENTA_ESTOQUE_FRANQUIA");
                Cmd.ExecutaStoredProc();
            }
            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ALIMENTA_TRIBUTACAO_FRANQUIA");
                Cmd.ExecutaStoredProc();
            }
        }

        public void AtualizaProduto(string bd)
        {
            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ATUALIZA_TABS_FRANQUIA");
                Cmd.AddParametro("@TABELA", "CE_PRODUTOS");
                Cmd.AddParametro("@WHERE", "FRANQUIA_ENVIA = 'S'", 100, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "", 10, false);
                // ESTOQUE and EST_FISCAL are handed over as @COLUNAS_NAO_USADAS, and the same
                // FRANQUIA_ENVIA = 'S' condition used on insert goes in @WHERE.
                Cmd.AddParametro("@COLUNAS_NAO_USADAS", "ESTOQUE, EST_FISCAL", 100, false);
                Cmd.AddParametro("@CAMPO_JOIN", "COD_PROD", 100, false);
                Cmd.ExecutaStoredProc();
            }

            using (Conexao Cn = new Conexao())
            {
                // Runs on a new connection with the same bd, and only if the update above did not
                // throw.
                Comando Cmd = new Comando(Cn, "PRC_DESATIVA_PRODS_FRANQUIA");
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.ExecutaStoredProc();
            }
        }
    }
}
