/*
 * Moves movement-type records between the VD_TIPOMOVTO tables and the rest of the program. An
 * instance loads one row by company and type code. The static methods export a company's list into
 * an XML writer through Servico.Segmento.AtribuiDataSet, look up a type code from its integration
 * code, and clear or insert rows in VD_TIPOMOVTO and VD_TIPOMOVTO_FILIAL. Each method opens its
 * own Conexao inside a using block, so no connection is shared between calls. The export, delete
 * and insert methods write failures to Servico.JobLog as type "E" and swallow them, while the
 * constructor and the lookup rethrow them wrapped in a new Exception.
 */
using CAD_MSSQL;
using System;
using System.Data;

namespace BrireZa.Sistema
{
    public class TipoMovimento
    {
        /// <summary>
        /// These fields match the columns selected by the loading constructor, which fills them by
        /// ordinal in SELECT order. Adding a column means changing both the SELECT list and the
        /// matching DataReaderToVar read.
        /// </summary>
        private int _COD_EMP;
        private int _COD_TIPO_OP;
        private string _DESCRICAO;
        private string _HAB_VENDA;
        private string _HAB_ESTOQUE;
        private string _HAB_FINANCEIRO;
        private string _APELIDO;
        private string _ATIVO;
        private string _EXIGE_LIB_FAT;
        private string _DEVOLUCAO;
        private string _DESCONTO;
        private string _TIPO;
        private int _COD_TRAT_FISC_EST;
        private int _COD_TRAT_FISC_FORA;
        private string _USUARIO_ALT;
        private DateTime _DATA_HORA_ALT;
        private int _TIPO_FISC;
        private int _COD_TIPO_OP_DESC;
        private double _PERC_DESC;
        private string _COD_CPG_PDR;
        private int _FLAG_CONTROLE_VLR_MIN_PED;
        private string _FLAG_ESPECIAL;
        private string _COD_LSTPRC;
        private string _COD_TIPO_INTEGRACAO;

        public int COD_EMP
        {
            get { return _COD_EMP; }
            set { _COD_EMP = value; }
        }

        public int COD_TIPO_OP
        {
            get { return _COD_TIPO_OP; }
            set { _COD_TIPO_OP = value; }
        }

        public string DESCRICAO
        {
            get { return _DESCRICAO; }
            set { _DESCRICAO = value; }
        }

        public string HAB_VENDA
        {
            get { return _HAB_VENDA; }
            set { _HAB_VENDA = value; }
        }

        public string HAB_ESTOQUE
        {
            get { return _HAB_ESTOQUE; }
            set { _HAB_ESTOQUE = value; }
        }

        public string HAB_FINANCEIRO
        {
            get { return _HAB_FINANCEIRO; }
            set { _HAB_FINANCEIRO = value; }
        }

        public string APELIDO
        {
            get { return _APELIDO; }
            set { _APELIDO = value; }
        }

        public string ATIVO
        {
            get { return _ATIVO; }
            set { _ATIVO = value; }
        }

        public string EXIGE_LIB_FAT
        {
            get { return _EXIGE_LIB_FAT; }
            set { _EXIGE_LIB_FAT = value; }
        }

        public string DEVOLUCAO
        {
            get { return _DEVOLUCAO; }
            set { _DEVOLUCAO = value; }
        }

        public string DESCONTO
        {
            get { return _DESCONTO; }
            set { _DESCONTO = value; }
        }

        public string TIPO
        {
            get { return _TIPO; }
            set { _TIPO = value; }
        }

        public int COD_TRAT_FISC_EST
        {
            get { return _COD_TRAT_FISC_EST; }
            set { _COD_TRAT_FISC_EST = value; }
        }

        public int COD_TRAT_FISC_FORA
        {
            get { return _COD_TRAT_FISC_FORA; }
            set { _COD_TRAT_FISC_FORA = value; }
        }

        public string USUARIO_ALT
        {
            get { return _USUARIO_ALT; }
            set { _USUARIO_ALT = value; }
        }

        public DateTime DATA_HORA_ALT
        {
            get { return _DATA_HORA_ALT; }
            set { _DATA_HORA_ALT = value; }
        }

        public int TIPO_FISC
        {
            get { return _TIPO_FISC; }
            set { _TIPO_FISC = value; }
        }

        public int COD_TIPO_OP_DESC
        {
            get { return _COD_TIPO_OP_DESC; }
            set { _COD_TIPO_OP_DESC = value; }
        }

