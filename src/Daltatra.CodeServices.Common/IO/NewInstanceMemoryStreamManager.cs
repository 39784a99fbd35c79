namespace Daltatra.CodeServices.Common.IO
{
    using System;
    using System.IO;

    /// <summary>
    ///   Memory stream manager which creates a new memory stream for each request.
    /// </summary>
    public sealed class NewInstanceMemoryStreamManager : IMemoryStreamManager
    {
        /// <summary>
        ///   Gets an singleton instance of this class.
        /// </summary>
        public static NewInstanceMemoryStreamManager Instance { get; } = new NewInstanceMemoryStreamManager();

        /// <summary>
        ///   Generate a new <see cref="MemoryStream"/> object.
        /// </summary>
        /// <param name="tag">A string identifying this stream for logging and debugging purposes</param>
        public IMemoryStreamHandle GetStream(string tag)
        {
            // Every request gets its own unpooled stream, so handles never share memory.
            return new Handle(tag, new MemoryStream());
        }

        /// <summary>
        ///   Generate a new <see cref="MemoryStream"/> object.
        /// </summary>
        /// <param name="tag">A string identifying this stream for logging and debugging purposes</param>
        /// <param name="buffer">The buffer to start the stream with.</param>
        public IMemoryStreamHandle GetStream(string tag, byte[] buffer)
        {
            // The stream wraps the caller's array without copying: writes go straight into it,
            // length is fixed at buffer.Length and cannot grow, and a null buffer throws
            // ArgumentNullException.
            return new Handle(tag, new MemoryStream(buffer, writable: true));
        }

        /// <summary>Generate a new <see cref="MemoryStream"/> object with the given capacity.</summary>
        /// <param name="tag">A string identifying this stream for logging and debugging purposes</param>
        /// <param name="capacity">The minimum desired capacity for the stream.</param>
        public IMemoryStreamHandle GetStream(string tag, int capacity)
        {
            // Capacity only presizes the buffer; the stream still starts at length 0 and grows
            // past it, and a negative value throws ArgumentOutOfRangeException.
            return new Handle(tag, new MemoryStream(capacity));
        }

        /// <summary>
        /// Each handle gets a fresh Guid at construction, so two handles with the same tag still
        /// differ by Id.
        /// </summary>
        private sealed class Handle : IMemoryStreamHandle
        {
            #region Instance fields

            private bool _disposed;

            #endregion Instance fields

            #region Instance properties

            /// <summary>
            ///   Unique identifier.
            /// </summary>
            public Guid Id { get; } = Guid.NewGuid();

            /// <summary>
            ///   Gets the encapsulated memory stream.
            /// </summary>
            public MemoryStream Stream { get; }

            /// <summary>
            ///   Gets stream tag.
            /// </summary>
            public string Tag { get; }

            #endregion Instance properties

            #region Constructors

            public Handle(string tag, MemoryStream stream)
            {
                Tag = tag;
                Stream = stream;
            }

            #endregion Constructors

            #region IDisposable methods and variables

            /// <summary>
            /// There is no finalizer, so this is only ever reached with disposing true.
            /// </summary>
            private void Dispose(bool disposing)
            {
                // Guard makes repeated Dispose calls harmless; the stream is disposed at most
                // once.
                if (!_disposed)
                {
                    if (disposing)
                    {
                        // Disposing the handle closes the stream it wraps, so the stream must not
                        // be used after the handle is disposed.
                        Stream?.Dispose();
                    }

                    _disposed = true;
                }
            }

            public void Dispose()
            {
                Dispose(true);
            }

            #endregion IDisposable methods and variables
        }
    }
}
