using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace CSB
{
    public static class Formatar
    {
        /// <summary>Zeros à esquerda até o tamanho; um valor maior não é cortado.</summary>
        public static string StrZero(string valor, int tamanho)
        {
            return (valor ?? "").Trim().PadLeft(tamanho, '0');
        }

        public static string StrZero(int valor, int tamanho)
        {
            return StrZero(valor.ToString(CultureInfo.InvariantCulture), tamanho);
        }

        /// <summary>
        /// Texto com exatamente o tamanho dado: cortado, ou completado com espaços à direita
        /// (pAlinharEsquerda) ou à esquerda.
        /// </summary>
        public static string StrEspaco(string valor, int tamanho, bool pAlinharEsquerda)
        {
            valor = valor ?? "";
            if (valor.Length > tamanho)
                valor = valor.Substring(0, tamanho);
            return pAlinharEsquerda ? valor.PadRight(tamanho) : valor.PadLeft(tamanho);
        }

        /// <summary>
        /// Data/hora gravada no nome do arquivo XML do segmento (ddMMyy_HHmm_ssfff, como os nomes
        /// que o serviço gera, ou yyyyMMddHHmmss); sem carimbo no nome, a hora atual.
        /// </summary>
        public static DateTime RetDtHrSegmento(string nomeArquivo)
        {
            Match m = Regex.Match(nomeArquivo ?? "", @"(\d{6}_\d{4}_\d{5})|(\d{14})");
            DateTime data;
            if (m.Success && DateTime.TryParseExact(m.Value, m.Groups[1].Success ? "ddMMyy_HHmm_ssfff" : "yyyyMMddHHmmss",
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out data))
                return data;
            return DateTime.Now;
        }

        /// <summary>Texto em maiúsculas, sem espaços nas pontas e cortado no tamanho.</summary>
        public static string TrataTxtTamanhoUp(string valor, int tamanho)
        {
            valor = (valor ?? "").Trim().ToUpper();
            return valor.Length > tamanho ? valor.Substring(0, tamanho) : valor;
        }
    }
}
