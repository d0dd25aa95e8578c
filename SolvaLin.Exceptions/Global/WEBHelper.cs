using System;
using System.Net;
using System.Net.Mail;

namespace SolvaLin.Global
{
	public static class WEBHelper
	{
		#region Metodos Estaticos
		/// <summary>
		/// Envia un mail por el servidor SMTP indicado; el puerto sale de la configuracion
		/// (system.net/mailSettings). Las direcciones se separan con comas.
		/// </summary>
		public static void SendEmail(string to, string cc, string bcc, string from, string subject, string body, string smtp, string userName, string passWord, bool isHtml)
		{
			using (MailMessage message = new MailMessage())
			{
				message.From = new MailAddress(from);
				message.To.Add(to);
				if (!String.IsNullOrEmpty(cc))
					message.CC.Add(cc);
				if (!String.IsNullOrEmpty(bcc))
					message.Bcc.Add(bcc);
				message.Subject = subject;
				message.Body = body;
				message.IsBodyHtml = isHtml;

				using (SmtpClient client = new SmtpClient())
				{
					client.Host = smtp;
					if (!String.IsNullOrEmpty(userName))
						client.Credentials = new NetworkCredential(userName, passWord);
					client.Send(message);
				}
			}
		}
		#endregion
	}
}
