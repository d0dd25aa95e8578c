/*
 * Holds one EMail so that LMail.Send can run as a thread's parameterless start method.
 */
using SolvaLin.Exceptions.Entidades;

namespace SolvaLin.Exceptions.Logica
{
	public class HiloParaMails
	{
		#region Miembros
		protected EMail _mail;
		#endregion
		#region CTORS
		public HiloParaMails(EMail mail)
		{
			_mail = mail;
		}
		#endregion
		#region Metodos
		public void SendEmail()
		{
			LMail.Send(_mail);
		}
		#endregion

	}
}
