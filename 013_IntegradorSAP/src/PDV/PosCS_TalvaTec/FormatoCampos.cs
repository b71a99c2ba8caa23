using System;
using System.Globalization;

namespace Integrador_SAP.PDV.PosCS_TalvaTec
{
    /// <summary>
    /// Static helpers that turn ERP values into fixed-width fields for the TalvaTec export. Every
    /// helper rethrows any failure as a new Exception that names the record type and the field, so
    /// the caller can tell which field broke.
    /// </summary>
    public class FormatoCampos
    {
        /// <summary>
        /// Trims the input and left-pads it with zeros to Tamanho through StrZero. Input longer
        /// than Tamanho after trimming is rejected, never cut, because dropping digits would change
        /// the number.
        /// </summary>
        public static string CampoNumerico(string TipoRegistro, string NomeCampo, string Entrada, int Tamanho)
        { 
            string Saida = "";

            try
            {
                Saida = Entrada.Trim();

                // A null Entrada throws at Trim above and lands in the same catch, so null and
                // oversize inputs both come out as the wrapped exception.
                if (Saida.Length > Tamanho)
                    throw new Exception("Erro: Valor de Entrada possui mais caracteres que o permitido para saída Numérico TalvaTec Registro " + TipoRegistro + " - Campo " + NomeCampo + ". Operação cancelada!");
                else
                    Saida = CSB.Formatar.StrZero(Saida, Tamanho);
            }
            catch (Exception e)
            {
                Saida = "";
                // The inner message is appended, so an oversize error arrives with both the outer
                // and the inner text.
                throw new Exception("Erro: Não foi possível realizar conversão TalvaTec Campo Numérico - Registro " + TipoRegistro + " - Campo " + NomeCampo + ". Msg. Orig: " + e.Message);
            }

            return Saida;
        }



        /// <summary>
        /// Removes single quotes, double quotes and semicolons before measuring length. For example
        /// "a;b" counts as 2 characters. With SubStr true, overlong text is cut to Tamanho; with it
        /// false, overlong text throws.
        /// </summary>
        public static string CampoCaractere(string TipoRegistro, string NomeCampo, string Entrada, int Tamanho, bool SubStr)
        {
            string Saida = "";

            try
            {
                // Characters are stripped before Trim, so spaces left next to a removed quote are
                // trimmed away as well.
                Saida = Entrada.Replace("'", "").Replace("\"", "").Replace(";", "").Trim();

                if (Saida.Length > Tamanho)
                {
                    if (SubStr)
                        Saida = Saida.Substring(0, Tamanho);
                    else
                        throw new Exception("Erro: Valor de Entrada possui mais caracteres que o permitido para saída Caractere TalvaTec Registro " + TipoRegistro + " - Campo " + NomeCampo + ". Operação cancelada!");
                }

            }
            catch (Exception e)
            {
                Saida = "";
                throw new Exception("Erro: Não foi possível realizar conversão TalvaTec Campo Caractere - Registro " + TipoRegistro + " - Campo " + NomeCampo + ". Msg. Orig: " + e.Message);
            }

            return Saida;
        }



