/*
 * Exercises the message-queue broker helper from end to end. Two parameter lists are queued for
 * one service method and read back. The first is replayed against a client that records the call
 * instead of sending it. Both are then removed until the queue reads back empty. The helper keeps
 * the queue machine and path in static settings, so they are set before any put or get. A second
 * test checks that GetValueFromList finds a key only on a single, case-sensitive match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Messaging;
using System.ServiceModel;
using ProjectCommon2.Helpers;
using ProjectCommon2.Wcf.MessageHeaders;
using Xunit;

namespace ProofsAndAlgorithms.Tests.ProjectCommon2
{
    [ServiceContract]
    public interface IOrderService
    {
        [OperationContract]
        void Save(List<KeyValuePair<string, object>> values);
    }

    /// <summary>The caller's WCF client; it keeps what it is asked to save instead of calling a service.</summary>
    public class OrderServiceClient : ClientBase<IOrderService>, IOrderService
    {
        /// <summary>
        /// Holds the list passed to the last Save call and stays null until one is made, so a test
        /// can compare it with what the broker replayed.
        /// </summary>
        public List<KeyValuePair<string, object>> Saved;

        /// <summary>
        /// The binding and endpoint only satisfy the ClientBase constructor; Save below never opens
        /// a channel, so nothing is sent.
        /// </summary>
        public OrderServiceClient() : base(new BasicHttpBinding(), new EndpointAddress("http://127.0.0.1:1/orders")) { }

        public void Save(List<KeyValuePair<string, object>> values) { Saved = values; }
    }

    public class BrokerHelperTests
    {
        [Fact]
        public void QueuedMessageIsProcessedAndRemoved()
        {
            const string path = @".\private$\orders";
            MessageQueue.Create(path).Label = path;
            // The helper reads these static settings on every put and get, so they must be set
            // before PutMessage; "." is the local machine.
            BrokerHelper.QueueMachine = ".";
            BrokerHelper.QueuePath = path;
            List<KeyValuePair<string, object>> order = new List<KeyValuePair<string, object>>
            {
                new KeyValuePair<string, object>("Id", 7), new KeyValuePair<string, object>("Item", "pen")
            };
            List<KeyValuePair<string, object>> refund = new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>("Id", 8) };

            BrokerHelper.PutMessage("OrderService", "Save", order, new ContextMessageHeader());
            BrokerHelper.PutMessage("OrderService", "Save", refund, new ContextMessageHeader());
            // Messages come back in the order they were put, so index 0 is the order and index 1
            // the refund.
            List<BrokerHelper.CustomMessage> messages = BrokerHelper.GetMessages();
            BrokerHelper.CustomMessage message = messages[0];

            Assert.Equal(2, messages.Count);
            // Wrapping the values in arrays checks service reference, method name and collection
            // in one assert; the collection is compared element by element.
            Assert.Equal(new object[] { "OrderService", "Save", order }, new object[] { message.ServiceReference, message.MethodName, message.Collection });
            Assert.IsType<ContextMessageHeader>(message.Header);
            OrderServiceClient client = new OrderServiceClient();
            // ProcessMessage reaches Save on the given client with the stored collection, so the
            // recording client ends up holding the order list.
            BrokerHelper.ProcessMessage(message, client);
            Assert.Equal(order, client.Saved);
            // A null message is rejected with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => BrokerHelper.ProcessMessage(null, client));
            message.MethodName = "Delete";
            // A method name the client does not have makes ProcessMessage throw a plain Exception;
            // Assert.Throws demands that exact type, not a subclass.
            Assert.Throws<Exception>(() => BrokerHelper.ProcessMessage(message, client));

            // Removing the second message first shows that removal targets the given message and
            // not the head of the queue, since the order is left as the only one.
            BrokerHelper.RemoveMessage(messages[1]);
            Assert.Equal(order, BrokerHelper.GetMessages().Single().Collection);
            BrokerHelper.RemoveMessage(message);
            Assert.Empty(BrokerHelper.GetMessages());
        }

        [Fact]
        public void GetValueFromListFindsOneKey()
        {
            List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>
            {
                new KeyValuePair<string, object>("Id", 7), new KeyValuePair<string, object>("Tag", "a"), new KeyValuePair<string, object>("Tag", "b")
            };

            // Keys must match exactly: "Id" returns its value 7.
            Assert.Equal(7, BrokerHelper.GetValueFromList(values, "Id"));
            // The case differs, so "id" matches nothing and a plain Exception is thrown.
            Assert.Throws<Exception>(() => BrokerHelper.GetValueFromList(values, "id"));
            // Two pairs share "Tag", and more than one match also throws instead of picking one.
            Assert.Throws<Exception>(() => BrokerHelper.GetValueFromList(values, "Tag"));
        }
    }
}
