// Stand-in for the Android platform: Android.Runtime.ResourceIdManager of Mono.Android.
namespace Android.Runtime
{
    /// <summary>
    /// Loads resource ids into library Resource classes on Android; the stand-in's ids are
    /// constants already, so there is nothing to load.
    /// </summary>
    public static class ResourceIdManager
    {
        /// <summary>
        /// Does nothing.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}
