/*
 * Tests the drawing helpers of CADBase on ZWCAD databases built in memory or saved to a temp
 * folder. It covers finding frame block references per layout, converting sheet sizes into A1
 * counts, reading and repointing external reference paths, and point-in-rectangle checks. The
 * ModelSpace and Insert helpers build the drawing inside one transaction, which is committed
 * before CADBase reads it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using Xunit;

namespace MelleRia.Cad.PlugIn.Tests
{
    using CAD = MelleRia.CADBase; // here, before the namespace MelleRia.CAD

    public class CADBaseTests
    {
        [Fact]
        public void FramesAreFoundPerLayoutAndCountedInA1()
        {
            var db = new Database(true, true);
            ObjectId a1, a3;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var layouts = (DBDictionary)tr.GetObject(db.LayoutDictionaryId, OpenMode.ForRead);
                ObjectId paper = ((Layout)tr.GetObject(layouts.GetAt("Layout1"), OpenMode.ForRead)).BlockTableRecordId;
                // Frames are recognised by block name: the two "_GW" blocks count as frames, while
                // TREE sits on the same layout to show that other blocks are skipped.
                a1 = Insert(tr, db, "G_T_A1_GW", ModelSpace(tr, db));
                a3 = Insert(tr, db, "G_T_A3+1/2_GW", paper);
                Insert(tr, db, "TREE", paper);
                tr.Commit();
            }
            Dictionary<string, List<ObjectId>> frames = CAD.GetAllLayoutFrameID(db);
            // The result has one entry per layout, model space included, keyed by layout name.
            Assert.Equal(new[] { "Model", "Layout1" }, frames.Keys);
            Assert.Equal(new[] { a1 }, frames["Model"]);
            Assert.Equal(new[] { a3 }, frames["Layout1"]);
            // With false, only the model-space frames come back; with true, the paper-space frames
            // follow them.
            Assert.Equal(new[] { a1 }, CAD.GetLayoutFrameID(db, false));
            Assert.Equal(new[] { a1, a3 }, CAD.GetLayoutFrameID(db, true));
            // A frame reference placed on a paper layout still counts as a template entity.
            Assert.True(CAD.IsTemplateEntity(a3, db));
            // GetA1Count turns a sheet-size code into a number of A1 sheets. The sums are asserted
            // rather than each value, and an unknown size such as B5 counts as zero.
            Assert.Equal(1.375m, CAD.GetA1Count("A1") + CAD.GetA1Count("A3+1/2"));
            Assert.Equal(2.25m, CAD.GetA1Count("A0") + CAD.GetA1Count("A3x1"));
            Assert.Equal(0m, CAD.GetA1Count("B5"));
        }

        [Fact]
        public void XrefPathsAreReadAndRepointedToTheCopies()
        {
            // GetRandomFileName gives a fresh folder name, and the whole tree is deleted at the
            // end of the test.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string src = Path.Combine(dir, "src"), dst = Path.Combine(dir, "dst");
            Directory.CreateDirectory(Path.Combine(src, "refs"));
            Directory.CreateDirectory(Path.Combine(dst, "M_引用清单"));
            new Database(true, true).SaveAs(Path.Combine(src, "refs", "X.dwg"), DwgVersion.Current);
            var main = new Database(true, true);
            // The host drawing is saved before the xref is attached and again afterwards, so the
            // relative path refs\X.dwg is stored in a drawing that already lives in src.
            main.SaveAs(Path.Combine(src, "M.dwg"), DwgVersion.Current);
            main.AttachXref(Path.Combine("refs", "X.dwg"), "X");
            main.SaveAs(Path.Combine(src, "M.dwg"), DwgVersion.Current);

            var oldPaths = new Dictionary<Handle, string>();
            // This overload fills a dictionary keyed by handle and holding the full resolved
            // paths; the list overload below returns the stored paths themselves.
            CAD.GetAllXrefPaths(Path.Combine(src, "M.dwg"), ref oldPaths);
            Assert.Equal(Path.GetFullPath(Path.Combine(src, "refs", "X.dwg")), oldPaths.Values.Single());

            File.Copy(Path.Combine(src, "M.dwg"), Path.Combine(dst, "M.dwg"));
            File.Copy(Path.Combine(src, "refs", "X.dwg"), Path.Combine(dst, "M_引用清单", "X.dwg"));
            // A folder name together with true points each xref at its copy in that sub-folder
            // beside the drawing, which is why X.dwg was copied into M_引用清单.
            CAD.SetAllXrefPaths(Path.Combine(dst, "M.dwg"), "M_引用清单", oldPaths, true);
            var copied = new List<string>();
            CAD.GetAllXrefPaths(Path.Combine(dst, "M.dwg"), ref copied);
            Assert.Equal(Path.GetFullPath(Path.Combine(dst, "M_引用清单", "X.dwg")), Path.GetFullPath(copied.Single()));

            // An empty folder together with false writes the paths kept in oldPaths back, so the
            // drawing points at the files in src again.
            CAD.SetAllXrefPaths(Path.Combine(dst, "M.dwg"), string.Empty, oldPaths, false);
            // Database(false, true) makes an empty database ready for ReadDwgFile instead of one
            // with default tables.
            var db = new Database(false, true);
            db.ReadDwgFile(Path.Combine(dst, "M.dwg"), FileShare.Read, true, "");
            Assert.Equal(oldPaths.Values.Single(), CAD.GetAllXref(db).Values.Single());
            Directory.Delete(dir, true);
        }

        [Fact]
        public void PointsAreInsideTheRectangleWithinTheTolerance()
        {
            Point2d min = new Point2d(0, 0), max = new Point2d(10, 5);
            Point2d mid = CAD.ToPoint2d(CAD.GetMidPt(new Point3d(0, 0, 0), new Point3d(10, 5, 0)));
            Assert.Equal(CAD.RelativePosition.Inside, CAD.PtInRect(mid, min, max, 0.0001));
            // Here the two corners are passed in swapped order, and the point lies 0.00005 past
            // the corner, inside the 0.0001 tolerance. So corner order must not matter, and points
            // close to the edge count as inside.
            Assert.Equal(CAD.RelativePosition.Inside, CAD.PtInRect(new Point2d(10.00005, 5), max, min, 0.0001));
            // Being 0.001 past the right edge is beyond the tolerance, so the point is outside.
            Assert.Equal(CAD.RelativePosition.Outside, CAD.PtInRect(new Point2d(10.001, 2), min, max, 0.0001));
        }

        private static ObjectId ModelSpace(Transaction tr, Database db) =>
            ((BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead))[BlockTableRecord.ModelSpace];

        /// <summary>
        /// Finds or creates an empty block definition of the given name and appends a reference to
        /// it at the origin of the given space. Existing blocks are reused, so the same name can be
        /// inserted more than once; the block table is opened ForWrite because Add needs it.
        /// </summary>
        private static ObjectId Insert(Transaction tr, Database db, string blockName, ObjectId spaceId)
        {
            var table = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
            ObjectId blockId = table.Has(blockName) ? table[blockName] : table.Add(new BlockTableRecord { Name = blockName });
            var space = (BlockTableRecord)tr.GetObject(spaceId, OpenMode.ForWrite);
            return space.AppendEntity(new BlockReference(Point3d.Origin, blockId));
        }
    }
}