        public double PERC_DESC
        {
            get { return _PERC_DESC; }
            set { _PERC_DESC = value; }
        }

        public string COD_CPG_PDR
        {
            get { return _COD_CPG_PDR; }
            set { _COD_CPG_PDR = value; }
        }

        public int FLAG_CONTROLE_VLR_MIN_PED
        {
            get { return _FLAG_CONTROLE_VLR_MIN_PED; }
            set { _FLAG_CONTROLE_VLR_MIN_PED = value; }
        }

        public string FLAG_ESPECIAL
        {
            get { return _FLAG_ESPECIAL; }
            set { _FLAG_ESPECIAL = value; }
        }

        public string COD_LSTPRC
        {
            get { return _COD_LSTPRC; }
            set { _COD_LSTPRC = value; }
        }

        public string COD_TIPO_INTEGRACAO
        {
            get { return _COD_TIPO_INTEGRACAO; }
            set { _COD_TIPO_INTEGRACAO = value; }
        }

        /// <summary>
        /// Leaves every field at its default: null strings, zero numbers and DateTime.MinValue for
        /// DATA_HORA_ALT.
        /// </summary>
        public TipoMovimento()
        {
        }

        /// <summary>
        /// Loads the single VD_TIPOMOVTO row that matches both COD_EMP and COD_TIPO_OP and copies
        /// its 24 columns into the fields. If no row matches, the method's own catch wraps the "not
        /// found" exception, so the caller sees "Erro TipoMovimento. Msg. Orig: Tipo de Movimento
        /// não encontrado.".
        /// </summary>
        public TipoMovimento(int COD_EMP, int COD_TIPO_OP)
        {
            try
            {
                IDataReader dr;
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx,"SELECT COD_EMP,COD_TIPO_OP,DESCRICAO,HAB_VENDA,HAB_ESTOQUE,HAB_FINANCEIRO,APELIDO,ATIVO,EXIGE_LIB_FAT,DEVOLUCAO,DESCONTO,TIPO,COD_TRAT_FISC_EST,COD_TRAT_FISC_FORA,USUARIO_ALT,DATA_HORA_ALT,TIPO_FISC,COD_TIPO_OP_DESC,PERC_DESC,COD_CPG_PDR,FLAG_CONTROLE_VLR_MIN_PED,FLAG_ESPECIAL,COD_LSTPRC,COD_TIPO_INTEGRACAO FROM VD_TIPOMOVTO WHERE COD_EMP = @PCOD_EMP AND COD_TIPO_OP = @PCOD_TIPO_OP");

                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_TIPO_OP", COD_TIPO_OP);

                    dr = cmd.ExecutaQuery(CSB.ReturnType.DataReader) as IDataReader;
                    // Positions the reader on the first row, and only that row is used. On an
                    // empty result the reader is closed before throwing.
                    if (!dr.Read())
                    {
                        dr.Close();
                        throw new System.Exception("Tipo de Movimento não encontrado.");
                    }
                    // Ordinals 0 to 23 follow the SELECT list exactly. Reordering the columns
                    // there without changing these indexes would put values into the wrong fields
                    // or make the casts fail. Each read passes the DbType that matches the field's
                    // C# type, and the cast relies on DataReaderToVar returning that type.
                    _COD_EMP = (int)CSB.Converter.DataReaderToVar(dr, 0, DbType.Int32);
                    _COD_TIPO_OP = (int)CSB.Converter.DataReaderToVar(dr, 1, DbType.Int32);
                    _DESCRICAO = (string)CSB.Converter.DataReaderToVar(dr, 2, DbType.String);
                    _HAB_VENDA = (string)CSB.Converter.DataReaderToVar(dr, 3, DbType.String);
                    _HAB_ESTOQUE = (string)CSB.Converter.DataReaderToVar(dr, 4, DbType.String);
                    _HAB_FINANCEIRO = (string)CSB.Converter.DataReaderToVar(dr, 5, DbType.String);
                    _APELIDO = (string)CSB.Converter.DataReaderToVar(dr, 6, DbType.String);
                    _ATIVO = (string)CSB.Converter.DataReaderToVar(dr, 7, DbType.String);
                    _EXIGE_LIB_FAT = (string)CSB.Converter.DataReaderToVar(dr, 8, DbType.String);
                    _DEVOLUCAO = (string)CSB.Converter.DataReaderToVar(dr, 9, DbType.String);
                    _DESCONTO = (string)CSB.Converter.DataReaderToVar(dr, 10, DbType.String);
                    _TIPO = (string)CSB.Converter.DataReaderToVar(dr, 11, DbType.String);
                    _COD_TRAT_FISC_EST = (int)CSB.Converter.DataReaderToVar(dr, 12, DbType.Int32);
                    _COD_TRAT_FISC_FORA = (int)CSB.Converter.DataReaderToVar(dr, 13, DbType.Int32);
                    _USUARIO_ALT = (string)CSB.Converter.DataReaderToVar(dr, 14, DbType.String);
                    _DATA_HORA_ALT = (DateTime)CSB.Converter.DataReaderToVar(dr, 15, DbType.DateTime);
                    _TIPO_FISC = (int)CSB.Converter.DataReaderToVar(dr, 16, DbType.Int32);
                    _COD_TIPO_OP_DESC = (int)CSB.Converter.DataReaderToVar(dr, 17, DbType.Int32);
                    _PERC_DESC = (double)CSB.Converter.DataReaderToVar(dr, 18, DbType.Double);
                    _COD_CPG_PDR = (string)CSB.Converter.DataReaderToVar(dr, 19, DbType.String);
                    _FLAG_CONTROLE_VLR_MIN_PED = (int)CSB.Converter.DataReaderToVar(dr, 20, DbType.Int32);
                    _FLAG_ESPECIAL = (string)CSB.Converter.DataReaderToVar(dr, 21, DbType.String);
                    _COD_LSTPRC = (string)CSB.Converter.DataReaderToVar(dr, 22, DbType.String);
                    _COD_TIPO_INTEGRACAO = (string)CSB.Converter.DataReaderToVar(dr, 23, DbType.String);

                    // The reader is closed while the connection is still open inside the using
                    // block.
                    if (!dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
            }
            catch (System.Exception err)
            {
                // Every failure, the not-found case included, is rethrown with the "Erro
                // TipoMovimento" prefix. Only the original message is kept; the inner exception
                // and its stack trace are not attached.
                throw new System.Exception("Erro TipoMovimento. Msg. Orig: " + err.Message);
            }
        }

