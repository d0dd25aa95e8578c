/*
 * Passes errors from the entity to the data layer: CrearError returns a new EError, and Insert
 * casts Nivel to int and forwards each field to DError.Insert.
 */
namespace SolvaLin.Exceptions.Logica
{
	public static class LError
	{
		#region Metodos Estaticos

		public static SolvaLin.Exceptions.Entidades.EError CrearError()
		{
			return new SolvaLin.Exceptions.Entidades.EError();
		}
		public static void Insert(SolvaLin.Exceptions.Entidades.EError error)
		{
			SolvaLin.Exceptions.Datos.DError.Insert(
				(int)error.Nivel,
				error.NombreUsuario,
				error.Fecha,
				error.Vista,
				error.Clase,
				error.Metodo,
				error.Mensaje,
				error.StackTrace);
		}
		#endregion
	}
}
