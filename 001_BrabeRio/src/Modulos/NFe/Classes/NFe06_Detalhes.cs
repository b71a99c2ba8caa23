/*
 * Builds the item part of an electronic invoice's XML for one invoice, which is identified by
 * company, division, number and series. The public constructor lists the invoice's item rows. For
 * each row it builds a detItens object, whose constructor collects product, tax and
 * additional-info data through stored procedures and SQL queries, each opened on its own Conexao.
 * Every nested class reads one row in its constructor and turns it into a tag string in GeraTag
 * through a NFe_Util_2G.Util builder. detItens joins product, tax and additional info through
 * detalhe310, and det02_Imposto joins ICMS, PIS, COFINS and the optional ICMSUFDest through
 * impostoNT2015003. The item tags are appended in reader order to TagDetalhes, and all database
 * work runs inside constructors, so any failure aborts the whole object with an exception whose
 * message collects the prefix of each wrapping handler.
 */
using System;
using System.Data;

using CSB;
using CAD_MSSQL;
using NFe_Util_2G;

namespace BrabeRio.Modulos.NFe.Classes
{
    /// <summary>
    /// All of the work happens in the parameterised constructor; once it returns, TagDetalhes holds
    /// the finished concatenated det tags for every item row that was found, and the object has no
    /// further behaviour.
    /// </summary>
    public class NFe06_Detalhes
    {
        #region Declaração de Variáveis
        // --| Propriedades
        private int ID_JOB { get; set; }
        /// <summary>
        /// Like ID_JOB and the other keys below, these private properties are declared but not
        /// assigned by the constructor, which works only from its parameters.
        /// </summary>
        private int COD_EMP { get; set; }
        private int COD_DIV { get; set; }

        private int NUM_NF { get; set; }
        private string SERIE_NF { get; set; }

        /// <summary>
        /// Starts as null and grows by string concatenation, one det tag per item. If the invoice
        /// has no item rows, the loop never runs and the property stays null. The parameterless
        /// constructor also leaves it null.
        /// </summary>
        public string TagDetalhes { get; set; }

        #endregion

        #region Construtores

        /// <summary>
        /// Creates an empty instance without touching the database, so TagDetalhes stays null.
        /// </summary>
        public NFe06_Detalhes() { }

