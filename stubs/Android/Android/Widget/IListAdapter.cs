// Stand-in for the Android platform: Android.Widget.IListAdapter of Mono.Android.
namespace Android.Widget
{
    /// <summary>
    /// An adapter for a list.
    /// </summary>
    public interface IListAdapter : IAdapter
    {
    }
}
