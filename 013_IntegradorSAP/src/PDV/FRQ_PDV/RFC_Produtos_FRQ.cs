/*
 * Pulls a product table from SAP through an RFC call and writes each row into the local product
 * tables for one company and branch. Read_TablePRODUTOS drives the whole run: it validates the
 * branch, builds and invokes the RFC with the job's stored parameters, then for each returned row
 * updates or inserts CE_PRODUTOS and adds any missing branch, stock and fiscal-stock link rows.
 * InsertControleFRQ marks each product in CE_EXPORT_PROD_FRQ with the run date and an action flag.
 * SetDtAcaoJobsExportacao writes that same yyyy-MM-dd date into the DATA_ACAO parameter of the
 * PRC_AFVC_FRQ_EXP_PRODUTOS_UP command. Errors are written to JobLog rather than thrown, so most
 * failures are logged per row and the loop carries on.
 */
using System;
using System.Text;
using SAP.Middleware.Connector;
using BrireZa.Servico;
using CAD_MSSQL;
using CSB;
using BrireZa.Sistema;
using BrireZa.Servico.PrcCargaParametros;

namespace Integrador_SAP.PDV.FRQ_PDV
{
    /// <summary>
    /// Stateless holder of static routines; every call works only from its arguments and the
    /// database, with no fields shared between calls.
    /// </summary>
    public class RFC_Produtos_FRQ
    {
        /// <summary>
        /// Entry point for the job. ID_JOB selects both the SAP destination and the job's log
        /// entries, COMANDOEXECUCAO names the RFC (with an "_FRQ" suffix that is stripped),
        /// PARAMETROADICIONAL names the output table to read, and pCOD_EMP/pCOD_DIV pick the
        /// company and branch. Nothing is returned; the outcome is only visible through the
        /// database writes and JobLog rows.
        /// </summary>
        public static void Read_TablePRODUTOS(int ID_JOB, int ID_DATASETEXT, string COMANDOEXECUCAO, string PARAMETROADICIONAL, int pCOD_EMP, int pCOD_DIV)
        {
            try
            {
                // Run date as yyyy-MM-dd, exactly 10 characters, matching the length-10 parameters
                // in InsertControleFRQ and SetDtAcaoJobsExportacao. It is taken once, so every
                // product marked in this run gets the same date even if the run crosses midnight.
                string FILTROJOB = DateTime.Now.ToString("yyyy-MM-dd");
                // Branch record loaded once up front; its COD_DIV, COD_DIV_INTEGRACAO and
                // RAZAO_SOCIAL are reused in the stock insert and in several log messages.
                BrireZa.Sistema.Filiais rFilialIntegrada = new Filiais(pCOD_EMP, pCOD_DIV);

                // Filled by ValidaFilialPDVSAP through its out parameter. The sync only proceeds
                // when that call returns false; a true result skips everything and logs this text
                // as the validation error.
                string RetornoStatusFatal = "";

                /* Valida Cadastro Filial no SAP/ PDV */
                if (BrireZa.Sistema.Filiais.ValidaFilialPDVSAP(ID_JOB, pCOD_EMP, pCOD_DIV, out RetornoStatusFatal) == false)
                {
                    #region Nova forma de chamar os métodos

                    // The SAP destination is looked up by the job id as text, so a destination
                    // with that exact name must be configured for the job to run.
                    RfcDestination destination = SAP.Middleware.Connector.RfcDestinationManager.GetDestination(ID_JOB.ToString());
                    RfcRepository repo = destination.Repository;
                    // The RFC name is COMANDOEXECUCAO with "_FRQ" removed and trimmed; for example
                    // "X_FRQ " becomes "X". This lets the FRQ job reuse the plain SAP function.
                    IRfcFunction rfcFunction = repo.CreateFunction(COMANDOEXECUCAO.Replace("_FRQ", "").Trim());

                    // Loads the job's parameter set for this dataset and command. The same object
                    // is used later to log the executed parameters and run auto-clean, so it must
                    // be built before the invoke.
                    BrireZa.Servico.PrcCargaParametros.PrcCargaParams infoParamsJob = new PrcCargaParams(ID_JOB, ID_DATASETEXT, COMANDOEXECUCAO);

                    // Import parameters must be set on rfcFunction before Invoke; anything added
                    // afterwards would not reach SAP.
                    infoParamsJob.AdicionaParamsRFC(ID_JOB, rfcFunction);

                    // Synchronous call to SAP. A connection or ABAP error throws here and goes
                    // straight to the outer catch, so no rows are written and
                    // SetDtAcaoJobsExportacao is not reached.
                    rfcFunction.Invoke(destination);

                    // The output table is chosen by name from PARAMETROADICIONAL, so the job
                    // configuration must match the table name the RFC exposes.
                    IRfcTable TAB_CADPRODUTOS_Out = rfcFunction.GetTable(PARAMETROADICIONAL);

                    #endregion

                    /* Caso Retorne Registro */
                    if (TAB_CADPRODUTOS_Out.RowCount > 0)
                    {
                        #region Rotina: Carga de Produtos

                        // Columns are read by position rather than by name, so the RFC's output
                        // structure must keep its field order. Column 0 is the product code, used
                        // both as the numeric COD_PROD and as the string integration code.
                        foreach (IRfcStructure TAB_CADPRODUTOS_Struc in TAB_CADPRODUTOS_Out)
                        {
                            /* Verificação existencia Produto. */
                            try
                            {

                                // Decides between update and insert by whether GetProduto returns
                                // a positive value for the numeric product code under this
                                // company. An exception here is caught by the per-row catch below,
                                // so that row is skipped and logged.
                                if (BrireZa.Sistema.Produtos.GetProduto(ID_JOB, pCOD_EMP, CSB.Validar.TrataCampoIntRFC(TAB_CADPRODUTOS_Struc[0].GetString())) > 0)
                                {
                                    // The export mark is written before the product write, with
                                    // "U" for update. It stays in place even if the UPDATE that
                                    // follows fails.
                                    InsertControleFRQ(ID_JOB, CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[0].GetString()), FILTROJOB, "U");

                                    #region Update: Tabela cad_produtos
                                    /* Se existe Registro atualiza, senão Insere Registro*/
                                    try
                                    {
                                        using (Conexao conn = new Conexao())
                                        {
                                            // TIPO_INF_FISC is fixed to 1 in the SQL itself, and
                                            // the row is matched on company plus numeric product
                                            // code. Integration code, barcode and group are not
                                            // touched on update; they are only set by the insert
                                            // branch.
                                            Comando sql_main = new Comando(conn, "UPDATE CE_PRODUTOS SET CLASSE = @PCLASSE, MARCA = @PMARCA, FABRICANTE = @PFABRICANTE, MIX_FLAG = @PFLAG_MIX, CEST = @PCEST, DESCRICAO = @PDESCRICAO, COD_STATUS_PRODUTO = @PCOD_STATUS_PRODUTO, PROCODBAR = @PPROCODBAR, PESO_BRUTO = @PPESO_BRUTO, QTD_EMBALAGEM = @PQTD_EMBALAGEM, UNID = @PUNID, FLAG_VALOR_FIXO = @PFLAG_VALOR_FIXO, PESO_LIQ = @PPESO_LIQ, FLAG_REGRA_UTILIZACAO = @PFLAG_REGRA_UTILIZACAO, NBM = @PNBM, COD_SUB_GRUPO = @PCOD_SUB_GRUPO, ORIG_MERC = @PORIG_MERC, TIPO = @PTIPO, FLAG_INTEGRA_PISCOFINS = @PFLAG_INTEGRA_PISCOFINS, TIPO_INF_FISC = 1, EX_NCM = @PEX_NCM, NBM_INTEGRACAO = @PNBM_INTEGRACAO, FATOR = @PFATOR, FATORUN = @PFATORUN WHERE COD_EMP = @PCOD_EMP AND COD_PROD = @PCOD_PROD");
                                            sql_main.AddParametro("@PCOD_EMP", pCOD_EMP);
                                            // TrataCampoIntRFC turns the SAP text code into the
                                            // int key, so the match is on the numeric value of the
                                            // code.
                                            sql_main.AddParametro("@PCOD_PROD", CSB.Validar.TrataCampoIntRFC(TAB_CADPRODUTOS_Struc[0].GetString()));
                                            // RetornaCodUP translates the SAP class code into the
                                            // local COD_CLASSES through COD_CLASSES_INTEGRACAO.
                                            // Its string result is parsed with int.Parse, so a
                                            // non-numeric result throws and lands in the catch
                                            // below, skipping this row's update. A result of zero
                                            // or less falls back to class 1.
                                            int icod_classe = int.Parse(ConsultaDB.RetornaCodUP("CE_CLASSES", "COD_CLASSES", "COD_CLASSES_INTEGRACAO", TAB_CADPRODUTOS_Struc[1].GetString()));
                                            if (icod_classe > 0)
                                                sql_main.AddParametro("@PCLASSE", icod_classe);
                                            else
                                                sql_main.AddParametro("@PCLASSE", 1);

                                            // Brand follows the same pattern: column 2 is looked
                                            // up in CE_MARCAS, and zero or a negative result falls
                                            // back to brand 1.
                                            int icod_marca = int.Parse(ConsultaDB.RetornaCodUP("CE_MARCAS", "COD_MARCAS", "COD_MARCAS_INTEGRACAO", TAB_CADPRODUTOS_Struc[2].GetString()));
                                            if (icod_marca > 0)
                                                sql_main.AddParametro("@PMARCA", icod_marca);
                                            else
                                                sql_main.AddParametro("@PMARCA", 1);

                                            int icod_fabric = int.Parse(ConsultaDB.RetornaCodUP("CE_FABRICANTE", "COD_FABRIC", "COD_FABRIC_INTEGRACAO", TAB_CADPRODUTOS_Struc[2].GetString()));
                                            if (icod_fabric > 0)
                                                sql_main.AddParametro("@PFABRICANTE", icod_fabric);
                                            else
                                                sql_main.AddParametro("@PFABRICANTE", 1);

                                            // The trailing numbers on string parameters are the
                                            // declared parameter sizes, for example 1 for the mix
                                            // flag and 100 for the description.
                                            sql_main.AddParametro("@PFLAG_MIX", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[3].GetString()), 1);
                                            sql_main.AddParametro("@PCEST", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[4].GetString()), 7);
                                            sql_main.AddParametro("@PDESCRICAO", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[5].GetString()), 100);
                                            sql_main.AddParametro("@PCOD_STATUS_PRODUTO", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[6].GetString()), 10);
                                            sql_main.AddParametro("@PPROCODBAR", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[7].GetString()), 25);
                                            // Weights are converted through TrataCampoDoubleRFC,
                                            // while quantity per package (column 9) goes in as
                                            // text here and also as a double in FATOR below.
                                            sql_main.AddParametro("@PPESO_BRUTO", CSB.Validar.TrataCampoDoubleRFC(TAB_CADPRODUTOS_Struc[8].GetString()));
                                            sql_main.AddParametro("@PQTD_EMBALAGEM", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[9].GetString()), 20);
                                            // The unit is always stored as "UN", whatever SAP
                                            // sends; column 10 goes to FATORUN instead.
                                            sql_main.AddParametro("@PUNID", "UN", 5);
                                            // Column 11 is stored as an int flag. Columns 13 and
                                            // 15 are not read by either branch.
                                            sql_main.AddParametro("@PFLAG_VALOR_FIXO", CSB.Validar.TrataCampoIntRFC(TAB_CADPRODUTOS_Struc[11].GetString()));
                                            sql_main.AddParametro("@PPESO_LIQ", CSB.Validar.TrataCampoDoubleRFC(TAB_CADPRODUTOS_Struc[12].GetString()));
                                            sql_main.AddParametro("@PFLAG_REGRA_UTILIZACAO", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[14].GetString()), 1);
                                            // NBM takes the first 8 characters of column 16 once
                                            // dots are removed. For example, "12345678.01" becomes
                                            // "1234567801", and NBM is stored as "12345678". An
                                            // empty value is stored as "".
                                            if (CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[16].GetString()) != "")
                                                sql_main.AddParametro("@PNBM", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[16].GetString()).Replace(".", "").Substring(0, 8), 25);
                                            else
                                                sql_main.AddParametro("@PNBM", "", 25);

