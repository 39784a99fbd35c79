using System;
using System.Diagnostics;
using Common.Logging.Simple;
using Daltatra.CodeServices.MessageQueue;
using Xunit;

namespace Daltatra.CodeServices.Tests
{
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
            _queue.ConsumeFrom<Note>(queueName).Reject();
            var again = _queue.ConsumeFrom<Note>(queueName, MessageQueueConsumeOptions.NonBlocking);
            Assert.Equal(new Note("again"), again.Value.Body);
            again.Value.Accept();

            var stopwatch = Stopwatch.StartNew();
            Assert.False(_queue.ConsumeFrom<Note>(queueName, MessageQueueConsumeOptions.NonBlocking).HasValue);
            Assert.InRange(stopwatch.ElapsedMilliseconds, 400, 3000);
        }
    }
}
