/* Classe desenvolvida para fazer uma função, para ser executada pelo Programa Integrador DLL SAP
 * Esta classe ira exportar os dados de produtos
 */
using System;
using BrireZa.Sistema;
using System.Data;
using CAD_MSSQL;
using System.Data.SqlClient;
using CSB;
using SAP.Middleware.Connector;
using BrireZa.Servico;
using BrireZa.Servico.PrcCargaParametros;

namespace Integrador_SAP.PDV.FRQ_PDV
{
    /// <summary>
    /// Exports franchise product master data through a chain of stored procedures keyed by company
    /// and the branch's FRQ_VALUE, opening one Conexao per step. The chain covers branches,
    /// packaging units, classes, brands, manufacturers, products, branch x product and product x
    /// supplier.
    /// </summary>
    public class EXP_Produto
    {
        /// <summary>
        /// Runs steps 01 to 09 in a fixed order. Steps 01 to 06 rethrow, so the first failure among
        /// them skips every later step and is logged here once. Steps 07 to 09, and each single
        /// product inside step 06, log their own errors and return, so the job carries on past
        /// them.
        /// </summary>
        public static void ExecutaExport(int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pID_DATASETEXT, string pCOMANDOEXECUCAO, string pPARAMETROADICIONAL)
        {
            // Holds the number of the last step started, so the error log shows where the chain
            // stopped; '00' means the Filiais or parameter load failed.
            string _PROCESSO = "00";
            try
            {
                Filiais ObjFil = new Filiais(pCOD_EMP, pCOD_DIV);
                // The parameters are loaded for this job, dataset and command, then read by the
                // key DATA_ACAO to get the product cutoff that only step 06 uses.
                PrcCargaParams PCP = new PrcCargaParams(pID_JOB, pID_DATASETEXT, pCOMANDOEXECUCAO);
                //: Dados de data da Ultima Ação do Produto - 0 para primeira vez(qnd verifica os valores já carrega todos os produtos)
                string cDATA_ACAO = PCP.PrcCargaParamAdcValor(pID_JOB, "DATA_ACAO");
                _PROCESSO = "01";
                ExecBloco_Filial(pID_JOB, pCOD_EMP, ObjFil);

                _PROCESSO = "02";
                ExecBloco_Embalagens(pID_JOB, pCOD_EMP, ObjFil);

                _PROCESSO = "03";
                ExecBloco_Classes(pID_JOB, pCOD_EMP, ObjFil);

                _PROCESSO = "04";
                ExecBloco_Marcas(pID_JOB, pCOD_EMP, ObjFil);

                _PROCESSO = "05";
                ExecBloco_Fabricante(pID_JOB, pCOD_EMP, ObjFil);

                _PROCESSO = "06";
                ExecBloco_Produtos(pID_JOB, pCOD_EMP, cDATA_ACAO, ObjFil);

                _PROCESSO = "07";
                // Steps 07 and 08 run the same branch x product export for the two codes that step
                // 01 exported as branches: the integration division first, then the supplier
                // distribution center.
                ProcessaProdxFilial(pID_JOB, pCOD_EMP, ObjFil.COD_DIV_INTEGRACAO, ObjFil);

                _PROCESSO = "08";
                ProcessaProdxFilial(pID_JOB, pCOD_EMP, ObjFil.COD_CENTRO_DISTRIB_FORN, ObjFil);

                _PROCESSO = "09";
                // The product x supplier link is exported only for the integration division, not
                // for the distribution center.
                ProcessaProdxForn(pID_JOB, pCOD_EMP, ObjFil);
            }
            catch (Exception ex)
            {
                JobLog JL = new JobLog();
                JL.ID_JOB = pID_JOB;
                JL.ID_PDA = "";
                JL.TEMPO_DURACAO = "0";
                // Because the step methods wrap messages, a failure in step 03 for division 12
                // logs as '...produtos(03), para Filial 12. Msg. Orig.: . Msg. Orig.: <original
                // message>'.
                JL.TEXTO_LOG = "Erro: Processo de exportação de dados de produtos(" + _PROCESSO + "), para Filial " + pCOD_DIV.ToString() + ". Msg. Orig.: " + ex.Message;
                JL.TIPO = "E";
                JL.Inserir();
            }
        }

        #region MétodosInterno_EXPORTAÇÃO

