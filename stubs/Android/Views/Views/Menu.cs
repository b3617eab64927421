// Device stand-in: menus (Android.Views.IMenu/IMenuItem/MenuInflater, AndroidX PopupMenu), written from what the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace Android.Views
{
    public interface IMenu
    {
        int Size();
        IMenuItem GetItem(int index);
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        Drawable Icon { get; }
    }

    /// <summary>A menu's items as its menu file lists them.</summary>
    internal sealed partial class MenuItems : IMenu
    {
        internal sealed partial class Item : IMenuItem
        {
            public int ItemId { get; set; }
            public string Title { get; set; }
            public bool Visible { get; set; } = true;
            public Drawable Icon { get; set; }
        }

        internal readonly List<Item> Items = new List<Item>();
        public int Size() => Items.Count;
        public IMenuItem GetItem(int index) => Items[index];
    }

    public partial class MenuInflater : Java.Lang.Object
    {
        readonly Context _context;

        public MenuInflater(Context context) { _context = context; }

        /// <summary>Adds the items of the menu file (also those inside groups) to the menu.</summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            // Every item element is added to one flat list, including the items of nested
            // submenus, which Android would place in a SubMenu instead.
            foreach (var e in LayoutInflater.Load(menuRes).Descendants().Where(e => e.Name.LocalName == "item"))
            {
                var a = new XmlAttributeSet(e);
                ((MenuItems)menu).Items.Add(new MenuItems.Item
                {
                    ItemId = a.IdValue("id"),
                    Title = a.Text("title"),
                    Visible = a.Value("visible") != "false",
                    Icon = a.Value("icon") is string icon ? _context.Resources.GetDrawable(XmlAttributeSet.Reference(icon)) : null,
                });
            }
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public partial class PopupMenu : Java.Lang.Object
    {
        /// <summary>The popup menu on the device's screen, if any.</summary>
        internal static PopupMenu Showing;
        readonly MenuItems _menu = new MenuItems();

        /// <summary>
        /// The anchor and gravity are ignored here, and Show only records the menu as showing
        /// rather than placing it by the anchor.
        /// </summary>
        public PopupMenu(Context context, View anchor, int gravity)
        {
            Context = context;
            MenuInflater = new MenuInflater(context);
        }

        internal Context Context { get; }
        public IMenu Menu => _menu;
        public MenuInflater MenuInflater { get; }
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        internal IEnumerable<MenuItems.Item> VisibleItems => _menu.Items.Where(i => i.Visible);

        public void Show() => Showing = this;

        /// <summary>The user picks the item; the menu closes.</summary>
        internal void Pick(MenuItems.Item item)
        {
            if (Showing == this) Showing = null;
            MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(item));
        }

        public partial class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(IMenuItem item) { Item = item; }
            public IMenuItem Item { get; }
        }
    }
}
