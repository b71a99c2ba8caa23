using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using System.Reflection;

namespace CAD_MSSQL
{
	/// <summary>
	/// Wraps one SqlCommand bound to the connection, and to its transaction if present, of a
	/// Conexao. Parameters are added through the AddParametro overloads, and one of the Executa
	/// methods then runs it. Each Executa call first sets the timeout from conexaoGeral.xml next to
	/// the assembly, if that file exists.
	/// </summary>
	public class Comando
	{
		#region Propriedades

		private Conexao _Conexao;
		private SqlCommand _ComandoSQL;
		private SqlDataAdapter _Adaptador;
		private bool _FecharConexao;
		private int _TimeOut = 60;
		/// <summary>
		/// Indica o tempo de espera em segundos.
		/// </summary>
		public int TimeOut
		{
			get { return _TimeOut; }
			set { _TimeOut = value; }
		}

		#endregion

		/// <summary>
		/// Efetua a conexão com o banco de dados
		/// </summary>
		/// <param name="pConexao">Conexão com o banco de dados</param>
		/// <param name="pComandoSQL">SQL Que será efetuado.</param>		
		public Comando(Conexao pConexao, string pComandoSQL)
		{
			_FecharConexao = false;

			// With a null Conexao, no command is created, and every later call on this instance
			// fails with a NullReferenceException.
			if (pConexao != null)
			{
				_Conexao = pConexao;
				// A Conexao with no active connection is opened here, so the command is always
				// created on an open connection.
				if (_Conexao.ConexaoAtiva == null)
				{
					_Conexao.Conectar();
				}
				
				// The transaction is captured when the command is built. A transaction begun on
				// the Conexao later is not attached to this command.
				if (_Conexao.TransacaoAtiva == null)
				{
					#region SqlCommand
					_ComandoSQL = new SqlCommand(pComandoSQL, _Conexao.ConexaoAtiva);
					#endregion
				}
				else
				{				
					#region SqlCommand + Transaction
					_ComandoSQL = new SqlCommand(pComandoSQL, _Conexao.ConexaoAtiva, _Conexao.TransacaoAtiva);
					#endregion
				}
			}
		}

