/*
 * Loads the sales settings held in one row of the VD_PARAMETRO table, once, inside the
 * constructor, and keeps each of its 100 columns in a private field exposed through a getter with
 * no setter. The constructor opens a connection, runs a single SELECT, moves to the first row and
 * converts each column by its zero-based position into the matching field. The order of column
 * names in the SELECT and the ordinals passed to the converter must therefore stay in step. Values
 * never change after construction, so seeing new table contents needs a new instance, which
 * repeats the query.
 */
using System;
using System.Data;
using CAD_MSSQL;
using CSB;

namespace BrabeRio.Objetos.Parametros
{
    /// <summary>
    /// An instance is a read-only snapshot of the settings row taken at construction time. Because
    /// all loading happens in the constructor and every failure is rethrown, a caller either gets a
    /// fully loaded object or an exception, never a partly filled one.
    /// </summary>
    public class VDParam
    {
        /// <summary>
        /// Each field is named like the VD_PARAMETRO column it is loaded from, with a leading
        /// underscore added, and is assigned exactly once, in the constructor. Its C# type matches
        /// the generic argument used in its conversion call: most are strings, some are int and one
        /// is double.
        /// </summary>
        private string _HABDESAB_ALTCPGVENDA;
        private string _HABDESAB_OBRIGMOTIVODIVERG;
        private string _HABDESAB_OBRIGMOTIVOCANCEL;
        private string _PATH_LOGOTIPO_IMP;
        private string _HABDESABALTCONDPAGTO;
        private string _HABDESABICMSDETPEDVEN;
        private string _TIPOFORMPED;
        private string _APLICA_DESC_CLI_NEGOC_PRECO;
        private string _PROD_ATI_INA_PED_VEN;
        private string _BLOQ_PED_ESTQ_ZER;
        private string _SEN_DESB_PED_ESTQ_ZER;
        private string _HAB_DESB_PED_CRED;
        private string _SEN_DESB_PED_CRED;
        private string _BLOQ_PED_VLR_MIN;
        /// <summary>
        /// The only floating-point setting; it is filled from ordinal 14 with the Double generic
        /// argument and DbType.Double.
        /// </summary>
        private double _VLR_MIN_FAT_PED;
        private string _SEN_DESB_PED_VLR_TOT;
        private string _TIPO_IMP_PED_VDA;
        private string _IMP_MSK_QTD;
        /// <summary>
        /// This and the other int fields are filled with the Int32 generic argument, so a
        /// maintainer changing one of them to another numeric type has to change the conversion
        /// call as well.
        /// </summary>
        private int _QTD_ITEM_PED;
        private string _HAB_REGRAS_PEDIDO;
        private string _TOT_PED_ZERO;
        private string _VLT_TOT_PED_CLI_DIA;
        private string _IMPPEDVENFIN;
        private string _HABLOTDIG;
        private int _SALLINIMPPEDUMAVIA;
        /// <summary>
        /// Loaded from ordinal 25, the 26th column of the SELECT, as an Int32.
        /// </summary>
        private int _COD_FIL;
        private string _SALPAGFIMIMPPEDUMAVIA;
        private string _IMP_COMP_CLI;
        private string _MEN_COM;
        private string _TIPOCOMISSAO;
        private string _HABDESCVRSDIF;
        private string _HAB_NEGOCCMS_VDRPRO;
        private string _HAB_NEGOCCMS_VDRCLAS;
        private string _TIPO_IMP_FATPDRE_PED3;
        private string _HABIMPLUCROPEDVEN;
        private string _HAB_SEPARAUTOMAT;
        private string _TIPO_BALSEPARAUTOMT;
        private int _QTD_IMP;
        private string _EXIBE_MSG_NUMPED_FINAL;
        private string _CALC_PE_CONVEXATA;
        private string _EXIBE_LSTPRECO_CONSPROD;
        private string _TIPO_ORD_IMPITPEDVEN;
        private string _ITEM_INATIVO_VENDE_CANCEL;
        private string _QTDVIASIMPGRAFPED;
        private string _BLOQ_VDA_SLDVERBA;
        private string _SENHA_VDA_SLDVERBA;
        private string _HABTRCDEV;
        private string _SP_HABMARCPEDCPT;
        private string _Obrig_Dig_CXA_PAL;
        private string _DESC_PROD_ABREV_PDV;
        private string _HABALTVENDEDORVDA;
        private string _SEN_DESB_CLI_INATIVO;
        private string _HABPRCAUTORIZADO_PORVBCOMERCIAL;
        private string _HAB_BXEST_CPG;
        private string _HAB_BXEST_FIL_POR_VDA;
        private int _QTD_ITEM_NPAGINA;
        private int _SALTAR_LIN_QUEBRA_NPAGINA;
        private string _VLD_ESTOQ_ITEM;
        private string _HAB_PESQ_VLRVDA_PROD_LSTPRC;
        private string _HAB_CONF_FAT_UNID_MULT;
        private string _TIPO_PESO_SEPAUT;
        private string _PED3_TODASUNIDS;
        private string _CALC_ST_PEDIDO_VENDA;
        private string _VERIF_PROD_DUPL;
        private string _HABDESAB_TIPO_LIBERACAO;
        private string _HAB_INDICE_CORRECAO_IMP_PED_VDA;
        private string _BLOQUEIA_MOTORISTA_PED4;
        private string _HAB_ETIQUETA_MIUDEZA;
        private string _HAB_ETIQUETAS_VOLUME;
        private string _BLOQ_ALT_EMPROCESSO;
        private string _BLOQ_DT_ENTREGA;
        private string _SEN_DESB_DT_ENTREGA;
        private string _FIL_MESTRE_BX_ITENSPED;
        private string _HAB_PESO_POR_VOLUME;
        private string _HAB_NEGOCCMS_VDRDESC;
        private int _HAB_TIPO_BONIFICACAO;
        private string _HAB_LEI_TRANSP_ECF;
        private string _HABVISVLRVENDA_SEPAUT;
        private string _CALCAUTVOLUME_CXAPALET;
        private string _DESC_LIVRE_PROD_PEDVENDA;
        private string _HAB_ETIQUETAS_PESOITEM;
        private string _LEITURA_PESO_ACUM;
        private int _PROD_PARA_CONF;
        private string _OBRIGA_CODBARRAS_PROD_SPAUT;
        private string _HAB_DESP_PEDVENDA;
        private string _OBG_LOTE_FAT;
        private string _HAB_DATA_FATURAMENTO;
        private string _ALTERA_DATA_FATURAMENTO;
        private string _EXIBE_TRIBUTOS_IMP_PED_VDA;
        private int _TIPO_PESQ_PROD;
        private string _BLOQ_QTD_CONF_DIF_SOLIC_SEPAUT;
        private string _SENHA_QTD_CONF_DIF_SOLIC_SEPAUT;
        private string _BLOQ_BOTAO_LIMPAR_SEPAUT;
        private string _SENHA_BOTAO_LIMPAR_SEPAUT;
        private string _IMP_PE_FATOR_PEDIDO;
        private string _HAB_DESCONTO_TOTAL;
        private int _TIPO_DESC_NEGOCCMS_VDRDESC;
        private string _TAM_COD_BARRAS_SEP_AUTO;
        private int _HAB_INST_PGTO;
        /// <summary>
        /// Last field, loaded from ordinal 99, the final column of the SELECT. A new setting needs
        /// four matching edits: a field here, a getter, a column name appended to the end of the
        /// SELECT, and a conversion using ordinal 100.
        /// </summary>
        private int _TIPO_DESBLOQ_PED_ESTOQUE_ZERADO;

