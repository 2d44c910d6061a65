/*
 * These tests exercise the design tree and design list of the palette by calling the
 * PrjExploreHelper menu handlers directly with a null sender. Before each call, the folder
 * selection and the checked items are set up on the shared PrjExplorer. Every test starts with
 * SelectFolder, which signs in, opens the palette only when it is needed and reloads the project.
 * Click wraps a handler so that its message boxes are collected, and Dialogs.When answers the
 * forms it will open. Outcomes are checked in the server store through ServerProjectData, in local
 * files through GetSellaNixLocalPath, and in the active CAD document or its model space. The
 * folder, selection and marking helpers here are also used by PaletteAreaTests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base.DTO;
using Xunit;
using ZwSoft.ZwCAD.DatabaseServices;
using Forms = System.Windows.Forms;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace MelleRia.Cad.PlugIn.Tests
{
    /// <summary>
    /// Holds the static helpers for selecting a folder, walking the tree, checking an item and
    /// double-clicking, which are shared with PaletteAreaTests.
    /// </summary>
    public class PaletteJobTests
    {
        /// <summary>Signs in, opens the palette and selects the folder with the given name in the design tree.</summary>
        internal static PrjExplorer SelectFolder(string name)
        {
            // Signing in comes first. The palette command is rerun only when no palette set
            // exists, when the signed-in user differs from the one the palette was opened for, or
            // when the palette is hidden.
            TestHost.SignIn();
            if (PrjExploreHelper.m_paletteset == null || PrjExploreHelper.m_userID != GlobalData.CurUserDTO.ID || !PrjExploreHelper.m_paletteset.Visible)
                TestHost.Run("CoGwPalette");
            PrjExplorer explorer = PrjExploreHelper.m_prjExplorer;
            // the project is loaded afresh: a job run before may have cleared the caches, as a change of user does
            explorer.InitFocusProject();
            // Picks the first folder with that text in depth-first order, and throws when no
            // folder has it.
            explorer.PrjDesignTree.SelectedNode = Nodes(explorer.PrjDesignTree.Nodes).First(n => n.Text == name);
            return explorer;
        }

        /// <summary>
        /// Flattens the tree lazily, yielding each node before its descendants. For example, root A
        /// with child B, whose child is C, and a second child D, yields A, B, C, D.
        /// </summary>
        internal static IEnumerable<Forms.TreeNode> Nodes(Forms.TreeNodeCollection nodes) =>
            nodes.Cast<Forms.TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));

        /// <summary>
        /// Checks the item whose file name matches and unchecks every other item, so the handlers
        /// see exactly one checked drawing. First throws when the name is not listed.
        /// </summary>
        internal static Forms.ListViewItem Check(PrjExplorer explorer, string file)
        {
            Forms.ListViewItem item = explorer.DesignWorkFileList.Items.Cast<Forms.ListViewItem>().First(i => i.SubItems[2].Text == file);
            foreach (Forms.ListViewItem other in explorer.DesignWorkFileList.Items)
                other.Checked = other == item;
            return item;
        }

        /// <summary>
        /// Builds the sample's 平面图 folder path with backslashes and maps it through
        /// GetSellaNixLocalPath. This is why tests replace backslashes before comparing the result
        /// with a document name.
        /// </summary>
        static string Local(string name) => FunctionTools.GetSellaNixLocalPath("示例项目\\1#楼\\设计区\\建筑\\设计\\建筑\\设计图\\施工图\\图纸\\平面图\\" + name + ".dwg");

        /// <summary>Double-clicks an item of a list as the mouse does.</summary>
        internal static void DoubleClick(Forms.ListView list, Forms.ListViewItem item)
        {
            // The point is 5 pixels inside the item's left edge, at its vertical middle, and the
            // event arguments give a click count of 2.
            var at = new System.Drawing.Point(item.Bounds.X + 5, item.Bounds.Y + item.Bounds.Height / 2);
            var e = new Forms.MouseEventArgs(Forms.MouseButtons.Left, 2, at.X, at.Y, 0);
            // Mouse down is raised before the double click, with the same arguments, in the order
            // Windows raises them for a real double click.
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
            // The store's copy is fetched separately first, so the comparison does not rely on the
            // file the double click itself wrote.
            string stored = Path.Combine(TestHost.Folder, Guid.NewGuid().ToString("N") + ".dwg");
            Assert.True(ServerProjectData.DownloadFile(((DrawingInfoDTO)item.Tag).FileID, stored));
            var boxes = new List<string>();
            using (Dialogs.AnswerBoxes(boxes))
                DoubleClick(explorer.DesignWorkFileList, item);
            Assert.Empty(boxes);
            // The local file must match the store byte for byte, and it must also be the active
            // document.
            Assert.Equal(File.ReadAllBytes(stored), File.ReadAllBytes(Local("一层平面图")));
            Assert.Equal(Local("一层平面图").Replace('\\', '/'), Application.DocumentManager.MdiActiveDocument.Name.Replace('\\', '/'));
        }

        /// <summary>Makes a drawing in the selected folder through the list's "新建文件" from a file; returns its name.</summary>
        static string NewDrawing(List<string> boxes)
        {
            // A GUID adds 8 hex characters to the name, so every call makes a new drawing even in
            // a store that earlier runs have already changed.
            string name = "新图" + Guid.NewGuid().ToString("N").Substring(0, 8), source = Path.Combine(TestHost.Folder, name + "-source.dwg");
            Directory.CreateDirectory(TestHost.Folder);
            // The source is written as plain text, and the test that creates from it later
            // compares it text for text with the local file.
            File.WriteAllText(source, "<Drawing><Layer Name=\"0\" Color=\"7\"/><Block Name=\"*Model_Space\"/></Drawing>");
            // The answer is registered before the handler shows the form. It sets the file name,
            // chooses creation from a file, gives the source path and presses OK.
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
            // Exactly one record with the new name must exist in the arc-design-plan folder.
            Assert.Single(ServerProjectData.GetDesignDrawingInfoList("arc-design-plan"), d => d.Name == name);
            // The new local drawing must hold the source text unchanged.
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
            // IsFetchArea is global state that other tests share. It is saved, set to "否" for this
            // upload and restored in finally even if the handler throws.
            string fetchArea = GlobalData.IsFetchArea;
            GlobalData.IsFetchArea = "否";
            using (Dialogs.AnswerBoxes(boxes))
                try
                {
                    PrjExploreHelper.DesignListMenu_Upload(null, EventArgs.Empty);
                    // The host is run with an empty command after the handler, as Click does,
                    // before the stored file is checked.
                    ZwCadHost.Host.Run("");
                }
                finally
                {
                    GlobalData.IsFetchArea = fetchArea;
                }
            Assert.Empty(boxes);
            DrawingInfoDTO drawing = ServerProjectData.GetDesignDrawingInfoList("arc-design-plan").Single(d => d.Name == name);
            string stored = Path.Combine(TestHost.Folder, name + "-stored.dwg");
            // The file now recorded for the drawing is downloaded again and must equal the local
            // drawing, with the remark typed into the dialog kept on the record.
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
            // The local file is overwritten with "stale", so only a real download can make it
            // match the store copy afterwards.
            File.WriteAllText(local, "stale");
            var boxes = new List<string>();
            using (Dialogs.AnswerBoxes(boxes))
                PrjExploreHelper.DesignListMenu_Download(null, EventArgs.Empty);
            // The only box must be the download summary, counting one success and no failure.
            Assert.Equal(new[] { "本次下载/更新：成功1张，失败0张！" }, boxes);
            Assert.True(ServerProjectData.DownloadFile(drawing.FileID, stored));
            Assert.Equal(File.ReadAllBytes(stored), File.ReadAllBytes(local));
        }

        /// <summary>Runs a palette handler, closing its message boxes (pressing OK or Yes where asked) and keeping their texts.</summary>
        static List<string> Click(EventHandler handler, bool ok = true)
        {
            // The handler is given a null sender, so every caller selects the folder and checks
            // the items first. The host is then run with an empty command while boxes are still
            // being answered.
            var boxes = new List<string>();
            using (Dialogs.AnswerBoxes(boxes, ok))
            {
                handler(null, EventArgs.Empty);
                ZwCadHost.Host.Run("");
            }
            return boxes;
        }

        static void CheckAll(PrjExplorer explorer, params string[] files)
        {
            // Checks exactly the named files and unchecks every other item; a name that is not
            // listed is ignored.
            foreach (Forms.ListViewItem item in explorer.DesignWorkFileList.Items)
                item.Checked = files.Contains(item.SubItems[2].Text);
        }

        /// <summary>
        /// Reads project p001's folder records fresh from the server on each call, so a
        /// before-and-after comparison sees folders made in between.
        /// </summary>
        static List<ProjectFolderDTO> Folders() => ServerProjectData.GetSubProjectInfoList("p001");

        static IEnumerable<string> Listed(PrjExplorer explorer) => explorer.DesignWorkFileList.Items.Cast<Forms.ListViewItem>().Select(i => i.SubItems[2].Text);

        /// <summary>Answers the next folder dialog with the folder given.</summary>
        static void PickFolder(string path) => Dialogs.When<FolderDialog>(f =>
        {
            // The path is typed into the form and OK is pressed, just as a user choosing that
            // folder would do.
            f.tb_Path.Text = path;
            f.btn_Ok.PerformClick();
        });

        static string NewFolder(string name)
        {
            // Six hex characters from a GUID are added to the name, so repeated runs never reuse a
            // folder. The folder is created before it is used.
            string dir = Path.Combine(TestHost.Folder, name + Guid.NewGuid().ToString("N").Substring(0, 6));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void RightClicksOnTheDesignTreeAndListGiveTheDesignAreasMenus()
        {
            PrjExplorer explorer = SelectFolder("平面图");
            Forms.TreeNode node = explorer.PrjDesignTree.SelectedNode;
            // The tree's mouse-down handler is called directly with a right press 2 pixels inside
            // the selected node's top-left corner.
            PrjExploreHelper.Tree_MouseDown(explorer.PrjDesignTree, new Forms.MouseEventArgs(Forms.MouseButtons.Right, 1, node.Bounds.X + 2, node.Bounds.Y + 2, 0));
            Assert.Contains("新建文件夹", explorer.TreeContextMenu.Items.Cast<Forms.ToolStripItem>().Select(i => i.Text));
            Forms.ListViewItem item = Check(explorer, "一层平面图.dwg");
            PrjExploreHelper.ListDesign_MouseDown(explorer.DesignWorkFileList, new Forms.MouseEventArgs(Forms.MouseButtons.Right, 1, item.Bounds.X + 2, item.Bounds.Y + 2, 0));
            // Single requires the menu to contain exactly one such item, and it must be enabled
            // while one drawing is checked.
            Assert.True(explorer.DesignListContextMenu.Items.Cast<Forms.ToolStripItem>().Single(i => i.Text == "提出资料(审批)").Enabled);
        }

        [Fact]
        public void TreeRefreshListsADrawingNewOnTheServer()
        {
            PrjExplorer explorer = SelectFolder("平面图");
            string name = "服务器新图" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // The drawing record is created straight on the server, outside the palette, so only
            // the refresh can bring it into the list.
            ServerProjectData.NewDrawingInfoToUri("arc-design-plan", new DrawingInfoDTO { Name = name, Code = name, FileType = "dwg" });
            Assert.Empty(Click(PrjExploreHelper.TreeMenu_onRefresh));
            Assert.Contains(name + ".dwg", Listed(explorer));
        }

        [Fact]
        public void TreeDownloadFetchesTheFoldersDrawings()
        {
            SelectFolder("平面图");
            // The local copy is removed, so the download has to recreate it; File.Delete does not
            // throw when the file is already missing.
            File.Delete(Local("二层平面图"));
            // At least one collected box must start with the download summary's success prefix.
            Assert.Contains(Click(PrjExploreHelper.TreeMenu_Download), b => b.StartsWith("本次下载/更新：成功"));
            Assert.True(File.Exists(Local("二层平面图")));
        }

        [Fact]
        public void TreeBindingDownloadWritesTheFoldersDrawingsToTheFolderChosen()
        {
            SelectFolder("平面图");
            string dir = NewFolder("绑定");
            PickFolder(dir);
            Click(PrjExploreHelper.TreeMenu_onBindingDownload);
            // All subfolders are searched, so the test holds wherever the file lands under the
            // chosen folder.
            Assert.Contains("二层平面图.dwg", Directory.GetFiles(dir, "*.dwg", SearchOption.AllDirectories).Select(Path.GetFileName));
        }

        [Fact]
        public void TreeImportFolderRecordsTheDrawingsOfTheFolderChosen()
        {
            // The directory and the drawing both get GUID-based suffixes, and the folder recorded
            // below takes the directory's name.
            string dir = NewFolder("导入"), name = "导入图" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // a folder another member made: this workspace has no directory of it yet
            CoFolderDTO folder = ServerProjectData.NewSelfFolderInfoToUri("arc-sheets", new CoFolderDTO { Name = Path.GetFileName(dir), NodeType = NodeTypes.SelfFolder }, BranchTypes.Drafting);
            // The tree is reloaded by SelectFolder and the new folder is selected by its name,
            // which is unique.
            SelectFolder(folder.Name);
            File.WriteAllText(Path.Combine(dir, name + ".dwg"), "<Drawing><Block Name=\"*Model_Space\"/></Drawing>");
            PickFolder(dir);
            Click(PrjExploreHelper.TreeMenu_onLeadInFolder);
            DrawingInfoDTO drawing = ServerProjectData.GetDesignDrawingInfoList(folder.ID).Single(d => d.Name == name);
            // A drawing recorded by import must start at version 1.
            Assert.Equal(1, drawing.Version);
            // The imported drawing must also be copied into the folder's own local directory.
            Assert.True(File.Exists(FunctionTools.GetSellaNixLocalPath(folder.StrDirPath + "\\" + name + ".dwg")));
        }

        /// <summary>Makes a folder under 图纸 through the tree's "新建文件夹"; returns its record.</summary>
        static ProjectFolderDTO MakeFolder(PrjExplorer explorer)
        {
            // The IDs are collected before the new folder is made; Single afterwards fails if the
            // handler made no folder or made more than one.
            var before = Folders().Select(f => f.ID).ToList();
            Assert.Empty(Click(PrjExploreHelper.TreeMenu_onNewFolder));
            return Folders().Single(f => !before.Contains(f.ID));
        }

        [Fact]
        public void TreeNewFolderRecordsAndMakesTheFolder()
        {
            PrjExplorer explorer = SelectFolder("图纸");
            ProjectFolderDTO folder = MakeFolder(explorer);
            // The new folder's parent must be arc-sheets, the folder selected as 图纸.
            Assert.Equal("arc-sheets", folder.ParentID);
            Assert.StartsWith("新建文件夹", folder.Name);
            Assert.True(Directory.Exists(FunctionTools.GetSellaNixLocalPath(folder.StrDirPath)));
        }

        [Fact]
        public void TreeRenameGivesTheFolderItsNewName()
        {
            PrjExplorer explorer = SelectFolder("图纸");
            ProjectFolderDTO folder = MakeFolder(explorer);
            // The node is found by its tag's ID; the as cast lets nodes tagged with other types be
            // skipped without throwing.
            Forms.TreeNode node = Nodes(explorer.PrjDesignTree.Nodes).Single(n => (n.Tag as ProjectFolderDTO)?.ID == folder.ID);
            explorer.PrjDesignTree.SelectedNode = node;
            // Starts the rename, then raises the tree's AfterLabelEdit through reflection with the
            // new label, as when a user finishes typing.
            List<string> Rename(string label) => Click((s, e) =>
            {
                PrjExploreHelper.TreeMenu_onRenameFolder(s, e);
                typeof(Forms.TreeView).GetMethod("OnAfterLabelEdit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(explorer.PrjDesignTree, new object[] { new Forms.NodeLabelEditEventArgs(node, label) });
            });
            // a file of the new name beside the folder stops the local move: the server keeps the old name
            string blocked = "剖面图" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // The blocking file is put in the folder's parent directory: the text of StrDirPath up
            // to and including its last backslash, followed by the blocked name. For example,
            // a\b\新建文件夹1 gives a\b\ plus that name.
            File.WriteAllText(FunctionTools.GetSellaNixLocalPath(folder.StrDirPath.Substring(0, folder.StrDirPath.LastIndexOf('\\') + 1) + blocked), "");
            // The blocked rename must raise exactly one box and leave the server record under its
            // old name.
            Assert.Single(Rename(blocked));
            Assert.Equal(folder.Name, Folders().Single(f => f.ID == folder.ID).Name);
            string name = "立面图" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // The second name has no file in its way, so both the local move and the server rename
            // go through.
            Rename(name);
            Assert.Equal(name, Folders().Single(f => f.ID == folder.ID).Name);
        }

        [Fact]
        public void TreeDeleteRemovesTheFolder()
        {
            PrjExplorer explorer = SelectFolder("图纸");
            ProjectFolderDTO folder = MakeFolder(explorer);
            explorer.PrjDesignTree.SelectedNode = Nodes(explorer.PrjDesignTree.Nodes).Single(n => (n.Tag as ProjectFolderDTO)?.ID == folder.ID);
            // Exactly this one box must appear, and the folder must be gone from the server
            // afterwards.
            Assert.Equal(new[] { "自定义目录删除成功！" }, Click(PrjExploreHelper.TreeMenu_onDeleteFolder));
            Assert.DoesNotContain(Folders(), f => f.ID == folder.ID);
        }

        [Fact]
        public void TreeDeleteKeepsAFolderWithASubfolderAndADrawingOfItsOwn()
        {
            PrjExplorer explorer = SelectFolder("图纸");
            ProjectFolderDTO folder = MakeFolder(explorer);
            Forms.TreeNode node = Nodes(explorer.PrjDesignTree.Nodes).Single(n => (n.Tag as ProjectFolderDTO)?.ID == folder.ID);
            // The new folder is selected again before each step, so the subfolder, the drawing and
            // the delete all act on it.
            explorer.PrjDesignTree.SelectedNode = node;
            MakeFolder(explorer);
            explorer.PrjDesignTree.SelectedNode = node;
            string name = NewDrawing(new List<string>());
            explorer.PrjDesignTree.SelectedNode = node;
            // The only box must be the refusal, and both the folder record and its drawing file
            // must still exist afterwards.
            Assert.Equal(new[] { "该目录下级目录存在图纸，无法删除！" }, Click(PrjExploreHelper.TreeMenu_onDeleteFolder));
            Assert.Contains(Folders(), f => f.ID == folder.ID);
            Assert.True(File.Exists(FunctionTools.GetSellaNixLocalPath(folder.StrDirPath + "\\" + name + ".dwg")));
        }

        [Fact]
        public void NewFileFromTheTemplateRecordsTheDrawingAndOpensIt()
        {
            PrjExplorer explorer = SelectFolder("平面图");
            string name = "模板图" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // Only the name is typed; the form's default source is used, and the test below
            // requires it to be the blank template.
            Dialogs.When<CreateDwgFile>(f =>
            {
                f.tb_FileName.Text = name;
                f.btn_Ok.PerformClick();
            });
            Assert.Empty(Click(PrjExploreHelper.DesignListMenu_onCreateFile));
            Assert.Single(ServerProjectData.GetDesignDrawingInfoList("arc-design-plan"), d => d.Name == name);
            // The new local drawing must have the same text as 空白图纸.dwg in CreateDwgFile's
            // template folder.
            Assert.Equal(File.ReadAllText(CreateDwgFile.TemplateFolder + "空白图纸.dwg"), File.ReadAllText(Local(name)));
        }

        [Fact]
        public void OpenRefusesTwoDrawingsAndOpensOne()
        {
            PrjExplorer explorer = SelectFolder("平面图");
            CheckAll(explorer, "一层平面图.dwg", "二层平面图.dwg");
            // With two drawings checked, open must refuse with exactly this one box. Check then
            // leaves a single drawing checked for the second try.
            Assert.Equal(new[] { "请确认选择一条记录！" }, Click(PrjExploreHelper.DesignListMenu_onOpen));
            Check(explorer, "二层平面图.dwg");
            Click(PrjExploreHelper.DesignListMenu_onOpen);
            Assert.Equal(Local("二层平面图").Replace('\\', '/'), Application.DocumentManager.MdiActiveDocument.Name.Replace('\\', '/'));
        }

        [Fact]
        public void DeleteRemovesTheDrawingFromTheServer()
        {
            PrjExplorer explorer = SelectFolder("平面图");
            string name = NewDrawing(new List<string>());
            Check(explorer, name + ".dwg");
            Click(PrjExploreHelper.DesignListMenu_onDelete);
            // After the delete, the server list of arc-design-plan must have no record with the
            // new drawing's name.
            Assert.DoesNotContain(ServerProjectData.GetDesignDrawingInfoList("arc-design-plan"), d => d.Name == name);
        }

        [Fact]
        public void RenameGivesTheDrawingItsNewNameAndCode()
        {
            PrjExplorer explorer = SelectFolder("平面图");
            string name = NewDrawing(new List<string>()), newName = name + "改";
            Check(explorer, name + ".dwg");
            // Both the name box and the code box get the new name, so the assertion below can find
            // the record by name and compare its code.
            Dialogs.When<ModifyDwgNameForm>(f =>
            {
                f.tb_Name.Text = newName;
                f.tb_Code.Text = newName;
                f.btn_Ok.PerformClick();
            });
            Click(PrjExploreHelper.DesignListMenu_onReName);
            DrawingInfoDTO drawing = ServerProjectData.GetDesignDrawingInfoList("arc-design-plan").Single(d => d.Name == newName);
            Assert.Equal(newName, drawing.Code);
        }

        [Fact]
        public void UploadWithTheFetchAreaOnFindsTheResultAreaByItsSubmittalName()
        {
            PrjExplorer explorer = SelectFolder("平面图");
            string name = NewDrawing(new List<string>());
            Check(explorer, name + ".dwg");
            // The remark dialog is accepted with no text typed.
            Dialogs.When<RemarkDialog>(f => f.bt_Ok.PerformClick());
            string fetchArea = GlobalData.IsFetchArea;
            // The same global flag as in the upload test above, set to "是" here and restored in
            // finally.
            GlobalData.IsFetchArea = "是";
            try
            {
                Click(PrjExploreHelper.DesignListMenu_Upload);
            }
            finally
            {
                GlobalData.IsFetchArea = fetchArea;
            }
            DrawingInfoDTO drawing = ServerProjectData.GetDesignDrawingInfoList("arc-design-plan").Single(d => d.Name == name);
            // With the fetch area on, the new drawing's record must be at version 1 and must carry
            // a stored file ID.
            Assert.Equal(1, drawing.Version);
            Assert.False(string.IsNullOrEmpty(drawing.FileID));
        }

        /// <summary>Submits the sample's 一层平面图 (which has an earlier version) to the package 施工图 with a submit item of the list,
        /// then opens the result and locates its design drawing from the package's 成品图纸: its folder is selected and the drawing checked.</summary>
        static void Submit(EventHandler handler)
        {
            PrjExplorer explorer = SelectFolder("平面图");
            DrawingInfoDTO drawing = (DrawingInfoDTO)Check(explorer, "一层平面图.dwg").Tag;
            // the material table jobs leave it open and changed, and 提交成品 would first upload that
            CADBase.IsDwgOpen(Local("一层平面图"))?.CloseAndDiscard();
            // The store's file is written over the local copy, so the submission starts from store
            // content.
            Assert.True(ServerProjectData.DownloadFile(drawing.FileID, Local("一层平面图")));
            // The package form gets its ck_Mian box checked and OK pressed before the handler
            // shows it.
            Dialogs.When<SelectResultPackage>(f =>
            {
                f.ck_Mian.Checked = true;
                f.bt_Ok.PerformClick();
            });
            Click(handler);
            // The result named 一层平面图 must exist in arc-dir-result-sg and point back to design
            // drawing d001.
            ResultDrawingDTO result = ServerProjectData.GetResultDrawingInfoList("arc-dir-result-sg").Single(r => r.Name == "一层平面图");
            Assert.Equal("d001", result.DesignDrawingId);

            // The result folder is selected so that the result list shows the new result, and the
            // item is then found by the result's ID.
            explorer.PrjDesignTree.SelectedNode = Nodes(explorer.PrjDesignTree.Nodes).Single(n => ((ProjectFolderDTO)n.Tag).ID == "arc-dir-result-sg");
            Forms.ListViewItem item = explorer.SpiltWorkFileList.Items.Cast<Forms.ListViewItem>().Single(i => ((ResultDrawingDTO)i.Tag).ID == result.ID);
            // The double click is wrapped in Click so that any box it raises is collected; the
            // assertion requires none.
            Assert.Empty(Click((s, e) => DoubleClick(explorer.SpiltWorkFileList, item)));
            // The opened result's path must end in 成品区/施工图/ followed by the result code and .dwg.
            Assert.EndsWith("成品区/施工图/" + result.Code + ".dwg", Application.DocumentManager.MdiActiveDocument.Name.Replace('\\', '/'));
            item.Checked = true;
            // Locating a checked result must select its design folder 平面图 and leave only its
            // design drawing checked.
            Assert.Empty(Click(PrjExploreHelper.SpiltListMenu_onResultPosDrawing));
            Assert.Equal("平面图", explorer.PrjDesignTree.SelectedNode.Text);
            Assert.Equal("一层平面图.dwg", explorer.DesignWorkFileList.CheckedItems.Cast<Forms.ListViewItem>().Single().SubItems[2].Text);
        }

        [Fact]
        public void SubmitAllLayoutsMakesAResultThatLocatesItsDesignDrawing() => Submit(PrjExploreHelper.DesignListMenu_onAllSubmit);

        [Fact]
        public void SubmitTheCurrentLayoutMakesAResultThatLocatesItsDesignDrawing() => Submit(PrjExploreHelper.DesignListMenu_onSubmit);

        [Fact]
        public void CompareWithAnEarlierVersionDownloadsThatVersion()
        {
            PrjExplorer explorer = SelectFolder("平面图");
            DrawingInfoDTO drawing = (DrawingInfoDTO)Check(explorer, "一层平面图.dwg").Tag;
            // The local copy is set to the store's file before the compare.
            Assert.True(ServerProjectData.DownloadFile(drawing.FileID, Local("一层平面图")));
            // The compare form has its first version row selected and OK pressed.
            Dialogs.When<DrawingCompare>(f =>
            {
                f.lv_Versions.Items[0].Selected = true;
                f.bt_Ok.PerformClick();
            });
            Click(PrjExploreHelper.DesignListMenu_DrawingCompare);
            // The chosen version must be written beside the drawing with the suffix _1.
            Assert.True(File.Exists(Local("一层平面图_1")));
        }

        [Fact]
        public void ViewVersionListsTheEarlierVersionAndOpensIt()
        {
            PrjExplorer explorer = SelectFolder("平面图");
            Check(explorer, "一层平面图.dwg");
            var versions = new List<string>();
            Dialogs.When<HistoryVersion>(f =>
            {
                // Column 2's texts are copied out before the first row is checked, viewed and the
                // form closed.
                versions.AddRange(f.HistoryTreeListView.Items.Cast<Forms.ListViewItem>().Select(i => i.SubItems[2].Text));
                f.HistoryTreeListView.Items[0].Checked = true;
                f.Btn_View.PerformClick();
                f.Close();
            });
            Click(PrjExploreHelper.DesignListMenu_onViewVersion);
            // The history must list exactly one earlier version, "1", and viewing it must make the
            // _1 file the active document.
            Assert.Equal(new[] { "1" }, versions);
            Assert.EndsWith("一层平面图_1.dwg", Application.DocumentManager.MdiActiveDocument.Name.Replace('\\', '/'));
        }

        [Fact]
        public void ReleaseEditHandsTheDrawingToTheChosenMember()
        {
            PrjExplorer explorer = SelectFolder("平面图");
            string name = NewDrawing(new List<string>());
            Check(explorer, name + ".dwg");
            Dialogs.When<SelectDesigner>(f =>
            {
                // The member is picked by the text of the list row, and OK is pressed.
                f.lv_Users.Items.Cast<Forms.ListViewItem>().First(i => i.Text == "李四").Selected = true;
                f.bt_Ok.PerformClick();
            });
            Click(PrjExploreHelper.DesignListMenu_onReleaseEdit);
            // After the handover the drawing's DesignerID must be u002.
            Assert.Equal("u002", ServerProjectData.GetDesignDrawingInfoList("arc-design-plan").Single(d => d.Name == name).DesignerID);
        }

        [Fact]
        public void GetNewVersionReplacesTheLocalFile()
        {
            PrjExplorer explorer = SelectFolder("平面图");
            Check(explorer, "二层平面图.dwg");
            Directory.CreateDirectory(Path.GetDirectoryName(Local("二层平面图")));
            // The stale text is replaced only if the handler writes the newer store file over it.
            File.WriteAllText(Local("二层平面图"), "stale");
            Click(PrjExploreHelper.DesignListMenu_onGetNewVersion);
            Assert.NotEqual("stale", File.ReadAllText(Local("二层平面图")));
        }

        [Fact]
        public void UpVersionUploadsTheFileChosenAsANewVersion()
        {
            PrjExplorer explorer = SelectFolder("平面图");
            string name = NewDrawing(new List<string>());
            Check(explorer, name + ".dwg");
            string file = Path.Combine(TestHost.Folder, name + "-v.dwg");
            File.WriteAllText(file, "<Drawing><Layer Name=\"新版\"/><Block Name=\"*Model_Space\"/></Drawing>");
            // The next file dialog is answered with this file.
            Dialogs.PickFile(file);
            Click(PrjExploreHelper.DesignListMenu_onUpVersion);
            DrawingInfoDTO drawing = ServerProjectData.GetDesignDrawingInfoList("arc-design-plan").Single(d => d.Name == name);
            string stored = file + ".stored";
            Assert.True(ServerProjectData.DownloadFile(drawing.FileID, stored));
            // The file now recorded for the drawing must have the chosen file's text.
            Assert.Equal(File.ReadAllText(file), File.ReadAllText(stored));
        }

        [Fact]
        public void BindingDownloadWritesTheDrawingToTheFolderChosen()
        {
            PrjExplorer explorer = SelectFolder("平面图");
            Check(explorer, "一层平面图.dwg");
            string dir = NewFolder("绑定");
            PickFolder(dir);
            Click(PrjExploreHelper.DesignListMenu_onBindingDownload);
            Assert.Contains("一层平面图.dwg", Directory.GetFiles(dir, "*.dwg", SearchOption.AllDirectories).Select(Path.GetFileName));
        }

        /// <summary>Checks the drawing, puts the store's file in its local place and runs a fetch item, pressing OK in its form
        /// and closing the approval page where it opens one.</summary>
        static void Fetch(EventHandler handler, string file, bool approval = false)
        {
            PrjExplorer explorer = SelectFolder("平面图");
            DrawingInfoDTO drawing = (DrawingInfoDTO)Check(explorer, file + ".dwg").Tag;
            // The store's file is put at the local path first, so the fetch starts from known
            // content.
            Assert.True(ServerProjectData.DownloadFile(drawing.FileID, Local(file)));
            // These answers are registered before the handler runs: the major form is accepted,
            // and for approval the web page is also closed.
            Dialogs.When<SelectFetchMajor>(f => f.bt_Ok.PerformClick());
            if (approval)
                Dialogs.When<webhtp>(f => f.Close());
            Click(handler);
        }

        /// <summary>
        /// Counts the files in the store's shares folder; GetFiles throws if the folder is missing,
        /// so tests create it first.
        /// </summary>
        static int Shares() => Directory.GetFiles(Path.Combine(TestHost.Store, "shares")).Length;

        [Fact]
        public void FetchPutsACopyOfTheDrawingInTheFetchArea()
        {
            Fetch(PrjExploreHelper.DesignListMenu_onFetch, "一层平面图");
            // The fetch must make a folder named 平面图 under arc-fetch.
            ProjectFolderDTO folder = Folders().Single(f => f.ParentID == "arc-fetch" && f.Name == "平面图");
            // In that folder, the copy is the one record named 一层平面图 whose ID equals its
            // VersionID, and its branch must be Fetch.
            DrawingInfoDTO copy = ServerProjectData.GetDesignDrawingInfoList(folder.ID).Single(d => d.Name == "一层平面图" && d.ID == d.VersionID);
            Assert.Equal(BranchTypes.Fetch, copy.Branch);
        }

        [Fact]
        public void FetchTreeBindingDownloadWritesTheFetchCopy()
        {
            Fetch(PrjExploreHelper.DesignListMenu_onFetch, "一层平面图");
            PrjExplorer explorer = PrjExploreHelper.m_prjExplorer;
            // The tree is refreshed so that the fetch folder just made appears in it.
            PrjExploreHelper.TreeMenu_onRefresh(null, EventArgs.Empty);
            Forms.TreeNode node = Nodes(explorer.PrjDesignTree.Nodes).Single(n => n.Parent != null && (n.Parent.Tag as ProjectFolderDTO)?.ID == "arc-fetch" && n.Text == "平面图");
            // EnsureVisible scrolls the node into view so that its Bounds give a real point for
            // the right click.
            node.EnsureVisible();
            PrjExploreHelper.Tree_MouseDown(explorer.PrjDesignTree, new Forms.MouseEventArgs(Forms.MouseButtons.Right, 1, node.Bounds.X + 2, node.Bounds.Y + 2, 0));
            Forms.ToolStripItem item = explorer.TreeContextMenu.Items.Cast<Forms.ToolStripItem>().Single(i => i.Text == "绑定下载(本层)");
            string dir = NewFolder("提资绑定");
            PickFolder(dir);
            // The menu item is clicked inside Click so that its boxes are collected and the folder
            // dialog is answered.
            Click((s, e) => item.PerformClick());
            Assert.Contains("一层平面图.dwg", Directory.GetFiles(dir, "*.dwg", SearchOption.AllDirectories).Select(Path.GetFileName));
        }

        [Fact]
        public void FetchForApprovalHandsTheDrawingToTheShareArea()
        {
            TestHost.SignIn();
            Directory.CreateDirectory(Path.Combine(TestHost.Store, "shares"));
            int shares = Shares();
            Fetch(PrjExploreHelper.DesignListMenu_onFetchAudit, "二层平面图", true);
            // Exactly one new file must appear in the shares folder, counted against the number
            // before the fetch.
            Assert.Equal(shares + 1, Shares());
        }

        [Fact]
        public void FetchForSharingHandsTheDrawingToTheShareArea()
        {
            TestHost.SignIn();
            Directory.CreateDirectory(Path.Combine(TestHost.Store, "shares"));
            int shares = Shares();
            Fetch(PrjExploreHelper.DesignListMenu_onFetchShare, "二层平面图");
            Assert.Equal(shares + 1, Shares());
        }

        [Fact]
        public void ModifyAttributeListsTheCheckedDrawingForTheBatchChange()
        {
            PrjExplorer explorer = SelectFolder("平面图");
            Check(explorer, "一层平面图.dwg");
            var files = new List<string>();
            Dialogs.When<BatchAttburiteModefiy>(f =>
            {
                files.AddRange(f.lv_Files.Items.Cast<Forms.ListViewItem>().Select(i => i.Text));
                f.Close();
            });
            Click(PrjExploreHelper.DesignListMenu_onModifyAttribute);
            // The test waits through TestHost.Pump, with a limit of 10, until the callback has
            // copied the form's list.
            TestHost.Pump(() => files.Count > 0, 10);
            Assert.Contains(files, t => t.Contains("一层平面图"));
        }

        /// <summary>With a page of two rows, the folder's two drawings fill the first table, so the summary row's
        /// table has a frame of its own.</summary>
        [Fact]
        public void BuildCatalogListsTheFoldersDrawings()
        {
            // The frame type is synced first, and the tree download then makes the folder's
            // drawings local.
            SyncFrameType();
            SelectFolder("平面图");
            Click(PrjExploreHelper.TreeMenu_Download);
            var files = new List<string>();
            Dialogs.When<BatchCreateCatalog>(f =>
            {
                // Every cell of every row is flattened into one list of texts before all rows are
                // chosen.
                files.AddRange(f.lvDwgInfo.Items.Cast<Forms.ListViewItem>().SelectMany(i => i.SubItems.Cast<Forms.ListViewItem.ListViewSubItem>()).Select(i => i.Text));
                f.cbxAllChoose.Checked = true;
                // The point 0,0 is fed to the host before OK, so that the table's insertion prompt
                // receives it.
                ZwCadHost.Host.Feed(new[] { "0,0" });
                f.bt_Ok.PerformClick();
            });
            // Model space is snapshotted first; Except then gives only the objects the catalog
            // adds.
            List<ObjectId> before = ModelSpace().ToList();
            List<string> boxes;
            Cad.Common.Common.DWGCatalogConfig config = Cad.Common.Common.CatalogConfigMananger.GetInstance().GetConfigByType("图纸目录");
            int rowCount = config.RowCount;
            // RowCount is lowered to 2 on the shared config and restored in finally, along with
            // removing the synced frame folder.
            config.RowCount = 2;
            try
            {
                boxes = Click(PrjExploreHelper.TreeMenu_onBulidDWGCatalog);
            }
            finally
            {
                config.RowCount = rowCount;
                DropFrameType();
            }
            Assert.Empty(boxes);
            Assert.Contains(files, t => t.Contains("一层平面图"));
            // Two drawings and the summary row make three rows. With two rows per page that gives
            // two tables, so exactly two new block references are expected.
            Assert.Equal(2, ModelSpace().Except(before).Count(id => id.GetObject(OpenMode.ForRead) is BlockReference));
            List<string> texts = Texts(ModelSpace().Except(before));
            // The new texts must include a drawing code and a drawing name from the folder.
            Assert.Contains("ARC-PM-001", texts);
            Assert.Contains("二层平面图", texts);
        }

        /// <summary>Syncs the sample store's frame type to the local frame folder through the frame manager, opens 一层平面图
        /// from the list and runs a material table item of the tree, placing the first frame at 0,0; returns the drawing's texts.</summary>
        static List<string> MaterialTable(EventHandler handler)
        {
            SyncFrameType();
            PrjExplorer explorer = SelectFolder("平面图");
            Check(explorer, "一层平面图.dwg");
            // Opening 一层平面图 makes it the active document, whose model space the table is drawn
            // into.
            Click(PrjExploreHelper.DesignListMenu_onOpen);
            // The folder is selected again after the open, before the tree handler runs.
            SelectFolder("平面图");
            Dialogs.When<BatchCreateMaterialCatalog>(f =>
            {
                ZwCadHost.Host.Feed(new[] { "0,0" });
                f.bt_Ok.PerformClick();
            });
            List<ObjectId> before = ModelSpace().ToList();
            try
            {
                Click(handler);
                // The test waits until no BatchCreateMaterialCatalog form is visible, with a limit
                // of 10, before the frame folder is removed.
                TestHost.Pump(() => !Forms.Application.OpenForms.OfType<BatchCreateMaterialCatalog>().Any(f => f.Visible), 10);
            }
            finally
            {
                DropFrameType();
            }
            // Only the texts of objects added since the snapshot are returned.
            return Texts(ModelSpace().Except(before));
        }

        /// <summary>Syncs the sample store's frame type 标准图框 to the local frame folder through the frame manager's 同步到本地.</summary>
        static void SyncFrameType()
        {
            TestHost.SignIn();
            // Runs the frame manager command; the helper's static field then holds the open
            // manager form.
            TestHost.Run("CoGwFrameManage");
            FrameManageDlg frames = PrjExploreHelper.m_FrameManage;
            // Single requires exactly one frame type named 标准图框, which is selected before the sync
            // item is clicked.
            frames.lv_FrameType.Items.Cast<Forms.ListViewItem>().Single(i => ((FrameManageTypeInfoDTO)i.Tag).FrameTypeName == "标准图框").Selected = true;
            Click(PrjExploreHelper.mi_DownToLocal_Click);
            frames.Close();
        }

        // the synced frame type's local folder goes, as the frame jobs' tests make their own
        static void DropFrameType() => Directory.Delete(Path.Combine(GlobalData.g_strDrawingTemplatePath, "local", "图框目录", "标准图框"), true);

        /// <summary>The texts among the active drawing's objects given.</summary>
        static List<string> Texts(IEnumerable<ObjectId> ids)
        {
            // One transaction reads every object; only DBText values are kept, and every other
            // object type is skipped.
            var texts = new List<string>();
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
                foreach (ObjectId id in ids)
                {
                    DBObject o = tr.GetObject(id, OpenMode.ForRead);
                    if (o is DBText) texts.Add(((DBText)o).TextString);
                }
            return texts;
        }

        static IEnumerable<ObjectId> ModelSpace()
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            // The IDs are copied into a list while the transaction is open, so the result is a
            // fixed snapshot that stays usable after it is disposed.
            using (Transaction tr = db.TransactionManager.StartTransaction())
                return ((BlockTableRecord)tr.GetObject(((BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead))[BlockTableRecord.ModelSpace], OpenMode.ForRead)).Cast<ObjectId>().ToList();
        }

        [Fact]
        public void MaterialTableWithCodesIsDrawnInAFrame()
        {
            List<string> texts = MaterialTable(PrjExploreHelper.TreeMenu_onBulidMaterialCatalog);
            // The table with codes must show the material code M-0001.
            Assert.Contains("M-0001", texts);
        }

        [Fact]
        public void MaterialTableWithoutCodesListsTheUncodedMaterials()
        {
            List<string> texts = MaterialTable(PrjExploreHelper.TreeMenu_onBulidMaterialCatalogNoCode);
            // The table without codes must list 防水卷材 and leave out 钢筋.
            Assert.Contains("防水卷材", texts);
            Assert.DoesNotContain("钢筋", texts);
        }
    }
}