        public static void GetTipoMovimento(int COD_EMP, string ID_PDA, int ID_JOB, System.Xml.XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd;
                    // The configuration check runs inside the try, so an exception it throws is
                    // logged in the same way as a query failure, and no segment is written.
                    if (Sistema.PDAsConfig.IntegracaoSAP(COD_EMP))
                        cmd = new Comando(cnx, "PRC_AFVC_CONSTIPOMOVTO");
                    else
                        cmd = new Comando(cnx, "SP_PDA_CONSTIPOMOVTO");

                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    
                    DataSet ds = cmd.ExecutaStoredProc(CSB.ReturnType.DataSet) as System.Data.DataSet;

                    Servico.Segmento.AtribuiDataSet("TiposMovto", ds, arqXML, ID_DATASETXML);
                }
            }
            catch (System.Exception err)
            {
                // The failure is logged for ID_JOB and ID_PDA with TIPO "E" and duration "0", then
                // swallowed, so the caller carries on without the segment.
                Servico.JobLog jlog = new Servico.JobLog();
                jlog.ID_JOB = ID_JOB;
                jlog.TEXTO_LOG = "Get : Erro ao realizar GetTipoMovimento. Msg. Orig.: " + err.Message.ToString();
                jlog.TEMPO_DURACAO = "0";
                jlog.ID_PDA = ID_PDA;
                jlog.TIPO = "E";
                jlog.Inserir();
            }
        }

        /// <summary>
        /// Maps an integration code back to the numeric COD_TIPO_OP for one company. When no row
        /// matches it returns 0, so 0 is the not-found value callers must check for. Query and
        /// conversion errors do not return 0; they are rethrown with the "Não foi possível
        /// encontrar" prefix.
        /// </summary>
        public static int RetornaCodTipoMovtoUP(int COD_EMP, string COD_TIPO_OP_INTEGRACAO)
        {
            int COD_TIPO_OP = 0;
            using (Conexao cnx = new Conexao())
            {
                try
                {
                    IDataReader DR;
                    Comando cmd = new Comando(cnx, "SELECT COD_TIPO_OP FROM VD_TIPOMOVTO WHERE COD_EMP = @PCOD_EMP AND COD_TIPO_INTEGRACAO = @PCOD_TIPO_INTEGRACAO");
                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_TIPO_INTEGRACAO", COD_TIPO_OP_INTEGRACAO, 10, CSB.TamanhoString.Variavel);
                    DR = cmd.ExecutaQuery(CSB.ReturnType.DataReader) as IDataReader;
                    // Only the first row read is used. The query has no ORDER BY, so if a company
                    // repeats a COD_TIPO_INTEGRACAO, which code comes back depends on the order in
                    // which the database returns the rows.
                    if (DR.Read())
                        COD_TIPO_OP = (int)CSB.Converter.DataReaderToVar(DR, 0, DbType.Int32);
                    else
                        COD_TIPO_OP = 0;
                }
                catch (System.Exception err)
                {
                    // The exception always propagates, so the caller sees only the wrapped message
                    // with the original text appended.
                    COD_TIPO_OP = 0;
                    throw new System.Exception("Não foi possível encontrar o tipo de movimento especificado. Msg.Orig.: " + err.Message.ToString());
                }
            }
            return COD_TIPO_OP;
        }

        /// <summary>
        /// Removes every row of VD_TIPOMOVTO for all companies, because the DELETE has no WHERE
        /// clause. Errors are logged with ID_PDA null and swallowed, so the caller is not told when
        /// the clear fails.
        /// </summary>
        public static void DeletaTipoMovimento(int ID_JOB)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx,"DELETE FROM VD_TIPOMOVTO");
                    cmd.ExecutaNonQuery();
                }
            }
            catch (System.Exception err)
            {
                Servico.JobLog jlog = new Servico.JobLog();
                jlog.ID_JOB = ID_JOB;
                jlog.TEXTO_LOG = "Delete : ERRO ao excluir Tipos de Movimento : " + err.Message.ToString();
                jlog.TEMPO_DURACAO = "0";
                jlog.ID_PDA = null;
                jlog.TIPO = "E";
                jlog.Inserir();
            }
        }

        /// <summary>
        /// Adds one VD_TIPOMOVTO row. Only the thirteen listed columns are written. Others, such as
        /// EXIGE_LIB_FAT, DEVOLUCAO, DESCONTO, the COD_TRAT_FISC columns and PERC_DESC, are left to
        /// whatever the table supplies for them. TIPO is fixed to "S" whatever the other inputs
        /// are.
        /// </summary>
        public static void InsertTipoMovimento(int ID_JOB, int COD_EMP, int COD_TIPO_OP, string COD_TIPO_INTEGRACAO, string DESCRICAO, string HAB_VENDA, string HAB_ESTOQUE, string HAB_FINANCEIRO, string APELIDO, string ATIVO, string COD_CPG_PDR, int FLAG_CONTROLE_VLR_MIN_PED, string FLAG_ESPECIAL, string COD_LSTPRC)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "INSERT INTO VD_TIPOMOVTO (COD_EMP,COD_TIPO_OP,COD_TIPO_INTEGRACAO,DESCRICAO,HAB_VENDA,HAB_ESTOQUE,HAB_FINANCEIRO,APELIDO,ATIVO,COD_CPG_PDR,FLAG_ESPECIAL,COD_LSTPRC,TIPO) VALUES (@PCOD_EMP,@PCOD_TIPO_OP,@PCOD_TIPO_INTEGRACAO,@PDESCRICAO,@PHAB_VENDA,@PHAB_ESTOQUE,@PHAB_FINANCEIRO,@PAPELIDO,@PATIVO,@PCOD_CPG_PDR,@PFLAG_ESPECIAL,@PCOD_LSTPRC,@PTIPO)");

                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_TIPO_OP", COD_TIPO_OP);
                    cmd.AddParametro("@PCOD_TIPO_INTEGRACAO", COD_TIPO_INTEGRACAO, 10);
                    cmd.AddParametro("@PDESCRICAO", DESCRICAO, 80);
                    // HAB_VENDA is forced to "N" only when APELIDO is exactly "ZAVB" and
                    // IntegracaoSAP(COD_EMP) returns true. Because of the &&, the configuration is
                    // consulted only for that APELIDO. Example: APELIDO "ZAVB" with HAB_VENDA "S"
                    // stores "N" when IntegracaoSAP is true and "S" when it is false; any other
                    // APELIDO stores HAB_VENDA as given.
                    if (APELIDO == "ZAVB" && Sistema.PDAsConfig.IntegracaoSAP(COD_EMP))
                        cmd.AddParametro("@PHAB_VENDA", "N", 1);
                    else 
                        cmd.AddParametro("@PHAB_VENDA", HAB_VENDA, 1);
                    cmd.AddParametro("@PHAB_ESTOQUE", HAB_ESTOQUE, 1);
                    cmd.AddParametro("@PHAB_FINANCEIRO", HAB_FINANCEIRO, 1);
                    cmd.AddParametro("@PAPELIDO", APELIDO, 50);
                    cmd.AddParametro("@PATIVO", ATIVO, 1);
                    cmd.AddParametro("@PCOD_CPG_PDR", COD_CPG_PDR, 10);
                    cmd.AddParametro("@PFLAG_ESPECIAL", FLAG_ESPECIAL, 3);
                    cmd.AddParametro("@PCOD_LSTPRC", COD_LSTPRC, 20);
                    cmd.AddParametro("@PTIPO", "S", 1);

                    cmd.ExecutaNonQuery();
                }
            }
            catch (System.Exception err)
            {
                // An insert error is logged under ID_JOB with no ID_PDA and not rethrown, so a
                // loop of inserts continues past a failing row.
                Servico.JobLog jlog = new Servico.JobLog();
                jlog.ID_JOB = ID_JOB;
                jlog.TEXTO_LOG = "Insert : ERRO ao incluir Tipos de Movimento : " + err.Message.ToString();
                jlog.TEMPO_DURACAO = "0";
                jlog.ID_PDA = null;
                jlog.TIPO = "E";
                jlog.Inserir();
            }
        }

        /// <summary>
        /// Empties VD_TIPOMOVTO_FILIAL for every company, since the DELETE has no WHERE clause.
        /// Failures are logged under ID_JOB with no ID_PDA and not rethrown.
        /// </summary>
        public static void DeletaTipoPedUnidFat(int ID_JOB)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "DELETE FROM VD_TIPOMOVTO_FILIAL");
                    cmd.ExecutaNonQuery();
                }
            }
            catch (System.Exception err)
            {
                Servico.JobLog jlog = new Servico.JobLog();
                jlog.ID_JOB = ID_JOB;
                jlog.TEXTO_LOG = "Delete : ERRO ao excluir Tipo Ped. Unid. Fat. : " + err.Message.ToString();
                jlog.TEMPO_DURACAO = "0";
                jlog.ID_PDA = null;
                jlog.TIPO = "E";
                jlog.Inserir();
            }
        }

        /// <summary>
        /// Inserts one VD_TIPOMOVTO_FILIAL row that pairs COD_FIL_INTEGRACAO with
        /// COD_TIPOMOVTO_INTEGRACAO for a company. The codes are stored as given, with no lookup of
        /// a numeric type code or check that either code exists.
        /// </summary>
        public static void InsertTipoPedUnidFat(int ID_JOB, int COD_EMP, string COD_FIL_INTEGRACAO, string COD_TIPOMOVTO_INTEGRACAO)
        {
            try
            {
                using (Conexao cnx = new Conexao())
                {
                    Comando cmd = new Comando(cnx, "INSERT INTO VD_TIPOMOVTO_FILIAL (COD_EMP, COD_FIL_INTEGRACAO, COD_TIPOMOVTO_INTEGRACAO) VALUES (@PCOD_EMP, @PCOD_FIL_INTEGRACAO, @PCOD_TIPOMOVTO_INTEGRACAO)");

                    cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    cmd.AddParametro("@PCOD_FIL_INTEGRACAO", COD_FIL_INTEGRACAO, 10);
                    cmd.AddParametro("@PCOD_TIPOMOVTO_INTEGRACAO", COD_TIPOMOVTO_INTEGRACAO, 10);
                    cmd.ExecutaNonQuery();
                }
            }
            catch (System.Exception err)
            {
                // As with the other writes, the error is only logged for ID_JOB with TIPO "E" and
                // then swallowed.
                Servico.JobLog jlog = new Servico.JobLog();
                jlog.ID_JOB = ID_JOB;
                jlog.TEXTO_LOG = "Insert : ERRO ao incluir Tipo Ped. Unid. Fat. : " + err.Message.ToString();
                jlog.TEMPO_DURACAO = "0";
                jlog.ID_PDA = null;
                jlog.TIPO = "E";
                jlog.Inserir();
            }
        }
    }
}
