/*
 * Makes the Android resource constants (layouts, view ids, drawables) used here available as
 * `CaltaNo.Resource`.
 */
namespace CaltaNo
{
    public class Resource : _Microsoft.Android.Resource.Designer.ResourceConstant
    {
    }
}
