/*
 * Drives the right-click menus and the title-block template management of a CAD
 * design-collaboration panel, reading each tree node's or list item's Tag DTO to decide which menu
 * items to enable. The tree filters start every permission flag as true, clear flags according to
 * node type, ownership and file states, and then enable menu items by matching their caption text.
 * The template handlers keep lists in step with the server through ServerProjectData and move
 * files between the local design root and the file store. They share static state: the config file
 * being edited, the queue of files for batch import, and the isLock and Timer_MessageLoop_Lock
 * flags that stop timer ticks from overlapping.
 */
using ZwSoft.ZwCAD.ApplicationServices;
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base.DTO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using MelleRia.Common.Base.Tools;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace MelleRia.Cad.PlugIn
{
    public partial class PrjExploreHelper
    {
        #region 电气图纸列表的菜单设置

        public static void ElectricityPlotWorkFileList_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Right)
                {
                    // Hit-tests the click point, so the print menu is assigned only when the
                    // right-click lands on a row; a click on empty space leaves whatever menu was
                    // set before.
                    ListViewItem item = m_prjExplorerElectricity.PlotWorkFileList.GetItemAt(e.X, e.Y);
                    if (item != null)
                    {
                        m_prjExplorerElectricity.PlotListContextMenu = m_menuListPrint;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        public static void ElectricitytlvMessagesList_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Right)
                {
                    // No hit-test here: any right-click in the message list assigns the message
                    // menu, even over empty space.
                    m_prjExplorerElectricity.MessageListContextMenu = m_menuMessageList;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        #endregion 电气图纸列表的菜单设置


        /// <summary>
        /// 检查图纸操作是否合法，根据状态设置菜单项state
        /// </summary>
        /// <param name="currentNode"></param>
        /// <returns></returns>
        private static ContextMenuStrip FilterTreeMenuByElectricity(TreeNode currentNode)
        {
            #region 电气菜单功能
            try
            {
                // The recent-projects and all-projects roots never get a menu; returning null
                // leaves the caller with nothing to show.
                if (currentNode == null || currentNode == m_prjExplorerElectricity.m_NearPrjNode || currentNode == m_prjExplorerElectricity.m_AllPrjNode)
                {
                    return null;
                }
                //根据项目流程菜单判断状态
                ProjectInfoDTO projectInfo = currentNode.Tag as ProjectInfoDTO;
                // A ProjectInfoDTO node whose parent's Tag is a ProjectInfoDTO with ID "QBXM" gets
                // the folder design menu and skips all checks below. If the parent's Tag is some
                // other type, the dereference throws and the catch at the end returns null.
                if (projectInfo != null && (currentNode.Parent.Tag as ProjectInfoDTO).ID == "QBXM")
                {
                    return m_menuTreeFolderDesign;
                }

                // Every flag starts true, and the rules below only ever set flags to false, never
                // back to true. So the order of the rules does not change the result: an item is
                // enabled only if no rule cleared its flag.
                bool isEnableUpLoadMenu = true;
                bool isEnableUpLoadImage = true;
                bool isEnableSubDelMenu = true;
                bool isEnableCreateFrame = true;
                bool isEnableSendCheck = true;
                bool isEnableSendSign = true;
                bool isEnableSendOut = true;
                bool isSubmitDrawChange = true;
                bool isSubmitToical = true;
                bool isEnablePDfSplit = true;
                bool isEnableAssignUpLoad = true;
                bool isEnableModifyAdditionalInformation = true;
                bool isEnablePDisable = true;
                bool isEnablePCancel = true;
                bool isEnableShowVersionHistory = true;
                bool isEnableGetNewestVersion = true;

                ResultDrawingDTO fileInfo = currentNode.Tag as ResultDrawingDTO;
                // Uploading a drawing is allowed only when the clicked node itself is a file with
                // a DWG suffix; the compare is case-insensitive through ToUpper. Folder nodes,
                // whose Tag is not a ResultDrawingDTO, always lose it.
                if (fileInfo == null)
                {
                    isEnableUpLoadImage = false;
                }
                else
                {
                    if (fileInfo.Suffix.ToUpper() != "DWG")
                    {
                        isEnableUpLoadImage = false;
                    }
                }

                ProjectFolderDTO projectFolder = currentNode.Tag as ProjectFolderDTO;
                ProjectInfoDTO privPrjInfo = null;//当前节点对应项目对象
                bool isPrjNode = false;
                bool isFordNode = false;
                bool isDrawNode = false;
                bool isFileNode = false;
                int sumFiles = 0;
                bool hasMainFile = false;
                // Folder branch: isPrjNode marks a folder node. Publish folders turn on the batch
                // drawing-request item and Purchase folders turn on the void, cancel-void and
                // change items. Only the checked descendant file nodes are counted and examined.
                if (projectFolder != null)
                {
                    isPrjNode = true;
                    if (projectFolder.NodeType == NodeTypes.Publish)
                    {
                        isFordNode = true;
                    }
                    if (projectFolder.NodeType == NodeTypes.Purchase)
                    {
                        // 采购设计文件
                        isDrawNode = true;
                    }
                    privPrjInfo = CacheTool.GetAttendProject(projectFolder.PrjID);
                    List<TreeNode> childeNode = new List<TreeNode>();
                    FunctionLogic.GetAllChildeNodes(currentNode, ref childeNode); //获取需要操作的节点
                    foreach (TreeNode item in childeNode)
                    {
                        // Unchecked nodes and non-file nodes are ignored, so sumFiles counts only
                        // checked files. A single unsuitable checked file disables the matching
                        // batch item for the whole selection.
                        if (item.Checked == false) continue;
                        fileInfo = item.Tag as ResultDrawingDTO;
                        if (fileInfo == null) continue;
                        sumFiles++;
                        #region 判断各个菜单是否显示

                        //当文件状态不为编制中(0)时
                        if (fileInfo.State != PackageStateTypes.EditProcess)
                        {
                            isEnableSubDelMenu = false;
                        }
                        if (fileInfo.State != PackageStateTypes.EditProcess)
                        {
                            isEnableSendCheck = false;
                        }
                        // PDF split needs every checked file to be in EditProcess or EditFinish
                        // and to have a DWG suffix. For example, checked files a.dwg (EditFinish)
                        // and b.pdf (EditProcess) disable it because of b.pdf.
                        if (!(fileInfo.State == PackageStateTypes.EditProcess || fileInfo.State == PackageStateTypes.EditFinish) || fileInfo.Suffix.ToUpper() != "DWG")
                        {
                            isEnablePDfSplit = false;
                        }
                        if (fileInfo.State != PackageStateTypes.ChiefDesignReject)
                        {
                            isEnableSendSign = false;
                        }
                        // Despite its name, hasMainFile becomes true when any checked file has an
                        // empty MainFileID. It then clears five batch items further down.
                        if (string.IsNullOrEmpty(fileInfo.MainFileID))
                        {
                            hasMainFile = true;
                        }
                        #endregion
                    }
                }
                else if (fileInfo != null)
                {
                    isFileNode = true;
                    privPrjInfo = CacheTool.GetAttendProject(fileInfo.PrjID);
                    if (fileInfo.State != PackageStateTypes.EditProcess)
                    {
                        isEnableSubDelMenu = false;
                    }

                    // A file with no MainFileID has no version chain to show, so the history item
                    // is disabled.
                    if (fileInfo.MainFileID == null || string.IsNullOrEmpty(fileInfo.MainFileID))
                    {
                        isEnableShowVersionHistory = false;
                    }

                    TreeNode parentNode = currentNode.Parent;
                    // Climbs parent nodes to the nearest folder and uses that folder's IsOwner to
                    // decide whether a delete is allowed. If no ancestor is a folder, parentNode
                    // becomes null, the access throws, and the method returns null from the catch.
                    while (true)
                    {
                        ProjectFolderDTO projectFolderDTO = parentNode.Tag as ProjectFolderDTO;
                        if (projectFolderDTO != null)
                        {
                            if (!projectFolderDTO.IsOwner)
                                isEnableSubDelMenu = false;
                            break;
                        }
                        parentNode = parentNode.Parent;
                    }
                }

                // isDrawNode is true only for Purchase folders, where projectFolder is not null,
                // so this dereference is guarded. Submitting for review also needs the folder's
                // NodeState to be Start.
                if (isDrawNode && (projectFolder.NodeState != NodeState.Start))
                {
                    isEnableSendCheck = false;
                }

                if (!isFileNode)
                {
                    isEnableShowVersionHistory = false;
                }

                if (!isDrawNode)
                {
                    isEnablePDisable = false;
                    isEnablePCancel = false;
                    isEnableSendOut = false;
                    isSubmitToical = false;
                }
                // A folder with no checked files cannot use any batch action that acts on a
                // selection. Creating a drawing, uploading and getting the newest version are not
                // tied to a selection, so they stay available.
                if (isPrjNode && sumFiles == 0)
                {
                    isEnableModifyAdditionalInformation = false;
                    isEnableSendCheck = false;
                    isEnableAssignUpLoad = false;
                    isSubmitDrawChange = false;
                    isEnablePDfSplit = false;
                    isEnableSendSign = false;
                    isEnableSubDelMenu = false;
                    isEnablePDisable = false;
                    isEnablePCancel = false;
                }
                if (hasMainFile)
                {
                    isEnableSendCheck = false;
                    isEnableAssignUpLoad = false;
                    isSubmitDrawChange = false;
                    isEnablePDfSplit = false;
                    isEnableSendSign = false;
                }
                // In a folder the user does not own, every item that creates, submits or deletes
                // is cleared. Only the attribute-batch and void or cancel-void flags can still
                // stay set.
                if (isPrjNode && !projectFolder.IsOwner)
                {
                    isEnableCreateFrame = false;
                    isEnableUpLoadMenu = false;
                    isEnableSendCheck = false;
                    isEnableAssignUpLoad = false;
                    isSubmitDrawChange = false;
                    isEnablePDfSplit = false;
                    isEnableSendSign = false;
                    isEnableSendOut = false;
                    isSubmitToical = false;
                    isEnableSubDelMenu = false;
                }
                // A node that is neither a folder nor a file (for example a ProjectInfoDTO node
                // not under "QBXM") keeps only items whose flags were never cleared, and loses
                // get-newest and delete.
                if (!isPrjNode && !isFileNode)
                {
                    isEnableGetNewestVersion = false;
                    isEnableSubDelMenu = false;
                }
                // Only folder types whose NodeType name appears in GlobalData.NewPaperSets allow
                // new drawings, uploads, submissions and deletions. Other folder types are limited
                // to browsing and the few items not listed here.
                if (isPrjNode && !GlobalData.NewPaperSets.Contains(projectFolder.NodeType.ToString()))
                {
                    isEnableCreateFrame = false;
                    isEnableUpLoadMenu = false;
                    isEnableSendCheck = false;
                    isEnableAssignUpLoad = false;
                    isSubmitDrawChange = false;
                    isEnablePDfSplit = false;
                    isEnableSendSign = false;
                    isEnableSendOut = false;
                    isSubmitToical = false;
                    isEnableGetNewestVersion = false;
                    isEnableSubDelMenu = false;
                }
                // The shared m_menuTreeFolderResult strip is reset on every call: each item is
                // made visible and disabled, then enabled again by exact caption match. Renaming a
                // caption in the menu definition without changing the strings here leaves that
                // item disabled.
                foreach (ToolStripItem item in m_menuTreeFolderResult.Items)
                {
                    item.Visible = true;
                    item.Enabled = false;
                    // Batch items are considered only for folder nodes. For example, a Purchase
                    // folder that the user owns, listed in NewPaperSets, with two checked
                    // EditProcess DWG files that have MainFileIDs, ends with create, upload, batch
                    // attributes, PDF split, raise data, review, countersign, void, cancel-void
                    // and both change items enabled. Signing stays disabled because no file is
                    // ChiefDesignReject.
                    if (isPrjNode)
                    {
                        if ((isEnableModifyAdditionalInformation && item.Text.Equals("修改属性(批量)")) ||
                            (isEnableCreateFrame && item.Text.Equals("新建图纸")) ||
                            (isEnablePDfSplit && item.Text.Equals("拆分PDF(批量)")) ||
                            (isEnableAssignUpLoad && item.Text.Equals("提出资料(批量)")) ||
                            (isFordNode && item.Text.Equals("出图申请(批量)")) ||
                            (isEnableSendCheck && item.Text.Equals("提交校审(批量)")) ||
                            (isSubmitDrawChange && item.Text.Equals("提交会签(批量)")) ||
                            (isEnableSendOut && item.Text.Equals("变更申请")) ||
                            (isSubmitToical && item.Text.Equals("变更通知")) ||
                            (isEnableSendSign && item.Text.Equals("提交签名(批量)")) ||
                            (isEnableUpLoadMenu && item.Text.Equals("上传文件")) ||
                            (isEnablePDisable && item.Text.Equals("文件作废(批量)")) ||
                            (isEnablePCancel && item.Text.Equals("撤销作废(批量)")))
                        {
                            item.Enabled = true;
                        }
                    }//多文件操作菜单
                    if (isEnableSubDelMenu && item.Text.Equals("删除文件(批量)"))
                    {
                        item.Enabled = true;
                    }
                    if (isEnableGetNewestVersion && item.Text.Equals("获取新版"))
                    {
                        item.Enabled = true;
                    }
                    if (isEnableShowVersionHistory && item.Text.Equals("查看版本"))
                    {
                        item.Enabled = true;
                    }
                    if (isEnableUpLoadImage && item.Text.Equals("上传图纸"))
                    {
                        item.Enabled = true;
                    }
                    // Refresh, open local folder and bind download are enabled for any folder
                    // node, whatever its ownership or type.
                    if (projectFolder != null && (item.Text.Equals("刷新") || item.Text.Equals("打开本地目录") || item.Text.Equals("绑定下载")))
                    {
                        item.Enabled = true;
                    }
                    // When the project exists in the attended-project cache and is not marked
                    // IsDesignChange, the two change items are hidden. The next call makes them
                    // visible again, because Visible is reset at the top of the loop.
                    if (privPrjInfo != null)
                    {
                        if (!privPrjInfo.IsDesignChange)
                        {
                            if (item.Text.Equals("变更申请") || item.Text.Equals("变更通知"))
                            {
                                item.Visible = false;
                            }
                        }
                    }
                }
                return m_menuTreeFolderResult;
            }
            catch (Exception)
            {
                // Any exception, including a null Tag or a null parent met above, yields null, so
                // no menu is shown for that node.
                return null;
            }
            #endregion
        }

        /// <summary>
        /// 获取文件界面的鼠标显示方式
        /// </summary>
        /// <param name="currentNode"></param>
        /// <returns></returns>
        private static ContextMenuStrip FilterFetchTreeMenuByElectricity(TreeNode currentNode)
        {
            // Builds the menu for the fetch tree. Folders get only refresh, open local folder and
            // bind download; files get only delete. A node that is neither is left with the items'
            // previous Enabled state but still gets the strip.
            if (currentNode == null || currentNode == m_prjExplorerElectricity.m_NearPrjNode || currentNode == m_prjExplorerElectricity.m_AllPrjNode)
            {
                return null;
            }
            ProjectFolderDTO projectFolder = currentNode.Tag as ProjectFolderDTO;
            ResultDrawingDTO fileInfo = currentNode.Tag as ResultDrawingDTO;
            if (projectFolder != null)
            {
                foreach (ToolStripItem item in m_menuTreeFolderFetch.Items)
                {
                    if (item.Text.Equals("刷新") || item.Text.Equals("打开本地目录") || item.Text.Equals("绑定下载"))
                    {
                        item.Enabled = true;
                    }
                    else
                    {
                        item.Enabled = false;
                    }
                }
            }

            if (fileInfo != null)
            {
                foreach (ToolStripItem item in m_menuTreeFolderFetch.Items)
                {
                    if (item.Text.Equals("删除文件"))
                    {
                        item.Enabled = true;
                    }
                    else
                    {
                        item.Enabled = false;
                    }
                }
            }
            return m_menuTreeFolderFetch;
        }

        /// <summary>
        /// 检查节点，根据条目状态显示菜单
        /// </summary>
        /// <param name="currentNode"></param>
        /// <returns></returns>
        private static ContextMenuStrip FilterAuditTreeMenuByElectricity(TreeNode currentNode)
        {
            // Only nodes tagged with an AuditListInfoDTO get the audit menu. IsExecuting chooses
            // whether the history or the execute preparation is applied to the shared
            // m_menuListAudit.
            if (currentNode == null) return null;
            AuditListInfoDTO auditListInfoDTO = currentNode.Tag as AuditListInfoDTO;
            if (auditListInfoDTO == null)
            {
                return null;
            }
            else
            {
                ContextMenuStrip menuStrip = null;
                if (auditListInfoDTO.IsExecuting == false)
                {
                    menuStrip = FunctionLogic.SetAuditMenuHistory(m_menuListAudit);
                }
                else
                {
                    menuStrip = FunctionLogic.SetAuditMenuExecute(m_menuListAudit);
                }
                // The value kept in menuStrip is not used; the shared m_menuListAudit instance is
                // what is returned.
                return m_menuListAudit;
            }
        }

        public static void lv_FrameName_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                // Acts only on exactly one selected template; a multi-selection double-click does
                // nothing.
                if (m_FrameManage.lv_FrameName.SelectedItems.Count != 1)
                {
                    return;
                }
                FrameManageInfoDTO curFrameInfoDTO = m_FrameManage.lv_FrameName.SelectedItems[0].Tag as FrameManageInfoDTO;
                if (curFrameInfoDTO != null)
                {
                    // The template is always written to "<design root>\<TemplateName>.dwg", so it
                    // replaces any earlier local copy of the same name.
                    string filepath = GlobalData.g_strDesignRootPath + "\\" + curFrameInfoDTO.TemplateName + ".dwg";

                    // If that drawing is already open it is closed without saving first, so the
                    // download can overwrite the file. Any unsaved edits in that window are lost.
                    Document doc = CADBase.IsDwgOpen(filepath);
                    if (doc != null)
                    {
                        doc.CloseAndDiscard();
                    }
                    DTOInfoMethod.DownloadFileFromUri(curFrameInfoDTO.FileID, filepath);
                    doc = CADBase.OpenDwg(filepath, false);
                    // Zooms to the drawing's extents; the trailing space acts as Enter to finish
                    // the command line.
                    doc.SendStringToExecute("Zoom e ", true, false, false);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("打开模板文件异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// 图框名称右键菜单的Mouse Up响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void lv_FrameName_MouseUp(object sender, EventArgs e)
        {
            try
            {
                // Attaches the name menu on every mouse-up and re-enables all of its items, so a
                // disabled state left from an earlier click does not carry over.
                m_FrameManage.lv_FrameName.ContextMenuStrip = m_FrameManage.contextMenuStrip_Name;
                foreach (ToolStripItem item in m_FrameManage.contextMenuStrip_Name.Items)
                {
                    item.Enabled = true;
                }

                // With nothing selected, only delete is disabled; add and import stay usable
                // because they work on the frame type list, not on a name.
                if (m_FrameManage.lv_FrameName.SelectedItems.Count == 0)
                {
                    foreach (ToolStripItem item in m_FrameManage.contextMenuStrip_Name.Items)
                    {
                        if (item.Text.Equals("删除"))
                            item.Enabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("刷新图框信息列表异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

        }

        /// <summary>
        /// 图框右键菜单的Mouse Up响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void lv_FrameType_MouseUp(object sender, EventArgs e)
        {
            try
            {
                m_FrameManage.lv_FrameType.ContextMenuStrip = m_FrameManage.contextMenuStrip_Frame;
                foreach (ToolStripItem item in m_FrameManage.contextMenuStrip_Frame.Items)
                {
                    item.Enabled = true;
                }

                // The name list is enabled again on each mouse-up and disabled only when no type
                // is selected. In that case its items are also cleared so names of a deselected
                // type are not left showing.
                m_FrameManage.lv_FrameName.Enabled = true;
                if (m_FrameManage.lv_FrameType.SelectedItems.Count == 0)
                {
                    m_FrameManage.lv_FrameName.Items.Clear();
                    m_FrameManage.lv_FrameName.Enabled = false;

                    foreach (ToolStripItem item in m_FrameManage.contextMenuStrip_Frame.Items)
                    {
                        // Delete, modify config and sync to local all need a selected type, so
                        // they are disabled when the selection is empty.
                        if (item.Text.Equals("删除") || item.Text.Equals("修改配置") || item.Text.Equals("同步到本地"))
                            item.Enabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("刷新图框信息列表异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// 当Selected属性更改时触发,用户选择工程图框类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void lv_FrameType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The event also fires while the selection passes through zero items. Those calls,
                // and multi-selections, return here and leave the name list to
                // lv_FrameType_MouseUp.
                if (m_FrameManage.lv_FrameType.SelectedItems.Count != 1)
                {
                    return;
                }
                m_FrameManage.lv_FrameName.Enabled = true;
                FrameManageTypeInfoDTO frameMngDTO = m_FrameManage.lv_FrameType.SelectedItems[0].Tag as FrameManageTypeInfoDTO;
                // Reloads the names of the selected type from the server each time. BeginUpdate
                // and EndUpdate below batch the redraw while the list is refilled.
                List<FrameManageInfoDTO> frameInfoList = ServerProjectData.GetFrameManageInfos(frameMngDTO.ID);

                m_FrameManage.lv_FrameName.BeginUpdate();
                m_FrameManage.lv_FrameName.Items.Clear();
                foreach (var item in frameInfoList)
                {
                    // Each name shows as TemplateName plus ".dwg" and carries its
                    // FrameManageInfoDTO in Tag. Delete and double-click read the DTO back from
                    // that Tag.
                    ListViewItem list = new ListViewItem(item.TemplateName + ".dwg");
                    list.ImageIndex = 0;
                    list.Tag = item;
                    m_FrameManage.lv_FrameName.Items.Add(list);
                }
                m_FrameManage.lv_FrameName.EndUpdate();
            }
            catch (Exception ex)
            {
                MessageBox.Show("刷新图框信息列表异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// 图框右键菜单的新建图框响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void mi_FrameAdd_Click(object sender, EventArgs e)
        {
            try
            {
                UserImport userImport = new UserImport();
                if (userImport.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                string FrameMngTypeName = userImport.textBox1.Text;
                // The new type starts from borderconfig.xml in the design root. If that file is
                // missing a default one is created first; if creation fails, the thrown exception
                // becomes the error box.
                string originalConfig = string.Concat(GlobalData.g_strDesignRootPath, "\\", "borderconfig.xml");
                if (!File.Exists(originalConfig))
                {
                    if (!FunctionLogic.CreateFrameDefultConfig())
                    {
                        throw new Exception("创建默认配置文件失败！");
                    }
                }
                long resultId = 0;
                // The config is uploaded to the user's file store, and the returned URL becomes
                // the type's ConfigFileID. The list is updated only if the server returns the
                // saved DTO.
                string fileUrl = new FileService(GlobalData.CurUserDTO.FileStoreUrl).UploadFile(Path.GetFileName(originalConfig), originalConfig, ref resultId);
                FrameManageTypeInfoDTO frameMngDTO = new FrameManageTypeInfoDTO();
                frameMngDTO.FrameTypeName = FrameMngTypeName;
                frameMngDTO.ConfigFileID = fileUrl;
                frameMngDTO.DesignerID = GlobalData.CurUserDTO.ID;
                frameMngDTO.Designer = GlobalData.CurUserDTO.UserName;

                frameMngDTO = ServerProjectData.AddFrameManageTypeInfo(frameMngDTO);
                if (frameMngDTO != null)
                {
                    m_FrameManage.lv_FrameType.BeginUpdate();
                    ListViewItem list = new ListViewItem(frameMngDTO.FrameTypeName + ".dwg");
                    list.ImageIndex = 0;
                    list.Tag = frameMngDTO;
                    m_FrameManage.lv_FrameType.Items.Add(list);
                    m_FrameManage.lv_FrameType.EndUpdate();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("添加图框类型异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                // The finally block deletes the local borderconfig.xml on every exit, including
                // when the name dialog is cancelled, so the next add always begins from a freshly
                // created default config.
                string filepath = string.Concat(GlobalData.g_strDesignRootPath, "\\borderconfig.xml");
                if (File.Exists(filepath))
                {
                    File.Delete(filepath);
                }
            }
        }

        /// <summary>
        /// 图框右键菜单的删除响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void mi_FrameDel_Click(object sender, EventArgs e)
        {
            try
            {
                ListView listView = m_FrameManage.lv_FrameType;
                if (listView.SelectedItems.Count == 0)
                {
                    return;
                }
                FrameManageTypeInfoDTO frameMngDTO = listView.SelectedItems[0].Tag as FrameManageTypeInfoDTO;
                // The server record is deleted first, and the lists change only when it reports
                // success. The name list is cleared because its entries belonged to the type being
                // removed, and only the first selected type is deleted.
                if (ServerProjectData.DelFrameManageTypeInfo(frameMngDTO.ID))
                {
                    ListView frameList = m_FrameManage.lv_FrameName;
                    frameList.BeginUpdate();
                    frameList.Items.Clear();
                    frameList.EndUpdate();

                    listView.BeginUpdate();
                    listView.SelectedItems[0].Remove();
                    listView.EndUpdate();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("删除图框类型异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// 图框右键菜单的修改配置响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void mi_ModifyConfig_Click(object sender, EventArgs e)
        {
            try
            {
                ListView listView = m_FrameManage.lv_FrameType;
                if (listView.SelectedItems.Count == 0)
                {
                    return;
                }
                // The selected type and the temp path are stored in static fields because
                // ModefiyConfigProcess_Exited reads them later. These fields hold one pending edit
                // at a time.
                m_CurFrameTypeDTO = listView.SelectedItems[0].Tag as FrameManageTypeInfoDTO;
                string tempFilePath = GlobalData.g_strDesignRootPath + "\\" + "boderconfig.xml";
                // Notepad is started only when the download succeeds. Setting EnableRaisingEvents
                // is what makes Exited fire at all, and setting SynchronizingObject to the list
                // view runs the handler on the UI thread.
                if (DTOInfoMethod.DownloadFileFromUri(m_CurFrameTypeDTO.ConfigFileID, tempFilePath))
                {
                    m_ConfigFilePath = tempFilePath;
                    modefiyConfigProcess = new System.Diagnostics.Process();
                    modefiyConfigProcess.StartInfo.FileName = "notepad.exe";
                    modefiyConfigProcess.StartInfo.Arguments = tempFilePath;
                    modefiyConfigProcess.EnableRaisingEvents = true;
                    modefiyConfigProcess.SynchronizingObject = listView;
                    modefiyConfigProcess.Exited += new System.EventHandler(ModefiyConfigProcess_Exited);
                    modefiyConfigProcess.Start();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("修改图框配置异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Runs when Notepad exits, whether or not the file was saved, and re-uploads the file as
        /// it is then. It is raised on the UI thread through the process's SynchronizingObject.
        /// </summary>
        private static void ModefiyConfigProcess_Exited(object sender, EventArgs e)
        {
            try
            {
                // Progress is shown at 10 before the upload and at 100 after the server update. An
                // exception from either step skips the 100 and shows the error box.
                StateProgressBar progress = new StateProgressBar(BarState.TotalField);
                progress.Show();
                progress.ShowProcess(BarState.TotalField, 10, "上传配置文件");
                long fileId = 0;
                string fileUrl = new FileService(GlobalData.CurUserDTO.FileStoreUrl).UploadFile(Path.GetFileName(m_ConfigFilePath), m_ConfigFilePath, ref fileId);
                // The type's config now points to the URL of the file as Notepad left it, edited
                // or not.
                m_CurFrameTypeDTO.ConfigFileID = fileUrl;
                FrameManageTypeInfoDTO frameMngDTO = ServerProjectData.UpdateFrameManageTypeInfo(m_CurFrameTypeDTO);
                progress.ShowProcess(100, "已完成");
            }
            catch (Exception ex)
            {
                MessageBox.Show("修改图框配置异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// 图框右键菜单的同步到本地响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void mi_DownToLocal_Click(object sender, EventArgs e)
        {
            try
            {
                ListView listView = m_FrameManage.lv_FrameType;
                if (listView.SelectedItems.Count == 0)
                {
                    return;
                }
                FrameManageTypeInfoDTO frameMngDTO = listView.SelectedItems[0].Tag as FrameManageTypeInfoDTO;
                // Sync replaces the local copy of a type: its directory under
                // "local/图框目录/<FrameTypeName>" is deleted recursively and then recreated, so stale
                // templates are removed.
                string templFrameTypeDir = GlobalData.g_strDrawingTemplatePath + "local/图框目录/" + frameMngDTO.FrameTypeName;
                if (Directory.Exists(templFrameTypeDir))
                {
                    Directory.Delete(templFrameTypeDir, true);
                }
                FunctionTools.CreatFolder(templFrameTypeDir);
                List<FrameManageInfoDTO> frameInfoList = ServerProjectData.GetFrameManageInfos(frameMngDTO.ID);
                // When the server returns no templates the directory is left empty, and neither
                // the config file nor a progress bar is produced.
                if (frameInfoList != null && frameInfoList.Count > 0)
                {
                    StateProgressBar progress = new StateProgressBar(BarState.TotalField);
                    progress.Show();
                    progress.ShowProcess(BarState.TotalField, 10, "下载图框");
                    string blockDir = templFrameTypeDir + "/Block/";
                    string borderDir = templFrameTypeDir + "/Border/";
                    FunctionTools.CreatFolder(blockDir);
                    FunctionTools.CreatFolder(borderDir);
                    string templfileConfig = borderDir + "borderconfig.xml";

                    // The type's config is saved as Border/borderconfig.xml, and each template is
                    // saved as Block/<TemplateName>.dwg.
                    DTOInfoMethod.DownloadFileFromUri(frameMngDTO.ConfigFileID, templfileConfig);//将对应图框类型的配置文件下载到borderconfig.xml中
                    foreach (FrameManageInfoDTO item in frameInfoList)
                    {
                        // Progress moves to 40 before each download and 80 after it, per item
                        // rather than cumulatively, then to 100 at the end.
                        progress.ShowProcess(BarState.TotalField, 40, "下载图框", item.TemplateName);
                        string filePath = blockDir + item.TemplateName + ".dwg";
                        // The directory was emptied above, so a file exists here only when two
                        // templates share a TemplateName; the later one is then skipped. An open
                        // drawing at that path is closed without saving before the download.
                        if (!File.Exists(filePath))
                        {
                            Document doc = CADBase.IsDwgOpen(filePath);
                            if (doc != null)
                            {
                                doc.CloseAndDiscard();
                            }
                            DTOInfoMethod.DownloadFileFromUri(item.FileID, filePath);
                        }
                        progress.ShowProcess(BarState.TotalField, 80, "下载图框", item.TemplateName);
                    }
                    progress.ShowProcess(100, "已完成");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("同步异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

        }

        /// <summary>
        /// 图框名称右键菜单的新建响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void mi_NameAdd_Click(object sender, EventArgs e)
        {
            try
            {
                ListView listView = m_FrameManage.lv_FrameType;
                // Adding needs at least one type in the list, not a selected one; an empty list is
                // reported through the error box.
                if (listView.Items.Count == 0)
                {
                    throw new Exception("未新建图框类型");
                }
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    MessageBox.Show("当前没有激活文档!请打开一个文档!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // Runs the add-template command in the active drawing. The trailing space submits
                // it, and the activate argument brings that document to the front.
                doc.SendStringToExecute("CoGwFrameManageAddFrameInfo ", true, false, false);
            }
            catch (Exception ex)
            {
                MessageBox.Show("添加图框异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

        }


        /// <summary>
        /// 图框名称右键菜单的批量导入响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void mi_NameImports_Click(object sender, EventArgs e)
        {
            try
            {
                ListView listView = m_FrameManage.lv_FrameType;
                if (listView.Items.Count == 0)
                {
                    throw new Exception("未新建图框类型");
                }
                string[] fileSource = null;
                OpenFileDialog openFileDialog1 = new OpenFileDialog();
                openFileDialog1.Multiselect = true;
                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    string ext = Path.GetExtension(openFileDialog1.FileName);
                    if (!ext.ToLower().Equals(".dwg"))
                    {
                        MessageBox.Show("请选择dwg文件", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    fileSource = openFileDialog1.FileNames;
                }
                else
                {
                    return;
                }

                // The file paths are copied into m_FrameFiles and processed by
                // timerBatchRoundRobin_Tick, one file per one-second tick. Clearing isLock here
                // lets the first tick start, even if an earlier import left it set.
                if (fileSource.Length == 0)
                {
                    return;
                }
                m_FrameFiles.Clear();
                foreach (var item in fileSource)
                {
                    m_FrameFiles.Add(item);
                }
                m_FrameManage.timer_BatchRoundRobin.Interval = 1000;
                m_FrameManage.timer_BatchRoundRobin.Enabled = true;
                m_FrameManage.timer_BatchRoundRobin.Start();
                isLock = false;
                m_ImportProgressBar.Show();
                m_ImportProgressBar.ShowProcess(10, "开始导入");

            }
            catch (Exception ex)
            {
                MessageBox.Show("添加图框异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        public static void timerBatchRoundRobin_Tick(object sender, EventArgs e)
        {
            // isLock stops ticks from overlapping while a file is being handled. The timer keeps
            // firing after the queue is empty; those ticks only set isLock and hide the progress
            // bar.
            if (isLock)
                return;
            isLock = true;
            if (m_FrameFiles.Count > 0)
            {
                m_ImportProgressBar.ShowProcess(50, "导入中");
                string filePath = m_FrameFiles[0];
                Document doc = CADBase.IsDwgOpen(filePath);
                if (doc != null)
                {
                    // A file that is already open is only brought to the front; it is removed
                    // from the queue and the lock is freed, so the next tick moves on.
                    CADBase.ActiveDocment(doc);
                    m_FrameFiles.RemoveAt(0);
                    isLock = false;
                }
                else
                {
                    try
                    {
                        // The drawing is opened and told to add itself as a template and close.
                        // This path neither removes the file from the queue nor clears isLock, so
                        // later ticks return at once until isLock is cleared.
                        doc = CADBase.OpenDwg(filePath, false);
                        doc.SendStringToExecute("CoGwFrameManageAddFrameInfoAndClose ", true, false, false);
                    }
                    catch (Exception)
                    {
                        // If opening fails, the file is dropped from the queue and the lock is
                        // freed, so one bad file does not stop the rest of the batch.
                        if (m_FrameFiles.Count > 0)
                        {
                            m_FrameFiles.RemoveAt(0);
                            isLock = false;
                        }
                    }
                }
            }
            else
            {
                m_ImportProgressBar.Hide();
            }
        }
        

        /// <summary>
        /// 图框名称右键菜单的删除响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void mi_NameDel_Click(object sender, EventArgs e)
        {
            try
            {
                ListView listView = m_FrameManage.lv_FrameName;
                if (listView.SelectedItems.Count == 0)
                {
                    return;
                }
                FrameManageInfoDTO frameMngInfoDTO = listView.SelectedItems[0].Tag as FrameManageInfoDTO;
                // The list row is removed only after the server confirms the delete; only the
                // first selected name is deleted.
                if (ServerProjectData.DelFrameManageInfo(frameMngInfoDTO.ID))
                {
                    listView.BeginUpdate();
                    listView.SelectedItems[0].Remove();
                    listView.EndUpdate();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("删除图框异常：" + ex.Message, "协同设计", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// 消息循环
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Timer_MessageLoop_Tick(object sender, EventArgs e)
        {
            // Timer_MessageLoop_Lock skips a tick while an earlier one is still running. It is
            // cleared after the empty catch, so a failed fetch does not block later ticks.
            if (Timer_MessageLoop_Lock)
                return;
            Timer_MessageLoop_Lock = true;
            try
            {
                // New messages are fetched only after the previous batch has been consumed.
                // m_QueryTime then becomes the current local time as a 14-digit yyyyMMddHHmmss
                // stamp, so the next query starts from this fetch.
                if (allMessages == null || allMessages.Count == 0)
                {
                    allMessages = ServerProjectData.GetMessages(m_QueryTime);
                    m_QueryTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                }
                if (allMessages != null && allMessages.Count > 0)
                {
                    // Only one message window is created, and only while msgShow is null. Its Load
                    // and Paint handlers are attached before Show so they run for its first
                    // display.
                    if (msgShow == null)
                    {
                        msgShow = new UserMessageShow();
                        msgShow.Load += new System.EventHandler(MsgShow_Load);
                        msgShow.Paint += new PaintEventHandler(MsgShow_Paint);
                        msgShow.Show();
                    }
                }
            }
            catch
            {
            }
            Timer_MessageLoop_Lock = false;
        }
    }
}
