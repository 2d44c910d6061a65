/*
 * Handles the project explorer's design tree and file lists: it builds the context menus,
 * validates and carries out drags of drawings from the list onto tree folders, renames folders on
 * the server and on disk together, adds dropped files, opens items on double-click, and shows the
 * preview and references for the current selection. The handlers share static state: m_prjExplorer
 * for the controls, PrjExplorer.lastNode and PrjExplorer.color for the drop highlight,
 * IsFromMoveFail for failed moves, and befState for check boxes. DragOver must run before
 * DragDrop, because DragDrop only accepts a node that DragOver has painted GreenYellow.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using MelleRia.Cad.ResourceDialog;
using ZwSoft.ZwCAD.ApplicationServices;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;
using Exception = System.Exception;

using MelleRia.Common.Base.Tools;
using MelleRia.Cad.DataInteraction;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.Windows;
using System.Drawing;
using MelleRia.Cad.Common;
using System.IO;

using MelleRia.Common.Base.DTO;
namespace MelleRia.Cad.PlugIn
{
    public partial class PrjExploreHelper
    {
        #region 右键菜单
       
        /// <summary>
        /// Builds six context menus and stores them in static fields. Some items depend on
        /// GlobalData flags, so the positions of later items in the result menu change with the
        /// flags that are on.
        /// </summary>
        private static void InitContextMenuByElectricity()
        {
            // One ImageLibrary instance supplies every menu icon, looked up by file name.
            ImageLibrary imgLibray = new ImageLibrary();


            // The design folder menu has a single item, which adds the folder to the recent list.
            m_menuTreeFolderDesign = new ContextMenuStrip();
            m_menuTreeFolderDesign.Items.Add("加入到最近", imgLibray.GetImage("open.ico"), ElectricityTreeMenu_onAttention);

            // The result folder menu holds the batch actions for finished drawings. Items are
            // added in the order they are shown.
            m_menuTreeFolderResult = new ContextMenuStrip();
            m_menuTreeFolderResult.Items.Add("新建图纸", imgLibray.GetImage("AddFile.ico"), ElectricityTreeMenu_onCreateFile);
            m_menuTreeFolderResult.Items.Add("上传图纸", imgLibray.GetImage("FileUpload.ico"), ElectricityTreeMenu_onUploadDWG);
            m_menuTreeFolderResult.Items.Add("上传文件", imgLibray.GetImage("FileUpload.ico"), ElectricityTreeMenu_onUploadFile);
            m_menuTreeFolderResult.Items.Add("查看版本", imgLibray.GetImage("Favorites.ico"), ElectricityTreeMenu_onViewVersionResult);
            m_menuTreeFolderResult.Items.Add("拆分PDF(批量)", imgLibray.GetImage("Print.gif"), ElectricityTreeMenu_onSpiltPDF);

            // The flags are compared against the exact string "是". Any other value, null included,
            // leaves the item out.
            if (GlobalData.IsFetchArea == "是")
            {
                m_menuTreeFolderResult.Items.Add("提出资料(批量)", imgLibray.GetImage("Submit2.ico"), ElectricityTreeMenu_onFetchSubmit);
            }

            if (GlobalData.IsPublishApply == "是")
            {
                m_menuTreeFolderResult.Items.Add("出图申请(批量)", imgLibray.GetImage("Submit2.ico"), ElectricityTreeMenu_onPublishApply);
            }
            m_menuTreeFolderResult.Items.Add("发起校审(批量)", imgLibray.GetImage("Submit2.ico"), ElectricityTreeMenu_onAuditSubmit);
            m_menuTreeFolderResult.Items.Add("发起会签(批量)", imgLibray.GetImage("Submit2.ico"), ElectricityTreeMenu_onCoSignSubmit);
            m_menuTreeFolderResult.Items.Add("修改属性(批量)", imgLibray.GetImage("Submit2.ico"), ElectricityTreeMenu_onModifyAttribute);

            // IsDesignChange gates two groups of items: the change request and notice items here,
            // and the void and revoke items further down.
            if (GlobalData.IsDesignChange == "是")
            {
                m_menuTreeFolderResult.Items.Add("变更申请", imgLibray.GetImage("Submit2.ico"), ElectricityTreeMenu_onDesignChange);
                m_menuTreeFolderResult.Items.Add("变更通知", imgLibray.GetImage("Submit2.ico"), ElectricityTreeMenu_onDesignChangeNotice);
            }

            m_menuTreeFolderResult.Items.Add("提交签名(批量)", imgLibray.GetImage("Edit.ico"), ElectricityTreeMenu_onSignSubmit);
            
            // ToolStrip turns an item added with the text "-" into a separator, which sets the
            // refresh and file actions apart from the submit actions above.
            m_menuTreeFolderResult.Items.Add("-");
            m_menuTreeFolderResult.Items.Add("刷新", imgLibray.GetImage("Refresh.ico"), ElectricityTreeMenu_onRefresh);
            m_menuTreeFolderResult.Items.Add("打开本地目录", imgLibray.GetImage("AddFolder.ico"), ElectricityTreeMenu_onOpenFolder);
            m_menuTreeFolderResult.Items.Add("获取新版", imgLibray.GetImage("FileDownload.ico"), ElectricityTreeMenu_onDownloadResult);
             m_menuTreeFolderResult.Items.Add("绑定下载", imgLibray.GetImage("BaDownload.ico"), ElectricityTreeMenu_onBindingDownload);
            m_menuTreeFolderResult.Items.Add("删除文件(批量)", imgLibray.GetImage("delete.ico"), ElectricityTreeMenu_onDeleteDrawing);
            if (GlobalData.IsDesignChange == "是")
            {
                m_menuTreeFolderResult.Items.Add("文件作废(批量)", imgLibray.GetImage("delete.ico"), ElectricityTreeMenu_onCancleDrawing);
                m_menuTreeFolderResult.Items.Add("撤销作废(批量)", imgLibray.GetImage("Reset.ico"), ElectricityTreeMenu_onRevokeDrawing);
            }

            // The fetch folder menu has its own handler set (ElectricityFetchTreeMenu_*), so
            // refresh, open, download and delete act on the fetch tree rather than the result
            // tree.
            m_menuTreeFolderFetch = new ContextMenuStrip();
            m_menuTreeFolderFetch.Items.Add("刷新", imgLibray.GetImage("Refresh.ico"), ElectricityFetchTreeMenu_onRefresh);
            m_menuTreeFolderFetch.Items.Add("打开本地目录", imgLibray.GetImage("AddFolder.ico"), ElectricityFetchTreeMenu_onOpenFolder);
            m_menuTreeFolderFetch.Items.Add("绑定下载", imgLibray.GetImage("BaDownload.ico"), ElectricityFetchTreeMenu_onBindingDownload);
            m_menuTreeFolderFetch.Items.Add("删除文件", imgLibray.GetImage("delete.ico"), ElectricityFetchTreeMenu_onDeleteDrawing);

            

            // The audit, print and message list menus serve the lists, not the tree. Each has only
            // a view or refresh action.
            m_menuListAudit = new ContextMenuStrip();
            m_menuListAudit.Items.Add("执行校审", imgLibray.GetImage("Submit2.ico"), ElectricityAudiTreeMenu_onAuditSubmit);
            m_menuListAudit.Items.Add("查看", imgLibray.GetImage("search.ico"), ElectricityAuditListMenu_onAuditView);

            m_menuListPrint = new ContextMenuStrip();
            m_menuListPrint.Items.Add("查看", imgLibray.GetImage("search.ico"), ElectricityPrintListMenu_OnCheckFile);

            m_menuMessageList = new ContextMenuStrip();
            m_menuMessageList.Items.Add("刷新", imgLibray.GetImage("Refresh.ico"), ElectricityMessageListMenu_OnUpdate);
        }
        #endregion

        #region 目录树拖动

        /// <summary>
        /// Accepts a drag into the design tree only when its payload is a ListViewItem, which is
        /// what DesignFileList_ItemDrag starts.
        /// </summary>
        private static void ProjectDesignTree_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            try
            {
                // The "as" cast yields null for file drops or other data, and in that case no
                // effect is set.
                ListViewItem itemSource = e.Data.GetData(typeof(ListViewItem)) as ListViewItem;
                if (itemSource != null)
                    e.Effect = DragDropEffects.All;
                else
                {
                    Cursor noWay = Cursors.No;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Moves or submits the checked drawings of the source list into the folder under the drop
        /// point. First every item is validated, then the branch of the target decides the action.
        /// Any rejection sets IsFromMoveFail.
        /// </summary>
        private static void ProjectDesignTree_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            try
            {
                ListViewItem itemSource = e.Data.GetData(typeof(ListViewItem)) as ListViewItem;
                Point pointTarget = (sender as TreeView).PointToClient(new Point(e.X, e.Y));
                TreeNode nodeTarget = m_prjExplorer.PrjDesignTree.GetNodeAt(pointTarget);

                // GreenYellow is the mark DragOver leaves on a node it judged a valid target, so
                // its colour name works as the acceptance check. An empty set of checked items is
                // rejected as well.
                if (nodeTarget == null || !nodeTarget.ForeColor.Name.Equals("GreenYellow") || itemSource.ListView.CheckedItems.Count == 0)
                {
                    IsFromMoveFail = true;
                    return;
                }
                // The saved colour is put back on the target straight away, so the highlight is
                // cleared even when a check below returns early.
                nodeTarget.ForeColor = PrjExplorer.color;

                BranchTypes branchType;
                // "&&" binds tighter than "||". So A means either the target is a NO_DESIGNFOLDER,
                // or its parent is a BRANCH labelled 设计区. B and C need a BRANCH parent labelled
                // 提资区 or 成品区, and anything else is refused.
                if ((nodeTarget.Tag as ProjectFolderDTO).NodeType == NodeTypes.NO_DESIGNFOLDER || (nodeTarget.Parent.Tag as ProjectFolderDTO).NodeType == NodeTypes.BRANCH && nodeTarget.Parent.Text.Equals("设计区"))
                    branchType = BranchTypes.A;
                else if ((nodeTarget.Parent.Tag as ProjectFolderDTO).NodeType == NodeTypes.BRANCH && nodeTarget.Parent.Text.Equals("提资区"))
                    branchType = BranchTypes.B;
                else if ((nodeTarget.Parent.Tag as ProjectFolderDTO).NodeType == NodeTypes.BRANCH && nodeTarget.Parent.Text.Equals("成品区"))
                    branchType = BranchTypes.C;
                else
                {
                    IsFromMoveFail = true;
                    return;
                }

                // This pass checks every checked item before anything is changed, so one bad
                // drawing stops the whole drop rather than leaving half of it moved.
                foreach (ListViewItem item in itemSource.ListView.CheckedItems)
                {
                    DrawingInfoDTO tempDrawing = item.Tag as DrawingInfoDTO;
                    // Only the current user's own drawings may be dragged. A single foreign
                    // drawing cancels the drop.
                    if (!tempDrawing.DesignerID.Equals(GlobalData.CurUserDTO.ID))
                    {
                        MessageBox.Show("选择的图纸中包含别人的图纸，操作失败！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        IsFromMoveFail = true;
                        return;
                    }
                    // A submit to the fetch or result branch needs a drawing that was uploaded
                    // (FileID set), that has a local copy, and whose local copy matches the
                    // server.
                    if (branchType != BranchTypes.A)
                    {
                        if (string.IsNullOrEmpty(tempDrawing.FileID))
                        {
                            MessageBox.Show("\"" + tempDrawing.Name + ".dwg\"未上传，不能提交！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            IsFromMoveFail = true;
                            return;
                        }
                        string sourcePath = FunctionTools.GetCoDesginLocalPath(tempDrawing.FilePath);
                        if (!File.Exists(sourcePath))
                        {
                            MessageBox.Show("\"" + tempDrawing.Name + ".dwg\"本地文件不存在，不能提交！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            IsFromMoveFail = true;
                            return;
                        }
                        //获取本地文件的长度，然后与服务器记录进行比较
                        System.IO.FileInfo fi = new FileInfo(FunctionTools.GetCoDesginLocalPath(tempDrawing.FilePath)); //给定一个文件路径
                        long lenDwg = fi.Length; //获取文件长度
                        long proDwg = Convert.ToInt64(tempDrawing.Size);

                        // Any size difference blocks the submit. For example, a local file of
                        // 10240 bytes against a server Size of "10240" passes, while 10241 against
                        // it fails.
                        if (Math.Abs(lenDwg - proDwg) > 0)
                        {
                            MessageBox.Show("\"" + tempDrawing.Name + ".dwg\"本地版本与服务器不一致，不能提交！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            IsFromMoveFail = true;
                            return;
                        }
                    }

                }

                // Only A actually moves files. B just flags the move as failed, and C hands the
                // checked items to FunctionLogic.StartResult.
                switch (branchType)
                {
                    case BranchTypes.A:
                        foreach (ListViewItem item in itemSource.ListView.CheckedItems)
                        {
                            DrawingInfoDTO drawingInfoDTO = item.Tag as DrawingInfoDTO;
                            // The DTO is fetched again from CacheTool by ID, so the move works on
                            // the cached record rather than the copy stored in the list item's
                            // Tag.
                            drawingInfoDTO = CacheTool.DrawingGet(drawingInfoDTO.ID);
                            //先判断文件当前是否打开且未保存
                            string targetFilepath = MelleRia.Cad.Common.FunctionTools.GetCoDesginLocalPath(drawingInfoDTO.FilePath);
                            // A drawing that is open with unsaved edits is skipped with a message,
                            // but the other checked drawings still move.
                            if (!FunctionLogic.CheckOpenWithNoSave(targetFilepath, true))
                            {
                                MessageBox.Show("\"" + drawingInfoDTO.Name + ".dwg\"已被打开且未保存，不能移动！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                IsFromMoveFail = true;
                                continue;
                            }

                            // Moving a completed drawing that others reference clears those
                            // references, so the user is asked first. Cancel skips only this
                            // drawing.
                            if (drawingInfoDTO.IsComplete && drawingInfoDTO.Useds != null && drawingInfoDTO.Useds.Count > 0)
                            {
                                DialogResult result = MessageBox.Show("\"" + drawingInfoDTO.Name + ".dwg\"包含被引用关系，\r\n移动将强制清除被引用关系，是否继续？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                                IsFromMoveFail = true;
                                if (result != DialogResult.OK)
                                {
                                    continue;
                                }
                            }


                            ProjectFolderDTO folderTo = nodeTarget.Tag as ProjectFolderDTO;
                            // Keeps the file name and swaps the folder. For example, FilePath
                            // "P1\Elec\Old\a.dwg" dropped on StrDirPath "P1\Elec\Sub" gives
                            // "P1\Elec\Sub\a.dwg".
                            string targetPath = folderTo.StrDirPath + "\\" + drawingInfoDTO.FilePath.Substring(drawingInfoDTO.FilePath.LastIndexOf("\\") + 1);
                            string targetDir = MelleRia.Cad.Common.FunctionTools.GetCoDesginLocalPath(targetPath);
                            string lastFid = drawingInfoDTO.SelfFolderID;
                            drawingInfoDTO.SelfFolderID = folderTo.ID;
                            // The server is updated before anything local. FilePath, the reference
                            // cache and the file on disk change only after the server accepts the
                            // new SelfFolderID.
                            if (ServerProjectData.UpdateDrawingInfoToUri(drawingInfoDTO.ID, drawingInfoDTO))
                            {
                                drawingInfoDTO.FilePath = targetPath;
                                if (drawingInfoDTO.Useds != null && drawingInfoDTO.Useds.Count > 0)
                                    FunctionLogic.ClearCacheUseds(drawingInfoDTO.ID);
                                // File.Move throws when the destination exists, so an existing
                                // file at the target path is deleted first. When there is no local
                                // copy, only the records change.
                                if (File.Exists(targetFilepath))
                                {
                                    if (File.Exists(targetDir))
                                    {
                                        File.Delete(targetDir);
                                    }
                                    File.Move(targetFilepath, targetDir);
                                }
                            }
                            else
                                drawingInfoDTO.SelfFolderID = lastFid;
                        }
                        // Refreshes the list for the selected tree node, which is the folder the
                        // drawings were dragged from.
                        m_prjExplorer.UpdateListView(m_prjExplorer.PrjDesignTree.SelectedNode);
                        break;
                    case BranchTypes.B:
                        IsFromMoveFail = true;
                        break;
                    case BranchTypes.C:
                        FunctionLogic.StartResult(nodeTarget, itemSource.ListView.CheckedItems, false, false);
                        IsFromMoveFail = true;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Tracks the node under the cursor while a list item is dragged. It paints a valid target
        /// GreenYellow and restores the previous node's colour, keeping the highlight in
        /// PrjExplorer.lastNode and PrjExplorer.color. Exceptions are swallowed.
        /// </summary>
        private static void ProjectDesignTree_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            try
            {
                (sender as TreeView).HideSelection = false;

                // Only drags that carry a ListViewItem are evaluated. Any other drag leaves the
                // tree unchanged.
                if (e.Data.GetDataPresent(typeof(ListViewItem)) == true)
                {
                    TreeViewHitTestInfo info = m_prjExplorer.PrjDesignTree.HitTest(m_prjExplorer.PrjDesignTree.PointToClient(new Point(e.X, e.Y)));
                    // Over empty tree space, the last highlighted node is given its saved colour
                    // back.
                    if (info.Node == null)
                    {
                        PrjExplorer.lastNode.ForeColor = PrjExplorer.color;
                        return;
                    }
                    ListViewItem item = (ListViewItem)e.Data.GetData(typeof(ListViewItem));
                    TreeNode nodeResult = info.Node;
                    TreeNode nodeDWT = null, nodePrj = null;
                    // Walks from the hovered node up to the root. nodeDWT and nodePrj end up as
                    // the MAJOR and PROJECT ancestors found last, which are the ones nearest the
                    // root.
                    while (nodeResult != null)
                    {
                        if ((nodeResult.Tag as ProjectFolderDTO).NodeType == NodeTypes.MAJOR)
                            nodeDWT = nodeResult;

                        if ((nodeResult.Tag as ProjectFolderDTO).NodeType == NodeTypes.PROJECT)
                            nodePrj = nodeResult;

                        nodeResult = nodeResult.Parent;
                    }

                    // A drawing can't be dropped into another project's tree. The node is
                    // remembered as lastNode but is not highlighted.
                    if (nodePrj != null)
                    {
                        if (!(item.Tag as DrawingInfoDTO).PrjNodeID.Equals((nodePrj.Tag as ProjectFolderDTO).ID))
                        {
                            PrjExplorer.lastNode.ForeColor = PrjExplorer.color;
                            PrjExplorer.lastNode = info.Node;
                            return;
                        }
                    }

                    // The target is refused when its major differs from the drawing's Major.
                    // Outside a type A branch, it is also refused unless its parent is 提资区 or 成品区,
                    // or it is a NO_DESIGNFOLDER other than the drawing's current folder. Under a
                    // type A branch, any node of the right major passes.
                    if (!nodeDWT.Text.Equals((item.Tag as DrawingInfoDTO).Major)
                        || (!(info.Node.Parent.Text.Equals("提资区") || info.Node.Parent.Text.Equals("成品区") ||
                        ((info.Node.Tag as ProjectFolderDTO).NodeType == NodeTypes.NO_DESIGNFOLDER && (info.Node.Tag as ProjectFolderDTO).ID != (item.Tag as DrawingInfoDTO).SelfFolderID))
                        && !((nodeDWT.Parent.Tag as BranchInfoDTO).BranchType == BranchTypes.A)))
                    {
                        PrjExplorer.lastNode.ForeColor = PrjExplorer.color;
                        PrjExplorer.lastNode = info.Node;
                        return;
                    }

                    // On the first valid node, its own colour is saved as the colour to restore.
                    // After that, the highlight moves only when the cursor reaches a different
                    // node.
                    if (PrjExplorer.lastNode == null)
                    {
                        PrjExplorer.lastNode = info.Node;
                        PrjExplorer.color = info.Node.ForeColor;
                        info.Node.ForeColor = Color.GreenYellow;
                    }
                    else if (PrjExplorer.lastNode != info.Node)
                    {
                        PrjExplorer.lastNode.ForeColor = PrjExplorer.color;
                        PrjExplorer.lastNode = info.Node;
                        info.Node.ForeColor = Color.GreenYellow;
                    }

                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Restores the colour of the last highlighted node when the drag leaves the tree.
        /// </summary>
        private static void ProjectDesignTree_DragLeave(object sender, EventArgs e)
        {
            PrjExplorer.lastNode.ForeColor = PrjExplorer.color;
        }
        #endregion

        #region  目录树右击操作

        /// <summary>
        /// Renames a design folder and keeps the server, the open documents, the local directory
        /// and the tree in step. Every failure cancels the edit and sets LabelEdit back to true.
        /// Only a full success sets LabelEdit to false.
        /// </summary>
        private static void ProjectDesignTree_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            try
            {
                // An empty label, or a label with characters that
                // FunctionTools.CheckSpecialCharacters rejects, cancels the edit without a
                // message.
                if (string.IsNullOrEmpty(e.Label) || FunctionTools.CheckSpecialCharacters(e.Label))
                {
                    e.CancelEdit = true;
                    m_prjExplorer.PrjDesignTree.LabelEdit = true;
                    return;
                }
                CoFolderDTO node = e.Node.Tag as CoFolderDTO;
                // The ID list starts as the folder's own ID plus a comma and is filled by
                // GetAllSubNodeID. It is the same set that the reference check and the server
                // update use.
                string ids = node.ID + ",";
                m_prjExplorer.GetAllSubNodeID(e.Node, ref ids);
                // Drops everything from the last comma on. For example, "12," becomes "12".
                ids = ids.Substring(0, ids.LastIndexOf(","));
                if (ServerProjectData.CheckDrawingsUsed(node.ID, ids))
                {
                    DialogResult result = MessageBox.Show("当前目录下图纸包含被引用关系，\r\n继续重命名将强制清除相关被引用关系，是否继续？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    if (result != DialogResult.OK)
                    {
                        e.CancelEdit = true;
                        m_prjExplorer.PrjDesignTree.LabelEdit = true;
                        return;
                    }
                }
                // The scan covers all children of the parent, the edited node included. So a label
                // equal to the current name also counts as a duplicate.
                TreeNode tempSibNode = e.Node.Parent.FirstNode;
                while (tempSibNode != null)
                {
                    if (tempSibNode.Text.Equals(e.Label))
                    {
                        MessageBox.Show("目录名重复，请重新命名！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        e.CancelEdit = true;
                        m_prjExplorer.PrjDesignTree.LabelEdit = true;
                        return;
                    }
                    tempSibNode = tempSibNode.NextNode;
                }
                PrjExplorer.lastSelectNode = e.Node;

                DocumentCollection docMgr = Application.DocumentManager;
                foreach (Document doc in docMgr)
                {
                    // Gives the document's folder relative to the design root. For example, root
                    // "D:\Design" and file "D:\Design\P1\Elec\a.dwg" give "P1\Elec". A name with
                    // no separator gives an empty string.
                    string dirpath = doc.Database.Filename.Replace(MelleRia.Cad.Common.GlobalData.g_strDesignRootPath + "\\", "");
                    dirpath = dirpath.Substring(0, Math.Max(0, dirpath.LastIndexOfAny(new[] { '\\', '/' })));
                    // Only documents directly in the renamed folder match. Documents in its
                    // subfolders don't equal StrDirPath.
                    if (dirpath.Equals(node.StrDirPath))
                    {
                        // DBMOD is read from the active document, so the matching document is
                        // activated first for the value to belong to it.
                        if (docMgr.MdiActiveDocument != doc)
                            docMgr.MdiActiveDocument = doc;
                        // A DBMOD of "0" means no unsaved changes, so the document is closed. Any
                        // other value stops the rename until the user saves.
                        string dbOpenStatus = Application.GetSystemVariable("DBMOD").ToString();
                        if (dbOpenStatus.Equals("0"))
                            CADBase.CloseAndSave(doc, true);
                        else
                        {
                            string str = doc.Name;
                            str = str.Substring(str.LastIndexOf("\\") + 1);
                            MessageBox.Show("待重命名目录下存在\"" + str + ".dwg\"图纸编辑未保存，\r\n请保存关闭后再重命名此目录！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            e.CancelEdit = true;
                            m_prjExplorer.PrjDesignTree.LabelEdit = true;
                            return;
                        }
                    }
                }

                // Replaces the last path segment with the new label. For example, "P1\Elec\Old"
                // renamed to "New" gives "P1\Elec\New". A path with no backslash becomes just the
                // label.
                string tempDir = (node.StrDirPath).Substring(0, (node.StrDirPath).LastIndexOf('\\') + 1) + e.Label;
                // An existing local folder with the new name is raised as an exception. The outer
                // catch reports it as a same-name folder or a missing permission.
                if (Directory.Exists(FunctionTools.GetCoDesginLocalPath(tempDir)))
                {
                    throw new Exception();
                }

                // The old name and path are kept so that a failure on the server or on disk can
                // undo the change on the DTO.
                string strDirOld = node.Name;
                string strDirPath = node.StrDirPath;

                node.Name = e.Label;
                node.StrDirPath = tempDir;
                // When the server refuses, only the in-memory DTO is rolled back, because nothing
                // local has changed yet.
                if (!ServerProjectData.UpdateSelfFolderInfo(node.ID, ids, node))
                {
                    e.CancelEdit = true;
                    m_prjExplorer.PrjDesignTree.LabelEdit = true;
                    node.Name = strDirOld;
                    node.StrDirPath = strDirPath;
                    return;
                }

                // Move the local folder when it exists, or else create the renamed one, so the
                // local tree matches the server.
                // If the local change fails, the server gets the old name and path back so both
                // sides stay the same.
                try
                {
                    if (Directory.Exists(FunctionTools.GetCoDesginLocalPath(strDirPath)))
                        Directory.Move(FunctionTools.GetCoDesginLocalPath(strDirPath), FunctionTools.GetCoDesginLocalPath(node.StrDirPath));
                    else
                        Directory.CreateDirectory(FunctionTools.GetCoDesginLocalPath(node.StrDirPath));
                }
                catch (Exception moveEx)
                {
                    node.Name = strDirOld;
                    node.StrDirPath = strDirPath;
                    // The rollback call's result is not checked. The edit is cancelled either way.
                    ServerProjectData.UpdateSelfFolderInfo(node.ID, ids, node);
                    e.CancelEdit = true;
                    m_prjExplorer.PrjDesignTree.LabelEdit = true;
                    MessageBox.Show(moveEx.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // The tree node takes the new label only after both the server and the disk have
                // succeeded.
                e.Node.Tag = node;
                e.Node.Text = e.Label;
                // Refreshes the stored paths of the nodes under the renamed folder, for branch
                // type A.
                FunctionLogic.RefreshPathByNode(e.Node, BranchTypes.A);
                m_prjExplorer.PrjDesignTree.LabelEdit = false;
            }
            catch (Exception ex)
            {
                // Any unexpected error, the deliberate one for an existing target folder included,
                // cancels the edit and shows the same-name or permission message.
                e.CancelEdit = true;
                m_prjExplorer.PrjDesignTree.LabelEdit = true;
                MessageBox.Show("重命名目录位置下存在同名目录或没有操作权限！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        #endregion

        #region 右侧列表拖拉

        /// <summary>
        /// Adds a file dropped from outside onto the design list into the selected folder. Errors
        /// are swallowed.
        /// </summary>
        private static void DesignFileList_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                // When several files are dropped, only the first path is used.
                string document = ((Array)e.Data.GetData(DataFormats.FileDrop)).GetValue(0).ToString();
                TreeNode curNode = m_prjExplorer.PrjDesignTree.SelectedNode;
                if (curNode == null)
                    return;

                // The top-level, project and branch nodes (and BRANCH_YXFYQ) take no files. Every
                // other node type passes the file to FunctionLogic.AddDwgFile.
                switch ((curNode.Tag as ProjectFolderDTO).NodeType)
                {
                    case NodeTypes.ALL:
                        break;
                    case NodeTypes.BRANCH_YXFYQ:
                        break;
                    case NodeTypes.PROJECT:
                        break;
                    case NodeTypes.BRANCH:
                        break;
                    default:
                        FunctionLogic.AddDwgFile(curNode, m_prjExplorer.DesignWorkFileList, document);
                        break;
                }

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shows the link cursor for file drops and refuses any other data.
        /// </summary>
        private static void DesignFileList_DragEnter(object sender, DragEventArgs e)
        {
            try
            {

                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                    e.Effect = DragDropEffects.Link;
                else
                    e.Effect = DragDropEffects.None;
            }
            catch (Exception ex)
            {
            }
        }

        #endregion

        #region  右侧列表双击

        /// <summary>
        /// Opens the item under the cursor: an input resource through OpenProjectInputFile, or
        /// otherwise a drawing. A drawing opens with the C-branch flags when the selected folder is
        /// in branch C.
        /// </summary>
        private static void DesignFileList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (m_prjExplorer.PrjDesignTree.SelectedNode == null)
                {
                    MessageBox.Show("请选择一个目录！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // GetItemAt returns null when the click is not on a row. In that case the resource
                // branch is skipped.
                ListViewItem item = m_prjExplorer.DesignWorkFileList.GetItemAt(e.X, e.Y);
                if (item != null)
                {
                    // A double-click in a ListView with check boxes flips the check, so the item
                    // is set back to the shared befState value.
                    item.Checked = befState;
                    DocResItemDTO doc = item.Tag as DocResItemDTO;
                    if (doc != null)
                    {
                        FunctionLogic.OpenProjectInputFile(item);
                        return;
                    }
                }
                // The branch of the selected tree node, not of the item, picks the flags passed to
                // OpenDrawing.
                MelleRia.Common.Base.DTO.BranchTypes branchType = FunctionLogic.GetCurBranchTypes(m_prjExplorer.PrjDesignTree.SelectedNode);
                if (branchType == BranchTypes.C)
                {
                    FunctionLogic.OpenDrawing(item, true, true, false, true);
                }
                else
                {
                    FunctionLogic.OpenDrawing(item, false,false,false,false);
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region 双向元素图片和参照关系显示

        /// <summary>
        /// A left-button drag of a list item first runs a WinForms drag, which feeds the tree's
        /// DragEnter, DragOver and DragDrop handlers. It then runs the CAD application's drag with
        /// a ListviewDropTaget target.
        /// </summary>
        private static void DesignFileList_ItemDrag(object sender, ItemDragEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Control.DoDragDrop blocks until the WinForms drag ends, so the CAD drag
                    // begins only after it.
                    m_prjExplorer.DesignWorkFileList.DoDragDrop(e.Item, DragDropEffects.All);
                    Application.DoDragDrop(sender as Control, sender, DragDropEffects.All, new ListviewDropTaget());
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shows a preview image and the reference tree for the selected drawing in branches A and
        /// B. Other branches get the panel cleared and collapsed.
        /// </summary>
        private static void DesignFileList_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            try
            {
                TreeNode curNode = m_prjExplorer.PrjDesignTree.SelectedNode;
                if (curNode == null)
                    return;
                BranchTypes curBranchType = FunctionLogic.GetCurBranchTypes(curNode);
                if (curBranchType == BranchTypes.A || curBranchType ==BranchTypes.B)
                {
                    // When nothing is selected in branch A or B, the panel and its contents are
                    // left as they are.
                    if (m_prjExplorer.DesignWorkFileList.SelectedItems.Count != 0)
                    {
                        m_prjExplorer.SplitContainer_PreviewAndRef.Panel2Collapsed = false;
                        ListView.SelectedListViewItemCollection items = m_prjExplorer.DesignWorkFileList.SelectedItems;
                        // With several rows selected, only the first selected item is previewed.
                        FunctionLogic.GetDesignImage(items[0], false);
                        FunctionLogic.ReDrawRefsRelation(items[0]);
                    }
                }
                else
                {
                    // The reference list and image are cleared before the panel collapses, so
                    // stale content doesn't show when it opens again.
                    m_prjExplorer.TLV_Refs.Items.Clear();
                    m_prjExplorer.PicBox_DesignImage.Image = null;
                    m_prjExplorer.SplitContainer_PreviewAndRef.Panel2Collapsed = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region  拆分右侧列表双击

        /// <summary>
        /// Works like DesignFileList_MouseDoubleClick, but on the split list.
        /// </summary>
        private static void SpiltFileList_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {


            try
            {
                if (m_prjExplorer.PrjDesignTree.SelectedNode == null)
                {
                    MessageBox.Show("请选择一个目录！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                ListViewItem item = m_prjExplorer.SpiltWorkFileList.GetItemAt(e.X, e.Y);
                if (item != null)
                {
                    // Resets the check box to befState, as in the design list handler.
                    item.Checked = befState;
                    DocResItemDTO doc = item.Tag as DocResItemDTO;
                    if (doc != null)
                    {
                        FunctionLogic.OpenProjectInputFile(item);
                        return;
                    }
                }
                // The branch of the selected tree node decides how the drawing opens, with the
                // same flag sets as the design list.
                MelleRia.Common.Base.DTO.BranchTypes branchType = FunctionLogic.GetCurBranchTypes(m_prjExplorer.PrjDesignTree.SelectedNode);
                if (branchType == BranchTypes.C)
                {
                    FunctionLogic.OpenDrawing(item, true, true, false, true);
                }
                else
                {
                    FunctionLogic.OpenDrawing(item, false, false, false, false);
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion
    }
}
