// Stand-in for the Android platform: Android.Icu.Text.ListFormatter of Mono.Android.
namespace Android.Icu.Text
{
    /// <summary>
    /// Formats lists of items as text; the app only imports it.
    /// </summary>
    public sealed class ListFormatter : Java.Lang.Object
    {
        private ListFormatter()
        {
        }
    }
}
