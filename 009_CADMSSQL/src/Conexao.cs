using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml;
using CSB;

namespace CAD_MSSQL
{
    /// <summary>
    /// Classe que abstrai a conexão com o servidor MSSQLServer.Nela são implementados métodos de instância que permitem efetuar conexões com o MSSQLServer através do ADO.NET;
    /// e Managed Code.
    /// </summary>
    /// <remarks>1) A conexão aberta pela instância fica exposta na propriedade ConexaoAtiva e a transação corrente na propriedade TransacaoAtiva;<br></br>
    /// 2) Evite utilizar a Conexao como classe base de outras Conexoes(SqlConnection), pois esta classe efetua controle transacional e utiliza o Connection Pooling do ADO.NET;</remarks>
    public class Conexao : IDisposable
    {
        #region Métodos privados de preenchimento de dados da classe

        /// <summary>
        /// Método que monta a ConnectionString com os dados referenciados na instancia;
        /// </summary>
        /// <returns>Connection String com os dados referenciados na instancia;</returns>
        private string _MontarConnectionString()
        {
            // Builds the string from whatever the fields hold at call time, so properties changed
            // after construction only take effect on the next Conectar().
            string _ConnectionString = null;

            // Each value is concatenated without quoting, so a password or catalog holding ';' or
            // '=' would split into extra keywords. Boolean values render as "True"/"False", which
            // SqlClient accepts.
            _ConnectionString = 
                "Connection Timeout = " + this._ConnectionTimeOut.ToString() +
                ";Initial Catalog = " + this._InitialCatalog +
                ";Data Source = " + this._DataSource+
                ";User ID = " + this._UserID +
                ";Password = " + this._Password +
                ";Integrated Security = " + this._IntegratedSecurity.ToString() +
                ";Persist Security Info = " + this._PersistSecurityInfo.ToString() +
                ";Pooling = " + this._Pooling.ToString() +
                ";Min Pool Size = " + this._MinPoolSize.ToString() +
                ";Max Pool Size = " + this._MaxPoolSize.ToString() +
                ";Connection Lifetime = " + this._ConnectionLifetime.ToString() +
                ";Enlist = " + this._Enlist.ToString() + ";";

            return _ConnectionString;
        }

