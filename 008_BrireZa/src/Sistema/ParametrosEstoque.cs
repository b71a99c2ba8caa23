/*
 * Loads the stock parameter record from PRC_AFVC_GETCE_PARAMETROS and keeps its first column in
 * HAB_ESTOQUEEMPENHO. One constructor runs the procedure on a connection supplied by the caller,
 * which is not disposed here. The other constructor opens and disposes its own connection.
 */
using CAD_MSSQL;
using CSB;
using System;
using System.Data;
using System.Data.SqlClient;


namespace BrireZa.Sistema
{

    internal class ParametrosEstoque
    {
        #region  Propriedades
        private string _HAB_ESTOQUEEMPENHO;
        public string HAB_ESTOQUEEMPENHO
        {
            get
            {
                return _HAB_ESTOQUEEMPENHO;
            }

            set
            {
                _HAB_ESTOQUEEMPENHO = value;
            }
        }
        #endregion

        #region "construtores"
        public ParametrosEstoque()
        {
        }
        public ParametrosEstoque(Conexao conexaoDB)
        {
            var vcmd = new Comando(conexaoDB, "PRC_AFVC_GETCE_PARAMETROS");
            
            var vDataReader = (IDataReader) vcmd.ExecutaStoredProc(ReturnType.DataReader);
            // Only the first row is read. When there is no row, the reader is closed before the
            // exception is thrown.
            if (!vDataReader.Read())
            {
                vDataReader.Close();
                throw new Exception("Parâmetros de estoque não encontrado.");
            }

            // Only column 0 is read, so any further columns the procedure returns are ignored.
            _HAB_ESTOQUEEMPENHO = (string)Converter.DataReaderToVar(vDataReader, 0, DbType.String);

            vDataReader.Close();
        }


        public ParametrosEstoque(int COD_EMP)
        {
            using (Conexao conexaoDB = new Conexao())
            {
                var vcmd = new Comando(conexaoDB, "PRC_AFVC_GETCE_PARAMETROS");
                
                // The steps match the other constructor, except that this connection is disposed
                // when the using block ends, after the reader is closed.
                var vDataReader = (IDataReader)vcmd.ExecutaStoredProc(ReturnType.DataReader);
                if (!vDataReader.Read())
                {
                    vDataReader.Close();
                    throw new Exception("Parâmetros de estoque não encontrado.");
                }

                _HAB_ESTOQUEEMPENHO = (string) Converter.DataReaderToVar(vDataReader, 0, DbType.String);

                vDataReader.Close();
            }

        }
        #endregion

    }
}
