/*
 * Pulls product master data for one company and branch from an SAP system over RFC and copies it,
 * row by row, into the local SQL Server tables for products and for the per-branch product, stock
 * and fiscal-stock links. The single static method first validates the branch. It then builds and
 * invokes the remote function with the branch codes plus job-configured parameters, and walks the
 * returned table, updating an existing product or inserting a new one and adding whichever branch
 * link rows do not yet exist. After the rows it runs the tax-rule procedure twice, logs the
 * executed parameters and runs the auto-clean step. Failures are written to the job log instead of
 * being thrown, at three levels: per statement, per row lookup, and for the whole run.
 */
using System;
using System.Text;

using SAP.Middleware.Connector;
using CSB;

namespace Integrador_SAP.PDV
{
    /// <summary>
    /// Holds only the static entry point below and keeps no state between calls; every statement
    /// opens its own connection.
    /// </summary>
    public class RFC_Produtos_PDV
    {
        /// <summary>
        /// Entry point for one job run. ID_JOB names the RFC destination and tags every log entry.
        /// COMANDOEXECUCAO is the remote function name, PARAMETROADICIONAL is the name of the
        /// returned table to read, and pCOD_EMP and pCOD_DIV pick the company and branch. It
        /// returns nothing, so the outcome shows only in the database and the job log.
        /// </summary>
        public static void Read_TablePRODUTOS(int ID_JOB, int ID_DATASETEXT, string COMANDOEXECUCAO, string PARAMETROADICIONAL, int pCOD_EMP, int pCOD_DIV)
        {
            // Catches what is not handled further in: a missing destination, a bad function or
            // table name, the remote call itself, and exceptions from the per-row link checks,
            // which sit outside the row-level try. Any of these ends the run, skips the remaining
            // rows and writes one error entry.
            try
            {
                // The branch is loaded before validation because its integration code, sales
                // organization and name are needed both for the RFC parameters and for the error
                // text when validation fails.
                BrireZa.Sistema.Filiais filial = new BrireZa.Sistema.Filiais(pCOD_EMP, pCOD_DIV);
                String erro = "";

                // The rejection reason comes back in erro and is used only in the log entry below.
                // When the check fails, no RFC call is made and nothing is written to the product
                // tables.
                if (BrireZa.Sistema.Filiais.ValidaFilialPDVSAP(ID_JOB, pCOD_EMP, pCOD_DIV, out erro))
                {
                    // The destination is looked up by the job id turned into text, so a
                    // destination must be configured under exactly that name for each job.
                    RfcDestination rfcDestination = RfcDestinationManager.GetDestination(ID_JOB.ToString());
                    RfcRepository repo = rfcDestination.Repository;
                    // Trim removes stray spaces around the configured function name before the
                    // repository looks it up.
                    IRfcFunction rfcFunction = repo.CreateFunction(COMANDOEXECUCAO.Trim());

                    // The two fixed import parameters are the branch integration code and sales
                    // organization from the Filiais record, not the numeric pCOD_DIV.
                    rfcFunction.SetValue("P_WERKS", filial.COD_DIV_INTEGRACAO);
                    rfcFunction.SetValue("P_ORGVENDAS", filial.COD_ORG_VENDAS);
                    // The same parameter object is used again after the rows for logging and
                    // auto-clean, so it must live through the whole run.
                    BrireZa.Servico.PrcCargaParametros.PrcCargaParams paramsExecucao = new BrireZa.Servico.PrcCargaParametros.PrcCargaParams(ID_JOB, ID_DATASETEXT, COMANDOEXECUCAO);

                    // Job-configured parameters are written into the function after the two fixed
                    // ones and before Invoke, because only values set before Invoke reach the
                    // remote call.
                    paramsExecucao.AdicionaParamsRFC(ID_JOB, rfcFunction);

                    // Invoke returns once the remote call has completed, and only then can its
                    // tables be read.
                    rfcFunction.Invoke(rfcDestination);
                    // The table name comes from the caller, so a name the function does not define
                    // fails here and is reported by the outer catch.
                    IRfcTable itemdata = rfcFunction.GetTable(PARAMETROADICIONAL);

                    // With zero rows nothing is written, the tax-rule and auto-clean steps are
                    // skipped, and only an alert entry is logged.
                    if (itemdata.RowCount > 0)
                    {
                        // i is scratch space for the lookup results below. It is overwritten
                        // before every test, so no value carries over from one lookup or row to
                        // the next.
                        int i = 0;

                        // Columns are read by position, not by name, so the field order of the
                        // remote table is part of the contract: 0 feeds the product code, 1 the
                        // class lookup, 2 the brand lookup, and so on as used below. A change in
                        // that order would write values into the wrong columns without any error.
                        foreach (IRfcStructure line in itemdata)
                        {
                            // An exception from the existence lookup, or from the code conversion
                            // inside it, lands in the catch at the end of this block. It skips
                            // only this row's product write, and the branch link checks after the
                            // block still run for the same product.
                            try
                            {
                                // A result above zero means the product code already exists for
                                // pCOD_EMP, so the row is updated. Otherwise it is inserted. The
                                // lookup and the statements both use
                                // pCOD_EMP.
                                if (BrireZa.Sistema.Produtos.GetProduto(ID_JOB, pCOD_EMP, Validar.TrataCampoIntRFC(line[(0)].GetString())) > 0)
                                {
                                    // An error while building or running the UPDATE is logged with
                                    // the product code, and the row then moves on to the link
                                    // checks.
                                    try
                                    {
                                        // The using disposes the connection even when the
                                        // statement throws.
                                        using (CAD_MSSQL.Conexao conexao = new CAD_MSSQL.Conexao())
                                        {
                                            // The UPDATE leaves the integration code, barcode,
                                            // group, string code and the insert-only constants
                                            // untouched, and it sets TIPO_INF_FISC to 1 on every
                                            // update.
                                            CAD_MSSQL.Comando comando = new CAD_MSSQL.Comando(conexao, "UPDATE CE_PRODUTOS "
                                                                                                        + "SET CLASSE = @PCLASSE, MARCA = @PMARCA, FABRICANTE = @PFABRICANTE, MIX_FLAG = @PFLAG_MIX, CEST = @PCEST, DESCRICAO = @PDESCRICAO, COD_STATUS_PRODUTO = @PCOD_STATUS_PRODUTO, PROCODBAR = @PPROCODBAR, PESO_BRUTO = @PPESO_BRUTO, QTD_EMBALAGEM = @PQTD_EMBALAGEM, UNID = @PUNID, FLAG_VALOR_FIXO = @PFLAG_VALOR_FIXO, PESO_LIQ = @PPESO_LIQ, FLAG_REGRA_UTILIZACAO = @PFLAG_REGRA_UTILIZACAO, NBM = @PNBM, COD_SUB_GRUPO = @PCOD_SUB_GRUPO, ORIG_MERC = @PORIG_MERC, TIPO = @PTIPO, FLAG_INTEGRA_PISCOFINS = @PFLAG_INTEGRA_PISCOFINS, TIPO_INF_FISC = 1, EX_NCM = @PEX_NCM, NBM_INTEGRACAO = @PNBM_INTEGRACAO, FATOR = @PFATOR, FATORUN = @PFATORUN "
                                                                                                     + "WHERE COD_EMP = @PCOD_EMP "
                                                                                                        + "AND COD_PROD = @PCOD_PROD");

                                            // The key uses the same integer conversion of column 0
                                            // as the existence lookup, so the product found there
                                            // is the one updated here.
                                            comando.AddParametro("@PCOD_EMP", pCOD_EMP);
                                            comando.AddParametro("@PCOD_PROD", Validar.TrataCampoIntRFC(line[(0)].GetString()));

                                            // The SAP class code is translated to the local class
                                            // key through its integration column. The lookup's
                                            // text result is parsed as an integer, so a
                                            // non-numeric result throws and the whole update for
                                            // this row is logged as an error.
                                            i = int.Parse(CAD_MSSQL.ConsultaDB.RetornaCodUP("CE_CLASSES", "COD_CLASSES", "COD_CLASSES_INTEGRACAO",
                                                                                                    line[(1)].GetString()));

                                            // A result of zero or less falls back to key 1. For
                                            // example, a result of "0" stores 1, while "37" stores
                                            // 37.
                                            if (i > 0)
                                                comando.AddParametro("@PCLASSE", i);
                                            else
                                                comando.AddParametro("@PCLASSE", 1);

                                            // Same translation and fallback to 1 for the brand,
                                            // taken from column 2.
                                            i = int.Parse(CAD_MSSQL.ConsultaDB.RetornaCodUP("CE_MARCAS", "COD_MARCAS", "COD_MARCAS_INTEGRACAO", line[(2)].GetString()));
                                            if (i > 0)
                                                comando.AddParametro("@PMARCA", i);
                                            else
                                                comando.AddParametro("@PMARCA", 1);

                                            // Same translation and fallback to 1 for the
                                            // manufacturer reference.
                                            i = int.Parse(CAD_MSSQL.ConsultaDB.RetornaCodUP("CE_FABRICANTE", "COD_FABRIC", "COD_FABRIC_INTEGRACAO", line[(2)].GetString()));
                                            if (i > 0)
                                                comando.AddParametro("@PFABRICANTE", i);
                                            else
                                                comando.AddParametro("@PFABRICANTE", 1);

                                            // String columns pass through TrataCampoStringRFC, and
                                            // numeric ones through the Int or Double variants,
                                            // before binding. The number given with each string
                                            // parameter is the same in the INSERT branch.
                                            comando.AddParametro("@PFLAG_MIX", Validar.TrataCampoStringRFC(line[(3)].GetString()), 1);
                                            comando.AddParametro("@PCEST", Validar.TrataCampoStringRFC(line[(4)].GetString()), 7);
                                            comando.AddParametro("@PDESCRICAO", Validar.TrataCampoStringRFC(line[(5)].GetString()), 100);
                                            comando.AddParametro("@PCOD_STATUS_PRODUTO", Validar.TrataCampoStringRFC(line[(6)].GetString()), 10);
                                            comando.AddParametro("@PPROCODBAR", Validar.TrataCampoStringRFC(line[(7)].GetString()), 25);
                                            // Column 8 becomes the gross weight and column 12
                                            // below the net weight, both converted as doubles.
                                            comando.AddParametro("@PPESO_BRUTO", Validar.TrataCampoDoubleRFC(line[(8)].GetString()));
                                            comando.AddParametro("@PQTD_EMBALAGEM", Validar.TrataCampoStringRFC(line[(9)].GetString()), 20);
                                            // UNID is always the literal "UN", whatever the row
                                            // holds.
                                            comando.AddParametro("@PUNID", "UN", 5);
                                            // Column 11 is converted to an integer, while the
                                            // other flags here are bound as strings.
                                            comando.AddParametro("@PFLAG_VALOR_FIXO", Validar.TrataCampoIntRFC(line[(11)].GetString()));
                                            comando.AddParametro("@PPESO_LIQ", Validar.TrataCampoDoubleRFC(line[(12)].GetString()));
                                            comando.AddParametro("@PFLAG_REGRA_UTILIZACAO", Validar.TrataCampoStringRFC(line[(14)].GetString()), 1);
                                            // When column 16 is not empty, its dots are removed
                                            // and the first eight characters become NBM. The
                                            // cleaned value must have at least eight characters,
                                            // otherwise Substring throws and the row's update is
                                            // logged as failed. For example, "8471.30.12.01"
                                            // becomes "8471301201", and NBM gets "84713012".
                                            if (Validar.TrataCampoStringRFC(line[(16)].GetString()) != "")
                                                comando.AddParametro("@PNBM", Validar.TrataCampoStringRFC(line[(16)].GetString()).Replace(".", "").Substring(0, 8), 25);
                                            else
                                                comando.AddParametro("@PNBM", "", 25);
                                            comando.AddParametro("@PCOD_SUB_GRUPO", Validar.TrataCampoStringRFC(line[(17)].GetString()), 10);
                                            comando.AddParametro("@PORIG_MERC", Validar.TrataCampoStringRFC(line[(18)].GetString()), 1);
                                            // TIPO is always "P" for products loaded here.
                                            comando.AddParametro("@PTIPO", "P", 1);
                                            comando.AddParametro("@PFLAG_INTEGRA_PISCOFINS", Validar.TrataCampoStringRFC(line[(19)].GetString()), 250);
                                            // The length test uses the dot-free value, but the two
                                            // characters are taken from the end of the original
                                            // text. With "8471.30.12.01" the cleaned length is 10,
                                            // which is above 8, so EX_NCM gets "01". A value of
                                            // exactly eight digits gives an empty EX_NCM.
                                            if (Validar.TrataCampoStringRFC(line[(16)].GetString()).Replace(".", "").Length > 8)
                                                comando.AddParametro("@PEX_NCM", Validar.TrataCampoStringRFC(line[(16)].GetString()).Substring(Validar.TrataCampoStringRFC(line[(16)].GetString()).Length - 2, 2), 3);
                                            else
                                                comando.AddParametro("@PEX_NCM", "", 3);
                                            // NBM_INTEGRACAO keeps the column 16 text as returned,
                                            // dots included, next to the shortened NBM.
                                            comando.AddParametro("@PNBM_INTEGRACAO", Validar.TrataCampoStringRFC(line[(16)].GetString()), 25);
                                            // Column 9 is bound twice: as text for QTD_EMBALAGEM
                                            // and converted to a double for FATOR. Column 10
                                            // supplies FATORUN.
                                            comando.AddParametro("@PFATOR", Validar.TrataCampoDoubleRFC(line[(9)].GetString()));
                                            comando.AddParametro("@PFATORUN", Validar.TrataCampoStringRFC(line[(10)].GetString()), 5);

                                            // The return value of the statement is not used, so an
                                            // update that matches no row goes unnoticed.
                                            comando.ExecutaNonQuery();
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // The entry is tagged "E" and names the product by the raw
                                        // column 0 text, which ties the failure back to the SAP
                                        // row.
                                        BrireZa.Servico.JobLog jobLog = new BrireZa.Servico.JobLog();
                                        jobLog.ID_JOB = ID_JOB;
                                        jobLog.TEXTO_LOG = "Update : ERRO ao Atualizar Produto " + line[(0)].GetString() + ". Msg. Orig.: " + ex.Message.ToString();
                                        jobLog.TEMPO_DURACAO = "0";
                                        jobLog.ID_PDA = null;
                                        jobLog.TIPO = "E";
                                        jobLog.Inserir();
                                    }
                                }
                                else
                                {
                                    // Same error handling as the update branch, with its own log
                                    // text.
                                    try
                                    {
                                        using (CAD_MSSQL.Conexao conexao = new CAD_MSSQL.Conexao())
                                        {
                                            // Besides the mapped fields, the insert writes
                                            // TIPO_INF_FISC as 1, INC_ICM as 'S' and TIPO_ITEM as
                                            // '00' as literals in the SQL, and GRUPO as 1 through
                                            // a parameter.
                                            CAD_MSSQL.Comando comando = new CAD_MSSQL.Comando(conexao, "INSERT INTO CE_PRODUTOS(COD_EMP, COD_PROD, COD_PROD_INTEGRACAO, CODBARRAS, GRUPO, CLASSE, MARCA, FABRICANTE, MIX_FLAG, CEST, DESCRICAO, COD_STATUS_PRODUTO, PROCODBAR, PESO_BRUTO, QTD_EMBALAGEM, UNID, FLAG_VALOR_FIXO, PESO_LIQ, FLAG_REGRA_UTILIZACAO, NBM, COD_SUB_GRUPO, ORIG_MERC, TIPO, COD_PROD_STRING, FLAG_INTEGRA_PISCOFINS, TIPO_INF_FISC, INC_ICM, TIPO_ITEM, EX_NCM, NBM_INTEGRACAO, FATOR, FATORUN) "
                                                                                                    + "VALUES(@PCOD_EMP, @PCOD_PROD, @PCOD_PROD_INTEGRACAO, @PCODBARRAS, @PGRUPO, @PCLASSE, @PMARCA, @PFABRICANTE, @PFLAG_MIX, @PCEST, @PDESCRICAO, @PCOD_STATUS_PRODUTO, @PPROCODBAR, @PPESO_BRUTO, @PQTD_EMBALAGEM, @PUNID, @PFLAG_VALOR_FIXO, @PPESO_LIQ, @PFLAG_REGRA_UTILIZACAO, @PNBM, @PCOD_SUB_GRUPO, @PORIG_MERC, @PTIPO, @PCOD_PROD_STRING, @PFLAG_INTEGRA_PISCOFINS, 1, 'S', '00', @PEX_NCM, @PNBM_INTEGRACAO, @PFATOR, @PFATORUN)");

                                            comando.AddParametro("@PCOD_EMP", pCOD_EMP);
                                            comando.AddParametro("@PCOD_PROD", Validar.TrataCampoIntRFC(line[(0)].GetString()));
                                            // Column 0 is stored several times: as the integer key
                                            // above, as the integration code, as the barcode here
                                            // and as COD_PROD_STRING below.
                                            comando.AddParametro("@PCOD_PROD_INTEGRACAO", Validar.TrataCampoStringRFC(line[(0)].GetString()), 30);
                                            comando.AddParametro("@PCODBARRAS", Validar.TrataCampoStringRFC(line[(0)].GetString()), 25);

                                            // Class, brand and manufacturer use the same
                                            // translations and fallback to 1 as the update, so
                                            // both branches produce the same references for the
                                            // same row.
                                            i = int.Parse(CAD_MSSQL.ConsultaDB.RetornaCodUP("CE_CLASSES", "COD_CLASSES", "COD_CLASSES_INTEGRACAO",
                                                                                                    line[(1)].GetString()));
                                            if (i > 0)
                                                comando.AddParametro("@PCLASSE", i);
                                            else
                                                comando.AddParametro("@PCLASSE", 1);

                                            i = int.Parse(CAD_MSSQL.ConsultaDB.RetornaCodUP("CE_MARCAS", "COD_MARCAS", "COD_MARCAS_INTEGRACAO", line[(2)].GetString()));
                                            if (i > 0)
                                                comando.AddParametro("@PMARCA", i);
                                            else
                                                comando.AddParametro("@PMARCA", 1);

                                            i = int.Parse(CAD_MSSQL.ConsultaDB.RetornaCodUP("CE_FABRICANTE", "COD_FABRIC", "COD_FABRIC_INTEGRACAO", line[(2)].GetString()));
                                            if (i > 0)
                                                comando.AddParametro("@PFABRICANTE", i);
                                            else
                                                comando.AddParametro("@PFABRICANTE", 1);

                                            comando.AddParametro("@PFLAG_MIX", Validar.TrataCampoStringRFC(line[(3)].GetString()), 1);
                                            comando.AddParametro("@PCEST", Validar.TrataCampoStringRFC(line[(4)].GetString()), 7);
                                            comando.AddParametro("@PDESCRICAO", Validar.TrataCampoStringRFC(line[(5)].GetString()), 100);
                                            comando.AddParametro("@PCOD_STATUS_PRODUTO", Validar.TrataCampoStringRFC(line[(6)].GetString()), 10);
                                            comando.AddParametro("@PPROCODBAR", Validar.TrataCampoStringRFC(line[(7)].GetString()), 25);
                                            comando.AddParametro("@PPESO_BRUTO", Validar.TrataCampoDoubleRFC(line[(8)].GetString()));
                                            comando.AddParametro("@PQTD_EMBALAGEM", Validar.TrataCampoStringRFC(line[(9)].GetString()), 20);
                                            comando.AddParametro("@PUNID", "UN", 5);
                                            comando.AddParametro("@PFLAG_VALOR_FIXO", Validar.TrataCampoIntRFC(line[(11)].GetString()));
                                            comando.AddParametro("@PPESO_LIQ", Validar.TrataCampoDoubleRFC(line[(12)].GetString()));
                                            comando.AddParametro("@PFLAG_REGRA_UTILIZACAO", Validar.TrataCampoStringRFC(line[(14)].GetString()), 1);
                                            // Same NBM and EX_NCM rules as the update branch,
                                            // including the eight-character minimum.
                                            if (Validar.TrataCampoStringRFC(line[(16)].GetString()) != "")
                                                comando.AddParametro("@PNBM", Validar.TrataCampoStringRFC(line[(16)].GetString()).Replace(".", "").Substring(0, 8), 25);
                                            else
                                                comando.AddParametro("@PNBM", "", 25);
                                            comando.AddParametro("@PCOD_SUB_GRUPO", Validar.TrataCampoStringRFC(line[(17)].GetString()), 10);
                                            comando.AddParametro("@PORIG_MERC", Validar.TrataCampoStringRFC(line[(18)].GetString()), 1);
                                            comando.AddParametro("@PTIPO", "P", 1);
                                            // GRUPO is set only on insert, and updates never
                                            // change it.
                                            comando.AddParametro("@PGRUPO", 1);
                                            comando.AddParametro("@PCOD_PROD_STRING", Validar.TrataCampoStringRFC(line[(0)].GetString()), 30);
                                            comando.AddParametro("@PFLAG_INTEGRA_PISCOFINS", Validar.TrataCampoStringRFC(line[(19)].GetString()), 250);
                                            if (Validar.TrataCampoStringRFC(line[(16)].GetString()).Replace(".", "").Length > 8)
                                                comando.AddParametro("@PEX_NCM", Validar.TrataCampoStringRFC(line[(16)].GetString()).Substring(Validar.TrataCampoStringRFC(line[(16)].GetString()).Length - 2, 2), 3);
                                            else
                                                comando.AddParametro("@PEX_NCM", "", 3);
                                            comando.AddParametro("@PNBM_INTEGRACAO", Validar.TrataCampoStringRFC(line[(16)].GetString()), 25);
                                            comando.AddParametro("@PFATOR", Validar.TrataCampoDoubleRFC(line[(9)].GetString()));
                                            comando.AddParametro("@PFATORUN", Validar.TrataCampoStringRFC(line[(10)].GetString()), 5);

                                            comando.ExecutaNonQuery();
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        BrireZa.Servico.JobLog jobLog = new BrireZa.Servico.JobLog();
                                        jobLog.ID_JOB = ID_JOB;
                                        jobLog.TEXTO_LOG = "Insert : ERRO ao incluir Produtos " + line[(0)].GetString() + ". Msg. Orig.: " + ex.Message.ToString();
                                        jobLog.TEMPO_DURACAO = "0";
                                        jobLog.ID_PDA = null;
                                        jobLog.TIPO = "E";
                                        jobLog.Inserir();
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Reached only when the existence lookup throws. Unlike the
                                // statement-level entries, this message includes the RFC function
                                // name.
                                BrireZa.Servico.JobLog jobLog = new BrireZa.Servico.JobLog();
                                jobLog.ID_JOB = ID_JOB;
                                jobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao processar registro Produto " + line[(0)].GetString() + ". Msg. Orig.: " + ex.Message.ToString();
                                jobLog.TEMPO_DURACAO = "0";
                                jobLog.ID_PDA = "0";
                                jobLog.TIPO = "E";
                                jobLog.Inserir();
                            }

                            // The three link checks below run for every row, whether or not the
                            // product write just succeeded. Their lookups are outside any try, so
                            // an exception in one of them ends the whole run through the outer
                            // catch.
                            if (!BrireZa.Sistema.Produtos.GetExistsCEProdutosFilial(ID_JOB, pCOD_EMP, pCOD_DIV, Validar.TrataCampoIntRFC(line[(0)].GetString())))
                            {
                                try
                                {
                                    using (CAD_MSSQL.Conexao conexao = new CAD_MSSQL.Conexao())
                                    {
                                        // A new branch link gets zero minimum and maximum stock,
                                        // one delivery day, a fixed user text and the server's
                                        // current time for both dates.
                                        CAD_MSSQL.Comando comando = new CAD_MSSQL.Comando(conexao, "INSERT INTO CE_PRODUTOS_FILIAL(COD_EMP, COD_FIL, COD_PROD, EST_MIN, EST_MAX,DIAS_ENTREGA, USUARIO_ALT, DATA_HORA_ALT, DT_CADASTRO_INTEGRA) VALUES(@PCOD_EMP, @PCOD_FIL, @PCOD_PROD, '0.0', '0.0', 1, @PUSUARIO_ALT, GETDATE(), GETDATE())");
                                        comando.AddParametro("@PCOD_EMP", pCOD_EMP);
                                        // This table keys the branch by the numeric pCOD_DIV
                                        // argument.
                                        comando.AddParametro("@PCOD_FIL", pCOD_DIV);
                                        comando.AddParametro("@PCOD_PROD", Validar.TrataCampoIntRFC(line[(0)].GetString()));
                                        comando.AddParametro("@PUSUARIO_ALT", "INTEGRACAO RFC", 40);
                                        comando.ExecutaNonQuery();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    BrireZa.Servico.JobLog jobLog = new BrireZa.Servico.JobLog();
                                    jobLog.ID_JOB = ID_JOB;
                                    jobLog.ID_PDA = "";
                                    jobLog.TEMPO_DURACAO = "0";
                                    jobLog.TEXTO_LOG = "Erro: Inserir Registro vínculo Produto Filial, Produto: " + Validar.TrataCampoIntRFC(line[(0)].GetString()) + " - Filial: " + filial.COD_DIV_INTEGRACAO + ". Msg. Orig.: " + ex.Message;
                                    jobLog.TIPO = "E";
                                    jobLog.Inserir();
                                }
                            }
                            // Unlike the other two checks, this one is keyed by the branch
                            // integration code and the product code as text, rather than by the
                            // numeric branch and the integer product code.
                            if (!BrireZa.Sistema.Produtos.GetProdUnidFatEst(ID_JOB, pCOD_EMP, filial.COD_DIV_INTEGRACAO, Validar.TrataCampoStringRFC(line[(0)].GetString())))
                            {
                                try
                                {
                                    using (CAD_MSSQL.Conexao conexao = new CAD_MSSQL.Conexao())
                                    {
                                        // The stock row starts at zero with unit "UN" and also
                                        // stores the branch and product integration codes.
                                        CAD_MSSQL.Comando comando = new CAD_MSSQL.Comando(conexao, "INSERT INTO CE_ESTOQUEFILIAL(COD_EMP, COD_FIL, COD_PROD, UNID, ESTOQUE, COD_DIV_INTEGRACAO,COD_PROD_INTEGRACAO, DT_CADASTRO_INTEGRACAO)" +
                                                                                                                                    "VALUES (@PCOD_EMP, @PCOD_FIL, @PCOD_PROD, @PUNID, 0, @PCOD_DIV_INTEGRACAO,@PCOD_PROD_INTEGRACAO, GETDATE())");
                                        comando.AddParametro("@PCOD_EMP", pCOD_EMP);
                                        // COD_FIL comes from the loaded branch record here, while
                                        // the other two link inserts use the pCOD_DIV argument.
                                        comando.AddParametro("@PCOD_FIL", filial.COD_DIV);
                                        comando.AddParametro("@PCOD_PROD", Validar.TrataCampoIntRFC(line[(0)].GetString()));
                                        comando.AddParametro("@PUNID", "UN", 5);
                                        comando.AddParametro("@PCOD_DIV_INTEGRACAO", filial.COD_DIV_INTEGRACAO, 10);
                                        comando.AddParametro("@PCOD_PROD_INTEGRACAO", Validar.TrataCampoStringRFC(line[(0)].GetString()), 30);
                                        comando.ExecutaNonQuery();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    BrireZa.Servico.JobLog jobLog = new BrireZa.Servico.JobLog();
                                    jobLog.ID_JOB = ID_JOB;
                                    jobLog.ID_PDA = "";
                                    jobLog.TEMPO_DURACAO = "0";
                                    jobLog.TEXTO_LOG = "Erro: Inserir Registro vínculo Produto Estoque Filial, Produto: " + Validar.TrataCampoIntRFC(line[(0)].GetString()) + " - Filial: " + filial.COD_DIV_INTEGRACAO + ". Msg. Orig.: " + ex.Message;
                                    jobLog.TIPO = "E";
                                    jobLog.Inserir();
                                }
                            }

                            if (!BrireZa.Sistema.Produtos.GetExistsCEEstoqueFilialFiscal(ID_JOB, pCOD_EMP, pCOD_DIV, Validar.TrataCampoIntRFC(line[(0)].GetString())))
                            {
                                try
                                {
                                    using (CAD_MSSQL.Conexao conexao = new CAD_MSSQL.Conexao())
                                    {
                                        // The fiscal stock row also starts at zero with unit "UN"
                                        // and is keyed by the numeric branch.
                                        CAD_MSSQL.Comando comando = new CAD_MSSQL.Comando(conexao, "INSERT INTO CE_ESTOQUE_FILIAL_FISCAL(COD_EMP, COD_FIL, COD_PROD, UNID, ESTOQUE, DT_CADASTRO_INTEGRACAO) " +
                                                                                                          "VALUES(@PCOD_EMP, @PCOD_FIL, @PCOD_PROD, @PUNID, 0, GETDATE())");
                                        comando.AddParametro("@PCOD_EMP", pCOD_EMP);
                                        comando.AddParametro("@PCOD_FIL", pCOD_DIV);
                                        comando.AddParametro("@PCOD_PROD", Validar.TrataCampoIntRFC(line[(0)].GetString()));
                                        comando.AddParametro("@PUNID", "UN", 5);
                                        comando.ExecutaNonQuery();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    BrireZa.Servico.JobLog jobLog = new BrireZa.Servico.JobLog();
                                    jobLog.ID_JOB = ID_JOB;
                                    jobLog.ID_PDA = "";
                                    jobLog.TEMPO_DURACAO = "0";
                                    jobLog.TEXTO_LOG = "Erro: Inserir Registro vínculo  Produto Estoque Filial Fiscal, Produto: " + Validar.TrataCampoIntRFC(line[(0)].GetString()) + " - Filial: " + filial.COD_DIV_INTEGRACAO + ". Msg. Orig.: " + ex.Message;
                                    jobLog.TIPO = "E";
                                    jobLog.Inserir();
                                }
                            }
                        }

                        // Runs once per call after all rows, with 0 and then 1 as the last
                        // argument, and only when the table had rows. Its exceptions go to the
                        // outer catch and skip the two steps after it.
                        BrireZa.Sistema.Impostos.ProcRegraImposto_PDVSAP(ID_JOB, pCOD_EMP, pCOD_DIV, 0);
                        BrireZa.Sistema.Impostos.ProcRegraImposto_PDVSAP(ID_JOB, pCOD_EMP, pCOD_DIV, 1);

                        // Logs the parameters used for this run, then applies auto-clean for the
                        // same job and dataset. Both steps rely on the parameter object built
                        // before the call.
                        paramsExecucao.GeraLogParamsExecutados(ID_JOB, ID_DATASETEXT);
                        paramsExecucao.ProcessaAutoClean(ID_JOB, ID_DATASETEXT);
                    }

                    else
                    {
                        // Type "A" marks an alert rather than an error, and the run ends without
                        // exception.
                        BrireZa.Servico.JobLog jobLog = new BrireZa.Servico.JobLog();
                        jobLog.ID_JOB = ID_JOB;
                        jobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                        jobLog.TEMPO_DURACAO = "0";
                        jobLog.ID_PDA = "0";
                        jobLog.TIPO = "A";
                        jobLog.Inserir();
                    }
                }
                else
                {
                    // The rejection entry combines the branch integration code and name from the
                    // Filiais record with the reason returned by validation.
                    BrireZa.Servico.JobLog jobLog = new BrireZa.Servico.JobLog();
                    jobLog.ID_JOB = ID_JOB;
                    jobLog.ID_PDA = "";
                    jobLog.TEMPO_DURACAO = "0";
                    jobLog.TEXTO_LOG = "Erro: A Filial da Job " + filial.COD_DIV_INTEGRACAO + " - " + filial.RAZAO_SOCIAL + " retornou erro de validação. Msg. Orig.: " + erro;
                    jobLog.TIPO = "E";
                    jobLog.Inserir();
                }
            }
            catch (Exception ex)
            {
                // Last-resort entry for any failure not caught further in. Rows already processed
                // are not undone here.
                BrireZa.Servico.JobLog jobLog = new BrireZa.Servico.JobLog();
                jobLog.ID_JOB = ID_JOB;
                jobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable produtos sapnco () : " + ex.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = "0";
                jobLog.TIPO = "E";
                jobLog.Inserir();
            }
        }
    }
}
