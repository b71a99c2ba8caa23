/*
 * Loads one row of NFe settings for a division from the database and keeps it in a read-only
 * object. The two-argument constructor opens a CAD_MSSQL connection and runs the stored procedure
 * PRC_AFVC_NFE_PARAMETROS with the division code. It then copies each column of the first result
 * row, by name, into a private field through CSB.Converter.DataReaderToVar. Each field is exposed
 * only through a get-only property, so nothing changes an instance after it is built. A missing
 * row, or any failure while loading, reaches the caller as one Exception with a fixed Portuguese
 * prefix.
 */
using System;
using System.Data;

namespace BrabeRio.Modulos.NFe
{
    /// <summary>
    /// Holds values as they were at construction time; reading a property never goes back to the
    /// database, so a changed row is only seen by building a new instance.
    /// </summary>
    public class NFeParametros
    {
        #region ### ATRIBUTOS e PROPRIEDADES ###
        /// <summary>
        /// Backing fields are written only inside the database constructor and have no
        /// initializers, so with the parameterless constructor every String stays null and every
        /// Int32 stays 0.
        /// </summary>
        private String _PATH_CERTIFICADO_DIGITAL;
        private String _VERSAO_DADOS;
        private String _PATHXML_STATUS_SERVICO;
        private String _PATHXML_NFE;
        private String _PATHXML_CANCELAMENTO;
        private String _PATHXML_INUTILIZACAO;
        private String _PATHXML_LOTE_NFE;
        /// <summary>
        /// Loaded once at construction, so this keeps the value the row had then even if the column
        /// is later changed in the database.
        /// </summary>
        private Int32 _ID_ULT_LOTE;
        private String _UF_EMISSAO;

        public String PATH_CERTIFICADO_DIGITAL
        {
            get { return _PATH_CERTIFICADO_DIGITAL; }
        }
        public String VERSAO_DADOS
        {
            get { return _VERSAO_DADOS; }
        }

        public String PATHXML_STATUS_SERVICO
        {
            get { return _PATHXML_STATUS_SERVICO; }
        }
        public String PATHXML_NFE
        {
            get { return _PATHXML_NFE; }
        }
        public String PATHXML_CANCELAMENTO
        {
            get { return _PATHXML_CANCELAMENTO; }
        }
        public String PATHXML_INUTILIZACAO
        {
            get { return _PATHXML_INUTILIZACAO; }
        }
        public String PATHXML_LOTE_NFE
        {
            get { return _PATHXML_LOTE_NFE; }
        }
        /// <summary>
        /// The public name ends in 1 while the field and the column do not, so callers use
        /// ID_ULT_LOTE1 to read the ID_ULT_LOTE column's value.
        /// </summary>
        public Int32 ID_ULT_LOTE1
        {
            get { return _ID_ULT_LOTE; }
        }
        public String UF_EMISSAO
        {
            get { return _UF_EMISSAO; }
        }
        private String _LICENCA_FLEXDOCS;
        public String LICENCA_FLEXDOCS
        {
            get { return _LICENCA_FLEXDOCS; }
        }

        //Alterado 26.04
        private String _HAB_IMP_AUTOMATICA_DANFE;
        /// <summary>
        /// Held as text rather than bool, like the other HAB_, NEGRITO_ and DESTACA_ settings;
        /// callers compare against whatever text the column stores.
        /// </summary>
        public String HAB_IMP_AUTOMATICA_DANFE
        {
            get { return _HAB_IMP_AUTOMATICA_DANFE; }
        }

        private String _PATH_LOGOTIPO;
        public String PATH_LOGOTIPO
        {
            get { return _PATH_LOGOTIPO; }
        }

        private String _HAB_PADRAO_ENCAIX_DANFE;
        public String HAB_PADRAO_ENCAIX_DANFE
        {
            get { return _HAB_PADRAO_ENCAIX_DANFE; }
        }

        private Int32 _TIPO_IMP_DANFE;
        /// <summary>
        /// An Int32 code taken straight from the TIPO_IMP_DANFE column; this class does not check
        /// its range, so any stored number is passed through.
        /// </summary>
        public Int32 TIPO_IMP_DANFE1
        {
            get { return _TIPO_IMP_DANFE; }
        }

        private Int32 _QTD_VIAS_DANFE;
        /// <summary>
        /// Stays 0 when the parameterless constructor is used, because nothing assigns it there.
        /// </summary>
        public Int32 QTD_VIAS_DANFE1
        {
            get { return _QTD_VIAS_DANFE; }
        }
        private String _PATHXML_DISTRIBUICAONFE;

