using System;
using System.Globalization;

namespace CSB
{
    public static class Validar
    {
        // Valores "vazios" que o Comando envia como NULL
        public static bool IsEmpty(string valor) { return string.IsNullOrWhiteSpace(valor); }
        public static bool IsEmpty(int valor) { return valor == 0; }
        public static bool IsEmpty(short valor) { return valor == 0; }
        public static bool IsEmpty(long valor) { return valor == 0; }
        public static bool IsEmpty(decimal valor) { return valor == 0; }
        public static bool IsEmpty(double valor) { return valor == 0; }
        public static bool IsEmpty(DateTime valor) { return valor == DateTime.MinValue; }

        #region Campos vindos do SAP (RFC)

        /// <summary>Texto do campo sem espaços nas pontas; nunca null.</summary>
        public static string TrataCampoStringRFC(this object valor)
        {
            return valor == null ? "" : valor.ToString().Trim();
        }

        public static double TrataCampoDoubleRFC(this object valor) { return (double)NumeroRFC(valor); }
        public static int TrataCampoIntRFC(this object valor) { return (int)NumeroRFC(valor); }
        public static decimal TrataCampoDecimalRFC(this object valor) { return NumeroRFC(valor); }

        /// <summary>
        /// Número em texto do SAP ("1234.50", "12.00-" para negativo, "1.234,50"); vazio vale 0.
        /// </summary>
        private static decimal NumeroRFC(object valor)
        {
            string s = TrataCampoStringRFC(valor).Replace(" ", "");
            bool negativo = s.EndsWith("-");
            if (negativo)
                s = s.Substring(0, s.Length - 1);
            if (s == "")
                return 0;

            int ponto = s.LastIndexOf('.'), virgula = s.LastIndexOf(',');
            if (virgula > ponto)
                s = s.Replace(".", "").Replace(',', '.');
            else if (virgula >= 0)
                s = s.Replace(",", "");

            decimal numero = decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
            return negativo ? -numero : numero;
        }

        /// <summary>
        /// Data do SAP (yyyyMMdd, yyyy-MM-dd, dd.MM.yyyy ou ddMMyyyy) como texto dd/MM/yyyy;
        /// data inicial do SAP ("00000000") ou vazia vira "".
        /// </summary>
        public static string TrataCampoDataRFC(this object valor)
        {
            DateTime? data = DataRFC(TrataCampoStringRFC(valor));
            return data.HasValue ? data.Value.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) : "";
        }

        // RFC_Marcas: mesmo tratamento, o campo chega num registro texto com as mesmas formas de data
        public static string TrataCampoDataRFC_2(this object valor)
        {
            return TrataCampoDataRFC(valor);
        }

        /// <summary>Data lida do SQL (texto) no formato do SAP, yyyyMMdd; vazia vira "00000000".</summary>
        public static string TrataCampoDataSQLparaRFC(string valor)
        {
            DateTime? data = DataRFC(TrataCampoStringRFC(valor));
            return data.HasValue ? data.Value.ToString("yyyyMMdd", CultureInfo.InvariantCulture) : "00000000";
        }

        private static readonly string[] FormatosData =
        {
            "yyyyMMdd", "yyyy-MM-dd", "dd.MM.yyyy", "dd/MM/yyyy", "ddMMyyyy",
            "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd HH:mm:ss.fff", "dd/MM/yyyy HH:mm:ss"
        };

        private static DateTime? DataRFC(string s)
        {
            if (s.Trim('0', '.', '-', '/', ' ', ':') == "")
                return null;
            DateTime data;
            // yyyyMMdd vem antes de ddMMyyyy: num ddMMyyyy o "mês" lido como yyyyMMdd seria 19 ou 20
            if (DateTime.TryParseExact(s, FormatosData, CultureInfo.InvariantCulture, DateTimeStyles.None, out data))
                return data;
            return DateTime.Parse(s, CultureInfo.CurrentCulture);
        }

        #endregion
    }
}
