/*
 * GZip-compresses UTF-8 text to bytes and back. DescompactaToString reverses CompactarString.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

namespace CSB
{
    /// <summary>GZip do texto UTF-8 trocado com o web service dos palmtops (XML de distribuição e captura).</summary>
    public static class Zip
    {
        public static byte[] CompactarString(string texto)
        {
            byte[] dados = Encoding.UTF8.GetBytes(texto ?? "");
            using (MemoryStream ms = new MemoryStream())
            {
                // The GZipStream must be closed before ToArray so its final block and footer reach
                // the MemoryStream.
                using (GZipStream gz = new GZipStream(ms, CompressionMode.Compress))
                    gz.Write(dados, 0, dados.Length);
                return ms.ToArray();
            }
        }

        public static string DescompactaToString(this byte[] dados)
        {
            // null or empty input gives "" instead of a decompression error.
            if (dados == null || dados.Length == 0)
                return "";
            using (GZipStream gz = new GZipStream(new MemoryStream(dados), CompressionMode.Decompress))
            using (StreamReader sr = new StreamReader(gz, Encoding.UTF8))
                return sr.ReadToEnd();
        }
    }
}
