using System.IO;

namespace Daltatra.CodeServices.Serialization {

    /// <summary>
    ///   Serializes objects to a format and back.
    /// </summary>
    public interface ISerializer {

        /// <summary>
        ///   Whether objects of type <typeparamref name="TObj"/> can be serialized.
        /// </summary>
        bool CanSerialize<TObj>();

        /// <summary>
        ///   Whether objects of type <typeparamref name="TObj"/> can be deserialized.
        /// </summary>
        bool CanDeserialize<TObj>();

        /// <summary>
        ///   Serializes <paramref name="obj"/> into <paramref name="outputStream"/>.
        /// </summary>
        void SerializeToStream<TObj>(TObj obj, Stream outputStream);

        /// <summary>
        ///   Deserializes an object of type <typeparamref name="TObj"/> from <paramref name="inputStream"/>.
        /// </summary>
        TObj DeserializeFromStream<TObj>(Stream inputStream);

        /// <summary>
        ///   Serializes <paramref name="obj"/> into a byte array.
        /// </summary>
        byte[] SerializeToBytes<TObj>(TObj obj);

        /// <summary>
        ///   Deserializes an object of type <typeparamref name="TObj"/> from <paramref name="bytes"/>.
        /// </summary>
        TObj DeserializeFromBytes<TObj>(byte[] bytes);

        /// <summary>
        ///   Serializes <paramref name="obj"/> into a string.
        /// </summary>
        string SerializeToString<TObj>(TObj obj);
    }
}