		#region ::. Adicionar Parâmetro .::

		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param> 
		/// <param name="pParamValue">Valor do parâmetro</param> 
		/// <param name="pParamSize">Tamanho do parâmetro</param> 
		/// <param name="pParamDirection">Direção do parâmetro (Entrada, Saída ou Retorno)</param> 
		/// <param name="pParamType">Tipo do parâmetro no banco de dados</param>
		public void AddParametro(string pParamName, object pParamValue, int pParamSize, ParameterDirection pParamDirection, DbType pParamType)
		{
			// The DbType is mapped to SqlDbType by _ConverterDataType. Any type not listed there
			// becomes Variant.
			_ComandoSQL.Parameters.Add(pParamName, _ConverterDataType(pParamType), pParamSize);
			// Parameters are looked up again by name. If the same name is added twice, the indexer
			// returns the first one, so the second value is never set.
			_ComandoSQL.Parameters[pParamName].Direction = pParamDirection;

			// Se o valor passado for null, gera exception de referencia nula, então converte para DBNull ;)
			if (pParamValue == null)
			{
				// Only a null reference becomes DBNull here. Blank strings and zero values are
				// sent as they are, unlike the typed overloads.
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				_ComandoSQL.Parameters[pParamName].Value = pParamValue;
			}		
		}

		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param>  
		/// <param name="pParamValue">Valor do parâmetro</param> 
		public void AddParametro(string pParamName, int pParamValue)
		{
			_ComandoSQL.Parameters.Add(pParamName, SqlDbType.Int);
			_ComandoSQL.Parameters[pParamName].Direction = ParameterDirection.Input;
			// Whatever CSB.Validar.IsEmpty treats as empty for an int is sent as SQL NULL rather
			// than as the number.
			if (CSB.Validar.IsEmpty(pParamValue))
			{
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				_ComandoSQL.Parameters[pParamName].Value = pParamValue;
			}
		}

		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param>  
		/// <param name="pParamValue">Valor do parâmetro</param> 
		/// <param name="pSempreNull">Indica se, caso seja vazio ou nulo, o parâmetro será inserido como null obrigatoriamente</param>
		public void AddParametro(string pParamName, int pParamValue, bool pSempreNull)
		{
			_ComandoSQL.Parameters.Add(pParamName, SqlDbType.Int);
			_ComandoSQL.Parameters[pParamName].Direction = ParameterDirection.Input;
			// Empty values become NULL only when pSempreNull is true. Otherwise the value is sent
			// unchanged.
			if (CSB.Validar.IsEmpty(pParamValue) && pSempreNull)
			{
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				_ComandoSQL.Parameters[pParamName].Value = pParamValue;
			}
		}

		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param>  
		/// <param name="pParamValue">Valor do parâmetro</param> 
		public void AddParametro(string pParamName, short pParamValue)
		{
			_ComandoSQL.Parameters.Add(pParamName, SqlDbType.SmallInt);
			_ComandoSQL.Parameters[pParamName].Direction = ParameterDirection.Input;
			if (CSB.Validar.IsEmpty(pParamValue))
			{
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				_ComandoSQL.Parameters[pParamName].Value = pParamValue;
			}
		}

		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param>  
		/// <param name="pParamValue">Valor do parâmetro</param> 
		/// <param name="pSempreNull">Indica se, caso seja vazio ou nulo, o parâmetro será inserido como null obrigatoriamente</param>
		public void AddParametro(string pParamName, short pParamValue, bool pSempreNull)
		{
			_ComandoSQL.Parameters.Add(pParamName, SqlDbType.SmallInt);
			_ComandoSQL.Parameters[pParamName].Direction = ParameterDirection.Input;
			if (CSB.Validar.IsEmpty(pParamValue) && pSempreNull)
			{
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				_ComandoSQL.Parameters[pParamName].Value = pParamValue;
			}
		}

		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param>  
		/// <param name="pParamValue">Valor do parâmetro</param> 
		public void AddParametro(string pParamName, long pParamValue)
		{
			_ComandoSQL.Parameters.Add(pParamName, SqlDbType.BigInt);
			_ComandoSQL.Parameters[pParamName].Direction = ParameterDirection.Input;
			if (CSB.Validar.IsEmpty(pParamValue))
			{
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				_ComandoSQL.Parameters[pParamName].Value = pParamValue;
			}
		}

		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param>  
		/// <param name="pParamValue">Valor do parâmetro</param> 
		public void AddParametro(string pParamName, byte pParamValue)
		{
			_ComandoSQL.Parameters.Add(pParamName, SqlDbType.TinyInt);
			_ComandoSQL.Parameters[pParamName].Direction = ParameterDirection.Input;
			// The byte is widened to short so it is checked by the short overload of IsEmpty.
			if (CSB.Validar.IsEmpty((short)pParamValue))
			{
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				_ComandoSQL.Parameters[pParamName].Value = pParamValue;
			}
		}		

		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param>  
		/// <param name="pParamValue">Valor do parâmetro</param> 
		public void AddParametro(string pParamName, decimal pParamValue)
		{
			_ComandoSQL.Parameters.Add(pParamName, SqlDbType.Decimal);
			_ComandoSQL.Parameters[pParamName].Direction = ParameterDirection.Input;
			if (CSB.Validar.IsEmpty(pParamValue))
			{
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				_ComandoSQL.Parameters[pParamName].Value = pParamValue;
			}
		}

		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param>  
		/// <param name="pParamValue">Valor do parâmetro</param> 
		/// <param name="pSempreNull">Indica se, caso seja vazio ou nulo, o parâmetro será inserido como null obrigatoriamente</param>
		public void AddParametro(string pParamName, decimal pParamValue, bool pSempreNull)
		{
			_ComandoSQL.Parameters.Add(pParamName, SqlDbType.Decimal);
			_ComandoSQL.Parameters[pParamName].Direction = ParameterDirection.Input;
			if (CSB.Validar.IsEmpty(pParamValue) && pSempreNull)
			{
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				_ComandoSQL.Parameters[pParamName].Value = pParamValue;
			}
		}

		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param>  
		/// <param name="pParamValue">Valor do parâmetro</param> 
		public void AddParametro(string pParamName, double pParamValue)
		{
			// A double maps to SQL float, which is an 8-byte floating-point type.
			_ComandoSQL.Parameters.Add(pParamName, SqlDbType.Float);
			_ComandoSQL.Parameters[pParamName].Direction = ParameterDirection.Input;
			if (CSB.Validar.IsEmpty(pParamValue))
			{
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				_ComandoSQL.Parameters[pParamName].Value = pParamValue;
			}
		}

		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param>  
		/// <param name="pParamValue">Valor do parâmetro</param> 
		public void AddParametro(string pParamName, DateTime pParamValue)
		{
			_ComandoSQL.Parameters.Add(pParamName, SqlDbType.DateTime);
			_ComandoSQL.Parameters[pParamName].Direction = ParameterDirection.Input;
			if (CSB.Validar.IsEmpty(pParamValue))
			{
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				_ComandoSQL.Parameters[pParamName].Value = pParamValue;
			}
		}
		
		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param>  
		/// <param name="pParamValue">Valor do parâmetro</param> 
		/// <param name="pParamSize">Tamanho do parâmetro</param>
		public void AddParametro(string pParamName, string pParamValue, int pParamSize)
		{
			_ComandoSQL.Parameters.Add(pParamName, SqlDbType.VarChar, pParamSize);
			_ComandoSQL.Parameters[pParamName].Direction = ParameterDirection.Input;
			if (CSB.Validar.IsEmpty(pParamValue))
			{
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				// Non-empty text is always upper-cased with the current culture's rules in this
				// overload.
				_ComandoSQL.Parameters[pParamName].Value = pParamValue.ToUpper();
			}
		}

		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param>  
		/// <param name="pParamValue">Valor do parâmetro</param> 
		/// <param name="pParamSize">Tamanho do parâmetro</param>
		/// <param name="pToUpper">Indica se o texto será maiúsculo ou não</param>
		public void AddParametro(string pParamName, string pParamValue, bool pToUpper, int pParamSize)
		{
			_ComandoSQL.Parameters.Add(pParamName, SqlDbType.VarChar, pParamSize);
			_ComandoSQL.Parameters[pParamName].Direction = ParameterDirection.Input;
			if (CSB.Validar.IsEmpty(pParamValue))
			{
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				if (pToUpper == true)
					_ComandoSQL.Parameters[pParamName].Value = pParamValue.ToUpper();
				else
					_ComandoSQL.Parameters[pParamName].Value = pParamValue;
			}
		}

		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param>  
		/// <param name="pParamValue">Valor do parâmetro</param> 
		/// <param name="pToUpper">Indica se o texto será maiúsculo ou não</param>
		/// <param name="pSQLText">Indica se o parâmetro será do tipo Text ou VarChar</param>
		public void AddParametro(string pParamName, string pParamValue, bool pToUpper, bool pSQLText)
		{
			// This overload sets no Direction, so the parameter keeps the default Input. It also
			// sets no size.
			if (pSQLText)
				_ComandoSQL.Parameters.Add(pParamName, SqlDbType.Text);
			else
				_ComandoSQL.Parameters.Add(pParamName, SqlDbType.VarChar);

			// The emptiness check comes after the parameter is added, so a blank value still
			// creates the parameter, with a NULL value.
			if (CSB.Validar.IsEmpty(pParamValue))
			{
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				if (pToUpper == true)
					_ComandoSQL.Parameters[pParamName].Value = pParamValue.ToUpper();
				else
					_ComandoSQL.Parameters[pParamName].Value = pParamValue;
			}
		}

		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param>  
		/// <param name="pParamValue">Valor do parâmetro</param> 
		/// <param name="pParamSize">Tamanho do parâmetro</param>
		/// <param name="pSempreNull">Indica se, caso seja vazio ou nulo, o parâmetro será inserido como null obrigatoriamente</param>
		public void AddParametro(string pParamName, string pParamValue, int pParamSize, bool pSempreNull)
		{
			_ComandoSQL.Parameters.Add(pParamName, SqlDbType.VarChar, pParamSize);
			_ComandoSQL.Parameters[pParamName].Direction = ParameterDirection.Input;
			// When pSempreNull is false, an empty value other than null skips the NULL branch and
			// is sent upper-cased instead.
			if ((CSB.Validar.IsEmpty(pParamValue) && pSempreNull) || pParamValue == null)
			{
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				_ComandoSQL.Parameters[pParamName].Value = pParamValue.ToUpper();
			}
		}

		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param>  
		/// <param name="pParamValue">Valor do parâmetro</param> 
		/// <param name="pParamSize">Tamanho do parâmetro</param>
		/// <param name="pTamanhoString">Tamanho string (FixLength, VarLength)</param>
		public void AddParametro(string pParamName, string pParamValue, int pParamSize, CSB.TamanhoString pTamanhoString)
		{
			// Only FixLength (char) and VarLength (varchar) add a parameter. Any other value adds
			// none, and the name lookup below then fails.
			switch (pTamanhoString)
			{
				case CSB.TamanhoString.FixLength:
					_ComandoSQL.Parameters.Add(pParamName, SqlDbType.Char, pParamSize);
					break;
				case CSB.TamanhoString.VarLength:
					_ComandoSQL.Parameters.Add(pParamName, SqlDbType.VarChar, pParamSize);
					break;
			}

			_ComandoSQL.Parameters[pParamName].Direction = ParameterDirection.Input;
			if (CSB.Validar.IsEmpty(pParamValue))
			{
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				// Upper-casing applies to both the fixed and the variable-length cases.
				_ComandoSQL.Parameters[pParamName].Value = pParamValue.ToUpper();
			}
		}