        public String PATHXML_DISTRIBUICAONFE
        {
            get { return _PATHXML_DISTRIBUICAONFE; }
        }

        /// <summary>
        /// HOST, USUARIO, CORPO, PASSWORD and PORTA_EMAIL all come from columns of the same names
        /// in the same row; PORTA_EMAIL is the only one of them read as Int32.
        /// </summary>
        private String _HOST;
        public String HOST
        {
            get { return _HOST; }
        }
        private String _USUARIO;
        public String USUARIO
        {
            get { return _USUARIO; }
        }

        private String _CORPO;
        public String CORPO
        {
            get { return _CORPO; }
        }

        private String _PASSWORD;
        public String PASSWORD
        {
            get { return _PASSWORD; }
        }
   


        /// <summary>
        /// Filled from the NFE_COD_DIV column of the returned row, not copied from the
        /// constructor's pCOD_DIV argument, so it holds whatever the procedure returns.
        /// </summary>
        private int _NFE_COD_DIV;
        public int NFE_COD_DIV1
        {
            get { return _NFE_COD_DIV; }
        }

        private String _EMAIL_ALTERNATIVO;
        public String EMAIL_ALTERNATIVO
        {
            get { return _EMAIL_ALTERNATIVO; }
        }

        /// <summary>
        /// TAM_DESCRICAO, TAM_QTD and TAM_VLR_UNIT are stored as String, while TAM_OBS is stored as
        /// Int32; callers needing numbers must convert these three themselves.
        /// </summary>
        private String _TAM_DESCRICAO;
        public String TAM_DESCRICAO
        {
            get { return _TAM_DESCRICAO; }
        }

        private String _TAM_QTD;
        public String TAM_QTD
        {
            get { return _TAM_QTD; }
        }

        private String _TAM_VLR_UNIT;
        public String TAM_VLR_UNIT
        {
            get { return _TAM_VLR_UNIT; }
        }

        private String _NEGRITO_DESCRICAO;
        public String NEGRITO_DESCRICAO
        {
            get { return _NEGRITO_DESCRICAO; }
        }

        private String _NEGRITO_QTD;
        public String NEGRITO_QTD
        {
            get { return _NEGRITO_QTD; }
        }

        private String _NEGRITO_VLR_UNIT;
        public String NEGRITO_VLR_UNIT
        {
            get { return _NEGRITO_VLR_UNIT; }
        }

        private String _ESPACAMENTO_ITENS;
        public String ESPACAMENTO_ITENS
        {
            get { return _ESPACAMENTO_ITENS; }
        }

        private String _HAB_INFO_FIL_IMPRESSAO;
        public String HAB_INFO_FIL_IMPRESSAO
        {
            get { return _HAB_INFO_FIL_IMPRESSAO; }
        }

        private String _URL_WSNOSSANFE;
        public String URL_WSNOSSANFE
        {
            get { return _URL_WSNOSSANFE; }
        }

        private String _ID_AUTENTICACAO_CLI;
        public String ID_AUTENTICACAO_CLI
        {
            get { return _ID_AUTENTICACAO_CLI; }
        }

        private String _NOSSANFE_ATIVA;
        public String NOSSANFE_ATIVA
        {
            get { return _NOSSANFE_ATIVA; }
        }

        private int _PORTA_EMAIL;
        public int PORTA_EMAIL
        {
            get { return _PORTA_EMAIL; }
        }

        #region ### Alterado 16.03.2015 - Panalink ###
        private String _INTEGRACAO_PANALINK;
        public String INTEGRACAO_PANALINK
        {
            get { return _INTEGRACAO_PANALINK; }
        }
        #endregion

        #region ### Alterado 23.07.2015 - Lei da Transparência ###
        private String _LEI_TRANSPARENCIA;
        public String LEI_TRANSPARENCIA
        {
            get { return _LEI_TRANSPARENCIA; }
        }

        /// <summary>
        /// Read with an Int32 cast, so the converter must hand back a boxed Int32 for this column
        /// or construction fails.
        /// </summary>
        private int _VALOR_TRIB_LEI_TRANSP;
        public int VALOR_TRIB_LEI_TRANSP
        {
            get { return _VALOR_TRIB_LEI_TRANSP; }
        }

