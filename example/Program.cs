using System;
using Daltatra.CodeServices.Common.IO;

// A short tour of the library, as a caller would use it.
using (var handle = RecyclableMemoryStreamManager.Instance.GetStream("example"))
{
    handle.Stream.Write(new byte[] { 1, 2, 3 }, 0, 3);
    Console.WriteLine($"Pooled stream {handle.Id} tagged '{handle.Tag}' holds {handle.Stream.Length} bytes");
}
