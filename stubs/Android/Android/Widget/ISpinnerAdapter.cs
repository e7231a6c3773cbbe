// Stand-in for the Android platform: Android.Widget.ISpinnerAdapter of Mono.Android.
namespace Android.Widget
{
    /// <summary>
    /// An adapter for a spinner.
    /// </summary>
    public interface ISpinnerAdapter : IAdapter
    {
    }
}
