/*
 * Runs the same handle checks against both memory-stream managers, then checks one behaviour
 * specific to each. A handle from GetStream carries a Tag, an Id and the Stream, and disposing the
 * handle must close the stream, which the later WriteByte shows by throwing
 * ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using Daltatra.CodeServices.Common.IO;
using Xunit;

namespace Daltatra.CodeServices.Tests
{
    public class MemoryStreamManagerTests
    {
        public static IEnumerable<object[]> Managers()
        {
            yield return new object[] { DefaultMemoryStreamManager.Instance };
            yield return new object[] { RecyclableMemoryStreamManager.Instance };
        }

        [Theory]
        [MemberData(nameof(Managers))]
        public void EachOverloadGivesATaggedUsableStreamThatDisposingTheHandleCloses(IMemoryStreamManager manager)
        {
            // These cover the three overloads: a tag only, a tag with a 4-byte buffer, and a tag
            // with the number 64.
            var handles = new[] { manager.GetStream("a"), manager.GetStream("b", new byte[4]), manager.GetStream("c", 64) };
            Assert.Equal(new[] { "a", "b", "c" }, Array.ConvertAll(handles, h => h.Tag));
            // Collecting the Ids in a HashSet and getting a count of 3 shows that no two handles
            // share an Id.
            Assert.Equal(3, new HashSet<Guid>(Array.ConvertAll(handles, h => h.Id)).Count);
            foreach (var handle in handles)
            {
                handle.Stream.Write(new byte[] { 1, 2 }, 0, 2);
                // On the recyclable manager the stream on the 4-byte buffer can report more than
                // two bytes, so only the first two are compared.
                Assert.Equal(new byte[] { 1, 2 }, handle.Stream.ToArray().AsSpan(0, 2).ToArray());
                handle.Dispose();
                Assert.Throws<ObjectDisposedException>(() => handle.Stream.WriteByte(3));
            }
        }

        [Fact]
        public void TheNewInstanceBufferOverloadWritesIntoTheCallersArray()
        {
            var buffer = new byte[3];
            using (var handle = DefaultMemoryStreamManager.Instance.GetStream("tag", buffer))
            {
                handle.Stream.Write(new byte[] { 7, 8, 9 }, 0, 3);
            }
            // The bytes are still in buffer after the handle is disposed, which shows the stream
            // wrote into the caller's own array.
            Assert.Equal(new byte[] { 7, 8, 9 }, buffer);
        }

        [Fact]
        public void TheRecyclableHandleIdIsThePooledStreamsOwnId()
        {
            using (var handle = RecyclableMemoryStreamManager.Instance.GetStream("tag"))
            {
                // The pooled stream's ToString text must contain the handle's Id.
                Assert.Contains(handle.Id.ToString(), handle.Stream.ToString());
            }
        }
    }
}