        /// <summary>
        /// Every property below only returns its stored field, so reading one never touches the
        /// database and always gives the value read when the instance was built.
        /// </summary>
        public string HABDESAB_ALTCPGVENDA
        {
            get { return _HABDESAB_ALTCPGVENDA; }
        }
        public string HABDESAB_OBRIGMOTIVODIVERG
        {
            get { return _HABDESAB_OBRIGMOTIVODIVERG; }
        }
        public string HABDESAB_OBRIGMOTIVOCANCEL
        {
            get { return _HABDESAB_OBRIGMOTIVOCANCEL; }
        }
        public string PATH_LOGOTIPO_IMP
        {
            get { return _PATH_LOGOTIPO_IMP; }
        }
        public string HABDESABALTCONDPAGTO
        {
            get { return _HABDESABALTCONDPAGTO; }
        }
        public string HABDESABICMSDETPEDVEN
        {
            get { return _HABDESABICMSDETPEDVEN; }
        }
        public string TIPOFORMPED
        {
            get { return _TIPOFORMPED; }
        }
        public string APLICA_DESC_CLI_NEGOC_PRECO
        {
            get { return _APLICA_DESC_CLI_NEGOC_PRECO; }
        }
        public string PROD_ATI_INA_PED_VEN
        {
            get { return _PROD_ATI_INA_PED_VEN; }
        }
        public string BLOQ_PED_ESTQ_ZER
        {
            get { return _BLOQ_PED_ESTQ_ZER; }
        }
        public string SEN_DESB_PED_ESTQ_ZER
        {
            get { return _SEN_DESB_PED_ESTQ_ZER; }
        }
        public string HAB_DESB_PED_CRED
        {
            get { return _HAB_DESB_PED_CRED; }
        }
        public string SEN_DESB_PED_CRED
        {
            get { return _SEN_DESB_PED_CRED; }
        }
        public string BLOQ_PED_VLR_MIN
        {
            get { return _BLOQ_PED_VLR_MIN; }
        }
        /// <summary>
        /// Returns the double read from ordinal 14; callers comparing it against order totals get
        /// the value as it stood at construction.
        /// </summary>
        public double VLR_MIN_FAT_PED
        {
            get { return _VLR_MIN_FAT_PED; }
        }
        public string SEN_DESB_PED_VLR_TOT
        {
            get { return _SEN_DESB_PED_VLR_TOT; }
        }
        public string TIPO_IMP_PED_VDA
        {
            get { return _TIPO_IMP_PED_VDA; }
        }
        public string IMP_MSK_QTD
        {
            get { return _IMP_MSK_QTD; }
        }
        public int QTD_ITEM_PED
        {
            get { return _QTD_ITEM_PED; }
        }
        public string HAB_REGRAS_PEDIDO
        {
            get { return _HAB_REGRAS_PEDIDO; }
        }
        public string TOT_PED_ZERO
        {
            get { return _TOT_PED_ZERO; }
        }
        public string VLT_TOT_PED_CLI_DIA
        {
            get { return _VLT_TOT_PED_CLI_DIA; }
        }
        public string IMPPEDVENFIN
        {
            get { return _IMPPEDVENFIN; }
        }
        public string HABLOTDIG
        {
            get { return _HABLOTDIG; }
        }
        public int SALLINIMPPEDUMAVIA
        {
            get { return _SALLINIMPPEDUMAVIA; }
        }
        /// <summary>
        /// Returns the int read from ordinal 25.
        /// </summary>
        public int COD_FIL
        {
            get { return _COD_FIL; }
        }
        public string SALPAGFIMIMPPEDUMAVIA
        {
            get { return _SALPAGFIMIMPPEDUMAVIA; }
        }
        public string IMP_COMP_CLI
        {
            get { return _IMP_COMP_CLI; }
        }
        public string MEN_COM
        {
            get { return _MEN_COM; }
        }
        public string TIPOCOMISSAO
        {
            get { return _TIPOCOMISSAO; }
        }
        public string HABDESCVRSDIF
        {
            get { return _HABDESCVRSDIF; }
        }
        public string HAB_NEGOCCMS_VDRPRO
        {
            get { return _HAB_NEGOCCMS_VDRPRO; }
        }
        public string HAB_NEGOCCMS_VDRCLAS
        {
            get { return _HAB_NEGOCCMS_VDRCLAS; }
        }
        public string TIPO_IMP_FATPDRE_PED3
        {
            get { return _TIPO_IMP_FATPDRE_PED3; }
        }
        public string HABIMPLUCROPEDVEN
        {
            get { return _HABIMPLUCROPEDVEN; }
        }
        public string HAB_SEPARAUTOMAT
        {
            get { return _HAB_SEPARAUTOMAT; }
        }
        public string TIPO_BALSEPARAUTOMT
        {
            get { return _TIPO_BALSEPARAUTOMT; }
        }
        public int QTD_IMP
        {
            get { return _QTD_IMP; }
        }
        public string EXIBE_MSG_NUMPED_FINAL
        {
            get { return _EXIBE_MSG_NUMPED_FINAL; }
        }
        public string CALC_PE_CONVEXATA
        {
            get { return _CALC_PE_CONVEXATA; }
        }
        public string EXIBE_LSTPRECO_CONSPROD
        {
            get { return _EXIBE_LSTPRECO_CONSPROD; }
        }
        public string TIPO_ORD_IMPITPEDVEN
        {
            get { return _TIPO_ORD_IMPITPEDVEN; }
        }
        public string ITEM_INATIVO_VENDE_CANCEL
        {
            get { return _ITEM_INATIVO_VENDE_CANCEL; }
        }
        public string QTDVIASIMPGRAFPED
        {
            get { return _QTDVIASIMPGRAFPED; }
        }
        public string BLOQ_VDA_SLDVERBA
        {
            get { return _BLOQ_VDA_SLDVERBA; }
        }
        public string SENHA_VDA_SLDVERBA
        {
            get { return _SENHA_VDA_SLDVERBA; }
        }
        public string HABTRCDEV
        {
            get { return _HABTRCDEV; }
        }
        public string SP_HABMARCPEDCPT
        {
            get { return _SP_HABMARCPEDCPT; }
        }
        public string Obrig_Dig_CXA_PAL
        {
            get { return _Obrig_Dig_CXA_PAL; }
        }
        public string DESC_PROD_ABREV_PDV
        {
            get { return _DESC_PROD_ABREV_PDV; }
        }
        public string HABALTVENDEDORVDA
        {
            get { return _HABALTVENDEDORVDA; }
        }
        public string SEN_DESB_CLI_INATIVO
        {
            get { return _SEN_DESB_CLI_INATIVO; }
        }
        public string HABPRCAUTORIZADO_PORVBCOMERCIAL
        {
            get { return _HABPRCAUTORIZADO_PORVBCOMERCIAL; }
        }
        public string HAB_BXEST_CPG
        {
            get { return _HAB_BXEST_CPG; }
        }
        public string HAB_BXEST_FIL_POR_VDA
        {
            get { return _HAB_BXEST_FIL_POR_VDA; }
        }
        public int QTD_ITEM_NPAGINA
        {
            get { return _QTD_ITEM_NPAGINA; }
        }
        public int SALTAR_LIN_QUEBRA_NPAGINA
        {
            get { return _SALTAR_LIN_QUEBRA_NPAGINA; }
        }
        public string VLD_ESTOQ_ITEM
        {
            get { return _VLD_ESTOQ_ITEM; }
        }
        public string HAB_PESQ_VLRVDA_PROD_LSTPRC
        {
            get { return _HAB_PESQ_VLRVDA_PROD_LSTPRC; }
        }
        public string HAB_CONF_FAT_UNID_MULT
        {
            get { return _HAB_CONF_FAT_UNID_MULT; }
        }
        public string TIPO_PESO_SEPAUT
        {
            get { return _TIPO_PESO_SEPAUT; }
        }
        public string PED3_TODASUNIDS
        {
            get { return _PED3_TODASUNIDS; }
        }
        public string CALC_ST_PEDIDO_VENDA
        {
            get { return _CALC_ST_PEDIDO_VENDA; }
        }
        public string VERIF_PROD_DUPL
        {
            get { return _VERIF_PROD_DUPL; }
        }
        public string HABDESAB_TIPO_LIBERACAO
        {
            get { return _HABDESAB_TIPO_LIBERACAO; }
        }
        public string HAB_INDICE_CORRECAO_IMP_PED_VDA
        {
            get { return _HAB_INDICE_CORRECAO_IMP_PED_VDA; }
        }
        public string BLOQUEIA_MOTORISTA_PED4
        {
            get { return _BLOQUEIA_MOTORISTA_PED4; }
        }
        public string HAB_ETIQUETA_MIUDEZA
        {
            get { return _HAB_ETIQUETA_MIUDEZA; }
        }
        public string HAB_ETIQUETAS_VOLUME
        {
            get { return _HAB_ETIQUETAS_VOLUME; }
        }
        public string BLOQ_ALT_EMPROCESSO
        {
            get { return _BLOQ_ALT_EMPROCESSO; }
        }
        public string BLOQ_DT_ENTREGA
        {
            get { return _BLOQ_DT_ENTREGA; }
        }
        public string SEN_DESB_DT_ENTREGA
        {
            get { return _SEN_DESB_DT_ENTREGA; }
        }
        public string FIL_MESTRE_BX_ITENSPED
        {
            get { return _FIL_MESTRE_BX_ITENSPED; }
        }
        public string HAB_PESO_POR_VOLUME
        {
            get { return _HAB_PESO_POR_VOLUME; }
        }
        public string HAB_NEGOCCMS_VDRDESC
        {
            get { return _HAB_NEGOCCMS_VDRDESC; }
        }
        public int HAB_TIPO_BONIFICACAO
        {
            get { return _HAB_TIPO_BONIFICACAO; }
        }
        public string HAB_LEI_TRANSP_ECF
        {
            get { return _HAB_LEI_TRANSP_ECF; }
        }
        public string HABVISVLRVENDA_SEPAUT
        {
            get { return _HABVISVLRVENDA_SEPAUT; }
        }
        public string CALCAUTVOLUME_CXAPALET
        {
            get { return _CALCAUTVOLUME_CXAPALET; }
        }
        public string DESC_LIVRE_PROD_PEDVENDA
        {
            get { return _DESC_LIVRE_PROD_PEDVENDA; }
        }
        public string HAB_ETIQUETAS_PESOITEM
        {
            get { return _HAB_ETIQUETAS_PESOITEM; }
        }
        public string LEITURA_PESO_ACUM
        {
            get { return _LEITURA_PESO_ACUM; }
        }
        public int PROD_PARA_CONF
        {
            get { return _PROD_PARA_CONF; }
        }
        public string OBRIGA_CODBARRAS_PROD_SPAUT
        {
            get { return _OBRIGA_CODBARRAS_PROD_SPAUT; }
        }
        public string HAB_DESP_PEDVENDA
        {
            get { return _HAB_DESP_PEDVENDA; }
        }
        public string OBG_LOTE_FAT
        {
            get { return _OBG_LOTE_FAT; }
        }
        public string HAB_DATA_FATURAMENTO
        {
            get { return _HAB_DATA_FATURAMENTO; }
        }
        public string ALTERA_DATA_FATURAMENTO
        {
            get { return _ALTERA_DATA_FATURAMENTO; }
        }
        public string EXIBE_TRIBUTOS_IMP_PED_VDA
        {
            get { return _EXIBE_TRIBUTOS_IMP_PED_VDA; }
        }
        public int TIPO_PESQ_PROD
        {
            get { return _TIPO_PESQ_PROD; }
        }
        public string BLOQ_QTD_CONF_DIF_SOLIC_SEPAUT
        {
            get { return _BLOQ_QTD_CONF_DIF_SOLIC_SEPAUT; }
        }
        public string SENHA_QTD_CONF_DIF_SOLIC_SEPAUT
        {
            get { return _SENHA_QTD_CONF_DIF_SOLIC_SEPAUT; }
        }
        public string BLOQ_BOTAO_LIMPAR_SEPAUT
        {
            get { return _BLOQ_BOTAO_LIMPAR_SEPAUT; }
        }
        public string SENHA_BOTAO_LIMPAR_SEPAUT
        {
            get { return _SENHA_BOTAO_LIMPAR_SEPAUT; }
        }
        public string IMP_PE_FATOR_PEDIDO
        {
            get { return _IMP_PE_FATOR_PEDIDO; }
        }
        public string HAB_DESCONTO_TOTAL
        {
            get { return _HAB_DESCONTO_TOTAL; }
        }
        public int TIPO_DESC_NEGOCCMS_VDRDESC
        {
            get { return _TIPO_DESC_NEGOCCMS_VDRDESC; }
        }
        public string TAM_COD_BARRAS_SEP_AUTO
        {
            get { return _TAM_COD_BARRAS_SEP_AUTO; }
        }
        public int HAB_INST_PGTO
        {
            get { return _HAB_INST_PGTO; }
        }
        /// <summary>
        /// Last getter, paired with the last field and the last column of the SELECT.
        /// </summary>
        public int TIPO_DESBLOQ_PED_ESTOQUE_ZERADO
        {
            get { return _TIPO_DESBLOQ_PED_ESTOQUE_ZERADO; }
        }

