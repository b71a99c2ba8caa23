/*
 * Loads rows of PV_CAIXAS into the public DataSet _dtsPV_CAIXAS, always selecting the column list
 * in _campos. The three constructors differ only in the filter. One selects a till by company and
 * till code, one selects every till of a company division, and one selects the division's tills
 * whose ATIVO is 'S' or NULL. Each opens and disposes its own connection and rewraps any failure
 * with the till or division code.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using CAD_CORP.Dados;
using CAD_MSSQL;

using CSB;

namespace BrabeRio.Objetos.Tabelas
{
    public class PV_CAIXAS
    {
        /// <summary>
        /// Callers read the query result directly from this field. It is not checked for rows, so a
        /// filter that matches nothing is not an error here.
        /// </summary>
        public DataSet _dtsPV_CAIXAS;

        /// <summary>
        /// All three constructors share this list. A column added here shows up in every result,
        /// and callers reading by name depend on these names.
        /// </summary>
        private string _campos = "COD_EMP, COD_CAIXA, COD_DIV, DESCRICAO, ATIVO, RESERVA, MODELO, NR_SERIE_EQP, MODIMPECF, CLI_PDR, PATH_CAIXA, CFOP, NOME_ARQ_PRODUTOS, COD_LSTPRC, TIPO_LAYOUT, TIPO_MOVTO, HAB_DESC_LISTA_POR_ITEM, EDITA_QTD, VERSAO_LAYOUT, HAB_SAT, SAT_COD_ATIVACAO, SAT_UTF8, SAT_FORMATA_XML, SAT_SALVA_CFES, SAT_AMBIENTE_OPERACAO, SAT_PAG_COD, SAT_VERSAO, SAT_MODELO, VERSAO_PDV, INTEGRA_PROM_QTD, PROD_LST_PRC, HAB_VLRTOTAL_TEF, TIPO_PARCELAMENTO_TEF, HAB_MULT_CAR_TEF, HAB_PAR_TEF, HAB_TEF, PATH_FOTO_OPERADOR, TEXTO_FOTO_OPERADOR, PATH_IMG_PROM_01, PATH_IMG_PROM_02, PATH_IMG_PROM_03, PATH_IMG_CAIXA_LIVRE, PATH_DIRETORIO_PAYGO, SENHA_CANC_ITEM, SENHA_CANC_CUPOM, SENHA_DESB_ITEM_NAO_CAD, LISTA_PRECO_PED_VINC, FORMA_DE_CALCULO, INFORMA_VENDEDOR";

        /// <summary>
        /// The filter uses the company and till code only.
        /// </summary>
        public PV_CAIXAS(int COD_EMP, int COD_CAIXA, int COD_DIV)
        {
            #region Busca Caixa

            try
            {
                using (Conexao cn = new Conexao())
                {
                    Comando cm = new Comando(cn, "SELECT " + _campos + " FROM PV_CAIXAS WHERE COD_EMP = @PCOD_EMP AND COD_CAIXA = @PCOD_CAIXA");

                    cm.AddParametro("@PCOD_EMP", COD_EMP);
                    cm.AddParametro("@PCOD_CAIXA", COD_CAIXA);

                    _dtsPV_CAIXAS = (DataSet)cm.ExecutaQuery(ReturnType.DataSetType);
                }
            }
            catch (Exception x)
            {
                throw new Exception("Erro na consulta do Caixa " + COD_CAIXA.ToString() + ". Msg. Orig.: " + x.Message);
            }

            #endregion
        }

        /// <summary>
        /// Returns every till of the division, whatever its ATIVO value.
        /// </summary>
        public PV_CAIXAS(int COD_EMP, int COD_DIV)
        {
            #region Busca Caixa

            try
            {
                using (Conexao cn = new Conexao())
                {
                    Comando cm = new Comando(cn, "SELECT " + _campos + " FROM PV_CAIXAS WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV");

                    cm.AddParametro("@PCOD_EMP", COD_EMP);
                    cm.AddParametro("@PCOD_DIV", COD_DIV);

                    _dtsPV_CAIXAS = (DataSet)cm.ExecutaQuery(ReturnType.DataSetType);
                }
            }
            catch (Exception x)
            {
                throw new Exception("Erro na consulta dos Caixas da Filial " + COD_DIV.ToString() + ". Msg. Orig.: " + x.Message);
            }

            #endregion
        }

        public PV_CAIXAS(int COD_EMP, int COD_DIV, bool bSomenteAtivos)
        {
            #region Busca Caixa

            try
            {
                using (Conexao cn = new Conexao())
                {

                    // ISNULL counts a till with NULL ATIVO as active, so only tills with an
                    // explicit non-'S' value are left out.
                    Comando cm = new Comando(cn, "SELECT " + _campos + " FROM PV_CAIXAS WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV AND ISNULL(ATIVO,'S') = 'S'");

                    cm.AddParametro("@PCOD_EMP",			COD_EMP);
                    cm.AddParametro("@PCOD_DIV",			COD_DIV);

                    if (bSomenteAtivos)
                    {
                        cm.AddParametro("@PSITUACAO", "S", 1);
                    }
                    else
                    {
                        cm.AddParametro("@PSITUACAO", "N", 1);
                    }

                    _dtsPV_CAIXAS = (DataSet)cm.ExecutaQuery(ReturnType.DataSetType);
                }
            }
            catch (Exception x)
            {
                throw new Exception("Erro na consulta dos Caixas para Filial " + COD_DIV.ToString() + ". Msg. Orig.: " + x.Message);
            }

            #endregion
        }    

    }
}
