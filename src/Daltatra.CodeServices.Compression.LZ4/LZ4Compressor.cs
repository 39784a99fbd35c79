/*
 * Adapts an LZ4 stream implementation to the AbstractCompressor contract, in both directions,
 * either as a wrapping stream or as a one-shot copy between two streams. Every LZ4Stream here is
 * built with the IsolateInnerStream flag and 1024 * 1024 (1,048,576) as its last argument. The
 * one-shot methods wrap one stream, copy through the wrapper and dispose it before returning.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace Daltatra.CodeServices.Compression
{
	public sealed class LZ4Compressor : AbstractCompressor
	{
		#region Compression

		public override Boolean CanCreateCompressionStream
		{
			get { return true; }
		}

		protected override Stream CreateCompressionStreamInternal(Stream backingStream)
		{
			// The returned stream is handed to the caller undisposed; bytes written to it reach
			// backingStream in LZ4 form.
			return new LZ4.LZ4Stream(backingStream, System.IO.Compression.CompressionMode.Compress, LZ4.LZ4StreamFlags.IsolateInnerStream, 1024 * 1024);
		}

		protected override void CompressInternal(Stream decompressedStream, Stream compressedStream)
		{
			using (LZ4.LZ4Stream lz4Stream = new LZ4.LZ4Stream(compressedStream, System.IO.Compression.CompressionMode.Compress, LZ4.LZ4StreamFlags.IsolateInnerStream, 1024 * 1024))
			{
				// Copies from the current position of decompressedStream to its end.
				decompressedStream.CopyTo(lz4Stream);
			}
		}

		protected override async Task CompressAsyncInternal(Stream decompressedStream, Stream compressedStream)
		{
			using (LZ4.LZ4Stream lz4Stream = new LZ4.LZ4Stream(compressedStream, System.IO.Compression.CompressionMode.Compress, LZ4.LZ4StreamFlags.IsolateInnerStream, 1024 * 1024))
			{
				// ConfigureAwait(false) lets the copy resume without the captured synchronization
				// context.
				await decompressedStream.CopyToAsync(lz4Stream).ConfigureAwait(false);
			}
		}

		#endregion

		#region Decompression

		public override Boolean CanCreateDecompressionStream
		{
			get { return true; }
		}

		protected override Stream CreateDecompressionStreamInternal(Stream backingStream)
		{
			return new LZ4.LZ4Stream(backingStream, System.IO.Compression.CompressionMode.Decompress, LZ4.LZ4StreamFlags.IsolateInnerStream, 1024 * 1024);
		}

		protected override void DecompressInternal(Stream compressedStream, Stream decompressedStream)
		{
			using (LZ4.LZ4Stream lz4Stream = new LZ4.LZ4Stream(compressedStream, System.IO.Compression.CompressionMode.Decompress, LZ4.LZ4StreamFlags.IsolateInnerStream, 1024 * 1024))
			{
				// Reading lz4Stream yields decompressed bytes, which are written into
				// decompressedStream.
				lz4Stream.CopyTo(decompressedStream);
			}
		}

		protected override async Task DecompressAsyncInternal(Stream compressedStream, Stream decompressedStream)
		{
			using (LZ4.LZ4Stream lz4Stream = new LZ4.LZ4Stream(compressedStream, System.IO.Compression.CompressionMode.Decompress, LZ4.LZ4StreamFlags.IsolateInnerStream, 1024 * 1024))
			{
				await lz4Stream.CopyToAsync(decompressedStream).ConfigureAwait(false);
			}
		}

		#endregion
	}
}
