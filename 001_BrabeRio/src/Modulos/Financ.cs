/*
 * Turns a captured order, passed as a DataTable whose first row holds the header values, into one
 * receivable title plus one installment row per payment-condition item, all written through the
 * caller's connection. GeraCtasReceber is the entry point: it inserts the title first and the
 * installments only after the title insert succeeded. Installment values and commissions are
 * percentages of the order totals, and a leftover commission difference is corrected afterwards.
 * Due dates come from a database function reached through RetornaVencimento on its own connection.
 * The static VerifFinancCodPed checks on a fresh connection whether a title already exists for an
 * order, and the per-instance CRParam settings choose the title date.
 */
using System;
using System.Data;
using CAD_MSSQL;
using BrabeRio.Objetos.Parametros;
using CSB;

namespace BrabeRio.Modulos
{
    public class Financ
    {
        /// <summary>
        /// Settings consulted when the title date is chosen; created in the constructor, so each
        /// Financ instance holds its own.
        /// </summary>
        public CRParam _CRParam;
        public Financ()
        {
            _CRParam = new CRParam();
        }
        /// <summary>
        /// Only Rows[0] of Ped is read, so it must have at least one row. The installments reuse
        /// the title's COD_EMP, TITULO and TIPO values. Any failure, including the one raised just
        /// below, is caught here and rethrown with this method's prefix, so callers see nested
        /// messages.
        /// </summary>
        public void GeraCtasReceber(CAD_MSSQL.Conexao db, DataTable Ped)
        {
            bool TituloOk = false;
            bool ParcelaOk = false;
            try
            {
                TituloOk = InsertCRTitulo(db, Ped);
                if (TituloOk) ParcelaOk = InsertCRParcelas(db, Ped);
                if (!TituloOk || !ParcelaOk)
                {
                    throw new Exception("Não foi possível criar Título/Parcelas para o financeiro. Captura do pedido " + Ped.Rows[0]["COD_PED"].ToString() + " será interrompida");
                }
            }
            catch (Exception Ex)
            {
                throw new Exception("Erro ao executar GeraCtasReceber. Msg. Orig.: " + Ex.Message);
            }
        }
        /// <summary>
        /// Inserts one CR_TITULO row keyed by company, the order number as TITULO and type PD, with
        /// DT_INC set by the server's GETDATE(). Errors are rethrown wrapped with this method's
        /// name.
        /// </summary>
        private bool InsertCRTitulo(CAD_MSSQL.Conexao db, DataTable Ped)
        {
            bool retorno = false;
            string strSql = "";
            try
            {
                Comando cmd = new Comando(db, "INSERT INTO CR_TITULO (COD_EMP,TITULO,TIPO,COD_DIV,COD_CLI,DATA,VALOR,COD_PAGTO,BOLETO,SITUACAO,USUARIO_INC,DT_INC,VR_COMISSAO,COD_VEND,BC_COMISSAO) VALUES (@PCOD_EMP,@PTITULO,@PTIPO,@PCOD_DIV,@PCOD_CLI,@PDATA,@PVALOR,@PCOD_PAGTO,@PBOLETO,@PSITUACAO,@PUSUARIO_INC,GETDATE(),@PVR_COMISSAO,@PCOD_VEND,@PBC_COMISSAO)");
                cmd.AddParametro("@PCOD_EMP", int.Parse(Ped.Rows[0]["COD_EMP"].ToString()));
                cmd.AddParametro("@PTITULO", int.Parse(Ped.Rows[0]["COD_PED"].ToString()));
                cmd.AddParametro("@PTIPO", "PD", 4);
                cmd.AddParametro("@PCOD_DIV", int.Parse(Ped.Rows[0]["COD_DIV"].ToString()));
                cmd.AddParametro("@PCOD_CLI", int.Parse(Ped.Rows[0]["COD_CLI"].ToString()));
                // A DATA_TITULO_CR of 0 uses the order date. Any other value prefers DT_ENTREGA
                // and falls back to DATA when that text is empty.
                if (_CRParam.DATA_TITULO_CR == 0)
                {
                    // Rebuilds the text as year-month-day by position, taking characters 6-9 as
                    // year, 3-4 as month and 0-1 as day. The column text must therefore read
                    // day/month/year with two-digit day and month, and shorter text throws in
                    // Substring.
                    cmd.AddParametro("@PDATA", Ped.Rows[0]["DATA"].ToString().Substring(6, 4) + "-" + Ped.Rows[0]["DATA"].ToString().Substring(3, 2) + "-" + Ped.Rows[0]["DATA"].ToString().Substring(0, 2), 10);
                }
                else
                {
                    if (Ped.Rows[0]["DT_ENTREGA"].ToString().Length > 0)
                    {
                        cmd.AddParametro("@PDATA", Ped.Rows[0]["DT_ENTREGA"].ToString().Substring(6, 4) + "-" + Ped.Rows[0]["DT_ENTREGA"].ToString().Substring(3, 2) + "-" + Ped.Rows[0]["DT_ENTREGA"].ToString().Substring(0, 2), 10);
                    }
                    else
                    {
                        cmd.AddParametro("@PDATA", Ped.Rows[0]["DATA"].ToString().Substring(6, 4) + "-" + Ped.Rows[0]["DATA"].ToString().Substring(3, 2) + "-" + Ped.Rows[0]["DATA"].ToString().Substring(0, 2), 10);
                    }
                }
                // The dot is swapped for a comma before parsing, so the value is read as intended
                // only under a culture whose decimal separator is a comma.
                cmd.AddParametro("@PVALOR", double.Parse(Ped.Rows[0]["VR_PEDIDO"].ToString().Replace(".", ",")));
                cmd.AddParametro("@PCOD_PAGTO", int.Parse(Ped.Rows[0]["COD_PAGTO"].ToString()));
                cmd.AddParametro("@PBOLETO", "N", 1);
                cmd.AddParametro("@PSITUACAO", "A", 1);
                cmd.AddParametro("@PUSUARIO_INC", "CAPTURA AUTOMÁTICA", 20);
                cmd.AddParametro("@PVR_COMISSAO", double.Parse(Ped.Rows[0]["VR_COMISSAO"].ToString().Replace(".", ",")));
                cmd.AddParametro("@PCOD_VEND", int.Parse(Ped.Rows[0]["COD_VEND"].ToString()));
                // The commission base starts as the full order value, the same figure as VALOR;
                // InsertCRParcelas may later replace it with the sum of installment values.
                cmd.AddParametro("@PBC_COMISSAO", double.Parse(Ped.Rows[0]["VR_PEDIDO"].ToString().Replace(".", ",")));
                cmd.ExecutaNonQuery();
                retorno = true;
            }
            catch (Exception ex)
            {
                retorno = false;
                throw new Exception("Erro ao executar InsertCRTitulo. Msg. Orig.: " + ex.Message);
            }
            return retorno;
        }
        /// <summary>
        /// Reads the payment condition header and its items, inserts one CR_PARCELAS row per item,
        /// then reconciles the commission total. It returns true after the loop and throws when no
        /// item table comes back.
        /// </summary>
        private bool InsertCRParcelas(CAD_MSSQL.Conexao db, DataTable Ped)
        {
            bool retorno = false;
            try
            {
                DataSet cpg = BrireZa.Sistema.CondPagto.GetCondPagto(1, int.Parse(Ped.Rows[0]["COD_EMP"].ToString()), int.Parse(Ped.Rows[0]["COD_PAGTO"].ToString()));
                DataSet CondPagtoItens = BrireZa.Sistema.CondPagto.GetCondPagtoItens(int.Parse(Ped.Rows[0]["COD_EMP"].ToString()),
                                                                                     int.Parse(Ped.Rows[0]["COD_PAGTO"].ToString()));
                double VR_DEF_PAR = 0;
                double AC_COMISSAO = 0;
                double VR_PERC = 0;
                double CmdTotal = 0;
                string TYPE = "";
                Comando p_cmd;
                // Only the presence of a table is checked. A table with no rows inserts no
                // installments and goes straight to reconciliation.
                if (CondPagtoItens.Tables.Count > 0)
                {
                    foreach (DataRow Row in CondPagtoItens.Tables[0].Rows)
                    {
                        AC_COMISSAO = 0;
                        VR_PERC = double.Parse(Row["PERC_PARCELA"].ToString());
                        // @PDT_VECTO appears twice in the statement, so DT_VECTO and DT_VECTO_ORIG
                        // receive the same date.
                        p_cmd = new Comando(db, "INSERT INTO CR_PARCELAS (COD_EMP,TITULO,TIPO,PARCELA,VR_PAR,DT_VECTO,DT_VECTO_ORIG,SITUACAO,COD_DIV,VR_COMISSAO) VALUES (@PCOD_EMP,@PTITULO,@PTIPO,@PPARCELA,@PVR_PAR,@PDT_VECTO,@PDT_VECTO,@PSITUACAO,@PCOD_DIV,@PVR_COMISSAO)");
                        p_cmd.AddParametro("@PCOD_EMP", int.Parse(Ped.Rows[0]["COD_EMP"].ToString()));
                        p_cmd.AddParametro("@PTITULO", int.Parse(Ped.Rows[0]["COD_PED"].ToString()));
                        p_cmd.AddParametro("@PTIPO", "PD", 4);
                        p_cmd.AddParametro("@PPARCELA", int.Parse(Row["PARCELA"].ToString()));
                        // Installment value is percentage times order value over 100. For example,
                        // 30 and 1000 give 300. This parse uses the same dot-to-comma step as
                        // the title.
                        p_cmd.AddParametro("@PVR_PAR", VR_PERC * (double.Parse(Ped.Rows[0]["VR_PEDIDO"].ToString().Replace(".", ",")) / 100));
                        // DATA DE ENTREGA SENDO PASSADA NO VENCIMENTO DE PARCELA 
                        if (Ped.Rows[0]["DT_ENTREGA"].ToString().Length == 0)
                        {
                            // The base date is parsed with DateTime.Parse, unlike the title's
                            // positional rebuild. TIPO_VENCIMENTO comes from the first header row
                            // and is shared by all installments, while interval, weekday and fixed
                            // day come from each item.
                            p_cmd.AddParametro("@PDT_VECTO", RetornaVencimento(DateTime.Parse(Ped.Rows[0]["DATA"].ToString()).ToString("yyyy-MM-dd"), int.Parse(cpg.Tables[0].Rows[0]["TIPO_VENCIMENTO"].ToString()), int.Parse(Row["PARCELA"].ToString()), int.Parse(Row["INTERVALO"].ToString()), int.Parse(Row["DIA_SEMANA_VENC"].ToString()), int.Parse(Row["DIA_FIXO_VENC"].ToString())), 10);
                        }
                        else
                        {
                            p_cmd.AddParametro("@PDT_VECTO", RetornaVencimento(DateTime.Parse(Ped.Rows[0]["DT_ENTREGA"].ToString()).ToString("yyyy-MM-dd"), int.Parse(cpg.Tables[0].Rows[0]["TIPO_VENCIMENTO"].ToString()), int.Parse(Row["PARCELA"].ToString()), int.Parse(Row["INTERVALO"].ToString()), int.Parse(Row["DIA_SEMANA_VENC"].ToString()), int.Parse(Row["DIA_FIXO_VENC"].ToString())), 10);
                        }
                        p_cmd.AddParametro("@PSITUACAO", "A", 1);
                        p_cmd.AddParametro("@PCOD_DIV", int.Parse(Ped.Rows[0]["COD_DIV"].ToString()));
                        // Each installment's commission is its item percentage of the order
                        // commission. Percentages and commission parts are summed for the check
                        // after the loop. For example, items of 40 and 40 with a commission of 50
                        // give 20 each, for totals of 80 and 40.
                        AC_COMISSAO = VR_PERC * (double.Parse(Ped.Rows[0]["VR_COMISSAO"].ToString().Replace(".", ",")) / 100);
                        CmdTotal += VR_PERC;
                        VR_DEF_PAR += AC_COMISSAO;
                        p_cmd.AddParametro("@PVR_COMISSAO", AC_COMISSAO);
                        p_cmd.ExecutaNonQuery();
                    }
                    if (VR_DEF_PAR != double.Parse(Ped.Rows[0]["VR_COMISSAO"].ToString().Replace(".", ",")))
                    {
                        // When the percentages add up to exactly 100, the shortfall goes to
                        // installment 1 only. Otherwise the title's commission and base are
                        // replaced by sums over its installments; with the 40 and 40 example on an
                        // order of 1000, the title gets commission 40 and base 800.
                        if (CmdTotal == 100)
                        {
                            TYPE = "UPDATE CR_PARCELAS SET VR_COMISSAO = VR_COMISSAO + @PDIF WHERE COD_EMP=@PCOD_EMP AND COD_DIV=@PCOD_DIV AND TITULO=@PCOD_TITULO AND PARCELA=@PPARC AND SERIE=@PSERIE AND TIPO=@PTIPO";
                        }
                        else
                        {
                            TYPE = "UPDATE CR_TITULO SET VR_COMISSAO = (SELECT SUM(VR_COMISSAO) FROM CR_PARCELAS WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV AND TITULO = @PCOD_TITULO AND SERIE = @PSERIE AND TIPO = @PTIPO), BC_COMISSAO = (SELECT SUM(VR_PAR) FROM CR_PARCELAS WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV AND TITULO = @PCOD_TITULO AND SERIE = @PSERIE AND TIPO = @PTIPO) WHERE COD_EMP = @PCOD_EMP AND TITULO = @PCOD_TITULO AND TIPO = @PTIPO AND COD_DIV = @PCOD_DIV AND SERIE = @PSERIE";
                        }
                        p_cmd = new Comando(db, TYPE);
                        p_cmd.AddParametro("@PCOD_EMP", int.Parse(Ped.Rows[0]["COD_EMP"].ToString()));
                        p_cmd.AddParametro("@PCOD_DIV", int.Parse(Ped.Rows[0]["COD_DIV"].ToString()));
                        p_cmd.AddParametro("@PCOD_TITULO", int.Parse(Ped.Rows[0]["COD_PED"].ToString()));
                        p_cmd.AddParametro("@PPARC", 1);
                        p_cmd.AddParametro("@PSERIE", "0", 3);
                        p_cmd.AddParametro("@PTIPO", "PD", 4);
                        // @PDIF exists only in the installment-1 statement, so it is bound only in
                        // that case. For example, a commission of 10 with parts summing to 9.99
                        // adds 0.01 to installment 1.
                        if (CmdTotal == 100)
                        {
                            p_cmd.AddParametro("@PDIF", double.Parse(Ped.Rows[0]["VR_COMISSAO"].ToString().Replace(".", ",")) - VR_DEF_PAR);
                        }
                        p_cmd.ExecutaNonQuery();

                    }
                    retorno = true;
                }
                else
                {
                    retorno = false;
                    throw new Exception("Não existe configuração de parcelas para a condição de pagamento " + int.Parse(Ped.Rows[0]["COD_PAGTO"].ToString()) + ", título financeiro para o pedido " + int.Parse(Ped.Rows[0]["COD_PED"].ToString()) + "(InsertCRParcelas).");
                }
            }
            catch (Exception Ex)
            {
                retorno = false;
                throw new Exception("Erro ao executar InsertCRParcelas. Msg. Orig.: " + Ex.Message);
            }
            return retorno;
        }
        /// <summary>
        /// Opens its own connection and returns true when any CR_TITULO row matches the company,
        /// COD_FIL as division, the order number as title, series 0 and type PD. NOLOCK reads
        /// without waiting on locks, so rows from uncommitted transactions can be seen.
        /// </summary>
        public static bool VerifFinancCodPed(int COD_EMP, int COD_PED, int COD_FIL)
        {
            bool retorno = false;
            try
            {
                using (Conexao db = new Conexao())
                {
                    Comando cmd = new Comando(db, "SELECT COD_EMP FROM CR_TITULO WITH(NOLOCK) WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV AND TITULO = @PCOD_PED AND SERIE = @PSERIE AND TIPO = @PTIPO ");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_DIV", COD_FIL);
                    cmd.AddParametro("@PCOD_PED", COD_PED);
                    cmd.AddParametro("@PSERIE", "0", 1);
                    cmd.AddParametro("@PTIPO", "PD", 4);
                    IDataReader dr = (IDataReader)cmd.ExecutaQuery(CSB.ReturnType.DataReaderCloseConnection);
                    if (dr.Read())
                    {
                        retorno = true;
                    }
                    else
                    {
                        retorno = false;
                    }
                }
            }
            catch (Exception Ex)
            {
                retorno = false;
                throw new Exception("Erro ao executar VerifFinancCodPed. Msg.: Orig.: " + Ex.Message);
            }
            return retorno;
        }

