using System;

namespace SolvaLin.Exceptions
{
	/// <summary>
	/// Nivel de criticidad del error.
	/// </summary>
	public enum ErrorLevel
	{
		/// <summary>
		/// Nivel de Advertencia, que no causa mayores complicaciones al resto del sistema.
		/// </summary>
		Warning = 2,
		/// <summary>
		/// Error.
		/// </summary>
		Error = 1,
		/// <summary>
		/// Esto no es un error. Se puede registrar un suceso.
		/// </summary>
		Success = 8,
		/// <summary>
		///	Esto no es un error. Se puede registrar un suceso.
		/// </summary>
		Failure = 16,
		/// <summary>
		/// Esto no es un error. Se puede registrar un suceso.
		/// </summary>
		Information = 4,
	}
	/// <summary>
	/// Excepcion base del sistema, de ésta derivan sus hijas.
	/// </summary>
	public class SolvaLinException : Exception
	{
		#region Consts

		/// <summary>
		/// Defaults used when no user or page is passed to the constructor.
		/// </summary>
		private const string USUARIO_LOGUEADO = "DESCONOCIDO";
		private const string PAGINA_FALLA = "DESCONOCIDA";

		#endregion

		#region Members

		private string _usuarioLogueado;
		private DateTime _horaFechaError;
		private string _paginaFalla;
		private string _referrer;
		private IExceptionLogger _logger;
		private bool _isUserFriendly;
		/// <summary>
		/// Error is the default level; every constructor also assigns it explicitly.
		/// </summary>
		private ErrorLevel _nivel = ErrorLevel.Error;

		#endregion

		#region Constructors

		/// <summary>
		/// Construye una nueva SolvaLinException, para usar en aquellos casos en que la excepción no proviene de otra excepción.
		/// </summary>
		public SolvaLinException()
		{
			_nivel = ErrorLevel.Error;
			_usuarioLogueado = USUARIO_LOGUEADO;
			_paginaFalla = PAGINA_FALLA;
			// The time is taken when the exception is constructed, not when it is thrown or
			// logged, and it is local time.
			_horaFechaError = DateTime.Now;
			// Every instance starts with the database logger; set Logger to use another
			// implementation.
			_logger = new SqlExceptionLogger();
			_isUserFriendly = false;
		}
		/// <summary>
		/// Construye una nueva SolvaLinException con un mensaje específico.
		/// </summary>
		/// <param name="message"></param>
		public SolvaLinException(string message) : base(message)
		{
			_nivel = ErrorLevel.Error;
			_usuarioLogueado = USUARIO_LOGUEADO;
			_paginaFalla = PAGINA_FALLA;
			_horaFechaError = DateTime.Now;
			_logger = new SqlExceptionLogger();
			_isUserFriendly = false;
		}
		/// <summary>
		/// Construye una nueva SolvaLinException con un mensaje específico y su nivel.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="level"></param>
		/// <param name="isUserFriendly"></param>
		public SolvaLinException(string message, ErrorLevel level, bool isUserFriendly): base(message)
		{
			_nivel = level;
			_usuarioLogueado = USUARIO_LOGUEADO;
			_paginaFalla = PAGINA_FALLA;
			_horaFechaError = DateTime.Now;
			_logger = new SqlExceptionLogger();
			_isUserFriendly = isUserFriendly;
		}

		/// <summary>
		/// Construye una nueva SolvaLinException con un mensaje específico y la excepción que la generó.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="InnerEx"></param>
		public SolvaLinException(string message,Exception InnerEx): base(message,InnerEx)
		{
			_nivel = ErrorLevel.Error;
			_usuarioLogueado = USUARIO_LOGUEADO;
			_paginaFalla = PAGINA_FALLA;
			_horaFechaError = DateTime.Now;
			_logger = new SqlExceptionLogger();
			_isUserFriendly = false;
		}
		/// <summary>
		/// Construye una nueva SolvaLinException con un mensaje específico y la excepción que la generó.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="innerEx"></param>
		/// <param name="level"></param>
		public SolvaLinException(string message, Exception innerEx, ErrorLevel level) : base(message, innerEx)
		{
			_nivel = level;
			_usuarioLogueado = USUARIO_LOGUEADO;
			_paginaFalla = PAGINA_FALLA;
			_horaFechaError = DateTime.Now;
			_logger = new SqlExceptionLogger();
			_isUserFriendly = false;
		}
		/// <summary>
		/// Construye una nueva SolvaLinException con un mensaje específico, la excepción que la generó y su nivel.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="innerEx"></param>
		/// <param name="level"></param>
		/// <param name="isUserFriendly">Si la excepción es lo suficientemente amigable para mostrarse al usuario en él Message Box.</param>
		public SolvaLinException(string message, Exception innerEx, ErrorLevel level, bool isUserFriendly) : base(message, innerEx)
		{
			_nivel = level;
			_usuarioLogueado = USUARIO_LOGUEADO;
			_paginaFalla = PAGINA_FALLA;
			_horaFechaError = DateTime.Now;
			_logger = new SqlExceptionLogger();
			_isUserFriendly = isUserFriendly;
		}
		/// <summary>
		/// Construye una nueva SolvaLinException con un mensaje específico y la excepción que la generó.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="level"></param>
		/// <param name="loggedUser"></param>
		public SolvaLinException(string message, Exception innerEx, ErrorLevel level,string loggedUser) : base(message, innerEx)
		{
			// Constructors that take loggedUser store it as given, so a null replaces the default
			// and reaches the logger as null.
			_nivel = level;
			_usuarioLogueado = loggedUser;
			_paginaFalla = PAGINA_FALLA;
			_horaFechaError = DateTime.Now;
			_logger = new SqlExceptionLogger();
			_isUserFriendly = false;
		}
		/// <summary>
		/// Construye una nueva SolvaLinException con un mensaje específico y la excepción que la generó.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="level"></param>
		/// <param name="loggedUser"></param>
		/// <param name="isUserFriendly"></param>
		public SolvaLinException(string message, Exception innerEx, ErrorLevel level, string loggedUser, bool isUserFriendly) : base(message, innerEx)
		{
			_nivel = level;
			_usuarioLogueado = loggedUser;
			_paginaFalla = PAGINA_FALLA;
			_horaFechaError = DateTime.Now;
			_logger = new SqlExceptionLogger();
			_isUserFriendly = isUserFriendly;
		}

