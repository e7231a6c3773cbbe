// Stand-in for the Android platform: Android.Views.MenuInflater of Mono.Android.
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;

namespace Android.Views
{
    /// <summary>
    /// Fills menus from the app's menu files (menu/NAME.xml): &lt;item&gt;s with id, title,
    /// enabled and visible, inside &lt;group&gt;s or holding a submenu.
    /// </summary>
    public class MenuInflater : Java.Lang.Object
    {
        /// <summary>
        /// The context is ignored; files are looked up through the static resource table.
        /// </summary>
        internal MenuInflater(Context context)
        {
        }

        /// <summary>
        /// Adds the menu file's items to the menu.
        /// </summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            string type;
            string name;
            if (!ResourceTable.TryGetName(menuRes, out type, out name) || type != "menu")
            {
                throw new Resources.NotFoundException("Resource ID #0x" + menuRes.ToString("x") + " is not a menu");
            }
            string file = ResourceTable.FindFile("menu", name);
            if (file == null)
            {
                throw new Resources.NotFoundException("File res/menu/" + name + ".xml not found");
            }
            // Only this stub's own menus are accepted; any other IMenu fails the cast, whereas
            // Android fills any Menu.
            AddItems(XDocument.Load(file).Root, (MenuBuilder)menu, true, true);
        }

        private static void AddItems(XElement parent, MenuBuilder menu, bool enabled, bool visible)
        {
            foreach (XElement element in parent.Elements())
            {
                LayoutAttributes attributes = new LayoutAttributes(element);
                if (element.Name.LocalName == "group")
                {
                    AddItems(element, menu, attributes.GetBoolean("enabled") ?? enabled, attributes.GetBoolean("visible") ?? visible);
                }
                else if (element.Name.LocalName == "item")
                {
                    MenuItemImpl item = new MenuItemImpl(attributes.GetId("id"), attributes.GetText("title") ?? string.Empty);
                    item.Enabled = attributes.GetBoolean("enabled") ?? enabled;
                    item.Visible = attributes.GetBoolean("visible") ?? visible;
                    XElement subMenu = element.Element("menu");
                    if (subMenu != null)
                    {
                        item.SubMenu = new MenuBuilder();
                        AddItems(subMenu, item.SubMenu, true, true);
                    }
                    menu.Items.Add(item);
                }
            }
        }
    }
}
