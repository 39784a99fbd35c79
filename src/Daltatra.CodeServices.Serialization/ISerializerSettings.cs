namespace Daltatra.CodeServices.Serialization {

    /// <summary>
    ///   Marks the settings of a serializer.
    /// </summary>
    public interface ISerializerSettings {
    }
}