        /// <summary>
        /// Construtor responsável por gerar o grupo de Detalhes da NFe
        /// </summary>
        /// <param name="pID_JOB">Identificador do Job</param>
        /// <param name="pCOD_EMP">Cod. Empresa</param>
        /// <param name="pCOD_DIV">Cod. Divisão</param>
        /// <param name="pNUM_NF">Num. NF</param>
        /// <param name="pSERIE_NF">Serien NF</param>
        public NFe06_Detalhes(
            int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF)
        {
            // --| Conexão ao Banco de Dados
            Conexao myCon = new Conexao();

            // The outer try wraps every failure with the "Erro ao gerar dados XML Itens" prefix,
            // and its finally disposes the connection on both success and failure.
            try
            {
                // -- Pegar os itens da nota
                string SQL =
                    "SELECT " +
                        "COD_EMP, COD_DIV, COD_LANC, ITEM, PRODUTO " +
                    "FROM " +
                        "NF_LANC_ITEM " +
                    "WHERE " +
                        "COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV " +
                        "AND COD_LANC = (SELECT COD_LANC FROM NF_LANC WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV " +
                                                                        "AND NF = @PNUM_NF AND SERIE = @PSERIE_NF) ";


                // -- Montar grupo de itens
                Comando myCmdDep = new Comando(myCon, SQL);
                // The named parameters are bound by name, so @PCOD_EMP and @PCOD_DIV can each be
                // used twice in the SQL (outer filter and subquery) while being added only once.
                myCmdDep.AddParametro("@PCOD_EMP", pCOD_EMP);
                myCmdDep.AddParametro("@PCOD_DIV", pCOD_DIV);
                myCmdDep.AddParametro("@PNUM_NF", pNUM_NF);
                // The series is the only string key. It is added with the same ParameterSize
                // option that every other call in this file uses for it.
                myCmdDep.AddParametro("@PSERIE_NF", pSERIE_NF, ParameterSize.Parametro3);
                // The subquery resolves the invoice number and series to a single COD_LANC. If no
                // NF_LANC row matches, the subquery yields NULL, "COD_LANC = NULL" matches nothing
                // and the reader is empty. If more than one row matched, SQL Server would refuse
                // the scalar subquery and the error would surface through the outer catch. The
                // query has no ORDER BY, so the item order is whatever the server returns.
                IDataReader drDep = (IDataReader)myCmdDep.ExecutaQuery(ReturnType.DataReader);

                // --| Percorrer
                try
                {
                    // ct is the item's position in the XML and is independent of the ITEM column.
                    // For example, rows with ITEM 5 and ITEM 7 become nItem 1 and nItem 2.
                    int ct = 1;
                    // Each Read advances to the next item row. Everything for that item, including
                    // seven or more extra database calls inside detItens, runs before the next row
                    // is read.
                    while (drDep.Read())
                    {
                        // ITEM is passed twice in different roles: the database item number
                        // (pNF_ITEM) is used for every lookup, and the counter ct (pXML_ITEM)
                        // becomes the tag's item number. PRODUTO is read as text and parsed with
                        // int.Parse, so a non-numeric product code such as "A12" throws
                        // FormatException here, and the whole invoice fails.
                        detItens det = new detItens(
                            // -- Parametros
                            pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF,
                            //-- Grupo I
                            (int)Converter.DataReaderToVar(drDep, "COD_LANC", DbType.Int32),
                            (int)Converter.DataReaderToVar(drDep, "ITEM", DbType.Int32),
                            ct, int.Parse((string)Converter.DataReaderToVar(drDep, "PRODUTO", DbType.String)));

                        // Concatenation onto a null string treats the null as empty, so the first
                        // item's tag becomes the whole value. Later tags are appended after it in
                        // row order.
                        TagDetalhes += det.GeraTag();

                        // The counter only advances after the item's tag has been appended, so a
                        // failed item leaves no gap because the constructor aborts instead.
                        ct += 1;
                    }
                }
                catch (Exception objException)
                {
                    // Re-raises with the message text only, so the original exception type and
                    // stack are not carried. The outer catch then adds its prefix.
                    throw new Exception(objException.Message);
                }
            }
            catch (Exception ex)
            {
                // Final message shape, traced for a missing ICMS row: det03_ICMS throws "NFe
                // Parâmetros não encontrado", det02_Imposto prefixes "Erro ao gerar grupo de
                // impostos de produto. Msg. Orig.: ", and this line prefixes "Erro ao gerar dados
                // XML Itens. Msg. Orig.: " to that whole text.
                throw new Exception("Erro ao gerar dados XML Itens. Msg. Orig.: " + ex.Message);
            }
            finally
            {
                // myCon is assigned before the try, so this check always finds it set and disposes
                // it whether the loop finished or threw.
                if (myCon != null)
                    myCon.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// One invoice item. The constructor builds the product group, the tax group and the
        /// additional product info in that order, and GeraTag combines them into the item's det tag
        /// with detalhe310.
        /// </summary>
        private class detItens
        {

            #region Parametros de Pesquisa

            /// <summary>
            /// Lookup keys kept on the instance because InfAdicGeraTag reads them from the fields
            /// instead of taking parameters.
            /// </summary>
            private int ID_JOB { get; set; }
            private int COD_EMP { get; set; }
            private int COD_DIV { get; set; }
            private int NUM_NF { get; set; }
            private string SERIE_NF { get; set; }

            /// <summary>
            /// NF_ITEM is the item number stored in the database, and COD_PROD is the numeric
            /// product code parsed from PRODUTO. Both are keys for InfAdicGeraTag's procedure call.
            /// </summary>
            private int NF_ITEM { get; set; }
            private int COD_PROD { get; set; }


            #endregion

            #region Declaração de Variáveis

            /// <summary>
            /// Position of the item in the XML, taken from the outer loop counter and not from the
            /// database item number.
            /// </summary>
            private int nItem { get; set; }
            /// <summary>
            /// produto, imposto and infAdprod hold finished XML fragments produced by
            /// det01_Produto.GeraTag, det02_Imposto.GeraTag and InfAdicGeraTag respectively.
            /// </summary>
            private string produto { get; set; }
            private string imposto { get; set; }
            private string infAdprod { get; set; }
            /// <summary>
            /// Both return values are set to 0.00 in the constructor and passed unchanged to
            /// detalhe310.
            /// </summary>
            private double pDevol_Opc { get; set; }
            private double vIPIDevol_Opc { get; set; }

            #endregion

            /// <summary>
            /// Construtor do grupo de detalhes do item
            /// </summary>
            public detItens() { }
            /// <summary>
            /// Parameters come in three groups: the invoice key shared by every lookup, the
            /// database item and product keys used for queries, and pXML_ITEM, which is only used
            /// as the tag's item number.
            /// </summary>
            public detItens(
                // -- Parametros Comuns
                int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF,
                // -- Parametros de Pesquisa
                int pCOD_LANC, int pNF_ITEM, int pXML_ITEM, int pCOD_PROD)
            {
                // Any failure in a sub-group constructor or tag builder is caught below and
                // re-raised with only its message text.
                try
                {
                    // -- Grupo 03 - Informações do produto de serviço
                    det01_Produto det01 = new det01_Produto(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF, pNF_ITEM, pCOD_PROD);

                    // -- Grupo M - Impostos
                    det02_Imposto det02 = new det02_Imposto(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF, pNF_ITEM, pCOD_PROD);

                    // -- Parametros de Pesquisa
                    this.ID_JOB = pID_JOB;
                    // These assignments must stay ahead of InfAdicGeraTag, which reads COD_EMP,
                    // COD_DIV, NUM_NF, SERIE_NF, NF_ITEM and COD_PROD from the fields. Moving that
                    // call above them would send zeros and a null series to the procedure.
                    this.COD_EMP = pCOD_EMP;
                    this.COD_DIV = pCOD_DIV;
                    this.NUM_NF = pNUM_NF;
                    this.SERIE_NF = pSERIE_NF;

                    this.NF_ITEM = pNF_ITEM;
                    this.COD_PROD = pCOD_PROD;

                    // -- Propriedades
                    this.nItem = pXML_ITEM;

                    // -- Tag: produto
                    this.produto = det01.GeraTag();

                    // -- Tag: imposto
                    this.imposto = det02.GeraTag();

                    // -- Tag: infAdProd
                    infAdprod = InfAdicGeraTag();

                    // -- Campos obrigatórios em caso de devolucao
                    pDevol_Opc = 0.00;
                    vIPIDevol_Opc = 0.00;

                }
                catch (Exception ex)
                {
                    // Keeps only the message text, so a message already prefixed by det02_Imposto
                    // or InfAdicGeraTag reaches the outer constructor unchanged.
                    throw new Exception(ex.Message);
                }
            }

            /// <summary>
            /// Returns the additional product information text for this item. It calls
            /// PRC_AFVC_NFE_PARAXML_INFADC_PROD with the stored keys and takes the first column of
            /// the first row, and returns string.Empty when the procedure returns no row.
            /// </summary>
            private string InfAdicGeraTag()
            {
                try
                {
                    // The using block disposes the connection on both return paths and when an
                    // exception escapes.
                    using (Conexao myCon = new Conexao())
                    {
                        // The column is read by position 0, so the procedure's first column must
                        // be the text, whatever its name.
                        Comando myCmd = new Comando(myCon, "PRC_AFVC_NFE_PARAXML_INFADC_PROD");
                        myCmd.AddParametro("@PCOD_EMP", COD_EMP);
                        myCmd.AddParametro("@PCOD_DIV", COD_DIV);
                        myCmd.AddParametro("@PNUM_NF", NUM_NF);
                        myCmd.AddParametro("@PSERIE_NF", SERIE_NF, ParameterSize.Parametro3);
                        myCmd.AddParametro("@PNF_ITEM", NF_ITEM);
                        myCmd.AddParametro("@PCOD_PROD", COD_PROD);

                        // -- Executa a procedure
                        IDataReader dr = (IDataReader)myCmd.ExecutaStoredProc(ReturnType.DataReader);

                        // Only the first row is read. Extra rows, if any, are ignored, and having
                        // no row is not an error here, unlike the other groups.
                        if (dr.Read())
                            return (string)Converter.DataReaderToVar(dr, 0, DbType.String);
                        else
                            return string.Empty;

                    }
                }
                catch(Exception ex)
                {
                    // Failures here get their own prefix, which then passes unchanged through
                    // detItens' catch and gets the outer "Erro ao gerar dados XML Itens" prefix as
                    // well.
                    throw new Exception("Erro ao gerar Inf. Adicionais do Produto. Msg. Orig.: " + ex.Message);
                }
            }

            /// <summary>
            /// Metodo que gerar e retorna a tag det
            /// </summary>
            public string GeraTag()
            {
                // The value is built by detalhe310 from the item number, the three fragments built
                // in the constructor, and the two return values, which are both 0.00.
                string detalhes = "";

                // Any exception inside detalhe310 is rethrown, so the item's failure reaches the
                // caller.
                try
                {
                    NFe_Util_2G.Util Util = new Util();
                    // A new Util is created for each call. The fragments are passed in the order
                    // detalhe310 expects: item number, product, tax, additional info, then the two
                    // return values.
                    detalhes = Util.detalhe310(nItem, produto, imposto, infAdprod, pDevol_Opc, vIPIDevol_Opc);
                }
                catch (Exception)
                {
                    // A bare throw re-raises the same exception with its original stack, unlike
                    // the constructors that create a new exception from the message.
                    throw;
                }

                return detalhes;
            }

            /// <summary>
            /// Product group of the item. The constructor loads one row from
            /// PRC_AFVC_NFE_PARAXML_ITEM into the fields, and GeraTag passes them to produto400 in
            /// its fixed argument order.
            /// </summary>
            private class det01_Produto
            {

                #region Parametros da Pesquisa
                private int ID_JOB { get; set; }
                private int COD_EMP { get; set; }
                private int COD_DIV { get; set; }
                private int NUM_NF { get; set; }
                private string SERIE_NF { get; set; }

                #endregion

                #region Declaração de Variáveis
                /// <summary>
                /// String fields here are passed to produto400 as text. Fields set to string.Empty
                /// in the constructor become empty arguments, and fields the constructor never
                /// assigns keep their default value.
                /// </summary>
                private string cProd { get; set; }
                private string cEAN { get; set; }
                private string xProd { get; set; }
                private string NCM { get; set; }
                private string NVE_Opc { get; set; }
                private string CEST_Opc { get; set; }
                private string indEscala_Opc { get; set; }
                private string CNPJFab_Opc { get; set; }
                private string cBenef_Opc { get; set; }
                private string EXTIPI { get; set; }
                /// <summary>
                /// Numeric code parsed from the text column CFOP_IT in the constructor.
                /// </summary>
                private int CFOP { get; set; }
                private string uCOM { get; set; }
                /// <summary>
                /// Quantities and unit values are kept as strings exactly as the procedure returns
                /// them. Only vProd and the freight, insurance, discount and other-expense values
                /// are converted to double.
                /// </summary>
                private string qCOM { get; set; }
                private string vUnCOM { get; set; }
                private double vProd { get; set; }
                private string cEANTrib { get; set; }
                private string uTrib { get; set; }
                private string qTrib { get; set; }
                private string vUnTrib { get; set; }
                private double vFrete { get; set; }
                private double vSeg { get; set; }
                private double vDesc { get; set; }
                private double vOutro { get; set; }
                private int indTot { get; set; }
                private string DI { get; set; }
                private string detExport_Opc { get; set; }
                private string DetEspecifico { get; set; }
                private string xPed { get; set; }
                private string nItemPed { get; set; }
                private string nFCI_Opc { get; set; }

                //--| Campos 4.0
                private string rastro_Opc { get; set; }
                #endregion

                /// <summary>
                /// Construtor do grupo I - Produto
                /// </summary>
                public det01_Produto() { }
                /// <summary>
                /// Throws "NFe Parâmetros não encontrado" when the procedure returns no row.
                /// Otherwise it fills the fields from the first row only.
                /// </summary>
                public det01_Produto(
                    int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF,
                    int pNF_ITEM, int pCOD_PROD)
                {
                    try
                    {
                        using (Conexao myCon = new Conexao())
                        {
                            // The procedure is called with the invoice key plus the database item
                            // number and product code. The job id is not sent to the database.
                            Comando myCmd = new Comando(myCon, "PRC_AFVC_NFE_PARAXML_ITEM");
                            myCmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                            myCmd.AddParametro("@PCOD_DIV", pCOD_DIV);
                            myCmd.AddParametro("@PNUM_NF", pNUM_NF);
                            myCmd.AddParametro("@PSERIE_NF", pSERIE_NF, ParameterSize.Parametro3);
                            myCmd.AddParametro("@PNF_ITEM", pNF_ITEM);
                            myCmd.AddParametro("@PCOD_PROD", pCOD_PROD);

                            // -- Executa a procedure
                            IDataReader dr = (IDataReader)myCmd.ExecutaStoredProc(ReturnType.DataReader);

                            // -- Se não existir parâmetros
                            if (!dr.Read())
                            {
                                // The reader is closed before the throw. The using block then
                                // disposes the connection as the exception leaves it.
                                dr.Close();
                                // This message travels up unchanged through this class's catch and
                                // detItens' catch, and gets only the outer constructor's prefix.
                                throw new Exception("NFe Parâmetros não encontrado");
                            }

                            // The keys are stored only after a row was found, so a failed lookup
                            // leaves no partially built object behind.
                            this.ID_JOB = pID_JOB;
                            this.COD_EMP = pCOD_EMP;
                            this.COD_DIV = pCOD_DIV;
                            this.NUM_NF = pNUM_NF;
                            this.SERIE_NF = pSERIE_NF;

                            // -- Propriedades
                            this.cProd = (string)Converter.DataReaderToVar(dr, "PRODUTO", DbType.String);
                            this.cEAN = (string)Converter.DataReaderToVar(dr, "PROCODBAR", DbType.String);
                            this.xProd = (string)Converter.DataReaderToVar(dr, "DESCRICAO", DbType.String);
                            this.NCM = (string)Converter.DataReaderToVar(dr, "NCM_SH", DbType.String);
                            // NVE and EXTIPI are not read from the row. They are always sent as
                            // empty strings.
                            this.NVE_Opc = string.Empty;
                            this.CEST_Opc = (string)Converter.DataReaderToVar(dr, "CEST", DbType.String);
                            this.EXTIPI = string.Empty;
                            // int.Parse accepts a plain numeric text such as "5102", giving 5102,
                            // but throws FormatException on non-numeric text, which then surfaces
                            // as the item's failure message.
                            this.CFOP = int.Parse((string)Converter.DataReaderToVar(dr, "CFOP_IT", DbType.String));
                            this.uCOM = (string)Converter.DataReaderToVar(dr, "uCOM", DbType.String);
                            this.qCOM = (string)Converter.DataReaderToVar(dr, "qCOM", DbType.String);
                            this.vUnCOM = (string)Converter.DataReaderToVar(dr, "vUNCOM", DbType.String);
                            this.vProd = Convert.ToDouble(Converter.DataReaderToVar(dr, "vPROD", DbType.Decimal));
                            this.cEANTrib = (string)Converter.DataReaderToVar(dr, "PROCODBAR_TRIB", DbType.String);
                            this.uTrib = (string)Converter.DataReaderToVar(dr, "uTRIB", DbType.String);
                            this.qTrib = (string)Converter.DataReaderToVar(dr, "qTRIB", DbType.String);
                            this.vUnTrib = (string)Converter.DataReaderToVar(dr, "vUNTRIB", DbType.String);
                            this.vFrete = Convert.ToDouble(Converter.DataReaderToVar(dr, "VR_FRETE_IT", DbType.Decimal));
                            this.vSeg = Convert.ToDouble(Converter.DataReaderToVar(dr, "VR_SEGURO_IT", DbType.Decimal));
                            this.vDesc = Convert.ToDouble(Converter.DataReaderToVar(dr, "VR_DESCONTO_IT", DbType.Decimal));
                            this.vOutro = Convert.ToDouble(Converter.DataReaderToVar(dr, "VR_OUTRASDESP_IT", DbType.Decimal));
                            // Read as Int32 and cast directly. The column must come back as a
                            // 32-bit integer for the unboxing cast to succeed.
                            this.indTot = (int)Converter.DataReaderToVar(dr, "INDTOT", DbType.Int32);
                            // DI, export detail, specific-product detail, order number, order item
                            // and FCI number are not filled from the database. Each is sent as an
                            // empty string.
                            this.DI = string.Empty;
                            this.detExport_Opc = string.Empty;
                            this.DetEspecifico = string.Empty;
                            this.xPed = string.Empty;
                            this.nItemPed = string.Empty;
                            this.nFCI_Opc = string.Empty;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the message text is carried over, so "NFe Parâmetros não
                        // encontrado" or a parse error reaches detItens as a plain Exception.
                        throw new Exception(ex.Message);
                    }
                }

                /// <summary>
                /// Metodo que gerar e retorna a tag prod
                /// </summary>
                public string GeraTag()
                {
                    string produto = "";

                    // A failure in produto400 is rethrown.
                    try
                    {
                        NFe_Util_2G.Util Util = new Util();
                        // The arguments are positional and must follow produto400's parameter
                        // order exactly. Swapping two string fields here would compile and
                        // silently produce a wrong tag.
                        produto = Util.produto400(
                           // -- Grupo I - Produto e Serviço
                            // Código do Produto ou Serviço - NT 2013.005
                            cProd,
                            // GTIN (Global Trade Item Number) do produto, antigo código EAN ou código de barras - NT 2013.005
                            cEAN,
                            // Descrição do produto ou serviço
                            xProd,
                            // Código NCM (8 posições), será permitida a informação do gênero (posição do capítulo do NCM) quando a operação não for de comércio exterior (importação/exportação) ou o produto não seja tributado pelo IPI. -3.85.10. - NT 2013.005
                            NCM,
                            // Nomenclatura de Valor aduaneiro e Estatístico, formato ”##”
                            NVE_Opc,
                            // Código Especificador da Substituição Tributária – CEST, que identifica a mercadoria sujeita aos regimes de substituição tributária e de antecipação do recolhimento do imposto 1 ) – NT 2015.003
                            CEST_Opc,
                            // Indica se o produto é produzido em escala relevante ou em escala NÃO relevante
                            indEscala_Opc,
                            // CNPJ do fabricante da mercadoria, para produtos incentivados
                            CNPJFab_Opc,
                            // Código de Benefício Fiscal na UF, aplicado ao item - NT 2014.006
                            cBenef_Opc,
                            // Tabela TIPI
                            EXTIPI,
                            // Código Fiscal de Operações e Prestações
                            CFOP,
                            // Unidade Comercial
                            uCOM,
                            // Quantidade Comercial - 4.08a
                            qCOM,
                            // Valor Unitário de Comercialização - alterado para aceitar 0 (zero) em operações de remessa - NT 2015.003
                            vUnCOM,
                            // Valor Bruto do Produto ou Serviço
                            vProd,
                            // GTIN (Global Trade Item Number) da unidade tributável, antigo código EAN ou código de barras da unidade comercial. - NT 2013.005
                            cEANTrib,
                            // Unidade Tributável
                            uTrib,
                            // Quantidade Tributária
                            qTrib,
                            // Valor Unitário de tributação
                            vUnTrib,
                            // Valor Total do Frete
                            vFrete,
                            // Valor Total do Seguro
                            vSeg,
                            // Valor do Desconto
                            vDesc,
                            // Outras despesas acessórias
                            vOutro,
                            // Indica se valor do Item (vProd) entrará no valor total da NF-e (vProd)
                            indTot,
                            // Grupo de informações das DIs [ 0 : 100]
                            DI,

                            // Grupo de detalhamento de exportação - NT 2012/003 [ 0 : 500]
                            detExport_Opc,

                            // Grupo de detalhamento específico de medicamentos - 2010.004 [ 0 : 500 ]
                            DetEspecifico,

                            // Pedido de Compra - Informação de interesse do emissor para controle do B2B.
                            xPed,
                            // Número da Ordem de Compra - NT 2013.005
                            nItemPed,
                            // Número de controle da FCI (Ficha de Conteúdo de Importação) - NT 2013.005
                            nFCI_Opc,
                            // Campo "Rastro". Identificação contida no rótulo do produto.
                            rastro_Opc
                            );
                    }
                    catch (Exception)
                    {
                        // Re-raised as is, so the exception reaches the detItens constructor with
                        // its original type and stack.
                        throw;
                    }

                    // The returned fragment becomes detItens.produto.
                    return produto;
                }
            }
            /// <summary>
            /// Tax group of the item. The constructor builds the ICMS, PIS and COFINS sub-groups,
            /// reads the approximate total tax, and conditionally builds ICMSUFDest. GeraTag joins
            /// these with impostoNT2015003.
            /// </summary>
            private class det02_Imposto
            {

                #region Parametros da Pesquisa
                private int ID_JOB { get; set; }
                private int COD_EMP { get; set; }
                private int COD_DIV { get; set; }
                private int NUM_NF { get; set; }
                private string SERIE_NF { get; set; }

                #endregion

                #region Declaração de Variáveis

                /// <summary>
                /// Approximate total tax for the item, loaded by GetvTotTrib from TRIB_LEI_TRANSP.
                /// </summary>
                private double vTotTrib { get; set; }
                /// <summary>
                /// Each string field holds a finished fragment. IPI, II, PISST, COFINSST and ISSQN
                /// are assigned string.Empty, and ICMSUFDest is empty unless the check in the
                /// constructor passes.
                /// </summary>
                private string ICMS { get; set; }
                private string IPI { get; set; }
                private string II { get; set; }
                private string PIS { get; set; }
                private string PISST { get; set; }
                private string COFINS { get; set; }
                private string COFINSST { get; set; }
                private string ISSQN { get; set; }
                private string ICMSUFDest { get; set; }

                #endregion
                
                /// <summary>
                /// Construtor do impostos
                /// </summary>
                /// <param name="pNF_ITEM">cItem</param>
                /// <param name="pCOD_PROD">cProd</param>
                public det02_Imposto() { }
                /// <summary>
                /// The three sub-group constructors each hit the database, so a missing row in any
                /// of them aborts this constructor before any field is set.
                /// </summary>
                public det02_Imposto(
                    int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF,
                    int pNF_ITEM, int pCOD_PROD)
                {
                    // Every failure inside, including the sub-groups' "NFe Parâmetros não
                    // encontrado", is wrapped with the "Erro ao gerar grupo de impostos de
                    // produto" prefix.
                    try
                    {
                        // -- Grupo N - ICMS
                        det03_ICMS det03 = new det03_ICMS(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF, pNF_ITEM, pCOD_PROD);

                        // -- Grupo Q - PIS
                        det04_PIS det04 = new det04_PIS(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF, pNF_ITEM, pCOD_PROD);

                        // -- Grupo S - COFINNS
                        det05_COFINS det05 = new det05_COFINS(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF, pNF_ITEM, pCOD_PROD);
                        
                        // -- Parametros da Pesquisa
                        this.ID_JOB = pID_JOB;
                        // These key assignments must come before GetvTotTrib, which reads COD_EMP,
                        // COD_DIV, NUM_NF and SERIE_NF from the fields and takes only the item and
                        // product keys as arguments.
                        this.COD_EMP = pCOD_EMP;
                        this.COD_DIV = pCOD_DIV;
                        this.NUM_NF = pNUM_NF;
                        this.SERIE_NF = pSERIE_NF;

                        // -- Propriedades
                        this.vTotTrib = GetvTotTrib(pNF_ITEM, pCOD_PROD);
                        // Tag generation for the sub-groups happens here, after their data has
                        // been loaded. det03's GeraTag chooses between two ICMS layouts based on
                        // the loaded values.
                        this.ICMS = det03.GeraTag();

                        // IPI and II are always sent as empty fragments for every item.
                        this.IPI = string.Empty;
                        this.II = string.Empty;
                        this.PIS = det04.GeraTag();
                        this.PISST = string.Empty;

                        this.COFINS = det05.GeraTag();
                        this.COFINSST = string.Empty;

                        this.ISSQN = string.Empty;

                        // -- Verifica se é necessario gerar o grupo de ICMSUFDest
                        if (Biblio.VerifGeracaoICMSUFDest(pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF, pNF_ITEM, pCOD_PROD))
                        {
                            // -- Grupo NA - ICMSUFDest
                            det06_ICMSUFDest det06 = new det06_ICMSUFDest(pID_JOB, pCOD_EMP, pCOD_DIV, pNUM_NF, pSERIE_NF, pNF_ITEM, pCOD_PROD);
                            // The ICMSUFDest group is loaded and built only when
                            // Biblio.VerifGeracaoICMSUFDest returns true for this item. Otherwise,
                            // an empty string is passed to impostoNT2015003.
                            this.ICMSUFDest = det06.GeraTag();
                        }
                        else
                            this.ICMSUFDest = string.Empty;
                    }
                    catch (Exception ex)
                    {
                        // This prefix stacks with the outer constructor's. For example, a failed
                        // PIS lookup reads "Erro ao gerar dados XML Itens. Msg. Orig.: Erro ao
                        // gerar grupo de impostos de produto. Msg. Orig.: NFe Parâmetros não
                        // encontrado".
                        throw new Exception("Erro ao gerar grupo de impostos de produto. Msg. Orig.: " + ex.Message);
                    }
                }

                /// <summary>
                /// Método que traz o somatório aproximado de todas as alíquotas para compor o valor de um item da NFe
                /// </summary>
                private double GetvTotTrib(int pNF_ITEM, int pCOD_PROD)
                {
                    // The item is matched by invoice key, item number and product code together. A
                    // row whose PRODUTO differs from the parsed product code would not be found.
                    try
                    {
                        using (Conexao con = new Conexao())
                        {
                            // ISNULL turns a NULL TRIB_LEI_TRANSP into 0.0, so a stored NULL
                            // yields zero instead of an error. NOLOCK reads without taking shared
                            // locks.
                            string SQL =
                            "SELECT ISNULL(NFI.TRIB_LEI_TRANSP,0.0) 'TRIB_LEI_TRANSP' " +
                            "FROM NF_LANC NF WITH(NOLOCK) " +
                            "INNER JOIN NF_LANC_ITEM NFI WITH(NOLOCK) ON(NF.COD_EMP=NFI.COD_EMP AND NF.COD_DIV=NFI.COD_DIV AND NF.COD_LANC=NFI.COD_LANC) " +
                            "WHERE NF.COD_EMP = @PCOD_EMP AND NF.COD_DIV = @PCOD_DIV AND NF.NF = @PNUM_NF AND NF.SERIE = @PSERIE_NF AND NFI.ITEM = @PNF_ITEM AND NFI.PRODUTO = @PCOD_PROD";

                            Comando myCmd = new Comando(con, SQL);
                            myCmd.AddParametro("@PCOD_EMP", COD_EMP);
                            myCmd.AddParametro("@PCOD_DIV", COD_DIV);
                            myCmd.AddParametro("@PNUM_NF", NUM_NF);
                            myCmd.AddParametro("@PSERIE_NF", SERIE_NF, ParameterSize.Parametro3);
                            myCmd.AddParametro("@PNF_ITEM", pNF_ITEM);
                            myCmd.AddParametro("@PCOD_PROD", pCOD_PROD);

                            return Convert.ToDouble(myCmd.ExecutaExecuteScalar());
                        }
                    }
                    catch (Exception ex)
                    {
                        // This message is wrapped again by the constructor's catch, so it appears
                        // after both the tax-group and the outer prefix.
                        throw new Exception("Erro ao buscar o vTotTrib do produto. Msg. Orig.: " + ex.Message);
                    }
                }

                /// <summary>
                /// Método que gera a Tag Imposto
                /// </summary>
                public string GeraTag()
                {
                    // The value is built from the ten stored fields in the order impostoNT2015003
                    // expects.
                    string imposto = "";

                    // A failure in impostoNT2015003 is rethrown.
                    try
                    {
                        Util Util = new Util();
                        // Argument order follows impostoNT2015003: total tax first, then the ICMS,
                        // IPI, II, PIS, PISST, COFINS, COFINSST, ISSQN and ICMSUFDest fragments.
                        imposto = Util.impostoNT2015003(
                        // -- Grupo M - Tributos Incidentes no Produto ou Serviço 
                        vTotTrib,
                        // < ICMS > ... < /ICMS > ver item N 1
                        ICMS, 
                        // < IPI > ... < /IPI > ver item O
                        IPI, 
                        // < II > ... < /II > ver item P 1
                        II, 
                        // <PIS>...</PIS> ver item Q
                        PIS, 
                        // <PISST > ... < /PISST> ver item R
                        PISST, 
                        // <COFINS>...</COFINS > ver item S
                        COFINS, 
                        // <COFINSST > ... < /COFINSST > ver item T
                        COFINSST, 
                        // <ISSQN>...</ISSQN > ver item U 2
                        ISSQN, 
                        //GRUPO W. < ICMSUFDest > ...< /ICMSUFDest >
                        ICMSUFDest);
                    }
                    catch (Exception)
                    {
                        // Re-raised unchanged to detItens, which then keeps only its message.
                        throw;
                    }

                    return imposto;
                }
            }
            /// <summary>
            /// ICMS sub-group. The constructor loads one row from PRC_AFVC_NFE_PARAXML_ITEM_ICMS,
            /// and GeraTag picks between the icmsEfetNT201805 and icms400 builders from the
            /// retained and effective base values.
            /// </summary>
            private class det03_ICMS
            {

                #region Parametros da Pesquisa
                private int ID_JOB { get; set; }
                private int COD_EMP { get; set; }
                private int COD_DIV { get; set; }
                private int NUM_NF { get; set; }
                private string SERIE_NF { get; set; }

                #endregion

                #region Declaração de Variáveis

                /// <summary>
                /// orig and CST are text. modBC and modBCST are parsed from text columns, and the
                /// remaining values are decimals converted to double.
                /// </summary>
                private string orig { get; set; }
                private string CST { get; set; }
                private int modBC { get; set; }
                private double pRedBC { get; set; }
                private double vBC { get; set; }
                private double pICMS { get; set; }
                private double vICMS { get; set; }
                private int modBCST { get; set; }
                private double pMVAST { get; set; }
                private double pRedBCST { get; set; }
                private double vBCST { get; set; }
                private double pICMSST { get; set; }
                private double vICMSST { get; set; }
                private double vBCSTRet { get; set; }
                private double vICMSSTRet { get; set; }
                private double vBCSTDest { get; set; }
                private double vICMSSTDest { get; set; }
                private int motDesICMS { get; set; }
                private double pBCOp { get; set; }
                private string UFST { get; set; }
                private double pCredSN { get; set; }
                private double vCredICMSSN { get; set; }
                #region Campos NT 2018/002 - v6.0
                /// <summary>
                /// Later-added ICMS values, including FCP, deferral, retained ST and the
                /// effective-base _Opc values. The last group of these decides which builder
                /// GeraTag uses.
                /// </summary>
                private double vICMSDeson { get; set; }
                private double vICMSOp { get; set; }
                private double pDif { get; set; }
                private double vICMSDif { get; set; }

                private double vBCFCP { get; set; }
                private double pFCP { get; set; }
                private double vFCP { get; set; }
                private double vBCFCPST { get; set; }
                private double pFCPST { get; set; }
                private double vFCPST { get; set; }

                private double vBCFCPSTRet { get; set; }
                private double pFCPSTRet { get; set; }
                private double vFCPSTRet { get; set; }
                private double pST { get; set; }
                private double pRedBCEfet_Opc { get; set; }
                private double vBCEfet_Opc { get; set; }
                private double pICMSEfet_Opc { get; set; }
                private double vICMSEfet_Opc { get; set; }
                private double vSTSubstituto_Opc { get; set; }
                #endregion
                #endregion

                /// <summary>
                /// Construtor do cálculo do ICMS 
                /// </summary>
                public det03_ICMS() { }
                /// <summary>
                /// Throws "NFe Parâmetros não encontrado" when the procedure returns no row. The
                /// first row fills every field.
                /// </summary>
                public det03_ICMS(
                    int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF,
                    int pNF_ITEM, int pCOD_PROD)
                {
                    try
                    {
                        using (Conexao myCon = new Conexao())
                        {
                            Comando myCmd = new Comando(myCon, "PRC_AFVC_NFE_PARAXML_ITEM_ICMS");
                            myCmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                            myCmd.AddParametro("@PCOD_DIV", pCOD_DIV);
                            myCmd.AddParametro("@PNUM_NF", pNUM_NF);
                            myCmd.AddParametro("@PSERIE_NF", pSERIE_NF, ParameterSize.Parametro3);
                            myCmd.AddParametro("@PNF_ITEM", pNF_ITEM);
                            myCmd.AddParametro("@PCOD_PROD", pCOD_PROD);

                            // -- Executa a procedure
                            IDataReader dr = (IDataReader)myCmd.ExecutaStoredProc(ReturnType.DataReader);

                            // -- Se não existir parâmetros
                            if (!dr.Read())
                            {
                                dr.Close();
                                // Bubbles up through det02_Imposto, which adds the tax-group
                                // prefix.
                                throw new Exception("NFe Parâmetros não encontrado");
                            }

                            this.ID_JOB = pID_JOB; 
                            this.COD_EMP = pCOD_EMP;
                            this.COD_DIV = pCOD_DIV; 
                            this.NUM_NF = pNUM_NF; 
                            this.SERIE_NF = pSERIE_NF;

                            // -- Propriedades
                            this.orig = (string)Converter.DataReaderToVar(dr, "orig", DbType.String);
                            this.CST = (string)Converter.DataReaderToVar(dr, "CST", DbType.String);
                            // The modality columns arrive as text and go through int.Parse. Text
                            // such as "3" gives 3, and non-numeric text fails the whole item.
                            this.modBC = int.Parse((string)Converter.DataReaderToVar(dr, "modBC", DbType.String));
                            this.pRedBC = Convert.ToDouble(Converter.DataReaderToVar(dr, "pRedBC", DbType.Decimal));
                            this.vBC = Convert.ToDouble(Converter.DataReaderToVar(dr, "vBC", DbType.Decimal));
                            this.pICMS = Convert.ToDouble(Converter.DataReaderToVar(dr, "pICMS", DbType.Decimal));
                            this.vICMS = Convert.ToDouble(Converter.DataReaderToVar(dr, "vICMS", DbType.Decimal));
                            this.modBCST = int.Parse((string)Converter.DataReaderToVar(dr, "modBCST", DbType.String));
                            this.pMVAST = Convert.ToDouble(Converter.DataReaderToVar(dr, "pMVAST", DbType.Decimal));
                            // Negative or zero reductions are stored as 0, and positive ones are
                            // kept. For example, -5 becomes 0 while 12.5 stays 12.5. The column is
                            // read and converted twice for this.
                            this.pRedBCST = Convert.ToDouble(Converter.DataReaderToVar(dr, "pRedBCST", DbType.Decimal)) > 0 ? Convert.ToDouble(Converter.DataReaderToVar(dr, "pRedBCST", DbType.Decimal)) : 0;
                            this.vBCST = Convert.ToDouble(Converter.DataReaderToVar(dr, "vBCST", DbType.Decimal));
                            this.pICMSST = Convert.ToDouble(Converter.DataReaderToVar(dr, "pICMSST", DbType.Decimal));
                            this.vICMSST = Convert.ToDouble(Converter.DataReaderToVar(dr, "vICMSST", DbType.Decimal));
                            this.vBCSTRet = Convert.ToDouble(Converter.DataReaderToVar(dr, "vBCSTRet", DbType.Decimal));
                            this.vICMSSTRet = Convert.ToDouble(Converter.DataReaderToVar(dr, "vICMSSTRet", DbType.Decimal));
                            this.vBCSTDest = Convert.ToDouble(Converter.DataReaderToVar(dr, "vBCSTDest", DbType.Decimal));
                            this.vICMSSTDest = Convert.ToDouble(Converter.DataReaderToVar(dr, "vICMSSTDest", DbType.Decimal));
                            // Read as Int32 and unboxed directly, so the procedure must return
                            // this column as a 32-bit integer.
                            this.motDesICMS = (int)Converter.DataReaderToVar(dr, "motDesICMS", DbType.Int32);
                            this.pBCOp = Convert.ToDouble(Converter.DataReaderToVar(dr, "pBCOp", DbType.Decimal));
                            // An empty UFST is replaced by string.Empty, which is the same value.
                            // Any other text is kept as read, and the column is read twice.
                            this.UFST = (string)Converter.DataReaderToVar(dr, "UFST", DbType.String) == "" ? string.Empty : (string)Converter.DataReaderToVar(dr, "UFST", DbType.String);
                            this.pCredSN = Convert.ToDouble(Converter.DataReaderToVar(dr, "pCredSN", DbType.Decimal));
                            this.vCredICMSSN = Convert.ToDouble(Converter.DataReaderToVar(dr, "vCredICMSSN", DbType.Decimal));
                            #region Campos NT 2018/002 - v6.0
                            // These columns must exist in the procedure's result, or reading them
                            // fails and the item cannot be built.
                            this.vICMSDeson = Convert.ToDouble(Converter.DataReaderToVar(dr, "vICMSDeson", DbType.Decimal));
                            this.vICMSOp = Convert.ToDouble(Converter.DataReaderToVar(dr, "vICMSOp", DbType.Decimal));
                            this.pDif = Convert.ToDouble(Converter.DataReaderToVar(dr, "pDif", DbType.Decimal));
                            this.vICMSDif = Convert.ToDouble(Converter.DataReaderToVar(dr, "vICMSDif", DbType.Decimal));
                            this.vBCFCP = Convert.ToDouble(Converter.DataReaderToVar(dr, "vBCFCP", DbType.Decimal));
                            this.pFCP = Convert.ToDouble(Converter.DataReaderToVar(dr, "pFCP", DbType.Decimal));
                            this.vFCP = Convert.ToDouble(Converter.DataReaderToVar(dr, "vFCP", DbType.Decimal));
                            this.vBCFCPST = Convert.ToDouble(Converter.DataReaderToVar(dr, "vBCFCPST", DbType.Decimal));
                            this.pFCPST = Convert.ToDouble(Converter.DataReaderToVar(dr, "pFCPST", DbType.Decimal));
                            this.vFCPST = Convert.ToDouble(Converter.DataReaderToVar(dr, "vFCPST", DbType.Decimal));
                            this.vBCFCPSTRet = Convert.ToDouble(Converter.DataReaderToVar(dr, "vBCFCPSTRet", DbType.Decimal));
                            this.pFCPSTRet = Convert.ToDouble(Converter.DataReaderToVar(dr, "pFCPSTRet", DbType.Decimal));
                            this.vFCPSTRet = Convert.ToDouble(Converter.DataReaderToVar(dr, "vFCPSTRet", DbType.Decimal));
                            this.pST = Convert.ToDouble(Converter.DataReaderToVar(dr, "pST", DbType.Decimal));
                            this.pRedBCEfet_Opc = Convert.ToDouble(Converter.DataReaderToVar(dr, "pRedBCEfet", DbType.Decimal));
                            this.vBCEfet_Opc = Convert.ToDouble(Converter.DataReaderToVar(dr, "vBCEfet", DbType.Decimal));
                            this.pICMSEfet_Opc = Convert.ToDouble(Converter.DataReaderToVar(dr, "pICMSEfet", DbType.Decimal));
                            this.vICMSEfet_Opc = Convert.ToDouble(Converter.DataReaderToVar(dr, "vICMSEfet", DbType.Decimal));
                            // vSTSubstituto is used only by the icmsEfetNT201805 branch of
                            // GeraTag.
                            this.vSTSubstituto_Opc = Convert.ToDouble(Converter.DataReaderToVar(dr, "vSTSubstituto", DbType.Decimal));
                            #endregion
                        }
                    }
                    catch (Exception ex)
                    {
                        // Passes only the message on to det02_Imposto's catch, which adds its own
                        // prefix.
                        throw new Exception(ex.Message);
                    }
                }

                /// <summary>
                /// Metodo que gerar e retorna a tag ICMS
                /// Layout >= 4.00
                /// </summary>
                public string GeraTag()
                {
                    // Builds the ICMS fragment for the layout 4.00 path, using one of two builders
                    // depending on the loaded values.
                    string detIcms = "";

                    // A failure in either ICMS builder is rethrown.
                    try
                    {
                        Util Util = new Util();

                        // The single | evaluates both comparisons, and the result is the same as a
                        // logical or. Example: vBCSTRet = 150.00 and vBCEfet_Opc = 0 takes the
                        // effective-value branch, while both at 0 falls through to icms400.
                        if (this.vBCEfet_Opc > 0 | this.vBCSTRet > 0) //NT 2018/005 v1.2
                        {
                            // This branch sends only origin, CST, the retained-ST values and the
                            // effective-base values. The last two arguments are fixed at 0, and
                            // the normal base and rate fields loaded above are not sent.
                            detIcms = Util.icmsEfetNT201805(
                                orig,
                                CST,
                                vBCSTRet,
                                pST,
                                vSTSubstituto_Opc,
                                vICMSSTRet,
                                vBCFCPSTRet,
                                pFCPSTRet,
                                vFCPSTRet,
                                pRedBCEfet_Opc,
                                vBCEfet_Opc,
                                pICMSEfet_Opc,
                                vICMSEfet_Opc,
                                0,
                                0);
                        }
                        else
                        {
                            // The arguments are positional and follow icms400's parameter order.
                            // The block after vCredICMSSN adds the later-added values in the same
                            // order as they were read.
                            detIcms = Util.icms400(
                                 // -- Grupo N - ICMS Normal e ST
                                 // Origem da mercadoria - NT 2013.005
                                 orig,
                                 // Tributação pelo ICMS:
                                 // "00" - Tributada integralmente.
                                 CST,
                                 // Modalidade de determinação da BC do ICMS: 
                                 // Pauta (valor);
                                 // Margem de Valor Agregado (%);
                                 // Pauta (valor)
                                 modBC,
                                 // Percentual da Redução de BC 
                                 pRedBC,
                                 // Valor da BC do ICMS 
                                 vBC,
                                 // Alíquota do imposto 
                                 pICMS,
                                 // Valor do ICMS  
                                 vICMS,
                                 // Modalidade de determinação da BC do ICMS ST
                                 // 4 – Margem Valor Agregado (%);
                                 modBCST,
                                 // Percentual da margem de valor Adicionado do ICMS ST
                                 pMVAST,
                                 // Percentual da Redução de BC do ICMS ST
                                 pRedBCST,
                                 // Valor da BC do ICMS ST
                                 vBCST,
                                 // Alíquota do imposto do ICMS ST 
                                 pICMSST,
                                 // Valor do ICMS ST 
                                 vICMSST,
                                 // Valor do BC do ICMS ST cobrado anteriormente por ST (v2.0).
                                 vBCSTRet,
                                 // Valor do ICMS ST cobrado anteriormente (v2.0).
                                 vICMSSTRet,

                                 // Valor da BC do ICMS ST da UF destino 
                                 vBCSTDest,
                                 // Valor do ICMS ST da UF destino 
                                 vICMSSTDest,

                                 // Motivo da desoneração do ICMS
                                 motDesICMS,

                                 // Percentual do ICMS Próprio do Substituto
                                 pBCOp,

                                 // UF para qual é devido o ICMS ST
                                 UFST,

                                 // Alíquota aplicável de cálculo do crédito (Simples Nacional).
                                 pCredSN,

                                 // Valor crédito do ICMS que pode ser aproveitado nos termos do art. 23 da LC 123 (Simples Nacional).
                                 vCredICMSSN,

                                 // Campos NT 2018/002 - v6.0
                                 vICMSDeson,
                                 vICMSOp,
                                 pDif,
                                 vICMSDif,
                                 vBCFCP,
                                 pFCP,
                                 vFCP,
                                 vBCFCPST,
                                 pFCPST,
                                 vFCPST,
                                 vBCFCPSTRet,
                                 pFCPSTRet,
                                 vFCPSTRet,
                                 pST
                                 );
                        }
                    }
                    catch (Exception)
                    {
                        // Re-raised unchanged to the det02_Imposto constructor, where its message
                        // gets the tax-group prefix.
                        throw;
                    }

                    return detIcms;
                }
            }
            /// <summary>
            /// PIS sub-group. It loads the PIS_ columns from the combined PIS/COFINS procedure and
            /// builds the tag with Util.PIS.
            /// </summary>
            private class det04_PIS
            {

                #region Parametros da Pesquisa
                private int ID_JOB { get; set; }
                private int COD_EMP { get; set; }
                private int COD_DIV { get; set; }
                private int NUM_NF { get; set; }
                private string SERIE_NF { get; set; }

                #endregion

                #region Declaração de Variáveis

                /// <summary>
                /// CST is text. The base, rate, value, quantity base and per-unit rate are decimals
                /// converted to double.
                /// </summary>
                private string CST { get; set; }
                private double vBC { get; set; }
                private double pPIS { get; set; }
                private double vPIS { get; set; }
                private double qBCProd { get; set; }
                private double vAliqProd { get; set; }

                #endregion

                /// <summary>
                /// Construtor do PIS
                /// </summary>
                public det04_PIS() { }
                /// <summary>
                /// Throws "NFe Parâmetros não encontrado" when the procedure returns no row.
                /// Otherwise it reads only the first row.
                /// </summary>
                public det04_PIS(
                    int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF,
                    int pNF_ITEM, int pCOD_PROD)
                {
                    try
                    {
                        using (Conexao myCon = new Conexao())
                        {
                            // The same procedure is also called by det05_COFINS with the same
                            // keys, so it runs twice per item. Each class reads its own column
                            // prefix.
                            Comando myCmd = new Comando(myCon, "PRC_AFVC_NFE_PARAXML_ITEM_PISCOFINS");
                            myCmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                            myCmd.AddParametro("@PCOD_DIV", pCOD_DIV);
                            myCmd.AddParametro("@PNUM_NF", pNUM_NF);
                            myCmd.AddParametro("@PSERIE_NF", pSERIE_NF, ParameterSize.Parametro3);
                            myCmd.AddParametro("@PNF_ITEM", pNF_ITEM);
                            myCmd.AddParametro("@PCOD_PROD", pCOD_PROD);

                            // -- Executa a procedure
                            IDataReader dr = (IDataReader)myCmd.ExecutaStoredProc(ReturnType.DataReader);

                            // -- Se não existir parâmetros
                            if (!dr.Read())
                            {
                                dr.Close();
                                throw new Exception("NFe Parâmetros não encontrado");
                            }

                            this.ID_JOB = pID_JOB;
                            this.COD_EMP = pCOD_EMP;
                            this.COD_DIV = pCOD_DIV;
                            this.NUM_NF = pNUM_NF;
                            this.SERIE_NF = pSERIE_NF;

                            // -- Propriedades
                            this.CST = (string)Converter.DataReaderToVar(dr, "PIS_CST", DbType.String);
                            // A NULL or non-numeric value in these columns would fail the
                            // conversion and abort the item.
                            this.vBC = Convert.ToDouble(Converter.DataReaderToVar(dr, "PIS_vBC", DbType.Decimal));
                            this.pPIS = Convert.ToDouble(Converter.DataReaderToVar(dr, "PIS_pPIS", DbType.Decimal));
                            this.vPIS = Convert.ToDouble(Converter.DataReaderToVar(dr, "PIS_vPIS", DbType.Decimal));
                            this.qBCProd = Convert.ToDouble(Converter.DataReaderToVar(dr, "PIS_qBCProd", DbType.Decimal));
                            this.vAliqProd = Convert.ToDouble(Converter.DataReaderToVar(dr, "PIS_vAliqProd", DbType.Decimal));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Keeps only the message, which det02_Imposto then prefixes.
                        throw new Exception(ex.Message);
                    }
                }

                /// <summary>
                /// Metodo que gerar e retorna a tag PIS
                /// </summary>
                public string GeraTag()
                {
                    string pis = "";

                    // A failure in Util.PIS is rethrown.
                    try
                    {
                        Util Util = new Util();
                        // Util.PIS receives CST, base, rate, value, quantity base and per-unit
                        // rate in that order.
                        pis = Util.PIS(CST, vBC, pPIS, vPIS, qBCProd, vAliqProd);
                    }
                    catch (Exception)
                    {
                        throw;
                    }

                    return pis;
                }
            } 
            /// <summary>
            /// COFINS sub-group. It mirrors det04_PIS but reads the COFINS_ columns and builds the
            /// tag with Util.COFINS.
            /// </summary>
            private class det05_COFINS
            {

                #region Parametros da Pesquisa
                private int ID_JOB { get; set; }
                private int COD_EMP { get; set; }
                private int COD_DIV { get; set; }
                private int NUM_NF { get; set; }
                private string SERIE_NF { get; set; }

                #endregion

                #region Declaração de Variáveis
                private string CST { get; set; }
                private double vBC { get; set; }
                private double pCOFINS { get; set; }
                private double vCOFINS { get; set; }
                private double qBCProd { get; set; }
                private double vAliqProd { get; set; }

                #endregion
                /// <summary>
                /// Construtor do COFINS
                /// </summary>
                /// <param name="pNF_ITEM">cItem</param>
                /// <param name="pCOD_PROD">cProd</param>
                public det05_COFINS() { }
                /// <summary>
                /// Throws "NFe Parâmetros não encontrado" when the procedure returns no row.
                /// Otherwise it reads only the first row.
                /// </summary>
                public det05_COFINS(
                    int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF,
                    int pNF_ITEM, int pCOD_PROD)
                {
                    try
                    {
                        using (Conexao myCon = new Conexao())
                        {
                            // This is the same procedure det04_PIS calls, run again here with
                            // identical parameters.
                            Comando myCmd = new Comando(myCon, "PRC_AFVC_NFE_PARAXML_ITEM_PISCOFINS");
                            myCmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                            myCmd.AddParametro("@PCOD_DIV", pCOD_DIV);
                            myCmd.AddParametro("@PNUM_NF", pNUM_NF);
                            myCmd.AddParametro("@PSERIE_NF", pSERIE_NF, ParameterSize.Parametro3);
                            myCmd.AddParametro("@PNF_ITEM", pNF_ITEM);
                            myCmd.AddParametro("@PCOD_PROD", pCOD_PROD);

                            // -- Executa a procedure
                            IDataReader dr = (IDataReader)myCmd.ExecutaStoredProc(ReturnType.DataReader);

                            // -- Se não existir parâmetros
                            if (!dr.Read())
                            {
                                dr.Close();
                                throw new Exception("NFe Parâmetros não encontrado");
                            }

                            this.ID_JOB = pID_JOB;
                            this.COD_EMP = pCOD_EMP;
                            this.COD_DIV = pCOD_DIV;
                            this.NUM_NF = pNUM_NF;
                            this.SERIE_NF = pSERIE_NF;

                            // -- Propriedades
                            this.CST = (string)Converter.DataReaderToVar(dr, "COFINS_CST", DbType.String);
                            // Each COFINS value is a decimal column converted to double, in the
                            // same order that Util.COFINS takes its arguments.
                            this.vBC = Convert.ToDouble(Converter.DataReaderToVar(dr, "COFINS_vBC", DbType.Decimal));
                            this.pCOFINS = Convert.ToDouble(Converter.DataReaderToVar(dr, "COFINS_pCOFINS", DbType.Decimal));
                            this.vCOFINS = Convert.ToDouble(Converter.DataReaderToVar(dr, "COFINS_vCOFINS", DbType.Decimal));
                            this.qBCProd = Convert.ToDouble(Converter.DataReaderToVar(dr, "COFINS_qBCProd", DbType.Decimal));
                            this.vAliqProd = Convert.ToDouble(Converter.DataReaderToVar(dr, "COFINS_vAliqProd", DbType.Decimal));
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }
                }

                /// <summary>
                /// Metodo que gerar e retorna a tag COFINS
                /// </summary>
                public string GeraTag()
                {
                    string cofins = "";

                    // A failure in Util.COFINS is rethrown.
                    try
                    {
                        Util Util = new Util();
                        // Util.COFINS receives CST, base, rate, value, quantity base and per-unit
                        // rate in that order.
                        cofins = Util.COFINS(CST, vBC, pCOFINS, vCOFINS, qBCProd, vAliqProd);
                    }
                    catch (Exception)
                    {
                        throw;
                    }

                    return cofins;
                }
            }
            /// <summary>
            /// Interstate ICMS sharing group. It is built by det02_Imposto only when
            /// Biblio.VerifGeracaoICMSUFDest returns true, loaded from
            /// PRC_AFVC_NFE_PARAXML_ITEM_ICMSUFDEST, and turned into a tag with ICMSUFDest400.
            /// </summary>
            private class det06_ICMSUFDest
            {

                #region Parametros da Pesquisa
                private int ID_JOB { get; set; }
                private int COD_EMP { get; set; }
                private int COD_DIV { get; set; }
                private int NUM_NF { get; set; }
                private string SERIE_NF { get; set; }

                #endregion

                #region Declaração de Variáveis
                /// <summary>
                /// All nine values are doubles converted from decimal columns and passed to
                /// ICMSUFDest400 in declaration order.
                /// </summary>
                private double vBCUFDest { get; set; }
                private double vBCFCPUFDest_Opc { get; set; }
                private double pFCPUFDest_Opc { get; set; }
                private double pICMSUFDest { get; set; }
                private double pICMSInter { get; set; }
                private double pICMSInterPart { get; set; }
                private double vFCPUFDest_Opc { get; set; }
                private double vICMSUFDest { get; set; }
                private double vICMSUFRemet { get; set; }
                #endregion

                /// <summary>
                /// Construtor do cálculo do ICMSUFDest
                /// </summary>
                public det06_ICMSUFDest() { }
                /// <summary>
                /// Runs only after the check in det02_Imposto has passed. A missing row still
                /// throws "NFe Parâmetros não encontrado" and aborts the item.
                /// </summary>
                public det06_ICMSUFDest(
                    int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pNUM_NF, string pSERIE_NF,
                    int pNF_ITEM, int pCOD_PROD)
                {
                    try
                    {
                        using (Conexao myCon = new Conexao())
                        {
                            // Same invoice, item and product keys as the other groups. The job id
                            // is not sent.
                            Comando myCmd = new Comando(myCon, "PRC_AFVC_NFE_PARAXML_ITEM_ICMSUFDEST");
                            myCmd.AddParametro("@PCOD_EMP", pCOD_EMP);
                            myCmd.AddParametro("@PCOD_DIV", pCOD_DIV);
                            myCmd.AddParametro("@PNUM_NF", pNUM_NF);
                            myCmd.AddParametro("@PSERIE_NF", pSERIE_NF, ParameterSize.Parametro3);
                            myCmd.AddParametro("@PNF_ITEM", pNF_ITEM);
                            myCmd.AddParametro("@PCOD_PROD", pCOD_PROD);

                            // -- Executa a procedure
                            IDataReader dr = (IDataReader)myCmd.ExecutaStoredProc(ReturnType.DataReader);

                            // -- Se não existir parâmetros
                            if (!dr.Read())
                            {
                                dr.Close();
                                // Closing the reader before throwing lets the using block dispose
                                // the connection cleanly as the exception leaves.
                                throw new Exception("NFe Parâmetros não encontrado");
                            }

                            this.ID_JOB = pID_JOB; 
                            this.COD_EMP = pCOD_EMP;
                            this.COD_DIV = pCOD_DIV; 
                            this.NUM_NF = pNUM_NF; 
                            this.SERIE_NF = pSERIE_NF;

                            // -- Propriedades
                            this.vBCUFDest = Convert.ToDouble(Converter.DataReaderToVar(dr, "vBCUFDest", DbType.Decimal));
                            // The result columns keep the _Opc suffix in their names, so the
                            // procedure must return them under exactly these names.
                            this.vBCFCPUFDest_Opc = Convert.ToDouble(Converter.DataReaderToVar(dr, "vBCFCPUFDest_Opc", DbType.Decimal));
                            this.pFCPUFDest_Opc = Convert.ToDouble(Converter.DataReaderToVar(dr, "pFCPUFDest_Opc", DbType.Decimal));
                            this.pICMSUFDest = Convert.ToDouble(Converter.DataReaderToVar(dr, "pICMSUFDest", DbType.Decimal));
                            this.pICMSInter = Convert.ToDouble(Converter.DataReaderToVar(dr, "pICMSInter", DbType.Decimal));
                            this.pICMSInterPart = Convert.ToDouble(Converter.DataReaderToVar(dr, "pICMSInterPart", DbType.Decimal));
                            this.vFCPUFDest_Opc = Convert.ToDouble(Converter.DataReaderToVar(dr, "vFCPUFDest_Opc", DbType.Decimal));
                            this.vICMSUFDest = Convert.ToDouble(Converter.DataReaderToVar(dr, "vICMSUFDest", DbType.Decimal));
                            this.vICMSUFRemet = Convert.ToDouble(Converter.DataReaderToVar(dr, "vICMSUFRemet", DbType.Decimal));
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }
                }

                /// <summary>
                /// Metodo que gerar e retorna a tag ICMSUFDest
                /// Operação Interestadual para consumidor final com partilha do ICMS devido na operação entre a UF do
                /// </summary>
                public string GeraTag()
                {
                    string detIcms = "";

                    // A failure in ICMSUFDest400 is rethrown.
                    try
                    {
                        Util Util = new Util();
                        // Bases, rates and values go in ICMSUFDest400's positional order. The
                        // result becomes det02_Imposto.ICMSUFDest.
                        detIcms = Util.ICMSUFDest400(
                            // -- Valor da BC do ICMS na UF de destino
                            vBCUFDest,
                            // -- Valor da BC FCP na UF de destino
                            vBCFCPUFDest_Opc,
                            // -- Percentual adicional inserido na alíquota interna da UF de destino relativo ao Fundo de Combate à Pobreza (FCP) naquela UF
                            pFCPUFDest_Opc,
                            // -- Alíquota interna da UF de destino
                            pICMSUFDest,
                            // -- Alíquota interestadual das UF envolvidas
                            pICMSInter,
                            // -- Percentual de ICMS Interestadual para a UF de destino
                            pICMSInterPart,
                            // -- Valor do ICMS relativo ao Fundo de Combate à Pobreza (FCP) da UF de destino
                            vFCPUFDest_Opc,
                            // -- Valor do ICMS de partilha para a UF do destinatário
                            vICMSUFDest,
                            // -- Valor do ICMS de partilha para a UF do remetente
                            vICMSUFRemet
                            );
                    }
                    catch (Exception)
                    {
                        throw;
                    }

                    return detIcms;
                }
            }
        }
    }
}
