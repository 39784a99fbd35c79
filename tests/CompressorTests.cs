/*
 * Checks that each compressor in the data set gets back a fixed 100,000-byte input by three
 * routes: the blocking Compress and Decompress pair, the async pair, and the wrapping streams from
 * CreateCompressionStream and CreateDecompressionStream. Each route writes into a fresh
 * MemoryStream, which is rewound before it is decoded. A separate fact checks that a null stream
 * raises ArgumentNullException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Daltatra.CodeServices.Compression;
using Xunit;

namespace Daltatra.CodeServices.Tests
{
    public class CompressorTests
    {
        /// <summary>
        /// Because % and / bind tighter than ^, each byte is (i % 251) XOR (i / 1000), so the
        /// pattern repeats every 251 bytes but shifts every thousand; for example, i = 1253 gives
        /// 249 ^ 1 = 248.
        /// </summary>
        private static readonly byte[] Input = Enumerable.Range(0, 100000).Select(i => (byte)(i % 251 ^ i / 1000)).ToArray();

        public static IEnumerable<object[]> Compressors()
        {
            yield return new object[] { new ZlibCompressor() };
            yield return new object[] { new ZlibCompressor(Ionic.Zlib.CompressionLevel.BestSpeed) };
            yield return new object[] { new LZ4Compressor() };
        }

        [Theory]
        [MemberData(nameof(Compressors))]
        public async Task EveryWayGivesTheInputBackAndLeavesTheCallersStreamOpen(AbstractCompressor compressor)
        {
            var compressed = new MemoryStream();
            compressor.Compress(new MemoryStream(Input), compressed);
            // The size check runs on the first route only; the later routes just compare the
            // bytes.
            Assert.True(compressed.Length < Input.Length);
            var output = new MemoryStream();
            // Writing leaves Position at the end, so without rewinding, Decompress would read
            // nothing.
            compressed.Position = 0;
            compressor.Decompress(compressed, output);
            Assert.Equal(Input, output.ToArray());

            compressed = new MemoryStream();
            await compressor.CompressAsync(new MemoryStream(Input), compressed);
            output = new MemoryStream();
            compressed.Position = 0;
            await compressor.DecompressAsync(compressed, output);
            Assert.Equal(Input, output.ToArray());

            compressed = new MemoryStream();
            // The using block ends before compressed is rewound, so the compression wrapper is
            // disposed before its output is read back.
            using (var stream = compressor.CreateCompressionStream(compressed))
            {
                stream.Write(Input, 0, Input.Length);
            }
            output = new MemoryStream();
            compressed.Position = 0;
            using (var stream = compressor.CreateDecompressionStream(compressed))
            {
                stream.CopyTo(output);
            }
            Assert.Equal(Input, output.ToArray());
            // A disposed MemoryStream reports CanRead as false, so this shows that disposing the
            // wrappers left the caller's streams open.
            Assert.True(compressed.CanRead && output.CanRead);
        }

        [Fact]
        public async Task ANullStreamIsRefused()
        {
            var compressor = new ZlibCompressor();
            // The three calls pass null in different places: the source of Compress, the
            // destination of DecompressAsync and the inner stream of CreateCompressionStream.
            Assert.Throws<ArgumentNullException>(() => compressor.Compress(null, new MemoryStream()));
            await Assert.ThrowsAsync<ArgumentNullException>(() => compressor.DecompressAsync(new MemoryStream(), null));
            Assert.Throws<ArgumentNullException>(() => compressor.CreateCompressionStream(null));
        }
    }
}
