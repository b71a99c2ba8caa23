/*
 * Loads sellable items from SAP Business One into the local CE_PRODUTOS table for one company.
 * CargaProdutos opens a DI API connection and runs one query over the item master. For each row it
 * maps the SAP unit and item group to local codes with ConsultaDB.RetornaCodUP, then updates or
 * inserts through Produtos. Errors go to JobLog under ID_JOB and are not thrown: a failed record
 * is logged and skipped, while a connection or query error ends the run with one entry.
 */
using System;
using CAD_MSSQL;
using BrireZa.Servico;
using SAPbobsCOM;
using BrireZa.Sistema;

namespace Integrador_SAPB1.G3
{
    public class DIAPI_Produtos
    {
        public static void CargaProdutos(int ID_JOB, int COD_EMP, string ID_CLIENTE)
        {
            string vID_PRODUTO = "0";
            string UnidMedida = "";
            string ClasseMat = "";
            // TipoOperacao lives outside the loop and is set just before the Produtos call, so the
            // per-record error log can say whether the update or the insert failed; an exception
            // raised earlier in a record leaves the previous record's text in it.
            string TipoOperacao = "";
            try
            {
                using (ConexaoB1 Operacao = new ConexaoB1())
                {
                    // The load runs only when Con is 0; any other value skips it with no log
                    // entry, and the using block disposes the connection afterwards.
                    if (Operacao.Con == 0)
                    {
                        SAPbobsCOM.Recordset oRecordSetProd = Operacao.Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);

                        string vSQLQuery;

                        vSQLQuery = "SELECT IT.ItemCode COD_PROD,IT.ItemName DESCRICAO,CAST(UNI.UomEntry AS VARCHAR) UNID,CAST(IT.ItmsGrpCod AS VARCHAR) CLASSE,CAST(((OnHand-IsCommited)+OnOrder) AS VARCHAR) ESTOQ_INICIAL,IT.CodeBars PROCODBAR,REPLACE(NBM.NcmCode,'.','') NBM,CONVERT(VARCHAR(10),IT.CreateDate,121) CreateDate,CONVERT(VARCHAR(10),IT.UpdateDate,121) UpdateDate,CASE WHEN IT.VALIDFOR='Y' THEN 'S' ELSE 'N' END ATIVO FROM OITM IT WITH(NOLOCK)  INNER JOIN OUGP GPM WITH(NOLOCK) ON(IT.UgpEntry=GPM.UgpEntry) INNER JOIN UGP1 GPU WITH(NOLOCK) ON(GPM.UgpEntry=GPU.UgpEntry) INNER JOIN OUOM UNI WITH(NOLOCK) ON(GPU.UomEntry=UNI.UomEntry AND GPU.LineNum=1) LEFT JOIN ONCM NBM WITH(NOLOCK) ON(IT.NCMCode=NBM.AbsEntry) WHERE SELLITEM='Y' AND PHANTOM = 'N'";

                        oRecordSetProd.DoQuery(vSQLQuery);

                        // Executa Laco apenas se houver registros de retorno
                        if (oRecordSetProd.RecordCount > 0)
                        {
                            // MoveNext sits outside the inner try, so a failed record still moves
                            // the cursor on; without that the loop would repeat the same row
                            // forever.
                            while (!oRecordSetProd.EoF) // Inicio: Laco que Percorre cada registro de Retorno da Consulta
                            {
                                try
                                {
                                    // A result of "0" means the SAP ItemCode has no local product
                                    // yet, which selects the insert branch below.
                                    vID_PRODUTO = ConsultaDB.RetornaCodUP(COD_EMP.ToString(), "CE_PRODUTOS", "COD_PROD", "CODPROD_B1", oRecordSetProd.Fields.Item("COD_PROD").Value);

                                    UnidMedida = ConsultaDB.RetornaCodUP(COD_EMP.ToString(), "CE_UNIDADES", "COD_UNID", "CODUNID_B1", oRecordSetProd.Fields.Item("UNID").Value);
                                    // Units that come back as "0" or "-1" fall back to "UN", so
                                    // every product is sent with a unit code.
                                    if (UnidMedida == "0" || UnidMedida == "-1")
                                    {
                                        UnidMedida = "UN";
                                    }

                                    ClasseMat = ConsultaDB.RetornaCodUP(COD_EMP.ToString(), "CE_CLASSES", "COD_CLASSES", "CODCLASSE_B1", oRecordSetProd.Fields.Item("CLASSE").Value);

                                    // A class of "0" falls back to 1; ClasseMat must hold an
                                    // integer string, because int.Parse below throws otherwise and
                                    // the record ends up in the error log.
                                    if (ClasseMat == "0")
                                    {
                                        ClasseMat = "1";
                                    }

                                    if (vID_PRODUTO != "0")
                                    {
                                        TipoOperacao = "ao Atualizar";
                                        // The ItemCode is passed with the CODPROD_B1 column name
                                        // so the local row stays linked to the SAP item for the
                                        // lookup on later runs.
                                        Produtos.UpdateProdutoIntegra(
                                                                      ID_JOB,           // ID Job
                                                                      COD_EMP,          // Cod Empresa
                                                                      int.Parse(vID_PRODUTO), // ID Produto
                                                                      "P", // Tipo de Integracao
                                                                      oRecordSetProd.Fields.Item("DESCRICAO").Value, // Descricao
                                                                      int.Parse(ClasseMat), // Tipo
                                                                      UnidMedida, // Unidade Medida
                                                                      oRecordSetProd.Fields.Item("PROCODBAR").Value, // Cod de Barras
                                                                      oRecordSetProd.Fields.Item("ESTOQ_INICIAL").Value, // Estoque Inicial
                                                                      oRecordSetProd.Fields.Item("NBM").Value, // NBM
                                                                      oRecordSetProd.Fields.Item("ATIVO").Value, // Ativo
                                                                      "CODPROD_B1",      // Campo de Código SAP
                                                                      oRecordSetProd.Fields.Item("COD_PROD").Value
                                                         );
                                    }
                                    else
                                    {
                                        TipoOperacao = "ao Inserir";
                                        // The new ID comes from ConsultaDB.MaxCodTabela over
                                        // CE_PRODUTOS.COD_PROD, and the same ItemCode/CODPROD_B1
                                        // pair is stored so the next run finds it and updates
                                        // instead.
                                        Produtos.InsertProdutoIntegra(
                                                                       ID_JOB,           // ID Job
                                                                       COD_EMP,          // Cod Empresa
                                                                       ConsultaDB.MaxCodTabela("CE_PRODUTOS", "COD_PROD"), // ID Produto
                                                                       "P", // Tipo de Integracao
                                                                       oRecordSetProd.Fields.Item("DESCRICAO").Value, // Descricao
                                                                       int.Parse(ClasseMat), // Tipo
                                                                       UnidMedida, // Unidade Medida
                                                                       oRecordSetProd.Fields.Item("PROCODBAR").Value, // Cod de Barras
                                                                       oRecordSetProd.Fields.Item("ESTOQ_INICIAL").Value, // Estoque Inicial
                                                                       oRecordSetProd.Fields.Item("NBM").Value, // NBM
                                                                       oRecordSetProd.Fields.Item("ATIVO").Value, // Ativo
                                                                       "CODPROD_B1",      // Campo de Código SAP
                                                                       oRecordSetProd.Fields.Item("COD_PROD").Value
                                                                   );

                                    }
                                }
                                catch (Exception e)
                                {
                                    // Per-record errors are logged as type E with the SAP code and
                                    // description, and the loop then carries on with the next row.
                                    JobLog Jlog1 = new JobLog();
                                    Jlog1.ID_JOB = ID_JOB;
                                    Jlog1.TEXTO_LOG = "Erro : Execução Carga de Produtos(CargaProdutos) SAP B1 " + TipoOperacao + " Produto " + oRecordSetProd.Fields.Item("COD_PROD").Value + " - " + oRecordSetProd.Fields.Item("DESCRICAO").Value + ". Msg.Orig.: " + e.Message.ToString();
                                    Jlog1.TEMPO_DURACAO = "0";
                                    Jlog1.ID_PDA = "0";
                                    Jlog1.TIPO = "E";
                                    Jlog1.Inserir();
                                }

                                oRecordSetProd.MoveNext();
                            } // Fim: Laco que Percorre cada registro de Retorno da Consulta
                        }
                        else
                        {
                            // An empty result is not treated as an error: one alert entry of type
                            // A is written.
                            JobLog Jlog1 = new JobLog();
                            Jlog1.ID_JOB = ID_JOB;
                            Jlog1.TEXTO_LOG = "Alerta : Execução Carga de Produtos(CargaProdutos) SAP B1 - sem Retorno de registros";
                            Jlog1.TEMPO_DURACAO = "0";
                            Jlog1.ID_PDA = "0";
                            Jlog1.TIPO = "A";
                            Jlog1.Inserir();
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                // Reached when the connection, the query or any step outside the per-record try
                // fails; the whole load stops after this single log entry.
                JobLog Jlog1 = new JobLog();
                Jlog1.ID_JOB = ID_JOB;
                Jlog1.TEXTO_LOG = "Erro : Execução Carga de Produtos(CargaProdutos) SAP B1. Msg.Orig.: " + e1.Message;
                Jlog1.TEMPO_DURACAO = "0";
                Jlog1.ID_PDA = "0";
                Jlog1.TIPO = "E";
                Jlog1.Inserir();
            }
        }
    }
}
