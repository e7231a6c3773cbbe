// Stand-in for the Android platform: Android.Content.PM.PackageManager of Mono.Android.
namespace Android.Content.PM
{
    /// <summary>
    /// The device's package manager, which Intent.ResolveActivityInfo consults.
    /// </summary>
    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();

        private PackageManager()
        {
        }
    }
}