        /// <summary>
        /// Método que processa a exportação dos dados das filiais
        /// </summary>
        private static void ExecBloco_Filial(int pID_JOB, int pCOD_EMP, Filiais ObjFil)
        {
            try
            {
                // Both procedure calls share one connection, and each call gets its own Comando,
                // so the second call starts with an empty parameter list.
                using (Conexao cx = new Conexao())
                {
                    Comando cmd = new Comando(cx, "PRC_AFVC_EXP_FILIAL_FRQ");
                    cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    cmd.AddParametro("@PCOD_DIV_INTEGRACAO", ObjFil.COD_DIV_INTEGRACAO, 10);
                    cmd.AddParametro("@PFRQ_VALUE", ObjFil.FRQ_VALUE, 60);
                    cmd.ExecutaStoredProc();

                    // Same procedure, now for the supplier distribution center code, so both codes
                    // exist as branches before the branch x product steps run.
                    cmd = new Comando(cx, "PRC_AFVC_EXP_FILIAL_FRQ");
                    cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    cmd.AddParametro("@PCOD_DIV_INTEGRACAO", ObjFil.COD_CENTRO_DISTRIB_FORN, 10);
                    cmd.AddParametro("@PFRQ_VALUE", ObjFil.FRQ_VALUE, 60);
                    cmd.ExecutaStoredProc();
                }
            }
            catch (Exception ex)
            {
                // Only the message text is carried into the new exception; the inner exception and
                // its stack trace are not kept, so ExecutaExport's log shows just the text.
                throw new Exception (". Msg. Orig.: " + ex.Message);
            }
        }

        /// <summary>
        /// Método que processa a exportação dos dados das embalagens/unidades de produtos
        /// </summary>
        private static void ExecBloco_Embalagens(int pID_JOB, int pCOD_EMP, Filiais ObjFil)
        {
            try
            {
                using (Conexao cx = new Conexao())
                {
                    // Unlike branches, packaging, classes, brands and manufacturers are exported
                    // per company and FRQ_VALUE only, with no division code.
                    Comando cmd = new Comando(cx, "PRC_AFVC_EXP_UNIDADES_PROD_FRQ");
                    cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    cmd.AddParametro("@PFRQ_VALUE", ObjFil.FRQ_VALUE, 60);
                    cmd.ExecutaStoredProc();
                }
            }
            catch (Exception ex)
            {
                throw new Exception (". Msg. Orig.: " + ex.Message);
            }
        }

        /// <summary>
        /// Método que processa a exportação dos dados das classes de produtos
        /// </summary>
        private static void ExecBloco_Classes(int pID_JOB, int pCOD_EMP, Filiais ObjFil)
        {
            try
            {
                using (Conexao cx = new Conexao())
                {
                    Comando cmd = new Comando(cx, "PRC_AFVC_EXP_CLASSES_PROD_FRQ");
                    cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    cmd.AddParametro("@PFRQ_VALUE", ObjFil.FRQ_VALUE, 60);
                    cmd.ExecutaStoredProc();
                }
            }
            catch (Exception ex)
            {
                throw new Exception (". Msg. Orig.: " + ex.Message);
            }
        }

        /// <summary>
        /// Método que processa a exportação dos dados das marcas de produtos
        /// </summary>
        private static void ExecBloco_Marcas(int pID_JOB, int pCOD_EMP, Filiais ObjFil)
        {
            try
            {
                using (Conexao cx = new Conexao())
                {
                    Comando cmd = new Comando(cx, "PRC_AFVC_EXP_MARCAS_PROD_FRQ");
                    cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    cmd.AddParametro("@PFRQ_VALUE", ObjFil.FRQ_VALUE, 60);
                    cmd.ExecutaStoredProc();
                }
            }
            catch (Exception ex)
            {
                throw new Exception (". Msg. Orig.: " + ex.Message);
            }
        }

        /// <summary>
        /// Método que processa a exportação dos dados dos fabricantes de produtos
        /// </summary>
        private static void ExecBloco_Fabricante(int pID_JOB, int pCOD_EMP, Filiais ObjFil)
        {
            try
            {
                using (Conexao cx = new Conexao())
                {
                    Comando cmd = new Comando(cx, "PRC_AFVC_EXP_FABRICANTES_PROD_FRQ");
                    cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    cmd.AddParametro("@PFRQ_VALUE", ObjFil.FRQ_VALUE, 60);
                    cmd.ExecutaStoredProc();
                }
            }
            catch (Exception ex)
            {
                throw new Exception (". Msg. Orig.: " + ex.Message);
            }
        }

