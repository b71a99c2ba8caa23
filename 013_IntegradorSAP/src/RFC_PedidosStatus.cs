/*
 * Refreshes local order statuses and item cuts from an SAP RFC call. A stored procedure first
 * purges old status rows, and a second one supplies order numbers that are sent in IT_PEDIDOS
 * before the call. After the call, ET_STATUS_PED rows are copied into an in-memory master table,
 * where each row gets a computed status code from 1 to 5, and each row is then passed to
 * PedidoStatus. ET_STATUS_ITENS rows go through a child table in the same way. Items with a
 * positive cut also update sales-limit control, with the cut converted to packages. Errors at each
 * stage are logged, and most stages let the run continue.
 */
using System;
using System.Data;
using CAD_MSSQL;
using BrireZa;
using BrireZa.Sistema;
using BrireZa.Servico;
using CSB;

using SAP.Middleware.Connector;

namespace Integrador_SAP
{
    public class RFC_PedidosStatus
    {

       /// <summary>
       /// Each DataSet gets one table. The Popula methods fill columns by position, so the order of
       /// columns added here must match the indexes used there.
       /// </summary>
       private static void CriaDataSets(DataSet Mestre, DataSet Filho)
       {
           #region Mestre - Table

           DataColumn col;
           DataTable table = new DataTable();
           #region Definição das colunas da tabela [Mestre].[ET_STATUS_PED]
           // Column order in the master table is NRAFV, VBELN, REMESSA, ZNRMAPA, DOCNUM,
           // STATUS_ITENS, then SITUACAO. Positions 0 to 6 in PopulaDatasetMestre and in
           // WriteRead_TablePedStatus rely on it.
           col = new DataColumn("NRAFV");
           col.DataType = typeof(System.String);
           table.Columns.Add(col);

           col = new DataColumn("VBELN");
           col.DataType = typeof(System.String);
           table.Columns.Add(col);

           col = new DataColumn("REMESSA");
           col.DataType = typeof(System.String);
           table.Columns.Add(col);

           col = new DataColumn("ZNRMAPA");
           col.DataType = typeof(System.String);
           table.Columns.Add(col);

           col = new DataColumn("DOCNUM");
           col.DataType = typeof(System.String);
           table.Columns.Add(col);

           col = new DataColumn("STATUS_ITENS");
           col.DataType = typeof(System.String);
           table.Columns.Add(col);

           col = new DataColumn("SITUACAO");
           col.DataType = typeof(System.String);
           table.Columns.Add(col);

           #endregion

           Mestre.Tables.Add(table);

           #endregion

           #region Filho - Table

           table = new DataTable();

           #region Definição das colunas da tabela [Filho].[ET_STATUS_ITENS]
           // The child table columns are read back by name (NRAFV, MATNR, CORTE) in
           // WriteRead_TablePedStatus, but they are written by position in PopulaDatasetFilho.
           col = new DataColumn("NRAFV");
           col.DataType = typeof(System.String);
           table.Columns.Add(col);

           col = new DataColumn("MATNR");
           col.DataType = typeof(System.String);
           table.Columns.Add(col);

           col = new DataColumn("CORTE");
           col.DataType = typeof(System.Single);
           table.Columns.Add(col);
                       

           #endregion

           Filho.Tables.Add(table);

           #endregion
       }

