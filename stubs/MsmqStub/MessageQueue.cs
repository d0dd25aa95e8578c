// Stand-in for MSMQ's System.Messaging.MessageQueue (see README): the private queues of this
// machine and their messages, kept in memory in the order they were sent.
using System.Collections.Generic;
using System.Linq;

namespace System.Messaging
{
    public class MessageQueue
    {
        private static readonly List<MessageQueue> s_Queues = new List<MessageQueue>();

        private readonly List<Message> m_Messages = new List<Message>();

        private MessageQueue(string path)
        {
            Path = path;
            Label = String.Empty;
        }

        public string Path { get; private set; }

        public string Label { get; set; }

        /// <summary>
        /// Creates a queue at a path such as ".\private$\orders"; "." stands for this machine.
        /// </summary>
        public static MessageQueue Create(string path)
        {
            lock (s_Queues)
            {
                if (Exists(path))
                    throw new InvalidOperationException("A queue already exists at " + path);

                MessageQueue queue = new MessageQueue(path);
                s_Queues.Add(queue);
                return queue;
            }
        }

        public static bool Exists(string path)
        {
            lock (s_Queues)
            {
                return s_Queues.Any(queue => String.Equals(queue.Path, path, StringComparison.OrdinalIgnoreCase));
            }
        }

        public static MessageQueue[] GetPrivateQueuesByMachine(string machineName)
        {
            lock (s_Queues)
            {
                return s_Queues.Where(queue => IsThisMachine(queue.Path.Split('\\')[0]) && IsThisMachine(machineName)
                    && queue.Path.IndexOf("\\private$\\", StringComparison.OrdinalIgnoreCase) > 0).ToArray();
            }
        }

        private static bool IsThisMachine(string machineName)
        {
            return machineName == "." || String.Equals(machineName, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Keeps a copy of the message, its body written by the message's formatter.
        /// </summary>
        public void Send(object obj, string label)
        {
            Message message = (Message)obj;
            if (message.Body != null)
            {
                if (message.Formatter == null)
                    throw new InvalidOperationException("No formatter is set to write the message body.");

                message.Formatter.Write(message, message.Body);
            }
            lock (m_Messages)
            {
                m_Messages.Add(message.Copy());
            }
        }

        public Message[] GetAllMessages()
        {
            lock (m_Messages)
            {
                return m_Messages.Select(message => message.Copy()).ToArray();
            }
        }

        /// <summary>
        /// Takes off the queue the first message with the given correlation id.
        /// </summary>
        public Message ReceiveByCorrelationId(string correlationId)
        {
            if (correlationId == null)
                throw new ArgumentNullException("correlationId");

            lock (m_Messages)
            {
                Message message = m_Messages.FirstOrDefault(item => item.CorrelationId == correlationId);
                if (message == null)
                    throw new InvalidOperationException("No message with correlation id " + correlationId + " is in the queue.");

                m_Messages.Remove(message);
                return message.Copy();
            }
        }
    }
}
