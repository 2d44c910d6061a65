/*
 * Wires up the project explorer's list and tree events. Selection changes in the bottom file lists
 * drive the preview image and reference view, and a file dropped on the personal list goes to the
 * selected progress folder. Double-clicks open share files, audit drawings and print-list entries.
 * The tree and design-list context menus start fetch, submit, folder, refresh, web page, catalog,
 * material table and download commands. Every handler reads the shared static m_prjExplorer, and
 * most act on PrjDesignTree.SelectedNode, whose Tag holds a ProjectFolderDTO. The actual work is
 * handed to FunctionLogic, ServerProjectData, CADBase and the dialogs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Cad.ResourceDialog.Dialog;
using ZwSoft.ZwCAD.Windows;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using MelleRia.CAD.PlugIn;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Tools;
using System.IO;
using System.Diagnostics;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.Common;
using MelleRia.Common.Base;
using ZwSoft.ZwCAD.Runtime;
using MelleRia.Cad.PlugIn.BatchSeries;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using System.Web;

namespace MelleRia.Cad.PlugIn
{
    public partial class PrjExploreHelper
    {
        #region 底部选择文件列表事件
        /// <summary>
        /// 底部选择文件列表事件
        /// </summary>
        private static void SpiltFileList_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            try
            {
                // The preview panel opens only when exactly one item is checked and the selected
                // tree node is not in the Result branch; otherwise the reference list and preview
                // image are cleared and nothing is loaded.
                if ((e.IsSelected || m_prjExplorer.SpiltWorkFileList.CheckedItems.Count > 0) && m_prjExplorer.SpiltWorkFileList.CheckedItems.Count == 1 && FunctionLogic.GetCurBranchTypes(m_prjExplorer.PrjDesignTree.SelectedNode) != BranchTypes.Result)
                {
                    m_prjExplorer.SplitContainer_PreviewAndRef.Panel2Collapsed = false;
                }
                else
                {
                    m_prjExplorer.TLV_Refs.Items.Clear();
                    m_prjExplorer.PicBox_DesignImage.Image = null;
                    return;
                }
                TreeNode tnRef = m_prjExplorer.PrjDesignTree.SelectedNode;
                if (tnRef == null) return;

                BranchTypes curbranch = FunctionLogic.GetCurBranchTypes(tnRef);
                // Share-branch folders leave the panel open but load no preview.
                if (curbranch == BranchTypes.Share)
                {
                    return;
                }
                // The preview comes from DesignWorkFileList's checked items. A single checked item
                // loads its image and, outside the Result branch, also has its reference relations
                // redrawn.
                System.Windows.Forms.ListView.CheckedListViewItemCollection selectedItems = m_prjExplorer.DesignWorkFileList.CheckedItems;
                if (selectedItems.Count == 1)
                {
                    if (curbranch == BranchTypes.Result)
                        FunctionLogic.GetDesignImage(selectedItems[0], true);
                    else
                    {
                        FunctionLogic.GetDesignImage(selectedItems[0], false);
                        FunctionLogic.ReDrawRefsRelation(selectedItems[0]);
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 底部个人文件列表拖拽处理
        /// </summary>
        private static void PersonFileList_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                // Only a shell file drop is accepted; any other data format gets
                // DragDropEffects.None, so the drop is refused.
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                    e.Effect = DragDropEffects.Link;//当拖动数据进入控件时发生,Link用来指示目标控件可以链接拖放数据。
                else
                    e.Effect = DragDropEffects.None;
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// 底部个人文件列表拖放处理
        /// </summary>
        private static void PersonFileList_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                // Only the first file is used even when several are dragged in.
                Array fileNames = (Array)e.Data.GetData(DataFormats.FileDrop);
                string filePath = fileNames.GetValue(0).ToString();
                TreeNode tnCurrent = m_prjExplorer.PrjDesignTree.SelectedNode;
                if (tnCurrent == null) return;
                // Project, professional, plain folder and share-area nodes ignore the drop. Any
                // other node type receives the file through AddDwgFile into PersonWorkFileList. A
                // Tag that is not a ProjectFolderDTO throws and, like every error here, is
                // silently ignored.
                switch (((ProjectFolderDTO)tnCurrent.Tag).NodeType)
                {
                    case NodeTypes.Project: //选择项目根节点
                        return;
                    case NodeTypes.Professional://选择专业节点
                        return;
                    case NodeTypes.Folder://选择文件夹
                        return;
                    case NodeTypes.ShareArea://选择共享区
                        return;
                    default://选择实际进度目录
                        FunctionLogic.AddDwgFile(tnCurrent, m_prjExplorer.PersonWorkFileList, filePath);
                        return;
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// 底部文件列表双击事件
        /// </summary>
        private static void PersonFileList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                // The item under the click point gets its Checked flag set to befState before the
                // drawing is opened.
                ListViewItem item = m_prjExplorer.PersonWorkFileList.GetItemAt(e.X, e.Y);
                if (item != null)
                {
                    item.Checked = befState;
                }
                // OpenDrawing receives true as its first flag only when the tree is on the Result
                // branch; all other flags stay false.
                BranchTypes curbranch = FunctionLogic.GetCurBranchTypes(m_prjExplorer.PrjDesignTree.SelectedNode);
                if (curbranch == BranchTypes.Result) FunctionLogic.OpenDrawing(item, true, false, false, false);
                else FunctionLogic.OpenDrawing(item, false, false, false, false);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 底部文件列表ItemDrag事件
        /// </summary>
        private static void PersonFileList_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Only left-button drags start. The CAD host's drag, with a ListviewDropTaget as
            // target, begins after the WinForms DoDragDrop returns, because that call blocks until
            // its drop ends.
            if (e.Button == MouseButtons.Left)
            {
                m_prjExplorer.PersonWorkFileList.DoDragDrop(e.Item, DragDropEffects.All);
                ZwSoft.ZwCAD.ApplicationServices.Application.DoDragDrop((Control)(sender as System.Windows.Forms.ListView), sender, DragDropEffects.All, new ListviewDropTaget());
            }
        }

        /// <summary>
        /// 底部个人文件列表ItemSelectionChanged事件
        /// </summary>
        private static void PersonFileList_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            try
            {
                // Same rule as the split list: exactly one checked item outside the Result branch.
                // Here the image and references always come from PersonWorkFileList itself.
                if ((e.IsSelected || m_prjExplorer.PersonWorkFileList.CheckedItems.Count > 0) && m_prjExplorer.PersonWorkFileList.CheckedItems.Count == 1 && FunctionLogic.GetCurBranchTypes(m_prjExplorer.PrjDesignTree.SelectedNode) != BranchTypes.Result)
                {
                    m_prjExplorer.SplitContainer_PreviewAndRef.Panel2Collapsed = false;
                }
                else
                {
                    m_prjExplorer.TLV_Refs.Items.Clear();
                    m_prjExplorer.PicBox_DesignImage.Image = null;
                    return;
                }
                System.Windows.Forms.ListView.CheckedListViewItemCollection selectedItems = m_prjExplorer.PersonWorkFileList.CheckedItems;
                if (selectedItems.Count == 1)
                {
                    FunctionLogic.GetDesignImage(selectedItems[0], false);
                    FunctionLogic.ReDrawRefsRelation(selectedItems[0]);
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

        }
        #endregion

        #region 共享区双击事件
        /// <summary>
        /// 共享区列表双击事件
        /// </summary>
        private static void tlv_ShareFiles_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                // Opens the focused share-area row; any failure is shown as an error with its
                // message.
                TreeListViewItem item = m_prjExplorer.tlv_ShareFiles.FocusedItem;
                FunctionLogic.OpenShareAreaFile(item);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("打开文件失败！原因：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region 校审清单事件
        private static void TvAuditList_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Nodes without a parent are ignored, so only child nodes are treated as audit sheets.
            if (m_prjExplorer.TvAuditList.SelectedNode == null || m_prjExplorer.TvAuditList.SelectedNode.Parent == null) return;
            AuditListInfoDTO audit = m_prjExplorer.TvAuditList.SelectedNode.Tag as AuditListInfoDTO;
            if (audit == null)
            {
                MessageBox.Show("校审单为空！");
                return;
            }

            // The drawing tree is cleared before the query. When the server returns null or an
            // empty list, the tree stays empty and only the title is reset.
            m_prjExplorer.TvAuditDrawing.Nodes.Clear();
            List<ResultDrawingDTO> listDrawing = ServerProjectData.GetAuditResultDrawings(audit.ID, audit.AuditType);
            if (listDrawing != null && listDrawing.Count != 0)
            {
                foreach (ResultDrawingDTO item in listDrawing)
                {
                    // Each drawing is stamped with the audit's ID as FlowID before display, so the
                    // DTOs carry the flow they were loaded under.
                    item.FlowID = audit.ID;
                }
                m_prjExplorer.UpdateAuditDrawings(audit, listDrawing);
            }
            else
            {
                m_prjExplorer.InitTitle();
            }
        }
        #endregion

        #region 校审图纸双击事件
        public static void TvAuditDrawing_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                TreeNode tnCur = m_prjExplorer.TvAuditDrawing.SelectedNode;
                TreeNode tnParent = tnCur.Parent;
                // Only top-level nodes, whose Tag is the ResultDrawingDTO, open a drawing;
                // double-clicks on child nodes do nothing.
                if (tnParent == null)
                {
                    ResultDrawingDTO drawingInfo = tnCur.Tag as ResultDrawingDTO;
                    if (drawingInfo == null)
                    {
                        MessageBox.Show("选中的项，未绑定 ResultDrawingDTO");

                        return;
                    }
                    // A drawing with no FilePath is skipped, and if OpenAuditDrawingForCadCom
                    // reports failure the handler stops before touching the cache or layers.
                    if (string.IsNullOrEmpty(drawingInfo.FilePath))
                    {
                        return;
                    }
                    CADBase.OpenDefDwg();

                    if (!FunctionLogic.OpenAuditDrawingForCadCom(drawingInfo))
                    {
                        return;
                    }

                    // The suffix test is case-insensitive, so dwg and DWG both qualify; other file
                    // types are only opened.
                    if (drawingInfo.Suffix.ToUpper().Equals("DWG"))
                    {
                        // The to-do flag is copied from the explorer before the drawing is added
                        // to the audit cache.
                        if (m_prjExplorer.IsAuditToDo)
                        {
                            drawingInfo.IsAuditTodo = true;
                        }
                        CacheTool.AuditResultAdd(drawingInfo);

                        // Every child node of the opened drawing gets image index 11 for both its
                        // normal and selected state.
                        foreach (TreeNode item in tnCur.Nodes)
                        {
                            item.ImageIndex = 11;
                            item.SelectedImageIndex = 11;
                        }

                        // Changes to the active document's database from a UI event are made under
                        // LockDocument, which the CAD API requires outside a command. Inside the
                        // lock the audit mark layer is created with color index 1 and made
                        // current, so new entities go on it, and the GW_HXPZ text style is
                        // prepared.
                        var doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                        using (doc.LockDocument())
                        {
                            string layerName = "GW_Audit_MARK";
                            ObjectId layerId = CADBase.AddLayer(doc.Database, layerName, "");
                            CADBase.SetLayerColorIndex(doc.Database, layerId, 1);
                            doc.Database.Clayer = layerId;

                            //预先加载字体 GW_HXPZ  风格：汉显陪正体
                            CADBase.AddTextStyle(doc.Database, "GW_HXPZ", "simfang.ttf", "gbcbig.shx");
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region 打印区列表双击事件
        /// <summary>
        /// 打印区列表双击事件，切换checked,选中或不选中List Item
        /// </summary>
        public static void TlvPlotArea_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                TreeListViewItem item = m_prjExplorer.TlvPlotArea.FocusedItem;
                PlotInfoDTO info = item.Tag as PlotInfoDTO;

                // Rows whose Tag is not a PlotInfoDTO only swap their image on double-click: 1
                // while expanded, 0 while collapsed.
                if (info == null)
                {
                    //双击打印清单首节点展开或者合并，图片模拟树形节点
                    if (item.IsExpanded)
                    {
                        ((System.Windows.Forms.ListViewItem)m_prjExplorer.TlvPlotArea.FocusedItem).ImageIndex = 1;
                    }
                    else
                    {
                        ((System.Windows.Forms.ListViewItem)m_prjExplorer.TlvPlotArea.FocusedItem).ImageIndex = 0;
                    }
                }
                else
                {
                    // Data rows reuse the print-list check command, called with null sender and
                    // arguments.
                    PrintListMenu_OnCheckFile(null, null);
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        #endregion

        #region TreeView 上的右键事件
        public static void TreeMenu_onFetch(object sender, EventArgs e)
        {
            // Fetch works on every item in PersonWorkFileList, checked or not; an empty list stops
            // it before the tree node is read.
            System.Windows.Forms.ListView.ListViewItemCollection items = m_prjExplorer.PersonWorkFileList.Items;
            if (items.Count == 0)
            {
                MessageBox.Show("当前目录下没有自己的图纸！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            TreeNode tn = m_prjExplorer.PrjDesignTree.SelectedNode;
            FunctionLogic.StartFetchReference(tn, items);
        }

        /// <summary>
        /// 提资到审核目录
        /// </summary>
        public static void TreeMenu_onSubmit(object sender, EventArgs e)
        {
            // Submits all of the user's own drawings in the folder, whatever their check state,
            // through StartResult with both flags false.
            System.Windows.Forms.ListView.ListViewItemCollection items = m_prjExplorer.PersonWorkFileList.Items;
            if (items.Count == 0)
            {
                MessageBox.Show("当前目录下没有自己的图纸！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            TreeNode tn = m_prjExplorer.PrjDesignTree.SelectedNode;
            FunctionLogic.StartResult(tn, items, false, false);
        }

        /// <summary>
        /// 在树形列表上右键新建目录功能
        /// </summary>
        public static void TreeMenu_onNewFolder(object sender, EventArgs e)
        {
            // Folder creation is handed to FunctionLogic with the selected node as parent.
            TreeNode tn = m_prjExplorer.PrjDesignTree.SelectedNode;
            FunctionLogic.AddNewFolder(tn);
        }

        /// <summary>
        /// 在树形列表上右键导入文件夹功能
        /// </summary>
        public static void TreeMenu_onLeadInFolder(object sender, EventArgs e)
        {
            TreeNode tn = m_prjExplorer.PrjDesignTree.SelectedNode;
            // Importing a folder and importing local files both call NewImportFolderDwgFiles with
            // the selected node.
            FunctionLogic.NewImportFolderDwgFiles(tn);
        }

        /// <summary>
        /// 在树形列表上右键导入文件功能
        /// </summary>
        public static void TreeMenu_onImortLocalFiles(object sender, EventArgs e)
        {
            TreeNode tn = m_prjExplorer.PrjDesignTree.SelectedNode;
            FunctionLogic.NewImportFolderDwgFiles(tn);
        }

        /// <summary>
        /// 在树形列表上右键重命名目录功能
        /// </summary>
        public static void TreeMenu_onRenameFolder(object sender, EventArgs e)
        {
            // TreeNode.BeginEdit throws unless the TreeView's LabelEdit is true, so it is switched
            // on first.
            if (!m_prjExplorer.PrjDesignTree.LabelEdit) m_prjExplorer.PrjDesignTree.LabelEdit = true;
            m_prjExplorer.PrjDesignTree.SelectedNode.BeginEdit();
        }

        /// <summary>
        /// 在树形列表上右键删除目录功能
        /// </summary>
        public static void TreeMenu_onDeleteFolder(object sender, EventArgs e)
        {
            TreeNode tn = m_prjExplorer.PrjDesignTree.SelectedNode;
            // Deletion of the selected folder is handed to DeleteSelfFolder.
            FunctionLogic.DeleteSelfFolder(tn);
        }

        /// <summary>
        /// 在树形列表上右键刷新目录功能
        /// </summary>
        public static void TreeMenu_onRefresh(object sender, EventArgs e)
        {
            try
            {
                TreeNode tn = m_prjExplorer.PrjDesignTree.SelectedNode;
                ProjectFolderDTO pfolder = tn.Tag as ProjectFolderDTO;
                // The Result branch only reloads the list. Elsewhere a professional folder
                // refreshes drawings and subfolders, while share and project folders refresh
                // drawings only; other node types just reload the list. Any exception, such as a
                // node without a ProjectFolderDTO, is swallowed.
                BranchTypes curbranch = FunctionLogic.GetCurBranchTypes(tn);
                if (curbranch == BranchTypes.Result)
                {
                    m_prjExplorer.UpdateListView(tn);
                }
                else
                {
                    if (pfolder.NodeType == NodeTypes.ProfessionalFolder)  //刷新专业图纸
                        FunctionLogic.RefreshDrawingsAndFolders(tn, curbranch, true);
                    else if (pfolder.NodeType == NodeTypes.ShareFolder || pfolder.NodeType == NodeTypes.ProjectFolder)  //刷新共享区文件
                        FunctionLogic.RefreshDrawings(tn, curbranch);
                    m_prjExplorer.UpdateListView(tn);
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// 打开出图申请页面
        /// </summary>
        public static void TreeMenu_PublishApply(object sender, EventArgs e)
        {
            try
            {
                TreeNode tn = m_prjExplorer.PrjDesignTree.SelectedNode;
                ProjectFolderDTO pfolder = tn.Tag as ProjectFolderDTO;
                string folderCode = pfolder.Code;
                string projectId = pfolder.PrjID;
                string userAccount = GlobalData.CurUserDTO.Account;
                string userPassword = GlobalData.CurUserDTO.Password;
                IniFile iniFile = GlobalData.SvrFile;
                string httppath = iniFile.IniReadValue("ServerInfo", "PublishApplyUrl");
                // The publish-application page gets the folder's Code as SpaceCode and its PrjID,
                // under the same token-or-password rule as the submission pages. The dialog is
                // modal and its result is not used.
                if (string.IsNullOrEmpty(GlobalData.CurUserDTO.JWTToken))
                {
                    httppath = httppath + "&SpaceCode=" + folderCode + "&ProjectInfoID=" + projectId + "&SystemName=" + System.Web.HttpUtility.UrlEncode(GlobalData.CurUserDTO.Account) + "&IsDomain=False&PWD=" + System.Web.HttpUtility.UrlEncode(GlobalData.CurUserDTO.Password) + "&T=" +System.DateTime.Now.ToString();
                }
                else
                {
                    httppath = httppath + "&SpaceCode=" + folderCode + "&ProjectInfoID=" + projectId + "&IsDomain=False&" + GlobalData.CurUserDTO.JWTTokenKey + "=" + GlobalData.CurUserDTO.JWTToken + "&T=" + System.DateTime.Now.ToString();
                }
                webhtp dlgWebhtp = new webhtp(httppath);
                dlgWebhtp.Text = "出图申请";
                dlgWebhtp.ShowDialog();
            }
            catch (System.Exception) { }
        }

        /// <summary>
        ///在树形列表中右键打开路径
        /// </summary>
        public static void TreeMenu_onOpenFolder(object sender, EventArgs e)
        {
            try
            {
                string strDir = string.Empty;
                System.Windows.Forms.TreeNode tn = m_prjExplorer.PrjDesignTree.SelectedNode;
                MelleRia.Common.Base.DTO.ProjectFolderDTO curFolder = tn.Tag as ProjectFolderDTO;
                MelleRia.Common.Base.DTO.BranchTypes curbranch = FunctionLogic.GetCurBranchTypes(tn);
                // The local root depends on the branch: result folders sit under
                // g_strResultRootPath, all others under g_strDesignRootPath, joined with
                // StrDirPath as in <root>\A\B. Explorer starts only when that directory exists.
                if (curbranch == MelleRia.Common.Base.DTO.BranchTypes.Result)
                {
                    strDir = GlobalData.g_strResultRootPath + "\\" + curFolder.StrDirPath;
                }
                else
                {
                    strDir = GlobalData.g_strDesignRootPath + "\\" + curFolder.StrDirPath;
                }
                if (Directory.Exists(strDir))
                {
                    Process.Start("Explorer.exe", strDir);
                }
            }
            catch (System.Exception)
            {
            }
        }

        #region 批量生成图纸目录
        /// <summary>
        /// 设计区生成图纸目录
        /// </summary>
        public static void TreeMenu_onBulidDWGCatalog(object sender, EventArgs e)
        {
            // Catalog generation inserts into the active drawing, so a drawing must already be
            // open before any dialog appears.
            Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                System.Windows.Forms.MessageBox.Show("当前没有激活文档!请打开一个文档!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            try
            {
                TreeNode tn = m_prjExplorer.PrjDesignTree.SelectedNode;
                // The outcome is read from BatchCreateCatalogManage's m_BatchCreateCatalog dialog.
                // Only OK inserts the catalog, after keyboard focus is moved to the drawing's
                // window.
                BatchCreateCatalogManage batch = new BatchCreateCatalogManage(tn);
                if (batch.m_BatchCreateCatalog.DialogResult == DialogResult.OK)
                {
                    CADBase.SetFocus(doc.Window.Handle);
                    InsertDrawingList idl = new InsertDrawingList();
                    idl.BulidDWGCatalog2(batch.catalogInfos, batch.catalogType, doc, tn);
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("设计区生成图纸目录失败，失败原因：" + ex.Message);
            }
        }

        #endregion

        #region 材料表生成

        /// <summary>
        /// 打开有物料码材料输入表
        /// </summary>
        public static void TreeMenu_onBulidMaterialCatalog(object sender, EventArgs e)
        {
            Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            try
            {
                TreeNode tn = m_prjExplorer.PrjDesignTree.SelectedNode;
                if (doc == null)
                {
                    throw new System.Exception("当前未开启任何文档！");
                }
                // The active drawing must be known to the cache, by file path, as a design drawing
                // or a result. When only the result matches, drawingInfo is passed on as null.
                DrawingInfoDTO drawingInfo = CacheTool.DrawingGetByFilePath(doc.Name);
                ResultDrawingDTO resultInfo = CacheTool.ResultGetByFilePath(doc.Name);
                if (drawingInfo == null && resultInfo == null)
                {
                    MessageBox.Show("当前打开图纸不是系统文件，插入材料表失败");
                    return;
                }
                // The manager is created only for its constructor's work, and no reference to it
                // is kept; true selects the table with material codes.
                new BatchCreateMaterialCatalogManage(tn, doc, drawingInfo, true);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("设计区生成图纸目录失败，失败原因：" + ex.Message);
            }
        }


        /// <summary>
        /// 打开无物料码材料输入表
        /// </summary>
        public static void TreeMenu_onBulidMaterialCatalogNoCode(object sender, EventArgs e)
        {
            Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            try
            {
                TreeNode tn = m_prjExplorer.PrjDesignTree.SelectedNode;
                if (doc == null)
                {
                    throw new System.Exception("当前未开启任何文档！");
                }
                DrawingInfoDTO drawingInfo = CacheTool.DrawingGetByFilePath(doc.Name);
                ResultDrawingDTO resultInfo = CacheTool.ResultGetByFilePath(doc.Name);

                if (drawingInfo == null && resultInfo == null)
                {
                    MessageBox.Show("当前打开图纸不是系统文件，插入材料表失败");
                    return;
                }
                // false selects the table without material codes; otherwise identical to the
                // with-code command.
                new BatchCreateMaterialCatalogManage(tn, doc, drawingInfo, false);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("设计区生成图纸目录失败，失败原因：" + ex.Message);
            }
        }


        /// <summary>
        /// 打开有物料码材料输入表
        /// </summary>
        public static void TreeMenu_onOpenMaterialTableUrl(object sender, EventArgs e)
        {
            TreeNode tn = m_prjExplorer.PrjDesignTree.SelectedNode;
            ProjectFolderDTO pfolder = tn.Tag as ProjectFolderDTO;
            // Returns quietly when the selected node carries no ProjectFolderDTO.
            if (pfolder == null) return;
            try
            {
                // The ini value is followed directly by TmplCode=, so it must already end with ?
                // or &. The page opens only when an account name is set, and it is shown modeless,
                // carrying the account but no password or token.
                string httppath = GlobalData.SvrFile.IniReadValue("ServerInfo", "MaterialImportList");
                if (!string.IsNullOrEmpty(GlobalData.CurUserDTO.Account))
                {
                    httppath = httppath + "TmplCode=MaterialImport&ProjectInfoID=" + pfolder.PrjID + "&SpaceCode=" + pfolder.Code + "&AuthType=FullControl&SystemName=" + GlobalData.CurUserDTO.Account;
                    webhtp dlgWebhtp = new webhtp(httppath);
                    dlgWebhtp.Text = "有物料码材料输入表";
                    dlgWebhtp.Show();
                }

            }
            catch (System.Exception ex)
            {
                MessageBox.Show("打开有物料码材料输入表链接失败，失败原因：" + ex.Message);
            }
        }

        /// <summary>
        /// 打开无物料码材料输入表
        /// </summary>
        public static void TreeMenu_onOpenNoCodeMaterialTableUrl(object sender, EventArgs e)
        {
            TreeNode tn = m_prjExplorer.PrjDesignTree.SelectedNode;
            ProjectFolderDTO pfolder = tn.Tag as ProjectFolderDTO;
            if (pfolder == null) return;
          
            try
            {
                // Same address as the with-code table, with template code NOTNO_MaterialImport
                // instead of MaterialImport.
                string httppath = GlobalData.SvrFile.IniReadValue("ServerInfo", "MaterialImportList");
                if (!string.IsNullOrEmpty(GlobalData.CurUserDTO.Account))
                {
                    httppath = httppath + "TmplCode=NOTNO_MaterialImport&ProjectInfoID=" + pfolder.PrjID + "&SpaceCode=" + pfolder.Code+"&AuthType=FullControl&SystemName=" + GlobalData.CurUserDTO.Account;
                    webhtp dlgWebhtp = new webhtp(httppath);
                    dlgWebhtp.Text = "无物料码材料输入表";
                    dlgWebhtp.Show();
                }

            }
            catch (System.Exception ex)
            {
                MessageBox.Show("打开材料输入表链接失败，失败原因：" + ex.Message);
            }
        }

        /// <summary>
        /// 设计目录下生成材料表
        /// </summary>
        public static void TreeMenu_onBulidMaterialList(object sender, EventArgs e)
        {
            Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            // Like catalog generation, this inserts into the active drawing, which must exist
            // first.
            if (doc == null)
            {
                System.Windows.Forms.MessageBox.Show("当前没有激活文档!请打开一个文档!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            try
            {
                TreeNode tn = m_prjExplorer.PrjDesignTree.SelectedNode;
                // Material rows come from the MaterialList dialog and are inserted into the active
                // document only when it returns OK.
                MaterialList amaterialList = new MaterialList(tn);
                if (amaterialList.ShowDialog() == DialogResult.OK)
                {
                    CADBase.SetFocus(doc.Window.Handle);
                    InsertDrawingList idl = new InsertDrawingList();
                    idl.BulidMaterialList(amaterialList.MaterialInfos, doc);
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("设计区生成材表失败，失败原因：" + ex.Message);
            }
        }

        #endregion
        /// <summary>
        /// 在树形列表中右键图纸下载
        /// </summary>
        public static void TreeMenu_Download(object sender, EventArgs e)
        {
            try
            {
                TreeNode tnCur = m_prjExplorer.PrjDesignTree.SelectedNode;
                ProjectFolderDTO pfolder = tnCur.Tag as ProjectFolderDTO;
                BranchTypes curbranch = FunctionLogic.GetCurBranchTypes(tnCur);
                // RefreshDrawings supplies the folder's drawing list, which DownloadDrawings then
                // fetches; any failure is swallowed.
                List<DrawingInfoDTO> drawingList = FunctionLogic.RefreshDrawings(tnCur, curbranch);
                FunctionLogic.DownloadDrawings(tnCur, drawingList);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// 图纸下载绑定 添加顶层目录下图纸下载绑定
        /// </summary>
        public static void TreeMenu_onBindingDownload(object sender, EventArgs e)
        {
            try
            {
                TreeNode tn = m_prjExplorer.PrjDesignTree.SelectedNode;
                ProjectFolderDTO pfolder = tn.Tag as ProjectFolderDTO;
                if (tn == null) return;
                string path = null;
                // The target folder is chosen first, and cancelling ends the command.
                FolderDialog dialog = new FolderDialog();
                if (dialog.DisplayDialog() == DialogResult.OK)
                    path = dialog.Path.ToString();
                else return;
                BranchTypes curbranch = FunctionLogic.GetCurBranchTypes(tn);
                List<DrawingInfoDTO> drawingdtos = null;
                List<ResultDrawingDTO> resultdtos = null;
                // Design, fetch and audit branches bind-download the refreshed drawing list. The
                // Result branch asks the server for the folder's results by folder ID, and other
                // branches do nothing. A null list shows the no-drawings message, and both
                // download calls pass false.
                switch (curbranch)
                {
                    case BranchTypes.Design:
                    case BranchTypes.Fetch:
                    case BranchTypes.Audit:
                        drawingdtos = FunctionLogic.RefreshDrawings(tn, curbranch);
                        if (drawingdtos == null)
                        {
                            System.Windows.Forms.MessageBox.Show("该目录下没有图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return;
                        }
                        FunctionLogic.DesignDTOsBindDownload(drawingdtos, path, false);
                        break;
                    case BranchTypes.Result:
                        resultdtos = ServerProjectData.GetResultDrawingInfoList(pfolder.ID);
                        if (resultdtos == null)
                        {
                            System.Windows.Forms.MessageBox.Show("该目录下没有图纸！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return;
                        }
                        FunctionLogic.ResultDTOsBindDownload(resultdtos, path, false);
                        break;
                    default:
                        break;
                }
            }
            catch (System.Exception)
            {
            }
        }
        #endregion

        #region ListView上的右键事件
        public static void DesignListMenu_onFetchAudit(object sender, EventArgs e)
        {
            // The three design-list fetch commands act on DesignWorkFileList's checked items and
            // the selected tree node. They differ only in the FunctionLogic call: StartFetchAudit,
            // StartFetchShare or StartFetchReference.
            System.Windows.Forms.ListView.CheckedListViewItemCollection items = m_prjExplorer.DesignWorkFileList.CheckedItems;
            if (items.Count == 0)
            {
                MessageBox.Show("请选择要提资的图纸！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            TreeNode tn = m_prjExplorer.PrjDesignTree.SelectedNode;
            FunctionLogic.StartFetchAudit(tn, items);
        }

        public static void DesignListMenu_onFetchShare(object sender, EventArgs e)
        {
            System.Windows.Forms.ListView.CheckedListViewItemCollection items = m_prjExplorer.DesignWorkFileList.CheckedItems;
            if (items.Count == 0)
            {
                MessageBox.Show("请选择要提资的图纸！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            TreeNode tn = m_prjExplorer.PrjDesignTree.SelectedNode;
            FunctionLogic.StartFetchShare(tn, items);
        }

        /// <summary>
        /// Calls the same StartFetchReference as the tree-menu fetch, but only on checked design
        /// items instead of the whole personal list.
        /// </summary>
        public static void DesignListMenu_onFetch(object sender, EventArgs e)
        {
            System.Windows.Forms.ListView.CheckedListViewItemCollection items = m_prjExplorer.DesignWorkFileList.CheckedItems;
            if (items.Count == 0)
            {
                MessageBox.Show("请选择要提资的图纸！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            TreeNode tn = m_prjExplorer.PrjDesignTree.SelectedNode;
            FunctionLogic.StartFetchReference(tn, items);
        }
        #endregion
    }
}
