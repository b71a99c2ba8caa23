/*
 * Copies the unlocked SAP Business One item groups (OITB), read through a DI API recordset, into
 * the local CE_CLASSES table. Each group is matched to a local row by its B1 code in CODCLASSE_B1
 * and then updated or inserted. A failure on one group is logged and the loop moves on. An empty
 * result is logged as an alert ("A"), and any other failure as an error ("E").
 */
using System;
using SAPbobsCOM;
using CAD_MSSQL;
using BrireZa.Sistema;
using BrireZa.Servico;


namespace Integrador_SAPB1.G3
{
    public class DIAPI_ClassesProd
    {
        public static void CargaClassesProd(int ID_JOB, int COD_EMP, string ID_CLIENTE)
        {
            // Kept outside the loop so the per-row catch can say which operation failed.
            string CODIGO = "";
            String TIPO = "";
            try
            {
                using (ConexaoB1 objcon = new ConexaoB1())
                {
                    // Work runs only when Con is 0; any other value ends the method without a log
                    // entry.
                    if (objcon.Con == 0)
                    {
                        SAPbobsCOM.Recordset objrecord;
                        objrecord = objcon.Company.GetBusinessObject(BoObjectTypes.BoRecordset);
                        // The cast makes Fields.Item(0) a string, which is then used as the
                        // CODCLASSE_B1 lookup key.
                        objrecord.DoQuery("SELECT CAST(ItmsGrpCod AS VARCHAR) COD_CLASSES, ItmsGrpNam DESCRICAO FROM OITB WHERE Locked = 'N' ");
                        if (objrecord.RecordCount > 0)
                        {
                            while (!objrecord.EoF)
                            {
                                try
                                {
                                    CODIGO = ConsultaDB.RetornaCodUP(COD_EMP.ToString(), "CE_CLASSES", "COD_CLASSES", "CODCLASSE_B1", objrecord.Fields.Item(0).Value);
                                    // RetornaCodUP returns "0" when no local class carries this B1
                                    // code.
                                    if (CODIGO != "0")
                                    {
                                        TIPO = "ao Atualizar";
                                        Classes.UpdateClassesIntegra(ID_JOB, COD_EMP, int.Parse(CODIGO), objrecord.Fields.Item(1).Value, "CODCLASSE_B1", objrecord.Fields.Item(0).Value);
                                    }
                                    else
                                    {
                                        TIPO = "ao Inserir";
                                        // The new COD_CLASSES comes from MaxCodTabela on the same
                                        // table.
                                        Classes.InsertClassesIntegra(ID_JOB, COD_EMP, ConsultaDB.MaxCodTabela("CE_CLASSES", "COD_CLASSES"), objrecord.Fields.Item(1).Value, "S", "S", "CODCLASSE_B1", objrecord.Fields.Item(0).Value);
                                    }
                                }
                                catch (Exception err)
                                {
                                    // Registrar LOG
                                    var log = new JobLog { ID_JOB = ID_JOB, TEXTO_LOG = "Erro : Execução Carga de Classes de Produtos(CargaClassesProd) SAP B1 " + TIPO + " Classe " + objrecord.Fields.Item(0).Value + " - " + objrecord.Fields.Item(1).Value + ". Msg. Orig.: : " + err.Message.ToString(), TEMPO_DURACAO = "0", ID_PDA = "0", TIPO = "E" };
                                    log.Inserir();
                                }
                                // Called outside the inner try, so a failing row still advances
                                // and the loop cannot stall on it.
                                objrecord.MoveNext();
                            }
                        }
                        else
                        {
                            var log = new JobLog { ID_JOB = ID_JOB, TEXTO_LOG = "Alerta : Execução Carga de Classes de Produtos(CargaClassesProd) SAP B1 - sem Retorno de registros", TEMPO_DURACAO = "0", ID_PDA = "0", TIPO = "A" };
                            log.Inserir(); // Registrar LOG
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Registrar LOG
                var log = new JobLog { ID_JOB = ID_JOB, TEXTO_LOG = "Erro : Execução Carga Classes dos Produtos(CargaClassesProd) SAP B1. Msg. Orig.: " + err.Message.ToString(), TEMPO_DURACAO = "0", ID_PDA = "0", TIPO = "E" };
                log.Inserir();
            }
        }
    }
}
