// Stand-in for the Android platform: the menu implementation behind IMenu (Android's
// MenuBuilder).
using System.Collections.Generic;

namespace Android.Views
{
    /// <summary>
    /// A menu's items in order.
    /// </summary>
    internal sealed class MenuBuilder : Java.Lang.Object, IMenu
    {
        /// <summary>
        /// The items, in the order of the menu file.
        /// </summary>
        public List<MenuItemImpl> Items { get; } = new List<MenuItemImpl>();

        /// <summary>
        /// The item with the id, searching submenus too, or null.
        /// </summary>
        public IMenuItem FindItem(int id)
        {
            foreach (MenuItemImpl item in Items)
            {
                if (item.ItemId == id)
                {
                    return item;
                }
                IMenuItem found = item.SubMenu?.FindItem(id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
