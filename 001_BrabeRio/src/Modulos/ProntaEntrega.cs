/*
 * Finalizes direct-delivery orders. For an order whose FLAG_PE is "S", it runs stock, last-price,
 * transfer-entry, receivables, budget, audit, manifest and status updates inside one database
 * transaction, each step enabled by the order's movement type. The order header, its items, the
 * movement type and the manifest id are read first, outside that transaction. The private helpers
 * take the caller's open Conexao, so their writes commit or roll back together.
 * BloqPedProntaEntrega is separate: it sets SITUACAO 'E' on its own connection.
 */
using CAD_MSSQL;
using BrireZa.Sistema;
using BrabeRio.Objetos;
using BrabeRio.Objetos.Tabelas;
using System;
using System.Data;

namespace BrabeRio.Modulos
{
    public class ProntaEntrega
    {
        /// <summary>
        /// The result is true when the order is not flagged, so nothing is done, or when everything
        /// commits. Every path that sets false then throws, so callers get either true or an
        /// exception.
        /// </summary>
        public static bool ExecFinalizaPD(int COD_EMP, int COD_PED)
        {
            bool sOK = false;

            try
            {
                PV_PEDIDO Ped = new PV_PEDIDO(COD_EMP, COD_PED);
                // This assumes the order loaded a row. With no row, Rows[0] throws and the outer
                // catch reports it.
                DataTable dtPed = Ped._dtsPedido.Tables[0];

                if (dtPed.Rows[0]["FLAG_PE"].ToString() == "S")
                {
                    PV_PED_ITEM PV = new PV_PED_ITEM(COD_EMP, COD_PED);
                    DataTable tItens = PV._dtsPedItem.Tables[0];

                    Financ finan = new Financ();
                    // The movement type's HAB_ESTOQUE, HAB_VENDA and HAB_FINANCEIRO flags and its
                    // TIPO decide which steps run below.
                    TipoMovimento TpMovto = new TipoMovimento(COD_EMP, int.Parse(dtPed.Rows[0]["TIPO_MOVTO"].ToString()));

                    // The manifest id is looked up now, on a separate connection, even though only
                    // TIPO "S" uses it. A missing manifest row therefore fails the whole call
                    // before any write.
                    int RomID = _GetIDRomaPE(COD_EMP, int.Parse(dtPed.Rows[0]["ID_CARREGAMENTO_PE"].ToString()));

                    // This refuses to finalize when a receivable already exists for the order and
                    // financial processing is on, so no duplicate title is created. It is thrown
                    // before the transaction, so nothing is written, and the outer catch adds its
                    // own prefix.
                    if (Financ.VerifFinancCodPed(int.Parse(dtPed.Rows[0]["COD_EMP"].ToString()), int.Parse(dtPed.Rows[0]["COD_PED"].ToString()), int.Parse(dtPed.Rows[0]["COD_DIV"].ToString())) && TpMovto.HAB_FINANCEIRO == "S")
                    {
                        sOK = false;
                        throw new Exception("Já existe um Título Financeiro para Cód.Ped.: " + COD_PED.ToString() +
                            " Filial: " + dtPed.Rows[0]["COD_DIV"].ToString() +
                            ", e assim o pedido não foi finalizado para a Pronta Entrega.");
                    }

                    using (var db = new CAD_MSSQL.Conexao())
                    {
                        try
                        {
                            // From here on, every write goes through db, so one commit or rollback
                            // covers all of them.
                            db.BeginTransacao();

                            foreach (DataRow iten in tItens.Rows)
                            {
                                // Stock is moved per item, in the direction given by TpMovto.TIPO,
                                // using the order's division and the item's quantity.
                                if (TpMovto.HAB_ESTOQUE == "S")
                                {
                                    //Baixa o estoque pelo código
                                    Estoque.AtualizarEstoqueItemPorCodigo(
                                        db,
                                        COD_EMP,
                                        int.Parse(dtPed.Rows[0]["COD_DIV"].ToString()),
                                        int.Parse(iten["COD_PROD"].ToString()),
                                        iten["UNID"].ToString(),
                                        TpMovto.TIPO,
                                        decimal.Parse(iten["QTD"].ToString()),
                                        "Faturamento pelo pedido de venda " + COD_PED.ToString() + " filial " + dtPed.Rows[0]["COD_DIV"].ToString(),
                                        "",
                                        "0"
                                        );
                                }

                                if (TpMovto.HAB_VENDA == "S")
                                {
                                    //Atualiza Preco Prod
                                    Venda.ProcessaPVUltPrecoVda(db, int.Parse(dtPed.Rows[0]["COD_CLI"].ToString()), iten["COD_PROD"].ToString(),
                                            double.Parse(iten["VR_UNIT"].ToString()), decimal.Parse(iten["QTD"].ToString()));
                                }

                                //Para pedidos de transf. saída, que são finalizados totalmente, deve existir o movimento de entrada da quantidade dos itens.
                                if (TpMovto.TIPO == "E")
                                {

                                    _InsereItemCarregtoTpMvt(db, int.Parse(iten["COD_PROD"].ToString()), int.Parse(dtPed.Rows[0]["ID_CARREGAMENTO_PE"].ToString()), decimal.Parse(iten["QTD"].ToString()), int.Parse(iten["COD_PED"].ToString()));
                                }

                            }


                            //Gera Contas a Receber
                            if (TpMovto.HAB_FINANCEIRO == "S")
                            {
                                // GeraCtasReceber receives the whole order header table along with
                                // the transaction connection.
                                finan.GeraCtasReceber(db, dtPed);
                            }

                            if (TpMovto.HAB_VENDA == "S")
                            {
                                Verba.IncVerbaComPD(db, COD_EMP, int.Parse(dtPed.Rows[0]["COD_DIV"].ToString()), COD_PED);
                            }

                            //Inclui na Bkp_Ped
                            PedInterno.IncluiAuditoriaPed(db, int.Parse(dtPed.Rows[0]["COD_EMP"].ToString()), int.Parse(dtPed.Rows[0]["COD_PED"].ToString()),
                                int.Parse(dtPed.Rows[0]["COD_PAGTO"].ToString()), int.Parse(dtPed.Rows[0]["COD_VEND"].ToString()),
                                dtPed.Rows[0]["DT_ENTREGA"].ToString(), 0, double.Parse(dtPed.Rows[0]["VR_PEDIDO"].ToString().Replace(".", ",")),
                                int.Parse(dtPed.Rows[0]["TIPO_MOVTO"].ToString()), "FINALIZADO");

                            // For TIPO "S", the order is added to the manifest found earlier,
                            // through a stored procedure.
                            if (TpMovto.TIPO == "S")
                            {
                                _InsereRomaItens(db, int.Parse(dtPed.Rows[0]["COD_EMP"].ToString()), RomID, int.Parse(dtPed.Rows[0]["COD_DIV"].ToString()),
                                    int.Parse(dtPed.Rows[0]["COD_PED"].ToString()));
                            }

                            // The order status changes last, so it is marked finalized only if
                            // every earlier step succeeded.
                            _AtuFlagsPed(db, int.Parse(dtPed.Rows[0]["COD_EMP"].ToString()), int.Parse(dtPed.Rows[0]["COD_PED"].ToString()));

                            db.CommitTransacao();
                            sOK = true;

                        }
                        catch (Exception except)
                        {
                            sOK = false;
                            // The rollback undoes all writes. The rethrown exception is wrapped
                            // again by the outer catch, so the message carries both prefixes.
                            db.RollbackTransacao();
                            throw new Exception("Erro ao Finalizar Pedido " + COD_PED.ToString() + ", e assim este não foi processado para a Pronta Entrega. Msg.Orig.: " + except.Message);
                        }
                    }
                }
                else
                {
                    sOK = true;
                }
            }
            catch (Exception except)
            {
                sOK = false;
                throw new Exception("Erro ao ler dados para Finalizar Pedido " + COD_PED.ToString() + ", e assim este não foi processado para a Pronta Entrega. Msg.Orig.: " + except.Message);
            }

            return sOK;

        }

