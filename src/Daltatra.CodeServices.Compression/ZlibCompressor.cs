using Fody;
using Daltatra.CodeServices.Common;
using Ionic.Zlib;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading.Tasks;

namespace Daltatra.CodeServices.Compression {
    /// <summary>
    ///   <para>Wrapper around .NET zlib implementation.</para>
    ///   <para>This class is thread safe.</para>
    /// </summary>
    [ConfigureAwait(false)]
    public sealed class ZlibCompressor : AbstractCompressor {
        #region Constructors

        /// <summary>
        ///   Builds a <see cref="ZlibCompressor"/> instance with default settings (compression level set to 6,
        ///   which is the default used by zlib).
        /// </summary>
        public ZlibCompressor()
            : this(CompressionLevel.Level6) {
        }

        /// <summary>
        ///   Builds a new <see cref="ZlibCompressor"/> instance.
        /// </summary>
        /// <param name="compressionLevel">The desired compression level, with 1 being the lowest.</param>
        public ZlibCompressor(CompressionLevel compressionLevel) {
            // The property has a public setter, so later calls pick up whatever level is current
            // when each stream is created.
            CompressionLevel = compressionLevel;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        ///   <para>Represents the compression level used during compression process.</para>
        /// </summary>
        public CompressionLevel CompressionLevel { get; set; }

        /// <summary>
        ///   <para>Always true.</para>
        /// </summary>
        public override bool CanCreateCompressionStream {
            get { return true; }
        }

        #endregion Properties

        #region Protected instance methods

        /// <summary>
        ///   <para>Returns an instance of <see cref="ZlibStream"/> representing a compression stream based on zlib algorithm.</para>
        /// </summary>
        protected override Stream CreateCompressionStreamInternal(Stream backingStream) {
            // The returned stream must be disposed by the caller to finish the zlib output; the
            // backing stream stays open because leaveOpen is true.
            return new ZlibStream(backingStream, CompressionMode.Compress, CompressionLevel, true);
        }

        /// <summary>
        ///   <para><see cref="Stream.CopyTo(Stream)"/>.</para>
        /// </summary>
        protected override void CompressInternal(Stream decompressedStream, Stream compressedStream) {
            // Disposing the ZlibStream here is what finishes the zlib output; the final true
            // leaves compressedStream open for the caller to read or rewind.
            using (var zlibStream = new ZlibStream(compressedStream, CompressionMode.Compress, CompressionLevel, true)) {
                decompressedStream.CopyTo(zlibStream);
            }
        }

        /// <summary>
        ///   <para><see cref="ZlibStream.CopyToAsync(Stream)"/>.</para>
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "The exception is only rethrown after the disposal of the inner stream, so no exception filter can be placed.")]
        protected override async Task CompressAsyncInternal(Stream decompressedStream, Stream compressedStream) {
            // Built outside a using block so the async copy can be awaited and disposal still
            // happens in finally; disposing the compressing stream flushes the pending deflate
            // data and writes the zlib trailer, so output is incomplete until this runs.
            var zlibStream = new ZlibStream(compressedStream, CompressionMode.Compress, CompressionLevel, true);
            try {
                await decompressedStream.CopyToAsync(zlibStream);
            }
            finally {
                zlibStream.Dispose();
            }
        }

        /// <summary>
        ///   <para>Always true.</para>
        /// </summary>
        public override bool CanCreateDecompressionStream {
            get { return true; }
        }

        /// <summary>
        ///   <para>Returns an instance of <see cref="ZlibStream"/> representing a decompression stream based on zlib algorithm.</para>
        /// </summary>
        protected override Stream CreateDecompressionStreamInternal(Stream backingStream) {
            // The compression level has no effect on decompression; it is passed only because this
            // constructor overload requires it.
            return new ZlibStream(backingStream, CompressionMode.Decompress, CompressionLevel, true);
        }

        /// <summary>
        ///   <para><see cref="ZlibStream.CopyTo(Stream)"/>.</para>
        /// </summary>
        protected override void DecompressInternal(Stream compressedStream, Stream decompressedStream) {
            // Reads from compressedStream until the zlib stream ends; decompressedStream is left
            // positioned after the written data.
            using (var zlibStream = new ZlibStream(compressedStream, CompressionMode.Decompress, CompressionLevel, true)) {
                zlibStream.CopyTo(decompressedStream);
            }
        }

        /// <summary>
        ///   <para><see cref="ZlibStream.CopyToAsync(Stream)"/>.</para>
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "The exception is only rethrown after the disposal of the inner stream, so no exception filter can be placed.")]
        protected override async Task DecompressAsyncInternal(Stream compressedStream, Stream decompressedStream) {
            // Disposal runs in finally even when the copy faults, so the zlib stream never
            // outlives the call, while compressedStream is left open.
            var zlibStream = new ZlibStream(compressedStream, CompressionMode.Decompress, CompressionLevel, true);
            try {
                await zlibStream.CopyToAsync(decompressedStream);
            }
            finally {
                zlibStream.Dispose();
            }
        }

        #endregion Protected instance methods
    }
}
