/*
 * Tests that read and renumber drawing frames, which are block references to a record named
 * G_T_A1_GW carrying tag and value attributes. Frame writes such a frame into a database. Values
 * reads a frame's attribute texts back in stored order. The renumbering test saves frames to a
 * drawing under the design root, drives the batch-number form through its buttons, and rereads the
 * saved file after each start. The ActiveDocument collection keeps these tests from running
 * alongside others that use the active document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelleRia.Cad.Common;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base.DTO;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using Xunit;
using Forms = System.Windows.Forms;
using ListViewItem = System.Windows.Forms.ListViewItem;

namespace MelleRia.Cad.PlugIn.Tests
{
    [Collection("ActiveDocument")]
    public class FrameTests
    {
        /// <summary>Inserts a frame block with the given attributes into model space or the first paper layout.</summary>
        static ObjectId Frame(Database db, bool paper, params string[] tagValues)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var table = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
                // Reuses the block record if the database already has one by this name, so several
                // frames share one empty definition; otherwise it adds a new empty record.
                ObjectId blockId = table.Has("G_T_A1_GW") ? table["G_T_A1_GW"] : table.Add(new BlockTableRecord { Name = "G_T_A1_GW" });
                var layouts = (DBDictionary)tr.GetObject(db.LayoutDictionaryId, OpenMode.ForRead);
                // A paper frame goes into the block record of the layout named Layout1, which must
                // exist; a model frame goes into model space.
                ObjectId spaceId = paper ? ((Layout)tr.GetObject(layouts.GetAt("Layout1"), OpenMode.ForRead)).BlockTableRecordId : table[BlockTableRecord.ModelSpace];
                var space = (BlockTableRecord)tr.GetObject(spaceId, OpenMode.ForWrite);
                var frame = new BlockReference(Point3d.Origin, blockId);
                ObjectId id = space.AppendEntity(frame);
                tr.AddNewlyCreatedDBObject(frame, true);
                // tagValues is read as tag, value pairs. An odd count makes the last tag read past
                // the end of the array and throw.
                for (int i = 0; i < tagValues.Length; i += 2)
                {
                    var att = new AttributeReference { Tag = tagValues[i], TextString = tagValues[i + 1], Height = 3.4, WidthFactor = 0.74 };
                    frame.AttributeCollection.AppendAttribute(att);
                    tr.AddNewlyCreatedDBObject(att, true);
                }
                tr.Commit();
                return id;
            }
        }

        /// <summary>
        /// Returns attribute texts in collection order, which is the order Frame appended them, so
        /// index 0 holds the first tag's value.
        /// </summary>
        static string[] Values(Database db, ObjectId frameId)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
                return ((BlockReference)tr.GetObject(frameId, OpenMode.ForRead)).AttributeCollection.Cast<ObjectId>()
                    .Select(id => ((AttributeReference)tr.GetObject(id, OpenMode.ForRead)).TextString).ToArray();
        }

        [Fact]
        public void FrameAttributesAreReadWithTheSizeFromTheBlockName()
        {
            var db = new Database(true, true);
            // A new empty document is handed to the traverser, while the frame itself lives in the
            // separate db passed alongside it.
            FrameAttributGroup group = new FrameAttributTraverse(Application.DocumentManager.Add("")).GetAttributesGroup(Frame(db, false, "图名", "平面", "比例", "1:100"), db);
            Assert.Equal("A1", group.size);
            Assert.Equal(new[] { "图名", "比例" }, group.frameAttlst.Select(a => a.attTag));
            Assert.Equal(new[] { "平面", "1:100" }, group.frameAttlst.Select(a => a.attValue));
            // The reader is expected to report 3.0 and 0.7 for an attribute written with 3.4 and
            // 0.74, so it does not return the written values unchanged.
            Assert.Equal(new[] { 3.0, 0.7 }, new[] { group.frameAttlst[0].height, group.frameAttlst[0].widthFactor });
        }

        [Fact]
        public void ModifyNumberIncreasesTheSelectedNumbersAndWritesEachOnItsOwnLayout()
        {
            TestHost.Start();
            // A fresh GUID folder under the design root keeps runs apart; the list item's FilePath
            // names the same file as folder/A.dwg below that root.
            string folder = Guid.NewGuid().ToString("N"), path = Path.Combine(GlobalData.g_strDesignRootPath, folder, "A.dwg");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var db = new Database(true, true);
            ObjectId first = Frame(db, false, "图号", "A-008", "图纸名称", "一");
            ObjectId model = Frame(db, false, "图号", "A-555", "图纸名称", "二");
            ObjectId paper = Frame(db, true, "图号", "A-555"); // a numbered frame without 图纸名称 is listed too
            db.SaveAs(path, DwgVersion.Current);

            FunctionLogic.ModifyNumber(null, new List<ListViewItem> { new ListViewItem { Tag = new DrawingInfoDTO { Name = "A", FilePath = folder + "/A.dwg" } } });
            BatchModMapNumber form = Forms.Application.OpenForms.OfType<BatchModMapNumber>().Single();
            // Rows 0 and 2 are selected. The expected numbers show them as the A-008 frame and the
            // paper frame, which end as A-008 and A-009, while the unselected model frame keeps
            // A-555.
            form.lvNewNumbers.Items[0].Selected = form.lvNewNumbers.Items[2].Selected = true;
            form.NumberIncreaseModify.PerformClick();
            FontTests.Answer(Forms.DialogResult.OK);
            form.btnStart.PerformClick();
            // Rereads the saved file into a fresh database on each call, because the form writes
            // to the file and not to db. Each original handle is mapped to its object in the
            // reread database; index 0 is the 图号 value.
            Func<string[]> numbers = () =>
            {
                using (var read = new Database(false, true))
                {
                    read.ReadDwgFile(path, FileShare.Read, true, "");
                    return new[] { first, model, paper }.Select(id => Values(read, read.GetObjectId(false, id.Handle, 0))[0]).ToArray();
                }
            };
            Assert.Equal(new[] { "A-008", "A-555", "A-009" }, numbers());

            // a start after a restore writes only its own change, not the earlier run's again
            FontTests.Answer(Forms.DialogResult.OK);
            form.btnRestore.PerformClick();
            form.lvNewNumbers.Items[2].Selected = true;
            // Only row 2 gets a typed number this time, so the check expects A-010 there and both
            // other frames left as the first run wrote them.
            form.tbNumber.Text = "A-010";
            form.btnModifyNumber.PerformClick();
            FontTests.Answer(Forms.DialogResult.OK);
            form.btnStart.PerformClick();
            form.Close();
            Assert.Equal(new[] { "A-008", "A-555", "A-010" }, numbers());
        }
    }
}
