using CodeProject.ObjectPool;
using CodeProject.ObjectPool.Specialized;
using System;
using System.ComponentModel;
using System.IO;

namespace Daltatra.CodeServices.Serialization {

    /// <summary>
    ///   Base class of the serializers: the public calls stand behind the abstract members that
    ///   each serializer overrides.
    /// </summary>
    /// <typeparam name="TSettings">Settings type.</typeparam>
    /// <typeparam name="TInner">Type of the serializer which does the work.</typeparam>
    public abstract class AbstractSerializer<TSettings, TInner> : ISerializer where TSettings : ISerializerSettings {

        private readonly IObjectPool<PooledMemoryStream> _memoryStreamPool;

        /// <summary>
        ///   Builds a new serializer.
        /// </summary>
        /// <param name="settings">Settings, checked by <see cref="CheckSettings"/>.</param>
        /// <param name="memoryStreamPool">
        ///   Memory stream pool. If null, a default instance will be used.
        /// </param>
        protected AbstractSerializer(TSettings settings, IObjectPool<PooledMemoryStream> memoryStreamPool) {
            Settings = CheckSettings(settings);
            _memoryStreamPool = memoryStreamPool ?? MemoryStreamPool.Instance;
            OnPropertyChangedHandler(this, new PropertyChangedEventArgs(nameof(Settings)));
        }

        /// <summary>
        ///   Settings in use.
        /// </summary>
        public TSettings Settings { get; }

        /// <summary>
        ///   The serializer which does the work.
        /// </summary>
        public abstract TInner InnerSerializer { get; }

        #region ISerializer members

        /// <inheritdoc/>
        public bool CanSerialize<TObj>() {
            return CanSerializeInternal(typeof(TObj));
        }

        /// <inheritdoc/>
        public bool CanDeserialize<TObj>() {
            return CanDeserializeInternal(typeof(TObj));
        }

        /// <inheritdoc/>
        public void SerializeToStream<TObj>(TObj obj, Stream outputStream) {
            SerializeToStreamInternal(obj, outputStream);
        }

        /// <inheritdoc/>
        public TObj DeserializeFromStream<TObj>(Stream inputStream) {
            return (TObj) DeserializeFromStreamInternal(inputStream, typeof(TObj));
        }

        /// <inheritdoc/>
        public byte[] SerializeToBytes<TObj>(TObj obj) {
            using (var pooledStream = _memoryStreamPool.GetObject()) {
                SerializeToStreamInternal(obj, pooledStream.MemoryStream);
                return pooledStream.MemoryStream.ToArray();
            }
        }

        /// <inheritdoc/>
        public TObj DeserializeFromBytes<TObj>(byte[] bytes) {
            using (var inputStream = new MemoryStream(bytes)) {
                return DeserializeFromStream<TObj>(inputStream);
            }
        }

        /// <inheritdoc/>
        public string SerializeToString<TObj>(TObj obj) {
            var bytes = SerializeToBytes(obj);
            return ConvertByteArrayToString(bytes, 0, bytes.Length);
        }

        #endregion ISerializer members

        #region Abstract members

        protected abstract bool CanSerializeInternal(Type type);

        protected abstract bool CanDeserializeInternal(Type type);

        protected abstract void SerializeToStreamInternal<TObj>(TObj obj, Stream outputStream);

        protected abstract object DeserializeFromStreamInternal(Stream inputStream, Type objectType);

        /// <summary>
        ///   Returns the settings to use, given the ones passed to the constructor.
        /// </summary>
        protected abstract TSettings CheckSettings(TSettings inputSettings);

        /// <summary>
        ///   Called once the settings are in place.
        /// </summary>
        protected abstract void OnPropertyChangedHandler(object sender, PropertyChangedEventArgs args);

        /// <summary>
        ///   Turns serialized bytes into a string.
        /// </summary>
        public abstract string ConvertByteArrayToString(byte[] bytes, int offset, int count);

        /// <summary>
        ///   Turns a string into serialized bytes.
        /// </summary>
        public abstract byte[] ConvertStringToByteArray(string str);

        #endregion Abstract members
    }
}
