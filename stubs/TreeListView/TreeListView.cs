// Stand-in for the outside tree-list control (a ListView whose rows are an expandable tree of items),
// which is not served. Only what the plug-in uses: a ListView underneath shows the root items and the
// children of expanded items, indented by level; a double click on an item with children expands or
// collapses it.
using System.Collections;
using System.Collections.Generic;

// CADReactor.cs imports this namespace; the control itself lives in System.Windows.Forms,
// which every file that uses it imports.
namespace TreeListView
{
}

namespace System.Windows.Forms
{
    public class TreeListView : ListView
    {
        private readonly TreeListViewItemCollection m_items;

        public TreeListView()
        {
            m_items = new TreeListViewItemCollection(this, null);
            View = View.Details;
            FullRowSelect = true;
        }

        public new TreeListViewItemCollection Items { get { return m_items; } }

        public new SelectedTreeListViewItemCollection SelectedItems { get { return new SelectedTreeListViewItemCollection(this); } }

        public new TreeListViewItem FocusedItem { get { return base.FocusedItem as TreeListViewItem; } }

        public new TreeListViewItem GetItemAt(int x, int y) { return base.GetItemAt(x, y) as TreeListViewItem; }

        /// <summary>Every checked item of the tree, shown or not, in tree order.</summary>
        public new TreeListViewItem[] CheckedItems
        {
            get
            {
                List<TreeListViewItem> list = new List<TreeListViewItem>();
                foreach (TreeListViewItem item in m_items.AllItems())
                    if (item.Checked) list.Add(item);
                return list.ToArray();
            }
        }

        public void ExpandAll()
        {
            foreach (TreeListViewItem item in m_items.AllItems()) item.m_expanded = true;
            Rebuild();
        }

        public void CollapseAll()
        {
            foreach (TreeListViewItem item in m_items.AllItems()) item.m_expanded = false;
            Rebuild();
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            TreeListViewItem item = FocusedItem;
            if (item != null && item.Items.Count > 0)
            {
                if (item.IsExpanded) item.Collapse(); else item.Expand();
            }
            base.OnDoubleClick(e);
        }

        /// <summary>Shows the root items and, below each expanded item, its children; the focused and
        /// selected items that stay shown keep their state.</summary>
        internal void Rebuild()
        {
            ListViewItem focused = base.FocusedItem;
            List<ListViewItem> selected = new List<ListViewItem>();
            foreach (ListViewItem item in base.SelectedItems) selected.Add(item);
            BeginUpdate();
            base.Items.Clear();
            foreach (TreeListViewItem item in m_items) AddShown(item);
            foreach (ListViewItem item in selected)
                if (item.ListView == this) item.Selected = true;
            if (focused != null && focused.ListView == this) focused.Focused = true;
            EndUpdate();
        }

        private void AddShown(TreeListViewItem item)
        {
            item.IndentCount = item.Level;
            base.Items.Add(item);
            if (!item.IsExpanded) return;
            foreach (TreeListViewItem child in item.Items) AddShown(child);
        }
    }

    public class TreeListViewItem : ListViewItem
    {
        private readonly TreeListViewItemCollection m_items;
        internal bool m_expanded;
        internal TreeListView m_owner;

        public TreeListViewItem() : this(string.Empty) { }

        public TreeListViewItem(string text) : base(text)
        {
            m_items = new TreeListViewItemCollection(null, this);
        }

        public TreeListViewItem(string text, int imageIndex) : this(text)
        {
            ImageIndex = imageIndex;
        }

        public TreeListViewItemCollection Items { get { return m_items; } }

        public TreeListViewItem Parent { get; internal set; }

        public int Level { get { return Parent == null ? 0 : Parent.Level + 1; } }

        public bool IsExpanded { get { return m_expanded; } }

        public TreeListView TreeListView { get { return Parent != null ? Parent.TreeListView : m_owner; } }

        public void Expand() { m_expanded = true; Refresh(); }

        public void Collapse() { m_expanded = false; Refresh(); }

        public void ExpandAll()
        {
            m_expanded = true;
            foreach (TreeListViewItem child in m_items) child.ExpandAll();
            Refresh();
        }

        internal void Refresh()
        {
            TreeListView tree = TreeListView;
            if (tree != null) tree.Rebuild();
        }
    }

    public class TreeListViewItemCollection : IEnumerable<TreeListViewItem>, IEnumerable
    {
        private readonly List<TreeListViewItem> m_list = new List<TreeListViewItem>();
        private readonly TreeListView m_tree;
        private readonly TreeListViewItem m_parent;

        internal TreeListViewItemCollection(TreeListView tree, TreeListViewItem parent)
        {
            m_tree = tree;
            m_parent = parent;
        }

        public int Count { get { return m_list.Count; } }

        public TreeListViewItem this[int index] { get { return m_list[index]; } }

        public TreeListViewItem Add(TreeListViewItem item)
        {
            item.Parent = m_parent;
            item.m_owner = m_tree;
            m_list.Add(item);
            Changed();
            return item;
        }

        public TreeListViewItem Add(string text, int imageIndex)
        {
            return Add(new TreeListViewItem(text, imageIndex));
        }

        public void Remove(TreeListViewItem item)
        {
            if (m_list.Remove(item)) Changed();
        }

        public void Clear()
        {
            m_list.Clear();
            Changed();
        }

        public bool Contains(TreeListViewItem item) { return m_list.Contains(item); }

        public IEnumerator<TreeListViewItem> GetEnumerator() { return m_list.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return m_list.GetEnumerator(); }

        /// <summary>The items of this collection and all their descendants, in tree order.</summary>
        internal IEnumerable<TreeListViewItem> AllItems()
        {
            foreach (TreeListViewItem item in m_list)
            {
                yield return item;
                foreach (TreeListViewItem child in item.Items.AllItems()) yield return child;
            }
        }

        private void Changed()
        {
            if (m_tree != null) m_tree.Rebuild();
            else if (m_parent != null && m_parent.IsExpanded) m_parent.Refresh();
        }
    }

    /// <summary>The selected rows of a TreeListView.</summary>
    public class SelectedTreeListViewItemCollection : IEnumerable
    {
        private readonly TreeListView m_tree;

        internal SelectedTreeListViewItemCollection(TreeListView tree) { m_tree = tree; }

        private ListView.SelectedListViewItemCollection Base { get { return ((ListView)m_tree).SelectedItems; } }

        public int Count { get { return Base.Count; } }

        public TreeListViewItem this[int index] { get { return (TreeListViewItem)Base[index]; } }

        public void Clear() { Base.Clear(); }

        public IEnumerator GetEnumerator() { return Base.GetEnumerator(); }
    }
}
