// Stand-in for MSMQ's System.Messaging.Message (see README): MSMQ can't be had here, and Mono's
// System.Messaging throws NotImplementedException for the members that BrokerHelper calls.
namespace System.Messaging
{
    /// <summary>
    /// A message held by a MessageQueue of this process.
    /// </summary>
    public class Message
    {
        public string CorrelationId { get; set; }
    }
}