		/// <summary>
		/// Adiciona parâmetro varchar à query, com o tamanho do próprio valor
		/// </summary>
		public void AddParametro(string pParamName, string pParamValue)
		{
			AddParametro(pParamName, pParamValue, 0, false);
		}

		/// <summary>
		/// Adiciona parâmetro varchar à query, com o tamanho por extenso (TamanhoString.dez = 10)
		/// </summary>
		public void AddParametro(string pParamName, string pParamValue, CSB.TamanhoString pTamanho)
		{
			AddParametro(pParamName, pParamValue, (int)pTamanho, CSB.TamanhoString.VarLength);
		}

		/// <summary>
		/// Adiciona parâmetro à query, com o tamanho por extenso e o tipo (FixLength, VarLength)
		/// </summary>
		public void AddParametro(string pParamName, string pParamValue, CSB.TamanhoString pTamanho, CSB.TamanhoString pTamanhoString)
		{
			AddParametro(pParamName, pParamValue, (int)pTamanho, pTamanhoString);
		}

		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param>  
		/// <param name="pParamValue">Valor do parâmetro</param> 
		/// <param name="pParamSize">Tamanho do parâmetro</param>
		/// <param name="pTamanhoString">Tamanho string (FixLength, VarLength)</param>
		/// <param name="pFormatoString">Editar string (Normal, Maiúscula, Minúscula)</param>
		public void AddParametro(string pParamName, string pParamValue, int pParamSize, CSB.TamanhoString pTamanhoString, CSB.FormatoString pFormatoString)
		{
			switch (pTamanhoString)
			{
				case CSB.TamanhoString.FixLength:
					_ComandoSQL.Parameters.Add(pParamName, SqlDbType.Char, pParamSize);
					break;
				case CSB.TamanhoString.VarLength:
					_ComandoSQL.Parameters.Add(pParamName, SqlDbType.VarChar, pParamSize);
					break;
			}

			_ComandoSQL.Parameters[pParamName].Direction = ParameterDirection.Input;
			if (CSB.Validar.IsEmpty(pParamValue))
			{
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				// A FormatoString outside these three cases leaves Value unset on the parameter.
				switch (pFormatoString)
				{
					case CSB.FormatoString.Minuscula:
						_ComandoSQL.Parameters[pParamName].Value = pParamValue.ToLower();
						break;
					case CSB.FormatoString.Normal:
						_ComandoSQL.Parameters[pParamName].Value = pParamValue;
						break;
					case CSB.FormatoString.Maiuscula:
						_ComandoSQL.Parameters[pParamName].Value = pParamValue.ToUpper();
						break;
				}
			}
		}

		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param>  
		/// <param name="pParamValue">Valor do parâmetro</param> 
		/// <param name="pParamDirection">Direção do parâmetro (Entrada, Saída ou Retorno)</param>
		public void AddParametro(string pParamName, int pParamValue, ParameterDirection pParamDirection)
		{
			_ComandoSQL.Parameters.Add(pParamName, SqlDbType.Int);
			// With Output or ReturnValue directions, the value set below is only an initial value.
			// Read the result back with GetParametro after execution.
			_ComandoSQL.Parameters[pParamName].Direction = pParamDirection;
			if (CSB.Validar.IsEmpty(pParamValue))
			{
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				_ComandoSQL.Parameters[pParamName].Value = pParamValue;
			}
		}

		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param>  
		/// <param name="pParamValue">Valor do parâmetro</param> 
		/// <param name="pParamDirection">Direção do parâmetro (Entrada, Saída ou Retorno)</param>
		public void AddParametro(string pParamName, short pParamValue, ParameterDirection pParamDirection)
		{
			_ComandoSQL.Parameters.Add(pParamName, SqlDbType.SmallInt);
			_ComandoSQL.Parameters[pParamName].Direction = pParamDirection;
			if (CSB.Validar.IsEmpty(pParamValue))
			{
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				_ComandoSQL.Parameters[pParamName].Value = pParamValue;
			}
		}

		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param>  
		/// <param name="pParamValue">Valor do parâmetro</param> 
		/// <param name="pParamDirection">Direção do parâmetro (Entrada, Saída ou Retorno)</param>
		public void AddParametro(string pParamName, long pParamValue, ParameterDirection pParamDirection)
		{
			_ComandoSQL.Parameters.Add(pParamName, SqlDbType.BigInt);
			_ComandoSQL.Parameters[pParamName].Direction = pParamDirection;
			if (CSB.Validar.IsEmpty(pParamValue))
			{
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				_ComandoSQL.Parameters[pParamName].Value = pParamValue;
			}
		}

		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param>  
		/// <param name="pParamValue">Valor do parâmetro</param> 
		/// <param name="pParamDirection">Direção do parâmetro (Entrada, Saída ou Retorno)</param>
		public void AddParametro(string pParamName, byte pParamValue, ParameterDirection pParamDirection)
		{
			_ComandoSQL.Parameters.Add(pParamName, SqlDbType.TinyInt);
			_ComandoSQL.Parameters[pParamName].Direction = pParamDirection;
			if (CSB.Validar.IsEmpty((short)pParamValue))
			{
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				_ComandoSQL.Parameters[pParamName].Value = pParamValue;
			}
		}

		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param>  
		/// <param name="pParamValue">Valor do parâmetro</param> 
		/// <param name="pParamDirection">Direção do parâmetro (Entrada, Saída ou Retorno)</param>
		public void AddParametro(string pParamName, decimal pParamValue, ParameterDirection pParamDirection)
		{
			_ComandoSQL.Parameters.Add(pParamName, SqlDbType.Decimal);
			_ComandoSQL.Parameters[pParamName].Direction = pParamDirection;
			if (CSB.Validar.IsEmpty(pParamValue))
			{
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				_ComandoSQL.Parameters[pParamName].Value = pParamValue;
			}
		}

		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param>  
		/// <param name="pParamValue">Valor do parâmetro</param> 
		/// <param name="pParamDirection">Direção do parâmetro (Entrada, Saída ou Retorno)</param>
		public void AddParametro(string pParamName, double pParamValue, ParameterDirection pParamDirection)
		{
			_ComandoSQL.Parameters.Add(pParamName, SqlDbType.Float);
			_ComandoSQL.Parameters[pParamName].Direction = pParamDirection;
			if (CSB.Validar.IsEmpty(pParamValue))
			{
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				_ComandoSQL.Parameters[pParamName].Value = pParamValue;
			}
		}

		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param>  
		/// <param name="pParamValue">Valor do parâmetro</param> 
		/// <param name="pParamDirection">Direção do parâmetro (Entrada, Saída ou Retorno)</param>
		public void AddParametro(string pParamName, DateTime pParamValue, ParameterDirection pParamDirection)
		{
			_ComandoSQL.Parameters.Add(pParamName, SqlDbType.DateTime);
			_ComandoSQL.Parameters[pParamName].Direction = pParamDirection;
			if (CSB.Validar.IsEmpty(pParamValue))
			{
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				_ComandoSQL.Parameters[pParamName].Value = pParamValue;
			}
		}

		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param>  
		/// <param name="pParamValue">Valor do parâmetro</param> 
		/// <param name="pParamSize">Tamanho do parâmetro</param>
		/// <param name="pParamDirection">Direção do parâmetro (Entrada, Saída ou Retorno)</param>
		public void AddParametro(string pParamName, string pParamValue, int pParamSize, ParameterDirection pParamDirection)
		{
			_ComandoSQL.Parameters.Add(pParamName, SqlDbType.VarChar, pParamSize);
			// Text passed with an Output or InputOutput direction is still upper-cased before it
			// is sent.
			_ComandoSQL.Parameters[pParamName].Direction = pParamDirection;
			if (CSB.Validar.IsEmpty(pParamValue))
			{
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				_ComandoSQL.Parameters[pParamName].Value = pParamValue.ToUpper();
			}
		}

