namespace Daltatra.CodeServices.Common.IO
{
    /// <summary>
    ///   The underlying implementation which will be used.
    /// </summary>
    public static class DefaultMemoryStreamManager
    {
        /// <summary>
        ///   Gets a default memory stream manager instance.
        /// </summary>
        public static IMemoryStreamManager Instance => NewInstanceMemoryStreamManager.Instance;
    }
}
