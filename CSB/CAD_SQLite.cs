using System;

// SQLite não faz parte desta build (sem biblioteca nativa no Mono): abrir a conexão lança NotSupportedException.
namespace CAD_SQLite
{
    public class ConexaoSQLite : IDisposable
    {
        public ConexaoSQLite()
        {
            throw new NotSupportedException("SQLite is not available in this build");
        }

        public void Dispose() { }
    }

    public class ComandoSQLite
    {
        public ComandoSQLite(ConexaoSQLite conexao, string sql) { }

        public int ExecutaNonQuery()
        {
            throw new NotSupportedException("SQLite is not available in this build");
        }
    }
}
