/*
 * Event handlers and menu selectors for the project explorer panel: mouse handlers pick which
 * shared context menu a tree or list shows, and menu-item handlers act on the share area, audit
 * area, plot area and message list. All of them reach the controls through the static
 * m_prjExplorer, and the right-click handlers select or check the clicked item before choosing a
 * menu, so the menu commands later read the right FocusedItem, SelectedNode or checked items.
 * FilterTreeMenu and FilterListMenu pick one of the static menus by branch type and node or item
 * state, then switch items on or off through FunctionLogic. Because those menus are shared
 * instances, the enable states set here last until the next filter call. Errors are caught in each
 * handler and shown to the user.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MelleRia.Cad.ResourceDialog;

using System.IO;
using MelleRia.Common.Base.Vo;
using MelleRia.Common.Base.DTO;
using MelleRia.Cad.Common;
using MelleRia.Common.Base.Tools;
using MelleRia.Cad.DataInteraction;
using System.Xml.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Web;

namespace MelleRia.Cad.PlugIn
{
    /// <summary>
    /// 资源管理器业务处理类
    /// </summary>
    public partial class PrjExploreHelper
    {
        #region 共享区

        /// <summary>
        /// 共享区-打开目录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ShareTreeMenu_onOpenFolder(object sender, EventArgs e)
        {
            // Reads the share item that has focus; ShareFiles_MouseDown gives focus to the
            // right-clicked row so this is the row the menu opened on.
            try
            {
                TreeListViewItem focusedItem = m_prjExplorer.tlv_ShareFiles.FocusedItem;
                if (focusedItem == null)
                {
                    // Thrown only to reach the catch below, which shows the text in an error box.
                    throw new Exception("选择图纸为空！请确认！");
                }
                ShareInfoDTO shareInfo = focusedItem.Tag as ShareInfoDTO;
                if (shareInfo != null)
                {
                    // The two type checks are separate ifs; a Type matching neither string starts
                    // nothing.
                    if (shareInfo.Type.Equals("节点"))
                    {
                        // A "节点" entry opens its own folder, and only when that folder exists on
                        // disk.
                        if (System.IO.Directory.Exists(shareInfo.DirPath))
                        {
                            System.Diagnostics.Process.Start("Explorer.exe", shareInfo.DirPath);
                        }
                    }
                    if (shareInfo.Type.Equals("文件"))
                    {
                        // A "文件" entry opens the folder that contains the file rather than the
                        // file.
                        string pathbut = System.IO.Path.GetDirectoryName(shareInfo.DirPath);
                        System.Diagnostics.Process.Start("Explorer.exe", pathbut);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("打开目录失败！原因：" + ex.Message, "错误", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 共享区-查看审签文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ShareTreeMenu_onAuditView(object sender, EventArgs e)
        {
            try
            {
                TreeListViewItem focusedItem = m_prjExplorer.tlv_ShareFiles.FocusedItem;
                // Any exception thrown while opening, including from FunctionLogic, ends in the
                // error box below.
                FunctionLogic.OpenShareAreaFile(focusedItem);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("打开文件失败！原因：" + ex.Message, "错误", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 共享区-下载文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ShareTreeMenu_indingDownload(object sender, EventArgs e)
        {
            try
            {
                TreeListViewItem focusedItem = m_prjExplorer.tlv_ShareFiles.FocusedItem;
                if (focusedItem == null)
                {
                    throw new Exception("选择图纸为空！请确认！");
                }
                ShareInfoDTO shareInfo = focusedItem.Tag as ShareInfoDTO;
                // Cancelling the folder picker leaves quietly without any download.
                FolderDialog fileDialog = new FolderDialog();
                if (fileDialog.DisplayDialog() != DialogResult.OK)
                    return;
                // A separator is appended and doubled ones are collapsed, so a drive root such as
                // D:\ turns into D:\\ and back into D:\ before the file name is added.
                string filePath = fileDialog.Path.ToString() + @"\";
                filePath = filePath.Replace(@"\\", @"\");
                if (string.IsNullOrEmpty(filePath))
                {
                    throw new Exception(filePath + "路径为空！");
                }
                // The local file is named from the share item's Code and Suffix, not from its
                // display Name.
                filePath = filePath + shareInfo.Code + "." + shareInfo.Suffix;
                // An existing file is deleted first so the File.Exists check after the download
                // reflects only this download and not a leftover copy.
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                if (!File.Exists(filePath))
                {
                    ServerProjectData.DownloadFile(shareInfo.MainFileID, filePath);

                    // Success is judged only by whether the file now exists at the target path.
                    if (!File.Exists(filePath))
                    {
                        throw new Exception("图纸" + shareInfo.Name + "打印文件下载失败！");
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("下载成功！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("下载失败！原因：" + ex.Message, "错误", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 共享区-查看流程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ShareTreeMenu_onCheckProcess(object sender, EventArgs e)
        {
            try
            {
                TreeListViewItem focusedItem = m_prjExplorer.tlv_ShareFiles.FocusedItem;
                ShareInfoDTO shareInfo = focusedItem.Tag as ShareInfoDTO;
                // Items whose Tag is not a ShareInfoDTO get no process view.
                if (shareInfo == null) return;
                IniFile servFile = GlobalData.SvrFile;
                // Query parameters are appended with a leading "&", so the configured FetchListUrl
                // is used as an address that already carries a query string.
                string url = servFile.IniReadValue("ServerInfo", "FetchListUrl");
                // With no JWT token the account and password are URL-encoded into the query;
                // otherwise the token is sent under the parameter name held in JWTTokenKey.
                if (string.IsNullOrEmpty(GlobalData.CurUserDTO.JWTToken))
                {
                    // T takes the current time, so the URL differs on every call.
                    url += "&Trace=True&ID=" + shareInfo.FormID + "&SystemName=" + HttpUtility.UrlEncode(GlobalData.CurUserDTO.Account) + "&IsDomain=False&PWD=" + HttpUtility.UrlEncode(GlobalData.CurUserDTO.Password) + "&T=" + DateTime.Now.ToString();
                }
                else
                {
                    url += "&Trace=True&ID=" + shareInfo.FormID + "&IsDomain=False&" + GlobalData.CurUserDTO.JWTTokenKey + "=" + GlobalData.CurUserDTO.JWTToken + "&T=" + DateTime.Now.ToString();
                }
                webhtp form = new webhtp(url);
                // The form is modal, so the handler returns only after the user closes the process
                // view.
                form.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show("流程表单查看异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion

        #region 校审区

        /// <summary>
        /// 成果发布区树-定位图纸
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void TvAuditDrawing_ResultPosDrawing(object sender, EventArgs e)
        {
            TreeNode selectNode = m_prjExplorer.TvAuditDrawing.SelectedNode;
            // Only root nodes of the audit drawing tree are located; clicks on child nodes do
            // nothing.
            if (selectNode.Parent != null) return;
            ResultDrawingDTO dto = selectNode.Tag as ResultDrawingDTO;
            if (dto != null)
            {
                // The design area tab is shown only when ResultPosDrawing reports success.
                if (FunctionLogic.ResultPosDrawing(dto))
                {
                    m_prjExplorer.SetTabPageDesignArea();
                }
            }
        }

        #endregion

        #region 出图方案区

        /// <summary>
        /// 打印区-查看出图文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void PrintListMenu_OnCheckFile(object sender, EventArgs e)
        {
            // This check sits outside the try, so it shows its own prompt and never reaches the
            // PDF error alert.
            if (m_prjExplorer.TlvPlotArea.SelectedItems.Count > 1)
            {
                System.Windows.Forms.MessageBox.Show("请选择一个文件！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return;
            }
            try
            {
                // With exactly one selected row, that row is handed to FunctionLogic to open its
                // plot file.
                if (m_prjExplorer.TlvPlotArea.SelectedItems.Count == 0)
                {
                    System.Windows.Forms.MessageBox.Show("请至少选择一个文件！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    return;
                }
                FunctionLogic.OpenPrintAreaPlotFile(m_prjExplorer.TlvPlotArea.SelectedItems[0]);
            }
            catch (Exception ex)
            {
                ZwSoft.ZwCAD.ApplicationServices.Application.ShowAlertDialog("PDF查看失败:" + ex.Message);
            }
        }

        #endregion

        #region 消息列表
        public static void MessageListMenu_OnUpdate(object sender, EventArgs e)
        {
            try
            {
                SelectedTreeListViewItemCollection treeItems = m_prjExplorer.TLV_Messages.SelectedItems;
                // With nothing selected the whole message area is refreshed.
                if (treeItems.Count < 1)
                {
                    m_prjExplorer.UpdateAllMessageArea();
                }
                else
                    if (treeItems[0].Level == 0)
                    {
                        // Only a top-level item (Level 0) is refreshed on its own; if the first
                        // selected item is a child, nothing is refreshed.
                        m_prjExplorer.UpdateMessageNode(treeItems[0]);
                    }
            }
            catch (Exception ex)
            {
                ZwSoft.ZwCAD.ApplicationServices.Application.ShowAlertDialog("PDF查看失败:" + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// 出图发布树MouseDown事件响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void Tree_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // Only the right button changes the selection and the menu; left clicks go to the
                // tree's normal handling.
                if (e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    // GetNodeAt returns null over empty space; FilterTreeMenu then returns null,
                    // which clears the tree's context menu.
                    TreeNode node = m_prjExplorer.PrjDesignTree.GetNodeAt(new Point(e.X, e.Y));
                    // Selecting the clicked node makes menu commands act on it rather than on the
                    // node selected earlier.
                    m_prjExplorer.PrjDesignTree.SelectedNode = node;
                    m_prjExplorer.TreeContextMenu = PrjExploreHelper.FilterTreeMenu(node);
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "协同设计", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// 设计区列表取消复选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ListDesign_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                // A right click on a row makes it the only checked row; a right click on empty
                // space leaves the checks as they are.
                if (e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    ListViewItem lvItem = m_prjExplorer.DesignWorkFileList.GetItemAt(e.X, e.Y);
                    if (lvItem != null)
                    {
                        foreach (ListViewItem item in m_prjExplorer.DesignWorkFileList.Items)
                        {
                            item.Checked = false;
                        }
                        lvItem.Checked = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "协同设计", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// 项目设计区
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ListDesign_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // A left click records the row's checked state before the click in the shared
                // befState field.
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    ListViewItem lvItem = m_prjExplorer.DesignWorkFileList.GetItemAt(e.X, e.Y);
                    if (lvItem != null)
                    {
                        befState = lvItem.Checked;
                    }
                }
                // The right-click menu depends on the node selected in the design tree, not on the
                // list row alone.
                if (e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    TreeNode tv = m_prjExplorer.PrjDesignTree.SelectedNode;
                    if (tv == null)
                    {
                        m_prjExplorer.DesignListContextMenu = null;
                        return;
                    }
                    // Resource folders and the structural node types (Project, Branch, SubFolder,
                    // Discipline) get no list menu.
                    DocResFolderDTO resdto = tv.Tag as DocResFolderDTO;
                    if (resdto != null)
                    {
                        m_prjExplorer.DesignListContextMenu = null;
                        return;
                    }
                    ProjectFolderDTO fdto = tv.Tag as ProjectFolderDTO;
                    if (fdto.NodeType == NodeTypes.Project ||
                        fdto.NodeType == NodeTypes.Branch ||
                        fdto.NodeType == NodeTypes.SubFolder ||
                        fdto.NodeType == NodeTypes.Discipline)
                    {
                        m_prjExplorer.DesignListContextMenu = null;
                        return;
                    }
                    ListViewItem selectedLVItem = m_prjExplorer.DesignWorkFileList.GetItemAt(e.X, e.Y);
                    // Right-clicking an unchecked row makes it the only checked row, while
                    // right-clicking a row that is already checked keeps the current
                    // multi-selection.
                    if (selectedLVItem != null && !selectedLVItem.Checked)
                    {
                        foreach (ListViewItem item in m_prjExplorer.DesignWorkFileList.Items)
                        {
                            item.Checked = false;
                        }
                        selectedLVItem.Checked = true;
                    }
                    //当前选择的专业节点
                    TreeNode curNode = tv;
                    while ((curNode.Tag as ProjectFolderDTO).NodeType != NodeTypes.Discipline)
                    {
                        curNode = curNode.Parent;
                    }

                    BranchInfoDTO curBrand = curNode.Tag as BranchInfoDTO;

                    // Copies the checked rows into a plain list, since FilterListMenu takes a
                    // List<ListViewItem>.
                    List<ListViewItem> checkitems = new List<ListViewItem>();
                    for (int i = 0; i < m_prjExplorer.DesignWorkFileList.CheckedItems.Count; i++)
                    {
                        checkitems.Add(m_prjExplorer.DesignWorkFileList.CheckedItems[i]);
                    }
                    // false marks this as the whole-design list, so a Design branch gets
                    // m_menuListAllDesign.
                    m_prjExplorer.DesignListContextMenu = (PrjExploreHelper.FilterListMenu(false, curBrand.BranchType, checkitems));
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "协同设计", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// 项目设计区-拆分
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ListSpilt_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // Same left-click bookkeeping as the design list, against the split list.
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    ListViewItem lvItem = m_prjExplorer.SpiltWorkFileList.GetItemAt(e.X, e.Y);
                    if (lvItem != null)
                    {
                        befState = lvItem.Checked;
                    }
                }

                if (e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    TreeNode tv = m_prjExplorer.PrjDesignTree.SelectedNode;

                    if (tv == null)
                    {
                        m_prjExplorer.DesignListContextMenu = null;
                        return;
                    }
                    DocResFolderDTO resdto = tv.Tag as DocResFolderDTO;
                    if (resdto != null)
                    {
                        m_prjExplorer.DesignListContextMenu = null;
                        return;
                    }
                    ProjectFolderDTO fdto = tv.Tag as ProjectFolderDTO;
                    if (fdto.NodeType == NodeTypes.Project ||
                        fdto.NodeType == NodeTypes.Branch ||
                        fdto.NodeType == NodeTypes.SubFolder ||
                        fdto.NodeType == NodeTypes.Discipline)
                    {
                        m_prjExplorer.DesignListContextMenu = null;
                        return;
                    }

                    // Same rule as the design list: a right-click on an unchecked row makes it the
                    // only checked one.
                    ListViewItem selectedLVItem = m_prjExplorer.SpiltWorkFileList.GetItemAt(e.X, e.Y);
                    if (selectedLVItem != null && !selectedLVItem.Checked)
                    {
                        foreach (ListViewItem item in m_prjExplorer.SpiltWorkFileList.Items)
                        {
                            item.Checked = false;
                        }
                        selectedLVItem.Checked = true;
                    }
                    //当前选择的专业节点
                    TreeNode curNode = tv;
                    while ((curNode.Tag as ProjectFolderDTO).NodeType != NodeTypes.Discipline)
                    {
                        curNode = curNode.Parent;
                    }

                    BranchInfoDTO curBrand = curNode.Tag as BranchInfoDTO;

                    List<ListViewItem> checkitems = new List<ListViewItem>();
                    for (int i = 0; i < m_prjExplorer.SpiltWorkFileList.CheckedItems.Count; i++)
                    {
                        checkitems.Add(m_prjExplorer.SpiltWorkFileList.CheckedItems[i]);
                    }
                    // The split menu is chosen from the checked rows alone.
                    m_prjExplorer.SpiltListContextMenu = (PrjExploreHelper.FilterSpiltListMenu(checkitems));
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "协同设计", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// 项目设计区-专业
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ListPerson_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    ListViewItem lvItem = m_prjExplorer.PersonWorkFileList.GetItemAt(e.X, e.Y);
                    if (lvItem != null)
                    {
                        befState = lvItem.Checked;
                    }
                }
                if (e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    TreeNode tv = m_prjExplorer.PrjDesignTree.SelectedNode;
                    if (tv == null)
                    {
                        m_prjExplorer.PersonListContextMenu = null;
                        return;
                    }
                    // This list has no check for resource folders and casts the Tag straight to
                    // ProjectFolderDTO.
                    ProjectFolderDTO fdto = tv.Tag as ProjectFolderDTO;
                    if (fdto.NodeType == NodeTypes.Project ||
                        fdto.NodeType == NodeTypes.Branch ||
                        fdto.NodeType == NodeTypes.SubFolder ||
                        fdto.NodeType == NodeTypes.Discipline)
                    {
                        m_prjExplorer.PersonListContextMenu = null;
                        return;
                    }
                    ListViewItem selectedLVItem = m_prjExplorer.PersonWorkFileList.GetItemAt(e.X, e.Y);

                    if (selectedLVItem != null && !selectedLVItem.Checked)
                    {
                        foreach (ListViewItem item in m_prjExplorer.PersonWorkFileList.Items)
                        {
                            item.Checked = false;
                        }
                        selectedLVItem.Checked = true;
                    }
                    //当前选择的专业节点
                    TreeNode curNode = tv;
                    while ((curNode.Tag as ProjectFolderDTO).NodeType != NodeTypes.Discipline)
                    {
                        curNode = curNode.Parent;
                    }
                    BranchInfoDTO curBrand = curNode.Tag as BranchInfoDTO;
                    List<ListViewItem> checkitems = new List<ListViewItem>();
                    for (int i = 0; i < m_prjExplorer.PersonWorkFileList.CheckedItems.Count; i++)
                    {
                        checkitems.Add(m_prjExplorer.PersonWorkFileList.CheckedItems[i]);
                    }
                    // true marks the personal area, so a Design branch gets
                    // m_menuListPersonDesign.
                    m_prjExplorer.PersonListContextMenu = (PrjExploreHelper.FilterListMenu(true, curBrand.BranchType, checkitems));
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "协同设计", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// 成果发布区列表MouseDown事件响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void TvAuditList_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Right)
                {
                    TreeNode tv = m_prjExplorer.TvAuditList.GetNodeAt(new Point(e.X, e.Y));
                    // Blank space and nodes without a Tag leave both the selection and the menu as
                    // they were.
                    if (tv == null || tv.Tag == null) return;
                    m_prjExplorer.TvAuditList.SelectedNode = tv;
                    // Only child nodes get a filtered menu; on a root node the
                    // AuditListContextMenu property is not changed.
                    if (tv.Parent != null)
                    {
                        m_prjExplorer.AuditListContextMenu = FilterAuditMenu(tv);
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "协同设计", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// 成果发布区MouseDown事件响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void TvAuditDrawing_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Right)
                {
                    TreeNode tv = m_prjExplorer.TvAuditDrawing.GetNodeAt(new Point(e.X, e.Y));
                    if (tv == null) return;

                    m_prjExplorer.TvAuditDrawing.SelectedNode = tv;
                    // Only root nodes get the audit drawing menu, matching
                    // TvAuditDrawing_ResultPosDrawing, which acts only on roots.
                    if (tv.Parent == null)
                    {
                        m_prjExplorer.AuditDrawingContextMenu = m_menuDrawingAudit;
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "协同设计", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// 打印方案列表MouseDown事件响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void TlvPlotArea_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    TreeListViewItem lvItem = m_prjExplorer.TlvPlotArea.GetItemAt(e.X, e.Y);

                    // The plot menu is offered only for rows whose Tag is a PlotInfoDTO; any other
                    // row or empty space gets no menu.
                    PlotInfoDTO plotDTO = lvItem == null ? null : lvItem.Tag as PlotInfoDTO;
                    if (plotDTO != null)
                    {
                        m_prjExplorer.PlotAreaContextMenu = m_menuListPrint;
                    }
                    else
                    {
                        m_prjExplorer.PlotAreaContextMenu = null;
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "协同设计", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
        }

        #region 消息列表

        public static void tlvMessagesList_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Right)
                {
                    // Every right click gets the same message menu, whatever row is under the
                    // pointer.
                    m_prjExplorer.MessageListContextMenu = m_menuMessageList;
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "协同设计", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
        }
        #endregion

        /// <summary>
        /// 共享区右击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void ShareFiles_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                TreeListViewItem lvItem = m_prjExplorer.tlv_ShareFiles.GetItemAt(e.X, e.Y);
                // Both selection and focus are set because the share menu handlers read
                // FocusedItem.
                if (lvItem != null)
                {
                    lvItem.Selected = true;
                    lvItem.Focused = true;
                }
                else
                {
                    // A click on empty space clears the selection, so the count check below
                    // returns before FilterShareMenu, which therefore always receives a non-null
                    // item.
                    m_prjExplorer.tlv_ShareFiles.SelectedItems.Clear();
                }
                if (m_prjExplorer.tlv_ShareFiles.SelectedItems.Count == 0)
                {
                    m_prjExplorer.ShareAreaContextMenu = null;
                    return;
                }
                m_prjExplorer.ShareAreaContextMenu = PrjExploreHelper.FilterShareMenu(lvItem);
            }
        }

        /// <summary>
        /// 获取出图发布树对应右键快捷菜单
        /// </summary>
        /// <param name="currentNode"></param>
        /// <returns></returns>
        private static ContextMenuStrip FilterTreeMenu(TreeNode currentNode)
        {
            if (currentNode == null) return null;
            ContextMenuStrip currentMenu = null;
            // The branch type picks the base menu; any other branch type leaves currentMenu null.
            BranchTypes branchType = FunctionLogic.GetCurBranchTypes(currentNode);
            switch (branchType)
            {
                case BranchTypes.Design: currentMenu = m_menuTreeFolderDesign; break;                                //出图发布区树
                case BranchTypes.Fetch: currentMenu = m_menuTreeFolderFetch; break;                                  //发工作区树
                case BranchTypes.Result: currentMenu = m_menuTreeFolderResult; break;                                //成果发布区树
            }

            ProjectFolderDTO fdto = currentNode.Tag as ProjectFolderDTO;
            // Nodes that are not ProjectFolderDTO, and the structural node types, get no menu.
            if (fdto == null || fdto.NodeType == NodeTypes.Project ||
                fdto.NodeType == NodeTypes.Branch ||
                fdto.NodeType == NodeTypes.SubFolder ||
                fdto.NodeType == NodeTypes.Discipline)
            {
                return null;
            }

            // For a Library node every item is enabled, then "生成材料表" alone is disabled; the change
            // stays on the shared menu.
            if (fdto.NodeType == NodeTypes.Library)
            {
                FunctionLogic.SetTreeMenuAllState(currentMenu, true);
                FunctionLogic.SetTreeMenuState(currentMenu, "生成材料表", false);
            }

            //主项菜单设置
            if ((branchType == BranchTypes.Design && fdto.NodeType == NodeTypes.DisciplineBranch) ||
                fdto.NodeType == NodeTypes.DesignRes)
                currentMenu = FunctionLogic.SetTreeMenuMajorShow(currentMenu);
            // In the result branch "出图申请" is enabled only on DisciplineBranch nodes and disabled
            // on every other node type that reaches here.
            if (branchType == BranchTypes.Result)
            {
                foreach (ToolStripItem item in currentMenu.Items)
                {
                    if (item.Text.Equals("出图申请"))
                        item.Enabled = fdto.NodeType == NodeTypes.DisciplineBranch;
                }
            }



            return currentMenu;
        }
        /// <summary>
        /// 设计区列表右键菜单选择方法
        /// </summary>
        /// <param name="isPersonArea"></param>
        /// <param name="branch"></param>
        /// <param name="lv"></param>
        /// <returns></returns>
        private static ContextMenuStrip FilterListMenu(bool isPersonArea, BranchTypes branch, List<ListViewItem> lv)
        {
            ContextMenuStrip currentMenu = null;
            // Only the Design branch tells the personal list from the whole list; Fetch and Result
            // use one menu each.
            switch (branch)
            {
                case BranchTypes.Design:
                    if (isPersonArea)
                        currentMenu = m_menuListPersonDesign;
                    else
                        currentMenu = m_menuListAllDesign;
                    break;
                case BranchTypes.Fetch: currentMenu = m_menuListFetch; break;
                case BranchTypes.Result: currentMenu = m_menuListResult; break;
            }
            // A null list disables every item; callers in this class always pass a list, possibly
            // empty.
            if (lv == null)
            {
                currentMenu = FunctionLogic.SetListMenuAllState(currentMenu, false);
                return currentMenu;
            }
            // Every item is enabled first, so each branch below starts from a fully enabled menu
            // and only turns items off or narrows them.
            currentMenu = FunctionLogic.SetListMenuAllState(currentMenu, true);
            //设计区菜单处理
            if (branch == BranchTypes.Design)
            {
                #region
                bool isNotIn = true;
                // Finds the Design major node above the selected tree node and checks whether its
                // ID is one of the current user's attended majors.
                ProjectFolderDTO discdto = FunctionLogic.GetMajorNode(m_prjExplorer.PrjDesignTree.SelectedNode, BranchTypes.Design, null).Tag as ProjectFolderDTO;
                foreach (ProjectFolderDTO dto in CacheTool.m_UserAttendMajor)
                {
                    if (dto.ID == discdto.ID)
                    {
                        isNotIn = false;
                    }
                }
                // A user outside this major gets the restricted menu, whatever rows are checked.
                if (isNotIn) //当前用户不在该主项中
                {
                    currentMenu = FunctionLogic.SetListMenuStateByNotUserAttendMajor(currentMenu);
                    return currentMenu;
                }
                #endregion
                // With no rows checked only the create actions are left.
                if (lv.Count == 0)
                {
                    currentMenu = FunctionLogic.SetListMenuOnlyCreate(currentMenu);
                }
                else
                {
                    bool isNotEdit = false;
                    bool isNotUpload = false;
                    // Any row designed by someone else sets isNotEdit; any row without a FileID
                    // sets isNotUpload.
                    foreach (ListViewItem item in lv)
                    {
                        if (!((item.Tag as DrawingInfoDTO).DesignerID.Equals(GlobalData.CurUserDTO.ID)))
                            isNotEdit = true;
                        if (string.IsNullOrEmpty((item.Tag as DrawingInfoDTO).FileID))
                            isNotUpload = true;
                    }
                    // The other-designer rule wins over the upload rule: a selection with one
                    // foreign row and one unuploaded row gets SetListMenuStateByHasOtherUser. If
                    // every row is the user's and uploaded, the menu stays fully enabled.
                    if (isNotEdit)
                    {
                        currentMenu = FunctionLogic.SetListMenuStateByHasOtherUser(currentMenu);
                        return currentMenu;
                    }
                    if (isNotUpload)
                    {
                        currentMenu = FunctionLogic.SetListMenuOnlyUpload(currentMenu);
                        return currentMenu;
                    }
                }

            }
            //发布区菜单处理
            if (branch == BranchTypes.Fetch)
            {
                if (lv.Count == 0)
                {
                    currentMenu = FunctionLogic.SetListMenuAllState(currentMenu, false);
                }
                else
                {
                    bool isNotAll = false;
                    if (lv.Count > 1)
                    {
                        // The value passed below is true only for a single checked row; two or
                        // more give false.
                        isNotAll = true;
                    }
                    currentMenu = FunctionLogic.SetListMenuForFeatch(currentMenu, !isNotAll);
                }
            }
            //成果发布区菜单处理
            if (branch == BranchTypes.Result)
            {
                if (lv.Count == 0)
                {
                    currentMenu = FunctionLogic.SetListMenuAllState(currentMenu, false);
                }
                else
                {
                    bool isNotQuickChange = false;
                    bool isNotInitial = false;
                    bool isNotAgain = false;
                    //设计师是否有多个
                    bool isNotOneDesign = false;
                    //是否多图纸选择
                    bool isNotOneFile = false;
                    bool isNotInput = false;
                    bool isNotDWG = false;
                    bool isNotUpdate = false;
                    bool isNotVersionTwo = false;
                    bool isNotCoSign = false;
                    bool isNotHaveState = false;

                    bool isNot2000 = false;

                    bool isNotUploadFile = false;

                    // Each isNot flag is set when any checked row fails its condition, so an
                    // action stays enabled only if every row passes; two or more rows also clear
                    // the single-file and 2000 flags.
                    if (lv.Count > 1)
                    {
                        isNotOneFile = true;
                        isNot2000 = true;
                    }
                    foreach (ListViewItem item in lv)
                    {
                        ResultDrawingDTO dto = item.Tag as ResultDrawingDTO;
                        if (!dto.DesignerID.Equals(GlobalData.CurUserDTO.ID))
                        {
                            isNotOneDesign = true;
                        }
                        if (dto.State != PackageStateTypes.Initial)
                        {
                            isNotInitial = true;
                            isNotHaveState = true;
                            isNotVersionTwo = true;
                        }
                        // A non-DWG suffix, compared case-insensitively, rules out locating the
                        // original and the DWG action.
                        if (!dto.Suffix.ToUpper().Equals("DWG"))
                        {
                            isNot2000 = true;
                            isNotDWG = true;
                        }
                        // isNotAgain stays false only for a single row that is Initial, UnAudited
                        // or WaitCheck and not DWG; e.g. one PDF in WaitCheck keeps it false, a
                        // DWG in the same state sets it.
                        if (!((dto.State == PackageStateTypes.Initial || dto.State == PackageStateTypes.UnAudited || dto.State == PackageStateTypes.WaitCheck) && !dto.Suffix.ToUpper().Equals("DWG")) ||
                            lv.Count > 1)
                        {
                            isNotAgain = true;
                        }
                        // Quick change needs both a QuickChangeID and the WaitCheck state on every
                        // row.
                        if (string.IsNullOrEmpty(dto.QuickChangeID) || !(dto.State == PackageStateTypes.WaitCheck))
                        {
                            isNotQuickChange = true;
                        }
                        double dblV = 1;
                        // TryParse sets dblV to 0 when Version does not parse, so "2" passes while
                        // "1.0" and an unreadable version both set isNotVersionTwo.
                        double.TryParse(dto.Version, out dblV);
                        if (dblV < 2)
                        {
                            isNotVersionTwo = true;
                        }
                        // In a project with a single major, co-sign is always disabled.
                        if (m_prjExplorer.IsProjectOneMajor)
                        {
                            isNotCoSign = true;
                        }
                        if (dto.CoSignState != CoSignStateTypes.Initial)
                        {
                            isNotCoSign = true;
                        }
                        // Update is left only for rows that are Initial or UnAudited.
                        if (dto.State != PackageStateTypes.Initial && dto.State != PackageStateTypes.UnAudited)
                        {
                            isNotUpdate = true;
                        }
                        if (dto.Suffix.ToUpper() != "DWG")
                        {
                            isNotInput = true;
                        }
                        // isNotDWG is also set when the state is not WaitCheck, so that action
                        // needs every row to be a DWG in WaitCheck.
                        if (!(dto.State == PackageStateTypes.WaitCheck))
                        {
                            isNotDWG = true;
                        }
                        // A row without a MainFileID blocks the action tied to isNotUploadFile.
                        if (string.IsNullOrEmpty(dto.MainFileID))
                        {
                            isNotUploadFile = true;
                        }
                    }
                    // With another designer's row checked, the restricted menu is used, then
                    // "定位设计原图" is enabled only for one DWG row and "查看版本" only for one row of any
                    // kind.
                    if (isNotOneDesign)
                    {
                        currentMenu = FunctionLogic.SetListMenuStateByHasOtherUser(currentMenu);
                        currentMenu = FunctionLogic.SetMenuState(currentMenu, "定位设计原图", !isNot2000); //定位原图
                        currentMenu = FunctionLogic.SetMenuState(currentMenu, "查看版本", !isNotOneFile); //查看版本
                    }
                    else
                    {
                        // The flags are passed negated, so each argument is true when that action
                        // is allowed for the whole selection.
                        currentMenu = FunctionLogic.SetListMenuForResult(currentMenu, !isNotInitial,
                        !isNotCoSign, !isNotHaveState, !isNotDWG, !isNotUpdate, !isNotUploadFile, !isNotOneFile, !isNot2000, !isNotVersionTwo, !isNotAgain, !isNotInput, !isNotQuickChange);
                    }
                }
                // Applied to every Result menu, including the empty-selection case, after the
                // other states are set.
                currentMenu = FunctionLogic.SetResultListMenuImportEnable(currentMenu);
            }
            return currentMenu;
        }
    }
}
