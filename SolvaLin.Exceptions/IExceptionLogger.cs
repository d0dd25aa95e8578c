namespace SolvaLin.Exceptions
{
	/// <summary>
	/// La interfazIExceptionLogger defina un estandar para las clases que esten destinadas
	/// a loguear excepciones.
	/// </summary>
	public interface IExceptionLogger
	{
		/// <summary>
		/// Loguea la excepcion SolvaLinException, tomando información comun a sus clases hijas e imprime la fecha de la excepcion.
		/// </summary>
		/// <param name="ex">Excepcion SolvaLinException que contiene la información a loguear.</param>
		void loguear(SolvaLinException ex);
	}
}
