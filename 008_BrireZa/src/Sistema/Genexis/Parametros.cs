/*
 * Holds the export settings in static fields shared by the sales and product exports.
 * Pes_Parametros fills them from the first row of VD_PARAM_GENEXIS and takes the distributor CNPJ
 * from TDIVISAO for the division given, so it must run before those exports. The two queries sit
 * in separate try blocks, so a failure in the first does not stop the second. Their errors are
 * added to sMsg. Because the fields are static, a query that fails or returns no row leaves the
 * values loaded by an earlier call, or "" if nothing was ever loaded.
 */
using System.Data;
using CAD_MSSQL;
using System;
using CSB;

namespace BrireZa.Sistema.Genexis
{
    public class Parametros
    {
        #region Variáveis
        public static string VERSAO_LAYOUT_VENDAS = "";
        public static string VERSAO_LAYOUT_ESTOQUES = "";
        public static string VERSAO_LAYOUT_FORCA_VENDAS = "";
        public static string VERSAO_LAYOUT_CLIENTES = "";
        public static string PARAM_INT_CLI = "";
        public static string INF_PED_CANC = "";
        public static string COD_TIPO_MOVTO_VENDA = "";
        public static string COD_TIPO_MOVTO_TROCA = "";
        public static string COD_TIPO_MOVTO_BONIF = "";
        public static string DIR_ARQ_SERV = "";
        public static string DATA_INI_SERV = "";
        public static string DATA_FIM_SERV = "";
        public static string CNPJ_DIST = "";
        public static IDataReader _drFabri;
        #endregion

        #region PESQUISAR

        public static void Pes_Parametros(int pCOD_DIV, out string sMsg)
        {
            sMsg = "";

            try
            {
                using (Conexao _Conn = new Conexao())
                {
                    // The query has no WHERE clause, and only the first row read is used.
                    Comando _Cmd = new Comando(_Conn, " SELECT VERSAO_LAYOUT_VENDAS,VERSAO_LAYOUT_ESTOQUES,VERSAO_LAYOUT_FORCA_VENDAS, " +
                                        " VERSAO_LAYOUT_CLIENTES,PARAM_INT_CLI,INF_PED_CANC,COD_TIPO_MOVTO_VENDA, " +
                                        " COD_TIPO_MOVTO_TROCA, COD_TIPO_MOVTO_BONIF, DIR_ARQ_SERV,DATA_INI_SERV,DATA_FIM_SERV " +
                                        " FROM VD_PARAM_GENEXIS ");

                    IDataReader _drArt = (IDataReader)_Cmd.ExecutaQuery(CSB.ReturnType.DataReader);

                    if (_drArt.Read())
                    {
                        VERSAO_LAYOUT_VENDAS = _drArt["VERSAO_LAYOUT_VENDAS"].ToString();
                        VERSAO_LAYOUT_ESTOQUES = _drArt["VERSAO_LAYOUT_ESTOQUES"].ToString();
                        VERSAO_LAYOUT_FORCA_VENDAS = _drArt["VERSAO_LAYOUT_FORCA_VENDAS"].ToString();
                        VERSAO_LAYOUT_CLIENTES = _drArt["VERSAO_LAYOUT_CLIENTES"].ToString();
                        PARAM_INT_CLI = _drArt["PARAM_INT_CLI"].ToString();
                        INF_PED_CANC = _drArt["INF_PED_CANC"].ToString();

                        // When a bonus code exists, it is appended to the sale codes. For example,
                        // sale "1" and bonus "5" give "1,5".
                        if (_drArt["COD_TIPO_MOVTO_BONIF"].ToString() != "")
                            COD_TIPO_MOVTO_VENDA = _drArt["COD_TIPO_MOVTO_VENDA"].ToString() + "," + _drArt["COD_TIPO_MOVTO_BONIF"].ToString();
                        else
                            COD_TIPO_MOVTO_VENDA = _drArt["COD_TIPO_MOVTO_VENDA"].ToString();

                        // An empty exchange or bonus code is stored as "(0)".
                        if (_drArt["COD_TIPO_MOVTO_TROCA"].ToString() != "")
                            COD_TIPO_MOVTO_TROCA = _drArt["COD_TIPO_MOVTO_TROCA"].ToString();
                        else
                            COD_TIPO_MOVTO_TROCA = "(0)";

                        if (_drArt["COD_TIPO_MOVTO_BONIF"].ToString() != "")
                            COD_TIPO_MOVTO_BONIF = _drArt["COD_TIPO_MOVTO_BONIF"].ToString();
                        else
                            COD_TIPO_MOVTO_BONIF = "(0)";

                        DIR_ARQ_SERV = _drArt["DIR_ARQ_SERV"].ToString();

                        // The column holds a number of days before today. For example, 7 gives the
                        // date seven days back as yyyy-MM-dd, and a negative number gives a future
                        // date. When the column is empty, the previous value is kept.
                        if (_drArt["DATA_INI_SERV"].ToString() != "")
                        {
                            int qtdDias = Convert.ToInt32(_drArt["DATA_INI_SERV"]);
                            qtdDias *= -1;
                            Parametros.DATA_INI_SERV = DateTime.Now.AddDays(qtdDias).ToString("yyyy-MM-dd");
                        }

                        // The end date is worked out the same way. If it comes out earlier than
                        // the start date, it takes the start date instead: a start 3 days back and
                        // an end 10 days back give both dates as the day 3 days back.
                        if (_drArt["DATA_FIM_SERV"].ToString() != "")
                        {
                            int qtdDias = Convert.ToInt32(_drArt["DATA_FIM_SERV"]);
                            qtdDias *= -1;
                            DateTime _dtAtual = DateTime.Now;

                            DateTime _dtFim = _dtAtual.AddDays(qtdDias);


                            // DATA_INI_SERV is parsed again with the current culture, so the
                            // comparison uses the start date stored just above or, when that
                            // column was empty, the one kept from an earlier call.
                            DateTime _dtIni = Convert.ToDateTime(Parametros.DATA_INI_SERV);

                            if (_dtIni > _dtFim)
                            {
                                Parametros.DATA_FIM_SERV = Parametros.DATA_INI_SERV;
                            }
                            else
                            {
                                Parametros.DATA_FIM_SERV = _dtFim.ToString("yyyy-MM-dd");
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                sMsg += "Erro ao pesquisar Parâmetros. Msg. Orig.: " + ex.Message;
            }

            try
            {
                using (Conexao _Conn = new Conexao())
                {
                    // The division code is passed as a parameter. When no division matches,
                    // CNPJ_DIST keeps its earlier value.
                    Comando _Cmd = new Comando(_Conn, " SELECT CNPJ " +
                                        " FROM TDIVISAO " +
                                        " WHERE COD_DIV = @PCOD_DIV");

                    _Cmd.AddParametro("@PCOD_DIV", pCOD_DIV);
                    IDataReader _drArt = (IDataReader)_Cmd.ExecutaQuery(CSB.ReturnType.DataReader);

                    if (_drArt.Read())
                        CNPJ_DIST = _drArt["CNPJ"].ToString();
                }
            }
            catch (Exception ex)
            {
                sMsg += "Erro ao pesquisar Filial. Msg. Orig.: " + ex.Message;
            }
        }

        #endregion
    }
}
