/*
 * Holds one client's data as a flat set of auto-properties of types int, string, decimal and
 * DateTime, with no constructor, methods or validation, so each value is whatever was last
 * assigned or its type default. No property has an access modifier, so each one is private to the
 * class. Dates come in two forms, some as strings and some as DateTime, and nothing here converts
 * between them.
 */
using CSB.Backend.PWS.Model.Dad;
using CSB.Backend.PWS.WS.Dad.Itn;
using System;

namespace BrabeRio.Classes
{
    /// <summary>
    /// With no constructor, a new instance starts with every string null, every int and decimal at
    /// zero and every DateTime at DateTime.MinValue.
    /// </summary>
    public class Cliente
    {
        /// <summary>
        /// COD_EMP and COD_CLI are plain ints with no uniqueness or range check, and an unset value
        /// reads as 0.
        /// </summary>
        int COD_EMP { get; set; }

        int COD_CLI { get; set; }

        string PESSOA_FJ { get; set; }

        string RAZAO_SOCIAL { get; set; }

        string NOME_FANTASIA { get; set; }

        /// <summary>
        /// DATA, DT_ULT_COMPRA, DT_CADASTRO and DT_ALTERACAO are strings, so no date format is
        /// enforced and an unset one is null rather than a default date.
        /// </summary>
        string DATA { get; set; }

        string CNPJ { get; set; }

        string IE { get; set; }

        string ENDERECO { get; set; }

        string NUMERO { get; set; }

        string COMPLEMENTO { get; set; }

        string CEP { get; set; }

        string BAIRRO { get; set; }

        /// <summary>
        /// CIDADE is an int while UF beside it is a string, and nothing here keeps the two
        /// consistent.
        /// </summary>
        int CIDADE { get; set; }

        string UF { get; set; }

        string TELEFONES { get; set; }

        string FAX { get; set; }

        string CELULAR { get; set; }

        string SITE { get; set; }

        string EMAIL { get; set; }

        string OBS { get; set; }

        int ATIVIDADE { get; set; }

        int VENDEDOR { get; set; }

        int CPG { get; set; }

        /// <summary>
        /// COMPRA_MINIMA and COMPRA_MAXIMA are independent decimals, and nothing checks that the
        /// minimum is below the maximum or that either is non-negative.
        /// </summary>
        decimal COMPRA_MINIMA { get; set; }

        decimal COMPRA_MAXIMA { get; set; }

        decimal VR_ABERTO { get; set; }

        string DT_ULT_COMPRA { get; set; }

        decimal DESCONTO { get; set; }

        string DT_CADASTRO { get; set; }

        string DT_ALTERACAO { get; set; }

        int COD_SETOR { get; set; }

        string ATIVO { get; set; }

        string FLAG { get; set; }

        string VISITA { get; set; }

        int FORMA_PG { get; set; }

        string USUARIO { get; set; }

        int CliQtdTitAbeBlq { get; set; }

        int CliQtdTitVcdBlq { get; set; }

        decimal CliVlrTitAbeBlq { get; set; }

        decimal CliVlrTitVcdBlq { get; set; }

        /// <summary>
        /// Unlike the string dates, DateTime properties such as this one cannot be null, so an
        /// unset one reads as DateTime.MinValue and looks the same as that real value.
        /// </summary>
        DateTime CliDatVldLimCrd { get; set; }

        decimal CliVlrLimCrd { get; set; }

        DateTime CliDatNas { get; set; }

        string CliGerCR { get; set; }

        string CliGerVda { get; set; }

        int CliCtaDesp { get; set; }

        string CliHstPdrDesp { get; set; }

        int ItnCod { get; set; }

        string CliHstCred { get; set; }

        string CliUsuHstCred { get; set; }

        DateTime CliDatHstCred { get; set; }

        string TIPO_VENDA { get; set; }

        int SEQ_ATEND { get; set; }

