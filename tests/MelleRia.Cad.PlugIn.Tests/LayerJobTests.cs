/*
 * Runs the plug-in's layer commands end to end against drawings built from XML text. Each test
 * saves a layer standard under a unique major into the layer-standard file, opens a drawing in a
 * folder of its own, and queues answers with Dialogs.When before TestHost.Run starts the command.
 * The dialogs are modal, so the queued actions must exist before Run; they then act from inside
 * the dialog's loop. When Run returns, the test reads layers and the layers of entities (by
 * handle) back from the database. In finally, each test drops its standard, and the xref tests
 * restore the xref rule file.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using MelleRia.Cad.Common;
using MelleRia.Cad.ResourceDialog;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.DatabaseServices;
using Xunit;
using CadApp = ZwSoft.ZwCAD.ApplicationServices.Application;
using Forms = System.Windows.Forms;

namespace MelleRia.Cad.PlugIn.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so these never run alongside
    /// another test of the ActiveDocument collection.
    /// </summary>
    [Collection("ActiveDocument")]
    public class LayerJobTests
    {
        /// <summary>
        /// The tail of every test drawing: a paper-space block, its layout and the closing Drawing
        /// tag, so callers' text ends after their model-space block.
        /// </summary>
        const string Space = "<Block Name=\"*Paper_Space\" /><Layout Name=\"Layout1\" Block=\"*Paper_Space\" TabOrder=\"1\" /></Drawing>";

        /// <summary>A drawing (its layers and model space) opened from a folder of its own, beside x.dwg (a WALL layer of 0.25 mm with a line)
        /// when xref is set, and y.dwg (a WALL layer of the default lineweight with a line) too when both is set.</summary>
        static Document Drawing(string layers, string model, bool xref = false, bool both = false)
        {
            // A fresh folder per call keeps each test's h.dwg, x.dwg and y.dwg apart from every
            // other test's files.
            string dir = Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Path.Combine(TestHost.Folder, dir));
            // Both xref files are written even when neither is referenced. Only x gets LineWeight
            // 25, so y's WALL keeps the default lineweight, which the batch-operation test tells
            // apart.
            foreach (string name in new[] { "x", "y" })
                File.WriteAllText(Path.Combine(TestHost.Folder, dir, name + ".dwg"), "<Drawing><Layer Name=\"WALL\" Color=\"1\"" + (name == "x" ? " LineWeight=\"25\"" : "") + " />"
                    + "<Block Name=\"*Model_Space\"><Line Layer=\"WALL\" StartPoint=\"0,0,0\" EndPoint=\"9,0,0\" /></Block>" + Space);
            // Layer 0 always exists. With xref (and both), a block definition naming x.dwg (y.dwg)
            // and a reference at the origin are added, which brings in layers named X|WALL
            // (Y|WALL).
            return TestHost.Open(dir + "/h.dwg", "<Drawing><Layer Name=\"0\" Color=\"7\" />" + layers + (xref ? "<Block Name=\"X\" PathName=\"x.dwg\" />" : "")
                + (both ? "<Block Name=\"Y\" PathName=\"y.dwg\" />" : "") + "<Block Name=\"*Model_Space\">" + model
                + (xref ? "<BlockReference Name=\"X\" Position=\"0,0,0\" />" : "") + (both ? "<BlockReference Name=\"Y\" Position=\"0,0,0\" />" : "") + "</Block>" + Space);
        }

        /// <summary>
        /// Returns null when the table lacks the name, so a test can assert that a layer was
        /// deleted.
        /// </summary>
        static LayerTableRecord Layer(Database db, string name)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var table = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                return table.Has(name) ? (LayerTableRecord)tr.GetObject(table[name], OpenMode.ForRead) : null;
            }
        }

        /// <summary>
        /// Handles given in the XML (A1) are passed as hex numbers (0xA1). The entity is opened
        /// with erased objects allowed, and both a missing and an erased entity give null; the
        /// delete test relies on this to see A1 gone.
        /// </summary>
        static string LayerOf(Database db, long handle)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var entity = tr.GetObject(db.GetObjectId(false, new Handle(handle), 0), OpenMode.ForRead, true) as Entity;
                return entity == null || entity.IsErased ? null : entity.Layer;
            }
        }

        /// <summary>
        /// The ARGB value of an ACI colour as decimal text, the form the standard's LayerInfo.color
        /// holds.
        /// </summary>
        static string Argb(short index) => Color.FromColorIndex(ColorMethod.ByAci, index).ColorValue.ToArgb().ToString();

        /// <summary>A standard (major, rule "R", the layers) saved in the layer-standard file.</summary>
        static string Standard(params LayerInfo[] layers)
        {
            // The host is started before the standard manager is first used.
            TestHost.Start();
            // "M" plus eight hex digits is unique per call, so DeleteMajor in DropStandard removes
            // only this test's standard.
            string major = "M" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The file is reloaded before the change, as in DropStandard, so the write starts from
            // what the file holds at that moment.
            LayerTableXmlManager.GetInstance().Refresh();
            LayerTableXmlManager.GetInstance().UpXMLData(layers.ToList(), major, "R");
            return major;
        }

        /// <summary>
        /// A standard layer with the given ACI colour. The linetype, lineweight and plot style are
        /// the same for every layer built here, unless a test overrides them afterwards.
        /// </summary>
        static LayerInfo Std(string name, short color) =>
            new LayerInfo(name) { color = Argb(color), strLinetypeName = "Continuous", strLineWeight = "-3", strPlotStyleName = "Normal" };

        /// <summary>
        /// Called from each test's finally, so the standard is removed even when an assertion
        /// fails.
        /// </summary>
        static void DropStandard(string major)
        {
            LayerTableXmlManager.GetInstance().Refresh();
            LayerTableXmlManager.GetInstance().DeleteMajor(major);
        }

        /// <summary>Raises a grid's cell mouse event (left button) as a click on the cell does.</summary>
        static void Click(DataGridView grid, string handler, int column, int row) =>
            typeof(DataGridView).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid,
                new object[] { new DataGridViewCellMouseEventArgs(column, row, 1, 1, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0)) });

        /// <summary>Answers the next message box (until disposed).</summary>
        static IDisposable Box(DialogResult answer)
        {
            // Polls every 50 ms for Mono's message box. Because the timer disposes itself on the
            // first box, one call answers exactly one box. Setting DialogResult ends the box's
            // modal loop with that answer, and disposing the returned timer stops the polling if
            // no box came.
            var timer = new Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form box = Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
                if (box == null)
                    return;
                // Disposed before answering, so a later tick cannot answer the same box or a
                // second one.
                timer.Dispose();
                box.DialogResult = answer;
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Each standard made by Standard has the single rule "R".
        /// </summary>
        static TreeNode RuleNode(LayerManagerDlg dlg, string major) => dlg.GetRuleNode(dlg.GetMajorTreeNode(major), "R");

        [Fact]
        public void MatchMergesAnExtraLayersEntitiesIntoTheChosenLayer()
        {
            // The standard holds only WALL, so the drawing's OLD layer is extra.
            string major = Standard(Std("WALL", 1));
            try
            {
                Database db = Drawing("<Layer Name=\"OLD\" Color=\"3\" /><Layer Name=\"WALL\" Color=\"1\" />",
                    "<Line Handle=\"A1\" Layer=\"OLD\" StartPoint=\"0,0,0\" EndPoint=\"1,0,0\" />").Database;
                LayerTableXmlManager.GetInstance().Refresh();
                // Queued before Run. Run blocks until the dialog closes, and the action runs
                // inside the dialog's loop.
                Dialogs.When<LayerMatchDlg>(f =>
                {
                    f.cbMajor.SelectedItem = major;
                    f.cbRule.SelectedItem = "R";
                    // Queued from inside the match dialog. The click below opens the destination
                    // dialog modally, and this answer picks WALL in it.
                    Dialogs.When<PelDestLayer>(p =>
                    {
                        p.DestLayerGridView.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == "WALL").Selected = true;
                        p.BtnOK.PerformClick();
                    });
                    int row = f.listLayerGridView.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[1].Value == "OLD").Index;
                    // Column 11 of OLD's row opens the destination picker. Close runs only after
                    // that picker has returned.
                    Click(f.listLayerGridView, "OnCellMouseClick", 11, row);
                    f.Close();
                });
                TestHost.Run("CoGwLayerMatch");
                // The line moved from OLD onto the chosen WALL.
                Assert.Equal("WALL", LayerOf(db, 0xA1));
            }
            finally { DropStandard(major); }
        }

        [Fact]
        public void MatchDeletesAnExtraLayerHoldingEntitiesOnlyWhenConfirmed()
        {
            string major = Standard(Std("WALL", 1));
            try
            {
                Database db = Drawing("<Layer Name=\"OLD\" Color=\"3\" /><Layer Name=\"WALL\" Color=\"1\" />",
                    "<Line Handle=\"A1\" Layer=\"OLD\" StartPoint=\"0,0,0\" EndPoint=\"1,0,0\" />").Database;
                LayerTableXmlManager.GetInstance().Refresh();
                Dialogs.When<LayerMatchDlg>(f =>
                {
                    f.cbMajor.SelectedItem = major;
                    f.cbRule.SelectedItem = "R";
                    // Cancel answers the confirmation shown by the match button, so OLD and its
                    // line must still be there.
                    Box(DialogResult.Cancel);
                    f.btMatch.PerformClick();
                    Assert.NotNull(Layer(db, "OLD"));
                    Assert.Equal("OLD", LayerOf(db, 0xA1));
                    // The second match, confirmed with OK, deletes OLD together with the entities
                    // it holds.
                    Box(DialogResult.OK);
                    f.btMatch.PerformClick();
                    f.Close();
                });
                TestHost.Run("CoGwLayerMatch");
                Assert.Null(Layer(db, "OLD"));
                // Null here means the line was erased along with its layer, not moved.
                Assert.Null(LayerOf(db, 0xA1));
            }
            finally { DropStandard(major); }
        }

        [Fact]
        public void MatchAllAddsAndFixesLayersWithTheStandardLineweight()
        {
            LayerInfo wall = Std("WALL", 1), window = Std("WINDOW", 4);
            // Both standard layers use "0.3". The drawing's WALL has no lineweight set and WINDOW
            // is missing, so one layer is fixed and one is added.
            wall.strLineWeight = window.strLineWeight = "0.3";
            string major = Standard(wall, window);
            try
            {
                Database db = Drawing("<Layer Name=\"WALL\" Color=\"1\" />", "").Database;
                LayerTableXmlManager.GetInstance().Refresh();
                string[] results = null;
                Dialogs.When<LayerMatchDlg>(f =>
                {
                    f.cbMajor.SelectedItem = major;
                    f.cbRule.SelectedItem = "R";
                    f.btMatch.PerformClick();
                    // Column 12 holds each row's match status after the match.
                    results = f.listLayerGridView.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[12].Value.ToString()).ToArray();
                    f.Close();
                });
                TestHost.Run("CoGwLayerMatch");
                Assert.Equal(new[] { "一致", "一致" }, results);
                // The fixed WALL and the added WINDOW both carry the standard's 0.3 mm lineweight.
                Assert.Equal(new[] { LineWeight.LineWeight030, LineWeight.LineWeight030 }, new[] { Layer(db, "WALL").LineWeight, Layer(db, "WINDOW").LineWeight });
            }
            finally { DropStandard(major); }
        }

        [Fact]
        public void ManagerSavesANewStandardLayerToTheFile()
        {
            string major = Standard(Std("WALL", 1));
            try
            {
                Dialogs.When<LayerManagerDlg>(f =>
                {
                    // Selecting the rule node names the rule that the add button puts the new
                    // layer into.
                    f.MajorTree.SelectedNode = RuleNode(f, major);
                    f.AddLayerBt.PerformClick();
                    f.CloseBt.PerformClick();
                });
                TestHost.Run("CoGwLayerManager");
                XElement rule = XDocument.Load(LayerTableXmlManager.XmlPath).Descendants("LayerTable").Single(t => (string)t.Attribute("Subject") == major).Element("Rule");
                // The new layer takes the default name "图层1" and is saved after WALL, in file
                // order.
                Assert.Equal(new[] { "WALL", "图层1" }, rule.Elements("Layer").Select(l => (string)l.Attribute("Name")));
            }
            finally { DropStandard(major); }
        }

        [Fact]
        public void ManagerAsksForTheNameOfANewRuleAndAddsNone()
        {
            string major = Standard(Std("WALL", 1));
            try
            {
                Dialogs.When<LayerManagerDlg>(f =>
                {
                    f.MajorTree.SelectedNode = f.GetMajorTreeNode(major);
                    // Pressing OK in the rule-name dialog with no name entered shows a message
                    // box, which is answered OK before the dialog is closed.
                    Dialogs.When<AddLayerRule>(d =>
                    {
                        Dialogs.When("MessageBoxForm", box => box.DialogResult = DialogResult.OK);
                        d.BtnOK.PerformClick();
                        d.Close();
                    });
                    f.AddRuleBt.PerformClick();
                    f.CloseBt.PerformClick();
                });
                TestHost.Run("CoGwLayerManager");
                XElement table = XDocument.Load(LayerTableXmlManager.XmlPath).Descendants("LayerTable").Single(t => (string)t.Attribute("Subject") == major);
                // Still only rule "R": no nameless rule was added.
                Assert.Single(table.Elements("Rule"));
            }
            finally { DropStandard(major); }
        }

        [Fact]
        public void XrefManagerSavesARuleAndAppliesItToTheXrefLayersOnly()
        {
            string major = Standard(Std("WALL", 3));
            // The test writes the xref rule file, so its text is kept here for finally. When the
            // file did not exist, nothing is written back.
            string saved = File.Exists(LayerXrefXmlManager.XmlPath) ? File.ReadAllText(LayerXrefXmlManager.XmlPath) : null;
            try
            {
                // The host's own WALL has colour 1. The x.dwg reference brings in X|WALL.
                Database db = Drawing("<Layer Name=\"WALL\" Color=\"1\" />", "", true).Database;
                Dialogs.When<LayerXrefManagerDlg>(f =>
                {
                    f.HostCb.SelectedItem = major;
                    f.XrefCb.SelectedItem = major;
                    // The add button asks for the rule's name in this dialog, and R1 is given.
                    Dialogs.When<LayerRuleSettingDlg>(s =>
                    {
                        s.XrefRuleName.Text = "R1";
                        s.bt_Ok.PerformClick();
                    });
                    f.AddXrefLayerBt.PerformClick();
                    // The new rule's row is selected before apply, because apply acts on the
                    // selected rows.
                    f.XreftView.Rows[0].Selected = true;
                    f.ApplyRuleXrefLayerBt.PerformClick();
                    f.OkXrefLayerBt.PerformClick();
                });
                TestHost.Run("CoGwLayerXrefManager");
                XElement rule = XDocument.Load(LayerXrefXmlManager.XmlPath).Root.Elements("Xref").Single(x => (string)x.Attribute("Host") == major);
                Assert.Equal("R1", (string)rule.Attribute("Rule"));
                Assert.Equal("WALL", (string)rule.Element("Layer").Attribute("Name"));
                // The rule reaches the xref layer only: X|WALL takes the standard's colour 3,
                // while the host's WALL keeps colour 1.
                Assert.Equal(3, Layer(db, "X|WALL").Color.ColorIndex);
                Assert.Equal(1, Layer(db, "WALL").Color.ColorIndex);
            }
            finally
            {
                DropStandard(major);
                if (saved != null) File.WriteAllText(LayerXrefXmlManager.XmlPath, saved);
                LayerXrefXmlManager.GetInstance().Refresh();
            }
        }

        [Fact]
        public void XrefManagerListsAnExtractedRuleAndAppliesIt()
        {
            string major = Standard(Std("WALL", 3));
            string saved = File.Exists(LayerXrefXmlManager.XmlPath) ? File.ReadAllText(LayerXrefXmlManager.XmlPath) : null;
            try
            {
                LayerXrefXmlManager.GetInstance().Refresh();
                // An extracted rule EX1 is written straight into the xref file, so the dialog's
                // search has something to find.
                LayerXrefXmlManager.GetInstance().AddLayerTable(RuleType.Extracted, major, new LayerTableInfo { m_Subject = major, m_RuleName = "EX1", m_LayerInfos = { Std("WALL", 3) } });
                LayerXrefXmlManager.GetInstance().Save();
                Database db = Drawing("<Layer Name=\"WALL\" Color=\"1\" />", "", true).Database;
                string[] listed = null;
                Dialogs.When<LayerXrefManagerDlg>(f =>
                {
                    f.HostCb.Text = major;
                    f.SearchXrefLayerBt.PerformClick();
                    // Each listed row as its type (column 0) and rule name (column 3).
                    listed = f.XreftView.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + " " + r.Cells[3].Value).ToArray();
                    f.XreftView.ClearSelection();
                    // Rows are applied one at a time, each selected just before apply is pressed.
                    foreach (DataGridViewRow row in f.XreftView.Rows)
                    {
                        row.Selected = true;
                        f.ApplyRuleXrefLayerBt.PerformClick();
                    }
                    f.OkXrefLayerBt.PerformClick();
                });
                TestHost.Run("CoGwLayerXrefManager");
                Assert.Equal(new[] { "提资 EX1" }, listed);
                Assert.Equal(3, Layer(db, "X|WALL").Color.ColorIndex);
            }
            finally
            {
                DropStandard(major);
                if (saved != null) File.WriteAllText(LayerXrefXmlManager.XmlPath, saved);
                LayerXrefXmlManager.GetInstance().Refresh();
            }
        }

        [Fact]
        public void XrefHideLayerShowOpensACopyWithOwnLayersOffAndXrefLayersToggled()
        {
            // The host has its own layer TK with a line on it, besides the xref's layers.
            Document doc = Drawing("<Layer Name=\"TK\" Color=\"7\" />", "<Line Layer=\"TK\" StartPoint=\"0,0,0\" EndPoint=\"1,0,0\" />", true);
            TestHost.Run("CoGwXRefHideLayerShow");
            // The command opens its copy as the active document, which is read here.
            Document copy = CadApp.DocumentManager.MdiActiveDocument;
            try
            {
                Assert.Equal(Path.Combine(Path.GetDirectoryName(doc.Name), "GWTemShow.dwg"), copy.Name);
                // In the copy the host's own TK is off and X|WALL is toggled off; the original
                // drawing's TK stays on.
                Assert.Equal(new[] { true, true }, new[] { Layer(copy.Database, "TK").IsOff, Layer(copy.Database, "X|WALL").IsOff });
                Assert.False(Layer(doc.Database, "TK").IsOff);
            }
            finally { copy.CloseAndDiscard(); }
        }

        [Fact]
        public void BatchOperationWritesTheEditedXrefLayerBack()
        {
            // No host layers besides 0, and both xrefs, so X|WALL and Y|WALL are the layers to
            // edit.
            Database db = Drawing("", "", true, true).Database;
            string[] all = null;
            Dialogs.When<LayerBatchOperationDlg>(f =>
            {
                f.bt_textSearch.Text = "WAL";
                int row = f.bt_dataGridView.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == "Y|WALL").Index;
                // The mouse-down on column 1 of Y|WALL's row, then the button with its
                // confirmation answered OK, leaves Y|WALL off and X|WALL on, as asserted below.
                Click(f.bt_dataGridView, "OnCellMouseDown", 1, row);
                using (Box(DialogResult.OK))
                    f.bt_button.PerformClick();
                f.bt_textSearch.Text = "DOOR";
                f.bt_button.PerformClick();
                // "all" lists every layer again, so the final list is read after the DOOR search.
                f.bt_textSearch.Text = "all";
                all = f.bt_dataGridView.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value).ToArray();
                f.Close();
            });
            TestHost.Run("CoGwlayerBatchOperation");
            Assert.Equal(new[] { "X|WALL", "Y|WALL" }, all);
            LayerTableRecord x = Layer(db, "X|WALL"), y = Layer(db, "Y|WALL");
            Assert.Equal(new[] { false, true }, new[] { x.IsOff, y.IsOff });
            // Each xref layer keeps its own file's lineweight after the write-back: 0.25 mm for X,
            // the default for Y.
            Assert.Equal(new[] { LineWeight.LineWeight025, LineWeight.ByLineWeightDefault }, new[] { x.LineWeight, y.LineWeight });
            // NOMUTT must read 0 once the command has ended.
            Assert.Equal((short)0, Convert.ToInt16(CadApp.GetSystemVariable("NOMUTT")));
        }

        /// <summary>Runs the transfer on A1 (of two lines on OLD) to the first layer of the major's rule; the dialog must show OLD's standard major.</summary>
        static Database Trans(string major, bool batch, string oldMajor)
        {
            // Two lines on OLD: A1 is selected, and A2 only moves in batch mode.
            Database db = Drawing("<Layer Name=\"OLD\" Color=\"3\" />", "<Line Handle=\"A1\" Layer=\"OLD\" StartPoint=\"0,0,0\" EndPoint=\"1,0,0\" />"
                + "<Line Handle=\"A2\" Layer=\"OLD\" StartPoint=\"0,1,0\" EndPoint=\"1,1,0\" />").Database;
            Dialogs.When<DrawingLayerTransDlg>(d =>
            {
                // Column 2 of the first row shows OLD's standard major, or "非标" when the standard
                // lacks OLD, as the single-entity test expects.
                Assert.Equal(oldMajor, d.DGV_SelObjInfoListView[2, 0].Value);
                // The click on column 4 opens the manager, where saving with the rule node
                // selected picks the target rule.
                Dialogs.When<LayerManagerDlg>(m =>
                {
                    m.MajorTree.SelectedNode = RuleNode(m, major);
                    m.Savebt.PerformClick();
                });
                Click(d.DGV_SelObjInfoListView, "OnCellMouseDown", 4, 0);
                d.ck_IsBatch.Checked = batch;
                d.bt_OK.PerformClick();
            });
            // A1 is passed as the command's selection.
            TestHost.Run("CoGwLayerTrans", "A1");
            return db;
        }

        [Fact]
        public void TransMovesTheSelectedEntityOntoTheStandardLayer()
        {
            string major = Standard(Std("A-WALL", 5));
            try
            {
                Database db = Trans(major, false, "非标");
                // Without batch only A1 moves; A2 stays on OLD, and A-WALL is created with the
                // standard's colour 5.
                Assert.Equal(new[] { "A-WALL", "OLD" }, new[] { LayerOf(db, 0xA1), LayerOf(db, 0xA2) });
                Assert.Equal(5, Layer(db, "A-WALL").Color.ColorIndex);
            }
            finally { DropStandard(major); }
        }

        [Fact]
        public void TransInBatchMovesEveryEntityOfTheOldLayerAndKnowsAStandardLayer()
        {
            string major = Standard(Std("A-WALL", 5), Std("OLD", 3));
            try
            {
                // With batch, A2 moves as well. OLD is in this standard, so the dialog shows the
                // major itself.
                Assert.Equal("A-WALL", LayerOf(Trans(major, true, major), 0xA2));
            }
            finally { DropStandard(major); }
        }
    }
}
