/*
 * Static converters between DataRow values, typed values and the "S"/"N" flag. Every reader goes
 * through ToString, so a DBNull column becomes "", which maps to 0, decimal zero, false or an
 * empty date string.
 */
using System;
using System.Data;

namespace UpIntegracaoB2B
{
    class UpB2BHelpers
    {
        public static long GetValueAsLong(DataRow Row, string ColumnName)
        {
            string _Value = GetValueAsString(Row, ColumnName);
            // Non-empty text is parsed with the current culture. A non-numeric value throws
            // FormatException, and a value past the type's range throws OverflowException.
            return (_Value == "") ? 0 : Int64.Parse(_Value);
        }

        public static int GetValueAsInt(DataRow Row, string ColumnName)
        {
            string _Value = GetValueAsString(Row, ColumnName);
            return (_Value == "") ? 0 : int.Parse(_Value);
        }

        public static Decimal GetValueAsDecimal(DataRow Row, string ColumnName)
        {
            string _Value = GetValueAsString(Row, ColumnName);
            return (_Value == "") ? decimal.Zero : Decimal.Parse(_Value);
        }

        public static bool GetValueAsBool(DataRow Row, string ColumnName)
        {
            // Case-sensitive: only an exact "S" is true, unlike ConvertBool(string), which
            // upper-cases its input first.
            return (GetValueAsString(Row, ColumnName) == "S");
        }

        public static string GetValueIntAsBoolChar(int Value)
        {
            return (Value==1) ? "S" : "N";
        }

        public static int GetValueBoolCharAsInt(DataRow Row, string ColumnName)
        {
            return (Row[ColumnName].ToString() == "S") ? 1 : 0;
        }

        public static string GetValueAsString(DataRow Row, string ColumnName)
        {
            return Row[ColumnName].ToString();
        }

        public static string GetValueAsStringDate(DataRow Row, string ColumnName)
        {
            string _Value = GetValueAsString(Row, ColumnName);
            // Parses the column's culture-formatted text, then writes it back out as
            // year-month-day.
            return (_Value == "") ? "" : DateTime.Parse(_Value).ToString("yyyy-MM-dd");
        }

        public static string GetValueAsStringDateTime(DataRow Row, string ColumnName)
        {
            string _Value = GetValueAsString(Row, ColumnName);
            return (_Value == "") ? "" : DateTime.Parse(_Value).ToString("yyyy-MM-dd HH:mm:ss");
        }

        public static bool ConvertBool(string Value)
        {
            return (Value.ToUpper() == "S");
        }

        public static string ConvertBool(bool Value)
        {
            return (Value) ? "S" : "N";
        }

        public static string ConvertStringDateToDate(string LogicalDatePS)
        {
            // Maps the all-zero date text to "" and returns any other input unchanged.
            return (LogicalDatePS == "0000-00-00 00:00:00") ? "" : LogicalDatePS;
        }
    }
}
