/*
 * Adapts LZ4 streams to the generic compressor base, which receives the optional memory stream
 * pool and calls the two factory methods to wrap a backing stream for compression or
 * decompression.
 */
using CodeProject.ObjectPool;
using System.IO;
using System.IO.Compression;

namespace Daltatra.CodeServices.Compression
{
    public sealed class LZ4Compressor : AbstractCompressor<LZ4.LZ4Stream, LZ4.LZ4Stream>
    {
        public LZ4Compressor(
            IObjectPool<CodeProject.ObjectPool.Specialized.PooledMemoryStream> memoryStreamPool = null)
            : base(memoryStreamPool)
        { }

        public override bool CanCreateCompressionStream =>
            true;

        /// <summary>
        /// Both directions use a 1048576-byte (1 MiB) block size with the IsolateInnerStream flag,
        /// so this setting must stay matched with the decompression factory.
        /// </summary>
        protected override LZ4.LZ4Stream CreateCompressionStreamInternal(Stream backingStream) =>
            new LZ4.LZ4Stream(backingStream, CompressionMode.Compress, LZ4.LZ4StreamFlags.IsolateInnerStream, 1048576);

        public override bool CanCreateDecompressionStream =>
            true;

        protected override LZ4.LZ4Stream CreateDecompressionStreamInternal(Stream backingStream) =>
            new LZ4.LZ4Stream(backingStream, CompressionMode.Decompress, LZ4.LZ4StreamFlags.IsolateInnerStream, 1048576);
    }
}
