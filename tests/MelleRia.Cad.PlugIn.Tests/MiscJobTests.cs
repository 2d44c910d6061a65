/*
 * Drives several standalone commands against small drawings written as XML and opened through the
 * test host, then inspects the model space, the layer table, the registry or the message a command
 * shows. Each drawing gets a fresh GUID name, so runs never share a file. Dialogs are answered by
 * handlers queued before the command starts. The collection attribute keeps these tests from
 * running alongside the others that share the active document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MelleRia.Cad.ResourceDialog;
using Microsoft.Win32;
using ZwSoft.ZwCAD.DatabaseServices;
using Xunit;
using Forms = System.Windows.Forms;

namespace MelleRia.Cad.PlugIn.Tests
{
    [Collection("ActiveDocument")]
    public class MiscJobTests
    {
        /// <summary>
        /// Closes each drawing with a paper space block and one layout bound to it, written after
        /// the model space block by Xml.
        /// </summary>
        const string Space = "<Block Name=\"*Paper_Space\" /><Layout Name=\"Layout1\" Block=\"*Paper_Space\" TabOrder=\"1\" /></Drawing>";

        /// <summary>
        /// Layer 0 is always present. Callers add further layers and the model space content as raw
        /// XML fragments, and either may be empty.
        /// </summary>
        static string Xml(string layers, string model) => "<Drawing><Layer Name=\"0\" Color=\"7\" />" + layers + "<Block Name=\"*Model_Space\">" + model + "</Block>" + Space;

        /// <summary>
        /// The GUID folder keeps each opened drawing apart, even though every one is named h.dwg.
        /// </summary>
        static Database Drawing(string layers, string model) => TestHost.Open(Guid.NewGuid().ToString("N") + "/h.dwg", Xml(layers, model)).Database;

        /// <summary>
        /// Returns the model space entities of type T that are not erased. Entities of other types
        /// cast to null and are dropped. ToArray runs inside the using, so the whole set is read
        /// while the transaction is open.
        /// </summary>
        static T[] Model<T>(Database db) where T : Entity
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
                return ((BlockTableRecord)tr.GetObject(((BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead))[BlockTableRecord.ModelSpace], OpenMode.ForRead)).Cast<ObjectId>()
                    .Select(id => tr.GetObject(id, OpenMode.ForRead) as T).Where(e => e != null && !e.IsErased).ToArray();
        }

        /// <summary>
        /// Returns the single type-1000 string in the entity's extended data. The result is null
        /// when there is no XData or no such string, and SingleOrDefault throws if there are
        /// several.
        /// </summary>
        static string SignKey(Entity e) => e.XData?.AsArray().Where(v => v.TypeCode == 1000).Select(v => (string)v.Value).SingleOrDefault();

        [Fact]
        public void InsertByLayerBringsTheFileInWithTheUncheckedLayersFrozenLockedAndOff()
        {
            // The source file sits in its own GUID folder, so the later check that no src_Copy.dwg
            // was written sees only this test's files.
            string dir = Path.Combine(TestHost.Folder, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string source = Path.Combine(dir, "src.dwg");
            string xml = Xml("<Layer Name=\"KEEP\" Color=\"1\" /><Layer Name=\"DROP\" Color=\"2\" />",
                "<Line Layer=\"KEEP\" StartPoint=\"0,0,0\" EndPoint=\"5,0,0\" /><Circle Layer=\"DROP\" Center=\"0,0,0\" Radius=\"2\" />");
            File.WriteAllText(source, xml);
            Database db = Drawing("", "");
            // The layer dialog handler is registered inside the file pick's callback, so it is
            // armed in the same order the command asks for the two answers.
            Dialogs.PickFile(source, () =>
            {
                Dialogs.When<LayerSelectDlg>(d =>
                {
                    // Unchecking DROP is the only change made to the list before OK.
                    d.clbLayers.SetItemChecked(d.clbLayers.Items.IndexOf("DROP"), false);
                    d.btn_Ok.PerformClick();
                });
            });
            TestHost.Run("InserObjectByLayer");
            // Both entities arrive whether or not their layer was checked. The unchecked layer is
            // only frozen, locked and turned off, and the checked one stays fully usable.
            Assert.Equal("KEEP", Model<Line>(db).Single().Layer);
            Assert.Equal("DROP", Model<Circle>(db).Single().Layer);
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var table = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                var drop = (LayerTableRecord)tr.GetObject(table["DROP"], OpenMode.ForRead);
                var keep = (LayerTableRecord)tr.GetObject(table["KEEP"], OpenMode.ForRead);
                Assert.True(drop.IsFrozen && drop.IsLocked && drop.IsOff);
                Assert.False(keep.IsFrozen || keep.IsLocked || keep.IsOff);
            }
            // The picked file's text is unchanged and no copy was written beside it.
            Assert.Equal(xml, File.ReadAllText(source));
            Assert.False(File.Exists(Path.Combine(dir, "src_Copy.dwg")));
        }

        [Fact]
        public void CatalogueListsTheReadableOfTheAddedDrawingsWithARowForEachDrawingName()
        {
            string dir = Path.Combine(TestHost.Folder, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // One unreadable file and one valid file are picked together, so the catalogue must
            // skip the bad one and still list the good one.
            string bad = Path.Combine(dir, "bad.dwg"), good = Path.Combine(dir, "good.dwg");
            // Plain text, so opening it as a drawing fails.
            File.WriteAllText(bad, "not a drawing");
            // its frames in order carry the drawing names A, X, X, A
            File.WriteAllText(good, Xml("<Block Name=\"TK_H_A3_GW\"><AttributeDefinition Tag=\"图名\" Position=\"0,0,0\" Height=\"3\" /></Block>",
                string.Concat(new[] { "A", "X", "X", "A" }.Select((name, i) => "<BlockReference Name=\"TK_H_A3_GW\" Position=\"" + i * 500
                    + ",0,0\"><AttributeReference Tag=\"图名\" TextString=\"" + name + "\" Position=\"0,0,0\" Height=\"3\" /></BlockReference>"))));
            // An empty drawing is opened so there is an active document while the catalogue form
            // runs.
            Drawing("", "");
            // Signs in, opens the palette and selects a folder, so the tree menu handler below has
            // a selection to act on.
            PaletteJobTests.SelectFolder("平面图");
            var listed = new List<string>();
            var rows = new List<string>();
            Dialogs.When<BatchCreateCatalog>(f =>
            {
                // Both paths go in one answer, quoted and separated by a space, the way a
                // multi-select file dialog returns them.
                Dialogs.PickFile("\"" + bad + "\" \"" + good + "\"");
                f.btnAddLocal.PerformClick();
                listed.AddRange(f.lvDwgInfo.Items.Cast<Forms.ListViewItem>().Select(i => i.Text));
                // Only the readable drawing is left checked before the frame rows are read from
                // the grid.
                foreach (Forms.ListViewItem item in f.lvDwgInfo.Items)
                    item.Checked = item.Text == "good.dwg";
                rows.AddRange(f.dgv_FrameInfoListView.Rows.Cast<Forms.DataGridViewRow>().Select(r => (string)r.Cells["图名"].Value));
                f.bt_Cancle.PerformClick();
            });
            // the message naming the unreadable file is closed
            using (Dialogs.AnswerBoxes(new List<string>()))
                PrjExploreHelper.TreeMenu_onBulidDWGCatalog(null, EventArgs.Empty);
            Assert.Contains("good.dwg", listed);
            // The four frames carry A, X, X, A, but the grid has one row per distinct drawing
            // name. That gives two rows, compared after sorting.
            Assert.Equal(new[] { "A", "X" }, rows.OrderBy(r => r));
        }

        [Fact]
        public void DefLineSetsTheSignKeyOnTheChosenBlocksOrOnANewClosedOutline()
        {
            // The block reference is given the fixed handle B1 so the command can be answered with
            // that handle as its selection.
            Database db = Drawing("<Block Name=\"K\" />", "<BlockReference Handle=\"B1\" Name=\"K\" Position=\"0,0,0\" />");
            // The prompts are answered in order: the sign key first, then the blocks to mark.
            TestHost.Run("DefLine", "sign1", "B1");
            Assert.Equal("sign1", SignKey(Model<BlockReference>(db).Single()));
            // An empty selection answer makes the command ask for outline points instead. The four
            // corners give a closed 10 by 5 rectangle.
            TestHost.Run("DefLine", "sign2", "", "0,0", "10,0", "10,5", "0,5");
            Polyline outline = Model<Polyline>(db).Single();
            Assert.True(outline.Closed);
            Assert.Equal(4, outline.NumberOfVertices);
            // Vertex 2 is the third point given, 10,5, so the outline keeps the points in the
            // order they were picked.
            Assert.Equal(new ZwSoft.ZwCAD.Geometry.Point2d(10, 5), outline.GetPoint2dAt(2));
            Assert.Equal("sign2", SignKey(outline));
        }

        [Fact]
        public void CscirJoinsEveryPairOfNineteenPointsOnTheCircle()
        {
            Database db = Drawing("", "<Circle Handle=\"C1\" Center=\"10,20,0\" Radius=\"5\" />");
            TestHost.Run("CSCIR", "C1");
            Line[] lines = Model<Line>(db);
            // Nineteen points joined in every pair give 19 × 18 / 2 = 171 lines.
            Assert.Equal(171, lines.Length);
            var ends = lines.SelectMany(l => new[] { l.StartPoint, l.EndPoint }).ToArray();
            // Every end point lies on the circle: its distance from 10,20 equals the radius 5 to
            // six decimals.
            Assert.All(ends, p => Assert.Equal(5, Math.Sqrt((p.X - 10) * (p.X - 10) + (p.Y - 20) * (p.Y - 20)), 6));
            // Rounding each end point's angle about the centre to six places and counting the
            // distinct values shows that all 171 lines share exactly 19 points.
            Assert.Equal(19, ends.Select(p => Math.Round(Math.Atan2(p.Y - 20, p.X - 10), 6)).Distinct().Count());
        }

        [Fact]
        public void RepairIEWritesTheBrowserEmulationValueForTheHost()
        {
            // The subkey is opened under HKEY_LOCAL_MACHINE for writing, so the run needs write
            // access there.
            const string key = "SOFTWARE\\Microsoft\\Internet Explorer\\MAIN\\FeatureControl\\FEATURE_BROWSER_EMULATION";
            TestHost.Run("CoGwRepairIE");
            using (RegistryKey emulation = Registry.LocalMachine.OpenSubKey(key, true))
            {
                // The command must store 8000 as a DWORD under the host's process name. The value
                // is deleted afterwards, so the next run starts without it.
                Assert.Equal(8000, emulation.GetValue("acad.exe"));
                Assert.Equal(RegistryValueKind.DWord, emulation.GetValueKind("acad.exe"));
                emulation.DeleteValue("acad.exe");
            }
        }

        [Fact]
        public void DttReportsTheForbiddenCharactersOfTheFramesAttributes()
        {
            // The check asks for the literal name "F:\test.dwg", while Mono's IO map opens "F:/test.dwg": the drawing is put at both.
            const string path = "F:\\test.dwg";
            Directory.CreateDirectory("F:");
            File.WriteAllText("F:/test.dwg", "<Drawing><Layer Name=\"0\" Color=\"7\" /><Block Name=\"TK_A3_GW\"><AttributeDefinition Tag=\"图号\" Position=\"0,0,0\" Height=\"3\" /></Block>"
                + "<Block Name=\"*Model_Space\"><BlockReference Name=\"TK_A3_GW\" Position=\"7,8,0\"><AttributeReference Tag=\"图号\" TextString=\"A/1|2\" Position=\"0,0,0\" Height=\"3\" />"
                + "</BlockReference></Block>" + Space);
            File.Copy("F:/test.dwg", "made");
            File.Move("made", path);
            string report = null;
            Dialogs.When("MessageBoxForm", f =>
            {
                // The message form keeps its text in a non-public field, which is read by
                // reflection before the form is closed with OK.
                report = (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                f.DialogResult = Forms.DialogResult.OK;
            });
            // The drawing at both names and the F: folder are removed even when the command
            // throws.
            try { TestHost.Run("DTT"); }
            finally { File.Delete(path); Directory.Delete("F:", true); }
            // The frame at 7,8 has 图号 "A/1|2". The report names the frame by its coordinates, then
            // lists / and | on separate lines, each ending in a newline.
            Assert.Equal("坐标：7，8的图框：\n图号中包含 / \n图号中包含 | \n", report);
        }
    }
}
