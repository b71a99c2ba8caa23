/*
 * Sends pending sales records from the SQL Server database to an SAP function over SAP NCo and
 * stores SAP's answer. After five preparation procedures, ProcessaLayoutTalvaTec reads each
 * order's header, items, taxes, payments and fiscal data into five flat lists, keeping only orders
 * where every part was found. MontaChamadaRFCTalvaTec copies those lists into the function's five
 * input tables. After the call, each returned row is inserted into VD_ZPOSCSERET and then handled
 * by a stored procedure. Failures are written to the job log, and the header field QTDE_ITENS01
 * doubles as a failure marker that the lookups share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SAP.Middleware.Connector;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;

namespace Integrador_SAP.PDV.PosCS_TalvaTec
{
    /// <summary>
    /// Has no fields and every member is static. Each step opens its own connection through
    /// CAD_MSSQL.Conexao, so state passes between steps only through parameters, the database and
    /// the header objects that the lookups modify.
    /// </summary>
    public class RFC_TalvaTec_ZPOS
    {
  
        /// <summary>
        /// Entry point for one job run for one pCOD_EMP and pCOD_DIV. ID_JOB also names the SAP
        /// destination, COMANDOEXECUCAO names the function to call, and PARAMETROADICIONAL names
        /// the table read back after the call. ID_DATASETEXT only reaches the parameter loader.
        /// Nothing is returned: the outcome shows up as an SAP call, rows in VD_ZPOSCSERET and job
        /// log entries.
        /// </summary>
        public static void Read_TableTalvaTec_ZPOS(int ID_JOB, int ID_DATASETEXT,
                                                  String COMANDOEXECUCAO, String PARAMETROADICIONAL,
                                                   int pCOD_EMP, int pCOD_DIV)
        {
            // The five preparation procedures run in fixed order, 1 to 5, before and outside the
            // try below. Each one logs its own failure and returns, so a failed preparation does
            // not stop the later steps or the SAP call.
            ExecGetDadosTabelaZPOS(ID_JOB, pCOD_EMP, pCOD_DIV, 1);
            ExecGetDadosTabelaZPOS(ID_JOB, pCOD_EMP, pCOD_DIV, 2);
            ExecGetDadosTabelaZPOS(ID_JOB, pCOD_EMP, pCOD_DIV, 3);
            ExecGetDadosTabelaZPOS(ID_JOB, pCOD_EMP, pCOD_DIV, 4);
            ExecGetDadosTabelaZPOS(ID_JOB, pCOD_EMP, pCOD_DIV, 5);

            try
            {
                // The destination is looked up by the job id as text, e.g. job 42 uses the
                // destination configured under the name "42". If the lookup throws, it lands in
                // the catch below before any order is read or sent.
                RfcDestination bapiclient = RfcDestinationManager.GetDestination(ID_JOB.ToString());

                RfcRepository bapiclientrep = bapiclient.Repository;
                // Trim strips surrounding spaces from the configured function name before the
                // repository lookup. The tables TG_ENTRADA_01 to 05, the values QTDE1 to QTDE5 and
                // the return table named by PARAMETROADICIONAL must all be defined on that
                // function.
                IRfcFunction rfcZposTalvaTec = bapiclientrep.CreateFunction(COMANDOEXECUCAO.Trim());

                BrireZa.Sistema.Filiais ObjFilial = new BrireZa.Sistema.Filiais(pCOD_EMP, pCOD_DIV);

                BrireZa.Servico.PrcCargaParametros.PrcCargaParams prcCargaParams = new BrireZa.Servico.PrcCargaParametros.PrcCargaParams(ID_JOB,
                                                                                                                              ID_DATASETEXT,
                                                                                                                              COMANDOEXECUCAO);
                
                // Loads the job's configured parameter values into the function before the order
                // tables are filled, so both go out in the same Invoke.
                prcCargaParams.AdicionaParamsRFC(ID_JOB, rfcZposTalvaTec);

                List<ZPOSCSERFC1> ListMestreZPOS01;
                List<ZPOSCSERFC2> ListMestreZPOS02;
                List<ZPOSCSERFC3> ListMestreZPOS03;
                List<ZPOSCSERFC4> ListMestreZPOS04;
                List<ZPOSCSERFC5> ListMestreZPOS05;

                // Builds the five record lists for every complete pending order; the out lists are
                // never null afterwards, at worst empty. Lists 01 and 05 gain one entry per
                // accepted order, while 02, 03 and 04 hold the items, taxes and payments of all
                // accepted orders back to back. Example: one order with 3 items of 2 taxes each
                // and 1 payment, plus one with 1 item, 1 tax and 2 payments, gives counts 2, 4, 7,
                // 3 and 2.
                ProcessaLayoutTalvaTec(ID_JOB, pCOD_EMP, pCOD_DIV, out ListMestreZPOS01, out ListMestreZPOS02, out ListMestreZPOS03, out ListMestreZPOS04, out ListMestreZPOS05);

                // An empty header list means no order passed the checks, so SAP is not called and
                // only an alert is logged.
                if (ListMestreZPOS01.Count > 0)
                {
                    // Fails as a whole if any value of any order can't be written, e.g. an amount
                    // that doesn't parse. In that case the catch below logs the error and nothing
                    // is sent for any order.
                    MontaChamadaRFCTalvaTec(ID_JOB, rfcZposTalvaTec, ListMestreZPOS01, ListMestreZPOS02, ListMestreZPOS03, ListMestreZPOS04, ListMestreZPOS05);

                    // Synchronous call over the destination. If it throws, the return table is
                    // never read and no return rows are stored.
                    rfcZposTalvaTec.Invoke(bapiclient);

                    // Return rows are read by position in InsereRegistroRetorno, so this structure
                    // must carry its twelve fields in the order that method expects.
                    IRfcTable tabelaRetorno = rfcZposTalvaTec.GetTable(PARAMETROADICIONAL);

                    // Return rows are stored and processed only when SAP sent at least one.
                    // Otherwise an alert is logged and ProcessaRetornoTalvaTec does not run.
                    if (tabelaRetorno.RowCount > 0)
                    {
                        foreach (IRfcStructure strucrows in tabelaRetorno)
                        {
                            // Each row is stored on its own. A row that fails to insert is logged,
                            // and the loop continues with the next row.
                            InsereRegistroRetorno(ID_JOB, pCOD_EMP, pCOD_DIV,  strucrows);
                        }
                        // Runs once, after all rows are inserted, so the rows from this call are
                        // already in VD_ZPOSCSERET with flag 'N' when the pending query reads the
                        // table.
                        ProcessaRetornoTalvaTec(ID_JOB, pCOD_EMP, pCOD_DIV);
                    }
                    else
                    {
                        BrireZa.Servico.JobLog joblogRead = new BrireZa.Servico.JobLog();
                        joblogRead.ID_JOB    = ID_JOB;
                        joblogRead.ID_PDA    = "";
                        joblogRead.TEMPO_DURACAO = "0";
                        joblogRead.TEXTO_LOG = "Alerta: O consumo da integração TalvaTec não obteve estrutura de retorno, para processamento de pedidos integrados."; 
                        joblogRead.TIPO      = "A";
                        joblogRead.Inserir();
                    }
                }
                else
                {
                    // This alert sets ENVIA_EMAIL to false explicitly; the other log entries in
                    // this class leave it untouched.
                    BrireZa.Servico.JobLog joblogRead = new BrireZa.Servico.JobLog();
                    joblogRead.ID_JOB       = ID_JOB;
                    joblogRead.ID_PDA       = "";
                    joblogRead.TEMPO_DURACAO = "0";
                    joblogRead.TEXTO_LOG    = "Alerta: O processamento de dados para envio ZPOSCS TalvaTec não encontrou movimentação disponível para integração!";
                    joblogRead.TIPO         = "A";
                    joblogRead.ENVIA_EMAIL  = false;
                    joblogRead.Inserir();

                }

             }
            catch (Exception ex)
            {
                // Catches every failure from the destination lookup onward: parameters, layout,
                // table filling, invoke and reading the return table. The message carries the
                // function name and the original exception text.
                BrireZa.Servico.JobLog err = new BrireZa.Servico.JobLog();
                err.ID_JOB       = ID_JOB;
                err.TEXTO_LOG    = "ERRO : RFC " + COMANDOEXECUCAO + "  - Método .readtable TalvaTec_ZPOS sapnco (). Msg. Orig.: " + ex.Message.ToString();
                err.TEMPO_DURACAO = "0";
                err.ID_PDA       = "0";
                err.TIPO         = "E";
                err.Inserir();
            }
        
        }

        //Exec GET Consulta para pesquisar dados de movimentações de integração TalvaTec POS CS
        private static void ExecGetDadosTabelaZPOS(int ID_JOB, int COD_EMP, int COD_DIV, int TipoZPos)
        {

            // The procedure name is the base name plus the record type, e.g. TipoZPos 3 runs
            // PRC_AFVC_GET_MOVIM_PARA_ZPOSCSERFC3. The range check below limits it to the five
            // procedures numbered 1 to 5.
            String COMANDOEXECUCAO = "PRC_AFVC_GET_MOVIM_PARA_ZPOSCSERFC";
            // Values outside 1..5 are logged as errors and nothing runs. The method returns
            // normally either way.
            if (TipoZPos < 1 || TipoZPos > 5)
            {
                BrireZa.Servico.JobLog joblogRead = new BrireZa.Servico.JobLog();
                joblogRead.ID_JOB = ID_JOB;
                joblogRead.ID_PDA = "";
                joblogRead.TEMPO_DURACAO = "0";
                joblogRead.TEXTO_LOG = "Erro: Tipo de Dado ZPOS TalvaTec informado incorretamente(TipoZPos = " + TipoZPos.ToString() + ". Operação não executada!";
                joblogRead.TIPO = "E";
                joblogRead.Inserir();
            }
            else
            {
                try
                {

                    using (CAD_MSSQL.Conexao cnx = new CAD_MSSQL.Conexao())
                    {
                        // Only the procedure's effect in the database matters here; no result is
                        // read back.
                        CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(cnx, COMANDOEXECUCAO + TipoZPos.ToString());
                        cmd.AddParametro("@PCOD_EMP", COD_EMP);
                        cmd.AddParametro("@PCOD_DIV", COD_DIV);

                        cmd.ExecutaStoredProc();
                    }
                }
                catch (Exception oErr)
                {
                    // A failed preparation is logged and swallowed, so the caller continues with
                    // the remaining types and with the send.
                    BrireZa.Servico.JobLog joblogRead = new BrireZa.Servico.JobLog();
                    joblogRead.ID_JOB = ID_JOB;
                    joblogRead.ID_PDA = "";
                    joblogRead.TEMPO_DURACAO = "0";
                    joblogRead.TEXTO_LOG = "Erro: Não foi possível processar Get TipoZPOS " + TipoZPos.ToString() + ". Msg. Orig.: " + oErr.Message;
                    joblogRead.TIPO = "E";
                    joblogRead.Inserir();
                }
            }
        }

        // Processa dados para layout TalvaTec POS CS
        private static void ProcessaLayoutTalvaTec(int ID_JOB, int pCOD_EMP, int pCOD_DIV, out List<ZPOSCSERFC1> ListRetZPOS01,
                                                                                  out List<ZPOSCSERFC2> ListRetZPOS02, 
                                                                                  out List<ZPOSCSERFC3> ListRetZPOS03, 
                                                                                  out List<ZPOSCSERFC4> ListRetZPOS04, 
                                                                                  out List<ZPOSCSERFC5> ListRetZPOS05)
        {
            // The out lists are set first, so the caller receives empty, non-null lists even if
            // the header query throws before any order is read.
            ListRetZPOS01 = new List<ZPOSCSERFC1>();
            ListRetZPOS02 = new List<ZPOSCSERFC2>();
            ListRetZPOS03 = new List<ZPOSCSERFC3>();
            ListRetZPOS04 = new List<ZPOSCSERFC4>();
            ListRetZPOS05 = new List<ZPOSCSERFC5>();

            string TipoInexistentePed = "";

            try
            {
                // If the query itself fails, the exception skips to the outer catch, which leaves
                // all five lists empty. Rows that merely fail to convert were already dropped
                // inside GetListZPOS01.
                List<ZPOSCSERFC1> ListMestreZPOS01 = GetListZPOS01(ID_JOB, pCOD_EMP, pCOD_DIV);

                if (ListMestreZPOS01.Count > 0)
                {
                    // Each order is handled on its own. Its parts are gathered into local lists
                    // and copied to the output only after all of them were found, so a partial
                    // order never reaches the SAP tables.
                    foreach (ZPOSCSERFC1 ObjZPOS01 in ListMestreZPOS01)
                    {
                        List<ZPOSCSERFC2> ListMestreZPOS02 = new List<ZPOSCSERFC2>();
                        List<ZPOSCSERFC3> ListMestreZPOS03 = new List<ZPOSCSERFC3>();
                        // ListZPOS03 holds the taxes of one item at a time, and ListMestreZPOS03
                        // collects them for the whole order.
                        List<ZPOSCSERFC3> ListZPOS03 = new List<ZPOSCSERFC3>();
                        List<ZPOSCSERFC4> ListMestreZPOS04 = new List<ZPOSCSERFC4>();
                        ZPOSCSERFC5 ObjMestreZPOS05 = new ZPOSCSERFC5();

                        // GetListZPOS02 to GetZPOS05 throw whenever their part is missing or fails
                        // to convert. A problem with one order therefore jumps to the catch below,
                        // which logs it and moves on to the next order; nothing from that order
                        // has been added to the output yet.
                        try
                        {

                            // On success this also rewrites ObjZPOS01.QTDE_ITENS01 with the item
                            // count; on failure it sets the field to "0" before throwing.
                            ListMestreZPOS02 = GetListZPOS02(ID_JOB, pCOD_EMP, pCOD_DIV, ObjZPOS01);

                            // Taxes are fetched item by item and appended in item order, so
                            // ListMestreZPOS03 holds the first item's taxes, then the second
                            // item's, and so on.
                            if (ObjZPOS01.QTDE_ITENS01 != "0" && ListMestreZPOS02.Count > 0)
                            {
                                foreach (var objZPOSCS02 in ListMestreZPOS02)
                                {
                                    // Also sets the item's QTDE_IMPOSTO02 to its own tax count. A
                                    // tax failure for any item throws and drops the whole order.
                                    ListZPOS03 = GetListZPOS03(ID_JOB, pCOD_EMP, pCOD_DIV, ObjZPOS01, objZPOSCS02);
                                    foreach (ZPOSCSERFC3 objZPOS03 in ListZPOS03)
                                    {
                                        ListMestreZPOS03.Add(objZPOS03);
                                    }

                                }

                            }
                            else
                                ListMestreZPOS03 = new List<ZPOSCSERFC3>();

                            // These "0" checks rely on the lookups setting QTDE_ITENS01 to "0"
                            // when they fail, so a header already marked as failed gets no payment
                            // or fiscal lookup.
                            if (ObjZPOS01.QTDE_ITENS01 != "0")
                                ListMestreZPOS04 = GetListZPOS04(ID_JOB, pCOD_EMP, pCOD_DIV, ObjZPOS01);
                            else
                                ListMestreZPOS04 = new List<ZPOSCSERFC4>();

                            if (ObjZPOS01.QTDE_ITENS01 != "0")
                                ObjMestreZPOS05 = GetZPOS05(ID_JOB, pCOD_EMP, pCOD_DIV, ObjZPOS01);
                            else
                                ObjMestreZPOS05 = null;

                            // Accepts the order only when the header is not marked "0" and the
                            // order has at least one item, one tax, one payment and its fiscal
                            // data.
                            if (ObjZPOS01.QTDE_ITENS01 != "0" && ListMestreZPOS02.Count > 0 && ListMestreZPOS03.Count > 0 &&
                                ListMestreZPOS04.Count > 0 && ObjMestreZPOS05 != null)
                            {
                                // Both counts are written again from the final lists, so the
                                // header sent to SAP states exactly how many item and payment rows
                                // are sent with it.
                                ObjZPOS01.QTDE_ITENS01 = FormatoCampos.CampoNumerico("01", "QTDE_ITENS01", ListMestreZPOS02.Count.ToString(), 6);
                                ObjZPOS01.QTDE_FP01 = FormatoCampos.CampoNumerico("01", "QTDE_FP01", ListMestreZPOS04.Count.ToString(), 6);

                                // The header and its fiscal record are added in the same branch,
                                // which keeps exactly one record 05 per record 01, in the same
                                // list order.
                                ListRetZPOS01.Add(ObjZPOS01);

                                // Children are appended after their header, so the output lists
                                // stay grouped by order across all accepted orders.
                                foreach( ZPOSCSERFC2 objZPOs02 in ListMestreZPOS02)
                                {
                                    ListRetZPOS02.Add(objZPOs02);
                                }

                                foreach (ZPOSCSERFC3 objZPOs03 in ListMestreZPOS03)
                                {
                                    ListRetZPOS03.Add(objZPOs03);
                                }

                                foreach (ZPOSCSERFC4 objZPOs04 in ListMestreZPOS04)
                                {
                                    ListRetZPOS04.Add(objZPOs04);
                                }
                                ListRetZPOS05.Add(ObjMestreZPOS05);

                            }
                            else
                            {

                                if (ListMestreZPOS02.Count > 0)
                                    TipoInexistentePed = "Itens";
                                else
                                if (ListMestreZPOS03.Count > 0)
                                    TipoInexistentePed = "Impostos";
                                else
                                if (ListMestreZPOS04.Count > 0)
                                    TipoInexistentePed = "Pagamento";
                                else
                                if (ObjMestreZPOS05 != null)
                                    TipoInexistentePed = "Dados Fiscais(SAT)";

                                // The rejected order is logged with COD_PED, COD_DIV and WERKS01,
                                // and it is left out of this call.
                                BrireZa.Servico.JobLog joblog = new BrireZa.Servico.JobLog();
                                joblog.ID_JOB       = ID_JOB;
                                joblog.ID_PDA       = "";
                                joblog.TEMPO_DURACAO = "0";
                                joblog.TEXTO_LOG    = "Erro: A Pesquisa de Dados para Processamento de Pedido, Integração TalvaTec, não encontrou dados de " + TipoInexistentePed + " para o pedido " + ObjZPOS01.COD_PED.ToString() +
                                                      " Filial " + ObjZPOS01.COD_DIV.ToString() + " - " + ObjZPOS01.WERKS01 + " que continuará pendente para integração.";
                                joblog.TIPO         = "E";
                                joblog.Inserir();

                            }
                        }

                        catch (Exception oMod3Err)
                        {
                            // Per-order catch: logs the message built by the failing lookup and
                            // lets the loop continue with the next order.
                            BrireZa.Servico.JobLog joblogRead = new BrireZa.Servico.JobLog();
                            joblogRead.ID_JOB       = ID_JOB;
                            joblogRead.ID_PDA       = "";
                            joblogRead.TEMPO_DURACAO = "0";
                            joblogRead.TEXTO_LOG    = "Erro: O processamento de dados para envio ZPOSCS TalvaTec apresentou falha(s). Msg. Orig.: " + oMod3Err.Message;
                            joblogRead.TIPO         = "E";
                            joblogRead.Inserir();
                        }

                    }

                }
            }
            catch (Exception oErr)
            {
                // Any failure outside the per-order handling, e.g. the header query throwing,
                // discards everything gathered so far. The caller then sees an empty header list
                // and does not call SAP.
                ListRetZPOS01 = new List<ZPOSCSERFC1>();
                ListRetZPOS02 = new List<ZPOSCSERFC2>();
                ListRetZPOS03 = new List<ZPOSCSERFC3>();
                ListRetZPOS04 = new List<ZPOSCSERFC4>();
                ListRetZPOS05 = new List<ZPOSCSERFC5>();

                BrireZa.Servico.JobLog joblogRead = new BrireZa.Servico.JobLog();
                joblogRead.ID_JOB = ID_JOB;
                joblogRead.ID_PDA = "";
                joblogRead.TEMPO_DURACAO = "0";
                joblogRead.TEXTO_LOG = "Erro: Processo de pesquisa de dados para processamento Integração TalvaTec. Msg. Orig.: " + oErr.Message;
                joblogRead.TIPO = "E";
                joblogRead.Inserir();

                
            }

        }

        //Pesquisar Dados do Mestre dos pedidos
        private static List<ZPOSCSERFC1> GetListZPOS01(int ID_JOB, int COD_EMP, int COD_DIV)
        {
            ZPOSCSERFC1 objMest01 = new ZPOSCSERFC1();
            List<ZPOSCSERFC1> ListmestPed = new List<ZPOSCSERFC1>();

            try
            {
                using (CAD_MSSQL.Conexao cnx = new CAD_MSSQL.Conexao())
                {
                    // Returns the pending order headers for COD_EMP and COD_DIV. Only the first
                    // result table is read.
                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(cnx, "PRC_AFVC_GET_PARA_PROCESSAMENTO_ZPOSCS01");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_DIV", COD_DIV);

                    // The helper's result is cast to DataSet because the DataSet return type was
                    // requested.
                    DataSet ds = (DataSet)cmd.ExecutaStoredProc(CSB.ReturnType.DataSet);

                    if (ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // Each row is converted on its own. A row that fails conversion is
                            // logged with its COD_PED, COD_DIV, WERKS01 and COD_CAIXA and then
                            // skipped, while the remaining rows are still kept.
                            foreach (DataRow dr01 in ds.Tables[0].Rows)
                            {
                                try
                                {
                                    objMest01 = new ZPOSCSERFC1(ID_JOB, dr01);
                                    ListmestPed.Add(objMest01);
                                }
                                catch (Exception oErr)
                                {
                                    ListmestPed = new List<ZPOSCSERFC1>(ListmestPed);

                                    BrireZa.Servico.JobLog joblogRead = new BrireZa.Servico.JobLog();
                                    joblogRead.ID_JOB = ID_JOB;
                                    joblogRead.ID_PDA = "";
                                    joblogRead.TEMPO_DURACAO = "0";
                                    joblogRead.TEXTO_LOG = "Erro: Não foi possível converter os dados do pedido " + dr01["COD_PED"].ToString() + " Filial " + dr01["COD_DIV"].ToString()
                                                         + "-" + dr01["WERKS01"].ToString() + " Caixa " + dr01["COD_CAIXA"].ToString() + 
                                                           ", para o layout TALVATEC. Msg Orig.: " + oErr.Message;  
                                    joblogRead.TIPO = "E";
                                    joblogRead.Inserir();
                                }
                            }
                        }
                        else
                        {
                            // No rows is a normal case: it returns an empty list without a log
                            // entry. Only a missing result table is logged, below.
                            ListmestPed = new List<ZPOSCSERFC1>(); 
                        }

                    }
                    else
                    {
                        // A missing result table is logged as an error but still returns an empty
                        // list instead of throwing.
                        ListmestPed = new List<ZPOSCSERFC1>();

                        BrireZa.Servico.JobLog joblogRead = new BrireZa.Servico.JobLog();
                        joblogRead.ID_JOB = ID_JOB;
                        joblogRead.ID_PDA = "";
                        joblogRead.TEMPO_DURACAO = "0";
                        joblogRead.TEXTO_LOG = "Erro: O processo não encontrou pedidos para integração TalvaTec POS CS.";
                        joblogRead.TIPO = "E";
                        joblogRead.Inserir();
                    }
                    ds.Clear();
                }
            }
            catch (Exception oErr)
            {
                // Other failures, such as the connection or the procedure failing, are rethrown
                // with a prefix and end up in ProcessaLayoutTalvaTec's outer catch.
                ListmestPed = new List<ZPOSCSERFC1>();
                throw new Exception("Erro: Busca Dados do mestre dos pedidos. Msg. Orig.: " + oErr.Message); 
            }
            return ListmestPed;
        }

        //Pesquisar dados de itens de pedido
        private static List<ZPOSCSERFC2> GetListZPOS02(int ID_JOB, int COD_EMP, int COD_DIV,  ZPOSCSERFC1 ObjZPOS01)
        {
            List<ZPOSCSERFC2> ListMestre = new List<ZPOSCSERFC2>();
            ZPOSCSERFC2 objMest = new ZPOSCSERFC2();
             
            try
            {
                using (CAD_MSSQL.Conexao cnx = new CAD_MSSQL.Conexao())
                {
                    // Items are selected by the order's COD_CAIXA and COD_PED in addition to
                    // COD_EMP and COD_DIV.
                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(cnx, "PRC_AFVC_GET_PARA_PROCESSAMENTO_ZPOSCS02");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_DIV", COD_DIV);
                    cmd.AddParametro("@PCOD_CAIXA", ObjZPOS01.COD_CAIXA);
                    cmd.AddParametro("@PCOD_PED", ObjZPOS01.COD_PED);

                    DataSet ds = (DataSet)cmd.ExecutaStoredProc(CSB.ReturnType.DataSet);

                    if (ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            try
                            {
                                // Conversion is all or nothing for the order: one bad row discards
                                // every item already converted and marks the header.
                                foreach (DataRow dr01 in ds.Tables[0].Rows)
                                {
                                    objMest = new ZPOSCSERFC2(ID_JOB, dr01);
                                    ListMestre.Add(objMest);
                                    
                                }
                                // Overwrites the value that came from the header query with the
                                // real number of item rows read.
                                ObjZPOS01.QTDE_ITENS01 = FormatoCampos.CampoNumerico("01", "QTDE_ITENS01", ListMestre.Count.ToString(), 6);
                            }
                            catch (Exception oConvErr)
                            {
                                ListMestre = new List<ZPOSCSERFC2>();
                                // Setting QTDE_ITENS01 to "0" before throwing is what
                                // ProcessaLayoutTalvaTec's checks read as a failed order.
                                ObjZPOS01.QTDE_ITENS01 = "0";
                                throw new Exception("Erro: Não foi possível converter os dados de Item do Pedido " + ObjZPOS01.COD_PED.ToString() + " Filial " + ObjZPOS01.COD_DIV.ToString()
                                                            + "-" + ObjZPOS01.WERKS01.ToString() + " Caixa " + ObjZPOS01.COD_CAIXA.ToString() +
                                                            ", para o layout TALVATEC. Msg Orig.: " + oConvErr.Message);
                            }

                        }
                        else
                        {
                            // An order with no items is an error. The method throws, so the order
                            // is dropped rather than sent with an empty item list.
                            ListMestre = new List<ZPOSCSERFC2>();
                            ObjZPOS01.QTDE_ITENS01 = "0";

                            throw new Exception("Erro: O processo não encontrou Itens para o Pedido " + ObjZPOS01.COD_PED.ToString() + " Filial " + ObjZPOS01.COD_DIV.ToString()
                                                        + "-" + ObjZPOS01.WERKS01 + " Caixa " + ObjZPOS01.COD_CAIXA.ToString() + 
                                                        " integração TalvaTec POS CS.");                        
                        }

                    }
                    else
                    {
                        ListMestre = new List<ZPOSCSERFC2>();
                        ObjZPOS01.QTDE_ITENS01 = "0";
                        throw new Exception("Erro: O processo não encontrou Itens de Pedido para integração TalvaTec POS CS."); 
                    }
                    ds.Clear();
                }
            }
            catch (Exception oErr)
            {
                // Every exception, including those thrown just above, passes through here and is
                // rethrown with another prefix. The logged text then reads e.g. "Erro: Busca Dados
                // de Itens do Pedido. Msg. Orig.: Erro: O processo não encontrou Itens ...".
                ListMestre = new List<ZPOSCSERFC2>();
                ObjZPOS01.QTDE_ITENS01 = "0";
                throw new Exception("Erro: Busca Dados de Itens do Pedido. Msg. Orig.: " + oErr.Message);
            }
            return ListMestre;
        }

        //Pesquisar dados de item de imposto
        private static List<ZPOSCSERFC3> GetListZPOS03(int ID_JOB, int COD_EMP, int COD_DIV, ZPOSCSERFC1 ObjZPOS01,  ZPOSCSERFC2 ObjZPOS02)
        {
            List<ZPOSCSERFC3> ListMestre = new List<ZPOSCSERFC3>();
            ZPOSCSERFC3 objMest = new ZPOSCSERFC3();
        
            try
            {
                using (CAD_MSSQL.Conexao cnx = new CAD_MSSQL.Conexao())
                {
                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(cnx, "PRC_AFVC_GET_PARA_PROCESSAMENTO_ZPOSCS03");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_DIV", COD_DIV);
                    cmd.AddParametro("@PCOD_CAIXA", ObjZPOS01.COD_CAIXA);
                    cmd.AddParametro("@PCOD_PED", ObjZPOS01.COD_PED);
                    // Taxes are narrowed to one item through NUM_ITEM02, in addition to COD_CAIXA
                    // and COD_PED.
                    cmd.AddParametro("@PNUM_ITEM02", ObjZPOS02.NUM_ITEM02, 50);

                    DataSet ds = (DataSet)cmd.ExecutaStoredProc(CSB.ReturnType.DataSet);

                    if (ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            try
                            {
                                foreach (DataRow dr03 in ds.Tables[0].Rows)
                                {
                                    objMest = new ZPOSCSERFC3(ID_JOB, dr03);
                                    ListMestre.Add(objMest);
                                }
                                // The tax count is stored on the item, not on the header, and is
                                // sent as QTDE_IMPOSTO02 in record 02.
                                ObjZPOS02.QTDE_IMPOSTO02 = FormatoCampos.CampoNumerico("02", "QTDE_IMPOSTO02", ListMestre.Count.ToString(), 6);
                            }
                            catch (Exception oConvErr)
                            {
                                ListMestre = new List<ZPOSCSERFC3>();
                                // Failures mark the header, not the item, so one item's missing
                                // taxes make the whole order fail.
                                ObjZPOS01.QTDE_ITENS01 = "0";
                                throw new Exception("Erro: Não foi possível converter os dados de Imposto do Item " + ObjZPOS02.NUM_ITEM02 + "-" + ObjZPOS02.COD_EAN02 + " do Pedido " + ObjZPOS01.COD_PED.ToString() + " Filial " + ObjZPOS01.COD_DIV.ToString()
                                                            + "-" + ObjZPOS01.WERKS01.ToString() + " Caixa " + ObjZPOS01.COD_CAIXA.ToString() +
                                                            ", para o layout TALVATEC. Msg Orig.: " + oConvErr.Message);
                            }

                        }
                        else
                        {
                            // An item with no tax row is an error, which drops the whole order.
                            ListMestre = new List<ZPOSCSERFC3>();
                            ObjZPOS01.QTDE_ITENS01   = "0";
                            throw new Exception("Erro: O processo não encontrou Impostos para o Item " + ObjZPOS02.NUM_ITEM02 + "-" + ObjZPOS02.COD_EAN02 + " do Pedido " + ObjZPOS01.COD_PED.ToString() + " Filial " + ObjZPOS01.COD_DIV.ToString()
                                                        + "-" + ObjZPOS01.WERKS01 + " Caixa " + ObjZPOS01.COD_CAIXA.ToString() + 
                                                        ", integração TalvaTec POS CS.");                               
                        }
                    }
                    else
                    {
                        ListMestre = new List<ZPOSCSERFC3>();
                        ObjZPOS01.QTDE_ITENS01 = "0";
                        throw new Exception("Erro: O processo não encontrou Impostos para Itens de Pedido integração TalvaTec POS CS.");
                    }
                    ds.Clear(); 
                }
            }
            catch (Exception oErr)
            {
                ListMestre = new List<ZPOSCSERFC3>();
                ObjZPOS01.QTDE_ITENS01 = "0";
                throw new Exception("Erro: Busca Dados de Imposto dos Produtos. Msg. Orig.: " + oErr.Message);
            }
     
            return ListMestre;
        }
   
        //Pesquisar dados de pagamentos do pedido
        private static List<ZPOSCSERFC4> GetListZPOS04(int ID_JOB, int COD_EMP, int COD_DIV, ZPOSCSERFC1 ObjZPOS01)
        {
            List<ZPOSCSERFC4> ListMestre = new List<ZPOSCSERFC4>();
            ZPOSCSERFC4 objMest = new ZPOSCSERFC4();

            try
            {
                using (CAD_MSSQL.Conexao cnx = new CAD_MSSQL.Conexao())
                {
                    // Payments are selected per order with the same key as the items.
                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(cnx, "PRC_AFVC_GET_PARA_PROCESSAMENTO_ZPOSCS04");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_DIV", COD_DIV);
                    cmd.AddParametro("@PCOD_CAIXA", ObjZPOS01.COD_CAIXA);
                    cmd.AddParametro("@PCOD_PED", ObjZPOS01.COD_PED);

                    DataSet ds = (DataSet)cmd.ExecutaStoredProc(CSB.ReturnType.DataSet);

                    if (ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            try
                            {
                                foreach (DataRow dr04 in ds.Tables[0].Rows)
                                {
                                    objMest = new ZPOSCSERFC4(ID_JOB, dr04);
                                    ListMestre.Add(objMest);
                                }
                                // QTDE_FP01 is set only on success. The failure paths below mark
                                // QTDE_ITENS01 instead, the same field the other lookups use.
                                ObjZPOS01.QTDE_FP01 = FormatoCampos.CampoNumerico("01", "QTDE_FP01", ListMestre.Count.ToString(), 6);
                            }
                            catch (Exception oConvErr)
                            {
                                ListMestre = new List<ZPOSCSERFC4>();
                                ObjZPOS01.QTDE_ITENS01 = "0";
                                throw new Exception("Erro: Não foi possível converter os dados de Pagamento do Pedido " + ObjZPOS01.COD_PED.ToString() + " Filial " + ObjZPOS01.COD_DIV.ToString()
                                                            + "-" + ObjZPOS01.WERKS01.ToString() + " Caixa " + ObjZPOS01.COD_CAIXA.ToString() +
                                                            ", para o layout TALVATEC. Msg Orig.: " + oConvErr.Message);
                            }

                        }
                        else
                        {
                            // An order with no payment row is an error and is dropped.
                            ListMestre = new List<ZPOSCSERFC4>();
                            ObjZPOS01.QTDE_ITENS01 = "0";
                            throw new Exception("Erro: O processo não encontrou Pagamento para o Pedido " + ObjZPOS01.COD_PED.ToString() + " Filial " + ObjZPOS01.COD_DIV.ToString()
                                                        + "-" + ObjZPOS01.WERKS01 + " Caixa " + ObjZPOS01.COD_CAIXA.ToString() + 
                                                        " integração TalvaTec POS CS."); 
                        }
                    }
                    else
                    {
                        ListMestre = new List<ZPOSCSERFC4>();
                        ObjZPOS01.QTDE_ITENS01 = "0";
                        throw new Exception("Erro: O processo não encontrou Pagamento de Pedido para integração TalvaTec POS CS.");  
                    }
                    ds.Clear();
                 }
            }
            catch (Exception oErr)
            {
                ListMestre = new List<ZPOSCSERFC4>();
                ObjZPOS01.QTDE_ITENS01 = "0";
                throw new Exception("Erro: Busca Dados de Pagamento do Pedido. Msg. Orig.: " + oErr.Message);
            }
            
            return ListMestre;
        }

        //Pesquisar dados fiscais do pedido
        private static ZPOSCSERFC5 GetZPOS05(int ID_JOB, int COD_EMP, int COD_DIV, ZPOSCSERFC1 ObjZPOS01)
        {

            // Stays null unless a row converts; every other path throws instead of returning null.
            ZPOSCSERFC5 ObjPed = null;

            try
            {
                using (CAD_MSSQL.Conexao cnx = new CAD_MSSQL.Conexao())
                {
                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(cnx, "PRC_AFVC_GET_PARA_PROCESSAMENTO_ZPOSCS05");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_DIV", COD_DIV);
                    cmd.AddParametro("@PCOD_CAIXA", ObjZPOS01.COD_CAIXA);
                    cmd.AddParametro("@PCOD_PED", ObjZPOS01.COD_PED);

                    DataSet ds = (DataSet)cmd.ExecutaStoredProc(CSB.ReturnType.DataSet);

                    if (ds.Tables.Count > 0)
                    { 
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            try
                            {
                                // Only the first row is used. Any further rows the procedure
                                // returns are ignored.
                                ObjPed = new ZPOSCSERFC5(ID_JOB, ds.Tables[0].Rows[0]);
                            }
                            catch (Exception oErr)
                            {
                                ObjPed = null;
                                ObjZPOS01.QTDE_ITENS01 = "0";
                                throw new Exception("Erro: Não foi possível converter os Dados Fiscais do Pedido " + ObjZPOS01.COD_PED.ToString() + " Filial " + ObjZPOS01.COD_DIV.ToString()
                                                        + "-" + ObjZPOS01.WERKS01 + " Caixa " + ObjZPOS01.COD_CAIXA.ToString() +
                                                        ", para o layout TALVATEC. Msg Orig.: " + oErr.Message); 

                            }
                        }
                        else
                        {
                            // A missing fiscal row is an error like the other missing parts, even
                            // though its text begins with "Alerta".
                            ObjPed = null;
                            ObjZPOS01.QTDE_ITENS01 = "0";
                            throw new Exception("Alerta: O processo não encontrou Dados Fiscais para integração TalvaTec POS CS.");                              
                        }
                    }
                    else
                    {
                        ObjPed = null; 
                        ObjZPOS01.QTDE_ITENS01 = "0";
                        throw new Exception("Erro: O processo não encontrou Dados Fiscais para integração TalvaTec POS CS."); 
                    }
                    ds.Clear();
                }
            }
            catch (Exception oErr)
            {
                ObjPed = null;
                ObjZPOS01.QTDE_ITENS01 = "0";
                throw new Exception(". Msg. Orig.: " + oErr.Message); 
            }
            return ObjPed;
        }
         
        //Monta entrada de dados para comunicação RFC TalvaTec POS CS
        private static void MontaChamadaRFCTalvaTec(int ID_JOB, IRfcFunction ObjRFC, List<ZPOSCSERFC1> ListMestreZPOS01,
                                                                                              List<ZPOSCSERFC2> ListMestreZPOS02,
                                                                                              List<ZPOSCSERFC3> ListMestreZPOS03,
                                                                                              List<ZPOSCSERFC4> ListMestreZPOS04,
                                                                                              List<ZPOSCSERFC5> ListMestreZPOS05)
        {
            try
            {    
                // Each QTDEn count comes from the same list that fills TG_ENTRADA_0n, so the
                // declared count matches the rows appended; e.g. 3 payment rows give QTDE4 = 3.
                ObjRFC.SetValue("QTDE1", ListMestreZPOS01.Count);
                // GetTable returns the function's own table, so rows appended to it become the
                // input that Invoke sends.
                IRfcTable rfcTab01 = ObjRFC.GetTable("TG_ENTRADA_01");
                PreencheParamRFCReg01(rfcTab01, ListMestreZPOS01);
 
                ObjRFC.SetValue("QTDE2", ListMestreZPOS02.Count);
                IRfcTable rfcTab02 = ObjRFC.GetTable("TG_ENTRADA_02");
                PreencheParamRFCReg02(rfcTab02, ListMestreZPOS02);
           
                ObjRFC.SetValue("QTDE3", ListMestreZPOS03.Count);
                IRfcTable rfcTab03 = ObjRFC.GetTable("TG_ENTRADA_03");
                PreencheParamRFCReg03(rfcTab03, ListMestreZPOS03);

                ObjRFC.SetValue("QTDE4", ListMestreZPOS04.Count);
                IRfcTable rfcTab04 = ObjRFC.GetTable("TG_ENTRADA_04");
                PreencheParamRFCReg04(rfcTab04, ListMestreZPOS04);

                // QTDE5 equals the number of accepted headers, because ProcessaLayoutTalvaTec adds
                // one fiscal record per header.
                ObjRFC.SetValue("QTDE5", ListMestreZPOS05.Count);
                IRfcTable rfcTab05 = ObjRFC.GetTable("TG_ENTRADA_05");
                PreencheParamRFCReg05(rfcTab05, ListMestreZPOS05);


            }
            catch (Exception ex)
            {
                // The filler's message already names the failing record, e.g. " Registro 03 - "
                // followed by the parse error, so the logged text shows which table failed.
                throw new Exception("Erro: Não foi possível preencher os dados de entrada para Integração TalvaTec. Msg.Orig.: " + ex.Message);   
            }
        }
        
        //Preenche dados de Parametros de Entrada REG 01.
        private static void PreencheParamRFCReg01(IRfcTable rfcTab01, List<ZPOSCSERFC1> ListZPOS01)
        {
            try
            {
                // Append adds a new row and makes it the current row, so each SetValue after it
                // writes into that row. The field names must match the structure of TG_ENTRADA_01,
                // or SetValue throws.
                foreach (ZPOSCSERFC1 ObjZPOS01 in ListZPOS01)
                {

                    rfcTab01.Append();
                    rfcTab01.SetValue("WERKS01", ObjZPOS01.WERKS01);
                    rfcTab01.SetValue("CODIGO_SISTEMA01", ObjZPOS01.CODIGO_SISTEMA01);
                    rfcTab01.SetValue("NUMERO_PDV01", ObjZPOS01.NUMERO_PDV01);
                    rfcTab01.SetValue("TP_OPERACAO01", ObjZPOS01.TP_OPERACAO01);
                    rfcTab01.SetValue("MEIO_VENDA01", ObjZPOS01.MEIO_VENDA01);
                    rfcTab01.SetValue("DT_OPERACAO01", ObjZPOS01.DT_OPERACAO01);
                    rfcTab01.SetValue("NUM_TRANSACAO01", ObjZPOS01.NUM_TRANSACAO01);
                    rfcTab01.SetValue("COD_OPERADOR01", ObjZPOS01.COD_OPERADOR01);
                    rfcTab01.SetValue("NOME_OPERADOR01", ObjZPOS01.NOME_OPERADOR01);
                    rfcTab01.SetValue("HR_TRANSACAO01", ObjZPOS01.HR_TRANSACAO01);
                    // QTDE_ITENS01 and QTDE_FP01 carry the counts recomputed in
                    // ProcessaLayoutTalvaTec, so they match the record 02 and 04 rows sent for
                    // this header.
                    rfcTab01.SetValue("QTDE_ITENS01", ObjZPOS01.QTDE_ITENS01);
                    rfcTab01.SetValue("QTDE_FP01", ObjZPOS01.QTDE_FP01);
                    rfcTab01.SetValue("SERIE_CUPOM_NF", ObjZPOS01.SERIE_CUPOM_NF);
                    rfcTab01.SetValue("SUBSERIES", ObjZPOS01.SUBSERIES);
                    rfcTab01.SetValue("ID_CONSUMIDOR01", ObjZPOS01.ID_CONSUMIDOR01);
                    rfcTab01.SetValue("COD_CONSUMIDOR01", ObjZPOS01.COD_CONSUMIDOR01);
                    rfcTab01.SetValue("TP_DOC_CONSUO1", ObjZPOS01.TP_DOC_CONSU01);
                    rfcTab01.SetValue("DOC_CONSUMIDOR01", ObjZPOS01.DOC_CONSUMIDOR01);
                    rfcTab01.SetValue("WAERS01", ObjZPOS01.WAERS01);
                    // Amounts are held as text with a dot as decimal point. The dot is replaced
                    // with a comma and the text is parsed with the thread's current culture, which
                    // gives the right value only where that culture uses a comma as decimal
                    // separator; e.g. "12.50" becomes "12,50" and reads as 12.50. Text that
                    // doesn't parse throws and aborts the whole call.
                    rfcTab01.SetValue("VLR_LIQUIDO01", Decimal.Parse(ObjZPOS01.VLR_LIQUIDO01.Replace(".", ",")));
                    rfcTab01.SetValue("VLR_BRUTO01", Decimal.Parse(ObjZPOS01.VLR_BRUTO01.Replace(".", ",")));
                    // A type code of "00" leaves the field unset on the row, and any other code is
                    // sent as is. The matching amount is sent in either case.
                    if (ObjZPOS01.TP_DESCONTO01 != "00")
                        rfcTab01.SetValue("TP_DESCONTO01", ObjZPOS01.TP_DESCONTO01);
                    rfcTab01.SetValue("VLR_DESCONTO01", Decimal.Parse(ObjZPOS01.VLR_DESCONTO01.Replace(".", ",")));
                    if (ObjZPOS01.TP_ACRESCIMO01 != "00")
                        rfcTab01.SetValue("TP_ACRESCIMO01", ObjZPOS01.TP_ACRESCIMO01);
                    rfcTab01.SetValue("VLR_ACRESCIMO01", Decimal.Parse(ObjZPOS01.VLR_ACRESCIMO01.Replace(".", ",")));
                    if (ObjZPOS01.TP_DESPESAS01 != "00")
                        rfcTab01.SetValue("TP_DESPESAS01", ObjZPOS01.TP_DESPESAS01);
                    rfcTab01.SetValue("VLR_DESPESAS01", Decimal.Parse(ObjZPOS01.VLR_DESPESAS01.Replace(".", ",")));
                    if (ObjZPOS01.TP_FRETE01 != "00")
                        rfcTab01.SetValue("TP_FRETE01", ObjZPOS01.TP_FRETE01);
                    rfcTab01.SetValue("VLR_FRETE01", Decimal.Parse(ObjZPOS01.VLR_FRETE01.Replace(".", ",")));
                    rfcTab01.SetValue("COD_TRANSPORT01", ObjZPOS01.COD_TRANSPORT01);
                    rfcTab01.SetValue("COD_CANCELAMEN01", ObjZPOS01.COD_CANCELAMEN01);
                    rfcTab01.SetValue("COD_SIST_AUTO01", ObjZPOS01.COD_SIST_AUTO01);
                    rfcTab01.SetValue("NFE01", ObjZPOS01.NFE01);
                    // VERSAO01 is sent as a decimal, parsed the same way as the amounts.
                    rfcTab01.SetValue("VERSAO01", Decimal.Parse(ObjZPOS01.VERSAO01.Replace(".", ",")));

                }
            }
            catch (Exception ex)
            {
                // The prefix names the record type; the wrapped text is the parse or SetValue
                // error.
                throw new Exception(" Registro 01 - " + ex.Message);
            }

        }
        
        //Preenche dados de Parametros de Entrada REG 02.
        private static void PreencheParamRFCReg02(IRfcTable rfcTab02, List<ZPOSCSERFC2> ListZPOS02)
        {
 
            try
            {
                // Rows are appended in list order, grouped by order and in item order within each
                // order. Every row repeats the same seven key fields as the header row, WERKS01
                // through NUM_TRANSACAO01.
                foreach (ZPOSCSERFC2 ObjZPOS02 in ListZPOS02)
                { 
                    rfcTab02.Append();
                    rfcTab02.SetValue("WERKS01", ObjZPOS02.WERKS01);
                    rfcTab02.SetValue("CODIGO_SISTEMA01", ObjZPOS02.CODIGO_SISTEMA01);
                    rfcTab02.SetValue("NUMERO_PDV01", ObjZPOS02.NUMERO_PDV01);
                    rfcTab02.SetValue("TP_OPERACAO01", ObjZPOS02.TP_OPERACAO01);
                    rfcTab02.SetValue("MEIO_VENDA01", ObjZPOS02.MEIO_VENDA01);
                    rfcTab02.SetValue("DT_OPERACAO01", ObjZPOS02.DT_OPERACAO01);
                    rfcTab02.SetValue("NUM_TRANSACAO01", ObjZPOS02.NUM_TRANSACAO01);
                    rfcTab02.SetValue("NUM_ITEM02", ObjZPOS02.NUM_ITEM02);
                    rfcTab02.SetValue("TP_ITEM02", ObjZPOS02.TP_ITEM02);
                    rfcTab02.SetValue("COD_MERC_SERV02", ObjZPOS02.COD_MERC_SERV02);
                    rfcTab02.SetValue("COD_EAN02", ObjZPOS02.COD_EAN02);
                    rfcTab02.SetValue("QTDE_VENDIDA02", Decimal.Parse(ObjZPOS02.QTDE_VENDIDA02.Replace(".", ",")));
                    rfcTab02.SetValue("UNIDADE_MEDIDA02", ObjZPOS02.UNIDADE_MEDIDA02);
                    rfcTab02.SetValue("VLR_UNITARIO02", Decimal.Parse(ObjZPOS02.VLR_UNITARIO02.Replace(".", ",")));
                    rfcTab02.SetValue("VLR_TOT_VD_ITM02", Decimal.Parse(ObjZPOS02.VLR_TOT_VD_ITM02.Replace(".", ",")));
                    if (ObjZPOS02.TP_DESCONTO02 != "00")
                        rfcTab02.SetValue("TP_DESCONTO02", ObjZPOS02.TP_DESCONTO02);
                    rfcTab02.SetValue("VLR_DESCONTO02", Decimal.Parse(ObjZPOS02.VLR_DESCONTO02.Replace(".", ",")));
                    if (ObjZPOS02.TP_ACRESCIMO02 != "00")
                        rfcTab02.SetValue("TP_ACRESCIMO02", ObjZPOS02.TP_ACRESCIMO02);
                    rfcTab02.SetValue("VLR_ACRESCIMO02", Decimal.Parse(ObjZPOS02.VLR_ACRESCIMO02.Replace(".", ",")));
                    if (ObjZPOS02.TP_DESPESAS02 != "00")
                        rfcTab02.SetValue("TP_DESPESAS02", ObjZPOS02.TP_DESPESAS02);
                    rfcTab02.SetValue("VLR_DESPESAS02", Decimal.Parse(ObjZPOS02.VLR_DESPESAS02.Replace(".", ",")));
                    if (ObjZPOS02.TP_FRETE02 != "00")
                        rfcTab02.SetValue("TP_FRETE02", ObjZPOS02.TP_FRETE02);
                    rfcTab02.SetValue("VLR_FRETE02", Decimal.Parse(ObjZPOS02.VLR_FRETE02.Replace(".", ",")));
                    rfcTab02.SetValue("COD_TRANSP02", ObjZPOS02.COD_TRANSP02);
                    rfcTab02.SetValue("DT_ENTRE_PREV02", ObjZPOS02.DT_ENTRE_PREV02);
                    rfcTab02.SetValue("DT_ENTRE_EFET02", ObjZPOS02.DT_ENTRE_EFET02);
                    rfcTab02.SetValue("COD_PROMOCAO02", ObjZPOS02.COD_PROMOCAO02);
                    rfcTab02.SetValue("COD_DEPTO02", ObjZPOS02.COD_DEPTO02);
                    rfcTab02.SetValue("COD_GRU_MERC02", ObjZPOS02.COD_GRU_MERC02);
                    rfcTab02.SetValue("COD_VENDEDOR02", ObjZPOS02.COD_VENDEDOR02);
                    // PERC_COMISSAO02 is sent as text, unlike VLR_COMISSAO02 and the other
                    // amounts, which are parsed to decimal.
                    rfcTab02.SetValue("PERC_COMISSAO02", ObjZPOS02.PERC_COMISSAO02);
                    rfcTab02.SetValue("VLR_COMISSAO02", Decimal.Parse(ObjZPOS02.VLR_COMISSAO02.Replace(".", ",")));
                    rfcTab02.SetValue("NUM_PEDIDO02", ObjZPOS02.NUM_PEDIDO02);
                    rfcTab02.SetValue("ITEM_PEDIDO02", ObjZPOS02.ITEM_PEDIDO02);
                    rfcTab02.SetValue("OBS_PEDIDO02", ObjZPOS02.OBS_PEDIDO02);
                    rfcTab02.SetValue("DIR_FISC_ICMS02", ObjZPOS02.DIR_FISC_ICMS02);
                    rfcTab02.SetValue("DIR_FISCAL_IPI02", ObjZPOS02.DIR_FISCAL_IPI02);
                    // The literal suffix "/AA" is appended before sending, e.g. a CFOP02 of 5102
                    // is sent as 5102/AA.
                    rfcTab02.SetValue("CFOP02", ObjZPOS02.CFOP02 + "/AA");
                    rfcTab02.SetValue("SIT_TRIB02", ObjZPOS02.SIT_TRIB02);
                    rfcTab02.SetValue("NUM_DOC_REF02", ObjZPOS02.NUM_DOC_REF02);
                    // GetListZPOS03 set this to the item's own tax count, so it matches the record
                    // 03 rows sent with the same NUM_ITEM02.
                    rfcTab02.SetValue("QTDE_IMPOSTO02", ObjZPOS02.QTDE_IMPOSTO02);
                    rfcTab02.SetValue("CSTPIS", ObjZPOS02.CSTPIS);
                    rfcTab02.SetValue("CSTCOF", ObjZPOS02.CSTCOF);
                    rfcTab02.SetValue("DIRPIS", ObjZPOS02.DIRPIS);
                    rfcTab02.SetValue("DIRCOF", ObjZPOS02.DIRCOF);
                    rfcTab02.SetValue("CEST", ObjZPOS02.CEST);
                    // CDIMEI is filled from the ZPOSCS_ED_CDIMEI property; the two names differ.
                    rfcTab02.SetValue("CDIMEI", ObjZPOS02.ZPOSCS_ED_CDIMEI);  
                }
            }
            catch (Exception ex)
            {
                throw new Exception(" Registro 02 - " + ex.Message);
            }

        }
        
        //Preenche dados de Parametros de Entrada REG 03.
        private static void PreencheParamRFCReg03(IRfcTable rfcTab03, List<ZPOSCSERFC3> ListZPOS03)
        {
            try
            {
                // Tax rows carry the header key plus NUM_ITEM02, so each row can be matched to its
                // item.
                foreach (ZPOSCSERFC3 ObjZPOS03 in ListZPOS03)
                {
                    rfcTab03.Append();
                    rfcTab03.SetValue("WERKS01", ObjZPOS03.WERKS01);
                    rfcTab03.SetValue("CODIGO_SISTEMA01", ObjZPOS03.CODIGO_SISTEMA01);
                    rfcTab03.SetValue("NUMERO_PDV01", ObjZPOS03.NUMERO_PDV01);
                    rfcTab03.SetValue("TP_OPERACAO01", ObjZPOS03.TP_OPERACAO01);
                    rfcTab03.SetValue("MEIO_VENDA01", ObjZPOS03.MEIO_VENDA01);
                    rfcTab03.SetValue("DT_OPERACAO01", ObjZPOS03.DT_OPERACAO01);
                    rfcTab03.SetValue("NUM_TRANSACAO01", ObjZPOS03.NUM_TRANSACAO01);
                    rfcTab03.SetValue("NUM_ITEM02", ObjZPOS03.NUM_ITEM02);
                    rfcTab03.SetValue("TAXTYP03", ObjZPOS03.TAXTYP03);
                    // The five base, rate and value fields are all parsed as decimals, the same
                    // way as the amounts in record 01.
                    rfcTab03.SetValue("MONT_BASICO03", Decimal.Parse(ObjZPOS03.MONT_BASICO03.Replace(".", ",")));
                    rfcTab03.SetValue("ALIQTA_IMPOSTO03", Decimal.Parse(ObjZPOS03.ALIQTA_IMPOSTO03.Replace(".", ",")));
                    rfcTab03.SetValue("VLR_IMPOSTO03", Decimal.Parse(ObjZPOS03.VLR_IMPOSTO03.Replace(".", ",")));
                    rfcTab03.SetValue("MONT_BASE_EXCL03", Decimal.Parse(ObjZPOS03.MONT_BASE_EXCL03.Replace(".", ",")));
                    rfcTab03.SetValue("OUTRA_BASE03", Decimal.Parse(ObjZPOS03.OUTRA_BASE03.Replace(".", ",")));
                }

            }
            catch (Exception ex)
            {
                throw new Exception(" Registro 03 - " + ex.Message);
            }

        }
        
        //Preenche dados de Parametros de Entrada REG 04.
        private static void PreencheParamRFCReg04(IRfcTable rfcTab04, List<ZPOSCSERFC4> ListZPOS04)
        {
            try
            {
                // Payment rows carry only the header key, with no item number, since payments
                // belong to the order as a whole.
                foreach (ZPOSCSERFC4 ObjZPOS04 in ListZPOS04)
                {
                    rfcTab04.Append();
                    rfcTab04.SetValue("WERKS01", ObjZPOS04.WERKS01);
                    rfcTab04.SetValue("CODIGO_SISTEMA01", ObjZPOS04.CODIGO_SISTEMA01);
                    rfcTab04.SetValue("NUMERO_PDV01", ObjZPOS04.NUMERO_PDV01);
                    rfcTab04.SetValue("TP_OPERACAO01", ObjZPOS04.TP_OPERACAO01);
                    rfcTab04.SetValue("MEIO_VENDA01", ObjZPOS04.MEIO_VENDA01);
                    rfcTab04.SetValue("DT_OPERACAO01", ObjZPOS04.DT_OPERACAO01);
                    rfcTab04.SetValue("NUM_TRANSACAO01", ObjZPOS04.NUM_TRANSACAO01);
                    rfcTab04.SetValue("COD_FIN04", ObjZPOS04.COD_FIN04);
                    rfcTab04.SetValue("COD_PAGTO_APLI04", ObjZPOS04.COD_PAGTO_APLI04);
                    // VLR_RECEBIDO04 and VALOR_TROCO04 are parsed as decimals; the card, bank and
                    // holder fields below are sent as text.
                    rfcTab04.SetValue("VLR_RECEBIDO04", Decimal.Parse(ObjZPOS04.VLR_RECEBIDO04.Replace(".", ",")));
                    rfcTab04.SetValue("VALOR_TROCO04", Decimal.Parse(ObjZPOS04.VALOR_TROCO04.Replace(".", ",")));
                    rfcTab04.SetValue("COD_INST04", ObjZPOS04.COD_INST04);
                    rfcTab04.SetValue("NUM_CART_PAGTO04", ObjZPOS04.NUM_CART_PAGTO04);
                    rfcTab04.SetValue("COD_AUTORIZ04", ObjZPOS04.COD_AUTORIZ04);
                    rfcTab04.SetValue("DT_PAGTO_CART04", ObjZPOS04.DT_PAGTO_CART04);
                    rfcTab04.SetValue("HR_PAGTO_CART04", ObjZPOS04.HR_PAGTO_CART04);
                    rfcTab04.SetValue("NUM_BANCO04", ObjZPOS04.NUM_BANCO04);
                    rfcTab04.SetValue("NUM_AGENCIA04", ObjZPOS04.NUM_AGENCIA04);
                    rfcTab04.SetValue("NUM_CONTA04", ObjZPOS04.NUM_CONTA04);
                    rfcTab04.SetValue("NUM_CHEQUE04", ObjZPOS04.NUM_CHEQUE04);
                    rfcTab04.SetValue("NOME_TITULAR04", ObjZPOS04.NOME_TITULAR04);
                    rfcTab04.SetValue("IDENT_TITULAR04", ObjZPOS04.IDENT_TITULAR04);
                    rfcTab04.SetValue("COD_TITULAR04", ObjZPOS04.COD_TITULAR04);
                    rfcTab04.SetValue("TP_DOC_TITULAR04", ObjZPOS04.TP_DOC_TITULAR04);
                    rfcTab04.SetValue("DOC_CONSUMIDOR04", ObjZPOS04.DOC_CONSUMIDOR04);
                    rfcTab04.SetValue("NUM_REF_BANCAR04", ObjZPOS04.NUM_REF_BANCAR04);

                    // Of these fields, VLTAX and VLCUS are parsed as decimals and the rest are
                    // sent as text.
                    rfcTab04.SetValue("NROADM", ObjZPOS04.NROADM);
                    rfcTab04.SetValue("VLTAX", Decimal.Parse(ObjZPOS04.VLTAX.Replace(".", ",")));
                    rfcTab04.SetValue("VLCUS", Decimal.Parse(ObjZPOS04.VLCUS.Replace(".", ",")));
                    rfcTab04.SetValue("CDNSU", ObjZPOS04.CDNSU);
                    rfcTab04.SetValue("NUMECV", ObjZPOS04.NUMECV);
                    rfcTab04.SetValue("NSUTID", ObjZPOS04.NSUTID);
                    rfcTab04.SetValue("CODAUT", ObjZPOS04.CODAUT);

                }
            }
            catch (Exception ex)
            {
                throw new Exception(" Registro 04 - " + ex.Message);
            }

        }
        
        //Preenche dados de Parametros de Entrada REG 05.
        private static void PreencheParamRFCReg05(IRfcTable rfcTab05, List<ZPOSCSERFC5> ListZPOS05)
        {
            try
            {
                // There is one row per accepted order, in the same order as the headers in
                // TG_ENTRADA_01.
                foreach (ZPOSCSERFC5 ObjZPOS05 in ListZPOS05)
                {
                    rfcTab05.Append();
                    rfcTab05.SetValue("WERKS01", ObjZPOS05.WERKS01);
                    rfcTab05.SetValue("CODIGO_SISTEMA01", ObjZPOS05.CODIGO_SISTEMA01);
                    rfcTab05.SetValue("NUMERO_PDV01", ObjZPOS05.NUMERO_PDV01);
                    rfcTab05.SetValue("TP_OPERACAO01", ObjZPOS05.TP_OPERACAO01);
                    rfcTab05.SetValue("MEIO_VENDA01", ObjZPOS05.MEIO_VENDA01);
                    rfcTab05.SetValue("DT_OPERACAO01", ObjZPOS05.DT_OPERACAO01);
                    rfcTab05.SetValue("NUM_TRANSACAO01", ObjZPOS05.NUM_TRANSACAO01);
                    rfcTab05.SetValue("NFE_SRV_PREF", ObjZPOS05.NFE_SRV_PREF);
                    rfcTab05.SetValue("CD_VRF_NFE", ObjZPOS05.CD_VRF_NFE);
                    rfcTab05.SetValue("NUM_LOG_NFE", ObjZPOS05.NUM_LOG_NFE);
                    // VER_NFE is the only field of this record parsed as a decimal. All the
                    // others, including the year and month fields, are sent as text.
                    rfcTab05.SetValue("VER_NFE", Decimal.Parse(ObjZPOS05.VER_NFE.Replace(".", ",")));
                    rfcTab05.SetValue("COD_STATUS_NFE", ObjZPOS05.COD_STATUS_NFE);
                    rfcTab05.SetValue("REGIAO_EMIS_NFE", ObjZPOS05.REGIAO_EMIS_NFE);
                    rfcTab05.SetValue("ANO_LANCTO_NF", ObjZPOS05.ANO_LANCTO_NF);
                    rfcTab05.SetValue("MES_LANCTO_NF", ObjZPOS05.MES_LANCTO_NF);
                    rfcTab05.SetValue("CNPJ_EMISSOR_NF", ObjZPOS05.CNPJ_EMISSOR_NF);
                    rfcTab05.SetValue("NUM_NFE", ObjZPOS05.NUM_NFE);
                    rfcTab05.SetValue("NUM_NFE_ALEATORI", ObjZPOS05.NUM_NFE_ALEATORI);
                    rfcTab05.SetValue("DIG_CONTR_NFE", ObjZPOS05.DIG_CONTR_NFE);
                    rfcTab05.SetValue("COD_MODEL_NFE", ObjZPOS05.COD_MODEL_NFE);
                    rfcTab05.SetValue("SERIE_NFE", ObjZPOS05.SERIE_NFE);
                    rfcTab05.SetValue("COD_ACESSO_NFE", ObjZPOS05.COD_ACESSO_NFE);
                    rfcTab05.SetValue("Serie_sat", ObjZPOS05.Serie_sat);
                    rfcTab05.SetValue("Dtaprov", ObjZPOS05.Dtaprov);
                    rfcTab05.SetValue("Hraprov", ObjZPOS05.Hraprov);
                    rfcTab05.SetValue("Nrssat", ObjZPOS05.Nrssat);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(" Registro 05 - " + ex.Message);
            }

        }

        //Insere registro na tabela VD_ZPOSCSERET
        private static void InsereRegistroRetorno(int ID_JOB, int COD_EMP, int COD_DIV, IRfcStructure strucrows)
        {
            // Insert and log check are two separate steps: a failed insert does not prevent an "E"
            // or "W" row from being logged below.
            try
            {
                using (CAD_MSSQL.Conexao cnx = new CAD_MSSQL.Conexao())
                {
                    // Every returned row is inserted with RET_FLAG_PROCESSADO 'N'.
                    // ProcessaRetornoTalvaTec runs right after the insert loop, so these rows are
                    // there for it to pick up as pending.
                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(cnx, "INSERT INTO VD_ZPOSCSERET(COD_EMP, COD_DIV, RET_DTHR_RETORNO, RET_COD_LOJA, RET_CODIGO_SISTEMA, RET_CODIGO_PDV, "
                                                                        + " RET_TP_OPERACAO, RET_MEIO_VENDA, RET_DT_OPERACAO, RET_NUM_TRANSACAO, RET_TYPE, RET_ID, RET_MSGNO, RET_MESSAGE, RET_COD_SIST_AUTO, RET_FLAG_PROCESSADO) " +
                                                                      "VALUES (@PCOD_EMP, @PCOD_DIV, GETDATE(), @PRET_COD_LOJA, @PRET_CODIGO_SISTEMA, @PRET_CODIGO_PDV, @PRET_TP_OPERACAO, @PRET_MEIO_VENDA, @PRET_DT_OPERACAO, @PRET_NUM_TRANSACAO, @PRET_TYPE, @PRET_ID, @PRET_MSGNO, @PRET_MESSAGE, " +
                                                                      "@PRET_COD_SIST_AUTO, 'N')");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_DIV", COD_DIV);
                    // Values are taken by position 0 to 11 of the returned structure, not by field
                    // name, so the structure's field order must match this column list.
                    cmd.AddParametro("@PRET_COD_LOJA", strucrows.GetValue(0).ToString(), 4);
                    cmd.AddParametro("@PRET_CODIGO_SISTEMA", strucrows.GetValue(1).ToString(), 5);
                    cmd.AddParametro("@PRET_CODIGO_PDV", strucrows.GetValue(2).ToString(), 6);
                    cmd.AddParametro("@PRET_TP_OPERACAO", strucrows.GetValue(3).ToString(), 2);
                    cmd.AddParametro("@PRET_MEIO_VENDA", strucrows.GetValue(4).ToString(), 2);
                    cmd.AddParametro("@PRET_DT_OPERACAO", strucrows.GetValue(5).ToString(), 10);
                    cmd.AddParametro("@PRET_NUM_TRANSACAO", strucrows.GetValue(6).ToString(), 9);
                    cmd.AddParametro("@PRET_TYPE", strucrows.GetValue(7).ToString(), 1);
                    cmd.AddParametro("@PRET_ID", strucrows.GetValue(8).ToString(), 20);
                    cmd.AddParametro("@PRET_MSGNO", strucrows.GetValue(9).ToString(), 3);
                    cmd.AddParametro("@PRET_MESSAGE", strucrows.GetValue(10).ToString(), 220);
                    cmd.AddParametro("@PRET_COD_SIST_AUTO", strucrows.GetValue(11).ToString(), 38);

                    cmd.ExecutaNonQuery();
                }
            }
            catch (Exception oErr)
            {
                // A failed insert is logged with all twelve returned values in order, separated by
                // spaces. The caller's loop is not interrupted.
                BrireZa.Servico.JobLog joblogRead = new BrireZa.Servico.JobLog();
                joblogRead.ID_JOB = ID_JOB;
                joblogRead.ID_PDA = "";
                joblogRead.TEMPO_DURACAO = "0";
                joblogRead.TEXTO_LOG = "Erro: Não foi possível salvar o registro de retorno da integração TalvaTec(" + strucrows[0].ToString() +
                                                                                                              " " + strucrows[1].ToString() +
                                                                                                              " " + strucrows[2].ToString() +
                                                                                                              " " + strucrows[3].ToString() +
                                                                                                              " " + strucrows[4].ToString() +
                                                                                                              " " + strucrows[5].ToString() +
                                                                                                              " " + strucrows[6].ToString() +
                                                                                                              " " + strucrows[7].ToString() +
                                                                                                              " " + strucrows[8].ToString() +
                                                                                                              " " + strucrows[9].ToString() +
                                                                                                              " " + strucrows[10].ToString() +
                                                                                                              " " + strucrows[11].ToString() +
                                                                                                              " ). Msg. Orig.: " + oErr.Message;
                joblogRead.TIPO = "E";
                joblogRead.Inserir();
            }

            // Exceptions in this step are ignored, so a failed log entry never stops the loop over
            // return rows.
            try
            {
                // Only return types "E" and "W" produce a log entry, as an error or an alert
                // respectively. Any other type is stored without one.
                if (strucrows.GetValue(7).ToString() == "E" || strucrows.GetValue(7).ToString() == "W")
                {
                    BrireZa.Servico.JobLog joblogRead = new BrireZa.Servico.JobLog();
                    joblogRead.ID_JOB = ID_JOB;
                    joblogRead.ID_PDA = "";
                    joblogRead.TEMPO_DURACAO = "0";

                    if (strucrows.GetValue(7).ToString() == "E")
                    {
                        joblogRead.TIPO = "E";
                        joblogRead.TEXTO_LOG = "Erro: ";
                    }
                    else
                    {
                        joblogRead.TIPO = "A";
                        joblogRead.TEXTO_LOG = "Alerta: ";
                    }

                    // The entry names the transaction (position 6), the value at position 2 and
                    // SAP's message text (position 10).
                    joblogRead.TEXTO_LOG += " Problema  no processo de integração do cupom " + strucrows.GetValue(6).ToString() + ", Caixa " + strucrows.GetValue(2).ToString() + ". Msg. Orig.: " + strucrows.GetValue(10).ToString();
                    joblogRead.Inserir();
                }
            }
            catch (Exception)
            { }

        }
        
        //Processa registros na teela VD_ZPOSCSERET
        private static void ProcessaRetornoTalvaTec(int ID_JOB, int COD_EMP, int COD_DIV)
        {
            // Null means the pending query failed or returned no table, and both cases were
            // already logged. An empty table just makes the loop do nothing.
            DataTable dtRet = GetDadosRetPendentes(ID_JOB, COD_EMP, COD_DIV);

            if (dtRet != null)
            {
                foreach (DataRow dr in dtRet.Rows)
                {
                    // Each pending row gets its own connection and transaction. A failing row is
                    // rolled back and logged, the rows before it stay committed, and the rest are
                    // still processed.
                    using (CAD_MSSQL.Conexao cnx = new CAD_MSSQL.Conexao())
                    {
                        try
                        {
                            // The transaction is opened on the same connection the command uses,
                            // so the procedure's work commits or rolls back as one unit.
                            cnx.BeginTransacao();
                            CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(cnx, "PRC_AFVC_PROCESSA_REG_RETORNO_TALVATEC");
                            cmd.AddParametro("@PCOD_EMP", COD_EMP);
                            cmd.AddParametro("@PCOD_DIV", COD_DIV);
                            // Columns are read by position 0 to 7, so the pending query must
                            // return the return time followed by the seven key fields in this
                            // order. The return time is passed as text.
                            cmd.AddParametro("@PRET_DTHR_RETORNO", dr[0].ToString(), 30);
                            cmd.AddParametro("@PRET_COD_LOJA", dr[1].ToString(), 4);
                            cmd.AddParametro("@PRET_CODIGO_SISTEMA", dr[2].ToString(), 5);
                            cmd.AddParametro("@PRET_CODIGO_PDV", dr[3].ToString(), 6);
                            cmd.AddParametro("@PRET_TP_OPERACAO", dr[4].ToString(), 2);
                            cmd.AddParametro("@PRET_MEIO_VENDA", dr[5].ToString(), 2);
                            cmd.AddParametro("@PRET_DT_OPERACAO", dr[6].ToString(), 10);
                            cmd.AddParametro("@PRET_NUM_TRANSACAO", dr[7].ToString(), 9);
                            cmd.ExecutaStoredProc();

                            cnx.CommitTransacao();
                        }
                        catch (Exception oErr)
                        {
                            // Rollback undoes only this row's work, and the loop continues with
                            // the next row.
                            cnx.RollbackTransacao();
                            BrireZa.Servico.JobLog joblogRead = new BrireZa.Servico.JobLog();
                            joblogRead.ID_JOB = ID_JOB;
                            joblogRead.ID_PDA = "";
                            joblogRead.TEMPO_DURACAO = "0";
                            joblogRead.TEXTO_LOG = "Erro: Não foi possível processar o registro de retorno " + dr[0].ToString() + ". Msg. Orig.: " + oErr.Message;
                            joblogRead.TIPO = "E";
                            joblogRead.Inserir();
                        }
                    }
                }

            }
        }
        
        //Consulta dados de Retorno da integração TalvaTec POS CS
        private static DataTable GetDadosRetPendentes(int ID_JOB, int COD_EMP, int COD_DIV)
        {

            DataTable dtRet  = null;
             
            try
            {
                using (CAD_MSSQL.Conexao cnx = new CAD_MSSQL.Conexao())
                {
                    // Returns whatever rows the procedure reports as pending for COD_EMP and
                    // COD_DIV. Only the first result table is used.
                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(cnx, "PRC_AFVC_GETPENDENTES_PROCESSA_TALVATEC");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_DIV", COD_DIV);

                    DataSet ds = (DataSet)cmd.ExecutaStoredProc(CSB.ReturnType.DataSet);

                    // A result with no table is an error and gives null, while a table with zero
                    // rows is returned as is.
                    if (ds.Tables.Count > 0) 
                        dtRet = ds.Tables[0];
                    else
                    {
                        dtRet = null;
                        BrireZa.Servico.JobLog joblogRead = new BrireZa.Servico.JobLog();
                        joblogRead.ID_JOB = ID_JOB;
                        joblogRead.ID_PDA = "";
                        joblogRead.TEMPO_DURACAO = "0";
                        joblogRead.TEXTO_LOG = "Erro: Busca de dados de retorno pendentes para processamento, execução sem retorno!"; 
                        joblogRead.TIPO = "E";
                        joblogRead.Inserir();
                    } 
                }
            }
            catch (Exception oErr)
            {
                // On any failure null is returned and the error is logged, so
                // ProcessaRetornoTalvaTec skips processing instead of throwing.
                dtRet = null;
                BrireZa.Servico.JobLog joblogRead = new BrireZa.Servico.JobLog();
                joblogRead.ID_JOB = ID_JOB;
                joblogRead.ID_PDA = "";
                joblogRead.TEMPO_DURACAO = "0";
                joblogRead.TEXTO_LOG = "Erro: Busca de dados de retorno pendentes para processamento. Msg. Orig.: " + oErr.Message; 
                joblogRead.TIPO = "E";
                joblogRead.Inserir();
                
            }
            return dtRet;
        }
         
    }
}