        private int _TIPO_CALC_TRIB_LEI_TRANSP;
        public int TIPO_CALC_TRIB_LEI_TRANSP
        {
            get { return _TIPO_CALC_TRIB_LEI_TRANSP; }
        }

        private String _DESCRICAO_TRIB_LEI_TRANSP;
        public String DESCRICAO_TRIB_LEI_TRANSP
        {
            get { return _DESCRICAO_TRIB_LEI_TRANSP; }
        }

        #endregion

        #region ### Alterado 17.08.2015 - Para implemetar TAG de Transportadora (Motorista) na impressão Danfe ###
        private String _IMP_MOTORISTA_DANFE;
        public String IMP_MOTORISTA_DANFE
        {
            get { return _IMP_MOTORISTA_DANFE; }
        }
        #endregion

        #region ### Alterado 23.03.2016 - Para implemetar informações relacionadas as fatas diferenciadas nas Informações Complementares - Danfe retrato ###
        private String _IMP_COND_PAGTO_DANFE;
        public String IMP_COND_PAGTO_DANFE
        {
            get { return _IMP_COND_PAGTO_DANFE; }
        }
        #endregion

        #region ### Alterado 21.04.2016 - Solicitação Carta de Correção ###
        private String _PATHXML_CCE;
        public String PATHXML_CCE
        {
            get { return _PATHXML_CCE; }
        }
        #endregion

        #region ### Alterado 21.04.2016 - Solicitação Lei da Transparência, imprimir valores dos tributos dos itens ###
        /// <summary>
        /// Unlike LEI_TRANSPARENCIA, which is a String, this setting is an Int32.
        /// </summary>
        private Int32 _IMP_ITEM_TRIB_LEI_TRANSP;
        public Int32 IMP_ITEM_TRIB_LEI_TRANSP
        {
            get { return _IMP_ITEM_TRIB_LEI_TRANSP; }
        }
        #endregion

        #region ### Alterado 21.07.2016 - Solicitação, imprimir DANFE nas notas de distribuição ###
        private String _HAB_ENVIO_PDF_DANFE_DISTRIBUICAO;

        public String HAB_ENVIO_PDF_DANFE_DISTRIBUICAO
        {
            get { return _HAB_ENVIO_PDF_DANFE_DISTRIBUICAO; }
        }

        #endregion

        #region ### Alterado 03.02.2017 - Destacar Data de Saída da mercadoria NF ###

        private String _DESTACA_DT_SAIDA;
        public String DESTACA_DT_SAIDA
        {
            get { return _DESTACA_DT_SAIDA; }
        }

        #endregion

        #region ### Alterado 28.03.2017 - Trazer informação de Placa de Veículo ###
        private String _DESTACA_PLACA_VEICULO;
        public String DESTACA_PLACA_VEICULO
        {
            get { return _DESTACA_PLACA_VEICULO; }
        }

        #endregion

        #region ### Alteração 05.07.2017 - Exbir CNPJ/CPF no Canhoto de Entrega ###

        private Int32 _TIPO_EXIB_CLI_CANHOTO;
        public Int32 TIPO_EXIB_CLI_CANHOTO
        {
            get { return _TIPO_EXIB_CLI_CANHOTO; }
        }
        #endregion

        #region ### Alteração 23.10.17 - Enviar XML Automaticamente outra máquina através ExecutavelXML ###
        private String _ENVIA_XML_AUTOMATICO;
        public String ENVIA_XML_AUTOMATICO
        {
            get { return _ENVIA_XML_AUTOMATICO; }
        }
        #endregion

        #region ### Alteração 25.10.17 - Adicionar Parâmetro tipo de arquivo para Cancelamento ###
        /// <summary>
        /// An Int32 code loaded from TIPO_ARQ_CANCELAMENTO; its meaning is decided by the code that
        /// reads it.
        /// </summary>
        private Int32 _TIPO_ARQ_CANCELAMENTO;
        public Int32 TIPO_ARQ_CANCELAMENTO
        {
            get { return _TIPO_ARQ_CANCELAMENTO; }
        }
        #endregion

        #region ### MDFe (Manifesto Documento Fiscal Eletrônico) ###
        
        /// <summary>
        /// The four MDFe folders are separate String columns; each property returns only its own
        /// column's value.
        /// </summary>
        private String _PATHXML_MDFE;
        public String PATHXML_MDFE
        {
            get { return _PATHXML_MDFE; }
        }

