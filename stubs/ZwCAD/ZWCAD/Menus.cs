// Stand-in for the host's COM object model (namespace ZWCAD): menu groups, popup menus and the menu
// bar, kept in memory. Each item a plug-in adds is printed on the command line with its macro; typing
// the macro there runs it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZWCAD
{
    /// <summary>Where a COM collection puts an item given at Index: a position from 0, clamped to the end.</summary>
    internal static class ComIndex
    {
        internal static int Clamp(object index, int count) => Math.Max(0, Math.Min(Convert.ToInt32(index), count));

        internal static T Find<T>(IList<T> items, object index, Func<T, string> name) =>
            index is string text ? items.First(i => string.Equals(name(i), text, StringComparison.OrdinalIgnoreCase)) : items[Convert.ToInt32(index)];
    }

    public class ZcadMenuGroups : IEnumerable
    {
        private readonly List<ZcadMenuGroup> m_groups = new List<ZcadMenuGroup>();

        internal ZcadMenuGroups(ZcadMenuGroup mainGroup)
        {
            m_groups.Add(mainGroup);
        }

        public int Count => m_groups.Count;

        public ZcadMenuGroup Item(object Index) => ComIndex.Find(m_groups, Index, g => g.Name);

        public IEnumerator GetEnumerator() => m_groups.ToList().GetEnumerator();
    }

    public class ZcadMenuGroup
    {
        internal ZcadMenuGroup(string name, ZcadMenuBar menuBar)
        {
            Name = name;
            Menus = new ZcadPopupMenus(menuBar);
            Toolbars = new ZcadToolbars();
        }

        public string Name { get; }
        public ZcadPopupMenus Menus { get; }
        public ZcadToolbars Toolbars { get; }
    }

    public class ZcadPopupMenus : IEnumerable
    {
        private readonly List<ZcadPopupMenu> m_menus = new List<ZcadPopupMenu>();
        private readonly ZcadMenuBar m_menuBar;

        internal ZcadPopupMenus(ZcadMenuBar menuBar)
        {
            m_menuBar = menuBar;
        }

        public int Count => m_menus.Count;

        public ZcadPopupMenu Item(object Index) => ComIndex.Find(m_menus, Index, m => m.Name);

        public ZcadPopupMenu Add(string MenuName)
        {
            var menu = new ZcadPopupMenu(MenuName, m_menuBar);
            m_menus.Add(menu);
            return menu;
        }

        public IEnumerator GetEnumerator() => m_menus.ToList().GetEnumerator();
    }

    public class ZcadMenuBar : IEnumerable
    {
        internal readonly List<ZcadPopupMenu> Menus = new List<ZcadPopupMenu>();

        internal ZcadMenuBar()
        {
        }

        public int Count => Menus.Count;

        public ZcadPopupMenu Item(object Index) => ComIndex.Find(Menus, Index, m => m.Name);

        public IEnumerator GetEnumerator() => Menus.ToList().GetEnumerator();
    }

    public class ZcadPopupMenu : IEnumerable
    {
        private readonly List<ZcadPopupMenuItem> m_items = new List<ZcadPopupMenuItem>();
        private readonly ZcadMenuBar m_menuBar;

        internal ZcadPopupMenu(string name, ZcadMenuBar menuBar)
        {
            Name = name;
            m_menuBar = menuBar;
        }

        public string Name { get; }

        public int Count => m_items.Count;

        public bool OnMenuBar => m_menuBar.Menus.Contains(this);

        public ZcadPopupMenuItem Item(object Index) => ComIndex.Find(m_items, Index, i => i.Label);

        public ZcadPopupMenuItem AddMenuItem(object Index, string Label, string Macro) => Insert(Index, new ZcadPopupMenuItem(Label, Macro, null));

        public ZcadPopupMenuItem AddSeparator(object Index) => Insert(Index, new ZcadPopupMenuItem("", "", null));

        public ZcadPopupMenu AddSubMenu(object Index, string Label)
        {
            var menu = new ZcadPopupMenu(Label, m_menuBar);
            Insert(Index, new ZcadPopupMenuItem(Label, "", menu));
            return menu;
        }

        private ZcadPopupMenuItem Insert(object index, ZcadPopupMenuItem item)
        {
            m_items.Insert(ComIndex.Clamp(index, m_items.Count), item);
            Console.WriteLine("Menu " + Name + ": " + (item.Type == ZcMenuItemType.zcMenuSeparatorItem ? "----" : item.Label + (item.Macro.Length > 0 ? " -> " + item.Macro.Trim() : "")));
            return item;
        }

        public void InsertInMenuBar(object Index)
        {
            if (!OnMenuBar)
                m_menuBar.Menus.Insert(ComIndex.Clamp(Index, m_menuBar.Menus.Count), this);
        }

        public void RemoveFromMenuBar() => m_menuBar.Menus.Remove(this);

        public IEnumerator GetEnumerator() => m_items.ToList().GetEnumerator();
    }

    public enum ZcMenuItemType
    {
        zcMenuItem = 0, zcMenuSeparatorItem = 1, zcMenuSubMenu = 2
    }

    public class ZcadPopupMenuItem
    {
        internal ZcadPopupMenuItem(string label, string macro, ZcadPopupMenu subMenu)
        {
            Label = label;
            Macro = macro ?? "";
            SubMenu = subMenu;
            Type = subMenu != null ? ZcMenuItemType.zcMenuSubMenu : label.Length == 0 ? ZcMenuItemType.zcMenuSeparatorItem : ZcMenuItemType.zcMenuItem;
        }

        public string Label { get; set; }
        public string Macro { get; set; }
        public ZcadPopupMenu SubMenu { get; }
        public ZcMenuItemType Type { get; }
    }
}
