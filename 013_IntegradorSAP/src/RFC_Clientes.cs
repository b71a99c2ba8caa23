/*
 * Pulls client records from an SAP function through the SAP .NET connector and writes each one
 * into the local client table. The function named by COMANDOEXECUCAO is called on the destination
 * registered under the job id, and the result table named by PARAMETROADICIONAL is read row by
 * row. Each row is one pipe-separated string. Its first field decides, through GetCliente, whether
 * the client is updated or inserted. Problems are recorded as JobLog entries rather than rethrown:
 * per-row failures are logged and skipped, and an empty result is logged as an alert.
 */
using System;
using BrireZa;
using CSB;
using CAD_MSSQL;

namespace Integrador_SAP
{
    public class RFC_Clientes
    {
        /// <summary>
        /// Nothing is returned. Every outcome that is handled ends as a JobLog entry, with type E
        /// for errors and A for the empty-table alert.
        /// </summary>
        public static void Read_TableCLIENTES(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            try
            {

                // The destination is looked up by the job id as text, so one must be resolvable
                // under that name. Any failure here or in the next steps goes to the outer catch.
                SAP.Middleware.Connector.RfcDestination rfcDestination = SAP.Middleware.Connector.RfcDestinationManager.GetDestination(ID_JOB.ToString());

                SAP.Middleware.Connector.RfcRepository rfcRepository = rfcDestination.Repository;
                // COMANDOEXECUCAO names the function to create and is trimmed first, so
                // surrounding spaces in it do not change the name.
                SAP.Middleware.Connector.IRfcFunction rfcFunction = rfcRepository.CreateFunction(COMANDOEXECUCAO.Trim());
                rfcFunction.Invoke(rfcDestination);

                //PARAMETROADICIONAL sera o identificador de cada tabela que a RFC irá retornar.... ex.: tabela = T_TABELAS
                SAP.Middleware.Connector.IRfcTable TabelaReadTable = rfcFunction.GetTable(PARAMETROADICIONAL);

                // Holds the id GetCliente returns for the row's first field. A value above zero
                // means the client is updated under that id; zero or less means it is inserted.
                int verificaExistencia;

                // An empty result table is not treated as an error. It writes one alert entry and
                // changes no client.
                if (TabelaReadTable.RowCount > 0)
                {
                    Conexao TransacDB = new Conexao();
                    try
                    {
                        string linhaTabelSAP;
                        string[] ArrayValoresPorColuna;

                        foreach (SAP.Middleware.Connector.IRfcStructure linhaTab in TabelaReadTable)
                        {
                            // Each table row carries a single pipe-separated string in its first
                            // value. For example, "123|ABC|..." splits into [0] = "123" and [1] =
                            // "ABC", and the positions used below must follow the order the
                            // function writes them in.
                            linhaTabelSAP = linhaTab.GetValue(0).ToString();
                            ArrayValoresPorColuna = linhaTabelSAP.Split('|');

                            // This lookup sits outside the per-row try blocks. An exception from
                            // GetCliente or from converting field 0 therefore ends the whole loop,
                            // goes to the outer catch, and the remaining rows are skipped.
                            verificaExistencia = BrireZa.Sistema.Clientes.GetCliente(ID_JOB, 1, Validar.TrataCampoIntRFC(ArrayValoresPorColuna[0]));
                            if (verificaExistencia > 0)
                            {
                                // A failure in the update is logged with the row's first field and
                                // the loop moves on. Examples are a row with fewer than 42 fields
                                // or an int.Parse that fails on a lookup result.
                                try
                                {
                                    // Fields 5, 19 and 26 go through RetornaCodUP with the table
                                    // and column names shown, and the result is parsed as int.
                                    // Field 10 loses its hyphens first, so "01234-567" becomes
                                    // "01234567". Field 41 is sent twice, once through
                                    // RetornaSimplesRFCSAP and once as is. The insert below uses
                                    // the same mapping, so change both together.
                                    BrireZa.Sistema.Clientes.UpdateClientes(ID_JOB, 1, verificaExistencia, Validar.TrataCampoStringRFC(ArrayValoresPorColuna[1]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[2]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[3]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[4]), int.Parse(CAD_MSSQL.ConsultaDB.RetornaCodUP("TCIDADES", "COD_CID", "COD_CID_INTEGRACAO", ArrayValoresPorColuna[5].ToString())), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[6]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[7]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[8]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[9]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[10].Replace("-", "")), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[11]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[12]), Validar.TrataCampoDoubleRFC(ArrayValoresPorColuna[13]), Validar.TrataCampoDataRFC(ArrayValoresPorColuna[14]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[15]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[16]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[17]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[18]), int.Parse(CAD_MSSQL.ConsultaDB.RetornaCodUP("TATIVIDADES", "COD_ATIV", "COD_ATIV_INTEGRACAO", ArrayValoresPorColuna[19].ToString())), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[20]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[21]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[22]), Validar.TrataCampoDataRFC(ArrayValoresPorColuna[23]), Validar.TrataCampoDataRFC(ArrayValoresPorColuna[24]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[25]), int.Parse(CAD_MSSQL.ConsultaDB.RetornaCodUP("TCPG", "COD_PAGTO", "COD_PAGTO_INTEGRACAO", ArrayValoresPorColuna[26].ToString())), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[27]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[28]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[29]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[30]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[31]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[32]), Validar.TrataCampoIntRFC(ArrayValoresPorColuna[33]), "", Validar.TrataCampoStringRFC(ArrayValoresPorColuna[35]), "", "", "", "", "", BrireZa.Sistema.Clientes.RetornaSimplesRFCSAP(Validar.TrataCampoStringRFC(ArrayValoresPorColuna[41])), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[41]));
                                }
                                catch (Exception ex)
                                {
                                    // Error entries carry type E, with duration and PDA id set to
                                    // "0". After logging, the loop continues with the next row.
                                    BrireZa.Servico.JobLog ObjJOB = new BrireZa.Servico.JobLog();
                                    ObjJOB.ID_JOB = ID_JOB;
                                    ObjJOB.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao atualizar Cliente " + ArrayValoresPorColuna[0].ToString() + " : " + ex.Message.ToString();
                                    ObjJOB.TEMPO_DURACAO = "0";
                                    ObjJOB.ID_PDA = "0";
                                    ObjJOB.TIPO = "E";
                                    ObjJOB.Inserir();
                                }
                            }
                            else
                            {
                                try
                                {
                                    // The insert differs from the update only in its leading
                                    // arguments. Field 0 is passed twice, once converted to an int
                                    // and once as a string, where the update passes the id found
                                    // by GetCliente.
                                    BrireZa.Sistema.Clientes.InsertClientes(ID_JOB, 1, Validar.TrataCampoIntRFC(ArrayValoresPorColuna[0]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[0]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[1]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[2]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[3]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[4]), int.Parse(CAD_MSSQL.ConsultaDB.RetornaCodUP("TCIDADES", "COD_CID", "COD_CID_INTEGRACAO", ArrayValoresPorColuna[5].ToString())), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[6]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[7]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[8]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[9]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[10].Replace("-", "")), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[11]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[12]), Validar.TrataCampoDoubleRFC(ArrayValoresPorColuna[13]), Validar.TrataCampoDataRFC(ArrayValoresPorColuna[14]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[15]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[16]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[17]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[18]), int.Parse(CAD_MSSQL.ConsultaDB.RetornaCodUP("TATIVIDADES", "COD_ATIV", "COD_ATIV_INTEGRACAO", ArrayValoresPorColuna[19].ToString())), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[20]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[21]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[22]), Validar.TrataCampoDataRFC(ArrayValoresPorColuna[23]), Validar.TrataCampoDataRFC(ArrayValoresPorColuna[24]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[25]), int.Parse(CAD_MSSQL.ConsultaDB.RetornaCodUP("TCPG", "COD_PAGTO", "COD_PAGTO_INTEGRACAO", ArrayValoresPorColuna[26].ToString())), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[27]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[28]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[29]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[30]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[31]), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[32]), Validar.TrataCampoIntRFC(ArrayValoresPorColuna[33]), "", Validar.TrataCampoStringRFC(ArrayValoresPorColuna[35]), "", "", "", "", "", BrireZa.Sistema.Clientes.RetornaSimplesRFCSAP(Validar.TrataCampoStringRFC(ArrayValoresPorColuna[41])), Validar.TrataCampoStringRFC(ArrayValoresPorColuna[41]));
                                }
                                catch (Exception ex)
                                {
                                    // Insert failures are logged the same way as update failures,
                                    // naming the row's first field.
                                    BrireZa.Servico.JobLog ObjJOB = new BrireZa.Servico.JobLog();
                                    ObjJOB.ID_JOB = ID_JOB;
                                    ObjJOB.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Cliente " + ArrayValoresPorColuna[0].ToString() + " : " + ex.Message.ToString();
                                    ObjJOB.TEMPO_DURACAO = "0";
                                    ObjJOB.ID_PDA = "0";
                                    ObjJOB.TIPO = "E";
                                    ObjJOB.Inserir();
                                }
                            }

                        }//fim foreach
                    }
                    finally
                    {
                        // Runs whether the loop finishes or an exception leaves it, and before the
                        // outer catch logs that exception.
                        TransacDB.Dispose();
                    }

                }
                else
                {
                    BrireZa.Servico.JobLog ObjJOB = new BrireZa.Servico.JobLog();
                    ObjJOB.ID_JOB = ID_JOB;
                    ObjJOB.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    ObjJOB.TEMPO_DURACAO = "0";
                    ObjJOB.ID_PDA = "0";
                    ObjJOB.TIPO = "A";
                    ObjJOB.Inserir();
                }
            }
            catch (Exception ex)
            {
                // Reached by failures outside the per-row blocks, after which nothing further
                // runs. These include the destination lookup, function creation or call, a table
                // name that the result lacks, splitting a row, and the existence check.
                BrireZa.Servico.JobLog ObjJOB = new BrireZa.Servico.JobLog();
                ObjJOB.ID_JOB = ID_JOB;
                ObjJOB.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable clientes sapnco () : " + ex.Message.ToString();
                ObjJOB.TEMPO_DURACAO = "0";
                ObjJOB.ID_PDA = "0";
                ObjJOB.TIPO = "E";
                ObjJOB.Inserir();
            }
        }
    }
}