                                            // Sub-group is stored as the text SAP sends, with no
                                            // lookup and no default.
                                            sql_main.AddParametro("@PCOD_SUB_GRUPO", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[17].GetString()), 10);

                                            sql_main.AddParametro("@PORIG_MERC", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[18].GetString()), 1);

                                            // Product type is always "P" for rows from this RFC.
                                            sql_main.AddParametro("@PTIPO", "P", 1);

                                            // PIS/COFINS integration flag is taken from column 19,
                                            // with a size of 250.
                                            sql_main.AddParametro("@PFLAG_INTEGRA_PISCOFINS", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[19].GetString()), 250);

                                            // EX_NCM is set only when the dotless value is longer
                                            // than 8 characters, and then takes the last 2
                                            // characters of the value with its dots. With
                                            // "12345678.01" the dotless length is 10, which is
                                            // more than 8, so EX_NCM is "01". A plain "12345678"
                                            // gives "".
                                            if (CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[16].GetString()).Replace(".", "").Length > 8)
                                                sql_main.AddParametro("@PEX_NCM", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[16].GetString()).Substring(CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[16].GetString()).Length - 2, 2), 3);
                                            else
                                                sql_main.AddParametro("@PEX_NCM", "", 3);

                                            // The full column 16 text, dots included, is kept in
                                            // NBM_INTEGRACAO alongside the trimmed NBM.
                                            sql_main.AddParametro("@PNBM_INTEGRACAO", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[16].GetString()), 25);

                                            // Column 9 is reused as the numeric conversion factor,
                                            // with column 10 as its unit.
                                            sql_main.AddParametro("@PFATOR", CSB.Validar.TrataCampoDoubleRFC(TAB_CADPRODUTOS_Struc[9].GetString()));
                                            sql_main.AddParametro("@PFATORUN", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[10].GetString()), 5);

                                            // Runs without a transaction. If the statement matches
                                            // no row, nothing is changed and nothing is logged.
                                            sql_main.ExecutaNonQuery();
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // Failures of this product's update are logged with the
                                        // raw SAP code. The loop then continues with the
                                        // link-table checks for the same row.
                                        JobLog rCadLog = new JobLog();
                                        rCadLog.ID_JOB = ID_JOB;
                                        rCadLog.TEXTO_LOG = "Update : ERRO ao Atualizar Produto " + TAB_CADPRODUTOS_Struc[0].GetString() + ". Msg. Orig.: " + e.Message.ToString();
                                        rCadLog.TEMPO_DURACAO = "0";
                                        rCadLog.ID_PDA = null;
                                        rCadLog.TIPO = "E";
                                        rCadLog.Inserir();
                                    }
                                    #endregion
                                }
                                else
                                {
                                    // Marks the product with "I" before inserting it. As with the
                                    // update branch, the mark stays even if the INSERT fails.
                                    InsertControleFRQ(ID_JOB, CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[0].GetString()), FILTROJOB, "I");

                                    #region Insert Tabela cad_produtos
                                    try
                                    {
                                        using (Conexao conn = new Conexao())
                                        {
                                            // The insert fixes TIPO_INF_FISC to 1, INC_ICM to 'S'
                                            // and TIPO_ITEM to '00' in the SQL. All other columns
                                            // come from parameters, including the group and the
                                            // code copies set only here.
                                            Comando sql_main = new Comando(conn, "INSERT INTO CE_PRODUTOS(COD_EMP, COD_PROD, COD_PROD_INTEGRACAO, CODBARRAS, GRUPO, CLASSE, MARCA, FABRICANTE, MIX_FLAG, CEST, DESCRICAO, COD_STATUS_PRODUTO, PROCODBAR, PESO_BRUTO, QTD_EMBALAGEM, UNID, FLAG_VALOR_FIXO, PESO_LIQ, FLAG_REGRA_UTILIZACAO, NBM, COD_SUB_GRUPO, ORIG_MERC, TIPO, COD_PROD_STRING, FLAG_INTEGRA_PISCOFINS, TIPO_INF_FISC, INC_ICM, TIPO_ITEM, EX_NCM, NBM_INTEGRACAO, FATOR, FATORUN) VALUES(@PCOD_EMP, @PCOD_PROD, @PCOD_PROD_INTEGRACAO, @PCODBARRAS, @PGRUPO, @PCLASSE, @PMARCA, @PFABRICANTE, @PFLAG_MIX, @PCEST, @PDESCRICAO, @PCOD_STATUS_PRODUTO, @PPROCODBAR, @PPESO_BRUTO, @PQTD_EMBALAGEM, @PUNID, @PFLAG_VALOR_FIXO, @PPESO_LIQ, @PFLAG_REGRA_UTILIZACAO, @PNBM, @PCOD_SUB_GRUPO, @PORIG_MERC, @PTIPO, @PCOD_PROD_STRING, @PFLAG_INTEGRA_PISCOFINS, 1, 'S', '00', @PEX_NCM, @PNBM_INTEGRACAO, @PFATOR, @PFATORUN)");
                                            sql_main.AddParametro("@PCOD_EMP", pCOD_EMP);
                                            // The same SAP code in column 0 supplies four values:
                                            // the numeric COD_PROD, and the string
                                            // COD_PROD_INTEGRACAO, CODBARRAS and COD_PROD_STRING.
                                            sql_main.AddParametro("@PCOD_PROD", CSB.Validar.TrataCampoIntRFC(TAB_CADPRODUTOS_Struc[0].GetString()));
                                            sql_main.AddParametro("@PCOD_PROD_INTEGRACAO", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[0].GetString()), 30);
                                            sql_main.AddParametro("@PCODBARRAS", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[0].GetString()), 25);
                                            // Class, brand and manufacturer are resolved exactly
                                            // as in the update branch, including the fallback to 1
                                            // when the lookup gives zero or less.
                                            int icod_classe = int.Parse(ConsultaDB.RetornaCodUP("CE_CLASSES", "COD_CLASSES", "COD_CLASSES_INTEGRACAO", TAB_CADPRODUTOS_Struc[1].GetString()));
                                            if (icod_classe > 0)
                                                sql_main.AddParametro("@PCLASSE", icod_classe);
                                            else
                                                sql_main.AddParametro("@PCLASSE", 1);

                                            int icod_marca = int.Parse(ConsultaDB.RetornaCodUP("CE_MARCAS", "COD_MARCAS", "COD_MARCAS_INTEGRACAO", TAB_CADPRODUTOS_Struc[2].GetString()));
                                            if (icod_marca > 0)
                                                sql_main.AddParametro("@PMARCA", icod_marca);
                                            else
                                                sql_main.AddParametro("@PMARCA", 1);

                                            int icod_fabric = int.Parse(ConsultaDB.RetornaCodUP("CE_FABRICANTE", "COD_FABRIC", "COD_FABRIC_INTEGRACAO", TAB_CADPRODUTOS_Struc[2].GetString()));
                                            if (icod_fabric > 0)
                                                sql_main.AddParametro("@PFABRICANTE", icod_fabric);
                                            else
                                                sql_main.AddParametro("@PFABRICANTE", 1);

                                            sql_main.AddParametro("@PFLAG_MIX", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[3].GetString()), 1);
                                            sql_main.AddParametro("@PCEST", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[4].GetString()), 7);
                                            sql_main.AddParametro("@PDESCRICAO", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[5].GetString()), 100);
                                            sql_main.AddParametro("@PCOD_STATUS_PRODUTO", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[6].GetString()), 10);
                                            sql_main.AddParametro("@PPROCODBAR", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[7].GetString()), 25);
                                            sql_main.AddParametro("@PPESO_BRUTO", CSB.Validar.TrataCampoDoubleRFC(TAB_CADPRODUTOS_Struc[8].GetString()));
                                            sql_main.AddParametro("@PQTD_EMBALAGEM", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[9].GetString()), 20);
                                            sql_main.AddParametro("@PUNID", "UN", 5);
                                            sql_main.AddParametro("@PFLAG_VALOR_FIXO", CSB.Validar.TrataCampoIntRFC(TAB_CADPRODUTOS_Struc[11].GetString()));
                                            sql_main.AddParametro("@PPESO_LIQ", CSB.Validar.TrataCampoDoubleRFC(TAB_CADPRODUTOS_Struc[12].GetString()));
                                            sql_main.AddParametro("@PFLAG_REGRA_UTILIZACAO", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[14].GetString()), 1);
                                            // Same NBM and EX_NCM derivation as the update branch;
                                            // both places must be changed together to keep
                                            // inserted and updated products consistent.
                                            if (CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[16].GetString()) != "")
                                                sql_main.AddParametro("@PNBM", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[16].GetString()).Replace(".", "").Substring(0, 8), 25);
                                            else
                                                sql_main.AddParametro("@PNBM", "", 25);
                                            sql_main.AddParametro("@PCOD_SUB_GRUPO", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[17].GetString()), 10);
                                            sql_main.AddParametro("@PORIG_MERC", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[18].GetString()), 1);
                                            sql_main.AddParametro("@PTIPO", "P", 1);
                                            // New products are always placed in group 1; the
                                            // update branch never changes the group afterwards.
                                            sql_main.AddParametro("@PGRUPO", 1);
                                            sql_main.AddParametro("@PCOD_PROD_STRING", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[0].GetString()), 30);
                                            sql_main.AddParametro("@PFLAG_INTEGRA_PISCOFINS", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[19].GetString()), 250);

                                            if (CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[16].GetString()).Replace(".", "").Length > 8)
                                                sql_main.AddParametro("@PEX_NCM", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[16].GetString()).Substring(CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[16].GetString()).Length - 2, 2), 3);
                                            else
                                                sql_main.AddParametro("@PEX_NCM", "", 3);

                                            sql_main.AddParametro("@PNBM_INTEGRACAO", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[16].GetString()), 25);


                                            sql_main.AddParametro("@PFATOR", CSB.Validar.TrataCampoDoubleRFC(TAB_CADPRODUTOS_Struc[9].GetString()));
                                            sql_main.AddParametro("@PFATORUN", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[10].GetString()), 5);

                                            // A failure here, for example a duplicate key, is
                                            // logged below and the row moves on to the link
                                            // checks.
                                            sql_main.ExecutaNonQuery();
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        JobLog rCadLog = new JobLog();
                                        rCadLog.ID_JOB = ID_JOB;
                                        rCadLog.TEXTO_LOG = "Insert : ERRO ao incluir Produtos " + TAB_CADPRODUTOS_Struc[0].GetString() + ". Msg. Orig.: " + e.Message.ToString();
                                        rCadLog.TEMPO_DURACAO = "0";
                                        rCadLog.ID_PDA = null;
                                        rCadLog.TIPO = "E";
                                        rCadLog.Inserir();
                                    }
                                    #endregion
                                }
                            }
                            catch (Exception e)
                            {
                                // Catches errors from the existence check and from
                                // InsertControleFRQ's caller path that the inner catches do not
                                // cover. This log sets ID_PDA to "0", while the inner logs use
                                // null or "".
                                JobLog rCadLog = new JobLog();
                                rCadLog.ID_JOB = ID_JOB;
                                rCadLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao processar registro Produto " + TAB_CADPRODUTOS_Struc[0].GetString() + ". Msg. Orig.: " + e.Message.ToString();
                                rCadLog.TEMPO_DURACAO = "0";
                                rCadLog.ID_PDA = "0";
                                rCadLog.TIPO = "E";
                                rCadLog.Inserir();
                            }

                            // Runs for every row whether the product write succeeded or not. It
                            // creates the product-branch link only when none exists. The existence
                            // checks themselves sit outside any per-row try, so an exception from
                            // one ends the whole loop through the outer catch.
                            if (BrireZa.Sistema.Produtos.GetExistsCEProdutosFilial(ID_JOB,pCOD_EMP,pCOD_DIV, CSB.Validar.TrataCampoIntRFC(TAB_CADPRODUTOS_Struc[0].GetString())) == false)
                            {
                                try
                                {
                                    using (Conexao conn = new Conexao())
                                    {
                                        // Minimum and maximum stock start at '0.0' and delivery
                                        // days at 1. The alteration and registration timestamps
                                        // use the server's GETDATE().
                                        Comando sql_main = new Comando(conn, "INSERT INTO CE_PRODUTOS_FILIAL(COD_EMP, COD_FIL, COD_PROD, EST_MIN, EST_MAX,DIAS_ENTREGA, USUARIO_ALT, DATA_HORA_ALT, DT_CADASTRO_INTEGRA) VALUES(@PCOD_EMP, @PCOD_FIL, @PCOD_PROD, '0.0', '0.0', 1, @PUSUARIO_ALT, GETDATE(), GETDATE())");
                                        sql_main.AddParametro("@PCOD_EMP", pCOD_EMP);
                                        sql_main.AddParametro("@PCOD_FIL", pCOD_DIV);
                                        sql_main.AddParametro("@PCOD_PROD", CSB.Validar.TrataCampoIntRFC(TAB_CADPRODUTOS_Struc[0].GetString()));
                                        sql_main.AddParametro("@PUSUARIO_ALT", "INTEGRACAO RFC", 40);
                                        sql_main.ExecutaNonQuery();
                                    }
                                }
                                catch (Exception e)
                                {
                                    JobLog rCadLog = new JobLog();
                                    rCadLog.ID_JOB = ID_JOB;
                                    rCadLog.ID_PDA = "";
                                    rCadLog.TEMPO_DURACAO = "0";
                                    rCadLog.TEXTO_LOG = "Erro: Inserir Registro vínculo Produto Filial, Produto: " + CSB.Validar.TrataCampoIntRFC(TAB_CADPRODUTOS_Struc[0].GetString()) + " - Filial: " + rFilialIntegrada.COD_DIV_INTEGRACAO + ". Msg. Orig.: " + e.Message;
                                    rCadLog.TIPO = "E";
                                    rCadLog.Inserir();
                                }
                            }

                            // The stock row is checked by the branch's integration code and the
                            // string product code, not by pCOD_DIV and the numeric code used in
                            // the other two checks.
                            if (BrireZa.Sistema.Produtos.GetProdUnidFatEst(ID_JOB,pCOD_EMP, rFilialIntegrada.COD_DIV_INTEGRACAO, CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[0].GetString())) == false)
                            {
                                try
                                {
                                    using (Conexao conn = new Conexao())
                                    {
                                        // New stock rows start at zero quantity in unit "UN" and
                                        // carry both the local and the integration codes for
                                        // branch and product.
                                        Comando sql_main = new Comando(conn, "INSERT INTO CE_ESTOQUEFILIAL(COD_EMP, COD_FIL, COD_PROD, UNID, ESTOQUE, COD_DIV_INTEGRACAO,COD_PROD_INTEGRACAO, DT_CADASTRO_INTEGRACAO)VALUES (@PCOD_EMP, @PCOD_FIL, @PCOD_PROD, @PUNID, 0, @PCOD_DIV_INTEGRACAO,@PCOD_PROD_INTEGRACAO, GETDATE())");
                                        sql_main.AddParametro("@PCOD_EMP", pCOD_EMP);
                                        // COD_FIL comes from the loaded branch record's COD_DIV,
                                        // while the other two link inserts use pCOD_DIV directly.
                                        sql_main.AddParametro("@PCOD_FIL", rFilialIntegrada.COD_DIV);
                                        sql_main.AddParametro("@PCOD_PROD", CSB.Validar.TrataCampoIntRFC(TAB_CADPRODUTOS_Struc[0].GetString()));
                                        sql_main.AddParametro("@PUNID", "UN", 5);
                                        sql_main.AddParametro("@PCOD_DIV_INTEGRACAO", rFilialIntegrada.COD_DIV_INTEGRACAO, 10);
                                        sql_main.AddParametro("@PCOD_PROD_INTEGRACAO", CSB.Validar.TrataCampoStringRFC(TAB_CADPRODUTOS_Struc[0].GetString()), 30);
                                        sql_main.ExecutaNonQuery();
                                    }
                                }
                                catch (Exception e)
                                {
                                    JobLog rCadLog = new JobLog();
                                    rCadLog.ID_JOB = ID_JOB;
                                    rCadLog.ID_PDA = "";
                                    rCadLog.TEMPO_DURACAO = "0";
                                    rCadLog.TEXTO_LOG = "Erro: Inserir Registro vínculo Produto Estoque Filial, Produto: " + CSB.Validar.TrataCampoIntRFC(TAB_CADPRODUTOS_Struc[0].GetString()) + " - Filial: " + rFilialIntegrada.COD_DIV_INTEGRACAO + ". Msg. Orig.: " + e.Message;
                                    rCadLog.TIPO = "E";
                                    rCadLog.Inserir();
                                }
                            }

                            // Fiscal stock is checked and created separately from
                            // CE_ESTOQUEFILIAL, so a product can end up with one of the two rows
                            // and not the other if one insert fails.
                            if (BrireZa.Sistema.Produtos.GetExistsCEEstoqueFilialFiscal(ID_JOB,pCOD_EMP,pCOD_DIV, CSB.Validar.TrataCampoIntRFC(TAB_CADPRODUTOS_Struc[0].GetString())) == false)
                            {
                                try
                                {
                                    using (Conexao conn = new Conexao())
                                    {
                                        // Fiscal stock rows also start at zero in unit "UN", with
                                        // only the registration date added.
                                        Comando sql_main = new Comando(conn, "INSERT INTO CE_ESTOQUE_FILIAL_FISCAL(COD_EMP, COD_FIL, COD_PROD, UNID, ESTOQUE, DT_CADASTRO_INTEGRACAO) VALUES(@PCOD_EMP, @PCOD_FIL, @PCOD_PROD, @PUNID, 0, GETDATE())");
                                        sql_main.AddParametro("@PCOD_EMP", pCOD_EMP);
                                        sql_main.AddParametro("@PCOD_FIL", pCOD_DIV);
                                        sql_main.AddParametro("@PCOD_PROD", CSB.Validar.TrataCampoIntRFC(TAB_CADPRODUTOS_Struc[0].GetString()));
                                        sql_main.AddParametro("@PUNID", "UN", 5);
                                        sql_main.ExecutaNonQuery();
                                    }
                                }
                                catch (Exception e)
                                {
                                    JobLog rCadLog = new JobLog();
                                    rCadLog.ID_JOB = ID_JOB;
                                    rCadLog.ID_PDA = "";
                                    rCadLog.TEMPO_DURACAO = "0";
                                    rCadLog.TEXTO_LOG = "Erro: Inserir Registro vínculo  Produto Estoque Filial Fiscal, Produto: " + CSB.Validar.TrataCampoIntRFC(TAB_CADPRODUTOS_Struc[0].GetString()) + " - Filial: " + rFilialIntegrada.COD_DIV_INTEGRACAO + ". Msg. Orig.: " + e.Message;
                                    rCadLog.TIPO = "E";
                                    rCadLog.Inserir();
                                }
                            }
                        }

                        // Executed parameters are logged and auto-clean runs only after a
                        // non-empty table has been processed, whatever the per-row outcomes were.
                        infoParamsJob.GeraLogParamsExecutados(ID_JOB, ID_DATASETEXT);
                        // Runs after the loop, so any cleanup configured for the job cannot affect
                        // rows still being written.
                        infoParamsJob.ProcessaAutoClean(ID_JOB, ID_DATASETEXT);

                        #endregion
                    }
                    /* Caso Não Retorne Registro */
                    else
                    {
                        #region Log Sem Retorno

                        // An empty result is logged with TIPO "A" instead of "E", and no product,
                        // link or export-mark rows are written.
                        JobLog rLog = new JobLog();
                        rLog.ID_JOB = ID_JOB;
                        rLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                        rLog.TEMPO_DURACAO = "0";
                        rLog.ID_PDA = "0";
                        rLog.TIPO = "A";
                        rLog.Inserir();

                        // The empty case still logs the parameters used but does not run
                        // auto-clean.
                        infoParamsJob.GeraLogParamsExecutados(ID_JOB, ID_DATASETEXT);

                        #endregion
                    }

                    // Reached whenever the RFC call succeeds, even with an empty table. It moves
                    // DATA_ACAO to today's date after this run's products were marked with the
                    // same date.
                    SetDtAcaoJobsExportacao(ID_JOB, pCOD_EMP, pCOD_DIV, FILTROJOB);
                }
                else
                {
                    // Logged when branch validation returns true. The RFC is never called, so the
                    // export date is left unchanged.
                    JobLog rLogErroValidaFilial = new JobLog();
                    rLogErroValidaFilial.ID_JOB = ID_JOB;
                    rLogErroValidaFilial.ID_PDA = "";
                    rLogErroValidaFilial.TEMPO_DURACAO = "0";
                    rLogErroValidaFilial.TEXTO_LOG = "Erro: A Filial da Job " + rFilialIntegrada.COD_DIV_INTEGRACAO + " - " + rFilialIntegrada.RAZAO_SOCIAL + " retornou erro de validação. Msg. Orig.: " + RetornoStatusFatal;
                    rLogErroValidaFilial.TIPO = "E";
                    rLogErroValidaFilial.Inserir();
                }
            }
            catch (Exception e)
            {
                // Catches anything not handled inside the loop, such as destination lookup, RFC
                // invoke, existence-check or SetDtAcaoJobsExportacao connection errors. It logs
                // them with the command name, so the job itself never throws to its caller.
                JobLog rLog = new JobLog();
                rLog.ID_JOB = ID_JOB;
                rLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable produtos sapnco () : " + e.Message.ToString();
                rLog.TEMPO_DURACAO = "0";
                rLog.ID_PDA = "0";
                rLog.TIPO = "E";
                rLog.Inserir();
            }
        }

        /// <summary>
        /// Appends one marker row per call; there is no check for an existing row. A product
        /// processed twice in the same run, or the same day, gets two rows. Failures are only
        /// logged, so the product write still goes ahead.
        /// </summary>
        private static void InsertControleFRQ(int ID_JOB, string COD_PROD_INTEGRACAO, string DATA, string FLAG_ACAO)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    // DATA_ACAO receives the 10-character yyyy-MM-dd text and FLAG_ACAO the
                    // one-letter action, "U" or "I" from Read_TablePRODUTOS.
                    Comando strSQL = new Comando(conn, "INSERT INTO CE_EXPORT_PROD_FRQ(COD_PROD_INTEGRACAO, DATA_ACAO, FLAG_ACAO) VALUES (@PCOD_PROD_INTEGRACAO, @PDATA_ACAO, @PFLAG_ACAO)");
                    strSQL.AddParametro("@PCOD_PROD_INTEGRACAO", COD_PROD_INTEGRACAO, 30);
                    strSQL.AddParametro("@PDATA_ACAO", DATA, 10);
                    strSQL.AddParametro("@PFLAG_ACAO", FLAG_ACAO, 1);
                    strSQL.ExecutaNonQuery();
                }
            }
            catch(Exception e)
            {
                JobLog rLogErroControleFRQ = new JobLog();
                rLogErroControleFRQ.ID_JOB = ID_JOB;
                rLogErroControleFRQ.ID_PDA = "";
                rLogErroControleFRQ.TEMPO_DURACAO = "0";
                rLogErroControleFRQ.TEXTO_LOG = "Erro: Não foi possível marcar o Produto " + COD_PROD_INTEGRACAO + " exportável para FRQ, com data " + DATA + " e Flag " + FLAG_ACAO + ". Msg. Orig.: " + e.Message;
                rLogErroControleFRQ.TIPO = "E";
                rLogErroControleFRQ.Inserir();
            }
        }

        /// <summary>
        /// Removes every export marker whose date is not DATA. Only the markers for that single day
        /// survive, and errors are logged instead of thrown.
        /// </summary>
        private static void DeleteControleFRQ(int ID_JOB, string DATA)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    // CONVERT style 121 gives yyyy-mm-dd hh:mi:ss.mmm, so the first 10 characters
                    // are compared against DATA in the same yyyy-MM-dd form used by FILTROJOB.
                    Comando strSQL = new Comando(conn, "DELETE FROM CE_EXPORT_PROD_FRQ WHERE CONVERT(VARCHAR(10), DATA_ACAO, 121) <> @PDATA");
                    strSQL.AddParametro("@PDATA", DATA, 10);
                    strSQL.ExecutaNonQuery();
                }
            }
            catch (Exception e)
            {
                JobLog rLogErroControleFRQ = new JobLog();
                rLogErroControleFRQ.ID_JOB = ID_JOB;
                rLogErroControleFRQ.ID_PDA = "";
                rLogErroControleFRQ.TEMPO_DURACAO = "0";
                rLogErroControleFRQ.TEXTO_LOG = "Erro: Não foi possível retirar marcação de produtos exportáveis FRQ, com a data " + DATA + ", informe o suporte para ajuste. Msg. Orig.: " + e.Message;
                rLogErroControleFRQ.TIPO = "E";
                rLogErroControleFRQ.Inserir();
            }
        }

        /// <summary>
        /// Stores the run date as the DATA_ACAO parameter of the product export command. Unlike the
        /// other writers here, creating the connection happens outside the try, so a failure there
        /// propagates to the caller's catch.
        /// </summary>
        private static void SetDtAcaoJobsExportacao(int ID_JOB, int pCOD_EMP, int pCOD_DIV, string DATA_ACAO)
        {
            using (Conexao conn = new Conexao())
            {
                try
                {
                    // The transaction wraps a single UPDATE, so the rollback in the catch only
                    // undoes that one statement.
                    conn.BeginTransacao();
                    // Updates every DATA_ACAO row for PRC_AFVC_FRQ_EXP_PRODUTOS_UP, with no filter
                    // on company or branch; pCOD_EMP and pCOD_DIV are not used in the statement.
                    Comando cSQL = new Comando(conn, "UPDATE AFVC_DATASETEXT_PARAM_ADIC_VLRS SET PARAM_VALUE = @PPARAM_VALUE WHERE COMANDOEXECUCAO = 'PRC_AFVC_FRQ_EXP_PRODUTOS_UP' AND PARAM_NAME = 'DATA_ACAO' ");
                    cSQL.AddParametro("@PPARAM_VALUE", DATA_ACAO, 10);
                    cSQL.ExecutaNonQuery();

                    // Commit must come after ExecutaNonQuery; if either throws, the catch rolls
                    // back and logs instead.
                    conn.CommitTransacao();
                }
                catch (Exception e)
                {
                    /* Roolback Transacao */
                    conn.RollbackTransacao();

                    // The log asks for the parameter to be set by hand. Until that is done,
                    // DATA_ACAO keeps its previous value while the products carry today's marks.
                    JobLog rCadLog = new JobLog();
                    rCadLog.ID_JOB = ID_JOB;
                    rCadLog.ID_PDA = "";
                    rCadLog.TEMPO_DURACAO = "0";
                    rCadLog.TEXTO_LOG = "Erro: Não foi possível atualizar parâmetro DATA_ACAO, para exportação de produtos para as franquias! Executar operação manualmente. Msg. Orig.: " + e.Message;
                    rCadLog.TIPO = "E";
                    rCadLog.Inserir();
                }
            }
        }
    }
}
