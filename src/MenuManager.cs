/*
 * Builds the plug-in's ZWCAD interface: a docked toolbar of command buttons and a pulldown menu on
 * the menu bar, each entry running a command string when picked. AddToolBar deletes any toolbar
 * with either of its two names, creates a new one and appends buttons in order. While doing so it
 * records separator positions in ToolBarHelper entries, and it inserts the separators only after
 * all buttons exist. The toolbar and menu it creates are kept in static properties, so
 * ShowOrHideToolbar can build the toolbar on first use and toggle it later, and AddMenu can skip
 * re-adding a menu that is still present.
 */
using CADBase;
using MelleRia.Cad.Common;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZWCAD;
using ZwSoft.ZwCAD.Geometry;

namespace MelleRia.Cad.PlugIn
{
    /// <summary>
    /// CAD工具栏菜单管理类
    /// </summary>
    public class MenuManager
    {
        #region 字段和属性
        /// <summary>
        /// Assigned by AddToolBar, tested for null and toggled by ShowOrHideToolbar, and extended
        /// by CreateToolbarItem; it stays null until AddToolBar has created the toolbar.
        /// </summary>
        public static ZWCAD.ZcadToolbar m_AuditMarkToolbar { get; set; }//工具栏
        /// <summary>
        /// Set by AddMenu and compared against the group's current menus on later calls, so the
        /// same menu is not inserted twice.
        /// </summary>
        private static ZWCAD.ZcadPopupMenu MelleRiaMenu { get; set; }//菜单
        /// <summary>
        /// Ends with a backslash so icon file names can be appended directly, as CreateToolbarItem
        /// does.
        /// </summary>
        private static readonly string BmpFolderPath;//BMP文件夹路径
        #endregion