        private String _PATHXML_MDFEDISTRIBUICAO;
        public String PATHXML_MDFEDISTRIBUICAO
        {
            get { return _PATHXML_MDFEDISTRIBUICAO; }
        }
        private String _PATHXML_MDFEENCERRADOS;
        public String PATHXML_MDFEENCERRADOS
        {
            get { return _PATHXML_MDFEENCERRADOS; }
        }

        private String _PATHXML_MDFECANCELADOS;
        public String PATHXML_MDFECANCELADOS
        {
            get { return _PATHXML_MDFECANCELADOS; }
        }

        private Int32 _TIPO_IMP_DAMDFE;
        public Int32 TIPO_IMP_DAMDFE
        {
            get { return _TIPO_IMP_DAMDFE; }
        }

        /// <summary>
        /// A separate column from LICENCA_FLEXDOCS, so the NFe and MDFe values can differ for the
        /// same division.
        /// </summary>
        private String _LICENCA_FLEXDOCS_MDFE;
        public String LICENCA_FLEXDOCS_MDFE
        {
            get { return _LICENCA_FLEXDOCS_MDFE; }
        }


        #endregion

        #region ### NFCe ###
        /// <summary>
        /// NFCE_CSC and NFCE_CSC_ID are both kept as String, so an identifier with leading zeros
        /// keeps them.
        /// </summary>
        private String _NFCE_CSC;
        public String NFCE_CSC
        {
            get { return _NFCE_CSC; }
        }

        private String _NFCE_CSC_ID;
        public String NFCE_CSC_ID
        {
            get { return _NFCE_CSC_ID; }
        }

        #endregion

        #region ### Alterações Gerais ###
        private int _TAM_OBS;
        public int TAM_OBS
        {
            get { return _TAM_OBS; }
        }

        private String _NEGRITO_OBS;
        public String NEGRITO_OBS
        {
            get { return _NEGRITO_OBS; }
        }
        #endregion

        #region ### Alterações de 26.10.18 - Parametro qtd notas por Lote

        /// <summary>
        /// The field is declared Int32 and the property int; both are the same type, so no
        /// conversion happens.
        /// </summary>
        private Int32 _QTD_NF_LOTE;
        public int QTD_NF_LOTE
        {
            get { return _QTD_NF_LOTE; }
        }

        #endregion

        #region ### Novas alterações em 10.05.2019 - FCP (Fundo de Combate a Pobreza) DESTAQUE em campo partilha de tributos para ICMS interestadual ### Tributação estadual substituição tributária

        private string _DESCRICAO_FCP;
        public string DESCRICAO_FCP
        {
            get { return _DESCRICAO_FCP; }
        }

        private int _TIPO_CALC_FCP;
        public int TIPO_CALC_FCP
        {
            get { return _TIPO_CALC_FCP; }
        }
        
        #endregion

        #region #### Novas alterações em 09.10.2019 - Tag_IndPag informa condição pgto. de entra NF (Nota Própria) ###

        private string _ENVIA_IND_PAG;
        public string  ENVIA_IND_PAG
        { 
            get { return _ENVIA_IND_PAG; }
        }

        #endregion

        #region #### ENVIA_DUP_MERCANTIL - Nova alterações em 18.10.2019 ###

        private string _ENVIA_DUP_MERCANTIL;
        public string ENVIA_DUP_MERCANTIL
        {
            get { return _ENVIA_DUP_MERCANTIL; }
        }

        #endregion

        #endregion

        #region ### CONSTRUTORES ###
        /// <summary>
        /// Builds an instance without touching the database; every property then returns null or 0.
        /// </summary>
        public NFeParametros() { }

