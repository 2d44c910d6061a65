/*
 * Runs the frame jobs end to end as commands in the test host. It covers the frame manager, which
 * keeps frame types and their templates on the server, adding the open drawing as a template,
 * closing queued files, the frame-making check, inserting templates by an attribute pick-up plan,
 * and batch frame replace. Drawings are written as XML bodies that TestHost.Open turns into
 * documents under the local design folder. Dialogs hand work to timers and queued commands, so
 * Pump alternates DoEvents and Host.Run until a condition holds. The tests share static state in
 * PrjExploreHelper and GlobalData and the active document, hence the ActiveDocument collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base.DTO;
using ZwCadHost;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using Xunit;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;
using Document = ZwSoft.ZwCAD.ApplicationServices.Document;

namespace MelleRia.Cad.PlugIn.Tests
{
    [Collection("ActiveDocument")]
    public class FrameJobTests
    {
        /// <summary>
        /// {0} is the block name; the block is a closed 420 by 297 rectangle with 图号 and 图名
        /// attribute definitions near its lower right corner.
        /// </summary>
        const string Frame = "<Block Name=\"{0}\"><Polyline Closed=\"1\"><Vertex Point=\"0,0\"/><Vertex Point=\"420,0\"/><Vertex Point=\"420,297\"/><Vertex Point=\"0,297\"/></Polyline>"
            + "<AttributeDefinition Tag=\"图号\" Position=\"380,10,0\" Height=\"3.5\"/><AttributeDefinition Tag=\"图名\" Position=\"380,20,0\" Height=\"3.5\"/></Block>";

        /// <summary>A saved drawing in a folder of its own under the local design folder.</summary>
        static Document Open(string name, string body = "")
        {
            // Each drawing gets its own GUID folder, so names such as a.dwg can repeat across
            // tests without clashing.
            return TestHost.Open(Path.Combine(GlobalData.g_strDesignRootPath, Guid.NewGuid().ToString("N"), name),
                "<Drawing><Layer Name=\"0\"/>" + body + "<Block Name=\"*Paper_Space\"/><Layout Name=\"Layout1\" Block=\"*Paper_Space\" TabOrder=\"1\"/></Drawing>");
        }

        /// <summary>Lets the message loop run the dialogs' timers and the host run the commands they queue, until done.</summary>
        static void Pump(Func<bool> done)
        {
            // Waits at most 20 seconds; after that the final assert fails instead of the test
            // hanging.
            for (DateTime end = DateTime.Now.AddSeconds(20); !done() && DateTime.Now < end;)
            {
                System.Windows.Forms.Application.DoEvents();
                // An empty command name lets the host run the commands the dialogs have already
                // queued.
                Host.Run("");
                System.Threading.Thread.Sleep(20);
            }
            Assert.True(done());
        }

        /// <summary>Runs the frame manager on a new frame type with the given templates, and chooses that type.</summary>
        static FrameManageDlg ShowFrameManage(out FrameManageTypeInfoDTO type, params string[] templates)
        {
            TestHost.SignIn();
            // The type name is unique per run, so the type starts with only the templates added
            // here.
            type = ServerProjectData.AddFrameManageTypeInfo(new FrameManageTypeInfoDTO { FrameTypeName = "T" + Guid.NewGuid().ToString("N") });
            foreach (string template in templates)
                ServerProjectData.AddFrameManageInfo(type.ID, new FrameManageInfoDTO { TemplateName = template });
            TestHost.Run("CoGwFrameManage");
            // The command leaves the manager open and reachable through the static m_FrameManage.
            FrameManageDlg dlg = PrjExploreHelper.m_FrameManage;
            string id = type.ID;
            // Selecting the type in the type list makes the dialog show that type's templates.
            dlg.lv_FrameType.Items.Cast<ListViewItem>().Single(i => ((FrameManageTypeInfoDTO)i.Tag).ID == id).Selected = true;
            return dlg;
        }

        /// <summary>Puts the template drawing on the server as the one template of the first frame type of the settings, and
        /// brings that type into the local frame folder with the frame manager's 同步到本地; then gives the store its own templates back.</summary>
        static void SyncFrameType(string template, string xml)
        {
            TestHost.SignIn();
            string file = Path.Combine(TestHost.Folder, Guid.NewGuid().ToString("N") + ".dwg");
            Directory.CreateDirectory(TestHost.Folder);
            File.WriteAllText(file, xml);
            // The first entry of the comma-separated FrameType setting names the frame type used
            // here.
            string name = GlobalData.FrameType.Split(',')[0];
            FrameManageTypeInfoDTO type = ServerProjectData.GetFrameManageTypeInfos().FirstOrDefault(t => t.FrameTypeName == name)
                ?? ServerProjectData.AddFrameManageTypeInfo(new FrameManageTypeInfoDTO { FrameTypeName = name });
            List<FrameManageInfoDTO> olds = ServerProjectData.GetFrameManageInfos(type.ID);
            // The existing templates of the type are removed so that only the given one is synced;
            // they are kept in olds so they can be put back.
            foreach (FrameManageInfoDTO old in olds)
                ServerProjectData.DelFrameManageInfo(old.ID);
            // The template drawing is uploaded to the file store, and its file id is stored on the
            // new template record.
            FrameManageInfoDTO added = ServerProjectData.AddFrameManageInfo(type.ID, new FrameManageInfoDTO { TemplateName = template, FileID = DTOInfoMethod.UploadFileToFileStore(file) });
            TestHost.Run("CoGwFrameManage");
            FrameManageDlg dlg = PrjExploreHelper.m_FrameManage;
            try
            {
                dlg.lv_FrameType.Items.Cast<ListViewItem>().Single(i => ((FrameManageTypeInfoDTO)i.Tag).ID == type.ID).Selected = true;
                dlg.mi_DownToLocal.PerformClick();
            }
            finally
            {
                dlg.Close();
                // the store's own templates of the type come back for the other jobs
                ServerProjectData.DelFrameManageInfo(added.ID);
                foreach (FrameManageInfoDTO old in olds)
                    ServerProjectData.AddFrameManageInfo(type.ID, old);
            }
        }

        [Fact]
        public void FrameManageListsTheTemplatesOfTheChosenType()
        {
            FrameManageTypeInfoDTO type;
            FrameManageDlg dlg = ShowFrameManage(out type, "G_H_A3", "G_V_A3");
            try
            {
                Assert.True(dlg.Visible);
                // Template names are shown with .dwg appended, and they are sorted so the
                // assertion does not depend on list order.
                Assert.Equal(new[] { "G_H_A3.dwg", "G_V_A3.dwg" }, dlg.lv_FrameName.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(t => t));
            }
            finally
            {
                dlg.Close();
            }
        }

        [Fact]
        public void AddFrameInfoUploadsTheActiveDrawingAsATemplateOfTheChosenType()
        {
            FrameManageTypeInfoDTO type;
            FrameManageDlg dlg = ShowFrameManage(out type);
            Document doc = Open("G_H_A2.dwg");
            try
            {
                // The command uploads the active drawing as a template of the type selected in the
                // open manager. It names the template after the file without its extension and
                // records the signed-in user's name as designer.
                TestHost.Run("CoGwFrameManageAddFrameInfo");
                FrameManageInfoDTO frame = ServerProjectData.GetFrameManageInfos(type.ID).Single();
                Assert.Equal(new[] { "G_H_A2", "张三" }, new[] { frame.TemplateName, frame.Designer });
                string copy = Path.Combine(TestHost.Folder, Guid.NewGuid().ToString("N") + ".dwg");
                Assert.True(DTOInfoMethod.DownloadFileFromUri(frame.FileID, copy));
                // The downloaded copy must match the saved drawing file exactly.
                Assert.Equal(File.ReadAllText(doc.Name), File.ReadAllText(copy));
                // The new template is appended at the end of the manager's template list.
                Assert.Equal("G_H_A2.dwg", dlg.lv_FrameName.Items.Cast<ListViewItem>().Last().Text);
            }
            finally
            {
                dlg.Close();
                doc.CloseAndDiscard();
            }
        }

        [Fact]
        public void AddFrameInfoAndCloseUploadsTheDrawingThenClosesIt()
        {
            FrameManageTypeInfoDTO type;
            FrameManageDlg dlg = ShowFrameManage(out type);
            Document doc = Open("G_V_A4.dwg");
            // The drawing is put into the static queue of frame files, and the command must remove
            // it when closing.
            PrjExploreHelper.m_FrameFiles.Add(doc.Name);
            try
            {
                TestHost.Run("CoGwFrameManageAddFrameInfoAndClose");
                Assert.Equal("G_V_A4", ServerProjectData.GetFrameManageInfos(type.ID).Single().TemplateName);
                // The command itself closes the document, so finally only closes the dialog.
                Assert.DoesNotContain(doc, Application.DocumentManager.Cast<Document>());
                Assert.Empty(PrjExploreHelper.m_FrameFiles);
            }
            finally
            {
                dlg.Close();
            }
        }

        [Fact]
        public void FileCloseClosesTheDrawingAndFreesTheNextQueuedFile()
        {
            Document doc = Open("a.dwg");
            // The open drawing is first in the queue and the lock is set; FileClose must close it,
            // drop it from the queue, and clear isLock while the second entry stays queued.
            PrjExploreHelper.m_FrameFiles.AddRange(new[] { doc.Name, "b.dwg" });
            PrjExploreHelper.isLock = true;
            try
            {
                TestHost.Run("FileClose");
                Assert.DoesNotContain(doc, Application.DocumentManager.Cast<Document>());
                Assert.Equal(new[] { "b.dwg" }, PrjExploreHelper.m_FrameFiles);
                Assert.False(PrjExploreHelper.isLock);
            }
            finally
            {
                // The queue is static, so it is emptied whatever the outcome.
                PrjExploreHelper.m_FrameFiles.Clear();
            }
        }

        [Fact]
        public void FrameMakingCheckSetsTheWorldUcsAndPurgesUnusedBlocks()
        {
            // G_H_A3_GW is referenced in model space but OLD_GW is not, so OLD_GW is the only
            // unused block.
            Document doc = Open("check.dwg", string.Format(Frame, "G_H_A3_GW") + string.Format(Frame, "OLD_GW")
                + "<Block Name=\"*Model_Space\"><BlockReference Name=\"G_H_A3_GW\" Position=\"0,0,0\"/></Block>");
            try
            {
                // The UCS is moved first, so that the check's reset to the world UCS can be seen.
                doc.Editor.CurrentUserCoordinateSystem = Matrix3d.Displacement(new Vector3d(10, 20, 0));
                TestHost.Run("CoGwFrameMakingCheck");
                Assert.Equal(Matrix3d.Identity, doc.Editor.CurrentUserCoordinateSystem);
                using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
                {
                    var table = (BlockTable)tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
                    // The purge removes the unreferenced block definition and keeps the frame that
                    // is in use.
                    Assert.Equal(new[] { true, false }, new[] { table.Has("G_H_A3_GW"), table.Has("OLD_GW") });
                }
            }
            finally
            {
                doc.CloseAndDiscard();
            }
        }

        [Fact]
        public void MakingFrameShowOpensThePaletteWhoseCheckRunsOnTheDrawing()
        {
            Document doc = Open("making.dwg", string.Format(Frame, "OLD_GW"));
            TestHost.Run("CoGwMakingFrameShow");
            // The palette is a modeless form, so it is found among the open forms.
            FrameMakingTool palette = System.Windows.Forms.Application.OpenForms.OfType<FrameMakingTool>().Single(f => f.Visible);
            try
            {
                palette.bt_CheckDwg.PerformClick();
                // The button only queues its check as a command, and this call runs it.
                Host.Run("");
                using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
                    Assert.False(((BlockTable)tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead)).Has("OLD_GW"));
            }
            finally
            {
                palette.Close();
                doc.CloseAndDiscard();
            }
        }

        [Fact]
        public void AutoInsertTemplatePutsTheLocalTemplateBesideEachDetectedFrameWithThePlansValues()
        {
            // The template takes its name from the first frame type plus _H_A3_TQ, and its block
            // is that name plus _GW.
            string name = GlobalData.FrameType.Split(',')[0] + "_H_A3_TQ";
            SyncFrameType(name, "<Drawing>" + string.Format(Frame, name + "_GW") + "<Block Name=\"*Model_Space\"><BlockReference Name=\"" + name + "_GW\" Position=\"0,0,0\"/></Block></Drawing>");
            string plan = "方案" + Guid.NewGuid().ToString("N");
            // With the frame at the rectangle's lower right corner (520,50), an offset of -40,0
            // with a 40 by 10 box spans x 480 to 520 and y 50 to 60. That box holds the text at
            // 482,52, which becomes the 图名 value.
            ServerProjectData.AddBackstageTemplate(new BackstageTemplateDTO { Name = plan, Info = DTOInfoMethod.GetJsonString(new[] {
                new BackstageTemplateAttDTO { Name = "图名", PositionX = -40, PositionY = 0, Width = 40, Height = 10 } }) });
            // The drawing has no frame block, only a closed rectangle the size of the template
            // plus one text, so the command must detect the rectangle as a frame.
            Document doc = Open("auto.dwg", "<Block Name=\"*Model_Space\"><Polyline Closed=\"1\"><Vertex Point=\"100,50\"/><Vertex Point=\"520,50\"/>"
                + "<Vertex Point=\"520,347\"/><Vertex Point=\"100,347\"/></Polyline><DBText Position=\"482,52,0\" Height=\"3\" TextString=\"平面图\"/></Block>");
            TestHost.Run("CoGwAttPickupPlan");
            AttPickupPlan form = System.Windows.Forms.Application.OpenForms.OfType<AttPickupPlan>().Single();
            var texts = new System.Collections.Generic.List<string>();
            try
            {
                // Checking the plan in the still-open pick-up form is what selects it for the
                // insert command.
                form.lv_Templates.Items.Cast<ListViewItem>().Single(i => i.Text == plan).Checked = true;
                // AnswerBoxes collects the text of every message box shown; an empty list
                // afterwards means the command raised no warning.
                using (Dialogs.AnswerBoxes(texts))
                    TestHost.Run("CoGwAutoInsertTemplte");
                using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
                {
                    var model = (BlockTableRecord)tr.GetObject(((BlockTable)tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead))[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                    // Exactly one block reference, the inserted frame, must be in model space.
                    var frame = model.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<BlockReference>().Single();
                    Assert.Equal(name + "_GW|520,50|平面图", frame.Name + "|" + frame.Position.X + "," + frame.Position.Y + "|"
                        + frame.AttributeCollection.Cast<ObjectId>().Select(a => (AttributeReference)tr.GetObject(a, OpenMode.ForRead)).Single(a => a.Tag == "图名").TextString);
                }
                Assert.Empty(texts);
            }
            finally
            {
                form.Close();
                doc.CloseAndDiscard();
            }
        }

        /// <summary>
        /// The old frames are a TK_H_A3_GW reference in model space at (100,50) scaled by 2 with
        /// both attributes, and one on the paper layout at the origin with only 图号.
        /// </summary>
        const string OldFrames = "<Block Name=\"*Model_Space\"><BlockReference Name=\"TK_H_A3_GW\" Position=\"100,50,0\" ScaleFactors=\"2,2,1\">"
            + "<AttributeReference Tag=\"图号\" TextString=\"A-01\"/><AttributeReference Tag=\"图名\" TextString=\"平面\"/></BlockReference></Block>"
            + "<Block Name=\"*Paper_Space\"><BlockReference Name=\"TK_H_A3_GW\" Position=\"0,0,0\"><AttributeReference Tag=\"图号\" TextString=\"A-02\"/></BlockReference></Block>";

        /// <summary>Opens a drawing with old frames in model space and on Layout1, syncs the first frame type with the new
        /// frame G_H_A3 to the local frame folder, runs the frame replace and adds the drawing to its list, after setting
        /// the dialog's modes if given.</summary>
        static BatchReplaceFrame ShowFrameReplace(out string path, Action<BatchReplaceFrame> modes = null)
        {
            // The synced G_H_A3 template gets an extra 比例 attribute with default text 1:1, so the
            // replace can be seen adding attributes that the old frame lacked.
            SyncFrameType("G_H_A3", "<Drawing>" + string.Format(Frame, "G_H_A3_GW").Replace("</Block>",
                "<AttributeDefinition Tag=\"比例\" TextString=\"1:1\" Position=\"380,30,0\" Height=\"3.5\"/></Block>")
                + "<Block Name=\"*Model_Space\"><BlockReference Name=\"G_H_A3_GW\" Position=\"0,0,0\"/></Block></Drawing>");
            Document doc = TestHost.Open(Path.Combine(GlobalData.g_strDesignRootPath, Guid.NewGuid().ToString("N"), "old.dwg"), "<Drawing><Layer Name=\"0\"/>"
                + string.Format(Frame, "TK_H_A3_GW") + OldFrames + "<Layout Name=\"Layout1\" Block=\"*Paper_Space\" TabOrder=\"1\"/></Drawing>");
            path = doc.Name;
            TestHost.Run("CoGwFrameReplace");
            BatchReplaceFrame dlg = System.Windows.Forms.Application.OpenForms.OfType<BatchReplaceFrame>().Single();
            modes?.Invoke(dlg);
            // Adding the current drawing runs in the background; Pump waits until the dialog is
            // enabled again and lists exactly one file.
            dlg.bt_AddCurrent.PerformClick();
            Pump(() => dlg.Enabled && dlg.lv_Files.Items.Count == 1);
            return dlg;
        }

        [Fact]
        public void FrameReplaceListsTheFramesOfTheDrawingWithTheirNewFrame()
        {
            string path;
            BatchReplaceFrame dlg = ShowFrameReplace(out path);
            try
            {
                dlg.lv_Files.Items[0].Selected = true;
                // Each row joins layout, 图号, 图名, size, a flag and the new frame file; the paper
                // frame has no 图名, so that cell is empty. The drawing must not stay open in the
                // editor afterwards.
                Assert.Equal(new[] { "Model|A-01|平面|A3|True|G_H_A3.dwg", "Layout1|A-02||A3|True|G_H_A3.dwg" }, dlg.lv_FrameInfo.Rows.Cast<DataGridViewRow>()
                    .Select(r => string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))));
                Assert.Null(Application.DocumentManager.Cast<Document>().FirstOrDefault(d => d.Name == path));
            }
            finally
            {
                dlg.Close();
            }
        }

        [Fact]
        public void FrameReplaceWithTheBulkModeTooStillListsTheStandardFrames()
        {
            string path;
            // Bulk mode is switched on before the file is added, and the rows must come out the
            // same as without it.
            BatchReplaceFrame dlg = ShowFrameReplace(out path, d => d.ck_Bulk.Checked = true);
            try
            {
                dlg.lv_Files.Items[0].Selected = true;
                Assert.Equal(new[] { "Model|A-01|平面|A3|True|G_H_A3.dwg", "Layout1|A-02||A3|True|G_H_A3.dwg" }, dlg.lv_FrameInfo.Rows.Cast<DataGridViewRow>()
                    .Select(r => string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))));
            }
            finally
            {
                dlg.Close();
            }
        }

        [Fact]
        public void FrameReplaceWithTheAttributeBlockModeListsADrawingWhoseBlockHoldsAnother()
        {
            TestHost.SignIn();
            // GROUP holds a reference to PART, a frame-shaped block with attributes, so the frame
            // sits one level down inside another block.
            Document doc = Open("nested.dwg", string.Format(Frame, "PART") + "<Block Name=\"GROUP\"><BlockReference Name=\"PART\" Position=\"0,0,0\"/></Block>");
            string path = doc.Name;
            TestHost.Run("CoGwFrameReplace");
            BatchReplaceFrame dlg = System.Windows.Forms.Application.OpenForms.OfType<BatchReplaceFrame>().Single();
            var texts = new List<string>();
            try
            {
                dlg.ck_AttBlock.Checked = true;
                using (Dialogs.AnswerBoxes(texts))
                {
                    dlg.bt_AddCurrent.PerformClick();
                    // Message boxes are answered while the add runs, which ends when the dialog is
                    // enabled again.
                    Pump(() => dlg.Enabled);
                }
                // The third column of the file list holds the drawing's full path.
                Assert.Equal(new[] { path }, dlg.lv_Files.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text));
                Assert.Empty(texts);
            }
            finally
            {
                dlg.Close();
                Application.DocumentManager.Cast<Document>().FirstOrDefault(d => d.Name == path)?.CloseAndDiscard();
            }
        }

        [Fact]
        public void FrameReplaceProcessPutsTheNewFrameInPlaceOfEachOldKeepingItsValues()
        {
            string path;
            BatchReplaceFrame dlg = ShowFrameReplace(out path);
            try
            {
                dlg.bt_Start.PerformClick();
                // The Start button's caption turns back to 启动 when processing ends.
                Pump(() => dlg.bt_Start.Text == "启动");
            }
            finally
            {
                dlg.Close();
                Application.DocumentManager.Cast<Document>().FirstOrDefault(d => d.Name == path)?.CloseAndDiscard();
            }
            // The saved file is read fresh from disk after the dialog closes, so only what the
            // replace wrote is checked.
            var db = new Database(false, true);
            db.ReadDwgFile(path, FileShare.Read, true, "");
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var table = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                // No reference to the old frame block may remain.
                Assert.Empty(((BlockTableRecord)tr.GetObject(table["TK_H_A3_GW"], OpenMode.ForRead)).GetBlockReferenceIds(true, false).Cast<ObjectId>());
                // Only references placed directly in model space or a paper layout are kept. They
                // are ordered by X, so the paper frame at 0 comes first.
                var frames = ((BlockTableRecord)tr.GetObject(table["G_H_A3_GW"], OpenMode.ForRead)).GetBlockReferenceIds(true, false).Cast<ObjectId>()
                    .Select(id => (BlockReference)tr.GetObject(id, OpenMode.ForRead)).Where(f => ((BlockTableRecord)tr.GetObject(f.BlockId, OpenMode.ForRead)).IsLayout)
                    .OrderBy(f => f.Position.X).ToList();
                // Each new frame keeps the old frame's position, scale and attribute values, and
                // gains 比例=1:1 from the template; the paper frame's missing 图名 comes out empty.
                Assert.Equal(new[] { "0,0|1|图号=A-02 图名= 比例=1:1", "100,50|2|图号=A-01 图名=平面 比例=1:1" }, frames.Select(f => f.Position.X + "," + f.Position.Y
                    + "|" + f.ScaleFactors.X + "|" + string.Join(" ", f.AttributeCollection.Cast<ObjectId>().Select(a => (AttributeReference)tr.GetObject(a, OpenMode.ForRead)).Select(a => a.Tag + "=" + a.TextString))));
                // The two new frames must end up referencing different block definitions.
                Assert.NotEqual(frames[0].BlockId, frames[1].BlockId);
            }
        }

        [Fact]
        public void FrameReplaceInitFileSavesTheDrawingBackOnItsCurrentLayout()
        {
            TestHost.SignIn();
            Document doc = Open("init.dwg");
            TestHost.Run("CoGwFrameReplace");
            BatchReplaceFrame dlg = System.Windows.Forms.Application.OpenForms.OfType<BatchReplaceFrame>().Single();
            try
            {
                using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
                {
                    // A layer is added after the dialog is open, so the saved file can show that
                    // the command wrote the current drawing.
                    var layers = (LayerTable)tr.GetObject(doc.Database.LayerTableId, OpenMode.ForWrite);
                    var layer = new LayerTableRecord { Name = "NEW" };
                    layers.Add(layer);
                    tr.AddNewlyCreatedDBObject(layer, true);
                    tr.Commit();
                }
                TestHost.Run("CoGwFrameReplaceInitFile");
                // The new layer's name in the saved file shows the drawing was written back to
                // disk.
                Assert.Contains("\"NEW\"", File.ReadAllText(doc.Name));
                // After saving, the current layout is Model and the dialog's file-init timer is
                // running.
                Assert.Equal("Model", Application.GetSystemVariable("CTAB"));
                Assert.True(dlg.timer_FileInitLoop.Enabled);
            }
            finally
            {
                dlg.Close();
                doc.CloseAndDiscard();
            }
        }
    }
}
