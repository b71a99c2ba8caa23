/*
 * Loads every item row of one sales order, selected by company and order code, into the DataSet
 * kept in _dtsPedItem for callers to read.
 */
using System;
using System.Data;

using CAD_MSSQL;
using CSB;

namespace BrabeRio.Objetos.Tabelas
{
    public class PV_PED_ITEM
    {
        public DataSet _dtsPedItem;
        public PV_PED_ITEM(int COD_EMP, int COD_PED)
        {
            try
            {
                using (Conexao C = new Conexao()) {
                    // The NOLOCK hint reads without shared locks, so rows from uncommitted
                    // transactions can appear in the result. Both keys are passed as parameters
                    // rather than joined into the SQL.
                    Comando Cmd = new Comando(C, "SELECT COD_EMP,COD_PED,ITEM,COD_PROD,UNID,QTD,VR_CUSTO,VR_UNIT,DESCONTO,VR_TOTAL,COMISSAO,Qtd_Devol,Obs_Devol,QTD_SOLIC,MOTIVO_DIVERGENCIA,CANCELADO,COD_SET_SEP,PERC_ICMS,SIT_TRIB,USU_DESBLOQ,DAT_DESBLOQ,MOT_BLOQ,COD_LSTPRC,COMISSAODIFVDRPRD,FATOR_QTD,FATOR_UND,PE_QTD,PE_UND,VR_VENDA_ORIG,QTDCONF_FAT,REDBASICMS,TIPO_OPER,OBS,COD_FIL_EST_FISICO,SENHA_NEGOC_ESPECIFICA,COD_SET,CORTE,PERC_DESCONTO_INTDUAL,VLR_DESCONTO_INTDUAL,PERC_BONIFICACAO_INTDUAL,QTD_BONIFICACAO_INTDUAL,VLR_VERBA,USUARIO_CANCEL,DATA_HORA_CANCEL,QTD_VOLUMES_IT,PERC_PMC,COMISSAODIFVDRDESC,VLR_FRETE_PROD FROM PV_PED_ITEM WITH(NOLOCK) WHERE COD_EMP = @PCOD_EMP AND COD_PED = @PCOD_PED ");
                    Cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    Cmd.AddParametro("@PCOD_PED", COD_PED);
                    _dtsPedItem = (DataSet)Cmd.ExecutaQuery(ReturnType.DataSet);
                }
            }
            catch (Exception ex)
            {
                // The new exception keeps only the original message, prefixed with the table name.
                throw new Exception("Erro objeto PV_PED_ITEM. Msg. Orig.: " + ex.Message);
            }
        }
    }
}
