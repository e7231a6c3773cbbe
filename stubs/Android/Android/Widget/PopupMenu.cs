// Stand-in for the Android platform: Android.Widget.PopupMenu of Mono.Android.
using System;
using Android.App;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A menu shown at a view. While shown it is the activity thread's open popup, whose items
    /// the host's menu command picks.
    /// </summary>
    public class PopupMenu : Java.Lang.Object
    {
        private readonly Context _Context;
        private readonly MenuBuilder _Menu = new MenuBuilder();

        /// <summary>
        /// Creates an empty popup menu at the anchor view.
        /// </summary>
        public PopupMenu(Context context, View anchor)
        {
            _Context = context;
            Anchor = anchor;
        }

        /// <summary>
        /// Raised when the user picks an item.
        /// </summary>
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        /// <summary>
        /// The view the menu is shown at.
        /// </summary>
        internal View Anchor { get; }

        /// <summary>
        /// The menu's items.
        /// </summary>
        internal MenuBuilder Items => _Menu;

        /// <summary>
        /// Adds the items of the menu resource.
        /// </summary>
        public void Inflate(int menuRes)
        {
            new MenuInflater(_Context).Inflate(menuRes, _Menu);
        }

        /// <summary>
        /// Shows the menu.
        /// </summary>
        public void Show()
        {
            ActivityThread.OpenPopup = this;
        }

        /// <summary>
        /// Closes the menu.
        /// </summary>
        public void Dismiss()
        {
            if (ActivityThread.OpenPopup == this)
            {
                ActivityThread.OpenPopup = null;
            }
        }

        /// <summary>
        /// Picks the item as the user would: closes the menu and raises MenuItemClick; true when
        /// a handler handled it.
        /// </summary>
        internal bool PerformItemClick(IMenuItem item)
        {
            Dismiss();
            EventHandler<MenuItemClickEventArgs> handlers = MenuItemClick;
            if (handlers == null)
            {
                return false;
            }
            MenuItemClickEventArgs args = new MenuItemClickEventArgs(true, item);
            handlers(this, args);
            return args.Handled;
        }

        /// <summary>
        /// Arguments of MenuItemClick.
        /// </summary>
        public class MenuItemClickEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public MenuItemClickEventArgs(bool handled, IMenuItem item)
            {
                Handled = handled;
                Item = item;
            }

            /// <summary>
            /// Whether the pick was handled; set on entry.
            /// </summary>
            public bool Handled { get; set; }

            /// <summary>
            /// The item picked.
            /// </summary>
            public IMenuItem Item { get; }
        }
    }
}
