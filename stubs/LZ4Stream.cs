// Stand-in for the LZ4 stream of the lz4net library, which no registry serves here.
// Only the members that this project calls; the LZ4 work is handed on to K4os.Compression.LZ4.Streams.

using System;
using System.IO;
using System.IO.Compression;
using K4os.Compression.LZ4.Streams;

namespace LZ4
{
    /// <summary>
    ///   Options of <see cref="LZ4Stream"/>.
    /// </summary>
    [Flags]
    public enum LZ4StreamFlags
    {
        None = 0,

        /// <summary>
        ///   The inner stream stays open when the <see cref="LZ4Stream"/> is disposed.
        /// </summary>
        IsolateInnerStream = 1
    }

    /// <summary>
    ///   A stream which LZ4-compresses what is written to it, or decompresses what is read from it.
    /// </summary>
    public sealed class LZ4Stream : Stream
    {
        private readonly Stream _stream;

        public LZ4Stream(Stream innerStream, CompressionMode mode, LZ4StreamFlags flags, int blockSize)
        {
            var leaveOpen = (flags & LZ4StreamFlags.IsolateInnerStream) != 0;
            _stream = mode == CompressionMode.Compress
                ? (Stream)K4os.Compression.LZ4.Streams.LZ4Stream.Encode(innerStream, new LZ4EncoderSettings { BlockSize = blockSize }, leaveOpen)
                : K4os.Compression.LZ4.Streams.LZ4Stream.Decode(innerStream, null, leaveOpen);
        }

        public override bool CanRead => _stream.CanRead;

        public override bool CanSeek => false;

        public override bool CanWrite => _stream.CanWrite;

        public override long Length => throw new NotSupportedException();

        public override long Position
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public override void Flush() => _stream.Flush();

        public override int Read(byte[] buffer, int offset, int count) => _stream.Read(buffer, offset, count);

        public override void Write(byte[] buffer, int offset, int count) => _stream.Write(buffer, offset, count);

        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

        public override void SetLength(long value) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _stream.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
