/*
 * Looks up a code in an empty dictionary so that the KeyNotFoundException comes back wrapped in a
 * SolvaLinException. It then logs that one exception twice, changing its logger and level in
 * between.
 */
using System;
using System.Collections.Generic;
using SolvaLin.Exceptions;

namespace SolvaLinExample
{
	public static class Program
	{
		public static void Main()
		{
			try
			{
				BuscarCliente(new Dictionary<string, string>(), "C-042");
			}
			catch (SolvaLinException ex)
			{
				ex.FailurePage = "/clientes.aspx";
				ex.Referrer = "/inicio.aspx";
				// SqlExceptionLogger: a row through sp_Errores_Insert, then a mail.
				ex.Log();
				Console.WriteLine("Logged to the database: {0}", ex.Message);

				// EventLogExceptionLogger: an entry of source SolvaLin in the Application log.
				ex.Logger = new EventLogExceptionLogger();
				ex.Level = ErrorLevel.Warning;
				ex.Log();
				Console.WriteLine("Logged to the event log: {0}", ex.Message);
			}
		}

		private static string BuscarCliente(Dictionary<string, string> clientes, string codigo)
		{
			try
			{
				return clientes[codigo];
			}
			catch (KeyNotFoundException ex)
			{
				// Keeps the KeyNotFoundException as the inner exception; the message names the
				// code, e.g. "Cliente C-042 no encontrado".
				throw new SolvaLinException("Cliente " + codigo + " no encontrado", ex, ErrorLevel.Error, "operador");
			}
		}
	}
}
