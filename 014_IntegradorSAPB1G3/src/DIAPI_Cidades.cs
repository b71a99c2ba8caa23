/*
 * Copies city records from the SAP Business One OCNT table into the local TCIDADES table, row by
 * row. It opens a ConexaoB1 connection and runs one query. For each row it looks for a TCIDADES
 * row keyed by the B1 city code, updating it on a match and otherwise inserting a new one. Every
 * write also carries the country code found under the name BRASIL. A failed row is written to the
 * job log and the loop moves on, while an empty result or an outer failure ends with an alert or
 * error entry.
 */
using System;

namespace Integrador_SAPB1.G3
{
    public class DIAPI_Cidades
    {
        //----- metodo que realiza carga de Cidades SAP B1 -----//
        public static void CargaCidades(int ID_JOB, int COD_EMP, string ID_CLIENTE)
        {
            string retorno = "";
            string COD_PAIS = "";
            string mensagem = "";
            SAPbobsCOM.Recordset recordSet;
            try
            {
                using (ConexaoB1 oCon = new ConexaoB1())
                {
                    // The load runs only when Con is 0; any other value skips everything without
                    // writing a log entry.
                    if (oCon.Con == 0)
                    {

                        // Consulta CODIGOS Cidades SAP B1 e Inseri/atualiza tabela TCIDADES
                        recordSet = oCon.Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                        // AbsID is cast to text so column 0 can serve both as the lookup value
                        // against CODCID_B1 and as the value stored back into that column.
                        recordSet.DoQuery("SELECT CAST(AbsID AS VARCHAR) CODCID_B1, NAME DESCRICAO, State UF, IbgeCode COD_IBGE FROM OCNT");

                        if (recordSet.RecordCount > 0)
                        {
                            while (!recordSet.EoF)
                            {
                                try
                                {
                                    retorno = CAD_MSSQL.ConsultaDB.RetornaCodUP(COD_EMP.ToString(), "TCIDADES", "COD_CID", "CODCID_B1", recordSet.Fields.Item(0).Value);

                                    // busca COD_PAIS BRASIL - convencionado na carga de cidades SAP1-API
                                    COD_PAIS = CAD_MSSQL.ConsultaDB.RetornaCodUP(COD_EMP.ToString(), "TPAISES", "COD_PAIS", "NOME", "BRASIL");

                                    // A result other than "0" is taken as the existing COD_CID and
                                    // parsed with int.Parse; non-numeric text throws and is logged
                                    // by the row's catch.
                                    if (retorno != "0")
                                    {
                                        // mensagem keeps its last value, so an error in the
                                        // lookups above reports the previous row's operation, or
                                        // an empty text on the first row.
                                        mensagem = "ao Atualizar";
                                        BrireZa.Sistema.Cidades.UpdateCidadesIntegra(ID_JOB, COD_EMP, int.Parse(retorno), recordSet.Fields.Item(1).Value, recordSet.Fields.Item(2).Value, recordSet.Fields.Item(3).Value,
                                            COD_PAIS, "CODCID_B1", recordSet.Fields.Item(0).Value);
                                    }
                                    else
                                    {
                                        mensagem = "ao Inserir";
                                        // The new key comes from MaxCodTabela on TCIDADES, called
                                        // again for each inserted row.
                                        BrireZa.Sistema.Cidades.InsertCidadesIntegra(ID_JOB, COD_EMP, CAD_MSSQL.ConsultaDB.MaxCodTabela("TCIDADES", "COD_CID"), recordSet.Fields.Item(1).Value, recordSet.Fields.Item(2).Value, recordSet.Fields.Item(3).Value,
                                                COD_PAIS, "CODCID_B1", recordSet.Fields.Item(0).Value);
                                    }
                                }
                                catch (System.Exception erro)
                                {
                                    BrireZa.Servico.JobLog jobLog = new BrireZa.Servico.JobLog();
                                    jobLog.ID_JOB = ID_JOB;
                                    // The entry names the failing row's B1 code and city name next
                                    // to the exception message.
                                    jobLog.TEXTO_LOG = "Erro : Execução Carga de Cidades(CargaCidades) SAP B1 " + mensagem + " Cidade " + recordSet.Fields.Item(0).Value + " - " + recordSet.Fields.Item(1).Value + ". Msg.Orig.: " + erro.Message.ToString();
                                    jobLog.TEMPO_DURACAO = "0";
                                    jobLog.ID_PDA = "0";
                                    jobLog.TIPO = "E";// ERRO
                                    jobLog.Inserir();
                                }
                                // MoveNext sits outside the inner try so a failed row still
                                // advances the cursor; otherwise the loop would never reach EoF.
                                recordSet.MoveNext();
                            }
                        }
                        else
                        {
                            // A query that returns no rows is recorded as an alert of type "A"
                            // rather than an error.
                            BrireZa.Servico.JobLog jobLog = new BrireZa.Servico.JobLog();
                            jobLog.ID_JOB = ID_JOB;
                            jobLog.TEXTO_LOG = "Alerta : Execução Carga de Cidades(CargaCidades) SAP B1 - sem Retorno de registros";
                            jobLog.TEMPO_DURACAO = "0";
                            jobLog.ID_PDA = "0";
                            jobLog.TIPO = "A";// ALERTA
                            jobLog.Inserir();
                        }
                    }// ..... fechas_if de controle de conexão
                }
            }
            catch (System.Exception erro)
            {
                // Catches failures in opening the connection, running the query, or writing a
                // row's log entry, and stops the whole load.
                BrireZa.Servico.JobLog jobLog = new BrireZa.Servico.JobLog();
                jobLog.ID_JOB = ID_JOB;
                jobLog.TEXTO_LOG = "Erro : Execução Carga de Cidades(CargaCidades) SAP B1. Msg.Orig.: " + erro.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = "0";
                jobLog.TIPO = "E";// ERRO
                jobLog.Inserir();
            }
        }


    }
}
