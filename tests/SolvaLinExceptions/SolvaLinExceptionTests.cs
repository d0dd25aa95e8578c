/*
 * Checks the application exception's logging. With a database stub and a mail server running, Log
 * stores one row through a stored procedure and mails an HTML report. Without a database it throws
 * nothing and mails nothing. With the event-log logger it writes an entry whose type follows the
 * error level. ThrownAndCaught supplies an exception that has a real stack trace and a parse error
 * as its inner exception.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SolvaLin.Exceptions;
using SqlServerStub;
using Xunit;

namespace ProofsAndAlgorithms.Tests.SolvaLinExceptions
{
    public class SolvaLinExceptionTests
    {
        /// <summary>
        /// Throwing and catching here gives the exception a stack trace, which makes this class and
        /// this method the ones logged as its origin.
        /// </summary>
        private static SolvaLinException ThrownAndCaught(ErrorLevel level)
        {
            try
            {
                Vender();
            }
            catch (FormatException ex)
            {
                try
                {
                    throw new SolvaLinException("No se pudo vender", ex, level, "ana", "/ventas.aspx");
                }
                catch (SolvaLinException solvaLinException)
                {
                    // Referrer can be set after construction; the first test overwrites it again
                    // with a query string.
                    solvaLinException.Referrer = "/inicio.aspx";
                    return solvaLinException;
                }
            }
            return null;
        }

        private static void Vender()
        {
            // Parsing a non-number throws FormatException, which becomes the inner exception.
            Int32.Parse("diez");
        }

        [Fact]
        public void LogStoresTheErrorAndMailsAReport()
        {
            using (TdsServer database = new TdsServer(14330))
            using (SmtpServer smtp = new SmtpServer())
            {
                SolvaLinException ex = ThrownAndCaught(ErrorLevel.Error);
                ex.Referrer = "/inicio.aspx?desde=1&hasta=2";
                // The logged message is the outer message, a period and a space, then this inner
                // message.
                string inner = ex.InnerException.Message;

                ex.Log();

                ProcedureCall row = database.Rows.Single();
                Assert.Equal("sp_Errores_Insert", row.Procedure);
                // ErrorLevel.Error is stored as 1 in @Nivel.
                Assert.Equal(new object[] { 1, "ana", "/ventas.aspx", typeof(SolvaLinExceptionTests).FullName, "ThrownAndCaught", "No se pudo vender. " + inner, ex.StackTrace },
                    new[] { "@Nivel", "@NombreUsuario", "@Vista", "@Clase", "@Metodo", "@Mensaje", "@StackTrace" }.Select(name => row[name]));
                // The stored date is compared with the exception's own timestamp in UTC, within 4
                // ms either way.
                Assert.InRange(((DateTime)row["@Fecha"] - ex.ErrorDateTime.ToUniversalTime()).TotalMilliseconds, -4, 4);

                string mail = smtp.Mails(1, TimeSpan.FromSeconds(20)).Single();
                Assert.Contains("To: soporte@solvalin.test", mail);
                Assert.Contains("Subject: Error: Ventas | ana", mail);
                Assert.Contains("text/html", mail);
                // The HTML report escapes the ampersand in the referrer.
                Assert.Contains("Referrer: /inicio.aspx?desde=1&amp;hasta=2", mail);
                Assert.Contains("Class: " + typeof(SolvaLinExceptionTests).FullName, mail);
                Assert.Contains("Message: No se pudo vender. " + inner, mail);
            }
        }

        [Fact]
        public void LogWithoutDatabaseThrowsNothingAndMailsNothing()
        {
            using (SmtpServer smtp = new SmtpServer())
            {
                // With no database listening, Log still returns without throwing.
                ThrownAndCaught(ErrorLevel.Error).Log();

                // Waits the full three seconds, because no mail is expected to arrive.
                Assert.Empty(smtp.Mails(1, TimeSpan.FromSeconds(3)));
            }
        }

        [Fact]
        public void EventLogLoggerWritesAnEntryOfTheLevelsType()
        {
            string logDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // Points Mono's event log at a temporary directory so the entry can be read back
            // without a system log.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + logDir);
            SolvaLinException ex = ThrownAndCaught(ErrorLevel.Warning);
            ex.Logger = new EventLogExceptionLogger();

            ex.Log();

            // The entry is picked out of the Application log by its source.
            EventLogEntry entry = new EventLog("Application").Entries.Cast<EventLogEntry>().Single(e => e.Source == "SolvaLin");
            Assert.Equal(EventLogEntryType.Warning, entry.EntryType);
            // The message is a tab-separated run of tags, starting with the page and then the
            // user.
            Assert.StartsWith("<EXCEPTION>\t<PAGINA>/ventas.aspx</PAGINA>\t<USUARIO>ana</USUARIO>", entry.Message);
            Assert.Contains("ThrownAndCaught\t</CLASEMETODO>\t<MENSAJE>No se pudo vender. " + ex.InnerException.Message + "</MENSAJE>", entry.Message);
            Directory.Delete(logDir, true);
        }
    }
}
