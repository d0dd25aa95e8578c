namespace SolvaLin.Exceptions.Entidades
{
	/// <summary>
	/// Mail con el reporte de un error y el servidor SMTP que lo envia.
	/// </summary>
	public class EMail
	{
		#region Propiedades
		public string TO { get; set; }
		public string CC { get; set; }
		public string BCC { get; set; }
		public string From { get; set; }
		public string Subject { get; set; }
		public string Body { get; set; }
		public string SMTP { get; set; }
		public string UserName { get; set; }
		public string PassWord { get; set; }
		#endregion
	}
}
