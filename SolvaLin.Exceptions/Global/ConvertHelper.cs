namespace SolvaLin.Global
{
	public static class ConvertHelper
	{
		#region Metodos Estaticos
		/// <summary>
		/// True solo para un valor que se lee como true; un valor nulo o invalido es false.
		/// </summary>
		public static bool Tobool(string value)
		{
			bool result;
			return bool.TryParse(value, out result) && result;
		}
		#endregion
	}
}
