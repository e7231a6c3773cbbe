// Stand-in for the Android platform: the menu item implementation behind IMenuItem (Android's
// MenuItemImpl).
using Android.App;

namespace Android.Views
{
    /// <summary>
    /// A menu item's id, title, state and submenu.
    /// </summary>
    internal sealed class MenuItemImpl : Java.Lang.Object, IMenuItem
    {
        public MenuItemImpl(int id, string title)
        {
            ItemId = id;
            Title = title;
        }

        /// <summary>
        /// The item's id.
        /// </summary>
        public int ItemId { get; }

        /// <summary>
        /// The title shown.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Whether the item can be chosen.
        /// </summary>
        public bool Enabled { get; set; } = true;

        /// <summary>
        /// Whether the item is shown.
        /// </summary>
        public bool Visible { get; set; } = true;

        /// <summary>
        /// The submenu, or null.
        /// </summary>
        public MenuBuilder SubMenu { get; set; }

        /// <summary>
        /// Sets the title to a string resource.
        /// </summary>
        public IMenuItem SetTitle(int title)
        {
            Title = ActivityThread.Resources.GetString(title);
            return this;
        }

        /// <summary>
        /// Enables or disables the item.
        /// </summary>
        public IMenuItem SetEnabled(bool enabled)
        {
            Enabled = enabled;
            return this;
        }
    }
}