        /// <summary>
        /// This runs on its own connection without a transaction, and it matches zero or more rows
        /// by company and order.
        /// </summary>
        public static void BloqPedProntaEntrega(int COD_EMP, int COD_PED)
        {
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando sql = new Comando(conn, "UPDATE PV_PEDIDO SET SITUACAO = 'E' WHERE COD_EMP = @PCOD_EMP AND COD_PED = @PCOD_PED");
                    sql.AddParametro("@PCOD_EMP", COD_EMP);
                    sql.AddParametro("@PCOD_PED", COD_PED);
                    sql.ExecutaNonQuery();
                }

            }
            catch (Exception erro)
            {
                throw new Exception("Erro ao executar BloqPedProntaEntrega. Msg. Orig.: " + erro.Message);
            }
        }

        /// <summary>
        /// This is atomic with the other steps only when given the connection that holds the open
        /// transaction.
        /// </summary>
        private static void _AtuFlagsPed(Conexao conn, int COD_EMP, int COD_PED)
        {
            try
            {
                Comando sql = new Comando(conn,
                    "UPDATE PV_PEDIDO SET SITUACAO='F',STATUS_PED='D' WHERE COD_EMP=@PCOD_EMP AND COD_PED=@PCOD_PED");
                sql.AddParametro("@PCOD_EMP", COD_EMP);
                sql.AddParametro("@PCOD_PED", COD_PED);
                sql.ExecutaNonQuery();
            }
            catch (Exception e)
            {
                throw new Exception("Erro ao executar _AtuFlagsPed. Msg. Orig.: " + e.Message);
            }
        }
        /// <summary>
        /// This reads COD_ROM for the loading. If no row exists, the null scalar cannot be cast to
        /// int, and the error is rethrown with the loading id.
        /// </summary>
        private static int _GetIDRomaPE(int COD_EMP, int ID_CARREGTO)
        {
            int RomID = 0;
            try
            {
                using (Conexao conn = new Conexao())
                {
                    Comando sql = new Comando(conn, "SELECT COD_ROM FROM PE_CARREGTO_ROMANEIO WITH(NOLOCK) WHERE COD_EMP = @PCOD_EMP AND ID_CARREGTO = @PID_CARREGTO");
                    sql.AddParametro("@PCOD_EMP", COD_EMP);
                    sql.AddParametro("@PID_CARREGTO", ID_CARREGTO);
                    RomID = (int)sql.ExecutaExecuteScalar();
                }
                
            }
            catch (Exception erro)
            {
                throw new Exception("Erro na busca pelo romaneio da Pronta Entrega " + ID_CARREGTO.ToString() + ". Msg.Orig.: " + erro.Message);
            }

            return RomID;

        }

        /// <summary>
        /// This runs the manifest procedure on the caller's connection, so it joins the open
        /// transaction.
        /// </summary>
        private static void _InsereRomaItens(Conexao conn, int COD_EMP, int RomID, int COD_FIL, int COD_PED)
        {
            try
            {
                Comando sql = new Comando(conn, "PRC_AFVC_PROCESSA_ROMANEIO_PE");
                sql.AddParametro("@PCOD_EMP", COD_EMP);              
                sql.AddParametro("@PIDROM", RomID);
                sql.AddParametro("@PCOD_DIV", COD_FIL);
                sql.AddParametro("@PCOD_PED", COD_PED);
                sql.ExecutaStoredProc();
            }
            catch (Exception e)
            {
                throw new Exception("Erro ao executar _InsereRomaItens(PE). Msg. Orig.: " + e.Message);
            }
        }

        /// <summary>
        /// This runs on the caller's connection, so the entry movement is rolled back with the rest
        /// if a later step fails.
        /// </summary>
        private static void _InsereItemCarregtoTpMvt(Conexao conn, int COD_PROD, int ID_CARREGTO, decimal QTD, int COD_PED_MVTENT)
        {
            try
            {
                Comando sql = new Comando(conn, "PRC_AFVC_INSERE_MVTENT_CARREGTOPE");
                sql.AddParametro("@PCOD_PROD", COD_PROD);
                sql.AddParametro("@PID_CARREGTO", ID_CARREGTO);
                sql.AddParametro("@PQTD", QTD);
                sql.AddParametro("@PCOD_PED_MVTENT", COD_PED_MVTENT);
                sql.ExecutaStoredProc();
            }
            catch (Exception erro)
            {
                throw new Exception("Erro ao gerar movimento para o carregamento " + ID_CARREGTO.ToString() + ". Msg.Orig.: " + erro.Message);
            }
        }

    }
}