       /// <summary>
       /// Copies each SAP status row into Tables[0] of the given DataSet and computes SITUACAO at
       /// index 6. A row that throws is logged and skipped, and the rows before it stay in the
       /// table.
       /// </summary>
       private static void PopulaDatasetMestre(int ID_JOB, string COMANDOEXECUCAO, IRfcTable tabelaMestreRFC, DataSet datasetEntrada)
       {
           DataRow rowMestre;
            foreach (IRfcStructure structure in tabelaMestreRFC)
            {
                try
                {
                    rowMestre = datasetEntrada.Tables[0].NewRow();                    
                    #region Definição dos campos da dataset [Mestre].[ET_STATUS_PED]
                    rowMestre[0] = CSB.Validar.TrataCampoStringRFC(structure.GetValue("NRAFV").ToString());
                    rowMestre[1] = CSB.Validar.TrataCampoStringRFC(structure.GetValue("VBELN").ToString());
                    rowMestre[2] = CSB.Validar.TrataCampoStringRFC(structure.GetValue("REMESSA").ToString());
                    rowMestre[3] = CSB.Validar.TrataCampoStringRFC(structure.GetValue("ZNRMAPA").ToString());
                    rowMestre[4] = CSB.Validar.TrataCampoStringRFC(structure.GetValue("DOCNUM").ToString());
                    // A DOCNUM of ten zeros stands for no document, and the stored value is
                    // cleared.
                    if (rowMestre[4].ToString() == "0000000000")
                    {
                        rowMestre[4] = null;
                    }
                    
                    rowMestre[5] = CSB.Validar.TrataCampoStringRFC(structure.GetValue("STATUS_ITENS").ToString());
                    
                    // Calcular Status
                    // 1 Pedido Aberto
                    // 2 Pedido Picking
                    // 3 Pedido Expedido
                    // 4 Pedido Faturado
                    // 5 Pedido Cancelado (Ou Alocação cancelada)
                    if (CSB.Validar.TrataCampoStringRFC(structure.GetValue("DOCNUM").ToString()) != "0000000000"
                        && CSB.Validar.TrataCampoStringRFC(structure.GetValue("STATUS_ITENS").ToString()) != "X")
                    {
                        // The checks run in order: cancelled, invoiced, shipped, picking, open.
                        // Cancelled means DOCNUM is not ten zeros while STATUS_ITENS is not "X".
                        // Every later status needs STATUS_ITENS to be "X".
                        rowMestre[6] = "5"; // Cancelada
                    }
                    else
                    {
                            
                        // For example, with DOCNUM read as ten zeros, ZNRMAPA empty, REMESSA
                        // filled and STATUS_ITENS "X", the first two tests fail and the REMESSA
                        // test sets "3". With VBELN also empty, the row falls through to "1".
                        if (CSB.Validar.TrataCampoStringRFC(structure.GetValue("ZNRMAPA").ToString()) != null
                            && CSB.Validar.TrataCampoStringRFC(structure.GetValue("ZNRMAPA").ToString()) != ""
                            && CSB.Validar.TrataCampoStringRFC(structure.GetValue("STATUS_ITENS").ToString()) == "X")
                        { 
                            rowMestre[6] = "4"; // Faturado                         
                        }
                        else
                        {
                            if (CSB.Validar.TrataCampoStringRFC(structure.GetValue("REMESSA").ToString()) != null
                            && CSB.Validar.TrataCampoStringRFC(structure.GetValue("REMESSA").ToString()) != ""
                            && CSB.Validar.TrataCampoStringRFC(structure.GetValue("STATUS_ITENS").ToString()) == "X")
                            {                                
                                rowMestre[6] = "3"; // Expedido                                
                            }
                            else
                            {    
                                if (CSB.Validar.TrataCampoStringRFC(structure.GetValue("VBELN").ToString()) != null
                                    && CSB.Validar.TrataCampoStringRFC(structure.GetValue("VBELN").ToString()) != ""
                                    && CSB.Validar.TrataCampoStringRFC(structure.GetValue("STATUS_ITENS").ToString()) == "X")
                                {                                    
                                    rowMestre[6] = "2"; // Picking
                                }
                                else
                                {
                                    rowMestre[6] = "1"; // Aberto aprovado
                                }                               
                            }                           
                        }                        
                    }
                    datasetEntrada.Tables[0].Rows.Add(rowMestre);
                    // Accepting after each add makes every good row permanent, so a later failed
                    // row cannot roll back earlier ones.
                    datasetEntrada.AcceptChanges();
                    #endregion
                }
                catch (Exception exc)
                {

                    JobLog LOG = new JobLog();
                    LOG.ID_JOB = ID_JOB;

                    LOG.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Status Pedido : " + exc.Message.ToString();
                    LOG.TEMPO_DURACAO = "0";
                    LOG.ID_PDA = "0";
                    LOG.TIPO = "E";
                    LOG.Inserir();
                }
            }
       }

       /// <summary>
       /// Fills the child DataSet from ET_STATUS_ITENS, one row per item, and handles failures the
       /// same way as the master rows.
       /// </summary>
       private static void PopulaDatasetFilho(int ID_JOB, string COMANDOEXECUCAO, IRfcTable tabelaFilhoRFC, DataSet datasetEntrada)
       {
           DataRow rowFilho;
            foreach (IRfcStructure structure in tabelaFilhoRFC)
            {                
               try
               {                                
                    rowFilho = datasetEntrada.Tables[0].NewRow();                    
               
                    #region Definição dos campos da dataset -> [Filho].[ET_STATUS_ITENS]
                    rowFilho[0] = CSB.Validar.TrataCampoStringRFC(structure.GetValue("NRAFV").ToString());
                    rowFilho[1] = CSB.Validar.TrataCampoStringRFC(structure.GetValue("MATNR").ToString());
                    rowFilho[2] = CSB.Validar.TrataCampoDoubleRFC(structure.GetValue("CORTE").ToString());

                    datasetEntrada.Tables[0].Rows.Add(rowFilho);
                    datasetEntrada.AcceptChanges();
                    #endregion
                }
                catch (Exception exc)
                {
                    // Only changes since the last AcceptChanges are undone, so this affects at
                    // most the current row, and earlier accepted items stay.
                    datasetEntrada.RejectChanges();

                    JobLog LOG = new JobLog();
                    LOG.ID_JOB = ID_JOB;

                    LOG.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir Status Pedido : " + exc.Message.ToString();
                    LOG.TEMPO_DURACAO = "0";
                    LOG.ID_PDA = "0";
                    LOG.TIPO = "E";
                    LOG.Inserir();
                }
            }
        }

