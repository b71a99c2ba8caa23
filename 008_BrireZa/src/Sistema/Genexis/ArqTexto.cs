/*
 * Writes, for one company and branch, a set of fixed-width text export files for each enabled
 * manufacturer, and records errors in the job log. Escreve.Executar reads the enabled
 * manufacturers into the static reader _dtFabri. For each row it builds a folder tree under the
 * configured server directory or the temp path. It then makes twelve builder calls in a fixed
 * order, and GeraArquivoTXT writes each returned text block into its own subfolder. The builders
 * read the current manufacturer's row through ArqTexto._dtFabri, so they see valid data only while
 * Executar's loop is on a row. Builder and write messages are collected and logged once at the
 * end; folder, manufacturer and whole-run failures are logged where they occur.
 */
using System;
using System.IO;
using System.Data.SqlClient;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using CAD_MSSQL;
using CSB;
using System.Data;
using BrireZa.Servico;
using Models = BrireZa.Sistema.Genexis;

namespace BrireZa.Sistema.Genexis
{
    /// <summary>
    /// Holds the manufacturer reader shared with the builder classes, and the nested class that
    /// drives the export and writes the files.
    /// </summary>
    public class ArqTexto
    {
        /// <summary>
        /// Set by Escreve.Executar to the reader over the enabled manufacturers. While the loop in
        /// Executar sits on a row, the builders read CNPJ and COD_FABRIC from it, so a builder
        /// called outside that loop has no current manufacturer to read.
        /// </summary>
        public static IDataReader _dtFabri;

        /// <summary>
        /// Has no fields of its own; all per-run data lives in locals of Executar, apart from the
        /// static reader of the outer class.
        /// </summary>
        public class Escreve
        {