        public NFeParametros(int ID_JOB, int pCOD_DIV)
        {
            try
            {
                // The using block disposes the connection when it exits, whether normally or
                // through an exception, and this happens before the catch below runs.
                using (CAD_MSSQL.Conexao NFe = new CAD_MSSQL.Conexao())
                {
                    //carregando dados do servidor desse registro especifico de divisão
                    CAD_MSSQL.Comando cmd = new CAD_MSSQL.Comando(NFe, "PRC_AFVC_NFE_PARAMETROS");
                    // The parameter name must match the one the stored procedure declares,
                    // including the @ prefix.
                    cmd.AddParametro("@PCOD_DIV", pCOD_DIV);
                    
                    // The object returned for CSB.ReturnType.DataReader is cast to IDataReader;
                    // any other type fails the cast here and is reported through the catch.
                    IDataReader dr = (IDataReader)cmd.ExecutaStoredProc(CSB.ReturnType.DataReader);
                    // Read moves to the first row and returns false when the procedure returns no
                    // rows; only that first row is used, and any further rows are ignored.
                    if (!dr.Read())
                    {
                        // The reader is closed before throwing because the throw leaves the using
                        // block and nothing later in this method touches dr.
                        dr.Close();
                        // This exception is caught by the handler below, so the caller sees it
                        // wrapped with the common prefix and not under this message alone.
                        throw new Exception("NFe Parâmetros não encontrado");
                    }

                    // Each field takes the column of the same name; the String casts let a null
                    // through unchanged, but any non-string object fails with InvalidCastException
                    // and aborts construction.
                    this._PATH_CERTIFICADO_DIGITAL = (String)CSB.Converter.DataReaderToVar(dr, "PATH_CERTIFICADO_DIGITAL", DbType.String);
                    this._VERSAO_DADOS = (String)CSB.Converter.DataReaderToVar(dr, "VERSAO_DADOS", DbType.String);
                    this._PATHXML_STATUS_SERVICO = (String)CSB.Converter.DataReaderToVar(dr, "PATHXML_STATUS_SERVICO", DbType.String);
                    this._PATHXML_NFE = (String)CSB.Converter.DataReaderToVar(dr, "PATHXML_NFE", DbType.String);
                    this._PATHXML_CANCELAMENTO = (String)CSB.Converter.DataReaderToVar(dr, "PATHXML_CANCELAMENTO", DbType.String);
                    this._PATHXML_INUTILIZACAO = (String)CSB.Converter.DataReaderToVar(dr, "PATHXML_INUTILIZACAO", DbType.String);
                    this._PATHXML_LOTE_NFE = (String)CSB.Converter.DataReaderToVar(dr, "PATHXML_LOTE_NFE", DbType.String);
                    // The (Int32) cast unboxes, so it only succeeds on a boxed Int32: a boxed
                    // Int64 or Decimal throws InvalidCastException, and a null throws
                    // NullReferenceException.
                    this._ID_ULT_LOTE = (Int32)CSB.Converter.DataReaderToVar(dr, "ID_ULT_LOTE", DbType.Int32);
                    this._UF_EMISSAO = (String)CSB.Converter.DataReaderToVar(dr, "UF_EMISSAO", DbType.String);
                    this._LICENCA_FLEXDOCS = (String)CSB.Converter.DataReaderToVar(dr, "LICENCA_FLEXDOCS", DbType.String);

                    this._HAB_IMP_AUTOMATICA_DANFE = (String)CSB.Converter.DataReaderToVar(dr, "HAB_IMP_AUTOMATICA_DANFE", DbType.String);
                    this._PATH_LOGOTIPO = (String)CSB.Converter.DataReaderToVar(dr, "PATH_LOGOTIPO", DbType.String);
                    this._HAB_PADRAO_ENCAIX_DANFE = (String)CSB.Converter.DataReaderToVar(dr, "HAB_PADRAO_ENCAIX_DANFE", DbType.String);
                    this._TIPO_IMP_DANFE = (Int32)CSB.Converter.DataReaderToVar(dr, "TIPO_IMP_DANFE", DbType.Int32);
                    // The (int) cast here is the same unboxing as (Int32) above, with the same
                    // rules on type and null.
                    this._QTD_VIAS_DANFE = (int)CSB.Converter.DataReaderToVar(dr, "QTD_VIAS_DANFE", DbType.Int32);
                    this._PATHXML_DISTRIBUICAONFE = (String)CSB.Converter.DataReaderToVar(dr, "PATHXML_DISTRIBUICAONFE", DbType.String);
                    this._HOST = (String)CSB.Converter.DataReaderToVar(dr, "HOST", DbType.String);
                    this._USUARIO = (String)CSB.Converter.DataReaderToVar(dr, "USUARIO", DbType.String);
                    this._CORPO = (String)CSB.Converter.DataReaderToVar(dr, "CORPO", DbType.String);
                    this._PASSWORD = (String)CSB.Converter.DataReaderToVar(dr, "PASSWORD", DbType.String);
                    // Overwrites nothing from the argument; if the procedure returns a division
                    // code different from pCOD_DIV, NFE_COD_DIV1 reports the returned one.
                    this._NFE_COD_DIV = (int)CSB.Converter.DataReaderToVar(dr, "NFE_COD_DIV", DbType.Int32);
                    this._EMAIL_ALTERNATIVO = (String)CSB.Converter.DataReaderToVar(dr, "EMAIL_ALTERNATIVO", DbType.String);
                    this._TAM_DESCRICAO = (String)CSB.Converter.DataReaderToVar(dr, "TAM_DESCRICAO", DbType.String);
                    this._TAM_QTD = (String)CSB.Converter.DataReaderToVar(dr, "TAM_QTD", DbType.String);
                    this._TAM_VLR_UNIT = (String)CSB.Converter.DataReaderToVar(dr, "TAM_VLR_UNIT", DbType.String);
                    this._NEGRITO_DESCRICAO = (String)CSB.Converter.DataReaderToVar(dr, "NEGRITO_DESCRICAO", DbType.String);
                    this._NEGRITO_QTD = (String)CSB.Converter.DataReaderToVar(dr, "NEGRITO_QTD", DbType.String);
                    this._NEGRITO_VLR_UNIT = (String)CSB.Converter.DataReaderToVar(dr, "NEGRITO_VLR_UNIT", DbType.String);
                    this._ESPACAMENTO_ITENS = (String)CSB.Converter.DataReaderToVar(dr, "ESPACAMENTO_ITENS", DbType.String);
                    this._HAB_INFO_FIL_IMPRESSAO = (String)CSB.Converter.DataReaderToVar(dr, "HAB_INFO_FIL_IMPRESSAO", DbType.String);
                    this._URL_WSNOSSANFE = (String)CSB.Converter.DataReaderToVar(dr, "URL_WSNOSSANFE", DbType.String);
                    this._ID_AUTENTICACAO_CLI = (String)CSB.Converter.DataReaderToVar(dr, "ID_AUTENTICACAO_CLI", DbType.String);
                    this._NOSSANFE_ATIVA = (String)CSB.Converter.DataReaderToVar(dr, "NOSSANFE_ATIVA", DbType.String);
                    // Another Int32 unboxing; a port column returned with a non-Int32 type stops
                    // the whole load, leaving no partly filled instance for the caller.
                    this._PORTA_EMAIL = (int)CSB.Converter.DataReaderToVar(dr, "PORTA_EMAIL", DbType.Int32);

                    this._INTEGRACAO_PANALINK = (String)CSB.Converter.DataReaderToVar(dr, "INTEGRACAO_PANALINK", DbType.String);

                    this._LEI_TRANSPARENCIA = (String)CSB.Converter.DataReaderToVar(dr, "LEI_TRANSPARENCIA", DbType.String);
                    this._VALOR_TRIB_LEI_TRANSP = (int)CSB.Converter.DataReaderToVar(dr, "VALOR_TRIB_LEI_TRANSP", DbType.Int32);
                    this._TIPO_CALC_TRIB_LEI_TRANSP = (int)CSB.Converter.DataReaderToVar(dr, "TIPO_CALC_TRIB_LEI_TRANSP", DbType.Int32);
                    this._DESCRICAO_TRIB_LEI_TRANSP = (String)CSB.Converter.DataReaderToVar(dr, "DESCRICAO_TRIB_LEI_TRANSP", DbType.String);
                    this._IMP_MOTORISTA_DANFE = (String)CSB.Converter.DataReaderToVar(dr, "IMP_MOTORISTA_DANFE", DbType.String);
                    this._IMP_COND_PAGTO_DANFE = (String)CSB.Converter.DataReaderToVar(dr, "IMP_COND_PAGTO_DANFE", DbType.String);
                    
                    this._PATHXML_CCE = (String)CSB.Converter.DataReaderToVar(dr, "PATHXML_CCE", DbType.String);

                    this._IMP_ITEM_TRIB_LEI_TRANSP = (int)CSB.Converter.DataReaderToVar(dr, "IMP_ITEM_TRIB_LEI_TRANSP", DbType.Int32);

                    this._HAB_ENVIO_PDF_DANFE_DISTRIBUICAO = (String)CSB.Converter.DataReaderToVar(dr, "HAB_ENVIO_PDF_DANFE_DISTRIBUICAO", DbType.String);

                    this._DESTACA_DT_SAIDA = (String)CSB.Converter.DataReaderToVar(dr, "DESTACA_DT_SAIDA", DbType.String);

                    this._DESTACA_PLACA_VEICULO = (String)CSB.Converter.DataReaderToVar(dr, "DESTACA_PLACA_VEICULO", DbType.String);

                    this._TIPO_EXIB_CLI_CANHOTO = (int)CSB.Converter.DataReaderToVar(dr, "TIPO_EXIB_CLI_CANHOTO", DbType.Int32);

                    this._ENVIA_XML_AUTOMATICO = (String)CSB.Converter.DataReaderToVar(dr, "ENVIA_XML_AUTOMATICO", DbType.String);

                    this._TIPO_ARQ_CANCELAMENTO = (int)CSB.Converter.DataReaderToVar(dr, "TIPO_ARQ_CANCELAMENTO", DbType.Int32);

                    //MDFe (Manifesto Documento Fiscal Eletrônico)
                    this._PATHXML_MDFE = (String)CSB.Converter.DataReaderToVar(dr, "PATHXML_MDFE", DbType.String);
                    // The MDFe folders and license are read from the same row as the NFe settings,
                    // so one procedure call fills both groups.
                    this._PATHXML_MDFEDISTRIBUICAO = (String)CSB.Converter.DataReaderToVar(dr, "PATHXML_MDFEDISTRIBUICAO", DbType.String);
                    this._PATHXML_MDFEENCERRADOS = (String)CSB.Converter.DataReaderToVar(dr, "PATHXML_MDFEENCERRADOS", DbType.String);
                    this._PATHXML_MDFECANCELADOS = (String)CSB.Converter.DataReaderToVar(dr, "PATHXML_MDFECANCELADOS", DbType.String);
                    // TIPO_IMP_DAMDFE follows the same Int32 unboxing rule as TIPO_IMP_DANFE.
                    this._TIPO_IMP_DAMDFE = (Int32)CSB.Converter.DataReaderToVar(dr, "TIPO_IMP_DAMDFE", DbType.Int32);
                    this._LICENCA_FLEXDOCS_MDFE = (String)CSB.Converter.DataReaderToVar(dr, "LICENCA_FLEXDOCS_MDFE", DbType.String);

                    // The two NFCe values are read as strings and stored without trimming or
                    // checking.
                    this._NFCE_CSC = (String)CSB.Converter.DataReaderToVar(dr, "NFCE_CSC", DbType.String);
                    this._NFCE_CSC_ID = (String)CSB.Converter.DataReaderToVar(dr, "NFCE_CSC_ID", DbType.String);

                    #region ### Alterações Gerais ###
                    // TAM_OBS is the one TAM_ setting read as Int32, so its column must come back
                    // as a boxed Int32, unlike TAM_DESCRICAO and its siblings.
                    this._TAM_OBS = (int)CSB.Converter.DataReaderToVar(dr, "TAM_OBS", DbType.Int32);
                    this._NEGRITO_OBS = (String)CSB.Converter.DataReaderToVar(dr, "NEGRITO_OBS", DbType.String);
                    // Read the same way as the other Int32 columns; no minimum is enforced, so a 0
                    // from the row is kept as 0.
                    this._QTD_NF_LOTE = (int)CSB.Converter.DataReaderToVar(dr, "QTD_NF_LOTE", DbType.Int32);
                    this._DESCRICAO_FCP = (String)CSB.Converter.DataReaderToVar(dr, "DESCRICAO_FCP", DbType.String);
                    this._TIPO_CALC_FCP = (int)CSB.Converter.DataReaderToVar(dr, "TIPO_CALC_FCP", DbType.Int32);
                    this._ENVIA_IND_PAG = (String)CSB.Converter.DataReaderToVar(dr, "ENVIA_IND_PAG", DbType.String);
                    // Last column read; when it succeeds, the using block ends and the connection
                    // is disposed with every field filled.
                    this._ENVIA_DUP_MERCANTIL = (String)CSB.Converter.DataReaderToVar(dr, "ENVIA_DUP_MERCANTIL", DbType.String);
					
                    #endregion
					
                }

            }
            catch (Exception er)
            {
                // Any failure, including the not-found case, becomes a plain Exception carrying
                // only the message text; for example, no row gives "Erro: problema ao buscar dados
                // de NFeParametros. Msg. Orig.: NFe Parâmetros não encontrado".
                throw new Exception("Erro: problema ao buscar dados de NFeParametros. Msg. Orig.: " + er.Message);
            }
        }
        #endregion

    }
}
