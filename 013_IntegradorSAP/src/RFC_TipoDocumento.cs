/*
 * Replaces the stored document types with the table returned by an SAP RFC. The destination is
 * found by job id, the function named by COMANDOEXECUCAO is invoked, and the table named by
 * PARAMETROADICIONAL is read. When rows come back, the existing types for the job are deleted
 * first. Each row's first field is then split on pipes, and its first two parts are inserted as
 * strings. An empty table logs an alert and leaves the stored types untouched.
 */
using System;
using BrireZa.Servico;
using CSB;
using SAP.Middleware.Connector;



namespace Integrador_SAP
{
    public class RFC_TipoDocumento
    {
        public static void Read_TableTIPODOCUMENTO(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            //------------------------------------------------------------------
            // Leitura da tabela de Tipos de Documento.
            //------------------------------------------------------------------
            try
            {
                RfcDestination _rfcDest = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RfcRepository _rfcrep = _rfcDest.Repository;
                IRfcFunction _rfcfunc = _rfcrep.CreateFunction(COMANDOEXECUCAO.Trim());
                // The RFC is invoked before anything is deleted, so a failure talking to SAP
                // leaves the stored document types as they were.
                _rfcfunc.Invoke(_rfcDest);

                IRfcTable TIPO_DOCUMENTO = _rfcfunc.GetTable(PARAMETROADICIONAL);

                // Deleting only when rows came back keeps the previous list if SAP returns an
                // empty table.
                if (TIPO_DOCUMENTO.RowCount > 0)
                {
                    using (CAD_MSSQL.Conexao ConexaoBD = new CAD_MSSQL.Conexao())
                    {
                        try
                        {
                            // Deletion happens once, before the insert loop. If it throws, the
                            // catch below logs it and no rows are inserted.
                            BrireZa.Sistema.TipoDocumento.DeletaTipoDocumento(ID_JOB);

                            foreach (IRfcStructure entrada in TIPO_DOCUMENTO)
                            {
                                // A bad row, such as one with fewer than two pipe-separated parts,
                                // is logged and skipped. The deleted types are not restored, so
                                // only the rows that insert successfully remain.
                                try
                                {
                                    string ValorColuna = entrada.GetValue(0).ToString();
                                    string[] Valores = ValorColuna.Split('|');


                                    // The second argument is always 1; the two string parts are
                                    // passed through TrataCampoStringRFC before insertion.
                                    BrireZa.Sistema.TipoDocumento.InsertTipoDocumento(ID_JOB
                                                                                 , 1
                                                                                 , CSB.Validar.TrataCampoStringRFC(Valores[0].ToString())
                                                                                 , CSB.Validar.TrataCampoStringRFC(Valores[1].ToString()));
                                }
                                catch (Exception e)
                                {
                                    JobLog JobLog = new JobLog();
                                    JobLog.ID_JOB = ID_JOB;
                                    JobLog.TEXTO_LOG =
                                            "RFC : " + COMANDOEXECUCAO + " " +
                                            "ERRO ao incluir Tipo Documento : " +
                                            e.Message.ToString();
                                    JobLog.TEMPO_DURACAO = "0";
                                    JobLog.ID_PDA = "0";
                                    JobLog.TIPO = "E";
                                    JobLog.Inserir();
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Its message names deletion, but it also catches anything thrown
                            // while enumerating the table outside the per-row try.
                            JobLog JobLog = new JobLog();
                            JobLog.ID_JOB = ID_JOB;
                            JobLog.TEXTO_LOG =
                                    "RFC : " + COMANDOEXECUCAO + " " +
                                    "ERRO ao excluir Tipo Documento : " +
                                    e.Message.ToString();
                            JobLog.TEMPO_DURACAO = "0";
                            JobLog.ID_PDA = "0";
                            JobLog.TIPO = "E";
                            JobLog.Inserir();
                        }
                    }
                }
                else
                {
                    JobLog JobLog = new JobLog();
                    JobLog.ID_JOB = ID_JOB;
                    JobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " " +
                                       "ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    JobLog.TEMPO_DURACAO = "0";
                    JobLog.ID_PDA = "0";
                    JobLog.TIPO = "A";
                    JobLog.Inserir();
                }
            }
            catch (Exception e)
            {
                // Covers destination lookup, function creation, invocation and table reading; in
                // these cases nothing has been deleted or inserted.
                JobLog JobLog = new JobLog();
                JobLog.ID_JOB = ID_JOB;
                JobLog.TEXTO_LOG =
                        "RFC : " + COMANDOEXECUCAO + " " +
                        "ERRO - Método .readtable tipodocumento sapnco () : " +
                        e.Message.ToString();
                JobLog.TEMPO_DURACAO = "0";
                JobLog.ID_PDA = "0";
                JobLog.TIPO = "E";
                JobLog.Inserir();
            }
        }
    }
}