        /// <summary>
        /// Método interno só utilizado de forma interna, este método utiliza o arquivo de configuração que consta o nome "conexaoGeral.xml" que consta o seguinte conteúdo:<br></br>
        /// <![CDATA[
        ///  Exemplo: 
        ///  <?xml version="1.0" encoding="utf-8" ?> 
        ///  <Configuracao> 
        ///    <Conexao>
        ///       <ConnectionTimeOut></ConnectionTimeOut>
        ///       <InitialCatalog></InitialCatalog> 
        ///       <DataSource></DataSource> 
        ///       <UserID></UserID> 
        ///       <Password></Password> 
        ///       <MinPoolSize></MinPoolSize> 
        ///       <MaxPoolSize></MaxPoolSize> 
        ///     </Conexao>
        ///   </Configuracao> 
        /// ]]>
        /// </summary>
        private void _SetStrCnxPadrao()
        {
            // Recupera a pasta da chamada do método;
            string filename = Path.GetDirectoryName(new Uri(Assembly.GetAssembly(this.GetType()).CodeBase).LocalPath).Replace(@"file:\", "");

            // Recupera o nome do arquivo (pasta + nome) que contem os dados de configuração de conexão;
            filename = filename + @"\conexaoGeral.xml";

            // Cria um objeto do tipo XML;
            XmlDocument doc = new XmlDocument();
            // Verifica se o arquivo informado existe;
            if (File.Exists(filename))
            {
                // Carrega o arquivo informado como XML;
                doc.Load(filename);
                // Verifica se o arquivo bateu corretamente com o nó informado;
                if (doc["Configuracao"]["Conexao"].ChildNodes.Count > 0)
                {
                    // Seta os valores default da classe;
                    this._ConnectionTimeOut = 15;
                    
                    // These defaults are set only when the file exists and has child nodes under
                    // Configuracao/Conexao; otherwise every field keeps its type default (0,
                    // false, null) and Pooling stays false.
                    this._IntegratedSecurity = false;
                    this._PersistSecurityInfo = false;
                    this._Pooling = true;
                    try 
                    {
                        // Both pool sizes are parsed in one try, so if either element is missing
                        // or non-numeric, both fall back to 0 and 100 together.
                        this._MinPoolSize = short.Parse(doc["Configuracao"]["Conexao"]["MinPoolSize"].InnerText);
                        this._MaxPoolSize = short.Parse(doc["Configuracao"]["Conexao"]["MaxPoolSize"].InnerText);
                    }
                    catch 
                    {
                        this._MinPoolSize = 0;
                        this._MaxPoolSize = 100;
                    }
                    // Lifetime 0 means pooled connections are never discarded for age.
                    this._ConnectionLifetime = 0;
                    this._ConnectionReset = true;
                    this._Enlist = true;
            
                    // Atualiza os valores default da classe; 
                    this._ConnectionTimeOut = int.Parse(doc["Configuracao"]["Conexao"]["ConnectionTimeOut"].InnerText);
                    // Unlike the pool sizes, a missing element here makes the indexer return null
                    // and InnerText throw, and a non-numeric ConnectionTimeOut makes int.Parse
                    // throw; the exception reaches the constructor's catch.
                    this._InitialCatalog = doc["Configuracao"]["Conexao"]["InitialCatalog"].InnerText;
                    this._DataSource = doc["Configuracao"]["Conexao"]["DataSource"].InnerText;
                    this._Password = doc["Configuracao"]["Conexao"]["Password"].InnerText;
                    this._UserID = doc["Configuracao"]["Conexao"]["UserID"].InnerText;
                }
            }
        }

        #endregion

        #region Propriedades de campos que irão compor a connection string (SqlConnection) da classe

        /// <summary>
        /// Número de segundos de espera ao tentar estabelecer a conexão antes de encerrar a tentativa e gerar um erro.<br></br>
        /// Importante: Exemplo de como representar em valores em segundos (90 segundos = 90) | (1 minuto e 30 segundos = 90) | (1 hora e 30 minutos = 5400) <br></br>
        /// Por default o valor desta propriedade é 15.
        /// </summary>
        public int ConnectionTimeOut
        {
            get { return this._ConnectionTimeOut; }
            set { this._ConnectionTimeOut = value; }
        }

        /// <summary>
        /// Propriedade relativa a ConnectionString do Ado.Net, especifica o banco de dados inicial aberto pela conexão.
        /// </summary>
        public string InitialCatalog
        {
            get { return this._InitialCatalog; }
            set { this._InitialCatalog = value; }
        }

        /// <summary>
        /// Propriedade relativa a ConnectionString do Ado.Net, especifica a instância do SQL Server que será conectada. Nos outros parâmetros da classe acima:
        /// ex. 1: (127.0.0.1 ou 'localhost')
        /// ex. 2: (Nome da Maquina)\NomeInstancia
        /// ex. 3: (Nome da Maquina), Porta.
        /// </summary>
        public string DataSource
        {
            get { return this._DataSource; }
            set { this._DataSource = value; }
        }

        /// <summary>
        /// Propriedade relativa a ConnectionString do Ado.Net, especifica o nome do usuário quando estiver usando autenticação do SQL Server. Não utilizar quando o parâmetro acima 'Segurança Integrada' estiver como valor TRUE.
        /// </summary>
        public string UserID
        {
            get { return this._UserID; }
            set { this._UserID = value; }
        }

        /// <summary>
        /// Propriedade relativa a ConnectionString do Ado.Net, especifica a senha de um usuário que esteja conectando no servidor SQL Server que usará a autenticação do SQL Server. Não utilizar quando o parâmetro acima 'Segurança Integrada' estiver como valor TRUE.
        /// </summary>
        public string Password
        {
            get { return this._Password; }
            set { this._Password = value; }
        }

        /// <summary>
        /// Propriedade relativa a ConnectionString do Ado.Net, determina se o acesso será autenticado pelo Sql Server (Valor FALSE) ou pela segurança do sistema operacional (Valor TRUE)
        /// </summary>
        public bool IntegratedSecurity
        {
            get { return this._IntegratedSecurity; }
            set { this._IntegratedSecurity = value; }
        }

        /// <summary>
        /// Propriedade relativa a ConnectionString do Ado.Net, quando setada como TRUE as informações de segurança incluindo a senha serão retornadas pela a conexão como parte da string de conexão. Por default esta propriedade é FALSE;
        /// </summary>
        public bool PersistSecurityInfo
        {
            get { return this._PersistSecurityInfo; }
            set { this._PersistSecurityInfo = value; }
        }

        /// <summary>
        /// Propriedade relativa a ConnectionString do Ado.Net, determina se as conexões serão reaproveitadas através do Pool de Conexões (pooling).
        /// Por default esta propriedade é TRUE;
        /// </summary>
        public bool Pooling
        {
            get { return this._Pooling; }
            set { this._Pooling = value; }
        }

        /// <summary>
        /// Propriedade relativa a ConnectionString do Ado.Net, especifica o número mínimo de objetos no Pool de Conexões. Esta propriedade será utilizada quando o pooling estiver como TRUE;
        /// Por default o valor desta propriedade é zero.
        /// </summary>
        public short MinPoolSize
        {
            get { return this._MinPoolSize; }
            set { this._MinPoolSize = value; }
        }

        /// <summary>
        /// Propriedade relativa a ConnectionString do Ado.Net, especifica o número máximo de objetos no Pool de Conexões. Esta propriedade será utilizada quando o pooling estiver como TRUE;
        /// Por default o valor desta propriedade é 100.
        /// </summary>
        public short MaxPoolSize
        {
            get { return this._MaxPoolSize; }
            set { this._MaxPoolSize = value; }
        }

        /// <summary>
        /// Propriedade relativa a ConnectionString do Ado.Net, especifica o número máximo de segundos no qual a conexão é terminada se a conexão retornada ao Pool excede o tempo de espera especificado.
        /// Por default o valor desta propriedade é ZERO.
        /// </summary>
        public short ConnectionLifetime
        {
            get { return this._ConnectionLifetime; }
            set { this._ConnectionLifetime = value; }
        }

        /// <summary>
        /// Propriedade relativa a ConnectionString do Ado.Net, especifica de o objeto de Conexão será reiniciado quando retirado do Pool de Conexões.
        /// Por default esta propriedade é TRUE.
        /// </summary>
        public bool ConnectionReset
        {
            get { return this._ConnectionReset; }
            set { this._ConnectionReset = value; }
        }

        /// <summary>
        /// Propriedade relativa a ConnectionString do Ado.Net, especifica se a conexão será inscrita automaticamente no contexto de transação corrente.
        /// Por default esta propriedade é TRUE.
        /// </summary>
        public bool Enlist
        {
            get { return this._Enlist; }
            set { this._Enlist = value; }
        }

        /// <summary>
        /// Propriedade responsável pela exposição da conexão (SqlConnection) que esta sendo utilizada pela Instância (Conexao), desta forma outros objetos que herdarem de Conexao poderão ter acesso a conexão ativa na instância atual;
        /// </summary>
        public SqlConnection ConexaoAtiva
        {
            get { return this._ConexaoAtiva; }
        }

        /// <summary>
        /// Propriedade responsável pela exposição da Transacao (SqlTransacao) que esta sendo utilizada pela Instância (Conexao), desta forma outros objetos que herdarem de Conexao poderão ter acesso a conexão ativa na instância atual;
        /// </summary> 
        public SqlTransaction TransacaoAtiva
        {
            get { return this._TransacaoAtiva; }
        }

        #endregion

        #region Variáveis referentes a conexão

        /// <summary>
        /// Variável que contem a propriedade de mesmo nome atribuída a classe Conexao;
        /// </summary>
        private int _ConnectionTimeOut;

        /// <summary>
        /// Variável que contem a propriedade de mesmo nome atribuída a classe Conexao;
        /// </summary>
        private string _InitialCatalog;

        /// <summary>
        /// Variável que contem a propriedade de mesmo nome atribuída a classe Conexao;
        /// </summary>
        private string _DataSource;

        /// <summary>
        /// Variável que contem a propriedade de mesmo nome atribuída a classe Conexao;
        /// </summary>
        private string _UserID;

        /// <summary>
        /// Variável que contem a propriedade de mesmo nome atribuída a classe Conexao;
        /// </summary>
        private string _Password;

        /// <summary>
        /// Variável que contem a propriedade de mesmo nome atribuída a classe Conexao;
        /// </summary>
        private bool _IntegratedSecurity;

        /// <summary>
        /// Variável que contem a propriedade de mesmo nome atribuída a classe Conexao;
        /// </summary>
        private bool _PersistSecurityInfo;

        /// <summary>
        /// Variável que contem a propriedade de mesmo nome atribuída a classe Conexao;
        /// </summary>
        private bool _Pooling;

        /// <summary>
        /// Variável que contem a propriedade de mesmo nome atribuída a classe Conexao;
        /// </summary>
        private short _MinPoolSize;

        /// <summary>
        /// Variável que contem a propriedade de mesmo nome atribuída a classe Conexao;
        /// </summary>
        private short _MaxPoolSize;

        /// <summary>
        /// Variável que contem a propriedade de mesmo nome atribuída a classe Conexao;
        /// </summary>
        private short _ConnectionLifetime;

        /// <summary>
        /// Variável que contem a propriedade de mesmo nome atribuída a classe Conexao;
        /// </summary>
        private bool _ConnectionReset;

        /// <summary>
        /// Variável que contem a propriedade de mesmo nome atribuída a classe Conexao;
        /// </summary>
        private bool _Enlist;
        #endregion

        #region Variáveis referentes ao objeto de conexao/transacao e que serão utilizados pela classe Consulta

        /// <summary>
        /// Variável de ambiente que permite aos objetos que herdarem da Class Conexao possuir acesso as transações ACID efetuadas pelas instancia de Conexão;
        /// </summary>
        private SqlConnection _ConexaoAtiva;

        /// <summary>
        /// Variável de ambiente que permite aos objetos que herdarem da Class Conexao possuir acesso as transações ACID efetuadas pelas instancia de Conexão;
        /// </summary>
        private SqlTransaction _TransacaoAtiva;

        #endregion

        #region Métodos públicos da classe de conexão;
        
        /// <summary>
        /// Método construtor desta classe de conexão, tem como objetivo estabelecer os padrões via arquivo de texto de configuração (Que deve constar na pasta da Aplicação com o nome conexaoGeral.xml) que deve conter o seguinte conteúdo:<br></br>
        /// <![CDATA[
        ///  Exemplo: 
        ///  <?xml version="1.0" encoding="utf-8" ?> 
        ///  <Configuracao> 
        ///    <Conexao>
        ///       <ConnectionTimeOut></ConnectionTimeOut>
        ///       <InitialCatalog></InitialCatalog> 
        ///       <DataSource></DataSource> 
        ///       <UserID></UserID> 
        ///       <Password></Password> 
        ///       <MinPoolSize></MinPoolSize> 
        ///       <MaxPoolSize></MaxPoolSize> 
        ///     </Conexao>
        ///   </Configuracao> 
        /// ]]>
        /// após configurar a leitura dos parâmetros contidos na arquivo de conexão, o método construtor da classe automaticamente efeutar a conexão através do método Conectar();
        /// </summary>
        public Conexao()
        {
  
            // The constructor both reads the file and opens the connection, so every new Conexao()
            // costs a pooled Open and can throw.
            try
            {
                this._SetStrCnxPadrao();
                this.Conectar();
            }
            catch (Exception ex)
            {
               
                // Creating an event source needs administrative rights; on the first failure the
                // source is created, and the error is still thrown below.
                try
                {
                if (!EventLog.SourceExists("AFVConnectRenroDor"))
                {
                
                    EventLog.CreateEventSource("AFVConnectRenroDor", "Log de Eventos do AFVConnect");
                    Console.WriteLine("Criando Log de Eventos");
                    Console.WriteLine("Finalizando, execute a aplicação novamente.");

                }
                else
                {

                    // Three separate entries are written per failure, and the method name text is
                    // fixed, not taken from the exception.
                    EventLog Evento = new EventLog();

                    Evento.Source = "AFVConnectRenroDor";

                    Evento.WriteEntry("Método Assembly : Job.getNextJob");
                    Evento.WriteEntry("Mensagem        : " + ex.Message.ToString());
                    Evento.WriteEntry("Exception       : " + ex.Message.ToString());

                }
                }
                catch (Exception) { }
           
                // Only the message is kept; the original exception type and stack trace are lost
                // to the caller.
                throw new Exception(ex.Message);
            }

             
         }

        /// <summary>
        /// Método que estabelece a conexão utilizando Ado.Net e Managed Code;
        /// </summary>
        public void Conectar()
        {
            // Cria um objeto de conexão com o nome ConexoesAtivas;
            SqlConnection ConexoesAtivas = new SqlConnection();

            // Atribui a Connection String montada com os dados da instância;
            ConexoesAtivas.ConnectionString = this._MontarConnectionString();

            // Efetua a conexão com o MSSQLSERVER;
            ConexoesAtivas.Open();

            // Atribui a nova conexão efetuada na variável de conexão;
            this._ConexaoAtiva = ConexoesAtivas;
        }

        /// <summary>
        /// Método que efetua a desconexão da instância de conexão;
        /// </summary>
        public void Desconectar()
        {

            // Close returns the connection to the pool when Pooling is on; the reference is kept,
            // so Conectar can be called again to replace it.
            if (this._ConexaoAtiva != null) // Verifica se a conexão esta ativa, caso positivo então efetua a desconexão;
                this._ConexaoAtiva.Close();
        }

        /// <summary>
        /// Método que desconecta a instância do Ado.Net;
        /// </summary>
        /// <param name="pDispose">Se True, esta variável fara a desconexão do Connection Pool através do método SqlConnection.Dispose();</param>
        public void Desconectar(Boolean pDispose)
        {
            if (this._ConexaoAtiva != null) // Verifica se a conexão esta ativa, caso positivo então efetua a desconexão;
            {
                // Dispose runs before Close; Close on an already disposed SqlConnection does not
                // throw, so the order has no effect on the result.
                if (pDispose) this._ConexaoAtiva.Dispose();

                this._ConexaoAtiva.Close();
            }
        }

        /// <summary>
        /// Método que inicia uma transação ACID;
        /// </summary>
        public void BeginTransacao()
        {
            // With no open connection this silently does nothing and TransacaoAtiva keeps its
            // previous value, so a later Commit may act on an older transaction.
            if (this._ConexaoAtiva != null) // Verifica se a conexão esta ativa, caso positivo então efetua a execução da transação;
                this._TransacaoAtiva = this._ConexaoAtiva.BeginTransaction(); 
        }

        /// <summary>
        /// Método que inicia uma transação ACID nomeada no banco de dados;
        /// </summary>
        public void BeginTransacao(string pNomeTransacao)
        {
            // The name is what RollbackTransacao(string) can later target.
            if (this._ConexaoAtiva != null) // Verifica se a conexão esta ativa, caso positivo então efetua a execução da transação;
                this._TransacaoAtiva = this._ConexaoAtiva.BeginTransaction(pNomeTransacao);
        }

        /// <summary>
        /// Método que estabelece o nível de isolamento e inicia uma transação nomeada.
        /// </summary>
        /// <param name="pNomeTransacao">Nome da transação ACID</param>
        /// <param name="pNivelIsolamento">Nível de isolamento da transação utilizando a propriedade (System.Data.IsolationLevel)</param>
        public void BeginTransacao(string pNomeTransacao, IsolationLevel pNivelIsolamento)
        {
            if (this._ConexaoAtiva != null) // Verifica se a conexão esta ativa, caso positivo então efetua a execução da transação;
                this._TransacaoAtiva = this._ConexaoAtiva.BeginTransaction(pNivelIsolamento, pNomeTransacao);
        }

        /// <summary>
        /// Método que efetua o commit da transação corrente no MSSQLSERVER;
        /// </summary>
        public void CommitTransacao()
        {

            // The reference is not cleared after commit, so calling it twice reaches Commit on a
            // finished transaction, which SqlTransaction rejects with an exception.
            if (this._TransacaoAtiva != null)
                this._TransacaoAtiva.Commit();

        }

        /// <summary>
        /// Método que efetua o rollback da transação corrente no MSSQLSERVER;
        /// </summary>
        public void RollbackTransacao()
        {
            if (this._TransacaoAtiva != null)     
                this._TransacaoAtiva.Rollback();

        }

        /// <summary>
        /// Método que efetua o rollback de transações ACID aninhadas;
        /// </summary>
        /// <param name="pNomeTransacao">Nome da transação ou do ponto de salvamento a ser desfeito</param>
        public void RollbackTransacao(string pNomeTransacao)
        {

            // The name must match the transaction name or a save point created on this
            // transaction, otherwise SqlClient throws.
            if (this._TransacaoAtiva != null)
                this._TransacaoAtiva.Rollback(pNomeTransacao);

        }

        #endregion

        #region Método implícito da interface IDisposable

        /// <summary>
        /// Método para liberação dos objetos inicializados na classe (SqlConnection cnx);
        /// </summary>
        public void Dispose()
        {

            try
            {

                // Disconnects with Dispose so the SqlConnection is released, not just returned to
                // the pool by Close.
                this.Desconectar(true);

                // Informa ao GC que o objeto não deve mais ser cuidado;
                GC.SuppressFinalize(this);

            }
            catch (Exception ex)
            {
                // Rewrapping keeps only the message text, losing the inner exception.
                throw new Exception(ex.Message);
            }

        }

        #endregion
    }
}
