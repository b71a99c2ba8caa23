/*
 * Writes a price-lookup text file for one company. Its settings come from the job parameters
 * DIR_CRIACAO, LISTA_PRECO, MODELO and NOME_ARQ, and its rows from the stored procedure
 * PRC_ERP_GER_ARQ_BUSCA_PRECO. The first column of each returned row becomes one line of the file,
 * which is written in ISO-8859-1. No error leaves GeraArqBuscaPreco: failures, and a result with
 * no rows, are written to JobLog as type "E" (error) or "A" (alert), so the caller can't tell from
 * the call whether a file was produced.
 */
using System;
using System.Text;
using System.Data;
using BrireZa.Servico;
using CAD_MSSQL;
using CSB;
using System.IO;
using BrireZa.Servico.PrcCargaParametros;


namespace BrabeRio.Modulos.PDV
{
    public class BuscaPreco
    {        
        private int CodEmp { get; set; }
        private int CodDiv { get; set; }
        /// <summary>
        /// These four values are loaded on each call to GeraArqBuscaPreco, not by the constructor,
        /// and they stay set on the instance afterwards.
        /// </summary>
        private string CodLstPrc { get; set; }
        private string FilePath { get; set; }
        private string Modelo { get; set; }
        private string FileName { get;  set; }

        /// <summary>
        /// Leaves CodEmp and CodDiv at 0, so the procedure would then be called with company 0.
        /// </summary>
        public BuscaPreco()
        {

        }

        /// <summary>
        /// Only the company and division are kept. The list, model, directory and file name come
        /// later from the job parameters.
        /// </summary>
        public BuscaPreco(int ID_JOB, int pCOD_EMP, int pCOD_DIV)
        {
            this.CodEmp = pCOD_EMP;
            this.CodDiv = pCOD_DIV;
        }

