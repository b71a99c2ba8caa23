/*
 * Copies SAP Business One customers into local integration tables through the SAPbobsCOM DI API,
 * and writes every outcome to a job log instead of throwing. CargaClientes opens one ConexaoB1
 * connection and reads all customer cards with their default bill-to address and tax data. For
 * each card it looks up the local client code: it updates the row if the client exists and inserts
 * it if not. It then hands the same open connection to CargaClientesContatos and
 * CargaClientesEnderecos, which load that card's contacts and addresses. Both helpers look the
 * client up again by its SAP code, so the client row must already exist when they run.
 */
using System;
using CAD_MSSQL;
using BrireZa.Sistema;
using BrireZa.Servico;

namespace Integrador_SAPB1.G3
{
    public class DIAPI_Clientes
    {
        /// <summary>
        /// Entry point for the customer load of one job. ID_JOB tags every log row and COD_EMP
        /// scopes every local code lookup. Errors inside a single row are logged and the loop moves
        /// on. Any other error, such as a failed connection or query, ends up in the outer catch as
        /// a single "E" log entry. ID_CLIENTE is only passed on to the helpers.
        /// </summary>
        public static void CargaClientes(int ID_JOB, int COD_EMP, String ID_CLIENTE)
        {

            #region [Declaracoes]

            // Local codes resolved for the current row. They are overwritten on every pass of the
            // loop, so no value carries meaning across rows once the lookups have run.
            string COD_CLI = "";
            string COD_CID = "";
            string COD_PAGTO = "";
            string COD_VEND = "";
            string COD_TAB = "";
            // Text naming the step in progress ("ao Atualizar" or "ao Inserir"), added to the
            // per-row error message so the log shows which branch failed.
            string ERROMETHOD = "";

            // Recordset over the customer query; the per-row catch also reads its current fields
            // to name the failing customer in the log.
            SAPbobsCOM.Recordset oRecordSet = null;

            #endregion

            try
            {

                // The using block disposes the DI API connection when the load ends, even after an
                // exception. The helper methods get this same B1 instance, so they must run inside
                // this block.
                using (ConexaoB1 B1 = new ConexaoB1())
                {
                    // Work only happens when Con is 0; any other value leaves the method without a
                    // query and without a log entry.
                    if (B1.Con == 0)
                    {
                        oRecordSet = B1.Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                        #region [Query]

                    
                        // The code below reads the result by position (Item(0) to Item(20)), so
                        // the SELECT order is a contract: 0 card code, 1 name, 2 alias, 3 phone, 4
                        // contact, 5 salesperson, 6 credit line, 7 price list, 8 e-mail, 9 payment
                        // group, 10 active flag, 11 street, 12 block, 13 zip, 14 county, 15 state,
                        // 16 building, 17 street number, 18 tax id, 19 person type, 20 second tax
                        // id. Adding or moving a column shifts every index. The inner joins drop
                        // any card that lacks a matching default bill-to address row (type 'B') or
                        // ship-to tax row (type 'S').
                        string QryCliB1 = "SELECT CLI.CARDCODE COD_CLI, " +
                        "CLI.CARDNAME RAZAO_SOCIAL, " +
                        "CLI.ALIASNAME NOME_FANTASIA, " +
                        "CLI.PHONE1 TELEFONE, "+
                        "CLI.CNTCTPRSN CONTATO, " +
                        "CAST(CLI.SLPCODE AS VARCHAR) COD_VEND, " +
                        "REPLACE(CAST(CLI.CREDITLINE AS VARCHAR),'.',',') CLIVLRLIMCRD, " +
                        "CAST(CLI.LISTNUM AS VARCHAR) COD_LSTPRC, " +
                        "CLI.E_MAIL EMAIL, " +
                        "CAST(CLI.GROUPNUM AS VARCHAR) COD_PAGTO, " +
                        "CASE WHEN CLI.VALIDFOR = 'Y' AND FROZENFOR = 'N' THEN 'S' ELSE 'N' END ATIVO, " +
                        "ISNULL(CLIE.ADDRTYPE + ' ', '') + ISNULL(CLIE.STREET, '') ENDERECO, " +
                        "CLIE.BLOCK BAIRRO, " +
                        "REPLACE(CLIE.ZIPCODE,'-','') CEP, " +
                        "CLIE.COUNTY COD_CID, " +
                        "CLIE.STATE UF, " +
                        "CLIE.BUILDING COMPLEMENTO, " +
                        "CLIE.STREETNO NUMERO, " +
                        "CASE WHEN CLIF.TAXID0 IS NOT NULL THEN REPLACE(REPLACE(REPLACE(CLIF.TAXID0,'/',''),'-',''),'.','') " +
                        "WHEN CLIF.TAXID4 IS NOT NULL THEN	REPLACE(REPLACE(REPLACE(CLIF.TAXID4,'/',''),'-',''),'.','') ELSE REPLACE(REPLACE(REPLACE(CLIF.TAXID0,'/',''),'-',''),'.','') END CNPJ_CPF, " +
                        "CASE WHEN LEN(CASE WHEN CLIF.TAXID0 IS NOT NULL THEN REPLACE(REPLACE(REPLACE(CLIF.TAXID0,'/',''),'-',''),'.','') " +
                        "WHEN CLIF.TAXID4 IS NOT NULL THEN	REPLACE(REPLACE(REPLACE(CLIF.TAXID4,'/',''),'-',''),'.','') ELSE REPLACE(REPLACE(REPLACE(CLIF.TAXID0,'/',''),'-',''),'.','') END) = 14 THEN 'J' ELSE 'F' END PESSOA_FJ, " +
                        "REPLACE(REPLACE(REPLACE(CLIF.TAXID1,'/',''),'-',''),'.','') IE_RG " +
                        "FROM OCRD CLI WITH(NOLOCK) " +
                        "INNER JOIN CRD1 CLIE WITH(NOLOCK) ON(CLI.CARDCODE=CLIE.CARDCODE AND CLI.BILLTODEF=CLIE.[ADDRESS] AND CLIE.ADRESTYPE='B') " +
                        "INNER JOIN CRD7 CLIF WITH(NOLOCK) ON(CLI.CARDCODE=CLIF.CARDCODE AND CLI.SHIPTODEF=CLIF.[ADDRESS] AND CLIF.ADDRTYPE='S') " +
                        "WHERE CLI.CARDTYPE = 'C'"; //CLIENTE 

                        #endregion

                        
                        // DoQuery runs the SQL on the company database and places the cursor on
                        // the first row. RecordCount then tells whether there is anything to loop
                        // over.
                        oRecordSet.DoQuery(QryCliB1);
                        if (oRecordSet.RecordCount > 0)
                        {
                            #region [Inserção e Update]
                                
                                // Row loop. The try/catch sits inside it and MoveNext sits after
                                // the catch, so a failing customer is logged and skipped and the
                                // cursor still advances. Without that, an exception would either
                                // stop the whole load or repeat the same row forever.
                                while (!oRecordSet.EoF)
                                {
                                    try
                                    {
                                        // Maps the SAP card code (column 0) to the local COD_CLI.
                                        // A result of "0" is treated as "not yet in TCLIENTES" and
                                        // selects the insert branch further down.
                                        COD_CLI = ConsultaDB.RetornaCodUP(COD_EMP.ToString(), "TCLIENTES", "COD_CLI", "CODCLI_B1", oRecordSet.Fields.Item(0).Value);
                                        // County (column 14) resolved to a local city code. A "0"
                                        // result becomes an empty string here, and that empty
                                        // string is later passed to int.Parse.
                                        COD_CID = ConsultaDB.RetornaCodUP(COD_EMP.ToString(), "TCIDADES", "COD_CID", "CODCID_B1", oRecordSet.Fields.Item(14).Value);
                                        if (COD_CID == "0") { COD_CID = ""; }
                                        // Payment group (column 9) mapped to a local payment code.
                                        // When there is no match, "0" falls back to code "1" so
                                        // that int.Parse and the write still get a usable value.
                                        COD_PAGTO = ConsultaDB.RetornaCodUP(COD_EMP.ToString(), "TCPG", "COD_PAGTO", "CODPAGTO_B1", oRecordSet.Fields.Item(9).Value);
                                        if (COD_PAGTO == "0") { COD_PAGTO = "1"; }
                                        // Salesperson (column 5) mapped the same way, with the
                                        // same fallback of "1" when the lookup returns "0".
                                        COD_VEND = ConsultaDB.RetornaCodUP(COD_EMP.ToString(), "VD_VENDEDOR", "COD_VEND", "CODVEND_B1", oRecordSet.Fields.Item(5).Value);
                                        if (COD_VEND == "0") { COD_VEND = "1"; }      
                                        // Price list number (column 7) checked against the local
                                        // lists through the CODLSTPRC_B1 key. The returned string
                                        // is passed on as is, without parsing.
                                        COD_TAB = BrireZa.Sistema.ListaPreco.GetExistsListaPrecoIntegra(COD_EMP.ToString(), "CODLSTPRC_B1", oRecordSet.Fields.Item(7).Value);

                                        // An existing client is updated and a new one is inserted.
                                        // Both calls send the same field list and identify the row
                                        // by the key pair "CODCLI_B1" plus the SAP card code.
                                        if (COD_CLI != "0")
                                        {
                                            #region [Update]

                                            ERROMETHOD = "ao Atualizar";
                                            // In the update branch the client row already exists,
                                            // so contacts and addresses can be loaded before the
                                            // client fields are rewritten. The helpers repeat the
                                            // COD_CLI lookup and would find the row either way.
                                            DIAPI_Clientes.CargaClientesContatos(ID_JOB, COD_EMP, ID_CLIENTE, B1, oRecordSet.Fields.Item(0).Value);
                                            DIAPI_Clientes.CargaClientesEnderecos(ID_JOB, COD_EMP, ID_CLIENTE, B1, oRecordSet.Fields.Item(0).Value);
                                            // Column 6 arrives from SQL with '.' replaced by ',',
                                            // and Double.Parse reads it with the current culture's
                                            // decimal separator. For example, a credit line of
                                            // 1500.50 becomes "1500,50", which parses to 1500.5
                                            // only under a culture that uses a comma decimal
                                            // separator. Column 19 ('J'/'F') and column 10
                                            // ('S'/'N') are passed straight through as strings.
                                            Clientes.UpdateClientesIntegra(
                                                                            ID_JOB,
                                                                            COD_EMP,
                                                                            int.Parse(COD_CLI),
                                                                            oRecordSet.Fields.Item(1).Value,
                                                                            oRecordSet.Fields.Item(2).Value,
                                                                            oRecordSet.Fields.Item(3).Value,
                                                                            int.Parse(COD_VEND),
                                                                            Double.Parse(oRecordSet.Fields.Item(6).Value),
                                                                            COD_TAB,
                                                                            oRecordSet.Fields.Item(8).Value,
                                                                            int.Parse(COD_PAGTO),
                                                                            oRecordSet.Fields.Item(10).Value,
                                                                            oRecordSet.Fields.Item(11).Value,
                                                                            oRecordSet.Fields.Item(12).Value,
                                                                            oRecordSet.Fields.Item(13).Value,
                                                                            int.Parse(COD_CID),
                                                                            oRecordSet.Fields.Item(15).Value,
                                                                            oRecordSet.Fields.Item(16).Value,
                                                                            oRecordSet.Fields.Item(17).Value,
                                                                            oRecordSet.Fields.Item(18).Value,
                                                                            oRecordSet.Fields.Item(19).Value,
                                                                            oRecordSet.Fields.Item(20).Value,
                                                                            "CODCLI_B1",
                                                                            oRecordSet.Fields.Item(0).Value
                                                                            );
                                            #endregion
                                        }
                                        else
                                        {
                                            #region [Insert]

                                            // Marks the insert branch for the error log, in case
                                            // the insert or the later helper calls throw.
                                            ERROMETHOD = "ao Inserir";
                                            // The new client code comes from
                                            // ConsultaDB.MaxCodTabela over TCLIENTES.COD_CLI. The
                                            // SAP card code goes in under the CODCLI_B1 key, so
                                            // the next lookup of this card finds the row.
                                            Clientes.InsertClientesIntegra(
                                                                            ID_JOB,
                                                                            COD_EMP,
                                                                            ConsultaDB.MaxCodTabela("TCLIENTES", "COD_CLI"),
                                                                            oRecordSet.Fields.Item(1).Value,
                                                                            oRecordSet.Fields.Item(2).Value,
                                                                            oRecordSet.Fields.Item(3).Value,
                                                                            int.Parse(COD_VEND),
                                                                            Double.Parse(oRecordSet.Fields.Item(6).Value),
                                                                            COD_TAB,
                                                                            oRecordSet.Fields.Item(8).Value,
                                                                            int.Parse(COD_PAGTO),
                                                                            oRecordSet.Fields.Item(10).Value,
                                                                            oRecordSet.Fields.Item(11).Value,
                                                                            oRecordSet.Fields.Item(12).Value,
                                                                            oRecordSet.Fields.Item(13).Value,
                                                                            int.Parse(COD_CID),
                                                                            oRecordSet.Fields.Item(15).Value,
                                                                            oRecordSet.Fields.Item(16).Value,
                                                                            oRecordSet.Fields.Item(17).Value,
                                                                            oRecordSet.Fields.Item(18).Value,
                                                                            oRecordSet.Fields.Item(19).Value,
                                                                            oRecordSet.Fields.Item(20).Value,
                                                                            "CODCLI_B1",
                                                                            oRecordSet.Fields.Item(0).Value
                                                                            );
                                            // These calls must come after the insert. Each helper
                                            // looks the client up by its SAP code, and before the
                                            // insert that lookup returns "0" and logs a "not yet
                                            // integrated" alert instead of loading anything.
                                            DIAPI_Clientes.CargaClientesContatos(ID_JOB, COD_EMP, ID_CLIENTE, B1, oRecordSet.Fields.Item(0).Value);
                                            DIAPI_Clientes.CargaClientesEnderecos(ID_JOB, COD_EMP, ID_CLIENTE, B1, oRecordSet.Fields.Item(0).Value);  

                                            #endregion
                                        }
                                    }
                                    catch (Exception excp)
                                    {
                                        #region [Catch]

                                        // Per-row error entry, type "E". It names the card code
                                        // (column 0) and name (column 1) from the row that failed,
                                        // then the exception message.
                                        JobLog Log = new JobLog();
                                        Log.ID_JOB = ID_JOB;
                                        Log.TEXTO_LOG = "Erro : Execução de Carga Clientes(CargaClientes) SAP B1 " + ERROMETHOD + " Cliente " + oRecordSet.Fields.Item(0).Value +
                                            " - " + oRecordSet.Fields.Item(1).Value + ". Msg.Orig.: " + excp.Message.ToString();
                                        Log.TEMPO_DURACAO = "0";
                                        Log.ID_PDA = "0";
                                        Log.TIPO = "E";
                                        Log.Inserir();

                                        #endregion
                                    }

                                    // Sits outside the try, so the cursor moves on whether or not
                                    // the row succeeded.
                                    oRecordSet.MoveNext();
                                
                                }

                           #endregion
                        }
                        else
                        {
                            // An empty customer result is not an error: it is logged as an alert
                            // (type "A") and the method ends normally.
                            JobLog Log = new JobLog();
                            Log.ID_JOB = ID_JOB;
                            Log.TEXTO_LOG = "Alerta : Execução Carga de Clientes(CargaClientes) SAP B1 - Sem Retorno de registros";
                            Log.TEMPO_DURACAO = "0";
                            Log.ID_PDA = "0";
                            Log.TIPO = "A";
                            Log.Inserir();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                #region [Catch]

                // Catches what the per-row handler does not, such as a connection, recordset or
                // query failure. It writes one error entry for the whole run.
                JobLog Log = new JobLog();
                Log.ID_JOB = ID_JOB;
                Log.TEXTO_LOG = "Erro : Execução Carga Clientes(CargaClientes) SAP B1. Msg.Orig.: " + ex.Message;
                Log.TEMPO_DURACAO = "0";
                Log.ID_PDA = "0";
                Log.TIPO = "E";
                Log.Inserir();

                #endregion
            }

        }

        /// <summary>
        /// Loads the active SAP contacts of one customer card into the local contact table, using
        /// the connection already opened by CargaClientes. The client must already be integrated:
        /// if the lookup returns "0", only an alert is logged. Failures are logged at three levels:
        /// per contact, per query, and for the whole method.
        /// </summary>
        private static void CargaClientesContatos(int ID_JOB, int COD_EMP, String ID_CLIENTE,  ConexaoB1 B1, string CODCLI_B1)
        {
        
            #region [Declaraçoes]

            string COD_CLI = "";
            string COD_CONTATO = "";
            string ERROMETHOD = "";

            SAPbobsCOM.Recordset oRecordSet = null;

            #endregion


            try
            {
                // Resolves the local client code again from the SAP card code. The caller's
                // variable is not passed in, so this lookup is what decides whether contacts can
                // be attached.
                COD_CLI = ConsultaDB.RetornaCodUP(COD_EMP.ToString(), "TCLIENTES", "COD_CLI", "CODCLI_B1", CODCLI_B1);
                if (COD_CLI != "0")
                {
                    try
                    {

                        #region [Query]

                        // Only contacts with Active = 'Y' for this card are read. Quotes in the
                        // card code are doubled so the literal stays closed, so O'Neil becomes
                        // 'O''Neil'. Columns: 0 card, 1 contact code (cast to text), 2 full name,
                        // 3 phone, 4 e-mail truncated to 100, 5 name truncated to 50. The phone
                        // field joins Tel1 and Cellolar, each cut to 25 characters, with a space
                        // between. RTRIM drops the trailing space when the mobile is null: Tel1
                        // "1133334444" with no mobile gives "1133334444".
                        string QryContB1 = "SELECT " +
                         "CardCode CODCLI_B1, " +
                         "CAST(CntctCode AS VARCHAR) CODCONTATO_B1, " +
                         "Name NOME_B1_100, " +
                         "RTRIM(ISNULL(SUBSTRING(Tel1,1,25) + ' ', '') + ISNULL(SUBSTRING(Cellolar,1,25), '')) TELEFONE, " +
                         "SUBSTRING(E_MailL,1,100) EMAIL, " +
                         "SUBSTRING(Name, 1, 50) NOME_B1_50 " +
                         "FROM OCPR WHERE Active = 'Y' AND CardCode = '" + (CODCLI_B1 ?? "").Replace("'", "''") + "'"; //CONTATOS

                        #endregion

                        // A new recordset from the shared company object, so the caller's customer
                        // recordset and its cursor position are left alone.
                        oRecordSet = B1.Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                        oRecordSet.DoQuery(QryContB1);
                        if (oRecordSet.RecordCount > 0)
                        {

                            #region [Inserção e Update]

                            // Same loop pattern as the customer load: the per-contact catch logs
                            // and MoveNext always runs afterwards.
                            while (!oRecordSet.EoF)
                            {
                                try
                                {
                                    // The SAP contact code (column 1) is mapped to a local contact
                                    // code, and "0" means the contact is new.
                                    COD_CONTATO = ConsultaDB.RetornaCodUP(COD_EMP.ToString(), "TCLIENTES_CONTATOS_ADICIONAIS", "COD_CONTATO", "CODCONTATO_B1", oRecordSet.Fields.Item(1).Value);
                                    if (COD_CONTATO != "0")
                                    {
                                        #region [Update]

                                        ERROMETHOD = "ao atualizar";
                                        // The update sends the 50-character name (column 5), phone
                                        // and e-mail, plus the SAP card code, contact code and
                                        // full name as the identifying values.
                                        Clientes.UpdateContatosB1(
                                                                   ID_JOB,
                                                                   COD_EMP,
                                                                   int.Parse(COD_CLI),
                                                                   int.Parse(COD_CONTATO),
                                                                   oRecordSet.Fields.Item(5).Value,
                                                                   oRecordSet.Fields.Item(3).Value,
                                                                   oRecordSet.Fields.Item(4).Value,
                                                                   oRecordSet.Fields.Item(0).Value,
                                                                   oRecordSet.Fields.Item(1).Value,
                                                                   oRecordSet.Fields.Item(2).Value
                                                                   );
                                        #endregion
                                    }
                                    else
                                    {
                                        #region [Insert]

                                        ERROMETHOD = "ao inserir";
                                        // The insert attaches the contact to the resolved COD_CLI
                                        // and fixes three flag arguments to "N". The B1 fields are
                                        // passed in the same order as in the update.
                                        Clientes.InsertContatosB1(
                                                                   ID_JOB,
                                                                   COD_EMP,
                                                                   int.Parse(COD_CLI),
                                                                   oRecordSet.Fields.Item(5).Value,
                                                                   oRecordSet.Fields.Item(3).Value,
                                                                   oRecordSet.Fields.Item(4).Value,
                                                                   "N",
                                                                   "N",
                                                                   "N",
                                                                   oRecordSet.Fields.Item(0).Value,
                                                                   oRecordSet.Fields.Item(1).Value,
                                                                   oRecordSet.Fields.Item(2).Value
                                                                   );
                                        #endregion
                                    }
                                }
                                catch (Exception excp)
                                {
                                    #region [Catch]

                                    // The message uses the card code (column 0) and full name
                                    // (column 2) of the failing contact, together with the branch
                                    // recorded in ERROMETHOD.
                                    JobLog Log = new JobLog();
                                    Log.ID_JOB = ID_JOB;
                                    Log.TEXTO_LOG = "Erro : Execução Carga Contatos de Clientes(CargaClientesContatos) SAP B1 " + ERROMETHOD + " Contato " + oRecordSet.Fields.Item(0).Value +
                                        " - " + oRecordSet.Fields.Item(2).Value + ". Msg.Orig.: " + excp.Message.ToString();
                                    Log.TEMPO_DURACAO = "0";
                                    Log.ID_PDA = "0";
                                    Log.TIPO = "E";
                                    Log.Inserir();

                                    #endregion
                                }

                                // Advances to the next contact whatever the outcome of the row.
                                oRecordSet.MoveNext();
                            }

                            #endregion

                        }
                        else
                        {
                            #region [Alerta]

                            // A customer with no active contacts produces an alert naming the card
                            // code, not an error.
                            JobLog Log = new JobLog();
                            Log.ID_JOB = ID_JOB;
                            Log.TEXTO_LOG = "Alerta : Execução Carga Contatos de Clientes(CargaClientesContatos) SAP B1 para o cliente " + CODCLI_B1 + " - sem Retorno de registros";
                            Log.TEMPO_DURACAO = "0";
                            Log.ID_PDA = "0";
                            Log.TIPO = "A";
                            Log.Inserir();

                            #endregion     
                        }
                    }
                    catch (Exception exx)
                    {
                        #region [Catch]

                        // Query or recordset failures for this customer are logged here with the
                        // card code. Control then returns to CargaClientes, which carries on with
                        // the same customer.
                        JobLog Log = new JobLog();
                        Log.ID_JOB = ID_JOB;
                        Log.TEXTO_LOG = "Erro : Execução Carga Contatos de Clientes(CargaClientesContatos) SAP B1 para o cliente " + CODCLI_B1 + ". Msg.Orig.: " + exx.Message;
                        Log.TEMPO_DURACAO = "0";
                        Log.ID_PDA = "0";
                        Log.TIPO = "E";
                        Log.Inserir(); 

                        #endregion
                    }
                }
                else
                {
                    #region [Alerta]

                    // Reached when the card has no local client row. No contacts are read, and
                    // only an alert is written.
                    JobLog Log = new JobLog();
                    Log.ID_JOB = ID_JOB;
                    Log.TEXTO_LOG = "Alerta : Cliente " + CODCLI_B1 + " ainda não integrado à base RenroDor!";
                    Log.TEMPO_DURACAO = "0";
                    Log.ID_PDA = "0";
                    Log.TIPO = "A";
                    Log.Inserir();

                    #endregion

                }

            }
            catch (Exception ex)
            {

                #region [Catch]

                // Covers failures of the client lookup itself, which runs outside the inner try.
                JobLog Log = new JobLog();
                Log.ID_JOB = ID_JOB;
                Log.TEXTO_LOG = "Erro : Execução Carga de Contatos Clientes(CargaClientesContatos) SAP B1 do cliente " + CODCLI_B1 + ". Msg.Orig.: " + ex.Message;
                Log.TEMPO_DURACAO = "0";
                Log.ID_PDA = "0";
                Log.TIPO = "E";
                Log.Inserir();

                #endregion    
            }
        }

        /// <summary>
        /// Loads every address of one SAP customer card into the local address table, using the
        /// shared connection. The pattern matches the contact load: resolve the client, query, then
        /// update or insert each row, with alerts for "not integrated" and "no rows" and error
        /// entries at each level.
        /// </summary>
        private static void CargaClientesEnderecos(int ID_JOB, int COD_EMP, String ID_CLIENTE, ConexaoB1 B1, string CODCLI_B1)
        {
            #region [Declaraçoes]

            string COD_CLI = "";
            string COD_EST = "";
            string COD_CID = "";
            string ERROMETHOD = "";

            SAPbobsCOM.Recordset oRecordSet = null;

            #endregion

            try
            {
                // The same client lookup as in the contact load. Without a local client there is
                // nowhere to attach addresses.
                COD_CLI = ConsultaDB.RetornaCodUP(COD_EMP.ToString(), "TCLIENTES", "COD_CLI", "CODCLI_B1", CODCLI_B1);
                if (COD_CLI != "0")
                {
                    try
                    {
                        #region [Query]

                        // Unlike the customer query, LEFT JOINs are used here, so every CRD1 row
                        // of the card comes back. The joins only flag defaults: PADRAO is 'S' when
                        // a ship-to row ('S') is the card's ShipToDef or a bill-to row ('B') is
                        // its BillToDef, and 'N' otherwise. TIPO maps 'S' to 'E' and 'B' to 'C',
                        // and any other type gives NULL. Columns by index: 0 card, 1 address name,
                        // 2 address type, 3 street, 4 number, 5 building, 6 block, 7 county, 8
                        // zip, 9 state, 10 PADRAO, 11 TIPO.
                        string QryEdCliB1 = "SELECT " +
                        "EDRC.CardCode CODCLI_B1, " +
                        "EDRC.Address CODEND_B1, " +
                        "EDRC.AdresType TIPOEND_B1, " +
                        "ISNULL(EDRC.AddrType + ' ', '') + ISNULL(EDRC.Street, '') ENDERECO, " +
                        "EDRC.StreetNo NUMERO, " +
                        "EDRC.Building COMPLEMENTO, " +
                        "EDRC.Block BAIRRO, " +
                        "EDRC.County CODCID_B1, " +
                        "REPLACE(EDRC.ZipCode,'-','') CEP, " +
                        "EDRC.State UF, " +
                        "CASE WHEN EDRC.AdresType = 'S' THEN CASE WHEN CLI1.Address IS NOT NULL THEN 'S' ELSE 'N' END" +
                        "      ELSE CASE WHEN CLI2.Address IS NOT NULL THEN 'S' ELSE 'N' END END PADRAO, " +
                        "CASE WHEN EDRC.AdresType = 'S' THEN 'E' WHEN EDRC.AdresType = 'B' THEN 'C' END TIPO " +
                        "FROM CRD1 EDRC WITH(NOLOCK) " +
                        "LEFT JOIN OCRD CLI1 WITH(NOLOCK) ON(EDRC.CardCode=CLI1.CardCode AND EDRC.Address=CLI1.ShipToDef AND EDRC.AdresType='S') " +
                        "LEFT JOIN OCRD CLI2 WITH(NOLOCK) ON(EDRC.CardCode=CLI2.CardCode AND EDRC.Address=CLI2.BillToDef AND EDRC.AdresType='B') " +
                        "WHERE EDRC.CardCode = '" + (CODCLI_B1 ?? "").Replace("'", "''") + "'"; //Endereços do cliente atual

                        #endregion

                        // A fresh recordset for this query, separate from the caller's customer
                        // cursor.
                        oRecordSet = B1.Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                        oRecordSet.DoQuery(QryEdCliB1);

                        if (oRecordSet.RecordCount > 0)
                        {

                            #region [Insert e Update]

                            // Per-address loop. Errors are logged for each address, and MoveNext
                            // always runs so the loop finishes.
                            while (!oRecordSet.EoF)
                            {
                                try
                                {
                                    // Looks up the local address by SAP card, address name and
                                    // address type, and returns two codes through out parameters.
                                    // Both are overwritten on every row, so nothing from a
                                    // previous address decides this row's branch.
                                    Clientes.GetEnderecoB1(
                                                            ID_JOB,
                                                            COD_EMP,
                                                            oRecordSet.Fields.Item(0).Value,
                                                            oRecordSet.Fields.Item(1).Value,
                                                            oRecordSet.Fields.Item(2).Value,
                                                            out COD_EST,
                                                            out COD_CID
                                                           );

                                    // The county (column 7) is mapped to a local city code. The
                                    // result is parsed and passed as the city argument of both the
                                    // update and the insert.
                                    string CODEND = ConsultaDB.RetornaCodUP(COD_EMP.ToString(), "TCIDADES", "COD_CID", "CODCID_B1", oRecordSet.Fields.Item(7).Value);

                                    // Both out codes must be non-"0" for the row to count as
                                    // existing. If either is "0", the address is inserted.
                                    if (COD_EST != "0" && COD_CID != "0")
                                    {
                                        #region [Update]

                                        ERROMETHOD = "ao Atualizar";
                                        // Note the argument order: TIPO (column 11) is passed
                                        // before PADRAO (column 10), the reverse of the SELECT
                                        // order. The constant "S" and the three SAP key columns
                                        // (card, address name, type) follow them.
                                        Clientes.UpdateEnderecosB1(
                                                                    ID_JOB,
                                                                    COD_EMP,
                                                                    int.Parse(COD_EST),
                                                                    int.Parse(COD_CID),
                                                                    COD_CID,
                                                                    oRecordSet.Fields.Item(3).Value,
                                                                    oRecordSet.Fields.Item(4).Value,
                                                                    oRecordSet.Fields.Item(5).Value,
                                                                    oRecordSet.Fields.Item(6).Value,
                                                                    int.Parse(CODEND),
                                                                    oRecordSet.Fields.Item(8).Value,
                                                                    oRecordSet.Fields.Item(9).Value,
                                                                    oRecordSet.Fields.Item(11).Value,
                                                                    oRecordSet.Fields.Item(10).Value,
                                                                    "S",
                                                                    oRecordSet.Fields.Item(0).Value,
                                                                    oRecordSet.Fields.Item(1).Value,
                                                                    oRecordSet.Fields.Item(2).Value
                                                                    );
                                        #endregion

                                    }
                                    else
                                    {
                                        #region [Insert]

                                        ERROMETHOD = "ao Inserir";
                                        // A new address gets a code from
                                        // Clientes.GeraCodEndCliIntegra for this client, computed
                                        // while the argument list is built and before the insert
                                        // runs. All other arguments match the update.
                                        Clientes.InsertEnderecosB1(
                                                                    ID_JOB,
                                                                    COD_EMP,
                                                                    int.Parse(COD_CLI),
                                                                    Clientes.GeraCodEndCliIntegra(ID_JOB, COD_EMP, int.Parse(COD_CLI)),
                                                                    COD_CID,
                                                                    oRecordSet.Fields.Item(3).Value,
                                                                    oRecordSet.Fields.Item(4).Value,
                                                                    oRecordSet.Fields.Item(5).Value,
                                                                    oRecordSet.Fields.Item(6).Value,
                                                                    int.Parse(CODEND),
                                                                    oRecordSet.Fields.Item(8).Value,
                                                                    oRecordSet.Fields.Item(9).Value,
                                                                    oRecordSet.Fields.Item(11).Value,
                                                                    oRecordSet.Fields.Item(10).Value,
                                                                    "S",
                                                                    oRecordSet.Fields.Item(0).Value,
                                                                    oRecordSet.Fields.Item(1).Value,
                                                                    oRecordSet.Fields.Item(2).Value
                                                                    );
                                        #endregion

                                    }
                                }
                                catch (Exception excp)
                                {

                                    #region [Catch]

                                    // Logs the card code (column 0) and address name (column 1) of
                                    // the failing row, along with the branch and the exception
                                    // message.
                                    JobLog Log = new JobLog();
                                    Log.ID_JOB = ID_JOB;
                                    Log.TEXTO_LOG = "Erro : Execução Carga Endereços de Clientes(CargaClientesEnderecos) SAP B1 " + ERROMETHOD + " Contato " + oRecordSet.Fields.Item(0).Value + 
                                        " - " + oRecordSet.Fields.Item(1).Value + ". Msg.Orig.: " + excp.Message.ToString();
                                    Log.TEMPO_DURACAO = "0";
                                    Log.ID_PDA = "0";
                                    Log.TIPO = "E";
                                    Log.Inserir(); 

                                    #endregion
                                }
                                // Runs after the try/catch, so the loop always advances.
                                oRecordSet.MoveNext();
                            }
                            #endregion

                        }
                        else
                        {

                            #region [Alerta]

                            // A card with no address rows gets an alert, not an error.
                            JobLog Log = new JobLog();
                            Log.ID_JOB = ID_JOB;
                            Log.TEXTO_LOG = "Alerta : Execução Carga Endereços de Clientes(CargaClientesEnderecos) SAP B1 para o cliente " + CODCLI_B1 + " - sem Retorno de registros";
                            Log.TEMPO_DURACAO = "0";
                            Log.ID_PDA = "0";
                            Log.TIPO = "A";
                            Log.Inserir();

                            #endregion             
                        }
                    }
                    catch (Exception exx)
                    {

                        #region [Catch]

                        // Catches failures of the address query or recordset for this customer and
                        // records the card code.
                        JobLog Log = new JobLog();
                        Log.ID_JOB = ID_JOB;
                        Log.TEXTO_LOG = "Erro : Execução Carga Endereços de Clientes(CargaClientesEnderecos) SAP B1 para o cliente " + CODCLI_B1 + ". Msg.Orig.: " + exx.Message;
                        Log.TEMPO_DURACAO = "0";
                        Log.ID_PDA = "0";
                        Log.TIPO = "E";
                        Log.Inserir(); 

                        #endregion
                    }
                }
                else
                {
                    #region [Alerta]

                    // The client is not integrated locally, so addresses are skipped and an alert
                    // is written.
                    JobLog Log = new JobLog();
                    Log.ID_JOB = ID_JOB;
                    Log.TEXTO_LOG = "Alerta : Cliente " + CODCLI_B1 + " ainda não integrado à base RenroDor!";
                    Log.TEMPO_DURACAO = "0";
                    Log.ID_PDA = "0";
                    Log.TIPO = "A";
                    Log.Inserir(); 

                    #endregion

                }

            }
            catch (Exception ex)
            {
                #region [Catch]

                // Covers failures in the initial client lookup, which lies outside the inner try.
                JobLog Log = new JobLog();
                Log.ID_JOB = ID_JOB;
                Log.TEXTO_LOG = "Erro : Execução Carga Endereços de Clientes(CargaClientesEnderecos) SAP B1 do cliente " + CODCLI_B1 + ". Msg.Orig.: " + ex.Message;
                Log.TEMPO_DURACAO = "0";
                Log.ID_PDA = "0";
                Log.TIPO = "E";
                Log.Inserir(); 

                #endregion
            }

        }
    }
}