		/// <summary>
		/// Adiciona parâmetro à query
		/// </summary>
		/// <param name="pParamName">Nome do Parâmetro</param>  
		/// <param name="pParamValue">Valor do parâmetro</param> 
		/// <param name="pParamSize">Tamanho do parâmetro</param>
		/// <param name="pTamanhoString">Tamanho string (FixLength, VarLength)</param>
		/// <param name="pParamDirection">Direção do parâmetro (Entrada, Saída ou Retorno)</param>
		public void AddParametro(string pParamName, string pParamValue, int pParamSize, CSB.TamanhoString pTamanhoString, ParameterDirection pParamDirection)
		{
			switch (pTamanhoString)
			{
				case CSB.TamanhoString.FixLength:
					_ComandoSQL.Parameters.Add(pParamName, SqlDbType.Char, pParamSize);
					break;
				case CSB.TamanhoString.VarLength:
					_ComandoSQL.Parameters.Add(pParamName, SqlDbType.VarChar, pParamSize);
					break;
			}

			_ComandoSQL.Parameters[pParamName].Direction = pParamDirection;
			if (CSB.Validar.IsEmpty(pParamValue))
			{
				_ComandoSQL.Parameters[pParamName].Value = DBNull.Value;
			}
			else
			{
				_ComandoSQL.Parameters[pParamName].Value = pParamValue.ToUpper();
			}
		}

