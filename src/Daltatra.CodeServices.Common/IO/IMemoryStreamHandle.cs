namespace Daltatra.CodeServices.Common.IO
{
    using System;
    using System.IO;

    /// <summary>
    ///   Handle to a managed memory stream.
    /// </summary>
    public interface IMemoryStreamHandle : IDisposable
    {
        /// <summary>
        ///   Unique identifier.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        ///   Gets the encapsulated memory stream.
        /// </summary>
        MemoryStream Stream { get; }

        /// <summary>
        ///   Gets stream tag.
        /// </summary>
        string Tag { get; }
    }
}