        public void GeraArqBuscaPreco(int ID_JOB, int ID_DATASETEXT, string COMANDOEXECUCAO)
        {
            try
            {
                PrcCargaParams PrcCP = new PrcCargaParams(ID_JOB, ID_DATASETEXT, COMANDOEXECUCAO); 

                // Each value is looked up by parameter name for this job.
                FilePath = PrcCP.PrcCargaParamAdcValor(ID_JOB, "DIR_CRIACAO");
                CodLstPrc = PrcCP.PrcCargaParamAdcValor(ID_JOB, "LISTA_PRECO");
                Modelo = PrcCP.PrcCargaParamAdcValor(ID_JOB, "MODELO");
                FileName = PrcCP.PrcCargaParamAdcValor(ID_JOB, "NOME_ARQ");

                DataSet DsPC = null;

                using (Conexao db = new Conexao())
                {
                    Comando cmd = new Comando(db, "PRC_ERP_GER_ARQ_BUSCA_PRECO");
                    cmd.AddParametro("@PCOD_EMP", this.CodEmp);
                    // The list code is sent wrapped in single quotes, so "001" goes out as
                    // "'001'", and the parameter size is 10.
                    cmd.AddParametro("@PCOD_LSTPRC", "'" + this.CodLstPrc + "'", 10);
                    // An empty MODELO is sent as "0".
                    if (Modelo != "")
                        cmd.AddParametro("@PMODELO", Modelo, 1);
                    else
                        cmd.AddParametro("@PMODELO", "0", 1);

                    DsPC = (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet);
                }

                // No table at all is logged as a parameter problem, listing every loaded value.
                if (DsPC.Tables.Count > 0)
                {
                    // A table with no rows is logged as an alert instead of an error, and no file
                    // is created or overwritten.
                    if (DsPC.Tables[0].Rows.Count > 0)
                    {
                        // Gerando arquivo BuscaPreco property
                        try
                        {
                            // The path is FilePath, a backslash and FileName. FileMode.Create
                            // replaces any file already there.
                            using (FileStream fs = new FileStream("" + FilePath + "\\" + FileName + "", FileMode.Create))
                            using (StreamWriter sw = new StreamWriter(fs, Encoding.GetEncoding("ISO-8859-1")))
                            {
                                // Only column 0 of each row is written, and empty values are
                                // skipped.
                                foreach (DataRow reader in DsPC.Tables[0].Rows)
                                {
                                    // A failure on one row is logged, and the loop goes on with
                                    // the next row.
                                    try
                                    {
                                        //Salva a linha se ela não for vazia
                                        if (!string.IsNullOrEmpty(reader[0].ToString()))
                                            sw.WriteLine(reader[0].ToString());
                                    }

                                    catch (Exception ex)
                                    {
                                        //Salva Job Log
                                        JobLog jl = new JobLog();
                                        jl.ID_JOB = ID_JOB;
                                        jl.ID_PDA = "";
                                        jl.TEMPO_DURACAO = "0";
                                        jl.TEXTO_LOG = "Erro: falha ao escrever registro no arquivo integração BuscaPreco, filial " + CodDiv.ToString() + ". Msg. Orig.: " + ex.Message;
                                        jl.TIPO = "E";
                                        // Only this per-row log entry sets ENVIA_EMAIL to false
                                        // explicitly.
                                        jl.ENVIA_EMAIL = false;
                                        jl.Inserir();
                                    }

                                }
                            }
                        }

                        catch (Exception ex)
                        {
                            //Salva Job Log
                            JobLog jl = new JobLog();
                            jl.ID_JOB = ID_JOB;
                            jl.ID_PDA = "";
                            jl.TEMPO_DURACAO = "0";
                            jl.TEXTO_LOG = "Erro: não foi possível criar o arquivo de integração BuscaPreco, filial " + CodDiv.ToString() + ". Msg. Orig.:" + ex.Message;
                            jl.TIPO = "E";
                            jl.Inserir();
                        }
                    }
                    else
                    {
                        //Salva Job Log
                        JobLog jl = new JobLog();
                        jl.ID_JOB = ID_JOB;
                        jl.ID_PDA = "";
                        jl.TEMPO_DURACAO = "0";
                        // The alert text uses CodLstPrc, Modelo, FilePath and FileName, which were
                        // all loaded before the procedure call.
                        jl.TEXTO_LOG = "Alerta: Pesquisa não retornou dados, para geração do arquivo BUSCAPRECO, Filial " + CodDiv.ToString() + " - Lista Preço " + CodLstPrc.ToString() + " - Modelo " + Modelo.ToString() + " - Diretório " + FilePath.ToString() + " - Nome Arquivo " + FileName.ToString() + ". Verifique os parâmetros da job e tente novamente!";
                        jl.TIPO = "A";
                        jl.Inserir();
                    }
                }
                else
                {
                    //Salva Job Log
                    JobLog jl = new JobLog();
                    jl.ID_JOB = ID_JOB;
                    jl.ID_PDA = "";
                    jl.TEMPO_DURACAO = "0";
                    jl.TEXTO_LOG = "Erro: Configuração dos parâmetros para criação do arquivo de integração Busca Preco, apresentou problemas. Filial " + CodDiv.ToString() + " - Lista Preço " + CodLstPrc.ToString() + " - Modelo " + Modelo.ToString() + " - Diretório " + FilePath.ToString() + " - Nome Arquivo " + FileName.ToString() + ". Verifique os parâmetros da job e tente novamente!";
                    jl.TIPO = "E";
                    jl.Inserir();
                }

                // The DataSet is cleared whichever branch was taken.
                DsPC.Clear();
            }
            catch (Exception ex)
            {
                //Salva Job Log
                JobLog jl = new JobLog();
                jl.ID_JOB = ID_JOB;
                jl.ID_PDA = "";
                jl.TEMPO_DURACAO = "0";
                // Any failure in loading the parameters, calling the procedure or clearing the
                // DataSet ends up in this error entry with the exception message.
                jl.TEXTO_LOG = "Erro: falha no processo de geração do arquivo Integração Busca Preco Filial " + CodDiv.ToString() + ". Msg. Orig.: " + ex.Message;
                jl.TIPO = "E";
                jl.Inserir();
            }
        }
    }
}
