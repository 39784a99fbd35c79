using Common.Logging;
using RabbitMQ.Client;
using System;

namespace Daltatra.CodeServices.MessageQueue
{
    /// <summary>
    /// A RabbitMQ implementation of <see cref="IMessage{TBody}"/>.
    /// </summary>
    /// <typeparam name="TBody">The message body type.</typeparam>
    public sealed class RabbitMessage<TBody> : IMessage<TBody> where TBody : class
    {
        private readonly IConnection _connection;
        private readonly IModel _channel;
        private readonly ulong _deliveryTag;
        private readonly ILog _log;

        private bool _disposed;

        private bool _accepted;

        //Properties ------------------------------------------------------------------------------

        /// <inheritdoc />
        public TBody Body { get; }

        //Constructors ----------------------------------------------------------------------------

        /// <summary>
        /// Initializes a new instance of the <see cref="RabbitMessage{TBody}"/> class.
        /// </summary>
        /// <param name="body">The associated body.</param>
        /// <param name="connection">The connection to RabbitMQ.</param>
        /// <param name="channel">The channel to RabbitMQ.</param>
        /// <param name="deliveryTag">The id of the delivery tag.</param>
        /// <param name="log">Logging.</param>
        public RabbitMessage(TBody body, IConnection connection, IModel channel, ulong deliveryTag, ILog log)
        {
            // The message owns this connection and channel; they stay open until Accept, Reject or
            // Dispose closes them.
            Body = body;
            _connection = connection;
            _channel = channel;
            _deliveryTag = deliveryTag;
            _log = log;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            try
            {
                // A second Dispose, or a connection already dropped, sends nothing; the broker
                // requeues unacknowledged deliveries itself when a channel closes.
                if (_disposed || _connection == null || _connection.IsOpen == false || _channel == null || _channel.IsOpen == false)
                {
                    return;
                }

                if (_accepted)
                {
                    // multiple=true also acknowledges any earlier unacknowledged tags on this
                    // channel.
                    _channel.BasicAck(_deliveryTag, true);
                }
                else
                {
                    // requeue=true puts the message back on the queue instead of discarding it.
                    _channel.BasicNack(_deliveryTag, true, true);
                }
                // Channel is closed before its connection because the channel lives inside it.
                _channel.Close();
                _connection.Close();
            }
            catch (Exception ex)
            {
                // Failures are only logged so that Dispose never throws.
                _log.Error("Errore durante l'invio di un '{signal}' a RabbitMQ o durante la chiusura di una connessione", ex);
            }
            finally
            {
                // Set even on failure, so no later call retries the ack or nack; a connection that
                // the early return or a failure left open is aborted first, which does not throw.
                if (!_disposed)
                {
                    _connection?.Abort();
                }
                _disposed = true;
            }
        }

        /// <inheritdoc />
        public void Accept()
        {
            // The flag must be set before Dispose, which reads it to choose ack over nack.
            _accepted = true;
            Dispose();
        }

        /// <inheritdoc />
        public void Reject()
        {
            _accepted = false;
            Dispose();
        }
    }
}
