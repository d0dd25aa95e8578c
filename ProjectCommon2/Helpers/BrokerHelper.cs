/*
 * Queues service calls in a private MSMQ queue and replays them later through reflection.
 * PutMessage packs a service reference, method name, argument list and header into a
 * binary-formatted body. GetMessages reads queued messages back into CustomMessage objects,
 * ProcessMessage invokes the named method on a service client, and RemoveMessage then takes the
 * message off the queue by its correlation id. The queue is looked up from QueuePath, QueueMachine
 * and QueueType, which are set before first use, and the result is cached in a static field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Messaging;
using ProjectCommon2.Wcf.MessageHeaders;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Reflection;

namespace ProjectCommon2.Helpers
{
    public class BrokerHelper
    {
        #region MessageQueue
        public enum QueueTypes
        {
            PrivateQueue
            , PublicQueue
        }

        private static MessageQueue m_Queue = null;
        public static MessageQueue Queue
        {
            get
            {
                // Only private queues are supported; for PublicQueue the property returns null.
                // QueueType defaults to PrivateQueue, the enum's first member.
                if (!QueueType.Equals(BrokerHelper.QueueTypes.PrivateQueue))
                    return null;

                // The cached queue is reused, so QueuePath or QueueMachine changes made after the
                // first lookup are not picked up.
                if (m_Queue != null)
                    return m_Queue;

                if (!MessageQueue.Exists(QueuePath))
                    ExceptionHelper.Throw(new Exception("!MessageQueue.Exists(QueuePath)"));

                #region get queue

                // The match is made on each queue's Label, not its path, so the queue's label must
                // equal QueuePath.
                MessageQueue[] queues = MessageQueue.GetPrivateQueuesByMachine(QueueMachine);
                foreach (MessageQueue queueSearch in queues)
                {
                    if (queueSearch.Label.Equals(QueuePath))
                    {
                        m_Queue = queueSearch;
                        break;
                    }
                }

                if (m_Queue == null)
                    ExceptionHelper.Throw(new Exception("Message Queue not found"));

                #endregion

                return m_Queue;
            }
        }

        public static string QueuePath { get; set; }
        public static string QueueMachine { get; set; }

        public static QueueTypes QueueType { get; set; }
        #endregion

        /// <summary>
        /// Its extra properties exist only in memory; PutMessage copies them into Body in a fixed
        /// order, and GetMessages reads them back by index.
        /// </summary>
        public class CustomMessage : System.Messaging.Message
        {
            public string ServiceReference { get; set; }
            public string MethodName { get; set; }
            public List<KeyValuePair<string, object>> Collection { get; set; }
            public ContextMessageHeader Header { get; set; }
            public int AttemptCount { get; set; }
            new public string CorrelationId
            {
                get
                {
                    return base.CorrelationId;
                }
                set
                {
                    base.CorrelationId = value;
                }
            }
        }

        public static void PutMessage(string serviceReference, string methodName, List<KeyValuePair<string, object>> collection, ContextMessageHeader header)
        {
            CustomMessage message = new CustomMessage()
            {
                ServiceReference = serviceReference
                , MethodName = methodName
                , Collection = collection
                , Header = header
                , AttemptCount = 0
                // An id of MSMQ's form, "GUID\number", by which RemoveMessage finds this message.
                , CorrelationId = Guid.NewGuid().ToString() + "\\0"
                , Formatter = new BinaryMessageFormatter()
            };
            // The queue keeps only a message's body, not the subclass, so the values travel in it.
            message.Body = new object[] { message.ServiceReference, message.MethodName, message.Collection, message.Header, message.AttemptCount };

            // A label of the form "serviceReference|methodName", for example "Orders|Save".
            string label = string.Format("{0}|{1}", serviceReference, methodName);

            Queue.Send(message, label);
        }

        public static List<CustomMessage> GetMessages()
        {
            List<CustomMessage> messages = new List<CustomMessage>();

            // GetAllMessages returns a snapshot without removing anything, so messages stay queued
            // until RemoveMessage takes them.
            foreach(var message in Queue.GetAllMessages())
            {
                // Received messages are plain Message instances: the values come back from the
                // body, and messages whose body PutMessage did not write are skipped.
                message.Formatter = new BinaryMessageFormatter();
                object[] values = message.Body as object[];
                if (values != null)
                    messages.Add(new CustomMessage()
                    {
                        ServiceReference = (string)values[0]
                        , MethodName = (string)values[1]
                        , Collection = (List<KeyValuePair<string, object>>)values[2]
                        , Header = (ContextMessageHeader)values[3]
                        , AttemptCount = (int)values[4]
                        , CorrelationId = message.CorrelationId
                    });
            }

            return messages;
        }

        public static void ProcessMessage(CustomMessage message, ICommunicationObject serviceClient)
        {
            #region required checks

            if (message == null)
                ExceptionHelper.Throw(new ArgumentNullException("message"));

            #endregion

            #region invoke service call

            // The method is found by name on the client's runtime type. GetMethod throws
            // AmbiguousMatchException when that name is overloaded.
            MethodInfo mi = serviceClient.GetType().GetMethod(message.MethodName);

            if (mi == null)
                ExceptionHelper.Throw(new Exception("Method not found"));

            // The stored list is passed as the single argument; the header and attempt count are
            // not passed. Exceptions raised by the method arrive wrapped in
            // TargetInvocationException.
            object[] args = { message.Collection };
            mi.Invoke(serviceClient, args);

            #endregion
        }

        public static void RemoveMessage(CustomMessage message)
        {
            // Throws at once when no message with this correlation id is in the queue.
            Queue.ReceiveByCorrelationId(message.CorrelationId);
        }

        /// <summary>
        /// Returns the value of the one pair whose key equals key, compared case-sensitively. Both
        /// no match and a duplicate key throw an Exception with an empty message, and the query
        /// runs again for each Count and for ToArray.
        /// </summary>
        public static object GetValueFromList(List<KeyValuePair<string, object>> collection, string key)
        {
            var results = collection.Where(pair => pair.Key.Equals(key)).Select(pair => pair.Value);

            if (results.Count() == 0)
                throw new Exception("");

            if (results.Count() > 1)
                throw new Exception("");

            return results.ToArray()[0];
        }
    }
}
