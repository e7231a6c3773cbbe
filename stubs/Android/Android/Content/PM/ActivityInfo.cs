// Stand-in for the Android platform: Android.Content.PM.ActivityInfo of Mono.Android.
namespace Android.Content.PM
{
    /// <summary>
    /// Describes an activity that handles an intent.
    /// </summary>
    public class ActivityInfo : Java.Lang.Object
    {
        internal ActivityInfo(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The activity's class name.
        /// </summary>
        internal string Name { get; }
    }
}
