/*
 * Runs a local SMTP server as a child Python process for the exception tests and waits until it
 * accepts connections. A test can then read back the mails the server stores as files. Dispose
 * kills the process and deletes the mail directory, so each instance must be disposed before
 * another one binds the same port.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;

namespace ProofsAndAlgorithms.Tests.SolvaLinExceptions
{
    /// <summary>
    /// Debian's aiosmtpd on 127.0.0.1:2525 (the port in App.config), keeping each mail in a maildir.
    /// </summary>
    public sealed class SmtpServer : IDisposable
    {
        private readonly Process m_Process;
        /// <summary>
        /// A fresh random directory per instance keeps mails from separate tests apart.
        /// </summary>
        private readonly string m_MailDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public SmtpServer()
        {
            m_Process = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                "-m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox " + m_MailDir) { UseShellExecute = false });
            // Polls the port every 100 ms; once 100 tries have failed, about ten seconds, the last
            // SocketException is rethrown.
            for (int tries = 0; ; tries++)
            {
                try
                {
                    new TcpClient("127.0.0.1", 2525).Close();
                    return;
                }
                catch (SocketException)
                {
                    if (tries == 100)
                        throw;
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// The mails received within the given time, each as its raw text.
        /// </summary>
        public string[] Mails(int count, TimeSpan wait)
        {
            string newMail = Path.Combine(m_MailDir, "new");
            // Waits until at least count files exist in the maildir's new folder or the time runs
            // out, checking every 100 ms, and returns whatever is there either way, so an empty
            // array means nothing arrived in time.
            for (DateTime end = DateTime.Now + wait; DateTime.Now < end && Directory.GetFiles(newMail).Length < count; )
                Thread.Sleep(100);
            return Directory.GetFiles(newMail).Select(File.ReadAllText).ToArray();
        }

        public void Dispose()
        {
            m_Process.Kill();
            m_Process.WaitForExit();
            Directory.Delete(m_MailDir, true);
        }
    }
}
