using Daltatra.CodeServices.Common;
using PommaLabs.Thrower;
using System;

namespace Daltatra.CodeServices.Serialization {
    /// <summary>
    ///   Extension methods which help to use XML serialization.
    /// </summary>
    public static class XmlObjectExtensions {

        /// <summary>
        ///   Default XML serializer.
        /// </summary>
        private static readonly XmlSerializer DefaultXmlSerializer = new XmlSerializer();

        /// <summary>
        ///   Serializes given object using XML format.
        /// </summary>
        /// <typeparam name="TObj">Object type.</typeparam>
        /// <param name="obj">Object which will be serialized.</param>
        /// <returns>String which represents the serialized object.</returns>
        public static string ToXmlString<TObj>(this TObj obj) {
            // Refuses with InvalidOperationException any TObj the default serializer could not
            // read back, so only round-trippable types get written.
            Raise.InvalidOperationException.IfNot(DefaultXmlSerializer.CanDeserialize<TObj>());
            return DefaultXmlSerializer.SerializeToString(obj);
        }

        /// <summary>
        ///   Serializes given object using XML format, using a custom
        ///   serializer.
        /// </summary>
        /// <typeparam name="TObj">Object type.</typeparam>
        /// <param name="obj">Object which will be serialized.</param>
        /// <param name="serializerSettings">Serializer settings.</param>
        /// <returns>String which represents the serialized object.</returns>
        public static string ToXmlString<TObj>(this TObj obj, XmlSerializerSettings serializerSettings) {
            Raise.ArgumentNullException.IfIsNull(serializerSettings, nameof(serializerSettings));
            // The check runs against the default serializer, not one built from
            // serializerSettings, so custom settings cannot make a refused type acceptable.
            Raise.InvalidOperationException.IfNot(DefaultXmlSerializer.CanDeserialize<TObj>());
            // A fresh serializer is built on every call, so the given settings never leak into the
            // shared default instance.
            var serializer = new XmlSerializer(serializerSettings);
            return serializer.SerializeToString(obj);
        }
    }
}
