using System;

namespace BrireZa.Sistema
{
    public class DraveLioPDV
    {
        /// <summary>
        /// Runs Executar once for each row of the PV_CAIXAS table built from COD_EMP and COD_DIV,
        /// and records each outcome as JobLog entries under ID_JOB. TIPO "S" marks a success and
        /// "E" an error. The nested catches keep exceptions from leaving the method.
        /// </summary>
        public static void ProcessaArqsCaixas(int ID_JOB, int COD_EMP, int COD_DIV)
        {
            try
            {
                BrabeRio.Objetos.Tabelas.PV_CAIXAS pvCaixasTabela = new BrabeRio.Objetos.Tabelas.PV_CAIXAS(COD_EMP, COD_DIV);

                // This variable is shared by every row. Executar assigns it through its out
                // parameter on each call, so a message from one row is not carried over to the
                // next.
                string textMSConn = "";

                // One Escrever instance is reused for every row rather than created per row.
                BrabeRio.Modulos.PDV.ArqTXT.Escrever pdvEscrever = new BrabeRio.Modulos.PDV.ArqTXT.Escrever();
                foreach (System.Data.DataRow dr in pvCaixasTabela._dtsPV_CAIXAS.Tables[0].Rows)
                {
                    // The start time is taken per row, so each logged duration covers only that
                    // row's work.
                    System.DateTime dtH_Ini = System.DateTime.Now;
                    // This inner try isolates each row. A failed conversion or Executar call is
                    // logged by the catch below, and the loop moves on to the remaining rows.
                    try
                    {
                        if (pdvEscrever.Executar(COD_EMP,
                            (int)CSB.Converter.DataValueToVar(dr["COD_CAIXA"], System.Data.DbType.Int32),
                            (string)CSB.Converter.DataValueToVar(dr["PATH_CAIXA"], System.Data.DbType.String),
                            (string)CSB.Converter.DataValueToVar(dr["NOME_ARQ_PRODUTOS"], System.Data.DbType.String), out textMSConn))
                        {
                            System.DateTime dtH_Fim = System.DateTime.Now;

                            // Even when Executar returns true, a non-empty message adds a separate
                            // "E" entry before the "S" entry. Such a row therefore produces two
                            // log entries.
                            if (textMSConn.Length > 0)
                            {
                                BrireZa.Servico.JobLog oLog = new Servico.JobLog();
                                oLog.ID_JOB = ID_JOB;
                                oLog.ID_PDA = "";
                                oLog.TEMPO_DURACAO = "0";
                                oLog.TEXTO_LOG = "Erro(s) durante o processo de pesquisa. adequação ao layout arquivo DraveLioPDV: " + textMSConn;
                                oLog.TIPO = "E";
                                oLog.Inserir();
                            }

                            BrireZa.Servico.JobLog oLogS = new Servico.JobLog();
                            oLogS.ID_JOB = ID_JOB;
                            oLogS.TEXTO_LOG = "SUCESSO - Geração do arquivo " + (string)CSB.Converter.DataValueToVar(dr["NOME_ARQ_PRODUTOS"], System.Data.DbType.String) + " para o Caixa " + ((int)CSB.Converter.DataValueToVar(dr["COD_CAIXA"], System.Data.DbType.Int32)).ToString() + ". Início : " + dtH_Ini.ToString("dd/MM/yy HH:mm:ss") + " Fim    : " + dtH_Fim.ToString("dd/MM/yy HH:mm:ss");
                            // TotalSeconds is formatted with the current culture. For example, 2.5
                            // seconds becomes "2.5" or "2,5" depending on the decimal separator.
                            oLogS.TEMPO_DURACAO = (dtH_Fim - dtH_Ini).TotalSeconds.ToString();
                            oLogS.ID_PDA = "";
                            oLogS.TIPO = "S";
                            oLogS.Inserir();

                        }
                        else
                        {
                            // On failure, the message entry is written before the end time is
                            // read. The logged end time and duration therefore include the time
                            // spent inserting that entry.
                            if (textMSConn.Length > 0)
                            {
                                BrireZa.Servico.JobLog oLog = new Servico.JobLog();
                                oLog.ID_JOB = ID_JOB;
                                oLog.ID_PDA = "";
                                oLog.TEMPO_DURACAO = "0";
                                oLog.TEXTO_LOG = "Erro(s) durante o processo de pesquisa. adequação ao layout arquivo DraveLioPDV: " + textMSConn;
                                oLog.TIPO = "E";
                                oLog.Inserir();
                            }

                            System.DateTime dtH_Fim = System.DateTime.Now;
                            BrireZa.Servico.JobLog oLogS = new Servico.JobLog();
                            oLogS.ID_JOB = ID_JOB;
                            oLogS.TEXTO_LOG = "ERRO - Geração do arquivo " + (string)CSB.Converter.DataValueToVar(dr["NOME_ARQ_PRODUTOS"], System.Data.DbType.String) + " para o Caixa " + ((int)CSB.Converter.DataValueToVar(dr["COD_CAIXA"], System.Data.DbType.Int32)).ToString() + ". Início : " + dtH_Ini.ToString("dd/MM/yy HH:mm:ss") + " Fim    : " + dtH_Fim.ToString("dd/MM/yy HH:mm:ss");
                            oLogS.TEMPO_DURACAO = (dtH_Fim - dtH_Ini).TotalSeconds.ToString();
                            oLogS.ID_PDA = "";
                            oLogS.TIPO = "E";
                            oLogS.Inserir();

                        }
                    }
                    catch (Exception ex2)
                    {
                        // The duration is still measured here, so a failed row shows how long it
                        // ran before throwing.
                        System.DateTime dtH_Fim = System.DateTime.Now;

                        BrireZa.Servico.JobLog oLog = new Servico.JobLog();
                        oLog.ID_JOB = ID_JOB;
                        oLog.ID_PDA = "";
                        oLog.TEMPO_DURACAO = (dtH_Fim - dtH_Ini).TotalSeconds.ToString();
                        // COD_CAIXA is read with plain ToString instead of the converter, so
                        // building this text does not repeat a conversion that may itself have
                        // thrown.
                        oLog.TEXTO_LOG = "Erro: Execução do processo de geração do arquivo do caixa " + dr["COD_CAIXA"].ToString() + " não efetuada! Msg. Orig.: " + ex2.Message;
                        oLog.TIPO = "E";
                        oLog.Inserir();

                    }
                }


            }
            catch (Exception ex)
            {
                // This is reached when building the table or reading Tables[0] fails, or when a
                // log insert inside the inner catch throws. Any remaining rows are then skipped,
                // and the duration is "0" because no row timing applies.
                BrireZa.Servico.JobLog oLog = new Servico.JobLog();
                oLog.ID_JOB = ID_JOB;
                oLog.ID_PDA = "";
                oLog.TEMPO_DURACAO = "0";
                oLog.TEXTO_LOG = "Erro: Não foi possível iniciar processo de geração de arquivos para os caixas da filial " + COD_DIV.ToString() + ". Msg. Orig.: " + ex.Message;
                oLog.TIPO = "E";
                oLog.Inserir();
            }
        }
    }
}
