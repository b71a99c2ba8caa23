/*
 * Checks Converter.DataValueToVar, which turns a database value into the type of a DbType, and the
 * string extensions that clean SAP RFC numbers and dates.
 */
using System;
using System.Data;
using CSB;
using Xunit;

namespace AFV.Tests
{
    public class CsbTests
    {
        [Theory]
        [InlineData(null, DbType.String, "")]
        [InlineData(null, DbType.Int32, 0)]
        [InlineData("  7 ", DbType.Int32, 7)]
        [InlineData("AB   ", DbType.String, "AB")]
        public void Converter_gives_the_type_of_the_DbType_and_its_default_for_DBNull(object valor, DbType tipo, object esperado)
        {
            // DBNull gives the type's default, and text is trimmed before it is converted.
            Assert.Equal(esperado, Converter.DataValueToVar(valor ?? DBNull.Value, tipo));
        }

        [Fact]
        public void Converter_converts_between_numeric_types_and_reads_brazilian_text()
        {
            // 12.6 becomes 13, so the value is rounded; in "1.234,5" the dot is read as a
            // thousands separator and the comma as the decimal point.
            Assert.Equal(13, (int)Converter.DataValueToVar(12.6m, DbType.Int32));
            Assert.Equal(1234.5m, (decimal)Converter.DataValueToVar("1.234,5", DbType.Decimal));
            Assert.Equal(0m, (decimal)Converter.DataValueToVar(DBNull.Value, DbType.Decimal));
            Assert.Equal(DateTime.MinValue, (DateTime)Converter.DataValueToVar(DBNull.Value, DbType.DateTime));
        }

        [Theory]
        [InlineData("1234.50", 1234.5)]
        [InlineData("12.00-", -12)]
        [InlineData("", 0)]
        public void RFC_numbers_are_cleaned_the_SAP_way(string sap, double esperado)
        {
            // A trailing minus makes the number negative, so "12.00-" gives -12.
            Assert.Equal((decimal)esperado, sap.TrataCampoDecimalRFC());
        }

        [Theory]
        [InlineData("20240315", "15/03/2024")]
        [InlineData("15032024", "15/03/2024")]
        [InlineData("00000000", "")]
        public void RFC_dates_become_ten_character_dates(string sap, string esperado)
        {
            // Year-first and day-first inputs give the same date, and all zeros give an empty
            // string.
            Assert.Equal(esperado, sap.TrataCampoDataRFC());
        }
    }
}
