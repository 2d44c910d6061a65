using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base.DTO;
using Xunit;
using Forms = System.Windows.Forms;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace MelleRia.Cad.PlugIn.Tests
{
    public class PaletteJobTests
    {
        /// <summary>Signs in, opens the palette and selects the folder with the given name in the design tree.</summary>
        internal static PrjExplorer SelectFolder(string name)
        {
            TestHost.SignIn();
            if (PrjExploreHelper.m_paletteset == null || PrjExploreHelper.m_userID != GlobalData.CurUserDTO.ID || !PrjExploreHelper.m_paletteset.Visible)
                TestHost.Run("CoGwPalette");
            PrjExplorer explorer = PrjExploreHelper.m_prjExplorer;
            explorer.PrjDesignTree.SelectedNode = Nodes(explorer.PrjDesignTree.Nodes).First(n => n.Text == name);
            return explorer;
        }

        internal static IEnumerable<Forms.TreeNode> Nodes(Forms.TreeNodeCollection nodes) =>
            nodes.Cast<Forms.TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));

        internal static Forms.ListViewItem Check(PrjExplorer explorer, string file)
        {
            Forms.ListViewItem item = explorer.DesignWorkFileList.Items.Cast<Forms.ListViewItem>().First(i => i.SubItems[2].Text == file);
            foreach (Forms.ListViewItem other in explorer.DesignWorkFileList.Items)
                other.Checked = other == item;
            return item;
        }

        static string Local(string name) => FunctionTools.GetSellaNixLocalPath("示例项目\\1#楼\\设计区\\建筑\\设计\\建筑\\施工图\\平面图\\" + name + ".dwg");

        /// <summary>Double-clicks an item of a list as the mouse does.</summary>
        internal static void DoubleClick(Forms.ListView list, Forms.ListViewItem item)
        {
            var at = new System.Drawing.Point(item.Bounds.X + 5, item.Bounds.Y + item.Bounds.Height / 2);
            var e = new Forms.MouseEventArgs(Forms.MouseButtons.Left, 2, at.X, at.Y, 0);
            foreach (string name in new[] { "OnMouseDown", "OnMouseDoubleClick" })
                typeof(Forms.Control).GetMethod(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(list, new object[] { e });
        }

        [Fact]
        public void SelectingAFolderListsItsDrawings()
        {
            PrjExplorer explorer = SelectFolder("平面图");
            Assert.Contains("一层平面图.dwg", explorer.DesignWorkFileList.Items.Cast<Forms.ListViewItem>().Select(i => i.SubItems[2].Text));
        }

        [Fact]
        public void DoubleClickDownloadsTheDrawingAndMakesItActive()
        {
            PrjExplorer explorer = SelectFolder("平面图");
            Forms.ListViewItem item = Check(explorer, "一层平面图.dwg");
            string stored = Path.Combine(TestHost.Folder, Guid.NewGuid().ToString("N") + ".dwg");
            Assert.True(ServerProjectData.DownloadFile(((DrawingInfoDTO)item.Tag).FileID, stored));
            var boxes = new List<string>();
            using (Dialogs.AnswerBoxes(boxes))
                DoubleClick(explorer.DesignWorkFileList, item);
            Assert.Empty(boxes);
            Assert.Equal(File.ReadAllBytes(stored), File.ReadAllBytes(Local("一层平面图")));
            Assert.Equal(Local("一层平面图").Replace('\\', '/'), Application.DocumentManager.MdiActiveDocument.Name.Replace('\\', '/'));
        }

        /// <summary>Makes a drawing in the selected folder through the list's "新建文件" from a file; returns its name.</summary>
        static string NewDrawing(List<string> boxes)
        {
            string name = "新图" + Guid.NewGuid().ToString("N").Substring(0, 8), source = Path.Combine(TestHost.Folder, name + "-source.dwg");
            Directory.CreateDirectory(TestHost.Folder);
            File.WriteAllText(source, "<Drawing><Layer Name=\"0\" Color=\"7\"/><Block Name=\"*Model_Space\"/></Drawing>");
            Dialogs.When<CreateDwgFile>(f =>
            {
                f.tb_FileName.Text = name;
                f.rb_File.Checked = true;
                f.tb_ChooseFile.Text = source;
                f.btn_Ok.PerformClick();
            });
            using (Dialogs.AnswerBoxes(boxes))
                PrjExploreHelper.DesignListMenu_onCreateFile(null, EventArgs.Empty);
            return name;
        }

        [Fact]
        public void NewFileInAFolderRecordsTheDrawingWritesItAndOpensIt()
        {
            PrjExplorer explorer = SelectFolder("平面图");
            var boxes = new List<string>();
            string name = NewDrawing(boxes);
            Assert.Empty(boxes);
            Assert.Single(ServerProjectData.GetDesignDrawingInfoList("arc-design-plan"), d => d.Name == name);
            Assert.Equal(File.ReadAllText(Path.Combine(TestHost.Folder, name + "-source.dwg")), File.ReadAllText(Local(name)));
            Assert.Equal(Local(name).Replace('\\', '/'), Application.DocumentManager.MdiActiveDocument.Name.Replace('\\', '/'));
            Assert.Contains(name + ".dwg", explorer.DesignWorkFileList.Items.Cast<Forms.ListViewItem>().Select(i => i.SubItems[2].Text));
        }

        [Fact]
        public void UploadWithoutFetchAreaSavesTheActiveDrawingAsTheStoresFileWithTheRemark()
        {
            PrjExplorer explorer = SelectFolder("平面图");
            var boxes = new List<string>();
            string name = NewDrawing(boxes);
            Check(explorer, name + ".dwg");
            Dialogs.When<RemarkDialog>(f =>
            {
                f.textBoxRemark.Text = "改了";
                f.bt_Ok.PerformClick();
            });
            string fetchArea = GlobalData.IsFetchArea;
            GlobalData.IsFetchArea = "否";
            using (Dialogs.AnswerBoxes(boxes))
                try
                {
                    PrjExploreHelper.DesignListMenu_Upload(null, EventArgs.Empty);
                    ZwCadHost.Host.Run("");
                }
                finally
                {
                    GlobalData.IsFetchArea = fetchArea;
                }
            Assert.Empty(boxes);
            DrawingInfoDTO drawing = ServerProjectData.GetDesignDrawingInfoList("arc-design-plan").Single(d => d.Name == name);
            string stored = Path.Combine(TestHost.Folder, name + "-stored.dwg");
            Assert.True(ServerProjectData.DownloadFile(drawing.FileID, stored));
            Assert.Equal(File.ReadAllBytes(Local(name)), File.ReadAllBytes(stored));
            Assert.Equal("改了", drawing.Remark);
        }

        [Fact]
        public void DownloadReplacesTheLocalFileWithTheStoresAndReportsTheCount()
        {
            PrjExplorer explorer = SelectFolder("平面图");
            DrawingInfoDTO drawing = (DrawingInfoDTO)Check(explorer, "一层平面图.dwg").Tag;
            string local = Local("一层平面图"), stored = Path.Combine(TestHost.Folder, Guid.NewGuid().ToString("N") + ".dwg");
            Directory.CreateDirectory(Path.GetDirectoryName(local));
            File.WriteAllText(local, "stale");
            var boxes = new List<string>();
            using (Dialogs.AnswerBoxes(boxes))
                PrjExploreHelper.DesignListMenu_Download(null, EventArgs.Empty);
            Assert.Equal(new[] { "本次下载/更新：成功1张，失败0张！" }, boxes);
            Assert.True(ServerProjectData.DownloadFile(drawing.FileID, stored));
            Assert.Equal(File.ReadAllBytes(stored), File.ReadAllBytes(local));
        }
    }
}