        #region 构造函数
        static MenuManager()
        {
            BmpFolderPath = string.Empty;
            // Forward slashes become backslashes, so a resource path such as C:/Res/ yields
            // C:\Res\BMP\. Nothing is inserted before BMP, so the resource path must already end
            // with a separator.
            string strProgramResourcePath = GlobalData.g_strProgramResourcePath.Replace("/", @"\");
            BmpFolderPath = strProgramResourcePath + @"BMP\";
        }
        #endregion

        #region 方法
        #region 工具栏
        /// <summary>
        /// 添加工具栏
        /// </summary>
        public static void AddToolBar()
        {
            try
            {
                var items = CADBase.CadApp.MenuGroups.Item("ZWCAD").Toolbars;
                //移除旧工具栏
                foreach (ZWCAD.ZcadToolbar item in items)
                {
                    // Any toolbar with either name is deleted before a new one is added, so
                    // calling this again does not leave duplicate toolbars.
                    if (item.Name.Equals("协同批注工具条") || item.Name.Equals("红线批注"))
                    { item.Delete(); }
                }

                // Assigned before any button is added; if a later step throws, the catch block
                // runs but this property keeps the partly built toolbar.
                m_AuditMarkToolbar = CADBase.CadApp.MenuGroups.Item("ZWCAD").Toolbars.Add("红线批注");
                List<ToolBarHelper> toolList = new List<ToolBarHelper>();
                // Counts separators recorded so far; each AddBarHelper call passes the current
                // value and then increments it, giving 0, 1, 2 and 3 for the four separators.
                int nID = 0;
                string _strProgramResourcePath = GlobalData.g_strProgramResourcePath.Replace("/", @"\");
                ZWCAD.ZcadToolbarItem button = null;
                // Each button goes at Count + 1, the position just after the last existing item.
                // The trailing space in the macro acts as Enter, so the command runs as soon as
                // the button is picked.
                button = ((IZcadToolbar)m_AuditMarkToolbar).AddToolbarButton(m_AuditMarkToolbar.Count + 1, "添加批注", "添加框选批注", "CoGwAddAuditMark ", false);
                // The first bitmap is the small icon and the second the large one; some later
                // buttons pass the same file for both.
                button.SetBitmaps(_strProgramResourcePath + @"BMP\AddMark_16.bmp", _strProgramResourcePath + @"BMP\AddMark_32.bmp");

                button = ((IZcadToolbar)m_AuditMarkToolbar).AddToolbarButton(m_AuditMarkToolbar.Count + 1, "引线批注", "添加引线方式批注", "CoGwAddLeaderAuditMark ", false);
                button.SetBitmaps(_strProgramResourcePath + @"BMP\AddLeaderMark_16.bmp", _strProgramResourcePath + @"BMP\AddLeaderMark_32.bmp");

                button = ((IZcadToolbar)m_AuditMarkToolbar).AddToolbarButton(m_AuditMarkToolbar.Count + 1, "框选引线批注", "添加框选引线方式批注", "CoGwAddFrameLeaderAuditMark ", false);
                button.SetBitmaps(_strProgramResourcePath + @"BMP\AddRectLeaderMark_16.bmp", _strProgramResourcePath + @"BMP\AddRectLeaderMark_32.bmp");

                button = ((IZcadToolbar)m_AuditMarkToolbar).AddToolbarButton(m_AuditMarkToolbar.Count + 1, "加载批注", "加载并初始化所有批注", "CoGwLoadAuditMark ", false);
                button.SetBitmaps(_strProgramResourcePath + @"BMP\LoadMark_16.bmp", _strProgramResourcePath + @"BMP\LoadMark_32.bmp");

                button = ((IZcadToolbar)m_AuditMarkToolbar).AddToolbarButton(m_AuditMarkToolbar.Count + 1, "复制批注", "复制选中批注", "CoGwCopyAuditMark ", false);
                button.SetBitmaps(_strProgramResourcePath + @"BMP\CopyMark_16.bmp", _strProgramResourcePath + @"BMP\CopyMark_32.bmp");
                //添加分割线
                AddBarHelper(m_AuditMarkToolbar.Count + 1, nID++, ref toolList);

                button = ((IZcadToolbar)m_AuditMarkToolbar).AddToolbarButton(m_AuditMarkToolbar.Count + 1, "清理批注", "从当前图纸中清理所有批注", "CoGwRemoveAuditMark ", false);
                button.SetBitmaps(_strProgramResourcePath + @"BMP\RemoveMark_16.bmp", _strProgramResourcePath + @"BMP\RemoveMark_32.bmp");

                button = ((IZcadToolbar)m_AuditMarkToolbar).AddToolbarButton(m_AuditMarkToolbar.Count + 1, "显示批注信息", "显示批注信息面板", "CoGwMarkInfoShow ", false);
                button.SetBitmaps(_strProgramResourcePath + @"BMP\InfoMarkShow_16.bmp", _strProgramResourcePath + @"BMP\InfoMarkShow_32.bmp");
                //添加分割线
                AddBarHelper(m_AuditMarkToolbar.Count + 1, nID++, ref toolList);

                button = ((IZcadToolbar)m_AuditMarkToolbar).AddToolbarButton(m_AuditMarkToolbar.Count + 1, "显示协同信息", "显示批注协同面板", "CoGwPalette ", false);
                button.SetBitmaps(_strProgramResourcePath + @"BMP\InfoShow_16.bmp", _strProgramResourcePath + @"BMP\InfoShow_32.bmp");

                button = ((IZcadToolbar)m_AuditMarkToolbar).AddToolbarButton(m_AuditMarkToolbar.Count + 1, "一键改图(当前布局)", "当前图纸一键修改当前布局", "CoGwConvenientModifyDrawingSingleLayout ", false);
                button.SetBitmaps(_strProgramResourcePath + @"BMP\FastSubmitSingleLayout_16.bmp", _strProgramResourcePath + @"BMP\FastSubmitSingleLayout_32.bmp");

                button = ((IZcadToolbar)m_AuditMarkToolbar).AddToolbarButton(m_AuditMarkToolbar.Count + 1, "一键改图(所有布局)", "当前图纸一键修改所有布局", "CoGwConvenientModifyDrawingMultipleLayout ", false);
                button.SetBitmaps(_strProgramResourcePath + @"BMP\FastSubmitMultipleLayout_16.bmp", _strProgramResourcePath + @"BMP\FastSubmitMultipleLayout_32.bmp");

                button = ((IZcadToolbar)m_AuditMarkToolbar).AddToolbarButton(m_AuditMarkToolbar.Count + 1, "快捷流程", "快捷流程", "CoGwQuickSubmitProcess ", false);
                // This button reuses the single-layout icons of the button two places before it.
                button.SetBitmaps(_strProgramResourcePath + @"BMP\FastSubmitSingleLayout_16.bmp", _strProgramResourcePath + @"BMP\FastSubmitSingleLayout_32.bmp");
                //添加分割线
                AddBarHelper(m_AuditMarkToolbar.Count + 1, nID++, ref toolList);

                // Purge is a built-in CAD command, not one of the CoGw commands used by the other
                // buttons.
                button = ((IZcadToolbar)m_AuditMarkToolbar).AddToolbarButton(m_AuditMarkToolbar.Count + 1, "清理", "清理", "Purge ", false);
                button.SetBitmaps(_strProgramResourcePath + @"BMP\Purge.bmp", _strProgramResourcePath + @"BMP\Purge.bmp");

                button = ((IZcadToolbar)m_AuditMarkToolbar).AddToolbarButton(m_AuditMarkToolbar.Count + 1, "批量打印", "批量打印", "CoGwBatchTempDwgingPlot ", false);
                button.SetBitmaps(_strProgramResourcePath + @"BMP\BatchPloting.bmp", _strProgramResourcePath + @"BMP\BatchPloting.bmp");

                button = ((IZcadToolbar)m_AuditMarkToolbar).AddToolbarButton(m_AuditMarkToolbar.Count + 1, "合并PDF", "合并PDF", "CoGwPdfMerge ", false);
                button.SetBitmaps(_strProgramResourcePath + @"BMP\MergePDF.bmp", _strProgramResourcePath + @"BMP\MergePDF.bmp");
                //加载分割条
                AddBarHelper(m_AuditMarkToolbar.Count + 1, nID++, ref toolList);

                button = ((IZcadToolbar)m_AuditMarkToolbar).AddToolbarButton(m_AuditMarkToolbar.Count + 1, "插入图框", "插入图框", "CoGwComboTemplate ", false);
                button.SetBitmaps(_strProgramResourcePath + @"BMP\InsertFrame_16.bmp", _strProgramResourcePath + @"BMP\InsertFrame_32.bmp");

                // Separators are inserted only after every button exists, using positions recorded
                // while the buttons were being added.
                if (toolList.Count > 0)
                {
                    foreach (var item in toolList)
                    {
                        // Each inserted separator shifts the items after it by one, so the
                        // recorded position is moved on by the number of separators inserted
                        // before it. For example, after five buttons the first separator is
                        // recorded as Index 6, Count 0 and goes to 6. After two more buttons the
                        // second is recorded as Index 8, Count 1 and goes to 9, because the first
                        // separator now sits ahead of it. This relies on the list being in the
                        // order the separators were recorded.
                        int index = item.Index + item.Count;
                        m_AuditMarkToolbar.AddSeparator(index);
                    }
                }

                // Docks the new toolbar on the left and makes it visible, so the first
                // ShowOrHideToolbar call shows it rather than toggling it.
                m_AuditMarkToolbar.Dock(ZWCAD.ZcToolbarDockStatus.zcToolbarDockLeft);
                m_AuditMarkToolbar.Visible = true;
            }
            catch (Exception)
            {
                // Any failure while building the toolbar is written to the active document's
                // command line rather than rethrown.
                ZwSoft.ZwCAD.EditorInput.Editor ed = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
                ed.WriteMessage("加载工具栏出错……");
            }
        }
        /// <summary>
        /// 分割用
        /// </summary>
        /// <param name="index"></param>
        /// <param name="count"></param>
        /// <param name="toolList"></param>
        public static void AddBarHelper(int index, int count, ref List<ToolBarHelper> toolList)
        {
            // Records where a separator belongs: index is the toolbar position when it was
            // recorded, and count is how many separators were recorded before it. AddToolBar adds
            // the two together when inserting.
            ToolBarHelper barHeler = new ToolBarHelper();
            barHeler.Index = index;
            barHeler.Count = count;
            toolList.Add(barHeler);
        }

        /// <summary>
        /// 创建工具栏按钮
        /// </summary>
        /// <param name="name"></param>
        /// <param name="helpString"></param>
        /// <param name="commandText"></param>
        /// <param name="smallIconName"></param>
        /// <param name="largeIconName"></param>
        private static void CreateToolbarItem(string name, string helpString, string commandText, string smallIconName, string largeIconName)
        {
            // Trims the command text and appends exactly one space, so callers need not supply the
            // trailing space that the buttons in AddToolBar include. Icon names are resolved
            // against BmpFolderPath, and m_AuditMarkToolbar must already have been set by
            // AddToolBar.
            ZWCAD.ZcadToolbarItem button = ((IZcadToolbar)m_AuditMarkToolbar).AddToolbarButton(m_AuditMarkToolbar.Count + 1, name, helpString, commandText.Trim() + " ", false);
            button.SetBitmaps(BmpFolderPath + smallIconName, BmpFolderPath + largeIconName);
        }
        /// <summary>
        /// 显示或隐藏工具条
        /// </summary>
        public static void ShowOrHideToolbar()
        {
            try
            {
                // The first call builds the toolbar, which AddToolBar leaves visible; later calls
                // only flip Visible.
                if (m_AuditMarkToolbar == null)
                {
                    MenuManager.AddToolBar();
                    // Still null only if AddToolBar failed before creating the toolbar, because
                    // AddToolBar's own catch block swallows the exception.
                    if (m_AuditMarkToolbar == null)
                    {
                        MessageBox.Show("加载工具条失败");
                        return;
                    }
                }
                else if (m_AuditMarkToolbar != null)
                {
                    m_AuditMarkToolbar.Visible = !m_AuditMarkToolbar.Visible;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("加载工具条异常：" + ex.Message);
            }
        }
        #endregion
        #region 右键菜单

        /// <summary>
        /// 添加菜单
        /// </summary>
        public static void AddMenu()
        {
            try
            {
                #region 菜单
                ZWCAD.ZcadMenuGroups zcMenuGroups = (ZWCAD.ZcadMenuGroups)ZwSoft.ZwCAD.ApplicationServices.Application.MenuGroups;
                ZWCAD.ZcadMenuBar MenuBar = (ZWCAD.ZcadMenuBar)(ZwSoft.ZwCAD.ApplicationServices.Application.MenuBar);
                // On a repeat call the stored menu is looked for among the first menu group's
                // menus. If it is still there nothing is added; if it is gone, a new menu is built
                // below.
                if (MelleRiaMenu != null)
                {
                    bool menuExist = false;
                    foreach (object item in zcMenuGroups.Item(0).Menus)
                    {
                        if (item.Equals(MelleRiaMenu))
                        {
                            menuExist = true;
                            break;
                        }
                    }

                    if (menuExist)
                    {
                        return;
                    }
                }


                // Menus.Add on the first menu group creates the pulldown. Each item below is
                // appended at Count + 1, so the order here is the order in the menu.
                MelleRiaMenu = zcMenuGroups.Item(0).Menus.Add("金慧协同设计(&G)");
                ZWCAD.ZcadPopupMenu PopupMenu = MelleRiaMenu;

                ZWCAD.ZcadPopupMenuItem item2 = PopupMenu.AddMenuItem(PopupMenu.Count + 1, "显示/隐藏面板(&P)", "CoGwPalette ");

                // The toolbar toggle entry appears only for this product type from GlobalData; for
                // other types the panel entry is followed directly by the separator.
                if (GlobalData.CoSignProductType == ProductType.ProductType_HongXian)
                {
                    ZWCAD.ZcadPopupMenuItem item3 = PopupMenu.AddMenuItem(PopupMenu.Count + 1, "显示/隐藏红线批注工具条(&HP)", "CoGwHXToolBar ");
                }

                ZWCAD.ZcadPopupMenuItem item4 = PopupMenu.AddSeparator(PopupMenu.Count + 1);

                ZWCAD.ZcadPopupMenuItem item5 = PopupMenu.AddMenuItem(PopupMenu.Count + 1, "登录/切换(&L)", "CoGwLogin ");

                ZWCAD.ZcadPopupMenuItem itemset = PopupMenu.AddMenuItem(PopupMenu.Count + 1, "本地设置(&C)", "CoGwConfig ");

                ZWCAD.ZcadPopupMenuItem item6 = PopupMenu.AddSeparator(PopupMenu.Count + 1);


                ZWCAD.ZcadPopupMenuItem item7 = PopupMenu.AddMenuItem(PopupMenu.Count + 1, "插入图框(&I)", "CoGwComboTemplate ");

                ZWCAD.ZcadPopupMenuItem item8 = PopupMenu.AddMenuItem(PopupMenu.Count + 1, "修改属性(&E)", "CoGwEdit ");

                ZWCAD.ZcadPopupMenuItem item9 = PopupMenu.AddMenuItem(PopupMenu.Count + 1, "批量修改属性(&PE)", "CoGwBatchEdit ");

                ZWCAD.ZcadPopupMenuItem item10 = PopupMenu.AddSeparator(PopupMenu.Count + 1);


                ZWCAD.ZcadPopupMenuItem itemFrame = PopupMenu.AddMenuItem(PopupMenu.Count + 1, "图框管理(&FM)", "CoGwFrameManage ");

                ZWCAD.ZcadPopupMenuItem itemFrameMake = PopupMenu.AddMenuItem(PopupMenu.Count + 1, "图框制作(&FMK)", "CoGwMakingFrameShow ");

                ZWCAD.ZcadPopupMenuItem itemFrameDrawList = PopupMenu.AddMenuItem(PopupMenu.Count + 1, "图纸目录(&ML)", "CoGwInsertDrawList ");

                ZWCAD.ZcadPopupMenuItem itemFrameReplace = PopupMenu.AddMenuItem(PopupMenu.Count + 1, "图框替换(&R)", "CoGwFrameReplace ");

                ZWCAD.ZcadPopupMenuItem itemFrameReplacebase = PopupMenu.AddMenuItem(PopupMenu.Count + 1, "图框替换属性拾取配置(&AP)", "CoGwAttPickupPlan ");

                ZWCAD.ZcadPopupMenuItem item11 = PopupMenu.AddMenuItem(PopupMenu.Count + 1, "图纸拆分(&S)", "CoGwSplit ");

                ZWCAD.ZcadPopupMenuItem item12 = PopupMenu.AddMenuItem(PopupMenu.Count + 1, "图层插入引用(&L)", "InserObjectByLayer ");

                ZWCAD.ZcadPopupMenuItem item13 = PopupMenu.AddSeparator(PopupMenu.Count + 1);


                ZWCAD.ZcadPopupMenuItem itemLayerCheck = PopupMenu.AddMenuItem(PopupMenu.Count + 1, "图层校验(&M)", "CoGwLayerMatch ");

                ZWCAD.ZcadPopupMenuItem itemLayer = PopupMenu.AddMenuItem(PopupMenu.Count + 1, "标准图层管理(&B)", "CoGwLayerManager ");

                ZWCAD.ZcadPopupMenuItem itemXrefLayer = PopupMenu.AddMenuItem(PopupMenu.Count + 1, "引用图层管理(&X)", "CoGwLayerXrefManager ");

                ZWCAD.ZcadPopupMenuItem itemLayerHideShow = PopupMenu.AddMenuItem(PopupMenu.Count + 1, "参照隐藏物体查看(&H)", "CoGwXRefHideLayerShow ");

                ZWCAD.ZcadPopupMenuItem itemLayerPK = PopupMenu.AddMenuItem(PopupMenu.Count + 1, "批量参照图层管理(&O)", "CoGwlayerBatchOperation ");

                ZWCAD.ZcadPopupMenuItem itemLayerTrans = PopupMenu.AddMenuItem(PopupMenu.Count + 1, "图元图层转换(&PL)", "CoGwLayerTrans ");

                ZWCAD.ZcadPopupMenuItem item14 = PopupMenu.AddSeparator(PopupMenu.Count + 1);

                ZWCAD.ZcadPopupMenuItem item15 = PopupMenu.AddMenuItem(PopupMenu.Count + 1, "打印机直送(&PP)", "CoGwDwgingPlotByMachine ");

                ZWCAD.ZcadPopupMenuItem item16 = PopupMenu.AddMenuItem(PopupMenu.Count + 1, "批量过程图导出(&BP)", "CoGwBatchTempDwgingPlot ");

                ZWCAD.ZcadPopupMenuItem item17 = PopupMenu.AddMenuItem(PopupMenu.Count + 1, "打印配置(&PC)", "CoGwPlotConfig ");

                ZWCAD.ZcadPopupMenuItem item18 = PopupMenu.AddMenuItem(PopupMenu.Count + 1, "自动更新(&U)", "CoGwUpdate ");

                ZWCAD.ZcadPopupMenuItem item19 = PopupMenu.AddSeparator(PopupMenu.Count + 1);


                ZWCAD.ZcadPopupMenuItem item20 = PopupMenu.AddMenuItem(PopupMenu.Count + 1, "关于 金慧协同设计(&A)", "CoGwAbout ");


                // The menu exists in the group before this call but is not yet on the bar.
                // Inserting it at MenuBar.Count - 1 places it before the last menu already on the
                // bar.
                MelleRiaMenu.InsertInMenuBar(MenuBar.Count - 1);
                #endregion
            }
            catch (Exception ex)
            {
                MessageBox.Show("加载菜单异常：" + ex.Message);
            }
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Holds one separator position for AddToolBar: Index is the toolbar position when the
    /// separator was recorded, and Count is the number of separators recorded before it.
    /// </summary>
    public class ToolBarHelper
    {
        public int Index { get; set; }
        public int Count { get; set; }
    }
}
