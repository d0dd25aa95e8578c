/*
 * Writes one error record through the sp_Errores_Insert stored procedure, inside its own
 * transaction on a connection from DBHelper. The parameters are built, the command is run and
 * committed. On any failure the transaction is rolled back and the exception rethrown. Once the
 * command exists, the connection is closed in every case.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using SolvaLin.Global;

namespace SolvaLin.Exceptions.Datos
{
	public static class DError
	{
		#region Metodos Estaticos

		#region Insert CErro
		public static void Insert(int nivel, string nombreUsuario, DateTime fecha, string vista, string clase, string metodo, string mensaje, string stackTrace)
		{
			SqlCommand cmd = null;
			SqlTransaction transaction = null;
			try
			{
				cmd = new SqlCommand("sp_Errores_Insert", DBHelper.GetConnection());
				// BeginTransaction needs an open connection, so the connection from GetConnection
				// must already be open here.
				transaction = cmd.Connection.BeginTransaction();
				cmd.Transaction = transaction;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.Parameters.Add(DBHelper.CreateIntParameter("@Nivel", ParameterDirection.Input, false, nivel));
				cmd.Parameters.Add(DBHelper.CreateParameter("@NombreUsuario", SqlDbType.NVarChar, 50, ParameterDirection.Input, true, nombreUsuario));
				// The time is stored in UTC: a Local or Unspecified time is shifted, so 10:00 at
				// UTC-3 becomes 13:00.
				cmd.Parameters.Add(DBHelper.CreateDateTimeParameter("@Fecha", ParameterDirection.Input, false, fecha.ToUniversalTime()));
				cmd.Parameters.Add(DBHelper.CreateParameter("@Vista", SqlDbType.NVarChar, 250, ParameterDirection.Input, true, vista));
				// An empty or null class, method or stack trace is sent as DBNull; user, view and
				// message are passed as given.
				if (String.IsNullOrEmpty(clase))
					cmd.Parameters.Add(DBHelper.CreateParameter("@Clase", SqlDbType.NVarChar, 100, ParameterDirection.Input, true, DBNull.Value));
				else
					cmd.Parameters.Add(DBHelper.CreateParameter("@Clase", SqlDbType.NVarChar, 100, ParameterDirection.Input, true, clase));
				if (String.IsNullOrEmpty(metodo))
					cmd.Parameters.Add(DBHelper.CreateParameter("@Metodo", SqlDbType.NVarChar, 100, ParameterDirection.Input, true, DBNull.Value));
				else
					cmd.Parameters.Add(DBHelper.CreateParameter("@Metodo", SqlDbType.NVarChar, 100, ParameterDirection.Input, true, metodo));
				cmd.Parameters.Add(DBHelper.CreateTextParameter("@Mensaje", ParameterDirection.Input, true, mensaje));
				if (String.IsNullOrEmpty(stackTrace))
					cmd.Parameters.Add(DBHelper.CreateTextParameter("@StackTrace", ParameterDirection.Input, true, DBNull.Value));
				else
					cmd.Parameters.Add(DBHelper.CreateTextParameter("@StackTrace", ParameterDirection.Input, true, stackTrace));
				cmd.ExecuteNonQuery();
				transaction.Commit();
			}
			catch
			{
				if (transaction != null)
					transaction.Rollback();
				throw;
			}
			finally
			{
				// This runs only when the command was created; if GetConnection throws, nothing is
				// closed.
				if (cmd != null)
					cmd.Connection.Close();
			}
		}
		#endregion

		#endregion
	}
}
