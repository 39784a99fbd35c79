using CodeProject.ObjectPool;
using CodeProject.ObjectPool.Specialized;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Daltatra.CodeServices.Serialization {

    [CLSCompliant(false)]
    public sealed class XmlSerializer : AbstractSerializer<XmlSerializerSettings, Polenter.Serialization.SharpSerializer> {

        private Polenter.Serialization.SharpSerializer _sharpSerializer;

        /// <summary>
        ///   Builds a new serializer and deserializer, customizable by using
        ///   the given <paramref name="settings"/>. Please do not use a
        ///   singleton design pattern approch for creating and using this
        ///   serializer, since it is intrinsically a stateless object and its
        ///   creation is therefore cheap.
        /// </summary>
        /// <param name="settings">
        ///   Settings to be used. If not specified or null, default settings
        ///   will be used.
        /// </param>
        /// <param name="memoryStreamPool">
        ///   Memory steam pool. If not specified or null, a default instance
        ///   will be used.
        /// </param>
        [SuppressMessage("Microsoft.Performance", "CA1810")]
        public XmlSerializer(XmlSerializerSettings settings = null, IObjectPool<PooledMemoryStream> memoryStreamPool = null) : base(settings, memoryStreamPool) {
        }

        #region AbstractSerializer members

        /// <inheritdoc/>
        public override Polenter.Serialization.SharpSerializer InnerSerializer => _sharpSerializer;

        /// <inheritdoc/>
        protected override bool CanSerializeInternal(Type type) {
            // Value types always pass. A class needs at least one public constructor of any arity.
            // Interfaces never pass, since IsClass is false for them.
            return type.IsValueType || (type.IsClass && type.GetConstructors().Any(c => c.IsPublic));
        }

        /// <inheritdoc/>
        protected override void SerializeToStreamInternal<TObj>(TObj obj, Stream outputStream) {
            // Raw Polenter.SharpSerializer does not support null serialization,
            // therefore we must build a suitable simulacrum.
            if (!ReferenceEquals(obj, null)) {
                _sharpSerializer.Serialize(obj, outputStream);
            } else {
                // The marker is written in place of null and turned back into null when read, so a
                // null round-trips as null.
                _sharpSerializer.Serialize(new NullObject(), outputStream);
            }
        }

        /// <inheritdoc/>
        protected override bool CanDeserializeInternal(Type type) {
            return type.IsValueType || (type.IsClass && type.GetConstructors().Any(c => c.IsPublic));
        }

        protected override object DeserializeFromStreamInternal(Stream inputStream, Type objectType) {
            // The stream is read without regard to objectType. The type is checked only
            // afterwards.
            var outputObject = _sharpSerializer.Deserialize(inputStream);
            // Check if it is our null simulacrum.
            if (outputObject is NullObject) {
                return null;
            }
            // Assert that the deserialized type equals to the explicitly specified one.
            else if (objectType.IsInstanceOfType(outputObject)) {
                return outputObject;
            } else {
                throw new InvalidCastException();
            }
        }

        /// <inheritdoc/>
        protected override XmlSerializerSettings CheckSettings(XmlSerializerSettings inputSettings) {
            // Null settings become a default instance, so Settings is never null afterwards.
            return inputSettings ?? new XmlSerializerSettings();
        }

        /// <inheritdoc/>
        protected override void OnPropertyChangedHandler(object sender, PropertyChangedEventArgs args) {
            // The inner serializer is rebuilt on every settings change, so it always reflects the
            // current Settings.Inner.
            _sharpSerializer = new Polenter.Serialization.SharpSerializer(Settings.Inner);
        }

        /// <inheritdoc/>
        public override string ConvertByteArrayToString(byte[] bytes, int offset, int count) {
            // Both conversions use Settings.Encoding. Changing it between writing and reading
            // corrupts the strings.
            return Settings.Encoding.GetString(bytes, offset, count);
        }

        /// <inheritdoc/>
        public override byte[] ConvertStringToByteArray(string str) {
            return Settings.Encoding.GetBytes(str);
        }

        #endregion AbstractSerializer members

        /// <summary>
        /// Being private, this type cannot match any caller type, so a deserialized instance can
        /// only be the null marker.
        /// </summary>
        private struct NullObject {
        }
    }
}
