/*
 * Loads one row that describes a load process from SQL Server and runs it as a job step, handing
 * the work to a handler chosen by two stored keys. The three-argument constructor calls
 * PRC_AFVC_GETPROCESSOCARGA and copies the row's eleven columns into the fields by position, so
 * Executar needs no further setup. Executar writes a start log, then picks a branch from
 * TIPO_DATASETEXTERNO (SQL, SAP or SAPB1). Inside that branch it matches PARAMETROADICIONAL or
 * COMANDOEXECUCAO against fixed names. On success it writes an end log with the elapsed seconds
 * and asks the job to schedule its next run; an exception inside that path is logged with type E
 * and is not rethrown.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Data.Odbc;
using BrireZa;
using CAD_SQLite;
using CSB;
using CAD_MSSQL;
using BrireZa.Sistema;


using Integrador_SAP;
using Integrador_SAP.PDV;
using Integrador_SAP.PDV.Guepardo;
using Integrador_SAPB1;
using Integrador_SAPB1.G3;
using BrabeRio;

namespace BrireZa.Servico
{
    /// <summary>
    /// Classe que representa os processos simples do sistema
    /// </summary>
    public class ProcessoCarga
    {

        #region Campos

        /// <summary>
        /// The constructor reads these fields by column index 0 to 10 in this same order. If the
        /// procedure's column order changes, values land in the wrong fields or a cast fails.
        /// </summary>
        private int _ID_PROCESSO;
        private string _NOME;
        private DateTime _DT_CRIACAO;
        private DateTime _DT_ALTERACAO;
        private int _ID_DATASETSQL;
        /// <summary>
        /// Passed as a data-set id to the PDV and FRQ handlers and to BuscaPreco.GeraArqBuscaPreco;
        /// the other cases in Executar do not pass it on.
        /// </summary>
        private int _ID_DATASETEXT;
        private string _TIPO_EXECUCAO;
        private string _NOME_DATASETSQL;
        /// <summary>
        /// Read from column 8 and cast to int; Executar compares it with the tipoDatasetExterno
        /// members, which are also cast to int.
        /// </summary>
        private int _TIPO_DATASETEXTERNO;
        /// <summary>
        /// Selects the handler in the SAP and SAPB1 branches, while the SQL branch only forwards it
        /// to the handler. It also appears in every log text Executar writes.
        /// </summary>
        private string _COMANDOEXECUCAO;
        /// <summary>
        /// Selects the handler in the SQL branch, and most SAP handlers receive it as their second
        /// string argument. A C# string switch matches exactly and is case-sensitive, so a stored
        /// value with other casing or trailing spaces matches no case.
        /// </summary>
        private string _PARAMETROADICIONAL;
        /// <summary>
        /// Not part of the loaded row: the constructor copies it from its argument, and Executar
        /// hands it to Jobs.setNextRun after a successful run.
        /// </summary>
        private int _ID_AGENDAMENTO;

        #endregion Campos

        #region Propriedades

        /// <summary>
        /// Obtém ou define o Id processo
        /// </summary>
        public int ID_PROCESSO
        {
            get { return this._ID_PROCESSO; }
            set { this._ID_PROCESSO = value; }
        }
        /// <summary>
        /// Obtém ou define o Nome
        /// </summary>
        public string NOME
        {
            get { return this._NOME; }
            set { this._NOME = value; }
        }
        /// <summary>
        /// Obtém ou define o Id do Comando
        /// </summary>
        public int ID_DATASETSQL
        {
            get { return this._ID_DATASETSQL; }
            set { this._ID_DATASETSQL = value; }
        }
        /// <summary>
        /// Obtém ou define o Id do Processo Externo
        /// </summary>
        public int ID_DATASETEXT
        {
            get { return this._ID_DATASETEXT; }
            set { this._ID_DATASETEXT = value; }
        }
        /// <summary>
        /// Obtém ou define o Tipo de Validação de Dataset
        /// </summary>
        public string TIPO_EXECUCAO
        {
            get { return this._TIPO_EXECUCAO; }
            set { this._TIPO_EXECUCAO = value; }
        }
        /// <summary>
        /// Obtém ou define o nome do Dataset Sql
        /// </summary>
        public string NOME_DATASETSQL
        {
            get { return this._NOME_DATASETSQL; }
            set { this._NOME_DATASETSQL = value; }
        }
        /// <summary>
        /// Obtém ou define o tipo do dataset externo
        /// </summary>
        public int TIPO_DATASETEXTERNO
        {
            get { return this._TIPO_DATASETEXTERNO; }
            set { this._TIPO_DATASETEXTERNO = value; }
        }
        /// <summary>
        /// Define ou obtém o comando de execução tipo SP ou comandoSql
        /// </summary>
        public string COMANDOEXECUCAO
        {
            get { return this._COMANDOEXECUCAO; }
            // Executar reads the field when it is called, so setting this after construction
            // changes which SAP or SAPB1 handler runs.
            set { this._COMANDOEXECUCAO = value; }
        }
        /// <summary>
        /// Define ou obtém o parâmetro adiconal como Ex. EmailDestino
        /// </summary>
        public string PARAMETROADICIONAL
        {
            get { return this._PARAMETROADICIONAL; }
            set { this._PARAMETROADICIONAL = value; }
        }
        /// <summary>
        /// Define ou obtém o Id do Agendamento
        /// </summary>
        public int ID_AGENDAMENTO
        {
            get { return this._ID_AGENDAMENTO; }
            set { this._ID_AGENDAMENTO = value; }
        }

        #endregion Propriedades

        #region Construtores

        /// <summary>
        /// Leaves every field at its default (0, null or DateTime.MinValue) and does not touch the
        /// database. A caller using it must set the type and the two command strings before
        /// Executar, since a null string matches no case label.
        /// </summary>
        public ProcessoCarga()
        {

        }

        /// <summary>
        /// Inicializa uma nova instância a classe usando o parâmetro para determinar os valores iniciais das propriedades.
        /// </summary>
        /// <param name="ID_JOB">ID_JOB que chamou o comando</param>
        /// <param name="IDPROCESSO">Id do Processo a ser carregado</param>
        /// <param name="ID_AGENDAMENTO">Id do Agendamento</param>
        public ProcessoCarga(int ID_JOB, int IDPROCESSO, int ID_AGENDAMENTO)
        {

            // Holds the result of PRC_AFVC_GETPROCESSOCARGA; every read from it happens inside the
            // using block that owns the connection.
            IDataReader leitor;

            using (Conexao con = new CAD_MSSQL.Conexao())
            {

                // Only IDPROCESSO goes to the procedure. ID_JOB is used only for the error log,
                // and ID_AGENDAMENTO is stored without being looked up.
                Comando cmm = new Comando(con, "PRC_AFVC_GETPROCESSOCARGA");
                cmm.AddParametro("@PIDPROCESSO", IDPROCESSO);

                // Requesting ReturnType.DataReader yields an object that the cast exposes as
                // IDataReader, so the positional reads below can use it.
                leitor = (IDataReader)cmm.ExecutaStoredProc(ReturnType.DataReader);

                // Only the first row is used; if the procedure returns none, the reader is closed
                // and an exception is thrown. This throw is outside the try below, so a missing
                // process is not written to JobLog and reaches the caller directly.
                if (!leitor.Read())
                {
                    leitor.Close();
                    throw new Exception("Processo não encontrado.");
                }

                // Each column is read by index with the DbType its field expects, then unboxed
                // with a direct cast. A value that does not unbox to that type makes the cast
                // throw, which sends control to the catch.
                try
                {
                    _ID_PROCESSO = (int)Converter.DataReaderToVar(leitor, 0, DbType.Int32);
                    _NOME = (string)Converter.DataReaderToVar(leitor, 1, DbType.String);
                    _DT_CRIACAO = (DateTime)Converter.DataReaderToVar(leitor, 2, DbType.DateTime);
                    _DT_ALTERACAO = (DateTime)Converter.DataReaderToVar(leitor, 3, DbType.DateTime);
                    _ID_DATASETSQL = (int)Converter.DataReaderToVar(leitor, 4, DbType.Int32);
                    _ID_DATASETEXT = (int)Converter.DataReaderToVar(leitor, 5, DbType.Int32);
                    _TIPO_EXECUCAO = (string)Converter.DataReaderToVar(leitor, 6, DbType.String);
                    _NOME_DATASETSQL = (string)Converter.DataReaderToVar(leitor, 7, DbType.String);
                    _TIPO_DATASETEXTERNO = (int)Converter.DataReaderToVar(leitor, 8, DbType.Int32);
                    _COMANDOEXECUCAO = (string)Converter.DataReaderToVar(leitor, 9, DbType.String);
                    _PARAMETROADICIONAL = (string)Converter.DataReaderToVar(leitor, 10, DbType.String);
                    // The schedule id comes from the caller, not from the row, and Executar later
                    // reschedules exactly this schedule.
                    _ID_AGENDAMENTO = ID_AGENDAMENTO;

                    // Closes the reader once all eleven fields are copied; any further rows the
                    // procedure returned are never read.
                    if (!leitor.IsClosed)
                    {
                        leitor.Close();
                    }

                }
                catch (Exception obj)
                {

                    // The failure is logged with ID_PDA "0" and type "E", then rethrown, so the
                    // caller never receives an object that was not fully built.
                    JobLog objlog = new JobLog();

                    objlog.ID_JOB = ID_JOB;
                    // The log keeps only the exception message, behind a prefix that marks the
                    // constructor as its source. The bare throw below keeps the original stack
                    // trace for the caller.
                    objlog.TEXTO_LOG = "Erro : Erro ao iniciar processo carga. Msg.Orig.: " + obj.Message.ToString();
                    objlog.TEMPO_DURACAO = "0";
                    objlog.ID_PDA = "0";
                    objlog.TIPO = "E";
                    objlog.Inserir();

                    throw;

                }

            }
        }

        #endregion Construtores

        #region Métodos

        /// <summary>
        /// Executa o processo de carregamento conforme a regra do Tipo_DataSetExterno
        /// 1 - SqlServer | 2 - SAP RFC | 4 - SAP B1 DI API
        /// </summary>
        /// <param name="IDJOB">Id do job que chamou o comando</param>
        /// <param name="CON_SAP">Conexão com o SAP</param>
        public void Executar(int IDJOB, SAPConnect CON_SAP)
        {

            // Local wall-clock times taken around the dispatch; Fim minus Inicio gives the
            // duration stored in the end log.
            DateTime Inicio, Fim;

            // Loads the job record for IDJOB before the try, so a failure here propagates to the
            // caller with no JobLog entry. Its COD_DIV_CARGA goes to the PDV, FRQ and several SQL
            // handlers, and its ID_JOB is used when scheduling the next run.
            Jobs processo = new Jobs(IDJOB);

            // Configuration record loaded with the fixed key 1, also outside the try. Only the
            // SAPB1 branch reads from it, taking ID_AUTENTICACAO_CLI.
            BrireZa.Sistema.PDAsConfig objconfig = new BrireZa.Sistema.PDAsConfig(1);

            // The try covers everything from the start log to rescheduling. An exception from any
            // handler skips the end log and setNextRun, and the catch records it instead of
            // letting it escape.
            try
            {

               
                using (Conexao con = new CAD_MSSQL.Conexao())
                {
                    Inicio = DateTime.Now;

                    JobLog objlog0 = new JobLog();

                    objlog0.ID_JOB = IDJOB;
                    // Written before dispatch, so a run that fails later still has a start entry
                    // next to its error entry.
                    objlog0.TEXTO_LOG = @"SUCESSO - Início de Execução do Comando " + _COMANDOEXECUCAO + @" - " + _PARAMETROADICIONAL + ". Início: " + Inicio.ToString("dd/MM/yy HH:mm:ss");
                    objlog0.TEMPO_DURACAO = "0";
                    // Run logs here use a null ID_PDA, while the constructor's error entry uses
                    // "0".
                    objlog0.ID_PDA = null;
                    objlog0.TIPO = "S";
                    objlog0.Inserir();

                    // Only the three listed types have branches and there is no default, so an
                    // unknown type finishes with no handler run, a success log and a rescheduled
                    // job.
                    switch (_TIPO_DATASETEXTERNO)
                    {
                        // Unlike the SAP and SAPB1 branches, this switch keys on
                        // PARAMETROADICIONAL. A value with no case leaves the inner switch
                        // untouched and the run is still logged as a success.
                        case (int)tipoDatasetExterno.SQL:
                            #region Processos SqlServer
                            // Every branch below passes the literal 1 as its first or second
                            // argument. Most branches receive COMANDOEXECUCAO as the procedure or
                            // command to run, while the PDV, DraveLio and Genexis branches take the
                            // job's COD_DIV_CARGA instead.
                            switch (_PARAMETROADICIONAL)
                            {

                                // Each Supervisor case maps one procedure name to its own Put
                                // method with the same argument shape. A new load of this kind
                                // needs a case here whose label equals the name stored in
                                // PARAMETROADICIONAL.
                                case "PRC_CARGA_SUPD_CIDADE":
                                    Sistema.Supervisor.PutSuperCidade(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_CLIENTES":
                                    Sistema.Supervisor.PutSuperClientes(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_FATURAMENTO":
                                    Sistema.Supervisor.PutSuperProcessaFaturamento(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_FILIAIS":
                                    Sistema.Supervisor.PutSuperFiliais(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_FORNECEDOR":
                                    Sistema.Supervisor.PutSuperFornecedor(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_META":
                                    Sistema.Supervisor.PutSuperMeta(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_METAPRODUTO":
                                    Sistema.Supervisor.PutSuperMetaProduto(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_PD_CARTEIRA":
                                    Sistema.Supervisor.PutSuperPDCarteira(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_PRODUTOS":
                                    Sistema.Supervisor.PutSuperProdutos(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_RKG_CIDADEDEV_CLI":
                                    Sistema.Supervisor.PutSuperRKGCidadeDEVCli(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_RKG_CIDADEDEV_FORN":
                                    Sistema.Supervisor.PutSuperRKGCidadeDEVForn(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_RKG_CIDADEDEV_PROD":
                                    Sistema.Supervisor.PutSuperRKGCidadeDEVProd(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                // Labels match whole strings, so PRC_CARGA_SUPD_RKG_CIDADEDEV does
                                // not also catch the longer _CLI, _FORN and _PROD names above it,
                                // and the order of string cases does not change which one runs.
                                case "PRC_CARGA_SUPD_RKG_CIDADEDEV":
                                    Sistema.Supervisor.PutSuperRKGCidadeDEV(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_RKG_CIDADEVDA_CLI":
                                    Sistema.Supervisor.PutSuperRKGCidadeVDACli(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_RKG_CIDADEVDA_FORN":
                                    Sistema.Supervisor.PutSuperRKGCidadeVDAForn(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_RKG_CIDADEVDA_PROD":
                                    Sistema.Supervisor.PutSuperRKGCidadeVDAProd(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_RKG_CIDADEVDA":
                                    Sistema.Supervisor.PutSuperRKGCidadeVDA(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_RKG_CLIENTEDEV_FORN":
                                    Sistema.Supervisor.PutSuperRKGClienteDEVForn(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_RKG_CLIENTESDEV":
                                    Sistema.Supervisor.PutSuperRKGClientesDEV(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_RKG_CLIENTESVDA":
                                    Sistema.Supervisor.PutSuperRKGClientesVDA(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_RKG_CLIENTEVDA_FORN":
                                    Sistema.Supervisor.PutSuperRKGClienteVDAForn(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_RKG_FORNDEV":
                                    Sistema.Supervisor.PutSuperRKGFornDEV(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_RKG_FORNVDA":
                                    Sistema.Supervisor.PutSuperRKGFornVDA(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_MIX_IDEAL":
                                    Sistema.Supervisor.PutSuperMixIdeal(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_RKG_PRODUTOCOR_CLI":
                                    Sistema.Supervisor.PutSuperRKGProdCORCli(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_RKG_PRODUTOCOR":
                                    Sistema.Supervisor.PutSuperRKGProdutoCOR(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_RKG_PRODUTODEV_CLI":
                                    Sistema.Supervisor.PutSuperRKGProdDEVCli(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_RKG_PRODUTODEV":
                                    Sistema.Supervisor.PutSuperRKGProdutoDEV(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_RKG_PRODUTOVDA_CLI":
                                    Sistema.Supervisor.PutSuperRKGProdVDACli(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_RKG_PRODUTOVDA":
                                    Sistema.Supervisor.PutSuperRKGProdutoVDA(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_VENDRCA":
                                    Sistema.Supervisor.PutSuperVendRCA(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_VERBA":
                                    Sistema.Supervisor.PutSuperVerba(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_STATUS_PED":
                                    Sistema.Supervisor.PutSuperStatusPed(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                case "PRC_CARGA_SUPD_STATUS_PED_ITEM":
                                    Sistema.Supervisor.PutSuperStatusPedItem(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                // Limite_Vda.ResetRegra uses the same argument shape as the
                                // Supervisor calls, with COMANDOEXECUCAO as its command.
                                case "PRC_UPDATE_VIG_LIMITE_VDA":
                                    Sistema.Limite_Vda.ResetRegra(1, IDJOB, _COMANDOEXECUCAO);
                                    break;
                                // Here IDJOB comes first and the literal 1 second, the reverse of
                                // the Supervisor calls. Keep this order when editing: both are
                                // int, so a swap would still compile.
                                case "PRC_AFVC_CC_PEDIDO":
                                    PedidoCompra.GerarPedidoCompra(IDJOB, 1, processo.COD_DIV_CARGA);
                                    break;
                                case "GER_ARQTXT_PDV_DRAVELIO":
                                    Sistema.DraveLioPDV.ProcessaArqsCaixas(IDJOB, 1, processo.COD_DIV_CARGA);
                                    break;
                                case "GER_ARQTXT_BUSCAPRECO_DRAVELIO":
                                    // BuscaPreco is built with the job context, then writes its
                                    // file using the process's external data-set id and
                                    // COMANDOEXECUCAO. This case therefore depends on both the job
                                    // record and the loaded process fields.
                                    BrabeRio.Modulos.PDV.BuscaPreco graBp = new BrabeRio.Modulos.PDV.BuscaPreco(IDJOB, 1, processo.COD_DIV_CARGA);

                                    graBp.GeraArqBuscaPreco(IDJOB, _ID_DATASETEXT, _COMANDOEXECUCAO);
                                    break;
                                case "NFE_BUSCALOTE_PEND_PE":
                                    // Passes a fixed string literal as its last argument; neither
                                    // COMANDOEXECUCAO nor COD_DIV_CARGA reaches this call.
                                    BrabeRio.Modulos.NFe.GeraNFe.ConsultaLotesPendNFe(IDJOB, 1, "4.00");
                                    break;

                                case "GER_ARQ_GENEXIS":
                                    // A new writer object is created on every run; like the
                                    // DraveLio case, its Executar receives the job's
                                    // COD_DIV_CARGA.
                                    Sistema.Genexis.ArqTexto.Escreve objGenexis = new Sistema.Genexis.ArqTexto.Escreve();
                                    objGenexis.Executar(IDJOB, 1, processo.COD_DIV_CARGA);
                                    break;

                                #region FRQ

                                // The only export in this group that also receives ID_DATASETEXT,
                                // COMANDOEXECUCAO and PARAMETROADICIONAL. The other FRQ exports
                                // get just the job id, the literal 1 and COD_DIV_CARGA.
                                case "PRC_AFVC_FRQ_EXP_PRODUTOS":
                                    Integrador_SAP.PDV.FRQ_PDV.EXP_Produto.ExecutaExport(IDJOB, 1, processo.COD_DIV_CARGA, this._ID_DATASETEXT, this._COMANDOEXECUCAO, this._PARAMETROADICIONAL);
                                    break;
                                case "PRC_AFVC_FRQ_EXP_PROD_FISCAL":
                                    Integrador_SAP.PDV.FRQ_PDV.EXP_LinhaFiscal.ExecutaExport(IDJOB, 1, processo.COD_DIV_CARGA);
                                    break;
                                case "PRC_AFVC_FRQ_EXP_ESTOQUE_CD":
                                    Integrador_SAP.PDV.FRQ_PDV.EXP_Estoque_CD.ExecutaExport(IDJOB, 1, processo.COD_DIV_CARGA);
                                    break;
                                case "PRC_AFVC_FRQ_EXP_PRECO_CD":
                                    Integrador_SAP.PDV.FRQ_PDV.EXP_Preco_CD.ExecutaExport(IDJOB, 1, processo.COD_DIV_CARGA);
                                    break;
                                case "PRC_AFVC_FRQ_EXP_PRECO_FILIAL_PDV":
                                    Integrador_SAP.PDV.FRQ_PDV.EXP_Preco_Filial.ExecutaExport(IDJOB, 1, processo.COD_DIV_CARGA);
                                    break;

                                #endregion
                                                                
                            }
                            break;
                            #endregion
                        // SAP processes key on COMANDOEXECUCAO. Most handlers before the PDV
                        // region receive the CON_SAP connection supplied by the caller; the PDV
                        // and FRQ handlers further down do not.
                        case (int)tipoDatasetExterno.SAP:
                            #region Processos SAP
                            switch (_COMANDOEXECUCAO)
                            {

                                // Most cases pass COMANDOEXECUCAO and PARAMETROADICIONAL straight
                                // through, so the handler gets the name the switch just matched
                                // plus the stored second string.
                                case "ZSD_RFC_CANALCLIENTE":
                                    RFC_CanalCliente.Read_TableCANALCLIENTE(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_CATEGORIA":
                                    RFC_Categoria.Read_TableCATEGORIA(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_CLIENTE":
                                    RFC_Clientes.Read_TableCLIENTES(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                // The plain and _UP names reach the same reader, which can tell
                                // them apart only by the COMANDOEXECUCAO value it receives.
                                // PRODUTO, TABELAPRECO, RETPEDSAP and TBCOMISSAORCA follow the
                                // same pattern.
                                case "ZSD_RFC_CLIENTE_UP":
                                    RFC_Clientes.Read_TableCLIENTES(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_CLIENTEVENDEDOR":
                                    RFC_ClienteVendedor.Read_TableCLIENTEVENDEDOR(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_CONDPAGTO":
                                    RFC_CondPagto.Read_TableCONDPAGTO(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_CONTATO":
                                    RFC_ClienteContatos.Read_TableCLIENTECONTATO(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_EMBALAGEMPRODUTO":
                                    RFC_ProdutosEmbalagem.Read_TablePRODUTOSEMBALAGEM(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_EMPRESA":
                                    RFC_Vendedor.Read_TableVENDEDORES(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_ENDENTREGA":
                                    RFC_EnderecoEntrega.Read_TableENDERECOENTREGA(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_FABRICANTE":
                                    // This call always passes the fixed pair ZSD_RFC_MARCA and
                                    // TE_MARCA, not the stored strings. For this process, changing
                                    // PARAMETROADICIONAL only changes the log text.
                                    RFC_Fabricante.Read_TableFABRICANTE(IDJOB, "ZSD_RFC_MARCA", "TE_MARCA", CON_SAP);
                                    break;
                                case "ZSD_RFC_FORMAPAGTO":
                                    RFC_FormaPagto.Read_TableFORMAPAGTO(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_HISTPEDIDO":
                                    break;
                                case "ZSD_RFC_HISTPEDIDOITEM":
                                    break;
                                case "ZSD_RFC_KITPRODUTO":
                                    RFC_KitProduto.Read_TableKITPRODUTO(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_LIMITECREDCLI":
                                    RFC_LimiteCredCli.Read_TableLIMITECREDCLI(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_MARCA":
                                    RFC_Marcas.Read_TableMARCAS(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_MUNICIPIO":
                                    RFC_Municipios.Read_TableMUNICIPIOS(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_PRODUTO":
                                    RFC_Produtos.Read_TablePRODUTOS(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_PRODUTO_UP":
                                    RFC_Produtos.Read_TablePRODUTOS(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_PRODUTOUNIDFAT":
                                    RFC_ProdutoUnidFatEstoque.Read_TablePRODUNIDFATESTOQUE(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_STATUSCLIENTE":
                                    RFC_ClienteStatus.Read_TableCLIENTESTATUS(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_STATUSPRODUTO":
                                    RFC_ProdutoStatus.Read_TablePRODUTOSTATUS(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_TABELAPRECO":
                                    RFC_ListaPreco.Read_TableLISTAPRECO(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_TABELAPRECO_UP":
                                    RFC_ListaPreco.Read_TableLISTAPRECO(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_TIPODOCUMENTO":
                                    RFC_TipoDocumento.Read_TableTIPODOCUMENTO(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_TIPOPEDIDO":
                                    RFC_TipoPedido.Read_TableTIPOPEDIDO(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_TITULO":
                                    RFC_TituloFinanc.Read_TableTITULOFINANC(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_UNIDFAT":
                                    RFC_UnidFat.Read_TableUNIDFAT(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_RETPEDSAP":
                                    RFC_RetornoPedSAP.Read_TableREPEDSAP(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_RETPEDSAP_UP":
                                    RFC_RetornoPedSAP.Read_TableREPEDSAP(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_CONTRATO":
                                    RFC_ContratoComercial.Read_TableCONTRATOCOMERCIAL(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_REGRACOTACAO":
                                    RFC_RegraCotacao.Read_TableREGRACOTACAO(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_CLIENTEUNIDFAT":
                                    RFC_ClienteFilial.Read_TableCLIENTEFILIAL(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_CANALDISTRIBUICAO":
                                    RFC_CanalDistribuicao.Read_TableCANALDISTRIB(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_TBCOMISSAORCA":
                                    RFC_ComissaoRCA.Read_TableCOMISSAODIFRCA(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_TBCOMISSAORCA_UP":
                                    RFC_ComissaoRCA.Read_TableCOMISSAODIFRCA(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_CLIENTECENTROFORMA":
                                    // This handler receives no SAP connection argument, unlike the
                                    // cases around it.
                                    RFC_ClienteCentroForma.Read_TableCLIENTECENTROFORMA(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL);
                                    break;
                                case "ZSD_RFC_SEQUENCIAIMPOSTOS":
                                    RFC_SequenciaImpostos.Read_TableSEQUENCIAIMPOSTOS(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_ICMS":
                                    RFC_ICMS.Read_TableICMS(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_PISCOFINS":
                                    RFC_PISCOFINS.Read_TablePISCOFINS(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_STB":
                                    RFC_STB.Read_TableSTB(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_IPI":
                                    RFC_IPI.Read_TableIPI(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_TIPOPEDUNIDFAT":
                                    RFC_TipoPedUnidFat.Read_TableTIPOPEDUNIDFAT(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSDRFC_FATURAMENTO_UP":
                                    RFC_FaturamentoUp.Read_TableFATURAMENTOUP(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_MARCA_MIX":
                                    RFC_Produto_Fornecedor.Read_TablePRODUTO_FORNECEDOR(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_FLEX_VENDEDOR":
                                    RFC_Flex_Vendedor.Read_TableFLEX_VENDEDOR(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;
                                case "ZSD_RFC_STATUS_OV_UP":
                                    RFC_PedidosStatus.WriteRead_TablePedStatus(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, CON_SAP);
                                    break;

                                #region PDV

                                case "/FHRC/EQUIP_INTERFACE":
                                    // The PDV cases through ZSD_RFC_PRECOFILIAL_PDV pass
                                    // ID_DATASETEXT, the two stored strings, the literal 1 and
                                    // COD_DIV_CARGA, and none of them passes CON_SAP.
                                    RFC_CadastraEquipamento.Read_TableCadastraEquip(IDJOB, this._ID_DATASETEXT, _COMANDOEXECUCAO, _PARAMETROADICIONAL, 1, processo.COD_DIV_CARGA);
                                    break;
                                case "/FHRC/DV_INTERFACE":
                                    RFC_GuepardoCupom.Read_TableIntegraCupom(IDJOB, this._ID_DATASETEXT, _COMANDOEXECUCAO, _PARAMETROADICIONAL, 1, processo.COD_DIV_CARGA);
                                    break;
                                case "ZSD_RFC_PRODUTO_UP_PDV":
                                    RFC_Produtos_PDV.Read_TablePRODUTOS(IDJOB, this._ID_DATASETEXT, _COMANDOEXECUCAO, _PARAMETROADICIONAL, 1, processo.COD_DIV_CARGA);
                                    break;
                                case "ZSD_RFC_EMBALAGEMPRODUTO_PDV":
                                    RFC_ProdutosEmbalagem_PDV.Read_TablePRODUTOSEMBALAGEM(IDJOB, this._ID_DATASETEXT, _COMANDOEXECUCAO, _PARAMETROADICIONAL, 1, processo.COD_DIV_CARGA);
                                    break;
                                case "ZSDRFC_FATURAMENTO_UP_PDV":
                                    RFC_FaturamentoUp_PDV.Read_TableFATURAMENTOUP(IDJOB, this._ID_DATASETEXT, _COMANDOEXECUCAO, _PARAMETROADICIONAL, 1, processo.COD_DIV_CARGA);
                                    break;
                                case "ZSD_RFC_PRODUTOUNIDFAT_PDV":
                                    RFC_ProdutoUnidFatEstoque_PDV.Read_TablePRODUNIDFATESTOQUE(IDJOB, this._ID_DATASETEXT, _COMANDOEXECUCAO, _PARAMETROADICIONAL, 1, processo.COD_DIV_CARGA);
                                    break;
                                case "ZSD_RFC_PRODUTOCOMPRADOR_PDV":
                                    RFC_CompradorProds.Read_TableCOMPRADORPRODS(IDJOB, this._ID_DATASETEXT, _COMANDOEXECUCAO, _PARAMETROADICIONAL, 1, processo.COD_DIV_CARGA);
                                    break;
                                case "ZSD_RFC_TABELAPRECO_UP_PDV":
                                    RFC_ListaPreco_PDV.Read_TableLISTAPRECO(IDJOB, this._ID_DATASETEXT, _COMANDOEXECUCAO, _PARAMETROADICIONAL, 1, processo.COD_DIV_CARGA);
                                    break;
                                case "ZSD_RFC_PRECOFILIAL_PDV":
                                    RFC_PrecoFilial_PDV.Read_TablePRECOFILIALPDV(IDJOB, this._ID_DATASETEXT, _COMANDOEXECUCAO, _PARAMETROADICIONAL, 1, processo.COD_DIV_CARGA);
                                    break;
                                case "ZSD_RFC_CONFIG_IMPOSTOS_PDV":
                                    // Runs three tax loads in a fixed sequence, with hard-coded
                                    // names and target strings instead of the stored fields. An
                                    // exception in one stops those after it, this method does not
                                    // undo the ones already finished, and the catch logs the
                                    // failure.
                                    RFC_SequenciaImpostos_PDV.Read_TableSEQUENCIAIMPOSTOS(IDJOB, "ZSD_RFC_SEQUENCIAIMPOSTOS_PDV", "TESP_SEQUENCIAIMPOSTOS", 1, processo.COD_DIV_CARGA);
                                    RFC_ICMS_PDV.Read_TableICMS(IDJOB, "ZSD_RFC_ICMS_PDV", "TESP_ICMS", 1, processo.COD_DIV_CARGA);
                                    RFC_PISCOFINS_PDV.Read_TablePISCOFINS(IDJOB, "ZSD_RFC_PISCOFINS_PDV", "TESP_PISCOFINS", 1, processo.COD_DIV_CARGA);
                                    break;
                                case "ZSD_RFC_SEQUENCIAIMPOSTOS_PDV":
                                    // The same loader as the first step of the combined case, run
                                    // alone and driven by the stored COMANDOEXECUCAO and
                                    // PARAMETROADICIONAL. The ICMS and PISCOFINS cases below work
                                    // the same way.
                                    RFC_SequenciaImpostos_PDV.Read_TableSEQUENCIAIMPOSTOS(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, 1, processo.COD_DIV_CARGA);
                                    break;
                                case "ZSD_RFC_ICMS_PDV":
                                    RFC_ICMS_PDV.Read_TableICMS(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, 1, processo.COD_DIV_CARGA);
                                    break;
                                case "ZSD_RFC_PISCOFINS_PDV":
                                    RFC_PISCOFINS_PDV.Read_TablePISCOFINS(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, 1, processo.COD_DIV_CARGA);
                                    break;
                                case "ZSD_RFC_STB_PDV":
                                    RFC_STB_PDV.Read_TableSTB(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, 1, processo.COD_DIV_CARGA);
                                    break;
                                case "ZSD_RFC_IPI_PDV":
                                    RFC_IPI_PDV.Read_TableIPI(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, 1, processo.COD_DIV_CARGA);
                                    break;
                                case "ZSD_RFC_UNIDFAT_PDV":
                                    // Receives only the job id and the two stored strings, without
                                    // the literal 1 or COD_DIV_CARGA.
                                    RFC_UnidFat_PDV.Read_TableUNIDFAT(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL);
                                    break;
                                case "ZPOSCS_RFC_I002":
                                    // A fully qualified call with the same argument shape as the
                                    // earlier PDV cases, ID_DATASETEXT included.
                                    Integrador_SAP.PDV.PosCS_TalvaTec.RFC_TalvaTec_ZPOS.Read_TableTalvaTec_ZPOS(IDJOB, this._ID_DATASETEXT, this._COMANDOEXECUCAO, this._PARAMETROADICIONAL, 1, processo.COD_DIV_CARGA);
                                    break;
                                case "ZSD_RFC_RET_ESTOQUE_TRANSITO":
                                    // Gets only the job id, COMANDOEXECUCAO and the literal 1;
                                    // PARAMETROADICIONAL is not passed.
                                    RFC_EstoqueEmTransito.Read_TableESTOQUEEMTRANSITO(IDJOB, _COMANDOEXECUCAO, 1);
                                    break;
                                #endregion PDV

                                #region FRQ_PDV
                                case "ZSD_RFC_UNIDFAT_FRQ":
                                    // The FRQ variants follow the PDV argument shapes. The unit
                                    // load takes three arguments, the tax loads add the literal 1
                                    // and COD_DIV_CARGA, and the product and price loads also take
                                    // ID_DATASETEXT.
                                    Integrador_SAP.PDV.FRQ_PDV.RFC_UnidFat_FRQ.Read_TableUNIDFAT(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL);
                                    break;

                                case "ZSD_RFC_ICMS_FRQ":
                                    Integrador_SAP.PDV.FRQ_PDV.RFC_ICMS_FRQ.Read_TableICMS(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, 1, processo.COD_DIV_CARGA);
                                    break;

                                case "ZSD_RFC_PISCOFINS_FRQ":
                                    Integrador_SAP.PDV.FRQ_PDV.RFC_PISCOFINS_FRQ.Read_TablePISCOFINS(IDJOB, _COMANDOEXECUCAO, _PARAMETROADICIONAL, 1, processo.COD_DIV_CARGA);
                                    break;

                                case "ZSD_RFC_PRODUTO_UP_PDV_FRQ":
                                    Integrador_SAP.PDV.FRQ_PDV.RFC_Produtos_FRQ.Read_TablePRODUTOS(IDJOB, this._ID_DATASETEXT, _COMANDOEXECUCAO, _PARAMETROADICIONAL, 1, processo.COD_DIV_CARGA);
                                    break;
                                     
                                case "ZSD_RFC_PRODUTOUNIDFAT_PDV_FRQ":
                                    Integrador_SAP.PDV.FRQ_PDV.RFC_ProdutoUnidFatEstoque_FRQ.Read_TablePRODUNIDFATESTOQUE(IDJOB, this._ID_DATASETEXT, _COMANDOEXECUCAO, _PARAMETROADICIONAL, 1, processo.COD_DIV_CARGA);
                                    break;

                                case "ZSD_RFC_TABELAPRECO_UP_PDV_FRQ":
                                    Integrador_SAP.PDV.FRQ_PDV.RFC_ListaPreco_FRQ.Read_TableLISTAPRECO(IDJOB, this._ID_DATASETEXT, _COMANDOEXECUCAO, _PARAMETROADICIONAL, 1, processo.COD_DIV_CARGA);
                                    break;

                                case "ZSD_RFC_PRECOFILIAL_FRQ":
                                    Integrador_SAP.PDV.FRQ_PDV.RFC_PrecoFilial_FRQ.Read_TablePRECOFILIALPDV(IDJOB, this._ID_DATASETEXT, _COMANDOEXECUCAO, _PARAMETROADICIONAL, 1, processo.COD_DIV_CARGA);
                                    break;

                                #endregion FRQ_PDV

                            }
                            break;
                            #endregion
                        
                        // SAPB1 loads also key on COMANDOEXECUCAO. Every call passes the job id,
                        // the literal 1 and ID_AUTENTICACAO_CLI from the configuration record
                        // loaded with key 1.
                        case (int)tipoDatasetExterno.SAPB1:
                            switch (_COMANDOEXECUCAO)
                            {
                                // Runs eight loads in the order written, and an exception in any
                                // of them skips the rest and the end log. For example, if
                                // DIAPI_ListaPrecos throws, DIAPI_Cidades, DIAPI_CondPagto,
                                // DIAPI_Vendedores and DIAPI_Clientes do not run in that pass.
                                case "SAPB1_DI_API_CARGA_TOTAL":
                                    //carga total
                                    DIAPI_ClassesProd.CargaClassesProd(IDJOB,1, objconfig.ID_AUTENTICACAO_CLI);
                                    DIAPI_UnidVdaProds.CargaUnidVdaProdutos(IDJOB, 1, objconfig.ID_AUTENTICACAO_CLI);
                                    DIAPI_Produtos.CargaProdutos(IDJOB, 1, objconfig.ID_AUTENTICACAO_CLI);
                                    DIAPI_ListaPrecos.CargaListaPrecos(IDJOB, 1, objconfig.ID_AUTENTICACAO_CLI);
                                    DIAPI_Cidades.CargaCidades(IDJOB, 1, objconfig.ID_AUTENTICACAO_CLI);
                                    DIAPI_CondPagto.CargaCondPagto(IDJOB, 1, objconfig.ID_AUTENTICACAO_CLI);
                                    DIAPI_Vendedores.CargaVendedores(IDJOB, 1, objconfig.ID_AUTENTICACAO_CLI);
                                    DIAPI_Clientes.CargaClientes(IDJOB, 1, objconfig.ID_AUTENTICACAO_CLI);
                                    break;
                                case "SAPB1_DI_API_CIDADES":
                                    DIAPI_Cidades.CargaCidades(IDJOB,1, objconfig.ID_AUTENTICACAO_CLI);
                                    break;
                                case "SAPB1_DI_API_CLASSESPROD":
                                    DIAPI_ClassesProd.CargaClassesProd(IDJOB,1, objconfig.ID_AUTENTICACAO_CLI);
                                    break;
                                case "SAPB1_DI_API_CLIENTES":
                                    DIAPI_Clientes.CargaClientes(IDJOB,1, objconfig.ID_AUTENTICACAO_CLI);
                                    break;
                                case "SAPB1_DI_API_CONDPAGTO":
                                    DIAPI_CondPagto.CargaCondPagto(IDJOB, 1, objconfig.ID_AUTENTICACAO_CLI);
                                    break;
                                case "SAPB1_DI_API_IMPORTAPED":
                                    // SAPB1_DI_API_IMPORTAPED and SAPB1_DI_API_PEDIDOS both call
                                    // DIAPI_Pedidos.EnviaPedidos with identical arguments, so
                                    // either stored name gives the same run.
                                    DIAPI_Pedidos.EnviaPedidos(IDJOB, 1, objconfig.ID_AUTENTICACAO_CLI);
                                    break;
                                case "SAPB1_DI_API_LISTAPRECOS":
                                    DIAPI_ListaPrecos.CargaListaPrecos(IDJOB, 1, objconfig.ID_AUTENTICACAO_CLI);
                                    break;
                                case "SAPB1_DI_API_PEDIDOS":
                                    DIAPI_Pedidos.EnviaPedidos(IDJOB, 1, objconfig.ID_AUTENTICACAO_CLI);
                                    break;
                                case "SAPB1_DI_API_PRODUTOS":
                                    DIAPI_Produtos.CargaProdutos(IDJOB,1, objconfig.ID_AUTENTICACAO_CLI);
                                    break;
                                case "SAPB1_DI_API_UNIDSVDAPROD":
                                    DIAPI_UnidVdaProds.CargaUnidVdaProdutos(IDJOB,1, objconfig.ID_AUTENTICACAO_CLI);
                                    break;
                                case "SAPB1_DI_API_VENDEDORES":
                                    DIAPI_Vendedores.CargaVendedores(IDJOB, 1, objconfig.ID_AUTENTICACAO_CLI);
                                    break;
                            }
                            break;
                    }

                    // Reached only when the chosen handler returned normally, including when no
                    // case matched.
                    Fim = DateTime.Now;

                    JobLog objlog = new JobLog();

                    objlog.ID_JOB = IDJOB;
                    objlog.TEXTO_LOG = @"SUCESSO - Fim de Execução do Comando " + _COMANDOEXECUCAO + @" - " + _PARAMETROADICIONAL + ". Inicio : " + Inicio.ToString("dd/MM/yy HH:mm:ss") + @" Fim : " + Fim.ToString("dd/MM/yy HH:mm:ss");
                    // Elapsed seconds as a double, formatted with the current culture. A start at
                    // 14:05:07.250 and an end at 14:06:37.750 give 90.5, written as "90.5" or
                    // "90,5" depending on the culture.
                    objlog.TEMPO_DURACAO = (Fim - Inicio).TotalSeconds.ToString();
                    objlog.ID_PDA = null;
                    objlog.TIPO = "S";
                    objlog.Inserir();

                }

                // Uses the job's own ID_JOB from the loaded record and the schedule id given to
                // the constructor. It sits outside the using block but inside the try, so it runs
                // only after the success log and is skipped when anything above throws.
                processo.setNextRun(processo.ID_JOB, this._ID_AGENDAMENTO);
            }
            catch (Exception obj)
            {
                // Swallows the exception: the caller sees Executar return normally, and the only
                // trace is this entry with the command name and message. TEMPO_DURACAO is "0"
                // because no duration is measured on failure, and the next run is not scheduled
                // from this path.
                JobLog objlog2 = new JobLog();

                objlog2.ID_JOB = IDJOB;
                objlog2.TEXTO_LOG = "ERRO - Método .executar() do Comando " + _COMANDOEXECUCAO + @" : " + obj.Message.ToString();
                objlog2.TEMPO_DURACAO = "0";
                objlog2.ID_PDA = null;
                objlog2.TIPO = "E";
                objlog2.Inserir();
            }

        }

        #endregion Métodos

    }
}
