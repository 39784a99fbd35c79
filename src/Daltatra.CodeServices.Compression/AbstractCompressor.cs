using PommaLabs.Thrower;
using System.IO;
using System.Threading.Tasks;

namespace Daltatra.CodeServices.Compression {
    /// <summary>
    ///   <para>Base class of the compressors: checks the arguments, then hands the work on to the subclass.</para>
    /// </summary>
    public abstract class AbstractCompressor {
        #region Compression

        /// <summary>
        ///   <para>Whether <see cref="CreateCompressionStream(Stream)"/> is supported.</para>
        /// </summary>
        public abstract bool CanCreateCompressionStream { get; }

        /// <summary>
        ///   <para>Returns a stream which compresses what is written to it into <paramref name="backingStream"/>.</para>
        /// </summary>
        public Stream CreateCompressionStream(Stream backingStream) {
            Raise.ArgumentNullException.IfIsNull(backingStream, nameof(backingStream));
            return CreateCompressionStreamInternal(backingStream);
        }

        /// <summary>
        ///   <para>Compresses <paramref name="decompressedStream"/> into <paramref name="compressedStream"/>.</para>
        /// </summary>
        public void Compress(Stream decompressedStream, Stream compressedStream) {
            Raise.ArgumentNullException.IfIsNull(decompressedStream, nameof(decompressedStream));
            Raise.ArgumentNullException.IfIsNull(compressedStream, nameof(compressedStream));
            CompressInternal(decompressedStream, compressedStream);
        }

        /// <summary>
        ///   <para>Compresses <paramref name="decompressedStream"/> into <paramref name="compressedStream"/>.</para>
        /// </summary>
        public Task CompressAsync(Stream decompressedStream, Stream compressedStream) {
            Raise.ArgumentNullException.IfIsNull(decompressedStream, nameof(decompressedStream));
            Raise.ArgumentNullException.IfIsNull(compressedStream, nameof(compressedStream));
            return CompressAsyncInternal(decompressedStream, compressedStream);
        }

        protected abstract Stream CreateCompressionStreamInternal(Stream backingStream);

        protected abstract void CompressInternal(Stream decompressedStream, Stream compressedStream);

        protected abstract Task CompressAsyncInternal(Stream decompressedStream, Stream compressedStream);

        #endregion Compression

        #region Decompression

        /// <summary>
        ///   <para>Whether <see cref="CreateDecompressionStream(Stream)"/> is supported.</para>
        /// </summary>
        public abstract bool CanCreateDecompressionStream { get; }

        /// <summary>
        ///   <para>Returns a stream which reads <paramref name="backingStream"/> decompressed.</para>
        /// </summary>
        public Stream CreateDecompressionStream(Stream backingStream) {
            Raise.ArgumentNullException.IfIsNull(backingStream, nameof(backingStream));
            return CreateDecompressionStreamInternal(backingStream);
        }

        /// <summary>
        ///   <para>Decompresses <paramref name="compressedStream"/> into <paramref name="decompressedStream"/>.</para>
        /// </summary>
        public void Decompress(Stream compressedStream, Stream decompressedStream) {
            Raise.ArgumentNullException.IfIsNull(compressedStream, nameof(compressedStream));
            Raise.ArgumentNullException.IfIsNull(decompressedStream, nameof(decompressedStream));
            DecompressInternal(compressedStream, decompressedStream);
        }

        /// <summary>
        ///   <para>Decompresses <paramref name="compressedStream"/> into <paramref name="decompressedStream"/>.</para>
        /// </summary>
        public Task DecompressAsync(Stream compressedStream, Stream decompressedStream) {
            Raise.ArgumentNullException.IfIsNull(compressedStream, nameof(compressedStream));
            Raise.ArgumentNullException.IfIsNull(decompressedStream, nameof(decompressedStream));
            return DecompressAsyncInternal(compressedStream, decompressedStream);
        }

        protected abstract Stream CreateDecompressionStreamInternal(Stream backingStream);

        protected abstract void DecompressInternal(Stream compressedStream, Stream decompressedStream);

        protected abstract Task DecompressAsyncInternal(Stream compressedStream, Stream decompressedStream);

        #endregion Decompression
    }
}
