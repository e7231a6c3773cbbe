// Stand-in for the Android platform: Android.Views.IMenu of Mono.Android.
namespace Android.Views
{
    /// <summary>
    /// An options or popup menu.
    /// </summary>
    public interface IMenu
    {
        /// <summary>
        /// The item with the id, searching submenus too, or null.
        /// </summary>
        IMenuItem FindItem(int id);
    }
}
