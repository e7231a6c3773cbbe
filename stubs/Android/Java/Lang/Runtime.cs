// Stand-in for the Android platform: java.lang.Runtime as Mono.Android binds it.
namespace Java.Lang
{
    /// <summary>
    /// The Java runtime's memory figures, taken from the .NET garbage collector.
    /// </summary>
    public sealed class Runtime : Object
    {
        private static readonly Runtime _Runtime = new Runtime();

        private Runtime()
        {
        }

        /// <summary>
        /// The one runtime of the process.
        /// </summary>
        public static Runtime GetRuntime()
        {
            return _Runtime;
        }

        /// <summary>
        /// The most memory the heap may grow to, in bytes.
        /// </summary>
        public long MaxMemory()
        {
            return System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
        }

        /// <summary>
        /// The memory the heap holds now, in bytes.
        /// </summary>
        public long TotalMemory()
        {
            return System.GC.GetTotalMemory(false);
        }
    }
}
