/*
 * Runs the plug-in's attribute commands end to end inside the test host. Each test builds a
 * drawing from XML through Xml and Frame, registers dialog answers with Dialogs.When before
 * running a command, then reads attribute text back by handle through Values. The template, batch,
 * pickup-plan and convenient-modify tests first seed server or store data, because those commands
 * read frame types, templates, plans, projects and audits from it. Attribute order matters
 * throughout: Values returns text strings in collection order, which for these frames is 图名 first
 * and then the second tag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Common.Base.DTO;
using MelleRia.Cad.ResourceDialog;
using ZwSoft.ZwCAD.ApplicationServices;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using MelleRiaExtent;
using Xunit;
using Forms = System.Windows.Forms;

namespace MelleRia.Cad.PlugIn.Tests
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, never in parallel, so the host's active
    /// document is never switched by two tests at once.
    /// </summary>
    [Collection("ActiveDocument")]
    public class AttributeJobTests
    {
        /// <summary>
        /// Defines block TK_H_A3_GW with the two attribute definitions the references rely on. The
        /// 图名 definition comes first, so every expected array below lists the name before the
        /// second value.
        /// </summary>
        const string FrameBlock = "<Block Name=\"TK_H_A3_GW\"><AttributeDefinition Tag=\"图名\" Position=\"380,10,0\" Height=\"3.5\" />"
            + "<AttributeDefinition Tag=\"比例\" Position=\"380,20,0\" Height=\"3.5\" /></Block>";

        /// <summary>
        /// Builds one frame reference whose handle is the hex text given, placed at (x,0,0). The
        /// second tag defaults to 比例. ConvenientModify passes 图号 instead, so the second value
        /// becomes a drawing code such as M-1.
        /// </summary>
        static string Frame(string handle, string x, string name, string scale, string tag = "比例") =>
            "<BlockReference Handle=\"" + handle + "\" Name=\"TK_H_A3_GW\" Position=\"" + x + ",0,0\"><AttributeReference Tag=\"图名\" TextString=\"" + name
            + "\" Position=\"380,10,0\" Height=\"3.5\" /><AttributeReference Tag=\"" + tag + "\" TextString=\"" + scale + "\" Position=\"380,20,0\" Height=\"3.5\" /></BlockReference>";

        /// <summary>
        /// Wraps model and paper contents in a drawing that carries the frame block and a single
        /// layout, Layout1, over paper space. Frames passed as paper therefore show up under
        /// Layout1.
        /// </summary>
        static string Xml(string model, string paper) => "<Drawing>" + FrameBlock + "<Block Name=\"*Model_Space\">" + model + "</Block><Block Name=\"*Paper_Space\">"
            + paper + "</Block><Layout Name=\"Layout1\" Block=\"*Paper_Space\" TabOrder=\"1\" /></Drawing>";

        /// <summary>
        /// Each drawing opens as A-01.dwg inside a fresh GUID-named folder, so tests share a file
        /// name without clashing on disk.
        /// </summary>
        static Document Drawing(string model, string paper = "") => TestHost.Open(Guid.NewGuid().ToString("N") + "/A-01.dwg", Xml(model, paper));

        /// <summary>
        /// Reads a drawing file into a side database that is never made active. The batch test
        /// needs this because it changes files on disk rather than open documents.
        /// </summary>
        static string[] Values(string path, string handle)
        {
            var db = new Database(false, true);
            db.ReadDwgFile(path, FileShare.Read, true, "");
            return Values(db, handle);
        }

        /// <summary>
        /// The handle text is parsed as hex, so "A1" becomes handle 161. Nothing is written, and
        /// the transaction is disposed without a commit.
        /// </summary>
        static string[] Values(Database db, string handle)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // Passing false to GetObjectId looks the handle up without creating an entry. The
                // cast assumes the handle belongs to a block reference.
                var frame = (BlockReference)tr.GetObject(db.GetObjectId(false, new Handle(Convert.ToInt64(handle, 16)), 0), OpenMode.ForRead);
                return frame.AttributeCollection.Cast<ObjectId>().Select(id => ((AttributeReference)tr.GetObject(id, OpenMode.ForRead)).TextString).ToArray();
            }
        }

        /// <summary>Answers the next message box.</summary>
        static void Box(Forms.DialogResult answer, Action then = null) => Dialogs.When("MessageBoxForm", f => { f.DialogResult = answer; then?.Invoke(); });

        /// <summary>
        /// Of the two frames at x 0 and x 1000, only A1 falls inside the window picked from
        /// (-10,-10) to (500,300). So only A1's second attribute changes, and A2 keeps 1:100.
        /// </summary>
        [Fact]
        public void EditWritesTheDialogsValuesIntoTheFramesInTheWindow()
        {
            Document doc = Drawing(Frame("A1", "0", "平面", "1:100") + Frame("A2", "1000", "立面", "1:100"));
            // Row 1 is the second attribute and cell 2 holds its value. The handler is registered
            // before the command runs, so it answers the dialog when the dialog appears.
            Dialogs.When<EditAttributeDlg>(f =>
            {
                f.dgvAttributes.Rows[1].Cells[2].Value = "1:50";
                f.button_OK.PerformClick();
            });
            TestHost.Run("CoGwEdit", "-10,-10", "500,300");
            Assert.Equal(new[] { "平面", "1:50" }, Values(doc.Database, "A1"));
            Assert.Equal(new[] { "立面", "1:100" }, Values(doc.Database, "A2"));
        }

        [Fact]
        public void ComboTemplateInsertsTheServersFrameWithTheEditedAttributes()
        {
            // Eight random hex characters make the frame type and template names unique on the
            // shared server. The template becomes, for example, Tab12cd34_H_A3_TQ, and its block
            // gets the suffix _GW.
            string type = "T" + Guid.NewGuid().ToString("N").Substring(0, 8), name = type + "_H_A3_TQ";
            TestHost.SignIn();
            string template = Path.Combine(TestHost.Folder, name + ".dwg");
            File.WriteAllText(template, "<Drawing>" + FrameBlock.Replace("TK_H_A3_GW", name + "_GW") + "<Block Name=\"*Model_Space\"><BlockReference Name=\"" + name
                + "_GW\" Position=\"0,0,0\" /></Block></Drawing>");
            // A minimal border config is uploaded as the frame type's config file.
            File.WriteAllText(Path.Combine(TestHost.Folder, "borderconfig.xml"), "<Border />");
            FrameManageTypeInfoDTO frameType = ServerProjectData.AddFrameManageTypeInfo(new FrameManageTypeInfoDTO
                { FrameTypeName = type, ConfigFileID = DTOInfoMethod.UploadFileToFileStore(Path.Combine(TestHost.Folder, "borderconfig.xml")) });
            ServerProjectData.AddFrameManageInfo(frameType.ID, new FrameManageInfoDTO { TemplateName = name, FileID = DTOInfoMethod.UploadFileToFileStore(template) });
            Document doc = Drawing("");
            // Answers the first message box shown during the command with OK.
            Box(Forms.DialogResult.OK);
            Dialogs.When<GwCreateTemplateDlg>(f =>
            {
                f.cbFrameType.SelectedItem = type;
                f.cbScale.Text = "100";
                // This is nested inside the template dialog's handler, so it answers the attribute
                // dialog that opens while the template dialog is being confirmed. Row 0 is the 图名
                // value.
                Dialogs.When<EditAttributeDlg>(e =>
                {
                    e.button_ReadMis.PerformClick();
                    e.dgvAttributes.Rows[0].Cells[2].Value = "总平面";
                    e.button_OK.PerformClick();
                });
                f.btn_Ok.PerformClick();
            });
            // The template is inserted at (50,60). Scale text "100" is expected to give a uniform
            // scale factor of 100 and a second attribute of "1:100".
            TestHost.Run("CoGwComboTemplate", "50,60");
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                var model = (BlockTableRecord)tr.GetObject(((BlockTable)tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead))[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                // Single fails unless model space holds exactly one block reference, meaning the
                // inserted frame.
                var frame = model.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<BlockReference>().Single();
                Assert.Equal(name + "_GW", frame.Name);
                Assert.Equal(new[] { 50.0, 60.0, 100.0 }, new[] { frame.Position.X, frame.Position.Y, frame.ScaleFactors.X });
                Assert.Equal(new[] { "总平面", "1:100" }, frame.AttributeCollection.Cast<ObjectId>().Select(id => ((AttributeReference)tr.GetObject(id, OpenMode.ForRead)).TextString));
            }
        }

        [Fact]
        public void BatchEditChangesTheCheckedFramesOfEveryLayoutInTheChosenFile()
        {
            TestHost.Start();
            string path = Path.Combine(TestHost.Folder, Guid.NewGuid().ToString("N") + ".dwg");
            // B1 and B2 sit in model space and B3 sits in Layout1, so the frame list should read
            // Model, Model, Layout1 in that order.
            File.WriteAllText(path, Xml(Frame("B1", "0", "平面", "1:100") + Frame("B2", "1000", "剖面", "1:100"), Frame("B3", "0", "立面", "1:100")));
            // a file that is no drawing, chosen with it, is left out
            string bad = Path.Combine(TestHost.Folder, "bad.dwg");
            File.WriteAllText(bad, "not a drawing");
            TestHost.Run("CoGwBatchEdit");
            // After the command runs, the batch form is reached through a static field rather than
            // found among the open forms.
            BatchAttburiteModefiy form = PrjExploreHelper.m_BatchAttburiteModefiyManage.m_BatchAttModefiy;
            // Both paths are passed quoted in one string, as a multi-selection. The non-drawing
            // file must be dropped, which leaves one entry in the file list.
            Dialogs.PickFile("\"" + bad + "\" \"" + path + "\"");
            form.bt_AddLocal.PerformClick();
            Assert.Equal(new[] { Path.GetFileNameWithoutExtension(path) }, form.lv_Files.Items.Cast<Forms.ListViewItem>().Select(i => i.Text));
            Assert.Equal(new[] { "Model", "Model", "Layout1" }, form.lv_Frames.Items.Cast<Forms.ListViewItem>().Select(i => i.Text));
            // Unchecking index 1 (B2) is why B2 keeps 1:100 while B1 and B3 get the new scale.
            form.lv_Frames.Items[1].Checked = false;
            Dialogs.When<BatchAttModifyForm>(f =>
            {
                ((System.Collections.Generic.List<BatchModifyAttInfo>)f.DgvAttrModify.DataSource)[1].AttributeValue = "1:50";
                f.btn_Ok.PerformClick();
            });
            bool done = false;
            // The batch run finishes on its own schedule and reports completion with a message
            // box. Answering that box sets done, and Pump waits for it for up to 60 seconds.
            Box(Forms.DialogResult.OK, () => done = true);
            form.bt_Start.PerformClick();
            TestHost.Pump(() => done, 60);
            form.Close();
            Assert.Equal(new[] { "平面", "1:50" }, Values(path, "B1"));
            Assert.Equal(new[] { "剖面", "1:100" }, Values(path, "B2"));
            Assert.Equal(new[] { "立面", "1:50" }, Values(path, "B3"));
        }

        /// <summary>
        /// Answers the next name prompt with the text given. It serves for both the plan name and
        /// the field name.
        /// </summary>
        static void Name(string name) => Dialogs.When<UserImport>(f => { f.textBox1.Text = name; f.DialogResult = Forms.DialogResult.OK; });

        [Fact]
        public void PickupPlanRecordsANewPlanAndTheFieldBoxPickedInTheFrameArea()
        {
            TestHost.SignIn();
            Drawing(Frame("C1", "0", "平面", "1:100"));
            string plan = "方案" + Guid.NewGuid().ToString("N");
            TestHost.Run("CoGwAttPickupPlan");
            AttPickupPlan form = Forms.Application.OpenForms.OfType<AttPickupPlan>().Single();
            Name(plan);
            form.mi_Add.PerformClick();
            // The new plan must be checked before position simulation, so that the area picks go
            // to it.
            form.lv_Templates.Items.Cast<Forms.ListViewItem>().Single(i => i.Text == plan).Checked = true;
            // The first two fed points pick the frame area. The second pair picks the field box,
            // from (760,0) to (840,20).
            ZwCadHost.Host.Feed("0,0", "840,594");
            form.bt_PostionSimulation.PerformClick();
            Name("图号");
            ZwCadHost.Host.Feed("760,0", "840,20");
            form.mi_AddAtt.PerformClick();
            form.Close();

            BackstageTemplateDTO saved = ServerProjectData.GetBackstageTemplates().Single(t => t.Name == plan);
            BackstageTemplateAttDTO field = DTOInfoMethod.GetBackstageTemplateAttJsonObject(saved.Info).Single();
            // The expected numbers are the picked box halved and measured from the area's right
            // and bottom edges: (760−840)/2 = −40, 0−0 = 0, 80/2 = 40 and 20/2 = 10.
            Assert.Equal(new object[] { "图号", -40.0, 0.0, 40.0, 10.0 }, new object[] { field.Name, field.PositionX, field.PositionY, field.Width, field.Height });
        }

        [Fact]
        public void PickupPlanStillMarksAMovedFieldBoxAfterATimeWithNoDrawingOpen()
        {
            TestHost.SignIn();
            string plan = "方案" + Guid.NewGuid().ToString("N");
            ServerProjectData.AddBackstageTemplate(new BackstageTemplateDTO { Name = plan, Info = DTOInfoMethod.GetJsonString(new[] {
                new BackstageTemplateAttDTO { Name = "图号", PositionX = -40, PositionY = 0, Width = 40, Height = 10 } }) });
            // The document list is copied before closing, because closing documents changes the
            // collection being enumerated.
            foreach (Document open in Application.DocumentManager.Cast<Document>().ToList())
                open.CloseAndDiscard();
            TestHost.Run("CoGwAttPickupPlan");
            AttPickupPlan form = Forms.Application.OpenForms.OfType<AttPickupPlan>().Single();
            form.lv_Templates.Items.Cast<Forms.ListViewItem>().Single(i => i.Text == plan).Checked = true;
            // the sync check runs once with no drawing open
            TestHost.Pump(() => false, 1.5);
            // then a drawing where the plan's field box was moved
            Drawing("");
            // Places the 图号 field at x −50, 10 away from the −40 stored in the plan. That
            // difference is what should enable the sync button.
            MelleRiaExtentAPI.AddFrameAtt(Point3d.Origin, new Point3d(-50, 0, 0), 40, 10, 1, "图号",
                TemplateAttInfo.SerializeObject(new TemplateAttInfo { name = "图号", insertPtX = -50, width = 40, height = 10 }), "g");
            TestHost.Pump(() => form.bt_Synchronization.Enabled, 5);
            bool flagged = form.bt_Synchronization.Enabled;
            form.Close();
            Assert.True(flagged);
        }

        /// <summary>
        /// Seeds one record of the given kind as an id.json file in the test store's folder for
        /// that kind.
        /// </summary>
        static void Put(string kind, string id, string json)
        {
            Directory.CreateDirectory(Path.Combine(TestHost.Store, kind));
            File.WriteAllText(Path.Combine(TestHost.Store, kind, id + ".json"), json);
        }

        /// <summary>
        /// Suffixing every id with n keeps records from separate runs apart. When a branch is
        /// given, a $type entry names BranchInfoDTO so the record reads back as that type with its
        /// BranchType. The doubled backslashes in path are the JSON escape for a single backslash.
        /// </summary>
        static void Folder(string n, string id, string parent, string name, string type, string path, string branch = null) => Put("folders", id + n, "{"
            + (branch == null ? "" : "\"$type\":\"MelleRia.Common.Base.DTO.BranchInfoDTO, MelleRia.Cad.PlugIn\",\"BranchType\":\"" + branch + "\",")
            + "\"ID\":\"" + id + n + "\",\"ParentID\":\"" + parent + n + "\",\"PrjID\":\"P" + n + "\",\"Name\":\"" + name + "\",\"Code\":\"ARC\",\"NodeType\":\"" + type
            + "\",\"StrDirPath\":\"P" + n + path + "\"}");

        /// <summary>
        /// As a user of a project of its own (设计区/建筑/平面图, 成品区/建筑/施工图), opens a drawing of the design area (a frame in the model
        /// and one in Layout1) selected in the palette, with a rejected audit the user designed; runs the command choosing to submit split
        /// drawings; returns the codes of the results attached to the audit (and gives those the attach dialog listed).
        /// </summary>
        static string[] ConvenientModify(string command, List<string> listed = null)
        {
            string n = Guid.NewGuid().ToString("N").Substring(0, 8);
            TestHost.Start();
            Put("users", "U" + n, "{\"ID\":\"U" + n + "\",\"Account\":\"u" + n + "\",\"Password\":\"p\",\"UserName\":\"U" + n + "\"}");
            Put("projects", "P" + n, "{\"ID\":\"P" + n + "\",\"Name\":\"P" + n + "\",\"Code\":\"P" + n + "\"}");
            Put("focus", "U" + n, "[\"P" + n + "\"]");
            Folder(n, "F0", "", "P" + n, "Project", "");
            Folder(n, "F1", "F0", "设计区", "板块节点", "\\\\设计区");
            Folder(n, "F2", "F1", "建筑", "专业节点", "\\\\设计区\\\\建筑", "Design");
            Folder(n, "F3", "F2", "平面图", "Folder", "\\\\设计区\\\\建筑\\\\平面图");
            Folder(n, "F4", "F0", "成品区", "板块节点", "\\\\成品区");
            Folder(n, "F5", "F4", "建筑", "专业节点", "\\\\成品区\\\\建筑", "Result");
            Folder(n, "F6", "F5", "施工图", "PackageFolder", "\\\\成品区\\\\建筑\\\\施工图");
            TestHost.SignIn("u" + n, "p");
            string file = Path.Combine(TestHost.Folder, n + ".dwg");
            // D1 in model space has code M-1 and D2 in Layout1 has code P-1. These codes come back
            // from the audit as M-1(ARC) and P-1(ARC).
            File.WriteAllText(file, Xml(Frame("D1", "0", "一层", "M-1", "图号"), Frame("D2", "0", "二层", "P-1", "图号")));
            // The drawing record sits in the 平面图 design folder (F3), is designed by the same user,
            // and points at the uploaded copy of the file.
            Put("drawings", n, "{\"ID\":\"" + n + "\",\"VersionID\":\"" + n + "\",\"Name\":\"" + n + "\",\"Code\":\"ARC\",\"Branch\":\"Design\",\"PrjID\":\"P" + n
                + "\",\"PrjNodeID\":\"F3" + n + "\",\"SelfFolderID\":\"F3" + n + "\",\"Major\":\"建筑\",\"MajorCode\":\"ARC\",\"MajorID\":\"F2" + n + "\",\"FileType\":\"dwg\","
                + "\"FileID\":\"" + DTOInfoMethod.UploadFileToFileStore(file) + "\",\"Size\":" + new FileInfo(file).Length + ",\"Designer\":\"U" + n + "\",\"DesignerID\":\"U" + n + "\"}");
            // A rejected Counter audit, still executing, with the user as designer. The attach
            // dialog has to offer this audit so it can be selected.
            Put("audits", "A" + n, "{\"UserID\":\"U" + n + "\",\"Audit\":{\"ID\":\"A" + n + "\",\"PrjId\":\"P" + n
                + "\",\"AuditType\":\"Counter\",\"AuditCurrent\":\"Rejected\",\"DesignerID\":\"U" + n + "\",\"IsExecuting\":true}}");
            TestHost.Run("CoGwPalette");
            PrjExplorer explorer = PrjExploreHelper.m_prjExplorer;
            // Walks the tree as project, 设计区, 建筑, 平面图. Selecting that node fills the design file
            // list with the seeded drawing.
            explorer.PrjDesignTree.SelectedNode = explorer.PrjDesignTree.Nodes[0].Nodes[0].Nodes[0].Nodes[0];
            DrawingInfoDTO drawing = explorer.DesignWorkFileList.Items.Cast<Forms.ListViewItem>().Select(i => (DrawingInfoDTO)i.Tag).Single(d => d.ID == n);
            string local = FunctionTools.GetCoDesginLocalPath(drawing.FilePath);
            Directory.CreateDirectory(Path.GetDirectoryName(local));
            // The file is copied to the drawing's local path before opening, so the open document
            // is the one the palette knows.
            File.Copy(file, local, true);
            Application.DocumentManager.Open(local);
            // Submits split drawings only. It confirms the split dialog, records what the attach
            // dialog lists, selects the seeded audit, closes the web page it opens, and confirms.
            Dialogs.When<SelectResultPackage>(f =>
            {
                f.ck_Mian.Checked = false;
                f.ck_Spilt.Checked = true;
                Dialogs.When<SplitDrawing>(d => d.bt_Ok.PerformClick());
                Dialogs.When<AuditList>(a =>
                {
                    listed?.AddRange(a.lv_Results.Items.Cast<Forms.ListViewItem>().Select(i => i.Text));
                    a.lv_Audits.Items.Cast<Forms.ListViewItem>().Single(i => ((AuditListInfoDTO)i.Tag).ID == "A" + n).Selected = true;
                    Dialogs.When<webhtp>(w => w.Close());
                    a.bt_Ok.PerformClick();
                });
                f.bt_Ok.PerformClick();
            });
            TestHost.Run(command);
            // Waits up to 60 seconds for every submit form to close. Results are only then read
            // from the server.
            TestHost.Pump(() => !Forms.Application.OpenForms.OfType<OneKeySubmitDrawing>().Any(), 60);
            return ServerProjectData.GetAuditResultDrawings("A" + n, AuditType.Counter).Select(r => r.Code).OrderBy(c => c).ToArray();
        }

        [Fact]
        public void ConvenientModifyOfTheCurrentLayoutSubmitsItsFramesToTheRejectedAudit()
        {
            // Only the model frame's code is expected, so the current layout is model space when
            // the command runs.
            Assert.Equal(new[] { "M-1(ARC)" }, ConvenientModify("CoGwConvenientModifyDrawingSingleLayout"));
        }

        [Fact]
        public void ConvenientModifyOfAllLayoutsListsAndSubmitsTheFramesOfEveryLayoutOnceToTheRejectedAudit()
        {
            var listed = new List<string>();
            // Both layouts' frames are expected once each, in the result and in the attach
            // dialog's list.
            Assert.Equal(new[] { "M-1(ARC)", "P-1(ARC)" }, ConvenientModify("CoGwConvenientModifyDrawingMultipleLayout", listed));
            Assert.Equal(new[] { "M-1(ARC)", "P-1(ARC)" }, listed.OrderBy(c => c));
        }
    }
}