        /// <summary>
        /// Asks the database function FN_ERP_RETORNA_VENCIMENTO for a due date, passing every
        /// number as text, and returns it as yyyy-MM-dd. It opens a new Conexao rather than using
        /// the caller's db. Errors are rethrown with only the original message.
        /// </summary>
        private string RetornaVencimento(string DATA_BASE, int TIPO_VENC, int PARC, int INTERVALO, int DIA_SEMANA, int DIA_FIXO)
        {
            DateTime RESULTADO;
            try
            {
                using (Conexao cn = new Conexao())
                {
                    Comando cmd = new Comando(cn, "SELECT DBO.FN_ERP_RETORNA_VENCIMENTO(@PDATA_BASE, @PTIPO_VENC, @PPARC, @PINTERVALO, @PDIA_SEMANA, @PDIA_FIXO) AS VENCIMENTO");
                    cmd.AddParametro("@PDATA_BASE", DATA_BASE, 10);
                    cmd.AddParametro("@PTIPO_VENC", TIPO_VENC.ToString(), 1);
                    cmd.AddParametro("@PPARC", PARC.ToString(), 10);
                    cmd.AddParametro("@PINTERVALO", INTERVALO.ToString(), 10);
                    cmd.AddParametro("@PDIA_SEMANA", DIA_SEMANA.ToString(), 2);
                    cmd.AddParametro("@PDIA_FIXO", DIA_FIXO.ToString(), 2);
                    RESULTADO = (DateTime)cmd.ExecutaExecuteScalar();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return RESULTADO.ToString("yyyy-MM-dd");
        }
    }
}
