/*
 * Records one stock movement for a product by passing company, branch, product, unit, movement
 * type, quantity, history, user and write-off type to a stored procedure, using a connection the
 * caller supplies.
 */
using System;
using CAD_MSSQL;
using CSB;

namespace BrabeRio.Modulos
{
    public class Estoque
    {
        public static void AtualizarEstoqueItemPorCodigo(Conexao db, int COD_EMP, int COD_FIL, int COD_PROD, string UNID, string TIPO_MOVTO, Decimal QTD_MOVTO, string HISTORICO, string USUARIO, string TIPO_BAIXA)
        {
            try
            {
                Comando cmd = new Comando(db, "SP_ERP_ALTCE_PRODUTO_ESTOQUE");

                cmd.AddParametro("@PCOD_EMP", COD_EMP);
                cmd.AddParametro("@PCOD_FIL", COD_FIL);
                cmd.AddParametro("@PCOD_PROD", COD_PROD);
                cmd.AddParametro("@PUNID", UNID, 5); //Unidade padão Prudduto
                cmd.AddParametro("@PTIPO_MOVTO", TIPO_MOVTO, 1);
                cmd.AddParametro("@PQTD_MOVTO", QTD_MOVTO);
                cmd.AddParametro("@PHISTORICO", HISTORICO, 100);
                cmd.AddParametro("@PUSUARIO", USUARIO, 30);
                cmd.AddParametro("@PTIPO_BAIXA", TIPO_BAIXA, 1);
                
                // The caller's connection is used but not disposed here. Any failure is rethrown
                // as a new exception that keeps only the original message, prefixed with the
                // method name.
                cmd.ExecutaStoredProc();
            }
            catch (Exception e) { throw new System.Exception(" AtualizarEstoqueItemPorCodigo: " + e.Message); }
        }
    }
}
