using Daltatra.CodeServices.Common;
using System;
using System.Collections.Generic;

namespace Daltatra.CodeServices.MessageQueue
{
    /// <summary>
    /// A message queue service.
    /// </summary>
    public interface IMessageQueue
    {
        /// <summary>
        /// Gets the name of the service.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Publishes <paramref name="message"/> to the queue named <paramref name="queueName"/>.
        /// </summary>
        void PublishTo<TMsg>(string queueName, TMsg message) where TMsg : class;

        /// <summary>
        /// Consumes a message from the queue, waiting until there is one.
        /// </summary>
        IMessage<TMsg> ConsumeFrom<TMsg>(string queueName) where TMsg : class;

        /// <summary>
        /// Consumes a message from the queue; with <see cref="MessageQueueConsumeOptions.NonBlocking"/>
        /// it may return none.
        /// </summary>
        Option<IMessage<TMsg>> ConsumeFrom<TMsg>(string queueName, MessageQueueConsumeOptions queueReadOptions) where TMsg : class;

        /// <summary>
        /// Lists the queues.
        /// </summary>
        IList<MessageQueueInfo> ListQueues();
    }

    /// <summary>
    /// A consumed message: accept it to remove it from the queue, reject it to put it back.
    /// </summary>
    /// <typeparam name="TBody">The message body type.</typeparam>
    public interface IMessage<TBody> : IDisposable where TBody : class
    {
        /// <summary>
        /// The message body.
        /// </summary>
        TBody Body { get; }

        /// <summary>
        /// Acknowledges the message.
        /// </summary>
        void Accept();

        /// <summary>
        /// Puts the message back on its queue.
        /// </summary>
        void Reject();
    }

    /// <summary>
    /// Options of <see cref="IMessageQueue.ConsumeFrom{TMsg}(string, MessageQueueConsumeOptions)"/>.
    /// </summary>
    [Flags]
    public enum MessageQueueConsumeOptions
    {
        None = 0,

        /// <summary>
        /// Returns none when no message arrives soon.
        /// </summary>
        NonBlocking = 1
    }

    /// <summary>
    /// Information about a queue.
    /// </summary>
    public sealed class MessageQueueInfo
    {
    }
}