       /// <summary>
       /// Runs the whole status sync for one job. The steps are purge, build the input, invoke,
       /// then apply master rows and child rows. Items are read only when ET_STATUS_PED has rows.
       /// </summary>
       public static void WriteRead_TablePedStatus(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, SAPConnect SAPCON)
       {            
            Double corte = 0;
            try
            {
                RfcDestination rfcDestination;
                RfcRepository rfcRepository;
                IRfcFunction rfcFunction;

                try
                {
                    // A failure in this purge is logged and does not stop the RFC call that
                    // follows.
                    using (Conexao conn = new Conexao())
                    {
                        Comando cmd = new Comando(conn, "PRC_AFVC_DEL_STATUSPED_VENC");
                        cmd.ExecutaStoredProc();
                    }
                }
                catch (Exception exc)
                {
                    JobLog LOG = new JobLog();
                    LOG.ID_JOB = ID_JOB;

                    LOG.TEXTO_LOG = "Delete : " + COMANDOEXECUCAO + " ERRO - Delete Pedidos Faturados a mais de 10 dias: " + exc.Message.ToString() + ". Execução da RFC continuará normalmente!";
                    LOG.TEMPO_DURACAO = "0";
                    LOG.ID_PDA = "0";
                    LOG.TIPO = "E";
                    LOG.Inserir();
                }

                // The destination is looked up by the job id string, and the function is created
                // before the input table is filled, because IT_PEDIDOS belongs to this function
                // instance.
                rfcDestination = RfcDestinationManager.GetDestination(ID_JOB.ToString());

                rfcRepository = rfcDestination.Repository;

                rfcFunction = rfcRepository.CreateFunction(COMANDOEXECUCAO.Trim());

                try
                {
                    using (Conexao conn = new Conexao())
                    {
                        Comando cmd = new Comando(conn, "PRC_AFVC_GETPED_STATUS_FATURADOS");

                        IDataReader dr = (System.Data.IDataReader)cmd.ExecutaStoredProc(ReturnType.ObjetoDataTable);

                        IRfcTable tableInput1 = rfcFunction.GetTable("IT_PEDIDOS");

                        while (dr.Read())
                        {
                            // Append adds a line and makes it the current line, so SetValue writes
                            // NRAFV into the new line. The order number is taken from the reader's
                            // first column.
                            tableInput1.Append();
                            tableInput1.SetValue("NRAFV", (string)Converter.DataReaderToVar(dr, 0, System.Data.DbType.String));
                        }
                    }
                }
                catch (Exception exc)
                {
                    JobLog LOG = new JobLog();
                    LOG.ID_JOB = ID_JOB;

                    // If reading the order numbers fails, any lines already appended stay in
                    // IT_PEDIDOS and the call still runs with them.
                    LOG.TEXTO_LOG = "Get : " + COMANDOEXECUCAO + " ERRO - Busca Pedidos Faturados(delta): " + exc.Message.ToString() + ". Execução da RFC continuará normalmente!";
                    LOG.TEMPO_DURACAO = "0";
                    LOG.ID_PDA = "0";
                    LOG.TIPO = "E";
                    LOG.Inserir();
                }
                // The exporting tables ET_STATUS_PED and ET_STATUS_ITENS are only filled after
                // this call.
                rfcFunction.Invoke(rfcDestination);

                IRfcTable tabel = rfcFunction.GetTable("ET_STATUS_PED");

                if (tabel.RowCount > 0)
                {
                    DataSet datasetMestre = new DataSet();
                    DataSet datasetFilho = new DataSet();

                    // Both DataSets must get their tables before PopulaDatasetMestre or
                    // PopulaDatasetFilho use Tables[0].
                    CriaDataSets(datasetMestre, datasetFilho);
                    PopulaDatasetMestre(ID_JOB, COMANDOEXECUCAO, tabel, datasetMestre);

                    foreach (System.Data.DataRow row in datasetMestre.Tables[0].Rows)
                    {
                        // Every value goes out as a string in column order, with SITUACAO last and
                        // the constant 1 before the fields.
                        PedidoStatus.TrataDadosStatusPedido(ID_JOB, 1
                            , row[0].ToString()
                            , row[1].ToString()
                            , row[2].ToString()
                            , row[3].ToString()
                            , row[4].ToString()
                            , row[5].ToString()
                            , row[6].ToString());
                    }
                        
                    IRfcTable tabeFilho = rfcFunction.GetTable("ET_STATUS_ITENS");

                    if (tabeFilho.RowCount > 0)
                    {
                        PopulaDatasetFilho(ID_JOB, COMANDOEXECUCAO, tabeFilho, datasetFilho);
                            
                        foreach (System.Data.DataRow row in datasetFilho.Tables[0].Rows)
                        {

                            // MATNR and CORTE are parsed here. A value that fails int.Parse or
                            // double.Parse throws to the outer catch and ends the item loop.
                            PedidoStatus.TrataDadosStatusPedidoItem(ID_JOB, 1
                                , row["NRAFV"].ToString()
                                , int.Parse(row["MATNR"].ToString())
                                , double.Parse(row["CORTE"].ToString()));


                            // Only positive cuts touch sales-limit control, and corte is reset so
                            // each item starts from zero.
                            if (double.Parse(row["CORTE"].ToString()) > 0)
                            {
                                corte = 0;
                                try
                                {
                                    BrireZa.Sistema.Limite_Vda_Controle controle = new BrireZa.Sistema.Limite_Vda_Controle();
                                    // The cut is divided by QTD_EMBALAGEM from CE_PRODUTOS for
                                    // company 1 and product MATNR. For example, a CORTE of 24 with
                                    // QTD_EMBALAGEM 12 gives 2 for AtualizarCortes.
                                    corte = double.Parse(row["CORTE"].ToString()) / double.Parse(ConsultaDB.ConsValorCampoTabela("COD_EMP,COD_PROD", ("1," + int.Parse(row["MATNR"].ToString())), "CE_PRODUTOS", "QTD_EMBALAGEM", "1"));
                                    controle.AtualizarCortes(1, row["NRAFV"].ToString(), int.Parse(row["MATNR"].ToString()), corte);
                                }
                                catch (Exception exc)
                                {
                                    //INSERE LOG DE ERRO NA TABELA DE SERVICE_LOG
                                    JobLog LOG = new JobLog();
                                    LOG.ID_JOB = ID_JOB;
                                    LOG.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - Erro AtualizarCortes() " + exc.Message.ToString();

                                    LOG.TEMPO_DURACAO = "0";
                                    LOG.ID_PDA = "0";
                                    // A failed cut update is logged only as an alert, and the loop
                                    // goes on to the next item.
                                    LOG.TIPO = "A";
                                    LOG.Inserir();
                                }
                            }                              
                        }//foreach itens
                    }
                    else
                    {
                        // An empty item table is logged as an alert after the master rows have
                        // already been applied.
                        JobLog LOG = new JobLog();
                        LOG.ID_JOB = ID_JOB;

                        LOG.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros filhos (tabela vazia)";
                        LOG.TEMPO_DURACAO = "0";
                        LOG.ID_PDA = "0";
                        LOG.TIPO = "A";
                        LOG.Inserir();
                    }
                }
                else
                {
                    // When ET_STATUS_PED is empty, ET_STATUS_ITENS is not read at all.
                    JobLog LOG = new JobLog();
                    LOG.ID_JOB = ID_JOB;

                    LOG.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)";
                    LOG.TEMPO_DURACAO = "0";
                    LOG.ID_PDA = "0";
                    LOG.TIPO = "A";
                    LOG.Inserir();

                }

            }
            catch (Exception exc)
            {

                    //INSERE LOG DE ERRO NA TABELA DE SERVICE_LOG
                    JobLog LOG = new JobLog();
                    // Any failure not caught by the inner handlers lands here and ends the run:
                    // destination lookup, function creation, the call, or a parse failure in the
                    // item loop.
                    LOG.ID_JOB = ID_JOB;

                    LOG.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable StatusPedido sapnco : " + exc.Message.ToString();
                    LOG.TEMPO_DURACAO = "0";
                    LOG.ID_PDA = "0";
                    LOG.TIPO = "E";
                    LOG.Inserir();                
            }
                
        }
    }
}
