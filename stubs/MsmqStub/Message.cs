// Stand-in for MSMQ's System.Messaging.Message (see README): MSMQ can't be had here, and Mono's
// System.Messaging throws NotImplementedException for the members that BrokerHelper calls.
using System.IO;

namespace System.Messaging
{
    /// <summary>
    /// A message held by a MessageQueue of this process. Like MSMQ, the queue keeps only its
    /// properties and its body as written by its formatter, and hands out new Message objects.
    /// </summary>
    public class Message
    {
        private string m_CorrelationId;
        private object m_Body;

        /// <summary>
        /// A message id of MSMQ's form, "GUID\number", such as another message's id.
        /// </summary>
        public string CorrelationId
        {
            get { return m_CorrelationId; }
            set
            {
                Guid guid;
                int number;
                string[] parts = value.Split('\\');
                if (parts.Length != 2 || !Guid.TryParse(parts[0], out guid) || !Int32.TryParse(parts[1], out number))
                    throw new InvalidOperationException("Identifier is not in the correct format.");

                m_CorrelationId = value;
            }
        }

        public IMessageFormatter Formatter { get; set; }

        public Stream BodyStream { get; set; }

        /// <summary>
        /// The body; on a received message, read from BodyStream by the Formatter.
        /// </summary>
        public object Body
        {
            get
            {
                if (m_Body == null && BodyStream != null)
                {
                    if (Formatter == null)
                        throw new InvalidOperationException("No formatter is set to read the message body.");

                    BodyStream.Position = 0;
                    m_Body = Formatter.Read(this);
                }
                return m_Body;
            }
            set { m_Body = value; }
        }

        /// <summary>
        /// A new message with this message's correlation id and body bytes, as a queue hands out.
        /// </summary>
        internal Message Copy()
        {
            return new Message { m_CorrelationId = m_CorrelationId, BodyStream = BodyStream == null ? null : new MemoryStream(((MemoryStream)BodyStream).ToArray(), false) };
        }
    }
}
