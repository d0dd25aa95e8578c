using System;

namespace SolvaLin.Exceptions.Entidades
{
	/// <summary>
	/// Error a registrar en la base de datos y a enviar por mail.
	/// </summary>
	public class EError
	{
		#region Propiedades
		public ErrorLevel Nivel { get; set; }
		public string NombreUsuario { get; set; }
		public DateTime Fecha { get; set; }
		public string Vista { get; set; }
		public string VistaOrigen { get; set; }
		public string Clase { get; set; }
		public string Metodo { get; set; }
		public string Mensaje { get; set; }
		public string StackTrace { get; set; }
		#endregion
	}
}