		#endregion

		/// <summary>
		/// Retorna o valor do parâmetro passado por parâmetro
		/// </summary>
		/// <param name="pParamName">Nome do parâmetro que se deseja o valor retornado</param>
		/// <returns>Objeto contenddo o valor retornado</returns>
		public object GetParametro(string pParamName)
		{
			object Retorno = null;

			// Values for Output and ReturnValue parameters are only meaningful after the command
			// has run. An unknown name makes the indexer throw.
			Retorno = _ComandoSQL.Parameters[pParamName].Value;

			return Retorno;
		}

		/// <summary>
		/// Retorna uma System.Data(tabela, registro) ou XmlDataDocument(XMLDocument)
		/// </summary>
		/// <param name="pRetorno">Define o tipo de query que será executado</param>
		/// <returns>Retorna um objeto(com o tipo especificado)</returns>		
		public object ExecutaQuery(CSB.ReturnType pRetorno)
		{

			object Retorno = null;
			try
			{
				#region ViaConfigGeralXML

				try
				{
					// CodeBase is a URI; its LocalPath gives the folder as a plain local path.
					string xmlExistenteConfigGeralExt = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetAssembly(this.GetType()).CodeBase).LocalPath).Replace("file:\\", "");
					xmlExistenteConfigGeralExt += "\\conexaoGeral.xml";
					XmlDocument xmlDocConfigGeralExt = new XmlDocument();
					if (System.IO.File.Exists(xmlExistenteConfigGeralExt))
					{
						xmlDocConfigGeralExt.Load(xmlExistenteConfigGeralExt);
						// Only a Conexao element with child nodes sets the timeout. If it is
						// empty, CommandTimeout keeps whatever the SqlCommand already had, and
						// _TimeOut is not applied either.
						if (xmlDocConfigGeralExt["Configuracao"]["Conexao"].ChildNodes.Count > 0)
						{
							// The value read from the file overwrites _TimeOut even when it is
							// below 60. Later reads of TimeOut return that raw value, not the
							// timeout actually used.
							this._TimeOut = int.Parse(xmlDocConfigGeralExt["Configuracao"]["Conexao"]["ConnectionTimeOut"].InnerText);
							// Timeouts from the file are floored at 60 seconds. For example, 30 in
							// the file gives 60, and 120 gives 120.
							if (this._TimeOut > 60)
								this._ComandoSQL.CommandTimeout = this._TimeOut;
							else
								this._ComandoSQL.CommandTimeout = 60;
						}
					}
					else
						this._ComandoSQL.CommandTimeout = _TimeOut;
				}
				catch
				{
					// A malformed file, a missing Configuracao/Conexao/ConnectionTimeOut node or
					// non-numeric text all fall back to 60 seconds instead of failing the query.
					this._ComandoSQL.CommandTimeout = 60;
				}