            /// <summary>
            /// Cria arquivo de Integração Genexis
            /// </summary>
            public void Executar(int ID_JOB,Int32 pCOD_EMP, Int32 pCOD_DIV)
            {
                //Retorno
                String _LinhasTXT = "";
                //Conteúdo
                String _Linhas = "";
                //Mensagens
                String _sMsg01;

                String _Dir = "";
                //Data e hora para diferenciar os nomes dos arquivos
                String _DataSistemaddmmyyyy;
                String _DataSistemddmmyyyyhhmmssfff;
                String _DataSistemNome;
                // Reassigned before each write, so it only holds the name of the file being
                // written at that moment.
                String _NomeArquivo;

                // One list per export type, in the same order as the subfolders below. Each list
                // is cleared for every manufacturer and receives a single block from its builder,
                // which GeraArquivoTXT then writes as the whole file.
                IList<String> _Linha01 = new List<String>();
                IList<String> _Linha02 = new List<String>();
                IList<String> _Linha03 = new List<String>();
                IList<String> _Linha04 = new List<String>();
                IList<String> _Linha05 = new List<String>();
                IList<String> _Linha06 = new List<String>();
                IList<String> _Linha07 = new List<String>();
                IList<String> _Linha08 = new List<String>();
                IList<String> _Linha09 = new List<String>();
                IList<String> _Linha10 = new List<String>();
                IList<String> _Linha11 = new List<String>();
                IList<String> _Linha12 = new List<String>();

                // The three stamps come from separate DateTime.Now calls and are taken once per
                // run, so every manufacturer's files share the same names and differ only by
                // folder. At 14:05:09.123 the first ends in "140509" (24-hour HH), the second ends
                // in "020509123" (12-hour hh plus milliseconds), and the third is just
                // "020509123".
                _DataSistemaddmmyyyy = DateTime.Now.ToString("ddMMyyyyHHmmss");
                _DataSistemddmmyyyyhhmmssfff = DateTime.Now.ToString("ddMMyyyyhhmmssfff");
                _DataSistemNome = DateTime.Now.ToString("hhmmssfff");

                // Runs before the try, so an exception thrown here propagates to the caller
                // instead of reaching a JobLog entry.
                Models.Parametros.Pes_Parametros(pCOD_DIV, out _Dir);


                try
                {
                    // An empty setting selects the temp path below. Any other value is used as a
                    // prefix with no separator added, so it needs a trailing backslash, which
                    // Path.GetTempPath already supplies.
                    String _DirSrv = Models.Parametros.DIR_ARQ_SERV.ToString();
                    //Recupera fabricantes para gerar os arquivos por fabricante
                    using (var Conn = new CAD_MSSQL.Conexao())
                    {
                        // Only manufacturers whose integration flag is 'S' (NULL counts as not
                        // enabled) and whose CNPJ is neither NULL nor empty are exported. The
                        // builders therefore get a non-empty CNPJ for their header lines.
                        var Comm = new CAD_MSSQL.Comando(Conn, " SELECT COD_FABRIC,CNPJ FROM CE_FABRICANTE  WHERE ISNULL(HAB_PARA_INTG_GENEXIS,'N') = 'S' AND ISNULL(CNPJ,'') <> '' ");

                        // Stored in the static field rather than a local so the builder classes
                        // can read the current manufacturer's row.
                        _dtFabri = (IDataReader)Comm.ExecutaQuery(ReturnType.Reader);
                        // Each manufacturer row yields one folder tree and twelve files. An
                        // exception outside the per-manufacturer try below, such as from Read() or
                        // from building the path, ends the loop in the outer catch and skips all
                        // remaining manufacturers.
                        while (_dtFabri.Read())
                        {
                            // The base directory is chosen in three cases. An empty setting uses
                            // the temp path, and an existing directory is used as it is. A missing
                            // directory is created if possible, falling back to the temp path if
                            // it still does not exist afterwards.
                            String _DirSrv_Fab = "";
                            if (_DirSrv == "")
                            {
                                //Se não informado o diretório no sistema central, utiliza a pasta temporária
                                _DirSrv_Fab = System.IO.Path.GetTempPath();
                            }
                            else if (!System.IO.Directory.Exists(_DirSrv))
                            {
                                // Diretório informado não existe, tenta criar.
                                if (!System.IO.Directory.Exists(_DirSrv))
                                {
                                    try
                                    {
                                        // A failure is only logged; the check after this block
                                        // then falls back to the temp path, so the run continues.
                                        System.IO.Directory.CreateDirectory(_DirSrv);
                                    }
                                    catch (Exception exe)
                                    {
                                        // Every JobLog entry in this method uses the same fields:
                                        // the job id, an empty ID_PDA, duration "0" and TIPO "E",
                                        // with only TEXTO_LOG changing.
                                        JobLog SalvaJob = new JobLog();
                                        SalvaJob.ID_JOB = ID_JOB;
                                        SalvaJob.ID_PDA = "";
                                        SalvaJob.TEMPO_DURACAO = "0";
                                        SalvaJob.TEXTO_LOG = "Erro de criação do diretório do Parâmetro Integração Genexis. Arquivos serão criados na pasta temporária do usuário. Msg. Orig.: " + exe.Message;
                                        SalvaJob.TIPO = "E";
                                        SalvaJob.Inserir();
                                    }
                                }
                                //Se diretório foi informado e não existe, utiliza a pasta temporária do usuário.
                                if (System.IO.Directory.Exists(_DirSrv))
                                    _DirSrv_Fab = _DirSrv;
                                else
                                    _DirSrv_Fab = System.IO.Path.GetTempPath();
                            }
                            else
                                _DirSrv_Fab = _DirSrv;

                            // With base "D:\Saida\", branch 3 and manufacturer 12, this gives
                            // "D:\Saida\Filial_3\Fabricante_Codigo_12". The base is concatenated
                            // without a separator, so it must end in a backslash.
                            _DirSrv_Fab = _DirSrv_Fab + "Filial_" + pCOD_DIV.ToString() + @"\Fabricante_Codigo_" + _dtFabri["COD_FABRIC"].ToString() ;

                            if (!System.IO.Directory.Exists(_DirSrv_Fab))
                            {
                                try
                                {
                                    // CreateDirectory also creates the missing Filial_ level. A
                                    // failure is only logged; the writes into this tree then fail
                                    // later and report through their own messages.
                                    System.IO.Directory.CreateDirectory(_DirSrv_Fab);
                                }
                                catch (Exception er)
                                {
                                    JobLog SalvaJob = new JobLog();
                                    SalvaJob.ID_JOB = ID_JOB;
                                    SalvaJob.ID_PDA = "";
                                    SalvaJob.TEMPO_DURACAO = "0";
                                    SalvaJob.TEXTO_LOG = "Erro Criação Filial Dir. Msg. Orig.: " + er.Message;
                                    SalvaJob.TIPO = "E";
                                    SalvaJob.Inserir();
                                }
                            }

                            // Twelve subfolders, one per export, are each created only if absent.
                            // A failed creation is logged and the run continues, so the matching
                            // GeraArquivoTXT call later returns an error message instead of
                            // throwing.
                            String _DirSrv01 = _DirSrv_Fab;
                            _DirSrv01 = _DirSrv01 + @"\Clientes";
                            if (!System.IO.Directory.Exists(_DirSrv01))
                            {
                                try { System.IO.Directory.CreateDirectory(_DirSrv01); }
                                catch (Exception er)
                                {
                                    JobLog SalvaJob = new JobLog();
                                    SalvaJob.ID_JOB = ID_JOB;
                                    SalvaJob.ID_PDA = "";
                                    SalvaJob.TEMPO_DURACAO = "0";
                                    SalvaJob.TEXTO_LOG = "Erro Criação Clientes Dir. Msg. Orig.: " + er.Message;
                                    SalvaJob.TIPO = "E";
                                    SalvaJob.Inserir();
                                }
                            }

                            String _DirSrv02 = _DirSrv_Fab;
                            _DirSrv02 = _DirSrv02 + @"\Produtos";
                            if (!System.IO.Directory.Exists(_DirSrv02))
                            {
                                try { System.IO.Directory.CreateDirectory(_DirSrv02); }
                                catch (Exception er)
                                {
                                    JobLog SalvaJob = new JobLog();
                                    SalvaJob.ID_JOB = ID_JOB;
                                    SalvaJob.ID_PDA = "";
                                    SalvaJob.TEMPO_DURACAO = "0";
                                    SalvaJob.TEXTO_LOG = "Erro Criação Produtos Dir. Msg. Orig.: " + er.Message;
                                    SalvaJob.TIPO = "E";
                                    SalvaJob.Inserir();
                                }
                            }

                            String _DirSrv03 = _DirSrv_Fab;
                            _DirSrv03 = _DirSrv03 + @"\Estoques";
                            if (!System.IO.Directory.Exists(_DirSrv03))
                            {
                                try { System.IO.Directory.CreateDirectory(_DirSrv03); }
                                catch (Exception er)
                                {
                                    JobLog SalvaJob = new JobLog();
                                    SalvaJob.ID_JOB = ID_JOB;
                                    SalvaJob.ID_PDA = "";
                                    SalvaJob.TEMPO_DURACAO = "0";
                                    SalvaJob.TEXTO_LOG = "Erro Criação Estoques Dir. Msg. Orig.: " + er.Message;
                                    SalvaJob.TIPO = "E";
                                    SalvaJob.Inserir();
                                }
                            }

                            String _DirSrv04 = _DirSrv_Fab;
                            _DirSrv04 = _DirSrv04 + @"\Vendas";
                            if (!System.IO.Directory.Exists(_DirSrv04))
                            {
                                try { System.IO.Directory.CreateDirectory(_DirSrv04); }
                                catch (Exception er)
                                {
                                    JobLog SalvaJob = new JobLog();
                                    SalvaJob.ID_JOB = ID_JOB;
                                    SalvaJob.ID_PDA = "";
                                    SalvaJob.TEMPO_DURACAO = "0";
                                    SalvaJob.TEXTO_LOG = "Erro Criação Vendas Dir. Msg. Orig.: " + er.Message;
                                    SalvaJob.TIPO = "E";
                                    SalvaJob.Inserir();
                                }
                            }

                            String _DirSrv05 = _DirSrv_Fab;
                            _DirSrv05 = _DirSrv05 + @"\Pedidos";
                            if (!System.IO.Directory.Exists(_DirSrv05))
                            {
                                try { System.IO.Directory.CreateDirectory(_DirSrv05); }
                                catch (Exception er)
                                {
                                    JobLog SalvaJob = new JobLog();
                                    SalvaJob.ID_JOB = ID_JOB;
                                    SalvaJob.ID_PDA = "";
                                    SalvaJob.TEMPO_DURACAO = "0";
                                    SalvaJob.TEXTO_LOG = "Erro Criação Pedidos Dir. Msg. Orig.: " + er.Message;
                                    SalvaJob.TIPO = "E";
                                    SalvaJob.Inserir();
                                }
                            }

                            String _DirSrv06 = _DirSrv_Fab;
                            _DirSrv06 = _DirSrv06 + @"\Perda e Troca";
                            if (!System.IO.Directory.Exists(_DirSrv06))
                            {
                                try { System.IO.Directory.CreateDirectory(_DirSrv06); }
                                catch (Exception er)
                                {
                                    JobLog SalvaJob = new JobLog();
                                    SalvaJob.ID_JOB = ID_JOB;
                                    SalvaJob.ID_PDA = "";
                                    SalvaJob.TEMPO_DURACAO = "0";
                                    SalvaJob.TEXTO_LOG = "Erro Criação Perda e Troca Dir. Msg. Orig.: " + er.Message;
                                    SalvaJob.TIPO = "E";
                                    SalvaJob.Inserir();
                                }
                            }

                            String _DirSrv07 = _DirSrv_Fab;
                            _DirSrv07 = _DirSrv07 + @"\Forca de Vendas";
                            if (!System.IO.Directory.Exists(_DirSrv07))
                            {
                                try { System.IO.Directory.CreateDirectory(_DirSrv07); }
                                catch (Exception er)
                                {
                                    JobLog SalvaJob = new JobLog();
                                    SalvaJob.ID_JOB = ID_JOB;
                                    SalvaJob.ID_PDA = "";
                                    SalvaJob.TEMPO_DURACAO = "0";
                                    SalvaJob.TEXTO_LOG = "Erro Criação Forca de Vendas Dir. Msg. Orig.: " + er.Message;
                                    SalvaJob.TIPO = "E";
                                    SalvaJob.Inserir();
                                }
                            }

                            String _DirSrv08 = _DirSrv_Fab;
                            _DirSrv08 = _DirSrv08 + @"\Objetivos Vendedor";
                            if (!System.IO.Directory.Exists(_DirSrv08))
                            {
                                try { System.IO.Directory.CreateDirectory(_DirSrv08); }
                                catch (Exception er)
                                {
                                    JobLog SalvaJob = new JobLog();
                                    SalvaJob.ID_JOB = ID_JOB;
                                    SalvaJob.ID_PDA = "";
                                    SalvaJob.TEMPO_DURACAO = "0";
                                    SalvaJob.TEXTO_LOG = "Erro Criação Objetivos Vendedor Dir. Msg. Orig.: " + er.Message;
                                    SalvaJob.TIPO = "E";
                                    SalvaJob.Inserir();
                                }
                            }

                            String _DirSrv09 = _DirSrv_Fab;
                            _DirSrv09 = _DirSrv09 + @"\Plano de Visitacao Mensal";
                            if (!System.IO.Directory.Exists(_DirSrv09))
                            {
                                try { System.IO.Directory.CreateDirectory(_DirSrv09); }
                                catch (Exception er)
                                {
                                    JobLog SalvaJob = new JobLog();
                                    SalvaJob.ID_JOB = ID_JOB;
                                    SalvaJob.ID_PDA = "";
                                    SalvaJob.TEMPO_DURACAO = "0";
                                    SalvaJob.TEXTO_LOG = "Erro Criação Plano de Visitacao Mensal Dir. Msg. Orig.: " + er.Message;
                                    SalvaJob.TIPO = "E";
                                    SalvaJob.Inserir();
                                }
                            }

                            String _DirSrv10 = _DirSrv_Fab;
                            _DirSrv10 = _DirSrv10 + @"\Prazo de Pagto - Clientes";
                            if (!System.IO.Directory.Exists(_DirSrv10))
                            {
                                try { System.IO.Directory.CreateDirectory(_DirSrv10); }
                                catch (Exception er)
                                {
                                    JobLog SalvaJob = new JobLog();
                                    SalvaJob.ID_JOB = ID_JOB;
                                    SalvaJob.ID_PDA = "";
                                    SalvaJob.TEMPO_DURACAO = "0";
                                    SalvaJob.TEXTO_LOG = "Erro Criação Prazo de Pagto - Clientes Dir. Msg. Orig.: " + er.Message;
                                    SalvaJob.TIPO = "E";
                                    SalvaJob.Inserir();
                                }
                            }

                            String _DirSrv11 = _DirSrv_Fab;
                            _DirSrv11 = _DirSrv11 + @"\Prazo de Pagto - Vendas";
                            if (!System.IO.Directory.Exists(_DirSrv11))
                            {
                                try { System.IO.Directory.CreateDirectory(_DirSrv11); }
                                catch (Exception er)
                                {
                                    JobLog SalvaJob = new JobLog();
                                    SalvaJob.ID_JOB = ID_JOB;
                                    SalvaJob.ID_PDA = "";
                                    SalvaJob.TEMPO_DURACAO = "0";
                                    SalvaJob.TEXTO_LOG = "Erro Criação Prazo de Pagto - Vendas Dir. Msg. Orig.: " + er.Message;
                                    SalvaJob.TIPO = "E";
                                    SalvaJob.Inserir();
                                }
                            }

                            String _DirSrv12 = _DirSrv_Fab;
                            _DirSrv12 = _DirSrv12 + @"\Equipamentos para Exposicao";
                            if (!System.IO.Directory.Exists(_DirSrv12))
                            {
                                try { System.IO.Directory.CreateDirectory(_DirSrv12); }
                                catch (Exception er)
                                {
                                    JobLog SalvaJob = new JobLog();
                                    SalvaJob.ID_JOB = ID_JOB;
                                    SalvaJob.ID_PDA = "";
                                    SalvaJob.TEMPO_DURACAO = "0";
                                    SalvaJob.TEXTO_LOG = "Erro Criação Equipamentos para Exposicao Dir. Msg. Orig.: " + er.Message;
                                    SalvaJob.TIPO = "E";
                                    SalvaJob.Inserir();
                                }
                            }

                            // The lists are reused across manufacturers. Clearing them here keeps
                            // the previous manufacturer's block from being written again into this
                            // manufacturer's files.
                            _Linha01.Clear();
                            _Linha02.Clear();
                            _Linha03.Clear();
                            _Linha04.Clear();
                            _Linha05.Clear();
                            _Linha06.Clear();
                            _Linha07.Clear();
                            _Linha08.Clear();
                            _Linha09.Clear();
                            _Linha10.Clear();
                            _Linha11.Clear();
                            _Linha12.Clear();

                            // One try covers all twelve exports of this manufacturer. An exception
                            // from any step skips its remaining exports and logs its code, and the
                            // loop then moves on to the next manufacturer.
                            try
                            {
                                // The builder reads the current manufacturer from
                                // ArqTexto._dtFabri, so this call must stay inside the Read()
                                // loop. Its out message is appended before GeraArquivoTXT reuses
                                // _sMsg01 for the write's own message.
                                _Linha01.Add(Genexis.IntegClientes.Executar(pCOD_EMP, pCOD_DIV, out _sMsg01));
                                // The clients file is the only one using the 24-hour stamp without
                                // milliseconds: "CLIENTESDA", then day, month and year, then
                                // "140509", then ".TXT" in the example above.
                                _NomeArquivo = "CLIENTESDA" + _DataSistemaddmmyyyy + ".TXT";
                                // Collects the messages from every builder and every write across
                                // all manufacturers. _LinhasTXT is logged once at the end of the
                                // run; _Linhas is not read.
                                _LinhasTXT += _sMsg01;
                                GeraArquivoTXT(_DirSrv01, _NomeArquivo, _Linha01, out _sMsg01);
                                _LinhasTXT += _sMsg01;
                                _Linhas = _LinhasTXT;

                                _Linha02.Add(Genexis.IntegProdutos.Executar(pCOD_EMP, pCOD_DIV, out _sMsg01));
                                // Uses only the time stamp, for example "PRODUTOSDA020509123.TXT".
                                _NomeArquivo = "PRODUTOSDA" + _DataSistemNome + ".TXT";
                                _LinhasTXT += _sMsg01;
                                GeraArquivoTXT(_DirSrv02, _NomeArquivo, _Linha02, out _sMsg01);
                                _LinhasTXT += _sMsg01;
                                _Linhas = _LinhasTXT;

                                _Linha03.Add(Genexis.IntegEstoque.Executar(pCOD_EMP, pCOD_DIV, out _sMsg01));
                                // Stock, sales, orders and most of the later exports use the
                                // 17-character stamp of day, month, year, 12-hour time and
                                // milliseconds.
                                _NomeArquivo = "ESTOQUEDA" + _DataSistemddmmyyyyhhmmssfff + ".TXT";
                                _LinhasTXT += _sMsg01;
                                GeraArquivoTXT(_DirSrv03, _NomeArquivo, _Linha03, out _sMsg01);
                                _LinhasTXT += _sMsg01;
                                _Linhas = _LinhasTXT;

                                _Linha04.Add(Genexis.IntegVendas.Executar(pCOD_EMP, pCOD_DIV, out _sMsg01));
                                _NomeArquivo = "VENDASDA" + _DataSistemddmmyyyyhhmmssfff + ".TXT";
                                _LinhasTXT += _sMsg01;
                                GeraArquivoTXT(_DirSrv04, _NomeArquivo, _Linha04, out _sMsg01);
                                _LinhasTXT += _sMsg01;
                                _Linhas = _LinhasTXT;

                                _Linha05.Add(Genexis.IntegPedidos.Executar(pCOD_EMP, pCOD_DIV, out _sMsg01));
                                _NomeArquivo = "PEDIDO" + _DataSistemddmmyyyyhhmmssfff + ".TXT";
                                _LinhasTXT += _sMsg01;
                                GeraArquivoTXT(_DirSrv05, _NomeArquivo, _Linha05, out _sMsg01);
                                _LinhasTXT += _sMsg01;
                                _Linhas = _LinhasTXT;

                                _Linha06.Add(Genexis.IntegPerdaTroca.Executar(pCOD_EMP, pCOD_DIV, out _sMsg01));
                                // This file and the one in "Prazo de Pagto - Vendas" have no
                                // prefix, only the 17-character stamp, so they differ only by the
                                // folder they are written to.
                                _NomeArquivo = _DataSistemddmmyyyyhhmmssfff + ".TXT";
                                _LinhasTXT += _sMsg01;
                                GeraArquivoTXT(_DirSrv06, _NomeArquivo, _Linha06, out _sMsg01);
                                _LinhasTXT += _sMsg01;
                                _Linhas = _LinhasTXT;

                                _Linha07.Add(Genexis.IntegForcadeVendas.Executar(pCOD_EMP, pCOD_DIV, out _sMsg01));
                                _NomeArquivo = "FORCAVENDASDA" + _DataSistemNome + ".TXT";
                                _LinhasTXT += _sMsg01;
                                GeraArquivoTXT(_DirSrv07, _NomeArquivo, _Linha07, out _sMsg01);
                                _LinhasTXT += _sMsg01;
                                _Linhas = _LinhasTXT;

                                _Linha08.Add(Genexis.IntegObjetivosVendedor.Executar(pCOD_EMP, pCOD_DIV, out _sMsg01));
                                _NomeArquivo = "OBJVEND" + _DataSistemddmmyyyyhhmmssfff + ".TXT";
                                _LinhasTXT += _sMsg01;
                                GeraArquivoTXT(_DirSrv08, _NomeArquivo, _Linha08, out _sMsg01);
                                _LinhasTXT += _sMsg01;
                                _Linhas = _LinhasTXT;

                                _Linha09.Add(Genexis.IntegPlanoVisitacaoMensal.Executar(pCOD_EMP, pCOD_DIV, out _sMsg01));
                                _NomeArquivo = "PLANVIS" + _DataSistemddmmyyyyhhmmssfff + ".TXT";
                                _LinhasTXT += _sMsg01;
                                GeraArquivoTXT(_DirSrv09, _NomeArquivo, _Linha09, out _sMsg01);
                                _LinhasTXT += _sMsg01;
                                _Linhas = _LinhasTXT;

                                _Linha10.Add(Genexis.IntegPrazoPagtoClientes.Executar(pCOD_EMP, pCOD_DIV, out _sMsg01));
                                _NomeArquivo = "PRPGCLI" + _DataSistemddmmyyyyhhmmssfff + ".TXT";
                                _LinhasTXT += _sMsg01;
                                GeraArquivoTXT(_DirSrv10, _NomeArquivo, _Linha10, out _sMsg01);
                                _LinhasTXT += _sMsg01;
                                _Linhas = _LinhasTXT;

                                _Linha11.Add(Genexis.IntegPrazoPagtoVendas.Executar(pCOD_EMP, pCOD_DIV, out _sMsg01));
                                _NomeArquivo = _DataSistemddmmyyyyhhmmssfff + ".TXT";
                                _LinhasTXT += _sMsg01;
                                GeraArquivoTXT(_DirSrv11, _NomeArquivo, _Linha11, out _sMsg01);
                                _LinhasTXT += _sMsg01;
                                _Linhas = _LinhasTXT;

                                _Linha12.Add(Genexis.IntegEquipamentosExposicao.Executar(pCOD_EMP, pCOD_DIV, out _sMsg01));
                                _NomeArquivo = "EQUIPEXP" + _DataSistemddmmyyyyhhmmssfff + ".TXT";
                                _LinhasTXT += _sMsg01;
                                GeraArquivoTXT(_DirSrv12, _NomeArquivo, _Linha12, out _sMsg01);
                                _LinhasTXT += _sMsg01;
                                _Linhas = _LinhasTXT;

                            }
                            catch (Exception er)
                            {
                                // Records which manufacturer failed. Messages already added to
                                // _LinhasTXT by the steps that ran before the exception are kept
                                // for the final log entry.
                                JobLog SalvaJob = new JobLog();
                                SalvaJob.ID_JOB = ID_JOB;
                                SalvaJob.ID_PDA = "";
                                SalvaJob.TEMPO_DURACAO = "0";
                                SalvaJob.TEXTO_LOG = "Erro ao processar dados de Integração Genexis. Código do Fabricante: " + _dtFabri["COD_FABRIC"].ToString() + ".Msg. Orig.: " + er.Message;
                                SalvaJob.TIPO = "E";
                                SalvaJob.Inserir();
                            }

                        }
                    }
                }
                catch (Exception)
                {
                    // Catches failures of the manufacturer query, of Read() and of the path steps
                    // outside the per-manufacturer try. The exception text is not logged, and
                    // anything already in _LinhasTXT is still logged below.
                    JobLog SalvaJob = new JobLog();
                    SalvaJob.ID_JOB = ID_JOB;
                    SalvaJob.ID_PDA = "";
                    SalvaJob.TEMPO_DURACAO = "0";
                    SalvaJob.TEXTO_LOG = "Erro na Pesquisa e na Execução dos dados para gerar o arquivo de Integração Genexis.";
                    SalvaJob.TIPO = "E";
                    SalvaJob.Inserir();
                }

                // All builder and write messages of the run are logged as one entry with TIPO "E";
                // a run that collected no messages adds no entry here.
                if (_LinhasTXT != "")
                {
                    JobLog SalvaJob = new JobLog();
                    SalvaJob.ID_JOB = ID_JOB;
                    SalvaJob.ID_PDA = "";
                    SalvaJob.TEMPO_DURACAO = "0";
                    SalvaJob.TEXTO_LOG = _LinhasTXT;
                    SalvaJob.TIPO = "E";
                    SalvaJob.Inserir();
                }
            }

