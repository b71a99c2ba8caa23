using System;
using System.Data;
using System.Globalization;
using System.Xml;
using CAD_MSSQL;
using CSB;
using BrireZa.Servico;

namespace BrireZa.Sistema
{
    /// <summary>
    /// Tax rules loaded from SAP (ICMS, IPI, PIS/COFINS, ST and the tax sequence) in the NF_PROD_*
    /// tables, and their datasets in the device XML. Every rule row is keyed by SEQ_IMPOSTO, CHAVE_1
    /// to CHAVE_3, UF_ORIGEM, UF_DESTINO and its validity; the PDV loads add COD_DIV, ATIVO_UP and
    /// FLAG_ACAO per branch. The load methods throw, so each reader logs its own failures.
    /// </summary>
    public static class Impostos
    {
        private static readonly string[] Chaves = { "SEQ_IMPOSTO", "CHAVE_1", "CHAVE_2", "CHAVE_3", "UF_ORIGEM", "UF_DESTINO" };

        #region Device XML

        public static void GetICMS(int COD_EMP, string ID_PDA, int IDJOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            GetImposto("PRC_AFVC_GETIMPOSTO_ICMS", COD_EMP, "Imposto_ICMS", "GetICMS", ID_PDA, IDJOB, arqXML, ID_DATASETXML);
        }

        public static void GetIPI(string ID_PDA, int IDJOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            GetImposto("PRC_AFVC_GETIMPOSTO_IPI", 0, "Imposto_IPI", "GetIPI", ID_PDA, IDJOB, arqXML, ID_DATASETXML);
        }

        public static void GetPISCOFINS(int COD_EMP, string ID_PDA, int IDJOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            GetImposto("PRC_AFVC_GETIMPOSTO_PISCOFINS", COD_EMP, "Imposto_PISCOFINS", "GetPISCOFINS", ID_PDA, IDJOB, arqXML, ID_DATASETXML);
        }

        public static void GetSTB(int COD_EMP, string ID_PDA, int IDJOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            GetImposto("PRC_AFVC_GETIMPOSTO_STB", COD_EMP, "Imposto_STB", "GetSTB", ID_PDA, IDJOB, arqXML, ID_DATASETXML);
        }

        public static void GetSeqImpostos(string ID_PDA, int IDJOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            GetImposto("PRC_AFVC_GETSEQIMPOSTOS", 0, "SeqImpostos", "GetSeqImpostos", ID_PDA, IDJOB, arqXML, ID_DATASETXML);
        }

