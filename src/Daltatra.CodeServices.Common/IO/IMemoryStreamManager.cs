namespace Daltatra.CodeServices.Common.IO
{
    using System.IO;

    /// <summary>
    ///   Manages pool of memory streams. Mimics
    ///   <see href="https://github.com/Microsoft/Microsoft.IO.RecyclableMemoryStream/blob/master/src/MemoryStreamM"/>.
    ///   See <see href="https://www.nuget.org/packages/Microsoft.IO.RecyclableMemoryStream"/> for detailed
    ///   information regarding its usage.
    /// </summary>
    public interface IMemoryStreamManager
    {
        /// <summary>
        ///   Generate a new <see cref="MemoryStream"/> object.
        /// </summary>
        /// <param name="tag">A string identifying this stream for logging and debugging purposes</param>
        IMemoryStreamHandle GetStream(string tag);

        /// <summary>
        ///   Generate a new <see cref="MemoryStream"/> object.
        /// </summary>
        /// <param name="tag">A string identifying this stream for logging and debugging purposes</param>
        /// <param name="buffer">The buffer to start the stream with.</param>
        IMemoryStreamHandle GetStream(string tag, byte[] buffer);

        /// <summary>Generate a new <see cref="MemoryStream"/> object with the given capacity.</summary>
        /// <param name="tag">A string identifying this stream for logging and debugging purposes</param>
        /// <param name="capacity">The minimum desired capacity for the stream.</param>
        IMemoryStreamHandle GetStream(string tag, int capacity);
    }
}
