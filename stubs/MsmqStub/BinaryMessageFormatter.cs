// Stand-in for MSMQ's message formatters (see README): the body of a message is kept as the
// bytes that the framework's BinaryFormatter writes.
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace System.Messaging
{
    public interface IMessageFormatter
    {
        object Read(Message message);

        void Write(Message message, object obj);
    }

    public class BinaryMessageFormatter : IMessageFormatter
    {
        public object Read(Message message)
        {
            return new BinaryFormatter().Deserialize(message.BodyStream);
        }

        public void Write(Message message, object obj)
        {
            MemoryStream stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, obj);
            message.BodyStream = stream;
        }
    }
}