				#endregion

				// DataReader runs straight on the command, so the adapter is only built for the
				// DataSet and Xml results.
				if (pRetorno != CSB.ReturnType.DataReader)
				{
					#region SqlDataAdapter

					// The adapter reuses _ComandoSQL, so the command's type, timeout and
					// parameters all apply to Fill.
					_Adaptador = new SqlDataAdapter(_ComandoSQL);

					#endregion
				}

				// A ReturnType other than these three returns null without running the command.
				switch (pRetorno)
				{
					case CSB.ReturnType.DataSet:
						#region DataSet
						DataSet objDataSet = new DataSet();
						_Adaptador.Fill(objDataSet);
						Retorno = objDataSet;
						break;
						#endregion
					case CSB.ReturnType.DataReader:
						#region DataReader
						// The reader is returned still open and keeps the connection busy until
						// the caller closes it. Output parameters read through GetParametro are
						// only filled in after that.
						Retorno = _ComandoSQL.ExecuteReader();
						break;
						#endregion
					case CSB.ReturnType.Xml:
						#region Xml
						DataSet objXML = new DataSet();
						_Adaptador.Fill(objXML);
						// Constraints are switched off after Fill and before the DataSet is
						// wrapped, so the XML view is built without constraint checks on the
						// filled tables.
						objXML.EnforceConstraints = false;
						XmlDataDocument objRetorno = new XmlDataDocument(objXML);
						Retorno = objRetorno;
						break;
						#endregion
				}

				// Closing the connection is driven by _FecharConexao, which the constructor sets
				// to false.
				if (_FecharConexao)
				{
					_Conexao.Desconectar();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return Retorno;
		}

