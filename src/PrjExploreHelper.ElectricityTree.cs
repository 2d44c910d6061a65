/********************************************************************
	created:	2017/12/27
	created:	27:12:2017   9:50
	filename: 	DesignKitsPlugins\PlugIn\COMBase\PlotInteractive\SubmitHandleInteractive.cs
	file path:	DesignKitsPlugins\PlugIn\COMBase\PlotInteractive
	file base:	SubmitHandleInteractive
	file ext:	cs
*********************************************************************/
namespace MelleRia.Cad.PlugIn
{
    using MelleRia.Cad.Common;
    using MelleRia.Cad.DataInteraction;
    using MelleRia.Cad.ResourceDialog;
    using MelleRia.Common.Base;
    using MelleRia.Common.Base.DTO;
    using MelleRia.Common.Base.Tools;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using ZwSoft.ZwCAD.EditorInput;
    using Vector = ZwSoft.ZwCAD.Geometry.Vector2d;

    public partial class PrjExploreHelper
    {
        /// <summary>
        /// 右键菜单过滤
        /// </summary>
        /// <param name="lv"></param>
        /// <returns></returns>
        private static ContextMenuStrip FilterSpiltListMenu(List<ListViewItem> lv)
        {
            // Each flag below is raised when any one selected item hits its rule; the flags are
            // passed negated, so a single matching item disables that menu entry for the whole
            // selection.
            bool isOtherUser = false;       //非当前用户的成果
            bool isRes = false;             //正式成果不允许
            bool isChecking = false;        //校审中的成果不允许
            bool isPassed = false;          // 已通过的成果 不允许添加
            bool isDERes = false;           //正式成果的校审记录不允许
            bool isCheckingHis = false;     //校审中的成果校审记录不允许
            bool isDesignRes = false;       //正式成果的设计图不允许
            bool isCheckingDesign = false;  //校审中的成果设计图不允许
            bool isOld = false;             //旧成果不允许
            bool isNotDWG = false;          //非DWG不允许载入

            // Starts from the shared static list menu, so entries keep their Enabled state between
            // calls; each FunctionLogic call's return value replaces the local reference.
            ContextMenuStrip menu = m_menuSpiltListResult;

            // With no selection, every entry of the list menu is disabled and the menu is still
            // returned, so a right click on empty space shows a fully greyed menu.
            if (lv == null || lv.Count == 0)
            {
                menu = FunctionLogic.SetListMenuAllState(menu, false);
                return menu;
            }
            else
            {
                // With more than one item selected, locating the design drawing and viewing
                // versions are turned off, since both work on a single result.
                if (lv.Count > 1)
                {
                    isCheckingDesign = true;
                    isCheckingHis = true;
                }
                foreach (ListViewItem item in lv)
                {
                    // Assumes every selected item's Tag holds a ResultDrawingDTO; the designer ID
                    // is compared with the logged-in user's ID.
                    ResultDrawingDTO result = item.Tag as ResultDrawingDTO;
                    if (!result.DesignerID.Equals(GlobalData.CurUserDTO.ID))
                    {
                        isOtherUser = true;
                    }
                    // Any nonzero state blocks the checking, review-record, old-result and
                    // design-drawing entries at once, before the finer state checks below.
                    if (result.State != 0)
                    {
                        isChecking = true;
                        isDERes = true;
                        isOld = true;
                        isDesignRes = true;
                    }

                    // double.TryParse writes 0 to the out value when parsing fails, so the initial
                    // 1 is overwritten either way. For example, "1.5" gives 1.5 and "abc" gives 0,
                    // and both count as old; "2" or "3.1" does not.
                    double ResultVer = 1;
                    double.TryParse(result.Version, out ResultVer);
                    if (ResultVer < 2)
                    {
                        isOld = true;
                    }

                    // Only the notaudit and back states allow adding; any other state marks the
                    // selection as passed.
                    if (result.State != PackageStateTypes.notaudit && result.State != PackageStateTypes.back)
                    {
                        isPassed = true;
                    }

                    // Every state except back blocks the entry governed by isRes.
                    if (result.State != PackageStateTypes.back)
                    {
                        isRes = true;
                    }

                    // The suffix is compared case-insensitively, so "dwg" and "Dwg" both count as
                    // DWG; any other suffix blocks loading into the drawing.
                    if (result.Suffix.ToUpper() != "DWG")
                    {
                        isNotDWG = true;
                    }
                }

                // If any selected item belongs to another user, a separate restricted menu layout
                // is applied, and only the two single-item entries are then set from the
                // multi-select flags.
                if (isOtherUser)
                {
                    menu = FunctionLogic.SetListMenuStateByHasOtherUser(menu);
                    menu = FunctionLogic.SetMenuState(menu, "定位设计原图", !isCheckingDesign);
                    menu = FunctionLogic.SetMenuState(menu, "查看版本", !isCheckingHis);
                }
                else
                {
                    // For the user's own results, each flag is negated into an enable switch for
                    // its menu entry, in the parameter order SetListMenuForSpiltResult expects.
                    menu = FunctionLogic.SetListMenuForSpiltResult(menu, !isChecking, !isDERes, !isRes, !isPassed, !isCheckingHis, !isCheckingDesign, !isOld, !isDesignRes, !isNotDWG);
                }
                return menu;
            }
        }

