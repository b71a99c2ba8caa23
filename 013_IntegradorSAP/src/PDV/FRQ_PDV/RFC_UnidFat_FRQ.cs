/*
 * Pulls franchise billing units from SAP by invoking the RFC function named in COMANDOEXECUCAO on
 * the destination registered under the job id. It then reads the result table named in
 * PARAMETROADICIONAL and upserts each row through one stored procedure. Each row is matched to an
 * existing division by its SAP code in field 0: no match inserts, a match updates. Per-row
 * failures are logged and the loop continues, an empty table logs an alert (TIPO A), and a failure
 * in the RFC call itself logs one error.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using SAP.Middleware.Connector;
using CSB;
using BrireZa;
using BrireZa.Sistema;
using BrireZa.Servico;
using CAD_MSSQL;

namespace Integrador_SAP.PDV.FRQ_PDV
{
    public class RFC_UnidFat_FRQ
    {
        public static void Read_TableUNIDFAT(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL)
        {
            try
            {
                //Função para consultar as unidades de faturamento do SAP

                //Declaração de variáveis e instancias utilizadas no método
                RfcDestination destType = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                RfcRepository repo = destType.Repository;
                // The command text is trimmed before lookup, so surrounding spaces in the job's
                // configured function name do not break CreateFunction.
                IRfcFunction rfcFunction = repo.CreateFunction(COMANDOEXECUCAO.Trim());
                // Invoke is a synchronous call, so the result tables are filled once it returns.
                rfcFunction.Invoke(destType);

                //Busca dados na RFC e coloca eles dentro da tabela
                IRfcTable UnidFat = rfcFunction.GetTable(PARAMETROADICIONAL);

                //Assim e feito a leitura
                if (UnidFat.RowCount > 0)
                {
                    int COD_DIV = 0;
                    // Row fields are read by position; changing the RFC's field order shifts every
                    // parameter below.
                    foreach (IRfcStructure row in UnidFat)
                    {
                        using (Conexao cx = new Conexao())
                        {
                            // The company is fixed at 1. A result of 0 means no division matched
                            // the SAP code in field 0, and that value alone selects the insert
                            // path and the wording of the error log.
                            COD_DIV = BrireZa.Sistema.Filiais.RetornaCodFilialUp(ID_JOB, 1, Validar.TrataCampoStringRFC(row[0].GetValue().ToString()));

                            try
                            {
                                using (Conexao cx2 = new Conexao())
                                {
                                    Comando cmd = new Comando(cx2, "PRC_AFVC_PROCESSA_RFC_UNIDFAT_PDVSAP_FRQ");
                                    cmd.AddParametro("@PCOD_EMP", 1);

                                    // On insert, the division code sent is the value
                                    // ConsultaDB.MaxCodTabela returns for TDIVISAO.COD_DIV; on
                                    // update, it is the matched code.
                                    if (COD_DIV == 0)
                                    {
                                        cmd.AddParametro("@PFLAG", "I", 1); // INSERE CASO NÃO EXISTA ID-RELACIONAMENTO - I=>INCLUI  U=>UPDATE
                                        cmd.AddParametro("@PCOD_DIV", CAD_MSSQL.ConsultaDB.MaxCodTabela("TDIVISAO", "COD_DIV")); 
                                    }
                                    else
                                    {
                                        cmd.AddParametro("@PFLAG", "U", 1); // UPDATE CASO EXISTA O ID-RELACIONAMENTO
                                        cmd.AddParametro("@PCOD_DIV", COD_DIV); 
                                    }

                                    // Field 0 is sent three times: as the integration code, the
                                    // SAP client code and the SAP address code.
                                    cmd.AddParametro("@PCOD_DIV_INTEGRACAO", Validar.TrataCampoStringRFC(row[0].GetValue().ToString()), 10);	// Código Filial/Div-SAP/Cliente-SAP
                                    cmd.AddParametro("@PCOD_CLI_SAP", Validar.TrataCampoStringRFC(row[0].GetValue().ToString()), 10);	// Código Filial/Div-SAP/Cliente-SAP
                                    cmd.AddParametro("@PCOD_END_SAP", Validar.TrataCampoStringRFC(row[0].GetValue().ToString()), 10);
                                    cmd.AddParametro("@PRAZAO_SOCIAL", Validar.TrataCampoStringRFC(row[1].GetValue().ToString()), 40);
                                    cmd.AddParametro("@PENDERECO", Validar.TrataCampoStringRFC(row[2].GetValue().ToString()), 60);
                                    cmd.AddParametro("@PNUMERO", Validar.TrataCampoStringRFC(row[3].GetValue().ToString()), 10);
                                    cmd.AddParametro("@PBAIRRO", Validar.TrataCampoStringRFC(row[4].GetValue().ToString()), 40);
                                    // Hyphens are stripped from the postal code, so '12345-678' is
                                    // sent as '12345678'.
                                    cmd.AddParametro("@PCEP", Validar.TrataCampoStringRFC(row[5].GetValue().ToString()).Replace("-", ""), 10);
                                    cmd.AddParametro("@PCIDADE", Validar.TrataCampoStringRFC(row[6].GetValue().ToString()), 40);
                                    // Only a non-empty field 9 goes through Remove(0,3), which
                                    // drops its first three characters ('ABC1234' becomes '1234');
                                    // an empty field is sent as an empty string.
                                    if (Validar.TrataCampoStringRFC(row[9].GetValue().ToString()) != "")
                                        cmd.AddParametro("@PCOD_CID_IBGE", Validar.TrataCampoStringRFC(row[9].GetValue().ToString()).Remove(0,3), 10);
                                    else
                                        cmd.AddParametro("@PCOD_CID_IBGE", "", 10);
                                    // The state comes from field 8 while the city code above comes
                                    // from field 9, so parameter order here does not follow field
                                    // order.
                                    cmd.AddParametro("@PUF", Validar.TrataCampoStringRFC(row[8].GetValue().ToString()), 2);
                                    cmd.AddParametro("@PCNPJ", Validar.TrataCampoStringRFC(row[10].GetValue().ToString()), 16);
                                    cmd.AddParametro("@PIE", Validar.TrataCampoStringRFC(row[11].GetValue().ToString()), 18);
                                    cmd.AddParametro("@PCOD_ORG_VENDAS", Validar.TrataCampoStringRFC(row[12].GetValue().ToString()), 10);
                                    cmd.AddParametro("@PCOD_CANAL", Validar.TrataCampoStringRFC(row[13].GetValue().ToString()), 10);
                                    cmd.AddParametro("@PCOD_CENTRO_DISTRIB_FORN", Validar.TrataCampoStringRFC(row[14].GetValue().ToString()), 10);
                                    cmd.AddParametro("@PCOD_TIPO_OP", Validar.TrataCampoStringRFC(row[15].GetValue().ToString()), 10);
                                    cmd.AddParametro("@PCOD_FORMA_PAGTO", Validar.TrataCampoStringRFC(row[16].GetValue().ToString()), 10);
                                    cmd.AddParametro("@PCOD_LSTPRC_REPOSICAO", Validar.TrataCampoStringRFC(row[17].GetValue().ToString()), 10);
                                    cmd.AddParametro("@PFRETE", Validar.TrataCampoStringRFC(row[18].GetValue().ToString()), 10);
                                    cmd.AddParametro("@PCOD_PAGTO", Validar.TrataCampoStringRFC(row[19].GetValue().ToString()), 10);
                                    cmd.AddParametro("@PCOD_VEND_SAP", Validar.TrataCampoStringRFC(row[20].GetValue().ToString()), 10);
                                    cmd.AddParametro("@PREG_APURACAO_SAP", Validar.TrataCampoStringRFC(row[21].GetValue().ToString()), 10);
                                    cmd.AddParametro("@PCOD_LSTPRC_FRQ", Validar.TrataCampoStringRFC(row[22].GetValue().ToString()), 10);
                                    cmd.AddParametro("@PCOD_ORG_VENDAS_PDV", Validar.TrataCampoStringRFC(row[23].GetValue().ToString()), 10);
                                    cmd.AddParametro("@PCANAL_PDV", Validar.TrataCampoStringRFC(row[24].GetValue().ToString()), 10);

                                    cmd.ExecutaStoredProc ();
                                }
                            }
                            catch (Exception ex)
                            {
                                // A per-row error is logged with TIPO E and the loop goes on to
                                // the next row; the text says 'atualizar' or 'incluir' depending
                                // on whether a division matched.
                                JobLog JL = new JobLog();
                                JL.ID_JOB = ID_JOB;
                                JL.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao ";
                                if (COD_DIV > 0)
                                    JL.TEXTO_LOG += "atualizar ";
                                else
                                    JL.TEXTO_LOG += "incluir ";
                                JL.TEXTO_LOG += "Unidade de Faturamento " + Validar.TrataCampoStringRFC(row[0].GetValue().ToString()) + " : " + ex.Message.ToString();
                                JL.TEMPO_DURACAO = "0";
                                JL.ID_PDA = "0";
                                JL.TIPO = "E";
                                JL.Inserir();
                            }
                        }
                    }
                }
                else
                {
                    // An empty result is not an error: it logs an alert (TIPO A) and nothing is
                    // written.
                    JobLog JL = new JobLog();
                    JL.ID_JOB = ID_JOB;
                    JL.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " Alerta - Retorno da RFC sem Dados!";
                    JL.TEMPO_DURACAO = "0";
                    JL.ID_PDA = "0";
                    JL.TIPO = "A";
                    JL.Inserir();
                }
            }
            catch (Exception ex)
            {
                // Reached when the destination, function lookup, Invoke or GetTable fails, or when
                // an error escapes the per-row catch. It logs one error and ends the run.
                JobLog JL = new JobLog();
                JL.ID_JOB = ID_JOB;
                JL.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable Unidades de Faturamento sapnco () : " + ex.Message.ToString();
                JL.TEMPO_DURACAO = "0";
                JL.ID_PDA = "0";
                JL.TIPO = "E";
                JL.Inserir();
            }
        }
    }
}
