using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace SolvaLin.Global
{
	public static class DBHelper
	{
		#region Constantes
		/// <summary>
		/// Nombre de la cadena de conexion en la configuracion de la aplicacion.
		/// </summary>
		private const string C_CONNECTION_STRING = "SolvaLin";
		#endregion

		#region Metodos Estaticos
		/// <summary>
		/// Devuelve una conexion abierta; quien la pide la cierra.
		/// </summary>
		public static SqlConnection GetConnection()
		{
			SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings[C_CONNECTION_STRING].ConnectionString);
			connection.Open();
			return connection;
		}

		/// <summary>
		/// Un tamaño 0 lo toma del valor. Un valor null en un parametro que acepta nulos se envia
		/// como DBNull.
		/// </summary>
		public static SqlParameter CreateParameter(string name, SqlDbType type, int size, ParameterDirection direction, bool isNullable, object value)
		{
			SqlParameter parameter = new SqlParameter(name, type, size);
			parameter.Direction = direction;
			parameter.IsNullable = isNullable;
			parameter.Value = (isNullable && value == null) ? DBNull.Value : value;
			return parameter;
		}

		public static SqlParameter CreateIntParameter(string name, ParameterDirection direction, bool isNullable, object value)
		{
			return CreateParameter(name, SqlDbType.Int, 0, direction, isNullable, value);
		}

		public static SqlParameter CreateDateTimeParameter(string name, ParameterDirection direction, bool isNullable, object value)
		{
			return CreateParameter(name, SqlDbType.DateTime, 0, direction, isNullable, value);
		}

		public static SqlParameter CreateTextParameter(string name, ParameterDirection direction, bool isNullable, object value)
		{
			return CreateParameter(name, SqlDbType.NText, 0, direction, isNullable, value);
		}
		#endregion
	}
}
