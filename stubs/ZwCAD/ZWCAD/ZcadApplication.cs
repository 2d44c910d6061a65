// Stand-in for the host's COM object model (namespace ZWCAD): the application, its documents and
// its menu groups and menu bar.
using System;
using System.Collections;
using System.Linq;
using ZwSoft.ZwCAD.ApplicationServices;

namespace ZWCAD
{
    public class ZcadApplication
    {
        /// <summary>
        /// The host builds its menu bar from the menu files it has loaded, while this stub always
        /// starts with these eleven menus, all in one group named ZWCAD, in this order.
        /// </summary>
        private static readonly string[] s_hostMenus = { "File", "Edit", "View", "Insert", "Format", "Tools", "Draw", "Dimension", "Modify", "Window", "Help" };

        internal ZcadApplication()
        {
            MenuBar = new ZcadMenuBar();
            var group = new ZcadMenuGroup("ZWCAD", MenuBar);
            MenuGroups = new ZcadMenuGroups(group);
            foreach (string name in s_hostMenus)
                group.Menus.Add(name).InsertInMenuBar(MenuBar.Count);
        }

        public ZcadDocument ActiveDocument
        {
            get
            {
                Document document = Application.DocumentManager.MdiActiveDocument;
                return document == null ? null : new ZcadDocument(document);
            }
        }

        public IZcadDocuments Documents { get; } = new ZcadDocuments();

        public ZcadMenuGroups MenuGroups { get; }

        public ZcadMenuBar MenuBar { get; }
    }

    /// <summary>The open drawings.</summary>
    public class ZcadDocuments : IZcadDocuments
    {
        internal ZcadDocuments()
        {
        }

        public int Count => Application.DocumentManager.Count;

        /// <summary>By position (from 0) or by name.</summary>
        public ZcadDocument Item(object Index)
        {
            Document[] documents = Application.DocumentManager.Cast<Document>().ToArray();
            Document document = Index is string name
                ? documents.First(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(System.IO.Path.GetFileName(d.Name), name, StringComparison.OrdinalIgnoreCase))
                : documents[Convert.ToInt32(Index)];
            return new ZcadDocument(document);
        }

        public ZcadDocument Open(string File, object ReadOnly, object Password) =>
            new ZcadDocument(Application.DocumentManager.Open(File, ReadOnly is bool && (bool)ReadOnly, Password as string));

        public IEnumerator GetEnumerator() => Application.DocumentManager.Cast<Document>().Select(d => new ZcadDocument(d)).ToList().GetEnumerator();
    }
}
