/*
 * Loads the line items of one B2B order. The constructor calls GetB2BPedDetalhes, which runs the
 * stored procedure PRC_B2B_GET_PEDIDODETALHE_CAPTURA for the given company, division, store, order
 * id and order reference. It then turns each returned row into a PedDetalhe and appends it to
 * Itens in the order the rows arrive.
 */
using System;
using System.Collections.Generic;
using System.Data;

using BrireZa;

namespace UpIntegracaoDraveLio
{
    public class DraveLioB2BPedDetalhe
    {

        /// <summary>
        /// Filled only by the querying constructor; stays null after the parameterless one.
        /// </summary>
        public List<PedDetalhe> Itens;

        public DraveLioB2BPedDetalhe()
        {
        }

        public DraveLioB2BPedDetalhe(int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pID_LOJA, int pID_PEDIDO, string pPED_REFERENCIA)
        {
            try
            {

                Itens = new List<PedDetalhe>();
                PedDetalhe itemLP = new PedDetalhe();
                // If the query failed, GetB2BPedDetalhes returns a DataSet with no tables, so
                // Tables[0] throws here and the catch below rewraps it; an empty result table
                // simply leaves Itens empty.
                foreach (DataRow item in GetB2BPedDetalhes(pID_JOB, pCOD_EMP, pCOD_DIV, pID_LOJA, pID_PEDIDO, pPED_REFERENCIA).Tables[0].Rows)
                {
                    itemLP = new PedDetalhe(item);
                    Itens.Add(itemLP);
                }
            }
            catch (Exception Exc)
            {
                throw new Exception("Erro Construtor DraveLioB2BPedDetalhe: " + Exc.Message);
            }
        }

        /// <summary>
        /// Swallows every exception and returns an empty DataSet, so the original error text does
        /// not reach the caller.
        /// </summary>
        private DataSet GetB2BPedDetalhes(int pID_JOB, int pCOD_EMP, int pCOD_DIV, int pID_LOJA, int pID_PEDIDO, string pPED_REFERENCIA)
        {

            try
            {
                using (CAD_MSSQL.Conexao Conn = new CAD_MSSQL.Conexao())
                {
                    CAD_MSSQL.Comando Comm = new CAD_MSSQL.Comando(Conn,
                        "PRC_B2B_GET_PEDIDODETALHE_CAPTURA");
                    Comm.AddParametro("@PCOD_EMP", pCOD_EMP);
                    Comm.AddParametro("@PCOD_DIV", pCOD_DIV);
                    Comm.AddParametro("@PID_LOJA", pID_LOJA);
                    Comm.AddParametro("@PID_PEDIDO", pID_PEDIDO);
                    Comm.AddParametro("@PREFERENCIA_PD", pPED_REFERENCIA, false, 9);
                    return (DataSet)Comm.ExecutaStoredProc(CSB.ReturnType.DataSet);
                }
            }
            catch (Exception)
            {
                return new DataSet();
            }
        }


        /// <summary>
        /// One order line, with every value parsed from the text form of a result row.
        /// </summary>
        public class PedDetalhe
        {
            public int COD_EMP { get; }
            public int COD_DIV { get; }
            public int ID_LOJA { get; }
            public int ID_PEDIDO { get; }
            public int ID_PEDIDO_DETALHE { get; }
            public int COD_PED { get; }
            public int COD_PROD { get; }
            public string UNID { get; }
            public decimal QTD { get; }
            public decimal VLR_UNID { get; }
            public decimal VLR_VENDA_ORIG { get; }
            public decimal VLR_TOTAL { get; }
            public string COD_LSTPRC { get; }
            public decimal DESCONTO { get; }

            public PedDetalhe() { }

            /// <summary>
            /// Each column is read through ToString and parsed with the current culture; a DBNull
            /// column becomes an empty string, which Int32.Parse and Decimal.Parse reject, so one
            /// null numeric column fails the whole item. UNID and COD_LSTPRC are kept as text,
            /// where DBNull turns into an empty string.
            /// </summary>
            public PedDetalhe(DataRow linha)
            {
                try
                {
                    COD_EMP = Int32.Parse(linha["COD_EMP"].ToString());
                    COD_DIV = Int32.Parse(linha["COD_DIV"].ToString());
                    ID_LOJA = Int32.Parse(linha["ID_LOJA"].ToString());
                    ID_PEDIDO = Int32.Parse(linha["ID_PEDIDO"].ToString());
                    ID_PEDIDO_DETALHE = Int32.Parse(linha["ID_PEDIDO_DETALHE"].ToString());
                    COD_PED = Int32.Parse(linha["COD_PED"].ToString());
                    COD_PROD = Int32.Parse(linha["COD_PROD"].ToString());
                    UNID = linha["UNID"].ToString();
                    QTD = Decimal.Parse(linha["QTD"].ToString());
                    VLR_UNID = Decimal.Parse(linha["VLR_UNID"].ToString());
                    VLR_VENDA_ORIG = Decimal.Parse(linha["VLR_VENDA_ORIG"].ToString());
                    VLR_TOTAL = Decimal.Parse(linha["VLR_TOTAL"].ToString());
                    COD_LSTPRC = linha["COD_LSTPRC"].ToString();
                    DESCONTO = Decimal.Parse(linha["DESCONTO"].ToString());
                }
                catch (Exception Exc)
                {
                    // The outer constructor nests this message, giving "Erro Construtor
                    // DraveLioB2BPedDetalhe: Erro Construtor PedDetalhe: ..." with the parse error
                    // at the end.
                    throw new Exception("Erro Construtor PedDetalhe: " + Exc.Message);
                }
            }
        }


    }

}
