/*
 * Runs each library service once in turn: a pooled stream, a compression round trip with two
 * compressors, password hashing and checking, XML serialization, and publishing then consuming one
 * message on a queue. The steps share no state, except that the Point built for serialization is
 * also the queue message.
 */
using System;
using System.IO;
using System.Text;
using Daltatra.CodeServices.Common.IO;
using Daltatra.CodeServices.Compression;
using Daltatra.CodeServices.MessageQueue;
using Daltatra.CodeServices.Security.PasswordHashing;
using Daltatra.CodeServices.Serialization;

// A short tour of the library, as a caller would use it.
using (var handle = RecyclableMemoryStreamManager.Instance.GetStream("example"))
{
    handle.Stream.Write(new byte[] { 1, 2, 3 }, 0, 3);
    Console.WriteLine($"Pooled stream {handle.Id} tagged '{handle.Tag}' holds {handle.Stream.Length} bytes");
}

// 1000 repeated bytes plus 8 more, 1008 bytes in all; the repetition gives both compressors
// something to shrink.
var text = Encoding.UTF8.GetBytes(new string('a', 1000) + "daltatra");
foreach (AbstractCompressor compressor in new AbstractCompressor[] { new ZlibCompressor(), new LZ4Compressor() })
{
    var compressed = new MemoryStream();
    compressor.Compress(new MemoryStream(text), compressed);
    var decompressed = new MemoryStream();
    // Writing moved the position to the end of the compressed bytes; without rewinding, Decompress
    // would start at the end and find nothing to read.
    compressed.Position = 0;
    compressor.Decompress(compressed, decompressed);
    Console.WriteLine($"{compressor.GetType().Name}: {text.Length} bytes -> {compressed.Length} -> {decompressed.Length}");
}

var hasher = new Pbkdf2PasswordHasher();
var hashedPassword = hasher.HashPassword("correct horse");
Console.WriteLine($"Right password: {hasher.VerifyHashedPassword(hashedPassword, "correct horse")}, wrong one: {hasher.VerifyHashedPassword(hashedPassword, "battery staple")}");

var point = new Point { X = 3, Y = 4, Label = "corner" };
var xml = point.ToXmlString(new XmlSerializerSettings { RootName = "Point" });
Console.WriteLine(xml);
var serializer = new XmlSerializer();
Console.WriteLine($"Read back: {serializer.DeserializeFromBytes<Point>(serializer.SerializeToBytes(point))}");

// Needs the RabbitMQ broker running on this machine (see README.md).
var queue = new RabbitMessageQueue(new Common.Logging.Simple.NoOpLogger());
queue.PublishTo("example", point);
// With no options this call waits until a message arrives; the using block disposes the message
// after Accept.
using (var message = queue.ConsumeFrom<Point>("example"))
{
    Console.WriteLine($"Consumed from the queue: {message.Body}");
    message.Accept();
}

/// <summary>A plain object to serialize.</summary>
public record Point
{
    public int X { get; set; }
    public int Y { get; set; }
    public string Label { get; set; }
}
