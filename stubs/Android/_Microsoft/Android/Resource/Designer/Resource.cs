// Stand-in for the Android platform: the base class of the Resource classes of Android
// libraries, which the Android build generates.
namespace _Microsoft.Android.Resource.Designer
{
    /// <summary>
    /// Empty base of the library parts' Resource classes.
    /// </summary>
    public class Resource
    {
    }
}
