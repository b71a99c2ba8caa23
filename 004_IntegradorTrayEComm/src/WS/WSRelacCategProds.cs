/*
 * Exports product-to-category links to the e-commerce web service. ExecRelacCategProds runs the
 * stored procedure PRC_ECTRAY_GETRELACPRODXCATEGS for the company and division. For each row, it
 * calls IncRelacCategProdSite with the product id and up to three category levels. That method
 * builds a Categoria array ordered from the deepest filled level back to level 1 and sends it in
 * one call. Failures are logged to JobLog with TIPO "E" and swallowed, so one row cannot stop the
 * rest.
 */
using System;
using System.Data;

using Integrador_TrayEComm.TrayECommWS;

using BrireZa;
using BrireZa.Sistema;
using BrireZa.Servico;


namespace Integrador_TrayEComm.WS
{
    public class WSRelacCategProds
    {
        /// <summary>
        /// The outer try logs errors while the array is being prepared. The inner try logs errors
        /// from the service call itself and names the category and product.
        /// </summary>
        private static void IncRelacCategProdSite(int ID_JOB, int COD_EMP, int COD_DIV, BrireZa.Sistema.ECommConfig config, string IDPRODTRAY, string CategNv1, string CategNv2, string CategNv3)
        {
            try
            {
                int TotNv = 0;
                int nvalor;

                // Level 3 is counted only when level 2 is filled, so a level 3 under an empty
                // level 2 is dropped. Whitespace-only values count as empty, but filled values are
                // sent untrimmed.
                if (CategNv2.Trim().Length > 0)
                {
                    TotNv += 1;

                    if (CategNv3.Trim().Length > 0 )
                        TotNv += 1;
                }

                // nvalor is always 1, 2 or 3, so exactly one branch below fills the array.
                // Example: levels 1="10", 2="20" and 3="" give TotNv 1, nvalor 2 and vCateg ["20",
                // "10"].
                nvalor = TotNv + 1;

                Categoria[] vCateg = new Categoria[nvalor];

                // Every slot is created, from the last index down to 0, before any id is set,
                // because a new array holds only nulls.
                while (TotNv >= 0)
                {
                    vCateg[TotNv] = new Categoria();

                    TotNv--;
                }

                if (nvalor == 3)
                {
                    vCateg[0].id_categoria = CategNv3;
                    vCateg[1].id_categoria = CategNv2;
                    vCateg[2].id_categoria = CategNv1;
                }
                else if (nvalor == 2)
                {
                    vCateg[0].id_categoria = CategNv2;
                    vCateg[1].id_categoria = CategNv1;
                }
                else if (nvalor == 1)
                {
                    vCateg[0].id_categoria = CategNv1;
                }
                
                TrayWebServicewsdl client = new TrayWebServicewsdl();
                client.Url = config.WS_HOST;

                string retorno = "";
                String RetWS = "";

                // The first element, which is the deepest filled level, is also sent on its own
                // beside the whole array. Only the reply "no" is logged as a failure, and RetWS is
                // not read afterwards.
                try
                {
                    // executa exportação do relacionamento com o site
                    retorno = client.fWSRelacionaCategProduto(config.ID_PROVEDOR, config.LOGIN_PROVEDOR, config.SENHA_PROVEDOR, vCateg[0].id_categoria, IDPRODTRAY, vCateg, out RetWS);

                    if (retorno == "no")
                    {
                        BrireZa.Servico.JobLog objlog = new BrireZa.Servico.JobLog();
                        objlog.ID_JOB = ID_JOB;
                        objlog.TEXTO_LOG = "Erro : Não foi possível exportar Relacionamento da Categoria " + vCateg[0].id_categoria + "com o Produto " + IDPRODTRAY + ". Retorno do integrador não foi válido. Verifique junto ao seu provedor se o serviço está online. Função: fWSRelacionaCategProduto - Url: " + config.WS_HOST;
                        objlog.TEMPO_DURACAO = "0";
                        objlog.ID_PDA = "0";
                        objlog.TIPO = "E";
                        objlog.Inserir();
                    }
                }
                catch (Exception ex)
                {
                    BrireZa.Servico.JobLog objlog = new BrireZa.Servico.JobLog();
                    objlog.ID_JOB = ID_JOB;
                    objlog.TEXTO_LOG = "Erro: Erro ao executar exportação do Relacionamento da Categoria " + vCateg[0].id_categoria + "com o Produto " + IDPRODTRAY + ". Msg. Orig.: " + ex.Message;
                    objlog.TEMPO_DURACAO = "0";
                    objlog.ID_PDA = "0";
                    objlog.TIPO = "E";
                    objlog.Inserir();
                }
            }
            catch (Exception ex)
            {
                JobLog objlog = new JobLog();
                objlog.ID_JOB = ID_JOB;
                objlog.TEXTO_LOG = "Erro : Erro na preparação de dados para exportação do relacionamento das categorias ao e-Commerce.  Categoria Nível 1: " + CategNv1 + ". Msg. Orig.: " + ex.Message.ToString();
                objlog.TEMPO_DURACAO = "0";
                objlog.ID_PDA = "0";
                objlog.TIPO = "E";
                objlog.Inserir();
            }

        }

        public static void ExecRelacCategProds(int ID_JOB, int COD_EMP, int COD_DIV, BrireZa.Sistema.ECommConfig config)
        {
            try
            {
                // The connection stays open while the reader is walked. Every web service call
                // runs inside that loop, so the connection is disposed only after the last row.
                using (CAD_MSSQL.Conexao conn = new CAD_MSSQL.Conexao())
                {
                    CAD_MSSQL.Comando comm =
                        new CAD_MSSQL.Comando(conn, "PRC_ECTRAY_GETRELACPRODXCATEGS");
                    comm.AddParametro("@PCOD_EMP", COD_EMP);
                    comm.AddParametro("@PCOD_DIV", COD_DIV);
                    IDataReader rs = (IDataReader)comm.ExecutaStoredProc(CSB.ReturnType.DataReader);

                    // The alert is logged only when the reader comes back closed. An open reader
                    // with no rows logs nothing.
                    if (!rs.IsClosed)
                    {
                        while (rs.Read())
                        {
                            // Columns are passed by position: 2 as the product id, then 5, 4 and 3
                            // as category levels 1, 2 and 3.
                            IncRelacCategProdSite(ID_JOB, COD_EMP, COD_DIV, config, rs[2].ToString(), rs[5].ToString(), rs[4].ToString(), rs[3].ToString());
                        }
                    }
                    else
                    {
                        JobLog objlog = new JobLog();
                        objlog.ID_JOB = ID_JOB;
                        objlog.TEXTO_LOG = "Alerta : Não existe relacionamento de Categoria x Produto a ser exportado!";
                        objlog.TEMPO_DURACAO = "0";
                        objlog.ID_PDA = "0";
                        objlog.TIPO = "A";
                        objlog.Inserir();
                    }
                }
            }
            catch (Exception ex)
            {
                JobLog objlog = new JobLog();
                objlog.ID_JOB = ID_JOB;
                objlog.TEXTO_LOG = "Erro: Erro na execução do relacionamento de Categorias x Produtos. Msg. Orig.: " + ex.Message.ToString();
                objlog.TEMPO_DURACAO = "0";
                objlog.ID_PDA = "0";
                objlog.TIPO = "E";
                objlog.Inserir();
            }
        }
    }
}