		/// <summary>
		/// Retorna o número de linhas afetadas pelo INSERT/UPDATE/DELETE
		/// </summary>
		/// <returns>Retorna o número de linhas afetadas pelo INSERT/UPDATE/DELETE</returns>
		public int ExecutaNonQuery()
		{
			int Retorno = 0;
			try
			{
				#region ViaConfigGeralXML

				try
				{
					string xmlExistenteConfigGeralExt = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetAssembly(this.GetType()).CodeBase).LocalPath).Replace("file:\\", "");
					xmlExistenteConfigGeralExt += "\\conexaoGeral.xml";
					XmlDocument xmlDocConfigGeralExt = new XmlDocument();
					if (System.IO.File.Exists(xmlExistenteConfigGeralExt))
					{
						xmlDocConfigGeralExt.Load(xmlExistenteConfigGeralExt);
						if (xmlDocConfigGeralExt["Configuracao"]["Conexao"].ChildNodes.Count > 0)
						{
							this._TimeOut = int.Parse(xmlDocConfigGeralExt["Configuracao"]["Conexao"]["ConnectionTimeOut"].InnerText);
							if (this._TimeOut > 60)
								this._ComandoSQL.CommandTimeout = this._TimeOut;
							else
								this._ComandoSQL.CommandTimeout = 60;
						}
					}
					else
						this._ComandoSQL.CommandTimeout = _TimeOut;
				}
				catch
				{
					this._ComandoSQL.CommandTimeout = 60;
				}

				#endregion

				Retorno = _ComandoSQL.ExecuteNonQuery();

				if (_FecharConexao)
				{
					_Conexao.Desconectar();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return Retorno;
		}

