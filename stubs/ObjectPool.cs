// Stand-in for the object-pool library CodeProject.ObjectPool, which no registry serves here.
// Only the members that this project uses: a real pool of memory streams.

using System;
using System.Collections.Concurrent;
using System.IO;

namespace CodeProject.ObjectPool
{
    /// <summary>
    ///   A pool which hands out objects and takes them back.
    /// </summary>
    public interface IObjectPool<out T> where T : class
    {
        T GetObject();
    }
}

namespace CodeProject.ObjectPool.Specialized
{
    /// <summary>
    ///   A pool of memory streams.
    /// </summary>
    public sealed class MemoryStreamPool : IObjectPool<PooledMemoryStream>
    {
        private readonly ConcurrentBag<PooledMemoryStream> _idle = new ConcurrentBag<PooledMemoryStream>();

        /// <summary>
        ///   The shared default pool.
        /// </summary>
        public static MemoryStreamPool Instance { get; } = new MemoryStreamPool();

        /// <summary>
        ///   Hands out an idle pooled stream, or a new one; it comes back empty.
        /// </summary>
        public PooledMemoryStream GetObject()
        {
            return _idle.TryTake(out var pooled) ? pooled : new PooledMemoryStream(this);
        }

        internal void Return(PooledMemoryStream pooled)
        {
            pooled.MemoryStream.SetLength(0);
            _idle.Add(pooled);
        }
    }

    /// <summary>
    ///   A memory stream owned by a pool; disposing it gives it back to the pool.
    /// </summary>
    public sealed class PooledMemoryStream : IDisposable
    {
        private readonly MemoryStreamPool _pool;

        internal PooledMemoryStream(MemoryStreamPool pool)
        {
            _pool = pool;
        }

        public MemoryStream MemoryStream { get; } = new MemoryStream();

        public void Dispose()
        {
            _pool.Return(this);
        }
    }
}
