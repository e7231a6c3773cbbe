// Stand-in for the Android platform: Android.Speech.Tts.LanguageAvailableResult of Mono.Android.
namespace Android.Speech.Tts
{
    /// <summary>
    /// Whether a language can be spoken; the values are Android's.
    /// </summary>
    public enum LanguageAvailableResult
    {
        /// <summary>
        /// The language and country are available.
        /// </summary>
        CountryAvailable = 1
    }
}
