/*
 * Synchronizes order statuses for one store. A stored procedure is queried with the company,
 * branch and store ids from _Parametros. Each returned row is matched by ID_PEDIDO to an order
 * status entity already held in _ListaEntidade, and that entity is given the row's store status. A
 * second stored procedure then records the integration using the entity's id and reference plus
 * the row's own columns. Importing is not supported for this entity.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using CSB;
using CAD_MSSQL;
using static UpIntegracaoB2B.UpB2B;
using UpApiPrestashop;
using Bukimedia.PrestaSharp;

namespace UpIntegracaoB2B
{
    class UpB2BStatusProcPedidos : UpB2BEntidade<UpStatusProcPedido, Bukimedia.PrestaSharp.Entities.order>
    {
        //**************************************
        //----------- Construtores -------------
        //**************************************
        #region Construtores
		
        //------------Construtor
        public UpB2BStatusProcPedidos(UpB2B.ShopParams Parametros, UpApiPrestashop.UpStatusProcPedidos StatusProcPedidos) : base(Parametros, StatusProcPedidos)
        {
        }
        #endregion

        //**************************************
        //---------------- CRUD ----------------
        //**************************************
        #region CRUD
        //-----------Obter Status dos Pedidos cadastrados na DraveLio
        protected override DataSet GetDados(Conexao DbConnection)
        {
            DataSet oDs = new DataSet();
            // The same three store identifiers are passed under different parameter names than in
            // RegistrarIntegracao.
            Comando oDb = new Comando(DbConnection, "PRC_B2B_PRESTASHOP_GET_STATUS_PED_MESTRE_PARA_INTEGRACAO");
            oDb.AddParametro("@PCOD_EMPRESA", _Parametros.CodEmpresa);
            oDb.AddParametro("@PCOD_FILIAL", _Parametros.CodFilial);
            oDb.AddParametro("@PID_LOJA", _Parametros.IdLoja);
            oDs = (DataSet)oDb.ExecutaStoredProc(ReturnType.DataSet);
            return oDs;
        }

        //-------------Obter Entidade
        protected override UpStatusProcPedido GetEntidade(DataRow Row)
        {
            UpStatusProcPedido oStatusProcPed;

            // The row does not build a new entity; it only updates EstadoAtualPD on the entity
            // already in _ListaEntidade under this order id.
            long oIdPedidoOrigem = UpB2BHelpers.GetValueAsLong(Row, "ID_PEDIDO");

            oStatusProcPed = _ListaEntidade.Get(oIdPedidoOrigem);
            oStatusProcPed.EstadoAtualPD = UpB2BHelpers.GetValueAsLong(Row, "ID_STATUS_PS"); /* é o status do PS que será usado como parâmetro na DraveLio */

            return oStatusProcPed;
        }

        //-------------Inserir Entidade
        protected override void RegistrarIntegracao(Conexao DbConnection, UpStatusProcPedido StatusProcPed, 
                                                    DataRow Row)
        {
            Comando oDB = new Comando(DbConnection, "PRC_B2B_CONTROLA_INTEGRACAO_STATUS_PED_MESTRE"); /* Os parâmetros deverão ter a mesma assinatura da DraveLio */

            oDB.AddParametro("@PCOD_EMP", _Parametros.CodEmpresa);
            oDB.AddParametro("@PCOD_DIV", _Parametros.CodFilial); 
            oDB.AddParametro("@PID_LOJA", _Parametros.IdLoja); 
            oDB.AddParametro("@PID_PEDIDO", StatusProcPed.Id);
            // Values are parsed from their string form, so a DBNull or empty COD_PED,
            // ID_STATUS_PS, FINALIZADO, DT_INCLUSAO or DT_ALTERACAO makes Parse throw before the
            // procedure runs. Dates are read in the current culture.
            oDB.AddParametro("@PCOD_PED", Int32.Parse(Row["COD_PED"].ToString()));
            oDB.AddParametro("@PPS_REFERENCIA_PD", StatusProcPed.ReferenciaPD, 9);
            oDB.AddParametro("@PSITUACAO_DRAVELIO", Row["SITUACAO_DRAVELIO"].ToString(), 1);
            oDB.AddParametro("@PID_STATUS_PS", Int32.Parse(Row["ID_STATUS_PS"].ToString()));
            oDB.AddParametro("@PDT_INCLUSAO", DateTime.Parse(Row["DT_INCLUSAO"].ToString()));
            oDB.AddParametro("@PDT_ALTERACAO", DateTime.Parse(Row["DT_ALTERACAO"].ToString()));
            oDB.AddParametro("@PFINALIZADO", Int32.Parse(Row["FINALIZADO"].ToString()), false);
            // DBNull also converts to an empty string. In that case an empty value of size 24 is
            // sent instead of parsing, which would throw.
            if (Row["DT_FINALIZADO"].ToString() != "") oDB.AddParametro("@PDT_FINALIZADO", DateTime.Parse(Row["DT_FINALIZADO"].ToString()));
            else oDB.AddParametro("@PDT_FINALIZADO", "", 24); /* dt. null */
            // HASH_BYTE is passed as the raw column object, without string conversion.
            oDB.AddParametro("@PHASHBYTE_INTEGRACAO", Row["HASH_BYTE"],
                                255, ParameterDirection.Input, DbType.VarNumeric);
            oDB.ExecutaStoredProc();
        }

        protected override void RegistrarImportacao(Conexao DbConnection, UpStatusProcPedido StatusProcPed)
        {
            // Any call to the import path fails with NotSupportedException.
            throw new NotSupportedException();
        }
        #endregion
    }
}