        /// <summary>
        /// Builds "integer.decimals" with the integer part zero-padded to TamanhoInteiro. The
        /// length check allows integer, decimals and one separator, so with 5 and 2 at most 8
        /// characters pass.
        /// </summary>
        public static string CampoMonetario(string TipoRegistro, string NomeCampo, decimal Entrada, int TamanhoInteiro, int TamanhoDecimal)
        {
            string Saida = "";

            try
            {
                // The value is rounded to TamanhoDecimal places first, so a value with more scale
                // fits the field.
                Entrada = Math.Round(Entrada, TamanhoDecimal, MidpointRounding.AwayFromZero);

                // The value is printed with the invariant culture, so the split below on '.'
                // does not depend on the current culture's decimal separator.
                if (Entrada.ToString(CultureInfo.InvariantCulture).Trim().Length <= TamanhoInteiro + TamanhoDecimal + 1)
                {
                    String[] num = Entrada.ToString(CultureInfo.InvariantCulture).Trim().Split('.');

                    // A whole number has no separator, so an empty decimal part is added and then
                    // filled with zeros. For example 12 with 4 and 2 gives "0012.00".
                    if (num.Length < 2)
                        num = new String[] { num[0], "" };

                    // Only pads the decimals; the rounding above leaves no extra decimal digits.
                    while (num[1].Length < TamanhoDecimal)
                        num[1] = num[1] + "0";
                    
                    num[0] = CSB.Formatar.StrZero(num[0], TamanhoInteiro);

                    // The output always uses '.' whatever separator the input had.
                    Saida = num[0] + "." + num[1];
                }
                else
                    throw new Exception("Erro: Valor de Entrada possui mais caracteres que o permitido para saída Monetário TalvaTec Registro " + TipoRegistro + " - Campo " + NomeCampo + ". Operação cancelada!");
            }
            catch (Exception e)
            {
                Saida = "";
                throw new Exception("Erro: Não foi possível realizar conversão TalvaTec Campo Monetário - Registro " + TipoRegistro + " - Campo " + NomeCampo + ". Msg. Orig: " + e.Message);
            }

            return Saida;
        }



        /// <summary>
        /// Fixed 8-character date, for example 2023-05-09 becomes "20230509".
        /// </summary>
        public static string CampoData(string TipoRegistro, string NomeCampo, DateTime Entrada)
        {
            string Saida = "";

            try
            {
                Saida = Entrada.ToString("yyyyMMdd");
            }
            catch (Exception e)
            {
                Saida = "";
                throw new Exception("Erro: Não foi possível realizar conversão TalvaTec Campo Data - Registro " + TipoRegistro + " - Campo " + NomeCampo + ". Msg. Orig: " + e.Message);
            }

            return Saida;
        }



        /// <summary>
        /// Accepts a text date and only removes hyphens and trims, so "2023-05-09" becomes
        /// "20230509". Any other layout passes through unchecked.
        /// </summary>
        public static string CampoData(string TipoRegistro, string NomeCampo, string Entrada)
        {
            string Saida = "";

            try
            {
                Saida = Entrada.Replace("-", "").Trim();
            }
            catch (Exception e)
            {
                Saida = "";
                throw new Exception("Erro: Não foi possível realizar conversão TalvaTec Campo Data - Registro " + TipoRegistro + " - Campo " + NomeCampo + ". Msg. Orig: " + e.Message);
            }

            return Saida;
        }



        /// <summary>
        /// Fixed 6-character time on a 24-hour clock, for example 14:05:09 becomes "140509".
        /// </summary>
        public static string CampoHora(string TipoRegistro, string NomeCampo, DateTime Entrada)
        {
            string Saida = "";

            try
            {
                Saida = Entrada.ToString("HHmmss");
            }
            catch (Exception e)
            {
                Saida = "";
                throw new Exception("Erro: Não foi possível realizar conversão TalvaTec Campo Hora - Registro " + TipoRegistro + " - Campo " + NomeCampo + ". Msg. Orig: " + e.Message);
            }

            return Saida;
        }



        /// <summary>
        /// Only colons are removed, so "14:05:09" becomes "140509". The length is not checked.
        /// </summary>
        public static string CampoHora(string TipoRegistro, string NomeCampo, string Entrada)
        {
            string Saida = "";

            try
            {
                Saida = Entrada.Replace(":", "").Trim();
            }
            catch (Exception e)
            {
                Saida = "";
                throw new Exception("Erro: Não foi possível realizar conversão TalvaTec Campo Hora - Registro " + TipoRegistro + " - Campo " + NomeCampo + ". Msg. Orig: " + e.Message);
            }

            return Saida;
        }



