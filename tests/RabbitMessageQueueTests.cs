/*
 * Exercises RabbitMessageQueue against a live broker. Each test adds a fresh Guid to its queue
 * name so that runs do not see each other's messages. A consumed message is disposable and is
 * settled with Accept or Reject. A NonBlocking consume returns a result that is checked with
 * HasValue and read through Value.
 */
using System;
using System.Diagnostics;
using Common.Logging.Simple;
using Daltatra.CodeServices.MessageQueue;
using RabbitMQ.Client;
using Xunit;

namespace Daltatra.CodeServices.Tests
{
    /// <summary>
    /// Record equality compares Text, so Assert.Equal checks the message content rather than the
    /// reference.
    /// </summary>
    public record Note(string Text);

    /// <summary>
    ///   Needs the RabbitMQ broker running on this machine (see README.md).
    /// </summary>
    public class RabbitMessageQueueTests
    {
        private readonly IMessageQueue _queue = new RabbitMessageQueue(new NoOpLogger());

        [Fact]
        public void APublishedMessageIsConsumedWithItsBody()
        {
            var queueName = "test-publish-" + Guid.NewGuid();
            _queue.PublishTo(queueName, new Note("hello"));
            using (var message = _queue.ConsumeFrom<Note>(queueName))
            {
                Assert.Equal(new Note("hello"), message.Body);
                message.Accept();
            }
        }

        [Fact]
        public void RejectPutsTheMessageBackAndAcceptRemovesIt()
        {
            var queueName = "test-accept-" + Guid.NewGuid();
            _queue.PublishTo(queueName, new Note("again"));
            // Rejecting puts the message back, so the NonBlocking consume that follows receives it
            // again.
            _queue.ConsumeFrom<Note>(queueName).Reject();
            var again = _queue.ConsumeFrom<Note>(queueName, MessageQueueConsumeOptions.NonBlocking);
            Assert.Equal(new Note("again"), again.Value.Body);
            again.Value.Accept();

            var stopwatch = Stopwatch.StartNew();
            Assert.False(_queue.ConsumeFrom<Note>(queueName, MessageQueueConsumeOptions.NonBlocking).HasValue);
            // The empty NonBlocking consume must take between 400 and 3000 ms, so it waits a while
            // before giving up instead of returning at once or blocking indefinitely.
            Assert.InRange(stopwatch.ElapsedMilliseconds, 400, 3000);
        }

        [Fact]
        public void ABodyThatFailsToDeserializeGoesBackOnTheQueue()
        {
            var queueName = "test-bad-body-" + Guid.NewGuid();
            _queue.PublishTo(queueName, "plain text");
            // The string body cannot become a Note; reading it again as a string afterwards shows
            // the message was put back rather than lost.
            Assert.ThrowsAny<Exception>(() => _queue.ConsumeFrom<Note>(queueName));
            var again = _queue.ConsumeFrom<string>(queueName, MessageQueueConsumeOptions.NonBlocking);
            Assert.Equal("plain text", again.Value.Body);
            again.Value.Accept();
        }

        [Fact]
        public void DisposeClosesTheConnectionWhenItsChannelIsAlreadyClosed()
        {
            var connection = new ConnectionFactory().CreateConnection();
            var channel = connection.CreateModel();
            // The channel is closed first, so Dispose meets an already closed channel and must
            // still close the connection.
            channel.Close();
            new RabbitMessage<Note>(new Note("x"), connection, channel, 1, new NoOpLogger()).Dispose();
            Assert.False(connection.IsOpen);
        }
    }
}
