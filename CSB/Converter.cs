/*
 * Converts database values to CLR values chosen by a DbType, and adds small text helpers for
 * dates, web service text and DATAPACKET type codes. The DataReaderToVar overloads read a column
 * by index or by name and hand the value to DataValueToVar. DataValueToVar picks the target type
 * with TipoClr, turns null-like input into that type's default, and converts everything else with
 * the current culture.
 */
using System;
using System.Data;
using System.Globalization;
using System.Net;
using System.Text;

namespace CSB
{
    public static class Converter
    {
        /// <summary>
        /// Valor da coluna convertido para o tipo CLR do DbType (caixa pronta para unboxing);
        /// nulo vira o padrão do tipo ("" para texto).
        /// </summary>
        public static object DataReaderToVar(IDataReader dr, int coluna, DbType tipo)
        {
            return DataValueToVar(dr.GetValue(coluna), tipo);
        }

        public static object DataReaderToVar(IDataReader dr, string coluna, DbType tipo)
        {
            return DataValueToVar(dr[coluna], tipo);
        }

        public static T DataReaderToVar<T>(IDataReader dr, int coluna, DbType tipo)
        {
            object valor = DataReaderToVar(dr, coluna, tipo);
            // If the boxed value is already a T it is unboxed; otherwise it is converted, e.g. an
            // Int32 column requested as long.
            return valor is T ? (T)valor : (T)Convert.ChangeType(valor, typeof(T), CultureInfo.CurrentCulture);
        }

        public static object DataValueToVar(object valor, DbType tipo)
        {
            Type t = TipoClr(tipo);
            string texto = valor as string;
            // Only non-string targets are trimmed, so "  12 " parses as 12. String targets keep
            // their leading spaces and lose only trailing ones.
            if (texto != null && t != typeof(string))
                valor = texto = texto.Trim();

            // null, DBNull and blank text give "" for strings and the type default otherwise: 0,
            // false or DateTime.MinValue.
            if (valor == null || valor is DBNull || texto == "")
                return t == typeof(string) ? "" : Activator.CreateInstance(t);

            if (t == typeof(string))
                return Convert.ToString(valor, CultureInfo.CurrentCulture).TrimEnd();
            // Text booleans are true only for "1", "S" or "true" (case ignored). Any other text is
            // false, and non-text values go to ChangeType.
            if (t == typeof(bool) && texto != null)
                return texto == "1" || texto.Equals("S", StringComparison.OrdinalIgnoreCase) || texto.Equals("true", StringComparison.OrdinalIgnoreCase);
            // Numeric text is parsed as decimal first so thousands separators and exponents work,
            // e.g. "1.5E3" becomes 1500 before the cast to int. DateTime text skips this and is
            // parsed by ChangeType.
            if (texto != null && t != typeof(DateTime))
                valor = decimal.Parse(texto, NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.CurrentCulture);
            return Convert.ChangeType(valor, t, CultureInfo.CurrentCulture);
        }

        private static Type TipoClr(DbType tipo)
        {
            // DbTypes not listed, such as Guid or Binary, are treated as string.
            switch (tipo)
            {
                case DbType.Byte: return typeof(byte);
                case DbType.Int16: return typeof(short);
                case DbType.Int32: return typeof(int);
                case DbType.Int64: return typeof(long);
                case DbType.Decimal:
                case DbType.Currency:
                case DbType.VarNumeric: return typeof(decimal);
                case DbType.Double: return typeof(double);
                case DbType.Single: return typeof(float);
                case DbType.Date:
                case DbType.DateTime:
                case DbType.DateTime2: return typeof(DateTime);
                case DbType.Boolean: return typeof(bool);
                default: return typeof(string);
            }
        }

        /// <summary>Data formatada; DateTime.MinValue (data vazia) vira "".</summary>
        public static string DateTimeToString(DateTime data, string formato)
        {
            // Pairs with DataValueToVar, which returns DateTime.MinValue for an empty date column.
            return data == DateTime.MinValue ? "" : data.ToString(formato, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Limpa texto trocado com web services: remove caracteres inválidos em XML; com
        /// pRecebido (texto vindo do serviço) também decodifica entidades HTML e tira espaços das pontas.
        /// </summary>
        public static string CnvStringWS(string texto, bool pRecebido)
        {
            if (texto == null)
                return "";
            if (pRecebido)
                texto = WebUtility.HtmlDecode(texto).Trim();

            StringBuilder sb = new StringBuilder(texto.Length);
            foreach (char c in texto)
                if (c == '\t' || c == '\n' || c == '\r' || (c >= ' ' && c != '\uFFFE' && c != '\uFFFF'))
                    sb.Append(c);
            return sb.ToString();
        }

        /// <summary>fieldtype do DATAPACKET (XML do ClientDataSet) para o nome do tipo CLR da coluna.</summary>
        public static string retornarTipoDado(string tipoClr)
        {
            // Takes a CLR type name and returns the fieldtype code, e.g. "Int32" gives "i4". Names
            // not listed, such as Single or Byte, give "string".
            switch (tipoClr)
            {
                case "Int32": return "i4";
                case "Int16": return "i2";
                case "Int64": return "i8";
                case "Decimal": return "fixed";
                case "Double": return "r8";
                case "DateTime": return "dateTime";
                case "Boolean": return "boolean";
                default: return "string";
            }
        }
    }
}
