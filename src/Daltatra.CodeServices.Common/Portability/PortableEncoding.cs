namespace Daltatra.CodeServices.Common.Portability
{
    using System.Text;

    /// <summary>
    ///   Encodings available on every platform.
    /// </summary>
    public static class PortableEncoding
    {
        /// <summary>
        ///   UTF-8 without a byte-order mark.
        /// </summary>
        public static Encoding UTF8WithoutBOM { get; } = new UTF8Encoding(false);
    }
}
