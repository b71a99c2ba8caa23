/*
 * Reads salespeople from an SAP function over RFC and inserts or updates them locally. The
 * function runs with no inputs on the destination registered under the job id. Each row of the
 * returned table carries one pipe-delimited text line; its parts are split out and matched by the
 * numeric value in position 3. Rows with an existing match are updated, the rest are inserted, and
 * failures are written to JobLog instead of being thrown.
 */
using System;
using SAP.Middleware.Connector;
using BrireZa.Servico;
using BrireZa.Sistema;
using System.Data;
using CAD_MSSQL;
using CSB;

namespace Integrador_SAP
{
    public class RFC_Vendedor
    {
        /// <summary>
        /// PARAMETROADICIONAL names the result table read after Invoke.
        /// </summary>
        public static void Read_TableVENDEDORES(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            try
            {
                //buscando as informações de acesso SAP - param: Desitination (job_id - unico)
                RfcDestination rfcDest = RfcDestinationManager.GetDestination(ID_JOB.ToString());

                //buscando repositorio
                RfcRepository rfcRep = rfcDest.Repository;

                //buscando a função (param: nome da Function)
                IRfcFunction myfucntion = rfcRep.CreateFunction(COMANDOEXECUCAO.Trim());

                //executando 
                myfucntion.Invoke(rfcDest);

                //buscando a Table de retorno da execução (param: parametro de retorno - Table Name)
                //no caso a Tabela de retorno está no parametro 'PARAMETROADICIONAL'
                IRfcTable table = myfucntion.GetTable(PARAMETROADICIONAL);

                //se retornou registro insira-os no banco de dados
                if (table.RowCount > 0)
                {
                    using (Conexao MyConexao = new Conexao())
                    {
                        //executando 
                        foreach (IRfcStructure linha in table)
                        {

                            // Only the first column of each row is read; the whole record is
                            // packed into that one string.
                            String campos = linha.GetValue(0).ToString();

                            // Parts 0, 3 and 4 are used, so a line with fewer than five parts
                            // throws an index error outside the per-row try, and that ends the
                            // loop through the outer catch. Example: "X|Y|Z|105|W" splits into
                            // five parts with "105" at index 3.
                            String[] sDados = campos.Split('|');

                            // A count above zero for the integer in part 3 means the salesperson
                            // already exists in list 1; zero sends the row to the insert branch.
                            if (Vendedores.GetVendedor(ID_JOB, 1, Validar.TrataCampoIntRFC(sDados[3].ToString())) > 0)
                            {
                                try
                                {
                                    // The update keys on the integer from part 3 and writes parts
                                    // 0 and 4 as strings; a failure is logged and the next row
                                    // proceeds.
                                    Vendedores.UpdateVendedor(ID_JOB, 1, Validar.TrataCampoStringRFC(sDados[0].ToString()), Validar.TrataCampoStringRFC(sDados[4].ToString()), Validar.TrataCampoIntRFC(sDados[3].ToString()));
                                }
                                catch (Exception e1)
                                {
                                    (new JobLog() { ID_JOB = ID_JOB, TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao atualizar Vendedor " + sDados[3].ToString() + " : " + e1.Message.ToString(), TEMPO_DURACAO = "0", ID_PDA = "0", TIPO = "E" }).Inserir();
                                }
                            }
                            else
                            {
                                try
                                {
                                    // Part 3 is passed twice, once converted to an integer and
                                    // once as text, followed by parts 0 and 4.
                                    Vendedores.InsertVendedores(ID_JOB, 1, Validar.TrataCampoIntRFC(sDados[3].ToString()), Validar.TrataCampoStringRFC(sDados[3].ToString()), Validar.TrataCampoStringRFC(sDados[0].ToString()), Validar.TrataCampoStringRFC(sDados[4].ToString()));
                                }
                                catch (Exception e1)
                                {
                                    (new JobLog() { ID_JOB = ID_JOB, TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Vendedor " + sDados[3].ToString() + " : " + e1.Message.ToString(), TEMPO_DURACAO = "0", ID_PDA = "0", TIPO = "E" }).Inserir();
                                }
                            }
                        }
                    }
                }
                else
                {
                    (new JobLog() { ID_JOB = ID_JOB, TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " Alerta - Retorno da RFC sem Dados!", TEMPO_DURACAO = "0", ID_PDA = "0", TIPO = "A" }).Inserir();
                }
            }
            catch (Exception ex)
            {
                (new JobLog() { ID_JOB = ID_JOB, TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable empresa(vendedor) sapnco () : " + ex.Message.ToString(), TEMPO_DURACAO = "0", ID_PDA = "0", TIPO = "E" }).Inserir();
            }
        }
    }
}
