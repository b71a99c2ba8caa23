/*
 * Reads configuration result sets from SQL Server stored procedures and hands each one, under its
 * own section name, to Segmento.AtribuiDataSet together with the caller's XmlTextWriter and
 * ID_DATASETXML. Every method follows one pattern: open a Conexao, build a Comando for a named
 * procedure, add parameters, execute it as a DataSet and pass the result on. The methods share no
 * state, so they can be called in any order, and each opens and disposes its own connection. On
 * any exception a method writes an error JobLog entry for the job and device and returns normally,
 * so the caller gets no signal that the section was not produced.
 */
using System;
using System.Data;
using System.Xml;
using CAD_MSSQL;
using BrireZa.Servico;

namespace BrireZa.Sistema
{
    /// <summary>
    /// Holds only static methods; nothing is instantiated or cached between calls.
    /// </summary>
    public class Configuracoes
    {

        /// <summary>
        /// Runs SP_ERP_CONS_CONFIG_GERAR_PDB for one device and passes its DataSet on as section
        /// "Config"; ID_JOB is used only for the error log.
        /// </summary>
        public static void GetConfig(String ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                // Because the catch sits outside the using, the connection is disposed as the
                // exception leaves this block, before the log entry is written.
                using (Conexao oConexao = new Conexao())
                {
                    Comando oComando = new Comando(oConexao, "SP_ERP_CONS_CONFIG_GERAR_PDB");

                    // ID_PDA is declared as a fixed-length string parameter of size 5.
                    oComando.AddParametro("@ID_PDA", ID_PDA, 5, CSB.TamanhoString.Fixo);

                    // The cast relies on ExecutaStoredProc returning a DataSet when asked for
                    // CSB.ReturnType.DataSet; a failed cast lands in the catch like any other
                    // error.
                    Segmento.AtribuiDataSet("Config", (DataSet)oComando.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                // Error entries carry TIPO "E", a duration of "0" and the exception message after
                // a fixed prefix that names the method.
                JobLog LOG = new JobLog();
                LOG.ID_JOB = ID_JOB;
                LOG.TEXTO_LOG = "Get : Erro ao realizar GetConfig. Msg. Orig.: " + ex.Message.ToString();
                LOG.TEMPO_DURACAO = "0";
                LOG.ID_PDA = ID_PDA;
                LOG.TIPO = "E";
                LOG.Inserir();
            }
        }

        /// <summary>
        /// Same pattern as GetConfig but against PRC_AFVC_CONS_CONFIG2, with the result passed on
        /// as section "Config2".
        /// </summary>
        public static void GetConfig2(String ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao oConexao = new Conexao())
                {
                    Comando oComando = new Comando(oConexao, "PRC_AFVC_CONS_CONFIG2");

                    // The company code is fixed at 1 here rather than taken from the caller.
                    oComando.AddParametro("@PCOD_EMP", 1);

                    oComando.AddParametro("@PID_PDA", ID_PDA, 5, CSB.TamanhoString.Fixo);

                    Segmento.AtribuiDataSet("Config2", (DataSet)oComando.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                JobLog LOG = new JobLog();
                LOG.ID_JOB = ID_JOB;
                LOG.TEXTO_LOG = "Get : Erro ao realizar GetConfig2. Msg. Orig.: " + ex.Message.ToString();
                LOG.TEMPO_DURACAO = "0";
                LOG.ID_PDA = ID_PDA;
                LOG.TIPO = "E";
                LOG.Inserir();
            }
        }

        /// <summary>
        /// Unlike the Config methods, ID_PDA is not sent to the procedure: the result depends only
        /// on the two HAB flags, and ID_PDA only reaches the error log.
        /// </summary>
        public static void GetDatasetXml(String ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML, String HAB_PDADROID, String HAB_SUPERDROID)
        {
            try
            {
                using (Conexao oConexao = new Conexao())
                {
                    Comando oComando = new Comando(oConexao, "PRC_AFVC_CONS_DATASETXML");

                    // Both flags are sent as string parameters of size 1.
                    oComando.AddParametro("@PHAB_PDADROID", HAB_PDADROID, 1);

                    oComando.AddParametro("@PHAB_SUPERDROID", HAB_SUPERDROID, 1);

                    Segmento.AtribuiDataSet("Datasetxml", (DataSet)oComando.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                JobLog LOG = new JobLog();
                LOG.ID_JOB = ID_JOB;
                LOG.TEXTO_LOG = "Get : Erro ao realizar GetDatasetXml. Msg. Orig.: " + ex.Message.ToString();
                LOG.TEMPO_DURACAO = "0";
                LOG.ID_PDA = ID_PDA;
                LOG.TIPO = "E";
                LOG.Inserir();
            }

        }

        /// <summary>
        /// Same flag-driven pattern as GetDatasetXml, with its own procedure and the section name
        /// "DATASETXML_CAMPOS".
        /// </summary>
        public static void GetDatasetXmlCampos(String ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML, String HAB_PDADROID, String HAB_SUPERDROID)
        {
            try
            {
                using (Conexao oConexao = new Conexao())
                {
                    Comando oComando = new Comando(oConexao, "PRC_AFVC_CONS_DATASETXML_CAMPOS");

                    oComando.AddParametro("@PHAB_PDADROID", HAB_PDADROID, 1);

                    oComando.AddParametro("@PHAB_SUPERDROID", HAB_SUPERDROID, 1);

                    Segmento.AtribuiDataSet("DATASETXML_CAMPOS", (DataSet)oComando.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                JobLog LOG = new JobLog();
                LOG.ID_JOB = ID_JOB;
                LOG.TEXTO_LOG = "Get : Erro ao realizar GetDatasetXmlCampos. Msg. Orig.: " + ex.Message.ToString();
                LOG.TEMPO_DURACAO = "0";
                LOG.ID_PDA = ID_PDA;
                LOG.TIPO = "E";
                LOG.Inserir();
            }
        }

        /// <summary>
        /// Flag-driven like GetDatasetXml; the result is passed on as section "Segmentos".
        /// </summary>
        public static void GetSegmentos(String ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML, String HAB_PDADROID, String HAB_SUPERDROID)
        {
            try
            {
                using (Conexao oConexao = new Conexao())
                {
                    Comando oComando = new Comando(oConexao, "PRC_AFVC_CONS_SEGMENTOS");

                    oComando.AddParametro("@PHAB_PDADROID", HAB_PDADROID, 1);

                    oComando.AddParametro("@PHAB_SUPERDROID", HAB_SUPERDROID, 1);

                    Segmento.AtribuiDataSet("Segmentos", (DataSet)oComando.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                JobLog LOG = new JobLog();
                LOG.ID_JOB = ID_JOB;
                LOG.TEXTO_LOG = "Get : Erro ao realizar GetSegmentos. Msg. Orig.: " + ex.Message.ToString();
                LOG.TEMPO_DURACAO = "0";
                LOG.ID_PDA = ID_PDA;
                LOG.TIPO = "E";
                LOG.Inserir();
            }
        }

        /// <summary>
        /// Parameters match GetSegmentos; only the procedure and the section name
        /// "SegmentosDistrib" differ.
        /// </summary>
        public static void GetSegmentosDistrib(String ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML, String HAB_PDADROID, String HAB_SUPERDROID)
        {
            try
            {
                using (Conexao oConexao = new Conexao())
                {
                    Comando oComando = new Comando(oConexao, "PRC_AFVC_CONS_SEGMENTOSDISTRIB");

                    oComando.AddParametro("@PHAB_PDADROID", HAB_PDADROID, 1);

                    oComando.AddParametro("@PHAB_SUPERDROID", HAB_SUPERDROID, 1);

                    Segmento.AtribuiDataSet("SegmentosDistrib", (DataSet)oComando.ExecutaStoredProc(CSB.ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                JobLog LOG = new JobLog();
                LOG.ID_JOB = ID_JOB;
                LOG.TEXTO_LOG = "Get : Erro ao realizar GetSegmentosDistrib. Msg. Orig.: " + ex.Message.ToString();
                LOG.TEMPO_DURACAO = "0";
                LOG.ID_PDA = ID_PDA;
                LOG.TIPO = "E";
                LOG.Inserir();
            }
        }

    }

}
