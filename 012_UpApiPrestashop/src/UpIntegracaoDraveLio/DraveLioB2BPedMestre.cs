/*
 * Loads one B2B order header by company, branch, store, order id and reference through a stored
 * procedure and exposes its columns as read-only properties. The constructor converts each result
 * column through Converter.DataValueToVar into a property and builds the matching item detail from
 * the same keys. If the helper's lookup fails, it returns an empty DataSet, and the constructor
 * then fails and rethrows with its own message prefix. The parameterless constructor leaves every
 * property at its default.
 */
using System;
using System.Data;
using CAD_MSSQL;
using CSB;
using static UpIntegracaoB2B.UpB2B;

namespace UpIntegracaoDraveLio
{
    public class DraveLioB2BPedMestre
    {
        /// <summary>
        /// Every property is a get-only auto property, so only the constructors can assign them and
        /// the object does not change after construction.
        /// </summary>
        public int ID_JOB{get;}
        public int COD_EMP{get;}
        public int COD_DIV{get;}
        public int ID_LOJA{get;}
        public int ID_PEDIDO { get; }
        public string  PS_REFERENCIA_PD{get;}
        public int COD_CLI{get;}
        public int COD_PAGTO{get;}
        public int COD_VEND{get;}
        public string COD_LSTPRC{get;}
        public string STATUS{get;}
        public decimal VLR_TOTBRUTO{get;}
        public decimal VLR_TOTDESC{get;}
        public decimal VLR_TOTLIQ{get;}
        public string GERADO_SYNC { get; }
        public DateTime DATA_VENDA{get;}      
        public DateTime HORA_CAD {get;}
        public DateTime DATA_SINC {get;}
        public DateTime HORA_SINC{get;}
        public DateTime S_DATA_ENTREGA {get;}
         public DateTime S_DATA_SINC{get;}
         public int COD_TIPO_OP { get; }
         public decimal VLR_TOTVERBA{get;}
        public decimal EC_VLR_TOT_FRETE {get;}
        public int COD_ENDERECO { get; }
        public int COD_ENDERECO_COB { get; }
         /// <summary>
         /// Item lines of the order, created alongside the header; null when no header row was
         /// read.
         /// </summary>
         public DraveLioB2BPedDetalhe Ped_Itens { get; }

       

        public DraveLioB2BPedMestre()
        {
        }

