/*
 * These xUnit tests drive the plug-in's plotting, frame-listing, pretreatment, splitting, upload,
 * quick-process and PDF-merge commands through TestHost.Run. Each test sets up its dialog answers
 * first, with Dialogs.When handlers and PickFiles, and then runs the command. It then checks what
 * the command left behind: files on disk, text in the drawing, records in the store, or console
 * output. While a command runs, message boxes are answered by the Messages timer, which also
 * records their texts for the asserts. Drawing builds one XML drawing with an A1 frame in model
 * space and another on a layout; Pdf and Pages create test PDFs and count their pages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MelleRia.Cad.Common;
using MelleRia.Cad.ResourceDialog;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Tools;
using MelleRia.Cad.DataInteraction;
using Xunit;
using Application = System.Windows.Forms.Application;

namespace MelleRia.Cad.PlugIn.Tests
{
    public class PlotJobTests
    {
        /// <summary>
        /// TestHost.Start is called first so that TestHost.Folder is ready. The "N" format of a new
        /// GUID gives 32 hex digits with no hyphens, so every caller gets a separate, empty folder
        /// and tests cannot see each other's output.
        /// </summary>
        static string NewFolder()
        {
            TestHost.Start();
            string dir = Path.Combine(TestHost.Folder, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Writes a PDF with the given number of blank pages and returns its full path; the loop
        /// adds no page when pages is zero.
        /// </summary>
        static string Pdf(string dir, string name, int pages)
        {
            string path = Path.Combine(dir, name);
            using (var doc = new PdfDocument())
            {
                for (int i = 0; i < pages; i++) doc.AddPage();
                doc.Save(path);
            }
            return path;
        }

        static int Pages(string path)
        {
            // Import mode is enough to read PageCount, and the using block closes the file so
            // later steps can overwrite or delete it.
            using (PdfDocument doc = PdfReader.Open(path, PdfDocumentOpenMode.Import)) return doc.PageCount;
        }

        /// <summary>Picks files in the file dialog the command opens (its name box takes quoted names).</summary>
        static void PickFiles(params string[] paths) => Dialogs.PickFile(string.Join(" ", paths.Select(p => "\"" + p + "\"")));

        /// <summary>
        /// The search climbs from the runtime type through each base type because GetField with
        /// NonPublic and Instance does not return private fields declared on a base class. It
        /// returns null when no level declares the name.
        /// </summary>
        static object Field(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (f != null) return f.GetValue(o);
            }
            return null;
        }

        /// <summary>Answers every message box with OK until disposed, keeping their texts.</summary>
        static Timer Messages(List<string> texts)
        {
            // This is a Windows Forms timer, so it ticks only while the test thread pumps
            // messages, for example inside a modal dialog loop or TestHost.Pump; disposing it
            // stops the answering.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // ToList takes a snapshot because setting DialogResult closes the box, which would
                // change OpenForms during the enumeration. Only visible forms whose type is named
                // MessageBoxForm are answered.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList())
                {
                    // The text is read from the private field msgbox_text through Field and is
                    // null if no class in the hierarchy has that field.
                    texts.Add((string)Field(box, "msgbox_text"));
                    box.DialogResult = DialogResult.OK;
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>A drawing with an A1 frame (and its number and name) in model space and on a layout.</summary>
        static string Drawing(string number) => @"<Drawing>
  <Layer Name=""0"" Color=""7"" />
  <Block Name=""TK_H_A1_GW"">
    <Polyline Closed=""1""><Vertex Point=""0,0""/><Vertex Point=""841,0""/><Vertex Point=""841,594""/><Vertex Point=""0,594""/></Polyline>
    <AttributeDefinition Tag=""图号"" Position=""700,10,0"" Height=""3.5"" />
    <AttributeDefinition Tag=""图名"" Position=""700,20,0"" Height=""3.5"" />
  </Block>
  <Block Name=""*Model_Space"">
    <Line StartPoint=""10,10,0"" EndPoint=""800,500,0"" />
    <BlockReference Name=""TK_H_A1_GW"" Position=""0,0,0"">
      <AttributeReference Tag=""图号"" TextString=""" + number + @""" Position=""700,10,0"" Height=""3.5"" />
      <AttributeReference Tag=""图名"" TextString=""平面图"" Position=""700,20,0"" Height=""3.5"" />
    </BlockReference>
  </Block>
  <Block Name=""*Paper_Space"">
    <BlockReference Name=""TK_H_A1_GW"" Position=""0,0,0"">
      <AttributeReference Tag=""图号"" TextString=""" + number + @"-L"" Position=""700,10,0"" Height=""3.5"" />
      <AttributeReference Tag=""图名"" TextString=""立面图"" Position=""700,20,0"" Height=""3.5"" />
    </BlockReference>
  </Block>
  <Layout Name=""Layout1"" Block=""*Paper_Space"" TabOrder=""1"" />
</Drawing>";

        [Fact]
        public void PlotByMachineSendsEachSelectedFrameToThePrinter()
        {
            // The random folder name keeps this drawing's path apart from the other tests'.
            TestHost.Open(Guid.NewGuid().ToString("N") + "/a.dwg", Drawing("A-01"));
            // Console output is captured because the asserts read the printer report from it. The
            // finally block restores the old writer even when the command throws.
            var output = new StringWriter();
            TextWriter old = Console.Out;
            Console.SetOut(output);
            // The two points are window corners around the frame, which spans 0,0 to 841,594.
            try { TestHost.Run("CoGwDwgingPlotByMachine", "-10,-10", "900,700"); }
            finally { Console.SetOut(old); }
            Assert.Contains("Default Windows System Printer.pc5: 当前文件, 1 page(s)", output.ToString());
            Assert.Contains("GWA1 841 x 594 mm", output.ToString());
        }

        [Fact]
        public void PlotConfigSavesTheEditedPrinterAndStyleSheet()
        {
            // Start runs before Configs.PlotConfigPath is read. The original file text is kept so
            // that the finally block can write it back and the edited printer cannot leak into
            // other tests.
            TestHost.Start();
            string saved = File.ReadAllText(Configs.PlotConfigPath);
            try
            {
                // The handler is registered before the command runs, so it fills in the printer
                // and style sheet and clicks OK when PrintOperate opens.
                Dialogs.When<PrintOperate>(f => { f.tb_Printer.Text = "GW_DWG_To_PDF.pc5"; f.tb_StyleTable.Text = "acad.ctb"; f.bt_Ok.PerformClick(); });
                TestHost.Run("CoGwPlotConfig");
                // Single requires the saved config to hold exactly one entry, and that entry must
                // carry the typed values and the active flag "是".
                PlotConfig config = Configs.GetPlotConfig().Single();
                Assert.Equal(new[] { "GW_DWG_To_PDF.pc5", "acad.ctb", "是" }, new[] { config.printer, config.styleTable, config.active });
            }
            finally { File.WriteAllText(Configs.PlotConfigPath, saved); }
        }

        /// <summary>Runs the batch plot to PDF on a drawing file with two frames (model and layout); returns the output folder.</summary>
        static string BatchPlot(Action<BatchTempDwgingPlot> choose)
        {
            // The folder ends with a separator so that dir plus a file name forms a full path in
            // this helper and in the tests that use its result.
            string dir = NewFolder() + Path.DirectorySeparatorChar, dwg = dir + "b.dwg";
            File.WriteAllText(dwg, Drawing("B-01"));
            TestHost.Run("CoGwBatchTempDwgingPlot");
            // The form is only available through the static manager after the command has run.
            BatchTempDwgingPlot form = PrjExploreHelper.m_BatchTempDwgingPlotManage.m_BatchTempDwgingPlot;
            // PickFiles is called before bt_AddLocal is clicked, so the file dialog that click
            // opens receives the drawing.
            PickFiles(dwg);
            form.bt_AddLocal.PerformClick();
            form.tb_Folder.Text = dir;
            form.ck_PDF.Checked = true;
            // choose runs after the defaults (folder, PDF on), so a test can override any of them
            // before the start.
            choose(form);
            var texts = new List<string>();
            using (Messages(texts))
            {
                form.bt_Start.PerformClick();
                // Waits with limit 20 until the completion message has been seen; the using block
                // then stops the timer.
                TestHost.Pump(() => texts.Contains("过程图打印完毕！"), 20);
            }
            form.Close();
            // The completion message must be the only box shown, so any error message during the
            // batch fails the test.
            Assert.Equal(new[] { "过程图打印完毕！" }, texts);
            return dir;
        }

        [Fact]
        public void BatchTempPlotWritesAPdfForEachFrameAndTheirMerge()
        {
            // the folder as typed, without a trailing separator
            string dir = BatchPlot(f => f.tb_Folder.Text = f.tb_Folder.Text.TrimEnd(Path.DirectorySeparatorChar));
            // Each frame's PDF is named from its number, its name, the size A1 and the drawing
            // name in brackets. The layout frame carries the "-L" number. b.pdf is the merge, with
            // one page per frame.
            Assert.Equal(1, Pages(dir + "B-01_平面图_A1(b).pdf"));
            Assert.Equal(1, Pages(dir + "B-01-L_立面图_A1(b).pdf"));
            Assert.Equal(2, Pages(dir + "b.pdf"));
        }

        [Fact]
        public void BatchTempPlotSkipsUncheckedFramesAndMergesOnlyWhenAsked()
        {
            // With the second frame unchecked and rbNo selected, only one frame PDF is written and
            // no merged b.pdf is made.
            string dir = BatchPlot(f => { f.lv_Frames.Items[1].Checked = false; f.rbNo.Checked = true; });
            Assert.Single(Directory.GetFiles(dir, "*.pdf"));
            Assert.False(File.Exists(dir + "b.pdf"));
        }

        [Fact]
        public void BatchTempPlotToPltOnlyKeepsEarlierPdfsAndClosesTheDrawing()
        {
            string earlier = null;
            // A two-page b.pdf is placed in the output folder before the start. Its page count
            // afterwards shows that a PLT-only run leaves an existing PDF unchanged.
            string dir = BatchPlot(f => { f.ck_PDF.Checked = false; f.ck_PLT.Checked = true; earlier = Pdf(f.tb_Folder.Text, "b.pdf", 2); });
            Assert.Equal(2, Pages(earlier));
            Assert.True(File.Exists(dir + "B-01_平面图_A1(b).plt"));
            // A null result from IsDwgOpen means the batch closed the drawing it opened.
            Assert.Null(CADBase.IsDwgOpen(dir + "b.dwg"));
        }

        [Fact]
        public void BatchTempPlotEndsOnceWhenTheRestOfTheListIsDeletedWhilePaused()
        {
            // Two drawings are queued so the list still has a file left after the first one is
            // plotted.
            string dir = NewFolder() + Path.DirectorySeparatorChar;
            File.WriteAllText(dir + "b.dwg", Drawing("B-01"));
            File.WriteAllText(dir + "c.dwg", Drawing("C-01"));
            TestHost.Run("CoGwBatchTempDwgingPlot");
            BatchTempDwgingPlot form = PrjExploreHelper.m_BatchTempDwgingPlotManage.m_BatchTempDwgingPlot;
            PickFiles(dir + "b.dwg", dir + "c.dwg");
            form.bt_AddLocal.PerformClick();
            form.tb_Folder.Text = dir;
            form.ck_PDF.Checked = true;
            var texts = new List<string>();
            using (Messages(texts))
            {
                form.bt_Start.PerformClick();
                // Pumps until bt_Stop is enabled, that is, until the batch is running and can be
                // paused.
                TestHost.Pump(() => form.bt_Stop.Enabled, 20);
                form.bt_Stop.PerformClick(); // 暂停 after the first file
                // Only the second file is selected, so bt_Del removes the rest of the list while
                // the batch is paused.
                form.lv_Files.SelectedItems.Clear();
                form.lv_Files.Items[1].Selected = true;
                form.bt_Del.PerformClick();
                form.bt_Stop.PerformClick(); // 继续
                TestHost.Pump(() => texts.Contains("过程图打印完毕！"), 20);
            }
            form.Close();
            // After the resume the batch must end exactly once: the completion text appears once
            // and is the last box.
            Assert.Equal("过程图打印完毕！", texts.Last());
            Assert.Single(texts, "过程图打印完毕！");
        }

        static string[] Texts(Document doc, string layer)
        {
            // The transaction only reads and is never committed; disposing it ends it.
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                var model = (BlockTableRecord)tr.GetObject(((BlockTable)tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead))[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                // Only single-line DBText entities in model space are collected, filtered by
                // layer; other entity types are skipped.
                return model.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<DBText>()
                    .Where(t => t.Layer == layer).Select(t => t.TextString).ToArray();
            }
        }

        [Fact]
        public void InsertDrawListPutsARowForEachSelectedFrameInTheDrawing()
        {
            Document doc = TestHost.Open(Guid.NewGuid().ToString("N") + "/c.dwg", Drawing("C-01"));
            // The handler accepts the frame list as shown, which leaves the frames of the window
            // selected.
            Dialogs.When<FrameList>(f => f.btn_Ok.PerformClick());
            // The first two points window the frame, and the third lies to the right of its
            // 841-wide edge.
            TestHost.Run("CoGwInsertDrawList", "-10,-10", "900,700", "1000,0");
            // The rows are expected on layer 图纸目录 and must include the frame's number, its name
            // and "1".
            string[] texts = Texts(doc, "图纸目录");
            Assert.Contains("C-01", texts);
            Assert.Contains("平面图", texts);
            Assert.Contains("1", texts);
        }

        [Fact]
        public void PretreatmentPurgesSetsTheWorldUcsThroughItsQueuedCommandsAndSaves()
        {
            string name = Guid.NewGuid().ToString("N") + "/d.dwg";
            // An unused layer and an unused block are added before model space. Both names contain
            // "UNUSED", so one DoesNotContain check covers both purges, while the referenced frame
            // block must survive.
            Document doc = TestHost.Open(name, Drawing("D-01").Replace("<Block Name=\"*Model_Space\">", "<Layer Name=\"UNUSEDLAYER\" /><Block Name=\"UNUSED\"><Line StartPoint=\"0,0,0\" EndPoint=\"1,1,0\" /></Block><Block Name=\"*Model_Space\">"));
            // The UCS is moved by 5,5,0 so a non-world UCS is present. Afterwards the translation
            // entry [0,3] must be back at 0.
            doc.Editor.CurrentUserCoordinateSystem = ZwSoft.ZwCAD.Geometry.Matrix3d.Displacement(new ZwSoft.ZwCAD.Geometry.Vector3d(5, 5, 0));
            var texts = new List<string>();
            using (Messages(texts)) TestHost.Run("CoGwPretreatmentDWG");
            // No message box may appear, so the queued commands must run without prompts.
            Assert.Empty(texts);
            Assert.Equal(0.0, doc.Editor.CurrentUserCoordinateSystem[0, 3]);
            string saved = File.ReadAllText(doc.Name);
            Assert.DoesNotContain("UNUSED", saved);
            Assert.Contains("TK_H_A1_GW", saved);
        }

        [Fact]
        public void SplitWritesTheFramesOfTheCurrentSpaceAsDrawings()
        {
            string dir = NewFolder();
            Document doc = TestHost.Open(Guid.NewGuid().ToString("N") + "/e.dwg", Drawing("E-01"));
            // The drawing is registered with Code "E" because the written file name is the frame
            // number followed by that code in brackets.
            CacheTool.DrawingAdd(new DrawingInfoDTO { ID = Guid.NewGuid().ToString("N"), Code = "E", FilePath = doc.Name });
            var texts = new List<string>();
            // The SplitDrawing handler is registered inside the folder handler before OK is
            // clicked, so it is already in place when the split dialog opens after the folder is
            // chosen.
            Dialogs.When<FolderDialog>(f => { f.Path = dir; Dialogs.When<SplitDrawing>(s => s.bt_Ok.PerformClick()); f.btn_Ok.PerformClick(); });
            using (Messages(texts)) TestHost.Run("CoGwSplit");
            Assert.Equal("拆分成功！", texts.Last());
            Assert.Contains("TK_H_A1_GW", File.ReadAllText(Path.Combine(dir, "E-01(E).dwg")));
        }

        [Fact]
        public void SplitOnALayoutWritesTheFramesOfThatLayout()
        {
            string dir = NewFolder();
            // TileMode 0 with CurrentLayout Layout1 makes the layout the current space.
            Document doc = TestHost.Open(Guid.NewGuid().ToString("N") + "/g.dwg", Drawing("G-01").Replace("<Drawing>", "<Drawing TileMode=\"0\" CurrentLayout=\"Layout1\">"));
            CacheTool.DrawingAdd(new DrawingInfoDTO { ID = Guid.NewGuid().ToString("N"), Code = "G", FilePath = doc.Name });
            var texts = new List<string>();
            Dialogs.When<FolderDialog>(f => { f.Path = dir; Dialogs.When<SplitDrawing>(s => s.bt_Ok.PerformClick()); f.btn_Ok.PerformClick(); });
            using (Messages(texts)) TestHost.Run("CoGwSplit");
            Assert.Equal("拆分成功！", texts.Last());
            // Only the layout frame, numbered G-01-L, may be written; the model-space frame G-01
            // must not appear.
            Assert.Equal(new[] { "G-01-L(G).dwg" }, Directory.GetFiles(dir).Select(Path.GetFileName));
            Assert.Contains("立面图", File.ReadAllText(Path.Combine(dir, "G-01-L(G).dwg")));
        }

        [Fact]
        public void UploadDwgStoresTheSelectedResultWithItsFile()
        {
            TestHost.SignIn();
            Document doc = TestHost.Open(Guid.NewGuid().ToString("N") + "/f.dwg", Drawing("F-01"));
            // The explorer is assigned to the static field the command reads, and its tree is
            // built by hand.
            var explorer = PrjExploreHelper.m_prjExplorerElectricity = new PrjExplorerElectricity();
            // The package node's Tag supplies the folder ID that the saved result is looked up
            // under.
            TreeNode package = explorer.PrjDesignTree.Nodes.Add("施工图");
            package.Tag = new ProjectFolderDTO { ID = "arc-result-pkg" };
            string code = Guid.NewGuid().ToString("N");
            TreeNode node = package.Nodes.Add("F");
            node.Tag = new ResultDrawingDTO { Name = "F", Code = code, FilePath = doc.Name };
            explorer.PrjDesignTree.SelectedNode = node;
            var texts = new List<string>();
            using (Messages(texts)) TestHost.Run("CoGwUploadDWG");
            Assert.Empty(texts);
            // The result is found by its random code, and its stored file must be the drawing with
            // the frame block, saved under files, then MainFileID, then the original file name.
            ResultDrawingDTO saved = ServerProjectData.GetResultDrawingInfoList("arc-result-pkg").Single(r => r.Code == code);
            Assert.Contains("TK_H_A1_GW", File.ReadAllText(Path.Combine(TestHost.Store, "files", saved.MainFileID, "f.dwg")));
        }

        /// <summary>Opens a design drawing of the given designer whose result in the store is in the given state.</summary>
        static string DesignDrawingWithResult(string designerID, PackageStateTypes state)
        {
            Document doc = TestHost.Open(Guid.NewGuid().ToString("N") + "/g.dwg", Drawing("G-01"));
            var drawing = new DrawingInfoDTO { ID = Guid.NewGuid().ToString("N"), Name = "G", FilePath = doc.Name, DesignerID = designerID };
            CacheTool.DrawingAdd(drawing);
            string code = Guid.NewGuid().ToString("N");
            ServerProjectData.NewResultDrawingInfo("arc-result-pkg", new ResultDrawingDTO { Code = code, Name = "G", DesignDrawingId = drawing.ID, State = state });
            return code;
        }

        [Fact]
        public void QuickSubmitProcessOffersTheResultsOfTheOpenDrawing()
        {
            // SignIn returns the signed-in user, whose ID makes the test user the designer of the
            // open drawing.
            string code = DesignDrawingWithResult(TestHost.SignIn().ID, PackageStateTypes.Finished);
            string[] listed = null;
            // The dialog's list is read and the dialog closed, so only the result of this drawing
            // is checked.
            Dialogs.When<QuickSubmitProcessManager>(f => { listed = f.lv_Results.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray(); f.Close(); });
            TestHost.Run("CoGwQuickSubmitProcess");
            Assert.Equal(new[] { code }, listed);
        }

        [Fact]
        public void QuickSubmitProcessOpensTheQuickChangePageWithTheTokenNamed()
        {
            DesignDrawingWithResult(TestHost.SignIn().ID, PackageStateTypes.Finished);
            string opened = null;
            Dialogs.When<QuickSubmitProcessManager>(f =>
            {
                // The page handler is registered before Submit is clicked, so the opened web
                // form's address is captured.
                Dialogs.When<webhtp>(w => { opened = w.tb_Address.Text; w.Close(); });
                f.bt_Submit.PerformClick();
            });
            TestHost.Run("CoGwQuickSubmitProcess");
            // The address must carry the drawing and result IDs, IsDomain=False, a token and a T
            // parameter.
            Assert.Matches(@"^http://localhost/MelleRia/QuickChange\?Client=CAD&DrawingID=\w+&ResultID=\w+&IsDomain=False&JWTToken=\w+&T=", opened);
        }

        [Fact]
        public void QuickSubmitProcessIsRefusedToOthersAndForResultsNotFinished()
        {
            var texts = new List<string>();
            using (Messages(texts))
            {
                // The first run has another user as designer, and the second has a signed-in
                // designer whose result is still in Check. Each run must end with its own refusal
                // text, in that order.
                DesignDrawingWithResult("someone-else", PackageStateTypes.Finished);
                TestHost.SignIn();
                TestHost.Run("CoGwQuickSubmitProcess");
                DesignDrawingWithResult(TestHost.SignIn().ID, PackageStateTypes.Check);
                TestHost.Run("CoGwQuickSubmitProcess");
            }
            Assert.Equal(new[] { "当前登录人员不是当前打开的图纸设计人！不允许发起快捷流程！", "当前图纸对应成品区的成果校审未通过，不允许发起快捷流程！" }, texts);
        }

        [Fact]
        public void PdfMergeJoinsAllPagesOfThePickedFiles()
        {
            string dir = NewFolder();
            // b.pdf with two pages is made first and a.pdf with one page second, and they are
            // picked in that order.
            string b = Pdf(dir, "b.pdf", 2), a = Pdf(dir, "a.pdf", 1);
            PickFiles(b, a);
            // The UserImport handler names the output "all" and confirms it.
            Dialogs.When<UserImport>(f => { f.textBox1.Text = "all"; f.DialogResult = DialogResult.OK; });
            var texts = new List<string>();
            using (Messages(texts)) TestHost.Run("CoGwPdfMerge");
            Assert.Equal(new[] { "PDF合并完成！" }, texts);
            // The merge is written next to the picked files, and its three pages show that every
            // page of both inputs was joined.
            Assert.Equal(3, Pages(Path.Combine(dir, "all.pdf")));
        }
    }
}
