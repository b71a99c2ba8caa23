/*
 * Moves entities between the ERP database and PrestaShop in both directions. Integrar loads a
 * DataSet through the subclass's GetDados and hands it to Write. For each row of the first table,
 * Write opens a transaction, asks the subclass for the entity, writes it and records the
 * integration, rolling back and logging on failure. Importar fills the list with a filter and
 * passes each entity to RegistrarImportacao, either one by one or inside a single transaction.
 * Subclasses supply the four abstract steps and share _ListaEntidade and _Parametros.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CAD_MSSQL;
using BrireZa.Servico;
using UpApiPrestashop;
using static UpIntegracaoB2B.UpB2B;

namespace UpIntegracaoB2B
{
    public abstract class UpB2BEntidade<E, T>
        where E : UpEntidade<T>
        where T : Bukimedia.PrestaSharp.Entities.PrestaShopEntity, Bukimedia.PrestaSharp.Entities.IPrestaShopFactoryEntity, new()
    {
        /// <summary>
        /// Entity source shared with subclasses. GetEntidade takes new or existing entities from
        /// it, and Write removes or deletes through it when a step fails.
        /// </summary>
        protected UpListaEntidade<T, E> _ListaEntidade;
        protected ShopParams _Parametros;
        /// <summary>
        /// Holds the last DataSet loaded by Integrar; it stays on the instance after the run.
        /// </summary>
        protected DataSet _Dados;

        protected abstract DataSet GetDados(Conexao DbConnection);

        protected abstract E GetEntidade(DataRow Row);

        protected abstract void RegistrarIntegracao(Conexao DbConnection, E Entidade, DataRow Row);

        protected abstract void RegistrarImportacao(Conexao DbConnection, E entidade);

        public UpB2BEntidade(ShopParams Parametros, UpListaEntidade<T, E> ListaEntidade)
        {
            _Parametros = Parametros;
            _ListaEntidade = ListaEntidade;
        }

        /// <summary>
        /// Integra Objetos do B2B para API
        /// </summary>
        public bool Integrar(Conexao DbConnection)
        {
            bool _Ret = false;
            try
            {
                _Dados = LoadData(DbConnection);

                if (_Dados != null)
                {
                    _Ret = Write(DbConnection, _Dados);
                }
                else
                {
                    _Ret = false;
                    // This is thrown inside the try, so the catch below wraps this message a
                    // second time.
                    throw new Exception(string.Format("Exceção ao Integrar {0}. Msg. Orig.: {1}", GetType().Name, "Não existem dados para integração!"));
                }

            }
            catch (Exception e)
            {
                _Ret = false;
                // The new exception carries only the message text, not the inner exception or its
                // stack trace.
                throw new Exception(string.Format("Exceção ao Integrar {0}. Msg. Orig.: {1}", GetType().Name, e.Message));
            }
            return _Ret;
        }

        /// <summary>
        /// Importa Objetos da API para o B2B
        /// </summary>
        public bool Importar(Dictionary<string, string> Filtro, bool Transact)
        {
            bool _Ret = false;
            try
            {
                // The list must be loaded before either import path, since both iterate it.
                _ListaEntidade.Load(Filtro);
                if (Transact)
                    ImportTransacionado();
                else
                    Import();

                _Ret = true;
            }
            catch (Exception e)
            {
                _Ret = false;
                throw new Exception(string.Format("Exceção ao Importar {0}. Msg. Orig.: {1}", GetType().Name, e.Message));
            }

            return _Ret;
        }

        protected DataSet LoadData(Conexao DbConnection)
        {
            try
            {
                return GetDados(DbConnection);
            }
            catch (Exception e)
            {
                // The prefix names the class and the GetDados step in the text that reaches the
                // caller.
                string ErroOriginal = string.Format("[{0}: GetDados] {1}", GetType().Name, e.Message);
                throw new Exception(ErroOriginal);
            }
        }

        /// <summary>
        /// Each row runs in its own transaction, so a failing row is rolled back and logged while
        /// the loop goes on with the next one. Row errors are not rethrown.
        /// </summary>
        protected bool Write(Conexao DbConnection, DataSet Entidades)
        {
            bool Ret = true;
            int QtdErros = 0;

            string _Step = "";

            foreach (DataRow Row in Entidades.Tables[0].Rows)
            {
                try
                {
                    DbConnection.BeginTransacao();

                    _Step = GetType().Name;

                    E _Entidade;
                    try
                    {
                        _Entidade = GetEntidade(Row);
                    }
                    catch (Exception e)
                    {
                        throw new Exception(string.Format("[{0}: GetEntidade] {1}", GetType().Name, e.Message));
                    }

                    // Captured before the write: an Id of 0 marks an entity that the write will
                    // create.
                    bool _Novo = _Entidade.Id == 0;
                    bool _Created = false;

                    try
                    {
                        // This write does not take DbConnection, so the rollback below cannot undo
                        // it; the two catch blocks handle it by hand instead.
                        WriteEntidade(_Entidade);
                    }
                    catch (Exception e)
                    {
                        // A failed write takes the entity out of the list before the row is
                        // logged.
                        _ListaEntidade.Remove(_Entidade);
                        throw new Exception(string.Format("[{0}: Entidade.Write] {1}", GetType().Name, e.Message));
                    }

                    try
                    {
                        RegistrarIntegracao(DbConnection, _Entidade, Row);
                    }
                    catch (Exception e)
                    {
                        // If this write created the entity (Id 0 before, positive now), it is
                        // deleted by Id, so no new entity remains without an integration record.
                        // Entities that already existed are left as written.
                        _Created = _Entidade.Id > 0;
                        if (_Novo & _Created)
                        {
                            _ListaEntidade.Delete(_Entidade.Id);
                        }
                        throw new Exception(string.Format("[{0}: RegistrarIntegracao] {1}", GetType().Name, e.Message));
                    }

                    DbConnection.CommitTransacao();
                }
                catch (Exception e)
                {
                    // The rollback covers only the statements run on DbConnection for this row.
                    DbConnection.RollbackTransacao();

                    QtdErros++;

                    // ENVIA_EMAIL is true only for the first error of the run. For example, three
                    // failing rows log three entries, but only the first is flagged for e-mail.
                    JobLog _Log = new JobLog
                    {
                        ID_JOB = _Parametros.IdJob
                      ,
                        TEXTO_LOG = "Erro: Não foi possível processar integração " + GetType().Name + ". Msg.Orig.: " + e.Message.ToString()
                      ,
                        TEMPO_DURACAO = "0"
                      ,
                        ID_PDA = ""
                      ,
                        TIPO = "E"
                      , ENVIA_EMAIL = (QtdErros <= 1)
                    };
                    _Log.Inserir();
                }
            }

            return Ret;
        }

        /// <summary>
        /// Imports each entity on one shared connection without a transaction. A failure is logged
        /// and the loop continues, and only the first error is flagged for e-mail.
        /// </summary>
        protected void Import()
        {
            int QtdErros = 0;
            using (Conexao cnn = new Conexao())
            {
                foreach (E _Entidade in _ListaEntidade)
                {
                    try
                    {
                        RegistrarImportacao(cnn, _Entidade);
                    }
                    catch (Exception e)
                    {
                        QtdErros++;
                        JobLog _Log = new JobLog
                        {
                            ID_JOB = _Parametros.IdJob
                          ,
                            TEXTO_LOG = "Erro: Não foi possível processar importação " + GetType().Name + ". Msg.Orig.: " + e.Message.ToString()
                          ,
                            TEMPO_DURACAO = "0"
                          ,
                            ID_PDA = ""
                          ,
                            TIPO = "E"
                          , ENVIA_EMAIL = (QtdErros <= 1)
                        };
                        _Log.Inserir();
                    }
                }
            }
        }

        /// <summary>
        /// Imports all entities in one transaction. The first failure rolls back every earlier
        /// registration, logs a single entry without setting ENVIA_EMAIL, and returns false instead
        /// of throwing.
        /// </summary>
        protected bool ImportTransacionado()
        {
            bool Ret = true;
            using (Conexao cnn = new Conexao())
            {
                try
                {
                    cnn.BeginTransacao();

                    foreach (E _Entidade in _ListaEntidade)
                    {
                        RegistrarImportacao(cnn, _Entidade);
                    }

                    cnn.CommitTransacao();
                    Ret = true;
                }
                catch (Exception e)
                {
                    Ret = false;
                    cnn.RollbackTransacao();

                    JobLog _Log = new JobLog
                    {
                        ID_JOB = _Parametros.IdJob
                      ,
                        TEXTO_LOG = "Erro: Não foi possível processar importação " + GetType().Name + ". Msg.Orig.: " + e.Message.ToString()
                      ,
                        TEMPO_DURACAO = "0"
                      ,
                        ID_PDA = ""
                      ,
                        TIPO = "E"
                    };
                    _Log.Inserir();
                }
            }
            return Ret;
        }

        /// <summary>
        /// Default write step; subclasses override it to change how an entity is sent.
        /// </summary>
        protected virtual void WriteEntidade(E Entidade)
        {
            Entidade.Write();
        }
    }
}
