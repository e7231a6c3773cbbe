// Stand-in for the Android platform: Android.Speech.Tts.OperationResult of Mono.Android.
namespace Android.Speech.Tts
{
    /// <summary>
    /// The outcome of a speech operation; the values are Android's.
    /// </summary>
    public enum OperationResult
    {
        /// <summary>
        /// It failed.
        /// </summary>
        Error = -1,

        /// <summary>
        /// It succeeded.
        /// </summary>
        Success = 0
    }
}
