/*
 * Loads parsed NeoGrid purchase-order records into staging tables through stored procedures, then
 * turns the validated staged orders into XML and hands them to PedInterno.Inserir.
 * ExecCapturaIntegracaoNeoGrid builds a NeoGridConfig, runs Biblio.ExecutaLeituraDir and then
 * ProcessaIntegracaoNGxUP, and logs any failure together with the stage it came from.
 * ProcessaLeituraArq walks the records of one file and asks RetornaAcaoCodPedNeoGrid for an action
 * flag and a staging code. It gives each outer entry its own transaction and writes the header,
 * payment, discount/charge, item and summary records. When the flag is "U" it deletes the old
 * child rows before inserting the new ones. ProcessaIntegracaoNGxUP reads the staged orders and
 * their items, builds XML with PDNeoGridNIntegradosParaXML and inserts each order on its own
 * connection, logging per-order errors and moving on to the next order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net.Mail;
using System.Xml;
using CAD_MSSQL;
using CSB;
using BrireZa.Sistema.NeoGrid;
using System.Configuration.Provider;
using System.Runtime.Remoting.Messaging;
using BrireZa;
using BrireZa.Servico;

namespace BrireZa.Sistema
{
    /// <summary>
    /// Holds only static methods. The staging write methods take the caller's Conexao, so all calls
    /// for one order share that connection and its transaction. The query and integration methods
    /// open their own connections.
    /// </summary>
    public class NeoGridPedido
    {
        //buscando Ação/Flag + CodPedNeogrid chamando Stored Procedure
        public static void RetornaAcaoCodPedNeoGrid(Conexao ObjBD, int COD_EMP, string TIPO_PEDIDO, string NUMPED_COMPRADOR, string CNPJ_FORNECEDOR, string CNPJ_COMPRADOR, out string FLAG_ACAO, out int COD_PED_NEOGRID)
        {
            // Both out parameters get defaults first, so the compiler sees them assigned on every
            // path. If no row comes back the method throws, so a normal return always carries
            // values read from the procedure.
            FLAG_ACAO = "";
            COD_PED_NEOGRID = 0;
            try
            {
                // The lookup key is the company plus the same four values the header record
                // carries: order type, buyer order number, supplier CNPJ and buyer CNPJ. The first
                // row read gives the flag in column 0 and the staging order code in column 1.
                Comando ObjComandoSQL = new Comando(ObjBD, "PRC_AFVC_NEOGRID_FLAG_CODPED");
                ObjComandoSQL.AddParametro("@PCOD_EMP", COD_EMP);
                // The third argument of AddParametro is set per field here and in every method
                // below, for example 3 for the order type, 20 for the buyer order number and 14
                // for each CNPJ.
                ObjComandoSQL.AddParametro("@PTIPO_PEDIDO", TIPO_PEDIDO, 3);
                ObjComandoSQL.AddParametro("@PNUMPED_COMPRADOR", NUMPED_COMPRADOR, 20);
                ObjComandoSQL.AddParametro("@PCNPJ_FORNECEDOR", CNPJ_FORNECEDOR, 14);
                ObjComandoSQL.AddParametro("@PCNPJ_COMPRADOR", CNPJ_COMPRADOR, 14);
                IDataReader drFlagRetCod = (System.Data.IDataReader)ObjComandoSQL.ExecutaStoredProc(ReturnType.DataReader);
                // Only the first row is read. An empty result is treated as an error, and the
                // exception thrown in the else branch is caught below and wrapped again, so the
                // final message carries both texts.
                if (drFlagRetCod.Read())
                {
                    FLAG_ACAO = (string)Converter.DataReaderToVar(drFlagRetCod, 0, DbType.String);
                    COD_PED_NEOGRID = (int)Converter.DataReaderToVar(drFlagRetCod, 1, DbType.Int32);
                }
                else { throw new Exception("Erro: Busca Tipo Ação Pedido NeoGrid!"); }
                drFlagRetCod.Close();
            }
            catch (Exception e)
            {
                // Every failure, including conversion errors from Converter.DataReaderToVar,
                // leaves as a plain Exception whose message ends with the original message.
                throw new Exception("Erro: Busca Ação/Flag Pedido Neogrid. Msg. Orig: " + e.Message);
            }
        }

        /// <summary>
        /// Insere ou atualiza o registro de Cabeçalho do Pedido NeoGrid.
        /// </summary>
        /// <param name="conBD">Objeto da CLASSE Conexao</param>
        /// <param name="FLAG_ACAO">Variavél com a ação do registro (I - INSERIR, U - ATUALIZAR</param>
        /// <param name="ID_JOB">ID_JOB do processo de captura/integração ATUAL</param>
        /// <param name="COD_EMP">Empresa de integração dos registros</param>
        /// <param name="COD_PED_NEOGRID">Código do Pedido Neogrid que está sendo inserio/atualizado</param>
        /// <param name="Obj">Objeto NeoGrid.Reg01Cabecalho() final utilizado na inserção dos dados no banco</param>
        public static void RegistroCabecalhoTrataDados(Conexao conBD, string FLAG_ACAO, int ID_JOB, int COD_EMP, int COD_PED_NEOGRID, Reg01Cabecalho Obj, string DtLeituraRegistro)
        {
            // The procedure name is picked once from the flag, and the same flag later picks the
            // capture or update parameter names, so both choices always agree.
            string strNomeProc = "";
            // Any flag other than "I" selects the update procedure, so "U" and any other value
            // take the same path. ProcessaLeituraArq does not call this method when the flag is
            // "P".
            if (FLAG_ACAO == "I")
            {
                strNomeProc = "PRC_AFVC_NEOGRID_INSERE_CABECALHO";
            }
            else
            {
                strNomeProc = "PRC_AFVC_NEOGRID_UPDATE_CABECALHO";
            }

            try
            {
                // COD_PED_NEOGRID comes from RetornaAcaoCodPedNeoGrid and ties the header to the
                // child records inserted later under the same code. Every other field is passed as
                // the text held by Reg01Cabecalho.
                Comando ObjComandoSQL = new Comando(conBD, strNomeProc);
                ObjComandoSQL.AddParametro("@PCOD_EMP", COD_EMP);
                ObjComandoSQL.AddParametro("@PCOD_PED_NEOGRID", COD_PED_NEOGRID);
                ObjComandoSQL.AddParametro("@PTIPO_PEDIDO", Obj.TIPO_PEDIDO, 3);
                ObjComandoSQL.AddParametro("@PNUMPED_COMPRADOR", Obj.NUMPED_COMPRADOR, 20);
                ObjComandoSQL.AddParametro("@PCNPJ_FORNECEDOR", Obj.CNPJ_FORNECEDOR, 14);
                ObjComandoSQL.AddParametro("@PCNPJ_COMPRADOR", Obj.CNPJ_COMPRADOR, 14);
                ObjComandoSQL.AddParametro("@PTIPO_REGISTRO", Obj.TIPO_REGISTRO, 2);
                ObjComandoSQL.AddParametro("@PFUNCAO_MENS", Obj.FUNCAO_MENS, 3);
                ObjComandoSQL.AddParametro("@PNUMPED_SISTEMA_EMISSAO", Obj.NUMPED_SISTEMA_EMISSAO, 20);
                ObjComandoSQL.AddParametro("@PDTHR_EMISSAO_PED", Obj.DTHR_EMISSAO_PED, 12);
                ObjComandoSQL.AddParametro("@PDTHR_INI_ENTREGA", Obj.DTHR_INI_ENTREGA, 12); //Pode ficar nulo nos layouts padrões, já que não são obrigatórios.
                ObjComandoSQL.AddParametro("@PDTHR_FIM_ENTREGA", Obj.DTHR_FIM_ENTREGA, 12);
                ObjComandoSQL.AddParametro("@PNUM_CONTRATO", Obj.NUM_CONTRATO, 15);
                ObjComandoSQL.AddParametro("@PLISTA_PRECO", Obj.LISTA_PRECO, 15);
                ObjComandoSQL.AddParametro("@PEAN_LOCALIZA_FORNECEDOR", Obj.EAN_LOCALIZA_FORNECEDOR, 13);
                ObjComandoSQL.AddParametro("@PEAN_LOCALIZA_COMPRADOR", Obj.EAN_LOCALIZA_COMPRADOR, 13);
                ObjComandoSQL.AddParametro("@PEAN_LOCALIZA_COBFATURA", Obj.EAN_LOCALIZA_COBFATURA, 13);
                ObjComandoSQL.AddParametro("@PEAN_LOCALIZA_ENTREGA", Obj.EAN_LOCALIZA_ENTREGA, 13);
                ObjComandoSQL.AddParametro("@PCNPJ_LOCAL_COBFATURA", Obj.CNPJ_LOCAL_COBFATURA, 14);
                ObjComandoSQL.AddParametro("@PCNPJ_LOCAL_ENTREGA", Obj.CNPJ_LOCAL_ENTREGA, 14);
                ObjComandoSQL.AddParametro("@PTIPO_COD_TRANSPORTADORA", Obj.TIPO_COD_TRANSPORTADORA, 3);
                ObjComandoSQL.AddParametro("@PCOD_TRANSPORTADORA", Obj.COD_TRANSPORTADORA, 14);
                ObjComandoSQL.AddParametro("@PNOME_TRANSPORTADORA", Obj.NOME_TRANSPORTADORA, 30);
                ObjComandoSQL.AddParametro("@PCONDICAO_ENTREGA", Obj.CONDICAO_ENTREGA, 3);
                // Insert and update send the same file name and read time. Only the parameter
                // names differ, so the procedure receives them as capture details or as update
                // details.
                if (FLAG_ACAO == "I")
                {
                    ObjComandoSQL.AddParametro("@PCAPTURA_NOME_ARQ", Obj.CAPTURA_NOME_ARQ, 500);
                    // DtLeituraRegistro is built in ProcessaLeituraArq as yyyy-MM-dd HH:mm:ss.
                    // That is 10 date characters, 1 space and 8 time characters, 19 in all,
                    // matching the 19 given here.
                    ObjComandoSQL.AddParametro("@PCAPTURA_DT_HR", DtLeituraRegistro, 19);
                }
                else
                {
                    ObjComandoSQL.AddParametro("@PATUALIZA_NOME_ARQ", Obj.CAPTURA_NOME_ARQ, 500);
                    ObjComandoSQL.AddParametro("@PATUALIZA_DT_HR", DtLeituraRegistro, 19);
                }
                ObjComandoSQL.ExecutaStoredProc();
            }
            catch (Exception e)
            {
                // The message names the attempted action and the staging order code, so a log line
                // shows which header failed and whether it was an insert or an update.
                string strAcao = "";
                if (FLAG_ACAO == "I") strAcao = "Inserir"; else strAcao = "Atualizar";
                throw new Exception("Erro ao " + strAcao + " Cabeçalho Pedido NeoGrid " + COD_PED_NEOGRID.ToString() + ". Msg. Orig.: " + e.Message);
            }
        }
        /// <summary>
        /// Asks the procedure to remove the order's staged payment rows by company and staging
        /// code. ProcessaLeituraArq calls it only under flag "U", at the first payment record and
        /// inside the order's transaction, so a later rollback also undoes the delete.
        /// </summary>
        public static void RegistroPagamentoDeleteDados(Conexao conBD, int ID_JOB, int COD_EMP, int COD_PED_NEOGRID)
        {
            try
            {
                Comando ObjComandoSQL = new Comando(conBD, "PRC_AFVC_NEOGRID_DELETE_PAGAMENTO");
                ObjComandoSQL.AddParametro("@PCOD_EMP", COD_EMP);
                ObjComandoSQL.AddParametro("@PCOD_PED_NEOGRID", COD_PED_NEOGRID);
                ObjComandoSQL.ExecutaStoredProc();
            }
            catch (Exception e)
            {
                throw new Exception("Erro ao reprocessar dados dos registros de pagamento do Pedido NeoGrid " + COD_PED_NEOGRID.ToString() + ", para atualização. Msg. Orig.: " + e.Message);
            }
        }

        /// <summary>
        /// Insere um registro de Pagamento do Pedido NeoGrid.
        /// </summary>
        /// <param name="conBD">Objeto da CLASSE Conexao</param>
        /// <param name="ID_JOB">ID_JOB do processo de captura/integração ATUAL</param>
        /// <param name="COD_EMP">Empresa de integração dos registros</param>
        /// <param name="COD_PED_NEOGRID">Código do Pedido Neogrid que está sendo inserio/atualizado</param>
        /// <param name="Obj">Objeto NeoGrid.Reg02Pagamento() final utilizado na inserção dos dados no banco</param>
        public static void RegistroPagamentoInsertDados(Conexao conBD, int ID_JOB, int COD_EMP, int COD_PED_NEOGRID, Reg02Pagamento Obj, string DtLeituraRegistro)
        {
            try
            {
                // Each amount or percentage is sent twice: as the raw text from the file and as
                // the result of Biblio.RetornaDecimalNeoGrid with 2 as its second argument. The
                // procedure therefore receives both the original text and the converted value.
                Comando ObjComandoSQL = new Comando(conBD, "PRC_AFVC_NEOGRID_INSERE_PAGAMENTO");
                ObjComandoSQL.AddParametro("@PCOD_EMP", COD_EMP);
                ObjComandoSQL.AddParametro("@PCOD_PED_NEOGRID", COD_PED_NEOGRID);
                // The payment's record number is passed as it is and repeated in the error message
                // below, so a failure points at the payment line that caused it.
                ObjComandoSQL.AddParametro("@PNUM_REG_PAGAMENTO", Obj.NUM_REG_PAGAMENTO);
                ObjComandoSQL.AddParametro("@PTIPO_PEDIDO", Obj.TIPO_PEDIDO, 3);
                ObjComandoSQL.AddParametro("@PNUMPED_COMPRADOR", Obj.NUMPED_COMPRADOR, 20);
                ObjComandoSQL.AddParametro("@PCNPJ_FORNECEDOR", Obj.CNPJ_FORNECEDOR, 14);
                ObjComandoSQL.AddParametro("@PCNPJ_COMPRADOR", Obj.CNPJ_COMPRADOR, 14);
                ObjComandoSQL.AddParametro("@PTIPO_REGISTRO", Obj.TIPO_REGISTRO, 3);
                ObjComandoSQL.AddParametro("@PCOND_PAGTO", Obj.COND_PAGTO, 3);
                ObjComandoSQL.AddParametro("@PREF_DATA", Obj.REF_DATA, 3);
                ObjComandoSQL.AddParametro("@PREF_TEMPO_DATA", Obj.REF_TEMPO_DATA, 3);
                ObjComandoSQL.AddParametro("@PTIPO_PERIODO", Obj.TIPO_PERIODO, 3);
                ObjComandoSQL.AddParametro("@PNUM_PERIODOS", Obj.NUM_PERIODOS, 3);
                ObjComandoSQL.AddParametro("@PDATA_VENC", Obj.DATA_VENC, 8);
                ObjComandoSQL.AddParametro("@PVALOR_PAGAR_STRING", Obj.VALOR_PAGAR, 16);
                ObjComandoSQL.AddParametro("@PVALOR_PAGAR_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.VALOR_PAGAR, 2), false);
                ObjComandoSQL.AddParametro("@PPERC_PGR_VLR_FATURA_STRING", Obj.PERC_PGR_VLR_FATURA, 6);
                ObjComandoSQL.AddParametro("@PPERC_PGR_VLR_FATURA_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.PERC_PGR_VLR_FATURA, 2), false);
                // The read time is the one value shared by every record of the file, since
                // ProcessaLeituraArq builds it once before its loops.
                ObjComandoSQL.AddParametro("@PDT_REGISTRO", DtLeituraRegistro, 19);

                ObjComandoSQL.ExecutaStoredProc();
            }
            catch (Exception e)
            {
                // The message carries both the payment record number and the staging order code,
                // because one order can have several payment records.
                throw new Exception("Erro ao Inserir dados do Pagamento " + Obj.NUM_REG_PAGAMENTO.ToString() + " do Pedido NeoGrid " + COD_PED_NEOGRID.ToString() + ". Msg. Orig.: " + e.Message);
            }
        }
        /// <summary>
        /// Same pattern as the payment delete, for discount and charge rows. It runs only under
        /// "U", on the first type 03 record, within the order's transaction.
        /// </summary>
        public static void RegistroDescontoEncargosDeleteDados(Conexao conBD, int ID_JOB, int COD_EMP, int COD_PED_NEOGRID)
        {
            try
            {
                Comando ObjComandoSQL = new Comando(conBD, "PRC_AFVC_NEOGRID_DELETE_DESC_ENC");
                ObjComandoSQL.AddParametro("@PCOD_EMP", COD_EMP);
                ObjComandoSQL.AddParametro("@PCOD_PED_NEOGRID", COD_PED_NEOGRID);
                ObjComandoSQL.ExecutaStoredProc();
            }
            catch (Exception e)
            {
                throw new Exception("Erro ao reprocessar dados dos registros de Descontos/Encargos do Pedido NeoGrid " + COD_PED_NEOGRID.ToString() + ", para atualização. Msg. Orig.: " + e.Message);
            }
        }

        /// <summary>
        /// Insere o registro de Descontos/Encargos do Pedido NeoGrid.
        /// </summary>
        /// <param name="conBD">Objeto da CLASSE Conexao</param>
        /// <param name="ID_JOB">ID_JOB do processo de captura/integração ATUAL</param>
        /// <param name="COD_EMP">Empresa de integração dos registros</param>
        /// <param name="COD_PED_NEOGRID">Código do Pedido Neogrid que está sendo inserio/atualizado</param>
        /// <param name="Obj">Objeto NeoGrid.Reg03DescEncargos() final utilizado na inserção dos dados no banco</param>
        public static void RegistroDescontoEncargosInsertDados(Conexao conBD, int ID_JOB, int COD_EMP, int COD_PED_NEOGRID, Reg03DescEncargos Obj, string DtLeituraRegistro)
        {
            try
            {
                // The fields come in percentage and value pairs, each sent as text and as a
                // converted value. Percentages use 6 and values 16 as the third argument, the same
                // pairing as in the payment record.
                Comando ObjComandoSQL = new Comando(conBD, "PRC_AFVC_NEOGRID_INSERE_DESC_ENC");
                ObjComandoSQL.AddParametro("@PCOD_EMP", COD_EMP);
                ObjComandoSQL.AddParametro("@PCOD_PED_NEOGRID", COD_PED_NEOGRID);
                ObjComandoSQL.AddParametro("@PTIPO_PEDIDO", Obj.TIPO_PEDIDO, 3);
                ObjComandoSQL.AddParametro("@PNUMPED_COMPRADOR", Obj.NUMPED_COMPRADOR, 20);
                ObjComandoSQL.AddParametro("@PCNPJ_FORNECEDOR", Obj.CNPJ_FORNECEDOR, 14);
                ObjComandoSQL.AddParametro("@PCNPJ_COMPRADOR", Obj.CNPJ_COMPRADOR, 14);
                ObjComandoSQL.AddParametro("@PTIPO_REGISTRO", Obj.TIPO_REGISTRO, 2);
                ObjComandoSQL.AddParametro("@PPERC_DESC_FINANC_STRING", Obj.PERC_DESC_FINANC, 6);
                ObjComandoSQL.AddParametro("@PPERC_DESC_FINANC_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.PERC_DESC_FINANC, 2), false);
                ObjComandoSQL.AddParametro("@PVLR_DESC_FINANC_STRING", Obj.VLR_DESC_FINANC, 16);
                ObjComandoSQL.AddParametro("@PVLR_DESC_FINANC_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.VLR_DESC_FINANC, 2), false);
                ObjComandoSQL.AddParametro("@PPERC_DESC_COMERC_STRING", Obj.PERC_DESC_COMERC, 6);
                ObjComandoSQL.AddParametro("@PPERC_DESC_COMERC_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.PERC_DESC_COMERC, 2), false);
                ObjComandoSQL.AddParametro("@PVLR_DESC_COMERC_STRING", Obj.VLR_DESC_COMERC, 16);
                ObjComandoSQL.AddParametro("@PVLR_DESC_COMERC_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.VLR_DESC_COMERC, 2), false);
                ObjComandoSQL.AddParametro("@PPERC_DESC_PROMO_STRING", Obj.PERC_DESC_PROMO, 6);
                ObjComandoSQL.AddParametro("@PPERC_DESC_PROMO_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.PERC_DESC_PROMO, 2), false);
                // The promotional discount parameters are filled from VLR_DESC_PROMO.
                ObjComandoSQL.AddParametro("@PVLR_DESC_PROMO_STRING", Obj.VLR_DESC_PROMO, 16);
                ObjComandoSQL.AddParametro("@PVLR_DESC_PROMO_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.VLR_DESC_PROMO, 2), false);
                // The charge fields for financial, freight and insurance follow the same
                // string-plus-converted pattern as the discounts above.
                ObjComandoSQL.AddParametro("@PPERC_ENC_FINANC_STRING", Obj.PERC_ENC_FINANC, 6);
                ObjComandoSQL.AddParametro("@PPERC_ENC_FINANC_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.PERC_ENC_FINANC, 2), false);
                ObjComandoSQL.AddParametro("@PVLR_ENC_FINANC_STRING", Obj.VLR_ENC_FINANC, 16);
                ObjComandoSQL.AddParametro("@PVLR_ENC_FINANC_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.VLR_ENC_FINANC, 2), false);
                ObjComandoSQL.AddParametro("@PPERC_ENC_FRETE_STRING", Obj.PERC_ENC_FRETE, 6);
                ObjComandoSQL.AddParametro("@PPERC_ENC_FRETE_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.PERC_ENC_FRETE, 2), false);
                ObjComandoSQL.AddParametro("@PVLR_ENC_FRETE_STRING", Obj.VLR_ENC_FRETE, 16);
                ObjComandoSQL.AddParametro("@PVLR_ENC_FRETE_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.VLR_ENC_FRETE, 2), false);
                ObjComandoSQL.AddParametro("@PPERC_ENC_SEGURO_STRING", Obj.PERC_ENC_SEGURO, 6);
                ObjComandoSQL.AddParametro("@PPERC_ENC_SEGURO_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.PERC_ENC_SEGURO, 2), false);
                ObjComandoSQL.AddParametro("@PVLR_ENC_SEGURO_STRING", Obj.VLR_ENC_SEGURO, 16);
                ObjComandoSQL.AddParametro("@PVLR_ENC_SEGURO_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.VLR_ENC_SEGURO, 2), false);
                // Uses the same 19-character read timestamp as the header and the other child
                // records, so all rows written from one file share it.
                ObjComandoSQL.AddParametro("@PDT_REGISTRO", DtLeituraRegistro, 19);

                ObjComandoSQL.ExecutaStoredProc();
            }
            catch (Exception e)
            {
                // Only the staging order code is named, which is enough because the order has a
                // single discount and charge record per type 03 key.
                throw new Exception("Erro ao Inserir dados de Descontos/Encargos do Pedido NeoGrid " + COD_PED_NEOGRID.ToString() + ". Msg. Orig.: " + e.Message);
            }
        }
        /// <summary>
        /// Removes the order's staged item rows before reinsertion. It runs only under "U" and only
        /// for the first type 04 record, so several item lines do not delete each other's freshly
        /// inserted rows.
        /// </summary>
        public static void RegistroItensDeleteDados(Conexao conBD, int ID_JOB, int COD_EMP, int COD_PED_NEOGRID)
        {
            try
            {
                Comando ObjComandoSQL = new Comando(conBD, "PRC_AFVC_NEOGRID_DELETE_ITEM");
                ObjComandoSQL.AddParametro("@PCOD_EMP", COD_EMP);
                ObjComandoSQL.AddParametro("@PCOD_PED_NEOGRID", COD_PED_NEOGRID);
                ObjComandoSQL.ExecutaStoredProc();
            }
            catch (Exception e)
            {
                throw new Exception("Erro ao reprocessar dados dos registros de Itens do Pedido NeoGrid " + COD_PED_NEOGRID.ToString() + ", para atualização. Msg. Orig.: " + e.Message);
            }
        }

        /// <summary>
        /// Insere um registro de Item do Pedido NeoGrid.
        /// </summary>
        /// <param name="conBD">Objeto da CLASSE Conexao</param>
        /// <param name="ID_JOB">ID_JOB do processo de captura/integração ATUAL</param>
        /// <param name="COD_EMP">Empresa de integração dos registros</param>
        /// <param name="COD_PED_NEOGRID">Código do Pedido Neogrid que está sendo inserio/atualizado</param>
        /// <param name="Obj">Objeto NeoGrid.Reg04Item() final utilizado na inserção dos dados no banco</param>
        public static void RegistroItensInsertDados(Conexao conBD, int ID_JOB, int COD_EMP, int COD_PED_NEOGRID, Reg04Item Obj, string DtLeituraRegistro)
        {
            try
            {
                // Items carry the most fields: quantities, gross and net line values, unit prices,
                // IPI and expenses. Each numeric one is sent as text and as a converted value,
                // using 15 as its third argument in most cases.
                Comando ObjComandoSQL = new Comando(conBD, "PRC_AFVC_NEOGRID_INSERE_ITEM");
                ObjComandoSQL.AddParametro("@PCOD_EMP", COD_EMP);
                ObjComandoSQL.AddParametro("@PCOD_PED_NEOGRID", COD_PED_NEOGRID);
                // NUM_SEQ_ITEM is parsed to an integer for the numeric item key and also sent as
                // text below. A value such as "0003" becomes 3. An empty or non-numeric value
                // throws FormatException, which the catch turns into an item error.
                ObjComandoSQL.AddParametro("@PNUM_REG_ITEM", Int32.Parse(Obj.NUM_SEQ_ITEM));
                ObjComandoSQL.AddParametro("@PTIPO_PEDIDO", Obj.TIPO_PEDIDO, 3);
                ObjComandoSQL.AddParametro("@PNUMPED_COMPRADOR", Obj.NUMPED_COMPRADOR, 20);
                ObjComandoSQL.AddParametro("@PCNPJ_FORNECEDOR", Obj.CNPJ_FORNECEDOR, 14);
                ObjComandoSQL.AddParametro("@PCNPJ_COMPRADOR", Obj.CNPJ_COMPRADOR, 14);
                ObjComandoSQL.AddParametro("@PTIPO_REGISTRO", Obj.TIPO_REGISTRO, 2);
                ObjComandoSQL.AddParametro("@PNUM_SEQ_ITEM", Obj.NUM_SEQ_ITEM, 4);
                ObjComandoSQL.AddParametro("@PNUM_ITEM_PED", Obj.NUM_ITEM_PED, 5);
                ObjComandoSQL.AddParametro("@PQUALIF_ALTERACAO", Obj.QUALIF_ALTERACAO, 3);
                ObjComandoSQL.AddParametro("@PTIPO_COD_PROD", Obj.TIPO_COD_PROD, 3);
                ObjComandoSQL.AddParametro("@PCOD_PRODUTO", Obj.COD_PRODUTO, 14);
                ObjComandoSQL.AddParametro("@PDESC_PRODUTO", Obj.DESC_PRODUTO, 40);
                ObjComandoSQL.AddParametro("@PREF_PRODUTO", Obj.REF_PRODUTO, 20);
                ObjComandoSQL.AddParametro("@PUNID_MEDIDA", Obj.UNID_MEDIDA, 3);
                ObjComandoSQL.AddParametro("@PNUM_UNID_CONS_EMB_PEDIDA", Obj.NUM_UNID_CONS_EMB_PEDIDA, 5);
                // Ordered, bonus and exchange quantities are all stored.
                // PDNeoGridNIntegradosParaXML later picks the ordered or bonus quantity depending
                // on one column of the item row.
                ObjComandoSQL.AddParametro("@PQTD_PEDIDA_STRING", Obj.QTD_PEDIDA, 15);
                ObjComandoSQL.AddParametro("@PQTD_PEDIDA_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.QTD_PEDIDA, 2), false);
                ObjComandoSQL.AddParametro("@PQTD_BONIF_STRING", Obj.QTD_BONIF, 15);
                ObjComandoSQL.AddParametro("@PQTD_BONIF_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.QTD_BONIF, 2), false);
                ObjComandoSQL.AddParametro("@PQTD_TROCA_STRING", Obj.QTD_TROCA, 15);
                ObjComandoSQL.AddParametro("@PQTD_TROCA_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.QTD_TROCA, 2), false);
                ObjComandoSQL.AddParametro("@PTIPO_EMBALAGEM", Obj.TIPO_EMBALAGEM, 3);
                ObjComandoSQL.AddParametro("@PNUM_EMBALAGENS", Obj.NUM_EMBALAGENS, 5);
                ObjComandoSQL.AddParametro("@PVLR_BRUTO_LINHA_ITEM_STRING", Obj.VLR_BRUTO_LINHA_ITEM, 15);
                ObjComandoSQL.AddParametro("@PVLR_BRUTO_LINHA_ITEM_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.VLR_BRUTO_LINHA_ITEM, 2), false);
                ObjComandoSQL.AddParametro("@PVLR_LIQ_LINHA_ITEM_STRING", Obj.VLR_LIQ_LINHA_ITEM, 15);
                ObjComandoSQL.AddParametro("@PVLR_LIQ_LINHA_ITEM_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.VLR_LIQ_LINHA_ITEM, 2), false);
                // The net unit price and the net line value sent here are what the XML later uses
                // for VLR_UNID, VLR_VENDA_ORIG and VLR_TOTAL.
                ObjComandoSQL.AddParametro("@PPRECO_BRUTO_UNIT_STRING", Obj.PRECO_BRUTO_UNIT, 15);
                ObjComandoSQL.AddParametro("@PPRECO_BRUTO_UNIT_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.PRECO_BRUTO_UNIT, 2), false);
                ObjComandoSQL.AddParametro("@PPRECO_LIQ_UNIT_STRING", Obj.PRECO_LIQ_UNIT, 15);
                ObjComandoSQL.AddParametro("@PPRECO_LIQ_UNIT_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.PRECO_LIQ_UNIT, 2), false);
                ObjComandoSQL.AddParametro("@PBASE_PRECO_UNIT", Obj.BASE_PRECO_UNIT, 5);
                ObjComandoSQL.AddParametro("@PUNID_MED_BASEPRC_UNIT", Obj.UNID_MED_BASEPRC_UNIT, 3);
                ObjComandoSQL.AddParametro("@PVLR_UNIT_DESC_COMERC_STRING", Obj.VLR_UNIT_DESC_COMERC, 15);
                ObjComandoSQL.AddParametro("@PVLR_UNIT_DESC_COMERC_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.VLR_UNIT_DESC_COMERC, 2), false);
                ObjComandoSQL.AddParametro("@PPERC_DESC_COMERC_STRING", Obj.PERC_DESC_COMERC, 5);
                ObjComandoSQL.AddParametro("@PPERC_DESC_COMERC_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.PERC_DESC_COMERC, 2), false);
                ObjComandoSQL.AddParametro("@PVLR_UNIT_IPI_STRING", Obj.VLR_UNIT_IPI, 15);
                ObjComandoSQL.AddParametro("@PVLR_UNIT_IPI_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.VLR_UNIT_IPI, 2), false);
                ObjComandoSQL.AddParametro("@PALIQ_IPI_STRING", Obj.ALIQ_IPI, 5);
                ObjComandoSQL.AddParametro("@PALIQ_IPI_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.ALIQ_IPI, 2), false);
                ObjComandoSQL.AddParametro("@PVLR_UNIT_DESP_TRIB_STRING", Obj.VLR_UNIT_DESP_TRIB, 15);
                ObjComandoSQL.AddParametro("@PVLR_UNIT_DESP_TRIB_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.VLR_UNIT_DESP_TRIB, 2), false);
                ObjComandoSQL.AddParametro("@PVLR_UNIT_DESP_NTRIB_STRING", Obj.VLR_UNIT_DESP_NTRIB, 15);
                ObjComandoSQL.AddParametro("@PVLR_UNIT_DESP_NTRIB_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.VLR_UNIT_DESP_NTRIB, 2), false);
                ObjComandoSQL.AddParametro("@PVLR_ENC_FRETE_STRING", Obj.VLR_ENC_FRETE, 15);
                ObjComandoSQL.AddParametro("@PVLR_ENC_FRETE_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.VLR_ENC_FRETE, 2), false);
                // Same read timestamp as the other records of this file.
                ObjComandoSQL.AddParametro("@PDT_REGISTRO", DtLeituraRegistro, 19);

                ObjComandoSQL.ExecutaStoredProc();
            }
            catch (Exception e)
            {
                // The message names the item line number and the product code as well as the
                // order, so a bad line can be found in the file directly.
                throw new Exception("Erro ao Inserir Item: Linha Item N: " + Obj.NUM_ITEM_PED + " - Produto " + Obj.COD_PRODUTO + " Pedido NeoGrid " + COD_PED_NEOGRID.ToString() + ". Msg. Orig.: " + e.Message);
            }
        }
        /// <summary>
        /// Removes the order's staged summary before the new one is inserted. Unlike the other
        /// deletes, ProcessaLeituraArq calls this on every type 09 record under "U".
        /// </summary>
        public static void RegistroSumarioDeleteDados(Conexao conBD, int ID_JOB, int COD_EMP, int COD_PED_NEOGRID)
        {
            try
            {
                Comando ObjComandoSQL = new Comando(conBD, "PRC_AFVC_NEOGRID_DELETE_SUMARIO");
                ObjComandoSQL.AddParametro("@PCOD_EMP", COD_EMP);
                ObjComandoSQL.AddParametro("@PCOD_PED_NEOGRID", COD_PED_NEOGRID);
                ObjComandoSQL.ExecutaStoredProc();
            }
            catch (Exception e)
            {
                throw new Exception("Erro ao reprocessar dados do Sumário do Pedido NeoGrid " + COD_PED_NEOGRID.ToString() + ", para atualização. Msg. Orig.: " + e.Message);
            }
        }

        /// <summary>
        /// Insere o registro de Sumário do Pedido NeoGrid.
        /// </summary>
        /// <param name="conBD">Objeto da CLASSE Conexao</param>
        /// <param name="ID_JOB">ID_JOB do processo de captura/integração ATUAL</param>
        /// <param name="COD_EMP">Empresa de integração dos registros</param>
        /// <param name="COD_PED_NEOGRID">Código do Pedido Neogrid que está sendo inserio/atualizado</param>
        /// <param name="Obj">Objeto NeoGrid.Reg09Sumario() final utilizado na inserção dos dados no banco</param>
        public static void RegistroSumarioInsertDados(Conexao conBD, int ID_JOB, int COD_EMP, int COD_PED_NEOGRID, Reg09Sumario Obj, string DtLeituraRegistro)
        {
            try
            {
                // The summary totals sent here are read back later as the SMR_ columns. The XML
                // header takes its gross, discount and net totals from them.
                Comando ObjComandoSQL = new Comando(conBD, "PRC_AFVC_NEOGRID_INSERE_SUMARIO");
                ObjComandoSQL.AddParametro("@PCOD_EMP", COD_EMP);
                ObjComandoSQL.AddParametro("@PCOD_PED_NEOGRID", COD_PED_NEOGRID);
                ObjComandoSQL.AddParametro("@PTIPO_PEDIDO", Obj.TIPO_PEDIDO, 3);
                ObjComandoSQL.AddParametro("@PNUMPED_COMPRADOR", Obj.NUMPED_COMPRADOR, 20);
                ObjComandoSQL.AddParametro("@PCNPJ_FORNECEDOR", Obj.CNPJ_FORNECEDOR, 14);
                ObjComandoSQL.AddParametro("@PCNPJ_COMPRADOR", Obj.CNPJ_COMPRADOR, 14);
                ObjComandoSQL.AddParametro("@PTIPO_REGISTRO", Obj.TIPO_REGISTRO, 2);
                ObjComandoSQL.AddParametro("@PVLR_TOT_MERC_STRING", Obj.VLR_TOT_MERC, 16);
                ObjComandoSQL.AddParametro("@PVLR_TOT_MERC_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.VLR_TOT_MERC, 2), false);
                ObjComandoSQL.AddParametro("@PVLR_TOT_IPI_STRING", Obj.VLR_TOT_IPI, 16);
                ObjComandoSQL.AddParametro("@PVLR_TOT_IPI_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.VLR_TOT_IPI, 2), false);
                ObjComandoSQL.AddParametro("@PVLR_TOT_ABATIMENTOS_STRING", Obj.VLR_TOT_ABATIMENTOS, 16);
                ObjComandoSQL.AddParametro("@PVLR_TOT_ABATIMENTOS_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.VLR_TOT_ABATIMENTOS, 2), false);
                ObjComandoSQL.AddParametro("@PVLR_TOT_ENCARGOS_STRING", Obj.VLR_TOT_ENCARGOS, 16);
                ObjComandoSQL.AddParametro("@PVLR_TOT_ENCARGOS_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.VLR_TOT_ENCARGOS, 2), false);
                ObjComandoSQL.AddParametro("@PVLR_TOT_DESC_COMERC_STRING", Obj.VLR_TOT_DESC_COMERC, 16);
                ObjComandoSQL.AddParametro("@PVLR_TOT_DESC_COMERC_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.VLR_TOT_DESC_COMERC, 2), false);
                ObjComandoSQL.AddParametro("@PVLR_TOT_DESP_TRIB_STRING", Obj.VLR_TOT_DESP_TRIB, 16);
                ObjComandoSQL.AddParametro("@PVLR_TOT_DESP_TRIB_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.VLR_TOT_DESP_TRIB, 2), false);
                ObjComandoSQL.AddParametro("@PVLR_TOT_DESP_NTRIB_STRING", Obj.VLR_TOT_DESP_NTRIB, 16);
                ObjComandoSQL.AddParametro("@PVLR_TOT_DESP_NTRIB_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.VLR_TOT_DESP_NTRIB, 2), false);
                // The order total pair is the source of VLR_TOTLIQ in the generated XML.
                ObjComandoSQL.AddParametro("@PVLR_TOT_PEDIDO_STRING", Obj.VLR_TOT_PEDIDO, 16);
                ObjComandoSQL.AddParametro("@PVLR_TOT_PEDIDO_NUMERIC", Biblio.RetornaDecimalNeoGrid(Obj.VLR_TOT_PEDIDO, 2), false);
                ObjComandoSQL.AddParametro("@PDT_REGISTRO", DtLeituraRegistro, 19);

                ObjComandoSQL.ExecutaStoredProc();
            }
            catch (Exception e)
            {
                // Only the staging code is named, since an order has a single summary record per
                // type 09 key.
                throw new Exception("Erro ao Inserir dados do Sumário Pedido NeoGrid " + COD_PED_NEOGRID.ToString() + ". Msg. Orig.: " + e.Message);
            }
        }

        
        /// <summary>
        /// Função busca pedidos Neogrid com validações de consitência antes de serem inseridos na capa DraveLio.
        /// </summary>
        /// <param name="COD_EMP">Código da Empresa</param>
        /// <param name="ID_JOB">ID do JOB atual</param>
        /// <returns>Retorna dataset com registros de Pedido NeoGrid já validados para inserção na capa DraveLio</returns>
        public static DataSet BuscaPedidosPreIntegracaoNeoGrid(int COD_EMP, int ID_JOB)
        {
            // The variable is assigned on both paths, so the compiler accepts the return below.
            DataSet dsBuscaPedNeoGrid;
            try
            {
                // The using block closes and disposes the connection even when the procedure
                // throws. This query runs on its own connection, separate from any transaction
                // opened by ProcessaLeituraArq.
                using (Conexao ObjBD = new Conexao())
                {
                    Comando ObjComandoSQL = new Comando(ObjBD, "PRC_AFVC_GETPEDIDOS_PREINTEG_NEOGRID");
                    ObjComandoSQL.AddParametro("@PCOD_EMP", COD_EMP);
                    // Only COD_EMP is sent, so the procedure alone decides which staged orders
                    // come back. ProcessaIntegracaoNGxUP reads table 0 of the result and uses its
                    // CAB_ and SMR_ prefixed columns.
                    dsBuscaPedNeoGrid = (DataSet)ObjComandoSQL.ExecutaStoredProc(ReturnType.DataSet);
                }
            }
            catch (Exception e)
            {
                dsBuscaPedNeoGrid = null;
                // The failure is rethrown with the original message appended.
                // ProcessaIntegracaoNGxUP does not catch this call, so the error reaches
                // ExecCapturaIntegracaoNeoGrid's log.
                throw new Exception("ERRO: Não foi possível executar Busca de Pedidos de Pré-Integração NeoGrid. Msg. Orig.: " + e.Message);
            }
            return dsBuscaPedNeoGrid;
        }

        
        /// <summary>
        /// Função busca itens dos pedidos NeoGrid, com validações de consistência e de-de-para aplicada.
        /// </summary>
        /// <param name="COD_EMP">Código da Empresa</param>
        /// <param name="ID_JOB">ID JOB atual</param>
        /// <param name="COD_PED_NEOGRID">Código do Pedido Neogrid</param>
        /// <returns>Retorna os itens dos pedidos Neogrid DraveLio. Se não houver nenhum item, retorna dataset vazio.</returns>
        public static DataSet BuscaItensPreIntegracaoNeoGrid(int COD_EMP, int ID_JOB, int COD_PED_NEOGRID)
        {
            DataSet dsBuscaItensNG;
            try
            {
                using (Conexao ObjBD = new Conexao())
                {
                    // Items are fetched per order by company and staging code. This is the second
                    // query per order, after the order list.
                    Comando ObjComandoSQL = new Comando(ObjBD, "PRC_AFVC_GETITENS_PREINTEG_NEOGRID");
                    ObjComandoSQL.AddParametro("@PCOD_EMP", COD_EMP);
                    ObjComandoSQL.AddParametro("@PCOD_PED_NEOGRID", COD_PED_NEOGRID);
                    // PDNeoGridNIntegradosParaXML reads table 0 of this result by name and also
                    // reads its fourth column by position when choosing the quantity.
                    dsBuscaItensNG = (DataSet)ObjComandoSQL.ExecutaStoredProc(ReturnType.DataSet);
                }
            }
            catch (Exception e)
            {
                dsBuscaItensNG = null;
                // The message includes the staging order code. ProcessaIntegracaoNGxUP catches it
                // inside its per-order try, so only this order is skipped.
                throw new Exception("ERRO: Não foi possível executar Busca de Itens do Pedido " + COD_PED_NEOGRID.ToString() + " de Pré-Integração NeoGrid. Msg. Orig.: " + e.Message);
            }
            return dsBuscaItensNG;
        }

        
        /// <summary>
        /// Runs capture and then integration for one company. Integration starts only after the
        /// directory read returns without throwing, and a throw at any stage skips the stages after
        /// it.
        /// </summary>
        public static void ExecCapturaIntegracaoNeoGrid(int COD_EMP, BrireZa.Servico.Jobs JOB, int ID_PROCESSOCARGA, int ID_AGENDAMENTO)
        {
            // Records which stage is running so the log says where a failure came from. For
            // example, an exception raised inside ProcessaIntegracaoNGxUP produces a text
            // containing " (ProcIntegUp): " followed by the original message.
            string strPosicaoParaErro = "";
            try
            {
                strPosicaoParaErro = " (NGConfig)";
                // The configuration is built first because both later stages receive it. A failure
                // here is logged under " (NGConfig)".
                NeoGridConfig config = new NeoGridConfig(COD_EMP);
                strPosicaoParaErro = " (ExecLeituraDir)";
                Biblio.ExecutaLeituraDir(COD_EMP, JOB.ID_JOB, config);

                strPosicaoParaErro = " (ProcIntegUp)";
                ProcessaIntegracaoNGxUP(COD_EMP, config, JOB, ID_PROCESSOCARGA, ID_AGENDAMENTO);
            }
            catch (Exception e)
            {
                // Failures are logged as type "E" against the job and are not rethrown, so the
                // caller always sees this method return normally.
                BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                log.ID_JOB = JOB.ID_JOB;
                log.TEXTO_LOG = "Erro: Captura/Integração Pedido NeoGrid. Msg. Orig." + strPosicaoParaErro + ": " + e.Message;
                log.TEMPO_DURACAO = "0";
                log.ID_PDA = "";
                log.TIPO = "E";
                log.Inserir();
            }
        }
        
        /// <summary>
        /// Função que realiza a leitura do arquivo capturado no diretório em busca do Pedido NeoGrid.
        /// </summary>
        /// <param name="COD_EMP">Código da Empresa</param>
        /// <param name="ID_JOB">ID JOB atual</param>
        /// <param name="FileName">Nome do arquivo (Com extensão)</param>
        /// <param name="ArqPedNeoGrid">Array/Dicionário com os dados capturados no arquivo</param>
        /// <param name="configNG">Objeto de configurações do NeoGrid</param>
        /// <param name="FlagRename">Parâmetro de Referencia: Flag para renomear o arquivo no Diretório TEMP e não recapturar na próxima execução</param>
        public static void ProcessaLeituraArq(int COD_EMP, int ID_JOB, string FileName, Dictionary<int, Dictionary<string, object>> ArqPedNeoGrid, NeoGridConfig configNG, out bool FlagRename)
        {
            // strFlag and intCodPedNeoGrid carry state from a header record to the child records
            // after it. They are declared outside both loops and reset only when a type 01 record
            // is reached.
            string strFlag = "";
            int intCodPedNeoGrid = 0;
            // One timestamp serves every record of the file. Its format gives 19 characters,
            // matching the size sent with each DT_REGISTRO and capture-time parameter.
            string strDtRegistro = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // FlagRename is an out parameter and must be assigned before any return. It starts
            // false, so a file with no entries reports false.
            FlagRename = false;

            // One connection serves the whole file, so every procedure call for an entry runs on
            // it and inside the transaction begun for that entry.
            using (Conexao conBD = new Conexao())
            {
                Reg01Cabecalho ObjReg01;
                // Each outer entry gets its own transaction. Its inner dictionary maps record keys
                // to parsed record objects, and the first two characters of each key select the
                // record type and the cast used.
                foreach (int i in ArqPedNeoGrid.Keys)
                {
                    try
                    {
                        // If a transaction is still open from an earlier entry, it is rolled back
                        // and a new one begun, so nothing uncommitted carries over into this
                        // entry.
                        if (conBD.TransacaoAtiva == null) conBD.BeginTransacao(); else { conBD.RollbackTransacao(); conBD.BeginTransacao(); }
                        // Types 02, 03, 04 and 09 use the flag and code set by the most recent 01
                        // record, so the header must be enumerated before them. Otherwise they run
                        // with the previous entry's values, or with the initial empty flag and
                        // code 0.
                        foreach (string j in ArqPedNeoGrid[i].Keys)
                        {
                            // Substring(0, 2) needs keys of at least two characters, and
                            // Substring(6, 2) below needs at least eight. Shorter keys throw
                            // ArgumentOutOfRangeException, which the outer catch turns into a file
                            // error.
                            if (j.Substring(0, 2) == "01")
                            {
                                strFlag = "";
                                intCodPedNeoGrid = 0;
                                try
                                {
                                    ObjReg01 = (Reg01Cabecalho)ArqPedNeoGrid[i][j];
                                    // The lookup runs on conBD inside the open transaction, so it
                                    // sees the writes this connection has already made for earlier
                                    // entries of the same file.
                                    NeoGridPedido.RetornaAcaoCodPedNeoGrid(conBD, COD_EMP, ObjReg01.TIPO_PEDIDO, ObjReg01.NUMPED_COMPRADOR, ObjReg01.CNPJ_FORNECEDOR, ObjReg01.CNPJ_COMPRADOR, out strFlag, out intCodPedNeoGrid);
                                    // "P" is the flag whose log text reports the order as already
                                    // integrated. Any other flag, "I" or "U", writes the header
                                    // through RegistroCabecalhoTrataDados.
                                    if (strFlag != "P")
                                    {
                                        NeoGridPedido.RegistroCabecalhoTrataDados(conBD, strFlag, ID_JOB, COD_EMP, intCodPedNeoGrid, (Reg01Cabecalho)ArqPedNeoGrid[i][j], strDtRegistro);
                                    }
                                    else
                                    {
                                        // Rolls back this entry's transaction before logging. The
                                        // alert is written through JobLog with type "A", a warning
                                        // rather than an error.
                                        if (conBD.TransacaoAtiva != null) conBD.RollbackTransacao();
                                        BrireZa.Servico.JobLog logServ = new BrireZa.Servico.JobLog();
                                        logServ.ID_JOB = ID_JOB;
                                        logServ.ID_PDA = null;
                                        logServ.TEMPO_DURACAO = "0";
                                        logServ.TEXTO_LOG = "Alerta: Pedido NeoGrid " + intCodPedNeoGrid.ToString() + " já está integrado ao DraveLio. Nova integração não permitida!";
                                        logServ.TIPO = "A";
                                        logServ.Inserir();

                                        // The break leaves only the inner record loop, so the
                                        // remaining records of this entry are skipped. The outer
                                        // loop goes on to the next entry, and the checks below
                                        // skip both the commit and FlagRename because strFlag is
                                        // still "P".
                                        break; //Quebra e não atualiza nada!
                                    }
                                }
                                catch (Exception e)
                                {
                                    // Passes only the message on to the outer catch, which rolls
                                    // back and adds the file name.
                                    throw new Exception(e.Message);
                                }
                            }
                            else if (j.Substring(0, 2) == "02")
                            {
                                // Under "U" the old payment rows are deleted once, when the key
                                // holds "01" at positions 6 and 7; later payment records of the
                                // same order are only inserted. Under "I" nothing is deleted.
                                if (strFlag == "U" && j.Substring(6, 2) == "01")
                                    NeoGridPedido.RegistroPagamentoDeleteDados(conBD, ID_JOB, COD_EMP, intCodPedNeoGrid); //Flag para informar que foi o primeiro registro de linha que bateu o DELETE
                                NeoGridPedido.RegistroPagamentoInsertDados(conBD, ID_JOB, COD_EMP, intCodPedNeoGrid, (Reg02Pagamento)ArqPedNeoGrid[i][j], strDtRegistro);
                            }
                            else if (j.Substring(0, 2) == "03")
                            {
                                // Same first-record rule for discount and charge rows: delete once
                                // under "U", then insert every type 03 record.
                                if (strFlag == "U" && j.Substring(6, 2) == "01")
                                    NeoGridPedido.RegistroDescontoEncargosDeleteDados(conBD, ID_JOB, COD_EMP, intCodPedNeoGrid); //Flag para informar que foi o primeiro registro de linha que bateu o DELETE
                                NeoGridPedido.RegistroDescontoEncargosInsertDados(conBD, ID_JOB, COD_EMP, intCodPedNeoGrid, (Reg03DescEncargos)ArqPedNeoGrid[i][j], strDtRegistro);
                            }
                            else if (j.Substring(0, 2) == "04")
                            {
                                // Same rule for items. With three item keys whose positions 6 and
                                // 7 hold "01", "02" and "03", the delete runs once, before the
                                // first insert, and all three are then inserted.
                                if (strFlag == "U" && j.Substring(6, 2) == "01")
                                    NeoGridPedido.RegistroItensDeleteDados(conBD, ID_JOB, COD_EMP, intCodPedNeoGrid); //Flag para informar que foi o primeiro registro de linha que bateu o DELETE
                                NeoGridPedido.RegistroItensInsertDados(conBD, ID_JOB, COD_EMP, intCodPedNeoGrid, (Reg04Item)ArqPedNeoGrid[i][j], strDtRegistro);
                            }
                            else if (j.Substring(0, 2) == "09")
                            {
                                // The summary delete has no first-record check, so it runs before
                                // every type 09 insert under "U".
                                if (strFlag == "U")
                                    NeoGridPedido.RegistroSumarioDeleteDados(conBD, ID_JOB, COD_EMP, intCodPedNeoGrid);
                                NeoGridPedido.RegistroSumarioInsertDados(conBD, ID_JOB, COD_EMP, intCodPedNeoGrid, (Reg09Sumario)ArqPedNeoGrid[i][j], strDtRegistro);
                            }
                        }
                        // Commits only when a transaction is open and the entry was not an
                        // already-integrated order. A "P" entry has already been rolled back
                        // above.
                        if (conBD.TransacaoAtiva != null && strFlag != "P") conBD.CommitTransacao();
                        // FlagRename becomes true after any committed entry and is not reset by a
                        // later "P" entry. A file with one new order followed by one
                        // already-integrated order therefore still reports true.
                        if (strFlag != "P") FlagRename = true;
                    }
                    catch (Exception e)
                    {
                        // Any failure stops the whole file. The current entry is rolled back,
                        // FlagRename becomes false even if earlier entries were committed, and the
                        // exception propagates with the file name added.
                        FlagRename = false;
                        if (conBD.TransacaoAtiva != null) conBD.RollbackTransacao();
                        throw new Exception("Erro: Houve falha durante a leitura do arquivo " + FileName + ". Msg. Orig.: " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Função de Pré-Integração DraveLio NeoGrid
        /// </summary>
        /// <param name="COD_EMP">Código da Empresa</param>
        /// <param name="configNG">Objeto Config. NeoGrid</param>
        /// <param name="Job">Objeto Job do Componente - Rotina Integração</param>
        public static void ProcessaIntegracaoNGxUP(int COD_EMP, NeoGridConfig configNG, BrireZa.Servico.Jobs Job, int ID_PROCESSOCARGA, int ID_AGENDAMENTO)
        {
            DataSet DS_Pedidos = null;
            DataSet DS_Itens = null;
            XmlDocument ItensXML;
            string XMLPedidos;
            int COD_PED;

            // A failure of this query propagates to ExecCapturaIntegracaoNeoGrid, which logs it.
            // Failures inside the loop below are logged per order, and the loop continues with the
            // next row.
            DS_Pedidos = BuscaPedidosPreIntegracaoNeoGrid(COD_EMP, Job.ID_JOB);
            // Without a table there is nothing to do. Table 0 holds one row per staged order, read
            // through the CAB_ and SMR_ columns.
            if (DS_Pedidos.Tables.Count > 0)
            {
                foreach (DataRow Ped in DS_Pedidos.Tables[0].Rows)
                {
                    try
                    {
                        // The staging code is read as text and parsed. A value that is not an
                        // integer throws here and is logged by the catch for this order only.
                        DS_Itens = BuscaItensPreIntegracaoNeoGrid(COD_EMP, Job.ID_JOB, Int32.Parse(Ped["CAB_COD_PED_NEOGRID"].ToString()));
                        // Table 0 of the item result is read directly. An order with no item rows
                        // is logged as an error and not integrated.
                        if (DS_Itens.Tables[0].Rows.Count > 0)
                        {
                            // An empty string means validation failed, and the reason has already
                            // been logged inside PDNeoGridNIntegradosParaXML, so nothing more is
                            // done for this order.
                            XMLPedidos = PDNeoGridNIntegradosParaXML(COD_EMP, Job.ID_JOB, configNG, Ped, DS_Itens);
                            if (XMLPedidos.Length > 0)
                            {
                                ItensXML = new XmlDocument();
                                // The generated XML is parsed back into an XmlDocument because
                                // that is the form PedInterno.Inserir receives.
                                ItensXML.LoadXml(XMLPedidos);
                                // A ProcessoCarga is built per order from the job, process and
                                // schedule identifiers passed to this method.
                                BrireZa.Servico.ProcessoCarga objProcCargaAtual = new BrireZa.Servico.ProcessoCarga(Job.ID_JOB, ID_PROCESSOCARGA, ID_AGENDAMENTO);
                                using (Conexao con = new Conexao())
                                {
                                    PedInterno ObjPed = new PedInterno(Job, objProcCargaAtual, "");
                                    // Each order is inserted on its own connection. An exception
                                    // from Inserir is caught below, logged with the staging code,
                                    // and the next order is still processed.
                                    COD_PED = ObjPed.Inserir(con, "", "", ItensXML, "");
                                }
                            }
                        }
                        else
                        {
                            // Logged with type "E"; the order stays out of this run.
                            BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                            log.ID_JOB = Job.ID_JOB;
                            log.TEXTO_LOG = "Erro : Não foi encontrado nenhum item para o Pedido " + Ped["CAB_COD_PED_NEOGRID"].ToString() + ", que não será integrado.";
                            log.TEMPO_DURACAO = "0";
                            log.ID_PDA = "0";
                            log.TIPO = "E"; //Erro crítico que remove atendimento da tabela de agendamentos.
                            log.Inserir();
                        }

                    }
                    catch (Exception e)
                    {
                        // Per-order failures, from the item query, XML building or insertion, are
                        // logged here so one bad order does not stop the others.
                        BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                        log.ID_JOB = Job.ID_JOB;
                        log.ID_PDA = null;
                        log.TEMPO_DURACAO = "0";
                        log.TEXTO_LOG = "Erro: Problemas durante Integração Pedido " + Ped["CAB_COD_PED_NEOGRID"].ToString() + " NeoGrid. Msg.Orig.: " + e.Message;
                        log.TIPO = "E";
                        log.Inserir();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the XML for one staged order, or an empty string when validation fails. Lookup
        /// failures are rethrown with the staging code added. The result has a Pedidos root holding
        /// an AFV block, one PedInterno header and one PedInternoItem per item row.
        /// </summary>
        private static string PDNeoGridNIntegradosParaXML(int COD_EMP, int ID_JOB, NeoGridConfig config, DataRow Ped, DataSet Itens)
        {
            string ItensXml = "";
            string COD_LSTPRC = "";
            string VALIDACOES_ERROS = "";
            int COD_FIL = 0;
            int COD_PAG = 0;
            int COD_TIPO_OPER = 0;
            int COD_CLI;
            int COD_VEND = 0;

            try
            {
                // The buyer's CNPJ resolves the client and also supplies the payment condition,
                // price list and seller. The supplier's CNPJ resolves the branch, and the order
                // type maps to an operation type through the configuration.
                Clientes.GetClienteNeoGrid(ID_JOB, COD_EMP, Ped["CAB_CNPJ_COMPRADOR"].ToString(), out COD_CLI, out COD_PAG, out COD_LSTPRC, out COD_VEND);
                COD_FIL = Filiais.GetFilialCNPJ(ID_JOB, COD_EMP, Ped["CAB_CNPJ_FORNECEDOR"].ToString());
                COD_TIPO_OPER = NeoGridConfig.RetornaCodTipoMovto(ID_JOB, COD_EMP, Ped["CAB_TIPO_PEDIDO"].ToString(), config);


                // When the configuration's seller mode is "1", the seller found with the client is
                // replaced by the configured default. The price-list setting below works the same
                // way. Any other value keeps what GetClienteNeoGrid returned.
                if (config.PARAM_TIPO_COD_VEND == "1")
                {
                    COD_VEND = config.COD_VEND_PDR;
                }
                if (config.PARAM_TIPO_LSTPRC_PDR == "1")
                {
                    COD_LSTPRC = config.COD_LSTPRC_PDR;
                }
                // The validator checks the header row, the item rows and the resolved codes. On
                // failure it fills VALIDACOES_ERROS, and the else branch logs that text and
                // returns an empty string.
                if (Biblio.ValidadorPedidoNeoGrid(ID_JOB, Ped, Itens, COD_CLI, COD_PAG, COD_FIL, COD_TIPO_OPER, COD_LSTPRC, config, out VALIDACOES_ERROS))
                {
                    using (StringWriter sw = new StringWriter())
                    {
                        // Writing into a StringWriter makes the declaration state UTF-16, since
                        // that is StringWriter's encoding. LoadXml in the caller parses the string
                        // directly, so the declared encoding does not get in the way.
                        XmlTextWriter xw = new XmlTextWriter(sw);
                        xw.Formatting = Formatting.Indented;
                        // WriteStartDocument(true) writes standalone="yes" in the XML declaration.
                        xw.WriteStartDocument(true);
                        xw.WriteStartElement("Pedidos");

                        // The AFV block marks the source as NeoGrid and carries the seller code
                        // resolved above, either from the client or from the configuration
                        // default.
                        xw.WriteStartElement("AFV");
                        xw.WriteElementString("TIPO", "NeoGrid");
                        xw.WriteElementString("VENDEDOR", COD_VEND.ToString());
                        xw.WriteEndElement();

                        xw.WriteStartElement("PedInterno");
                        // The header's COD_PED is the staging order code, the same value the items
                        // carry in their own COD_PED.
                        xw.WriteElementString("COD_PED", Ped["CAB_COD_PED_NEOGRID"].ToString());
                        xw.WriteElementString("COD_CLI", COD_CLI.ToString());
                        // The staged column text is used as the date part, followed by midnight
                        // and a fixed -02:00 offset. A value X therefore becomes XT00:00:00-02:00,
                        // and the delivery date below gets the same suffix.
                        xw.WriteElementString("DATA_VENDA", Ped["CAB_DTHR_EMISSAO_PED"].ToString() + "T00:00:00-02:00");
                        xw.WriteElementString("DATA_ENTREGA", Ped["CAB_DTHR_FIM_ENTREGA"].ToString() + "T00:00:00-02:00");
                        xw.WriteElementString("OBS", "");
                        xw.WriteElementString("COD_PAGTO", COD_PAG.ToString());
                        // Orders are always sent with status "F" and GERADO_SYNC "S". Observation,
                        // address and allowance are sent as fixed empty or zero values.
                        xw.WriteElementString("STATUS", "F");
                        // Decimal values come from the *_NUMERIC columns, and any comma becomes a
                        // dot. For example, a value printed as "1234,56" is written as "1234.56",
                        // whatever decimal separator the current culture uses.
                        xw.WriteElementString("VLR_TOTBRUTO", Ped["SMR_VLR_TOT_MERC_NUMERIC"].ToString().Replace(",", "."));
                        xw.WriteElementString("VLR_TOTDESC", Ped["SMR_VLR_TOT_DESC_COMERC_NUMERIC"].ToString().Replace(",", "."));
                        xw.WriteElementString("VLR_TOTLIQ", Ped["SMR_VLR_TOT_PEDIDO_NUMERIC"].ToString().Replace(",", "."));
                        xw.WriteElementString("GERADO_SYNC", "S");
                        // DateTime.Now is read separately for each of these fields. The sync and
                        // closing dates use the current day with the same midnight and -02:00
                        // suffix as the order dates.
                        xw.WriteElementString("HORA_CAD", DateTime.Now.ToString("HH:mm"));
                        xw.WriteElementString("DATA_SINC", DateTime.Now.ToString("yyyy-MM-dd") + "T00:00:00-02:00");
                        xw.WriteElementString("HORA_SINC", DateTime.Now.ToString("HH:mm"));
                        xw.WriteElementString("COD_FIL", COD_FIL.ToString());
                        xw.WriteElementString("DATA_FECHTO", DateTime.Now.ToString("yyyy-MM-dd") + "T00:00:00-02:00");
                        xw.WriteElementString("HORA_FECHTO", DateTime.Now.ToString("HH:mm"));
                        xw.WriteElementString("COD_TIPO_OP", COD_TIPO_OPER.ToString());
                        xw.WriteElementString("VLR_TOTVERBA", "0.0");
                        // FRETE takes the delivery condition code from the header unchanged.
                        xw.WriteElementString("FRETE", Ped["CAB_CONDICAO_ENTREGA"].ToString());
                        xw.WriteElementString("COD_ENDERECO", "0");
                        // The same price list, default or client-derived, is written on the header
                        // and on every item.
                        xw.WriteElementString("COD_LSTPRC", COD_LSTPRC);
                        xw.WriteEndElement();

                        // Writes one PedInternoItem element for each item row returned for this
                        // order, in the order the rows come back.
                        foreach (DataRow Iten in Itens.Tables[0].Rows)
                        {
                            xw.WriteStartElement("PedInternoItem");
                            xw.WriteElementString("COD_PED", Iten["COD_PED_NEOGRID"].ToString());
                            // The product code is looked up from the item's COD_PRODUTO through
                            // Produtos.GetCodProdutoUpEAN. The unit is converted through the
                            // configuration in the line below.
                            xw.WriteElementString("COD_PROD", Produtos.GetCodProdutoUpEAN(COD_EMP, ID_JOB, Iten["COD_PRODUTO"].ToString()));
                            xw.WriteElementString("UNID", NeoGridConfig.RetornaCodUnid(ID_JOB, COD_EMP, Iten["UNID_MEDIDA"].ToString(), config));
                            // The fourth column of the item row is compared by position. When it
                            // holds "002", the bonus quantity is sent; any other value sends the
                            // ordered quantity.
                            if (Iten[3].ToString() == "002")
                                xw.WriteElementString("QTD", Iten["QTD_BONIF_NUMERIC"].ToString().Replace(",", ".")); //Bonificação
                            else
                                xw.WriteElementString("QTD", Iten["QTD_PEDIDA_NUMERIC"].ToString().Replace(",", ".")); //Venda Normal e outros casos
                            // The net unit price fills both VLR_UNID and VLR_VENDA_ORIG, and the
                            // net line value fills VLR_TOTAL.
                            xw.WriteElementString("VLR_UNID", Iten["PRECO_LIQ_UNIT_NUMERIC"].ToString().Replace(",", "."));
                            xw.WriteElementString("VLR_TOTAL", Iten["VLR_LIQ_LINHA_ITEM_NUMERIC"].ToString().Replace(",", "."));
                            // The discount, bonus, commission and allowance fields are sent as
                            // zero, while the unit and total values above are the net ones.
                            xw.WriteElementString("VLR_DESCONTO", "0.0");
                            xw.WriteElementString("COD_LSTPRC", COD_LSTPRC);
                            xw.WriteElementString("VLR_VENDA_ORIG", Iten["PRECO_LIQ_UNIT_NUMERIC"].ToString().Replace(",", "."));
                            xw.WriteElementString("SENHA_NEGOC_ESPECIFICA", "0");
                            xw.WriteElementString("DESCONTO", "0");
                            xw.WriteElementString("BONIFICACAO", "0");
                            xw.WriteElementString("VLR_VERBA", "0.0");
                            xw.WriteElementString("QTD_BONIFICACAO", "0.0");
                            xw.WriteElementString("PERC_COMISSAO", "0");
                            xw.WriteElementString("PERC_DESCONTO", "0");
                            xw.WriteElementString("COD_CONDPAGTO", COD_PAG.ToString());
                            // Every item gets SEQ_PED "1", and the payment condition repeats the
                            // header's COD_PAGTO.
                            xw.WriteElementString("SEQ_PED", "1");

                            // All tax percentages, tax values and weights are sent as "0.0".
                            xw.WriteElementString("PERC_ICMS", "0.0");
                            xw.WriteElementString("PERC_BC_ICMS", "0.0");
                            xw.WriteElementString("PERC_PIS", "0.0");
                            xw.WriteElementString("PERC_COFINS", "0.0");
                            xw.WriteElementString("PERC_IPI", "0.0");
                            xw.WriteElementString("PERC_BASE_IPI", "0.0");
                            xw.WriteElementString("PERC_MVA", "0.0");
                            xw.WriteElementString("PERC_RED_BASE_ST", "0.0");
                            xw.WriteElementString("PERC_RED_BASE_ICMS", "0.0");
                            xw.WriteElementString("VLR_DE_PAUTA", "0.0");
                            xw.WriteElementString("VLR_SUBST_TRIBUTARIA", "0.0");
                            xw.WriteElementString("VLR_PROD_IMPOSTO", "0.0");
                            xw.WriteElementString("VLR_UNID_COM_IMPOSTO", "0.0");
                            xw.WriteElementString("VLR_TOTAL_ITEM_COM_IMPOSTO", "0.0");
                            xw.WriteElementString("VLR_REGESP_ST_PED", "0.0");
                            xw.WriteElementString("PESO_BRT", "0.0");
                            xw.WriteElementString("VLR_PESO_BRT", "0.0");
                            xw.WriteElementString("OBS_ITEM", " ");

                            xw.WriteEndElement();
                        }
                        // Closes the Pedidos root. WriteEndDocument then closes anything still
                        // open before the text is taken from the StringWriter.
                        xw.WriteEndElement();
                        xw.WriteEndDocument();
                        ItensXml = sw.ToString();
                    }
                }
                else
                {
                    // An empty result tells ProcessaIntegracaoNGxUP to skip this order. The log
                    // below records the validation errors with type "E".
                    ItensXml = "";
                    BrireZa.Servico.JobLog log = new BrireZa.Servico.JobLog();
                    log.ID_JOB = ID_JOB;
                    log.ID_PDA = null;
                    log.TEMPO_DURACAO = "0";
                    log.TEXTO_LOG = "Erro: Validação dos Dados do Pedido " + Ped["CAB_COD_PED_NEOGRID"].ToString() + " acusou o(s) seguinte(s) erro(s): " + VALIDACOES_ERROS;
                    log.TIPO = "E";
                    log.Inserir();
                }
            }
            catch (Exception e)
            {
                // Lookup or writer failures are rethrown with the staging code added, and
                // ProcessaIntegracaoNGxUP logs them for this order.
                ItensXml = "";
                throw new Exception("Erro: Não foi possível integrar os dados do Pedido " + Ped["CAB_COD_PED_NEOGRID"].ToString() + ". Msg. Orig.: " + e.Message);
            }
            return ItensXml;
        }
    }
}
