namespace CSB
{
    public enum ReturnType
    {
        DataSet = 0, DataReader = 1, Xml = 2,
        // Outros nomes usados no projeto para os mesmos retornos
        DATASET = DataSet, DataSetType = DataSet, Data = DataSet, RecordSet = DataSet,
        IDataReader = DataReader, Reader = DataReader, DATAREADER = DataReader, DataReaderType = DataReader,
        DataReaderCloseConnection = DataReader, UnicoReader = DataReader, Select = DataReader, ObjetoDataTable = DataReader
    }

    public enum TamanhoString
    {
        FixLength = 0, VarLength = 1,
        Fixo = FixLength, Igual = FixLength, ColTamanhoFixo = FixLength, Data = FixLength,
        Variavel = VarLength, Minimo = VarLength, ColTamanhoString = VarLength, Tam5 = VarLength, Tam_10 = VarLength,
        StringSize30 = VarLength, Valor = VarLength, Valor8 = VarLength, String = VarLength,
        // Tamanhos por extenso: o valor é o tamanho em caracteres (um coincide com VarLength)
        um = 1, dois = 2, cinco = 5, oito = 8, dez = 10, catorze = 14, dezoito = 18, vinte = 20,
        trinta = 30, quarenta = 40, cinquenta = 50, oitenta = 80, cem = 100, duzentos = 200
    }

    public enum FormatoString { Normal, Maiuscula, Minuscula }

    public static class ParameterSize
    {
        public const int Parametro3 = 3;
    }

    public static class Parametros
    {
        public enum PREENCHIMENTO { }  // só importado por alias (RFC_CentroCondPagto), sem uso
    }
}
