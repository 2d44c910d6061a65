// Stand-in for the host's COM object model (namespace ZWCAD): toolbars kept in memory. Each button a
// plug-in adds is printed on the command line with its macro; typing the macro there runs it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZWCAD
{
    public class ZcadToolbars : IEnumerable
    {
        private readonly List<ZcadToolbar> m_toolbars = new List<ZcadToolbar>();

        internal ZcadToolbars()
        {
        }

        public int Count => m_toolbars.Count;

        public ZcadToolbar Item(object Index) => ComIndex.Find(m_toolbars, Index, t => t.Name);

        public ZcadToolbar Add(string ToolbarName)
        {
            var toolbar = new ZcadToolbar(ToolbarName, this);
            m_toolbars.Add(toolbar);
            return toolbar;
        }

        internal void Remove(ZcadToolbar toolbar) => m_toolbars.Remove(toolbar);

        public IEnumerator GetEnumerator() => m_toolbars.ToList().GetEnumerator();
    }

    public class ZcadToolbar : IZcadToolbar
    {
        private readonly List<ZcadToolbarItem> m_items = new List<ZcadToolbarItem>();
        private readonly ZcadToolbars m_owner;

        internal ZcadToolbar(string name, ZcadToolbars owner)
        {
            Name = name;
            m_owner = owner;
        }

        public string Name { get; set; }

        public bool Visible { get; set; }

        public int Count => m_items.Count;

        public ZcToolbarDockStatus DockStatus { get; private set; } = ZcToolbarDockStatus.zcToolbarFloating;

        public ZcadToolbarItem Item(object Index) => ComIndex.Find(m_items, Index, i => i.Name);

        /// <summary>
        /// FlyoutButton is ignored, so no flyout is ever made; in the host a true value makes the
        /// new button a flyout.
        /// </summary>
        public ZcadToolbarItem AddToolbarButton(object Index, string Name, string HelpString, string Macro, object FlyoutButton) =>
            Insert(Index, new ZcadToolbarItem(Name, HelpString, Macro, false));

        public ZcadToolbarItem AddSeparator(object Index) => Insert(Index, new ZcadToolbarItem("", "", "", true));

        private ZcadToolbarItem Insert(object index, ZcadToolbarItem item)
        {
            m_items.Insert(ComIndex.Clamp(index, m_items.Count), item);
            Console.WriteLine("Toolbar " + Name + ": " + (item.IsSeparator ? "----" : item.Name + " -> " + item.Macro.Trim()));
            return item;
        }

        /// <summary>
        /// Only the status is kept; nothing is docked, as no toolbar is shown.
        /// </summary>
        public void Dock(ZcToolbarDockStatus Side) => DockStatus = Side;

        /// <summary>Takes the toolbar out of its menu group.</summary>
        public void Delete() => m_owner.Remove(this);

        public IEnumerator GetEnumerator() => m_items.ToList().GetEnumerator();
    }
}
