/*
 * Loads one store's B2B integration settings from the B2B_PRESTASHOP_PARAMETROS table into
 * read-only properties. The parameterless constructor leaves every property at its default. The
 * other constructor runs a parameterised query keyed by company, division and store. It copies the
 * matching row's columns, converted through CSB.Converter, into the properties, and takes the job
 * id from the caller rather than from the table. Any failure while querying or converting is
 * rethrown as one exception that keeps only the original message text.
 */
using System;
using System.Data;

using CAD_MSSQL;

namespace UpIntegracaoDraveLio
{
    public class DraveLioB2BParametros
    {

        public int ID_JOB { get; }
        public int COD_EMP { get; }
        public int COD_DIV { get; }
        public int ID_LOJA { get; }
        public int ID_PARAMETRO { get; }
        public string NOME_LOJA { get; }
        public string API_URL { get; }
        public string API_TOKEN { get; }
        public string COD_LISTA_PRECO { get; }
        public string ATIVO { get; }
        public int ID_STATUS_BEF_IMPORT_PD { get; }
        public int ID_STATUS_AFT_IMPORT_PD { get; }
        public int COD_TIPO_MOVTO_PDR { get; }
        public DateTime CADASTRO_DATA { get; }
        public int CADASTRO_COD_USER { get; }
        public string CADASTRO_NOME_USER { get; }
        public DateTime ALTERACAO_DATA { get; }
        public int ALTERACAO_COD_USER { get; }
        public string ALTERACAO_NOME_USER { get; }

        /// <summary>
        /// Leaves every property at its type default, and because the properties are get-only and
        /// settable only in a constructor, an instance made this way stays empty.
        /// </summary>
        public DraveLioB2BParametros()
        {

        }

        public DraveLioB2BParametros(int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pID_LOJA)
        {
            try
            {
                DataSet LstParams = new DataSet();
                using (Conexao db = new Conexao())
                {
                    // The two status ids are wrapped in ISNULL(..., 0), so a null column reaches
                    // the int cast below as 0; the three keys are bound as parameters rather than
                    // concatenated into the text.
                    string SQLCmd = "SELECT COD_EMP, ID_PARAMETRO, COD_DIV, ID_LOJA, NOME_LOJA " +
                                    ", API_URL, API_TOKEN, COD_LISTA_PRECO, ATIVO, COD_TIPO_MOVTO_PDR " +
                                    ", ISNULL(ID_STATUS_BEF_IMPORT_PD, 0) ID_STATUS_BEF_IMPORT_PD, ISNULL(ID_STATUS_AFT_IMPORT_PD, 0) ID_STATUS_AFT_IMPORT_PD, COD_TIPO_MOVTO_PDR " +
                                    ", CADASTRO_DATA, CADASTRO_COD_USER, CADASTRO_NOME_USER " +
                                    ", ALTERACAO_DATA, ALTERACAO_COD_USER, ALTERACAO_NOME_USER " +
                                    "  FROM B2B_PRESTASHOP_PARAMETROS WHERE COD_EMP = @PCOD_EMP AND COD_DIV = @PCOD_DIV AND ID_LOJA = @PID_LOJA";

                    Comando CmdSQL = new Comando(db, SQLCmd);
                    CmdSQL.AddParametro("@PCOD_EMP", pCOD_EMP);
                    CmdSQL.AddParametro("@PCOD_DIV", pCOD_DIV);
                    CmdSQL.AddParametro("@PID_LOJA", pID_LOJA);

                    LstParams = (DataSet)CmdSQL.ExecutaQuery(CSB.ReturnType.DataSet);
                    // Each returned row overwrites the properties, so with several matches the
                    // last row's values remain; with no match the properties keep their defaults
                    // (0, null, DateTime.MinValue) and no error is raised.
                    foreach (DataRow LnParams in LstParams.Tables[0].Rows)
                    {
                        // ID_JOB is assigned only inside the loop, so it stays 0 when no row
                        // matches even though the caller supplied it.
                        ID_JOB = pID_JOB;
                        COD_EMP = (int)CSB.Converter.DataValueToVar(LnParams["COD_EMP"], DbType.Int32);
                        COD_DIV = (int)CSB.Converter.DataValueToVar(LnParams["COD_DIV"], DbType.Int32);
                        ID_LOJA = (int)CSB.Converter.DataValueToVar(LnParams["ID_LOJA"], DbType.Int32);
                        ID_PARAMETRO = (int)CSB.Converter.DataValueToVar(LnParams["ID_PARAMETRO"], DbType.Int32);
                        NOME_LOJA = (string)CSB.Converter.DataValueToVar(LnParams["NOME_LOJA"], DbType.String);
                        API_URL = (string)CSB.Converter.DataValueToVar(LnParams["API_URL"], DbType.String);
                        API_TOKEN = (string)CSB.Converter.DataValueToVar(LnParams["API_TOKEN"], DbType.String);
                        COD_LISTA_PRECO = (string)CSB.Converter.DataValueToVar(LnParams["COD_LISTA_PRECO"], DbType.String);
                        ATIVO = (string)CSB.Converter.DataValueToVar(LnParams["ATIVO"], DbType.String);
                        ID_STATUS_BEF_IMPORT_PD = (int)CSB.Converter.DataValueToVar(LnParams["ID_STATUS_BEF_IMPORT_PD"], DbType.Int32);
                        ID_STATUS_AFT_IMPORT_PD = (int)CSB.Converter.DataValueToVar(LnParams["ID_STATUS_AFT_IMPORT_PD"], DbType.Int32);
                        COD_TIPO_MOVTO_PDR = (int)CSB.Converter.DataValueToVar(LnParams["COD_TIPO_MOVTO_PDR"], DbType.Int32);
                        CADASTRO_DATA = (DateTime)CSB.Converter.DataValueToVar(LnParams["CADASTRO_DATA"], DbType.DateTime);
                        CADASTRO_COD_USER = (int)CSB.Converter.DataValueToVar(LnParams["CADASTRO_COD_USER"], DbType.Int32);
                        CADASTRO_NOME_USER = (string)CSB.Converter.DataValueToVar(LnParams["CADASTRO_NOME_USER"], DbType.String);
                        ALTERACAO_DATA = (DateTime)CSB.Converter.DataValueToVar(LnParams["ALTERACAO_DATA"], DbType.DateTime);
                        ALTERACAO_COD_USER = (int)CSB.Converter.DataValueToVar(LnParams["ALTERACAO_COD_USER"], DbType.Int32);
                        ALTERACAO_NOME_USER = (string)CSB.Converter.DataValueToVar(LnParams["ALTERACAO_NOME_USER"], DbType.String);
                    }
                }
            }
            catch (Exception Exc)
            {
                // Only the original message survives, prefixed with [UpB2BParametros]; the stack
                // trace and inner exception are not carried into the new exception.
                throw new Exception(string.Format("[UpB2BParametros] Erro ao obter os parâmetros para o B2B. Msg. Orig.: {0}", Exc.Message));
            }
        }

    }
}
