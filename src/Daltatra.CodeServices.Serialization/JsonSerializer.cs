using CodeProject.ObjectPool;
using CodeProject.ObjectPool.Specialized;
using System;
using System.ComponentModel;
using System.IO;

namespace Daltatra.CodeServices.Serialization {

    /// <summary>
    ///   JSON serializer, handing the work on to Newtonsoft.Json.
    /// </summary>
    public sealed class JsonSerializer : AbstractSerializer<JsonSerializerSettings, Newtonsoft.Json.JsonSerializer> {

        private Newtonsoft.Json.JsonSerializer _jsonSerializer;

        /// <summary>
        ///   Builds a new serializer and deserializer.
        /// </summary>
        /// <param name="settings">
        ///   Settings to be used. If null, default settings will be used.
        /// </param>
        /// <param name="memoryStreamPool">
        ///   Memory stream pool. If null, a default instance will be used.
        /// </param>
        public JsonSerializer(JsonSerializerSettings settings, IObjectPool<PooledMemoryStream> memoryStreamPool) : base(settings, memoryStreamPool) {
        }

        #region AbstractSerializer members

        /// <inheritdoc/>
        public override Newtonsoft.Json.JsonSerializer InnerSerializer => _jsonSerializer;

        /// <inheritdoc/>
        protected override bool CanSerializeInternal(Type type) {
            return true;
        }

        /// <inheritdoc/>
        protected override void SerializeToStreamInternal<TObj>(TObj obj, Stream outputStream) {
            using (var writer = new StreamWriter(outputStream, Settings.Encoding, 1024, true)) {
                _jsonSerializer.Serialize(writer, obj);
            }
        }

        /// <inheritdoc/>
        protected override bool CanDeserializeInternal(Type type) {
            return true;
        }

        /// <inheritdoc/>
        protected override object DeserializeFromStreamInternal(Stream inputStream, Type objectType) {
            using (var reader = new StreamReader(inputStream, Settings.Encoding, true, 1024, true)) {
                return _jsonSerializer.Deserialize(reader, objectType);
            }
        }

        /// <inheritdoc/>
        protected override JsonSerializerSettings CheckSettings(JsonSerializerSettings inputSettings) {
            return inputSettings ?? new JsonSerializerSettings();
        }

        /// <inheritdoc/>
        protected override void OnPropertyChangedHandler(object sender, PropertyChangedEventArgs args) {
            _jsonSerializer = Newtonsoft.Json.JsonSerializer.CreateDefault();
        }

        /// <inheritdoc/>
        public override string ConvertByteArrayToString(byte[] bytes, int offset, int count) {
            return Settings.Encoding.GetString(bytes, offset, count);
        }

        /// <inheritdoc/>
        public override byte[] ConvertStringToByteArray(string str) {
            return Settings.Encoding.GetBytes(str);
        }

        #endregion AbstractSerializer members
    }

    /// <summary>
    ///   Settings of <see cref="JsonSerializer"/>.
    /// </summary>
    public class JsonSerializerSettings : ISerializerSettings {

        /// <summary>
        ///   Text encoding; UTF8 without a byte-order mark by default.
        /// </summary>
        public System.Text.Encoding Encoding { get; set; } = Common.Portability.PortableEncoding.UTF8WithoutBOM;
    }
}
