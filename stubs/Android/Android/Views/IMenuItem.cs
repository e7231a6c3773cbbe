// Stand-in for the Android platform: Android.Views.IMenuItem of Mono.Android.
namespace Android.Views
{
    /// <summary>
    /// An item of a menu.
    /// </summary>
    public interface IMenuItem
    {
        /// <summary>
        /// The item's id.
        /// </summary>
        int ItemId { get; }

        /// <summary>
        /// Sets the title to a string resource; returns the item.
        /// </summary>
        IMenuItem SetTitle(int title);

        /// <summary>
        /// Enables or disables the item; returns the item.
        /// </summary>
        IMenuItem SetEnabled(bool enabled);
    }
}