        /// <summary>
        /// 校审记录菜单过滤
        /// </summary>
        /// <param name="treeNode"></param>
        /// <returns></returns>
        private static ContextMenuStrip FilterAuditMenu(TreeNode treeNode)
        {
            // The node's Tag is expected to be an AuditListInfoDTO; IsExecuting chooses between
            // the execute layout and the history layout of the same shared audit menu.
            AuditListInfoDTO auditListInfo = treeNode.Tag as AuditListInfoDTO;

            ContextMenuStrip tempContextMenu = null;
            if (!auditListInfo.IsExecuting)
            {
                tempContextMenu = FunctionLogic.SetAuditMenuHistory(m_menuListAudit);

            }
            else
            {
                tempContextMenu = FunctionLogic.SetAuditMenuExecute(m_menuListAudit);
            }
            return tempContextMenu;
        }

        /// <summary>
        /// 校审图纸菜单过滤
        /// </summary>
        /// <param name="currentNode"></param>
        /// <returns></returns>
        private static ContextMenuStrip FilterDrawingMenu(TreeNode currentNode)
        {
            // A direct cast, so a node whose Tag is not a ResultDrawingDTO throws
            // InvalidCastException here instead of yielding null.
            ResultDrawingDTO resultDTO = (ResultDrawingDTO)currentNode.Tag;
            // True only when the drawing is in the checking state and is also the currently
            // executing one; IsCurrentExecuting alone is passed as the separate second switch.
            bool b = resultDTO.State.Equals(PackageStateTypes.checking) && resultDTO.IsCurrentExecuting;

            return FunctionLogic.SetTreeMenuAudit(m_menuDrawingAudit, resultDTO.IsCurrentExecuting, b);
        }

        /// <summary>
        /// 共享菜单过滤
        /// </summary>
        /// <param name="tlv"></param>
        /// <returns></returns>
        private static ContextMenuStrip FilterShareMenu(TreeListViewItem tlv)
        {
            // The tree-list item is cast to ListViewItem to read its Tag; items without a
            // ShareInfoDTO get no context menu.
            ShareInfoDTO item = ((ListViewItem)tlv).Tag as ShareInfoDTO;
            if (item == null)
            {
                return null;
            }
            // The share menu is shared and static, so every entry is first disabled to clear
            // whatever the previous item enabled.
            ContextMenuStrip menu = m_menuListShare;
            foreach (ToolStripItem fitem in menu.Items)
            {
                fitem.Enabled = false;
            }
            // For files, open and download are always enabled; the view-form entry is enabled only
            // while the rbt_Share radio button is not checked.
            if (item.Type.Equals("文件"))
            {
                foreach (ToolStripItem fitem in menu.Items)
                {
                    if (fitem.Text.Equals("打开文件") || fitem.Text.Equals("下载"))
                    {
                        fitem.Enabled = true;
                    }
                    else if (fitem.Text.Equals("查看表单"))
                    {
                        if (m_prjExplorer.rbt_Share.Checked)
                        {
                            fitem.Enabled = false;
                        }
                        else
                        {
                            fitem.Enabled = true;
                        }
                    }
                }
            }
            // For folder-type entries only the open-local-directory entry is enabled; any other
            // Type value leaves the whole menu disabled.
            if (item.Type.Equals("节点"))
            {
                foreach (ToolStripItem fitem in menu.Items)
                {
                    if (fitem.Text.Equals("打开本地目录"))
                    {
                        fitem.Enabled = true;
                    }
                }
            }
            return menu;
        }

