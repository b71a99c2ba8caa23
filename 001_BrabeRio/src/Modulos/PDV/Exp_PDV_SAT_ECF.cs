/*
 * Produces fixed-width text records for a point-of-sale register: register parameters (prefix
 * CAI), register users (USU) and cash-withdrawal control per payment form (SAN). Each class has
 * one static Executar that runs its stored procedure for a company and register code, pads every
 * column to a set width, and joins the records with line breaks. The three methods share no state
 * and can be called in any order. A row that throws is skipped and its error is appended to sMsg.
 * A failure outside the rows returns an empty string with the error in sMsg.
 */
using System;
using System.Data;
using System.Text;
using CAD_MSSQL;
using CSB;

namespace BrabeRio.Modulos.PDV
{
    public class ParamCaixa
    {
        /// <summary>
        /// Parâmetros do Caixa - Busca dos Parametros do Caixa
        /// </summary>
        public static string Executar(int pCOD_EMP, int pCOD_CAIXA, out string sMsg)
        {
            StringBuilder DadosParam = new StringBuilder();
            StringBuilder acumulador = new StringBuilder();

            // sMsg collects messages with no separator between them; it stays empty when every row
            // was written.
            sMsg = "";
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando cmd = new Comando(conn, "PRC_GERA_PARAMETROS_CAIXA");
                    cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    cmd.AddParametro("@PCOD_CAIXA", pCOD_CAIXA);

                    IDataReader dr = (IDataReader)cmd.ExecutaStoredProc(ReturnType.DataReader);

                    while (dr.Read())
                    {
                        // Each record is built in its own builder and copied to the accumulator
                        // only at the end of the try, so a row that throws halfway adds nothing.
                        StringBuilder linha = new StringBuilder();
                        try
                        {
                            // PadRight pads but never truncates, so a value longer than its width
                            // lengthens the record and shifts every field after it. A NULL column
                            // becomes blanks, since DBNull prints as an empty string. With values
                            // 1, 0, 1, 2 the record is "CAI 1 0 1 2 ", which is 12 characters.
                            linha.Append("CAI".PadRight(4, ' '));
                            linha.Append(dr["RATEIA_DESC_UNIT"].ToString().PadRight(2, ' '));
                            linha.Append(dr["RATEIA_DESC_PROMO_CRIT_QTD"].ToString().PadRight(2, ' '));
                            linha.Append(dr["RATEIA_DESC_CONVENIO"].ToString().PadRight(2, ' '));
                            linha.Append(dr["TIPO_RATEIO_DESC_KIT"].ToString().PadRight(2, ' '));

                            // A line break goes only between records, so the result has no
                            // trailing newline; with no rows it is an empty string.
                            if (acumulador.ToString().Length == 0)
                                acumulador.Append(linha);
                            else
                            {
                                acumulador.AppendLine("");
                                acumulador.Append(linha);
                            }


                        }
                        catch (Exception erro)
                        {
                            // The failing row is left out and the loop goes on with the next row.
                            sMsg = sMsg + "Erro ao gerar registro de Parâmetros do Caixa. Msg. Orig.: " + erro.Message;
                        }

                    }
                }


