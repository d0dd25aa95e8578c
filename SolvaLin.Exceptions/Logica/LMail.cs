/*
 * Builds and sends error-report emails. CrearMail turns an EError plus mail settings into an EMail
 * with an HTML body, and Send hands it to WEBHelper.SendEmail, dropping any failure.
 */
using System;
using System.Net;
using SolvaLin.Exceptions.Entidades;
using System.Text;
using SolvaLin.Global;

namespace SolvaLin.Exceptions.Logica
{
	public static class LMail
	{
		#region Metodos Estaticos

		/// <summary>
		/// Builds an HTML mail with the error details; the values are HTML encoded.
		/// </summary>
		public static EMail CrearMail(EError error, string to, string cc, string bcc, string from, string sistema, string smtp, string userName, string passWord)
		{
			EMail mail = new EMail();
			mail.TO = to;
			mail.CC = cc;
			mail.BCC = bcc;
			mail.From = from;
			// The subject joins the system name and the user, e.g. system S and user U give
			// "Error: S | U".
			mail.Subject = "Error: " + sistema + " | " + error.NombreUsuario;
			StringBuilder sb = new StringBuilder();
			sb.Append("<font face=\"Tahoma\" size=\"2\">");
			sb.Append("An unexpected error has ocurred in the system " + WebUtility.HtmlEncode(sistema) + ".");
			sb.Append("<br />");
			sb.Append("Date: " + error.Fecha.ToString());
			sb.Append("<br />");
			sb.Append("User: " + WebUtility.HtmlEncode(error.NombreUsuario));
			sb.Append("<br />");
			// The referrer line is added only when VistaOrigen is non-empty; every other line is
			// always present.
			if (!String.IsNullOrEmpty(error.VistaOrigen))
			{
				sb.Append("Referrer: " + WebUtility.HtmlEncode(error.VistaOrigen));
				sb.Append("<br />");
			}
			sb.Append("View: " + WebUtility.HtmlEncode(error.Vista));
			sb.Append("<br />");
			sb.Append("Class: " + WebUtility.HtmlEncode(error.Clase));
			sb.Append("<br />");
			sb.Append("Method: " + WebUtility.HtmlEncode(error.Metodo));
			sb.Append("<br />");
			// The level prints as the enum name, such as Warning, not as its number.
			sb.Append("Level: " + error.Nivel.ToString());
			sb.Append("<br />");
			sb.Append("Message: " + WebUtility.HtmlEncode(error.Mensaje));
			sb.Append("<br />");
			sb.Append("Stacktrace: " + WebUtility.HtmlEncode(error.StackTrace));
			sb.Append("</font>");
			mail.Body = sb.ToString();
			mail.SMTP = smtp;
			mail.UserName = userName;
			mail.PassWord = passWord;
			return mail;
		}
		public static void Send(EMail mail)
		{
			try
			{
				// Failures are swallowed because this runs on its own thread, where an unhandled
				// exception would end the process.
				WEBHelper.SendEmail(mail.TO, mail.CC, mail.BCC, mail.From, mail.Subject, mail.Body, mail.SMTP, mail.UserName, mail.PassWord, true);
			}
			catch
			{
			}
		}
		#endregion
	}
}