        #region 树节点单击事件
        /// <summary>
        /// 指定项目下树节点单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ElectricityDesignTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Only project folder nodes refresh their child counts on selection; selecting a
            // result node does nothing here.
            try
            {
                TreeNode currentNode = e.Node;
                if (currentNode == null)
                {
                    return;
                }
                ProjectFolderDTO folder = currentNode.Tag as ProjectFolderDTO;
                if (folder != null)
                {
                    PrjExploreHelper.m_prjExplorerElectricity.UpdateChildNodeCount(currentNode);
                }
            }
            catch (Exception ex)
            {
                // Errors are shown in a message box rather than passed back to the tree control's
                // event dispatch.
                MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        #endregion
        #region 树节点双击事件
        /// <summary>
        /// 指定项目下树节点单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ElectricityTree_MouseClick(object sender, MouseEventArgs e)
        {
            // Records the node under the cursor on a left click; the double-click handler reads
            // m_DesignCurNode instead of hit-testing again, so it depends on this click having run
            // first.
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    Point clickPoint = new Point(e.X, e.Y);
                    TreeNode currentNode = PrjExploreHelper.m_prjExplorerElectricity.PrjDesignTree.GetNodeAt(clickPoint);
                    // A click on empty space leaves m_DesignCurNode unchanged, keeping the
                    // previously clicked node.
                    if (currentNode == null)
                    {
                        return;
                    }
                    PrjExploreHelper.m_DesignCurNode = currentNode;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// 指定项目下树节点双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ElectricityTree_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Uses the node stored by the preceding single click rather than the
                    // double-click position.
                    TreeNode currentNode = PrjExploreHelper.m_DesignCurNode;
                    if (currentNode == null)
                    {
                        return;
                    }

                    // Folder nodes are not opened; a double click on them is left to the tree's
                    // own expand and collapse.
                    ProjectFolderDTO folder = currentNode.Tag as ProjectFolderDTO;
                    if (folder != null)
                    {
                        return;
                    }

                    // The all-projects root and its direct children (the projects) are also
                    // skipped; only deeper non-folder nodes reach the open call.
                    if (currentNode == PrjExploreHelper.m_prjExplorerElectricity.m_AllPrjNode ||
                        currentNode.Parent == PrjExploreHelper.m_prjExplorerElectricity.m_AllPrjNode)
                    {
                        return;
                    }

                    FunctionLogic.OpenFileElectricity(currentNode);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }


        /// <summary>
        /// 对比提取资料树节点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ElectricityFetchTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                // IsRightClick suppresses exactly one selection event and is reset here, so the
                // next ordinary selection is handled again.
                if (IsRightClick)
                {
                    IsRightClick = false;
                    return;
                }
                TreeNode currentNode = e.Node;
                if (currentNode == null)
                {
                    return;
                }
                ProjectFolderDTO folder = currentNode.Tag as ProjectFolderDTO;
                // Only major-item folders reload: the node is unchecked and its children are
                // cleared before the fetch refills them, so old children never mix with the
                // reloaded ones.
                if (folder != null && folder.NodeType == NodeTypes.MajorItem)
                {
                    currentNode.Checked = false;
                    currentNode.Nodes.Clear();
                    PrjExploreHelper.m_prjExplorerElectricity.FetchUpdatePackageTransResultDTO(currentNode);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// 对比提取资料树节点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ElectricityFetchTree_MouseClick(object sender, MouseEventArgs e)
        {
            // Same pattern as the design tree: the left-clicked node is stored in m_FetchCurNode
            // for the fetch tree's double-click handler.
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    Point clickPoint = new Point(e.X, e.Y);
                    TreeNode currentNode = PrjExploreHelper.m_prjExplorerElectricity.PrjFetchTree.GetNodeAt(clickPoint);
                    if (currentNode == null)
                    {
                        return;
                    }
                    PrjExploreHelper.m_FetchCurNode = currentNode;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// 对比提取资料资料区双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ElectricityFetchTree_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Relies on m_FetchCurNode set by the preceding single click; folder nodes are
                    // ignored and only leaf nodes are opened.
                    TreeNode currentNode = PrjExploreHelper.m_FetchCurNode;
                    if (currentNode == null)
                    {
                        return;
                    }
                    ProjectFolderDTO folder = currentNode.Tag as ProjectFolderDTO;
                    if (folder != null)
                    {
                        return;
                    }

                    FunctionLogic.OpenFetchFileElectricity(currentNode);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        /// <summary>
        /// 校审记录双击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void ElectricityAuditTree_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                // Unlike the other trees, the audit tree hit-tests the double-click point
                // directly, and only nodes that carry a ResultDrawingDTO are opened.
                if (e.Button == MouseButtons.Left)
                {
                    Point clickPoint = new Point(e.X, e.Y);
                    TreeNode currentNode = PrjExploreHelper.m_prjExplorerElectricity.PrjAuditTree.GetNodeAt(clickPoint);
                    if (currentNode == null)
                    {
                        return;
                    }
                    ResultDrawingDTO result = currentNode.Tag as ResultDrawingDTO;
                    if (result == null)
                    {
                        return;
                    }

                    FunctionLogic.OpenAuditFileElectricity(currentNode);
                }
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        /// <summary>
        /// 双击加载图档
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void ElectricityPlotWorkFileList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A left double click on the plot work-file list runs the same handler as the print
            // list's check-file menu entry, called with null sender and arguments.
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    ElectricityPrintListMenu_OnCheckFile(null, null);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

        }
        #endregion
        #region 右键菜单
        /// <summary>
        /// 关注右键菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ElectricityTreeMenu_onAttention(object sender, EventArgs e)
        {
            try
            {
                // Works on the design tree's selected node; only project nodes, whose Tag is a
                // ProjectInfoDTO, can be followed.
                TreeNode currentNode = PrjExploreHelper.m_prjExplorerElectricity.PrjDesignTree.SelectedNode;

                ProjectInfoDTO prjInfoDTO = currentNode.Tag as ProjectInfoDTO;
                if (prjInfoDTO == null)
                {
                    return;
                }
                // The project is first registered as followed on the server; if that call or the
                // sub-folder query fails, the method returns without any message.
                if (!ServerProjectData.SetUserFocusProjectToUri(prjInfoDTO.ID))
                {
                    return;
                }
                List<ProjectFolderDTO> folders = ServerProjectData.GetSubProjectInfoList(prjInfoDTO.ID);
                if (folders == null)
                {
                    return;
                }
                //重复
                bool isHas = false;
                // Scans the recent-projects node's children for a folder with the same project ID;
                // the exception below is caught at the end of this method and shown as a follow
                // error.
                foreach (TreeNode rn in PrjExploreHelper.m_prjExplorerElectricity.m_NearPrjNode.Nodes)
                {
                    ProjectFolderDTO foldelr1 = rn.Tag as ProjectFolderDTO;
                    if (foldelr1.PrjID == prjInfoDTO.ID)
                    {
                        isHas = true;
                    }
                }
                if (isHas)
                {
                    throw new Exception("项目已被关注！");
                }
                //添加
                PrjExploreHelper.m_prjExplorerElectricity.TransTreeViewDTO(folders, PrjExploreHelper.m_prjExplorerElectricity.m_NearPrjNode, null, true);
                // The last child of the recent-projects node is scrolled into view and expanded
                // after the folders are added.
                PrjExploreHelper.m_prjExplorerElectricity.m_NearPrjNode.LastNode.EnsureVisible();
                PrjExploreHelper.m_prjExplorerElectricity.m_NearPrjNode.LastNode.Expand();
                // The project is added to the local cache only after the tree has been updated.
                CacheTool.ProjectAdd(prjInfoDTO);
            }
            catch (Exception ex)
            {
                MessageBox.Show("添加关注异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// 创建成果子文件菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ElectricityTreeMenu_onCreateFile(object sender, EventArgs e)
        {
            try
            {
                TreeNode currentNode = PrjExploreHelper.m_prjExplorerElectricity.PrjDesignTree.SelectedNode;
                ResultDrawingDTO resultDTO = null;

                // resultDTO is filled by ElectricityResultAddDwgFile through ref and is used only
                // when that call reports success.
                if (FunctionLogic.ElectricityResultAddDwgFile(currentNode, ref resultDTO))
                {
                    //添加树
                    TreeNode newNode = PrjExploreHelper.m_prjExplorerElectricity.AddResultTreeNode(resultDTO, null);

                    if (newNode != null)
                    {
                        newNode.Tag = resultDTO;
                        currentNode.Nodes.Add(newNode);
                    }
                }


                // The child count of the selected node is refreshed whether or not a file was
                // created.
                PrjExploreHelper.m_prjExplorerElectricity.UpdateChildNodeCount(currentNode);
            }
            catch (Exception ex)
            {
                MessageBox.Show("新建文件异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// 上传图纸菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ElectricityTreeMenu_onUploadDWG(object sender, EventArgs e)
        {
            // The progress bar is created outside the try block so the catch block can still
            // report the interruption on it.
            StateProgressBar progressBar = new StateProgressBar(BarState.UploadResultDrawing);
            try
            {
                TreeNode currentNode = PrjExploreHelper.m_prjExplorerElectricity.PrjDesignTree.SelectedNode;
                ResultDrawingDTO resultDTO = currentNode.Tag as ResultDrawingDTO;
                if (resultDTO == null)
                {
                    throw new Exception("节点绑定的DTO为空！");
                }
                // The result node's parent is taken to be the folder that owns it; its ID is used
                // for the server record below.
                ProjectFolderDTO folder = currentNode.Parent.Tag as ProjectFolderDTO;

                string localpath = folder.StrDirPath;
                string remotePath = resultDTO.FilePath;
                // The path checked on disk is the result's own FilePath, held in remotePath; the
                // upload stops if that file is missing.
                if (!File.Exists(remotePath))
                {
                    throw new Exception("本地文件不存在！");
                }

                // If the drawing is already open in the CAD session, it is activated and the
                // upload is run as a command in that document instead of from the file on disk.
                ZwSoft.ZwCAD.ApplicationServices.Document doc = CADBase.IsDwgOpen(remotePath);
                if (doc != null)
                {
                    CADBase.ActiveDocment(doc);
                    string cmds = "CoGwUploadDWG ";
                    object nomutVarOld = ZwSoft.ZwCAD.ApplicationServices.Application.GetSystemVariable("NOMUTT");
                    // NOMUTT is set to 1 to hide command messages, and the old value is appended
                    // as a _NOMUTT setting after the command so it is restored once the command
                    // finishes; with an old value of 0 the string is "CoGwUploadDWG _NOMUTT 0 ".
                    cmds += "_NOMUTT " + nomutVarOld.ToString() + " ";
                    ZwSoft.ZwCAD.ApplicationServices.Application.SetSystemVariable("NOMUTT", 1);
                    doc.SendStringToExecute(cmds, true, false, false);
                }
                else
                {
                    progressBar.Show();
                    // The progress bar reports 50 percent before the server record is created, 90
                    // before the main drawing file is uploaded, and 100 when done.
                    progressBar.ShowProcess(BarState.UploadResultDrawing, 50, resultDTO.Name + ".dwg", null);

                    // The result record is created under the parent folder first; its returned ID
                    // is then used to upload the main drawing file.
                    ResultDrawingDTO ret = ServerProjectData.NewResultDrawingInfo(folder.ID, resultDTO);
                    if (ret == null)
                    {
                        throw new Exception("NewResultDrawingInfo 失败！");
                    }
                    progressBar.ShowProcess(BarState.UploadResultDrawing, 90, resultDTO.Name + ".dwg", null);
                    ret = ServerProjectData.UploadResultMainDrawingInfo(ret.ID, remotePath);
                    if (ret == null)
                    {
                        throw new Exception("UploadResultMainDrawingInfo 失败！");
                    }

                    // Image index 4 marks the node as uploaded, for both its normal and its
                    // selected state.
                    currentNode.ImageIndex = 4;
                    currentNode.SelectedImageIndex = 4;
                    // The server's returned record replaces the node's Tag, but keeps the local
                    // file path and a "dwg" suffix copied from the old DTO.
                    ret.FilePath = resultDTO.FilePath;
                    ret.Suffix = "dwg";
                    currentNode.Tag = ret;
                    CacheTool.ResultAdd(ret);

                    // AddResultTreeNode is given the existing node, and the node it returns has
                    // its child nodes cleared.
                    currentNode = PrjExploreHelper.m_prjExplorerElectricity.AddResultTreeNode(ret, currentNode);
                    currentNode.Nodes.Clear();
                    progressBar.ShowProcess(100, "完成", null);
                }
            }
            catch (Exception ex)
            {
                progressBar.ShowProcess(100, "上传图纸中断", null);
                MessageBox.Show("上传图纸异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// 上传文件菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ElectricityTreeMenu_onUploadFile(object sender, EventArgs e)
        {
            try
            {
                TreeNode currentNode = PrjExploreHelper.m_prjExplorerElectricity.PrjDesignTree.SelectedNode;
                //限制到项目目录下
                ProjectFolderDTO folder = currentNode.Tag as ProjectFolderDTO;
                if (folder == null)
                {
                    return;
                }
                ResultInfoFillDlg dlg = new ResultInfoFillDlg();
                if (dlg.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                string path = dlg.tb_FilePath.Text;
                if (!File.Exists(path))
                {
                    throw new Exception(path + "不存在！");
                }
                //编号是否重复
                List<ResultDrawingDTO> reslist = ServerProjectData.GetResultDrawingInfoList(folder.ID);
                if (reslist != null)
                {
                    List<string> codelist = new List<string>();
                    foreach (ResultDrawingDTO item in reslist)
                    {
                        codelist.Add(item.Code);
                    }
                    if (codelist.Contains(dlg.tb_Code.Text))
                    {
                        MessageBox.Show("该编号已被使用！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                }
                ResultDrawingDTO resultDTO = new ResultDrawingDTO();
                // The new record is marked with the monomer value "Electricity" and owned by the
                // logged-in user as designer.
                resultDTO.MonomerInfo = "Electricity";
                resultDTO.Name = dlg.tb_Name.Text;
                resultDTO.Code = dlg.tb_Code.Text;
                // The major code is read from the node of type NewMajor that GetNodeByTpye finds
                // from the selected node, whose Tag must be a ProjectFolderDTO.
                resultDTO.MajorCode = (FunctionLogic.GetNodeByTpye(currentNode, NodeTypes.NewMajor).Tag as ProjectFolderDTO).Code;//带出专业节点
                resultDTO.PrjID = folder.PrjID;         //项目ID
                resultDTO.PrjNodeID = folder.ID;     //分支ID
                resultDTO.Designer = GlobalData.CurUserDTO.UserName;
                resultDTO.DesignerID = GlobalData.CurUserDTO.ID;

                ResultDrawingDTO retResultDTO = ServerProjectData.NewResultDrawingInfo(folder.ID, resultDTO);
                if (retResultDTO == null)
                {
                    throw new Exception("NewResultDrawingInfo 失败！");
                }

                retResultDTO = ServerProjectData.UploadResultMainDrawingInfo(retResultDTO.ID, path);
                if (retResultDTO == null)
                {
                    throw new Exception("UploadResultMainDrawingInfo 失败！");
                }
                // The local copy is named from the server's code and suffix inside the folder
                // directory; for example, code E-01 with suffix dwg in folder C:\P\E gives
                // C:\P\E\E-01.dwg.
                retResultDTO.FilePath = folder.StrDirPath + "\\" + retResultDTO.Code + "." + retResultDTO.Suffix;
                // The copy overwrites any existing local file of that name.
                System.IO.File.Copy(path, retResultDTO.FilePath, true);

                //添加树
                TreeNode newNode = PrjExploreHelper.m_prjExplorerElectricity.AddResultTreeNode(retResultDTO, null);
                newNode.Tag = retResultDTO;
                currentNode.Nodes.Add(newNode);
                PrjExploreHelper.m_prjExplorerElectricity.UpdateChildNodeCount(currentNode);
            }
            catch (Exception ex)
            {
                MessageBox.Show("上传文件异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }



        /// <summary>
        /// 查看版本
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ElectricityTreeMenu_onViewVersionResult(object sender, EventArgs e)
        {
            try
            {
                // Version history is shown for the design tree's selected node.
                TreeNode currentNode = PrjExploreHelper.m_prjExplorerElectricity.PrjDesignTree.SelectedNode;
                FunctionLogic.ElectricityShowResultDrawingHistory(currentNode);
            }
            catch (Exception ex)
            {
                MessageBox.Show("版本查看异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        ///树右键菜单事件-原生DWG生成PDF图集
        public static void ElectricityTreeMenu_onSpiltPDF(object sender, EventArgs e)
        {
            try
            {
                #region 通用验证
                // Starts from a selected folder node and collects every descendant node, at any
                // depth, through GetAllChildeNodes.
                TreeNode currentNode = PrjExploreHelper.m_prjExplorerElectricity.PrjDesignTree.SelectedNode;
                ProjectFolderDTO folder = currentNode.Tag as ProjectFolderDTO;
                if (folder == null)
                {
                    return;
                }
                //获取勾选的成果
                List<ResultDrawingDTO> resultDTOs = new List<ResultDrawingDTO>();
                // majorNodeMap maps result ID to its tree node, majorMap maps folder ID to folder,
                // and majorFolderIDDic maps result ID to its parent folder ID.
                Dictionary<string, TreeNode> majorNodeMap = new Dictionary<string, TreeNode>();
                Dictionary<string, ProjectFolderDTO> majorMap = new Dictionary<string, ProjectFolderDTO>();
                Dictionary<string, string> majorFolderIDDic = new Dictionary<string, string>();
                // NewResultForServerList and NodeList are parallel lists: entry i of NodeList is
                // the parent folder of entry i of NewResultForServerList.
                List<ResultDrawingDTO> NewResultForServerList = new List<ResultDrawingDTO>();
                List<ProjectFolderDTO> NodeList = new List<ProjectFolderDTO>();
                List<ResultDrawingDTO> allChecked = new List<ResultDrawingDTO>();

                List<TreeNode> childeNodes = new List<TreeNode>();
                FunctionLogic.GetAllChildeNodes(currentNode, ref childeNodes);

                #endregion

                #region 不同专业提交从服务器拉取对应成果清单
                foreach (TreeNode node in childeNodes)
                {
                    ResultDrawingDTO result = node.Tag as ResultDrawingDTO;

                    // Only checked nodes carrying a DWG result are taken; unchecked nodes, folders
                    // and other file types are skipped.
                    if (node.Checked == true)
                    {
                        if (result == null)
                        {
                            continue;
                        }
                        if (result.Suffix.ToUpper() != "DWG")
                        {
                            continue;
                        }
                        // A result ID seen twice aborts the whole operation with an error before
                        // anything is downloaded or plotted.
                        if (resultDTOs.Exists(c => c.ID == result.ID))
                        {
                            MessageBox.Show("成果区异常：当前选择的成果ID有重复！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        // The checked node's direct parent is taken to be its folder.
                        ProjectFolderDTO pfolder = node.Parent.Tag as ProjectFolderDTO;
                        // Every checked result node is recorded by its result ID. The refresh
                        // below rebuilds the children of each recorded node.
                        if (!majorNodeMap.ContainsKey(result.ID))
                        {
                            majorNodeMap.Add(result.ID, node);
                        }
                        if (!majorMap.ContainsKey(pfolder.ID))
                        {
                            majorMap.Add(pfolder.ID, pfolder);
                        }
                        if (!majorFolderIDDic.ContainsKey(result.ID))
                        {
                            majorFolderIDDic.Add(result.ID, pfolder.ID);
                        }
                        //添加成果到服务器列表
                        allChecked.Add(result);
                        resultDTOs.Add(result);
                        // Results with no local file are queued for download, together with their
                        // folder at the same index.
                        if (!File.Exists(result.FilePath))
                        {
                            NewResultForServerList.Add(result);
                            NodeList.Add(pfolder);
                        }
                    }
                }
                #endregion


                if (NewResultForServerList.Count > 0)
                {
                    // Missing files are grouped by folder and downloaded into that folder's
                    // directory. For example, results A and C in folder F1 and B in F2 with A and
                    // C missing give lists [A, C] and [F1, F1], so only F1 downloads, with list
                    // [A, C].
                    foreach (KeyValuePair<string, ProjectFolderDTO> fPair in majorMap)
                    {
                        List<ResultDrawingDTO> list = new List<ResultDrawingDTO>();
                        for (int i = 0; i < NodeList.Count; i++)
                        {
                            if (NodeList[i].ID == fPair.Key)
                            {
                                list.Add(NewResultForServerList[i]);
                            }
                        }
                        if (list.Count > 0)
                        {
                            FunctionLogic.ResultDTOsBindDownload(list, fPair.Value.StrDirPath, true);
                        }
                    }
                }
                // The sign-image root directory is created if needed before checking and plotting.
                if (!System.IO.Directory.Exists(GlobalData.g_strSignImageRootPath)) System.IO.Directory.CreateDirectory(GlobalData.g_strSignImageRootPath);

                FunctionLogic.ResultCheck(allChecked);
                // Both static collectors are cleared before the entry point runs, which fills
                // them; the submit processor starts only if it queued at least one plot file.
                SubmitDrawingInfo.m_SpiltPoltFileInfos.Clear();
                FunctionLogic.needCloseFilePaths = string.Empty;
                FunctionLogic.ElectricitySumitSpiltPlotEntryPoint(majorFolderIDDic, resultDTOs, folder.StrDirPath);

                if (SubmitDrawingInfo.m_SpiltPoltFileInfos.Count != 0)
                    SubmitDrawingInfo.StartSubmitSpiltPDFResultProcessor();

                if (!string.IsNullOrEmpty(FunctionLogic.needCloseFilePaths))
                {
                    // needCloseFilePaths is a comma-separated list; the trailing comma is trimmed
                    // before splitting, so "a.dwg,b.dwg," gives two paths.
                    FunctionLogic.needCloseFilePaths = FunctionLogic.needCloseFilePaths.TrimEnd(',');
                    string[] temps = FunctionLogic.needCloseFilePaths.Split(new char[] { ',' });
                    foreach (string string_ in temps)
                    {
                        try
                        {
                            // Each listed drawing that is open is activated and closed with its
                            // changes discarded; an error on one file is shown and the loop moves
                            // on to the next.
                            ZwSoft.ZwCAD.ApplicationServices.Document doc = CADBase.IsDwgOpen(string_);
                            if (doc != null)
                            {
                                CADBase.ActiveDocment(doc);
                                doc.CloseAndDiscard();
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("图档关闭错误：" + ex.Message);
                        }

                    }
                }


                //上传成果刷新节点
                foreach (KeyValuePair<string, TreeNode> fPair in majorNodeMap)
                {
                    // For each checked result, the server's result list for its folder is fetched
                    // again and the entries whose ParentID equals that result's ID are its
                    // sub-results.
                    List<ResultDrawingDTO> list = ServerProjectData.GetResultDrawingInfoList(majorFolderIDDic[fPair.Key]);
                    ResultDrawingDTO parentResult = fPair.Value.Tag as ResultDrawingDTO;
                    if (parentResult == null)
                    {
                        continue;
                    }
                    List<ResultDrawingDTO> subres = new List<ResultDrawingDTO>();
                    //找到子集成果
                    foreach (ResultDrawingDTO resultDTO in list)
                    {
                        if (resultDTO.ParentID == parentResult.ID)
                        {
                            subres.Add(resultDTO);
                        }
                    }
                    // Child nodes are replaced only when sub-results were found; otherwise the
                    // node keeps its existing children.
                    if (subres.Count > 0)
                    {
                        fPair.Value.Nodes.Clear();   //清空子节点
                        //添加节点                    
                        foreach (ResultDrawingDTO resultDTO in subres)
                        {
                            TreeNode newNode = PrjExploreHelper.m_prjExplorerElectricity.AddResultTreeNode(resultDTO, null);
                            if (newNode != null)
                            {
                                // Each sub-result's local path is built from its folder's
                                // directory, code and suffix, the same way as for uploaded files.
                                resultDTO.FilePath = majorMap[majorFolderIDDic[fPair.Key]].StrDirPath + "\\" + resultDTO.Code + "." + resultDTO.Suffix;
                                newNode.Tag = resultDTO;
                                fPair.Value.Nodes.Add(newNode);
                            }
                        }
                    }

                }
                // The selected folder is unchecked once the operation finishes.
                currentNode.Checked = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// 提出资料菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ElectricityTreeMenu_onFetchSubmit(object sender, EventArgs e)
        {
            try
            {
                TreeNode currentNode = PrjExploreHelper.m_prjExplorerElectricity.PrjDesignTree.SelectedNode;
                // Fetch submission starts only from folder nodes; the rest of the work is done by
                // ElectricityStartFetch.
                ProjectFolderDTO folder = currentNode.Tag as ProjectFolderDTO;
                if (folder == null)
                {
                    return;
                }

                FunctionLogic.ElectricityStartFetch(currentNode);
            }
            catch (Exception ex)
            {
                MessageBox.Show("提出资料异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        #endregion


    }
}
