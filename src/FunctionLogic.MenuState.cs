/*
 * Builds the version-history dialogs for result drawings and sets the Enabled state of
 * context-menu items by matching each item's display text against fixed labels. It also hands edit
 * rights on checked drawings to another designer, rebuilds cached drawing lists for a major or
 * folder node, finds a node's data branch, fills the reference tree and shows a drawing thumbnail.
 * Every menu setter walks only the top-level Items of the strip it is given and returns that same
 * strip, or null if anything throws. The edit-right, refresh and reference code share two pieces
 * of state: the explorer held in PrjExploreHelper.m_prjExplorer and the drawing cache in
 * CacheTool. The refresh methods clear the cache entries before adding new ones, so the cache
 * matches the latest server list.
 */
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Cad.ResourceDialog.Comparer;
using MelleRia.Common.Base.DTO;
using MelleRia.Common.Base.Tools;
using CoResources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using MelleRia.Cad.Common;

namespace MelleRia.Cad.PlugIn
{
    public partial class FunctionLogic
    {
        /// <summary>
        /// 打开图纸
        /// </summary>
        /// <param name="currentNode"></param>
        /// <param name="currentItem"></param>
        public static void ShowResultDrawingHistory(TreeNode currentNode, ListViewItem currentItem)
        {
            // Every exception here ends in the empty handler below, including the one thrown when
            // no history exists. The user then sees no message, and the dialog simply never opens.
            try
            {
                // Both inputs are needed. The tree node supplies the folder path, and the list
                // item supplies the drawing whose versions are listed.
                if (currentNode == null || currentItem == null) return;
                ProjectFolderDTO dirDTO = currentNode.Tag as ProjectFolderDTO;
                // Maps the folder's server path to its local result directory and creates that
                // directory if it is missing, so it exists before any view or download starts from
                // the dialog.
                string local = FunctionTools.GetResultLocalPath(dirDTO.StrDirPath);
                if (!Directory.Exists(local)) Directory.CreateDirectory(local);
                ResultDrawingDTO dwgDTO = currentItem.Tag as ResultDrawingDTO;
                // Versions are looked up by the selected drawing's ID. A null result and an empty
                // list both count as having no history.
                List<ResultDrawingDTO> dwgList = ServerProjectData.GetResultHistoryVersionList(dwgDTO.ID);
                if (dwgList == null || dwgList.Count == 0)
                {
                    // This throw is caught by the empty handler at the end of the method, so it
                    // only stops the dialog from being built.
                    throw new Exception("未查询到历史版本！");
                }
                string dir = (currentNode.Tag as ProjectFolderDTO).StrDirPath;
                // All handlers are attached before ShowDialog below. ShowDialog blocks until the
                // dialog closes, so handlers attached after it would never run while the dialog is
                // open.
                HistoryVersion form = new HistoryVersion(dir, dwgList);
                form.HistoryTreeListView.DoubleClick += (sender1, e1) =>
                {
                    // Double-clicking opens a version only when exactly one item is checked. With
                    // zero or several checked items it does nothing and shows no message, unlike
                    // the View button.
                    if (form.HistoryTreeListView.CheckedItems.Length == 1)
                    {
                        var item = form.HistoryTreeListView.CheckedItems[0];
                        // OpenDrawing receives the checked history item and the same four true
                        // flags and one false flag at every call site in this file.
                        OpenDrawing(item, true, true, true, false);
                    }
                };
                //查看
                form.Btn_View.Click += (sender2, e2) =>
                {
                    if (form.HistoryTreeListView.CheckedItems.Length == 1)
                    {
                        var item = form.HistoryTreeListView.CheckedItems[0];
                        OpenDrawing(item, true, true, true, false);
                    }
                    else
                    {
                        // The View button, unlike double-click, tells the user when the number of
                        // checked items is anything other than one.
                        MessageBox.Show("请选择一条记录！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                };
                //下载
                form.Btn_BindDownload.Click += (sender3, e3) =>
                {
                    // Download needs at least one checked item. With none, it only shows a message
                    // and keeps the dialog open.
                    if (form.HistoryTreeListView.CheckedItems.Length == 0)
                    {
                        MessageBox.Show("选择图纸为空！请确认！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        // Cancelling the folder dialog returns from the handler without
                        // downloading, and the history dialog stays open for another try.
                        string savePath = null;
                        FolderDialog folder = new FolderDialog();
                        if (folder.DisplayDialog() == DialogResult.OK)
                            savePath = folder.Path.ToString();
                        else return;
                        // Only the first checked item is downloaded, even when several are
                        // checked. Its Tag is read as a ResultDrawingDTO.
                        ResultDrawingDTO oldDwg =(form.HistoryTreeListView.CheckedItems[0] as ListViewItem).Tag as ResultDrawingDTO;
                        // The chosen version and the folder the user picked are handed to
                        // ResultDTOsDownloadVersion, which does the actual download.
                        ResultDTOsDownloadVersion(oldDwg, savePath);
                    }
                };
                // The dialog is modal, so this method returns only after the user closes it.
                form.ShowDialog();
            }
            catch (Exception)
            {
               
            }
        }

        /// <summary>
        /// 电力成果文件下载历史版本
        /// </summary>
        /// <param name="currentNode"></param>
        public static void ElectricityShowResultDrawingHistory(TreeNode currentNode)
        {
            // This variant starts from a tree node whose Tag is the result drawing itself instead
            // of a folder node and list item. The dialog's directory comes from the drawing's own
            // file path.
            try
            {
                // With no node selected, the method returns at once with no message.
                if (currentNode == null) return;
                ResultDrawingDTO dwgDTO =
                    currentNode.Tag as ResultDrawingDTO;
                // A node without a ResultDrawingDTO tag raises an exception, which the empty
                // handler at the end swallows silently.
                if (dwgDTO == null)
                {
                    throw new Exception("选中的列表项没有绑定 ResultDrawingDTO 信息！");
                }
                // The file path must be non-empty because its parent directory is used as the
                // dialog's folder below.
                string path = dwgDTO.FilePath;
                if (string.IsNullOrEmpty(path))
                {
                    throw new Exception("路径为空！");
                }
                // 获取历史版本
                List<ResultDrawingDTO> dwgList =
                    ServerProjectData.GetResultHistoryVersionList(dwgDTO.ID);
                // The currently selected drawing is appended to the server's history list, so the
                // dialog shows it together with its earlier versions.
                dwgList.Add(dwgDTO);
                if (dwgList == null || dwgList.Count == 0)
                {
                    throw new Exception("未查询到历史版本！");
                }

                // The dialog's folder is the parent directory of the drawing's path. For example,
                // "D:\p\A.dwg" gives "D:\p".
                HistoryVersion dialog = new HistoryVersion(Path.GetDirectoryName(path),dwgList);
                // These handlers do the same as in ShowResultDrawingHistory: double-click and View
                // open exactly one checked version, and Download saves the first checked one.
                dialog.HistoryTreeListView.DoubleClick+=(sender1, e1) =>
                                                    {
                                                        if (
                                                            dialog.HistoryTreeListView.CheckedItems.Length ==
                                                            1)
                                                        {
                                                            var item =
                                                                dialog.HistoryTreeListView.
                                                                    CheckedItems[0];
                                                            OpenDrawing(item, true, true, true, false);                                               
                                                        }
                                                    };
                //查看
                dialog.Btn_View.Click += (sender2, e2) =>
                                         {
                                             if (
                                                 dialog.HistoryTreeListView.CheckedItems.
                                                     Length == 1)
                                             {
                                                 var item =
                                                     dialog.HistoryTreeListView.
                                                         CheckedItems[0];
                                                 OpenDrawing(item, true, true, true, false);
                                             }
                                             else
                                             {
                                                 MessageBox.Show("请选择一条记录！",
                                                                 "信息",
                                                                 MessageBoxButtons.OK,
                                                                 MessageBoxIcon.
                                                                     Information);
                                             }
                                         };
                //下载
                dialog.Btn_BindDownload.Click +=(sende3r, e3)=>
                {
                    // With nothing checked, Download only shows a message, just as in
                    // ShowResultDrawingHistory.
                    if (dialog.HistoryTreeListView.CheckedItems.Length == 0)
                    {
                        MessageBox.Show("选择图纸为空！请确认！", "信息",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        string savePath = null;
                        FolderDialog folder = new FolderDialog();
                        if (folder.DisplayDialog() == DialogResult.OK)
                            savePath = folder.Path.ToString();
                        else return;
                        // Only the first checked version is downloaded, into the folder the user
                        // picked; cancelling the folder dialog returns earlier.
                        ResultDrawingDTO oldDwg = (dialog.HistoryTreeListView.CheckedItems[0] as ListViewItem).Tag as ResultDrawingDTO;
                        ResultDTOsDownloadVersion(oldDwg, savePath);
                    }  
                };
                // Modal, like the other history dialog, so handlers are attached before this call.
                dialog.ShowDialog();
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// 设置当前文件列表菜单的状态
        /// </summary>
        /// <param name="resultMenu">菜单控件</param>
        /// <param name="isShow">是否可用</param>
        /// <returns>操作后的菜单对象</returns>
        public static ContextMenuStrip SetListMenuAllState(ContextMenuStrip resultMenu, bool isShow)
        {
            // Only the strip's top-level items are changed; items inside drop-down submenus keep
            // their state. A null strip makes the loop throw, and the method then returns null
            // instead of the strip.
            try
            {
                foreach (ToolStripItem tsItem in resultMenu.Items)
                {
                    // Every top-level item gets the same value, so passing false disables the
                    // whole menu.
                    tsItem.Enabled = isShow;
                }
                return resultMenu;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 设置仅上传文件菜单项可用
        /// </summary>
        /// <param name="resultMenu">菜单控件</param>
        /// <returns>操作后的菜单对象</returns>
        public static ContextMenuStrip SetListMenuOnlyUpload(ContextMenuStrip resultMenu)
        {
            try
            {
                // Exactly seven labels end up enabled and every other item is disabled.
                // String.Equals compares ordinally, so the text must match a label exactly,
                // including case and spacing.
                foreach (ToolStripItem tsItem in resultMenu.Items)
                {
                    if (tsItem.Text.Equals("文件上传服务器") || tsItem.Text.Equals("删除")
                        || tsItem.Text.Equals("新建文件") || tsItem.Text.Equals("重命名")
                        || tsItem.Text.Equals("打开") || tsItem.Text.Equals("上载新版")
                        || tsItem.Text.Equals("修改属性"))
                        tsItem.Enabled = true;
                    else
                        tsItem.Enabled = false;
                }
                // The same strip instance is returned, so callers can chain it or ignore the
                // return value.
                return resultMenu;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 设置仅可用创建新文件菜单项可用
        /// </summary>
        /// <param name="resultMenu">菜单控件</param>
        /// <returns>操作后的菜单对象</returns>
        public static ContextMenuStrip SetListMenuOnlyCreate(ContextMenuStrip resultMenu)
        {
            try
            {
                // Every item except "新建文件" is disabled, so creating a file is the only action
                // left.
                foreach (ToolStripItem tsItem in resultMenu.Items)
                {
                    if (tsItem.Text.Equals("新建文件"))
                        tsItem.Enabled = true;
                    else
                        tsItem.Enabled = false;
                }
                return resultMenu;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 设置成果图纸菜单项导入项可用
        /// </summary>
        /// <param name="resultMenu"></param>
        /// <returns></returns>
        public static ContextMenuStrip SetResultListMenuImportEnable(ContextMenuStrip resultMenu)
        {
            try
            {
                // Only "导入本地文件" is changed, and only to enabled. All other items keep whatever
                // state an earlier setter gave them, so this is meant to be applied on top of
                // another setter.
                foreach (ToolStripItem tsItem in resultMenu.Items)
                {
                    if (tsItem.Text.Equals("导入本地文件"))
                        tsItem.Enabled = true;
                }
                return resultMenu;
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// 设置列表菜单可用性
        /// </summary>
        /// <param name="resultMenu">菜单控件</param>
        /// <param name="isRef">是否可参考菜单可用</param>
        /// <returns>操作后的菜单对象</returns>
        public static ContextMenuStrip SetListMenuForFeatch(ContextMenuStrip resultMenu, bool isRef)
        {
            try
            {
                // Only "引用图纸" is set, to isRef; no other item changes.
                foreach (ToolStripItem tsItem in resultMenu.Items)
                {
                    if (tsItem.Text.Equals("引用图纸"))
                        tsItem.Enabled = isRef;
                }
                return resultMenu;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 设置只读菜单列表状态
        /// </summary>
        /// <param name="resultMenu">菜单控件</param>
        /// <returns>操作后的菜单对象</returns>
        public static ContextMenuStrip SetListMenuStateByNotUserAttendMajor(ContextMenuStrip resultMenu)
        {
            try
            {
                // Each item is disabled first and then re-enabled if its text is one of the six
                // listed labels, which cover referencing, opening, fetching, downloading,
                // bind-download and viewing versions.
                foreach (ToolStripItem tsItem in resultMenu.Items)
                {
                    tsItem.Enabled = false;
                    if (tsItem.Text.Equals("引用图纸") || tsItem.Text.Equals("打开") ||
                        tsItem.Text.Equals("从服务器中获取新版") ||
                        tsItem.Text.Equals("下载文件") || tsItem.Text.Equals("绑定下载")
                        || tsItem.Text.Equals("查看版本"))
                    {
                        tsItem.Enabled = true;
                    }
                }
                return resultMenu;
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// 设置列表菜单与图纸的编辑状态相符合
        /// </summary>
        /// <param name="resultMenu">菜单控件</param>
        /// <returns>操作后的菜单对象</returns>
        public static ContextMenuStrip SetListMenuStateByHasOtherUser(ContextMenuStrip resultMenu)
        {
            try
            {
                // Same as SetListMenuStateByNotUserAttendMajor, except that "新建文件" is also
                // enabled, so seven labels stay usable.
                foreach (ToolStripItem tsItem in resultMenu.Items)
                {
                    tsItem.Enabled = false;
                    if (tsItem.Text.Equals("新建文件") || tsItem.Text.Equals("引用图纸") ||
                        tsItem.Text.Equals("打开") ||
                        tsItem.Text.Equals("从服务器中获取新版") ||
                        tsItem.Text.Equals("下载文件") || tsItem.Text.Equals("绑定下载")
                        || tsItem.Text.Equals("查看版本"))
                    {
                        tsItem.Enabled = true;
                    }
                }
                return resultMenu;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 设置列表菜单根据成果文件的状态
        /// </summary>
        /// <param name="resultMenu">菜单控件</param>
        /// <param name="isAudit">是否开始校审</param>
        /// <param name="isCanNotCoSign">是否可提会签</param>
        /// <param name="isAttachAudit">是否可附加流程</param>
        /// <param name="isPrint">是否可提交打印</param>
        /// <param name="isDel">是否可删除</param>
        /// <param name="isCanNoDone">是否可存档原图</param>
        /// <returns>操作后的菜单对象</returns>
        public static ContextMenuStrip SetListMenuForResult(ContextMenuStrip resultMenu, bool isAudit, bool isCanNotCoSign,
           bool isAttachAudit, bool isPrint, bool isDel, bool isCanNoDone, bool isHistoryVersion, bool isPosDrawing, bool IsDesignChange, bool IsUpgradVer, bool IsModifyAttr, bool isCanRevoke)
        {
            try
            {
                // Five labels are always enabled: "下载文件", "绑定下载", "新建文件", "上传文件" and "生成目录". Each
                // of the twelve other labels is enabled only when its own flag is true, and every
                // unlisted item is disabled.
                foreach (ToolStripItem tsItem in resultMenu.Items)
                {
                    // Each flag pairs with one label. For example, isDel=true enables "删除/撤销" and
                    // isDel=false disables it. isCanNoDone gates "成果校审", and isCanRevoke gates
                    // "撤销快捷流程".
                    if (tsItem.Text.Equals("下载文件") || tsItem.Text.Equals("绑定下载") ||
                       tsItem.Text.Equals("新建文件") || tsItem.Text.Equals("上传文件")
                        || tsItem.Text.Equals("生成目录") || (isCanRevoke && tsItem.Text.Equals("撤销快捷流程"))

                       || (IsModifyAttr && tsItem.Text.Equals("修改属性")) || (isPosDrawing && tsItem.Text.Equals("定位设计原图")) || (IsUpgradVer && tsItem.Text.Equals("文件升版"))
                       || (isHistoryVersion && tsItem.Text.Equals("查看版本")) || (isCanNoDone && tsItem.Text.Equals("成果校审"))
                        || (isAudit && tsItem.Text.Equals("发起校审")) || (isCanNotCoSign && tsItem.Text.Equals("提交会签"))
                        || (isPrint && tsItem.Text.Equals("提交打印")) || (isAttachAudit && tsItem.Text.Equals("附加流程"))
                        || (isDel && tsItem.Text.Equals("删除/撤销")) || (IsDesignChange && tsItem.Text.Equals("发起设计变更")))
                        tsItem.Enabled = true;
                    else
                        tsItem.Enabled = false;
                }
                return resultMenu;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// 设置lilsViewItem菜单
        /// </summary>
        /// <param name="resultMenu"></param>
        /// <param name="isSubmit"></param>
        /// <param name="isAttachAudit"></param>
        /// <param name="isPrint"></param>
        /// <param name="isDel"></param>
        /// <param name="isHistoryVersion"></param>
        /// <param name="iPosDrawing"></param>
        /// <param name="IsDesignChange"></param>
        /// <param name="IsUpgradVer"></param>
        /// <param name="IsModifyAttr"></param>
        /// <returns></returns>
        public static ContextMenuStrip SetListMenuForSpiltResult(ContextMenuStrip resultMenu, bool isSubmit,
         bool isAttachAudit, bool isPrint, bool isDel, bool isHistoryVersion, bool iPosDrawing, bool IsDesignChange, bool IsUpgradVer, bool IsModifyAttr)
        {
            try
            {
                // Six labels are always enabled here: "下载文件", "绑定下载", "过程图打印", "生成目录", "提交会签" and
                // "查看PDF". Nine others depend on their own flags.
                foreach (ToolStripItem tsItem in resultMenu.Items)
                {
                    // Unlike SetListMenuForResult, "提交会签" is enabled without a flag. "新建文件" and
                    // "上传文件" are not listed, so they end up disabled.
                    if (tsItem.Text.Equals("下载文件") || tsItem.Text.Equals("绑定下载") ||
                        tsItem.Text.Equals("过程图打印") || tsItem.Text.Equals("生成目录")
                        || tsItem.Text.Equals("提交会签") || tsItem.Text.Equals("查看PDF")

                        || (IsModifyAttr && tsItem.Text.Equals("修改属性")) ||
                        (iPosDrawing && tsItem.Text.Equals("定位设计原图"))
                        || (IsUpgradVer && tsItem.Text.Equals("文件升版"))
                        || (isHistoryVersion && tsItem.Text.Equals("查看版本")) ||
                        (isSubmit && tsItem.Text.Equals("发起校审"))
                        || (isAttachAudit && tsItem.Text.Equals("附加流程"))
                        || (isPrint && tsItem.Text.Equals("提交打印"))
                        || (isDel && tsItem.Text.Equals("删除/撤销"))
                        || (IsDesignChange && tsItem.Text.Equals("发起设计变更")))
                        tsItem.Enabled = true;
                    else
                        tsItem.Enabled = false;
                }
                return resultMenu;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 设置校审列表菜单查看可用
        /// </summary>
        /// <param name="resultMenu"></param>
        /// <returns></returns>
        public static ContextMenuStrip SetAuditMenuHistory(ContextMenuStrip resultMenu)
        {
            try
            {
                // Leaves "查看" as the only enabled item in the audit menu.
                foreach (ToolStripItem tsItem in resultMenu.Items)
                {
                    tsItem.Enabled = false;
                    if (tsItem.Text.Equals("查看"))
                    {
                        tsItem.Enabled = true;
                    }
                }
                return resultMenu;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 校审菜单设置执行校审可用
        /// </summary>
        /// <param name="resultMenu"></param>
        /// <returns></returns>
        public static ContextMenuStrip SetAuditMenuExecute(ContextMenuStrip resultMenu)
        {
            try
            {
                // Leaves "执行校审" as the only enabled item in the audit menu.
                foreach (ToolStripItem tsItem in resultMenu.Items)
                {
                    tsItem.Enabled = false;
                    if (tsItem.Text.Equals("执行校审"))
                    {
                        tsItem.Enabled = true;
                    }
                }
                return resultMenu;
            }
            catch (Exception ee)
            {
                // This is the only menu setter that shows the exception text to the user before
                // returning null.
                MessageBox.Show(ee.Message);
                return null;
            }
        }

        /// <summary>
        /// 根据菜单名称设置菜单项的可用性
        /// </summary>
        /// <param name="resultMenu">菜单控件</param>
        /// <param name="menuName">菜单名</param>
        /// <param name="isEnabled">是否可用</param>
        /// <returns>操作后的菜单对象</returns>
        public static ContextMenuStrip SetMenuState(ContextMenuStrip resultMenu, string menuName, bool isEnabled)
        {
            try
            {
                // Every top-level item whose text equals menuName is set, not just the first one.
                // If nothing matches, the strip comes back unchanged.
                foreach (ToolStripItem tsItem in resultMenu.Items)
                {
                    if (tsItem.Text.Equals(menuName))
                    {
                        tsItem.Enabled = isEnabled;
                    }
                }
                return resultMenu;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 设置树列表菜单全部是否可用
        /// </summary>
        /// <param name="resultMenu">菜单控件</param>
        /// <param name="isShow">当前项目下是否可添加</param>
        /// <returns>操作后的菜单对象</returns>
        public static ContextMenuStrip SetTreeMenuAllState(ContextMenuStrip resultMenu, bool isShow)
        {
            try
            {
                // Same effect as SetListMenuAllState, but used for the tree's menu.
                foreach (ToolStripItem tsItem in resultMenu.Items)
                    tsItem.Enabled = isShow;

                return resultMenu;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 设置树列表菜单单个菜单是否可用
        /// </summary>
        /// <param name="resultMenu">菜单控件</param>
        /// <param name="tsItemName">菜单名称</param>
        /// <param name="isShow">是否可用</param>
        /// <returns>操作后的菜单对象</returns>
        public static ContextMenuStrip SetTreeMenuState(ContextMenuStrip resultMenu, string tsItemName, bool isShow)
        {
            try
            {
                foreach (ToolStripItem tsItem in resultMenu.Items)
                {
                    // The == operator gives the same ordinal text match as Equals. Because it is
                    // an operator, an item with null Text simply fails to match instead of
                    // throwing.
                    if (tsItem.Text == tsItemName)
                    {
                        tsItem.Enabled = isShow;
                    }
                }
                return resultMenu;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 设置树列表菜单组织状态
        /// </summary>
        /// <param name="resultMenu">菜单控件</param>
        /// <returns>操作后的菜单对象</returns>
        public static ContextMenuStrip SetTreeMenuMajorShow(ContextMenuStrip resultMenu)
        {
            try
            {
                // "重命名" and "删除" are disabled and every other item is enabled, so the major's tree
                // node cannot be renamed or deleted from this menu.
                foreach (ToolStripItem tsItem in resultMenu.Items)
                    if (tsItem.Text.Equals("重命名") || tsItem.Text.Equals("删除")) tsItem.Enabled = false;
                    else tsItem.Enabled = true;
                return resultMenu;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 设置树列表菜单校审状态
        /// </summary>
        /// <param name="resultMenu">菜单控件</param>
        /// <param name="isCurrent">是否当前菜单</param>
        /// <param name="isDesign">是否设计图纸</param>
        /// <returns>操作后的菜单对象</returns>
        public static ContextMenuStrip SetTreeMenuAudit(ContextMenuStrip resultMenu, bool isCurrent, bool isDesign)
        {
            try
            {
                foreach (ToolStripItem tsItem in resultMenu.Items)
                {
                    // When isCurrent is false, every item is disabled whatever isDesign says.
                    if (isCurrent == false)
                    {
                        tsItem.Enabled = false;
                        continue;
                    }

                    // When isCurrent is true, "图纸删除" follows isDesign and all other items are
                    // enabled.
                    if (tsItem.Text.Equals("图纸删除"))
                        tsItem.Enabled = isDesign;
                    else
                        tsItem.Enabled = true;
                }
                return resultMenu;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 编辑权的释放
        /// </summary>
        /// <param name="currentNode">当前节点</param>
        /// <param name="currentList">当前的列表视图</param>
        /// <returns>编辑权释放成功与否</returns>
        public static bool ChangeDrawingsRight(TreeNode currentNode, ListView currentList)
        {
            // Holds the return value. It is true after the whole transfer runs, and false if an
            // exception occurs.
            bool reslt;
            try
            {
                // Both controls are needed: the list supplies the checked drawings, and the node
                // is used to reload the list afterwards.
                if (currentNode == null || currentList == null)
                {
                    return false;
                }
                // Nothing to transfer. The user is told, and the method returns false.
                if (currentList.CheckedItems.Count == 0)
                {
                    MessageBox.Show("选择图纸为空，请选择图纸！", "信息", MessageBoxButtons.OK,
                                    MessageBoxIcon.Information);
                    return false;
                }
                // The candidate recipients come from the first checked drawing's major only, and
                // the chosen recipient then receives every checked drawing.
                DrawingInfoDTO firstDrawing =
               currentList.CheckedItems[0].Tag as DrawingInfoDTO;

                // The member list is fetched for the current project and that major. A null list
                // ends the method with false and no message.
                List<ProjectMember> users = ServerProjectData.GetUsersInMajor(
                    PrjExploreHelper.m_prjExplorer.CurPrjID,
                    firstDrawing.MajorCode);
                if (users == null)
                    return false;

                // The signed-in user is removed from the candidates so rights cannot be handed to
                // oneself. Find returns the first match, so at most one entry is removed.
                ProjectMember temp = users.Find(c => c.ID == GlobalData.CurUserDTO.ID);
                if (temp != null)
                    users.Remove(temp);
                SelectDesigner selectDesignerForm = new SelectDesigner(users);

                // The form is modal. Any result other than OK counts as a cancel and returns
                // false.
                selectDesignerForm.ShowDialog();
                if (selectDesignerForm.DialogResult != DialogResult.OK)
                {
                    return false;
                }
                // OK without a chosen user is refused with a message.
                if (selectDesignerForm.ChangedUserInfo == null)
                {
                    MessageBox.Show("权限接收人员为空！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                
                // error starts as null. Concatenating with null behaves like concatenating with an
                // empty string. Each failure appends a new line and the quoted name, so failures
                // "A" and "B" give "\r\n  \"A\"\r\n  \"B\"".
                string error = null;
                // Collects the names of all checked drawings, successful or not, so the same
                // drawings can be selected again after the list is reloaded.
                List<string> listF = new List<string>();
                foreach (ListViewItem item in currentList.CheckedItems)
                {
                    DrawingInfoDTO drawing = (item.Tag as DrawingInfoDTO);
                    listF.Add(drawing.Name);
                    // A failed transfer is recorded, and the loop moves on to the next drawing.
                    if (!ReleaseEditRight(drawing, selectDesignerForm.ChangedUserInfo.UserName,
                        selectDesignerForm.ChangedUserInfo.ID))
                        error += "\r\n  \"" + drawing.Name + "\"";
                }
                // Partial success shows the failed names and reports that the rest succeeded. A
                // full success shows a short confirmation.
                if (!string.IsNullOrEmpty(error))
                    MessageBox.Show("下列图纸： " + error + "  释放编辑权失败！" + "\r\n其他图纸编辑权释放成功！",
                        "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);

                else
                    MessageBox.Show("编辑权释放成功！", "提示",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);

                if (currentNode != null)
                {
                    // Reloads the list for the node so it shows the new designers, then checks the
                    // same drawings again by name.
                    PrjExploreHelper.m_prjExplorer.UpdateListView(currentNode);
                    SetItemSelected(listF, currentList);
                }

                // True means the transfer ran, even if some drawings failed. Per-drawing failures
                // are only reported in the message.
                reslt = true;
            }
            catch (Exception)
            {
                reslt = false;
            }
            return reslt;
        }

        /// <summary>
        /// 释放编辑权设置
        /// </summary>
        /// <param name="dwgDTO">图纸信息</param>
        /// <param name="newUserName">新设计人名称</param>
        /// <param name="newUserID">新设计人ID</param>
        /// <returns>编辑权释放成功与否</returns>
        private static bool ReleaseEditRight(DrawingInfoDTO dwgDTO, string newUserName, string newUserID)
        {
            // The passed drawing object is changed in place before the server call, and it is not
            // restored if the update fails or throws.
            try
            {
                dwgDTO.Designer = newUserName;
                dwgDTO.DesignerID = newUserID;
                // The server update uses the drawing's ID. The cache is updated only after the
                // server reports success, so a failed update leaves the cached copy as it was.
                if (ServerProjectData.UpdateDrawingInfoToUri(dwgDTO.ID, dwgDTO))
                {
                    CacheTool.DrawingAdd(dwgDTO);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                // Any exception counts as a failed transfer for this drawing, so
                // ChangeDrawingsRight lists its name.
                return false;
            }
        }

       
        /// <summary>
        /// 由于编辑权变更后刷新节点
        /// 刷新专业
        /// </summary>
        /// <param name="majorNode">专业节点</param>
        /// <param name="branchType">数据分支类型</param>
        /// <param name="IsExpandAll">是否全部展开</param>
        public static void RefreshDrawingsAndFolders(TreeNode majorNode, BranchTypes branchType, bool IsExpandAll = false)
        {
            // There is no exception handling here. A node whose Tag is not a ProjectFolderDTO
            // makes this throw to the caller.
            ProjectFolderDTO majorDTO = majorNode.Tag as ProjectFolderDTO;
            // The child nodes are removed first so MajorNodeToExpand rebuilds the subtree from
            // scratch instead of adding to the old nodes.
            majorNode.Nodes.Clear();
            PrjExploreHelper.m_prjExplorer.MajorNodeToExpand(majorNode, branchType);
            if (IsExpandAll) majorNode.ExpandAll();

            // The drawings cached for this major and branch are dropped before being added again,
            // so the cache mirrors the latest data.
            CacheTool.DrawingClearByMajor(majorDTO.ID, branchType);
            PrjExploreHelper.m_prjExplorer.AddCacheDrawingsInMajor(majorDTO, branchType);
            // Records this major and branch in the cache after its drawings are loaded.
            CacheTool.MajorExpAdd(majorDTO.ID, branchType);
        }

        /// <summary>
        /// 由于编辑权变更后刷新节点
        /// 刷新文件夹
        /// </summary>
        /// <param name="folderNode">文件夹节点</param>
        /// <param name="branchType">数据分支类型</param>
        public static List<DrawingInfoDTO> RefreshDrawings(TreeNode folderNode, BranchTypes branchType)
        {
            // Like RefreshDrawingsAndFolders, this has no try block, so errors reach the caller.
            ProjectFolderDTO CurFolerInfo = folderNode.Tag as ProjectFolderDTO;
            List<DrawingInfoDTO> drawDTOList = PrjExploreHelper.m_prjExplorer.GetCoFolderDrawings(CurFolerInfo.ID, branchType);

            List<DrawingInfoDTO> resultList = new List<DrawingInfoDTO>();

            // The folder's cache for this branch is cleared even when the server returns null,
            // leaving it empty in that case.
            CacheTool.DrawingClear(CurFolerInfo.ID, branchType);
            if (drawDTOList != null)
            {
                foreach (DrawingInfoDTO temp in drawDTOList)
                {
                    // An entry whose ID differs from its VersionID gets a versioned file name. For
                    // example, folder "C:\p", Name "A" and Version 3 give "C:\p\A_3.dwg".
                    // Otherwise the name is "C:\p\A.dwg".
                    if(temp.ID != temp.VersionID)
                        temp.FilePath = CurFolerInfo.StrDirPath + "\\" + temp.Name + "_" + temp.Version.ToString() + ".dwg";
                    else
                    {
                        temp.FilePath = CurFolerInfo.StrDirPath + "\\" + temp.Name + ".dwg";
                        // Only entries whose ID equals their VersionID are returned, but every
                        // entry, versioned or not, is added to the cache below.
                        resultList.Add(temp);
                    }

                    CacheTool.DrawingAdd(temp);
                }
            }
            // A null server list gives an empty result list, not null.
            return resultList;
        }

        /// <summary>
        /// 通用方法根据当前选中的节点获取数据分支类型
        /// </summary>
        /// <param name="currentNode">当前所选中的节点</param>
        /// <returns>数据分支类型</returns>
        public static BranchTypes GetCurBranchTypes(TreeNode currentNode)
        {
            // Walks from the given node up toward the root and stops at the first major folder. A
            // project folder major reads its branch from the node's BranchInfoDTO tag, and a
            // document folder major gives Doc. If no major is found before the root, MelleRia is
            // returned.
            BranchTypes curBranchType = BranchTypes.MelleRia;
            TreeNode tempNode = currentNode;
            while (true)
            {
                ProjectFolderDTO curFolderDTO = tempNode.Tag as ProjectFolderDTO;
                if (curFolderDTO == null)
                {
                    DocResFolderDTO docFolderDTO = tempNode.Tag as DocResFolderDTO;
                    if (docFolderDTO.NodeType == NodeTypes.MajorFolder)
                    {
                        curBranchType = BranchTypes.Doc;
                        break;
                    }
                }
                else
                {
                    if (curFolderDTO.NodeType == NodeTypes.MajorFolder)
                    {
                        curBranchType = (tempNode.Tag as BranchInfoDTO).BranchType;
                        break;
                    }
                }
                tempNode = tempNode.Parent;
                if (tempNode == null) break;
            }
            return curBranchType;
        }

        /// <summary>
        /// 更新引用关系
        /// </summary>
        /// <param name="item">图纸列表项</param>
        public static void ReDrawRefsRelation(ListViewItem item)
        {
            try
            {
                // The reference tree and its image list are rebuilt on every call. Image order
                // matters: index 1 marks referenced drawings and index 2 marks drawings that use
                // this one, matching the ImageIndex values set below.
                PrjExploreHelper.m_prjExplorer.TLV_Refs.Items.Clear();
                ImageList images = new ImageList();
                ImageLibrary lib = new ImageLibrary();
                images.Images.Add(lib.GetImage(@"folder.ico"));
                images.Images.Add(lib.GetImage(@"xrefs.ico"));
                images.Images.Add(lib.GetImage(@"used.ico"));
                PrjExploreHelper.m_prjExplorer.TLV_Refs.SmallImageList = images;
                // Two fixed group nodes are created. They are added to the tree only at the end,
                // after both have been filled.
                TreeListViewItem XRef = new TreeListViewItem("引用", 0);
                TreeListViewItem Used = new TreeListViewItem("被引用", 0);

                DrawingInfoDTO dwgDTO = item.Tag as DrawingInfoDTO;
                // A drawing with no FileID leaves the tree cleared and without its group nodes.
                if (string.IsNullOrEmpty(dwgDTO.FileID)) return;

                // When the cached drawing is incomplete, the full record is fetched by ID. If that
                // record has no FilePath, the earlier local path is copied in and the completed
                // record is cached. Otherwise the cache is not updated here.
                if (dwgDTO.IsComplete == false)
                {
                    string tempPath = dwgDTO.FilePath;
                    dwgDTO = ServerProjectData.GetFullDrawingInfoFromUri(dwgDTO.ID);
                    if (dwgDTO.FilePath == null)
                    {
                        dwgDTO.FilePath = tempPath;
                        CacheTool.DrawingAdd(dwgDTO);
                    }
                }
                if (dwgDTO.XRefs != null)
                {
                    // Each child row shows the name, then the branch description, major and
                    // version, in that column order. The Tag keeps the XrefDrawingDTO.
                    foreach (XrefDrawingDTO xRef in dwgDTO.XRefs)
                    {
                        TreeListViewItem item1 = new TreeListViewItem(xRef.Name, 0);
                        item1.SubItems.Add(FunctionTools.GetDescription(xRef.Branch));
                        item1.SubItems.Add(xRef.Major);
                        item1.SubItems.Add(xRef.Version.ToString());
                        item1.ImageIndex = 1;
                        item1.Tag = xRef;
                        XRef.Items.Add(item1);
                    }
                }
                if (dwgDTO.Useds != null)
                {
                    // Filled the same way as the referenced drawings, but with image index 2.
                    foreach (XrefDrawingDTO used in dwgDTO.Useds)
                    {
                        TreeListViewItem item1 = new TreeListViewItem(used.Name, 0);
                        item1.SubItems.Add(FunctionTools.GetDescription(used.Branch));
                        item1.SubItems.Add(used.Major);
                        item1.SubItems.Add(used.Version.ToString());
                        item1.ImageIndex = 2;
                        item1.Tag = used;
                        Used.Items.Add(item1);
                    }
                }
                // Both groups are added even when empty, so the tree always shows both headings
                // once a FileID is present.
                PrjExploreHelper.m_prjExplorer.TLV_Refs.Items.Add(XRef);
                PrjExploreHelper.m_prjExplorer.TLV_Refs.Items.Add(Used);
                PrjExploreHelper.m_prjExplorer.TLV_Refs.ExpandAll();
            }
            catch (Exception)
            {
                // Any failure while building the tree is reported with a single generic message.
                // Anything added before the failure stays in the tree.
                MessageBox.Show("图纸添加引用关系失败！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// 获取设计原图的缩略图
        /// </summary>
        /// <param name="item">图纸列表项</param>
        /// <param name="isResult">成果与否</param> 
        public static void GetDesignImage(ListViewItem item, bool isResult)
        {
            try
            {
                PictureBox pic = PrjExploreHelper.m_prjExplorer.PicBox_DesignImage;
                string path = item.SubItems[1].Text;
                string locPath = null;
                // isResult decides how the Tag is read and which local-path mapping is used:
                // result drawings use GetResultLocalPath, and design drawings use
                // GetCoDesginLocalPath.
                if (isResult) locPath = FunctionTools.GetResultLocalPath((item.Tag as ResultDrawingDTO).FilePath);
                else locPath = FunctionTools.GetCoDesginLocalPath((item.Tag as DrawingInfoDTO).FilePath);
                if (!string.IsNullOrEmpty(locPath))
                {
                    // The thumbnail is rendered at the picture box's current size. A missing file
                    // or an empty local path clears the image instead.
                    if (File.Exists(locPath))
                    {
                        int iWidth = pic.Width;
                        int iHeight = pic.Height;
                        pic.Image = DwgImage.ShowDWG(iWidth, iHeight, locPath);
                    }
                    else pic.Image = null;
                }
                else pic.Image = null;
            }
            catch (Exception e1)
            {
                // Unlike the menu setters, this method does not turn errors into a null result.
                // Every exception reaches the caller.
                throw e1;
            }
        }
    }
}
