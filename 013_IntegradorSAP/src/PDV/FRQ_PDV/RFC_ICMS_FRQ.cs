using System;
using System.Linq;
using System.Text;
using SAP.Middleware.Connector;
using BrireZa.Servico;
using BrireZa.Sistema;
using System.Data;
using CAD_MSSQL;
using CSB;

namespace Integrador_SAP.PDV.FRQ_PDV
{
    /// <summary>
    /// Loads ICMS tax rules from SAP for one branch and hands each row to a stored procedure that
    /// stages it for the sales-force tax tables.
    /// </summary>
    public class RFC_ICMS_FRQ
    {
        /// <summary>
        /// Columns are read by position (0-9, 13, 17), so a change in the order of the SAP output
        /// structure shifts the data into the wrong parameters without raising an error.
        /// </summary>
        public static void Read_TableICMS(int ID_JOB, string COMANDOEXECUCAO, string PARAMETROADICIONAL, Int32 pCOD_EMP, Int32 pCOD_DIV)
        {
            try
            {

                // The branch is loaded before validation because its integration code and name are
                // also used in the rejection log message.
                Filiais myFilial = new Filiais(pCOD_EMP, pCOD_DIV);
                String msgRetorno = "";
                Boolean bRetorno = false;
                bool bValidaFiliaPDV = false;

                // msgRetorno is filled by the validation even when it fails, and the check below
                // depends on its text.
                bValidaFiliaPDV = Filiais.ValidaFilialPDVSAP(ID_JOB, pCOD_EMP, pCOD_DIV, out msgRetorno);

                // A branch code shared by more than one branch fails validation but is still
                // processed, because the "more than one branch" message is accepted as a pass.
                bRetorno = msgRetorno.Contains("Existem mais de uma filial");
                // If the validation fails for any other reason, nothing is fetched from SAP and
                // only an error log entry is written.
                if (bRetorno || bValidaFiliaPDV)
                {
                    //buscando as informações de acesso SAP - param: Desitination (job_id - unico)
                    RfcDestination rfcDest = RfcDestinationManager.GetDestination(ID_JOB.ToString());

                    //buscando repositorio
                    RfcRepository rfcRep = rfcDest.Repository;

                    //buscando a função (param: nome da Function)
                    IRfcFunction myfucntion = rfcRep.CreateFunction(COMANDOEXECUCAO.Trim());

                    //buscando a Table de Imput Param (Param: Table Name)
                    //é ela que você indica os valores a serem passados para a função
                    IRfcTable tablefunction = myfucntion.GetTable("S_CLIENTE_P");

                    //indicando linha a ser inserida na tabela de input (no caso só uma)
                    tablefunction.Append();

                    //Passando isonteme o valor que sera recebido na table
                    tablefunction.SetValue("KUNNR", myFilial.COD_DIV_INTEGRACAO);

                    //executando 
                    myfucntion.Invoke(rfcDest);

                    //buscando a Table de retorno da execução (param: parametro de retorno - Table Name)
                    //no caso a Tabela de retorno está no parametro 'PARAMETROADICIONAL'
                    IRfcTable table = myfucntion.GetTable(PARAMETROADICIONAL);

                    //se retornou registro insira-os no banco de dados
                    if (table.RowCount > 0)
                    {
                        // Unlike the price-list job, the stored-procedure calls below do use this
                        // connection.
                        using (Conexao MyConexao = new Conexao())
                        {
                            //executando 
                            foreach (IRfcStructure linha in table)
                            {
                                // The action flag is worked out before the stored procedure runs,
                                // and the same flag is passed to it. A value of "M" is also
                                // checked in the error handler.
                                String cFlagAcao = "";
                                try{
                                cFlagAcao = Impostos.GetFlagAcaoRegistroImposto(ID_JOB,pCOD_DIV, myFilial.UF, "NF_PROD_ICMS", Validar.TrataCampoStringRFC(linha[0].GetString()),
                                                                                                                  Validar.TrataCampoStringRFC(linha[1].GetString()),
                                                                                                                  Validar.TrataCampoStringRFC(linha[2].GetString()),
                                                                                                                  Validar.TrataCampoStringRFC(linha[3].GetString()),
                                                                                                                  Validar.TrataCampoStringRFC(linha[4].GetString()),
                                                                                                                  Validar.TrataCampoStringRFC(linha[5].GetString()),

                                                                                                                  Validar.TrataCampoDataRFC(linha[6].GetString()),
                                                                                                                  Validar.TrataCampoDataRFC(linha[7].GetString()),

                                                                                                                  Validar.TrataCampoStringRFC(linha[13].GetString()) );
                                // Each row has its own try, so one rejected tax rule is logged and
                                // the remaining rows still load.
                                    //chama a procedure que processa o Retorno para FRQ_IMPOSTO
                                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(MyConexao, "PRC_AFVC_PROCESSAREG_ICMS_PDVSAP");
                                    cmd.AddParametro("@PSEQ_IMPOSTO"    , Validar.TrataCampoStringRFC(linha[0].GetString()), 50);   
                                    cmd.AddParametro("@PCHAVE_1"        , Validar.TrataCampoStringRFC(linha[1].GetString()), 50);   
                                    cmd.AddParametro("@PCHAVE_2"        , Validar.TrataCampoStringRFC(linha[2].GetString()), 50);   
                                    cmd.AddParametro("@PCHAVE_3"        , Validar.TrataCampoStringRFC(linha[3].GetString()), 50);   
                                    // UF parameters are capped at 2 characters and dates at 10,
                                    // matching their formatted field widths.
                                    cmd.AddParametro("@PUF_ORIGEM"      , Validar.TrataCampoStringRFC(linha[4].GetString()), 2);    
                                    cmd.AddParametro("@PUF_DESTINO"     , Validar.TrataCampoStringRFC(linha[5].GetString()), 2);    
                                    cmd.AddParametro("@PDT_INI"         , Validar.TrataCampoDataRFC(linha[6].GetString()), 10);
                                    cmd.AddParametro("@PDT_FIM"         , Validar.TrataCampoDataRFC(linha[7].GetString()), 10);
                                    cmd.AddParametro("@PPERC_ICMS"      , Validar.TrataCampoDecimalRFC(linha[8].GetString()));
                                    cmd.AddParametro("@PPERC_BC_ICMS"   , Validar.TrataCampoDecimalRFC(linha[9].GetString()));
                                    // The CFOP is cut to its first 4 characters, so "5102AA" is
                                    // sent as "5102". The length test uses the treated value, but
                                    // the cut is applied to the raw one.
                                    if (Validar.TrataCampoStringRFC(linha[13].GetString()).Length > 4)
                                        cmd.AddParametro("@PCFOP_PDV", Validar.TrataCampoStringRFC(linha[13].GetString().Substring(0, 4)), 10);
                                    else
                                        cmd.AddParametro("@PCFOP_PDV", Validar.TrataCampoStringRFC(linha[13].GetString()), 10);

                                    cmd.AddParametro("@PCST_ICMS"       , Validar.TrataCampoStringRFC(linha[17].GetString()), 3);
                                    cmd.AddParametro("@PCOD_DIV"        , pCOD_DIV);
                                    cmd.AddParametro("@PCOD_DIV_UF"     , myFilial.UF, 2);
                                    // Rows are always staged with the active flag set to "N".
                                    // Activation happens later during processing.
                                    cmd.AddParametro("@PATIVO_UP"       , "N", 1);

                                    cmd.AddParametro("@PFLAG_ACAO", cFlagAcao, 1);

                                    cmd.ExecutaStoredProc();
                                }
                                catch (Exception e1)
                                { 
                                    // When the flag is "M", the log text names the archived
                                    // ("morto") path so those failures can be told apart from
                                    // normal inserts.
                                    JobLog MyJobLog = new JobLog() { ID_JOB = ID_JOB, TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir ICMS : " + e1.Message.ToString(), TEMPO_DURACAO = "0", ID_PDA = "0", TIPO = "E" };
                                    if (cFlagAcao == "M")
                                        MyJobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir ICMS Arq. Morto. Msg. Orig.: " + e1.Message.ToString();
                                    else
                                        MyJobLog.TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO ao incluir ICMS : " + e1.Message.ToString();
                                        
                                    MyJobLog.Inserir(); 
                                }
                            }
                        }

                        //Se existirem Impostos pendentes de Processamento e a Divisão em questão estiver na Job
                        //chama a rotina que Verifica e Processa Registros na FRQ_IMPOSTO e FRQ_IMPOSTO_REGRA, fazendo de/para entre
                        //a base SAP e FRQ AFV e também chama a rotina que processa registros Mortos
                        if (Impostos.VerifImpostoPendentePDV(pCOD_DIV, "NF_PROD_ICMS"))
                            Impostos.ProcRFCRegICMS_PDV(ID_JOB, pCOD_EMP, myFilial, false);
                    }
                    else
                    { (new JobLog() { ID_JOB = ID_JOB, TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ALERTA - RFC executada sem Retorno de registros (tabela vazia)", TEMPO_DURACAO = "0", ID_PDA = "0", TIPO = "A" }).Inserir(); }                
                }
                else
                {
                    (new JobLog() { ID_JOB = ID_JOB, ID_PDA = "", TEMPO_DURACAO = "0", TEXTO_LOG = "Erro: A Filial da Job "
                        + myFilial.COD_DIV_INTEGRACAO + " - " + myFilial.RAZAO_SOCIAL + " retornou erro de validação. Msg. Orig.: " + msgRetorno, TIPO = "E" }).Inserir();
 
                }

            }
            catch (Exception ex)
            { (new JobLog() { ID_JOB = ID_JOB, TEXTO_LOG = "RFC : " + COMANDOEXECUCAO + " ERRO - Método .readtable icms sapnco () : " + ex.Message.ToString(), TEMPO_DURACAO = "0", ID_PDA = "0", TIPO = "E" }).Inserir(); }                
        }
    }
}