            /// <summary>
            /// Writes the non-empty entries of conteudos to diretorio\arquivo in ISO-8859-1. Errors
            /// come back through sMsg instead of being thrown, and sMsg is empty on success.
            /// </summary>
            private static void GeraArquivoTXT(string diretorio, string arquivo, IList<string> conteudos, out string sMsg)
            {
                sMsg = "";

                try
                {
                    // FileMode.Create creates or truncates the file before any content is written,
                    // so an empty builder result still leaves an empty file and a rerun with the
                    // same name replaces the earlier file. The folder and name are joined with one
                    // backslash, so diretorio is passed without a trailing one.
                    using (var fs = new FileStream(string.Format("{0}\\{1}", diretorio, arquivo),
                                                             FileMode.Create))
                    using (var s = new StreamWriter(fs, Encoding.GetEncoding("ISO-8859-1")))
                    {
                        // Each entry is followed by WriteLine's line terminator. Builders join
                        // their records internally with line breaks, so a single-entry list gives
                        // one line per record plus a final line break.
                        foreach (var conteudo in conteudos)
                            if (!string.IsNullOrEmpty(conteudo))
                                s.WriteLine(conteudo);
                    }
                }
                catch (Exception er)
                {
                    // Any failure to open or write the file becomes this message for the caller to
                    // collect. The using blocks dispose whatever was opened.
                    sMsg = "Erro ao gerar arquivo de Integração Genexis. Msg. Orig.: " + er.Message;
                }
            }
        }
    }
}
