// Stand-in for the Android platform: Android.Util.IAttributeSet of Mono.Android.
namespace Android.Util
{
    /// <summary>
    /// The attributes of a layout element, handed to a view's constructor when it is inflated.
    /// </summary>
    public interface IAttributeSet
    {
    }
}
