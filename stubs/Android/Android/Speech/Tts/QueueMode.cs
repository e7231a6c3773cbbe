// Stand-in for the Android platform: Android.Speech.Tts.QueueMode of Mono.Android.
namespace Android.Speech.Tts
{
    /// <summary>
    /// How new speech joins the queue; the values are Android's.
    /// </summary>
    public enum QueueMode
    {
        /// <summary>
        /// Replaces what is queued.
        /// </summary>
        Flush = 0,

        /// <summary>
        /// Goes after what is queued.
        /// </summary>
        Add = 1
    }
}