		/// <summary>
		/// Constructor de la clase.
		/// </summary>
		/// <param name="message">Mensaje del error.</param>
		/// <param name="innerEx">Excepcion interna.</param>
		/// <param name="level">Nivel de error<see cref="SolvaLin.Exceptions.ErrorLevel"/>.</param>
		/// <param name="loggedUser">Logged user.</param>
		/// <param name="failurePage">Failure page.</param>
		public SolvaLinException(string message, Exception innerEx, ErrorLevel level, string loggedUser, string failurePage) : base(message, innerEx)
		{
			_nivel = level;
			_usuarioLogueado = loggedUser;
			_paginaFalla = failurePage;
			_horaFechaError = DateTime.Now;
			_logger = new SqlExceptionLogger();
			_isUserFriendly = false;
		}
		/// <summary>
		/// Construye una nueva SolvaLinException con un mensaje específico y la excepción que la generó.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="level"></param>
		/// <param name="loggedUser"></param>
		/// <param name="failurePage"></param>
		/// <param name="isUserFriendly"></param>
		public SolvaLinException(string message, Exception innerEx, ErrorLevel level, string loggedUser, string failurePage, bool isUserFriendly) : base(message, innerEx)
		{
			_nivel = level;
			_usuarioLogueado = loggedUser;
			_paginaFalla = failurePage;
			_horaFechaError = DateTime.Now;
			_logger = new SqlExceptionLogger();
			_isUserFriendly = isUserFriendly;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Nivel de criticidad del fallo: Advertencia o Error <see cref="ErrorLevel"/>
		/// </summary>
		public ErrorLevel Level
		{
			get { return _nivel; }
			set { _nivel = value; }
		}
		/// <summary>
		/// Nombre de usuario usado en la aplicación web.
		/// </summary>
		public string LoggedUser
		{
			get { return _usuarioLogueado; }
			set { _usuarioLogueado = value; }
		}
		/// <summary>
		/// Hora y fecha en que sucedió el error.
		/// </summary>
		public DateTime ErrorDateTime
		{
			// Read-only, fixed at construction.
			get { return _horaFechaError; }
		}
		/// <summary>
		/// Pagina en donde se produce el error.
		/// </summary>
		public string FailurePage
		{
			get { return _paginaFalla; }
			set { _paginaFalla = value; }
		}
		/// <summary>
		/// Pagina de origen donde se hizo sumit al server.
		/// </summary>
		public string Referrer
		{
			get { return _referrer; }
			set { _referrer = value; }
		}
		/// <summary>
		/// Contiene la implementación de la interfaz IExceptionLogger que logueara la excepción SolvaLinException.
		/// <see cref="IExceptionLogger"/>
		/// </summary>
		public IExceptionLogger Logger
		{
			get { return _logger; }
			// Assigning null restores a new SqlExceptionLogger, so _logger is never null and Log
			// can always call it.
			set
			{
				if (value != null)
				{
					_logger = value;
				}
				else
				{
					_logger = new SqlExceptionLogger();
				}
			}
		}
		/// <summary>
		/// Si la excepción es lo suficientemente amigable para mostrarse al usuario en él Message Box.
		/// </summary>
		public bool IsUserFriendly
		{
			get { return _isUserFriendly; }
			set { _isUserFriendly = value; }
		}
		/// <summary>
		/// Loguea la excepción utilizando el logger asignado.
		/// </summary>
		public void Log()
		{
			_logger.loguear(this);
		}
		#endregion

	}
}
