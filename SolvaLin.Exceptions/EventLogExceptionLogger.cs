/*
 * Formats a SolvaLinException as a tag-wrapped text block and writes it to the Windows event log
 * under the source SolvaLin. The entry type comes from the exception's level. Any failure while
 * building or writing the entry is caught and reported as a second, short entry.
 */
using System;
using System.Text;

namespace SolvaLin.Exceptions
{
	///<summary>Clase que se encarga de loguear excepcieones rederivadas por el sistema. Loguea en el
	///Event Viewer de Windows(log: Application), utilizando la clase EventLog.
	///</summary>
	public class EventLogExceptionLogger : IExceptionLogger
	{
		#region Constructors

		/// <summary>
		/// Clase que envia los errores al Log de eventos de la máquina.
		/// </summary>
		public EventLogExceptionLogger()
		{
		}
		#endregion

		#region Save EError Code
		private const string EVENTLOG_ENTRY = "SolvaLin";
		public void loguear(SolvaLinException ex)
		{
			try
			{
				StringBuilder strBuilder = new StringBuilder();
				strBuilder.Append("<EXCEPTION>");
				if (ex.FailurePage != null)
				{
					strBuilder.Append("\t<PAGINA>" + ex.FailurePage + "</PAGINA>");
				}

				if (ex.LoggedUser != null)
				{
					strBuilder.Append("\t<USUARIO>" + ex.LoggedUser + "</USUARIO>");
				}

				// DateTime.MinValue means no time was set, so the tag is left out.
				if (ex.ErrorDateTime != DateTime.MinValue)
				{
					strBuilder.Append("\t<HORAFECHA>" + ex.ErrorDateTime.ToString() + "</HORAFECHA>");
				}

				// The CLASEMETODO tag is written even when Source is null, in which case it stays
				// empty.
				strBuilder.Append("\t<CLASEMETODO>");
				if (ex.Source != null)
				{
					strBuilder.Append(ex.Source);
					if (ex.TargetSite != null && ex.TargetSite.Name != null)
					{
						strBuilder.Append("." + ex.TargetSite.Name);
					}
				}
				strBuilder.Append("\t</CLASEMETODO>");

				// The message and the inner message are joined, e.g. "A" and "B" give "A. B".
				if (ex.Message != null || (ex.InnerException != null && ex.InnerException.Message != null))
				{
					strBuilder.Append("\t<MENSAJE>");
					if (ex.Message != null)
					{
						strBuilder.Append(ex.Message);
					}
					if (ex.InnerException != null && ex.InnerException.Message != null)
					{
						strBuilder.Append(". " + ex.InnerException.Message);
					}
					strBuilder.Append("</MENSAJE>");
				}

				if (ex.StackTrace != null)
				{
					strBuilder.Append("\t<STACKTRACE>" + ex.StackTrace + "</STACKTRACE>");
				}


				strBuilder.Append("</EXCEPTION>");
				// ErrorLevel values 1, 2, 4, 8 and 16 line up with EventLogEntryType Error,
				// Warning, Information, SuccessAudit and FailureAudit.
				System.Diagnostics.EventLog.WriteEntry(EVENTLOG_ENTRY, strBuilder.ToString(), (System.Diagnostics.EventLogEntryType)ex.Level);
			}
			catch (Exception e)
			{
				// If this fallback write also fails, its exception leaves loguear.
				System.Diagnostics.EventLog.WriteEntry(EVENTLOG_ENTRY, "Error al loguear un error, " + e.Message, System.Diagnostics.EventLogEntryType.FailureAudit);
			}
		}
		#endregion
	}
}
