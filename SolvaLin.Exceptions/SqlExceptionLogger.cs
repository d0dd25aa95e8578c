/*
 * Logs a SolvaLinException by copying its fields into an EError and storing it through
 * LError.Insert. When the K_EXCEPTIONS_SEND_EMAILS setting is true and a recipient is configured,
 * it also builds a report mail with LMail and sends it on a new thread. All the mail settings come
 * from AppSettings. Every exception inside loguear is swallowed, so logging never throws back to
 * the caller.
 */
using SolvaLin.Exceptions.Entidades;
using SolvaLin.Exceptions.Logica;
using System;
using System.Text;
using SolvaLin.Global;
using System.Configuration;
using System.Threading;

namespace SolvaLin.Exceptions
{
	/// <summary>
	/// Logs a SolvaLinException by inserting a row through LError and then, if configuration asks
	/// for it, emailing a report on a separate thread.
	/// </summary>
	public class SqlExceptionLogger : IExceptionLogger
	{
		#region Constructors
		/// <summary>
		/// Clase que envia los errores a la base de datos.
		/// </summary>
		public SqlExceptionLogger()
		{
		}
		#endregion
		#region Save EError Code 

		#region LoggerConstants

		private const string EVENTLOG_ENTRY = "SolvaLin";
		private const string C_EXCEPTIONS_SEND_EMAILS = "K_EXCEPTIONS_SEND_EMAILS";
		private const string C_EXCEPTIONS_TO = "K_EXCEPTIONS_TO";
		private const string C_EXCEPTIONS_CC = "K_EXCEPTIONS_CC";
		private const string C_EXCEPTIONS_BCC = "K_EXCEPTIONS_BCC";
		private const string C_EXCEPTIONS_FROM = "K_EXCEPTIONS_FROM";
		private const string C_EXCEPTIONS_SYSTEM = "K_EXCEPTIONS_SYSTEM";
		private const string C_EXCEPTIONS_SMTP = "K_EXCEPTIONS_SMTP";
		private const string C_EXCEPTIONS_USERNAME = "K_EXCEPTIONS_USERNAME";
		private const string C_EXCEPTIONS_PASSWORD = "K_EXCEPTIONS_PASSWORD";

		#endregion

		public void loguear(SolvaLinException ex)
		{
			try
			{
				EError error = LError.CrearError();
				error.Nivel = ex.Level;
				error.NombreUsuario = ex.LoggedUser;
				error.Fecha = ex.ErrorDateTime;
				error.Vista = ex.FailurePage;
				error.VistaOrigen = ex.Referrer;
				// TargetSite is null for an exception that was never thrown, which leaves Clase
				// and Metodo unset.
				if (ex.TargetSite != null)
				{
					if (!String.IsNullOrEmpty(ex.TargetSite.DeclaringType.Name))
						error.Clase = ex.TargetSite.DeclaringType.Namespace + "." + ex.TargetSite.DeclaringType.Name;
					if (!String.IsNullOrEmpty(ex.TargetSite.Name))
						error.Metodo = ex.TargetSite.Name;
				}
				StringBuilder sb = new StringBuilder();
				if (ex.Message != null)
					sb.Append(ex.Message);
				if (ex.InnerException != null && ex.InnerException.Message != null)
					sb.Append(". " + ex.InnerException.Message);
				error.Mensaje = sb.ToString();
				if (!String.IsNullOrEmpty(ex.StackTrace))
					error.StackTrace = ex.StackTrace;
				// The row is written before any mail is built; if Insert throws, the catch below
				// ends the call and no mail is sent.
				LError.Insert(error);

				//Envio de email
				bool toEmail = ConvertHelper.Tobool(System.Configuration.ConfigurationManager.AppSettings[C_EXCEPTIONS_SEND_EMAILS]);
				if (toEmail)
				{
					string to = System.Configuration.ConfigurationManager.AppSettings[C_EXCEPTIONS_TO];
					// AppSettings returns null for a missing key, so without a recipient no mail
					// is built.
					if (!String.IsNullOrEmpty(to))
					{
						string cc = System.Configuration.ConfigurationManager.AppSettings[C_EXCEPTIONS_CC];
						string bcc = System.Configuration.ConfigurationManager.AppSettings[C_EXCEPTIONS_BCC];
						string from = System.Configuration.ConfigurationManager.AppSettings[C_EXCEPTIONS_FROM];
						string sistema = System.Configuration.ConfigurationManager.AppSettings[C_EXCEPTIONS_SYSTEM];
						string smtp = System.Configuration.ConfigurationManager.AppSettings[C_EXCEPTIONS_SMTP];
						string userName = System.Configuration.ConfigurationManager.AppSettings[C_EXCEPTIONS_USERNAME];
						string passWord = System.Configuration.ConfigurationManager.AppSettings[C_EXCEPTIONS_PASSWORD];
						EMail email = LMail.CrearMail(error, to, cc, bcc, from, sistema, smtp, userName, passWord);
						HiloParaMails hiloParaMail = new HiloParaMails(email);
						// A new thread is a foreground thread by default, so the process waits for
						// the send to finish, while loguear itself returns at once.
						Thread threadMail = new Thread(new ThreadStart(hiloParaMail.SendEmail));
						// Each logged exception with mail enabled starts one more thread.
						threadMail.Start();
					}
				}
			}
			catch
			{
			}
		}
		#endregion
	}
}