		/// <summary>
		/// Executa o comando com o CommandType definido para StoredProcedure
		/// </summary>
		/// <param name="pRetorno">Define o tipo de query que será executado</param>
		/// <returns>Retorna conforme ExecutaQuery()</returns>
		public object ExecutaStoredProc(CSB.ReturnType pRetorno)
		{
			try
			{
				// CommandType is set before delegating, so the command text is taken as a
				// procedure name. The setting stays on the command for later calls.
				_ComandoSQL.CommandType = System.Data.CommandType.StoredProcedure;
				return ExecutaQuery(pRetorno);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Executa o comando com o CommandType definido para StoredProcedure 
		/// </summary>
		/// <returns>Retorna conforme ExecutaNonQuery</returns>
		public object ExecutaStoredProc()
		{
			try
			{
				// Runs the procedure through ExecutaNonQuery and returns its affected-row count
				// boxed as object.
				_ComandoSQL.CommandType = System.Data.CommandType.StoredProcedure;
				return ExecutaNonQuery();
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Retorna o primeiro valor da primeira coluna e primeira linha
		/// </summary>
		/// <returns>Retorna o primeiro valor da primeira coluna e primeira linha</returns>
		public object ExecutaExecuteScalar()
		{
			object Retorno = null;
			try
			{
				#region ViaConfigGeralXML

				try
				{

					string xmlExistenteConfigGeralExt = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetAssembly(this.GetType()).CodeBase).LocalPath).Replace("file:\\", "");
					xmlExistenteConfigGeralExt += "\\conexaoGeral.xml";
					XmlDocument xmlDocConfigGeralExt = new XmlDocument();
					if (System.IO.File.Exists(xmlExistenteConfigGeralExt))
					{

						xmlDocConfigGeralExt.Load(xmlExistenteConfigGeralExt);
						if (xmlDocConfigGeralExt["Configuracao"]["Conexao"].ChildNodes.Count > 0)
						{
							this._TimeOut = int.Parse(xmlDocConfigGeralExt["Configuracao"]["Conexao"]["ConnectionTimeOut"].InnerText);
							if (this._TimeOut > 60)
								this._ComandoSQL.CommandTimeout = this._TimeOut;
							else
								this._ComandoSQL.CommandTimeout = 60;
						}
					}
					else
						this._ComandoSQL.CommandTimeout = _TimeOut;
				}
				catch
				{
					this._ComandoSQL.CommandTimeout = 60;
				}

				#endregion

				// ExecuteScalar returns the first column of the first row, or null when there are
				// no rows.
				Retorno = _ComandoSQL.ExecuteScalar();

				if (_FecharConexao)
				{
					_Conexao.Desconectar();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return Retorno;
		}

		/// <summary>
		/// Retorna o primeiro valor da primeira coluna e primeira linha, utilizando o CommandType passado como parâmetro
		/// </summary>
		/// <returns>Retorna o primeiro valor da primeira coluna e primeira linha</returns>
		public object ExecutaExecuteScalar(CommandType pCommandType)
		{
			object Retorno = null;
			try
			{
				#region ViaConfigGeralXML

				try
				{

					string xmlExistenteConfigGeralExt = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetAssembly(this.GetType()).CodeBase).LocalPath).Replace("file:\\", "");
					xmlExistenteConfigGeralExt += "\\conexaoGeral.xml";
					XmlDocument xmlDocConfigGeralExt = new XmlDocument();
					if (System.IO.File.Exists(xmlExistenteConfigGeralExt))
					{

						xmlDocConfigGeralExt.Load(xmlExistenteConfigGeralExt);
						if (xmlDocConfigGeralExt["Configuracao"]["Conexao"].ChildNodes.Count > 0)
						{
							this._TimeOut = int.Parse(xmlDocConfigGeralExt["Configuracao"]["Conexao"]["ConnectionTimeOut"].InnerText);
							if (this._TimeOut > 60)
								this._ComandoSQL.CommandTimeout = this._TimeOut;
							else
								this._ComandoSQL.CommandTimeout = 60;
						}
					}
					else
						this._ComandoSQL.CommandTimeout = _TimeOut;
				}
				catch
				{
					this._ComandoSQL.CommandTimeout = 60;
				}

				#endregion

				// The CommandType is set after the timeout block and stays on the command for any
				// later Executa call.
				_ComandoSQL.CommandType = pCommandType;
				Retorno = _ComandoSQL.ExecuteScalar();

				if (_FecharConexao)
				{
					_Conexao.Desconectar();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return Retorno;
		}

		/// <summary>
		/// Executa o SQL com o CommandType definido para Text
		/// </summary>
		/// <returns>Retorna o número de linhas afetadas pela execução</returns>
		public int ExecuteSqlText()
		{
			int Retorno = 0;
			try
			{
				#region ViaConfigGeralXML

				try
				{
					string xmlExistenteConfigGeralExt = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetAssembly(this.GetType()).CodeBase).LocalPath).Replace("file:\\", "");
					xmlExistenteConfigGeralExt += "\\conexaoGeral.xml";
					XmlDocument xmlDocConfigGeralExt = new XmlDocument();
					if (System.IO.File.Exists(xmlExistenteConfigGeralExt))
					{
						xmlDocConfigGeralExt.Load(xmlExistenteConfigGeralExt);
						if (xmlDocConfigGeralExt["Configuracao"]["Conexao"].ChildNodes.Count > 0)
						{
							this._TimeOut = int.Parse(xmlDocConfigGeralExt["Configuracao"]["Conexao"]["ConnectionTimeOut"].InnerText);
							if (this._TimeOut > 60)
								this._ComandoSQL.CommandTimeout = this._TimeOut;
							else
								this._ComandoSQL.CommandTimeout = 60;
						}
					}
					else
						this._ComandoSQL.CommandTimeout = _TimeOut;
				}
				catch
				{
					this._ComandoSQL.CommandTimeout = 60;
				}

				#endregion

				// ExecutaNonQuery repeats the settings-file read, so the timeout is resolved twice
				// for this call.
				_ComandoSQL.CommandType = System.Data.CommandType.Text;
				Retorno = ExecutaNonQuery();

				if (_FecharConexao)
				{
					_Conexao.Desconectar();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return Retorno;
		}

		#region Converter Tipo de Dados

		/// <summary>
		/// Maps a DbType to the SqlDbType used by the generic AddParametro. String maps to VarChar,
		/// AnsiString to Text, Date to SmallDateTime and VarNumeric to VarBinary. Any other DbType
		/// falls back to Variant.
		/// </summary>
		private SqlDbType _ConverterDataType(System.Data.DbType pDataType)
		{
			// Variant is the default for any DbType not matched in the switch.
			SqlDbType Retorno = SqlDbType.Variant;

			switch (pDataType)
			{
				case System.Data.DbType.Int64:
					Retorno = System.Data.SqlDbType.BigInt;
					break;
				case System.Data.DbType.Int32:
					Retorno = System.Data.SqlDbType.Int;
					break;
				case System.Data.DbType.Int16:
					Retorno = System.Data.SqlDbType.SmallInt;
					break;
				case System.Data.DbType.Byte:
					Retorno = SqlDbType.TinyInt;
					break;
				case System.Data.DbType.Decimal:
					Retorno = System.Data.SqlDbType.Decimal;
					break;
				case System.Data.DbType.Currency:
					Retorno = System.Data.SqlDbType.Money;
					break;
				case System.Data.DbType.Double:
					Retorno = System.Data.SqlDbType.Float;
					break;
				case System.Data.DbType.Single:
					Retorno = System.Data.SqlDbType.Real;
					break;
				case System.Data.DbType.Date:
					Retorno = System.Data.SqlDbType.SmallDateTime;
					break;
				case System.Data.DbType.DateTime:
					Retorno = System.Data.SqlDbType.DateTime;
					break;
				case System.Data.DbType.StringFixedLength:
					Retorno = System.Data.SqlDbType.Char;
					break;
				case System.Data.DbType.String:
					Retorno = System.Data.SqlDbType.VarChar;
					break;
				case System.Data.DbType.AnsiString:
					Retorno = System.Data.SqlDbType.Text;
					break;
				case System.Data.DbType.Object:
					Retorno = System.Data.SqlDbType.Variant;
					break;
				case System.Data.DbType.VarNumeric:
					Retorno = System.Data.SqlDbType.VarBinary;
					break;

			}

			return Retorno;

		}
		#endregion

	}

}
