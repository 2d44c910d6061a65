/*
 * Builds and shows the docked palette that hosts the collaborative-design explorer inside ZwCAD,
 * with one entry point per product type (architecture and electricity). Both entry points share
 * one static palette set: each removes the tab at index 0, creates a fresh explorer control, shows
 * the current user, optionally starts a one-minute message timer, wires the control's event
 * handlers and builds the context menus. The menus come from InitContextMenu, which branches on
 * GlobalData.CoSignProductType rather than on which entry point ran. Each entry point ends with
 * PaletteSwitch(true), which docks, sizes and shows the palette; a later call without the flag
 * normally just toggles visibility.
 */
using System;
using System.Windows.Forms;
using MelleRia.Cad.PlugIn;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Cad.DataInteraction.Method;
using ZwSoft.ZwCAD.Windows;
using ZwSoft.ZwCAD.ApplicationServices;
using MelleRia.Cad.Common;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AcadApp = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace MelleRia.Cad.PlugIn
{
    public partial class PrjExploreHelper
    {
        /// <summary>
        /// 根据产品类型，初始化对应的模块功能：建筑专业
        /// </summary>
        internal static void IniPaletteByArchitecture()
        {
            // The palette set is created once and kept in a static field, so a second
            // initialisation reuses the same window and only swaps its content.
            if (m_paletteset == null)
                m_paletteset = new PaletteSet("金慧协同设计");

            // Only index 0 is removed because each entry point adds exactly one tab. The explorer
            // is disposed only when this path's own field is set, but the palette entry is removed
            // either way.
            if (m_paletteset.Count > 0)
            {
                if (m_prjExplorer != null)
                {
                    m_prjExplorer.Dispose();
                    m_prjExplorer = null;
                    // The cached user ID is cleared together with the explorer and set again below
                    // from the current user, so it always matches the explorer on display.
                    m_userID = null;
                }

                m_paletteset.Remove(0);
            }

            // A new explorer instance is created on every call, so every handler below is attached
            // exactly once to a control that has no earlier subscriptions.
            m_prjExplorer = new PrjExplorer();
            m_paletteset.KeepFocus = true;
            m_paletteset.Add("协同设计", m_prjExplorer);
            // GlobalData.CurUserDTO must already be set before this method runs; if it is null,
            // this line throws before any handler is wired.
            m_prjExplorer.label_CurUser.Text = GlobalData.CurUserDTO.UserName;
            m_userID = GlobalData.CurUserDTO.ID;
            // 第一次初始化面板后 判断是否需要 加载消息提醒功能
            if (GlobalData.MessageTip.CompareTo("是") == 0)
            {
                // The Tick handler goes onto the new explorer's own timer, so rebuilding the
                // palette does not stack handlers on one timer. The check above uses a
                // culture-sensitive CompareTo and throws if MessageTip is null.
                m_prjExplorer.Timer_MessageLoop.Tick += new EventHandler(Timer_MessageLoop_Tick);
                // 每分钟更新一次Timer_MessageLoop_Tick方法
                m_prjExplorer.Timer_MessageLoop.Interval = 60000;
                // Start is called after the interval is set, so the first tick comes 60000 ms (one
                // minute) after initialisation, not at once.
                m_prjExplorer.Timer_MessageLoop.Start();
            }

            // 【设计组织树】
            m_prjExplorer.PrjDesignTree.MouseDown += new MouseEventHandler(Tree_MouseDown);
            // AfterLabelEdit is raised only after an in-place label edit on the design tree ends.
            m_prjExplorer.PrjDesignTree.AfterLabelEdit += new NodeLabelEditEventHandler(ProjectDesignTree_AfterLabelEdit);

            // 【设计工作文件夹】
            m_prjExplorer.DesignWorkFileList.MouseDown += new MouseEventHandler(ListDesign_MouseDown);
            // The MouseDown handlers wired in this method fire only on later user input, after
            // InitContextMenu below has filled the static menu fields.
            m_prjExplorer.DesignWorkFileList.MouseDoubleClick += new MouseEventHandler(DesignFileList_MouseDoubleClick);
            // ItemSelectionChanged is raised once for each item whose selection changes, so one
            // multi-item change fires it several times.
            m_prjExplorer.DesignWorkFileList.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(DesignFileList_ItemSelectionChanged);

            // 【拆分工作文件夹】
            m_prjExplorer.SpiltWorkFileList.MouseDown += new MouseEventHandler(ListSpilt_MouseDown);
            m_prjExplorer.SpiltWorkFileList.MouseDoubleClick += new MouseEventHandler(SpiltFileList_MouseDoubleClick);
            // The split list gets the same three events as the design list, but through its own
            // handlers.
            m_prjExplorer.SpiltWorkFileList.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(SpiltFileList_ItemSelectionChanged);

            // 【个人设计文件夹】
            m_prjExplorer.PersonWorkFileList.MouseDown += new MouseEventHandler(ListPerson_MouseDown);
            m_prjExplorer.PersonWorkFileList.MouseDoubleClick += new MouseEventHandler(PersonFileList_MouseDoubleClick);
            // The personal list follows the same pattern with its own handler set.
            m_prjExplorer.PersonWorkFileList.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(PersonFileList_ItemSelectionChanged);

            // 【校审清单文件夹】
            m_prjExplorer.TvAuditList.MouseDown += new MouseEventHandler(TvAuditList_MouseDown);
            // The audit list is a tree, so it reacts to AfterSelect instead of list item selection
            // events.
            m_prjExplorer.TvAuditList.AfterSelect += new TreeViewEventHandler(TvAuditList_AfterSelect);

            // 【校审图纸文件夹】
            m_prjExplorer.TvAuditDrawing.MouseDown += new MouseEventHandler(TvAuditDrawing_MouseDown);
            // The audit drawing tree gets MouseDown and MouseDoubleClick but no selection event.
            m_prjExplorer.TvAuditDrawing.MouseDoubleClick += new MouseEventHandler(TvAuditDrawing_MouseDoubleClick);


            // 【资料共享文件夹】
            m_prjExplorer.tlv_ShareFiles.DoubleClick += new EventHandler(tlv_ShareFiles_DoubleClick);
            // The share list uses DoubleClick, a plain EventHandler with no mouse position, unlike
            // the MouseDoubleClick used for the file lists.
            m_prjExplorer.tlv_ShareFiles.MouseDown += new MouseEventHandler(ShareFiles_MouseDown);

            // 【图纸出图文件夹】
            m_prjExplorer.TlvPlotArea.MouseDown += new MouseEventHandler(TlvPlotArea_MouseDown);
            // The plot area also uses the position-less DoubleClick event.
            m_prjExplorer.TlvPlotArea.DoubleClick += new EventHandler(TlvPlotArea_DoubleClick);

            // 【消息列表文件夹】
            m_prjExplorer.TLV_Messages.MouseDown += new MouseEventHandler(tlvMessagesList_MouseDown);

            // Which menus are built depends on GlobalData.CoSignProductType, not on this entry
            // point. If that type is not Architecture, none of the menus built for this explorer
            // are created here.
            InitContextMenu();

            // Passing true makes PaletteSwitch dock, size and show the palette whatever state it
            // was in, instead of toggling it.
            PaletteSwitch(true);
        }

        /// <summary>
        /// 根据产品类型，初始化对应的模块功能：电气院专业
        /// </summary>
        internal static void IniPaletteByElectricity()
        {
            // Same lazy creation as in the architecture path, sharing the same static palette set
            // field.
            if (m_paletteset == null)
                m_paletteset = new PaletteSet("金慧协同设计");

            // This path disposes only the electricity explorer; the tab at index 0 is removed even
            // when it held a different explorer.
            if (m_paletteset.Count > 0)
            {
                if (m_prjExplorerElectricity != null)
                {
                    m_prjExplorerElectricity.Dispose();
                    m_prjExplorerElectricity = null;
                    // The user ID is reset here too and set again below from
                    // GlobalData.CurUserDTO.
                    m_userID = null;
                }

                m_paletteset.Remove(0);
            }

            // A fresh electricity explorer is built on every call, so its handlers are wired once
            // for each instance.
            m_prjExplorerElectricity = new PrjExplorerElectricity();
            m_paletteset.KeepFocus = true;
            m_paletteset.Add("协同设计", m_prjExplorerElectricity);
            m_prjExplorerElectricity.label_CurUser.Text = GlobalData.CurUserDTO.UserName;
            // GlobalData.CurUserDTO must be non-null here, as in the architecture path.
            m_userID = GlobalData.CurUserDTO.ID;
            // 第一次初始化面板后 判断是否需要 加载消息提醒功能
            if (GlobalData.MessageTip.CompareTo("是") == 0)
            {
                // Timer wiring matches the architecture path and uses the same shared
                // Timer_MessageLoop_Tick handler.
                m_prjExplorerElectricity.Timer_MessageLoop.Tick += new EventHandler(Timer_MessageLoop_Tick);
                // 每分钟更新一次Timer_MessageLoop_Tick方法
                m_prjExplorerElectricity.Timer_MessageLoop.Interval = 60000;
                // Started after the interval is set, so the first tick comes one minute after
                // initialisation.
                m_prjExplorerElectricity.Timer_MessageLoop.Start();
            }

            // Menus are built before the handlers are wired in this path. Since handlers fire only
            // on later input, the order has no effect.
            InitContextMenu();

            m_prjExplorerElectricity.PrjDesignTree.MouseDown += new MouseEventHandler(ElectricityTree_MouseDown);
            m_prjExplorerElectricity.PrjDesignTree.MouseClick += new MouseEventHandler(ElectricityTree_MouseClick);
            // The design tree reacts to MouseDown, MouseClick and MouseDoubleClick, each with its
            // own electricity-specific handler.
            m_prjExplorerElectricity.PrjDesignTree.MouseDoubleClick += new MouseEventHandler(ElectricityTree_MouseDoubleClick);

            m_prjExplorerElectricity.PrjFetchTree.MouseDown += new MouseEventHandler(ElectricityFetchTree_MouseDown);
            m_prjExplorerElectricity.PrjFetchTree.MouseClick += new MouseEventHandler(ElectricityFetchTree_MouseClick);
            // The fetch tree gets the same three mouse events as the design tree.
            m_prjExplorerElectricity.PrjFetchTree.MouseDoubleClick += new MouseEventHandler(ElectricityFetchTree_MouseDoubleClick);

            m_prjExplorerElectricity.PrjAuditTree.MouseDown += new MouseEventHandler(ElectricityAuditTree_MouseDown);
            // The audit tree gets MouseDown and MouseDoubleClick only, with no single-click
            // handler.
            m_prjExplorerElectricity.PrjAuditTree.MouseDoubleClick += new MouseEventHandler(ElectricityAuditTree_MouseDoubleClick);

            m_prjExplorerElectricity.PlotWorkFileList.MouseDown += new MouseEventHandler(ElectricityPlotWorkFileList_MouseDown);
            // The plot file list gets MouseDown and MouseDoubleClick handlers.
            m_prjExplorerElectricity.PlotWorkFileList.MouseDoubleClick += new MouseEventHandler(ElectricityPlotWorkFileList_MouseDoubleClick);

            // The message list gets only a MouseDown handler.
            m_prjExplorerElectricity.TLV_Messages.MouseDown += new MouseEventHandler(ElectricitytlvMessagesList_MouseDown);

            // Forces the dock, size and show step, as at the end of the architecture path.
            PaletteSwitch(true);
        }

        /// <summary>
        /// 选项卡切换事件处理
        /// </summary>
        public static void PaletteSwitch(bool forceInit = false)
        {
            // Calling this before either entry point has run does nothing.
            if (m_paletteset == null) return;

            // A forced call, or a docked palette wider than 5000 units, gets the full
            // dock-and-size reset. In every other case the call just flips visibility.
            if (forceInit || (m_paletteset.Size.Width > 5000 && m_paletteset.Dock != DockSides.None))
            {
                // Single-row dock style; the palette may dock only on the left or right edge.
                m_paletteset.Style = PaletteSetStyles.SingleRowDock;
                m_paletteset.DockEnabled = DockSides.Left | DockSides.Right;
                // The palette is made visible before it is sized and docked.
                m_paletteset.Visible = true;
                // The main window's device-independent size is truncated to whole units before
                // scaling.
                int width = (int)AcadApp.MainWindow.DeviceIndependentSize.Width;
                int height = (int)AcadApp.MainWindow.DeviceIndependentSize.Height;
                // The palette takes 31.8% of the width and half the height. For example, a 1920 by
                // 1080 window gives (int)610.56 = 610 and 540.
                int cx = (int)(width * 0.318);
                int cy = (int)(height * 0.5);
                m_paletteset.Size = new System.Drawing.Size(cx, cy);
                // After sizing, the palette is docked on the left.
                m_paletteset.Dock = DockSides.Left;
            }
            else
            {
                // The toggle path: a visible palette is hidden and a hidden one is shown.
                m_paletteset.Visible = !m_paletteset.Visible;
            }
            #region 设置双缓冲
            // Only the architecture explorer's tab control is changed; the electricity explorer is
            // never touched here. This block runs on every call, including plain toggles.
            if (m_prjExplorer != null)
            {
                IntPtr gclass = m_prjExplorer.MainTabCtrl.Handle;
                // Reads the window long at index -20 (GWL_EXSTYLE in Win32) and ORs in one bit, so
                // the existing style bits are kept. Repeating the call leaves the same result.
                // Reading Handle creates the control's window if it does not exist yet.
                SetWindowLong(gclass, -20, GetWindowLong(gclass, -20) | 0x00010000L);
            }
            #endregion
        }

        /// <summary>
        /// 初始化右键菜单处理
        /// </summary>
        private static void InitContextMenu()
        {
            // The two checks are independent. A product type other than Architecture or
            // Electricity builds no menus, and the static menu fields keep whatever they held
            // before.
            if (GlobalData.CoSignProductType == ProductType.Architecture)
            {
                InitContextMenuByArchitecture();
            }
            if (GlobalData.CoSignProductType == ProductType.Electricity)
            {
                InitContextMenuByElectricity();
            }
        }

        /// <summary>
        /// 初始化右键菜单处理
        /// </summary>
        private static void InitContextMenuByArchitecture()
        {
            // One image library is shared by every menu below, and icons are looked up by file
            // name.
            ImageLibrary IMG = new ImageLibrary();

            #region 设计文件浏览器文件夹树右键菜单
            {
                // Each call replaces the strip held in the static field with a new one, so
                // handlers that read the field see the menu from the latest initialisation.
                m_menuTreeFolderDesign = new ContextMenuStrip();
                m_menuTreeFolderDesign.Items.Add("新建文件夹", IMG.GetImage("AddFolder.ico"), new EventHandler(TreeMenu_onNewFolder));
                m_menuTreeFolderDesign.Items.Add("导入文件夹", IMG.GetImage("import.ico"), new EventHandler(TreeMenu_onLeadInFolder));
                m_menuTreeFolderDesign.Items.Add("生成目录", IMG.GetImage("book.jpg"), new EventHandler(TreeMenu_onBulidDWGCatalog));
                m_menuTreeFolderDesign.Items.Add("有物料码材料输入表", IMG.GetImage("book.jpg"), new EventHandler(TreeMenu_onOpenMaterialTableUrl));
                m_menuTreeFolderDesign.Items.Add("无物料码材料输入表", IMG.GetImage("book.jpg"), new EventHandler(TreeMenu_onOpenNoCodeMaterialTableUrl));
                m_menuTreeFolderDesign.Items.Add("生成有物料码材料表", IMG.GetImage("book.jpg"), new EventHandler(TreeMenu_onBulidMaterialCatalog));
                m_menuTreeFolderDesign.Items.Add("生成无物料码材料表", IMG.GetImage("book.jpg"), new EventHandler(TreeMenu_onBulidMaterialCatalogNoCode));
                m_menuTreeFolderDesign.Items.Add("重命名", IMG.GetImage("Rename.ico"), new EventHandler(TreeMenu_onRenameFolder));
                m_menuTreeFolderDesign.Items.Add("删除", IMG.GetImage("delete.ico"), new EventHandler(TreeMenu_onDeleteFolder));
                // Adding the text "-" to a context menu strip's items produces a separator, not a
                // clickable item.
                m_menuTreeFolderDesign.Items.Add("-");
                // TreeMenu_onRefresh, TreeMenu_onOpenFolder and the two download handlers are
                // shared by the design, fetch and result tree menus.
                m_menuTreeFolderDesign.Items.Add("刷新", IMG.GetImage("Refresh.ico"), new EventHandler(TreeMenu_onRefresh));
                m_menuTreeFolderDesign.Items.Add("打开本地目录", IMG.GetImage("AddFolder.ico"), new EventHandler(TreeMenu_onOpenFolder));
                m_menuTreeFolderDesign.Items.Add("下载文件(本层)", IMG.GetImage("FolderDownload.ico"), new EventHandler(TreeMenu_Download));
                m_menuTreeFolderDesign.Items.Add("绑定下载(本层)", IMG.GetImage("BaDownload.ico"), new EventHandler(TreeMenu_onBindingDownload));
            }
            #endregion

            #region 提资文件树右键菜单
            {
                // The fetch tree menu has no create, rename or delete entries, only refresh,
                // open-folder and download actions.
                m_menuTreeFolderFetch = new ContextMenuStrip();
                m_menuTreeFolderFetch.Items.Add("刷新", IMG.GetImage("Refresh.ico"), new EventHandler(TreeMenu_onRefresh));
                m_menuTreeFolderFetch.Items.Add("打开本地目录", IMG.GetImage("AddFolder.ico"), new EventHandler(TreeMenu_onOpenFolder));
                m_menuTreeFolderFetch.Items.Add("下载文件(本层)", IMG.GetImage("FolderDownload.ico"), new EventHandler(TreeMenu_Download));
                m_menuTreeFolderFetch.Items.Add("绑定下载(本层)", IMG.GetImage("BaDownload.ico"), new EventHandler(TreeMenu_onBindingDownload));
            }
            #endregion

            #region 拆分图纸浏览器文件夹树右键菜单
            {
                m_menuTreeFolderResult = new ContextMenuStrip();
                // Plain string equality, so only the exact value "是" adds the publish-apply item
                // and its separator. This shifts later item indexes: "刷新" is at index 2 with the
                // flag and at index 0 without it.
                if (GlobalData.IsPublishApply == "是")
                {
                    m_menuTreeFolderResult.Items.Add("出图申请", IMG.GetImage("Submit2.ico"), new EventHandler(TreeMenu_PublishApply));
                    m_menuTreeFolderResult.Items.Add("-");
                }
                m_menuTreeFolderResult.Items.Add("刷新", IMG.GetImage("Refresh.ico"), new EventHandler(TreeMenu_onRefresh));
                m_menuTreeFolderResult.Items.Add("打开本地目录", IMG.GetImage("AddFolder.ico"), new EventHandler(TreeMenu_onOpenFolder));
                m_menuTreeFolderResult.Items.Add("绑定下载(本层)", IMG.GetImage("BaDownload.ico"), new EventHandler(TreeMenu_onBindingDownload));
            }
            #endregion


            #region 全部设计文件浏览右键菜单
            {
                // Item order defines position in the menu. Any code that finds an item by index
                // must allow for the optional entry added further down.
                m_menuListAllDesign = new ContextMenuStrip();
                m_menuListAllDesign.Items.Add("新建文件", IMG.GetImage("AddFile.ico"), new EventHandler(DesignListMenu_onCreateFile));
                m_menuListAllDesign.Items.Add("打开", IMG.GetImage("search.ico"), new EventHandler(DesignListMenu_onOpen));
                m_menuListAllDesign.Items.Add("删除", IMG.GetImage("delete.ico"), new EventHandler(DesignListMenu_onDelete));
                m_menuListAllDesign.Items.Add("重命名", IMG.GetImage("Rename.ico"), new EventHandler(DesignListMenu_onReName));
                m_menuListAllDesign.Items.Add("-");
                m_menuListAllDesign.Items.Add("文件上传服务器", IMG.GetImage("FileUpload.ico"), new EventHandler(DesignListMenu_Upload));
                m_menuListAllDesign.Items.Add("提交成品(所有布局)", IMG.GetImage("Submit2.ico"), new EventHandler(DesignListMenu_onAllSubmit));
                m_menuListAllDesign.Items.Add("提交成品(当前布局)", IMG.GetImage("Submit2.ico"), new EventHandler(DesignListMenu_onSubmit));
                m_menuListAllDesign.Items.Add("与历史版本比对", IMG.GetImage("compare.ico"), new EventHandler(DesignListMenu_DrawingCompare));
                if (GlobalData.IsFetchArea == "是")
                {
                    // With IsFetchArea equal to "是", "提出资料" sits at index 9 and "提出资料(审批)" at 10;
                    // without it, "提出资料(审批)" moves to index 9.
                    m_menuListAllDesign.Items.Add("提出资料", IMG.GetImage("Submit.ico"), new EventHandler(DesignListMenu_onFetch));
                }
                // The approval and share variants of fetch are always added, whatever the
                // IsFetchArea setting.
                m_menuListAllDesign.Items.Add("提出资料(审批)", IMG.GetImage("Submit.ico"), new EventHandler(DesignListMenu_onFetchAudit));
                m_menuListAllDesign.Items.Add("提出资料(共享)", IMG.GetImage("Submit.ico"), new EventHandler(DesignListMenu_onFetchShare));
                m_menuListAllDesign.Items.Add("-");
                m_menuListAllDesign.Items.Add("修改属性", IMG.GetImage("clip.ico"), new EventHandler(DesignListMenu_onModifyAttribute));
                m_menuListAllDesign.Items.Add("-");
                m_menuListAllDesign.Items.Add("释放编辑权", IMG.GetImage("unlock.ico"), new EventHandler(DesignListMenu_onReleaseEdit));
                m_menuListAllDesign.Items.Add("从服务器中获取新版", IMG.GetImage("FileDownload.ico"), new EventHandler(DesignListMenu_onGetNewVersion));
                m_menuListAllDesign.Items.Add("上载新版", IMG.GetImage("UpArrowShort.ico"), new EventHandler(DesignListMenu_onUpVersion));
                m_menuListAllDesign.Items.Add("下载文件", IMG.GetImage("FileDownload.ico"), new EventHandler(DesignListMenu_Download));
                m_menuListAllDesign.Items.Add("绑定下载", IMG.GetImage("FolderDownload2.ico"), new EventHandler(DesignListMenu_onBindingDownload));
                m_menuListAllDesign.Items.Add("查看版本", IMG.GetImage("Favorites.ico"), new EventHandler(DesignListMenu_onViewVersion));
            }
            #endregion

            #region 个人设计文件浏览右键菜单
            {
                // Mirrors the full design menu with PersonDesignListMenu handlers. It adds "修改图号"
                // and has no server-upload or fetch-approval/share entries.
                m_menuListPersonDesign = new ContextMenuStrip();
                m_menuListPersonDesign.Items.Add("新建文件", IMG.GetImage("AddFile.ico"), new EventHandler(PersonDesignListMenu_onCreateFile));
                m_menuListPersonDesign.Items.Add("打开", IMG.GetImage("search.ico"), new EventHandler(PersonDesignListMenu_onOpen));
                m_menuListPersonDesign.Items.Add("删除", IMG.GetImage("delete.ico"), new EventHandler(PersonDesignListMenu_onDelete));
                m_menuListPersonDesign.Items.Add("重命名", IMG.GetImage("Rename.ico"), new EventHandler(PersonDesignListMenu_onReName));
                m_menuListPersonDesign.Items.Add("修改图号", IMG.GetImage("Submit2.ico"), new EventHandler(PersonDesignListMenu_onModifyNumber));
                m_menuListPersonDesign.Items.Add("-");
                m_menuListPersonDesign.Items.Add("提交成品(所有布局)", IMG.GetImage("Submit2.ico"), new EventHandler(PersonDesignListMenu_onAllSubmit));
                m_menuListPersonDesign.Items.Add("提交成品(当前布局)", IMG.GetImage("Submit2.ico"), new EventHandler(PersonDesignListMenu_onSubmit));
                m_menuListPersonDesign.Items.Add("与历史版本比对", IMG.GetImage("compare.ico"), new EventHandler(PersonDesignListMenu_DrawingCompare));
                if (GlobalData.IsFetchArea == "是")
                {
                    // Same optional entry as in the design menu; when present it also lands at
                    // index 9.
                    m_menuListPersonDesign.Items.Add("提出资料", IMG.GetImage("Submit.ico"), new EventHandler(PersonDesignListMenu_onFetch));
                }
                m_menuListPersonDesign.Items.Add("-");
                m_menuListPersonDesign.Items.Add("修改属性", IMG.GetImage("clip.ico"), new EventHandler(PersonDesignListMenu_onModifyAttribute));
                m_menuListPersonDesign.Items.Add("-");
                m_menuListPersonDesign.Items.Add("释放编辑权", IMG.GetImage("unlock.ico"), new EventHandler(PersonDesignListMenu_onReleaseEdit));
                m_menuListPersonDesign.Items.Add("从服务器中获取新版", IMG.GetImage("FileDownload.ico"), new EventHandler(PersonDesignListMenu_onGetNewVersion));
                m_menuListPersonDesign.Items.Add("上载新版", IMG.GetImage("UpArrowShort.ico"), new EventHandler(PersonDesignListMenu_onUpVersion));
                m_menuListPersonDesign.Items.Add("下载文件", IMG.GetImage("FileDownload.ico"), new EventHandler(PersonDesignListMenu_Download));
                m_menuListPersonDesign.Items.Add("绑定下载", IMG.GetImage("FolderDownload2.ico"), new EventHandler(PersonDesignListMenu_onBindingDownload));
                m_menuListPersonDesign.Items.Add("查看版本", IMG.GetImage("Favorites.ico"), new EventHandler(PersonDesignListMenu_onViewVersion));
            }
            #endregion

            #region 提资文件浏览右键菜单
            {
                m_menuListFetch = new ContextMenuStrip();
                // The fetch list menu reuses the design list handlers for getting new versions,
                // downloading and viewing versions.
                m_menuListFetch.Items.Add("引用图纸", IMG.GetImage("Submit.ico"), new EventHandler(DesignListMenu_onRef));
                m_menuListFetch.Items.Add("-");
                m_menuListFetch.Items.Add("从服务器中获取新版", IMG.GetImage("FileDownload.ico"), new EventHandler(DesignListMenu_onGetNewVersion));
                m_menuListFetch.Items.Add("下载文件", IMG.GetImage("FileDownload.ico"), new EventHandler(DesignListMenu_Download));
                m_menuListFetch.Items.Add("查看版本", IMG.GetImage("Favorites.ico"), new EventHandler(DesignListMenu_onViewVersion));
                m_menuListFetch.Items.Add("绑定下载", IMG.GetImage("FolderDownload2.ico"), new EventHandler(DesignListMenu_onBindingDownload));
            }
            #endregion

            #region 拆分图纸浏览右键菜单
            {
                // The result list menu uses the WithResult and Result variants of the download,
                // binding-download, version and attribute handlers, not the design list ones.
                m_menuListResult = new ContextMenuStrip();
                m_menuListResult.Items.Add("发起校审", IMG.GetImage("Submit2.ico"), new EventHandler(DesignListMenu_OnAuditSubmit));
                m_menuListResult.Items.Add("发起设计变更", IMG.GetImage("Submit.ico"), new EventHandler(DesignListMenu_OnDesignChangeSubmit));
                m_menuListResult.Items.Add("提交会签", IMG.GetImage("Submit2.ico"), new EventHandler(DesignListMenu_onCoSignSubmit));
                m_menuListResult.Items.Add("附加流程", IMG.GetImage("Submit2.ico"), new EventHandler(DesignListMenu_OnAttachAuditSubmit));
                m_menuListResult.Items.Add("提交打印", IMG.GetImage("Print.gif"), new EventHandler(DesignListMenu_onSubmitPlot));
                m_menuListResult.Items.Add("修改属性", IMG.GetImage("clip.ico"), new EventHandler(ResultListMenu_onModifyAttribute));
                m_menuListResult.Items.Add("下载文件", IMG.GetImage("FileDownload.ico"), new EventHandler(DesignListMenu_DownloadWithResult));
                m_menuListResult.Items.Add("绑定下载", IMG.GetImage("FolderDownload2.ico"), new EventHandler(DesignListMenu_onBindingDownloadWithResult));
                m_menuListResult.Items.Add("删除/撤销", IMG.GetImage("delete.ico"), new EventHandler(DesignListMenu_onSubmitSplitDeleteDrawing));
                m_menuListResult.Items.Add("撤销快捷流程", IMG.GetImage("revert.png"), new EventHandler(DesignListMenu_onQuickProcessRevert));
                m_menuListResult.Items.Add("查看版本", IMG.GetImage("Favorites.ico"), new EventHandler(DesignListMenu_onViewVersionResult));
                m_menuListResult.Items.Add("定位设计原图", IMG.GetImage("PosFile.ico"), new EventHandler(DesignListMenu_onResultPosDrawing));
                m_menuListResult.Items.Add("-");
                m_menuListResult.Items.Add("导入本地文件", IMG.GetImage("AddFile.ico"), new EventHandler(DesignListMenu_onImportLocalFiles));
                m_menuListResult.Items.Add("文件升版", IMG.GetImage("UpLoad.ico"), new EventHandler(DesignListMenu_onUpgradedVersion));
            }
            #endregion

            #region 拆分图纸浏览右键菜单
            {
                // A separate split-list menu with its own SpiltListMenu handlers, although its
                // region title matches the one above. It also lacks plot submission, import and
                // version upgrade.
                m_menuSpiltListResult = new ContextMenuStrip();
                m_menuSpiltListResult.Items.Add("查看PDF", IMG.GetImage("search.ico"), new EventHandler(SpiltListMenu_OnCheckPDF));
                m_menuSpiltListResult.Items.Add("发起校审", IMG.GetImage("Submit2.ico"), new EventHandler(SpiltListMenu_OnAuditSubmit));
                m_menuSpiltListResult.Items.Add("发起设计变更", IMG.GetImage("Submit.ico"), new EventHandler(SpiltListMenu_OnDesignChangeSubmit));
                m_menuSpiltListResult.Items.Add("附加流程", IMG.GetImage("Submit2.ico"), new EventHandler(SpiltListMenu_OnAttachAuditSubmit));
                m_menuSpiltListResult.Items.Add("提交会签", IMG.GetImage("Submit2.ico"), new EventHandler(SpiltListMenu_OnCoSignSubmit));
                m_menuSpiltListResult.Items.Add("下载文件", IMG.GetImage("FileDownload.ico"), new EventHandler(SpiltListMenu_DownloadWithResult));
                m_menuSpiltListResult.Items.Add("绑定下载", IMG.GetImage("FolderDownload2.ico"), new EventHandler(SpiltListMenu_onBindingDownloadWithResult));
                m_menuSpiltListResult.Items.Add("删除/撤销", IMG.GetImage("delete.ico"), new EventHandler(SpiltListMenu_onSubmitSplitDeleteDrawing));
                m_menuSpiltListResult.Items.Add("查看版本", IMG.GetImage("Favorites.ico"), new EventHandler(SpiltListMenu_onViewVersionResult));
                m_menuSpiltListResult.Items.Add("定位设计原图", IMG.GetImage("PosFile.ico"), new EventHandler(SpiltListMenu_onResultPosDrawing));
            }
            #endregion

            #region 校审清单浏览右键菜单
            {
                // The audit list menu has two items: run audit and view.
                m_menuListAudit = new ContextMenuStrip();
                m_menuListAudit.Items.Add("执行校审", IMG.GetImage("Submit2.ico"), new EventHandler(AuditListMenu_onAuditSubmit));
                m_menuListAudit.Items.Add("查看", IMG.GetImage("search.ico"), new EventHandler(AuditListMenu_onAuditView));
            }
            #endregion

            #region 校审清单图纸浏览右键菜单
            {
                // The audit drawing menu holds only the locate-original-drawing action.
                m_menuDrawingAudit = new ContextMenuStrip();
                m_menuDrawingAudit.Items.Add("定位设计原图", IMG.GetImage("PosFile.ico"), new EventHandler(TvAuditDrawing_ResultPosDrawing));
            }
            #endregion

            #region 存档文件浏览右键菜单
            {
                // Four actions for shared files: open the local folder, view the form, open the
                // file and download.
                m_menuListShare = new ContextMenuStrip();
                m_menuListShare.Items.Add("打开本地目录", IMG.GetImage("AddFolder.ico"), new EventHandler(ShareTreeMenu_onOpenFolder));
                m_menuListShare.Items.Add("查看表单", IMG.GetImage("Favorites.ico"), new EventHandler(ShareTreeMenu_onCheckProcess));
                m_menuListShare.Items.Add("打开文件", IMG.GetImage("search.ico"), new EventHandler(ShareTreeMenu_onAuditView));
                m_menuListShare.Items.Add("下载", IMG.GetImage("Submit2.ico"), new EventHandler(ShareTreeMenu_indingDownload));
            }
            #endregion

            #region 打印文件浏览右键菜单
            {
                m_menuListPrint = new ContextMenuStrip();
                // The print list menu offers only PDF viewing.
                m_menuListPrint.Items.Add("查看PDF", IMG.GetImage("search.ico"), new EventHandler(PrintListMenu_OnCheckFile));
            }
            #endregion

            #region 消息列表右键菜单
            {
                m_menuMessageList = new ContextMenuStrip();
                // The message list menu holds a single refresh item.
                m_menuMessageList.Items.Add("刷新", IMG.GetImage("Refresh.ico"), new EventHandler(MessageListMenu_OnUpdate));
            }
            #endregion
        }
    }
}
