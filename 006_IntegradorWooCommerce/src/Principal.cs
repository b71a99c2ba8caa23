/*
 * Holds the WooCommerce settings for one company and division, loaded from TCONFIG_ECOMM when an
 * ECWooParams is built with both codes. The category and stock integrators read API_HOST,
 * API_CUSTOMER_KEY and API_CUSTOMER_SECRET from it to build their REST client. That constructor
 * either fills every property from the first matching row or throws, so an instance built this way
 * holds an active configuration. The parameterless constructor skips the query and leaves every
 * property at its default. Principal has only an empty constructor.
 */
using CAD_MSSQL;
using CSB;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Integrador_WooCommerce
{
    public class Principal
    {
        public Principal()
        {
        }
    }

    /// <summary>
    /// All properties are get-only and are assigned only in the two-argument constructor.
    /// </summary>
    public class ECWooParams : IDisposable
    {
        public int COD_EMP { get; }
        public int COD_DIV { get; }
        public int COD_PROVEDOR { get; }
        public String TIPO_INTEGRACAO { get; }
        public String HAB_ORCAMENTO { get; }
        public String COD_LSTPRC_PDR { get; }
        public int COD_TPMOVTO_PDR { get; }
        public int COD_VEND_PDR { get; }
        public int COD_CID_PDR { get; }
        public String STATUS_FINALIZA_PD { get; }
        public String ATIVO { get; }
        public int COD_CPG_PDR { get; }
        public int COD_FPG_PDR { get; }
        public String HAB_DESCPROD_CUSTOMIZADA { get; }
        public String API_HOST { get; }
        public String API_CUSTOMER_KEY { get; }
        public String API_CUSTOMER_SECRET { get; }

        public ECWooParams() { }

        /// <summary>
        /// The query keeps only rows with provider code 2 and integration type '3' for the given
        /// company and division. If several rows match, the first one is used.
        /// </summary>
        public ECWooParams(int pCodEmp, int pCodDiv)
        {
            try
            {
                DataSet lRetDT = new DataSet();
                using (Conexao lConn = new Conexao())
                {
                    Comando lComm = new Comando(
                                        lConn,
                                       @"SELECT  COD_EMP, 
                                                COD_DIV, 
                                                COD_PROVEDOR, 
                                                TIPO_INTEGRACAO, 
                                                HAB_ORCAMENTO, 
                                                COD_LSTPRC_PDR, 
                                                COD_TPMOVTO_PDR, 
                                                COD_VEND_PDR, 
                                                COD_CID_PDR, 
                                                STATUS_FINALIZA_PD, 
                                                ATIVO, 
                                                COD_CPG_PDR, 
                                                COD_FPG_PDR, 
                                                HAB_DESCPROD_CUSTOMIZADA,
                                                API_HOST, 
                                                API_CUSTOMER_KEY, 
                                                API_CUSTOMER_SECRET
                                        FROM TCONFIG_ECOMM WITH(NOLOCK) 
                                        WHERE COD_EMP = @PCOD_EMP AND 
                                                COD_DIV = @PCOD_DIV AND 
			                                    COD_PROVEDOR = 2	AND
			                                    TIPO_INTEGRACAO = '3' 
                                        ");
                    lComm.AddParametro("@PCOD_EMP", pCodEmp);
                    lComm.AddParametro("@PCOD_DIV", pCodDiv);
                    lRetDT = (DataSet)lComm.ExecutaQuery(ReturnType.DataSet);

                    // A first table that is uninitialized or has no rows means there is no
                    // matching configuration, so construction stops.
                    if (!lRetDT.Tables[0].IsInitialized || lRetDT.Tables[0].Rows.Count == 0)
                    {
                        throw new Exception("Configuração WooCommerce não encontrada!");
                    }

                    // How null columns are handled depends on Converter.DataValueToVar. The int
                    // casts throw if it returns null or a non-int value, while the string casts
                    // accept null.
                    this.COD_EMP = (int)Converter.DataValueToVar(lRetDT.Tables[0].Rows[0]["COD_EMP"], DbType.Int32);
                    this.COD_DIV = (int)Converter.DataValueToVar(lRetDT.Tables[0].Rows[0]["COD_DIV"], DbType.Int32);
                    this.COD_PROVEDOR = (int)Converter.DataValueToVar(lRetDT.Tables[0].Rows[0]["COD_PROVEDOR"], DbType.Int32);
                    this.TIPO_INTEGRACAO = (string)Converter.DataValueToVar(lRetDT.Tables[0].Rows[0]["TIPO_INTEGRACAO"], DbType.String);
                    this.HAB_ORCAMENTO = (string)Converter.DataValueToVar(lRetDT.Tables[0].Rows[0]["HAB_ORCAMENTO"], DbType.String);
                    this.COD_LSTPRC_PDR = (string)Converter.DataValueToVar(lRetDT.Tables[0].Rows[0]["COD_LSTPRC_PDR"], DbType.String);
                    this.COD_TPMOVTO_PDR = (int)Converter.DataValueToVar(lRetDT.Tables[0].Rows[0]["COD_TPMOVTO_PDR"], DbType.Int32);
                    this.COD_VEND_PDR = (int)Converter.DataValueToVar(lRetDT.Tables[0].Rows[0]["COD_VEND_PDR"], DbType.Int32);
                    this.COD_CID_PDR = (int)Converter.DataValueToVar(lRetDT.Tables[0].Rows[0]["COD_CID_PDR"], DbType.Int32);
                    this.STATUS_FINALIZA_PD = (string)Converter.DataValueToVar(lRetDT.Tables[0].Rows[0]["STATUS_FINALIZA_PD"], DbType.String);
                    this.ATIVO = (string)Converter.DataValueToVar(lRetDT.Tables[0].Rows[0]["ATIVO"], DbType.String);
                    this.COD_CPG_PDR = (int)Converter.DataValueToVar(lRetDT.Tables[0].Rows[0]["COD_CPG_PDR"], DbType.Int32);
                    this.COD_FPG_PDR = (int)Converter.DataValueToVar(lRetDT.Tables[0].Rows[0]["COD_FPG_PDR"], DbType.Int32);
                    this.HAB_DESCPROD_CUSTOMIZADA = (string)Converter.DataValueToVar(lRetDT.Tables[0].Rows[0]["HAB_DESCPROD_CUSTOMIZADA"], DbType.String);
                    this.API_HOST = (String)Converter.DataValueToVar(lRetDT.Tables[0].Rows[0]["API_HOST"], DbType.String);
                    this.API_CUSTOMER_KEY = (String)Converter.DataValueToVar(lRetDT.Tables[0].Rows[0]["API_CUSTOMER_KEY"], DbType.String);
                    this.API_CUSTOMER_SECRET = (String)Converter.DataValueToVar(lRetDT.Tables[0].Rows[0]["API_CUSTOMER_SECRET"], DbType.String);

                    // This check runs after every property is read. A matching row whose ATIVO is
                    // anything other than "S", for example "N", still stops construction.
                    if (ATIVO != "S")
                    {
                        throw new Exception("Configuração Inativa!");
                    }
                }
            }
            catch (Exception ex)
            {
                // Both the not-found and the inactive cases end up here, so the caller gets one
                // message that names the division and appends the original text. For pCodDiv 5 and
                // an inactive row it reads "...Filial 5. Msg.Orig: Configuração Inativa!".
                throw new Exception("Não foi possível consultar parâmetros WooCommerce para Filial " + pCodDiv + ". Msg.Orig: " + ex.Message);
            }
        }

        /// <summary>
        /// No connection is kept after construction, because the Conexao is disposed by its using
        /// block. Dispose only suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
