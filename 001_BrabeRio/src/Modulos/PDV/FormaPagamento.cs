/*
 * Builds a fixed-width text export of payment forms for one company and cash register from the
 * rows of PRC_GERA_FORMA_PAGTO_PDV. Each row becomes one record starting with FPG, and records are
 * joined by line breaks with none after the last. Problems are reported through sMsg instead of
 * being thrown. A failing row is skipped and its message appended, while a failure outside the row
 * loop returns an empty string.
 */
using System;
using System.Linq;
using System.Text;
using CAD_MSSQL;
using System.Data;
using CSB;

namespace BrabeRio.Modulos.PDV
{
    public class FormaPagamento
    {
        /// <summary>
        /// sMsg starts empty and messages are concatenated without separators, so callers should
        /// check it even when the returned text is not empty.
        /// </summary>
        public static string Executar(int pCOD_EMP, int pCOD_CAIXA, out string sMsg)
        {
            StringBuilder sArquivoFormato = new StringBuilder();
            sMsg = "";
            try
            {
                using (Conexao db = new Conexao())
                {
                    Comando dbComando = new Comando(db, "PRC_GERA_FORMA_PAGTO_PDV");
                    dbComando.AddParametro("@PCOD_EMP", pCOD_EMP);
                    dbComando.AddParametro("@PCOD_CAIXA", pCOD_CAIXA);

                    IDataReader leitor = (IDataReader)dbComando.ExecutaStoredProc(ReturnType.DataReader);
                    while (leitor.Read())
                    {
                        // Each record is built in its own builder and appended only at the end, so
                        // a row that throws midway leaves no partial record in the output.
                        StringBuilder sFormato = new StringBuilder();
                        try
                        {
                            // Field widths are 4, 11, 31, 11, 11, 3, 11 and 11, 93 characters in
                            // all. PadRight only pads, so a longer value widens the record instead
                            // of being cut.
                            sFormato.Append("FPG".PadRight(4, ' ')); //01 Identificador - 04
                            // Null or empty numeric columns are written as 0. For example,
                            // COD_FORMA 7 gives "7" plus ten spaces, and a missing value gives "0"
                            // plus ten spaces.
                            if(!string.IsNullOrEmpty(leitor["COD_FORMA"].ToString()))
                            {
                                int iCOD_FORMA = (int)Converter.DataReaderToVar(leitor, "COD_FORMA", DbType.Int32);
                                sFormato.Append(iCOD_FORMA.ToString().PadRight(11, ' ')); //02 Numérico código da Forma de pagamento -M - 11                                
                            }
                            else
                                sFormato.Append((0).ToString().PadRight(11, ' '));
                            // Text columns are not checked: a database null becomes an empty
                            // string, so the field is all spaces.
                            sFormato.Append(leitor["DESCRICAO"].ToString().PadRight(31, ' ')); //03 Alfanumérico Descrição da Forma de pagamento -M - 31
                            if (!string.IsNullOrEmpty(leitor["COD_MODPAGTO"].ToString()))
                            {
                                int iCOD_MODPAGTO = (int)Converter.DataReaderToVar(leitor, "COD_MODPAGTO", DbType.Int32);
                                sFormato.Append(iCOD_MODPAGTO.ToString().PadRight(11, ' '));//04 numerico Códugio do modelo de pagamento -M - 11
                            }
                            else
                                sFormato.Append((0).ToString().PadRight(11, ' '));

                            if (!string.IsNullOrEmpty(leitor["TIPO_OPERACAO_CARTAO"].ToString()))
                            {
                                int iTIPO_OPERACAO_CARTAO = (int)Converter.DataReaderToVar(leitor, "TIPO_OPERACAO_CARTAO", DbType.Int32);
                                sFormato.Append(iTIPO_OPERACAO_CARTAO.ToString().PadRight(11, ' '));//05 numerico Código da operação do cartão - M - 11
                            }
                            else
                                sFormato.Append((0).ToString().PadRight(11, ' '));

                            sFormato.Append(leitor["COD_BANDEIRA_CARTAO_NFCE"].ToString().PadRight(3, ' ')); //06 alfanumério Código da bandeira do cartão -M - 3

                            if (!string.IsNullOrEmpty(leitor["RANGE_PARC_INI"].ToString()))
                            {
                                int iRANGE_PARC_INI = (int)Converter.DataReaderToVar(leitor, "RANGE_PARC_INI", DbType.Int32);
                                sFormato.Append(iRANGE_PARC_INI.ToString().PadRight(11, ' '));//07 numerico Qtde inicial de Parcelas permitidas - M - 11
                            }
                            else
                                sFormato.Append((0).ToString().PadRight(11, ' '));
                            if (!string.IsNullOrEmpty(leitor["RANGE_PARC_FIM"].ToString()))
                            {
                                int iRANGE_PARC_FIM = (int)Converter.DataReaderToVar(leitor, "RANGE_PARC_FIM", DbType.Int32);
                                sFormato.Append(iRANGE_PARC_FIM.ToString().PadRight(11, ' '));//08 numerico Qtde final de Parcelas permitidas  - M - 11
                            }
                            else
                                sFormato.Append((0).ToString().PadRight(11, ' '));

                            // The line break is added before every record except the first, so the
                            // text has no trailing line break.
                            if (sArquivoFormato.ToString().Length == 0)
                                sArquivoFormato.Append(sFormato);
                            else
                            {
                                sArquivoFormato.AppendLine("");
                                sArquivoFormato.Append(sFormato);
                            }
                        }
                        catch (Exception erro)
                        {
                            // The message reads the raw column values, so a row that fails during
                            // conversion still names its code and description.
                            sMsg = sMsg + "Erro ao gerar registro para Forma de Pagamento " + leitor["COD_FORMA"].ToString() + " - " + leitor["DESCRICAO"].ToString().Trim() + ". Msg. Orig.: " + erro.Message;
                        }
                    }
                }

                return sArquivoFormato.ToString();
            }
            catch (Exception erro)
            {
                // Reached on connection or reader errors. Records already built are discarded and
                // an empty string is returned.
                sMsg = sMsg + "Erro ao processar dados para registros de Formas de Pagamento. Msg. Orig.:" + erro.Message;
                return "";
            }
        }
    }
}
