/*
 * These tests drive the palette's areas other than the design list through its real Windows Forms
 * controls: the personal list, the audit tree, the result list and the share list. Each test
 * reloads the project through SelectFolder, brings the tabs holding the control to the front, and
 * fakes mouse input by calling Control's protected handlers through reflection. Message boxes
 * raised on the way are collected by Dialogs.AnswerBoxes, so a test can require that none or
 * exactly one appeared. Forms the handlers open are answered by Dialogs.When callbacks, or are
 * closed from a queued callback and a timer. Results are checked against freshly downloaded store
 * files and against the name of the active CAD document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MelleRia.Cad.Common;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Cad.DataInteraction;
using MelleRia.Common.Base.DTO;
using Xunit;
using Forms = System.Windows.Forms;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace MelleRia.Cad.PlugIn.Tests
{
    /// <summary>The palette's other areas: 个人图纸, 校审区, 资料共享, 出图区 and the results.</summary>
    public class PaletteAreaTests
    {
        /// <summary>
        /// Calls the named protected On* method of Control on the given control, so the control's
        /// own event handlers run as if Windows had raised the event. The name must be a non-public
        /// instance method of Control that takes one argument; otherwise GetMethod returns null and
        /// the Invoke call throws.
        /// </summary>
        static void Raise(Forms.Control control, string name, EventArgs e) =>
            typeof(Forms.Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });

        /// <summary>Opens the palette, loads the user's project afresh and selects the first folder of the tree that the test takes.</summary>
        static PrjExplorer SelectFolder(Func<Forms.TreeNode, bool> which)
        {
            // This call signs in, shows the palette and reloads the project; the 平面图 folder is
            // only a starting selection that the next step replaces.
            PrjExplorer explorer = PaletteJobTests.SelectFolder("平面图");
            // Nodes walks the tree depth first, parents before children, so this picks the first
            // match in that order; First throws when no node matches.
            explorer.PrjDesignTree.SelectedNode = PaletteJobTests.Nodes(explorer.PrjDesignTree.Nodes).First(which);
            return explorer;
        }

        /// <summary>Brings the tab pages that hold the control to the front, as a user clicks them.</summary>
        static void Show(Forms.Control control)
        {
            // Walks from the control up through all its parents and selects each enclosing TabPage
            // in its owner, so tabs nested inside tabs all come to the front. The cast requires
            // every TabPage's parent to be a TabControl.
            for (Forms.Control c = control; c != null; c = c.Parent)
                if (c is Forms.TabPage page) ((Forms.TabControl)page.Parent).SelectedTab = page;
        }

        /// <summary>Presses the right mouse button on the control at the point, as before its menu opens.</summary>
        static void RightClick(Forms.Control control, System.Drawing.Rectangle at) =>
            Raise(control, "OnMouseDown", new Forms.MouseEventArgs(Forms.MouseButtons.Right, 1, at.X + 5, at.Y + at.Height / 2, 0));

        /// <summary>
        /// Matches on the exact item text and throws when the menu has no such item.
        /// </summary>
        static Forms.ToolStripItem Item(Forms.ContextMenuStrip menu, string text) =>
            menu.Items.Cast<Forms.ToolStripItem>().First(i => i.Text == text);

        /// <summary>
        /// Downloads the store's file for the ID to a new GUID-named path under TestHost.Folder,
        /// and fails the test if the download returns false. Tests then compare its bytes with the
        /// file the palette wrote locally.
        /// </summary>
        static string Stored(string fileID)
        {
            string stored = Path.Combine(TestHost.Folder, Guid.NewGuid().ToString("N"));
            Assert.True(ServerProjectData.DownloadFile(fileID, stored));
            return stored;
        }

        [Fact]
        public void ThePersonalListsMenuActsOnTheDrawingCheckedThere()
        {
            PrjExplorer explorer = SelectFolder(n => n.Text == "平面图");
            PaletteJobTests.Check(explorer, "一层平面图.dwg");
            Show(explorer.PersonWorkFileList);
            // Every personal item is unchecked and deselected, so only the right click decides
            // which drawing the menu works on.
            foreach (Forms.ListViewItem i in explorer.PersonWorkFileList.Items) i.Checked = i.Selected = false;
            // In these lists, sub-item 2 holds the file name with its extension.
            Forms.ListViewItem item = explorer.PersonWorkFileList.Items.Cast<Forms.ListViewItem>().First(i => i.SubItems[2].Text == "二层平面图.dwg");
            var boxes = new List<string>();
            // The same boxes list is shared by every step and is asserted empty after each one, so
            // a box from any step fails the test.
            using (Dialogs.AnswerBoxes(boxes))
                RightClick(explorer.PersonWorkFileList, item.Bounds);
            Forms.ToolStripItem modify = Item(explorer.PersonListContextMenu, "修改属性");
            Assert.True(modify.Enabled);
            using (Dialogs.AnswerBoxes(boxes))
                modify.PerformClick();
            Assert.Empty(boxes);
            // This form is reached through the helper's static manager, not through Dialogs.When.
            // It is closed in finally so that a failed assertion does not leave it open for later
            // tests. Its list shows the name without the extension.
            BatchAttburiteModefiy form = PrjExploreHelper.m_BatchAttburiteModefiyManage.m_BatchAttModefiy;
            try
            {
                Assert.Equal(new[] { "二层平面图" }, form.lv_Files.Items.Cast<Forms.ListViewItem>().Select(i => i.Text));
            }
            finally
            {
                form.Close();
            }
            using (Dialogs.AnswerBoxes(boxes))
                Item(explorer.PersonListContextMenu, "打开").PerformClick();
            Assert.Empty(boxes);
            Assert.EndsWith("二层平面图.dwg", Application.DocumentManager.MdiActiveDocument.Name);
            using (Dialogs.AnswerBoxes(boxes))
                Item(explorer.PersonListContextMenu, "下载文件").PerformClick();
            // The exact summary text is compared. It must report one drawing succeeded and none
            // failed, because only the right-clicked drawing was acted on.
            Assert.Equal(new[] { "本次下载/更新：成功1张，失败0张！" }, boxes);
        }

        [Fact]
        public void ViewInTheAuditAreaOpensThePageOfThePlanToDoRightClicked()
        {
            PrjExplorer explorer = SelectFolder(n => n.Text == "平面图");
            Show(explorer.TvAuditList);
            // The children of the first root node are the entries to do. Single requires exactly
            // one of them to have the PLAN audit type.
            Forms.TreeNode todo = explorer.TvAuditList.Nodes[0].Nodes.Cast<Forms.TreeNode>().Single(n => ((AuditListInfoDTO)n.Tag).AuditType == AuditType.PLAN);
            var boxes = new List<string>();
            using (Dialogs.AnswerBoxes(boxes))
                RightClick(explorer.TvAuditList, todo.Bounds);
            Assert.Empty(boxes);
            // The right click must also select the node under the mouse, and the test checks this
            // before it uses the menu.
            Assert.Same(todo, explorer.TvAuditList.SelectedNode);
            Assert.NotEmpty(explorer.TvAuditDrawing.Nodes);
            // Runs first in the web window's modal loop, before any dialog answer left waiting by another test.
            string address = null;
            // The callback is queued on the UI thread and only runs once the click's handler is
            // pumping messages inside the web form's modal loop. It copies the address box of the
            // visible webhtp and closes the form, so PerformClick can return.
            explorer.BeginInvoke(new Action(() =>
            {
                webhtp web = Forms.Application.OpenForms.OfType<webhtp>().FirstOrDefault(f => f.Visible);
                address = web?.tb_Address.Text;
                web?.Close();
            }));
            // The timer is a fallback. Every 200 ms it closes every open webhtp, so a page the
            // queued callback missed cannot keep the modal loop running. The timer and the answer
            // scope are both disposed when the using block ends.
            using (var closer = new Forms.Timer { Interval = 200 })
            using (Dialogs.AnswerBoxes(boxes))
            {
                closer.Tick += (s, e) => { foreach (webhtp web in Forms.Application.OpenForms.OfType<webhtp>().ToList()) web.Close(); };
                closer.Start();
                Item(explorer.AuditListContextMenu, "查看").PerformClick();
            }
            Assert.Empty(boxes);
            // The expected address is RoutineAuditListUrl from the server ini, followed by
            // Trace=True and the t002/a002 IDs of the sample plan entry. StartsWith is used
            // because further parameters follow.
            Assert.StartsWith(GlobalData.SvrFile.IniReadValue("ServerInfo", "RoutineAuditListUrl") + "&Trace=True&TaskExecID=t002&ID=a002&", address);
        }

        [Fact]
        public void AttachingACheckedResultToAnAuditOpensTheAuditPageOfTheProjectsType()
        {
            TestHost.Start();
            string audit = Path.Combine(TestHost.Store, "audits", "attach.json");
            // Writes a record into the store's audits folder: an executing audit with ID "attach"
            // for user u001 in project p001 with task t9. It is deleted in finally, so other tests
            // never list it.
            File.WriteAllText(audit, "{\"UserID\":\"u001\",\"Audit\":{\"ID\":\"attach\",\"PrjId\":\"p001\",\"TaskExecID\":\"t9\",\"AuditType\":\"Audit\",\"IsExecuting\":true}}");
            try
            {
                PrjExplorer explorer = SelectFolder(n => ((ProjectFolderDTO)n.Tag).ID == "arc-result-pkg");
                Show(explorer.SpiltWorkFileList);
                // Only ARC-PM-001.dwg ends up checked; every other result is unchecked.
                foreach (Forms.ListViewItem item in explorer.SpiltWorkFileList.Items)
                    item.Checked = item.SubItems[2].Text == "ARC-PM-001.dwg";
                string address = null;
                // These answers are registered before the handler runs. The AuditList form selects
                // the "attach" audit and presses OK, and the web page records its address and
                // closes.
                Dialogs.When<AuditList>(a =>
                {
                    a.lv_Audits.Items.Cast<Forms.ListViewItem>().Single(i => ((AuditListInfoDTO)i.Tag).ID == "attach").Selected = true;
                    a.bt_Ok.PerformClick();
                });
                Dialogs.When<webhtp>(w => { address = w.tb_Address.Text; w.Close(); });
                var boxes = new List<string>();
                using (Dialogs.AnswerBoxes(boxes))
                    PrjExploreHelper.SpiltListMenu_OnAttachAuditSubmit(null, EventArgs.Empty);
                Assert.Empty(boxes);
                // The address is built from the record written above: task t9 and ID "attach",
                // with no Trace parameter, unlike the audit area's 查看 path.
                Assert.StartsWith(GlobalData.SvrFile.IniReadValue("ServerInfo", "RoutineAuditListUrl") + "&TaskExecID=t9&ID=attach&", address);
            }
            finally { File.Delete(audit); }
        }

        [Fact]
        public void DoubleClickOnAResultOpensItAsAResult()
        {
            PrjExplorer explorer = SelectFolder(n => ((ProjectFolderDTO)n.Tag).ID == "arc-result-pkg");
            Show(explorer.SpiltWorkFileList);
            Forms.ListViewItem item = explorer.SpiltWorkFileList.Items.Cast<Forms.ListViewItem>().First(i => i.SubItems[2].Text == "ARC-PM-001.dwg");
            // The result item's Tag holds its ResultDrawingDTO, which gives both the stored file
            // ID and the server path used to work out the local copy.
            ResultDrawingDTO result = (ResultDrawingDTO)item.Tag;
            var boxes = new List<string>();
            using (Dialogs.AnswerBoxes(boxes))
                PaletteJobTests.DoubleClick(explorer.SpiltWorkFileList, item);
            Assert.Empty(boxes);
            // Backslashes become forward slashes so that the local path and the document name
            // compare equal whichever separator each one uses.
            string local = FunctionTools.GetResultLocalPath(result.FilePath).Replace('\\', '/');
            Assert.Equal(File.ReadAllBytes(Stored(result.MainFileID)), File.ReadAllBytes(local));
            Assert.Equal(local, Application.DocumentManager.MdiActiveDocument.Name.Replace('\\', '/'));
        }

        [Fact]
        public void ASharedFetchIsListedInTheShareAreaAndOpensFromThere()
        {
            PrjExplorer explorer = SelectFolder(n => n.Text == "平面图");
            // Check returns the item it checked, and that item's Tag is the drawing's record.
            DrawingInfoDTO drawing = (DrawingInfoDTO)PaletteJobTests.Check(explorer, "一层平面图.dwg").Tag;
            // The major selection form is accepted with its default choices.
            Dialogs.When<SelectFetchMajor>(f => f.bt_Ok.PerformClick());
            var boxes = new List<string>();
            using (Dialogs.AnswerBoxes(boxes))
                PrjExploreHelper.DesignListMenu_onFetchShare(null, EventArgs.Empty);
            Assert.Empty(boxes);

            Show(explorer.tlv_ShareFiles);
            // The share area's last batch is taken as the one just created, and Single requires it
            // to hold exactly one file.
            Forms.TreeListViewItem batch = explorer.tlv_ShareFiles.Items.Last();
            Forms.TreeListViewItem file = batch.Items.Single();
            Assert.Equal("一层平面图.dwg", file.Text);
            // The file item is focused before the double click is raised on the whole list,
            // because the raised event carries no mouse position.
            file.Focused = true;
            using (Dialogs.AnswerBoxes(boxes))
                Raise(explorer.tlv_ShareFiles, "OnDoubleClick", EventArgs.Empty);
            Assert.Empty(boxes);
            // The path is built by plain string joining: the share's DirPath, then the drawing
            // Code, then ".dwg". DirPath must therefore already end with a separator.
            string local = ((ShareInfoDTO)file.Tag).DirPath + drawing.Code + ".dwg";
            Assert.Equal(File.ReadAllBytes(Stored(drawing.FileID)), File.ReadAllBytes(local.Replace('\\', '/')));
            Assert.Equal(local.Replace('\\', '/'), Application.DocumentManager.MdiActiveDocument.Name.Replace('\\', '/'));
        }
    }
}