        /// <summary>
        /// COD_EMP 0 calls the procedure without @PCOD_EMP (IPI and the sequence are not per
        /// company). Failures are logged against the device and not thrown.
        /// </summary>
        private static void GetImposto(string procedure, int COD_EMP, string nomeTag, string metodo, string ID_PDA, int ID_JOB, XmlTextWriter arqXML, int ID_DATASETXML)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando cmd = new Comando(conn, procedure);
                    if (COD_EMP != 0)
                        cmd.AddParametro("@PCOD_EMP", COD_EMP);
                    Segmento.AtribuiDataSet(nomeTag, (DataSet)cmd.ExecutaStoredProc(ReturnType.DataSet), arqXML, ID_DATASETXML);
                }
            }
            catch (Exception ex)
            {
                JobLog jobLog = new JobLog();
                jobLog.ID_JOB = ID_JOB;
                jobLog.TEXTO_LOG = "Get : Erro ao realizar " + metodo + ". Msg. Orig.: " + ex.Message.ToString();
                jobLog.TEMPO_DURACAO = "0";
                jobLog.ID_PDA = ID_PDA;
                jobLog.TIPO = "E";
                jobLog.Inserir();
            }
        }

        #endregion

        #region Carga SAP (flag D, insert, delete flagged)

        /// <summary>
        /// Marks every row of the tax table with FLAG_SAP before a load; the rows the load brings
        /// back are inserted unflagged and DeleteImpostoFlagSAP then removes the old ones.
        /// </summary>
        public static void AtualizaImpostoFlagSAP(int ID_JOB, string TABELA, string FLAG)
        {
            using (Conexao conn = new Conexao())
            {
                Comando cmd = new Comando(conn, "UPDATE " + Tabela(TABELA) + " SET FLAG_SAP = @PFLAG_SAP");
                cmd.AddParametro("@PFLAG_SAP", FLAG, 1);
                cmd.ExecutaNonQuery();
            }
        }

        public static void DeleteImpostoFlagSAP(int ID_JOB, string TABELA, string FLAG)
        {
            using (Conexao conn = new Conexao())
            {
                Comando cmd = new Comando(conn, "DELETE FROM " + Tabela(TABELA) + " WHERE FLAG_SAP = @PFLAG_SAP");
                cmd.AddParametro("@PFLAG_SAP", FLAG, 1);
                cmd.ExecutaNonQuery();
            }
        }

        public static void DeletaSequenciaImpostos(int ID_JOB)
        {
            using (Conexao conn = new Conexao())
            {
                new Comando(conn, "DELETE FROM NF_PROD_SEQIMPOSTO").ExecutaNonQuery();
            }
        }

        public static void InsertSequenciaImpostos(int ID_JOB, string SEQ_IMPOSTO, string CHAVE_1, string CHAVE_2, string CHAVE_3)
        {
            using (Conexao conn = new Conexao())
            {
                Comando cmd = new Comando(conn, "INSERT INTO NF_PROD_SEQIMPOSTO(SEQ_IMPOSTO, CHAVE_1, CHAVE_2, CHAVE_3) VALUES(@PSEQ_IMPOSTO, @PCHAVE_1, @PCHAVE_2, @PCHAVE_3)");
                cmd.AddParametro("@PSEQ_IMPOSTO", SEQ_IMPOSTO.Trim(), 50);
                cmd.AddParametro("@PCHAVE_1", CHAVE_1.Trim(), 50);
                cmd.AddParametro("@PCHAVE_2", CHAVE_2.Trim(), 50);
                cmd.AddParametro("@PCHAVE_3", CHAVE_3.Trim(), 50);
                cmd.ExecutaNonQuery();
            }
        }

        public static void InsertICMS(int ID_JOB, string SEQ_IMPOSTO, string CHAVE_1, string CHAVE_2, string CHAVE_3, string UF_ORIGEM, string UF_DESTINO, string DT_INI, string DT_FIM, double PERC_ICMS, double PERC_BC_ICMS)
        {
            InsertImposto("NF_PROD_ICMS", new[] { SEQ_IMPOSTO, CHAVE_1, CHAVE_2, CHAVE_3, UF_ORIGEM, UF_DESTINO }, DT_INI, DT_FIM, new[] { "PERC_ICMS", "PERC_BC_ICMS" }, PERC_ICMS, PERC_BC_ICMS);
        }

        public static void InsertIPI(int ID_JOB, string SEQ_IMPOSTO, string CHAVE_1, string CHAVE_2, string CHAVE_3, string UF_ORIGEM, string UF_DESTINO, string DT_INI, string DT_FIM, double PERC_IPI, double PERC_BASE_IPI)
        {
            InsertImposto("NF_PROD_IPI", new[] { SEQ_IMPOSTO, CHAVE_1, CHAVE_2, CHAVE_3, UF_ORIGEM, UF_DESTINO }, DT_INI, DT_FIM, new[] { "PERC_IPI", "PERC_BASE_IPI" }, PERC_IPI, PERC_BASE_IPI);
        }

        public static void InsertPISCOFINS(int ID_JOB, string SEQ_IMPOSTO, string CHAVE_1, string CHAVE_2, string CHAVE_3, string UF_ORIGEM, string UF_DESTINO, string DT_INI, string DT_FIM, double PERC_PIS, double PERC_COFINS)
        {
            InsertImposto("NF_PROD_PISCOFINS", new[] { SEQ_IMPOSTO, CHAVE_1, CHAVE_2, CHAVE_3, UF_ORIGEM, UF_DESTINO }, DT_INI, DT_FIM, new[] { "PERC_PIS", "PERC_COFINS" }, PERC_PIS, PERC_COFINS);
        }

        public static void InsertSTB(int ID_JOB, string SEQ_IMPOSTO, string CHAVE_1, string CHAVE_2, string CHAVE_3, string UF_ORIGEM, string UF_DESTINO, string DT_INI, string DT_FIM, double PERC_MVA, double PERC_ICMS_STB, double PERC_BC_STB, double VLR_PAUTA_STB)
        {
            InsertImposto("NF_PROD_STB", new[] { SEQ_IMPOSTO, CHAVE_1, CHAVE_2, CHAVE_3, UF_ORIGEM, UF_DESTINO }, DT_INI, DT_FIM, new[] { "PERC_MVA", "PERC_ICMS_STB", "PERC_BC_STB", "VLR_PAUTA_STB" }, PERC_MVA, PERC_ICMS_STB, PERC_BC_STB, VLR_PAUTA_STB);
        }

        /// <summary>
        /// Inserts one rule with FLAG_SAP empty. The dates come as dd/MM/yyyy (Validar.TrataCampoDataRFC);
        /// an empty date is stored as NULL.
        /// </summary>
        private static void InsertImposto(string TABELA, string[] chaves, string DT_INI, string DT_FIM, string[] colunas, params double[] valores)
        {
            string cols = string.Join(", ", Chaves) + ", DT_INI, DT_FIM, " + string.Join(", ", colunas);
            using (Conexao conn = new Conexao())
            {
                Comando cmd = new Comando(conn, "INSERT INTO " + TABELA + "(" + cols + ") VALUES(@P" + cols.Replace(", ", ", @P") + ")");
                for (int i = 0; i < Chaves.Length; i++)
                    cmd.AddParametro("@P" + Chaves[i], chaves[i].Trim(), i < 4 ? 50 : 2);
                cmd.AddParametro("@PDT_INI", Data(DT_INI));
                cmd.AddParametro("@PDT_FIM", Data(DT_FIM));
                // A rate of 0 is a rate (exempt), so it is sent as 0, not NULL.
                for (int i = 0; i < colunas.Length; i++)
                    cmd.AddParametro("@P" + colunas[i], (decimal)valores[i], false);
                cmd.ExecutaNonQuery();
            }
        }

        #endregion

        #region Carga SAP PDV (por filial)

        /// <summary>
        /// Action for one rule of a branch: "M" (archive) when its validity has already ended, "A"
        /// when the branch already has the rule (same keys, start date and, for ICMS, CFOP), else
        /// "I". UF is the branch's state, stored with the rule by the PDV procedures.
        /// </summary>
        public static string GetFlagAcaoRegistroImposto(int ID_JOB, int COD_DIV, string UF, string TABELA, string SEQ_IMPOSTO, string CHAVE_1, string CHAVE_2, string CHAVE_3, string UF_ORIGEM, string UF_DESTINO, string DT_INI, string DT_FIM, string CFOP_PDV)
        {
            DateTime fim = Data(DT_FIM);
            if (fim != DateTime.MinValue && fim < DateTime.Today)
                return "M";

            string[] valores = { SEQ_IMPOSTO, CHAVE_1, CHAVE_2, CHAVE_3, UF_ORIGEM, UF_DESTINO };
            // Empty keys are stored as NULL, so they are compared through ISNULL.
            string sql = "SELECT COUNT(*) FROM " + Tabela(TABELA) + " WHERE COD_DIV = @PCOD_DIV AND DT_INI = @PDT_INI";
            foreach (string chave in Chaves)
                sql += " AND ISNULL(" + chave + ", '') = ISNULL(@P" + chave + ", '')";
            using (Conexao conn = new Conexao())
            {
                Comando cmd = new Comando(conn, sql + (CFOP_PDV == "" ? "" : " AND CFOP_PDV = @PCFOP_PDV"));
                cmd.AddParametro("@PCOD_DIV", COD_DIV);
                for (int i = 0; i < Chaves.Length; i++)
                    cmd.AddParametro("@P" + Chaves[i], valores[i], i < 4 ? 50 : 2);
                cmd.AddParametro("@PDT_INI", Data(DT_INI));
                if (CFOP_PDV != "")
                    cmd.AddParametro("@PCFOP_PDV", CFOP_PDV.Length > 4 ? CFOP_PDV.Substring(0, 4) : CFOP_PDV, 10);
                return Convert.ToInt32(cmd.ExecutaExecuteScalar()) > 0 ? "A" : "I";
            }
        }

        /// <summary>True while the branch has rules in the table not yet applied (ATIVO_UP "N").</summary>
        public static bool VerifImpostoPendentePDV(int COD_DIV, string TABELA)
        {
            using (Conexao conn = new Conexao())
            {
                Comando cmd = new Comando(conn, "SELECT COUNT(*) FROM " + Tabela(TABELA) + " WHERE COD_DIV = @PCOD_DIV AND ISNULL(ATIVO_UP, 'N') = 'N'");
                cmd.AddParametro("@PCOD_DIV", COD_DIV);
                return Convert.ToInt32(cmd.ExecutaExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// Applies the branch's pending ICMS rules to its products by their FLAG_ACAO;
        /// REPROCESSAR also applies the rules already active.
        /// </summary>
        public static void ProcRFCRegICMS_PDV(int ID_JOB, int COD_EMP, Filiais FILIAL, bool REPROCESSAR)
        {
            ProcPendentes("PRC_AFVC_PROCESSA_PEND_ICMS_PDVSAP", COD_EMP, FILIAL, REPROCESSAR);
        }

        public static void ProcRFCRegPISCOF_PDV(int ID_JOB, int COD_EMP, Filiais FILIAL, bool REPROCESSAR)
        {
            ProcPendentes("PRC_AFVC_PROCESSA_PEND_PISCOFINS_PDVSAP", COD_EMP, FILIAL, REPROCESSAR);
        }

        private static void ProcPendentes(string procedure, int COD_EMP, Filiais FILIAL, bool REPROCESSAR)
        {
            using (Conexao conn = new Conexao())
            {
                Comando cmd = new Comando(conn, procedure);
                cmd.AddParametro("@PCOD_EMP", COD_EMP);
                cmd.AddParametro("@PCOD_DIV", FILIAL.COD_DIV);
                cmd.AddParametro("@PCOD_DIV_UF", FILIAL.UF, 2);
                cmd.AddParametro("@PREPROCESSAR", REPROCESSAR ? "S" : "N", 1);
                cmd.ExecutaStoredProc();
            }
        }

        /// <summary>
        /// Links the branch's products to their tax rules; TIPO 0 is the first pass and 1 the
        /// second, run after the product load.
        /// </summary>
        public static void ProcRegraImposto_PDVSAP(int ID_JOB, int COD_EMP, int COD_DIV, int TIPO)
        {
            using (Conexao conn = new Conexao())
            {
                Comando cmd = new Comando(conn, "PRC_AFVC_PROCESSA_REGRA_IMPOSTO_PDVSAP");
                cmd.AddParametro("@PCOD_EMP", COD_EMP);
                cmd.AddParametro("@PCOD_DIV", COD_DIV);
                cmd.AddParametro("@PTIPO", TIPO, false);
                cmd.ExecutaStoredProc();
            }
        }

        #endregion

        /// <summary>The table name goes into the SQL text, so only the tax tables are accepted.</summary>
        private static string Tabela(string TABELA)
        {
            switch (TABELA)
            {
                case "NF_PROD_ICMS":
                case "NF_PROD_IPI":
                case "NF_PROD_PISCOFINS":
                case "NF_PROD_STB":
                    return TABELA;
            }
            throw new ArgumentException("Tabela de impostos inválida: " + TABELA);
        }

        private static DateTime Data(string data)
        {
            return string.IsNullOrEmpty(data) ? DateTime.MinValue : DateTime.ParseExact(data, "dd/MM/yyyy", CultureInfo.InvariantCulture);
        }
    }
}