        /// <summary>
        /// Método que processa a exportação dos produtos
        /// </summary>
        private static void ExecBloco_Produtos(int pID_JOB, int pCOD_EMP, string pDATA_ACAO, Filiais ObjFil)
        {
            try
            {
                using (Conexao cx = new Conexao())
                {
                    Comando cmd = new Comando(cx, "PRC_AFVC_CONS_EXP_PRODUTOS_FRQ");
                    cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    // The cutoff is passed through as text of up to 10 characters; this procedure
                    // takes no FRQ_VALUE.
                    cmd.AddParametro("@PDATA_ACAO", pDATA_ACAO, 10);
                    // The query procedure returns the products to export, and column 0 of each row
                    // is read as a string integration code.
                    IDataReader dr = (IDataReader)cmd.ExecutaStoredProc(CSB.ReturnType.DataReader);

                    // Each product is exported on its own new connection while this reader stays
                    // open on cx. A failing product is logged inside ProcessaProdutoExportavel and
                    // the loop moves on to the next row.
                    while (dr.Read())
                    {
                        ProcessaProdutoExportavel(pID_JOB, pCOD_EMP, (string)Converter.DataReaderToVar(dr, 0, DbType.String), ObjFil);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception (". Msg. Orig.: " + ex.Message);
            }
        }

        private static void ProcessaProdutoExportavel(int pID_JOB, int pCOD_EMP, string pCOD_PROD_INTEGRACAO, Filiais ObjFil)
        {
            // Exports one product by its integration code (up to 30 characters). Errors are logged
            // here rather than rethrown, so ExecBloco_Produtos never sees a per-product failure.
            try
            {
                using (Conexao cx = new Conexao())
                {
                    Comando cmd = new Comando(cx, "PRC_AFVC_EXP_PRODUTO_FRQ");
                    cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    cmd.AddParametro("@PCOD_PROD_INTEGRACAO", pCOD_PROD_INTEGRACAO, 30);
                    cmd.AddParametro("@PFRQ_VALUE", ObjFil.FRQ_VALUE, 30);
                    cmd.ExecutaStoredProc();
                }
            }
            catch (Exception ex)
            {
                JobLog JL = new JobLog();
                // These per-item logs turn ENVIA_EMAIL off, while ExecutaExport's top-level error
                // log leaves it at its default.
                JL.ENVIA_EMAIL = false;
                JL.ID_JOB = pID_JOB;
                JL.ID_PDA = "";
                JL.TEMPO_DURACAO = "0";
                JL.TEXTO_LOG = "Erro: Não foi possível executar exportação do produto " + pCOD_PROD_INTEGRACAO + ", para " + ObjFil.COD_DIV_INTEGRACAO + ". Msg. Orig.: " + ex.Message;
                JL.TIPO = "E";
                JL.Inserir();
            }
        }

        /// <summary>
        /// Método que processa a exportação dos dados dos relacionamento filiais x produtos
        /// </summary>
        private static void ProcessaProdxFilial(int pID_JOB, int pCOD_EMP, string pCOD_DIV_INTEGRACAO, Filiais ObjFil)
        {
            // Errors are logged with the given division code and not rethrown, so a failure in
            // step 07 still lets steps 08 and 09 run.
            try
            {
                using (Conexao cx = new Conexao())
                {
                    Comando cmd = new Comando(cx, "PRC_AFVC_EXP_PRODXFILIAL_FRQ");
                    cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    cmd.AddParametro("@PCOD_DIV_INTEGRACAO", pCOD_DIV_INTEGRACAO, 10);
                    cmd.AddParametro("@PFRQ_VALUE", ObjFil.FRQ_VALUE, 30);
                    cmd.ExecutaStoredProc();
                }
            }
            catch (Exception ex)
            {
                JobLog JL = new JobLog();
                JL.ENVIA_EMAIL = false;
                JL.ID_JOB = pID_JOB;
                JL.ID_PDA = "";
                JL.TEMPO_DURACAO = "0";
                JL.TEXTO_LOG = "Erro: Não foi possível executar exportação do filial x produto, para FRQ " + pCOD_DIV_INTEGRACAO + ". Msg. Orig.: " + ex.Message;
                JL.TIPO = "E";
                JL.Inserir();
            }
        }

        /// <summary>
        /// Método que processa a exportação dos dados dos relacionamento produto x fornecedor
        /// </summary>
        private static void ProcessaProdxForn(int pID_JOB, int pCOD_EMP, Filiais ObjFil)
        {
            // Errors are logged and swallowed like the other per-item steps, so this last step
            // never reaches ExecutaExport's catch.
            try
            {
                using (Conexao cx = new Conexao())
                {
                    Comando cmd = new Comando(cx, "PRC_AFVC_EXP_CCRELPRODFORN");
                    cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    cmd.AddParametro("@PCOD_DIV_INTEGRACAO", ObjFil.COD_DIV_INTEGRACAO, 10);
                    cmd.AddParametro("@PFRQ_VALUE", ObjFil.FRQ_VALUE, 30);
                    cmd.ExecutaStoredProc();
                }
            }
            catch (Exception ex)
            {
                JobLog JL = new JobLog();
                JL.ENVIA_EMAIL = false;
                JL.ID_JOB = pID_JOB;
                JL.ID_PDA = "";
                JL.TEMPO_DURACAO = "0";
                JL.TEXTO_LOG = "Erro: Não foi possível executar exportação do Produto x Fornecedor, para FRQ " + ObjFil.COD_DIV_INTEGRACAO + ". Msg. Orig.: " + ex.Message;
                JL.TIPO = "E";
                JL.Inserir();
            }
        }

        #endregion

    }
}
