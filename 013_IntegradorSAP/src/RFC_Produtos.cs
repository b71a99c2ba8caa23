/*
 * Loads product master rows from an SAP RFC table into the local database for one job. Each row is
 * a pipe-delimited string in column 0, and field [0] is the product code. GetProduto on that code
 * decides whether the row goes to UpdateProdutos or InsertProdutos. Class and brand codes in
 * fields [1] and [2] are translated through RetornaCodUP lookups on CE_CLASSES and CE_MARCAS.
 * Failing rows are logged with type E and skipped, and an empty table logs an alert of type A. Any
 * error outside the per-row blocks stops the run and is logged by the outer catch.
 */
using System;
using SAP.Middleware.Connector;


namespace Integrador_SAP
{
    public class RFC_Produtos
    {
        //Método READ TABLE
        public static void Read_TablePRODUTOS(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
        {
            // This catch takes everything not caught per row: the destination lookup, function
            // creation, Invoke and GetTable. It also takes the read, split and existence check of
            // each row, so a failure in one of those ends all rows after it.
            try
            {
                //Destino
                RfcDestination SAPMID = RfcDestinationManager.GetDestination(ID_JOB.ToString());

                //Repositorio
                RfcRepository SAPRFCREP = SAPMID.Repository;

                #region Read_EnqueueCONTROLE_SEQUENCE

                //Funcao RFC
                IRfcFunction SAPRFC_READ_TABLECONTROLESEQUENCE = SAPRFCREP.CreateFunction(COMANDOEXECUCAO.Trim());               

                //Executa Funcao RFC
                SAPRFC_READ_TABLECONTROLESEQUENCE.Invoke(SAPMID);

                //Tabela de retorno
                IRfcTable SAPRFC_TABLERETURNCONTROLESEQUENCE = SAPRFC_READ_TABLECONTROLESEQUENCE.GetTable(PARAMETROADICIONAL);

                //Executa a gravacao dos registros da tabela retornada pela Funcao RFC
                if (SAPRFC_TABLERETURNCONTROLESEQUENCE.RowCount > 0)
                {
                    // Unlike the status and stock loads, this method runs no delete or reset
                    // before the loop, so products absent from the RFC result are not touched
                    // here.
                    using (CAD_MSSQL.Conexao CONN_SQL = new CAD_MSSQL.Conexao())
                    {
                        // Rows are handled in table order and each is written on its own, so one
                        // row's failure does not stop the write of the next.
                        foreach (IRfcStructure RFCLINE in SAPRFC_TABLERETURNCONTROLESEQUENCE)
                        {
                            // Only column 0 is read, because the whole record arrives as one
                            // pipe-delimited string.
                            string RFCREGISTRO = RFCLINE.GetValue(0).ToString();

                            // Split keeps empty fields, so "10||M" gives [0]="10", [1]="" and
                            // [2]="M". The highest index read is 30, so a full record has at least
                            // 31 fields, and neither call reads [4] or [15]. The next line checks
                            // [0] through GetProduto outside any per-row try, and a result above
                            // zero selects the update.
                            string[] RFCCAMPO = RFCREGISTRO.Split('|');

                            //Verificar se Produto existe no APK
                            if (BrireZa.Sistema.Produtos.GetProduto(ID_JOB, 1, CSB.Validar.TrataCampoIntRFC(RFCCAMPO[0].ToString())) > 0)
                            {
                                //Atualiza DADOS ~ em Prod.
                                try
                                {
                                    // The update takes [0] as int, the constant "P", [5], the
                                    // class and brand codes, the constant 0, then [6] to [14],
                                    // [16] to [30], and last [3], so argument order differs from
                                    // field order. If RetornaCodUP returns text that is not an
                                    // integer, Int32.Parse throws and the row is logged instead of
                                    // written. A short row also throws here on its first missing
                                    // field and is caught below.
                                    BrireZa.Sistema.Produtos.UpdateProdutos(ID_JOB, 1, 
                                    CSB.Validar.TrataCampoIntRFC(RFCCAMPO[0].ToString()), 
                                    "P",
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[5].ToString()),
                                    Int32.Parse(CAD_MSSQL.ConsultaDB.RetornaCodUP("CE_CLASSES","COD_CLASSES","COD_CLASSES_INTEGRACAO",RFCCAMPO[1].ToString())),
                                    Int32.Parse(CAD_MSSQL.ConsultaDB.RetornaCodUP("CE_MARCAS","COD_MARCAS","COD_MARCAS_INTEGRACAO",RFCCAMPO[2].ToString())),
                                    0,
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[6].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[7].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[8].ToString()), 
                                    CSB.Validar.TrataCampoDoubleRFC(RFCCAMPO[9].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[10].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[11].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[12].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[13].ToString()),
                                    CSB.Validar.TrataCampoDoubleRFC(RFCCAMPO[14].ToString()),
                                    CSB.Validar.TrataCampoDoubleRFC(RFCCAMPO[16].ToString()),
                                    CSB.Validar.TrataCampoDoubleRFC(RFCCAMPO[17].ToString()),
                                    CSB.Validar.TrataCampoDoubleRFC(RFCCAMPO[18].ToString()),
                                    CSB.Validar.TrataCampoDoubleRFC(RFCCAMPO[19].ToString()),
                                    CSB.Validar.TrataCampoIntRFC(RFCCAMPO[20].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[21].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[22].ToString()),
                                    CSB.Validar.TrataCampoDoubleRFC(RFCCAMPO[23].ToString()),
                                    CSB.Validar.TrataCampoDoubleRFC(RFCCAMPO[24].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[25].ToString()),
                                    CSB.Validar.TrataCampoIntRFC(RFCCAMPO[26].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[27].ToString()),
                                    CSB.Validar.TrataCampoDataRFC(RFCCAMPO[28].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[29].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[30].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[3].ToString()));
                                }
                                catch (Exception e)
                                {
                                    // Logs the raw product code [0], the RFC name and the
                                    // exception text under type E. The loop then goes on with the
                                    // next row.
                                    BrireZa.Servico.JobLog LogSSV = new BrireZa.Servico.JobLog();
                                    LogSSV.ID_JOB = ID_JOB;
                                    LogSSV.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao Atualizar Produto " + RFCCAMPO[0].ToString() + " : " + e.Message.ToString();
                                    LogSSV.TEMPO_DURACAO = "0";
                                    LogSSV.ID_PDA = "0";
                                    LogSSV.TIPO = "E";
                                    LogSSV.Inserir();
                                }
                            }
                            else
                            {
                                //Inclui DADOS ~ em Prod.
                                try
                                {
                                    // Takes the same arguments in the same order as the update,
                                    // plus [0] as text right after [0] as int. A field change must
                                    // be made in both lists, or a product will be stored
                                    // differently on insert and on update.
                                    BrireZa.Sistema.Produtos.InsertProdutos(ID_JOB, 1,
                                    CSB.Validar.TrataCampoIntRFC(RFCCAMPO[0].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[0].ToString()),
                                    "P",
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[5].ToString()),
                                    Int32.Parse(CAD_MSSQL.ConsultaDB.RetornaCodUP("CE_CLASSES", "COD_CLASSES", "COD_CLASSES_INTEGRACAO", RFCCAMPO[1].ToString())),
                                    Int32.Parse(CAD_MSSQL.ConsultaDB.RetornaCodUP("CE_MARCAS", "COD_MARCAS", "COD_MARCAS_INTEGRACAO", RFCCAMPO[2].ToString())),                                  
                                    0,
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[6].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[7].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[8].ToString()),
                                    CSB.Validar.TrataCampoDoubleRFC(RFCCAMPO[9].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[10].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[11].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[12].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[13].ToString()),
                                    CSB.Validar.TrataCampoDoubleRFC(RFCCAMPO[14].ToString()),
                                    CSB.Validar.TrataCampoDoubleRFC(RFCCAMPO[16].ToString()),
                                    CSB.Validar.TrataCampoDoubleRFC(RFCCAMPO[17].ToString()),
                                    CSB.Validar.TrataCampoDoubleRFC(RFCCAMPO[18].ToString()),
                                    CSB.Validar.TrataCampoDoubleRFC(RFCCAMPO[19].ToString()),
                                    CSB.Validar.TrataCampoIntRFC(RFCCAMPO[20].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[21].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[22].ToString()),
                                    CSB.Validar.TrataCampoDoubleRFC(RFCCAMPO[23].ToString()),
                                    CSB.Validar.TrataCampoDoubleRFC(RFCCAMPO[24].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[25].ToString()),
                                    CSB.Validar.TrataCampoIntRFC(RFCCAMPO[26].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[27].ToString()),
                                    CSB.Validar.TrataCampoDataRFC(RFCCAMPO[28].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[29].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[30].ToString()),
                                    CSB.Validar.TrataCampoStringRFC(RFCCAMPO[3].ToString()));
                                }
                                catch (Exception e)
                                {
                                    // Same entry as the update error, with "incluir" instead of
                                    // "Atualizar", so the failing path shows in the log.
                                    BrireZa.Servico.JobLog LogSSV = new BrireZa.Servico.JobLog();
                                    LogSSV.ID_JOB = ID_JOB;
                                    LogSSV.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Produto " + RFCCAMPO[0].ToString() + " : " + e.Message.ToString();
                                    LogSSV.TEMPO_DURACAO = "0";
                                    LogSSV.ID_PDA = "0";
                                    LogSSV.TIPO = "E";
                                    LogSSV.Inserir();
                                }
                            }
                        }
                    }
                }
                else
                {
                    //Log de Inconsistencia
                    BrireZa.Servico.JobLog LogSSV = new BrireZa.Servico.JobLog();
                    // Logged as type A. No product is inserted or updated on this path.
                    LogSSV.ID_JOB = ID_JOB;
                    LogSSV.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    LogSSV.TEMPO_DURACAO = "0";
                    LogSSV.ID_PDA = "0";
                    LogSSV.TIPO = "A";
                    LogSSV.Inserir();
                }
                #endregion Read_EnqueueCONTROLE_SEQUENCE
            }
            catch (Exception e)
            {
                //Log de Inconsistencia
                BrireZa.Servico.JobLog LogSSV = new BrireZa.Servico.JobLog();
                // A failure caught here in the middle of the loop means rows before it went
                // through their update or insert and rows after it were never reached.
                LogSSV.ID_JOB = ID_JOB;
                LogSSV.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable produtos sapnco () : " + e.Message.ToString();
                LogSSV.TEMPO_DURACAO = "0";
                LogSSV.ID_PDA = "0";
                LogSSV.TIPO = "E";
                LogSSV.Inserir();
            }
        }
    }
}
