/*
 * Loads PV_PEDIDO rows into a public DataSet. One constructor fetches a single order by company
 * and order code with the full column list. The other fetches a company's orders whose FLAG_PE
 * matches and whose SITUACAO is A or E, with a shorter column list. Each constructor opens and
 * disposes its own connection. Any failure is rethrown as a new exception whose message is a fixed
 * prefix plus the original message.
 */
using System;
using CAD_MSSQL;
using CSB;
using System.Data;

namespace BrabeRio.Objetos.Tabelas
{
    public class PV_PEDIDO
    {
        /// <summary>
        /// Filled by whichever constructor ran; callers read the rows from it after construction.
        /// </summary>
        public DataSet _dtsPedido;

        public PV_PEDIDO(int COD_EMP, int COD_PED)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    // WITH(NOLOCK) reads without taking shared locks, so rows that other
                    // transactions are still changing can be returned.
                    Comando cmd = new Comando(conn, "SELECT COD_EMP,COD_PED,COD_DIV,COD_CLI,DATA,VR_CUSTO,VR_PEDIDO,VR_COMISSAO,DT_VECTO,DT_PG,COD_VEND,COD_FORMA,DT_BX,SITUACAO,FLAG,OBS,AUTORIZACAO,USUARIO,VR_DESC,NOME_CONS,END_CONS,FONE_CONS,DT_ENTREGA,NF,DatCad,UsuCad,NumVenPDV,USUARIO_CANCEL,DATA_HORA_CANCEL,MOTIVO_CANCEL,USUARIO_CADASTRO,DATA_HORA_CADASTRO,FUNC_SEP,COD_PAGTO,USU_DESBLOQ,DAT_DESBLOQ,MOT_BLOQ,COD_LOTE,SEQ_ENTREGA,ID_PDA,ORIGEM_PED,DT_CADASTRO_PDA,COD_PEDIDO_PDA,CXAPAL,GERAUTNF,SERIE,COD_FIL_NF,SP_PED_CPLT,DT_SINCRONIZACAO_PDA,DT_CAPTURA_PDA,VOLUME,ESPECIE,OPERACAO,COD_VEI,VR_TOTAL_COM_ST,DATA_ALTERACAO,USUARIO_ALTERACAO,STATUS_PED,TIPO_LIBERACAO,COD_USUARIO_EMPROCESSO,USUARIO_EMPROCESSO,DT_STATUS_EMPROCESSO,TIPO_MOVTO,NOME_USER_DESBLOQ_TPMOVTO,VR_DESPESA_PED,DT_DESBLOQ_TPMOVTO,COD_USER_DESBLOQ_TPMOVTO,PED_BLOQUEADO_TPMOVTO,COD_LOTE_EXC,USUARIO_GERACAONF,BLOQ_PRC_DESATUALIZADO_SAP,DT_HR_GERACAONF,IP_DESBLOQ_TPMOVTO,ESTACAO_DESBLOQ_TPMOVTO,JUSTIF_DESBLOQ_TPMOVTO,CODIGOINTEGRACAOUP,VLR_TOTVERBA,COD_ENDERECO,DOC_RELACIONADO,CAMPO_DATETIME,COD_FUNC,DT_HR_IMPRESSAO_ETIQUETA,USUARIO_IMP_ETIQUETA,DT_FECHTO,HORA_FECHTO,OBS_INTERNA,COD_FPG,CAMPO_CHAR,DESC_COMISSAO,PERC_DESC_TOTAL,USUARIO_PERC_DESC_TOTAL,COD_CAIXA,VLR_FRETE,FLAG_PE,ID_CARREGAMENTO_PE FROM PV_PEDIDO WITH(NOLOCK) WHERE COD_EMP = @PCOD_EMP AND COD_PED = @PCOD_PED");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_PED", COD_PED);
                    _dtsPedido = (DataSet)cmd.ExecutaQuery(CSB.ReturnType.DataSet);
                }
                
            }
            catch (Exception erro)
            {
                throw new Exception("Objeto Pedido " + erro.Message);
            }
            
        }
        public PV_PEDIDO(int ID_JOB, int COD_EMP, string FLAG_PE)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    // Only the fifteen columns named here reach the DataSet from this constructor;
                    // the other columns selected by the first constructor are absent.
                    Comando cmd = new Comando(conn, "SELECT COD_EMP,COD_PED,COD_DIV,COD_CLI,DATA,COD_VEND,COD_FORMA,SITUACAO,FLAG,COD_PAGTO,ID_PDA,COD_PEDIDO_PDA,TIPO_MOVTO,FLAG_PE,ID_CARREGAMENTO_PE FROM PV_PEDIDO WITH(NOLOCK) WHERE COD_EMP = @PCOD_EMP AND FLAG_PE = @PFLAG_PE AND SITUACAO IN('A','E')");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PFLAG_PE", FLAG_PE, 1);
                    _dtsPedido = (DataSet)cmd.ExecutaQuery(CSB.ReturnType.DataSet);
                }

            }
            catch (Exception erro)
            {
                throw new Exception("Objeto Pedido PE" + erro.Message);
            }

        }
    }
}