        /// <summary>
        /// Each call opens its own connection and runs the full query, so creating many instances
        /// repeats the database round trip each time. A missing row, a connection or query failure,
        /// or a conversion error all end in the single catch below.
        /// </summary>
        public VDParam()
        {
            // The try covers the connection, the query and all 100 conversions, so any exception
            // from them is turned into the one message format built in the catch.
            try
            {
                // The using block disposes the connection when the block is left, whether normally
                // or through the throw on an empty result.
                using (Conexao conn = new Conexao())
                {
                    // The SELECT lists columns in a fixed order that the ordinals below depend on:
                    // position k in this list (counting from 0) is read by the conversion using
                    // ordinal k. For example, VLR_MIN_FAT_PED is the 15th name, so it is read at
                    // ordinal 14. Inserting a name in the middle would shift every later ordinal
                    // by one. The query has no WHERE or ORDER BY, so if the table held several
                    // rows SQL Server would not fix which one comes first. WITH(NOLOCK) lets the
                    // read go ahead without waiting on locks held by writers.
                    var com = new Comando(conn, "SELECT HABDESAB_ALTCPGVENDA,HABDESAB_OBRIGMOTIVODIVERG,HABDESAB_OBRIGMOTIVOCANCEL,PATH_LOGOTIPO_IMP,HABDESABALTCONDPAGTO,HABDESABICMSDETPEDVEN,TIPOFORMPED,APLICA_DESC_CLI_NEGOC_PRECO,PROD_ATI_INA_PED_VEN,BLOQ_PED_ESTQ_ZER,SEN_DESB_PED_ESTQ_ZER,HAB_DESB_PED_CRED,SEN_DESB_PED_CRED,BLOQ_PED_VLR_MIN,VLR_MIN_FAT_PED,SEN_DESB_PED_VLR_TOT,TIPO_IMP_PED_VDA,IMP_MSK_QTD,QTD_ITEM_PED,HAB_REGRAS_PEDIDO,TOT_PED_ZERO,VLT_TOT_PED_CLI_DIA,IMPPEDVENFIN,HABLOTDIG,SALLINIMPPEDUMAVIA,COD_FIL,SALPAGFIMIMPPEDUMAVIA,IMP_COMP_CLI,MEN_COM,TIPOCOMISSAO,HABDESCVRSDIF,HAB_NEGOCCMS_VDRPRO,HAB_NEGOCCMS_VDRCLAS,TIPO_IMP_FATPDRE_PED3,HABIMPLUCROPEDVEN,HAB_SEPARAUTOMAT,TIPO_BALSEPARAUTOMT,QTD_IMP,EXIBE_MSG_NUMPED_FINAL,CALC_PE_CONVEXATA,EXIBE_LSTPRECO_CONSPROD,TIPO_ORD_IMPITPEDVEN,ITEM_INATIVO_VENDE_CANCEL,QTDVIASIMPGRAFPED,BLOQ_VDA_SLDVERBA,SENHA_VDA_SLDVERBA,HABTRCDEV,SP_HABMARCPEDCPT,Obrig_Dig_CXA_PAL,DESC_PROD_ABREV_PDV,HABALTVENDEDORVDA,SEN_DESB_CLI_INATIVO,HABPRCAUTORIZADO_PORVBCOMERCIAL,HAB_BXEST_CPG,HAB_BXEST_FIL_POR_VDA,QTD_ITEM_NPAGINA,SALTAR_LIN_QUEBRA_NPAGINA,VLD_ESTOQ_ITEM,HAB_PESQ_VLRVDA_PROD_LSTPRC,HAB_CONF_FAT_UNID_MULT,TIPO_PESO_SEPAUT,PED3_TODASUNIDS,CALC_ST_PEDIDO_VENDA,VERIF_PROD_DUPL,HABDESAB_TIPO_LIBERACAO,HAB_INDICE_CORRECAO_IMP_PED_VDA,BLOQUEIA_MOTORISTA_PED4,HAB_ETIQUETA_MIUDEZA,HAB_ETIQUETAS_VOLUME,BLOQ_ALT_EMPROCESSO,BLOQ_DT_ENTREGA,SEN_DESB_DT_ENTREGA,FIL_MESTRE_BX_ITENSPED,HAB_PESO_POR_VOLUME,HAB_NEGOCCMS_VDRDESC,HAB_TIPO_BONIFICACAO,HAB_LEI_TRANSP_ECF,HABVISVLRVENDA_SEPAUT,CALCAUTVOLUME_CXAPALET,DESC_LIVRE_PROD_PEDVENDA,HAB_ETIQUETAS_PESOITEM,LEITURA_PESO_ACUM,PROD_PARA_CONF,OBRIGA_CODBARRAS_PROD_SPAUT,HAB_DESP_PEDVENDA,OBG_LOTE_FAT,HAB_DATA_FATURAMENTO,ALTERA_DATA_FATURAMENTO,EXIBE_TRIBUTOS_IMP_PED_VDA,TIPO_PESQ_PROD,BLOQ_QTD_CONF_DIF_SOLIC_SEPAUT,SENHA_QTD_CONF_DIF_SOLIC_SEPAUT,BLOQ_BOTAO_LIMPAR_SEPAUT,SENHA_BOTAO_LIMPAR_SEPAUT,IMP_PE_FATOR_PEDIDO,HAB_DESCONTO_TOTAL,TIPO_DESC_NEGOCCMS_VDRDESC,TAM_COD_BARRAS_SEP_AUTO,HAB_INST_PGTO,TIPO_DESBLOQ_PED_ESTOQUE_ZERADO FROM VD_PARAMETRO WITH(NOLOCK)");
                    // ExecutaQuery is asked for a data reader and its result is cast to
                    // IDataReader so the standard Read, Close and IsClosed members can be used.
                    var dr = (IDataReader)com.ExecutaQuery(ReturnType.DataReader);
                    // Read moves the forward-only reader onto the first row; only that row is
                    // used, and any further rows are never read.
                    if (!dr.Read())
                    {
                        // The reader is closed here because the throw on the next line leaves this
                        // block before the Close further down is reached.
                        dr.Close();
                        // This exception is caught by the catch at the end of the constructor and
                        // wrapped again, so a caller sees the message "ERRO Objeto VDParam.
                        // Msg.Orig.: ERRO Pesquisa Objeto VDParam".
                        throw new Exception("ERRO Pesquisa Objeto VDParam");
                    }
                    // From here to the end of the list each field is filled from its own ordinal,
                    // 0 through 99 in SELECT order, with the generic argument matching the field's
                    // C# type.
                    _HABDESAB_ALTCPGVENDA = Converter.DataReaderToVar<String>(dr, 0, DbType.String);
                    _HABDESAB_OBRIGMOTIVODIVERG = Converter.DataReaderToVar<String>(dr, 1, DbType.String);
                    _HABDESAB_OBRIGMOTIVOCANCEL = Converter.DataReaderToVar<String>(dr, 2, DbType.String);
                    _PATH_LOGOTIPO_IMP = Converter.DataReaderToVar<String>(dr, 3, DbType.String);
                    _HABDESABALTCONDPAGTO = Converter.DataReaderToVar<String>(dr, 4, DbType.String);
                    _HABDESABICMSDETPEDVEN = Converter.DataReaderToVar<String>(dr, 5, DbType.String);
                    _TIPOFORMPED = Converter.DataReaderToVar<String>(dr, 6, DbType.String);
                    _APLICA_DESC_CLI_NEGOC_PRECO = Converter.DataReaderToVar<String>(dr, 7, DbType.String);
                    _PROD_ATI_INA_PED_VEN = Converter.DataReaderToVar<String>(dr, 8, DbType.String);
                    _BLOQ_PED_ESTQ_ZER = Converter.DataReaderToVar<String>(dr, 9, DbType.String);
                    _SEN_DESB_PED_ESTQ_ZER = Converter.DataReaderToVar<String>(dr, 10, DbType.String);
                    _HAB_DESB_PED_CRED = Converter.DataReaderToVar<String>(dr, 11, DbType.String);
                    _SEN_DESB_PED_CRED = Converter.DataReaderToVar<String>(dr, 12, DbType.String);
                    _BLOQ_PED_VLR_MIN = Converter.DataReaderToVar<String>(dr, 13, DbType.String);
                    // Ordinal 14 is the one Double column; the generic argument and DbType both
                    // name Double.
                    _VLR_MIN_FAT_PED = Converter.DataReaderToVar<Double>(dr, 14, DbType.Double);
                    _SEN_DESB_PED_VLR_TOT = Converter.DataReaderToVar<String>(dr, 15, DbType.String);
                    _TIPO_IMP_PED_VDA = Converter.DataReaderToVar<String>(dr, 16, DbType.String);
                    _IMP_MSK_QTD = Converter.DataReaderToVar<String>(dr, 17, DbType.String);
                    // Ordinal 18, the 19th column, is the first one converted as Int32.
                    _QTD_ITEM_PED = Converter.DataReaderToVar<Int32>(dr, 18, DbType.Int32);
                    _HAB_REGRAS_PEDIDO = Converter.DataReaderToVar<String>(dr, 19, DbType.String);
                    _TOT_PED_ZERO = Converter.DataReaderToVar<String>(dr, 20, DbType.String);
                    _VLT_TOT_PED_CLI_DIA = Converter.DataReaderToVar<String>(dr, 21, DbType.String);
                    _IMPPEDVENFIN = Converter.DataReaderToVar<String>(dr, 22, DbType.String);
                    _HABLOTDIG = Converter.DataReaderToVar<String>(dr, 23, DbType.String);
                    // Ordinals 24 and 25 are both read as Int32, matching the int fields
                    // SALLINIMPPEDUMAVIA and COD_FIL.
                    _SALLINIMPPEDUMAVIA = Converter.DataReaderToVar<Int32>(dr, 24, DbType.Int32);
                    _COD_FIL = Converter.DataReaderToVar<Int32>(dr, 25, DbType.Int32);
                    _SALPAGFIMIMPPEDUMAVIA = Converter.DataReaderToVar<String>(dr, 26, DbType.String);
                    _IMP_COMP_CLI = Converter.DataReaderToVar<String>(dr, 27, DbType.String);
                    _MEN_COM = Converter.DataReaderToVar<String>(dr, 28, DbType.String);
                    _TIPOCOMISSAO = Converter.DataReaderToVar<String>(dr, 29, DbType.String);
                    _HABDESCVRSDIF = Converter.DataReaderToVar<String>(dr, 30, DbType.String);
                    _HAB_NEGOCCMS_VDRPRO = Converter.DataReaderToVar<String>(dr, 31, DbType.String);
                    _HAB_NEGOCCMS_VDRCLAS = Converter.DataReaderToVar<String>(dr, 32, DbType.String);
                    _TIPO_IMP_FATPDRE_PED3 = Converter.DataReaderToVar<String>(dr, 33, DbType.String);
                    _HABIMPLUCROPEDVEN = Converter.DataReaderToVar<String>(dr, 34, DbType.String);
                    _HAB_SEPARAUTOMAT = Converter.DataReaderToVar<String>(dr, 35, DbType.String);
                    _TIPO_BALSEPARAUTOMT = Converter.DataReaderToVar<String>(dr, 36, DbType.String);
                    // Ordinal 37 goes into an int field; the columns just before and after it are
                    // strings.
                    _QTD_IMP = Converter.DataReaderToVar<Int32>(dr, 37, DbType.Int32);
                    _EXIBE_MSG_NUMPED_FINAL = Converter.DataReaderToVar<String>(dr, 38, DbType.String);
                    _CALC_PE_CONVEXATA = Converter.DataReaderToVar<String>(dr, 39, DbType.String);
                    _EXIBE_LSTPRECO_CONSPROD = Converter.DataReaderToVar<String>(dr, 40, DbType.String);
                    _TIPO_ORD_IMPITPEDVEN = Converter.DataReaderToVar<String>(dr, 41, DbType.String);
                    _ITEM_INATIVO_VENDE_CANCEL = Converter.DataReaderToVar<String>(dr, 42, DbType.String);
                    _QTDVIASIMPGRAFPED = Converter.DataReaderToVar<String>(dr, 43, DbType.String);
                    _BLOQ_VDA_SLDVERBA = Converter.DataReaderToVar<String>(dr, 44, DbType.String);
                    _SENHA_VDA_SLDVERBA = Converter.DataReaderToVar<String>(dr, 45, DbType.String);
                    _HABTRCDEV = Converter.DataReaderToVar<String>(dr, 46, DbType.String);
                    _SP_HABMARCPEDCPT = Converter.DataReaderToVar<String>(dr, 47, DbType.String);
                    _Obrig_Dig_CXA_PAL = Converter.DataReaderToVar<String>(dr, 48, DbType.String);
                    _DESC_PROD_ABREV_PDV = Converter.DataReaderToVar<String>(dr, 49, DbType.String);
                    _HABALTVENDEDORVDA = Converter.DataReaderToVar<String>(dr, 50, DbType.String);
                    _SEN_DESB_CLI_INATIVO = Converter.DataReaderToVar<String>(dr, 51, DbType.String);
                    _HABPRCAUTORIZADO_PORVBCOMERCIAL = Converter.DataReaderToVar<String>(dr, 52, DbType.String);
                    _HAB_BXEST_CPG = Converter.DataReaderToVar<String>(dr, 53, DbType.String);
                    _HAB_BXEST_FIL_POR_VDA = Converter.DataReaderToVar<String>(dr, 54, DbType.String);
                    // Ordinals 55 and 56 are the two consecutive int settings in this part of the
                    // list.
                    _QTD_ITEM_NPAGINA = Converter.DataReaderToVar<Int32>(dr, 55, DbType.Int32);
                    _SALTAR_LIN_QUEBRA_NPAGINA = Converter.DataReaderToVar<Int32>(dr, 56, DbType.Int32);
                    _VLD_ESTOQ_ITEM = Converter.DataReaderToVar<String>(dr, 57, DbType.String);
                    _HAB_PESQ_VLRVDA_PROD_LSTPRC = Converter.DataReaderToVar<String>(dr, 58, DbType.String);
                    _HAB_CONF_FAT_UNID_MULT = Converter.DataReaderToVar<String>(dr, 59, DbType.String);
                    _TIPO_PESO_SEPAUT = Converter.DataReaderToVar<String>(dr, 60, DbType.String);
                    _PED3_TODASUNIDS = Converter.DataReaderToVar<String>(dr, 61, DbType.String);
                    _CALC_ST_PEDIDO_VENDA = Converter.DataReaderToVar<String>(dr, 62, DbType.String);
                    _VERIF_PROD_DUPL = Converter.DataReaderToVar<String>(dr, 63, DbType.String);
                    _HABDESAB_TIPO_LIBERACAO = Converter.DataReaderToVar<String>(dr, 64, DbType.String);
                    _HAB_INDICE_CORRECAO_IMP_PED_VDA = Converter.DataReaderToVar<String>(dr, 65, DbType.String);
                    _BLOQUEIA_MOTORISTA_PED4 = Converter.DataReaderToVar<String>(dr, 66, DbType.String);
                    _HAB_ETIQUETA_MIUDEZA = Converter.DataReaderToVar<String>(dr, 67, DbType.String);
                    _HAB_ETIQUETAS_VOLUME = Converter.DataReaderToVar<String>(dr, 68, DbType.String);
                    _BLOQ_ALT_EMPROCESSO = Converter.DataReaderToVar<String>(dr, 69, DbType.String);
                    _BLOQ_DT_ENTREGA = Converter.DataReaderToVar<String>(dr, 70, DbType.String);
                    _SEN_DESB_DT_ENTREGA = Converter.DataReaderToVar<String>(dr, 71, DbType.String);
                    _FIL_MESTRE_BX_ITENSPED = Converter.DataReaderToVar<String>(dr, 72, DbType.String);
                    _HAB_PESO_POR_VOLUME = Converter.DataReaderToVar<String>(dr, 73, DbType.String);
                    _HAB_NEGOCCMS_VDRDESC = Converter.DataReaderToVar<String>(dr, 74, DbType.String);
                    _HAB_TIPO_BONIFICACAO = Converter.DataReaderToVar<Int32>(dr, 75, DbType.String);
                    _HAB_LEI_TRANSP_ECF = Converter.DataReaderToVar<String>(dr, 76, DbType.String);
                    _HABVISVLRVENDA_SEPAUT = Converter.DataReaderToVar<String>(dr, 77, DbType.String);
                    _CALCAUTVOLUME_CXAPALET = Converter.DataReaderToVar<String>(dr, 78, DbType.String);
                    _DESC_LIVRE_PROD_PEDVENDA = Converter.DataReaderToVar<String>(dr, 79, DbType.String);
                    _HAB_ETIQUETAS_PESOITEM = Converter.DataReaderToVar<String>(dr, 80, DbType.String);
                    _LEITURA_PESO_ACUM = Converter.DataReaderToVar<String>(dr, 81, DbType.String);
                    // Ordinal 82 is read as Int32 into an int field.
                    _PROD_PARA_CONF = Converter.DataReaderToVar<Int32>(dr, 82, DbType.Int32);
                    _OBRIGA_CODBARRAS_PROD_SPAUT = Converter.DataReaderToVar<String>(dr, 83, DbType.String);
                    _HAB_DESP_PEDVENDA = Converter.DataReaderToVar<String>(dr, 84, DbType.String);
                    _OBG_LOTE_FAT = Converter.DataReaderToVar<String>(dr, 85, DbType.String);
                    _HAB_DATA_FATURAMENTO = Converter.DataReaderToVar<String>(dr, 86, DbType.String);
                    _ALTERA_DATA_FATURAMENTO = Converter.DataReaderToVar<String>(dr, 87, DbType.String);
                    _EXIBE_TRIBUTOS_IMP_PED_VDA = Converter.DataReaderToVar<String>(dr, 88, DbType.String);
                    // Ordinal 89 is read as Int32 into an int field.
                    _TIPO_PESQ_PROD = Converter.DataReaderToVar<Int32>(dr, 89, DbType.Int32);
                    _BLOQ_QTD_CONF_DIF_SOLIC_SEPAUT = Converter.DataReaderToVar<String>(dr, 90, DbType.String);
                    _SENHA_QTD_CONF_DIF_SOLIC_SEPAUT = Converter.DataReaderToVar<String>(dr, 91, DbType.String);
                    _BLOQ_BOTAO_LIMPAR_SEPAUT = Converter.DataReaderToVar<String>(dr, 92, DbType.String);
                    _SENHA_BOTAO_LIMPAR_SEPAUT = Converter.DataReaderToVar<String>(dr, 93, DbType.String);
                    _IMP_PE_FATOR_PEDIDO = Converter.DataReaderToVar<String>(dr, 94, DbType.String);
                    _HAB_DESCONTO_TOTAL = Converter.DataReaderToVar<String>(dr, 95, DbType.String);
                    // Ordinal 96 is read as Int32; the string column at ordinal 97 follows it.
                    _TIPO_DESC_NEGOCCMS_VDRDESC = Converter.DataReaderToVar<Int32>(dr, 96, DbType.Int32);
                    _TAM_COD_BARRAS_SEP_AUTO = Converter.DataReaderToVar<String>(dr, 97, DbType.String);
                    _HAB_INST_PGTO = Converter.DataReaderToVar<Int32>(dr, 98, DbType.Int32);
                    // Ordinal 99, the 100th and last column in the SELECT, is the final
                    // conversion; a new column appended to the query would be read at ordinal 100.
                    _TIPO_DESBLOQ_PED_ESTOQUE_ZERADO = Converter.DataReaderToVar<Int32>(dr, 99, DbType.Int32);

                    // Normally the reader is still open here, since the only earlier Close sits on
                    // the empty-result path, which throws. Checking IsClosed first means Close
                    // runs once, before the using block disposes the connection.
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // The new Exception carries only the prefixed text of the original message, so
                // callers receive a plain Exception whatever type was first thrown. For example, a
                // conversion error with message M reaches them as "ERRO Objeto VDParam. Msg.Orig.:
                // M".
                throw new Exception("ERRO Objeto VDParam. Msg.Orig.: " + ex.Message);
            }
        }//fim construtor
    }
}
