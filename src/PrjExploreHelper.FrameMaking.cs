/*
 * Drives a palette workflow that turns drawn geometry into a title-frame block.
 * InitMakingFramePalette builds the FrameMakingTool panel and wires its buttons to static
 * handlers, which all act on the active ZWCAD document and show any exception in a message box.
 * The selection step writes the windowed geometry to a temporary DWG, opens it, prefixes text
 * styles with GW_, makes layer GW_TK and text style GW_ATT current, and moves the geometry onto
 * GW_TK. The attribute step places centred attribute definitions in the GW_ATT style, so that
 * style must already exist in the active drawing. The block step turns a window selection,
 * attribute definitions included, into a block whose name contains _GW, inserts it with attribute
 * references, erases the originals and queues PURGE.
 */
using MelleRiaExtent.MiddlewareZW21X64;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MelleRia.Cad.Common;
using MelleRia.Cad.DataInteraction;
using MelleRia.Cad.ResourceDialog;
using MelleRia.Common.Base;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.Windows;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace MelleRia.Cad.PlugIn
{
    /// <summary>
    /// 项目资源管理命令集（窗口）
    /// </summary>
    public partial class PrjExploreHelper
    {
        /// <summary>
        /// 资源目录管理对话框
        /// </summary>
        public static PaletteSet m_paletteset;
        /// <summary>
        /// Static, so one PrjExplorer instance is shared by every member of this partial class for
        /// as long as the plug-in is loaded.
        /// </summary>
        public static PrjExplorer m_prjExplorer;
        /// <summary>
        /// 电气项目资源管理命令集（窗口）
        /// </summary>
        public static PrjExplorerElectricity m_prjExplorerElectricity;
        /// <summary>
        /// 项目详情
        /// </summary>
        public static PaletteSet m_PrjDetails_PaletteSet;
        /// <summary>
        /// Static ProjectDetails instance, shared in the same way as the palette fields above.
        /// </summary>
        public static ProjectDetails m_ProDetail;
        public static string m_userID;  //记录当前登录用户
        /// <summary>
        /// Static reference to the FrameManageDlg window, kept so the same instance can be reached
        /// from any handler.
        /// </summary>
        public static FrameManageDlg m_FrameManage;
        /// <summary>
        /// Static BatchAttburiteModefiyManage instance, shared across the partial class.
        /// </summary>
        public static BatchAttburiteModefiyManage m_BatchAttburiteModefiyManage;
        /// <summary>
        /// Static BatchTempDwgingPlotManage instance, shared across the partial class.
        /// </summary>
        public static BatchTempDwgingPlotManage m_BatchTempDwgingPlotManage;

        public static ContextMenuStrip m_menuTreeFolderDesign;  //设计资源 树菜单
        public static ContextMenuStrip m_menuTreeFolderFetch;  //领取文件 树菜单
        public static ContextMenuStrip m_menuTreeFolderResult;  //成果文件 树菜单
        public static ContextMenuStrip m_menuListAllDesign;  //设计资源 全部 列表 菜单
        public static ContextMenuStrip m_menuListPersonDesign;  //设计资源 个人 列表 菜单
        public static ContextMenuStrip m_menuListFetch;  //领取
        public static ContextMenuStrip m_menuListResult;  //成果文件
        public static ContextMenuStrip m_menuSpiltListResult;  //成果文件 列表
        public static ContextMenuStrip m_menuListAudit;  //校审文件
        public static ContextMenuStrip m_menuDrawingAudit;  //校审图纸
        public static ContextMenuStrip m_menuListShare;  //共享资料 列表 菜单
        public static ContextMenuStrip m_menuListPrint;  //晒图申请 列表 菜单
        public static ContextMenuStrip m_menuMessageList;  //消息列表菜单
        public static ContextMenuStrip m_menuHX;
        /// <summary>
        /// Declares the user32 GetWindowLong entry, which reads a window attribute chosen by nIndex
        /// from a window handle.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        private static extern long GetWindowLong(IntPtr hWnd, int nIndex);
        /// <summary>
        /// Declares the user32 SetWindowLong entry, which writes the window attribute chosen by
        /// nIndex and returns the previous value.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern long SetWindowLong(IntPtr hWnd, int nIndex, long dwNewLong);

        /// <summary>
        /// 初始化图框制作面板
        /// </summary>
        internal static void InitMakingFramePalette()
        {
            // A new panel is built on each call, so the handlers below are attached to this fresh
            // instance and not to any earlier one.
            m_FrameMaking = new FrameMakingTool();

            // The five workflow buttons each get their own handler: check, select, add attribute,
            // make block, save.
            m_FrameMaking.bt_CheckDwg.Click += new EventHandler(button_CheckDwg_click);
            m_FrameMaking.bt_SelNeedObj.Click += new EventHandler(button_SelNeedObj_click);
            m_FrameMaking.bt_AddAtt.Click += new EventHandler(button_AddAtt_click);
            m_FrameMaking.bt_MakingBlock.Click += new EventHandler(button_MakingBlock_click);
            m_FrameMaking.bt_SaveFile.Click += new EventHandler(button_SaveFile_click);
            // The eight helper buttons share one handler; it receives the clicked button as
            // sender.
            m_FrameMaking.bt_Dim.Click += new EventHandler(button_Assist_click);
            m_FrameMaking.bt_Explod.Click += new EventHandler(button_Assist_click);
            m_FrameMaking.bt_Scale.Click += new EventHandler(button_Assist_click);
            m_FrameMaking.bt_ModefiyBlkRec.Click += new EventHandler(button_Assist_click);
            m_FrameMaking.bt_Purge.Click += new EventHandler(button_Assist_click);
            m_FrameMaking.bt_Bedit.Click += new EventHandler(button_Assist_click);
            m_FrameMaking.bt_Stretch.Click += new EventHandler(button_Assist_click);
            m_FrameMaking.bt_Move.Click += new EventHandler(button_Assist_click);

            // Shown only after every handler is attached, so no click can arrive before its
            // handler exists.
            m_FrameMaking.Show();
        }

        //检查图纸单位
        private static void button_CheckDwg_click(object sender, EventArgs e)
        {
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                // With no drawing open there is no editor or database to work on, so the user is
                // told and nothing else runs.
                if (doc == null)
                {
                    System.Windows.Forms.MessageBox.Show("当前未开启任何文档！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                // Focus goes back to the drawing window so that the command sent next is taken by
                // that document and not by the panel.
                CADBase.SetFocus(doc.Window.Handle);
                // The trailing space acts as Enter; SendStringToExecute queues the command, so it
                // runs after this handler has returned and its errors are not caught here.
                Application.DocumentManager.MdiActiveDocument.SendStringToExecute("CoGwFrameMakingCheck ", true, false, true);                               
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        //选择需要制作图框的物体
        private static void button_SelNeedObj_click(object sender, EventArgs e)
        {
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    System.Windows.Forms.MessageBox.Show("当前未开启任何文档！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                CADBase.SetFocus(doc.Window.Handle);

                // The user's object-snap setting is saved so it can be put back; turning it off to
                // 0 lets the window corners land exactly where they are picked.
                int OSValue = Convert.ToInt32(Application.GetSystemVariable("OSMODE"));
                Application.SetSystemVariable("OSMODE", 0);
                Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;             
                PromptPointResult ppr = ed.GetPoint("\n选择范围第一点");
                // On a cancelled or failed pick the saved OSMODE is restored before returning, so
                // the user's snaps are not left off.
                if (ppr == null || ppr.Status != PromptStatus.OK)
                {
                    Application.SetSystemVariable("OSMODE", OSValue);
                    return;
                }
                Point3d pt1 = ppr.Value;
                // GetCorner draws a rubber-band rectangle from the first point, so the two picks
                // define the selection window.
                ppr = ed.GetCorner("\n选择范围第二点", pt1);
                if (ppr.Status != PromptStatus.OK)
                {
                    Application.SetSystemVariable("OSMODE", OSValue);
                    return;
                }
                Point3d pt2 = ppr.Value;
                // Snaps are restored as soon as both corners are known, before any further work
                // that might throw.
                Application.SetSystemVariable("OSMODE", OSValue);
                // SelectWindow takes only entities lying wholly inside the rectangle, not those it
                // merely crosses.
                PromptSelectionResult psr = ed.SelectWindow(pt1, pt2);
                if (psr == null || psr.Status != PromptStatus.OK)
                {
                    return;
                }

                //过滤选择集中的图元类型
                ObjectIdCollection ocObjs = new ObjectIdCollection();
                // Read-only pass over the selection, used only to open entities and test their
                // types.
                using (Transaction ts = doc.Database.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId id in psr.Value.GetObjectIds())
                    {
                        try
                        {
                            Entity ent = id.GetObject(OpenMode.ForRead) as Entity;
                            // Only the listed entity types fall through to ocObjs.Add; every other
                            // type, and a null from the as-cast, reaches the final else and is
                            // skipped by continue.
                            if (ent is Line)
                            {
                            }
                            else if (ent is Polyline)
                            {
                            }
                            else if (ent is Xline)
                            {
                            }
                            else if (ent is Arc)
                            {
                            }
                            else if (ent is Circle)
                            {
                            }
                            else if (ent is Ellipse)
                            {
                            }
                            else if (ent is BlockReference)
                            {
                            }
                            else if (ent is Spline)
                            {
                            }
                            else if (ent is Hatch)
                            {
                            }
                            else if (ent is DBText)
                            {
                            }
                            else if (ent is MText)
                            {
                            }
                            else
                            {
                                continue;
                            }
                            ocObjs.Add(id);
                        }
                        catch (System.Exception ex)
                        { }
                    }
                }
                // The temporary frame drawing always goes to the same path under the template
                // folder, so each run replaces the previous one.
                string tempFrameDrawToSavePath = GlobalData.g_strDrawingTemplatePath + "local\\图框目录\\temFramePath.dwg";
                if (File.Exists(tempFrameDrawToSavePath))
                {
                    // The old file is removed first so that SaveAs below writes a fresh file at
                    // that path.
                    File.Delete(tempFrameDrawToSavePath);
                }                
                using (doc.LockDocument())
                {       
                     // Wblock copies the filtered entities into a new database with the world
                     // origin as its base point, so coordinates are kept unchanged.
                     Database db= doc.Database.Wblock(ocObjs, Point3d.Origin);                        
                    // Saved in the AC1021 DWG format with the source database's security
                    // parameters, then reopened below as a separate document.
                    db.SaveAs(tempFrameDrawToSavePath, true, DwgVersion.AC1021, db.SecurityParameters);
                }
                Document temp_framDoc = CADBase.OpenDwg(tempFrameDrawToSavePath, false);
                // The temporary document is locked because it is changed from a panel event rather
                // than from a command running in that document.
                using (temp_framDoc.LockDocument())
                {
                    //处理文字样式
                    using (Transaction trans = temp_framDoc.Database.TransactionManager.StartTransaction())
                    {
                        // Every text style except STANDARD and those whose names already begin
                        // with GW_ is renamed with a GW_ prefix; for example Arial becomes
                        // GW_Arial, while GW_ATT is left as it is.
                        TextStyleTable tst = temp_framDoc.Database.TextStyleTableId.GetObject(OpenMode.ForRead) as TextStyleTable;
                        foreach (ObjectId id in tst)
                        {
                            TextStyleTableRecord tstr = id.GetObject(OpenMode.ForRead) as TextStyleTableRecord;
                            string na = tstr.Name;
                            // STANDARD is compared in upper case, so Standard or standard are also
                            // kept unrenamed.
                            if (na.ToUpper() == "STANDARD")
                            {
                                continue;
                            }
                            // The length test guards Substring, which would throw on names shorter
                            // than three characters; the prefix test is case-sensitive and a name
                            // that is exactly GW_ gets renamed.
                            if (na.Length > 3 && na.Substring(0, 3) == "GW_")
                            {
                                continue;//已制作过的 样式名存在 
                            }
                            na = ("GW_" + tstr.Name);
                            // The record is opened for write only for the rename, then returned to
                            // read mode.
                            tstr.UpgradeOpen();
                            tstr.Name=(na);
                            tstr.DowngradeOpen();                               
                        }
                        trans.Commit();
                    }

                    //处理图层
                    using (Transaction trans = temp_framDoc.Database.TransactionManager.StartTransaction())
                    {
                        // Layer GW_TK is created when it is absent and reused when present, so
                        // running this step twice adds no duplicate layer.
                        ObjectId tempLayerID = ObjectId.Null;
                        LayerTable lyt =temp_framDoc.Database.LayerTableId.GetObject(OpenMode.ForRead) as LayerTable;                            
                        if (!lyt.Has("GW_TK"))
                        {
                            LayerTableRecord ltr = new LayerTableRecord();
                            ltr.Name = "GW_TK";
                            lyt.UpgradeOpen();
                            tempLayerID = lyt.Add(ltr);
                            temp_framDoc.Database.TransactionManager.AddNewlyCreatedDBObject(ltr, true);
                            lyt.DowngradeOpen();
                        }
                        else
                        {
                            tempLayerID = lyt["GW_TK"];
                        }
                        ObjectId id2= ObjectId.Null;
                        TextStyleTable tst = temp_framDoc.Database.TextStyleTableId.GetObject(OpenMode.ForRead) as TextStyleTable;
                        // The GW_ATT style, built on txt.shx with the gbcbig.shx big font, is
                        // created only when it is missing; the attribute step looks this style up
                        // by name.
                        if (!tst.Has("GW_ATT"))
                        {
                            TextStyleTableRecord tstr = new TextStyleTableRecord();
                            tstr.FileName = "txt.shx";
                            tstr.BigFontFileName = "gbcbig.shx";
                            tstr.Name = ("GW_ATT");
                            tst.UpgradeOpen();
                            id2= tst.Add(tstr);
                            temp_framDoc.Database.TransactionManager.AddNewlyCreatedDBObject(tstr, true);
                            tst.DowngradeOpen();
                        }
                        else
                        {
                            id2 = tst["GW_ATT"];
                        }
                        // Making GW_TK and GW_ATT current means anything drawn afterwards in this
                        // drawing lands on that layer with that style.
                        temp_framDoc.Database.Clayer = tempLayerID;
                        temp_framDoc.Database.Textstyle = id2;
                        trans.Commit();
                    }

                    //将所有物体图层至为【GW_TK】
                    psr = temp_framDoc.Editor.SelectAll();
                    using (Transaction trans = temp_framDoc.Database.TransactionManager.StartTransaction())
                    {
                        // Uses the same type filter as the copy step, so only those kinds of
                        // entity are moved to GW_TK; a failure on one entity skips just that
                        // entity.
                        foreach (ObjectId id in psr.Value.GetObjectIds())
                        {
                            try
                            {
                                Entity ent = id.GetObject(OpenMode.ForRead) as Entity;
                                if (ent is Line)
                                {
                                }
                                else if (ent is Polyline)
                                {
                                }
                                else if (ent is Xline)
                                {
                                }
                                else if (ent is Arc)
                                {
                                }
                                else if (ent is Circle)
                                {
                                }
                                else if (ent is Ellipse)
                                {
                                }
                                else if (ent is BlockReference)
                                {
                                }
                                else if (ent is Spline)
                                {
                                }
                                else if (ent is Hatch)
                                {
                                }
                                else if (ent is DBText)
                                {
                                }
                                else if (ent is MText)
                                {
                                }
                                else
                                {
                                    continue;
                                }
                                ent.UpgradeOpen();
                                ent.Layer = ("GW_TK");
                                ent.DowngradeOpen();
                            }
                            catch (System.Exception ex)
                            { }
                        }
                        trans.Commit();
                    }
                }
                // The copy keeps the original size, so the user is reminded to check it is at full
                // scale and to use the scale helper if not.
                System.Windows.Forms.MessageBox.Show("注意测量当前选中的物体是否是一比一的，若不是请使用比例缩放功能进行缩放！", "提示", MessageBoxButtons.OK);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        //添加属性
        private static void button_AddAtt_click(object sender, EventArgs e)
        {
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    System.Windows.Forms.MessageBox.Show("当前未开启任何文档！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                // The attribute tag and prompt both come from this box, so an empty name stops
                // here before any picks are asked for.
                if (string.IsNullOrEmpty(m_FrameMaking.tb_AttName.Text))
                {
                    System.Windows.Forms.MessageBox.Show("未输入属性名称");
                    return;
                }
                CADBase.SetFocus(doc.Window.Handle);

                int OSValue = Convert.ToInt32(Application.GetSystemVariable("OSMODE"));
                // OSMODE 33 turns on the endpoint (1) and intersection (32) snaps, so the corners
                // snap to frame lines; the previous value is restored afterwards.
                Application.SetSystemVariable("OSMODE", 33);
                Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
                PromptPointResult ppr = ed.GetPoint("\n选择属性范围第一点");
                if (ppr == null || ppr.Status != PromptStatus.OK)
                {
                    Application.SetSystemVariable("OSMODE", OSValue);
                    return;
                }
                Point3d pt1 = ppr.Value;
                ppr = ed.GetCorner("\n选择属性范围第二点", pt1);
                if (ppr.Status != PromptStatus.OK)
                {
                    Application.SetSystemVariable("OSMODE", OSValue);
                    return;
                }
                Point3d pt2 = ppr.Value;
                Application.SetSystemVariable("OSMODE", OSValue);
                // The attribute is anchored at the point CADBase.GetMidPt returns for the two
                // picked corners.
                Point3d MidPt = CADBase.GetMidPt(pt1, pt2);
                using (doc.LockDocument())
                {
                    using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
                    {
                        // Opened only to look up GW_ATT by name; the indexer throws when that
                        // style is absent, and the catch below then shows the message, so the
                        // selection step must have run in this drawing first.
                        TextStyleTable tst = doc.Database.TextStyleTableId.GetObject(OpenMode.ForRead) as TextStyleTable;

                        AttributeDefinition att = new AttributeDefinition();
                        att.Tag = m_FrameMaking.tb_AttName.Text;
                        // Fixed text height of 2.5 drawing units, whatever size the picked area
                        // has.
                        att.Height = 2.5;
                        att.TextStyleId = tst["GW_ATT"];
                        att.Prompt = m_FrameMaking.tb_AttName.Text;
                        // The panel checkbox decides whether the attribute is hidden on inserted
                        // blocks.
                        att.Invisible = m_FrameMaking.ck_IsHideAtt.Checked;
                        // With centre and middle justification the AlignmentPoint fixes the
                        // placement, so the text stays centred on the picked area.
                        att.HorizontalMode = TextHorizontalMode.TextCenter;
                        att.VerticalMode = TextVerticalMode.TextVerticalMid;
                        att.AlignmentPoint = MidPt;
                        att.Position = MidPt;
                        // Added to whichever space is current, inside this transaction, so nothing
                        // is kept unless Commit runs.
                        CADBase.AddToCurrentSpace(att);
                        trans.Commit();
                    }
                }
                // The name box is cleared only after a successful add, so each new attribute needs
                // a new name typed in.
                m_FrameMaking.tb_AttName.Text=string.Empty;
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        //制作图框块
        private static void button_MakingBlock_click(object sender, EventArgs e)
        {
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    System.Windows.Forms.MessageBox.Show("当前未开启任何文档！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                // The block name comes from this box; it must be filled and must contain _GW.
                if (string.IsNullOrEmpty(m_FrameMaking.tb_FrameName.Text))
                {
                    System.Windows.Forms.MessageBox.Show("未输入图框块名称");
                    return;
                }
                if (!m_FrameMaking.tb_FrameName.Text.Contains("_GW"))
                {
                    System.Windows.Forms.MessageBox.Show("块名是否忘记了加  _GW ?");
                    return;
                }
                // Any existing block record whose name contains _GW stops the command, so a
                // drawing never holds two frame blocks made by this tool; this transaction only
                // reads and is not committed.
                using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
                {
                    BlockTable bt = doc.Database.BlockTableId.GetObject(OpenMode.ForRead) as BlockTable;
                    foreach (ObjectId id in bt)
                    {
                        BlockTableRecord btr = id.GetObject(OpenMode.ForRead) as BlockTableRecord;
                        if (btr.Name.Contains("_GW"))
                        {
                            System.Windows.Forms.MessageBox.Show("当前图纸中已经包含图框块表记录，建议使用 清理 功能清理后再继续！");
                            return;
                        }
                    }
                }

                CADBase.SetFocus(doc.Window.Handle);

                int OSValue = Convert.ToInt32(Application.GetSystemVariable("OSMODE"));
                // Snaps are turned off for the window picks just as in the selection step, and the
                // user's value is put back on cancel or once both corners are known.
                Application.SetSystemVariable("OSMODE", 0);
                Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
                PromptPointResult ppr = ed.GetPoint("\n选择图框物体范围第一点");
                if (ppr == null || ppr.Status != PromptStatus.OK)
                {
                    Application.SetSystemVariable("OSMODE", OSValue);
                    return;
                }
                Point3d pt1 = ppr.Value;
                ppr = ed.GetCorner("\n选择图框物体范围第二点", pt1);
                if (ppr.Status != PromptStatus.OK)
                {
                    Application.SetSystemVariable("OSMODE", OSValue);
                    return;
                }
                Application.SetSystemVariable("OSMODE", OSValue);
                Point3d pt2 = ppr.Value;
                PromptSelectionResult psr = ed.SelectWindow(pt1, pt2);
                if (psr == null || psr.Status != PromptStatus.OK)
                {
                    return;
                }

                //过滤选择集中的图元类型
                ObjectIdCollection ocObjs = new ObjectIdCollection();
                using (Transaction ts = doc.Database.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId id in psr.Value.GetObjectIds())
                    {
                        try
                        {                          
                            Entity ent = id.GetObject(OpenMode.ForRead) as Entity;
                            // This filter also accepts 2D and 3D polylines and attribute
                            // definitions, so definitions placed by the attribute step go into the
                            // block.
                            if (ent is Line)
                            {
                            }
                            else if (ent is Polyline)
                            {
                            }
                            else if (ent is Polyline2d)
                            {
                            }
                            else if (ent is Polyline3d)
                            {
                            }
                            else if (ent is Xline)
                            {
                            }
                            else if (ent is Arc)
                            {
                            }
                            else if (ent is Circle)
                            {
                            }
                            else if (ent is Ellipse)
                            {
                            }
                            else if (ent is BlockReference)
                            {
                            }
                            else if (ent is Spline)
                            {
                            }
                            else if (ent is Hatch)
                            {
                            }
                            else if (ent is DBText)
                            {
                            }
                            else if (ent is MText)
                            {
                            }
                            else if(ent is AttributeDefinition)
                            {
                            }
                            else
                            {
                                continue;
                            }
                            ocObjs.Add(id);
                        }
                        catch (System.Exception ex)
                        { }
                    }
                }
                // The insertion point is picked with the user's own snap settings, since OSMODE
                // was already restored.
                PromptPointResult ppr2 = ed.GetPoint("选择图框块插入点\n");
                if (ppr2.Status != PromptStatus.OK)
                {
                    return;
                }
                Point3d InsertPt = ppr2.Value;
                using (doc.LockDocument())
                {
                    using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
                    {
                        BlockTable bt = doc.Database.BlockTableId.GetObject(OpenMode.ForWrite) as BlockTable;
                        // Setting Origin to the insertion point while the clones keep their world
                        // coordinates means a reference inserted at that same point shows the
                        // geometry exactly where it was drawn.
                        BlockTableRecord btr = new BlockTableRecord();
                        btr.Name =m_FrameMaking.tb_FrameName.Text;
                        btr.Origin = InsertPt;
                        foreach (ObjectId id in ocObjs)
                        {
                            Entity tempEnt = id.GetObject(OpenMode.ForRead) as Entity;
                            // Each entity is cloned, leaving the original untouched until the
                            // erase pass below; the clones go into the new record before it joins
                            // the block table.
                            Entity ApendEnt = tempEnt.Clone() as Entity;
                            btr.AppendEntity(ApendEnt);
                        }
                        // Adding the record to the block table puts it and its cloned entities
                        // into the database; it must then be registered with the transaction.
                        ObjectId newBlockId = bt.Add(btr);
                        trans.AddNewlyCreatedDBObject(btr, true);
                        BlockReference tempBr = new BlockReference(InsertPt, newBlockId);
                        //添加属性定义到Ref-Block
                        //将属性定义的转换为属性参照【定义——》实例】
                        BlockTableRecord tempBlk = doc.Database.CurrentSpaceId.GetObject(OpenMode.ForWrite, false) as BlockTableRecord;
                        // The reference is added to the current space before any attribute is
                        // attached, because attributes can only be appended to a reference that is
                        // already in the database.
                        tempBlk.AppendEntity(tempBr);
                        trans.AddNewlyCreatedDBObject(tempBr, true);
                        // For each attribute definition in the new block an attribute reference is
                        // made, placed through the reference's transform and filled from the
                        // definition.
                        foreach (ObjectId id in btr)
                        {
                            Entity tempEnts = trans.GetObject(id, OpenMode.ForRead) as Entity;
                            if (tempEnts is AttributeDefinition)
                            {
                                AttributeDefinition tempAttDef = tempEnts as AttributeDefinition;
                                AttributeReference attRef = new AttributeReference();
                                attRef.SetAttributeFromBlock(tempAttDef, tempBr.BlockTransform);
                                tempBr.AttributeCollection.AppendAttribute(attRef);
                                trans.AddNewlyCreatedDBObject(attRef, true);
                            }
                        }

                        //清理选择的内容
                        foreach (ObjectId id in psr.Value.GetObjectIds())
                        {
                            try
                            {                              
                                Entity tempEnt = id.GetObject(OpenMode.ForWrite) as Entity;
                                tempEnt.Erase();                               
                            }
                            catch (System.Exception ex)
                            { }
                        }
                        trans.Commit();
                    }
                }
                // Shown before PURGE is queued; the purge then runs after this handler returns, to
                // clear records left unused by these steps.
                System.Windows.Forms.MessageBox.Show("请进行第二次清理，将操作过程中产生的多余元素去除！", "提示", MessageBoxButtons.OK);
                Application.DocumentManager.MdiActiveDocument.SendStringToExecute("PURGE ", true, false, true);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
    }
}
