// The CAD helpers. MenuManager imports the namespace CADBase; every caller names the helpers
// CADBase.X from a namespace under MelleRia, so the helpers are the class MelleRia.CADBase, which
// such callers find before the namespace.
using System;
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace CADBase
{
}

namespace MelleRia
{
    /// <summary>Drawings, documents and views.</summary>
    public static partial class CADBase
    {
        /// <summary>The host's COM application (documents, menu groups).</summary>
        public static ZWCAD.ZcadApplication CadApp => (ZWCAD.ZcadApplication)Application.ZcadApplication;

        /// <summary>The open document of the drawing file, or null.</summary>
        public static Document IsDwgOpen(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return null;
            string full = System.IO.Path.GetFullPath(filePath);
            foreach (Document doc in Application.DocumentManager)
                if (string.Equals(System.IO.Path.GetFullPath(doc.Name), full, StringComparison.OrdinalIgnoreCase))
                    return doc;
            return null;
        }

        /// <summary>Opens the drawing and makes it active; null when it cannot be opened.</summary>
        public static Document OpenDwg(string filePath, bool readOnly)
        {
            try
            {
                return Application.DocumentManager.Open(filePath, readOnly);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>A new drawing from the default template, made active.</summary>
        public static Document NewDwg() => Application.DocumentManager.Add("zwcadiso.dwt");

        /// <summary>Opens a new default drawing, so that a document stays open while others are closed.</summary>
        public static void OpenDefDwg() => NewDwg();

        public static void ActiveDocment(Document doc) => Application.DocumentManager.MdiActiveDocument = doc;

        /// <summary>Closes the document, saving it to its file first when asked.</summary>
        public static void CloseAndSave(Document doc, bool isSave)
        {
            if (isSave)
                doc.CloseAndSave(doc.Name);
            else
                doc.CloseAndDiscard();
        }

        /// <summary>Gives the keyboard focus to the window.</summary>
        public static void SetFocus(IntPtr hWnd) => Control.FromHandle(hWnd)?.Focus();

        public static DialogResult ShowModalDialog(Form form) => Application.ShowModalDialog(form);

        /// <summary>Shows the box of the two points in the active document, enlarged by the factor.</summary>
        public static void Zoom(Point3d pt1, Point3d pt2, double factor)
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            ViewTableRecord view = ed.GetCurrentView();
            view.CenterPoint = new Point2d((pt1.X + pt2.X) / 2, (pt1.Y + pt2.Y) / 2);
            view.Width = Math.Abs(pt2.X - pt1.X) * factor;
            view.Height = Math.Abs(pt2.Y - pt1.Y) * factor;
            ed.SetCurrentView(view);
        }

        public static void ZoomInCurrentDocument(Point3d pt1, Point3d pt2, double factor) => Zoom(pt1, pt2, factor);

        /// <summary>Runs the work in a transaction of the drawing and commits it.</summary>
        private static void Run(Database db, Action<Transaction> work)
        {
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                work(trans);
                trans.Commit();
            }
        }

        /// <summary>The open document's database of the file, else the file read into a side database.</summary>
        private static Database ReadDrawing(string filePath, out bool isSide)
        {
            Document doc = IsDwgOpen(filePath);
            isSide = doc == null;
            if (doc != null)
                return doc.Database;
            var db = new Database(false, true);
            db.ReadDwgFile(filePath, System.IO.FileShare.ReadWrite, true, "");
            db.CloseInput(true);
            return db;
        }
    }
}
