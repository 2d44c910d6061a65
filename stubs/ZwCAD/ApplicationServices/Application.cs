// Stand-in for the host's ZwSoft.ZwCAD.ApplicationServices API: the application (system variables,
// dialogs, menus), its documents and their events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Windows;

namespace ZwSoft.ZwCAD.ApplicationServices
{
    public static class Application
    {
        /// <summary>
        /// Only these application variables exist in this stub, each with a fixed starting value,
        /// so any other name throws in GetSystemVariable and SetSystemVariable, unlike the host,
        /// which knows its full set of system variables.
        /// </summary>
        private static readonly Dictionary<string, object> s_variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            { "ACADPREFIX", AppDomain.CurrentDomain.BaseDirectory }, { "ACADVER", "2021" },
            { "BACKGROUNDPLOT", (short)2 }, { "DBLCLKEDIT", (short)1 }, { "DGNMAPPINGPATH", AppDomain.CurrentDomain.BaseDirectory },
            { "FRAME", (short)3 }, { "IMAGEFRAME", (short)1 }, { "ISAVEBAK", (short)1 }, { "MENUBAR", (short)0 },
            { "NOMUTT", (short)0 }, { "OSMODE", (short)4133 }
        };
        private static ZWCAD.ZcadApplication s_com;

        /// <summary>The host's font folders: its support folder with its SHX fonts, and the Windows font folder (%windir%\fonts).</summary>
        static Application()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(dir, "fonts"));
            foreach (var font in new[] { new[] { "txt.shx", "shapes" }, new[] { "gbcbig.shx", "bigfont" } })
                if (!File.Exists(Path.Combine(dir, font[0])))
                    File.WriteAllText(Path.Combine(dir, font[0]), "AutoCAD-86 " + font[1] + " 1.0\r\n");
            if (Environment.GetEnvironmentVariable("windir") == null)
                Environment.SetEnvironmentVariable("windir", dir);
        }

        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();

        public static Window MainWindow { get; } = new Window();

        /// <summary>The host's COM application object (namespace ZWCAD).</summary>
        public static object ZcadApplication => s_com ?? (s_com = new ZWCAD.ZcadApplication());

        public static object MenuGroups => ((ZWCAD.ZcadApplication)ZcadApplication).MenuGroups;

        public static object MenuBar => ((ZWCAD.ZcadApplication)ZcadApplication).MenuBar;

        /// <summary>
        /// Never raised in this stub, unlike the host, which raises it when the user double-clicks
        /// in the drawing.
        /// </summary>
        public static event BeginDoubleClickEventHandler BeginDoubleClick;

        /// <summary>A system variable: the drawing's own (CTAB, CLAYER, DBMOD, CVPORT) or the application's.</summary>
        public static object GetSystemVariable(string name)
        {
            Database db = DocumentManager.MdiActiveDocument?.Database;
            switch (name.ToUpperInvariant())
            {
                case "CTAB": return db.CurrentLayoutName;
                case "CLAYER": return ((SymbolTableRecord)db.Clayer.Target).Name;
                case "DBMOD": return (short)(db.Modified ? 1 : 0);
                // Gives 2 in model space and 1 in paper space, where the host returns the number
                // of the active viewport.
                case "CVPORT": return (short)(db.TileMode ? 2 : 1);
            }
            object value;
            if (!s_variables.TryGetValue(name, out value))
                throw new ArgumentException("eInvalidInput: " + name);
            return value;
        }

        public static void SetSystemVariable(string name, object value)
        {
            if (name.Equals("CTAB", StringComparison.OrdinalIgnoreCase))
            {
                LayoutManager.Current.CurrentLayout = (string)value;
                return;
            }
            if (name.Equals("CLAYER", StringComparison.OrdinalIgnoreCase))
            {
                DocumentManager.MdiActiveDocument.Database.Clayer = DocumentManager.MdiActiveDocument.Database.Layers[(string)value];
                return;
            }
            object old;
            if (!s_variables.TryGetValue(name, out old) || name.Equals("ACADVER", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("eInvalidInput: " + name);
            // Stores any value with no range check; it only converts to short where the old value
            // was a short. The host rejects values out of a variable's range.
            s_variables[name] = old is short ? Convert.ToInt16(value) : value;
        }

        /// <summary>Shows the message on the command line (the stand-in has no main window to hold a box).</summary>
        public static void ShowAlertDialog(string message) => Console.WriteLine("** " + message);

        public static DialogResult ShowModalDialog(Form formToShow) => formToShow.ShowDialog();

        /// <summary>
        /// The owner and persistSizeAndPosition arguments are ignored here, unlike the host, which
        /// parents the dialog to the owner and can keep its size and position.
        /// </summary>
        public static DialogResult ShowModalDialog(IWin32Window owner, Form formToShow) => formToShow.ShowDialog();

        public static DialogResult ShowModalDialog(IntPtr owner, Form formToShow) => formToShow.ShowDialog();

        public static DialogResult ShowModalDialog(IWin32Window owner, Form formToShow, bool persistSizeAndPosition) => formToShow.ShowDialog();

        public static DialogResult ShowModalDialog(IntPtr owner, Form formToShow, bool persistSizeAndPosition) => formToShow.ShowDialog();

        public static void ShowModelessDialog(Form formToShow) => formToShow.Show();

        public static void ShowModelessDialog(IWin32Window owner, Form formToShow) => formToShow.Show();

        public static void ShowModelessDialog(IntPtr owner, Form formToShow) => formToShow.Show();

        /// <summary>Drags the data onto the drawing: the stand-in's drawing has no window, so the drop lands at once.</summary>
        public static DragDropEffects DoDragDrop(object dragSource, object data, DragDropEffects allowedEffects, DropTarget target)
        {
            var e = new DragEventArgs(new DataObject(data), 0, 0, 0, allowedEffects, allowedEffects);
            target.OnDragEnter(e);
            target.OnDrop(e);
            return e.Effect;
        }
    }

    public delegate void BeginDoubleClickEventHandler(object sender, BeginDoubleClickEventArgs e);

    public class BeginDoubleClickEventArgs : EventArgs
    {
        public BeginDoubleClickEventArgs(Point3d location)
        {
            Location = location;
        }

        public Point3d Location { get; }
    }

    public class DocumentCollection : IEnumerable
    {
        private readonly List<Document> m_documents = new List<Document>();
        private int m_untitled;

        public Document MdiActiveDocument { get; set; }

        public int Count => m_documents.Count;

        public event DocumentCollectionEventHandler DocumentCreated;
        public event DocumentCollectionEventHandler DocumentToBeDestroyed;
        public event DocumentDestroyedEventHandler DocumentDestroyed;

        /// <summary>Opens the drawing at the path and makes it the active document.</summary>
        public Document Open(string fileName) => Open(fileName, false, null);

        public Document Open(string fileName, bool forReadOnly) => Open(fileName, forReadOnly, null);

        public Document Open(string fileName, bool forReadOnly, string password)
        {
            string path = Path.GetFullPath(fileName);
            Document open = m_documents.FirstOrDefault(d => string.Equals(d.Name, path, StringComparison.OrdinalIgnoreCase));
            if (open != null)
                return MdiActiveDocument = open;
            var database = new Database(false, true);
            database.ReadDwgFile(path, FileShare.ReadWrite, true, password ?? "");
            return Activate(new Document(database, path));
        }

        /// <summary>Starts a new, untitled drawing (from the template when it exists).</summary>
        public Document Add(string templateFileName)
        {
            m_untitled++;
            var database = new Database(true, false);
            if (!string.IsNullOrEmpty(templateFileName) && File.Exists(templateFileName))
            {
                database.ReadDwgFile(templateFileName, FileShare.Read, true, "");
                database.Filename = "";
            }
            return Activate(new Document(database, "Drawing" + m_untitled + ".dwg"));
        }

        private Document Activate(Document document)
        {
            m_documents.Add(document);
            MdiActiveDocument = document;
            DocumentCreated?.Invoke(this, new DocumentCollectionEventArgs(document));
            return document;
        }

        internal void Close(Document document)
        {
            DocumentToBeDestroyed?.Invoke(this, new DocumentCollectionEventArgs(document));
            m_documents.Remove(document);
            if (MdiActiveDocument == document)
                MdiActiveDocument = m_documents.LastOrDefault();
            string fileName = document.Name;
            document.Database.Dispose();
            DocumentDestroyed?.Invoke(this, new DocumentDestroyedEventArgs(fileName));
        }

        public IEnumerator GetEnumerator() => m_documents.ToList().GetEnumerator();
    }

    public class Document
    {
        internal Document(Database database, string name)
        {
            Database = database;
            Name = name;
            Editor = new Editor(this);
        }

        public Database Database { get; }

        /// <summary>The full path of an opened drawing; "DrawingN.dwg" for a new one.</summary>
        public string Name { get; internal set; }

        public Editor Editor { get; }

        public Window Window { get; } = new Window();

        public TransactionManager TransactionManager => Database.TransactionManager;

        /// <summary>
        /// Always false in this stub, even for a drawing opened with forReadOnly set, unlike the
        /// host.
        /// </summary>
        public bool IsReadOnly => false;

        internal int LockCount { get; set; }

        public DocumentLock LockDocument() => new DocumentLock(this);

        /// <summary>
        /// Only counts locks: the mode, command names and promptIfFails are ignored, and it never
        /// fails as a host lock can.
        /// </summary>
        public DocumentLock LockDocument(DocumentLockMode lockMode, string globalCommandName, string localCommandName, bool promptIfFails) => new DocumentLock(this);

        /// <summary>Saves the drawing to the file, then closes it.</summary>
        public void CloseAndSave(string fileName)
        {
            Database.SaveAs(fileName, DwgVersion.Current);
            Name = Database.Filename;
            Application.DocumentManager.Close(this);
        }

        public void CloseAndDiscard() => Application.DocumentManager.Close(this);

        /// <summary>Runs the command line once the current command ends.</summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            // wrapUpInactiveDoc and echoCommand are ignored in this stub, unlike the host, where
            // echoCommand decides whether the command is echoed on the command line.
            if (activate)
                Application.DocumentManager.MdiActiveDocument = this;
            ZwCadHost.Host.QueueCommand(command);
        }
    }

    public enum DocumentLockMode
    {
        NotLocked = 0, Read = 1, ProtectedAutoWrite = 2, AutoWrite = 4, Write = 8, ExclusiveWrite = 16
    }

    public sealed class DocumentLock : IDisposable
    {
        private Document m_document;

        internal DocumentLock(Document document)
        {
            m_document = document;
            document.LockCount++;
        }

        public void Dispose()
        {
            if (m_document != null)
                m_document.LockCount--;
            m_document = null;
        }
    }

    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);

    public class DocumentCollectionEventArgs : EventArgs
    {
        internal DocumentCollectionEventArgs(Document document)
        {
            Document = document;
        }

        public Document Document { get; }
    }

    public delegate void DocumentDestroyedEventHandler(object sender, DocumentDestroyedEventArgs e);

    public class DocumentDestroyedEventArgs : EventArgs
    {
        internal DocumentDestroyedEventArgs(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }
    }
}