        /// <summary>
        /// If the procedure returns several rows, each pass overwrites the properties and rebuilds
        /// the items, so the last row wins; with zero rows, every property, ID_JOB included, keeps
        /// its default.
        /// </summary>
        public DraveLioB2BPedMestre(int pID_JOB,
                                int pCOD_EMP, 
                                int pCOD_DIV,
                                int pID_LOJA,
                                int pID_PEDIDO,
                                string pPED_REFERENCIA
                                )
        {
            try
            {
                foreach (DataRow k in GetB2BPedMestre(pCOD_EMP, pCOD_DIV,  pID_LOJA, pID_PEDIDO, pPED_REFERENCIA).Tables[0].Rows)
                {
                    // ID_JOB is not a result column; it is copied from the argument, but only once
                    // a row is read.
                    ID_JOB = pID_JOB;
                    COD_EMP				= (int)Converter.DataValueToVar(k["COD_EMP"], DbType.Int32);                    
                    COD_DIV				= (int)Converter.DataValueToVar(k["COD_DIV"], DbType.Int32);                    
                    ID_LOJA				= (int)Converter.DataValueToVar(k["ID_LOJA"], DbType.Int32);
                    ID_PEDIDO           = (int)Converter.DataValueToVar(k["ID_PEDIDO"], DbType.Int32);
                    PS_REFERENCIA_PD    = (string)Converter.DataValueToVar(k["PS_REFERENCIA_PD"], DbType.String);
                    COD_CLI				= (int)Converter.DataValueToVar(k["COD_CLI"], DbType.Int32);                    
                    COD_PAGTO			= (int)Converter.DataValueToVar(k["COD_PAGTO"], DbType.Int32);                    
                    COD_VEND			= (int)Converter.DataValueToVar(k["COD_VEND"], DbType.Int32);                    
                    COD_LSTPRC			= (string)Converter.DataValueToVar(k["COD_LSTPRC"], DbType.String);
                    STATUS              = (string)Converter.DataValueToVar(k["STATUS"], DbType.String);
                    VLR_TOTBRUTO		= (decimal)Converter.DataValueToVar(k["VLR_TOTBRUTO"], DbType.Decimal);                    
                    VLR_TOTDESC			= (decimal)Converter.DataValueToVar(k["VLR_TOTDESC"], DbType.Decimal);                    
                    VLR_TOTLIQ			= (decimal)Converter.DataValueToVar(k["VLR_TOTLIQ"], DbType.Decimal);
                    GERADO_SYNC         = (string)Converter.DataValueToVar(k[("GERADO_SYNC")], DbType.String);
                    DATA_VENDA			= (DateTime)Converter.DataValueToVar(k["DATA_VENDA"], DbType.DateTime);                    
                    HORA_CAD			= (DateTime)Converter.DataValueToVar(k["HORA_CAD"], DbType.DateTime);                    
                    DATA_SINC			= (DateTime)Converter.DataValueToVar(k["DATA_SINC"], DbType.DateTime);                    
                    HORA_SINC			= (DateTime)Converter.DataValueToVar(k["HORA_SINC"], DbType.DateTime);
                    S_DATA_ENTREGA      = (DateTime)Converter.DataValueToVar(k["S_DATA_ENTREGA"], DbType.DateTime);
                    S_DATA_SINC         = (DateTime)Converter.DataValueToVar(k["S_DATA_SINC"], DbType.DateTime);
                    COD_TIPO_OP         = (int)Converter.DataValueToVar(k["COD_TIPO_OP"], DbType.Int32);
                    VLR_TOTVERBA        = (decimal)Converter.DataValueToVar(k["VLR_TOTVERBA"], DbType.Decimal);               
                    // The freight total is read from the FRETE column, not from a column named
                    // after the property.
                    EC_VLR_TOT_FRETE    = (decimal)Converter.DataValueToVar(k["FRETE"], DbType.Decimal);
			        COD_ENDERECO		=(int)Converter.DataValueToVar(k["COD_ENDERECO"], DbType.Int32);						                        
			        COD_ENDERECO_COB	=(int)Converter.DataValueToVar(k["COD_ENDERECO_COB"], DbType.Int32);

                    // Items are loaded from the constructor arguments, not from values in the row,
                    // using the same keys as the header query.
                    Ped_Itens = new DraveLioB2BPedDetalhe( pID_JOB, 
                                                      pCOD_EMP, 
                                                      pCOD_DIV, 
                                                      pID_LOJA, 
                                                      pID_PEDIDO, 
                                                      pPED_REFERENCIA);
                }

            }
            catch (Exception e)
            {
                // Only the inner message is kept in the new exception; the original exception type
                // and stack are not attached.
                throw new Exception("Erro Construtor DraveLioB2BPedMestre: " + e.Message);
            }
        }



        /// <summary>
        /// Opens a connection for this call only and returns the DataSet produced by the procedure.
        /// </summary>
        private DataSet GetB2BPedMestre(int pCOD_EMP,
                                        int pCOD_DIV,
                                        int pID_LOJA,
                                        int pID_PEDIDO,
                                        string pPED_REFERENCIA)
        {
            try
            {
                using (Conexao DbConnection = new Conexao())
                {
                    Comando proc = new Comando(DbConnection, "PRC_B2B_GET_PEDIDOMESTRE_CAPTURA");
                    proc.AddParametro("@PCOD_EMP", pCOD_EMP);
                    proc.AddParametro("@PCOD_DIV", pCOD_DIV);
                    proc.AddParametro("@PID_LOJA", pID_LOJA);
                    proc.AddParametro("@PID_PEDIDO", pID_PEDIDO);
                    // The order reference is passed as text with size 9.
                    proc.AddParametro("@PREFERENCIA_PD", pPED_REFERENCIA,false,9);
                    return (DataSet)proc.ExecutaStoredProc(ReturnType.DataSet);
                }
            }
            catch (Exception)
            {
                // Any failure yields a DataSet with no tables, so the constructor's Tables[0] then
                // throws IndexOutOfRangeException, which its catch wraps again.
                return new DataSet();
            }



        }
    }
}
