/*
 * Static helpers that sync the company's product categories with an e-commerce site, each opening
 * its own Conexao inside a using block. PreparaIncCategSite runs the category processing
 * procedure, RetCategoriasEC lists one level's categories that still lack a site id, and
 * AtualizaIDCategEC stores a site id. RetRelacCategEC and AtualizaIDCategPaiEC handle parent links
 * in the same way. The updates find rows in EC_CATEGORIA by company, division, level and level id.
 * Most failures are wrapped in a new Exception that keeps the original message;
 * AtualizaIDCategPaiEC instead writes to the job log and returns normally.
 */
using System;
using System.Data;
using CSB;
using CAD_MSSQL;

namespace BrireZa.Sistema
{
    public class Categorias
    {
        public static Boolean PreparaIncCategSite(int COD_EMP, int COD_DIV, ECommConfig config)
        {
            Boolean bFlagRet = false;

            try
            {
                // The procedure runs only when the site is not marked pre-existing ("S") and the
                // integration type is "2"; otherwise nothing runs and false is returned without an
                // error.
                if (config.PRE_EXISTENTE != "S" && config.TIPO_INTEGRACAO == "2")
                {
                    using (Conexao conexaoDB = new Conexao())
                    {

                        try
                        {
                            Comando ProcCateg = new Comando(conexaoDB, "PRC_ECTRAY_PROCESSA_CATEGORIAS");
                            ProcCateg.AddParametro("@PCOD_EMP", COD_EMP);
                            ProcCateg.AddParametro("@PCOD_DIV", COD_DIV);
                            ProcCateg.ExecutaStoredProc();

                            bFlagRet = true;
                        }
                        catch (Exception ex)
                        {
                            bFlagRet = false;
                            // This wrapped exception is caught by the outer catch and wrapped
                            // again, so the caller sees both prefixes before the original message.
                            throw new Exception("Erro ao processar categorias. Msg.Orig.: " + ex.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bFlagRet = false;
                throw new Exception("Erro ao executar processamento de categorias. Msg.Orig: " + ex.Message);
            }
            return bFlagRet;
        }

        public static DataSet RetCategoriasEC(int COD_EMP, int COD_DIV, int NIVEL)
        {
            DataSet dsRet = new DataSet();

            try
            {
                using (Conexao conexaoDB = new Conexao())
                {
                    // The procedure is given company, division and level, and the DataSet it
                    // returns replaces the empty one created above.
                    Comando consCateg = new Comando(conexaoDB, "PRC_ECTRAY_RETCATEGSEMID");
                    consCateg.AddParametro("@PCOD_EMP", COD_EMP);
                    consCateg.AddParametro("@PCOD_DIV", COD_DIV);
                    consCateg.AddParametro("@PNIVEL", NIVEL);
                    dsRet = (DataSet)consCateg.ExecutaStoredProc(ReturnType.RecordSet);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Erro na consulta de categorias sem ID_Categoria e-Commerce. Msg. Orig.: " + ex.Message);
            }

            return dsRet;
        }

        public static void AtualizaIDCategEC(int COD_EMP, int COD_DIV, int NIVEL, int ID_NIVEL, string ID_CATEG)
        {
            try
            {
                using (Conexao conexaoDB = new Conexao())
                {
                    // Sets the site's category id on the row matching company, division, level and
                    // level id; if no row matches, nothing changes and no error is raised.
                    Comando updCateg = new Comando(conexaoDB, "UPDATE EC_CATEGORIA SET ID_CATEGORIA = @PID_CATEGORIA WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV AND NIVEL = @PNIVEL AND ID_NIVEL = @PID_NIVEL");
                    updCateg.AddParametro("@PCOD_EMP", COD_EMP);
                    updCateg.AddParametro("@PCOD_DIV", COD_DIV);
                    updCateg.AddParametro("@PNIVEL", NIVEL);
                    updCateg.AddParametro("@PID_NIVEL", ID_NIVEL);
                    // The site id is text, sent with a size of 50.
                    updCateg.AddParametro("@PID_CATEGORIA", ID_CATEG, 50);
                    updCateg.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                // The original message is appended right after the level id, with no separator.
                throw new Exception("Erro: Erro ao atualizar id_categoria do e-commerce, que agora deverá ser feito manualmente. Categoria: " + ID_CATEG
                    + " Nível: " + NIVEL + " ID Nível: " + ID_NIVEL + ex.Message);
            }
        }

        public static DataSet RetRelacCategEC(int COD_EMP, int COD_DIV, ECommConfig config)
        {
            //Executa a procedure que realiza o vínculo de categorias para todas as categorias que possuem uma categoria de relacionamento do e-Commerce
            //Retorna um DataSet com as categorias que não foram encontradas para relacionar com a categoria de relacionamento do E-Commerce
            //CATEG_FILHO: Categoria que deve ser vínculada a uma categoria pai
            //CATEG_PAI: Categoria mãe que deve passar a categoria filho para o seu vínculo
            //NIVEL_FILHO: Nível que a categoria pertence no CRD
            //ID_NIVEL_FILHO: id do nível em que a categoria pertence do CRD
            DataSet dsRet = new DataSet();
            string flag = "";

            try
            {
                using (Conexao conexaoDB = new Conexao())
                {
                    Comando ProcRelCateg = new Comando(conexaoDB, "PRC_ECTRAY_PROCESSA_RELACCATEG");
                    ProcRelCateg.AddParametro("@PCOD_EMP", COD_EMP);
                    ProcRelCateg.AddParametro("@PCOD_DIV", COD_DIV);
                    // @PFLAG is a one-character output string that starts empty and is read back
                    // once the procedure has run.
                    ProcRelCateg.AddParametro("@PFLAG", flag, 1, ParameterDirection.Output, DbType.String);
                    dsRet = (DataSet)ProcRelCateg.ExecutaStoredProc(ReturnType.RecordSet);
                    flag = ProcRelCateg.GetParametro("@PFLAG").ToString();

                    // "S" means some categories still have no site id, so the links cannot be
                    // built; the rows are discarded and an alert is raised, which the catch below
                    // wraps again with its own prefix.
                    if (flag == "S")
                    {
                        dsRet.Clear();//Esvazia dataset para não percorrer as categorias que estiverem ok
                        throw new Exception("Alerta: Existem categorias ainda não integradas ao e-Commerce, logo não é possível realizar o relacionamento entre categorias."
                            + "  Execute a integração de categorias novamente! " + config.WS_HOST);
                    }
                }
            }
            catch (Exception ex)
            {
                dsRet.Clear();//Esvazia dataset para não percorrer as categorias que estiverem ok
                throw new Exception("Erro: Erro ao processar relacionamento de categorias do e-commerce. Msg. Orig.: " + ex.Message);
            }
            return dsRet;
        }

        public static void AtualizaIDCategPaiEC(int ID_JOB, int COD_EMP, int COD_DIV, int NIVEL, int ID_NIVEL, string ID_CATEG, string ID_CATEGPAI)
        {
            try
            {
                using (Conexao conexaoDB = new Conexao())
                {
                    // Unlike AtualizaIDCategEC, this update also requires ID_CATEGORIA to match,
                    // so a row holding a different site id is left untouched.
                    Comando updCateg = new Comando(conexaoDB, "UPDATE EC_CATEGORIA SET ID_CATEGORIAPAI = @PID_CATEGORIAPAI WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV AND NIVEL = @PNIVEL AND ID_NIVEL = @PID_NIVEL AND ID_CATEGORIA = @PID_CATEGORIA");
                    updCateg.AddParametro("@PCOD_EMP", COD_EMP);
                    updCateg.AddParametro("@PCOD_DIV", COD_DIV);
                    updCateg.AddParametro("@PNIVEL", NIVEL);
                    updCateg.AddParametro("@PID_NIVEL", ID_NIVEL);
                    updCateg.AddParametro("@PID_CATEGORIA", ID_CATEG, 50);
                    updCateg.AddParametro("@PID_CATEGORIAPAI", ID_CATEGPAI, 50);
                    updCateg.ExecutaNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged to the job with ID_PDA "0" and not rethrown, so the method
                // returns normally and the caller is not told.
                BrireZa.Servico.JobLog job = new BrireZa.Servico.JobLog();

                job.ID_JOB = ID_JOB;
                job.TEXTO_LOG = "Erro: Erro ao atualizar ID da Categoria pai a categoria: " + ID_CATEG + ". Realizar vínculo atualizando informação manualmente. Msg. Orig.: " + ex.Message;
                job.TEMPO_DURACAO = "0";
                job.ID_PDA = "0";
                job.TIPO = "E";
                job.Inserir();
            }
        }
    }
}