                DadosParam = acumulador;
                return DadosParam.ToString();
            }
            catch (Exception erro)
            {

                // Records already built are discarded, so the result is empty even if some rows
                // were written.
                sMsg = sMsg + "Erro ao processar dados para registros de Parâmetros do Caixa. Msg. Orig.:" + erro.Message;
                return "";
            }
        }
    }

    public class UsuariosCaixa
    {
        /// <summary>
        /// Usuários do Caixa - Busca dos Usuários do Caixa
        /// </summary>
        public static string Executar(int pCOD_EMP, int pCOD_CAIXA, out string sMsg)
        {
            StringBuilder DadosUserCxa = new StringBuilder();
            StringBuilder acumulador = new StringBuilder();

            sMsg = "";
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando cmd = new Comando(conn, "PRC_GERA_USUARIOS_PDV");
                    cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    cmd.AddParametro("@PCOD_CAIXA", pCOD_CAIXA);

                    IDataReader dr = (IDataReader)cmd.ExecutaStoredProc(ReturnType.DataReader);

                    while (dr.Read())
                    {
                        StringBuilder linha = new StringBuilder();
                        try
                        {

                            //Usuários do caixa
                            linha.Append("USU".PadRight(4, ' '));
                            // DBNull prints as an empty string, so this is the NULL test. A
                            // missing code is written as 0; otherwise the value is read as Int32
                            // and written in an 11-character field.
                            if (!string.IsNullOrEmpty(dr["COD_USUARIO"].ToString()))
                            {
                                int iCod = (int)Converter.DataReaderToVar(dr, "COD_USUARIO", DbType.Int32);
                                linha.Append(iCod.ToString().PadRight(11, ' '));
                            }
                            else
                                linha.Append("0".PadRight(11, ' '));
                            // When every value fits, a USU record is 445 characters: the
                            // 4-character prefix, 11 for the code, 16 for the name, then the
                            // passwords, flags and percentages. The nine password columns from
                            // SENHA_CANC_ITEM on take 17 each.
                            linha.Append(dr["NOME"].ToString().PadRight(16, ' '));
                            linha.Append(dr["SENHA"].ToString().PadRight(17, ' '));
                            linha.Append(dr["TIPO"].ToString().PadRight(2, ' '));
                            linha.Append(dr["SENHA_DESBLOQ_VRUNIT"].ToString().PadRight(17, ' '));
                            // A path longer than 100 characters is written as 0, so this field
                            // alone always keeps its width. A path of exactly 100 characters is
                            // written as is.
                            if (dr["DIRETORIO_IMAGEM"].ToString().Length <= 100)
                                linha.Append(dr["DIRETORIO_IMAGEM"].ToString().PadRight(100, ' '));
                            else
                                linha.Append("0".PadRight(100, ' '));

                            linha.Append(dr["TEXTO_USUARIO"].ToString().PadRight(51, ' '));
                            // An empty or NULL percentage becomes 0 padded to 7. A present value
                            // is written as the database text, with no length check.
                            if (!string.IsNullOrEmpty(dr["PERC_LIMITE_ALT_VRUNIT"].ToString()))
                                linha.Append(dr["PERC_LIMITE_ALT_VRUNIT"].ToString().PadRight(7, ' '));
                            else
                                linha.Append("0".PadRight(7, ' '));
                            linha.Append(dr["SENHA_CANC_CUPOM_SAT"].ToString().PadRight(17, ' '));
                            linha.Append(dr["SENHA_CANC_CUPOM_NFCE"].ToString().PadRight(17, ' '));
                            linha.Append(dr["SENHA_CONTINGENCIA_NFCE"].ToString().PadRight(17, ' '));
                            linha.Append(dr["BLOQ_VENDA_OPER_INT_VAZIO"].ToString().PadRight(2, ' '));
                            linha.Append(dr["COD_INT_SAP"].ToString().PadRight(7, ' '));

                            linha.Append(dr["SENHA_CANC_ITEM"].ToString().PadRight(17, ' '));
                            linha.Append(dr["SENHA_CANC_CUPOM"].ToString().PadRight(17, ' '));
                            linha.Append(dr["SENHA_DESB_ITEM_NAO_CAD"].ToString().PadRight(17, ' '));
                            linha.Append(dr["SENHA_IMP_REDUCAO_Z"].ToString().PadRight(17, ' '));
                            linha.Append(dr["SENHA_ALT_FUNDO_CAIXA"].ToString().PadRight(17, ' '));
                            linha.Append(dr["SENHA_DESC_INCOND"].ToString().PadRight(17, ' '));
                            linha.Append(dr["SENHA_TRANSACOES_ADM_TEF"].ToString().PadRight(17, ' '));
                            linha.Append(dr["SENHA_CANCELAMENTO_TEF"].ToString().PadRight(17, ' '));
                            linha.Append(dr["SENHA_DESBLOQ_REGRA_CREDITO"].ToString().PadRight(17, ' '));
                            if (!string.IsNullOrEmpty(dr["PERC_LIMITE_DESC_INCOND"].ToString()))
                                linha.Append(dr["PERC_LIMITE_DESC_INCOND"].ToString().PadRight(7, ' '));
                            else
                                linha.Append("0".PadRight(7, ' '));
                                
                            if (acumulador.ToString().Length == 0)
                                acumulador.Append(linha);
                            else
                            {
                                acumulador.AppendLine("");
                                acumulador.Append(linha);
                            }


                        }
                        catch (Exception erro)
                        {
                            // The message reads the code and name again. If that read also throws,
                            // the exception leaves the loop, and the outer catch returns an empty
                            // result.
                            sMsg = sMsg + "Erro ao gerar registro para Usuário do Caixa " + dr["COD_USUARIO"].ToString() + " - " + dr["NOME"].ToString().Trim() + ". Msg. Orig.: " + erro.Message;
                        }

                    }
                }


                DadosUserCxa = acumulador;
                return DadosUserCxa.ToString();
            }
            catch (Exception erro)
            {

                sMsg = sMsg + "Erro ao processar dados para registros de Usuários do Caixa. Msg. Orig.:" + erro.Message;
                return "";
            }
        }
    }    

    public class ControleSangria
    {
        /// <summary>
        /// Controle de Sangria Formas de pagamento - Busca dos parametros por forma de pagto
        /// </summary>
        public static string Executar(int pCOD_EMP, int pCOD_CAIXA, out string sMsg)
        {
            StringBuilder DadosContSangr = new StringBuilder();
            StringBuilder acumulador = new StringBuilder();

            sMsg = "";
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando cmd = new Comando(conn, "PRC_GERA_CONTROLE_SANGRIA_PDV");
                    cmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                    cmd.AddParametro("@PCOD_CAIXA", pCOD_CAIXA);

                    IDataReader dr = (IDataReader)cmd.ExecutaStoredProc(ReturnType.DataReader);

                    while (dr.Read())
                    {
                        StringBuilder linha = new StringBuilder();
                        try
                        {

                            //Controle de Sangria Formas de pagamento
                            linha.Append("SAN".PadRight(4, ' '));
                            // NULL amounts become 0, while present amounts keep the database's
                            // text form padded to 14. With all values present and fitting, a SAN
                            // record is 43 characters (4 + 14 + 14 + 11).
                            if (!string.IsNullOrEmpty(dr["VALOR_INICIO"].ToString()))
                                linha.Append(dr["VALOR_INICIO"].ToString().PadRight(14, ' '));
                            else
                                linha.Append("0".PadRight(14, ' '));
                            if (!string.IsNullOrEmpty(dr["VALOR_BLOQUEIO"].ToString()))
                                linha.Append(dr["VALOR_BLOQUEIO"].ToString().PadRight(14, ' '));
                            else
                                linha.Append("0".PadRight(14, ' '));
                            // The blocking time is read as Int32 and written as decimal digits in
                            // an 11-character field; NULL gives 0.
                            if (!string.IsNullOrEmpty(dr["TEMPO_BLOQUEIO"].ToString()))
                            {
                                int iCod = (int)Converter.DataReaderToVar(dr, "TEMPO_BLOQUEIO", DbType.Int32);
                                linha.Append(iCod.ToString().PadRight(11, ' '));
                            }
                            else
                                linha.Append("0".PadRight(11, ' '));


                            if (acumulador.ToString().Length == 0)
                                acumulador.Append(linha);
                            else
                            {
                                acumulador.AppendLine("");
                                acumulador.Append(linha);
                            }


                        }
                        catch (Exception erro)
                        {
                            // The message also reads COD_FORMA from the same row. As in the other
                            // classes, the failing row is left out of the result.
                            sMsg = sMsg + "Erro ao gerar registro para Controle de Sangria : Valor Início " + dr["COD_FORMA"].ToString() + " - Valor de Bloqueio " + dr["VALOR_BLOQUEIO"].ToString().Trim() + " - Tempo de Bloqueio " + dr["TEMPO_BLOQUEIO"].ToString().Trim() + ". Msg. Orig.: " + erro.Message;
                        }

                    }
                }


                DadosContSangr = acumulador;
                return DadosContSangr.ToString();
            }
            catch (Exception erro)
            {

                sMsg = sMsg + "Erro ao processar dados para registros de Controle de Sangria. Msg. Orig.:" + erro.Message;
                return "";
            }
        }
    }

}