        string CFOP { get; set; }

        int FILGERNF { get; set; }

        string EPP_ME { get; set; }

        int SEQ_ENTREGA { get; set; }

        string COD_LSTPRC { get; set; }

        string OBS_PED_VENDA { get; set; }

        int ITNCOD_SEC { get; set; }

        int SEQ_ENTREGA_SEC { get; set; }

        int COD_CLI_AUX { get; set; }

        string COD_INTCTB { get; set; }

        int PROMOTOR { get; set; }

        string COD_CLASS { get; set; }

        /// <summary>
        /// Coordinates are decimals, so an unset pair reads as 0 and 0, which is a valid position
        /// rather than an absent one.
        /// </summary>
        decimal LATITUDE { get; set; }

        decimal LONGITUDE { get; set; }

        string MOT_ALTERACAO { get; set; }

        string END_ANTERIOR { get; set; }

        int VENDEDOR2 { get; set; }

        int VENDEDOR3 { get; set; }

        /// <summary>
        /// The four HORARIO_ENTREGA strings are free text, with no ordering or overlap check
        /// between them.
        /// </summary>
        string HORARIO_ENTREGA_1 { get; set; }

        string HORARIO_ENTREGA_2 { get; set; }

        string HORARIO_ENTREGA_3 { get; set; }

        string HORARIO_ENTREGA_4 { get; set; }

        string DADOS_ENTREGA { get; set; }

        decimal LATITUDE_AUX { get; set; }

        decimal LONGITUDE_AUX { get; set; }

        string COD_CLI_INTEGRACAO { get; set; }

        string COD_STATUS { get; set; }

        decimal PERC_DESC_SUFRAMA { get; set; }

        string COD_ENDERECO { get; set; }

        string COD_REG_VDA { get; set; }

        string COD_REGIAO { get; set; }

        string COND_ENTREGA { get; set; }

        string COD_SUB_CANAL { get; set; }

        string COD_CHECKOUT { get; set; }

        string COD_LSTPRC_PDR { get; set; }

        DateTime DT_ULT_VISITA { get; set; }

        string COD_CLI_PAI { get; set; }

        string OBS_FECHTO_FAT { get; set; }

        string COD_PED_PERMITIDO { get; set; }

        string COD_EMPRESA_ESPECIFICO { get; set; }

        int FLAG_ENVIA_COPIA_PED { get; set; }

        string COD_ZONA_NIELSEN { get; set; }

        string COD_SETOR_INDUSTRIAL { get; set; }

        /// <summary>
        /// COD_SETOR_1 to COD_SETOR_5 are strings, while COD_SETOR above is an int.
        /// </summary>
        string COD_SETOR_1 { get; set; }

        string COD_SETOR_2 { get; set; }

        string COD_SETOR_3 { get; set; }

        string COD_SETOR_4 { get; set; }

        string COD_SETOR_5 { get; set; }

        DateTime DATA_TROCA_VEND_MASSA { get; set; }

        string USUARIO_TROCA_VEND_MASSA { get; set; }

        string OBS_FISCAL { get; set; }

        string ID_CLIENTE { get; set; }

        string EPP_ME_INTEGRACAO { get; set; }

        string CONTRIBUINTE_ICMS { get; set; }

        string ID_ESTRANGEIRO { get; set; }

        string RG { get; set; }

        string INF_DOC_RELACIONAL { get; set; }

        int TIPO_FRETE { get; set; }

        string IMP_ETIQUETA_GS1_128 { get; set; }

        string CODCLI_B1 { get; set; }

        string LOG_COORDENADAS { get; set; }

        int REDE { get; set; }

        int TEMPO_SERVICO { get; set; }

        int CPG_FABRIC_EXCLUSIVO { get; set; }

        int TAB_FRETE { get; set; }

        int INSCRICAO_SUFRAMA { get; set; }

        int GRUPO_ECONOMICO { get; set; }
    }
}
