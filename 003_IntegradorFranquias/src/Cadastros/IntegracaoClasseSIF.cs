/*
 * Copies CE_CLASSE_SIF rows into the local database through stored procedures. CadastraClasse
 * calls PRC_ALIMENTA_TABS_FRANQUIA with a filter that leaves out keys already present, and
 * AtualizaClasse calls PRC_ATUALIZA_TABS_FRANQUIA joined on COD_CLASSE_SIF. Each method opens and
 * disposes its own Conexao, and bd travels as @BANCO.
 */
using CAD_MSSQL;

namespace Integrador_Franquias.Cadastros
{
    class IntegracaoClasseSIF
    {
        public void CadastraClasse(string bd)
        {
            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ALIMENTA_TABS_FRANQUIA");
                Cmd.AddParametro("@TABELA", "CE_CLASSE_SIF");
                // The filter prefixes source columns with CL_SIF, so it must change together with
                // @APELIDO_TAB. A row passes only when its COD_EMP and COD_CLASSE_SIF pair is
                // absent from CE_CLASSE_SIF, so a rerun adds nothing for keys it already added.
                Cmd.AddParametro("@WHERE", "NOT EXISTS (SELECT 1 FROM CE_CLASSE_SIF WHERE CL_SIF.COD_EMP = COD_EMP AND CL_SIF.COD_CLASSE_SIF = COD_CLASSE_SIF)", 5000, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "CL_SIF", 10, false);
                Cmd.ExecutaStoredProc();
            }
        }

        public void AtualizaClasse(string bd)
        {
            using (Conexao Cn = new Conexao())
            {
                Comando Cmd = new Comando(Cn, "PRC_ATUALIZA_TABS_FRANQUIA");
                Cmd.AddParametro("@TABELA", "CE_CLASSE_SIF");
                Cmd.AddParametro("@WHERE", "", 100, false);
                Cmd.AddParametro("@BANCO", bd, 100, false);
                Cmd.AddParametro("@APELIDO_TAB", "CL_SIF", 10, false);
                Cmd.AddParametro("@COLUNAS_NAO_USADAS", "", 100, false);
                Cmd.AddParametro("@CAMPO_JOIN", "COD_CLASSE_SIF", 100, false);
                Cmd.ExecutaStoredProc();
            }
        }
    }
}
