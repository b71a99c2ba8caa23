// CryptoSCVA devolve o valor sem alteração: o algoritmo original não faz parte dos fontes do
// projeto e não foi reconstruído.
namespace CSB
{
    public static class Criptografia
    {
        public static string CryptoSCVA(string valor, string modo, string tipo)
        {
            return valor;
        }
    }
}
