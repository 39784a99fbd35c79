using Common.Logging;
using Daltatra.CodeServices.Common;
using Daltatra.CodeServices.Serialization;
using PommaLabs.Thrower;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using System;
using System.Collections.Generic;

namespace Daltatra.CodeServices.MessageQueue
{
    /// <summary>
    /// Represents a usage of a RabbitMQ service.
    /// </summary>
    public sealed class RabbitMessageQueue : IMessageQueue
    {
        // Max time we are gonna wait when consuming, in milliseconds.
        private const int QueueWaitInMilliseconds = 500;

        // Must the queue survive broker restarts?
        private const bool QueueIsDurable = true;

        /// <summary>
        /// Shared by publishing and consuming so both use the same JSON format.
        /// </summary>
        private static readonly ISerializer JsonSerializer = new JsonSerializer(null, null);

        // Must the queue be used by only one connection?
        private const bool QueueIsExclusive = false;

        // Does the queue disappear as soon as it is not used anymore?
        private const bool QueueAutoDeletes = false;

        // Additional arguments.
        private const IDictionary<string, object> QueueArguments = null;

        private readonly ILog _log;

        private static readonly RabbitConnectionString ConnectionString = new RabbitConnectionString();
        private static ConnectionFactory ConnectionFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="RabbitMessageQueue"/> class.
        /// </summary>
        /// <param name="log">The logging.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public RabbitMessageQueue(ILog log)
        {
            Raise.ArgumentNullException.IfIsNull(log, nameof(log));

            _log = log;
        }

        /// <summary>
        /// Gets the name of the service.
        /// </summary>
        /// <value>
        /// The name of the service.
        /// </value>
        public string Name
        {
            get { throw new NotImplementedException(); }
        }

        /// <inheritdoc />
        public void PublishTo<TMsg>(string queueName, TMsg message) where TMsg : class
        {
            // The factory is built once from the static settings; later settings changes have no
            // effect on it.
            if (ConnectionFactory == null)
            {
                ConnectionFactory = new ConnectionFactory
                {
                    HostName = ConnectionString.HostName,
                    UserName = ConnectionString.UserName,
                    Password = ConnectionString.Password
                };
            }

            // Each publish opens and closes its own connection.
            using (var connection = ConnectionFactory.CreateConnection())
            using (var channel = connection.CreateModel())
            {
                // Declaring the queue here creates it on first use; the flags must match those in
                // ConsumeFrom or the broker refuses the declaration.
                channel.QueueDeclare(queueName, QueueIsDurable, QueueIsExclusive, QueueAutoDeletes, QueueArguments);

                var body = JsonSerializer.SerializeToBytes(message);

                var prop = channel.CreateBasicProperties();
                prop.ContentType = "application/json";
                // 2 marks the message persistent so it survives a broker restart on a durable
                // queue.
                prop.DeliveryMode = 2; // Persistent delivery mode.
                // The empty exchange name is the default exchange, which routes by queue name.
                channel.BasicPublish(string.Empty, queueName, prop, body);
            }
        }

        /// <inheritdoc />
        public IMessage<TMsg> ConsumeFrom<TMsg>(string queueName) where TMsg : class => ConsumeFrom<TMsg>(queueName, MessageQueueConsumeOptions.None).Value;

        /// <inheritdoc />
        public Option<IMessage<TMsg>> ConsumeFrom<TMsg>(string queueName, MessageQueueConsumeOptions queueReadOptions) where TMsg : class
        {
            if (ConnectionFactory == null)
            {
                ConnectionFactory = new ConnectionFactory
                {
                    HostName = ConnectionString.HostName,
                    UserName = ConnectionString.UserName,
                    Password = ConnectionString.Password
                };
            }
            // Not disposed here: on success the returned message takes ownership of this
            // connection and channel; on failure they are closed before the exception goes on.
            var connection = ConnectionFactory.CreateConnection();
            try
            {
                var channel = connection.CreateModel();
                channel.QueueDeclare(queueName, QueueIsDurable, QueueIsExclusive, QueueAutoDeletes, QueueArguments);
                // Prefetch of 1 keeps at most one unacknowledged message on this channel.
                channel.BasicQos(0, 1, false);

                var consumer = new QueueingBasicConsumer(channel);
                // autoAck=false, so the message stays unacknowledged until Accept or Reject.
                channel.BasicConsume(queueName, false, consumer);

                channel.ConfirmSelect();

                BasicDeliverEventArgs rabbitEvent;

                if (queueReadOptions.HasFlag(MessageQueueConsumeOptions.NonBlocking))
                {
                    // Waits at most QueueWaitInMilliseconds, 500 ms; on timeout the connection is
                    // closed here because no message will own it.
                    if (consumer.Queue.Dequeue(QueueWaitInMilliseconds, out rabbitEvent) == false)
                    {
                        channel.Close();
                        connection.Close();
                        return Option.None<IMessage<TMsg>>();
                    }
                }
                else
                {
                    // Blocks with no timeout until a message arrives.
                    rabbitEvent = consumer.Queue.Dequeue();
                }
                return Option.Some<IMessage<TMsg>>(new RabbitMessage<TMsg>(JsonSerializer.DeserializeFromBytes<TMsg>(rabbitEvent.Body), connection, channel, rabbitEvent.DeliveryTag, _log));
            }
            catch
            {
                // Closing the connection closes its channel too; Abort does not throw.
                connection.Abort();
                throw;
            }
        }

        /// <inheritdoc />
        public IList<MessageQueueInfo> ListQueues()
        {
            throw new NotImplementedException();
        }
    }
}
