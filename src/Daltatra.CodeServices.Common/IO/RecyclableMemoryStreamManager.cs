/*
 * Hands out pooled memory streams from one shared inner Microsoft.IO manager, each wrapped in a
 * handle that carries its tag and the inner stream's own Guid. Every GetStream overload asks the
 * inner manager for a stream, reads that stream's private id by reflection and wraps the three in
 * a Handle.
 */
using System;
using System.IO;
using Microsoft.IO;
using System.Reflection;

namespace Daltatra.CodeServices.Common.IO {
	public sealed class RecyclableMemoryStreamManager : IMemoryStreamManager {
		public static RecyclableMemoryStreamManager Instance { get; } = new RecyclableMemoryStreamManager();

		private readonly Microsoft.IO.RecyclableMemoryStreamManager _innerManager = new Microsoft.IO.RecyclableMemoryStreamManager();

		/// <summary>
		/// Looked up once per manager, so each GetStream only reads the value; the casts to Guid
		/// assume the private field holds one.
		/// </summary>
		private readonly FieldInfo StreamIdField = typeof(RecyclableMemoryStream).GetField("id", BindingFlags.NonPublic | BindingFlags.Instance);

		private sealed class Handle : IMemoryStreamHandle {
			private bool _disposed;

			public Handle(string tag, Guid id, MemoryStream stream) {
				Tag = tag;
				Id = id;
				Stream = stream;
			}

			public Guid Id { get; }

			public MemoryStream Stream { get; }

			public string Tag { get; }

			/// <summary>
			/// Disposes the stream at most once; a second call finds _disposed set and does
			/// nothing.
			/// </summary>
			private void Dispose(bool disposing) {
				if (!_disposed) {
					if (disposing) {
						Stream?.Dispose();
					}
					_disposed = true;
				}
			}

			public void Dispose() {
				Dispose(true);
			}
		}

		public IMemoryStreamHandle GetStream(string tag) {
			var stream = _innerManager.GetStream(tag);
			var id = (Guid)StreamIdField.GetValue(stream);
			return new Handle(tag, id, stream);
		}

		/// <summary>
		/// The whole buffer, offset 0 through buffer.Length, becomes the stream's contents; a null
		/// buffer throws at buffer.Length.
		/// </summary>
		public IMemoryStreamHandle GetStream(string tag, byte[] buffer) {
			var stream = _innerManager.GetStream(tag, buffer, 0, buffer.Length);
			var id = (Guid)StreamIdField.GetValue(stream);
			return new Handle(tag, id, stream);
		}

		public IMemoryStreamHandle GetStream(string tag, int capacity) {
			var stream = _innerManager.GetStream(tag, capacity);
			var id = (Guid)StreamIdField.GetValue(stream);
			return new Handle(tag, id, stream);
		}
	}
}
