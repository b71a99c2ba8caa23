using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace CSB
{
    public static class FTP
    {
        /// <summary>Nomes dos arquivos da pasta do servidor FTP.</summary>
        public static List<string> ListaArqsFTP(string host, string pasta, string usuario, string senha)
        {
            List<string> arquivos = new List<string>();
            // An empty file name leaves the URL ending at the folder's slash, which is what a
            // directory listing needs.
            FtpWebRequest req = Requisicao(host, pasta, "", usuario, senha, WebRequestMethods.Ftp.ListDirectory);
            using (WebResponse resp = req.GetResponse())
            using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
            {
                string linha;
                while ((linha = sr.ReadLine()) != null)
                    if (linha.Trim() != "")
                        arquivos.Add(Path.GetFileName(linha.Trim()));
            }
            return arquivos;
        }

        /// <summary>Baixa cada arquivo da lista para a pasta local; false se algum falhar.</summary>
        public static bool DownloadArqsFTP(string host, string pasta, string usuario, string senha, List<string> arquivos, string pastaLocal)
        {
            try
            {
                // Stops at the first failing file and returns false. Earlier downloads stay on
                // disk, and File.Create overwrites existing local files. Exceptions other than
                // WebException and IOException propagate.
                foreach (string arquivo in arquivos)
                {
                    FtpWebRequest req = Requisicao(host, pasta, arquivo, usuario, senha, WebRequestMethods.Ftp.DownloadFile);
                    using (WebResponse resp = req.GetResponse())
                    using (Stream origem = resp.GetResponseStream())
                    using (FileStream destino = File.Create(Path.Combine(pastaLocal, arquivo)))
                        origem.CopyTo(destino);
                }
                return true;
            }
            catch (WebException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
        }

        private static FtpWebRequest Requisicao(string host, string pasta, string arquivo, string usuario, string senha, string metodo)
        {
            string url = host.StartsWith("ftp://", StringComparison.OrdinalIgnoreCase) ? host : "ftp://" + host;
            url = url.TrimEnd('/') + "/";
            if (!string.IsNullOrEmpty(pasta) && pasta.Trim('/') != "")
                url += pasta.Trim('/') + "/";
            FtpWebRequest req = (FtpWebRequest)WebRequest.Create(url + arquivo);
            req.Method = metodo;
            req.Credentials = new NetworkCredential(usuario, senha);
            return req;
        }
    }
}