        //Codificação de situações tributárias
        public static string RetSitTribICMS(string CST_UP)
        {
            //Situacao Tributaria Default
            string SIT_TRIB_TalvaTec = "9";

            //Tributado Integralmente - CST - 00
            //Tributado Integralmente pelo ICMS ST - CST - 101
            //Tributado Integralemnte pelo ICMS ST com redução-CST - 102
            if ((CST_UP == "00") || (CST_UP == "101") || (CST_UP == "102"))
                SIT_TRIB_TalvaTec = "0";

            //Tributada com cobrança do icms por ST - CST - 10
            //Tributada com cobrança do icms por ST com Outros - CST - 201
            //Tributada com cobrança do icms por ST redução - CST - 202
            else if ((CST_UP == "10") || (CST_UP == "201") || (CST_UP == "202"))
            SIT_TRIB_TalvaTec = "1";

            //Com Redução de Base de Cálculo 
            //Tributado Icms com redução de base de calculo - CST - 20
            else if (CST_UP == "20")
                SIT_TRIB_TalvaTec = "2";

            //Isenta ou não tributada com Cobrança do Icms por Sub. Tributária
            //Isenta ou não tributada com Cobrança do Icms por Sub. Tributária - CST - 30
            else if (CST_UP == "30")
                SIT_TRIB_TalvaTec = "3";

            //Isenta (40)
            //Não Tributada (41)
            //Ímune (50)
            //Não tributada Com Cobrança do ICMS por Substituição Tributária (60)
            else if ((CST_UP == "40") || (CST_UP == "103") || (CST_UP == "203"))
            SIT_TRIB_TalvaTec = "4";

            else if ((CST_UP == "41") || (CST_UP == "300") || (CST_UP == "400"))
                SIT_TRIB_TalvaTec = "A";

            else if (CST_UP == "50")
                SIT_TRIB_TalvaTec = "5";

            //Suspensão (51)
            else if (CST_UP == "51")
                SIT_TRIB_TalvaTec = "B";

            else if ((CST_UP == "60") || (CST_UP == "500"))
                SIT_TRIB_TalvaTec = "6";

            //Outros (70)
            else if (CST_UP == "70")
                SIT_TRIB_TalvaTec = "7";

            //Outros (90)
            else if ((CST_UP == "90") || (CST_UP == "900"))
                SIT_TRIB_TalvaTec = "9";

            // Any code not listed, including null, falls through to the default "9".
            return SIT_TRIB_TalvaTec;
        }



        //Codificação - Diretorio de Pesquisa Fiscal
        public static string RetDirFiscICMS(string SIT_TRIB_TalvaTec)
        {
            //Diretorio de Pesquisa Default
            string DIR_FISC_TalvaTec = "IC9";

            // Takes the output of RetSitTribICMS. "4" and "A" share IC4, "B" maps to IC9 like the
            // default, and anything else, including "9", gives IC9.
            if (SIT_TRIB_TalvaTec == "0")
                DIR_FISC_TalvaTec = "IC0";

            else if (SIT_TRIB_TalvaTec == "1")
                DIR_FISC_TalvaTec = "IC1";

            else if (SIT_TRIB_TalvaTec == "2")
                DIR_FISC_TalvaTec = "IC2";

            else if (SIT_TRIB_TalvaTec == "3")
                DIR_FISC_TalvaTec = "IC3";

            else if ((SIT_TRIB_TalvaTec == "4") || (SIT_TRIB_TalvaTec == "A"))
                DIR_FISC_TalvaTec = "IC4";

            else if (SIT_TRIB_TalvaTec == "5")
                DIR_FISC_TalvaTec = "IC5";

            else if (SIT_TRIB_TalvaTec == "B")
                DIR_FISC_TalvaTec = "IC9";

            else if (SIT_TRIB_TalvaTec == "6")
                DIR_FISC_TalvaTec = "IC6";

            else if (SIT_TRIB_TalvaTec == "7")
                DIR_FISC_TalvaTec = "IC7";

            return DIR_FISC_TalvaTec;
        }
    }
}
